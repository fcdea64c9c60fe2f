using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// Classic-mode levels 1..100 and the score each must reach (Resources/TDClassicModeLevelTable.json).
    /// </summary>
    public static class TDClassicModeLevelTable
    {
        public class Row
        {
            public int level;
            public int score;
        }

        private static List<Row> m_Rows;

        /// <summary>
        /// Rows are in level order; a level outside the table gives its first or last row.
        /// </summary>
        public static Row GetData(int level)
        {
            if (m_Rows == null)
            {
                m_Rows = JsonMapper.ToObject<List<Row>>((Resources.Load("TDClassicModeLevelTable") as TextAsset).text);
            }
            return m_Rows[Mathf.Clamp(level, 1, m_Rows.Count) - 1];
        }
    }
}
