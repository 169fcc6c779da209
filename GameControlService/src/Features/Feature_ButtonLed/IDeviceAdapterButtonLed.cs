/*
 * Declares button-LED device operations; each returns bool, and LedCount passes the count back
 * through its ref argument.
 */
using System.Collections.Generic;

namespace GameControlService.Features.Feature_ButtonLed
{
    public interface IDeviceAdapterButtonLed
    {
        bool IsAvailable();
        bool LedCount(ref int LedCount);

        bool SetLedColorStrip(List<FPButtonLedColor> Color);

        bool IsRevLedModeEnabled();
        bool SetRevLedMode(bool Enable);

        bool SaveValues();
        bool SetOff();
    }
}
