namespace Ixberex
{
	/// <summary>
	/// What a credit jackpot task counts; sent by name as the first argument of CreditEventID.OnCreditTaskTrigger.
	/// </summary>
	public enum CreditTaskType
	{
		CheckActAdShow,
		CheckActLevelPass,
		CheckActRedPackOpen,
	}
}
