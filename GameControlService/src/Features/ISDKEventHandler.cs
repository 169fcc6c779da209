/*
 * Three SDK callbacks; only the ITM page callback takes a 16-bit device id.
 */
using System;

namespace GameControlService.Features
{
    public interface ISDKEventHandler
    {
        void SdkEventTuningMenuDataChangedCallback();
        void SdkEventItmPageChangedCallback(UInt16 DeviceId);
        void SdkEventAnalysisPageChangedCallback();
    }
}
