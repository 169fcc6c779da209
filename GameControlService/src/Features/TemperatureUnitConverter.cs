namespace GameControlService.Features
{
    public class TemperatureUnitConverter
    {
        static private float[]  FactorUnit2Celcius = {
            1.0f,       // unit celcius
	        0.555555f   // unit fahrenheit
        };

        static private float[] OffsetUnit2Clecius = {
            0.0f,       // unit celcius
	        -32f        // unit fahrenheit
        };

        /// <summary>
        /// C = (F - 32f) / 1.8f
        /// C = (value + offset) * factor
        /// </summary>
        static public float ValueInCelcius(float value, TEMPERATURE_UNIT unit)
        {
            return (value + OffsetUnit2Clecius[(int)unit]) * FactorUnit2Celcius[(int)unit];
        }

        /// <summary>
        /// value
        /// C   = (value + offset)* factor
        /// C-> = C / factor - offset
        /// </summary>
        static public float ValueFromClecius(float value, TEMPERATURE_UNIT unit)
        {
            return value / FactorUnit2Celcius[(int)unit] - OffsetUnit2Clecius[(int)unit];
        }

    }
}
