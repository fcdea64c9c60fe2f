/*
 * Keeps the main task save data taken in Init, which must run before any query, and reports which
 * task ids still have unclaimed rewards.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixberex;

namespace SydaTia.Game
{
	public class MainTaskDataWrapper {
		private MainTaskData m_Data;

		public void Init(){
			m_Data = TSingleton<GameDataMgr>.S.GetMainTaskData ();
		}

		/// <summary>
		/// Scans ids fromId to 50 inclusive. With tasks 1 and 2 claimed, a start of 1 returns 3; if
		/// none is found, or fromId is above 50, it returns -1.
		/// </summary>
		public int GetFirstUnclaimedTaskId(int fromId){
			for (int id = fromId; id <= 50; id++) {
				if (!IsTaskRewardClaimed (id)) {
					return id;
				}
			}
			return -1;
		}

		private bool IsTaskFinished(int taskId){
			var isFinished = false;

			foreach (var finishedTaskItem in m_Data.finishedTaskList) {
				if (finishedTaskItem.taskId == taskId) {
					isFinished = true;
					break;
				}
			}

			return isFinished;
		}

		/// <summary>
		/// A task counts as claimed only when a finished-list entry has its id and isRewardClaimed
		/// set; unlisted ids count as unclaimed.
		/// </summary>
		private bool IsTaskRewardClaimed(int taskId){
			var isClaimed = false;

			foreach (var finishedTaskItem in m_Data.finishedTaskList) {
				if (finishedTaskItem.taskId == taskId && finishedTaskItem.isRewardClaimed) {
					isClaimed = true;
					break;
				}
			}

			return isClaimed;
		}
	}
}
