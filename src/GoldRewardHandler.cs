/*
 * Claims a reward by running the base claim, then adding the double m_Value to the player's coin
 * count.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixberex;

namespace SydaTia.Game
{
	public class GoldRewardHandler : RewardHandlerBase<double>
	{
		public override void OnRewardClaimed ()
		{
			base.OnRewardClaimed ();

			TSingleton<GameDataMgr>.S.GetPlayerInfoData ().AddCoinNum (m_Value);
		}
	}
}
