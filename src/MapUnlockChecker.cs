/*
 * A condition that never reports finished, so its current value is always "0" against a target of
 * "1".
 */
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class MapUnlockChecker : ConditionCheckerBase<int>
	{
		public override bool IsFinished ()
		{
			return false;
		}

		public override string GetCurrentValue ()
		{
			if (!IsFinished ())
				return "0";

			return "1";
		}
			
		public override string GetTargetValue ()
		{
			return "1";
		}
	}
}
