/*
 * Wraps the native force-feedback transducer calls for one wheel. A wheel is attached once with
 * DeviceWheelSet. After that, each effect operation first runs FfbInterfaceCheck and then passes
 * the wheel's TransducerInterface handle to GameControlDll, returning the native error code
 * unchanged. Before any wheel is attached every call returns DEVICE_NOT_CONNECTED, and while the
 * handle is zero every call returns NOT_INITIALIZED; in both cases no native call is made.
 */
namespace GameControlService.Features
{
    public class ZalmevanForceFeedbackTransducer
    {
        /// <summary>
        /// Null until DeviceWheelSet runs; each later call replaces it, so the next effect call
        /// targets the new wheel.
        /// </summary>
        private ZalmevanDeviceWheel m_DeviceWheel;

        public ZalmevanForceFeedbackTransducer()
        {

        }

        public void DeviceWheelSet(ZalmevanDeviceWheel DeviceWheel)
        {
            m_DeviceWheel = DeviceWheel;
        }

        public int EffectStart()
        {
            int Err = FfbInterfaceCheck();
            if (GameControlDll.ERROR.SUCCESS != Err)
            {
                return Err;
            }
            Err = GameControlDll.EffectForceFeedbackTransducerStart(m_DeviceWheel.TransducerInterface);
            if (GameControlDll.ERROR.SUCCESS != Err)
            {
                return Err;
            }
            return GameControlDll.ERROR.SUCCESS;
        }

        /// <summary>
        /// IntPtrEffectHandle is not passed on: the native stop acts on the whole transducer
        /// interface rather than on one effect.
        /// </summary>
        public int EffectStop(IntPtr IntPtrEffectHandle)
        {
            int Err = FfbInterfaceCheck();
            if (GameControlDll.ERROR.SUCCESS != Err)
            {
                return Err;
            }

            Err = GameControlDll.EffectForceFeedbackTransducerStop(m_DeviceWheel.TransducerInterface);
            if (GameControlDll.ERROR.SUCCESS != Err)
            {
                return Err;
            }
            return GameControlDll.ERROR.SUCCESS;
        }
        /// <summary>
        /// EffectId, EffectInfo and Flag go to the native download call as given; any validation
        /// happens on the native side.
        /// </summary>
        public int EffectDownload(uint EffectId, IntPtr EffectInfo, uint Flag)
        {

            int Err = FfbInterfaceCheck();
            if (GameControlDll.ERROR.SUCCESS != Err)
            {
                return Err;
            }
            Err = GameControlDll.EffectForceFeedbackTransducerDownload(m_DeviceWheel.TransducerInterface, EffectId, EffectInfo, Flag);
            if (GameControlDll.ERROR.SUCCESS != Err)
            {
                return Err;
            }
            return GameControlDll.ERROR.SUCCESS;
        }
        public int EffectDestroy(IntPtr EffectHandle)
        {
            int Err = FfbInterfaceCheck();
            if (GameControlDll.ERROR.SUCCESS != Err)
            {
                return Err;
            }

            // Unlike start, stop and download, this uses the general force-feedback destroy call,
            // still on the transducer interface together with EffectHandle.
            Err = GameControlDll.EffectForceFeedbackDestroy(m_DeviceWheel.TransducerInterface, EffectHandle);
            if (GameControlDll.ERROR.SUCCESS != Err)
            {
                return Err;
            }
            return GameControlDll.ERROR.SUCCESS;
        }
        /// <summary>
        /// The null check must come first, because reading TransducerInterface on a null wheel
        /// would throw before any error code could be returned.
        /// </summary>
        private int FfbInterfaceCheck()
        {
            if (m_DeviceWheel == null)
            {

                return GameControlDll.ERROR.DEVICE_NOT_CONNECTED;
            }
            if (IntPtr.Zero == m_DeviceWheel.TransducerInterface)
            {
                return GameControlDll.ERROR.NOT_INITIALIZED;
            }
            return GameControlDll.ERROR.SUCCESS;
        }


    }
}
