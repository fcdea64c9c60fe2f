using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// Local day table of red packet values (Resources/TDRewardTable.json), used while the server's
    /// reward_config is missing. A day lasts until the cumulative amount passes its bound.
    /// </summary>
    public static class TDRewardTable
    {
        public class Row
        {
            public int id;
            public float amount;
            public float randomRedpackProbability;
            public int levelRedpackInterval;
            public float singleRewardMin;
            public float singleRewardMax;
        }

        private static List<Row> m_Rows;

        private static List<Row> rows
        {
            get
            {
                if (m_Rows == null)
                {
                    m_Rows = JsonMapper.ToObject<List<Row>>((Resources.Load("TDRewardTable") as TextAsset).text);
                }
                return m_Rows;
            }
        }

        /// <summary>
        /// Ids outside the table give its first or last day.
        /// </summary>
        public static Row GetData(int id)
        {
            return rows[Mathf.Clamp(id, 1, rows.Count) - 1];
        }

        /// <summary>
        /// Same rule as BonusMgr's remote one: amounts 12 and 3 give bounds 12 and 15, so 12 is
        /// day 1, 12.5 day 2; past the last bound, the last day.
        /// </summary>
        public static int GetIdByBonusValue(float value)
        {
            float total = 0;
            for (int i = 0; i < rows.Count; i++)
            {
                total += rows[i].amount;
                if (value <= total) return rows[i].id;
            }
            return rows[rows.Count - 1].id;
        }
    }
}
