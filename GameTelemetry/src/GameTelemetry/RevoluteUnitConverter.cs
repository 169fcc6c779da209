/*
 * Converts rotational speed between revolutions per minute and radians per second through a factor
 * to RPM.
 */
namespace GameTelemetry
{
    public enum REVOLUTE_UNIT
    {
        RPM,
        RADPERSEC
    }

    public class RevoluteUnitConverter
    {
        /// <summary>
        /// 9.549297 is 60 / (2π), the number of RPM in one rad/s. The array is indexed by
        /// REVOLUTE_UNIT and must follow its order.
        /// </summary>
        public static float[] FactorUnit2Revolute = new float[] { 1f, 9.549297f };

        /// <summary>
        /// Returns the conver factor from given unit to RPM
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static float Factor2UnitRevolute(REVOLUTE_UNIT unit)
        {
            return FactorUnit2Revolute[(int)unit];
        }

        /// <summary>
        /// converts given value in the unit to rpm
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static float ValueInRPM(float value, REVOLUTE_UNIT unit)
        {
            // Example: 10 rad/s gives 9.549297 * 10 = 95.49297 RPM.
            return Factor2UnitRevolute(unit) * value;
        }

        /// <summary>
        /// Converts the given value in rpm to the given unit
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static float VaueFromRPM(float value, REVOLUTE_UNIT unit)
        {
            // Divides by the same factor, so 1000 RPM converts to about 104.72 rad/s; a value
            // already in RPM is returned unchanged.
            return value / Factor2UnitRevolute(unit);
        }
    }
}
