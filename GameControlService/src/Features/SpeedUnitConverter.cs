/*
 * Converts speeds to and from km/h with a per-unit multiplier table indexed by the enum's integer
 * value.
 */
namespace GameControlService.Features
{
    public static class SpeedUnitConverter
    {
        public static float Factor2km_h(SPEED_UNIT unit)
        {
            return FactorUnit2kmh[(int)unit];
        }

        public static float ValueInKmh(float value, SPEED_UNIT unit)
        {
            return Factor2km_h(unit) * value;
        }

        /// <summary>
        /// Inverse of ValueInKmh: with factor 3.6, 36 becomes 10.
        /// </summary>
        public static float ValueFromKmh(float value, SPEED_UNIT unit)
        {
            return value / Factor2km_h(unit);
        }

        static float[] FactorUnit2kmh = {
            1.0f,   // unit kmh
	        3.6f,   // unit ms
	        1.609200f  // unit mph
        };

    }
}
