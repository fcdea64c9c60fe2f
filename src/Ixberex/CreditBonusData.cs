/*
 * Bonus settings read from remote config "bonus_config" by LitJson, which fills the public fields
 * by name, so a field missing from the JSON keeps the default set here. Each getter returns its
 * field unchanged.
 */
namespace Ixberex
{
    public class CreditBonusData
    {
        public int starModeRedPackInterval = 20;
        public int putModeRedPackInterval = 10;
        public int dailyLevelRedPackMax = 50;
        public int dailyGameRedPackMax = 20;
        public float amountRate = 0.5f;
        public int energyRedpackCount = 120;
        public int dailyEnergyRedpackMax = 20;
        public float powerRedpackRate = 2f;

        public int GetStarModeRedPackInterval() { return starModeRedPackInterval; }
        public int GetPutModeRedPackInterval() { return putModeRedPackInterval; }
        public int GetDailyLevelRedPackMax() { return dailyLevelRedPackMax; }
        public int GetDailyGameRedPackMax() { return dailyGameRedPackMax; }
        public float GetAmountRate() { return amountRate; }
        public int GetEnergyRedpackCount() { return energyRedpackCount; }
        public int GetDailyEnergyRedpackMax() { return dailyEnergyRedpackMax; }
        public float GetPowerRedpackRate() { return powerRedpackRate; }
    }
}
