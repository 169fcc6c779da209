/*
 * Builds the feature pipeline and is its front door. Construct creates the worker collection, the
 * SDK event dispatcher thread and the controller collection, then the service thread that drives
 * them. Device, game and telemetry notifications are handed to those units and raised as events on
 * the service thread. Profile set and get swap per-feature profiles under a lock and report what
 * changed to the registered listeners. Construct must run before any other member. The Start
 * methods launch the two threads, and the Stop methods signal exit and then wait on each thread.
 */
namespace GameControlService.Features
{
    public class VelvalioService : IVelvalioProfileHandler
    {
        // Composition Root ( All Sub-Units the Fanalab is built of )
        private FeatureControllerAggregation _ControllerCollection;
        private FeatureWorkerAggregation _WorkerCollection;
        private DeviceEventDispatcherThread _ThreadSDKAsyncDispatcher;
        // Main Thread
        private FanalabServiceThread _ThreadFanalabService;
        // Try to remember wheel Device Configuration
        private DeviceAdapterAggregation _DeviceAdapterAggreation = new DeviceAdapterAggregation();
        private object _DeviceLocker = new object(); // protects _DeviceAdapterAggreation

        //Property Read/Modify synchronization
        private PropertiesChangedDelegate _PropertyChangedDelegate;
        /// <summary>
        /// Keeps FeaturePropertySet and FeaturePropertyGet from interleaving, so a read never sees
        /// a half-applied profile. In both methods _DeviceLocker is taken only while this lock is
        /// held, always in that order.
        /// </summary>
        private object _PropertyLocker = new object();

        #region Initialization

        /// <summary>
        /// The construction order is required: workers need the dispatcher, controllers need the
        /// constructed workers, and the service thread needs both collections. Any other order
        /// would hand a null or unconstructed unit to the next one.
        /// </summary>
        public virtual void Construct()
        {
            //Construct all sub - units
            _WorkerCollection = new FeatureWorkerAggregation();
            _ThreadSDKAsyncDispatcher = new DeviceEventDispatcherThread();
            _ControllerCollection = new FeatureControllerAggregation();


            _WorkerCollection.Construct(_ThreadSDKAsyncDispatcher);

            _ControllerCollection.Construct(_WorkerCollection);

            // start service thread
            _ThreadFanalabService = new FanalabServiceThread(_ControllerCollection, _WorkerCollection);
        }
        #endregion

        #region APIHandling

        public void StartVelvalioService()
        {
            _ThreadFanalabService.Start();
        }
        public void StartSDKEventThread()
        {
            _ThreadSDKAsyncDispatcher.Start();
        }
        /// <summary>
        /// Uninitialize sets the exit flag, stops the tick timer and signals THREAD_EXIT, which
        /// makes Run leave its loop and stop the workers; the Wait call then waits on the thread.
        /// </summary>
        public void StopVelvalioServiceSync()
        {
            _ThreadFanalabService.Uninitialize();
            _ThreadFanalabService.Wait(-1);
        }
        public void StopSDKEventHandlerSync()
        {
            // Same two-step pattern for the dispatcher: request exit, then wait on the thread.
            _ThreadSDKAsyncDispatcher.ExitNow();
            _ThreadSDKAsyncDispatcher.Wait(-1);
        }

        #endregion
        #region Profiles
        public IVelvalioProfileHandler GetProfileHandler()
        {
            return this;
        }
        public FeatureControllerAggregation ControllerCollectionGet()
        {
            return _ControllerCollection;
        }
        public FeatureWorkerAggregation WorkerCollectionGet()
        {
            return _WorkerCollection;
        }
        public void FeaturePropertySet(FeaturePropertyAggregation Profile)
        {
            // The result starts with every feature null and is filled only for features whose Has
            // flag is set, so listeners can tell exactly which parts of the profile this call
            // changed.
            FeaturePropertyAggregation AggreationForResult = new FeaturePropertyAggregation(null, null, null, null, null, null, null);    // all properties are null;
            // lock is better since the set is quiet fast ( less than 1ms for sure)
            lock (_PropertyLocker)
            {

                if (Profile.HasDisplayLed)
                {
                    _ControllerCollection.ControllerDisplayLED.DisplayLedProfile = Profile.DisplayLedCopyGet;
                    AggreationForResult.DisplayLedCopySet = Profile.DisplayLedCopyGet;
                }

                if (Profile.HasVibration)
                {
                    _ControllerCollection.ControllerVibration.Profile = Profile.VibrationCopyGet;
                    AggreationForResult.VibrationCopySet = Profile.VibrationCopyGet;

                }
                if (Profile.HasDynamicFFB)
                {
                    _ControllerCollection.ControllerFFB.Profile = Profile.DynamicFFBCopyGet;
                    AggreationForResult.DynamicFFBCopySet = Profile.DynamicFFBCopyGet;

                }


                if (Profile.HasRevLedBase)
                {
                    _ControllerCollection.ControllerRevLEDBase.RevLedProfile = Profile.RevLedBaseCopyGet;
                    AggreationForResult.RevLedBaseCopySet = Profile.RevLedBaseCopyGet;
                }

                if (Profile.HasRevLedWheel)
                {
                    _ControllerCollection.ControllerRevLEDWheel.RevLedProfile = Profile.RevLedWheelCopyGet;
                    AggreationForResult.RevLedWheelCopySet = Profile.RevLedWheelCopyGet;
                }

                if (Profile.HasItmProfile)
                {
                    _ControllerCollection.ControllerITM.ITMProfile = Profile.ITMProfileCopyGet;
                    // The ITM controller is told about the new profile right after it is stored,
                    // still inside the lock, so a concurrent get cannot read the profile before it
                    // has been processed.
                    _ControllerCollection.ControllerITM.PocessProfileLoaded();
                    AggreationForResult.ITMProfileCopySet = Profile.ITMProfileCopyGet;

                }

                if (Profile.HasFlagLed)
                {
                    _ControllerCollection.ControllerFlagLeds.FlagLedsPropertys = Profile.FlagLedCopyGet;
                    AggreationForResult.FlagLedCopySet = Profile.FlagLedCopyGet;

                }
                if (Profile.HasTuningMenu)
                {
                    // Tuning menu data is kept on the device adapter aggregation, not on a
                    // controller, so it is written under _DeviceLocker nested inside
                    // _PropertyLocker, the same order FeaturePropertyGet uses.
                    lock (_DeviceLocker)
                    {
                        _DeviceAdapterAggreation.TuningMenu.TuningMenuDataSet(Profile.TuningMenuCopyGet);
                        AggreationForResult.TuningMenuCopySet = Profile.TuningMenuCopyGet;
                    }
                }
                if (Profile.HasButtonLed)
                {
                    _ControllerCollection.ControllerButtonLed.Profile = Profile.ButtonLedProfileCopyGet;
                    AggreationForResult.ButtonLedProfileCopySet = Profile.ButtonLedProfileCopyGet;

                }

            }
            // The listeners are called after the lock is released, so a listener can call
            // FeaturePropertyGet without blocking on it. They are called even when no feature was
            // set. RegisterPropertyChanged must have run first, because invoking a null delegate
            // throws NullReferenceException.
            _PropertyChangedDelegate(AggreationForResult);
        }

        public FeaturePropertyAggregation FeaturePropertyGet()
        {
            // Unlike set, get always fills every feature, taking the current profile from each
            // controller and the tuning menu data from the stored device aggregation.
            FeaturePropertyAggregation AggregationForResult = new FeaturePropertyAggregation(null, null, null, null, null, null, null);    // all properties are null;
            lock (_PropertyLocker)
            {
                AggregationForResult.ITMProfileCopySet = _ControllerCollection.ControllerITM.ITMProfile;
                AggregationForResult.RevLedBaseCopySet = _ControllerCollection.ControllerRevLEDBase.RevLedProfile;
                AggregationForResult.RevLedWheelCopySet = _ControllerCollection.ControllerRevLEDWheel.RevLedProfile;
                AggregationForResult.DisplayLedCopySet = _ControllerCollection.ControllerDisplayLED.DisplayLedProfile;
                AggregationForResult.FlagLedCopySet = _ControllerCollection.ControllerFlagLeds.FlagLedsPropertys;
                AggregationForResult.VibrationCopySet = _ControllerCollection.ControllerVibration.Profile;
                AggregationForResult.DynamicFFBCopySet = _ControllerCollection.ControllerFFB.Profile;
                AggregationForResult.ButtonLedProfileCopySet = _ControllerCollection.ControllerButtonLed.Profile;

                lock (_DeviceLocker)
                {
                    AggregationForResult.TuningMenuCopySet = _DeviceAdapterAggreation.TuningMenu.TuningMenuDataGet();
                }
            }
            return AggregationForResult;
        }

        public void RegisterPropertyChanged(PropertiesChangedDelegate Delegate)
        {
            // The delegate is combined with +=, so every registered listener receives each change;
            // registering the same delegate twice makes it run twice.
            _PropertyChangedDelegate += Delegate;
        }


        /// <summary>
        /// Unit settings reach only the ITM and display controllers; the other features are not
        /// given units.
        /// </summary>
        public void SettingsUnitSet(SPEED_UNIT SpeedUnit, VOLUME_UNIT VolumeUnit, TEMPERATURE_UNIT TemperatureUnit)
        {
            _ControllerCollection.ControllerITM.UpdateUnits(SpeedUnit, VolumeUnit, TemperatureUnit);
            _ControllerCollection.ControllerDisplayLED.UpdateUnits(SpeedUnit, VolumeUnit, TemperatureUnit);

        }
        #endregion

        #region SDK_APIHandling
        public DeviceEventDispatcherThread SDKEventHandlerGet()
        {
            return _ThreadSDKAsyncDispatcher;
        }

        /// <summary>
        /// The new wheel's adapters are handed to the dispatcher (ITM), the workers and the FFB
        /// controller before WHEEL_ARRIVED is signalled, so the service thread handles the event
        /// with the adapters already in place. The aggregation is stored last, and tuning-menu
        /// profile calls use it from then on.
        /// </summary>
        public void WheelArrived(DeviceAdapterAggregation AdapterCollection)
        {

            _ThreadSDKAsyncDispatcher.SetITMDeviceAdapter(AdapterCollection.ITM);
            _WorkerCollection.DeviceAdapterSet(AdapterCollection);
            _ControllerCollection.ControllerFFB.SetDeviceAdapter(AdapterCollection.Input);

            _ThreadFanalabService.EventWheelArrived(AdapterCollection);
            _DeviceAdapterAggreation = AdapterCollection;
        }
        public void PedalArrived(DeviceAdapterAggregation AdapterCollection)
        {
            // Pedals get the USB adapter path in the workers, and then PEDAL_ARRIVED is signalled
            // to the service thread.
            _WorkerCollection.DeviceAdapterSetUsb(AdapterCollection);
            _ThreadFanalabService.EventPedalArrived(AdapterCollection);

        }
        public void GameDetected()
        {
            _ThreadFanalabService.GameDetected();
        }
        public void GameRemoved()
        {
            _ThreadFanalabService.GameRemoved();
        }
        public void TelemetryDataReady(GTDataInfo GTData)
        {
            _ThreadFanalabService.GameTelemetryDataReady(GTData);
        }
        public void TelemetryDataStopped()
        {
            _ThreadFanalabService.GameTelemetryDataStopped();
        }
        public void WheelRemoved(Boolean RimchangeOnly)
        {
            // The stored aggregation is replaced with a fresh empty one, so later tuning-menu
            // reads and writes no longer reach the removed wheel.
            _DeviceAdapterAggreation = new DeviceAdapterAggregation();
            _WorkerCollection.RemoveDevice();
            _ThreadFanalabService.EventWheelRemoved();
            _ThreadSDKAsyncDispatcher.DisableITM();
            // ITM is always disabled on removal. A full removal also disables the tuning menu,
            // while a rim change only calls the dispatcher's RemoveWheel.
            if (!RimchangeOnly)
                _ThreadSDKAsyncDispatcher.DisableTuningMenu();
            else
                _ThreadSDKAsyncDispatcher.RemoveWheel();
        }

        public void PedalRemoveOrSet(IDeviceAdapterVibration PedalDeviceAdapter)
        {
            _WorkerCollection.SetPedal(PedalDeviceAdapter);
            // A null adapter only clears the pedal in the workers; PEDAL_REMOVED is signalled only
            // when a non-null adapter is passed.
            if (PedalDeviceAdapter != null)
            {
                _ThreadFanalabService.EventPedalRemoved();
            }
        }
        #endregion
    }
}
