/*
 * Converts weight between kilograms and pounds through a factor from each unit to kilograms.
 */
namespace GameTelemetry
{
    public enum WEIGHT_UNIT
    {
        KILOGRAMM,
        POUND
    }

    public class WeightUnitConverter
    {
        /// <summary>
        /// Indexed by WEIGHT_UNIT in enum order; one pound is 0.453592 kg. The array is public and
        /// writable, so edits affect every call.
        /// </summary>
        static public float[] FactorUnit2Weight = new float[] { 1f, 0.453592f };

        /// <summary>
        /// Returns the conver factor from given unit in KILOGRAMM
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static float Factor2UnitWeight(WEIGHT_UNIT unit)
        {
            return FactorUnit2Weight[(int)unit];
        }

        /// <summary>
        /// converts given value in the unit to weight in Kilogramm
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static float ValueInKilogramm(float value, WEIGHT_UNIT unit)
        {
            // Example: 10 lb gives 0.453592 * 10 = 4.53592 kg.
            return Factor2UnitWeight(unit) * value;
        }

        /// <summary>
        /// Converts the given value in weight of Kilogramm to the given unit
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static float ValueFromKilogramm(float value, WEIGHT_UNIT unit)
        {
            // Divides by the factor without rounding: 100 kg gives about 220.462 lb, while a value
            // already in KILOGRAMM is returned unchanged.
            return value / Factor2UnitWeight(unit);
        }

    }
}
