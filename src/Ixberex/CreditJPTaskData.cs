namespace Ixberex
{
	/// <summary>
	/// A credit jackpot task's progress: what it counts and how many so far.
	/// </summary>
	public class CreditJPTaskData : DataDirtyHandler
	{
		public CreditTaskType taskType;
		public int current;

		public CreditTaskType GetTaskType()
		{
			return taskType;
		}

		public void AddCurrent(int count)
		{
			current += count;
			SetDataDirty();
		}
	}
}
