using System;
using System.Globalization;

namespace SydaTia.Game
{
	/// <summary>
	/// A main task's reward; the value comes from the table as text and is read as T.
	/// </summary>
	public class RewardHandlerBase<T> : IRewardHandler
	{
		protected T m_Value;

		public virtual void Init(string targetValue)
		{
			m_Value = (T)Convert.ChangeType(targetValue, typeof(T), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Subclasses pay m_Value after this.
		/// </summary>
		public virtual void OnRewardClaimed()
		{
		}
	}
}
