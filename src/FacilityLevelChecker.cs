/*
 * Reads a target string of a facility id and a level split by '_'. It always reports unfinished,
 * with an empty current value and the level as its target.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class FacilityLevelChecker : ConditionCheckerBase<string>
	{
		private int m_FacilityId = -1;
		private int m_Level = -1;

		public override void Init(string targetValue)
		{
			base.Init (targetValue);

			// "2_5" gives facility 2 and level 5; a wrong part count logs an error and leaves the
			// target as "-1".
			string[] strArr = targetValue.Split('_');
			if (strArr.Length == 2) 
			{
				m_FacilityId = int.Parse(strArr[0]);
				m_Level = int.Parse(strArr[1]);
			}
			else
			{
				Ixberex.Log.e ("FacilityLevelChecker target value pattern wrong:" + targetValue);
			}
		}

		public override bool IsFinished ()
		{
			return false;
		}

		public override string GetCurrentValue ()
		{
			return "";
		}

		public override string GetTargetValue ()
		{
			return m_Level.ToString ();
		}

		public override float GetProgressPercent ()
		{
			return base.GetProgressPercent();
		}
	}
}
