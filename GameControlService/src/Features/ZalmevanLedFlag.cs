/*
 * Wraps the native LedFlags* calls for a wheel's flag LEDs. DeviceWheelSet captures the wheel's
 * LedFlagInterface, or IntPtr.Zero for null, and always passes it to LedFlagsInitialize. SetLeds,
 * BlinkStart, BlinkStop and Stop do nothing while that pointer is zero. Their native calls take no
 * interface argument, so here the pointer serves only as the gate.
 */
using System;

namespace GameControlService.Features
{
    public class ZalmevanLedFlag
    {
        private IntPtr m_LedFlagsInterface = IntPtr.Zero;

        public ZalmevanLedFlag()
        {
        }

        public void DeviceWheelSet(ZalmevanDeviceWheel DeviceWheel)
        {
            m_LedFlagsInterface = (null == DeviceWheel) ? IntPtr.Zero : DeviceWheel.LedFlagInterface;
            // Initialization runs even with a zero pointer, so a detach also goes through
            // LedFlagsInitialize.
            GameControlDll.LedFlagsInitialize(m_LedFlagsInterface);
        }

        public void SetLeds(int LedColor0, int LedColor1, int LedColor2, int LedColor3, int LedColor4, int LedColor5, int Brightness, uint OnDuration, uint OffDuration)
        {
            if (IntPtr.Zero == m_LedFlagsInterface) 
            { 
                return; 
            }

            GameControlDll.LedFlagsSetLeds(LedColor0, LedColor1, LedColor2, LedColor3, LedColor4, LedColor5, Brightness, OnDuration, OffDuration);
        }

        public void BlinkStart(int Level, int CommandId)
        {
            if (IntPtr.Zero == m_LedFlagsInterface) 
            { 
                return; 
            }

            GameControlDll.LedFlagsBlinkStart(Level, CommandId);
        }

        public void BlinkStop()
        {
            if (IntPtr.Zero == m_LedFlagsInterface) 
            { 
                return; 
            }

            GameControlDll.LedFlagsBlinkStop();
        }

        public void Stop()
        {
            if (IntPtr.Zero == m_LedFlagsInterface) 
            { 
                return; 
            }

            GameControlDll.LedFlagsStop();
        }
    };
};
