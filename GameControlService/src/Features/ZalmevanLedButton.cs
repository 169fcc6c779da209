/*
 * Wraps the native LedButton* calls of GameControlDll for the button LEDs of one wheel.
 * DeviceWheelSet copies the wheel's LedButtonInterface into m_LedButtonInterface, and every other
 * method checks that copy and the wheel. With no wheel or a zero pointer, Count returns -1 and the
 * rest return false without reaching native code. SaveColor and SaveBrightness are separate calls
 * from the colour and brightness setters.
 */
using System;
using DalviDex;

namespace GameControlService.Features
{
    public class ZalmevanLedButton
    {
        private ZalmevanDeviceWheel m_DeviceWheel;
        /// <summary>
        /// Copied once in DeviceWheelSet. A later change to the wheel's LedButtonInterface is not
        /// picked up until DeviceWheelSet runs again.
        /// </summary>
        private IntPtr m_LedButtonInterface = IntPtr.Zero;

        public ZalmevanLedButton() 
        { 
        }

        public void DeviceWheelSet(ZalmevanDeviceWheel DeviceWheel)
        {
            m_DeviceWheel = DeviceWheel;
            // Null also clears the cached pointer, so every method's guard fails after a detach.
            if (null == DeviceWheel)
            {
                m_LedButtonInterface = IntPtr.Zero;
                return;
            }

            m_LedButtonInterface = DeviceWheel.LedButtonInterface;
        }

        /// <summary>
        /// A return of -1 means no native call was made; otherwise the native count is passed
        /// through.
        /// </summary>
        public int Count()
        {
            return ((    null == m_DeviceWheel
                    ||  IntPtr.Zero == m_LedButtonInterface
                    )
                    ?   -1 
                    :   GameControlDll.LedButtonGetCount(m_LedButtonInterface)
            );
        }

        public bool SetOn(int LedIndex)
        {
            return ((    null == m_DeviceWheel 
                    ||  IntPtr.Zero == m_LedButtonInterface
                    )
                    ?   false
                    :   GameControlDll.LedButtonSetOn(m_LedButtonInterface, LedIndex)
            );
        }

        public bool SetOff(int LedIndex)
        {
            return ((    null == m_DeviceWheel 
                    ||  IntPtr.Zero == m_LedButtonInterface
                    )
                    ?   false 
                    :   GameControlDll.LedButtonSetOff(m_LedButtonInterface, LedIndex)
            );
        }

        /// <summary>
        /// The red, green and blue percentages are forwarded as given, with no range check here.
        /// </summary>
        public bool SetColor1(int LedIndex, int RedPercentage, int GreenPercentage, int BluePercentage)
        {
            return ((null == m_DeviceWheel
                    || IntPtr.Zero == m_LedButtonInterface
                    )
                    ?   false
                    :   GameControlDll.LedButtonSetColor1(m_LedButtonInterface, LedIndex, RedPercentage, GreenPercentage, BluePercentage)
            );
        }

        /// <summary>
        /// LedColor is one value forwarded as given. Brightness defaults to 100.
        /// </summary>
        public bool SetColor2(int LedIndex, int LedColor, int BrightnessPercentage = 100)
        {
            return ((null == m_DeviceWheel || IntPtr.Zero == m_LedButtonInterface
                    )
                    ?   false
                    :   GameControlDll.LedButtonSetColor2(m_LedButtonInterface, LedIndex, LedColor, BrightnessPercentage)
            );
        }

        public bool SaveColor()
        {
            return ((null == m_DeviceWheel || IntPtr.Zero == m_LedButtonInterface
                    )
                    ?   false
                    :   GameControlDll.LedButtonColorSave(m_LedButtonInterface)
            );
        }

        public bool SaveDefaultColor(bool ShouldSave)
        {
            return ((null == m_DeviceWheel || IntPtr.Zero == m_LedButtonInterface
                    )
                    ?   false
                    :   GameControlDll.LedButtonColorDefaultSave(m_LedButtonInterface, ShouldSave)
            );
        }

        public bool RevLedModeEnable(bool Enabled)
        {
            return ((null == m_DeviceWheel || IntPtr.Zero == m_LedButtonInterface
                    )
                    ?   false
                    :   GameControlDll.LedButtonRevLedModeEnable(m_LedButtonInterface, Enabled)
            );
        }

        /// <summary>
        /// Calls LedButtonRevLedModeEnable(false) only when LedButtonIsRevLedModeEnabled reports
        /// true, because &amp;&amp; short-circuits. The result is false both when the mode was
        /// already off and when disabling fails. It is true only when the mode was on and the
        /// disable call succeeded.
        /// </summary>
        public bool RevLedModeDisable()
        {
            return ((null == m_DeviceWheel 
                    || IntPtr.Zero == m_LedButtonInterface 
                    )
                    ?   false
                    :   GameControlDll.LedButtonIsRevLedModeEnabled(m_LedButtonInterface)
                        && GameControlDll.LedButtonRevLedModeEnable(m_LedButtonInterface, false)
            );
        }

        /// <summary>
        /// Unlike the other methods, this also requires the static JalnerioMain.m_deviceWheelBase
        /// and its Sdk to be non-null. If either is null it returns false even with a valid button
        /// interface, and RevLedModeDisable does not make this extra check.
        /// </summary>
        public bool IsRevLedModeEnabled()
        { 
            return ((null == m_DeviceWheel 
                    || IntPtr.Zero == m_LedButtonInterface 
                    || null == JalnerioMain.m_deviceWheelBase
                    || null == JalnerioMain.m_deviceWheelBase.Sdk
                    )
                    ?   false 
                    :   GameControlDll.LedButtonIsRevLedModeEnabled(m_LedButtonInterface)
            );
        }

        /// <summary>
        /// BrightnessPercentage defaults to 100 and is forwarded without clamping.
        /// </summary>
        public bool SetBrightness(int LedIndex, int BrightnessPercentage = 100)
        { 
            return ((null == m_DeviceWheel
                    || IntPtr.Zero == m_LedButtonInterface
                    )
                    ?   false
                    :   GameControlDll.LedButtonSetBrightness(m_LedButtonInterface, LedIndex, BrightnessPercentage)
            );
        }

        public bool SaveBrightness()
        {
            return ((null == m_DeviceWheel 
                    || IntPtr.Zero == m_LedButtonInterface
                    )
                    ?   false
                    :   GameControlDll.LedButtonBrightnessSave(m_LedButtonInterface)
            );
        }
    };
};
