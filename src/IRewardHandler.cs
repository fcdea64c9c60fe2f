namespace SydaTia.Game
{
	/// <summary>
	/// What TaskItem asks of its reward, whatever the reward's value type.
	/// </summary>
	public interface IRewardHandler
	{
		void Init(string targetValue);
		void OnRewardClaimed();
	}
}
