/*
 * Converts pressures between psi and bar by multiplying or dividing by a per-unit factor to psi.
 */
namespace GameTelemetry
{
    public enum PRESSURE_UNIT
    {
        PSI,
        BAR
    }

    public class PressureUnitConverter
    {
        /// <summary>
        /// Indexed by PRESSURE_UNIT, so entries must stay in enum order. The array is public and
        /// writable, so any change alters every later conversion.
        /// </summary>
        public static float[] FactorUnit2Psi = new float[] { 1f, 14.5038f };

        /// <summary>
        /// Returns the conver factor from given unit to psi
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static float Factor2Psi(PRESSURE_UNIT unit)
        {
            return FactorUnit2Psi[(int)unit];
        }

        /// <summary>
        /// converts given value in the unit to psi
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static float ValueInPsi(float value, PRESSURE_UNIT unit)
        {
            return Factor2Psi(unit) * value;
        }

        /// <summary>
        /// Converts the given value in psi to the given unit
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static float ValueFromPsi(float value, PRESSURE_UNIT unit)
        {
            // Example: 2 bar is 2 * 14.5038 = 29.0076 psi, and dividing 29.0076 psi by 14.5038
            // gives back 2 bar.
            return value / Factor2Psi(unit);
        }
    }
}
