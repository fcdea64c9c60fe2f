using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace SydaTia.Game
{
	/// <summary>
	/// The credit draw rules by item id (Resources/TDCreditDrawRuleTable); an item with no rule gives null.
	/// </summary>
	public static class TDCreditDrawRuleTable
	{
		private static Dictionary<int, TDCreditDrawRule> m_Rules;

		public static TDCreditDrawRule GetData(int id)
		{
			if (m_Rules == null)
			{
				m_Rules = new Dictionary<int, TDCreditDrawRule>();
				var text = (Resources.Load("TDCreditDrawRuleTable") as TextAsset).text;
				foreach (var rule in JsonMapper.ToObject<List<TDCreditDrawRule>>(text))
					m_Rules[rule.id] = rule;
			}
			TDCreditDrawRule data;
			return m_Rules.TryGetValue(id, out data) ? data : null;
		}
	}
}
