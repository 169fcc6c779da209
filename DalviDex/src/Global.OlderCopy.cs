/*
 * Shares one mutable calibration angle across the library, starting at zero.
 */
namespace DalviDex
{
    /// <summary>
    /// Global values shared by this library
    /// </summary>
    public static class GLOBAL
    {
        public static int CalibrationAngle = 0;
    }
}
