/*
 * Shortens numbers with K, M, B and T suffixes, dividing by 1000 for each step.
 */
using System;
using System.Globalization;

namespace Ixberex
{
    public static class StringHelper
    {
        private static readonly string[] s_Units = { "", "K", "M", "B", "T" };

        /// <summary>
        /// Short number: 999 stays "999", 1234 is "1.23K", 1500000 is "1.5M" (cut, not rounded).
        /// </summary>
        public static string MinifyFormat(double value)
        {
            int unit = 0;
            // The unit cap stops at T, so 5e15 gives 5000T.
            while (Math.Abs(value) >= 1000 && unit < s_Units.Length - 1)
            {
                value /= 1000;
                unit++;
            }
            // Truncation goes toward zero for negatives too: -1239 becomes -1.239, then -123 /
            // 100, giving -1.23K.
            value = unit == 0 ? Math.Truncate(value) : Math.Truncate(value * 100) / 100;
            return value.ToString("0.##", CultureInfo.InvariantCulture) + s_Units[unit];
        }
    }
}
