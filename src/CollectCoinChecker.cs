/*
 * Same coin-total check as the integer variant but with a double target, with both current and
 * target values shortened for display through StringHelper.MinifyFormat.
 */
using UnityEngine;
using SydaTia.Game;
using Ixberex;

namespace SydaTia.Game
{
    public class CollectCoinChecker : ConditionCheckerBase<double>
    {
        public override bool IsFinished()
        {
            return TSingleton<GameDataMgr>.S.GetPlayerInfoData().GetCoinNum() >= m_TargetValue;
        }

        public override string GetCurrentValue()
        {
            return StringHelper.MinifyFormat(TSingleton<GameDataMgr>.S.GetPlayerInfoData().GetCoinNum());
        }

        public override string GetTargetValue()
        {
            return StringHelper.MinifyFormat(m_TargetValue);
        }
    }
}
