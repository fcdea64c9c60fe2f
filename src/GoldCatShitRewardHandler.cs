/*
 * Claims a reward by running the base claim, then adding m_Value to the player's diamond count.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixberex;

namespace SydaTia.Game
{
	public class GoldCatShitRewardHandler : RewardHandlerBase<int>
	{
		public override void OnRewardClaimed ()
		{
			base.OnRewardClaimed ();

			TSingleton<GameDataMgr>.S.GetPlayerInfoData ().AddDiamondNum (m_Value);
		}
	}
}
