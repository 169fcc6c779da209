/*
 * Shared fields for a device record: a name, a TYPE and the native device pointer, plus pedal
 * rumble checks for subclasses.
 */
using System;

using GameControlDll;

namespace GameControlService.Features
{
    /// <summary>
    /// The Base Class for a Fanatec human interface device.
    /// Every device shares some of these attributes below
    /// </summary>
    public class ZalmevanDevice
    {
        public string Name;
        public enum TYPE
        {
            WHEEL=0,
            PEDAL,
            SHIFTER,
            HANDBRAKE
        } ;
        public TYPE Type;
        public IntPtr DeviceObject;
        /// <summary>
        /// Identity is the native pointer alone; this overload takes an IntPtr and does not replace
        /// object.Equals.
        /// </summary>
        public bool Equals(IntPtr CompareDeviceObject)
        {
            if(DeviceObject == CompareDeviceObject)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both rumble checks accept exactly one pedal type constant and return false for every
        /// other code.
        /// </summary>
        protected bool PrivateIsPedalRumbleThrottleSupported(Int16 WheelPedalType)
        {
            if (PEDAL_TYPE.CSPV3 == WheelPedalType)
            {
                return true;
            }
            return false;
        }

        protected bool PrivateIsPedalRumbleBrakeSupported(Int16 WheelPedalType)
        {
            if (PEDAL_TYPE.CSPV3 == WheelPedalType)
            {
                return true;
            }
            return false;
        }
    }
}
