using System;
using Ixberex;

namespace SydaTia.Game
{
	/// <summary>
	/// An open main task, built from its table row: the checker and the reward are the classes the
	/// row names, each given its value. It watches the coins and tells its owner when it becomes
	/// finished (once saved as finished it stays so); a finished task pays its reward once.
	/// </summary>
	public class TaskItem
	{
		private int m_Id;
		private IConditionChecker m_Checker;
		private IRewardHandler m_Reward;
		private Action<TaskItem> m_OnStateChanged;
		private bool m_IsFinished;
		private bool m_IsClaimed;

		/// <summary>
		/// tableName names the table the row comes from; TDMainTaskTable is the only one.
		/// </summary>
		public TaskItem(int id, string tableName, Action<TaskItem> onStateChanged)
		{
			m_Id = id;
			m_OnStateChanged = onStateChanged;

			var row = TDMainTaskTable.GetData(id);
			m_Checker = (IConditionChecker)Create(row.checker);
			m_Checker.Init(row.target);
			m_Reward = (IRewardHandler)Create(row.reward);
			m_Reward.Init(row.value);

			m_IsFinished = TSingleton<GameDataMgr>.S.GetMainTaskData().GetFinishedTask(id) != null;
			TSingleton<EventSystem>.S.Register(EventID.OnAddCoinNum, OnCoinChanged);
			// A target already reached counts at once.
			OnCoinChanged((int)EventID.OnAddCoinNum);
		}

		public int GetId()
		{
			return m_Id;
		}

		public bool IsFinished()
		{
			return m_IsFinished;
		}

		/// <summary>
		/// Pays the reward if the task is finished and not yet paid; the task stops watching either way.
		/// </summary>
		public void ClaimReward()
		{
			TSingleton<EventSystem>.S.UnRegister(EventID.OnAddCoinNum, OnCoinChanged);
			if (!m_IsFinished || m_IsClaimed)
			{
				Log.e("TaskItem " + m_Id + " claimed while not finished or already claimed");
				return;
			}
			m_IsClaimed = true;
			m_Reward.OnRewardClaimed();
		}

		private void OnCoinChanged(int key, params object[] args)
		{
			if (!m_IsFinished && m_Checker.IsFinished())
			{
				m_IsFinished = true;
				if (m_OnStateChanged != null)
				{
					m_OnStateChanged(this);
				}
			}
		}

		private static object Create(string className)
		{
			return Activator.CreateInstance(Type.GetType(typeof(TaskItem).Namespace + "." + className, true));
		}
	}
}
