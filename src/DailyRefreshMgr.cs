/*
 * Runs the daily resets once per calendar day by comparing today's day-of-year with the value
 * saved in PlayerPrefs. Init loads the saved day, runs the check at once, then registers the same
 * check with the Timer singleton.
 */
using System;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class DailyRefreshMgr : TSingleton<DailyRefreshMgr>
    {
        private string m_LastDayKey = "DailyRefresh_LastDayKey";
        private int m_LastDay = -1;

        public void Init()
        {
            Load();
            StartDateChecker();
        }

        public void Update()
        {
        }

        #region tool function

        private void Load()
        {
            m_LastDay = PlayerPrefs.GetInt(m_LastDayKey, -1);
        }

        private void Save()
        {
            PlayerPrefs.SetInt(m_LastDayKey, m_LastDay);
        }

        private void StartDateChecker()
        {
            OnPassDayEvent(0);
           
            TMonoSingleton<Timer>.S.Post2Really(OnPassDayEvent,10,-1);
        }

        private void OnPassDayEvent(int count)
        {
            var cur = DateTime.Today.DayOfYear;
            // Example: saved day 45 and today 46. The new day is saved first, then player data is
            // refreshed, OnDayRefresh is sent and the daily bonus values are reset.
            if (m_LastDay != cur)
            {
                m_LastDay = cur;
                Save();

                TSingleton<GameDataMgr>.S.GetPlayerInfoData().OnDayRefresh();
                
                TSingleton<EventSystem>.S.Send(EventID.OnDayRefresh);
                TSingleton<GameDataMgr>.S.GetPlayerInfoData().ResetDailyBonusValue();
            }
        }
        #endregion
    }
}
