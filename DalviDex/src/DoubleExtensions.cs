/*
 * Turns a double into text using invariant-culture formatting, after rounding it to a bounded
 * number of decimal places.
 */
using System;
using System.Globalization;
using System.Linq;

namespace DalviDex
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// decimalPlaces is clamped to 0–15, the range Math.Round accepts, so -2 rounds to a whole
        /// number. Trailing zeros are not padded, so 2.0 gives "2".
        /// </summary>
        public static string ToDecimalString(this double value, int decimalPlaces = 1)
        {
            // Round to the specified decimal places
            double roundedValue = Math.Round(value, Math.Max(0, Math.Min(15, decimalPlaces)));

            return roundedValue.ToString(CultureInfo.InvariantCulture);
        }
    }
}
