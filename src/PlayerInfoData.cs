/*
 * Holds the player's currencies, daily counters and red-pack statistics. The coin total and daily
 * bonus live in private double and float fields, mirrored into the public strings coinNumStr and
 * dailyBonusValue on every change. Init parses those strings back, so it must run before any
 * getter or Add call reads them, and it registers a PlayerInfoTimeObserver with TimeUpdateMgr.
 * Coin and diamond changes send OnAddCoinNum or OnAddDiamondNum, and the mutators call
 * SetDataDirty.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class PlayerInfoData : DataDirtyHandler, IResetHandler
    {
        public string coinNumStr;     
        public string dailyBonusValue = "0";
        public int coinNum;
        public int diamondNum;
        public int day;
        public bool isFirstBonus = true;
        public string lastPlayTime;
        public int watchAdCount;
        public int getRedPackCount;
        public int openRedPackCount;
        public int dailyLevelCompleteBonusCount;
        public int dailyRandomBonusCount;
        public int dailyPowerRedpackCount;
        public int powerRedpackFullCount;
        public int powerRedpackClickCount;

        private double m_CoinNum;
        private float m_DailyBonusValue;      
        private PlayerInfoTimeObserver m_TimeObserver;
        private float m_LastSendEventTime = 0f;


        /// <summary>
        /// Writes coinNumStr and lastPlayTime as parseable text so a later Init and SetLastPlayTime
        /// can read them; dailyBonusValue relies on its initializer of "0".
        /// </summary>
        public void SetDefaultValue()
        {
            m_CoinNum = 0;
            coinNumStr = m_CoinNum.ToString();
            coinNum = 0;
            diamondNum = 0;
            lastPlayTime = "0";

            SetDataDirty();
        }

        public void Init()
        {
            // double.Parse and float.Parse use the current culture and throw on null or malformed
            // text.
            m_CoinNum = double.Parse(this.coinNumStr);
            m_DailyBonusValue = float.Parse(this.dailyBonusValue);          
            
            m_TimeObserver = new PlayerInfoTimeObserver();
            // Each call creates and adds a new observer, so calling Init twice registers two.
            TSingleton<TimeUpdateMgr>.S.AddObserver(m_TimeObserver);
        }

        public void AddWatchAdCount()
        {
            watchAdCount++;
            SetDataDirty();
        }

        public void SetCoinNum(double num)
        {
            m_CoinNum = num;
            coinNumStr = m_CoinNum.ToString();

            TSingleton<EventSystem>.S.Send(EventID.OnAddCoinNum);
            SetDataDirty();
        }

        public double GetCoinNum()
        {
            return m_CoinNum;
        }

        public int GetDiamondNum()
        {
            return diamondNum;
        }

        public void AddCoinNum(double delta)
        {
            m_CoinNum += delta;
            // Coins floor at zero: 50 plus -80 gives -30, stored as 0.
            if (m_CoinNum < 0)
            {
                m_CoinNum = 0;
            }

            coinNumStr = m_CoinNum.ToString();

            TSingleton<EventSystem>.S.Send(EventID.OnAddCoinNum);
            SetDataDirty();
        }

        public void AddDiamondNum(int delta)
        {
            diamondNum += delta;
            if(diamondNum < 0)
            {
                diamondNum = 0;
            }

            TSingleton<EventSystem>.S.Send(EventID.OnAddDiamondNum);
            SetDataDirty();
        }

        public void SetLastPlayTime(string time)
        {
            // Both values are parsed as long on each call, and the time only moves forward: with
            // 200 stored, 150 is ignored and 300 is kept. An equal value changes nothing and does
            // not call SetDataDirty.
            if(long.Parse(time) > long.Parse(this.lastPlayTime))
            {
                this.lastPlayTime = time;
                SetDataDirty();
            }         
        }

        /// <summary>
        /// Clears only the coin total; diamonds and counters are left as they are.
        /// </summary>
        public void OnReset()
        {
            m_CoinNum = 0;
            coinNumStr = m_CoinNum.ToString();

            TSingleton<EventSystem>.S.Send(EventID.OnAddCoinNum);
            
            SetDataDirty();
        }

        public void OnDayRefresh()
        {
            day++;
            // Day advances by one and stays in 1..30: 30 stays 30, and a stored -1 becomes 0,
            // raised to 1. The three daily counters are reset at the same time.
            day = Mathf.Clamp(day, 1, 30);
            dailyLevelCompleteBonusCount = 0;
            dailyRandomBonusCount = 0;
            dailyPowerRedpackCount = 0;
            SetDataDirty();
        }

        public int GetDay()
        {
            // The clamp writes back to the field without calling SetDataDirty.
            day = Mathf.Clamp(day, 1, 30);
            return day;
        }

        public void ResetDailyBonusValue()
        {
            m_DailyBonusValue = 0f;
            this.dailyBonusValue = m_DailyBonusValue.ToString();
            
            SetDataDirty();
        }

        public void AddDailyBonusValue(float delta)
        {
            m_DailyBonusValue += delta;
            this.dailyBonusValue = m_DailyBonusValue.ToString();
            
            SetDataDirty();
        }

        public float GetDailyBonusValue()
        {
            return m_DailyBonusValue;
        }

        public void SetFirstBonus(bool isFirstBonus)
        {
            this.isFirstBonus = isFirstBonus;
            SetDataDirty();
        }

        public void OnGetRedPack(int delta)
        {
            getRedPackCount += delta;
            SetDataDirty();
        }

        public void OnOpenRedPack(int delta)
        {
            openRedPackCount += delta;
            SetDataDirty();
        }

        public void AddLevelBonusCount()
        {
            dailyLevelCompleteBonusCount += 1;
            SetDataDirty();
        }

        public void AddGameBonusCount()
        {
            dailyRandomBonusCount += 1;
            SetDataDirty();
        }

        public void AddPowerRedpackCount()
        {
            dailyPowerRedpackCount += 1;
            SetDataDirty();
        }

        public void AddPowerRedpackFullCount()
        {
            powerRedpackFullCount += 1;
            SetDataDirty();
        }

        public void AddPowerRedpackClickCount()
        {
            powerRedpackClickCount += 1;
            SetDataDirty();
        }
    }
}
