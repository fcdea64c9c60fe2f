namespace SydaTia.Game
{
	/// <summary>
	/// A credit draw item's rule: how many times it may be drawn (0: no limit).
	/// </summary>
	public class TDCreditDrawRule
	{
		public int id;
		public int limitCount;
	}
}
