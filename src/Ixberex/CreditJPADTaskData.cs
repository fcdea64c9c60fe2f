namespace Ixberex
{
	/// <summary>
	/// The ad-show task: CreditJackpotHandler counts an ad-show task only through this type,
	/// and only outside its cooldown.
	/// </summary>
	public class CreditJPADTaskData : CreditJPTaskData
	{
		public CreditJPADTaskData()
		{
			taskType = CreditTaskType.CheckActAdShow;
		}
	}
}
