/*
 * Static flags for which ad boosts are active, shared across the game; handlers set and clear
 * them, and GetADHPRatio turns the HP flag into a ratio.
 */
using UnityEngine;

namespace SydaTia.Game
{
	public class AdEffectParams  
	{
        public static bool isInHPAdEnhance = false;
        public static bool isInSummonCountAdEnhance = false;
        public static bool isInSpawnSpeedAdEnhance = false;
        public static bool isInDoubleIncomeAdEnhance = false;
        public static bool isInOfflineDoubleIncomeAdEnhance = false;

        /// <summary>
        /// Returns 1.2 while isInHPAdEnhance is set, otherwise 1.
        /// </summary>
        public static float GetADHPRatio()
        {
            if(isInHPAdEnhance)
            {
                return 1.2f;
            }
            else
            {
                return 1f;
            }
        }
    }
}
