namespace SydaTia.Game
{
	/// <summary>
	/// What a watched ad does: Handle applies it, GetLeftTime is how long it still lasts.
	/// </summary>
	public interface IAdEffectHandler
	{
		void Handle(params object[] args);
		AdType GetAdType();
		float GetLeftTime();
	}
}
