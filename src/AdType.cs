namespace SydaTia.Game
{
	/// <summary>
	/// Kinds of ad effect; the persistent ones match the AdEffectParams flags.
	/// </summary>
	public enum AdType
	{
		DoubleIncome,
		InstantMethod,
	}
}
