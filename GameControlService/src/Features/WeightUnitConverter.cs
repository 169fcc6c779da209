/*
 * Converts weights to and from kilograms by multiplying or dividing by a factor indexed by the
 * enum's integer value.
 */
namespace GameControlService.Features
{
    public class WeightUnitConverter
    {
        public static float[] FactorUnit2Weight =
        {
            1.0f, // kilogramm
            0.453592f, // pounds
        };

        public static float Factor2UnitWeight(WEIGHT_UNIT unit)
        {
            return FactorUnit2Weight[(int)unit];
        }

        public static float ValueInKilogramm(float value, WEIGHT_UNIT unit)
        {
            return Factor2UnitWeight(unit) * value;
        }

        /// <summary>
        /// Unlike the volume conversion, no rounding is applied: 4.53592 at factor 0.453592 returns
        /// about 10.
        /// </summary>
        public static float ValueFromKilogramm(float value, WEIGHT_UNIT unit)
        {
            return value / Factor2UnitWeight(unit);
        }
    }
}
