/*
 * Converts pressure values to and from psi by scaling with a per-unit factor looked up by the
 * enum's integer value.
 */
namespace GameControlService.Features
{
    public class PressureUnitConverter
    {
        public static float[] FactorUnit2Psi = {
            1.0f,       // unit bar
	        14.5038f    // unit psi
        };

        /// <summary>
        /// An enum value outside the table's two indices throws IndexOutOfRangeException.
        /// </summary>
        public static float Factor2Psi(PRESSURE_UNIT unit)
        {
            return FactorUnit2Psi[(int)unit];
        }

        public static float ValueInPsi(float value, PRESSURE_UNIT unit)
        {
            return Factor2Psi(unit) * value;
        }

        public static float ValueFromPsi(float value, PRESSURE_UNIT unit)
        {
            return value / Factor2Psi(unit);
        }
    }
}
