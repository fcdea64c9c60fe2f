namespace Ixberex
{
    // Remote config "bonus_speed": the day's level red packet count after which the interval grows; -1 until set.
    public class CreditRCBonusSpeedHandler : CreditRCHandler
    {
        public int fullSpeedCount = -1;

        public override void Init(string channelId)
        {
            base.Init(channelId);
            Fetch("bonus_speed", channelId, v => fullSpeedCount = int.Parse(v));
        }
    }
}
