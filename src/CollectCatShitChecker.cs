/*
 * Goal checker that counts as finished once the player's coin total from GameDataMgr reaches the
 * integer target, reporting both values as plain ToString text.
 */
using SydaTia.Game;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class CollectCatShitChecker : ConditionCheckerBase<int>
    {
        public override bool IsFinished() 
        {
            return TSingleton<GameDataMgr>.S.GetPlayerInfoData().GetCoinNum() >= m_TargetValue;
        }

        public override string GetCurrentValue()
        {
            return TSingleton<GameDataMgr>.S.GetPlayerInfoData().GetCoinNum().ToString();
        }

        public override string GetTargetValue()
        {
            return m_TargetValue.ToString();
        }
    }
}
