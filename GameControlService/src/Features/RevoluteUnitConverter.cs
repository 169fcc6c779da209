namespace GameControlService.Features
{
    public class RevoluteUnitConverter
    {
        static public float[] FactorUnit2Revolute = {
            1.0f,       // U/min
	        9.549297f       // rad/s
        };

        public static float Factor2UnitRevolute(REVOLUTE_UNIT unit)
        {
            return FactorUnit2Revolute[(int)unit];
        }

        /// <summary>
        /// Die meisten Angaben sind in U/min, deshalb wir festgelegt dass RPM U/min ist
        /// </summary>
        public static float ValueInRPM(float value, REVOLUTE_UNIT unit)
        {
            return Factor2UnitRevolute(unit) * value;
        }

        public static float VaueFromRPM(float value, REVOLUTE_UNIT unit)
        {
            return value / Factor2UnitRevolute(unit);
        }
    }
}
