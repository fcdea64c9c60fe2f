namespace Ixberex
{
    // One day of the remote reward table; amounts in yuan, levelRewardAmount adds to the day's cumulative bound.
    public class CreditRewardConfig
    {
        public float randomRedpackProbability;
        public int levelRedpackInterval;
        public float redpackMin;
        public float redpackMax;
        public float levelRewardAmount;

        public float GetRandomRedpackProbability() { return randomRedpackProbability; }
        public int GetLevelRedpackInterval() { return levelRedpackInterval; }
        public float GetRedpackMin() { return redpackMin; }
        public float GetRedpackMax() { return redpackMax; }
        public float GetLevelRewardAmount() { return levelRewardAmount; }
    }
}
