namespace Ixberex
{
    // Remote config "reward_config": the day table of red packet values.
    public class CreditRCRewardConfigHandler : CreditRCHandler
    {
        public CreditRewardConfigData rewardConfigData;

        public override void Init(string channelId)
        {
            base.Init(channelId);
            Fetch("reward_config", channelId, v =>
            {
                var data = LitJson.JsonMapper.ToObject<CreditRewardConfigData>(v);
                // BonusMgr reads days 1..10 as indexes 0..9.
                if (data.configData == null || data.configData.Count < 10) Log.e("reward_config needs ten days: " + v);
                else rewardConfigData = data;
            });
        }
    }
}
