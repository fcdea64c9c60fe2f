/*
 * Reads a target string of two underscore-separated integers; claiming only runs the base step.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class ChipsNumberRewardHandler : RewardHandlerBase<string>
	{
		private int m_CatId = -1;
		private int m_ChipCount = -1;

		public override void Init(string targetValue)
		{
			base.Init (targetValue);

			// "3_10" gives cat id 3 and chip count 10. Any other part count logs an error and
			// keeps both at -1, and a non-numeric part makes int.Parse throw.
			string[] strArr = targetValue.Split('_');
			if (strArr.Length == 2) 
			{
				m_CatId = int.Parse(strArr[0]);
				m_ChipCount = int.Parse(strArr[1]);
			}
			else
			{
				Ixberex.Log.e ("ChipsNumberRewardHandler target value pattern wrong:" + targetValue);
			}
		}

		public override void OnRewardClaimed ()
		{
			base.OnRewardClaimed ();
		}
	}
}
