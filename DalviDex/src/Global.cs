/*
 * Holds one shared, mutable calibration angle that starts at zero.
 */
namespace DalviDex
{
    public static class GLOBAL
    {
        public static int CalibrationAngle = 0;
    }
}
