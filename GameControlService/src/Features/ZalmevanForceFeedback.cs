/*
 * Wraps the native force-feedback effect calls of GameControlDll around the force-feedback
 * interface of a wheel set through DeviceWheelSet. Each public method follows the same sequence.
 * It returns ERROR.NOT_INITIALIZED if no wheel is set, then runs FfbInterfaceCheck, then forwards
 * to the native call with the wheel's ForceFeedbackInterface and hands its error code back
 * unchanged. DeviceWheelSet must therefore be called before any effect call. Passing null to it
 * detaches the wheel, so later calls fail early instead of reaching native code.
 */
using System;
using static GameControlService.GameControlDll;

namespace GameControlService.Features
{
    public class ZalmevanForceFeedback
    {
        /// <summary>
        /// Shared by every effect method. ForceFeedbackInterface is read from it on each call
        /// rather than cached, so each call uses the property's current value.
        /// </summary>
        private ZalmevanDeviceWheel m_DeviceWheel = null;

        public ZalmevanForceFeedback()
        {
        }

        public void DeviceWheelSet(ZalmevanDeviceWheel DeviceWheel)
        {
            m_DeviceWheel = DeviceWheel;
        }

        /// <summary>
        /// If an error code is returned before the native call, EffectStatus keeps the value the
        /// caller passed in, so it only carries a native result after ERROR.SUCCESS.
        /// </summary>
        public int EffectStatus(IntPtr IntPtrEffectHandle, ref uint EffectStatus)
        {
            if (null == m_DeviceWheel) 
            { 
                return ERROR.NOT_INITIALIZED; 
            }
            
            int Error = FfbInterfaceCheck();
            if (ERROR.SUCCESS != Error)
            {
                return Error;
            }

            Error = EffectForceFeedbackStatus(m_DeviceWheel.ForceFeedbackInterface, IntPtrEffectHandle, ref EffectStatus);
            if (ERROR.SUCCESS != Error)
            {
                return Error;
            }

            return ERROR.SUCCESS;
        }

        public int EffectStart(IntPtr IntPtrEffectHandle)
        {
            if (null == m_DeviceWheel) 
            { 
                return ERROR.NOT_INITIALIZED; 
            }

            int Error = FfbInterfaceCheck();
            if (ERROR.SUCCESS != Error)
            {
                return Error;
            }

            Error = EffectForceFeedbackStart(m_DeviceWheel.ForceFeedbackInterface, IntPtrEffectHandle);
            if (ERROR.SUCCESS != Error)
            {
                return Error;
            }

            return ERROR.SUCCESS;
        }

        public int EffectStop(IntPtr IntPtrEffectHandle)
        {
            if (null == m_DeviceWheel) 
            { 
                return ERROR.NOT_INITIALIZED; 
            }

            int Error = FfbInterfaceCheck();
            if (ERROR.SUCCESS != Error)
            {
                return Error;
            }

            Error = EffectForceFeedbackStop(m_DeviceWheel.ForceFeedbackInterface, IntPtrEffectHandle);
            if (ERROR.SUCCESS != Error)
            {
                return Error;
            }

            return ERROR.SUCCESS;
        }

        public int EffectDownload(UInt32 EffectId, IntPtr EffectInfo, UInt32 Flag, ref IntPtr EffectHandle)
        {
            if (null == m_DeviceWheel) 
            { 
                return ERROR.NOT_INITIALIZED; 
            }

            int Error = FfbInterfaceCheck();
            if (ERROR.SUCCESS != Error)
            {
                return Error;
            }

            // EffectHandle is passed by ref so the native download can write it back. On an early
            // error return it keeps the caller's value.
            Error = EffectForceFeedbackDownload(m_DeviceWheel.ForceFeedbackInterface, EffectId, EffectInfo, Flag, ref EffectHandle);
            if (ERROR.SUCCESS != Error)
            {
                return Error;
            }

            return ERROR.SUCCESS;
        }

        public int EffectDestroy(IntPtr EffectHandle)
        {
            if (null == m_DeviceWheel) 
            { 
                return ERROR.NOT_INITIALIZED; 
            }

            int Error = FfbInterfaceCheck();
            if (ERROR.SUCCESS != Error)
            {
                return Error;
            }

            Error = EffectForceFeedbackDestroy(m_DeviceWheel.ForceFeedbackInterface, EffectHandle);
            if (ERROR.SUCCESS != Error)
            {
                return Error;
            }

            return ERROR.SUCCESS;
        }

        /// <summary>
        /// Returns ERROR.NOT_INITIALIZED when no wheel is set or the wheel's ForceFeedbackInterface
        /// is IntPtr.Zero, and ERROR.SUCCESS otherwise. The public methods therefore only reach
        /// native code with a non-zero interface.
        /// </summary>
        private int FfbInterfaceCheck()
        {
            if (null == m_DeviceWheel) 
            { 
                return ERROR.NOT_INITIALIZED; 
            }

            if (null == m_DeviceWheel) 
            { 
                return ERROR.DEVICE_NOT_CONNECTED; 
            }

            if (IntPtr.Zero == m_DeviceWheel.ForceFeedbackInterface) 
            { 
                return ERROR.NOT_INITIALIZED; 
            }

            return ERROR.SUCCESS;
        }
    };
};
