/*
 * Answers the button LED adapter calls as if no device exists: it reports not available and zero
 * LEDs, and returns false from every write, mode switch, save and switch-off, with no other effect.
 */
using System.Collections.Generic;

namespace GameControlService.Features.Feature_ButtonLed
{
    public class NoButtonLedDeviceAdapter : IDeviceAdapterButtonLed
    {
        public bool IsAvailable()
        {
            return false;
        }

        public bool LedCount(ref int LedCount)
        {
            LedCount = 0;
            return false;
        }

        public bool SetLedColorStrip(List<FPButtonLedColor> Color)
        {
            return false;
        }

        public bool IsRevLedModeEnabled()
        {
            return false;
        }

        public bool SetRevLedMode(bool Enable)
        {
            return false;
        }

        public bool SaveValues()
        {
            return false;
        }

        public bool SetOff()
        {
            return false;
        }
    }
}
