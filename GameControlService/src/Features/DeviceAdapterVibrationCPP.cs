/*
 * Passes vibration strengths to the native bridge through a device handle given at construction,
 * one channel per array position.
 */
using System;
using System.Linq;

namespace GameControlService.Features
{
    public class DeviceAdapterVibrationCPP : IDeviceAdapterVibration
    {
        nint _VibrationInterface;

        public DeviceAdapterVibrationCPP(nint pVibrationDevice)
        {
            _VibrationInterface = pVibrationDevice;
        }

        public bool SetVibrationStrength(int[] StrengthsPrecentage)
        {
            bool Success = true;

            int Idx = 0;
            // Element i goes to channel i, so { 30, 80 } sets channel 0 to 30 and channel 1 to 80,
            // followed by a single submit call.
            foreach(var it in StrengthsPrecentage)
            {
                Success &= GameControlDll.VibrationSetOn(_VibrationInterface, Idx, it);
                Idx++;
            }
            Success &= GameControlDll.RevLedSubmitToDevice(_VibrationInterface);
            return Success;
        }

        public bool SetOff(int index)
        {
            // The single & runs both calls even if the first fails. The first index channels get
            // strength 1 and then 0.
            return SetVibrationStrength(Enumerable.Repeat(1, index).ToArray())
                 & SetVibrationStrength(Enumerable.Repeat(0, index).ToArray());
        }

        public bool IsAvailable()
        {
            return true;
        }

        //this uses the default value
        public bool SetOff()
        {
            return SetOff(2);
        }
    }
}
