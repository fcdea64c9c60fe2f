using Proyecto26;
using SydaTia.Game;

namespace Ixberex
{
    /// <summary>
    /// Remote config from the credit server, one handler a key. Each value stays at its default
    /// (null, -1, 0) until the server answers.
    /// </summary>
    public class CreditRemoteConfMgr : TSingleton<CreditRemoteConfMgr>
    {
        public CreditRCBonusHandler bonusHandler = new CreditRCBonusHandler();
        public CreditRCRewardConfigHandler rewardConfigHandler = new CreditRCRewardConfigHandler();
        public CreditRCBonusSpeedHandler bonusSpeedHandler = new CreditRCBonusSpeedHandler();
        public CreditRCLevelScoreHandler levelScoreHandler = new CreditRCLevelScoreHandler();

        public void Init(string channelId)
        {
            bonusHandler.Init(channelId);
            rewardConfigHandler.Init(channelId);
            bonusSpeedHandler.Init(channelId);
            levelScoreHandler.Init(channelId);
        }

        public RequestHelper GetRequestHelper_Get(string key, string channelId)
        {
            return CreditServerMgr.Request("config?key=" + System.Uri.EscapeDataString(key) + "&channel=" + System.Uri.EscapeDataString(channelId));
        }
    }
}
