/*
 * Converts temperatures between Celsius and Fahrenheit, adding an offset before scaling and
 * removing it after.
 */
namespace GameTelemetry
{
    public enum TEMPERATURE_UNIT
    {
        Celcius,
        Fahrenheit
    }

    public class TemperatureUnitConverter
    {
        /// <summary>
        /// Both arrays are indexed by TEMPERATURE_UNIT and must follow its order.
        /// </summary>
        static float[] FactorUnit2Celcius = new float[] { 1f, 0.555555f };
        static float[] OffsetUnit2Clecius = new float[] { 0f, - 32};
        
        /// <summary>
        /// converts given value in the unit to celcius
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static float ValueInCelcius(float value, TEMPERATURE_UNIT unit)
        {
            // 212 °F gives (212 - 32) * 0.555555 = 99.9999, slightly under 100 because the factor
            // is truncated.
            return (value + OffsetUnit2Clecius[(int)unit]) * FactorUnit2Celcius[(int)unit];
        }

        /// <summary>
        /// Converts the given value in celcius to the given unit
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static float ValueFromClecius(float value, TEMPERATURE_UNIT unit)
        {
            // Undoes ValueInCelcius in reverse order: 100 / 0.555555 - (-32) gives about 212.0002
            // °F.
            return (value / FactorUnit2Celcius[(int)unit]) - OffsetUnit2Clecius[(int)unit];
        }
    }
}
