using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
	/// <summary>
	/// Saved main task progress: the finished task ids, each flagged once its reward is claimed.
	/// </summary>
	public class MainTaskData : DataDirtyHandler
	{
		public List<FinishedTaskData> finishedTaskList = new List<FinishedTaskData>();

		public void SetDefaultValue()
		{
			finishedTaskList = new List<FinishedTaskData>();
			SetDataDirty();
		}

		public void Init()
		{
			if (finishedTaskList == null)
				finishedTaskList = new List<FinishedTaskData>();
		}

		public FinishedTaskData GetFinishedTask(int taskId)
		{
			return finishedTaskList.Find(t => t.taskId == taskId);
		}

		public void OnTaskFinished(int taskId)
		{
			if (GetFinishedTask(taskId) == null)
			{
				finishedTaskList.Add(new FinishedTaskData { taskId = taskId });
				SetDataDirty();
			}
		}

		/// <summary>
		/// Only a finished task can be claimed; any other id is left as it is.
		/// </summary>
		public void OnTaskRewardClaimed(int taskId)
		{
			var task = GetFinishedTask(taskId);
			if (task != null && !task.isRewardClaimed)
			{
				task.isRewardClaimed = true;
				SetDataDirty();
			}
		}
	}
}
