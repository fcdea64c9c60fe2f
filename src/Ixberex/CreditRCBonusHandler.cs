namespace Ixberex
{
    // Remote config "bonus_config": red packet intervals, daily maxima and rates.
    public class CreditRCBonusHandler : CreditRCHandler
    {
        public CreditBonusData bonusData;

        public override void Init(string channelId)
        {
            base.Init(channelId);
            Fetch("bonus_config", channelId, v => bonusData = LitJson.JsonMapper.ToObject<CreditBonusData>(v));
        }
    }
}
