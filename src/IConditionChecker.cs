namespace SydaTia.Game
{
	/// <summary>
	/// What TaskItem asks of its checker, whatever the checker's target type.
	/// </summary>
	public interface IConditionChecker
	{
		void Init(string targetValue);
		bool IsFinished();
	}
}
