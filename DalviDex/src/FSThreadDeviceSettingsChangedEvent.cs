/*
 * Runs a background loop that blocks until the device's SDK signals a wheel-settings update, then
 * raises DeviceSettingsChanged when HasWheelSettingsChanged reports a change. DeviceWheelSet hands
 * the loop its device: it calls Start when IsRunning reports false, and otherwise wakes a loop
 * that is parked waiting for a device. ExitNow sets the exit flag and signals both events, so
 * whichever wait Run is in returns.
 */
namespace DalviDex
{

    /// <summary>
    /// PCThreadDeviceSettingsChangedEvent
    /// </summary>
    public class FSThreadDeviceSettingsChangedEvent : PCThreadBase
    {
        public event DelegateDeviceSettingsChanged? DeviceSettingsChanged;

        private FSDevice? m_Device;
        private bool m_bExitRequested;

        /// <summary>
        /// Each pass of Run gives this event's OS handle to the SDK and then blocks on it until the
        /// SDK signals a settings update. ExitNow also sets it, so that wait ends.
        /// </summary>
        private AutoResetEvent m_hEventSettingsUpdate = new(false);

        /// <summary>
        /// Wakes Run while it waits with no device. DeviceWheelSet sets it for a non-null device,
        /// and ExitNow sets it on exit.
        /// </summary>
        private AutoResetEvent m_hEventDeviceConnected = new(false);

        /// <summary>
        /// PCThreadDeviceSettingsChangedEvent
        /// </summary>
        public FSThreadDeviceSettingsChangedEvent()
        {
        }

        public void DeviceWheelSet(FSDevice device)
        {
            // Passing the same device again, including null twice, changes nothing and sends no
            // signal.
            if (device == m_Device)
            {
                return;
            }
            m_Device = device;

            if (!IsRunning())
            {
                Start();
            }
            else
            {
                // A null device sends no wake-up, so Run parks on m_hEventDeviceConnected on its
                // next pass.
                if (IsRunning() && device != null)
                {
                    m_hEventDeviceConnected.Set();
                    m_hEventSettingsUpdate.Set();
                }
            }
        }

        public void ExitNow()
        {
            m_bExitRequested = true;

            m_hEventDeviceConnected.Set();
            m_hEventSettingsUpdate.Set();

        }

        protected override void Run()
        {
            while (!m_bExitRequested)
            {
                if (m_Device != null && m_Device.Sdk != null)
                {
                    try
                    {
                        // The subscription is renewed on every pass before the wait. If the SDK
                        // returns false, the loop ends and Run returns.
                        if (false == m_Device.Sdk.DeviceSettingsChangedEventSubscribe(m_hEventSettingsUpdate.SafeWaitHandle.DangerousGetHandle()))
                        {
                            break;
                        }

                        m_hEventSettingsUpdate.WaitOne();
                    }
                    catch (Exception e)
                    {
                        LogHelper.LogHelper.Instance.LogAsync("PCThreadDeviceSettingsChangedEvent::Run m_DeviceWheel.DeviceSettingsChangedEventSubscribe" + e.ToString(), true);
                    }
                }

                FSDevice? device = m_Device;
                if (device != null)
                {
                    if (device.Sdk != null)
                    {
                        try
                        {
                            if (device.Sdk.HasWheelSettingsChanged())
                            {
                                DeviceSettingsChanged?.Invoke();

                                // For CSWRUHX and PHUB wheel types the event is raised a second
                                // time 500 ms later. m_Device and its Sdk are read again here
                                // before that second notice.
                                if (m_Device != null && m_Device.Sdk != null 
                                    && (JalnerioSdkDll.JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRUHX == m_Device.Sdk.SteeringWheelType
                                        || JalnerioSdkDll.JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.PHUB == m_Device.Sdk.SteeringWheelType))
                                {
                                    Thread.Sleep(500);
                                    DeviceSettingsChanged?.Invoke();
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            LogHelper.LogHelper.Instance.LogAsync("PCThreadDeviceSettingsChangedEvent::Run RimChangeDetected" + e.ToString(), true);
                        }
                    }
                }
                else
                {
                    // Reached only when m_Device is null. It blocks until DeviceWheelSet or
                    // ExitNow sets the event.
                    m_hEventDeviceConnected.WaitOne();
                }
            }
        }
    }
}
