/*
 * Describes one input device by name, kind and native device pointer, and provides pedal rumble
 * checks.
 */
using System;

namespace GameControlService.Features
{
    public class ZalmevanDevice
    {
        /// <summary>
        /// Device Typ
        /// Gibt an,welches Eingabegerät verwendet wird
        /// </summary>
        public enum TYPE : int
        {
            /// <summary>
            /// CSP
            /// </summary>
            WHEEL = 0,
            /// <summary>
            /// CSP Pedal
            /// </summary>
            PEDAL,
            /// <summary>
            /// CSP Shifter
            /// </summary>
            SHIFTER,
            /// <summary>
            /// CSP Handbrake
            /// </summary>
            HANDBRAKE
        }

        public String Name;
        public TYPE Type;
        /// <summary>
        /// Native pointer that identifies the device; Equals compares against it.
        /// </summary>
        public IntPtr DeviceObject;

        /// <summary>
        /// An overload taking a pointer, not an override of object.Equals; it returns true only
        /// when both addresses are equal.
        /// </summary>
        public bool Equals(IntPtr CompareDeviceObject)
        {   
            if (DeviceObject == CompareDeviceObject)
            {   
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// True only for the CSPV3 pedal type; any other code, including unknown ones, gives false.
        /// </summary>
        protected bool PrivateIsPedalRumbleThrottleSupported(Int16 WheelPedalType)
        {
            return GameControlDll.PEDAL_TYPE.CSPV3 == WheelPedalType;
        }//PrivateIsPedalRumbleThrottleSupported

        /// <summary>
        /// Uses the same single-type test as the throttle check.
        /// </summary>
        protected bool PrivateIsPedalRumbleBrakeSupported(Int16 WheelPedalType)
        {
            return (GameControlDll.PEDAL_TYPE.CSPV3 == WheelPedalType);
        }//PrivateIsPedalRumbleBrakeSupported
    }
}
