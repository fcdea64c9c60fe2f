using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace SydaTia.Game
{
	/// <summary>
	/// A row of the main task table (Resources/TDMainTaskTable): the condition checker class and its
	/// target, the reward handler class and its value, both as text for their Init.
	/// </summary>
	public class TDMainTaskTable
	{
		private static Dictionary<int, TDMainTaskTable> m_Rows;

		public int id;
		public string checker;
		public string target;
		public string reward;
		public string value;

		public static TDMainTaskTable GetData(int id)
		{
			if (m_Rows == null)
			{
				m_Rows = new Dictionary<int, TDMainTaskTable>();
				var text = (Resources.Load("TDMainTaskTable") as TextAsset).text;
				foreach (var row in JsonMapper.ToObject<List<TDMainTaskTable>>(text))
					m_Rows[row.id] = row;
			}
			TDMainTaskTable data;
			return m_Rows.TryGetValue(id, out data) ? data : null;
		}
	}
}
