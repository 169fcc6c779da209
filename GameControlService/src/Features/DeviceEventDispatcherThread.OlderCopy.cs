/*
 * Moves SDK notifications onto one worker thread. The callbacks only store a device id and set one
 * of four auto-reset events. Run waits on all four, reads fresh data from the current adapter
 * while holding _DeviceLocker, then raises the matching event to listeners outside the lock. The
 * Set and Disable methods swap the ITM and tuning-menu adapters under the same lock, so a read
 * never overlaps a swap. ExitNow stops the ITM page thread, sets the exit flag and wakes the loop
 * so Run returns.
 */
using System;
using System.Threading;

using GameControlDll;

using GameControlService.Features;
using GameControlService.Features.Feature_TuningMenu;

using System.Linq;

namespace GameControlService.Features
{
    /// <summary>
    /// The GameControl SDK encapsulation for a wheel.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    public class DeviceEventDispatcherThread : PCThreadBase, ISDKEventHandler, IDeviceEvents
    {
        public event DelegateSdkEventDataArrival UpdateUiTuningMenu;
        public event DelegateSdkEventDataArrival UpdateDeviceSettingsChanged;
        public event DelegateSdkItmEventDataArrival UpdateUiItm;
        public event DelegateSdkEventDataArrival UpdateUiAnalysisPage;


        #region WaitHandles
        /// <summary>
        /// Index 0 is tuning-menu data, 1 an ITM page change, 2 an analysis page change and 3 a
        /// device-settings change. Run dispatches on these positions and the native side is handed
        /// the handle at index 3, so the order must stay fixed.
        /// </summary>
        private System.Threading.WaitHandle[] _waitHandles = new System.Threading.WaitHandle[]
         {
             new System.Threading.AutoResetEvent(false),
             new System.Threading.AutoResetEvent(false),
             new System.Threading.AutoResetEvent(false),
             new System.Threading.AutoResetEvent(false),
         };
        #endregion

        #region Feature Delegates
        /// <summary>
        /// Null until SetITMDeviceAdapter runs; DisableITM replaces it with a NoITMDeviceAdapter,
        /// never with null.
        /// </summary>
        private IDeviceITMAdapter _DeviceAdapter;
        private ushort _DeviceId;
        /// <summary>
        /// Starts as a NoTuningMenuAdapter so RemoveWheel and Run have an object before any wheel
        /// adapter is set.
        /// </summary>
        private IDeviceAdapterTuningMenu _TuningMenuAdapter = new NoTuningMenuAdapter();
        #endregion

        #region Synchronization
        /// <summary>
        /// This lock object is for protecting the list of devices against concurrent access
        /// </summary>
        private object _DeviceLocker = new object();
        #endregion

        #region Constructor Destructor
        /// <summary>
        /// The constructor
        /// </summary>
        public DeviceEventDispatcherThread() : base()
        {

        }
        #endregion

        #region Delegate disable methods

        public void SetITMDeviceAdapter(IDeviceITMAdapter ITMDeviceAdapter)
        {
            lock (_DeviceLocker)
            {
                // Null is stored as given and skips enabling and callback registration.
                _DeviceAdapter = ITMDeviceAdapter;
                if (_DeviceAdapter != null)
                {
                    //enable and register only if an ITM device is connected
                    _DeviceAdapter.Enable(true);
                    _DeviceAdapter.RegisterITMAnalysisChangedCallback(SdkEventAnalysisPageChangedCallback);
                    _DeviceAdapter.RegisterITMPageChangedCallback(SdkEventItmPageChangedCallback);
                }
            }
        }

        /// <summary>
        /// Disables the ITM device as soon as the wheel lost it's connection to the ITM.
        /// </summary>
        public void DisableITM()
        {
            lock (_DeviceLocker)
            {
                if (_DeviceAdapter != null)
                {
                    _DeviceAdapter.StopPageSetThread();
                    _DeviceAdapter.Enable(false);
                }

                // Stored even when the old adapter was null, so later ExitNow and Run calls find
                // an object.
                _DeviceAdapter = new NoITMDeviceAdapter();
            }
        }

        /// <summary>
        /// Disables the  tuning as soon as the wheel lost it's connection to the base.
        /// </summary>
        public void DisableTuningMenu()
        {
            lock (_DeviceLocker)
            {
                _TuningMenuAdapter = new NoTuningMenuAdapter();
            }
        }

        /// <summary>
        /// Removes the wheel.
        /// </summary>
        public void RemoveWheel()
        {
            lock (_DeviceLocker)
            {
                // Goes to whichever adapter is current, so after DisableTuningMenu it reaches the
                // NoTuningMenuAdapter, not the wheel's adapter.
                _TuningMenuAdapter.RemoveWheel();
            }
        }

        /// <summary>
        /// Sets a new tuning menu adapter.
        /// </summary>
        /// <param name="TuningMenuAdapter">The tuning menu adapter.</param>
        public void SetTuningMenuDeviceAdapter(IDeviceAdapterTuningMenu TuningMenuAdapter)
        {
            lock (_DeviceLocker)
            {
                _TuningMenuAdapter = TuningMenuAdapter;
                // Gives the native side the raw OS handle of event 3, so a settings change wakes
                // Run without any managed callback; the handle is valid only while that event
                // object is alive.
                _TuningMenuAdapter.DeviceSettingsChangedEventSubscribe(_waitHandles[3].SafeWaitHandle.DangerousGetHandle());
                _TuningMenuAdapter.RegisterTuningMenuDelegate(SdkEventTuningMenuDataChangedCallback);
            }
        }
        #endregion

        #region Callbacks Implementation

        /// <summary>
        /// This callback is called from a thread and notifies that there is new tuning menu data available.
        /// </summary>
        public void SdkEventTuningMenuDataChangedCallback()
        {
            ((AutoResetEvent)(_waitHandles[0])).Set();
        }

        /// <summary>
        /// This callback is called from a thread and notifies the Itm device that there is new Itm data available.
        /// </summary>
        /// <param name="DeviceId">The device id.</param>
        public void SdkEventItmPageChangedCallback(UInt16 DeviceId)
        {
            // Stored before the event is set, so Run sees the id of this change when it wakes.
            _DeviceId = DeviceId;
            ((AutoResetEvent)(_waitHandles[1])).Set();
        }

        /// <summary>
        /// This callback is called from a thread and notifies the Itm device that there is new analysis page data available.
        /// </summary>
        public void SdkEventAnalysisPageChangedCallback()
        {
            ((AutoResetEvent)(_waitHandles[2])).Set();
        }

        #endregion

        /// <summary>
        /// Request the thread to exit.
        /// </summary>
        public void ExitNow()
        {
            lock (_DeviceLocker)
            {
                if (_DeviceAdapter != null)
                {
                    _DeviceAdapter.StopPageSetThread();
                }
            }
            // Set after the lock is released; any one of the events below ends WaitAny, and Run
            // checks this flag before dispatching.
            m_IsExitRequested = true;
            (_waitHandles[0] as AutoResetEvent).Set();
            (_waitHandles[1] as AutoResetEvent).Set();
            (_waitHandles[2] as AutoResetEvent).Set();
        }

        /// <summary>
        /// The thread runner
        /// </summary>
        protected override void Run()
        {
            int WaitHandleIndex;
            while (true)
            {
                // When several events are set, WaitAny returns the lowest index and resets only
                // that event, so tuning-menu data is served first and the others are handled on
                // following passes.
                WaitHandleIndex = WaitHandle.WaitAny(_waitHandles);

                // Checked before dispatch, so a signal still pending at shutdown is dropped.
                if (m_IsExitRequested)
                {
                    break;
                }

                if (0 == WaitHandleIndex)
                {
                    lock (_DeviceLocker)
                    {
                        // The pause runs with the lock held, so SetTuningMenuDeviceAdapter,
                        // DisableTuningMenu and RemoveWheel wait at least 100 ms during a
                        // tuning-menu update.
                        System.Threading.Thread.Sleep(100);
                        _TuningMenuAdapter.AquireTMData();
                        _TuningMenuAdapter.AquireCBP();
                        _TuningMenuAdapter.AquireTorqueMode();
                        _TuningMenuAdapter.AquireMaximumTorque();
                    }
                    // Listeners run after the lock is released, so a slow handler does not hold up
                    // adapter swaps on other threads.
                    //trigger the delegate which forwards the message
                    if ((UpdateUiTuningMenu != null))
                    {
                        UpdateUiTuningMenu();
                    }
                    if (UpdateDeviceSettingsChanged != null)
                    {
                        UpdateDeviceSettingsChanged();
                    }
                }
                else if (1 == WaitHandleIndex)
                {
                    // Without an UpdateUiItm listener the signal is consumed and no ITM data is
                    // read.
                    if ((UpdateUiItm != null))
                    {
                        ushort DeviceId;
                        // Copied before the pause; a callback arriving during the pause sets event
                        // 1 again, and its id is reported on the next pass.
                        DeviceId = _DeviceId;

                        System.Threading.Thread.Sleep(100);

                        lock (_DeviceLocker)
                        {
                            // SetITMDeviceAdapter registers the page callback only for a non-null
                            // adapter, and the wake-up from ExitNow is caught by the exit check
                            // above.
                            _DeviceAdapter.AquireITMSubscribedData();
                        }
                        //trigger the delegate which forwards the message
                        UpdateUiItm(DeviceId);
                    }

                }
                else if (2 == WaitHandleIndex)
                {
                    if ((UpdateUiAnalysisPage != null))
                    {
                        System.Threading.Thread.Sleep(50);
                        UpdateUiAnalysisPage();
                    }
                }
                else if (3 == WaitHandleIndex)
                {
                    // Without a listener nothing is read or subscribed again; the signal is simply
                    // consumed.
                    if (UpdateDeviceSettingsChanged != null)
                    {
                        System.Threading.Thread.Sleep(500);
                        lock (_DeviceLocker)
                        {
                            // The handle is given to the adapter again on every settings change,
                            // in the same subscribe-then-read order SetTuningMenuDeviceAdapter
                            // uses.
                            _TuningMenuAdapter.DeviceSettingsChangedEventSubscribe(_waitHandles[3].SafeWaitHandle.DangerousGetHandle());
                            _TuningMenuAdapter.AquireCBP();
                            _TuningMenuAdapter.AquireTorqueMode();
                            _TuningMenuAdapter.AquireMaximumTorque();
                            _TuningMenuAdapter.AquireFFS();
                        }
                        UpdateDeviceSettingsChanged();
                    }
                }
            }

        }

    }
}
