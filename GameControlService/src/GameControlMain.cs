/*
 * Coordinates the wheel service: it connects the wheel device threads, a native game launch/stop
 * detector and the listeners that receive state through events. InitializeGameData must run first.
 * It creates the worker objects and the dashboard, subscribes to device, ITM, save/load and
 * telemetry sources, applies the configured log mask, starts native launch detection, builds the
 * game lists, applies the saved settings file and finally starts the telemetry thread. Launch and
 * stop detection take turns: a detected launch arms stop detection for that executable, and a
 * detected stop re-arms launch detection for the whole list. Device connects, profile changes and
 * detection events either reload the settings XML into the device or save the device's current
 * properties back to it, then republish to listeners.
 */
using DalviDex;
using GameControlService.Features;
using GameControlService.Features.GameTelemetry;
using GameControlService.Model;
using LogHelper;
using MqttPublisher;
using PCUtilRegistry = GameControlService.Features.PCUtilRegistry;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.Serialization;


namespace GameControlService
{
    public partial class GameControlMain
    {
        

        #region ConstantsDeclaration

        /// <summary>
        /// File name of the saved settings, joined to the app data XML folder in
        /// SetDefaultProfileValues; CreateSettingPath writes it and SetDefaultProfileValues reads
        /// it back.
        /// </summary>
        public const string CURRENTSETTINGS = "CurrentSettings.xml";
        #endregion ConstantsDeclaration

        #region PublicPropertiesDeclaration

        /// <summary>
        /// Static handle to the most recently constructed object; the constructor overwrites it
        /// each time.
        /// </summary>
        public static GameControlMain Instance { get; private set; }

        /// <summary>
        /// Created when this object is built; DeviceListChanged and InitializeGameData replace it
        /// only if it has become null.
        /// </summary>
        public PCThreadDeviceWheelMain m_ThreadDeviceWheelMain = new PCThreadDeviceWheelMain();
        /// <summary>
        /// Starts null and is created in InitializeGameData or DeviceListChanged, whichever runs
        /// first.
        /// </summary>
        public PCThreadGameTelemetry m_ThreadGameTelemetry = default(PCThreadGameTelemetry);
        /// <summary>
        /// Starts null; it is created in the same places as the telemetry thread and is handed to
        /// both the dashboard and the telemetry thread's Start.
        /// </summary>
        PCGameTelemetryDataJsonShared m_TelemetryDataJsonShared = default(PCGameTelemetryDataJsonShared);

        /// <summary>
        /// Captured from the singleton at field initialization, so it holds whatever Instance was
        /// when this object was built.
        /// </summary>
        private PCUiUserControlFlyoutSettings m_PCUiUserControlFlyoutSettings = PCUiUserControlFlyoutSettings.Instance;
        private PCUiUserControlTabVibration m_PCUiUserControlTabVibration = PCUiUserControlTabVibration.Instance;
        /// <summary>
        /// Game configuration reader; InitialiazeGameLaunchStart initializes it and flattens its
        /// executable names into m_GameExeNameList.
        /// </summary>
        private PCXmlFileGameConfig m_XmlGameConfig = new PCXmlFileGameConfig();

        /// <summary>
        /// Flat list of executable names watched for launches. Entries are only appended to it, and
        /// the same list is passed to the native detector every time launch detection is re-armed.
        /// </summary>
        List<string> m_GameExeNameList = new List<string>();
        /// <summary>
        /// Static dashboard, created once in InitializeGameData; DeviceListChanged calls into it,
        /// so it depends on InitializeGameData having run first.
        /// </summary>
        public static GameDashboard gameDashboard;

        private DynamicFFBModel dynamicFFBModel;
        private readonly object dynamicFFBLock = new object();
        private VibrationModel vibrationModel;
        private ITMModel itmModel;
        private LEDModel led;
        private RevLedProfileModel revLedModel;
        private ButtonLedModel btnLedModel;
        private FlagLedModel flagLedModel;

        /// <summary>
        /// Latest device reported by DeviceListChanged, which runs from a device thread event;
        /// volatile makes the newest reference visible to other threads without locking.
        /// </summary>
        public static volatile DeviceModel _deviceModel;

        /// <summary>
        /// Starts at int.MinValue, a value distinct from any ordinary gear number.
        /// </summary>
        private int _lastGear = int.MinValue;
        private string _lastItmModelSignature = string.Empty;
       
        #endregion PublicPropertiesDeclaration

        #region PrivateEvents

        /// <summary>
        /// Listener-facing events. Each Publish method builds a model and raises the event with a
        /// null-conditional invoke, so when nothing is subscribed the call does nothing.
        /// </summary>
        public event EventHandler<LEDStatusModel> LEDStatusEvent;
        public event EventHandler<LEDStateModel> LEDStateEvent;
        public event EventHandler<DynamicFFBModel> DynamicFFBEvent;
        public event EventHandler<object> VibrationEvent;
        public event EventHandler<object> ITMEvent;
        public event EventHandler<LEDModel> DisplayLEDChangeEvent;
        public event EventHandler<RevLedProfileModel> RevLEDChangeEvent;
        public event EventHandler<ButtonLedModel> ButtonLedChangeEvent;
        public event EventHandler<FlagLedModel> FlagLedChangeEvent;
        public event EventHandler<RevLedProfileModel> RevLEDBaseChangeEvent;
        public event EventHandler<GameModel> AvailableGamesEvent;
        public event EventHandler<GameProfileListModel> GameProfilesListEvent;
        public event EventHandler<ProfileSummaryModel> ProfileSummaryEvent;
        public event EventHandler<ActiveProfileModel> ActiveProfileEvent;

        #endregion PrivateEvents

        #region PrivateDelegations

        /// <summary>
        /// The delegates are kept in fields so that the managed objects stay referenced while
        /// native code holds their function pointers; if they were only locals, the garbage
        /// collector could reclaim them and a later native callback would fail.
        /// </summary>
        PCThreadGameTelemetry.CallbackGameDetectorStringParam m_CallbackGameLaunchDetected = default(PCThreadGameTelemetry.CallbackGameDetectorStringParam);

        PCThreadGameTelemetry.CallbackGameDetectorStringParam m_CallbackGameStopDetected = default(PCThreadGameTelemetry.CallbackGameDetectorStringParam);

        /// <summary>
        /// Native launch detection: it takes an array of wide strings with its length and later
        /// calls the callback with a pointer to the executable name that was detected.
        /// </summary>
        [DllImport("dll\\GameTelemetryExtractor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GteDllGameLaunchDetectStart([MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] GameExeList, int Size, PCThreadGameTelemetry.CallbackGameDetectorStringParam CbGameLaunchDetected);

        /// <summary>
        /// Native stop detection for a single executable, reported through the same callback
        /// signature.
        /// </summary>
        [DllImport("dll\\GameTelemetryExtractor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GteDllGameStopDetectStart([MarshalAs(UnmanagedType.LPWStr)] String GameExeName, PCThreadGameTelemetry.CallbackGameDetectorStringParam CbGameStopDetected);

        #endregion PrivateDelegations

        #region ViewModelDeclarations
        public string CurrentPage;

        #endregion ViewModelDeclarations

        #region ConstructorDeclarations

        /// <summary>
        /// Registers this object as the static Instance.
        /// </summary>
        public GameControlMain()
        {
            Instance = this;
        }
        #endregion ConstructorDeclarations

        #region PrivateHelperFunctions

        /// <summary>
        /// Pins the string with a GCHandle so the garbage collector cannot move it, then returns
        /// the address of its characters.
        /// </summary>
        private static IntPtr GetPointerFromString(string str)
        {
            var gch = GCHandle.Alloc(str, GCHandleType.Pinned);
            return gch.AddrOfPinnedObject();
        }

        /// <summary>
        /// On connect it makes sure the worker objects exist, rewires the dashboard with the device
        /// name and reapplies the saved settings. On disconnect it stops both threads and clears
        /// IsDeviceConnected. Both paths then republish the profile list and the active profile.
        /// Any exception is logged and not rethrown.
        /// </summary>
        public void DeviceListChanged(DeviceModel deviceModel)
        {
            try
            {
                //Update Global DeviceModel
                _deviceModel = deviceModel;


                // A null model is handled the same way as a disconnected device.
                if (deviceModel != null && deviceModel.IsConnected)
                {
                    if (_deviceModel != null)
                    {
                        uint btid = Convert.ToUInt32(_deviceModel.BTID);
                    }

                    if (_deviceModel != null)
                    {
                        uint wtid = Convert.ToUInt32(_deviceModel.WTID);
                    }

                    if (m_ThreadGameTelemetry == null)
                    {
                        m_ThreadGameTelemetry = new PCThreadGameTelemetry();
                    }

                    if (m_ThreadDeviceWheelMain == null)
                    {
                        m_ThreadDeviceWheelMain = new PCThreadDeviceWheelMain();
                    }

                    if (m_TelemetryDataJsonShared == null)
                    {
                        m_TelemetryDataJsonShared = new PCGameTelemetryDataJsonShared();
                    }

                    // gameDashboard is created only in InitializeGameData, so that method must
                    // have run before a device connects.
                    gameDashboard.InitializeGameEvents(m_ThreadDeviceWheelMain, m_TelemetryDataJsonShared, m_ThreadGameTelemetry, deviceModel.DeviceName);
                    SetDefaultProfileValues();


                }
                else
                {
                    if (m_ThreadDeviceWheelMain == null)
                    {
                        // Returning here also skips the profile list and active profile publishing
                        // at the end of the method.
                        return;
                    }

                    if (m_ThreadGameTelemetry.IsRunning())
                    {
                        m_ThreadGameTelemetry.RequestExit(false);
                        // A timeout of -1 waits indefinitely, so the telemetry thread has fully
                        // exited before the wheel thread is asked to stop.
                        m_ThreadGameTelemetry.Wait(-1);
                    }

                    if (m_ThreadDeviceWheelMain.IsRunning())
                    {
                        m_ThreadDeviceWheelMain.RequestExit();
                        m_ThreadDeviceWheelMain.Wait(-1);
                    }

                    IsDeviceConnected = false;
                }

                // Reached from both the connect and disconnect branches.
                PublishProfileListEvent(PCUiUserControlTabSaveLoad.Instance.GetProfilesList());
                PublishActiveProfileEvent(PCUiUserControlTabSaveLoad.Instance.GetActiveProfileModel());
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "DeviceListChanged Failed " + e.Message.ToString());
            }
        }

        /// <summary>
        /// Copies the speed, temperature and volume units onto the settings flyout singleton; if
        /// that singleton was null when this object was built, nothing happens.
        /// </summary>
        public void UnitChanged(SettingUnitModel settingUnitModel)
        {
            if(m_PCUiUserControlFlyoutSettings!=null)
            {
                m_PCUiUserControlFlyoutSettings.UnitSpeed = settingUnitModel.UnitSpeed;
                m_PCUiUserControlFlyoutSettings.UnitTemperature = settingUnitModel.UnitTemperature;
                m_PCUiUserControlFlyoutSettings.UnitVolume = settingUnitModel.UnitVolume;
            }
        }

        /// <summary>
        /// One-time startup sequence. The order matters: the worker objects and the dashboard must
        /// exist before event wiring, and the telemetry thread starts last, after the saved
        /// settings have been applied.
        /// </summary>
        public void InitializeGameData()
        {
            // BEGIN - Create singleton instances, if not exist (to avoid concurrency)
            if (m_ThreadGameTelemetry == null)
            {
                m_ThreadGameTelemetry = new PCThreadGameTelemetry();
            }

            if (m_ThreadDeviceWheelMain == null)
            {
                m_ThreadDeviceWheelMain = new PCThreadDeviceWheelMain();
            }

            if (m_TelemetryDataJsonShared == null)
            {
                m_TelemetryDataJsonShared = new PCGameTelemetryDataJsonShared();
            }
            // Device list changes from the wheel thread are routed to DeviceListChanged.
            m_ThreadDeviceWheelMain.DeviceListChangedEvent += M_ThreadDeviceWheelMain_DeviceListChangedEvent;
            // END - Create singleton instances, if not exist (to avoid concurrency)

            if (gameDashboard == null)
            {
                gameDashboard = new GameDashboard();
            }

            // Sets the registry value that marks current LED settings as loaded to false at
            // startup.
            PCUtilRegistry.CreateLocalSystemKey("SOFTWARE\\Welmenia\\JalnerioService\\CurrentLedSettings", "IsCurrentSettingsLoaded", false);

            // Prerequisites are prepared first, then the events are wired with an empty device
            // name because no device is known yet; DeviceListChanged rewires them with the real
            // name.
            gameDashboard.InitilizePrerequites();
            gameDashboard.InitializeGameEvents(m_ThreadDeviceWheelMain, m_TelemetryDataJsonShared, m_ThreadGameTelemetry, String.Empty);

            // Creates the display output and LED priority registry values with true;
            // PublishLEDStateEvent reads these same values back.
            PCUtilRegistry.CreateLocalSystemKey(@"SOFTWARE\Welmenia\JalnerioService\Led", "IsDisplayOutputEnabled", true);
            PCUtilRegistry.CreateLocalSystemKey(@"SOFTWARE\Welmenia\JalnerioService\Led", "PrioLedOutput", true);
            
            // BEGIN - Device Detection
            FeatureControllerBase.DeviceDetectionEvent += GameControlMain_DeviceDetectionEvent;
            // These are static events, so the handlers are attached to the types rather than to
            // specific instances.
            FeatureControllerBase.DeviceRemovedEvent += GameControlMain_DeviceRemovedEvent;

            PCThreadDeviceWheelMain.GameDetectionRemovedEvent += PCThreadDeviceWheelMain_GameDetectionRemovedEvent;
            // ITM, tuning, save/load and LED status sources are subscribed here, and each handler
            // forwards to a Publish or Populate method.
            PCViewModelITM.ITMPopulateEvent += GameControlMain_ITMPopulateEvent;
            PCViewModelITM.ITMHardwareChangeEvent += PCViewModelITM_ITMHardwareChangeEvent;
            JalnerioMain.TuningSettingUpdatedEvent += JalnerioMain_TuningSettingUpdatedEvent;
            PCViewModelITM.SetITMEnabledFlagEvent += PCViewModelITM_SetITMEnabledFlagEvent;
            PCUiUserControlTabSaveLoad.ActiveProfileUpdateEvent += PCUiUserControlTabSaveLoad_ActiveProfileUpdateEvent;
            PCUiUserControlTabSaveLoad.ProfileListUpdateEvent += PCUiUserControlTabSaveLoad_ProfileListUpdateEvent;

            PCViewModelSaveLoad.LEDStatusPublishEvent += PCViewModelSaveLoad_LEDStatusPublishEvent;
            // END - Device Detection


            m_ThreadGameTelemetry.GameTelemetryGearChangeEvent += M_ThreadGameTelemetry_GameTelemetryGearChangeEvent;

            // The "LogSettings" JSON is turned into a LogCategory, reduced to a bit mask and
            // replaces the logger's levels; if the value is absent, the logger keeps its current
            // levels.
            var serializedLog = ConfigurationFileManager.GetConfigValue("LogSettings");

            if (serializedLog != null)
            {
                uint logLevelMask = BuildLogMask(serializedLog.DeSerializeDtoToJSON<LogCategory>());
                LogHelper.LOGGER.LevelReplace(logLevelMask);
            }

            // BEGIN - Game Launch Detection
            m_CallbackGameLaunchDetected = PrivateDelegateGameLaunchDetected;
            m_CallbackGameStopDetected = PrivateDelegateGameStopDetected;
           
            try
            {
                // A failure here is only logged; startup continues, and the launch detection start
                // later is still attempted.
                PCThreadGameTelemetry.GteDllInitialize();
            }
            catch (Exception me)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "GameControlMain InitializeGameData GteDllInitialize Failed! " + me.Message.ToString());
            }

            // END - Game Launch Detection

            // BEGIN - Initialize UI
            PCUiUserControlListboxGames.Instance.GameListBuild(true, false);
            // The game lists are built before launch detection starts, so the lookups in the
            // launch callback have data to search.
            PCUiUserControlTabSaveLoad.Instance.GameListBuild(null);
            // Arguments 0, 0 are passed as they stand to the recommended profile duplication.
            PCXmlFileWheelSettings.PwsRecommendedProfileDuplicateLocally(0, 0);
            InitialiazeGameLaunchStart();
            // Applies the saved settings file before the first publications, so listeners receive
            // the restored values.
            SetDefaultProfileValues();
            PublishAvailableGamesEvent(GetGameModel());
            // END - Initialize UI

            m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.ProfileChanged += PrivateProfileChanged;
            
            // Initial publications: LED status 0, the LED state from the registry, and the profile
            // list.
            PublishLEDStatusEvent(0);
            PublishLEDStateEvent();
            PublishProfileListEvent(PCUiUserControlTabSaveLoad.Instance.GetProfilesList());
            if (m_ThreadGameTelemetry != null)
            {
                // The telemetry thread is started last, using the shared JSON data object that was
                // also given to the dashboard.
                m_ThreadGameTelemetry.Start(m_TelemetryDataJsonShared);
            }
        }

        /// <summary>
        /// Forwards each gear number reported by telemetry to OnTelemetryUpdate.
        /// </summary>
        private void M_ThreadGameTelemetry_GameTelemetryGearChangeEvent(object sender, int e)
        {
            OnTelemetryUpdate(e);
        }

        /// <summary>
        /// Relays the LED status index from the save/load view model unchanged.
        /// </summary>
        private void PCViewModelSaveLoad_LEDStatusPublishEvent(object sender, int e)
        {
            PublishLEDStatusEvent(e);
        }

        /// <summary>
        /// The payload is cast with as, so anything that is not a DeviceModel arrives as null and
        /// is handled as a disconnect.
        /// </summary>
        private void M_ThreadDeviceWheelMain_DeviceListChangedEvent(object sender, object e)
        {
            DeviceListChanged(e as DeviceModel);
        }

        /// <summary>
        /// Ignores the payload and rereads the active profile from the save/load singleton.
        /// </summary>
        private void PCUiUserControlTabSaveLoad_ActiveProfileUpdateEvent(object sender, object e)
        {
            PublishActiveProfileEvent(PCUiUserControlTabSaveLoad.Instance.GetActiveProfileModel());
        }

        private void PCUiUserControlTabSaveLoad_ProfileListUpdateEvent(object sender, object e)
        {
            PublishProfileListEvent(PCUiUserControlTabSaveLoad.Instance.GetProfilesList());
        }

        private void PCViewModelITM_ITMHardwareChangeEvent(object sender, object e)
        {
            // Hardware-driven ITM changes pass the payload through and do not fetch from the
            // device.
            PopulateITMValues(e, false);
        }
        /// <summary>
        /// After a profile change it repopulates ITM (fetched from the device), FFB, vibration and
        /// all LEDs, then snapshots the device's feature properties into the settings file. A
        /// failure while saving is logged; the population steps already done are not undone.
        /// </summary>
        private void PrivateProfileChanged(int MajorId, int MinorId)
        {
            PopulateITMValues(null, true);
            PopulateFFBValues();
            PopulateVibrationValues();
            PopulateAllLEDValues();

            // save current setting as defalt
            try
            {
                FeaturePropertyAggregation data = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet();
                CreateSettingPath(data);
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "PrivateProfileChanged : saving current settings failed. " + e.Message);
            }
        }

        /// <summary>
        /// Wraps the index in a LEDStatusModel and raises LEDStatusEvent.
        /// </summary>
        public void PublishLEDStatusEvent(int ledStatusIndex)
        {
            var ledStatus = new LEDStatusModel
            {
                LEDStatus = ledStatusIndex
            };
            LEDStatusEvent?.Invoke(this, ledStatus);
        }

        /// <summary>
        /// Reads both LED flags from the registry, starting from their current values (kept when
        /// the registry cannot be read), stores them in this object's properties and then raises
        /// LEDStateEvent with the same two values.
        /// </summary>
        public void PublishLEDStateEvent()
        {
            bool isDisplayOutputEnabled = IsDisplayOutputEnabled;
            PCUtilRegistry.GetLocalSystemKey("SOFTWARE\\Welmenia\\JalnerioService\\Led", "IsDisplayOutputEnabled", ref isDisplayOutputEnabled);

            bool prioLedOutput = PrioLedOutput;
            PCUtilRegistry.GetLocalSystemKey("SOFTWARE\\Welmenia\\JalnerioService\\Led", "PrioLedOutput", ref prioLedOutput);
            IsDisplayOutputEnabled = isDisplayOutputEnabled;
            PrioLedOutput = prioLedOutput;

            var ledState = new LEDStateModel
            {
                IsDisplayOutputEnabled = isDisplayOutputEnabled,
                PrioLedOutput = prioLedOutput,
            };
            LEDStateEvent?.Invoke(this, ledState);
        }


        #endregion PrivateHelperFunctions

        #region PublicHelperFunctions

        /// <summary>
        /// Writes the device's current feature properties to the settings file. Unlike the other
        /// save paths, this one has no try/catch, so exceptions reach the caller.
        /// </summary>
        public void SaveCurrentSettingsOnAppClose()
        {
            FeaturePropertyAggregation data = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet();
            CreateSettingPath(data);
        }
        #endregion PublicHelperFunctions

        #region GameTelemetryHelperFunctions

        /// <summary>
        /// When the ITM enabled flag changes, it saves the current settings so the flag survives a
        /// restart; failures are logged.
        /// </summary>
        private void PCViewModelITM_SetITMEnabledFlagEvent(object sender, object e)
        {
            // save curr setting as default
            try
            {
                FeaturePropertyAggregation data = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet();
                CreateSettingPath(data);
            }
            catch (Exception e1)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "PCViewModelITM_SetITMEnabledFlagEvent! " + e1.Message.ToString());
            }
        }

        /// <summary>
        /// Returns the first game where any entry's ToString equals exeName exactly, using ordinal,
        /// case-sensitive comparison, and null if there is none; for example, "Game.exe" does not
        /// match "game.exe".
        /// </summary>
        internal static GameDashboardModel? FindGameByExeName(IEnumerable<GameDashboardModel> games, string exeName)
        {
            return games.FirstOrDefault(x => x.ExePathList.Exists(y => y.ToString() == exeName));
        }

        /// <summary>
        /// Returns the category's numeric value when it is checked, otherwise 0, so that unchecked
        /// categories add nothing to an OR.
        /// </summary>
        internal static uint MaskBit(bool isChecked, EnumLogCategory category)
        {
            if (!isChecked)
                return 0;

            return (uint)category;
        }

        /// <summary>
        /// ORs the values of all checked categories: with only XML and Info checked, the result is
        /// (uint)XML | (uint)Info, and with nothing checked it is 0.
        /// </summary>
        internal static uint BuildLogMask(LogCategory logSettings)
        {
            uint logLevelMask = 0;
            logLevelMask |= MaskBit(logSettings.ThreadDeviceWheel, EnumLogCategory.ThreadDeviceWheel);
            logLevelMask |= MaskBit(logSettings.ThreadGameTelemetry, EnumLogCategory.ThreadGameTelemetry);
            logLevelMask |= MaskBit(logSettings.ThreadGameDetector, EnumLogCategory.ThreadGameDetector);
            logLevelMask |= MaskBit(logSettings.ThreadNetGameTelemetry, EnumLogCategory.ThreadNetGameTelemetry);
            logLevelMask |= MaskBit(logSettings.ThreadNetListener, EnumLogCategory.ThreadNetListener);
            logLevelMask |= MaskBit(logSettings.ThreadNetReceiver, EnumLogCategory.ThreadNetReceiver);
            logLevelMask |= MaskBit(logSettings.ThreadNetTransmitter, EnumLogCategory.ThreadNetTransmitter);
            logLevelMask |= MaskBit(logSettings.ClientConnectionManager, EnumLogCategory.ClientConnectionManager);
            logLevelMask |= MaskBit(logSettings.UIListBoxGames, EnumLogCategory.UIListBoxGames);
            logLevelMask |= MaskBit(logSettings.XML, EnumLogCategory.XML);
            logLevelMask |= MaskBit(logSettings.Registry, EnumLogCategory.Registry);
            logLevelMask |= MaskBit(logSettings.Directory, EnumLogCategory.Directory);
            logLevelMask |= MaskBit(logSettings.SteamFiles, EnumLogCategory.SteamFiles);
            logLevelMask |= MaskBit(logSettings.Info, EnumLogCategory.Info);
            logLevelMask |= MaskBit(logSettings.ThreadBehaviour, EnumLogCategory.ThreadBehaviour);
            logLevelMask |= MaskBit(logSettings.ITM, EnumLogCategory.ITM);
            logLevelMask |= MaskBit(logSettings.CDALP, EnumLogCategory.CDALP);
            logLevelMask |= MaskBit(logSettings.Message, EnumLogCategory.Message);
            return logLevelMask;

        }
        /// <summary>
        /// Raises the logger level only when the option is checked; an unchecked option leaves the
        /// level as it is.
        /// </summary>
        private void UpdateLogSettings(bool isChecked, uint Level)
        {
            if (isChecked)
            {
                LogHelper.LOGGER.LevelIncrease(Level);
            }
        }

        /// <summary>
        /// Read games config file and start detector
        /// </summary>
        private void InitialiazeGameLaunchStart()
        {
            // BEGIN - Initialize game launch detection telemetry (PC)

            m_XmlGameConfig.Initialize();
            // Flattens each game's executable list in configuration order, for indices 0 to Count
            // - 1.
            for (int i = 0; i < m_XmlGameConfig.Count; i++)
            {
                foreach (string gameExeName in m_XmlGameConfig.ExeNameListList[i])
                {
                    m_GameExeNameList.Add(gameExeName);
                }
            }

            // Adds one fixed executable name on top of the configured ones.
            m_GameExeNameList.Add("GEIT.exe");

            // The count passed is always the length of the array built from the same list.
            GteDllGameLaunchDetectStart(m_GameExeNameList.ToArray(), m_GameExeNameList.Count, m_CallbackGameLaunchDetected);

        }

        // callback game launch detected
        private void PrivateDelegateGameLaunchDetected(IntPtr gameExeName)
        {
            // convert unmanaged to managed string
           string? gameExeNameStr = Marshal.PtrToStringUni(gameExeName);
            // A null pointer converts to null, and the method returns without arming stop
            // detection or publishing.
            if (gameExeNameStr == null)
            {
                return;
            }

            // Maps the executable to an available game, then selects the save/load list entry
            // whose title equals that game's Name; if either lookup fails, the selection stays as
            // it was.
            var activeGame = FindGameByExeName(PCUiUserControlListboxGames.Instance.AvailableGameList, gameExeNameStr);

            if (activeGame != null && PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == activeGame.Name) is var selectedGame && selectedGame != null)
            {
                PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem = selectedGame;
            }

            // turn on stop detection
            GteDllGameStopDetectStart(gameExeNameStr, m_CallbackGameStopDetected);
            // Games are republished after stop detection has been armed.
            PublishAvailableGamesEvent(GetGameModel());
        }

        // callback game stop detected
        private void PrivateDelegateGameStopDetected(IntPtr gameExeName)
        {
            // convert unmanaged to managed string
            string? gameExeNameStr = Marshal.PtrToStringUni(gameExeName);
            // Same null guard as in the launch callback; launch detection is not re-armed in this
            // case.
            if (gameExeNameStr == null)
            {
                return;
            }

            // Compares the selected title directly with the executable string and clears the
            // selection only when the two are equal.
            if (PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem?.GameListItemTitle == gameExeNameStr)
            {
                PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem = null;
            }

            // turn on launch detection
            Task.Run(() =>
            {
                // Runs on a thread-pool task, so this callback returns without waiting for the
                // detector start call to finish.
                GteDllGameLaunchDetectStart(m_GameExeNameList.ToArray(), m_GameExeNameList.Count, m_CallbackGameLaunchDetected);
            });

            PublishAvailableGamesEvent(GetGameModel());
        }

        private void JalnerioMain_TuningSettingUpdatedEvent(object sender, object e)
        {
        }
        #endregion GameTelemetryHelperFunctions

        /// <summary>
        /// If the payload is a game list item, it enables telemetry for that title using the fixed
        /// port 20888 and forward port 20889. Any payload then republishes the available games.
        /// Exceptions are logged.
        /// </summary>
        private void PCThreadDeviceWheelMain_GameDetectionRemovedEvent(object sender, object e)
        {
            try
            {
                if (e != null && e is PCUiUserControlListboxGames.GameListItem)
                {
                    PCUiUserControlListboxGames.GameListItem? gameListItem = e as PCUiUserControlListboxGames.GameListItem;
                    if (gameListItem != null)
                    {
                        //*** enable telemetry for selected game ***//
                        EnableTelemetryModel model = new EnableTelemetryModel
                        {
                            GameName = gameListItem.GameListItemTitle,
                            UDPport = 20888,
                            UDPPortForward = 20889
                        };
                        EnableGameTelemetry(model);
                    }
                }
                PublishAvailableGamesEvent(GetGameModel());
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "PCThreadDeviceWheelMain_GameDetectionRemovedEvent Failed " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Clears every feature's values by passing null and resets the selected car to an empty
        /// string.
        /// </summary>
        private void GameControlMain_DeviceRemovedEvent(object sender, object e)
        {
            SetITMValues(null);
            SetFFBValues(null);
            SetVibrationValues(null);
            SetDisplayLED(null);
            SetRevLED(null);
            SetButtonLED(null);
            SetFlagLED(null);

            
            PCViewModelSaveLoad.CarSelected = string.Empty;
        }

        /// <summary>
        /// Load and send values of current selection in dropdown
        /// to device
        /// </summary>
        private void GameControlMain_DeviceDetectionEvent(object sender, object e)
        {
            // The sender decides which groups are repopulated; see ResolveProfileValueGroups.
            PublishProfileValues(sender);
        }

        ///////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Loads the current settings file and applies it as the default profile
        /// </summary>
        public void SetDefaultProfileValues()
        {
            //SetDefault profiles on the device (SDK)
            string path = LogHelper.DIR.APPDATAXMLFOLDER + "\\" + CURRENTSETTINGS;
            // Returns if no profile handler exists. If the settings file is missing, it first
            // writes the device's current properties, so on a first run the device's own values
            // become the defaults. Otherwise it loads the file and fills an empty aggregation
            // section by section, then applies it in one FeaturePropertySet. Any failure,
            // including malformed XML, is logged, and nothing after the failing step is applied.
            try
            {
                if (PCThreadDeviceWheelMain._VelvalioProfileHandler == null)
                {
                    return;
                }
                FeaturePropertyAggregation data = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet();
                if (!File.Exists(path))
                {
                    CreateSettingPath(data);
                }

                XDocument doc;
                doc = XDocument.Load(path);
                // All seven sections start null; each CurrentConfigLoad call below fills its own
                // part from the root element.
                FeaturePropertyAggregation filledData = new FeaturePropertyAggregation(null, null, null, null,
                    null, null, null);

                if (doc.Root != null)
                {
                    CurrentConfigLoadITMProfile(doc.Root, ref filledData);
                    CurrentConfigLoadFFBProfile(doc.Root, ref filledData);
                    CurrentConfigLoadVibrationProfile(doc.Root, ref filledData);
                    CurrentConfigLoadDisplayLedProfile(doc.Root, ref filledData);
                    CurrentConfigLoadFlagLeds(doc.Root, ref filledData);
                    CurrentConfigLoadRevLedBaseProfile(doc.Root, ref filledData);
                    CurrentConfigLoadRevLedWheelProfile(doc.Root, ref filledData);
                    CurrentConfigLoadButtonLedProfile(doc.Root, ref filledData);
                    // Tuning values and the ITM enabled flag are applied only when the wheel base
                    // SDK reports a connected wheel base.
                    if (JalnerioMain.m_deviceWheelBase != null &&
                        JalnerioMain.m_deviceWheelBase.Sdk != null &&
                        JalnerioMain.m_deviceWheelBase.Sdk.IsWheelBaseConnected)
                    {
                        CurrentConfigLoadTuningProfile(doc.Root, ref filledData);
                        if (PCThreadDeviceWheelMain.Instance != null &&
                            PCThreadDeviceWheelMain.Instance._ViewModelITM != null && filledData.HasItmProfile &&
                            filledData.ITMProfileCopyGet != null)
                        {
                            // Brings the ITM view model's enabled state in line with the IsEnabled
                            // value read from the file.
                            PCThreadDeviceWheelMain.Instance._ViewModelITM.PrivateItmEnabledCheck(
                                filledData.ITMProfileCopyGet.IsEnabled);
                        }

                    }

                    // A single write after all sections are read, so the handler receives one
                    // complete aggregation.
                    PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertySet(filledData);

                    // Button LEDs are pushed to the wheel after the properties have been set.
                    ApplyButtonLedsToWheel();
                }
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "ERROR, PCXmlFileWheelSettings::Load | XDocument.Load Failed! " + e.Message.ToString());
            }
        }

        /// <summary>
        /// The null-conditional calls make this a no-op when the thread instance or its button LED
        /// object is missing; exceptions are logged.
        /// </summary>
        private void ApplyButtonLedsToWheel()
        {
            try
            {
                PCThreadDeviceWheelMain.Instance?.m_DeviceWheelLedBacklightButtons?.PrivateDataSet();
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "ApplyButtonLedsToWheel Failed! " + e.Message);
            }
        }

        /// <summary>
        /// Repopulates display, button, rev, flag and rev base LEDs, always in this order.
        /// </summary>
        public void PopulateAllLEDValues()
        {
            PopulateLEDValues();
            PopulateButtonLEDValues();
            PopulateRevLEDValues();
            PopulateFlagLedValues();
            PopulateRevLEDBaseValues();
        }

        /// <summary>
        /// Bit flags with the values 1, 2, 4 and 8; All combines them into 15.
        /// </summary>
        [Flags]
        internal enum ProfileValueGroups
        {
            None = 0,
            ITM = 1 << 0,
            FFB = 1 << 1,
            Vibration = 1 << 2,
            LED = 1 << 3,
            All = ITM | FFB | Vibration | LED
        }

        /// <summary>
        /// A null sender means All. Known feature controllers map to their group, for example
        /// FeatureControllerITMMobile maps to ITM (1), and any other sender maps to None.
        /// </summary>
        internal static ProfileValueGroups ResolveProfileValueGroups(object? sender)
        {
            if (sender == null)
            {
                return ProfileValueGroups.All;
            }

            return sender switch
            {
                FeatureControllerITM => ProfileValueGroups.ITM,
                FeatureControllerITMMobile => ProfileValueGroups.ITM,
                FeatureControllerFFB => ProfileValueGroups.FFB,
                FeatureControllerVibration => ProfileValueGroups.Vibration,
                Feature_ButtonLed.FeatureControllerButtonLed => ProfileValueGroups.LED,
                Feature_RevLed.FeatureControllerRevLED => ProfileValueGroups.LED,
                Feature_FlagLed.FeatureControllerFlagLeds => ProfileValueGroups.LED,
                FeatureControllerDisplayLED => ProfileValueGroups.LED,
                _ => ProfileValueGroups.None,
            };
        }

        /// <summary>
        /// Checks each flag in turn, so All repopulates ITM (fetched from the device), FFB,
        /// vibration and LEDs in that order, and None does nothing.
        /// </summary>
        public void PublishProfileValues(object sender)
        {
            var requestedValues = ResolveProfileValueGroups(sender);

            if (requestedValues.HasFlag(ProfileValueGroups.ITM))
                PopulateITMValues(null, true);

            if (requestedValues.HasFlag(ProfileValueGroups.FFB))
                PopulateFFBValues();

            if (requestedValues.HasFlag(ProfileValueGroups.Vibration))
                PopulateVibrationValues();

            if (requestedValues.HasFlag(ProfileValueGroups.LED))
                PopulateAllLEDValues();


        }

    }
}
