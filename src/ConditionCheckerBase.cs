using System;
using System.Globalization;
using UnityEngine;

namespace SydaTia.Game
{
	/// <summary>
	/// A main task's condition. The target comes from the table as text and is read as T
	/// (a text that is not a T throws FormatException).
	/// </summary>
	public abstract class ConditionCheckerBase<T> : IConditionChecker
	{
		protected T m_TargetValue;

		public virtual void Init(string targetValue)
		{
			m_TargetValue = (T)Convert.ChangeType(targetValue, typeof(T), CultureInfo.InvariantCulture);
		}

		public abstract bool IsFinished();

		public abstract string GetCurrentValue();

		public abstract string GetTargetValue();

		/// <summary>
		/// Current over target when both read as numbers, else 0 or 1 by IsFinished.
		/// </summary>
		public virtual float GetProgressPercent()
		{
			double cur, target;
			if (double.TryParse(GetCurrentValue(), out cur) && double.TryParse(GetTargetValue(), out target) && target > 0)
				return Mathf.Clamp01((float)(cur / target));
			return IsFinished() ? 1f : 0f;
		}
	}
}
