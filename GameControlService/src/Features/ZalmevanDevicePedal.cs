/*
 * Prepares a pedal device. Create finds the pedal's native handle by enumerating devices, reads
 * the pedal type, records which rumble features that type supports, and for four pedal types
 * fetches a rumble interface used over USB. Destroy undoes only that last step by clearing the
 * interface pointer.
 */
using System;

namespace GameControlService.Features
{
    public partial class ZalmevanDevicePedal : ZalmevanDevice
    {
        public ZalmevanDevicePedalProperties Properties = new ZalmevanDevicePedalProperties();

        public IntPtr RumblePedalViaUsbInterface = IntPtr.Zero;

        /// <summary>
        /// Create returns false as soon as the device search or the type query fails, and later
        /// steps do not run. The result of PrivateInterfaceCreate is ignored, so a missing rumble
        /// interface still gives true.
        /// </summary>
        public bool Create()
        {
            if (false == PrivateDevicePedalObjectGet())
                return false;


            if (false == GameControlDll.DevicePedalTypeGet(DeviceObject, ref Properties.PedalType))
                return false;

            Properties.IsPedalRumbleBrakeSupported =
                PrivateIsPedalRumbleBrakeSupported(Properties.PedalType);
            Properties.IsPedalRumbleThrottleSupported =
                PrivateIsPedalRumbleThrottleSupported(Properties.PedalType);

            //rumble works via USB interface - start it here             
            if ((GameControlDll.PEDAL_TYPE.CSPV3 == Properties.PedalType) || (GameControlDll.PEDAL_TYPE.CSLEPLCK == Properties.PedalType) || (GameControlDll.PEDAL_TYPE.CSLPLCK == Properties.PedalType) || (GameControlDll.PEDAL_TYPE.PODIUMPEDALS == Properties.PedalType))
            {
                PrivateInterfaceCreate();
            }

            return true;
        }

        public void Destroy()
        {
            PrivateInterfaceDestroy();
        }

        bool PrivateInterfaceCreate()
        {
            var rtn = GameControlDll.InterfaceRumblePedalGet(DeviceObject, ref RumblePedalViaUsbInterface);
            if (GameControlDll.ERROR.SUCCESS != rtn)
            { return false; }

            return true;
        }

        void PrivateInterfaceDestroy()
        {
            // Only the stored pointer is cleared; no native release call is made here.
            if (IntPtr.Zero != RumblePedalViaUsbInterface)
            {
                RumblePedalViaUsbInterface = IntPtr.Zero;
            }
        }

        bool PrivateDevicePedalObjectGet()
        {
            // Walks device indices 0, 1, 2 and so on until DeviceEnumerate returns false, writing
            // each handle into DeviceObject, and stops at the first device whose name equals one
            // of the three pedal names. Any handle set by the caller is overwritten. The
            // 512-character string serves as the buffer for the native name call.
            int devicenum = 0;
            bool rtn = true;
            bool found = false;
            while (rtn)
            {
                rtn = GameControlDll.DeviceEnumerate(devicenum++, ref DeviceObject);
                if (rtn)
                {
                    var deviceName = new string(new char[512]);
                    GameControlDll.DeviceNameGet(DeviceObject, ref deviceName);

                    if ((deviceName == GameControlDll.DEVICE_NAME.PEDAL_CSL_NAME) ||
                        (deviceName == GameControlDll.DEVICE_NAME.PEDAL_CSP_NAME) ||
                        (deviceName == GameControlDll.DEVICE_NAME.PEDAL_PODIUM_NAME))
                    {
                        found = true;
                        break;

                    }
                }
            }

            return found;
        }
    }
}
