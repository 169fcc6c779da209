/*
 * Converts speeds between km/h, m/s and miles per hour by scaling with a per-unit factor to km/h.
 */
namespace GameTelemetry
{
    public enum SPEED_UNIT
    {
        km_h,
        m_s,
        miles_h,
    };

    public static class SpeedUnitConverter
    {
        /// <summary>
        /// Indexed by the SPEED_UNIT value, so its order must match the enum; an undefined unit
        /// throws IndexOutOfRangeException.
        /// </summary>
        static float[] FactorUnit2kmh = new float[] { 1f, 3.6f, 1.6092f };

        /// <summary>
        /// Returns the conver factor from given unit to km_h
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static float Factor2km_h(SPEED_UNIT unit)
        {
            return FactorUnit2kmh[(int)unit];
        }

        /// <summary>
        /// converts given value in the unit to km_h
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static float ValueInKmh(float value, SPEED_UNIT unit)
        {
            return Factor2km_h(unit) * value;
        }

        /// <summary>
        /// Converts the given value in kmh to the given unit
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static float ValueFromKmh(float value, SPEED_UNIT unit)
        {
            // Inverse of ValueInKmh: 36 km/h converted to m_s is 36 / 3.6 = 10, and 10 m_s
            // converted to km/h is 3.6 * 10 = 36.
            return value / Factor2km_h(unit);
        }
    }
}
