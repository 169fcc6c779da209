/*
 * Wraps the native RevLed* calls for rev LEDs on either the steering wheel or the wheel base.
 * DeviceWheelSet records which one through IsRevLedSteeringWheel, picks LedRevsInterface or
 * LedRevsBaseInterface to match and initializes the native side. SetLeds, BlinkStart, BlinkStop
 * and Stop follow that choice: they check the matching interface on the wheel and pass the flag to
 * native code. MirrorEnable, Count, the colour and on/off setters and SubmitToDevice always use
 * LedRevsInterface, whatever the flag says. Each method returns early, with -1 or false where it
 * has a result, while its interface is missing.
 */
using System;

namespace GameControlService.Features
{
    public class ZalmevanLedRev
    {
        private ZalmevanDeviceWheel m_DeviceWheel;
        private IntPtr m_RevLedInterface = IntPtr.Zero;
        /// <summary>
        /// Selects between the steering-wheel and base interfaces in the guards of SetLeds,
        /// BlinkStart, BlinkStop and Stop, and is also passed to their native calls.
        /// </summary>
        private bool m_IsRevLedSteeringWheel = false;

        public ZalmevanLedRev()
        {
        }

        /// <summary>
        /// The flag is stored before the null test, so even with a null wheel RevLedInitialize
        /// receives the caller's flag together with a zero interface.
        /// </summary>
        public void DeviceWheelSet(ZalmevanDeviceWheel DeviceWheel, bool IsRevLedSteeringWheel)
        {
            m_DeviceWheel = DeviceWheel;
            m_IsRevLedSteeringWheel = IsRevLedSteeringWheel;
            if(null == DeviceWheel)
            {
                m_RevLedInterface = IntPtr.Zero;
            }
            else
            {
                // True selects LedRevsInterface and false selects LedRevsBaseInterface. The chosen
                // pointer is only handed to RevLedInitialize; the later guards read the wheel's
                // properties directly.
                m_RevLedInterface = IsRevLedSteeringWheel ? DeviceWheel.LedRevsInterface : DeviceWheel.LedRevsBaseInterface;
            }

            GameControlDll.RevLedInitialize(m_RevLedInterface, IsRevLedSteeringWheel);
        }

        public void SetLeds(int LedColor0, int LedColor1, int LedColor2, int LedColor3, int LedColor4, int LedColor5, int LedColor6, int LedColor7, int LedColor8, int Brightness, uint OnDuration, uint OffDuration, int RimType, bool bPBMEConnected, int SingleLedIndex = 0)
        {
            // Rejects the call when the interface matching m_IsRevLedSteeringWheel is zero. With
            // the flag true only LedRevsInterface matters, and with it false only
            // LedRevsBaseInterface, so for example a zero base interface does not block a
            // steering-wheel call.
            if  (    null == m_DeviceWheel 
                ||  ((IntPtr.Zero == m_DeviceWheel.LedRevsInterface && m_IsRevLedSteeringWheel))
                ||  ((IntPtr.Zero == m_DeviceWheel.LedRevsBaseInterface && !m_IsRevLedSteeringWheel))
            )
            { 
                return; 
            }

            // SingleLedIndex defaults to 0. The nine colours and the brightness, timing and rim
            // values reach native code without checks here.
            GameControlDll.RevLedSetLeds(LedColor0, LedColor1, LedColor2, LedColor3, LedColor4, LedColor5, LedColor6, LedColor7, LedColor8, Brightness, OnDuration, OffDuration, RimType, bPBMEConnected, SingleLedIndex, m_IsRevLedSteeringWheel);
        }

        public void BlinkStart(int Level, int CommandId)
        {
            if  (    null == m_DeviceWheel 
                ||  ((IntPtr.Zero == m_DeviceWheel.LedRevsInterface && m_IsRevLedSteeringWheel))
                ||  ((IntPtr.Zero == m_DeviceWheel.LedRevsBaseInterface && !m_IsRevLedSteeringWheel))
            )
            { 
                return; 
            }

            GameControlDll.RevLedBlinkStart(Level, CommandId, m_IsRevLedSteeringWheel);
        }

        public void BlinkStop()
        {
            if  (    null == m_DeviceWheel 
                ||  ((IntPtr.Zero == m_DeviceWheel.LedRevsInterface && m_IsRevLedSteeringWheel))
                ||  ((IntPtr.Zero == m_DeviceWheel.LedRevsBaseInterface && !m_IsRevLedSteeringWheel))
            )
            { 
                return; 
            }

            GameControlDll.RevLedBlinkStop(m_IsRevLedSteeringWheel);
        }

        public void Stop()
        {
            if  (    null == m_DeviceWheel 
                ||  ((IntPtr.Zero == m_DeviceWheel.LedRevsInterface && m_IsRevLedSteeringWheel))
                ||  ((IntPtr.Zero == m_DeviceWheel.LedRevsBaseInterface && !m_IsRevLedSteeringWheel))
            )
            { 
                return; 
            }

            GameControlDll.RevLedStop(m_IsRevLedSteeringWheel);
        }

        /// <summary>
        /// Checks and uses LedRevsInterface even when this instance was set up for the base, so it
        /// does nothing while LedRevsInterface is zero, even if the base interface exists.
        /// </summary>
        public void MirrorEnable(bool Enable)
        {
            if (    null == m_DeviceWheel 
                ||  IntPtr.Zero == m_DeviceWheel.LedRevsInterface
            )
            { 
                return; 
            }

            GameControlDll.RevLedBaseMirrorEnable(m_DeviceWheel.LedRevsInterface, Enable);
        }

        /// <summary>
        /// A return of -1 means the native count was not queried.
        /// </summary>
        public int Count()
        {
            if (    null == m_DeviceWheel 
                ||  IntPtr.Zero == m_DeviceWheel.LedRevsInterface
            )
            { 
                return -1; 
            }

            return (GameControlDll.RevLedCount(m_DeviceWheel.LedRevsInterface));
        }

        public bool SetColor1(int Index, int RedPercentage, int GreenPercentage, int BluePercentage)
        {
            if (    null == m_DeviceWheel 
                ||  IntPtr.Zero == m_DeviceWheel.LedRevsInterface
            )
            { 
                return false; 
            }

            return (GameControlDll.RevLedSetColor1(m_DeviceWheel.LedRevsInterface, Index, RedPercentage, GreenPercentage, BluePercentage));
        }

        public bool SetColor2(int Index, int Color, int Brightness)
        {
            if (    null == m_DeviceWheel
                ||  IntPtr.Zero == m_DeviceWheel.LedRevsInterface
            )
            { 
                return false; 
            }

            return (GameControlDll.RevLedSetColor2(m_DeviceWheel.LedRevsInterface, Index, Color, Brightness));
        }

        public bool SetOn(int Index)
        {
            if (    null == m_DeviceWheel 
                ||  IntPtr.Zero == m_DeviceWheel.LedRevsInterface
            )
            { 
                return false; 
            }

            return (GameControlDll.RevLedSetOn(m_DeviceWheel.LedRevsInterface, Index));
        }

        public bool SetOff(int Index)
        {
            if  (    null == m_DeviceWheel 
                ||  IntPtr.Zero == m_DeviceWheel.LedRevsInterface
            )
            { 
                return false; 
            }

            return (GameControlDll.RevLedSetOff(m_DeviceWheel.LedRevsInterface, Index));
        }

        /// <summary>
        /// Returns false without a native call when LedRevsInterface is zero; otherwise it returns
        /// the native result.
        /// </summary>
        public bool SubmitToDevice()
        {
            if (    null == m_DeviceWheel 
                ||  IntPtr.Zero == m_DeviceWheel.LedRevsInterface
            )
            { 
                return false; 
            }

            return (GameControlDll.RevLedSubmitToDevice(m_DeviceWheel.LedRevsInterface));
        }
    };
};
