/*
 * Runs a worker loop that sleeps on four auto-reset events and turns each signal into a data
 * refresh plus a UI notification. SDK callbacks only set an event (and, for display pages, store
 * the device id), so they return at once, and the heavy reads happen on this thread. Every read
 * and every adapter swap takes _DeviceLocker, so a refresh never runs against an adapter that is
 * being replaced, while the events are raised after the lock is released. An adapter must be set
 * before its notifications can arrive, and ExitNow ends the loop by setting the exit flag and then
 * waking it.
 */
using System;
using System.Threading;
using GameControlService.Features.Feature_TuningMenu;

namespace GameControlService.Features
{
    public class DeviceEventDispatcherThread : PCThreadBase, ISDKEventHandler, IDeviceEvents
    {
        /// <summary>
        /// Starts null until SetITMDeviceAdapter runs; DisableITM replaces it with
        /// NoITMDeviceAdapter instead of null.
        /// </summary>
        private IDeviceITMAdapter _DeviceAdapter = null;

        /// <summary>
        /// Written by the SDK callback thread and read by Run; holds the id from the most recent
        /// display-page notification.
        /// </summary>
        private ushort _DeviceId = 0;

        /// <summary>
        /// The position in this array is the index that WaitHandle.WaitAny returns and Run branches
        /// on, so the order must stay fixed; handle 3's native handle is also given to the
        /// tuning-menu adapter so the device side can signal it directly.
        /// </summary>
        private WaitHandle[] _waitHandles = new WaitHandle[] 
                                           {
                                                new AutoResetEvent(false), //Waithandle 0: Tuning-Menu-Data arrived
                                                new AutoResetEvent(false), //Waithandle 1: Device-ITM-Data arrived  
                                                new AutoResetEvent(false), //Waithandle 2: Device-Analysis-Page-Changed 
                                                new AutoResetEvent(false)  //WAithandle 3: Device-Settings-Data-Changed
                                           };
        /// <summary>
        /// Begins as the no-op adapter, so Run and RemoveWheel can call it before any real adapter
        /// is set.
        /// </summary>
        private IDeviceAdapterTuningMenu _TuningMenuAdapter = new NoTuningMenuAdapter();

        /// <summary>
        /// Definition of the EventHandler function which is called if Tuning-Menu data has arrived from
        /// GameControl SDK
        /// </summary>
        public event DelegateSdkEventDataArrival UpdateUiTuningMenu;

        public event DelegateSdkEventDataArrival UpdateDeviceSettingsChanged;

        public event DelegateSdkItmEventDataArrival UpdateUiItm;

        public event DelegateSdkEventDataArrival UpdateUiAnalysisPage;

        /// <summary>
        /// Guards both adapter fields and every call made on them.
        /// </summary>
        private object _DeviceLocker = new object();


        public DeviceEventDispatcherThread()
        {
        }

       
        /// <summary>
        /// Enables the adapter and registers both display callbacks while holding the lock; passing
        /// null just stores null and skips the setup.
        /// </summary>
        public void SetITMDeviceAdapter(IDeviceITMAdapter ITMDeviceAdapter)
        {
            bool LockTaken = false;
            try
            {
                Monitor.Enter(_DeviceLocker, ref LockTaken);                
                _DeviceAdapter = ITMDeviceAdapter;
                if (_DeviceAdapter != null)
                {
                    _DeviceAdapter.Enable(true);
                    _DeviceAdapter.RegisterITMAnalysisChangedCallback(new DelegateITMAnalysisPageChanged(SdkEventAnalysisPageChangedCallback));
                    _DeviceAdapter.RegisterITMPageChangedCallback(new DelegeateITMPageChanged(SdkEventItmPageChangedCallback));                 
                }
            }
            finally
            {
                if (LockTaken)
                {
                    Monitor.Exit(_DeviceLocker);
                }
            }
        }//SetITMDeviceAdapter

        /// <summary>
        /// Stops the adapter's page-set thread before disabling it, then swaps in the no-op adapter
        /// so later calls need no null check.
        /// </summary>
        public void DisableITM()
        {
            bool LockTaken = false;
            try
            {
                Monitor.Enter(_DeviceLocker, ref LockTaken);
                if (_DeviceAdapter != null)
                {                  
                    _DeviceAdapter.StopPageSetThread();
                    _DeviceAdapter.Enable(false);
                }               
                _DeviceAdapter = new NoITMDeviceAdapter();
            }
            finally
            {
                if (LockTaken)
                {
                    Monitor.Exit(_DeviceLocker);
                }
            }           
        }//DisableITM

        /// <summary>
        /// Later tuning-menu or settings signals read from the no-op adapter.
        /// </summary>
        public void DisableTuningMenu()
        {
            bool LockTaken = false;
            try
            {
                Monitor.Enter(_DeviceLocker, ref LockTaken);
                _TuningMenuAdapter = new NoTuningMenuAdapter();
            }
            finally
            {
                if (LockTaken)
                {
                    Monitor.Exit(_DeviceLocker);
                }
            }          
        }//DisableTuningMenu

        public void RemoveWheel()
        {
            bool LockTaken = false;
            try
            {
                Monitor.Enter(_DeviceLocker, ref LockTaken);
                _TuningMenuAdapter.RemoveWheel();
            }
            finally
            {
                if (LockTaken)
                {
                    Monitor.Exit(_DeviceLocker);
                }
            }
        }//Remove Wheel

        /// <summary>
        /// Order matters: the new adapter is stored first, then told which event to set on settings
        /// changes, then given the data-arrival callback; a null argument throws at the subscribe
        /// call, and finally still releases the lock.
        /// </summary>
        public void SetTuningMenuDeviceAdapter(IDeviceAdapterTuningMenu TuningMenuAdapter)
        {
            bool LockTaken = false;
            try
            {
                Monitor.Enter(_DeviceLocker, ref LockTaken);
                _TuningMenuAdapter = TuningMenuAdapter;
                // The raw handle stays valid as long as this object keeps _waitHandles alive.
                _TuningMenuAdapter.DeviceSettingsChangedEventSubscribe(((AutoResetEvent)_waitHandles[3]).SafeWaitHandle.DangerousGetHandle());
                _TuningMenuAdapter.RegisterTuningMenuDelegate(new DelegateTuningMenuDataArrived(SdkEventTuningMenuDataChangedCallback));
            }
            finally
            {
                if (LockTaken)
                {
                    Monitor.Exit(_DeviceLocker);
                }
            }
        }//SetTuningMenuDeviceAdapter

       
        /// <summary>
        /// Wird aufgerufen, wenn Tuning-Menu-Daten an die Applikation gesendet werden
        /// </summary>
        public void SdkEventTuningMenuDataChangedCallback()
        {
            ((AutoResetEvent)_waitHandles[0]).Set();
        }//SdkEventTuningMenuDataChangedCallback

        public void SdkEventItmPageChangedCallback(ushort DeviceId)
    {
            // Stored before the event is set so Run reads this id when it wakes; several calls
            // before it wakes collapse into one signal carrying the last id.
            _DeviceId = DeviceId;
            ((AutoResetEvent)_waitHandles[1]).Set();
        }//SdkEventItmPageChangedCallback

        public void SdkEventAnalysisPageChangedCallback()
        {
            ((AutoResetEvent)_waitHandles[2]).Set();
        }//SdkEventAnalysisPageChangedCallback     

		/// <summary>
		/// This function signals this thread, that it shall stop work and exit. 
		/// </summary>
		public void ExitNow()
		{
            bool LockTaken = false;
            try
            {
                Monitor.Enter(_DeviceLocker, ref LockTaken);
                if (_DeviceAdapter != null)
                {
                    _DeviceAdapter.StopPageSetThread();
                }
            }
            finally
            {
                if (LockTaken)
                {
                    Monitor.Exit(_DeviceLocker);
                }
            }

            // Set before the events so the loop, once woken, sees the flag and breaks without
            // doing any work.
            m_IsExitRequested = true;
            ((AutoResetEvent)_waitHandles[0]).Set();
            ((AutoResetEvent)_waitHandles[1]).Set();
            ((AutoResetEvent)_waitHandles[2]).Set();
        }//ExitNow

        protected override void Run()
        {
            while (true)
            {
                // When several events are set, WaitAny returns the lowest index, so tuning-menu
                // data is handled before display, analysis and settings signals.
                int index = WaitHandle.WaitAny(_waitHandles);

                if (m_IsExitRequested == true)
                {
                    break;
                }

                // The 100 ms sleep happens inside the lock, so adapter swaps from other threads
                // wait until all four reads finish.
                if (index == 0)
                {
                    bool LockTaken = false;
                    try
                    {
                        Monitor.Enter(_DeviceLocker, ref LockTaken);
                        
                        //Give the device plenty of time, to arrange all the requestet data in it's memory buffer.
                        Thread.Sleep(100);
                      
                        _TuningMenuAdapter.AquireTMData();
                        
                        _TuningMenuAdapter.AquireCBP();

                        _TuningMenuAdapter.AquireTorqueMode();

                        _TuningMenuAdapter.AquireMaximumTorque();
                    }
                    finally
                    {
                        if (LockTaken)
                        {
                            Monitor.Exit(_DeviceLocker);
                        }
                    }
                   
                	// Handlers run outside the lock, so a slow UI handler does not hold up adapter
                	// changes or callbacks that need _DeviceLocker.
                    
                    if (UpdateUiTuningMenu != null)
                    {
						UpdateUiTuningMenu?.Invoke();
                    }

                    if (UpdateDeviceSettingsChanged != null)
                    {
                        UpdateDeviceSettingsChanged?.Invoke();
                    }
                }
                else if (index == 1) 
                {
                    // With no subscriber the signal is consumed and nothing is read from the
                    // device.
                    if (UpdateUiItm != null)
                    {
                        // Copied before the sleep; a newer callback during the sleep sets the
                        // event again, so the loop runs once more with the newer id.
                        ushort DeviceId = _DeviceId;

                        //Give the device plenty of time, to arrange all the requestet data in it's memory buffer.
                        Thread.Sleep(100);
                       
                        bool LockTaken = false;
                        try
                        {
                            Monitor.Enter(_DeviceLocker, ref LockTaken);
                            _DeviceAdapter.AquireITMSubscribedData();
                        }
                        finally
                        {
                            if (LockTaken)
                            {
                                Monitor.Exit(_DeviceLocker);
                            }
                        }

                        UpdateUiItm?.Invoke(DeviceId);
                    }
                }
                else if (index == 2)
                {
                    if (UpdateUiAnalysisPage != null)
                    {
                        // Only a delay and a notification: no device data is read and no lock is
                        // taken.
                        Thread.Sleep(50);
                        UpdateUiAnalysisPage?.Invoke();
                    }
                }
                else if (index == 3) 
                { 
                    if (UpdateDeviceSettingsChanged != null )
                    { 
                        // Waits 500 ms before reading, longer than the other branches.
                        Thread.Sleep(500);

                        bool LockTaken = false;
                        try
                        {
                            Monitor.Enter(_DeviceLocker, ref LockTaken);
                            // Subscribes again with the same handle before reading, so the adapter
                            // keeps pointing at event 3 for the next settings change.
                            _TuningMenuAdapter.DeviceSettingsChangedEventSubscribe(((AutoResetEvent)_waitHandles[3]).SafeWaitHandle.DangerousGetHandle());
                            _TuningMenuAdapter.AquireCBP();
                            _TuningMenuAdapter.AquireTorqueMode();
                            _TuningMenuAdapter.AquireMaximumTorque();
                            // Unlike the tuning-menu branch, this one also reads FFS and skips
                            // AquireTMData.
                            _TuningMenuAdapter.AquireFFS();
                        }
                        finally
                        {
                            if (LockTaken)
                            {
                                Monitor.Exit(_DeviceLocker);
                            }
                        }

                        UpdateDeviceSettingsChanged?.Invoke();
                    }
                }
            }
        }

    }
}
