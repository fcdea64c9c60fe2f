/*
 * Keeps the current main tasks, built from the lowest unclaimed task ids. It passes each task's
 * state changes to registered observers and records finished tasks in save data. Init loads the
 * data wrapper and then fills up to three tasks. Claiming a reward removes that task and pulls in
 * the next unclaimed id not already listed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
	public class MainTaskMgr : TSingleton<MainTaskMgr> {
		/// <summary>
		/// InitTaskList uses this cap when it fills the list.
		/// </summary>
		private const int CUR_TASK_MAX_COUNT = 3; 
		private string m_MainTaskTableName = "TDMainTaskTable";
		private MainTaskDataWrapper m_MainTaskData = new MainTaskDataWrapper();
		private List<TaskItem> m_CurTaskList = new List<TaskItem> ();
		private List<IMainTaskObserver> m_MainTaskObserverList = new List<IMainTaskObserver>();

		public List<TaskItem> CurTaskList {
			get{
				return m_CurTaskList;
			}
		}

		public void Init(){
			m_MainTaskData.Init ();

			InitTaskList ();
		}

		/// <summary>
		/// Save data is marked claimed before the next id is searched for. The loop skips ids
		/// already listed: with tasks 1, 2 and 3 current and 2 claimed, 1 and 3 are skipped and 4
		/// is added if it is unclaimed.
		/// </summary>
		public void ClaimReward(TaskItem taskItem){
			TSingleton<GameDataMgr>.S.GetMainTaskData ().OnTaskRewardClaimed (taskItem.GetId());

			taskItem.ClaimReward ();

			if (m_CurTaskList.Contains (taskItem)) {
				m_CurTaskList.Remove (taskItem);
			}

			var taskId = m_MainTaskData.GetFirstUnclaimedTaskId (1);
			while (taskId != -1 && m_CurTaskList.Exists (t => t.GetId () == taskId)) {
				taskId = m_MainTaskData.GetFirstUnclaimedTaskId (taskId + 1);
			}
			if (taskId != -1) {
				AddTask (taskId);
			}
		}

		/// <summary>
		/// Duplicate observers are ignored, so each one is notified once per change.
		/// </summary>
		public void AddMainTaskObserver(IMainTaskObserver ob){
			if (!m_MainTaskObserverList.Contains (ob)) {
				m_MainTaskObserverList.Add (ob);
			}
		}

		public void RemoveMainTaskObserver(IMainTaskObserver ob){
			if (m_MainTaskObserverList.Contains (ob)) {
				m_MainTaskObserverList.Remove (ob);
			}
		}

		/// <summary>
		/// Each search starts after the last found id, so the ids are distinct: unclaimed 2, 5 and
		/// 6 give 2, 5, 6. Once a search returns -1, fromId stops moving and later passes add
		/// nothing.
		/// </summary>
		private void InitTaskList(){
			var fromId = 1;
			for (int index = 0; index < CUR_TASK_MAX_COUNT; index++) {
				var taskId = m_MainTaskData.GetFirstUnclaimedTaskId (fromId);
				if (taskId != -1) {
					AddTask (taskId);
					fromId = taskId + 1;
				}
			}
		}

		private void NotifyObserver(TaskItem task){
			foreach (var observer in m_MainTaskObserverList) {
				observer.OnTaskStateChanged (task);
			}
		}

		private void AddTask(int id){
			// The task calls OnTaskStateChanged back when its state changes; adding a task
			// notifies no observer.
			var task = new TaskItem(id, m_MainTaskTableName, OnTaskStateChanged);
			m_CurTaskList.Add (task);
		}

		/// <summary>
		/// Every change is sent to observers, and finished tasks are also recorded in save data.
		/// </summary>
		private void OnTaskStateChanged(TaskItem taskItem){
			NotifyObserver (taskItem);

			if (taskItem.IsFinished ()) {
				TSingleton<GameDataMgr>.S.GetMainTaskData ().OnTaskFinished (taskItem.GetId ());
			}
		}
	}
}
