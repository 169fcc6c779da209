/*
 * Converts volumes to and from liters using a factor table indexed by the enum's integer value.
 */
namespace GameControlService.Features
{
    public class VolumeUnitConverter
    {
        public static float[] FactorUnit2Volume =
        {
            1.0f, // liter
            3.785412f, // gallon us
        };

        public static float Factor2UnitVolume(VOLUME_UNIT unit)
        {
            return FactorUnit2Volume[(int)unit];
        }

        public static float ValueInLiter(float value, VOLUME_UNIT unit)
        {
            return Factor2UnitVolume(unit) * value;
        }

        public static float ValueFromLiter(float value, VOLUME_UNIT unit)
        {
            // Rounds to one decimal, with midpoints going to even: 10 at factor 3.785412 gives
            // 2.6. NaN or infinity make Convert.ToDecimal throw.
            return (float)decimal.Round(System.Convert.ToDecimal(value/Factor2UnitVolume(unit)), 1);
        }

    }
}
