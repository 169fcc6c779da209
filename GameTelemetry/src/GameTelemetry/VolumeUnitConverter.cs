/*
 * Converts fuel volume between liters and US gallons; only results expressed in the target unit
 * are rounded.
 */
using System;

namespace GameTelemetry
{
    public enum VOLUME_UNIT
    {
        LITER,
        GALLONS
    }

    public class VolumeUnitConverter
    {
        static public float[] FactorUnit2Volume = new float[] { 1f, 3.785412f };

        /// <summary>
        /// Returns the conver factor from given unit to LITER
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static float Factor2UnitVolume(VOLUME_UNIT unit)
        {
            return FactorUnit2Volume[(int)unit];
        }

        /// <summary>
        /// converts given value in the unit to LITER
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static float ValueInLiter(float value, VOLUME_UNIT unit)
        {
            // No rounding is done on this path: 5 gallons gives 3.785412 * 5 = 18.92706 L.
            return Factor2UnitVolume(unit) * value;
        }

        /// <summary>
        /// Converts the given value in liters to the given unit
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static float ValueFromLiter(float value, VOLUME_UNIT unit)
        {
            // The quotient goes through decimal so it can be rounded to one place, using
            // Decimal.Round's default round-half-to-even rule. For example, 20 L gives 5.2834
            // gallons, returned as 5.3. NaN or infinite input makes Convert.ToDecimal throw
            // OverflowException.
            return (float)Decimal.Round(Convert.ToDecimal(value / Factor2UnitVolume(unit)), 1);
        }
    }
}
