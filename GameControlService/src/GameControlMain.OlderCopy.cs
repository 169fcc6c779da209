/*
 * Sets up and runs the game control core: a static Instance, events that push LED, FFB, vibration,
 * ITM, game and profile state, and the telemetry and wheel worker threads. InitializeGameData is
 * the startup path. It creates the threads and dashboard, subscribes to controller and view-model
 * events, applies the logging mask, starts native game launch detection, loads current settings,
 * publishes initial state and starts telemetry. Native launch and stop callbacks alternate: a
 * launch arms stop detection for that exe, and a stop re-arms launch detection for the whole list.
 * Current settings are written by CreateSettingPath and read back from CurrentSettings.xml by
 * SetDefaultProfileValues.
 */
using DalviDex;
using DalviDex.Helper;
using GameControlService.Features;
using GameControlService.Features.GameTelemetry;
using GameControlService.Features.Tuning;
using GameControlService.Model;
using LogHelper;
using MqttPublisher;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Xml.Linq;
using static GameControlService.Features.GameTelemetry.PCThreadGameTelemetry;
using static GameControlService.Features.PCThreadDeviceWheelMain;
using static GameControlService.GameControlMain;

namespace GameControlService
{
    public partial class GameControlMain
    {
        /// <summary>
        /// Combined with DIR.APPDATAXMLFOLDER in SetDefaultProfileValues to form the saved settings
        /// path.
        /// </summary>
        public const string CURRENTSETTINGS = "CurrentSettings.xml";

        public event EventHandler<LEDStatusModel> LEDStatusEvent;
        public event EventHandler<LEDStateModel> LEDStateEvent;
        public event EventHandler<DynamicFFBModel> DynamicFFBEvent;
        public event EventHandler<Object> VibrationEvent;
        public event EventHandler<Object> ITMEvent;
        public event EventHandler<LEDModel> DisplayLEDChangeEvent;
        public event EventHandler<RevLedProfileModel> RevLEDChangeEvent;
        public event EventHandler<ButtonLedModel> ButtonLedChangeEvent;
        public event EventHandler<FlagLedModel> FlagLedChangeEvent;
        public event EventHandler<RevLedProfileModel> RevLEDBaseChangeEvent;
        public event EventHandler<GameModel> AvailableGamesEvent;
        public event EventHandler<GameProfileListModel> GameProfilesListEvent;
        public event EventHandler<ProfileSummaryModel> ProfileSummaryEvent;
        public event EventHandler<ActiveProfileModel> ActiveProfileEvent;


        /// <summary>
        /// Assigned by the constructor, so it refers to the most recently constructed instance.
        /// </summary>
        public static GameControlMain Instance { get; private set; } // for external accessibility

        /// <summary>
        /// Null until InitializeGameData or a device connection creates it.
        /// </summary>
        public PCThreadGameTelemetry m_ThreadGameTelemetry;
        public PCThreadDeviceWheelMain m_ThreadDeviceWheelMain = new PCThreadDeviceWheelMain();
        /// <summary>
        /// One shared telemetry JSON buffer, passed both to the telemetry thread's Start and to the
        /// dashboard's InitializeGameEvents.
        /// </summary>
        PCGameTelemetryDataJsonShared m_TelemetryDataJsonShared;
        PCUiUserControlFlyoutSettings m_PCUiUserControlFlyoutSettings = PCUiUserControlFlyoutSettings.Instance;
        private PCUiUserControlTabVibration m_PCUiUserControlTabVibration = PCUiUserControlTabVibration.Instance;
        /// <summary>
        /// Static and created by InitializeGameData. DeviceListChanged calls it without a null
        /// check, so InitializeGameData has to run first.
        /// </summary>
        public static GameDashboard gameDashboard;
        private DynamicFFBModel dynamicFFBModel;
        /// <summary>
        /// Serialises the PopulateFFBValues tasks, which all reuse the single dynamicFFBModel.
        /// </summary>
        private readonly object dynamicFFBLock = new object();
        private VibrationModel vibrationModel;
        private ITMModel itmModel;
        private LEDModel led;
        private RevLedProfileModel revLedModel;
        private ButtonLedModel btnLedModel;
        private FlagLedModel flagLedModel;
        /// <summary>
        /// Holds the last device passed to DeviceListChanged, including null, and is shared across
        /// threads.
        /// </summary>
        public static volatile DeviceModel _deviceModel;

        public string CurrentPage = null;

        /// <summary>
        /// Loaded by InitialiazeGameLaunchStart to gather the exe names that the native detector
        /// watches.
        /// </summary>
        PCXmlFileGameConfig m_XmlGameConfig = new PCXmlFileGameConfig();
        /// <summary>
        /// Filled once at startup and reused to re-arm launch detection after each game stop.
        /// </summary>
        List<string> m_GameExeNameList = new List<string>();
        private int _lastGear = int.MinValue;
        //delegate passed to GTE that will be called when game detected
        PCThreadGameTelemetry.CallbackGameDetectorStringParam m_CallbackGameLaunchDetected;
        /// <summary>
        /// The callback delegates are kept in fields so they stay referenced while native code
        /// holds their function pointers. A collected delegate would leave native code calling into
        /// freed memory.
        /// </summary>
        PCThreadGameTelemetry.CallbackGameDetectorStringParam m_CallbackGameStopDetected;

        /// <summary>
        /// Uses cdecl and Unicode. Exe names are marshalled as an array of wide-string pointers,
        /// with Size giving the count.
        /// </summary>
        [DllImport("dll\\GameTelemetryExtractor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GteDllGameLaunchDetectStart(
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] GameExeList,
            int Size,
            PCThreadGameTelemetry.CallbackGameDetectorStringParam CbGameLaunchDetected);

        /// <summary>
        /// Arms stop detection for a single exe name, reported through the given callback.
        /// </summary>
        [DllImport("dll\\GameTelemetryExtractor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GteDllGameStopDetectStart(
            [MarshalAs(UnmanagedType.LPWStr)] string GameExeName,
            PCThreadGameTelemetry.CallbackGameDetectorStringParam CbGameStopDetected);

        /// <summary>
        /// These flags are refreshed from the registry by PublishLEDStateEvent. IsDeviceConnected
        /// is cleared on disconnect.
        /// </summary>
        public static volatile bool IsDisplayOutputEnabled = false;
        public static volatile bool PrioLedOutput = false;
        public static volatile bool IsDeviceConnected = false;

        public GameControlMain()
        {
            Instance = this; // Singleton instance
        }

        /// <summary>
        /// Pins the string and returns the address of its first character.
        /// </summary>
        private static IntPtr GetPointerFromString(string str)
        {
            GCHandle handle = GCHandle.Alloc(str, GCHandleType.Pinned);
            return handle.AddrOfPinnedObject();
        }

        /// <summary>
        /// For a connected device, ensures the threads and shared buffer exist, re-initialises
        /// dashboard events with the device name, and reloads the saved settings. For null or
        /// disconnected input, it stops the telemetry and wheel threads, blocking until each exits.
        /// Both paths then republish the profile list and the active profile.
        /// </summary>
        public void DeviceListChanged(DeviceModel deviceModel)
        {

            try
            {
                IntPtr funPointer = IntPtr.Zero;


                // Stored before any check, so a null argument also clears the shared device model.
                _deviceModel = deviceModel;



                if (deviceModel != null && deviceModel.IsConnected)
                {
                    uint batteryValue;
                    uint wirelessValue;

                    if (_deviceModel != null)
                    {
                        // A BTID or WTID that cannot convert to uint throws here, and the catch
                        // aborts the rest of the connect path.
                        batteryValue = Convert.ToUInt32(_deviceModel.BTID);
                    }

                    if (_deviceModel != null)
                    {
                        wirelessValue = Convert.ToUInt32(_deviceModel.WTID);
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

                    // The device name is passed here; startup passes an empty string instead.
                    gameDashboard.InitializeGameEvents(m_ThreadDeviceWheelMain, m_TelemetryDataJsonShared, m_ThreadGameTelemetry, deviceModel.DeviceName);
                    SetDefaultProfileValues();

                }
                else
                {
                    if (m_ThreadDeviceWheelMain == null)
                    {
                        // With no wheel thread, this return also skips the profile publishing at
                        // the end.
                        return;
                    }

                    // RequestExit followed by Wait holds the calling thread until the telemetry
                    // thread has ended.
                    if (m_ThreadGameTelemetry.IsRunning())
                    {
                        m_ThreadGameTelemetry.RequestExit(false);
                        m_ThreadGameTelemetry.Wait();
                    }

                    if (m_ThreadDeviceWheelMain.IsRunning())
                    {
                        m_ThreadDeviceWheelMain.RequestExit();
                        m_ThreadDeviceWheelMain.Wait();
                    }

                    IsDeviceConnected = false;
                }
                PublishProfileListEvent(PCUiUserControlTabSaveLoad.Instance.GetProfilesList());
                PublishActiveProfileEvent(PCUiUserControlTabSaveLoad.Instance.GetActiveProfileModel());

            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "DeviceListChanged Failed " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Copies the three unit settings into the flyout; nothing happens if the flyout instance
        /// is null.
        /// </summary>
        public void UnitChanged(SettingUnitModel settingUnitModel)
        {
            if (m_PCUiUserControlFlyoutSettings != null)
            {
                m_PCUiUserControlFlyoutSettings.UnitSpeed = settingUnitModel.UnitSpeed;
                m_PCUiUserControlFlyoutSettings.UnitTemperature = settingUnitModel.UnitTemperature;
                m_PCUiUserControlFlyoutSettings.UnitVolume = settingUnitModel.UnitVolume;
            }
        }


        /// <summary>
        /// The startup sequence. The threads and dashboard are created before InitializeGameEvents
        /// receives them. The callbacks are built before InitialiazeGameLaunchStart hands one to
        /// native code. The game lists are built before settings are loaded and published. Each
        /// call adds another subscription to every event below.
        /// </summary>
        public void InitializeGameData()
        {
            //Initilize all the background threads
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

            m_ThreadDeviceWheelMain.DeviceListChangedEvent += M_ThreadDeviceWheelMain_DeviceListChangedEvent;

            //Loads Game Specific values
            if (gameDashboard == null)
            {
                gameDashboard = new GameDashboard();
            }

            // Writes the current-LED-settings flag with the value false at every start.
            PCUtilRegistry.CreateLocalSystemKey(@"SOFTWARE\Welmenia\FanatecService\CurrentLedSettings", "IsCurrentSettingsLoaded", false);

            gameDashboard.InitilizePrerequites();

            gameDashboard.InitializeGameEvents(m_ThreadDeviceWheelMain, m_TelemetryDataJsonShared, m_ThreadGameTelemetry, string.Empty);

            //Registry Entries to save the prio Leds and Displayleds setting
            PCUtilRegistry.CreateLocalSystemKey(@"SOFTWARE\Welmenia\FanatecService\Led", "IsDisplayOutputEnabled", true);
            PCUtilRegistry.CreateLocalSystemKey(@"SOFTWARE\Welmenia\FanatecService\Led", "PrioLedOutput", true);



            // These events are static, so their subscriptions keep this instance referenced.
            FeatureControllerBase.DeviceDetectionEvent += GameControlMain_DeviceDetectionEvent;
            FeatureControllerBase.DeviceRemovedEvent += GameControlMain_DeviceRemovedEvent;

            PCThreadDeviceWheelMain.GameDetectionRemovedEvent += PCThreadDeviceWheelMain_GameDetectionRemovedEvent;

            PCViewModelITM.ITMPopulateEvent += GameControlMain_ITMPopulateEvent;
            PCViewModelITM.ITMHardwareChangeEvent += PCViewModelITM_ITMHardwareChangeEvent;

            //Tuning model setting changed event handler
            FanatecMain.TuningSettingUpdatedEvent += FanatecMain_TuningSettingUpdatedEvent;

            PCViewModelITM.SetITMEnabledFlagEvent += PCViewModelITM_SetITMEnabledFlagEvent;
            PCUiUserControlTabSaveLoad.ActiveProfileUpdateEvent += PCUiUserControlTabSaveLoad_ActiveProfileUpdateEvent;

            PCViewModelSaveLoad.LEDStatusPublishEvent += PCViewModelSaveLoad_LEDStatusPublishEvent;

            m_ThreadGameTelemetry.GameTelemetryGearChangeEvent += M_ThreadGameTelemetry_GameTelemetryGearChangeEvent;

            // The LogSettings JSON is turned into a LogCategory, reduced to a bit mask by
            // BuildLogMask, and replaces the log levels. A missing value leaves the levels
            // unchanged.
            string logLevelSettings = ConfigurationFileManager.GetConfigValue("LogSettings");

            if (logLevelSettings != null)
                LOGGER.LevelReplace(BuildLogMask(JSONHelper.DeSerializeDtoToJSON<LogCategory>(logLevelSettings)));

            //initialize delegate that will be used for game launch detection
            m_CallbackGameLaunchDetected = new PCThreadGameTelemetry.CallbackGameDetectorStringParam(PrivateDelegateGameLaunchDetected);
            m_CallbackGameStopDetected = new PCThreadGameTelemetry.CallbackGameDetectorStringParam(PrivateDelegateGameStopDetected);

            try
            {
                // A failed DLL initialise is logged and startup continues, including the native
                // detection calls below.
                PCThreadGameTelemetry.GteDllInitialize();
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "GameControlMain InitializeGameData GteDllInitialize Failed! " + ex.Message.ToString());
            }
            PCUiUserControlListboxGames.Instance.GameListBuild(true, false);

            PCUiUserControlTabSaveLoad.Instance.GameListBuild(null);
            PCXmlFileWheelSettings.PwsRecommendedProfileDuplicateLocally();

            InitialiazeGameLaunchStart();
            SetDefaultProfileValues();
            PublishAvailableGamesEvent(GetGameModel());
            // The wheel's ProfileChanged event is routed to PrivateProfileChanged, which
            // republishes every group and saves current settings.
            m_ThreadDeviceWheelMain.m_DeviceWheelSaveLoad.ProfileChanged += PrivateProfileChanged;
            PublishLEDStatusEvent(0);
            PublishLEDStateEvent();
            PublishProfileListEvent(PCUiUserControlTabSaveLoad.Instance.GetProfilesList());

            if (m_ThreadGameTelemetry != null)
            {
                m_ThreadGameTelemetry.Start(m_TelemetryDataJsonShared);
            }
        }

        /// <summary>
        /// Gear changes reported by the telemetry thread are forwarded to OnTelemetryUpdate.
        /// </summary>
        private void M_ThreadGameTelemetry_GameTelemetryGearChangeEvent(object sender, int e)
        {
            OnTelemetryUpdate(e);
        }

        private void PCViewModelSaveLoad_LEDStatusPublishEvent(object sender, int e)
        {
            PublishLEDStatusEvent(e);
        }

        /// <summary>
        /// Any argument that is not a DeviceModel becomes null and takes the disconnect path.
        /// </summary>
        private void M_ThreadDeviceWheelMain_DeviceListChangedEvent(object sender, Object e)
        {
            DeviceListChanged(e as DeviceModel);
        }

        private void PCUiUserControlTabSaveLoad_ActiveProfileUpdateEvent(object sender, object e)
        {
            PublishActiveProfileEvent(PCUiUserControlTabSaveLoad.Instance.GetActiveProfileModel());
        }

        private void PCViewModelITM_ITMHardwareChangeEvent(object sender, object e)
        {
            PopulateITMValues(e);
        }

        /// <summary>
        /// Republishes ITM, FFB, vibration and all LED values, then writes the handler's properties
        /// back to current settings. Only the save step is guarded; its failure is logged.
        /// </summary>
        private void PrivateProfileChanged(int MajorId, int MinorId)
        {
            PopulateITMValues();
            PopulateFFBValues();
            PopulateVibrationValues();
            PopulateAllLEDValues();

            try
            {
                FeaturePropertyAggregation featurePropertyAggregation = PCThreadDeviceWheelMain._FanalabProfileHandler.FeaturePropertyGet();
                CreateSettingPath(featurePropertyAggregation);
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PrivateProfileChanged : saving current settings failed. " + ex.Message);
            }
        }

        /// <summary>
        /// Wraps the index in a model and raises it. With no subscribers, nothing happens.
        /// </summary>
        public void PublishLEDStatusEvent(int ledStatusIndex)
        {
            LEDStatusModel ledStatus = new LEDStatusModel() { LEDStatus = ledStatusIndex };
            LEDStatusEvent?.Invoke(this, ledStatus);
        }

        /// <summary>
        /// Reads both LED flags from the registry, keeping false if the read leaves them unchanged.
        /// It caches them in the static fields, then publishes them together.
        /// </summary>
        public void PublishLEDStateEvent()
        {
            bool isDisplayOutputEnabled = false;
            PCUtilRegistry.GetLocalSystemKey(@"SOFTWARE\Welmenia\FanatecService\Led", "IsDisplayOutputEnabled", ref isDisplayOutputEnabled);

            bool prioLedOutput = false;
            PCUtilRegistry.GetLocalSystemKey(@"SOFTWARE\Welmenia\FanatecService\Led", "PrioLedOutput", ref prioLedOutput);

            //Make these values static for future reference
            IsDisplayOutputEnabled = isDisplayOutputEnabled;
            PrioLedOutput = prioLedOutput;

            LEDStateModel ledState = new LEDStateModel() { IsDisplayOutputEnabled = isDisplayOutputEnabled, PrioLedOutput = prioLedOutput };


            LEDStateEvent?.Invoke(this, ledState);
        }

        /// <summary>
        /// Has no try/catch, so a failure while reading or saving reaches the caller.
        /// </summary>
        public void SaveCurrentSettingsOnAppClose()
        {
            FeaturePropertyAggregation featurePropertyAggregation = PCThreadDeviceWheelMain._FanalabProfileHandler.FeaturePropertyGet();
            CreateSettingPath(featurePropertyAggregation);
        }

        private void PCViewModelITM_SetITMEnabledFlagEvent(object sender, object e)
        {
            try
            {
                FeaturePropertyAggregation featurePropertyAggregation = PCThreadDeviceWheelMain._FanalabProfileHandler.FeaturePropertyGet();
                CreateSettingPath(featurePropertyAggregation);
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCViewModelITM_SetITMEnabledFlagEvent! " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Returns the first game with an ExePathList entry whose text equals exeName exactly and
        /// case-sensitively. For example, "game.exe" does not match "Game.exe". Returns null when
        /// nothing matches.
        /// </summary>
        internal static GameDashboardModel? FindGameByExeName(IEnumerable<GameDashboardModel> games, string exeName)
        {
            return games.FirstOrDefault(x => x.ExePathList.Exists(y => y.ToString() == exeName));
        }


        /// <summary>
        /// Returns the category's numeric value when the box is checked, otherwise 0.
        /// </summary>
        internal static uint MaskBit(bool isChecked, EnumLogCategory category)
        {
            return isChecked ? (uint)category : 0u;
        }

        /// <summary>
        /// ORs together the value of every enabled category. For example, only ThreadDeviceWheel
        /// and XML enabled gives LOGCAT_THREAD_DEVICE_WHEEL | LOGCAT_XML, and all disabled gives 0.
        /// </summary>
        internal static uint BuildLogMask(LogCategory logSettings)
        {
            return 0u
                | MaskBit(logSettings.ThreadDeviceWheel, EnumLogCategory.LOGCAT_THREAD_DEVICE_WHEEL)
                | MaskBit(logSettings.ThreadGameTelemetry, EnumLogCategory.LOGCAT_THREAD_GAME_TELEMETRY)
                | MaskBit(logSettings.ThreadGameDetector, EnumLogCategory.LOGCAT_THREAD_GAME_DETECTOR)
                | MaskBit(logSettings.ThreadNetGameTelemetry, EnumLogCategory.LOGCAT_THREAD_NET_GAME_TELEMETRY)
                | MaskBit(logSettings.ThreadNetListener, EnumLogCategory.LOGCAT_THREAD_NET_LISTENER)
                | MaskBit(logSettings.ThreadNetReceiver, EnumLogCategory.LOGCAT_THREAD_NET_RECEIVER)
                | MaskBit(logSettings.ThreadNetTransmitter, EnumLogCategory.LOGCAT_THREAD_NET_TRANSMITTER)
                | MaskBit(logSettings.ClientConnectionManager, EnumLogCategory.LOGCAT_CLIENT_CONNECTION_MANAGER)
                | MaskBit(logSettings.UIListBoxGames, EnumLogCategory.LOGCAT_UI_LIST_BOX_GAMES)
                | MaskBit(logSettings.XML, EnumLogCategory.LOGCAT_XML)
                | MaskBit(logSettings.Registry, EnumLogCategory.LOGCAT_REGISTRY)
                | MaskBit(logSettings.Directory, EnumLogCategory.LOGCAT_DIRECTORY)
                | MaskBit(logSettings.SteamFiles, EnumLogCategory.LOGCAT_STEAM_FILES)
                | MaskBit(logSettings.Info, EnumLogCategory.LOGCAT_INFO)
                | MaskBit(logSettings.ThreadBehaviour, EnumLogCategory.LOGCAT_THREAD_BEHAVIOUR)
                | MaskBit(logSettings.ITM, EnumLogCategory.LOGCAT_ITM)
                | MaskBit(logSettings.CDALP, EnumLogCategory.LOGCAT_CDALP)
                | MaskBit(logSettings.Message, EnumLogCategory.LOGCAT_MESSAGE);
        }

        /// <summary>
        /// Only raises levels; an unchecked setting lowers nothing.
        /// </summary>
        private void UpdateLogSettings(bool isChecked, uint Level)
        {
            if (isChecked)
            {
                LOGGER.LevelIncrease(Level);
            }
        }

        /// <summary>
        /// Collects every exe name from each config row, appends one fixed extra name, and hands
        /// the whole list to the native launch detector. The list is never cleared, so a second
        /// call would append duplicates.
        /// </summary>
        private void InitialiazeGameLaunchStart()
        {
            m_XmlGameConfig.Initialize();

            for (int i = 0; i < m_XmlGameConfig.Count; i++)
            {
                foreach (String exeName in m_XmlGameConfig.ExeNameListList[i])
                {
                    m_GameExeNameList.Add(exeName);
                }
            }

            //add GEIT.exe
            m_GameExeNameList.Add("GEIT.exe");

            GteDllGameLaunchDetectStart(m_GameExeNameList.ToArray(), m_GameExeNameList.Count(), m_CallbackGameLaunchDetected);
        }

        //Callback called by GTE dll when it's detected a game is lauched
        private void PrivateDelegateGameLaunchDetected(IntPtr gameExeName)
        {
            // PtrToStringUni returns null for a zero pointer, which the check below turns into an
            // early return.
            string gameLaunchedExeName = Marshal.PtrToStringUni(gameExeName);

            if (gameLaunchedExeName == null)
            {
                return;
            }

            // A launched exe found in the available games selects the matching tab entry, if one
            // exists. Stop detection is armed in either case.
            GameDashboardModel activeGame = FindGameByExeName(PCUiUserControlListboxGames.Instance.AvailableGameList, gameLaunchedExeName);
            if (activeGame != null)
            {
                PCUiUserControlListboxGames.GameListItem gameListItem = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == activeGame.Name);

                if (gameListItem != null)
                    PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem = gameListItem;
            }
            //start game stop detection
            GteDllGameStopDetectStart(gameLaunchedExeName, m_CallbackGameStopDetected);
            // GetGameModel reads the telemetry thread's running exe to mark the active game before
            // publishing.
            PublishAvailableGamesEvent(GetGameModel());
        }

        //Callback called by GTE dll when it's detected that a game closed
        private void PrivateDelegateGameStopDetected(IntPtr gameExeName)
        {
            string gameStoppedExeName = Marshal.PtrToStringUni(gameExeName);

            if (gameStoppedExeName == null)
            {
                return;
            }

            // The selection is cleared only when its title equals the stopped exe string exactly.
            if (PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem?.GameListItemTitle == gameStoppedExeName)
                PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem = null;

            // Re-arming launch detection runs on a thread-pool task, outside the native callback.
            Task.Run(() =>
            {
                //turn on game launch detection again
                GteDllGameLaunchDetectStart(m_GameExeNameList.ToArray(), m_GameExeNameList.Count(), m_CallbackGameLaunchDetected);
            });
            PublishAvailableGamesEvent(GetGameModel());
        }


        /// <summary>
        /// This handler is subscribed at startup but takes no action.
        /// </summary>
        private void FanatecMain_TuningSettingUpdatedEvent(Object sender, Object e)
        {

        }


        /// <summary>
        /// When the event carries a game list item, telemetry is enabled for that game with the
        /// fixed ports shown. The game list is republished in every case.
        /// </summary>
        private void PCThreadDeviceWheelMain_GameDetectionRemovedEvent(object sender, Object e)
        {
            try
            {
                if (e != null && e is PCUiUserControlListboxGames.GameListItem)
                {
                    PCUiUserControlListboxGames.GameListItem p = e as PCUiUserControlListboxGames.GameListItem;

                    if (p != null)
                    {
                        EnableTelemetryModel enableTelemetryModel = new EnableTelemetryModel()
                        {
                            GameName = p.GameListItemTitle,
                            UDPport = 20888,
                            UDPPortForward = 20889,
                        };

                        EnableGameTelemetry(enableTelemetryModel);
                    }
                }
                PublishAvailableGamesEvent(GetGameModel());
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCThreadDeviceWheelMain_GameDetectionRemovedEvent Failed " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Clears all seven published groups by passing null and resets the selected car name.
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

        private void GameControlMain_DeviceDetectionEvent(object sender, object e)
        {
            // The sender's type decides which value groups are repopulated.
            PublishProfileValues(sender);
        }


        /// <summary>
        /// Populate default profile values during device detection event
        /// </summary>
        public void SetDefaultProfileValues()
        {
            // Returns silently when the profile handler has not been created yet.
            string xmlPath = DIR.APPDATAXMLFOLDER + "\\" + GameControlMain.CURRENTSETTINGS;
            try
            {
                if (PCThreadDeviceWheelMain._FanalabProfileHandler == null)
                {
                    return;
                }


                FeaturePropertyAggregation propertyAggregation = PCThreadDeviceWheelMain._FanalabProfileHandler.FeaturePropertyGet();

                // A missing file is first written from the handler's current properties, so the
                // load below reads those same values back.
                if (!File.Exists(xmlPath))
                {
                    // save (CurrentSettings.xml) if does not exist
                    CreateSettingPath(propertyAggregation);
                }
                // Load values from CurrentSettings.xml
                XDocument topLevel = XDocument.Load(xmlPath);

                // A fresh aggregation receives the ITM, FFB, vibration, display LED, flag LED, rev
                // LED base, rev LED wheel and button LED sections in that order.
                FeaturePropertyAggregation profileSetting = new FeaturePropertyAggregation();

                if (topLevel.Root != null)
                {
                    CurrentConfigLoadITMProfile(topLevel.Root, ref profileSetting);

                    CurrentConfigLoadFFBProfile(topLevel.Root, ref profileSetting);

                    CurrentConfigLoadVibrationProfile(topLevel.Root, ref profileSetting);

                    CurrentConfigLoadDisplayLedProfile(topLevel.Root, ref profileSetting);

                    CurrentConfigLoadFlagLeds(topLevel.Root, ref profileSetting);

                    CurrentConfigLoadRevLedBaseProfile(topLevel.Root, ref profileSetting);

                    CurrentConfigLoadRevLedWheelProfile(topLevel.Root, ref profileSetting);

                    CurrentConfigLoadButtonLedProfile(topLevel.Root, ref profileSetting);

                    // Tuning values, and the ITM enabled state, are applied only when the wheel
                    // base SDK reports a connected base.
                    if (FanatecMain.m_deviceWheelBase != null && FanatecMain.m_deviceWheelBase.Sdk != null && FanatecMain.m_deviceWheelBase.Sdk.IsWheelBaseConnected)
                    {
                        CurrentConfigLoadTuningProfile(topLevel.Root, ref profileSetting);

                        if (PCThreadDeviceWheelMain.Instance != null && PCThreadDeviceWheelMain.Instance._ViewModelITM != null && profileSetting.HasItmProfile)
                        {
                            if (profileSetting.ITMProfileCopyGet != null)
                                PCThreadDeviceWheelMain.Instance._ViewModelITM.PrivateItmEnabledCheck(profileSetting.ITMProfileCopyGet.IsEnabled);
                        }
                    }

                    // Replaces the handler's properties with the loaded set, then pushes the
                    // button LEDs to the wheel.
                    PCThreadDeviceWheelMain._FanalabProfileHandler.FeaturePropertySet(profileSetting);
                    ApplyButtonLedsToWheel();
                }
                return;
            }
            catch (Exception ex)
            {
                string message = "ERROR, PCXmlFileWheelSettings::Load | XDocument.Load Failed! " + ex.Message.ToString(); LOGGER.Trace(LOG_LEVEL.ERROR, message);
            }
        }

        private void ApplyButtonLedsToWheel()
        {
            try
            {
                // The null-conditional calls make this a no-op when the wheel thread or its button
                // LED component is absent.
                PCThreadDeviceWheelMain.Instance?.m_DeviceWheelLedBacklightButtons?.PrivateDataSet();
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "ApplyButtonLedsToWheel Failed! " + ex.Message);
            }
        }

        /// <summary>
        /// Publishes display, button, rev, flag and rev-base LED values in that order.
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
        /// A null sender selects All; an unrecognised sender type selects None. For example, a
        /// FeatureControllerITMMobile sender maps to ITM, and every LED controller maps to LED.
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
                Features.Feature_ButtonLed.FeatureControllerButtonLed => ProfileValueGroups.LED,
                Features.Feature_RevLed.FeatureControllerRevLED => ProfileValueGroups.LED,
                Features.Feature_FlagLed.FeatureControllerFlagLeds => ProfileValueGroups.LED,
                FeatureControllerDisplayLED => ProfileValueGroups.LED,
                _ => ProfileValueGroups.None
            };
        }

        /// <summary>
        /// Each group whose flag is set in the resolved value is repopulated, in the order ITM,
        /// FFB, vibration, LED.
        /// </summary>
        public void PublishProfileValues(object? sender)
        {
            var groups = ResolveProfileValueGroups(sender);

            if (groups.HasFlag(ProfileValueGroups.ITM))
                PopulateITMValues();

            if (groups.HasFlag(ProfileValueGroups.FFB))
                PopulateFFBValues();

            if (groups.HasFlag(ProfileValueGroups.Vibration))
                PopulateVibrationValues();

            if (groups.HasFlag(ProfileValueGroups.LED))
                PopulateAllLEDValues();
        }

        /// <summary>
        /// Returns at once; the work runs on a task under dynamicFFBLock. It copies the
        /// speed-damping and reverse-damping settings into the shared model and publishes it. The
        /// publish happens inside the lock, so concurrent calls are serialised. When the wheel
        /// thread instance is null, nothing is published, and exceptions are logged with their
        /// message only.
        /// </summary>
        public void PopulateFFBValues()
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    lock (dynamicFFBLock)
                    {
                        // Created once and then reused, so subscribers receive the same object on
                        // every publish.
                        dynamicFFBModel ??= new DynamicFFBModel();
                        var model = dynamicFFBModel;
                        if (PCThreadDeviceWheelMain.Instance != null)
                        {
                            FeaturePropertyDynamicFFB featurePropertyDynamicFFB = PCThreadDeviceWheelMain.Instance._ViewModelFFB._ProfileHandler.FeaturePropertyGet().DynamicFFBCopyGet;
                            model.SpeedDampingEnabled = featurePropertyDynamicFFB.SpeedDamping.SpeedDampingEnabled;
                            model.SpeedThreshholdMax = featurePropertyDynamicFFB.SpeedDamping.SpeedThreshholdMax;
                            model.SpeedThreshhold = featurePropertyDynamicFFB.SpeedDamping.SpeedThreshhold;
                            model.WheelAngleRange = featurePropertyDynamicFFB.SpeedDamping.WheelAngleRange;
                            model.DamperStrength = featurePropertyDynamicFFB.SpeedDamping.DamperStrength;

                            model.ReverseDamperStrength = featurePropertyDynamicFFB.ReverseDamping.DamperStrength;
                            model.ReverseDampingEnabled = featurePropertyDynamicFFB.ReverseDamping.ReverseDampingEnabled;
                            model.FadeIntesity = featurePropertyDynamicFFB.ReverseDamping.FadeIntesity;

                            PublishDynamicFFBEvent(dynamicFFBModel);
                        }
                    }
                }
                catch (Exception ex) { LOGGER.Trace(LOG_LEVEL.ERROR, ex.Message.ToString()); }
            });
        }
    }
}
