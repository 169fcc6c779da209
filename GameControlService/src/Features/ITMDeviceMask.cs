/*
 * Single-bit flags per ITM display (1, 2, 8, 16, 32) that combine by bitwise OR; None is -1.
 */
namespace GameControlService.Features
{
    public static class ITMDeviceMask
    {
        public const int None = -1;
        public const int Base = 1;
        public const int Bme = 2;
        public const int Bentley = 8;
        public const int Gtswx = 16;
        public const int FormV3 = 32;
    }
}
