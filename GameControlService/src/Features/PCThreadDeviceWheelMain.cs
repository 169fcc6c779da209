/*
 * Runs the device thread that keeps every plugged-in wheel base, pedal, shifter and handbrake in
 * an ZalmevanDeviceCollection. It wires the active wheel and pedal into the LED, display,
 * force-feedback, vibration, tuning, ITM and save/load view models and into the VelvalioService.
 * The arrival and removal callbacks, registered in Start, add or remove devices. They build a
 * DeviceAdapterAggregation from the device's non-zero interface pointers and hand it to the
 * service and view models. Game detection, telemetry and profile-change calls fan out to the same
 * view models, and the Run loop waits on an exit event and a settings-changed event that the
 * active wheel signals. The constructor must run before Start, and Start before Run, because both
 * use the view models and callbacks the constructor creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GameControlService.Features.Feature_TuningMenu;
using GameControlService.Features.Feature_ButtonLed;
using GameControlService.Features.Feature_RevLed;
using GameControlService.Features.Feature_FlagLed;
using System.Diagnostics;
using GameControlService.Features.Feature_DisplayLed;
using GameControlService.Model;
using static GameControlService.Features.GameTelemetry.PCUiUserControlListboxGames;
using GameControlService.Features.GameTelemetry;

namespace GameControlService.Features
{
    /// <summary>
    /// The constructor publishes the live object through the static Instance. The VelvalioService
    /// and profile handler are static fields, so a second construction would replace the ones every
    /// instance and every view model reads.
    /// </summary>
    public class PCThreadDeviceWheelMain : PCThreadBase
    {

        // Callback registration
        GameControlDll.CallbackDeviceArrived m_CallbackDeviceArrived;
        /// <summary>
        /// Both delegates are kept in fields from the constructor onward and passed to
        /// m_DeviceCollection.Initialize in Start. Holding them here keeps them reachable for as
        /// long as they stay registered. A delegate reachable only from unmanaged code can be
        /// garbage collected.
        /// </summary>
        GameControlDll.CallbackDeviceRemoved m_CallbackDeviceRemoved;

        // View Model

        // Feature: Tuning Menu
        public PCViewModelTuningMenu _ViewModelTuningMenu;

        // Feature: FFB
        public PCViewModelFFB _ViewModelFFB;

        // Feature: Vibration Effects
        public PCViewModelVibration _ViewModelVibration;

        // Feature: Button Backlight
        public PCViewModelButtonLed m_DeviceWheelLedBacklightButtons;

        // Feature: Flag Leds
        public PCViewModelFlagLed _ViewModelFlagLeds;

        // Feature: Rev Leds
        public PCViewModelRevLed _ViewModelRevLedWheel;
        /// <summary>
        /// There are two rev-LED view models. The wheel one is constructed with false and the base
        /// one with true, and each gets its own interface pointer in
        /// AdapterCollectionFromWheelAndUINotify.
        /// </summary>
        public PCViewModelRevLed _ViewModelRevLedBase;

        // Feature: Display Led's
        public PCViewModelDisplayLed _ViewModelDisplayLed;

        // Feature: Save/Load/Download
        public PCViewModelSaveLoad m_DeviceWheelSaveLoad = new PCViewModelSaveLoad();

        // Feature: Indy Telemetry Menu
        public PCViewModelITM _ViewModelITM;

        // Singleton
        public static PCThreadDeviceWheelMain Instance = null;

        // Events
        public static event EventHandler<object> GameDetectionRemovedEvent;
        public event EventHandler<object> DeviceListChangedEvent;

        // DalviDex
        private static VelvalioService _VelvalioService;
        /// <summary>
        /// Obtained once in the constructor and passed to the rev-LED, display, flag, ITM,
        /// vibration, FFB and button-LED view models, so they all share one profile handler.
        /// </summary>
        public static IVelvalioProfileHandler _VelvalioProfileHandler;

        // Wheel Detect thread items.
        CancellationTokenSource m_TokenDeviceArrived = new CancellationTokenSource();

        // Device Collection access.
        public ZalmevanDeviceCollection m_DeviceCollection = new ZalmevanDeviceCollection();
        /// <summary>
        /// It is bound to the active wheel by DeviceWheelSet on arrival and set back to null on
        /// removal. ButtonModuleRefresh is sent through it on arrival, on a rim change and while
        /// UpdateButtonModule polls.
        /// </summary>
        ZalmevanWheelCommand m_InterfaceWheelCommand = new ZalmevanWheelCommand();

        // Syncronisation
        AutoResetEvent m_EventExit = new AutoResetEvent(false);
        /// <summary>
        /// The native handle of this event is given to the active wheel through
        /// DeviceSettingsChangedEventSubscribe, so the device can signal it. As an AutoResetEvent,
        /// it resets itself when WaitAny returns its index.
        /// </summary>
        AutoResetEvent m_hEventSettingsUpdate = new AutoResetEvent(false);
        /// <summary>
        /// WaitAny returns the lowest index when several handles are signaled at once. The exit
        /// event in slot 0 therefore wins over a pending settings update in slot 1.
        /// </summary>
        WaitHandle[] m_EventsAll = new WaitHandle[2];

        // Telemetry Data pointer
        PCGameTelemetryDataJsonShared m_TelemetryDataJsonShared;

        // Is game detected
        public static bool m_GameDetected = false;

        // Interval to reduce load
        private const int SaveLoadMinIntervalMs = 200;
        /// <summary>
        /// Holds the Environment.TickCount64 value of the last save/load telemetry forward. It
        /// starts at 0 and TickCount64 counts milliseconds since system start, so the first call
        /// after startup passes the 200 ms check.
        /// </summary>
        private long _SaveLoadLastTicks = 0;

        // Device info for splash
        private string _DetectedDevices = "";

        /// <summary>
        /// This value is null before the constructor runs and again after RequestExit or the exit
        /// branch of Run, so callers that use it late must check it.
        /// </summary>
        public static VelvalioService VelvalioService    // <-- public getter
        {
            get { return _VelvalioService; }
        }

        public PCThreadDeviceWheelMain()
        {
            // The service must be constructed and its profile handler fetched first, because every
            // view model built below takes that handler or one of the service's collections.
            _VelvalioService = new VelvalioService();

            _VelvalioService.Construct();
            _VelvalioService.ControllerCollectionGet();
            _VelvalioProfileHandler = _VelvalioService.GetProfileHandler();

            //ZALMEVAN stuff
            _ViewModelRevLedWheel = new PCViewModelRevLed(_VelvalioProfileHandler, false);
            _ViewModelRevLedBase = new PCViewModelRevLed(_VelvalioProfileHandler, true);
            // The display, flag and ITM view models are stored as statics on PCUiUserControlTabLed
            // and then read back into this instance's fields. The LED tab and this thread
            // therefore hold the same object for each feature.
            PCUiUserControlTabLed.ViewModelThreeDigit = new PCViewModelDisplayLed(_VelvalioProfileHandler);
            _ViewModelDisplayLed = PCUiUserControlTabLed.ViewModelThreeDigit;
            PCUiUserControlTabLed.ViewModelFlagLeds = new PCViewModelFlagLed(_VelvalioProfileHandler);
            _ViewModelFlagLeds = PCUiUserControlTabLed.ViewModelFlagLeds;
            // The ITM view model also gets the service's SDK event handler and its ITM controller.
            // The tuning menu gets only the SDK event handler, not the profile handler.
            PCUiUserControlTabLed.ViewModelITM = new PCViewModelITM(_VelvalioProfileHandler, _VelvalioService.SDKEventHandlerGet(), _VelvalioService.ControllerCollectionGet().ControllerITM);
            _ViewModelITM = PCUiUserControlTabLed.ViewModelITM;
            _ViewModelTuningMenu = new PCViewModelTuningMenu(_VelvalioService.SDKEventHandlerGet());
            _ViewModelVibration = new PCViewModelVibration(_VelvalioProfileHandler);
            _ViewModelFFB = new PCViewModelFFB(_VelvalioProfileHandler);
            // The button-LED view model gets the service's button-LED worker, so its output goes
            // through the service's worker collection.
            m_DeviceWheelLedBacklightButtons = new PCViewModelButtonLed(_VelvalioProfileHandler, _VelvalioService.WorkerCollectionGet().BCWorkerButtonLed);

            // device RevLed constructor
            PCUiUserControlTabLed.PCDeviceWheelLedRev = _ViewModelRevLedWheel;
            // The same rev-LED pair is handed to the LED tab and to its rev-LED settings item, so
            // all three places drive the same two objects.
            PCUiUserControlTabLed.ItemSettingsRevLed.PCDeviceWheelLedRev = _ViewModelRevLedWheel;
            PCUiUserControlTabLed.PCDeviceBaseLedRev = _ViewModelRevLedBase;
            PCUiUserControlTabLed.ItemSettingsRevLed.PCDeviceBaseLedRev = _ViewModelRevLedBase;

            // Build list of events to be signaled, Events[0] has highest priority, the others none.
            m_EventsAll[0] = m_EventExit;
            m_EventsAll[1] = m_hEventSettingsUpdate;

            //Set Splash Screen Info
            _DetectedDevices = DevicesDetected();
            // Before Start has enumerated any devices, this shows whatever the collection counts
            // at construction. The same seven assignments are repeated after each wheel or pedal
            // arrival and removal so the tabs stay in step.
            PCUiUserControlTabMainMenu.Instance.TextblockWarning = _DetectedDevices;
            PCUiUserControlTabDynamicFfbMenu.Instance.TextblockWarning = _DetectedDevices;
            PCUiUserControlTabITM.Instance.TextblockWarning = _DetectedDevices;
            PCUiUserControlTabLed.Instance.TextblockWarning = _DetectedDevices;
            PCUiUserControlTabSaveLoad.Instance.TextblockWarning = _DetectedDevices;
            PCUiUserControlTabTuningMenu.Instance.TextblockWarning = _DetectedDevices;
            PCUiUserControlTabVibration.Instance.TextblockWarning = _DetectedDevices;

            // Subscribe event
            PCUiUserControlTabMainMenu.Instance.CommandButtonRefreshDevices = new PCUiCommandRelay(param =>
            {
                // The main menu's refresh button removes the active wheel and re-adds it through
                // PrivateDeviceWheelRefresh. Run's rim-change branch and UpdateButtonModule
                // execute this same command.
                this.PrivateDeviceWheelRefresh();
            });

            // Feature: Save Load Handler.
            m_DeviceWheelSaveLoad.ProfileChanged += this.PrivateProfileChanged;

            // SetDeviceArrivedCB
            m_CallbackDeviceArrived = PrivateDelegateDeviceArrived;
            // Assigning the method groups here creates the delegate objects once. Start then
            // registers these exact instances, which the fields keep alive.
            m_CallbackDeviceRemoved = PrivateDelegateDeviceRemoved;

            // Instance is assigned last, so code that reads the singleton sees every field above
            // already set.
            Instance = this;
        }

        /// <summary>
        /// Registers the device callbacks, stores the shared telemetry block, starts the service
        /// and its SDK event thread, and initializes the view models that read telemetry. It then
        /// waits one second before starting the thread loop. If the service has already been
        /// cleared, the method returns after registering the callbacks, and the loop never starts.
        /// </summary>
        public async Task Start(PCGameTelemetryDataJsonShared TelemetryDataJsonShared)
        {
            // Initialize enumeration of devices already plugged in
            if (false == m_DeviceCollection.Initialize(m_CallbackDeviceArrived, m_CallbackDeviceRemoved))
            {
                // A failed Initialize is only logged. Start goes on to start the service and the
                // loop, with whatever devices the collection holds.
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCThreadDeviceWheelMain::Start() failed!");
            }

            m_TelemetryDataJsonShared = TelemetryDataJsonShared;

            if (null == _VelvalioService)
            {
                return;
            }

            _VelvalioService.StartVelvalioService();
            _VelvalioService.StartSDKEventThread();

            // Only FFB, vibration, ITM, display, button-LED and save/load receive the telemetry
            // block. The flag, rev-LED and tuning view models are not initialized here.
            _ViewModelFFB.Initialize(m_TelemetryDataJsonShared);
            _ViewModelVibration.Initialize(m_TelemetryDataJsonShared);
            _ViewModelITM.Initialize(m_TelemetryDataJsonShared);
            _ViewModelDisplayLed.Initialize(m_TelemetryDataJsonShared);
            m_DeviceWheelLedBacklightButtons.Initialize(m_TelemetryDataJsonShared);
            m_DeviceWheelSaveLoad.Initialize(m_TelemetryDataJsonShared);

            // Delay the start and wait for the device-arrived callback to process.
            m_TokenDeviceArrived = new CancellationTokenSource();
            // The one-second pause gives device-arrived callbacks that fire during enumeration
            // time to add devices before Run starts waiting. A fresh token source is created for
            // each Start.
            await Task.Delay(1000, m_TokenDeviceArrived.Token);

            // Start this task
            Start();
        }

        public FeaturePropertyTuningMenu TuningMenuDataGet()
        {
            // Reads the tuning menu data through the tuning view model, which holds whichever
            // adapter was last set by wheel arrival or removal.
            return _ViewModelTuningMenu.TuningMenuDataGet();
        }

        public void TuningMenuDataSet(FeaturePropertyTuningMenu TMData)
        {
            // Passes the data on to the tuning view model. After a wheel removal, that view model
            // holds a NoTuningMenuAdapter.
            _ViewModelTuningMenu.TuningMenuDataSet(TMData);
        }

        // This is the main thread function of the wheel device thread.
        protected override void Run()
        {
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_DEVICE_WHEEL, "PCThreadDeviceWheelMain::Run | START!");

            // Device thread task.
            while (true)
            {
                // Blocks until either the exit event or the settings-changed event is set. Exit is
                // checked first because it sits in slot 0.
                int index = WaitHandle.WaitAny(m_EventsAll);

                // Event Exit
                if (0 == index)
                {
                    // The shutdown branch uninitializes the view models and the device collection
                    // and then returns, which ends the thread. The service is stopped only if
                    // RequestExit has not already stopped and cleared it.
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_DEVICE_WHEEL, "PCThreadDeviceWheelMain::Run | EventExit Signaled");

                    _ViewModelFFB.Uninitialize();
                    _ViewModelVibration.Uninitialize();
                    if (_VelvalioService != null)
                    {
                        _VelvalioService.StopVelvalioServiceSync();
                        _VelvalioService.StopSDKEventHandlerSync();
                        _VelvalioService = null;
                    }
                    _ViewModelITM.Uninitialize();
                    _ViewModelDisplayLed.Uninitialize();
                    m_DeviceWheelLedBacklightButtons.Uninitialize();
                    m_DeviceCollection.Uninitialize();
                    // Exit
                    return;
                }
                // Event Wheel rim changed.
                else if (1 == index)
                {
                    // A settings wake-up without an active wheel is ignored. In that case the
                    // subscription is not renewed, because no wheel exists to subscribe to.
                    ZalmevanDeviceWheel DeviceWheelCurrentRun = m_DeviceCollection.ActiveWheelGet();
                    if (null != DeviceWheelCurrentRun)
                    {
                        // The rim type and button-module flag are captured before
                        // SteeringWheelUpdate so that a change can be detected. For example, if
                        // the rim type stays the same but the button module goes from false to
                        // true, the refresh branch still runs.
                        short nSteeringWheelTypePrev = DeviceWheelCurrentRun.Properties.SteeringWheelType;
                        bool bButtonModulePrev = DeviceWheelCurrentRun.Properties.IsWheelRimButtonModuleConnected;

                        DeviceWheelCurrentRun.SteeringWheelUpdate();

                        short nSteeringWheelTypeUpdated = DeviceWheelCurrentRun.Properties.SteeringWheelType;
                        bool bButtonModuleUpdated = DeviceWheelCurrentRun.Properties.IsWheelRimButtonModuleConnected;

                        if ((nSteeringWheelTypePrev != nSteeringWheelTypeUpdated) ||
                            (bButtonModulePrev != bButtonModuleUpdated))
                        {
                            var DeviceInterface = DeviceWheelCurrentRun.LedButtonInterface;
                            // A temporary ZalmevanLedButton bound to the current wheel switches
                            // rev-LED mode off if it was on. This happens before the button module
                            // is refreshed and the wheel is re-added.
                            ZalmevanLedButton zalmevanLedButton = new ZalmevanLedButton();
                            zalmevanLedButton.DeviceWheelSet(DeviceWheelCurrentRun);

                            if (zalmevanLedButton.IsRevLedModeEnabled())
                            {
                                zalmevanLedButton.RevLedModeDisable();
                            }
                            m_InterfaceWheelCommand.ButtonModuleRefresh();
                            // Running the refresh command goes through PrivateDeviceWheelRefresh.
                            // That sends removal with the rim-changed flag and then arrival again,
                            // so every view model sees the new rim.
                            PCUiUserControlTabMainMenu.Instance.CommandButtonRefreshDevices.Execute(null);

                            //Trying to fix Handbrake/Button Assignment not switching over
                            UpdateButtonModule(DeviceWheelCurrentRun);
                        }
                        // The subscription is renewed every time this branch runs with an active
                        // wheel, whether or not the rim or the button module changed.
                        DeviceWheelCurrentRun.DeviceSettingsChangedEventSubscribe(m_hEventSettingsUpdate.SafeWaitHandle.DangerousGetHandle());
                    }
                }
            }
        }

        /// <summary>
        /// Acts only for the four rim types listed and returns at once for any other type. It polls
        /// up to 30 times, 125 ms apart (3.75 s at most), refreshing the button module and updating
        /// the wheel. As soon as the wheel reports the button module connected, it runs the refresh
        /// command once and stops. The calling thread, which is Run's loop, stays blocked for the
        /// whole poll.
        /// </summary>
        void UpdateButtonModule(ZalmevanDeviceWheel DeviceWheel)
        {
            // Skip if base does not have rim handling
            if (m_DeviceCollection.ActiveWheelGet().Properties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSWRUHX || m_DeviceCollection.ActiveWheelGet().Properties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSWRUH || m_DeviceCollection.ActiveWheelGet().Properties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSUHV2 || m_DeviceCollection.ActiveWheelGet().Properties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.PRHUB)
            {
                for (int i = 0; i < 30; i++)
                {
                    Thread.Sleep(125);
                    m_InterfaceWheelCommand.ButtonModuleRefresh();

                    DeviceWheel.SteeringWheelUpdate();
                    if (DeviceWheel.Properties.IsWheelRimButtonModuleConnected)
                    {
                        PCUiUserControlTabMainMenu.Instance.CommandButtonRefreshDevices.Execute(null);  // Refresh at this point
                        break;
                    }
                }
            }
        }

        // Triggers the event for this thread to stop.
        public void RequestExit()
        {
            // Profile Tuning last profile first.
            _ViewModelTuningMenu.RequestExit();
            // The service is stopped and cleared before the exit event is set. Run's exit branch
            // then sees null and does not stop it a second time. The tuning menu's exit request
            // runs before any of this.
            _VelvalioService.StopVelvalioServiceSync();
            _VelvalioService.StopSDKEventHandlerSync();
            _VelvalioService = null;
            // Wakes Run at slot 0, where it uninitializes the view models and the collection and
            // returns.
            m_EventExit.Set();
            m_IsExitRequested = true;


        }

        /// <summary>
        /// Picks a telemetry mode from the game ids and sends it to every LED, FFB, vibration and
        /// button-LED view model and to the service. It then marks the game as running and flags
        /// the matching game-list entry active. Finally it raises GameDetectionRemovedEvent with
        /// that entry as the argument.
        /// </summary>
        public void GameDetected(int MajorId, int MinorId)
        {
            bool isSupported = true;

            // A MajorId of -1 skips the config lookup, so isSupported stays true and the mode is
            // chosen from the ids alone.
            if (MajorId != -1)
            {
                PCXmlFileGameConfig gameConfig = new PCXmlFileGameConfig();
                gameConfig.Initialize();
                int gameIndex = gameConfig.GameIndexGet(MajorId, MinorId);
                // A game counts as supported only if the config marks it supported and not custom.
                // For example, a game that is supported but also custom gives false, which selects
                // mode Unknown below.
                isSupported = gameConfig.IsSupportedList[gameIndex] && (!gameConfig.IsCustomGameList[gameIndex]); //If unknown - send only on when supported and custom gametelemetry2 not enabled
            }

            var TelemetryRunMode = GameControlDll.TelemetryMode.Unknown;

            if (false == isSupported)
            {
                TelemetryRunMode = GameControlDll.TelemetryMode.Unknown;   // Disable any telemetry for unsupported games.
            }
            else if ((0 == MajorId) && (2 == MinorId))
            {
                // Five fixed id pairs get mode Unsupported: (0,2), (0,3), (8,2), (16,0) and
                // (17,0). Every other supported pair is decided by the MajorId threshold further
                // down.
                TelemetryRunMode = GameControlDll.TelemetryMode.Unsupported;    // iRacing.
            }
            else if ((0 == MajorId) && (3 == MinorId))
            {
                TelemetryRunMode = GameControlDll.TelemetryMode.Unsupported;    // ACC-NEW.
            }
            // AMS2
            else if ((8 == MajorId) && (2 == MinorId))
            {
                TelemetryRunMode = GameControlDll.TelemetryMode.Unsupported;
            }
            // RRE
            else if ((16 == MajorId) && (0 == MinorId))
            {
                TelemetryRunMode = GameControlDll.TelemetryMode.Unsupported;
            }
            else if ((17 == MajorId) && (0 == MinorId))//RF2
            {
                TelemetryRunMode = GameControlDll.TelemetryMode.Unsupported;
            }
            else if (MajorId < 1000)     //Standard: GameDetected()
            {
                // The remaining ids split at 1000. For example, (5,1) gets SharedMemory and
                // (1002,0) gets SharedMemoryV2. A MajorId of -1 also lands here and gets
                // SharedMemory.
                TelemetryRunMode = GameControlDll.TelemetryMode.SharedMemory;
            }
            else       // Custom: GameDetected2()
            {
                TelemetryRunMode = GameControlDll.TelemetryMode.SharedMemoryV2;

            }
            // The same mode goes to each consumer. The button-LED view model takes only the mode,
            // and save/load takes only the ids.
            _ViewModelDisplayLed.EventGameDetected(MajorId, MinorId, TelemetryRunMode);
            _ViewModelFlagLeds.EventGameDetected(MajorId, MinorId, TelemetryRunMode);
            _ViewModelRevLedWheel.EventGameDetected(MajorId, MinorId, TelemetryRunMode);
            _ViewModelRevLedBase.EventGameDetected(MajorId, MinorId, TelemetryRunMode);
            _VelvalioService.GameDetected();
            m_DeviceWheelLedBacklightButtons.EventGameDetected(TelemetryRunMode);
            _ViewModelFFB.EventGameDetected(MajorId, MinorId, TelemetryRunMode);
            _ViewModelVibration.EventGameDetected(MajorId, MinorId, TelemetryRunMode);
            m_DeviceWheelSaveLoad.EventGameDetected(MajorId, MinorId);

            // Both flags are set before the UI lookup, so the running state holds even if the
            // lookup below fails. PrivateProfileChanged reads m_GameDetected to skip its tab
            // rebuilds.
            m_GameDetected = true;
            LogHelper.GameRunState.IsGameRunning = true;

            try
            {
                // The game list stores its ids as strings, so the ints are converted before
                // comparing. If no entry matches, the method returns without raising the event.
                var selectedGame = PCUiUserControlListboxGames.Instance.GameList
    .FirstOrDefault(x => x.GameListItemMajorId == MajorId.ToString() &&
                         x.GameListItemMinorId == MinorId.ToString());
                if (selectedGame == null) return;

                var gameModel = PCUiUserControlListboxGames.Instance.AvailableGameList
                    .FirstOrDefault(x => x.Name == selectedGame.GameListItemTitle);

                // The available game is matched by title against the selected list entry. Any
                // exception here or in a handler is caught and logged, and the detection state set
                // above stays in place.
                gameModel.IsActive = true;


                // Copying the delegate to a local keeps the null check and the call on the same
                // delegate, even if the last subscriber leaves in between.
                var handler = GameDetectionRemovedEvent;
                if (handler != null)
                {
                    // Notify listeners that a game was detected
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, $"PCThreadDeviceWheelMain : Game Detected.");
                    handler(this, selectedGame);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"PCThreadDeviceWheelMain :" + ex.ToString());
            }
        }

        /// <summary>
        /// Undoes GameDetected. It clears the running state, notifies the view models and the
        /// service, clears the game entry's active flag and raises GameDetectionRemovedEvent with
        /// null. Listeners can tell removal from detection by that null argument. Any exception
        /// is logged and ends the method.
        /// </summary>
        public void GameRemoved(int MajorId, int MinorId)
        {
            LogHelper.GameRunState.IsGameRunning = false;

            try
            {
                _ViewModelFlagLeds.EventGameRemoved();
                m_DeviceWheelLedBacklightButtons.EventGameRemoved();

                // Each rev-LED view model is touched only when an active wheel exists and reports
                // support for that LED set. With no active wheel, both are skipped.
                if (m_DeviceCollection.ActiveWheelGet() != null && m_DeviceCollection.ActiveWheelGet().Properties.IsRevLedBaseSupported)
                {
                    _ViewModelRevLedBase.EventGameRemoved();
                }
                if (m_DeviceCollection.ActiveWheelGet() != null && m_DeviceCollection.ActiveWheelGet().Properties.IsRevLedSupported)
                {
                    _ViewModelRevLedWheel.EventGameRemoved();
                }
                _ViewModelDisplayLed.EventGameRemoved();
                _ViewModelFFB.EventGameRemoved();
                _ViewModelVibration.EventGameRemoved();
                m_DeviceWheelSaveLoad.EventGameRemoved();

                _VelvalioService?.GameRemoved();

                m_GameDetected = false;

                var selectedGame = PCUiUserControlListboxGames.Instance.GameList
    .FirstOrDefault(x => x.GameListItemMajorId == MajorId.ToString() &&
                         x.GameListItemMinorId == MinorId.ToString());

                var gameModel = PCUiUserControlListboxGames.Instance.AvailableGameList
                .FirstOrDefault(x => selectedGame != null && x.Name == selectedGame.GameListItemTitle);

                if (gameModel != null)
                {
                    gameModel.IsActive = false;
                }

                var handler = GameDetectionRemovedEvent;
                if (handler != null)
                {
                    // Notify listeners that the game was removed
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, $"PCThreadDeviceWheelMain : Game Detected.");
                    // A null argument is the signal for removal, while GameDetected passes the
                    // selected list entry.
                    handler(this, null);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $"PCThreadDeviceWheelMain :" + ex.ToString());
            }
        }

        // This event is coming from GAMELIB-DLL
        public void GameGeitDetected(int MajorId, int MinorId)
        {
            // Always uses SharedMemory mode. Only the display, FFB, vibration and save/load view
            // models are told; flags, rev LEDs, button LEDs, the service and the game list are
            // not.
            _ViewModelDisplayLed.EventGameDetected(MajorId, MinorId, GameControlDll.TelemetryMode.SharedMemory);

            _ViewModelFFB.EventGameDetected(MajorId, MinorId, GameControlDll.TelemetryMode.SharedMemory);
            _ViewModelVibration.EventGameDetected(MajorId, MinorId, GameControlDll.TelemetryMode.SharedMemory);
            m_DeviceWheelSaveLoad.EventGameDetected(MajorId, MinorId);

            m_GameDetected = true;
            LogHelper.GameRunState.IsGameRunning = true;
        }

        // Telemetry Update, startup, stop, reset;
        public void GameTelemetryReady()
        {
            {
                // Each forward is timed by a PerfProbe measure that is disposed in finally, so the
                // timing closes even when the view model throws. The exception then still
                // propagates to the caller.
                var m = LogHelper.PerfProbe.Measure("TelemetryReady.FFB");
                try { _ViewModelFFB.EventTelemetryDataReady(); }
                finally { m.Dispose(); }
            }
            {
                var m = LogHelper.PerfProbe.Measure("TelemetryReady.Vibration");
                try { _ViewModelVibration.EventTelemetryDataReady(); }
                finally { m.Dispose(); }
            }
            {
                var m = LogHelper.PerfProbe.Measure("TelemetryReady.ButtonLed");
                try { m_DeviceWheelLedBacklightButtons.EventTelemetryDataReady(); }
                finally { m.Dispose(); }
            }

            // The save/load forward is limited to once per 200 ms. With the last forward at 1000,
            // a call at 1150 is skipped (150 < 200) and a call at 1210 passes and stores 1210 as
            // the new mark.
            long nowTicks = Environment.TickCount64;
            if (nowTicks - _SaveLoadLastTicks >= SaveLoadMinIntervalMs)
            {
                _SaveLoadLastTicks = nowTicks;
                var m = LogHelper.PerfProbe.Measure("TelemetryReady.SaveLoad");
                try { m_DeviceWheelSaveLoad.EventTelemetryDataReady(); }
                finally { m.Dispose(); }
            }
        }

        public void GameTelemetry2Ready(GTDataInfo pCGameTelemetry)
        {
            // The second telemetry path goes only to the service. None of the view models see it.
            _VelvalioService.TelemetryDataReady(pCGameTelemetry);
        }

        public void GameTelemetryStopped()
        {
            // The stop notice goes to the service first and then to the FFB, vibration and
            // button-LED view models, the same three that receive GameTelemetryReady.
            _VelvalioService.TelemetryDataStopped();
            _ViewModelFFB.EventTelemetryDataStopped();
            _ViewModelVibration.EventTelemetryDataStopped();
            m_DeviceWheelLedBacklightButtons.EventTelemetryDataStopped();
        }

        // Event from the Save Load feature that the profile changed.
        private void PrivateProfileChanged(int MajorId, int MinorId)
        {
            // A MajorId of 1000 or more is a custom slot; for example, 1003 sets the flag to true
            // and 12 sets it to false. The flag is pushed to all four tabs even while a game runs.
            bool isCS = MajorId >= 1000;          // custom game slot
            PCUiUserControlTabLed.Instance.IsCustomGameProfile = isCS;
            PCUiUserControlTabVibration.Instance.IsCustomGameProfile = isCS;
            PCUiUserControlTabDynamicFfbMenu.Instance.IsCustomGameProfile = isCS;
            PCUiUserControlTabITM.Instance.IsCustomGameProfile = isCS;

            // While a game is running, the tab rebuilds and the ITM and tuning profile events are
            // skipped. Only the custom-game flags above change.
            if (m_GameDetected)
            {
                return;
            }
            PCUiUserControlTabLed.Instance.RefreshDockPanels(MajorId, MinorId);
            PCUiUserControlTabVibration.Instance.VibrationSettingsBuild(MajorId, MinorId);
            _ViewModelITM.EventProfileChanged(isCS);
            _ViewModelTuningMenu.EventProfileChanged();
        }

        /// <summary>
        /// Callback from m_DeviceCollection. Type 0 is a wheel, 1 a pedal, 2 a shifter and 3 a
        /// handbrake, as WriteLogs also shows. Any other value skips straight to the summary log.
        /// </summary>
        private void PrivateDelegateDeviceArrived(IntPtr Device, string DeviceName, Int32 Type)
        {
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_DEVICE_WHEEL, ">> PCThreadDeviceWheelMain::PrivateDelegateDeviceArrived()");
            if (0 == Type)
            {
                // The wheel branch sleeps two seconds on the callback's thread before the wheel is
                // added. Other device types are added at once.
                Thread.Sleep(2000);
                WriteLogs(DeviceName, Type);
                PrivateDeviceWheelArrived(Device, DeviceName);
            }
            else if (1 == Type)
            {
                WriteLogs(DeviceName, Type);
                PrivateDevicePedalArrived(Device, DeviceName);
            }
            else if (2 == Type)
            {
                WriteLogs(DeviceName, Type);
                PrivateDeviceShifterArrived(Device, DeviceName);
            }
            else if (3 == Type)
            {
                WriteLogs(DeviceName, Type);
                PrivateDeviceHandbrakeArrived(Device, DeviceName);
            }

            // Log text to the text box edit control.
            PrivateLogInfoDeviceArrived();
            // The summary log runs for every arrival, including types that added nothing.
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_DEVICE_WHEEL, "<< PCThreadDeviceWheelMain::PrivateDelegateDeviceArrived()");
        }

        /// <summary>
        /// Logs one line per known device type. Any Type outside 0 to 3 writes nothing.
        /// </summary>
        private void WriteLogs(String DeviceName, int Type)
        {
            if (0 == Type)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_DEVICE_WHEEL, "   Wheel detected: " + DeviceName);
            }
            else if (1 == Type)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_DEVICE_WHEEL, "   Pedal detected: " + DeviceName);
            }
            else if (2 == Type)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_DEVICE_WHEEL, "   Shifter detected: " + DeviceName);
            }
            else if (3 == Type)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_DEVICE_WHEEL, "   Handbrake detected: " + DeviceName);
            }
        }

        /// <summary>
        /// Wheel and pedal removals refresh the splash text on all tabs, while shifter and
        /// handbrake removals do not. For any other type the summary is logged with the type
        /// "Unknown".
        /// </summary>
        private void PrivateDelegateDeviceRemoved(string DeviceName, Int32 Type)
        {
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_DEVICE_WHEEL, ">> PCThreadDeviceWheelMain::PrivateDelegateDeviceRemoved()");

            String DeviceType = "Unknown";

            if (0 == Type)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, ">> PCThreadDeviceWheelMain::PrivateDelegateDeviceRemoved()");
                PrivateDeviceWheelRemoved(DeviceName);
                // Save/load is told that the base is gone after the wheel-removal notify has
                // already cleared the other view models.
                m_DeviceWheelSaveLoad.EventBaseRemoved();
                //Set Splash Screen Info
                _DetectedDevices = DevicesDetected();
                PCUiUserControlTabMainMenu.Instance.TextblockWarning = _DetectedDevices;
                PCUiUserControlTabDynamicFfbMenu.Instance.TextblockWarning = _DetectedDevices;
                PCUiUserControlTabITM.Instance.TextblockWarning = _DetectedDevices;
                PCUiUserControlTabLed.Instance.TextblockWarning = _DetectedDevices;
                PCUiUserControlTabSaveLoad.Instance.TextblockWarning = _DetectedDevices;
                PCUiUserControlTabTuningMenu.Instance.TextblockWarning = _DetectedDevices;
                PCUiUserControlTabVibration.Instance.TextblockWarning = _DetectedDevices;
                DeviceType = "Wheel";
            }

            if (1 == Type)
            {
                PrivateDevicePedalRemoved(DeviceName);
                _DetectedDevices = DevicesDetected();
                PCUiUserControlTabMainMenu.Instance.TextblockWarning = _DetectedDevices;
                PCUiUserControlTabDynamicFfbMenu.Instance.TextblockWarning = _DetectedDevices;
                PCUiUserControlTabITM.Instance.TextblockWarning = _DetectedDevices;
                PCUiUserControlTabLed.Instance.TextblockWarning = _DetectedDevices;
                PCUiUserControlTabSaveLoad.Instance.TextblockWarning = _DetectedDevices;
                PCUiUserControlTabTuningMenu.Instance.TextblockWarning = _DetectedDevices;
                PCUiUserControlTabVibration.Instance.TextblockWarning = _DetectedDevices;
                DeviceType = "Pedal";
            }

            if (2 == Type)
            {
                PrivateDeviceShifterRemoved(DeviceName);
                DeviceType = "Shifter";
            }

            if (3 == Type)
            {
                PrivateDeviceHandbrakeRemoved(DeviceName);
                DeviceType = "Handbrake";
            }
            PrivateLogInfoDeviceRemoved(DeviceName, DeviceType);
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_DEVICE_WHEEL, "<< PCThreadDeviceWheelMain::PrivateDelegateDeviceRemoved()");
        }

        /// <summary>
        /// Adds the wheel and refreshes the splash text. Only when it is the sole wheel in the
        /// collection does it run the full arrival notify. A second wheel is stored and counted but
        /// is not wired to the view models or the service.
        /// </summary>
        private void PrivateDeviceWheelArrived(IntPtr Device, String DeviceName)
        {
            try
            {
                // Add the Wheel base to the collection.
                if (m_DeviceCollection.Add(Device, DeviceName, ZalmevanDevice.TYPE.WHEEL))
                {
                    // Get the newly constructed device.
                    ZalmevanDeviceWheel DeviceWheelCurrent = m_DeviceCollection.DeviceGet(DeviceName) as ZalmevanDeviceWheel;

                    if (null == DeviceWheelCurrent)
                    {
                        LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCThreadDeviceWheelMain::PrivateDeviceWheelArrived null == DeviceWheelCurrent!");
                        return;
                    }

                    PrivateDeviceGridUiAdd(DeviceWheelCurrent, ZalmevanDevice.TYPE.WHEEL);
                    //Set Splash Screen Info
                    _DetectedDevices = DevicesDetected();
                    PCUiUserControlTabMainMenu.Instance.TextblockWarning = _DetectedDevices;
                    PCUiUserControlTabDynamicFfbMenu.Instance.TextblockWarning = _DetectedDevices;
                    PCUiUserControlTabITM.Instance.TextblockWarning = _DetectedDevices;
                    PCUiUserControlTabLed.Instance.TextblockWarning = _DetectedDevices;
                    PCUiUserControlTabSaveLoad.Instance.TextblockWarning = _DetectedDevices;
                    PCUiUserControlTabTuningMenu.Instance.TextblockWarning = _DetectedDevices;
                    PCUiUserControlTabVibration.Instance.TextblockWarning = _DetectedDevices;
                    // If this is the first device being added notifiy the other devices of its presence.
                    if (1 == m_DeviceCollection.CountWheel())
                    {
                        // With exactly one wheel counted, the new wheel is the one the view models
                        // and the service receive adapters for.
                        PrivateEventWheelArrivedNotify(DeviceWheelCurrent);
                    }
                }
                else
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCThreadDeviceWheelMain::PrivateDeviceWheelArrived | m_DeviceCollection.Add() failed!");
                }
            }
            catch (AccessViolationException e)
            {
                // Only an AccessViolationException from the native add or lookup is caught and
                // logged here. Other exceptions leave this method.
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCThreadDeviceWheelMain::PrivateDeviceWheelArrived | m_DeviceCollection.Add() failed!");
            }
        }

        /// <summary>
        /// The pedal is wired to the vibration view model, save/load and the service only when it
        /// is the first pedal. Unlike a wheel arrival, the splash text is also updated only in that
        /// case.
        /// </summary>
        private void PrivateDevicePedalArrived(IntPtr Device, String DeviceName)
        {
            // Add the pedal to the collection.
            if (m_DeviceCollection.Add(Device, DeviceName, ZalmevanDevice.TYPE.PEDAL))
            {
                PrivateDeviceGridUiAdd(m_DeviceCollection.DeviceGet(DeviceName), ZalmevanDevice.TYPE.PEDAL);

                // If this is the first device being added notifiy the other devices of its presence.
                if (1 == m_DeviceCollection.CountPedal())
                {
                    // The cast assumes the entry stored under a PEDAL add is an ZalmevanDevicePedal. A
                    // different type would throw InvalidCastException here.
                    PrivateEventPedalArrivedNotify((ZalmevanDevicePedal)m_DeviceCollection.DeviceGet(DeviceName));
                    //Set Splash Screen Info
                    _DetectedDevices = DevicesDetected();
                    PCUiUserControlTabMainMenu.Instance.TextblockWarning = _DetectedDevices;
                    PCUiUserControlTabDynamicFfbMenu.Instance.TextblockWarning = _DetectedDevices;
                    PCUiUserControlTabITM.Instance.TextblockWarning = _DetectedDevices;
                    PCUiUserControlTabLed.Instance.TextblockWarning = _DetectedDevices;
                    PCUiUserControlTabSaveLoad.Instance.TextblockWarning = _DetectedDevices;
                    PCUiUserControlTabTuningMenu.Instance.TextblockWarning = _DetectedDevices;
                    PCUiUserControlTabVibration.Instance.TextblockWarning = _DetectedDevices;
                }
            }
            else
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCThreadDeviceWheelMain::PrivateDevicePedalArrived | m_DeviceCollection.Add() failed!");
            }
        }

        private void PrivateDeviceShifterArrived(IntPtr Device, String DeviceName)
        {
            // Add the shifter to the collection.
            m_DeviceCollection.Add(Device, DeviceName, ZalmevanDevice.TYPE.SHIFTER);
            // Shifters are only stored and passed to the grid step; no view model or the service
            // is notified.
            PrivateDeviceGridUiAdd(m_DeviceCollection.DeviceGet(DeviceName), ZalmevanDevice.TYPE.SHIFTER);
        }

        private void PrivateDeviceHandbrakeArrived(IntPtr Device, String DeviceName)
        {
            // Add the handbrake to the collection.
            m_DeviceCollection.Add(Device, DeviceName, ZalmevanDevice.TYPE.HANDBRAKE);
            // Handbrakes are handled the same way as shifters: they are stored in the collection
            // only, with no feature notify.
            PrivateDeviceGridUiAdd(m_DeviceCollection.DeviceGet(DeviceName), ZalmevanDevice.TYPE.HANDBRAKE);
        }

        /// <summary>
        /// Returns one of four texts from the wheel and pedal counts alone. For example, 1 wheel
        /// and 0 pedals gives the wheel-only text, 0 and 2 the pedal text, and 0 and 0 the none
        /// text.
        /// </summary>
        private String DevicesDetected()
        {
            if (m_DeviceCollection.CountWheel() > 0 && m_DeviceCollection.CountPedal() == 0)
            {
                return "Wheel device detected";
            }
            else if (m_DeviceCollection.CountWheel() == 0 && m_DeviceCollection.CountPedal() > 0)
            {
                return "Pedal device (via USB) detected";
            }
            else if (m_DeviceCollection.CountWheel() > 0 && m_DeviceCollection.CountPedal() > 0)
            {
                return "Wheel and pedal device (via USB) detected";
            }
            else
            {
                return "No wheel or pedal device detected";
            }
        }

        private void PrivateDeviceGridUiAdd(ZalmevanDevice NewDevice, ZalmevanDevice.TYPE DeviceType)
        {
            if (ZalmevanDevice.TYPE.PEDAL == DeviceType)
            {
                ZalmevanDevicePedal DevicePedal = (ZalmevanDevicePedal)NewDevice;
            }

            PrivateDeviceWheelAndUsbPedalSelect();
        }

        private void PrivateDeviceGridUiRemove(String DeviceName, ZalmevanDevice.TYPE DeviceType)
        {
            PrivateDeviceWheelAndUsbPedalSelect();
        }

        /// <summary>
        /// Builds one adapter for each non-zero interface pointer on the wheel. For ITM, rev LEDs,
        /// flags, display and tuning it also tells the matching view model. A zero pointer leaves
        /// that slot at the aggregation's default. The input adapter is always built from the wheel
        /// name, and the connected flag is set even if every pointer is zero.
        /// </summary>
        private DeviceAdapterAggregation AdapterCollectionFromWheelAndUINotify(ZalmevanDeviceWheel ActiveDeviceWheel, bool bRimChangedOnly = false)
        {
            DeviceAdapterAggregation deviceAdapterAggregator = new DeviceAdapterAggregation();

            {

                // Pass the device interface to the ITM View Model.
                if (IntPtr.Zero != ActiveDeviceWheel.ItmInterface)
                {
                    var deviceAdapterITMCPP = new ITMAdapterCPP(ActiveDeviceWheel.ItmInterface, ActiveDeviceWheel.Properties);
                    deviceAdapterAggregator.ITM = deviceAdapterITMCPP;
                    // The ITM view model gets the same adapter object that goes into the
                    // aggregation, so the service and the view model drive one adapter.
                    _ViewModelITM.SetITMDevice(deviceAdapterITMCPP);
                    _ViewModelITM.EventWheelArrived(ActiveDeviceWheel);
                }

                // Pass the device interface to the RPMs View Model.
                if (IntPtr.Zero != ActiveDeviceWheel.LedRevsInterface)
                {
                    // The wheel and base rev LEDs use separate interface pointers. The last
                    // constructor argument is false for the wheel adapter and true for the base
                    // adapter.
                    var deviceAdapterRevLedCPP = new RevLedAdapterCPP(ActiveDeviceWheel.LedRevsInterface, ActiveDeviceWheel.Properties, false);
                    deviceAdapterAggregator.RevLedWheel = deviceAdapterRevLedCPP;
                    _ViewModelRevLedWheel.EventWheelArrived(ActiveDeviceWheel, true);
                }

                // Pass the device interface to the RPMs View Model.
                if (IntPtr.Zero != ActiveDeviceWheel.LedRevsBaseInterface)
                {
                    var deviceAdapterBaseRevLedCPP = new RevLedAdapterCPP(ActiveDeviceWheel.LedRevsBaseInterface, ActiveDeviceWheel.Properties, true);
                    deviceAdapterAggregator.RevLedBase = deviceAdapterBaseRevLedCPP;
                    _ViewModelRevLedBase.EventWheelArrived(ActiveDeviceWheel, false);
                }

                // Pass the device interface to the Flag Led View Model.
                if (IntPtr.Zero != ActiveDeviceWheel.LedFlagInterface)
                {
                    _ViewModelFlagLeds.EventWheelArrived(ActiveDeviceWheel);
                    deviceAdapterAggregator.FlagLed = new FlagLedAdapterCPP(ActiveDeviceWheel.LedFlagInterface);
                }

                // Pass the device interface to the Display Led View Model.
                if (IntPtr.Zero != ActiveDeviceWheel.Led7SegmentInterface)
                {
                    _ViewModelDisplayLed.EventWheelArrived(ActiveDeviceWheel);
                    deviceAdapterAggregator.DisplayLed = new DisplayLedAdapterCPP(ActiveDeviceWheel.Led7SegmentInterface);
                }

                // Pass the device interface to the Tuning Menu View Model.
                if (IntPtr.Zero != ActiveDeviceWheel.TuningMenuInterface)
                {
                    deviceAdapterAggregator.TuningMenu = new TuningMenuAdapterCPP(ActiveDeviceWheel.TuningMenuInterface, ActiveDeviceWheel.DeviceObject, ActiveDeviceWheel.WheelCommandInterface, ActiveDeviceWheel.Properties);
                    // The tuning adapter is set on the view model before its arrival event.
                    // PrivateEventWheelArrivedNotify has already raised that event once, before
                    // this method runs.
                    _ViewModelTuningMenu.SetTuningMenuDevice(deviceAdapterAggregator.TuningMenu);
                    _ViewModelTuningMenu.EventWheelArrived(ActiveDeviceWheel, bRimChangedOnly);
                }

                // Wheel vibration motors
                if (IntPtr.Zero != ActiveDeviceWheel.RumbleWheelInterface)
                {
                    deviceAdapterAggregator.VibrationWheel = new DeviceAdapterVibrationCPP(ActiveDeviceWheel.RumbleWheelInterface);
                }
                // Pedal vibration prefers the base's pedal interface. Without it,
                // PedalDeviceAdapterGet tries the USB pedal next and falls back to a no-op
                // adapter, so this slot is never left unset.
                if (IntPtr.Zero != ActiveDeviceWheel.RumblePedalViaBaseInterface)
                {
                    deviceAdapterAggregator.VibrationPedal = new DeviceAdapterVibrationCPP(ActiveDeviceWheel.RumblePedalViaBaseInterface);
                }
                else
                {
                    deviceAdapterAggregator.VibrationPedal = PedalDeviceAdapterGet(m_DeviceCollection);

                }
                if (IntPtr.Zero != ActiveDeviceWheel.ForceFeedbackInterface)
                {
                    deviceAdapterAggregator.FFB = new DeviceAdapterFFB(ActiveDeviceWheel.ForceFeedbackInterface);
                }

                // The input adapter is created unconditionally and is keyed only by the wheel's
                // name.
                deviceAdapterAggregator.Input = new DeviceAdapterCppInput(ActiveDeviceWheel.Name);

                if (IntPtr.Zero != ActiveDeviceWheel.LedButtonInterface)
                {
                    deviceAdapterAggregator.ButtonLed = new Feature_ButtonLed.DeviceAdapterButtonLedCPP(ActiveDeviceWheel.LedButtonInterface);
                }

                // The global connected flag is set on every wheel arrival and rim refresh. Nothing
                // in this class sets it back to false.
                GameControlMain.IsDeviceConnected = true;

            }
            return deviceAdapterAggregator;
        }

        /// <summary>
        /// Fills only the pedal-vibration slot, from the pedal's USB interface when that pointer is
        /// non-zero. Otherwise the aggregation keeps its default.
        /// </summary>
        private DeviceAdapterAggregation AdapterCollectionFromPedalAndUINotify(ZalmevanDevicePedal ActiveDevicePedal)
        {
            {
                DeviceAdapterAggregation adapterAggregator = new DeviceAdapterAggregation();

                // Pass the device interface to the Vibration View Model.
                if (IntPtr.Zero != ActiveDevicePedal.RumblePedalViaUsbInterface)
                {
                    adapterAggregator.VibrationPedal = new DeviceAdapterVibrationCPP(ActiveDevicePedal.RumblePedalViaUsbInterface);
                }
                return adapterAggregator;
            }
        }
        /// <summary>
        /// Looks in a fixed order: the active USB pedal, then the active wheel's pedal-via-base
        /// interface, then a NoVibrationDeviceAdapter. It never returns null.
        /// </summary>
        IDeviceAdapterVibration PedalDeviceAdapterGet(ZalmevanDeviceCollection DeviceCollection)
        {
            // Check the usb pedals first and return their adapter.
            ZalmevanDevicePedal pedal = DeviceCollection.ActivePedalGet();
            if (pedal != null && pedal.RumblePedalViaUsbInterface != IntPtr.Zero)
            {
                return new DeviceAdapterVibrationCPP(pedal.RumblePedalViaUsbInterface);
            }

            // Check the Wheel base adapter for a pedal
            ZalmevanDeviceWheel wheel = DeviceCollection.ActiveWheelGet();
            if (wheel != null && wheel.RumblePedalViaBaseInterface != IntPtr.Zero)
            {
                return new DeviceAdapterVibrationCPP(wheel.RumblePedalViaBaseInterface);
            }

            // Else return a dummy adapter.
            return new NoVibrationDeviceAdapter();
        }

        /// <summary>
        /// Checks only the wheel base's pedal interface and skips USB pedals. It is used after the
        /// active USB pedal has gone, so the base path or a no-op adapter takes over.
        /// </summary>
        public IDeviceAdapterVibration GetPedalWhellVibrationAdapterIfAvailable(ZalmevanDeviceCollection DeviceCollection)
        {
            // Check the Wheel base adapter for a pedal
            ZalmevanDeviceWheel wheel = DeviceCollection.ActiveWheelGet();
            if (wheel != null && wheel.RumblePedalViaBaseInterface != IntPtr.Zero)
            {
                return new DeviceAdapterVibrationCPP(wheel.RumblePedalViaBaseInterface);
            }
            return new NoVibrationDeviceAdapter();
        }
        /// <summary>
        /// Tells the tuning menu first, then builds the adapters and updates the UI view models,
        /// then hands the aggregation to the service. After that it notifies button LEDs, FFB,
        /// vibration and save/load, binds the wheel command and subscribes to settings changes. If
        /// the service is null, it stops after the adapters. Any exception is logged by its message
        /// and skips the remaining steps.
        /// </summary>
        private void PrivateEventWheelArrivedNotify(ZalmevanDeviceWheel ActiveDeviceWheel, bool bRimChangedOnly = false)
        {
            try
            {
                _ViewModelTuningMenu.EventWheelArrived(ActiveDeviceWheel, bRimChangedOnly);

                DeviceAdapterAggregation AdapterCollection = AdapterCollectionFromWheelAndUINotify(ActiveDeviceWheel, bRimChangedOnly);
                if (null == _VelvalioService)
                {
                    return;
                }
                _VelvalioService.WheelArrived(AdapterCollection);

                // The button-LED view model is told only when the wheel exposes a button-LED
                // interface.
                if (IntPtr.Zero != ActiveDeviceWheel.LedButtonInterface)
                {
                    m_DeviceWheelLedBacklightButtons.EventWheelArrived(ActiveDeviceWheel);
                }

                _ViewModelFFB.EventWheelArrived(ActiveDeviceWheel);
                _ViewModelVibration.EventWheelArrived(ActiveDeviceWheel);
                m_DeviceWheelSaveLoad.EventWheelArrived(ActiveDeviceWheel);
                m_InterfaceWheelCommand.DeviceWheelSet(ActiveDeviceWheel);
                m_InterfaceWheelCommand.ButtonModuleRefresh();
                // Subscribing last means the Run loop begins receiving rim and settings changes
                // for this wheel only after every consumer has been told about it.
                ActiveDeviceWheel.DeviceSettingsChangedEventSubscribe(m_hEventSettingsUpdate.SafeWaitHandle.DangerousGetHandle());
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PrivateEventWheelArrivedNotify: " + ex.Message.ToString());
            }
        }


        /// <summary>
        /// Builds the USB pedal's adapters, passes them to the service and tells vibration (false
        /// means a USB pedal) and save/load. Both the first pedal's arrival and the promotion of
        /// the next pedal after a removal use this path.
        /// </summary>
        private void PrivateEventPedalArrivedNotify(ZalmevanDevicePedal ActiveDevicePedal)
        {
            DeviceAdapterAggregation AdapterCollection = AdapterCollectionFromPedalAndUINotify(ActiveDevicePedal);
            _VelvalioService.PedalArrived(AdapterCollection);
            _ViewModelVibration.EventPedalArrived(ActiveDevicePedal, false);
            m_DeviceWheelSaveLoad.EventPedalArrived(ActiveDevicePedal);
        }

        /// <summary>
        /// The wheel command, display, flags and wheel rev LEDs are cleared even without a service.
        /// Everything else runs only when the service exists, including the ITM and tuning no-op
        /// adapters. PrivateDeviceWheelRefresh passes true, and the removal callback passes the
        /// default false.
        /// </summary>
        private void PrivateEventWheelRemovedNotify(bool bRimChangedOnly = false)
        {
            m_InterfaceWheelCommand.DeviceWheelSet(null);
            _ViewModelDisplayLed.EventWheelRemoved();
            _ViewModelFlagLeds.EventWheelRemoved();
            _ViewModelRevLedWheel.EventWheelRemoved();
            if (null == _VelvalioService)
            {
                return;
            }
            _VelvalioService.WheelRemoved(bRimChangedOnly);
            m_DeviceWheelLedBacklightButtons.EventWheelRemoved();
            _ViewModelFFB.EventWheelRemoved();
            _ViewModelITM.EventWheelRemoved(bRimChangedOnly);
            // A NoITMDeviceAdapter and a NoTuningMenuAdapter replace the wheel's adapters, so
            // later calls into these view models reach an adapter object rather than null.
            _ViewModelITM.SetITMDevice(new NoITMDeviceAdapter());
            _ViewModelVibration.EventWheelRemoved();
            m_DeviceWheelSaveLoad.EventWheelRemoved();
            _ViewModelTuningMenu.EventWheelRemoved(bRimChangedOnly);
            _ViewModelTuningMenu.SetTuningMenuDevice(new NoTuningMenuAdapter());
        }

        /// <summary>
        /// Removes and releases every device that GetDeviceList returns, not just the named one,
        /// and then sends the wheel-removal notify. A null or empty list returns before any notify
        /// is sent.
        /// </summary>
        private void PrivateDeviceWheelRemoved(String DeviceName)
        {
            try
            {
                var DeviceList = m_DeviceCollection.GetDeviceList();
                if (null == DeviceList)
                {
                    // empty list, nothing to do.
                    return;
                }

                if (false == DeviceList.Any())
                {
                    // empty list
                    return;
                }

                foreach (ZalmevanDevice device in DeviceList)
                {
                    // Remove from collection first
                    m_DeviceCollection.Remove(device.Name);

                    // Now clean device up
                    m_DeviceCollection.Release(device);
                }


                PrivateEventWheelRemovedNotify();
            }
            catch (AccessViolationException e)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PrivateDeviceWheelRemoved: " + e.Message.ToString());
            }
        }

        private void PrivateDevicePedalRemoved(String DeviceName)
        {
            try
            {
                // The cast runs inside the try block, so a non-pedal entry under this name throws
                // and is only logged.
                ZalmevanDevicePedal DevicePedalRemoved = (ZalmevanDevicePedal)m_DeviceCollection.DeviceGet(DeviceName);
                // If the removed device was the active pedal trigger the Pedal removed event for all.
                if ((null != DevicePedalRemoved) && (null != m_DeviceCollection.ActivePedalGet()))
                {
                    // Whether the pedal was active is read before Remove, because after the
                    // removal the collection's active pedal can differ.
                    Boolean ActivePedalRemoved = m_DeviceCollection.ActivePedalGet() == DevicePedalRemoved;
                    m_DeviceCollection.Remove(DeviceName);

                    if (ActivePedalRemoved)
                    {
                        _ViewModelVibration.EventPedalRemoved();
                        m_DeviceWheelSaveLoad.EventPedalRemoved();
                        // The service receives the base's pedal-vibration adapter, or a no-op
                        // adapter when the base has none.
                        _VelvalioService.PedalRemoveOrSet(GetPedalWhellVibrationAdapterIfAvailable(m_DeviceCollection)); //Set path adapters as pedal instead of null
                    }

                    DevicePedalRemoved.Destroy();
                    m_DeviceCollection.Release(DevicePedalRemoved);
                    PrivateDeviceGridUiRemove(DeviceName, ZalmevanDevice.TYPE.PEDAL);

                    // Notify the next pedal if the active one was removed.
                    if ((m_DeviceCollection.CountPedal() > 0) & ActivePedalRemoved)
                    {
                        // When the active pedal is removed and other pedals remain, the
                        // collection's new active pedal goes through the full pedal-arrival
                        // notify.
                        PrivateEventPedalArrivedNotify(m_DeviceCollection.ActivePedalGet());
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged at ITM level without the exception text, and the rest of
                // the removal is skipped.
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, ">> PCThreadDeviceWheelMain::PrivateDevicePedalRemoved()::Failed...");
            }
        }

        private void PrivateDeviceShifterRemoved(String DeviceName)
        {
            // The grid step runs only when Remove reports that the shifter was present.
            if (m_DeviceCollection.Remove(DeviceName))
            {
                PrivateDeviceGridUiRemove(DeviceName, ZalmevanDevice.TYPE.SHIFTER);
                m_DeviceCollection.CountShifter();
            }
        }

        private void PrivateDeviceHandbrakeRemoved(String DeviceName)
        {
            // The grid step runs only when Remove reports that the handbrake was present.
            if (m_DeviceCollection.Remove(DeviceName))
            {
                PrivateDeviceGridUiRemove(DeviceName, ZalmevanDevice.TYPE.HANDBRAKE);
                m_DeviceCollection.CountHandbrake();
            }
        }

        private void PrivateDeviceWheelChanged()
        {
        }


        private void PrivateDevicePedalChanged()
        {
            PrivateDeviceWheelAndUsbPedalSelect();
            PrivateEventPedalArrivedNotify(m_DeviceCollection.ActivePedalGet());
        }

        /// <summary>
        /// Refreshes the active wheel by sending the removal notify with the rim flag, waiting 100
        /// ms and asking the wheel to refresh. On success it re-selects the wheel by name, sends
        /// the arrival notify with the rim flag and logs a summary. If Refresh returns false, or no
        /// active wheel remains, the view models stay in the removed state.
        /// </summary>
        public void PrivateDeviceWheelRefresh()
        {
            // For refreshing of display
            // Call ZalmevanDeviceWheel.Refresh()
            // Remove to and Add from Sources/ViewModels
            ZalmevanDeviceWheel WheelCurrent = m_DeviceCollection.ActiveWheelGet();

            if (null == WheelCurrent)
            {
                return;
            }

            // Call remove notify first.
            PrivateEventWheelRemovedNotify(true);

            Thread.Sleep(100);

            if (WheelCurrent.Refresh(true))
            {
                var ThisWheel = m_DeviceCollection.ActiveWheelGet();
                if (null == ThisWheel)
                {
                    // Refresh failed, device done working.
                    return;
                }
                // Setting the wheel active again by its name picks the collection's current
                // instance after the refresh.
                m_DeviceCollection.ActiveWheelSet(ThisWheel.Name);   // Get a refreshed use instance from the collection and set as active.
                PrivateDeviceWheelAndUsbPedalSelect();
                PrivateEventWheelArrivedNotify(WheelCurrent, true);

                String DeviceName = ThisWheel.Name;
                // The wheel's TYPE is cast to int so WriteLogs can choose its line from the
                // numeric value.
                int Type = (int)ThisWheel.Type;
                WriteLogs(DeviceName, Type);
                // Log text to the text box edit control.
                PrivateLogInfoDeviceArrivedWheel();
            }
        }

        private void PrivateDeviceWheelAndUsbPedalSelect()
        {
            if ((m_DeviceCollection.CountWheel() > 0) && (0 == m_DeviceCollection.CountPedal()))
            {
                short WheelPedalType = m_DeviceCollection.ActiveWheelGet().Properties.WheelPedalType;
            }
            else if ((m_DeviceCollection.CountWheel() > 0) && (m_DeviceCollection.CountPedal() > 0))
            {
                short WheelPedalType = m_DeviceCollection.ActiveWheelGet().Properties.WheelPedalType;
            }
        }

        private void PrivateDeviceWheelPedalSelected()
        {
            // The true flag marks the wheel base as the pedal source.
            // PrivateEventPedalArrivedNotify passes false for a USB pedal.
            _ViewModelVibration.EventPedalArrived(m_DeviceCollection.ActiveWheelGet(), true);
        }

        private void PrivateDeviceUsbPedalSelected()
        {
            _ViewModelVibration.EventPedalArrived(m_DeviceCollection.ActivePedalGet(), false);
        }

        /// <summary>
        /// Returns false with every out value false when no wheel is active. Otherwise it returns
        /// true and copies each flag from the wheel's properties, so a true result can still mean
        /// the wheel has no LEDs at all.
        /// </summary>
        public bool HasSteeringWheelLEDs(out bool hasDisplayLED, out bool hasRevLED, out bool hasButtonLED, out bool hasFlagLED, out bool hasRevLEDBase)
        {
            var device = m_DeviceCollection.ActiveWheelGet();
            if (device == null)
            {
                hasDisplayLED = false;
                hasRevLED = false;
                hasButtonLED = false;
                hasFlagLED = false;
                hasRevLEDBase = false;
                return false;
            }

            hasDisplayLED = device.Properties.IsLedDisplaySupported;
            hasRevLED = device.Properties.IsRevLedSupported;
            hasButtonLED = device.Properties.IsLedButtonCapable;
            hasFlagLED = device.Properties.IsLedFlagSupported;
            hasRevLEDBase = device.Properties.IsRevLedBaseSupported;

            return true;
        }

        /// <summary>
        /// Writes an arrival summary at INFO level, with one line for the base, rim, base pedal and
        /// base shifter and one line each for the USB pedal, shifter and handbrake. ActiveWheelGet
        /// is called again for every line.
        /// </summary>
        private void PrivateLogInfoDeviceArrived()
        {
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, "==========================Device Detected==========================");
            if (m_DeviceCollection.ActiveWheelGet() != null)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, "Wheel Base         : " + PCUtilDevice.WheelBaseNameGet(m_DeviceCollection.ActiveWheelGet().Properties.BaseType, m_DeviceCollection.ActiveWheelGet().Properties.WheelType));
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, "Wheel Base Rim     : " + PCUtilDevice.WheelRimNameGet(m_DeviceCollection.ActiveWheelGet().Properties.SteeringWheelType, 0));
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, "Wheel Base Pedal   : " + PCUtilDevice.PedalsNameGet(m_DeviceCollection.ActiveWheelGet().Properties.WheelPedalType));
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, "Wheel Base Shifter : " + PCUtilDevice.ShifterNameGet(m_DeviceCollection.ActiveWheelGet().Properties.WheelShifterType));
            }
            else
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, "Wheel Base         : Not Available");
            }

            if (m_DeviceCollection.ActivePedalGet() != null)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, "USB Pedal          : " + PCUtilDevice.PedalsNameGet(m_DeviceCollection.ActivePedalGet().Properties.PedalType));
            }
            else
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, "USB Pedal          : Not Available");
            }

            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, m_DeviceCollection.ActiveShifterGet() == null ? "USB Shifter        : Not Available" : "USB Shifter        : Available");
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, m_DeviceCollection.ActiveHandbrakeGet() == null ? "USB Handbrake      : Not Available" : "USB Handbrake      : Available");
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, "===================================================================");
        }

        /// <summary>
        /// Writes the same summary as PrivateLogInfoDeviceArrived but at the THREAD_DEVICE_WHEEL
        /// level. Only the wheel refresh path uses it.
        /// </summary>
        private void PrivateLogInfoDeviceArrivedWheel()
        {
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_DEVICE_WHEEL, "==========================Device Detected==========================");
            if (m_DeviceCollection.ActiveWheelGet() != null)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_DEVICE_WHEEL, "Wheel Base         : " + PCUtilDevice.WheelBaseNameGet(m_DeviceCollection.ActiveWheelGet().Properties.BaseType, m_DeviceCollection.ActiveWheelGet().Properties.WheelType));
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_DEVICE_WHEEL, "Wheel Base Rim     : " + PCUtilDevice.WheelRimNameGet(m_DeviceCollection.ActiveWheelGet().Properties.SteeringWheelType, 0));
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_DEVICE_WHEEL, "Wheel Base Pedal   : " + PCUtilDevice.PedalsNameGet(m_DeviceCollection.ActiveWheelGet().Properties.WheelPedalType));
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_DEVICE_WHEEL, "Wheel Base Shifter : " + PCUtilDevice.ShifterNameGet(m_DeviceCollection.ActiveWheelGet().Properties.WheelShifterType));
            }
            else
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_DEVICE_WHEEL, "Wheel Base         : Not Available");
            }

            if (m_DeviceCollection.ActivePedalGet() != null)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_DEVICE_WHEEL, "USB Pedal          : " + PCUtilDevice.PedalsNameGet(m_DeviceCollection.ActivePedalGet().Properties.PedalType));
            }
            else
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_DEVICE_WHEEL, "USB Pedal          : Not Available");
            }

            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_DEVICE_WHEEL, m_DeviceCollection.ActiveShifterGet() == null ? "USB Shifter        : Not Available" : "USB Shifter        : Available");
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_DEVICE_WHEEL, m_DeviceCollection.ActiveHandbrakeGet() == null ? "USB Handbrake      : Not Available" : "USB Handbrake      : Available");
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_DEVICE_WHEEL, "===================================================================");
        }

        /// <summary>
        /// Logs the removed device's name and the type text chosen by the removal callback.
        /// </summary>
        private void PrivateLogInfoDeviceRemoved(String DeviceName, String DeviceType)
        {
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, "==========================Device removed==========================");
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, "Device name: " + DeviceName);
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, "Device type: " + DeviceType);
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, "==================================================================");
        }
    }
}
