/*
 * Decides when red packets are handed out and how much each one is worth. Tuning values come from
 * the server bonus config once it is present; until then the field defaults are used. Init pools
 * the effect prefab and applies the remote config. ShouldSpawnLevelRedpack and
 * ShouldSpawnRandomRedpack check the daily counts kept in the player info data. The Get*BonusValue
 * methods draw a random amount. Every interval, probability and amount is looked up by a day id.
 * That id comes from the current coin value (strPt divided by 100), using the remote reward config
 * when it is loaded and TDRewardTable otherwise.
 */
using System;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class BonusMgr : TSingleton<BonusMgr>,IMgr
    {
        private string m_BonusItemName = "BonusItem";

        /// <summary>
        /// 经典模式获得红包时间间隔（多少关）
        /// </summary>
        public int classicModeBonusInterval = 20;

        /// <summary>
        /// 单人模式获得红包时间间隔（多少关）
        /// </summary>
        public int cubeModeBonusInterval = 10;

        /// <summary>
        /// 每日关卡红包个数
        /// </summary>
        public int levelCompleteBonusDailyMaxCount = 50;

        /// <summary>
        /// 增加红包间隔的数量（关卡红包）
        /// </summary>
        public  int levelCompleteBonusAddIntervalCount = 30;

        /// <summary>
        /// 每日游戏红包个数
        /// </summary>
        public int gameBonusDailyMaxCount = 20;

        /// <summary>
        /// 红包数值与代金券的比例(2400 => 9)
        /// </summary>
        public float m_Rate = 0.5f;
        
        /// <summary>
        /// 体力红包
        /// </summary>
        private int m_RedpackPowerCount = 120;

        /// <summary>
        /// 体力红包 每日最大数量
        /// </summary>
        private int m_DailyEnergyRedpackMax = 20;

        /// <summary>
        /// 体力红包 乘以
        /// </summary>
        private float m_PowerRedpackRate = 2f;
        
        /// <summary>
        /// Level at which the last level red packet was granted. It starts at -1 and is kept only
        /// in memory, so the shown code starts the spacing again on each run.
        /// </summary>
        private int m_LastGetRedpackLevel = -1;

        private ResLoader m_ResLoader;
        private bool      m_IsRemoteConfigSet;

        public void Init()
        {
            var obj = Resources.Load("Effect/" + m_BonusItemName) as GameObject;

            // AddPool is skipped when the Resources load returns null.
            if (obj) TMonoSingleton<GameObjectPoolMgr>.S.AddPool(m_BonusItemName, obj, 5, 5);

            SetRemoteConfig();
        }

        public void SetRemoteConfig()
        {
            // 从服务器配置获取
            var bonusData = TSingleton<CreditRemoteConfMgr>.S.bonusHandler.bonusData;
            if (bonusData != null)
            {
                // The server values are copied at most once. While bonusData is still null the
                // defaults stay in place, and a later call can still apply them; GetBonusValue
                // calls this method on every draw.
                if (m_IsRemoteConfigSet) 
                    return;
                
                classicModeBonusInterval = bonusData.GetStarModeRedPackInterval();
                cubeModeBonusInterval = bonusData.GetPutModeRedPackInterval();
                levelCompleteBonusDailyMaxCount = bonusData.GetDailyLevelRedPackMax();
                gameBonusDailyMaxCount = bonusData.GetDailyGameRedPackMax();

                m_Rate = bonusData.GetAmountRate();

                m_RedpackPowerCount = bonusData.GetEnergyRedpackCount();
                m_DailyEnergyRedpackMax = bonusData.GetDailyEnergyRedpackMax();
                m_PowerRedpackRate = bonusData.GetPowerRedpackRate();

                m_IsRemoteConfigSet = true;
            }
        }

        public void Update() { }

        #region Biz

        /// <summary>
        /// 检测是否应该生成关卡红包
        /// </summary>
        /// <returns></returns>
        public bool ShouldSpawnLevelRedpack()
        {
            // Once today's level red packet count reaches the daily cap, nothing more is granted,
            // whatever the level.
            if (TSingleton<GameDataMgr>.S.GetPlayerInfoData().dailyLevelCompleteBonusCount >=  TSingleton<BonusMgr>.S.levelCompleteBonusDailyMaxCount)
            {
                return(false);
            }

            var level = TSingleton<GameDataMgr>.S.GetClassicModeData().level;

            // Trace: a configured interval of 5 gives 4 here. With m_LastGetRedpackLevel at -1,
            // level 4 gives 4 - (-1) = 5 > 4, so a packet spawns, the next one comes at level 9,
            // and one follows every 5 levels.
            int interval = GetRedpackLevelInterval() - 1;

            var speedCtrlCount = GetBonusSpeedCtrlCount();

            // After today's count reaches GetBonusSpeedCtrlCount, the spacing grows by one level,
            // so an interval of 5 becomes one packet every 6 levels.
            if (TSingleton<GameDataMgr>.S.GetPlayerInfoData().dailyLevelCompleteBonusCount >= speedCtrlCount)
            {
                interval++;
            }

            // A true result also records the level, so this check changes state: asking twice for
            // the same level returns false the second time.
            if (level - m_LastGetRedpackLevel > interval)
            {
                m_LastGetRedpackLevel = level;
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// 检测是否应该生成随机红
        /// </summary>
        /// <returns></returns>
        public bool ShouldSpawnRandomRedpack()
        {
            var isUnderDailyMax = (TSingleton<GameDataMgr>.S.GetPlayerInfoData().dailyRandomBonusCount < TSingleton<BonusMgr>.S.gameBonusDailyMaxCount);

            // Random.Range with int arguments yields 0 to 99. A rate of 0.3 becomes 30 and hits on
            // 30 of the 100 values; a rate of 0 never hits and a rate of 1 or more always hits.
            var rate = GetRedpackRandomRate() * 100;

            bool isRateHit;
            if (UnityEngine.Random.Range(0, 100) < rate) isRateHit = (true);
            
            else isRateHit = (false);

            // Both the daily cap and the roll must pass, and the roll is made even when the cap is
            // already reached.
            return isUnderDailyMax && isRateHit;
        }

        /// <summary>
        /// 生成红包物体
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        public GameObject SpawnBonusItem(Transform parent, Vector3 pos)
        {
            // 固定z值
            pos.z = -0.1f;

            // Loads and instantiates the prefab from Resources on every call. pos is a value copy,
            // so the fixed z does not change the caller's vector.
            var go = UnityEngine.Object.Instantiate(Resources.Load("Effect/" + m_BonusItemName) as GameObject);
            go.transform.SetParent(parent);
            go.transform.position = pos;

            return (go);
        }

        /// <summary>
        /// 随机生成红包数值
        /// </summary>
        /// <returns></returns>
        public float GetRandomBonusValue()
        {
            // A zero coin value returns a fixed 8.8 without reading the config. Otherwise the draw
            // is scaled by m_Rate and floored at 0.01; for example, a draw of 0.01 at rate 0.5
            // gives 0.005, which is raised to 0.01.
            if (GetCurCoinValue() == 0)
            {
                return (8.8f);
            }

            var amount = GetBonusValue() * m_Rate;
            if (amount < 0.01f) { amount = 0.01f; }

            return (amount);
        }

        /// <summary>
        /// 获取关卡红包的值
        /// </summary>
        /// <returns></returns>
        public float GetLevelCompleteBonusValue()
        {
            // Same zero-value and 0.01 floor rules as GetRandomBonusValue, but the drawn amount is
            // used unscaled.
            if (GetCurCoinValue() == 0)
            {
                return (8.8f);
            }

            var amount = GetBonusValue();
            if (amount < 0.01f) { amount = 0.01f; }

            return (amount);
        }

        /// <summary>
        /// 获取体力红包的价值(元)
        /// </summary>
        /// <returns></returns>
        public float GetPowerBonusValue()
        {
            if (GetCurCoinValue() == 0)
            {
                return (8.8f);
            }

            // Scaled by m_PowerRedpackRate, so with the default of 2 a draw of 0.3 returns 0.6.
            var amount = GetBonusValue() * m_PowerRedpackRate;
            if (amount < 0.01f) { amount = 0.01f; }

            return (amount);
        }

        /// <summary>
        /// 获取红包的数值
        /// </summary>
        /// <returns></returns>
        private float GetBonusValue()
        {
            // Calling this first means a bonusData that arrived after Init is used for this draw
            // and later ones.
            SetRemoteConfig();

            // 从配置表中取值
            float min = GetSingleMinRewardValue();
            float max = GetSingleMaxRewardValue();

            // UnityEngine.Random.Range with float arguments includes both ends, so when min equals
            // max it returns that value.
            return UnityEngine.Random.Range(min, max);
        }

        /// <summary>
        /// 获取红（出现）
        /// </summary>
        /// <returns></returns>
        private float GetRedpackRandomRate()
        {
            // 从配置表中取值
            int id = GetDayId();
            if (TSingleton<Ixberex.CreditRemoteConfMgr>.S.rewardConfigHandler.rewardConfigData != null)
            {
                // Day ids start at 1 while configData is zero-based. Clamping keeps the index in
                // 0..9, so id 12 reads entry 9 and id 0 reads entry 0.
                int key = id - 1;
                key = Mathf.Clamp(key, 0, 9);

                return (Ixberex.TSingleton<Ixberex.CreditRemoteConfMgr>.S.rewardConfigHandler.rewardConfigData.configData[key].GetRandomRedpackProbability());
            }

            // Without remote reward config, the local table is looked up by the unclamped id.
            return (TDRewardTable.GetData(id).randomRedpackProbability);
        }

        /// <summary>
        /// 全速增长红包间隔的次数
        /// </summary>
        /// <returns></returns>
        private int GetBonusSpeedCtrlCount()
        {
            // 从服务器配置获取
            if (TSingleton<CreditRemoteConfMgr>.S.bonusSpeedHandler.fullSpeedCount != -1)
            {
                // A fullSpeedCount of -1 means the server value is unset, so the local
                // levelCompleteBonusAddIntervalCount (30 by default) applies.
                return (TSingleton<CreditRemoteConfMgr>.S.bonusSpeedHandler.fullSpeedCount);
            }

            // 使用本地的非配置表
            return (levelCompleteBonusAddIntervalCount);
        }

        /// <summary>
        /// 获取红包间隔（多少关产生一个）
        /// </summary>
        /// <returns></returns>
        private int GetRedpackLevelInterval()
        {
            // 从配置表中取值
            var id = GetDayId();
            // Same remote-or-local choice and index clamping as GetRedpackRandomRate.
            if (TSingleton<Ixberex.CreditRemoteConfMgr>.S.rewardConfigHandler.rewardConfigData != null)
            {
                var key = id - 1;
                key = Mathf.Clamp(key, 0, 9);

                return (Ixberex.TSingleton<Ixberex.CreditRemoteConfMgr>.S.rewardConfigHandler.rewardConfigData.configData[key].GetLevelRedpackInterval());
            }

            return (TDRewardTable.GetData(id).levelRedpackInterval);
        }

        /// <summary>
        /// 获取单个红包的最大值
        /// </summary>
        /// <returns></returns>
        private float GetSingleMaxRewardValue()
        {
            // 从配置表中取值
            var id = GetDayId();
            // Same remote-or-local choice and index clamping as GetRedpackRandomRate.
            if (TSingleton<Ixberex.CreditRemoteConfMgr>.S.rewardConfigHandler.rewardConfigData != null)
            {
                var key = id - 1;
                key = Mathf.Clamp(key, 0, 9);

                return (Ixberex.TSingleton<Ixberex.CreditRemoteConfMgr>.S.rewardConfigHandler.rewardConfigData.configData[key].GetRedpackMax());
            }

            return (TDRewardTable.GetData(id).singleRewardMax);
        }

        /// <summary>
        /// 获取单个红包的最小值
        /// </summary>
        /// <returns></returns>
        private float GetSingleMinRewardValue()
        {
            // 从配置表中取值
            var id = GetDayId();

            // Same remote-or-local choice and index clamping as GetRedpackRandomRate.
            if (TSingleton<Ixberex.CreditRemoteConfMgr>.S.rewardConfigHandler.rewardConfigData != null)
            {
                var key = id - 1;
                key = Mathf.Clamp(key, 0, 9);

                return (Ixberex.TSingleton<Ixberex.CreditRemoteConfMgr>.S.rewardConfigHandler.rewardConfigData.configData[key].GetRedpackMin());
            }

            return (TDRewardTable.GetData(id).singleRewardMin);
        }

        /// <summary>
        /// 获取当前数值所在的区域
        /// id从1开始
        /// </summary>
        /// <returns></returns>
        public int GetDayId()
        {
            var value = GetCurCoinValue();

            // Uses the same null check as the lookups, so an id computed from the remote
            // thresholds is only ever used against remote entries.
            if (TSingleton<Ixberex.CreditRemoteConfMgr>.S.rewardConfigHandler.rewardConfigData != null)
            {
                return (GetIdByBonusValue(value));
            }

            return (TDRewardTable.GetIdByBonusValue(value));
        }

        private int GetIdByBonusValue(float value)
        {
            float total = 0;
            // Adds up each entry's level reward amount in order and returns the 1-based position
            // of the first running total that reaches value. Example: with amounts 5 and 10 and a
            // value of 12, the total 5 is below 12 and the total 15 covers it, so 2 is returned.
            for (var i = 0; i < TSingleton<Ixberex.CreditRemoteConfMgr>.S.rewardConfigHandler.rewardConfigData.configData.Count; i++)
            {
                // 累加金额
                total += Ixberex.TSingleton<Ixberex.CreditRemoteConfMgr>.S.rewardConfigHandler.rewardConfigData.configData[i].GetLevelRewardAmount();

                // 返回当前id
                if (value <= total) { return i + 1; }
            }

            // A value above the sum of all entries returns 10.
            return (10);
        }

        /// <summary>
        /// 获取当前金币数
        /// </summary>
        /// <returns></returns>
        public float GetCurCoinValue()
        {
            // 换算成元
            return float.Parse(Ixberex.DataClassHandler<Ixberex.CreditLocalData>.data.strPt) / 100;
        }

        /// <summary>
        /// 体力红包次数
        /// </summary>
        public int GetRedpackPowerCount()
        {
            // Writes the value to the log on every call before returning it.
            Log.i("power "+m_RedpackPowerCount);
            return m_RedpackPowerCount;
        }

        /// <summary>
        /// 体力红包 每日最大数量
        /// </summary>
        public int GetRedpackPowerDailyMax()
        {
            return m_DailyEnergyRedpackMax;
        }

        /// <summary>
        /// 体力红包增加额度
        /// </summary>
        public float GetPowerRedpackRate()
        {
            return m_PowerRedpackRate;
        }
        #endregion
    }
}
