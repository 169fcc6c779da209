/*
 * Answers the LED adapter calls as if no device exists: it reports not available and zero LEDs,
 * and returns false from every write and switch-off, with no other effect.
 */
namespace GameControlService.Features.Feature_Led
{
    public class NoLedDeviceAdapter : ILedAdapter
    {
        public bool IsAvaiable()
        {
            return false;
        }

        public bool LedCount(ref int LedCount)
        {
            LedCount = 0;
            return false;
        }

        public bool SetLedColorStrip(LedColorStrip ledColorStrip, bool IsRevLedFlash,int Brightness)
        {
            return false;
        }

        public bool SetOff()
        {
            return false;
        }
    }
}
