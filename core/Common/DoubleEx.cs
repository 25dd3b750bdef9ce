/*
 * Converts a value between units that differ only in an n, u, m or k prefix, scaling by ten to the
 * difference of the two prefix exponents.
 */
using System;
using System.Collections.Generic;

namespace Ixvotor.Core.Common
{
    public static class DoubleEx
    {
        private static readonly Dictionary<char, int> Prefixes = new Dictionary<char, int>
        {
            { 'n', -9 }, { 'u', -6 }, { 'm', -3 }, { 'k', 3 }
        };

        /// <summary>
        /// 单位换算，按单位的词头(n u m k)换算，如 1.5 V 为 1500 mV
        /// </summary>
        public static double Convert(this double value, string fromUnit, string toUnit)
        {
            int shift = Exponent(fromUnit) - Exponent(toUnit);
            // 1.5 from "V" to "mV": 0 - (-3) = 3, so 1.5 * 10^3 = 1500; a negative shift divides
            // instead, which keeps the power positive.
            return shift >= 0 ? value * Math.Pow(10, shift) : value / Math.Pow(10, -shift);
        }

        private static int Exponent(string unit)
        {
            // A one-letter unit such as "m" is read as unprefixed (exponent 0), as is any unknown
            // first letter.
            return unit.Length > 1 && Prefixes.TryGetValue(unit[0], out int exponent) ? exponent : 0;
        }
    }
}
