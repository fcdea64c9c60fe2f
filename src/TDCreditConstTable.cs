using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace SydaTia.Game
{
	/// <summary>
	/// The credit module's constants by key (Resources/TDCreditConstTable); a missing key reads 0.
	/// </summary>
	public static class TDCreditConstTable
	{
		private static Dictionary<string, int> m_Values;

		public static int GetKeyInt(string key)
		{
			if (m_Values == null)
				m_Values = JsonMapper.ToObject<Dictionary<string, int>>((Resources.Load("TDCreditConstTable") as TextAsset).text);
			int value;
			return m_Values.TryGetValue(key, out value) ? value : 0;
		}
	}
}
