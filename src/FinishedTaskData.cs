namespace SydaTia.Game
{
	/// <summary>
	/// One finished main task in MainTaskData; claimed once its reward is paid.
	/// </summary>
	public class FinishedTaskData
	{
		public int taskId;
		public bool isRewardClaimed;
	}
}
