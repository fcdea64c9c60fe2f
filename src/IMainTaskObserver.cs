namespace SydaTia.Game
{
	/// <summary>
	/// Hears every state change of the open main tasks (MainTaskMgr.AddMainTaskObserver).
	/// </summary>
	public interface IMainTaskObserver
	{
		void OnTaskStateChanged(TaskItem task);
	}
}
