/*
 * Manages wheel and pedal setting profiles for each game. It saves the current device settings to
 * a per-game profile file, loads profiles by hand, as the game default or by car, deletes, imports
 * and exports them, and binds cars to profiles. Device arrival and removal events store the
 * devices and rebuild the lists held by the shared PCUiUserControlTabSaveLoad instance, whose
 * commands the constructor binds to the handlers here. A game start loads that game's default
 * profile once per session. Each telemetry frame then identifies the running game, feeds
 * _CDALPManager and loads whatever profile it or a car binding selects. Every load goes through
 * PrivateLoad, which applies the file, updates the active profile and raises ProfileChanged, so
 * Initialize and ProfileChanged must be set before events arrive.
 */
using DalviDex;
using GameControlService.Features.Feature_ButtonLed;
using GameControlService.Features.Feature_FlagLed;
using GameControlService.Features.GameTelemetry;
using GameControlService.Model;
using LogHelper;
using MQTTPublisher;
using MQTTSubscriber;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using static GameControlService.Features.GameTelemetry.PCUiUserControlListboxGames;
using static GameControlService.Features.GameTelemetry.PCUiUserControlTabSaveLoad;

namespace GameControlService.Features
{
    /// <summary>
    /// Holds the session state that all handlers share: which game is running, whether its default
    /// or a car profile is loaded, and the last profile and car seen. The game flags below are
    /// rewritten on telemetry frames and on game removal; nothing else keeps them in sync.
    /// </summary>
    public class PCViewModelSaveLoad
    {
        /// <summary>
        /// The shared view of the save/load tab, assigned before the commands are bound. Every
        /// list, checkbox and selection read in this class comes from it.
        /// </summary>
        public PCUiUserControlTabSaveLoad m_UiSaveLoad;
        private ZalmevanDeviceWheel m_DeviceWheel;
        private ZalmevanDevicePedal m_DevicePedal;
        private ZalmevanTuningMenu m_TuningMenu;
        private PCGameTelemetryDataJsonShared m_TelemetryDataJsonShared;
        private string m_ImportDirectory;
        /// <summary>
        /// Queried from the tuning menu when a wheel arrives and passed to every Save and Load
        /// call. It keeps its last value after the wheel is removed.
        /// </summary>
        private bool m_IsAutoSetupAvailable;
        private bool m_IsLoaded = false;
        /// <summary>
        /// Set once the game's default profile is loaded. EventGameDetected returns early while it
        /// is true and EventGameRemoved clears it, so the default loads once per game session. A
        /// car-bound load also clears it.
        /// </summary>
        private bool m_IsLoadedDefault = false;
        /// <summary>
        /// True from EventGameRemoved until the next EventGameDetected. While it is set, CarLoad
        /// and CarLoadCDALP refuse to load and game detection does not advance m_prevGame.
        /// </summary>
        private bool m_GameStopped = false;
        private bool m_CustomCar = false;
        /// <summary>
        /// The last LED status index published. It starts at 0, so a first request for status 0
        /// counts as unchanged and is not published.
        /// </summary>
        private int m_LEDStatus;
        /// <summary>
        /// The game code set by DetectCurrentGame from the telemetry ids. It stays "UNDEFINED" when
        /// nothing matched or after the game was removed.
        /// </summary>
        private string m_currentRunningGame = "UNDEFINED";
        /// <summary>
        /// The game code of the item selected in the UI game list, set by
        /// DetectCurrentGameListItem. The bind button is disabled whenever it differs from
        /// m_currentRunningGame.
        /// </summary>
        private string m_currentSelectedGameListItem = "UNDEFINED";
        private string m_currentCarId = null;
        private string m_currentCarName = null;
        private string m_CurrentProfile = "UNDEFINED";
        /// <summary>
        /// The running game as of the last detection pass. Detection repeats only while it differs
        /// from m_currentRunningGame.
        /// </summary>
        private string m_prevGame = null;
        private string m_PrevCarId = null;
        private string m_PrevCarIdLong = null;
        private string m_PrevProfile = null;
        private string m_PrevProfileLong = null;
        /// <summary>
        /// One flag per known running game, recomputed on every detection pass and cleared by
        /// EventGameRemoved. PrivateTryLoad reads IsF123CurrentGame, IsF124CurrentGame and
        /// IsF125CurrentGame, and PrivateTrySaveCustomCarsList reads IsrF2CurrentGame.
        /// </summary>
        private bool IsACCurrentGame = false;
        private bool IsACCCurrentGame = false;
        private bool IsAMS2CurrentGame = false;
        private bool IsF12021CurrentGame = false;
        private bool IsF122CurrentGame = false;
        private bool IsF123CurrentGame = false;
        private bool IsF124CurrentGame = false;
        private bool IsF125CurrentGame = false;
        private bool IsiRacingCurrentGame = false;
        private bool IsR3ECurrentGame = false;
        private bool IsrF2CurrentGame = false;
        private bool IsLMUCurrentGame = false;
        private bool IsWRC23CurrentGame = false;
        private bool IsFMCurrentGame = false;
        /// <summary>
        /// The same set of flags for the game selected in the UI list, recomputed on every
        /// telemetry frame.
        /// </summary>
        private bool IsAcCurrentGameList = false;
        private bool IsACCCurrentGameList = false;
        private bool IsAMS2CurrentGameList = false;
        private bool IsF12021CurrentGameList = false;
        private bool IsF122CurrentGameList = false;
        private bool IsF123CurrentGameList = false;
        private bool IsF124CurrentGameList = false;
        private bool IsF125CurrentGameList = false;
        private bool IsiRacingCurrentGameList = false;
        private bool IsR3ECurrentGameList = false;
        private bool IsrF2CurrentGameList = false;
        private bool IsLMUCurrentGameList = false;
        private bool IsWRC23CurrentGameList = false;
        private bool IsFMCurrentGameList = false;
        private int PrevFrameId = -1;
        /// <summary>
        /// The previous telemetry frame, paired with the current one to build GTDataInfo. It
        /// advances only on frames where _CDALPManager supports the game and no exception occurred.
        /// </summary>
        private GTData _GTDataPrevios;
        public delegate void DelegateProfileState(int MajorId, int MinorId);
        /// <summary>
        /// Invoked with the game ids after every successful PrivateLoad and with -1, -1 after a
        /// delete. It is invoked without a null check, so it must be assigned before any load or
        /// delete.
        /// </summary>
        public DelegateProfileState ProfileChanged { get; set; }
        /// <summary>
        /// Static, so subscribers get messages from any instance. PublishGameSupportSettings raises
        /// it after the native LED feature is enabled or disabled.
        /// </summary>
        public static event EventHandler<object> GameSupportSettingsEvent;
        public static event EventHandler<int> LEDStatusPublishEvent;
        /// <summary>
        /// The profile file name that PrivateSetAsDefault makes or unmakes the game default. It is
        /// static and is cleared here once it has been applied.
        /// </summary>
        public static string SelectedProfileFileName = string.Empty;
        /// <summary>
        /// The display name of the current car, rewritten by SetProfileBasedOnCarID from the car
        /// lists. It is empty when the car is in neither list.
        /// </summary>
        public static string CarSelected = string.Empty;
        /// <summary>
        /// The car preset file name that SetProfileBasedOnCarID last handled. It is compared on
        /// each frame so the same preset is not applied again. volatile makes every thread read the
        /// latest write. RefreshCurrentLoadedProfiles does not clear it.
        /// </summary>
        public static volatile string CarProfilePath = string.Empty;
        private CDALPManager _CDALPManager;
        /// <summary>
        /// Binds the tab's commands to this instance, so the tab singleton must exist first; a
        /// second instance would rebind the commands to itself. The import directory defaults to
        /// the user's documents folder and falls back to the game list's environment path when that
        /// lookup gives null.
        /// </summary>
        public PCViewModelSaveLoad()
        {
            m_UiSaveLoad = PCUiUserControlTabSaveLoad.Instance;
            string DefaultDir = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            if (null == DefaultDir)
            {
                DefaultDir = PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            }
            m_ImportDirectory = DefaultDir;

            _CDALPManager = new CDALPManager();

            m_UiSaveLoad.CommandSave = new PCUiCommandRelay(param => this.PrivateTrySave());
            m_UiSaveLoad.CommandLoad = new PCUiCommandRelay(param => this.PrivateTryLoad());
            m_UiSaveLoad.CommandDelete = new PCUiCommandRelay(param => this.PrivateTryDelete());
            m_UiSaveLoad.CommandGameTelemetrySetup = new PCUiCommandRelay(param => this.PrivateGameTelemetrySetup());
            m_UiSaveLoad.CommandGameRecommendedSettings = new PCUiCommandRelay(param => this.PrivateRecommendedSettings());
            m_UiSaveLoad.CommandSaveProfileCarsListAdd = new PCUiCommandRelay(param => PrivateTrySaveProfileCarsListAdd());
            m_UiSaveLoad.CommandSaveProfileCarsListRemove = new PCUiCommandRelay(param => PrivateTrySaveProfileCarsListRemove());
            m_UiSaveLoad.CommandSaveCustomCarsList = new PCUiCommandRelay(param => PrivateTrySaveCustomCarsList());
            m_UiSaveLoad.CommandGameSelectionChangedTelemetry = new PCUiCommandRelay(param => this.PrivateGameSelectionChanged());
        }

        /// <summary>
        /// Stores the telemetry source. It must be called before EventGameRemoved,
        /// PrivateGameSelectionChanged or game detection run, because they read it without a null
        /// check. EventTelemetryDataReady simply returns until it is set.
        /// </summary>
        public void Initialize(PCGameTelemetryDataJsonShared TelemetryDataJsonShared)
        {
            m_TelemetryDataJsonShared = TelemetryDataJsonShared;
        }

        /// <summary>
        /// Reselects the loaded profile in the UI. It matches m_CurrentProfile, the file name with
        /// extension stored by PrivateLoad, against the currently selected settings items and
        /// copies the match's game ids to the tab. Returns false when no profile was loaded, the
        /// active profile name is empty, or the profile is not among the selected items.
        /// </summary>
        public bool SetActiveProfileItem()
        {
            LogHelper.LOGGER.Trace(LOG_LEVEL.INFO, "Active Current Profile Loaded is  " + m_CurrentProfile);

            if (string.IsNullOrWhiteSpace(m_CurrentProfile) || m_UiSaveLoad.ActiveProfileName == string.Empty)
                return false;

            // Searches SettingsListSelectedItems rather than the whole list, so the profile must
            // already be part of the selection.
            var profile = m_UiSaveLoad.SettingsListSelectedItems.FirstOrDefault(x => x.SettingListItemFileNameWithExtension == m_CurrentProfile);

            if (null != profile)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.INFO, " Current Profile Set to   " + m_CurrentProfile);
                m_UiSaveLoad.SettingsListSelectedItem = profile;
                m_UiSaveLoad.GameMajorId = profile.SettingListItemMajorId;
                m_UiSaveLoad.GameMinorId = profile.SettingListItemMinorId;
                return true;
            }
            return false;
        }


        /// <summary>
        /// Publishes only changes of status. With a stored 2, calls with 2, 2 and then 3 raise the
        /// event once, for 3. The handler is copied to a local so an unsubscribe between the null
        /// check and the call cannot leave it null.
        /// </summary>
        public void PublishLEDStatus(int statusIndex)
        {
            if (m_LEDStatus != statusIndex)
            {
                m_LEDStatus = statusIndex;
                EventHandler<int> handler = LEDStatusPublishEvent;

                if (null != handler)
                {
                    handler(this, statusIndex);
                }
            }
        }
        /// <summary>
        /// Takes over a newly connected wheel. It creates a tuning menu bound to the wheel,
        /// refreshes the local recommended profiles for its base and wheel type, rebuilds the three
        /// UI lists and sets the save/load controls. Any exception is logged and swallowed, so a
        /// failure midway skips the later steps, including the LED reload.
        /// </summary>
        public void EventWheelArrived(ZalmevanDeviceWheel DeviceWheel)
        {
            try
            {
                m_DeviceWheel = DeviceWheel;
                // A fresh tuning menu is made on each arrival; EventWheelRemoved detaches and
                // releases it.
                m_TuningMenu = new ZalmevanTuningMenu();
                m_TuningMenu.DeviceWheelSet(DeviceWheel);

                // Duplicate device recommended profile locally
                PCXmlFileWheelSettings.PwsRecommendedProfileDuplicateLocally(m_DeviceWheel.Properties.BaseType, m_DeviceWheel.Properties.WheelType);

                m_IsAutoSetupAvailable = m_TuningMenu.TuningMenuIsAutoSetupAvailable();

                m_UiSaveLoad.IsDeviceWheelPresent = true;
                // All three lists are rebuilt because their contents depend on whether a wheel is
                // present.
                m_UiSaveLoad.ProfileListBuild("");
                m_UiSaveLoad.CarListBuild();
                m_UiSaveLoad.ProfileToCarListBuild();

                if (null != m_DeviceWheel)
                {
                    m_UiSaveLoad.WheelDeviceProperties = m_DeviceWheel.Properties;

                    m_UiSaveLoad.SaveCheckboxEnabledWheelUpdate();


                    // For these base types the ITM and vibration checkboxes are ticked on arrival.
                    // PrivateSave forces the same two features on for the same list, so the two
                    // lists must stay identical.
                    if (m_DeviceWheel.Properties.BaseType == GameControlDll.BASE_TYPE.CSDD ||
                        m_DeviceWheel.Properties.BaseType == GameControlDll.BASE_TYPE.CSDDPlus ||
                        m_DeviceWheel.Properties.BaseType == GameControlDll.BASE_TYPE.CSLDD ||
                        m_DeviceWheel.Properties.BaseType == GameControlDll.BASE_TYPE.GTDDPRO ||
                        m_DeviceWheel.Properties.BaseType == GameControlDll.BASE_TYPE.PDD2 ||
                        m_DeviceWheel.Properties.BaseType == GameControlDll.BASE_TYPE.PDD1_PS4 ||
                        m_DeviceWheel.Properties.BaseType == GameControlDll.BASE_TYPE.PDD1 ||
                        m_DeviceWheel.Properties.BaseType == GameControlDll.BASE_TYPE.PDD25 ||
                        m_DeviceWheel.Properties.BaseType == GameControlDll.BASE_TYPE.PDD25PLUS ||
                        m_DeviceWheel.Properties.BaseType == GameControlDll.BASE_TYPE.MIATA ||
                        m_DeviceWheel.Properties.BaseType == GameControlDll.BASE_TYPE.MIATAPS)
                    {
                        m_UiSaveLoad.CheckboxIsItmSaveChecked = true;
                        m_UiSaveLoad.CheckboxIsItmLoadChecked = true;
                        m_UiSaveLoad.CheckboxIsVibrationSaveChecked = true;
                        m_UiSaveLoad.CheckboxIsVibrationLoadChecked = true;
                    }

                    m_UiSaveLoad.SaveLoadButtonEnabledSet();
                    // Runs last, after the UI state is in place, so the LED part of the active
                    // profile is reapplied to the new wheel.
                    PrivateLedRevProfileSettingReload();
                }
            }
            catch (Exception)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "EventWheelArrived::Failed..");
            }
        }
        /// <summary>
        /// Drops the wheel and its tuning menu and refreshes the controls. The recommended-profile
        /// copy is redone with zeros instead of the wheel's types before the lists are rebuilt.
        /// m_TuningMenu keeps the released instance until the next arrival replaces it.
        /// </summary>
        public void EventWheelRemoved()
        {
            try
            {
                m_DeviceWheel = null;

                if (null != m_TuningMenu)
                {
                    m_TuningMenu.DeviceWheelSet(null);
                    m_TuningMenu.Release();
                }

                m_UiSaveLoad.IsDeviceWheelPresent = false;
                m_UiSaveLoad.WheelDeviceProperties = null;
                m_UiSaveLoad.SaveCheckboxEnabledWheelUpdate();
                m_UiSaveLoad.SaveLoadButtonEnabledSet();

                // Duplicate device recommended profile locally
                PCXmlFileWheelSettings.PwsRecommendedProfileDuplicateLocally(0, 0);

                m_UiSaveLoad.ProfileListBuild("");
                m_UiSaveLoad.CarListBuild();
                m_UiSaveLoad.ProfileToCarListBuild();
            }
            catch (Exception)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "EventWheelRemoved::Failed..");
            }
        }

        /// <summary>
        /// Stores the pedal and refreshes the lists and controls. There is no try block, unlike the
        /// wheel handlers, so a null DevicePedal throws to the caller. While a pedal is connected,
        /// its type takes precedence over the wheel's pedal type when saving and when checking
        /// devices.
        /// </summary>
        public void EventPedalArrived(ZalmevanDevicePedal DevicePedal)
        {
            m_DevicePedal = DevicePedal;
            m_UiSaveLoad.PedalDeviceProperties = m_DevicePedal.Properties;
            m_UiSaveLoad.IsDevicePedalPresent = true;
            m_UiSaveLoad.ProfileListBuild("");
            m_UiSaveLoad.CarListBuild();
            m_UiSaveLoad.ProfileToCarListBuild();
            m_UiSaveLoad.SaveCheckboxEnabledWheelUpdate();
            m_UiSaveLoad.SaveLoadButtonEnabledSet();
        }
        /// <summary>
        /// Clears the pedal and refreshes only the checkbox and button states; the lists are not
        /// rebuilt.
        /// </summary>
        public void EventPedalRemoved()
        {
            m_DevicePedal = null;
            m_UiSaveLoad.PedalDeviceProperties = null;
            m_UiSaveLoad.IsDevicePedalPresent = false;
            m_UiSaveLoad.SaveCheckboxEnabledWheelUpdate();
            m_UiSaveLoad.SaveLoadButtonEnabledSet();
        }
        /// <summary>
        /// Loads the game's default profile when a game starts, and returns at once if a default
        /// was already loaded in this session. The default is the file name stored for the game in
        /// the game config; when it is empty, only the mismatch display is refreshed. The features
        /// loaded follow the sections present in the file, not the UI checkboxes. Being async void,
        /// it returns to its caller at the first await.
        /// </summary>
        public async void EventGameDetected(int MajorId, int MinorId)
        {
            if (m_IsLoadedDefault)
                return;

            // The UI list selection and the manager are updated before any profile work, so both
            // follow the game even when it has no default.
            m_UiSaveLoad.GameListSelectedSet(MajorId.ToString(), MinorId.ToString());
            _CDALPManager.EventGameArrived(MajorId, MinorId);
#region Manage LED Game GSettings automatic loading
            PCXmlFileGameConfig Game = new PCXmlFileGameConfig();
            Game.Initialize();
            // The index points into the config's parallel lists; GameProfileList at that index
            // holds the default file name.
            int index = Game.GameIndexGet(MajorId, MinorId);

            // Load Default setting if defined for specific game
            string DefaultSetting = Game.GameProfileList[index];

            // Cleared here so CarLoad and CarLoadCDALP accept car-driven loads again after an
            // earlier EventGameRemoved.
            m_GameStopped = false;
            if (DefaultSetting == "")
            {
                m_UiSaveLoad.ActiveProfileGameMismatchUpdate();
                return;
            }

            string PreLoadBaseType = GameControlDll.BASE_TYPE.UNINITIALIZED.ToString();
            string PreLoadWheelType = GameControlDll.WHEEL_TYPE.UNINITIALIZED.ToString();
            string PreLoadSteeringWheelType = GameControlDll.STEERINGWHEEL_TYPE.UNINITIALIZED.ToString();
            string PreLoadPedalType = GameControlDll.PEDAL_TYPE.UNINITIALIZED.ToString();
            string PreLoadIsWheelRimAdvancedPaddleConnected = "False";
            string IsRecommended = "False";
            short ButtonLedType = GameControlDll.BUTTONLED_TYPE.UNINITIALIZED;

            // Profiles live in a folder named from the two ids. For example, major 4 and minor 9
            // give APPDATASETTINGSFOLDER\4_9.
            string GameSettingsDir = LogHelper.DIR.APPDATASETTINGSFOLDER + @"\" + MajorId.ToString() + "_" + MinorId.ToString();

            // Reads the device types recorded in the default profile. The UNINITIALIZED values
            // stay where the file lacks them.
            PCXmlFileWheelSettings.PreLoadDeviceInfo(@GameSettingsDir + @"\" + DefaultSetting, ref PreLoadBaseType, ref PreLoadWheelType,
                                                     ref PreLoadSteeringWheelType, ref PreLoadPedalType,
                                                     ref PreLoadIsWheelRimAdvancedPaddleConnected, ref IsRecommended, false);


            // With the mismatch warning setting off, the devices count as matching and no
            // comparison is made.
            bool _WithMismatchWarning = PCUiUserControlFlyoutSettings.Instance.DeviceMismatchWarningIsChecked;
            bool PreIsDevicesMatch = true;

            if (_WithMismatchWarning)
            {
                PreIsDevicesMatch = await PrivateIsDevicesMatchAutoLoad(PreLoadBaseType, PreLoadWheelType, PreLoadSteeringWheelType, PreLoadPedalType);
            }

            if (PreIsDevicesMatch)
            {
                try
                {
                    if (m_DeviceWheel != null)
                    {
                        ButtonLedType = m_DeviceWheel.Properties.ButtonLedType;
                    }
                }
                catch (Exception)
                {
                    LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "PCDeviceWheelSaveLoad::EventGameDetected m_Device NULL");
                }

                string profileFullPath = GameSettingsDir + @"\" + DefaultSetting;
                // Each feature loads only if its section exists. For example, a profile holding
                // only a rev LED section and a wheel base ITM section gives led and itm true and
                // the other three false.
                bool tuningMenu = PCXmlFileWheelSettings.PreLoadTuningMenu(@profileFullPath) != null;
                bool dynamicFfb = PCXmlFileWheelSettings.PreLoadDynamicFfb(@profileFullPath) != null;
                bool vibration = PCXmlFileWheelSettings.PreLoadVibration(@profileFullPath) != null;
                bool led = PCXmlFileWheelSettings.PreLoadLedDisplay(@profileFullPath) != null ||
                            PCXmlFileWheelSettings.PreLoadLedFlags(@profileFullPath) != null ||
                            PCXmlFileWheelSettings.PreLoadRevLed(@profileFullPath) != null ||
                            PCXmlFileWheelSettings.PreLoadRevLedBase(@profileFullPath) != null;
                bool itm = PCXmlFileWheelSettings.PreLoadWheelBaseITM(@profileFullPath) != null ||
                            PCXmlFileWheelSettings.PreLoadWheelRimITM(@profileFullPath) != null;


                PrivateLoad(GameSettingsDir, DefaultSetting, MajorId, MinorId,
                                            tuningMenu, dynamicFfb, vibration, led, itm, ButtonLedType);

                // After the load, the manager's record of the loaded profile is cleared and the
                // flags mark the default, not a car profile, as loaded.
                _CDALPManager.ClearLoadedProfile();
                m_UiSaveLoad.ProfileListBuild(System.IO.Path.GetFileNameWithoutExtension(DefaultSetting));
                m_IsLoadedDefault = true;
                m_IsLoaded = false;
            }
#endregion
        }
        /// <summary>
        /// Loads the profile bound to carId in the profile-to-car list, and does nothing when there
        /// is no binding or the game has stopped. With the mismatch warning off, the match result
        /// is read back from the per-user registry value DeviceMismatchOk, which
        /// PrivateIsDevicesMatchAutoLoad writes, so an earlier check decides. Features follow the
        /// sections in the bound file. A load records the profile as previous and marks a car
        /// profile as loaded.
        /// </summary>
        public async void CarLoad(int MajorId, int MinorId, string carId)
        {
            string ProfileName = GetProfileName(carId);
            if (ProfileName == null || m_GameStopped)
            {
                return;
            }

            m_UiSaveLoad.GameListSelectedSet(MajorId.ToString(), MinorId.ToString());

            #region Manage LED Game GSettings automatic loading
            PCXmlFileGameConfig Game = new PCXmlFileGameConfig();
            Game.Initialize();
            int index = Game.GameIndexGet(MajorId, MinorId);

            // Load Default setting if defined for specific game
            string DefaultSetting = Game.GameProfileList[index];

            string PreLoadBaseType = GameControlDll.BASE_TYPE.UNINITIALIZED.ToString();
            string PreLoadWheelType = GameControlDll.WHEEL_TYPE.UNINITIALIZED.ToString();
            string PreLoadSteeringWheelType = GameControlDll.STEERINGWHEEL_TYPE.UNINITIALIZED.ToString();
            string PreLoadPedalType = GameControlDll.PEDAL_TYPE.UNINITIALIZED.ToString();
            string PreLoadIsWheelRimAdvancedPaddleConnected = "False";
            string IsRecommended = "False";
            short ButtonLedType = GameControlDll.BUTTONLED_TYPE.UNINITIALIZED;


            string GameSettingsDir = LogHelper.DIR.APPDATASETTINGSFOLDER + @"\" + MajorId.ToString() + "_" + MinorId.ToString();

            PCXmlFileWheelSettings.PreLoadDeviceInfo(@GameSettingsDir + @"\" + ProfileName, ref PreLoadBaseType, ref PreLoadWheelType,
                                                     ref PreLoadSteeringWheelType, ref PreLoadPedalType,
                                                     ref PreLoadIsWheelRimAdvancedPaddleConnected, ref IsRecommended, false);

            bool _WithMismatchWarning = PCUiUserControlFlyoutSettings.Instance.DeviceMismatchWarningIsChecked;
            bool PreIsDevicesMatch = true;

            if (_WithMismatchWarning)
            {
                PreIsDevicesMatch = await PrivateIsDevicesMatchAutoLoad(PreLoadBaseType, PreLoadWheelType, PreLoadSteeringWheelType, PreLoadPedalType);
            }
            else
                PCUtilRegistry.GetRegistryValueCurrentUser(@"SOFTWARE\Welmenia\FanatecService\Settings", "DeviceMismatchOk", ref PreIsDevicesMatch);
            if (PreIsDevicesMatch)
            {
                try
                {
                    // There is no null test inside the try, so with no wheel the exception is
                    // caught and logged and ButtonLedType stays UNINITIALIZED.
                    ButtonLedType = m_DeviceWheel.Properties.ButtonLedType;
                }
                catch (Exception)
                {
                    LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "PCDeviceWheelSaveLoad::CarLoad m_Device NULL");
                }

                string profileFullPath = GameSettingsDir + @"\" + ProfileName;
                bool tuningMenu = PCXmlFileWheelSettings.PreLoadTuningMenu(@profileFullPath) != null;
                bool dynamicFfb = PCXmlFileWheelSettings.PreLoadDynamicFfb(@profileFullPath) != null;
                bool vibration = PCXmlFileWheelSettings.PreLoadVibration(@profileFullPath) != null;
                bool led = PCXmlFileWheelSettings.PreLoadLedDisplay(@profileFullPath) != null ||
                            PCXmlFileWheelSettings.PreLoadLedFlags(@profileFullPath) != null ||
                            PCXmlFileWheelSettings.PreLoadRevLed(@profileFullPath) != null ||
                            PCXmlFileWheelSettings.PreLoadRevLedBase(@profileFullPath) != null;
                bool itm = PCXmlFileWheelSettings.PreLoadWheelBaseITM(@profileFullPath) != null ||
                            PCXmlFileWheelSettings.PreLoadWheelRimITM(@profileFullPath) != null;

                if ((ProfileName == null && DefaultSetting == ""))
                {
                    return;
                }
                if ((ProfileName == null && DefaultSetting != ""))
                {
                    if (m_IsLoadedDefault == false)
                    {
                        PrivateLoad(GameSettingsDir, DefaultSetting, MajorId, MinorId,
                                            tuningMenu, dynamicFfb, vibration, led, itm, ButtonLedType);
                        m_UiSaveLoad.ProfileListBuild(System.IO.Path.GetFileNameWithoutExtension(DefaultSetting));
                        m_IsLoadedDefault = true;
                        m_IsLoaded = false;
                    }
                }
                else
                {
                    // The bound profile replaces whatever is active, and m_IsLoadedDefault is
                    // cleared so the state shows a car profile rather than the default.
                    PrivateLoad(GameSettingsDir, ProfileName, MajorId, MinorId,
                                tuningMenu, dynamicFfb, vibration, led, itm, ButtonLedType);
                    m_UiSaveLoad.ProfileListBuild(System.IO.Path.GetFileNameWithoutExtension(ProfileName));
                    m_PrevProfile = ProfileName;
                    m_PrevProfileLong = ProfileName;
                    m_IsLoadedDefault = false;
                    m_IsLoaded = true;
                }

            }
            #endregion
        }
        /// <summary>
        /// Loads a profile that the telemetry loop chose by name. It takes the same steps as
        /// CarLoad but makes no device check, and LED loading is turned off in two cases. After a
        /// load it reports the name to the manager, so the manager's change detection treats it as
        /// current.
        /// </summary>
        public async void CarLoadCDALP(int MajorId, int MinorId, string ProfileName, bool isCarPresetAvailable)
        {
            if (ProfileName == null || m_GameStopped)
            {
                return;
            }

            m_UiSaveLoad.GameListSelectedSet(MajorId.ToString(), MinorId.ToString());

            #region Manage LED Game GSettings automatic loading
            PCXmlFileGameConfig Game = new PCXmlFileGameConfig();
            Game.Initialize();
            int index = Game.GameIndexGet(MajorId, MinorId);

            // Load Default setting if defined for specific game
            string DefaultSetting = Game.GameProfileList[index];

            string PreLoadBaseType = GameControlDll.BASE_TYPE.UNINITIALIZED.ToString();
            string PreLoadWheelType = GameControlDll.WHEEL_TYPE.UNINITIALIZED.ToString();
            string PreLoadSteeringWheelType = GameControlDll.STEERINGWHEEL_TYPE.UNINITIALIZED.ToString();
            string PreLoadPedalType = GameControlDll.PEDAL_TYPE.UNINITIALIZED.ToString();
            string PreLoadIsWheelRimAdvancedPaddleConnected = "False";
            string IsRecommended = "False";
            short ButtonLedType = GameControlDll.BUTTONLED_TYPE.UNINITIALIZED;


            string GameSettingsDir = LogHelper.DIR.APPDATASETTINGSFOLDER + @"\" + MajorId.ToString() + "_" + MinorId.ToString();

            PCXmlFileWheelSettings.PreLoadDeviceInfo(@GameSettingsDir + @"\" + ProfileName, ref PreLoadBaseType, ref PreLoadWheelType,
                                                     ref PreLoadSteeringWheelType, ref PreLoadPedalType,
                                                     ref PreLoadIsWheelRimAdvancedPaddleConnected, ref IsRecommended, false);

            try
            {
                if(m_DeviceWheel != null)
                {
                    ButtonLedType = m_DeviceWheel.Properties.ButtonLedType;
                }
            }
            catch (Exception)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "PCDeviceWheelSaveLoad::CarLoadCDALP m_Device NULL");
            }

            string profileFullPath = GameSettingsDir + @"\" + ProfileName;
            bool tuningMenu = PCXmlFileWheelSettings.PreLoadTuningMenu(@profileFullPath) != null;
            bool dynamicFfb = PCXmlFileWheelSettings.PreLoadDynamicFfb(@profileFullPath) != null;
            bool vibration = PCXmlFileWheelSettings.PreLoadVibration(@profileFullPath) != null;
            bool led = PCXmlFileWheelSettings.PreLoadLedDisplay(@profileFullPath) != null ||
                        PCXmlFileWheelSettings.PreLoadLedFlags(@profileFullPath) != null ||
                        PCXmlFileWheelSettings.PreLoadRevLed(@profileFullPath) != null ||
                        PCXmlFileWheelSettings.PreLoadRevLedBase(@profileFullPath) != null;
            bool itm = PCXmlFileWheelSettings.PreLoadWheelBaseITM(@profileFullPath) != null ||
                        PCXmlFileWheelSettings.PreLoadWheelRimITM(@profileFullPath) != null;

            // Disable hardware led and display led if display output is off, or if LED priority is set and a car preset is available
            if (!GameControlMain.IsDisplayOutputEnabled || ((GameControlMain.IsDisplayOutputEnabled && GameControlMain.PrioLedOutput) & isCarPresetAvailable))
            {
                led = false;
                ButtonLedType = 0;
            }

            // Disable hardware led and display led if Active game is not known from software (Auto set profile feature do not exist for games not natively implemented)
            if (!GameControlMain.ActiveGameHardWareSupportEnabled)
            {
                led = false;
                ButtonLedType = 0;
            }

            if ((ProfileName == null && DefaultSetting == ""))
            {
                return;
            }
            if ((ProfileName == null && DefaultSetting != ""))
            {
                if (m_IsLoadedDefault == false)
                {
                    PrivateLoad(GameSettingsDir, DefaultSetting, MajorId, MinorId,
                                        tuningMenu, dynamicFfb, vibration, led, itm, ButtonLedType);
                    m_UiSaveLoad.ProfileListBuild(System.IO.Path.GetFileNameWithoutExtension(DefaultSetting));
                    m_IsLoadedDefault = true;
                    m_IsLoaded = false;
                }
            }
            else
            {
                PrivateLoad(GameSettingsDir, ProfileName, MajorId, MinorId,
                            tuningMenu, dynamicFfb, vibration, led, itm, ButtonLedType);
                m_UiSaveLoad.ProfileListBuild(System.IO.Path.GetFileNameWithoutExtension(ProfileName));
                m_PrevProfile = ProfileName;
                m_PrevProfileLong = ProfileName;
                m_IsLoadedDefault = false;
                m_IsLoaded = true;

                // Tells the manager which profile is now loaded; only the branch that loads by
                // name reports it.
                _CDALPManager.ProfileLoaded(ProfileName);
            }
            #endregion
        }

        /// <summary>
        /// Searches the profile-to-car list for the car id as a string. The first item with a null
        /// id ends the search, so bindings after it are never found. Returns null when nothing
        /// matches, which CarLoad reads as no binding.
        /// </summary>
        private string GetProfileName(string carId)
        {
            string Result = null;
            foreach (ProfileListItem profileCar in m_UiSaveLoad.ProfileCarList)
            {
                if (profileCar.ProfileListItemId == null)
                {
                    break;
                }
                if (profileCar.ProfileListItemId.ToString() == carId)
                {
                    Result = profileCar.ProfileListItemProfileName.ToString();
                    break;
                }
            }
            return Result;
        }
        /// <summary>
        /// Maps a car id to its display name from the standard car list only; custom cars are not
        /// searched and an unknown id gives null. The lock on the CarList object serializes this
        /// with GetCarName and with any other code that locks the same list.
        /// </summary>
        public string GetFriendlyCarName(string carName)
        {
            lock (m_UiSaveLoad.CarList)
            {
                string friendlyCarName = null;
                foreach (CarListItem carItem in m_UiSaveLoad.CarList)
                {
                    if (carItem.CarListItemId == carName)
                    {
                        friendlyCarName = carItem.CarListItemCarName;
                        break;
                    }
                }
                return friendlyCarName;
            }
        }
        /// <summary>
        /// Resets all per-game state when the game process ends. The ids come from the last
        /// telemetry values, the manager is told the process stopped, and CarLoad runs with an
        /// empty car id, so it loads only if a binding has an empty id string. m_GameStopped is set
        /// last and blocks car loads until EventGameDetected clears it.
        /// </summary>
        public void EventGameRemoved()
        {
            m_IsLoadedDefault = false;

            int MajorId = -1;
            int MinorId = -1;
            string carId = "";

            m_TelemetryDataJsonShared.DataGet("Major", ref MajorId);
            m_TelemetryDataJsonShared.DataGet("Minor", ref MinorId);

            _CDALPManager.EventGameProcessStopped();
            // CarLoad is async void and runs synchronously up to its first await, so its
            // m_GameStopped test happens before the flag is set below.
            CarLoad(MajorId, MinorId, carId);

            m_UiSaveLoad.ActiveProfileGameMismatchUpdate();
            m_UiSaveLoad.ButtonDetectCarEnabled = false;
            m_UiSaveLoad.CurrentCar = "Detect custom car";
            m_currentCarId = null;
            m_currentCarName = null;
            m_PrevCarId = null;
            m_PrevProfile = null;
            m_prevGame = null;
            m_currentRunningGame = "UNDEFINED";
            m_currentSelectedGameListItem = "UNDEFINED";
            IsACCurrentGame = false;
            IsACCCurrentGame = false;
            IsAMS2CurrentGame = false;
            IsF12021CurrentGame = false;
            IsF122CurrentGame = false;
            IsF123CurrentGame = false;
            IsF124CurrentGame = false;
            IsF125CurrentGame = false;
            IsiRacingCurrentGame = false;
            IsR3ECurrentGame = false;
            IsrF2CurrentGame = false;
            IsLMUCurrentGame = false;
            IsWRC23CurrentGame = false;
            IsFMCurrentGame = false;
            m_GameStopped = true;
            m_CustomCar = false;
        }
        /// <summary>
        /// Enables the button in detect mode. When a car name is given, the label offers to add
        /// that car instead. m_currentCarName is cleared in both cases.
        /// </summary>
        private void SetDetectAndBindButtonToDetectState(string CarName = "")
        {
            if (0 == CarName.Length)
            {
                m_UiSaveLoad.CurrentCar = "Detect custom car";
            }
            else
            {
                m_UiSaveLoad.CurrentCar = "Add current car [" + CarName + "] to profile";
            }
            m_UiSaveLoad.ButtonDetectCarEnabled = true;
            m_currentCarName = null;
        }
        /// <summary>
        /// Detect mode with the button disabled, used when the running game has no custom-car
        /// support.
        /// </summary>
        private void SetDetectAndBindButtonToDetectDeactivateState()
        {
            m_UiSaveLoad.CurrentCar = "Detect custom car";
            m_UiSaveLoad.ButtonDetectCarEnabled = false;
            m_currentCarName = null;
        }
        /// <summary>
        /// Picks one of four button states on each telemetry frame. The button is disabled when the
        /// game is not running, no car id is known, the list selection differs from the running
        /// game, or the car is already bound to the selected profile. Otherwise, a known car name
        /// enables binding, an unknown car enables detection for games with custom cars, and any
        /// other case shows detection disabled.
        /// </summary>
        private void SetDetectAndBindButton(bool IsGameRunning, string CarId, string CarIdLong)
        {
            // The single | operators evaluate every operand, so IsCarAlreadyBound, with its side
            // effect on the button, runs on every call even when an earlier test already disables
            // it.
            bool IsDisabled = (false == IsGameRunning) |
                              (CarId == "") |
                              (m_currentSelectedGameListItem != m_currentRunningGame) |
                              IsCarAlreadyBound(CarId, CarIdLong);
            string CarName = GetCarName(CarId, CarIdLong);
            if (true == IsDisabled)
            {
                SetDetectAndBindButtonToBindDisabledState(CarName);
            }
            else if (CarName != string.Empty)
            {
                SetDetectAndBindButtonToBindEnabledState(CarName);
            }
            else if (IsGameCustomCarSupporting() == true)
            {
                SetDetectAndBindButtonToDetectState(CarName);
            }
            else
            {
                SetDetectAndBindButtonToDetectDeactivateState();
            }
        }
        /// <summary>
        /// Custom cars are offered only for the running game codes "AC", "AMS2" and "rF2". The test
        /// uses m_currentRunningGame, not the list selection.
        /// </summary>
        private bool IsGameCustomCarSupporting()
        {
            if (m_currentRunningGame == "AC")
                return true;
            else if (m_currentRunningGame == "AMS2")
                return true;
            else if (m_currentRunningGame == "rF2")
                return true;
            else
                return false;
        }
        /// <summary>
        /// With no name, the label offers to add the current car without naming it.
        /// </summary>
        private void SetDetectAndBindButtonToBindDisabledState(string CarName = "")
        {
            if (CarName == "")
            {
                m_UiSaveLoad.CurrentCar = "Add current car to profile";
            }
            else
            {
                m_UiSaveLoad.CurrentCar = "Add current car [" + CarName + "] to profile";
            }

            m_UiSaveLoad.ButtonDetectCarEnabled = false;
            m_currentCarName = null;
        }
        /// <summary>
        /// The only state that records the car name; the other states clear it. m_currentCarName
        /// therefore holds a name only while binding is offered.
        /// </summary>
        private void SetDetectAndBindButtonToBindEnabledState(string CarName)
        {
            m_UiSaveLoad.CurrentCar = "Add current car [" + CarName + "] to profile";
            m_UiSaveLoad.ButtonDetectCarEnabled = true;
            m_currentCarName = CarName;
        }
        /// <summary>
        /// Looks up a display name: the short id in the standard car list first, then the long id
        /// in the custom list. An empty short id returns an empty string before either search, and
        /// so does no match. SetDetectAndBindButton reads that empty string as an unknown car.
        /// </summary>
        private string GetCarName(string CarId, string CarIdLong)
        {
            lock (m_UiSaveLoad.CarList)
            {
                if (CarId == "")
                {
                    return "";
                }
                foreach (CarListItem car in m_UiSaveLoad.CarList)
                {
                    if (CarId == car.CarListItemId)
                    {
                        return car.CarListItemCarName;
                    }
                }
                foreach (CarListItem car in m_UiSaveLoad.CarListCustom)
                {
                    if (CarIdLong == car.CarListItemId)
                    {
                        return car.CarListItemCarName;
                    }
                }
                return "";
            }
        }
        /// <summary>
        /// Compares the expected ids with the telemetry's Major and Minor values and records the
        /// game code on a match; a miss leaves m_currentRunningGame as it was. For example,
        /// telemetry 4 and 9 match only the call with "F1", 4, 9, which sets the code to "F1" and
        /// returns true.
        /// </summary>
        private bool DetectCurrentGame(string game, int majorId, int minorId = 0)
        {
            int idMajorId = -1;
            int idMinorId = -1;

            m_TelemetryDataJsonShared.DataGet("Major", ref idMajorId);
            m_TelemetryDataJsonShared.DataGet("Minor", ref idMinorId);

            if (majorId == idMajorId && minorId == idMinorId)
            {
                m_currentRunningGame = game;
                return true;
            }
            return false;
        }
        /// <summary>
        /// The same test against the ids of the UI list's selected item. Those ids are strings, so
        /// the ints are formatted before comparing. A null GameListSelectedItem throws into the
        /// telemetry handler's catch.
        /// </summary>
        private bool DetectCurrentGameListItem(string game, int majorId, int minorId = 0)
        {
            if (m_UiSaveLoad.GameListSelectedItem.GameListItemMajorId == majorId.ToString() &&
                m_UiSaveLoad.GameListSelectedItem.GameListItemMinorId == minorId.ToString())
            {
                m_currentSelectedGameListItem = game;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the manager's car-to-profile list from the UI. First, it points the UI game list
        /// at the game marked active among the available games, if that title is listed, and
        /// rebuilds the profile-to-car list for it. A failure there is logged, and the list is
        /// built from whatever the UI holds. Null entries are skipped.
        /// </summary>
        private List<CDALPItem> FromProfileList()
        {
            try
            {
                if (PCUiUserControlListboxGames.Instance.AvailableGameList.Any(x => x.IsActive == true))
                {
                    if (m_UiSaveLoad.GameList.Any(x => x.GameListItemTitle == PCUiUserControlListboxGames.Instance.AvailableGameList.FirstOrDefault(a => a.IsActive == true).Name))
                    {
                        m_UiSaveLoad.GameListSelectedItem = m_UiSaveLoad.GameList.FirstOrDefault(x => x.GameListItemTitle == PCUiUserControlListboxGames.Instance.AvailableGameList.FirstOrDefault(a => a.IsActive == true).Name);
                        m_UiSaveLoad.ProfileToCarListBuild();
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "FromProfileList Failed to update profile " + e.Message.ToString());
            }

            List <CDALPItem> cdcarprofileList = new List<CDALPItem>();
            foreach (ProfileListItem profileCar in m_UiSaveLoad.ProfileCarList)
            {
                if (profileCar != null)
                {
                    cdcarprofileList.Add(new CDALPItem(profileCar.ProfileListItemId, profileCar.ProfileListItemProfileName));
                }
            }
            return cdcarprofileList;
        }

        /// <summary>
        /// Checks the selected profile's bound car ids against both the short and the long id. A
        /// hit also disables the bind button. With no profile selected, it returns false.
        /// </summary>
        private bool IsCarAlreadyBound(string CarId, string CarIdLong)
        {
            var selectedItem = m_UiSaveLoad.SettingsListSelectedItem;
            if (null == selectedItem) return false;

            foreach (var boundCarId in selectedItem.SettingListItemBoundCarsId)
            {
                if (boundCarId == CarId || boundCarId == CarIdLong)
                {
                    m_UiSaveLoad.ButtonDetectCarEnabled = false;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Runs once per telemetry frame, in this order: copy the car ids to the UI, detect the
        /// running and selected games, update the default, refresh the manager's profile list,
        /// apply any car preset, let the manager choose and load a profile, publish the LED status,
        /// then set the bind button. Any exception ends the frame early and is logged.
        /// </summary>
        public void EventTelemetryDataReady()
        {
            try
            {
                GTData _GTDataCurrent;

                if (null == m_TelemetryDataJsonShared)
                    return;

                // Get the current frame data from jSon
                _GTDataCurrent = m_TelemetryDataJsonShared.GetGameTelemetryData();

                // Get the difference of data between current and previous frame
                GTDataInfo GameTelemetryData = new GTDataInfo(_GTDataCurrent, _GTDataPrevios);
                string CarIdCurrent ="";
                string CarIdLongCurrent = "";

                //Retrieve car log current frame
                m_TelemetryDataJsonShared.DataGet("CarId", ref CarIdCurrent);
                m_UiSaveLoad.CarId = CarIdCurrent;
                m_TelemetryDataJsonShared.DataGet("CarIdLong", ref CarIdLongCurrent);
                m_UiSaveLoad.CarIdLong = CarIdLongCurrent;

                // Detect current Game
                if (m_prevGame != m_currentRunningGame)
                {
                    IsACCurrentGame = DetectCurrentGame("AC", 0, 0);
                    IsACCCurrentGame = DetectCurrentGame("ACC", 0, 1);
                    IsAMS2CurrentGame = DetectCurrentGame("AMS2", 1, 1);
                    IsF12021CurrentGame = DetectCurrentGame("F1", 4, 7);
                    IsF122CurrentGame = DetectCurrentGame("F1", 4, 8);
                    IsF123CurrentGame = DetectCurrentGame("F1", 4, 9);
                    IsF124CurrentGame = DetectCurrentGame("F1", 4, 10);
                    IsF125CurrentGame = DetectCurrentGame("F1", 4, 11);
                    IsiRacingCurrentGame = DetectCurrentGame("iRacing", 5, 0);
                    IsR3ECurrentGame = DetectCurrentGame("R3E", 10, 0);
                    IsrF2CurrentGame = DetectCurrentGame("rF2", 11, 1);
                    IsLMUCurrentGame = DetectCurrentGame("LMU", 11, 2);
                    IsWRC23CurrentGame = DetectCurrentGame("WRC", 16, 0);
                    IsFMCurrentGame = DetectCurrentGame("MF", 17, 0);


                    if (m_GameStopped == false)
                    { 
                        m_prevGame = m_currentRunningGame;
                    }
                }

                // Detect selected game on List
                IsAcCurrentGameList = DetectCurrentGameListItem("AC", 0, 0);
                IsACCCurrentGameList = DetectCurrentGameListItem("ACC", 0, 1);
                IsAMS2CurrentGameList = DetectCurrentGameListItem("AMS2", 1, 1);
                IsF12021CurrentGameList = DetectCurrentGameListItem("F1", 4, 7);
                IsF122CurrentGameList = DetectCurrentGameListItem("F1", 4, 8);
                IsF123CurrentGameList = DetectCurrentGameListItem("F1", 4, 9);
                IsF124CurrentGameList = DetectCurrentGameListItem("F1", 4, 10);
                IsF125CurrentGameList = DetectCurrentGameListItem("F1", 4, 11);
                IsiRacingCurrentGameList = DetectCurrentGameListItem("iRacing", 5, 0);
                IsR3ECurrentGameList = DetectCurrentGameListItem("R3E", 10, 0);
                IsrF2CurrentGameList = DetectCurrentGameListItem("rF2", 11, 1);
                IsLMUCurrentGameList = DetectCurrentGameListItem("LMU", 11, 2);
                IsWRC23CurrentGameList = DetectCurrentGameListItem("WRC", 16, 0);
                IsFMCurrentGameList = DetectCurrentGameListItem("MF", 17, 0);

                // Applies a pending static SelectedProfileFileName once with the telemetry ids,
                // unless it already is that game's default, then clears it.
                if (!string.IsNullOrEmpty(SelectedProfileFileName) && m_UiSaveLoad.DefaultSettingGet(GameTelemetryData.Major.ToString(), GameTelemetryData.Minor.ToString()) != SelectedProfileFileName)
                {
                    PrivateSetAsDefault(GameTelemetryData.Major, GameTelemetryData.Minor);
                    SelectedProfileFileName = string.Empty;
                }

                _CDALPManager.SetProfileList(FromProfileList());
                bool isCarPresetAvailable = false;

                // If (Active Profile LED flag active and HW supported)
                if (GameControlMain.IsDisplayOutputEnabled && GameControlMain.ActiveGameHardWareSupportEnabled && GameControlMain.PrioLedOutput)
                {
                    // Check if started game has preset <carnaame>.pws available > disable game LED
                    isCarPresetAvailable = SetProfileBasedOnCarID(GameTelemetryData, CarIdCurrent, CarIdLongCurrent);
                }

                if (_CDALPManager.SupportsGame)
                {
                    _CDALPManager.EventDataArrived(GameTelemetryData);

                    // A profile change reported by the manager takes precedence. Otherwise a car
                    // binding loads only when it names a profile other than the last one loaded,
                    // so the same car over many frames loads once. RefreshCurrentLoadedProfiles
                    // clears that memory to force a reload.
                    var changedProfileName = _CDALPManager.ProfileChangeDetect();
                    if (changedProfileName != "")
                    {
                        CarLoadCDALP(GameTelemetryData.Major, GameTelemetryData.Minor, changedProfileName, isCarPresetAvailable);
                    }
                    else if (_CDALPManager.PrivateHasCarProfile(CarIdCurrent, CarIdLongCurrent))
                    {
                        string profileName = _CDALPManager.PrivateProfilNameGet(CarIdCurrent, CarIdLongCurrent);

                        if (_CDALPManager._LastLoadedProfile != profileName)
                        {
                            CarLoadCDALP(GameTelemetryData.Major, GameTelemetryData.Minor, profileName, isCarPresetAvailable);
                            _CDALPManager._LastLoadedProfile = profileName;
                        }
                    }

                    // Current LED Status (led profile loaded, server is connect, given led profile is empty)
                    int status = isCarPresetAvailable == true ? 3 : 2;
                    // Status is 3 with a car preset and 2 without. It becomes 4 when output is
                    // enabled, there is no preset, and the active profile model has a blank name.
                    // For example, output on, no preset and a whitespace-only name give 4; a found
                    // preset gives 3 in every case.
                    if (GameControlMain.IsDisplayOutputEnabled == true &&
                       isCarPresetAvailable == false &&
                       PCUiUserControlTabSaveLoad.Instance != null &&
                       PCUiUserControlTabSaveLoad.Instance.GetActiveProfileModel() != null &&
                       string.IsNullOrWhiteSpace(PCUiUserControlTabSaveLoad.Instance.GetActiveProfileModel().ProfileName))
                    {
                        status = 4;
                    }

                    PublishLEDStatus(status);
                    // The bind button follows the manager's view of whether the game runs and of
                    // the current car ids, not the ids read above.
                    SetDetectAndBindButton(_CDALPManager.IsGameRunning, _CDALPManager.CarId, _CDALPManager.CarIdLong);
                    _GTDataPrevios = _GTDataCurrent;
                }
                else
                {
                    // Games the manager does not support get the disabled bind state and skip
                    // status publishing and the frame history update.
                    SetDetectAndBindButtonToBindDisabledState();
                }
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "EventTelemetryDataReady Failed " + e.Message.ToString());
            }
        }

        // Select profile to load based on connection with Car ID and Car Id Long of the given game - RETURN true if car preset available
        private bool SetProfileBasedOnCarID(GTDataInfo GTData, string CarId, string CarIdLong)
        {
            bool carPresetAvailable = false;
            try
            {
                // Refreshed on every call, before the early return, so CarSelected follows the car
                // even when the preset does not change.
                CarSelected = GetCarName(CarId, CarIdLong);

                string pwsFileName = string.Empty;
                // Get the car name PWS filename if exist -> 0 file name or empty if not available >> Clear full profile filename
                string profileToLoad = PCXmlFileWheelSettings.PwsRecommendedCarProfileLocally(GTData.Major, GTData.Minor, CarId, ref pwsFileName);

                carPresetAvailable = false == string.IsNullOrWhiteSpace(profileToLoad);

                // Avoid to recall the same profile
                if (CarProfilePath == pwsFileName)
                {
                    return carPresetAvailable;
                }
                // Stored before applying, so a preset that throws while being applied is not
                // retried on later frames with the same file name.
                CarProfilePath = pwsFileName;

                // Apply the car preset profile
                UpdateProfileBasedonCurrentSettings(profileToLoad, GTData.Major, GTData.Minor, false, true);
            }
            catch (Exception e)
            {
                carPresetAvailable = false;
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "PCDeviceWheelSaveLoad::SetProfileBasedOnCarID Failed " + e.Message.ToString());
            }
            return carPresetAvailable;
        }

        /// <summary>
        /// Forgets the manager's last loaded profile so that the next telemetry frame reloads the
        /// car's bound profile even if it is unchanged. Errors are ignored.
        /// </summary>
        public void RefreshCurrentLoadedProfiles()
        {
            try
            {
                if(_CDALPManager != null)
                {
                    _CDALPManager._LastLoadedProfile = string.Empty;
                }
            }
            catch (Exception) {}
        }

        /// <summary>
        /// Builds a feature aggregation from a profile and hands it to the wheel thread's profile
        /// handler. With isCarProfileSelection, the first argument is XML text and only LED
        /// sections are taken. Otherwise it is a file path, and tuning, vibration, dynamic FFB and
        /// ITM are taken as well. A blank argument does nothing, while malformed XML or an
        /// unreadable file makes XDocument throw.
        /// </summary>
        public void UpdateProfileBasedonCurrentSettings(string filePath, int majorID, int minorId, bool isRecommended, bool isCarProfileSelection)
        {
            // No action if empty filename
            if( string.IsNullOrWhiteSpace(filePath) )
                return;

            // Open the pws XML resource or Parse text resource
            XDocument doc = isCarProfileSelection == true ? XDocument.Parse(filePath) : XDocument.Load(@filePath);
            // All seven slots start null and are filled only for sections found, so missing
            // sections reach the handler as null.
            FeaturePropertyAggregation CopyList = new FeaturePropertyAggregation(null, null, null, null, null, null, null);

            if (doc.Root != null)
            {
                FeaturePropertyUtilXML utilXML = new FeaturePropertyUtilXML();

                // Set the XML root
                utilXML.SetXMLRoot(doc.Root);

                // LED feature implementation
                FPButtonLedProfile getButtonLEDs = utilXML.ButtonLedProfileLoad();
                if (getButtonLEDs != null)
                {
                    // Button, display and flag LED profiles are stamped with the game ids; the two
                    // rev LED profiles are not.
                    getButtonLEDs.SetGameId(majorID, minorId);
                    CopyList.ButtonLedProfileCopySet = getButtonLEDs;
                }

                DisplayLedProfile getDisplayLed = utilXML.DisplayLedProfileLoad();
                if (getDisplayLed != null)
                {
                    getDisplayLed.SetGameId(majorID, minorId);
                    CopyList.DisplayLedCopySet = getDisplayLed;
                }

                FlagLedsProfile getFlaglEDs = utilXML.FlagLedsLoad();
                if (getFlaglEDs != null)
                {
                    getFlaglEDs.SetGameId(majorID, minorId);
                    CopyList.FlagLedCopySet = getFlaglEDs;
                }

                // Led Type: Wheel Setting profile
                RevLedProfile getRevLEDWheel = utilXML.RevLedProfileLoad("RevLedProfileWheel");
                if (getRevLEDWheel != null)
                {
                    CopyList.RevLedWheelCopySet = getRevLEDWheel;
                }

                // Led Type: Platform Profile
                RevLedProfile getRevLEDBase = utilXML.RevLedProfileLoad("RevLedProfileBase");
                if (getRevLEDBase != null)
                {
                    CopyList.RevLedBaseCopySet = getRevLEDBase;
                }


                // Tuning
                if (!isCarProfileSelection)
                {
                    // Recommended profiles keep their tuning under the TuningMenu element and user
                    // profiles under TuningMenuProfile.
                    FeaturePropertyTuningMenu tuningMenu = utilXML.TuningMenuLoad(isRecommended == true ? "TuningMenu" : "TuningMenuProfile");
                    if (null != tuningMenu)
                    {
                        CopyList.TuningMenuCopySet = tuningMenu;
                    }
                }

                if (!isCarProfileSelection)
                {
                    VibrationProfile getVibration = utilXML.VibrationProfileLoad();
                    if (getVibration != null)
                    {
                        CopyList.VibrationCopySet = getVibration;
                    }

                    // Dynamic FFB
                    FeaturePropertyDynamicFFB dynamicFFB = utilXML.FFBProfileLoad();
                    if (dynamicFFB != null)
                    {
                        CopyList.DynamicFFBCopySet = dynamicFFB;
                    }

                    // ITM
                    ITMProfile getITMProfile = utilXML.ITMProfileLoad();
                    if (getITMProfile != null)
                    {
                        CopyList.ITMProfileCopySet = getITMProfile;
                    }

                    // Also mirrors the ITM enabled state into the ITM view model when the wheel
                    // thread and that view model both exist.
                    if (getITMProfile != null && PCThreadDeviceWheelMain.Instance != null && PCThreadDeviceWheelMain.Instance._ViewModelITM != null)
                    {
                        PCThreadDeviceWheelMain.Instance._ViewModelITM.PrivateItmEnabledCheck(getITMProfile.IsEnabled);
                    }
                }
                PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertySet(CopyList);
            }
        }

        /// <summary>
        /// Runs when the UI game selection changes. It puts the bind button into its disabled state
        /// until the next telemetry frame recomputes it.
        /// </summary>
        private async void PrivateGameSelectionChanged()
        {
            int MajorId = -1;
            int MinorId = -1;
            m_TelemetryDataJsonShared.DataGet("Major", ref MajorId);
            m_TelemetryDataJsonShared.DataGet("Minor", ref MinorId);
            SetDetectAndBindButtonToBindDisabledState();
        }

        /// <summary>
        /// Saves the current settings under the text box name. On success, it loads that file back
        /// with the load checkboxes so the devices and the active profile reflect what was written.
        /// The list is then rebuilt around the saved name whether or not the save worked.
        /// </summary>
        public void PrivateTrySave()
        {
            bool IsInValidFileName = PCUtilDirectoriesAndFiles.FileNameValid(m_UiSaveLoad.TextboxFileName);

            string fullpath = m_UiSaveLoad.GameSettingsDir + @"\" + m_UiSaveLoad.TextboxFileNameWithExtension;
            var originalFileName = m_UiSaveLoad.TextboxFileNameWithExtension;
            bool IsOverridenFileName = true;
            
            if (System.IO.File.Exists(fullpath))
            {
                originalFileName = System.IO.Path.GetFileNameWithoutExtension(fullpath);
            }

            // The && chain stops at the first false, so PrivateSave runs only for a name that
            // passes FileNameValid.
            if (IsInValidFileName && IsOverridenFileName && PrivateSave())
            {
                short ButtonLedType = GameControlDll.BUTTONLED_TYPE.UNINITIALIZED;
                try
                {
                    if (m_DeviceWheel != null)
                    {
                        ButtonLedType = m_DeviceWheel.Properties.ButtonLedType;
                    }
                }
                catch (Exception)
                {
                    LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "PCDeviceWheelSaveLoad::PrivateTrySave m_Device NULL");
                }

                // The tab keeps the game ids as strings; Convert.ToInt32 gives 0 for null and
                // throws FormatException for non-numeric text.
                PrivateLoad(m_UiSaveLoad.GameSettingsDir, m_UiSaveLoad.TextboxFileNameWithExtension, Convert.ToInt32(m_UiSaveLoad.GameMajorId), Convert.ToInt32(m_UiSaveLoad.GameMinorId),
                    m_UiSaveLoad.CheckboxIsTuningMenuLoadChecked,
                    m_UiSaveLoad.CheckboxIsDynamicFfbLoadChecked,
                    m_UiSaveLoad.CheckboxIsVibrationLoadChecked,
                    m_UiSaveLoad.CheckboxIsLedLoadChecked,
                    m_UiSaveLoad.CheckboxIsItmLoadChecked,
                    ButtonLedType);
            }
            
            m_UiSaveLoad.ProfileListBuild(System.IO.Path.GetFileNameWithoutExtension(originalFileName));
        }
        /// <summary>
        /// Adds the running car to the game's custom car list. Ids pass through filterContent, and
        /// for IsrF2CurrentGame the filtered long id serves as both id and name. The existing list
        /// is rewritten without any entry sharing the new filtered id before the car is appended,
        /// so adding a car again replaces it instead of duplicating it. The dialog singleton
        /// carries the id and name between the two steps.
        /// </summary>
        private async void PrivateTrySaveCustomCarsList()
        {
            if (m_UiSaveLoad.CarId == null || m_UiSaveLoad.GameMajorId == null || m_UiSaveLoad.GameMinorId == null)
            {
                return;
            }
            // The display name defaults to the unfiltered car id.
            m_UiSaveLoad.CarName = m_UiSaveLoad.CarId;

            string CarId = m_UiSaveLoad.CarId;
            string CarIdLong = m_UiSaveLoad.CarIdLong;
            string CarIdFiltered = filterContent(CarId);
            string CarIdLongFiltered = filterContent(CarIdLong);
            string CarName = m_UiSaveLoad.CarName;
            string GameMajorId = m_UiSaveLoad.GameMajorId;
            string GameMinorId = m_UiSaveLoad.GameMinorId;
            if (IsrF2CurrentGame)
            {
                CarId = CarIdLong;
                CarIdFiltered = CarIdLongFiltered;
                CarName = CarIdLongFiltered;
            }

            PCUserControlDialogAddCustomCar.Instance.CarId = CarId;
            PCUserControlDialogAddCustomCar.Instance.CarIdFiltered = CarIdFiltered;
            PCUserControlDialogAddCustomCar.Instance.CarName = CarName;

            ObservableCollection<PCUiUserControlTabSaveLoad.CarListItem> carListCustom = new ObservableCollection<PCUiUserControlTabSaveLoad.CarListItem>();

            foreach (var car in m_UiSaveLoad.CarListCustom)
            {
                PCUiUserControlTabSaveLoad.CarListItem carItemCustom = new PCUiUserControlTabSaveLoad.CarListItem();
                if (car.CarListItemId != CarIdFiltered)
                {
                    string CarListItemId = car.CarListItemId;
                    string CarListItemCarName = car.CarListItemCarName;

                    if (CarListItemId != null && CarListItemCarName != null)
                    {
                        carItemCustom = new PCUiUserControlTabSaveLoad.CarListItem(CarListItemId, CarListItemCarName, false, false);
                        carListCustom.Add(carItemCustom);
                    }
                }
            }

            //Add Custom car
            string l_CarIdFiltered = PCUserControlDialogAddCustomCar.Instance.CarIdFiltered;
            string l_CarName = PCUserControlDialogAddCustomCar.Instance.CarName;

            //add carsList to ObservableCollection
            PCUiUserControlTabSaveLoad.CarListItem carItem = new PCUiUserControlTabSaveLoad.CarListItem();
            carItem = new PCUiUserControlTabSaveLoad.CarListItem(l_CarIdFiltered, l_CarName, false, false);
            carListCustom.Add(carItem);

            //save the carsList as XML
            string message = "";
            PCXmlFileWheelSettings.SaveCarsListCustomAdd(carListCustom, GameMajorId, GameMinorId, ref message);
            m_UiSaveLoad.CarListBuild();
        }
        /// <summary>
        /// Turns each character in the class into a space, then removes all whitespace. For
        /// example, "abc-1 (x)" becomes "abc 1  x " and then "abc1x". Underscores and dots are
        /// kept. A null argument makes Regex.Replace throw ArgumentNullException.
        /// </summary>
        static string filterContent(string content)
        {
            string pattern = @"[\~#%&*{}()/:<>?|""-]";
            string replacement = " ";
            Regex regexPattern = new Regex(pattern);
            string result = regexPattern.Replace(content, replacement);
            return Regex.Replace(result, @"\s+", "");
        }

        /// <summary>
        /// Binds the car selected in the UI car list to the selected profile. The current bindings
        /// are copied, each rebuilt with its friendly name, and saved; entries whose id, profile or
        /// friendly name is null are dropped. With overwriteProfileName false, a car that is
        /// already bound keeps its old profile. A new car is added with the file name plus .pws.
        /// Lists are rebuilt only if the last save reported an update.
        /// </summary>
        public async void PrivateTrySaveProfileCarsListAdd()
        {
            try
            {
                if (m_UiSaveLoad.CarListSelectedItem == null || m_UiSaveLoad.CarListSelectedItem.CarListItemCarName == null ||
                    m_UiSaveLoad.SettingsListSelectedItem.SettingListItemFileName == null ||
                    m_UiSaveLoad.GameMajorId == null || m_UiSaveLoad.GameMinorId == null)
                {
                    return;
                }

                string CarName = m_UiSaveLoad.CarListSelectedItem.CarListItemCarName;
                string CarId = m_UiSaveLoad.CarListSelectedItem.CarListItemId;
                string pwsFileName = m_UiSaveLoad.SettingsListSelectedItem.SettingListItemFileName;

                // Force add mode
                string pwsFileNameForUpdate = pwsFileName + ".pws";

                string gameMajorId = m_UiSaveLoad.GameMajorId;
                string gameMinorId = m_UiSaveLoad.GameMinorId;

                bool updated = false;
                bool wasPresent = false;
                bool overwriteProfileName = false;

                string message = "";

                // The ObservableCollection constructor copies the items, so changes to
                // ProfileCarList during the saves do not affect this loop.
                ObservableCollection<PCUiUserControlTabSaveLoad.ProfileListItem> carProfileList = new ObservableCollection<PCUiUserControlTabSaveLoad.ProfileListItem>(m_UiSaveLoad.ProfileCarList);
                ObservableCollection<PCUiUserControlTabSaveLoad.ProfileCarListItem> carProfileListUpdated = new ObservableCollection<PCUiUserControlTabSaveLoad.ProfileCarListItem>();

                foreach (var profileCar in carProfileList)
                {
                    PCUiUserControlTabSaveLoad.ProfileCarListItem profileCarItem = new PCUiUserControlTabSaveLoad.ProfileCarListItem();

                    // Check if Already present 
                    if (profileCar.ProfileListItemId == CarId)
                    {
                        string profileCarListItemProfileName = string.Empty;
                        if (overwriteProfileName)
                        {
                            profileCarListItemProfileName = pwsFileName + ".pws";
                        }
                        else
                        {
                            profileCarListItemProfileName = profileCar.ProfileListItemProfileName;
                        }

                        string profileCarListItemId = profileCar.ProfileListItemId;
                        string profileCarListSFriendlyItemName = GetFriendlyCarName(profileCar.ProfileListItemId);

                        if (profileCarListItemId != null && profileCarListItemProfileName != null && profileCarListSFriendlyItemName != null)
                        {
                            profileCarItem = new PCUiUserControlTabSaveLoad.ProfileCarListItem(profileCarListItemId, profileCarListItemProfileName, profileCarListSFriendlyItemName, false);
                            carProfileListUpdated.Add(profileCarItem);
                            wasPresent = true;
                        }
                    }

                    if (profileCar.ProfileListItemId != CarId)
                    {
                        string profileCarListSFriendlyItemName = GetFriendlyCarName(profileCar.ProfileListItemId);
                        string profileCarListItemId = profileCar.ProfileListItemId;
                        string profileCarListItemProfileName = profileCar.ProfileListItemProfileName;

                        if (profileCarListItemId != null && profileCarListItemProfileName != null && profileCarListSFriendlyItemName != null)
                        {
                            profileCarItem = new PCUiUserControlTabSaveLoad.ProfileCarListItem(profileCarListItemId, profileCarListItemProfileName, profileCarListSFriendlyItemName, false);
                            carProfileListUpdated.Add(profileCarItem);
                        }
                    }

                    //save the carsProfileList as XML
                    updated = PCXmlFileWheelSettings.SaveProfileCarsListChange(carProfileListUpdated, gameMajorId, gameMinorId, ref message);
                    m_IsLoaded = false;
                }

                // Current Car ID not present in list >> Add it
                if (false == wasPresent)
                {
                    updated = PCXmlFileWheelSettings.SaveProfileCarsListAdd(CarId, pwsFileNameForUpdate, CarName, gameMajorId, gameMinorId, ref message);
                    m_IsLoaded = false;
                }

                // Refresh GUI
                if (updated)
                {
                    m_UiSaveLoad.CarListBuild();
                    m_UiSaveLoad.ProfileListBuild(m_UiSaveLoad.TextboxFileName);
                    m_UiSaveLoad.ProfileToCarListBuild();
                }

                System.Threading.Thread.Sleep(40);
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "PCViewModelSaveLoad::PrivateTrySaveProfileCarsListAdd Failed..." + ex.ToString());
            }
        }

        /// <summary>
        /// Removes the selected car's binding by saving the current bindings minus every entry with
        /// that id. The selected profile is checked only for presence, so the binding goes whatever
        /// profile it pointed to. Friendly names come from the standard car list and may be null
        /// here.
        /// </summary>
        private async void PrivateTrySaveProfileCarsListRemove()
        {
            if (m_UiSaveLoad.CarListSelectedItem == null || m_UiSaveLoad.CarListSelectedItem.CarListItemId == null ||
                m_UiSaveLoad.GameMajorId == null || m_UiSaveLoad.GameMinorId == null ||
                m_UiSaveLoad.SettingsListSelectedItem == null || m_UiSaveLoad.SettingsListSelectedItem.SettingListItemFileName == null)
            {
                return;
            }

            string CarId = m_UiSaveLoad.CarListSelectedItem.CarListItemId;
            string gameMajorId = m_UiSaveLoad.GameMajorId;
            string gameMinorId = m_UiSaveLoad.GameMinorId;


            // create temporary carsProfileListUpdated excluding id to remove
            ObservableCollection<PCUiUserControlTabSaveLoad.ProfileListItem> carProfileList = new ObservableCollection<PCUiUserControlTabSaveLoad.ProfileListItem>(m_UiSaveLoad.ProfileCarList);
            ObservableCollection<PCUiUserControlTabSaveLoad.ProfileCarListItem> carProfileListUpdated = new ObservableCollection<PCUiUserControlTabSaveLoad.ProfileCarListItem>();
            foreach (var profileCar in carProfileList)
            {
                // Check if Already present 
                if (profileCar.ProfileListItemId != CarId)
                {
                    string profileCarListSFriendlyItemName = GetFriendlyCarName(profileCar.ProfileListItemId);
                    string profileCarListItemId = profileCar.ProfileListItemId;
                    string profileCarListItemProfileName = profileCar.ProfileListItemProfileName;
                    PCUiUserControlTabSaveLoad.ProfileCarListItem profileCarListItem = new PCUiUserControlTabSaveLoad.ProfileCarListItem(profileCarListItemId, profileCarListItemProfileName, profileCarListSFriendlyItemName, false);

                    carProfileListUpdated.Add(profileCarListItem);
                }
            }

            string message = "";

            //save the carsProfileListUpdated as XML
            bool updated = PCXmlFileWheelSettings.SaveProfileCarsListRemove(carProfileListUpdated, gameMajorId, gameMinorId, ref message);
            if (updated)
            {
                // Refresh GUI
                m_UiSaveLoad.CarListBuild();
                m_UiSaveLoad.ProfileListBuild(m_UiSaveLoad.TextboxFileName);
                m_UiSaveLoad.ProfileToCarListBuild();
            }
        }

        /// <summary>
        /// Writes the current device settings to the text box file in the selected game's folder.
        /// Device types come from the wheel, with a connected pedal's type taking precedence;
        /// without a wheel, every type stays UNINITIALIZED. Each feature is saved when its checkbox
        /// is both checked and enabled, except ITM and vibration, which are forced on for the
        /// listed base types, with vibration also forced for a CSPV3 pedal. Returns the Save
        /// result.
        /// </summary>
        private bool PrivateSave()
        {
            // Convert.ToInt32 returns 0 for a null id string and throws FormatException for
            // non-numeric text.
            int majorid = Convert.ToInt32(m_UiSaveLoad.GameMajorId);
            string gameMajorId = m_UiSaveLoad.GameMajorId;
            string gameMinorId = m_UiSaveLoad.GameMinorId;
            string message = "";

            string BaseType = GameControlDll.BASE_TYPE.UNINITIALIZED.ToString();
            string WheelType = GameControlDll.WHEEL_TYPE.UNINITIALIZED.ToString();
            string SteeringWheelType = GameControlDll.STEERINGWHEEL_TYPE.UNINITIALIZED.ToString();
            string WheelModuleType = GameControlDll.BUTTON_MODULE_TYPE.UNINITIALIZED.ToString();
            string PedalType = GameControlDll.PEDAL_TYPE.UNINITIALIZED.ToString();
            string IsWheelRimAdvancedPaddleConnected = "False";
            string ButtonLedType = GameControlDll.BUTTONLED_TYPE.UNINITIALIZED.ToString();
            bool IsSaveItm = false, IsSaveVibration = false;

            if (null != m_DeviceWheel)
            {
                BaseType = m_DeviceWheel.Properties.BaseType.ToString();
                WheelType = m_DeviceWheel.Properties.WheelType.ToString();
                SteeringWheelType = m_DeviceWheel.Properties.SteeringWheelType.ToString();
                WheelModuleType = m_DeviceWheel.Properties.WheelModuleType.ToString();
                PedalType = m_DevicePedal == null ? m_DeviceWheel.Properties.WheelPedalType.ToString() : m_DevicePedal.Properties.PedalType.ToString();
                IsWheelRimAdvancedPaddleConnected = m_DeviceWheel.Properties.IsWheelRimAdvancedPaddleConnected.ToString();
                try
                {
                    ButtonLedType = m_DeviceWheel.Properties.ButtonLedType.ToString();
                }
                catch (Exception)
                {
                    LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "PCDeviceWheelSaveLoad::PrivateSave m_Device NULL");
                }
            }

            try
            {
                if (null != m_DeviceWheel)
                {
                    if (m_DeviceWheel.Properties.BaseType == GameControlDll.BASE_TYPE.CSDD ||
                        m_DeviceWheel.Properties.BaseType == GameControlDll.BASE_TYPE.CSDDPlus ||
                        m_DeviceWheel.Properties.BaseType == GameControlDll.BASE_TYPE.CSLDD ||
                        m_DeviceWheel.Properties.BaseType == GameControlDll.BASE_TYPE.GTDDPRO ||
                        m_DeviceWheel.Properties.BaseType == GameControlDll.BASE_TYPE.PDD2 ||
                        m_DeviceWheel.Properties.BaseType == GameControlDll.BASE_TYPE.PDD1_PS4 ||
                        m_DeviceWheel.Properties.BaseType == GameControlDll.BASE_TYPE.PDD1 ||
                        m_DeviceWheel.Properties.BaseType == GameControlDll.BASE_TYPE.PDD25 ||
                        m_DeviceWheel.Properties.BaseType == GameControlDll.BASE_TYPE.PDD25PLUS ||
                        m_DeviceWheel.Properties.BaseType == GameControlDll.BASE_TYPE.MIATA ||
                        m_DeviceWheel.Properties.BaseType == GameControlDll.BASE_TYPE.MIATAPS)
                    {
                        IsSaveItm = true;
                        IsSaveVibration = true;
                    }
                }
            }
            catch (Exception) { }

            // CSPV3 Special case : Pedal has vibration 
            try
            {
                if (null != m_DevicePedal)
                {
                    if (m_DevicePedal.Properties.PedalType == GameControlDll.PEDAL_TYPE.CSPV3)
                    {
                        IsSaveVibration = true;
                        PedalType = m_DevicePedal.Properties.PedalType.ToString();
                    }
                }
            }
            catch (Exception) { }

            // Set ITM rules
            if (IsSaveItm == false)
            {
                IsSaveItm = m_UiSaveLoad.CheckboxIsItmSaveChecked && m_UiSaveLoad.CheckboxIsItmSaveEnabled;
            }

            // Set Vibration rules
            if (IsSaveVibration == false)
            {
                IsSaveVibration = m_UiSaveLoad.CheckboxIsVibrationSaveChecked && m_UiSaveLoad.CheckboxIsVibrationSaveEnabled;
            }


            bool updated = false;
            // Major ids below 999 take the first form. The other form takes vibration and ITM
            // from their checkboxes without the forced rules, and passes a final true instead of
            // false.
            if (majorid < 999) {
            updated = PCXmlFileWheelSettings.Save(m_UiSaveLoad.GameSettingsDir, m_UiSaveLoad.TextboxFileNameWithExtension,
                                                    BaseType, WheelType, SteeringWheelType, PedalType,
                                                    WheelModuleType, ButtonLedType, IsWheelRimAdvancedPaddleConnected,
                                                    m_UiSaveLoad.CheckboxIsTuningMenuSaveChecked && m_UiSaveLoad.CheckboxIsTuningMenuSaveEnabled,
                                                    m_UiSaveLoad.CheckboxIsDynamicFfbSaveChecked && m_UiSaveLoad.CheckboxIsDynamicFfbSaveEnabled,
                                                    IsSaveVibration,
                                                    m_UiSaveLoad.CheckboxIsLedSaveChecked && m_UiSaveLoad.CheckboxIsLedSaveEnabled,
                                                    IsSaveItm,
                                                    gameMajorId, gameMinorId, m_IsAutoSetupAvailable, false, ref message);
            }
            else
            {
                updated = PCXmlFileWheelSettings.Save(m_UiSaveLoad.GameSettingsDir, m_UiSaveLoad.TextboxFileNameWithExtension,
                                                    BaseType, WheelType, SteeringWheelType, PedalType,
                                                    WheelModuleType, ButtonLedType, IsWheelRimAdvancedPaddleConnected,
                                                    m_UiSaveLoad.CheckboxIsTuningMenuSaveChecked && m_UiSaveLoad.CheckboxIsTuningMenuSaveEnabled,
                                                    m_UiSaveLoad.CheckboxIsDynamicFfbSaveChecked && m_UiSaveLoad.CheckboxIsDynamicFfbSaveEnabled,
                                                    (m_UiSaveLoad.CheckboxIsVibrationSaveChecked && m_UiSaveLoad.CheckboxIsVibrationSaveEnabled),
                                                    m_UiSaveLoad.CheckboxIsLedSaveChecked && m_UiSaveLoad.CheckboxIsLedSaveEnabled,
                                                    m_UiSaveLoad.CheckboxIsItmSaveChecked && m_UiSaveLoad.CheckboxIsItmSaveEnabled,
                                                    gameMajorId, gameMinorId, m_IsAutoSetupAvailable, true, ref message);
            }

            return updated;
        }

        /// <summary>
        /// Loads the profile chosen in the UI, or the one passed in, which first becomes the
        /// selection. Recommended profiles skip the device check, while others go through
        /// PrivateIsDevicesMatch. Features follow the load checkboxes. The list is rebuilt around
        /// the profile's name even when the load was skipped. Any exception is logged.
        /// </summary>
        public async void PrivateTryLoad(SettingListItem settingListItem = null)
        {
            try
            {
                if (settingListItem != null)
                    m_UiSaveLoad.SettingsListSelectedItem = settingListItem;

                if (null == m_UiSaveLoad.SettingsListSelectedItem)
                {
                    LOGGER.Trace(LOG_LEVEL.ERROR, "PCDeviceWheelSaveLoad::PrivateTryLoad aborted: no profile selected");
                    return;
                }

                string PreLoadBaseType = GameControlDll.BASE_TYPE.UNINITIALIZED.ToString();
                string PreLoadWheelType = GameControlDll.WHEEL_TYPE.UNINITIALIZED.ToString();
                string PreLoadSteeringWheelType = GameControlDll.STEERINGWHEEL_TYPE.UNINITIALIZED.ToString();
                string PreLoadPedalType = GameControlDll.PEDAL_TYPE.UNINITIALIZED.ToString();
                string PreLoadWheelModuleType = GameControlDll.BUTTON_MODULE_TYPE.UNINITIALIZED.ToString();
                string PreLoadIsWheelRimAdvancedPaddleConnected = "False";
                string ProfileName = m_UiSaveLoad.SettingsListSelectedItem.SettingListItemFileNameWithExtension;

                PCXmlFileWheelSettings.PreLoadDeviceInfo(m_UiSaveLoad.GameSettingsDir + @"\" + m_UiSaveLoad.SettingsListSelectedItem.SettingListItemFileNameWithExtension,
                                                         ref PreLoadBaseType, ref PreLoadWheelType, ref PreLoadSteeringWheelType, ref PreLoadPedalType,
                                                         ref PreLoadWheelModuleType, ref PreLoadIsWheelRimAdvancedPaddleConnected, false); 
                short ButtonLedType = GameControlDll.BUTTONLED_TYPE.UNINITIALIZED;

                bool PreIsDevicesMatch = false;

                bool PreIsRecommended = false;
                PCXmlFileWheelSettings.PreLoadIsRecommended(m_UiSaveLoad.GameSettingsDir + @"\" + m_UiSaveLoad.SettingsListSelectedItem.SettingListItemFileNameWithExtension,
                                                         ref PreIsRecommended);

                if (PreIsRecommended == false)
                { 
                    PreIsDevicesMatch = await PrivateIsDevicesMatch(PreLoadBaseType, PreLoadWheelType, PreLoadSteeringWheelType, PreLoadPedalType);
                }
                else
                {
                    PreIsDevicesMatch = true;
                }

                if (PreIsDevicesMatch)
                {
                    try
                    {
                        if (m_DeviceWheel != null)
                        {
                            ButtonLedType = m_DeviceWheel.Properties.ButtonLedType;
                        }
                    }
                    catch (Exception)
                    {
                        LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "PCDeviceWheelSaveLoad::PrivateTryLoad m_Device NULL");
                    }


                    PrivateLoad(m_UiSaveLoad.GameSettingsDir, m_UiSaveLoad.SettingsListSelectedItem.SettingListItemFileNameWithExtension, Convert.ToInt32(m_UiSaveLoad.GameMajorId), Convert.ToInt32(m_UiSaveLoad.GameMinorId),
                        m_UiSaveLoad.CheckboxIsTuningMenuLoadChecked,
                        m_UiSaveLoad.CheckboxIsDynamicFfbLoadChecked,
                        m_UiSaveLoad.CheckboxIsVibrationLoadChecked,
                        m_UiSaveLoad.CheckboxIsLedLoadChecked,
                        m_UiSaveLoad.CheckboxIsItmLoadChecked,
                        ButtonLedType);
                }

                m_UiSaveLoad.ProfileListBuild(Path.GetFileNameWithoutExtension(ProfileName));

                // When IsF123CurrentGame, IsF124CurrentGame or IsF125CurrentGame is set and the
                // already active profile is reloaded, m_IsLoaded is cleared and the profile is
                // recorded as previous.
                if (IsF123CurrentGame || IsF124CurrentGame || IsF125CurrentGame)
                {
                    if (m_UiSaveLoad.SettingsListSelectedItem.SettingListItemFileNameWithExtension == m_CurrentProfile)
                    {
                        m_IsLoaded = false;
                        m_PrevProfile = m_CurrentProfile;
                    }
                }
            }
            catch (Exception)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "PCDeviceWheelSaveLoad::PrivateLoad Failed!");
            }
        }
        /// <summary>
        /// The single path every profile load takes. If Load fails, nothing else changes, not even
        /// m_CurrentProfile. On success, it updates the active profile and the mismatch display,
        /// rebuilds the lists, stores the file name, pushes the button LEDs when LEDs were loaded,
        /// and raises ProfileChanged with the game ids.
        /// </summary>
        private void PrivateLoad(string Dir, string FileName, int MajorId, int MinorId,
                                bool IsLoadTuningMenu,
                                bool IsLoadDynamicFfb,
                                bool IsLoadVibration,
                                bool IsLoadLed,
                                bool IsLoadItm,
            short ButtonLedType)
        {

            // Dir and FileName are joined with a backslash, and FileName carries the .pws
            // extension.
            if (!PCXmlFileWheelSettings.Load(Dir + @"\" + FileName, IsLoadTuningMenu, IsLoadDynamicFfb, IsLoadVibration, IsLoadLed, IsLoadItm, m_IsAutoSetupAvailable, ButtonLedType))
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "PCDeviceWheelSaveLoad::PrivateLoad PCXmlFileWheelSettings.Load Failed!");
                return;
            }

            m_UiSaveLoad.ActiveProfileUpdate(MajorId, MinorId, FileName);
            m_UiSaveLoad.ActiveProfileGameMismatchUpdate();

            m_UiSaveLoad.ProfileListBuild("");
            m_UiSaveLoad.CarListBuild();
            m_UiSaveLoad.ProfileToCarListBuild();

            m_CurrentProfile = FileName;

            if (IsLoadLed)
            {
                ApplyButtonLedsToWheel();
            }
            ProfileChanged.Invoke(MajorId, MinorId);
        }

        /// <summary>
        /// Asks the wheel thread's backlight button controller to send its data. It does nothing
        /// when the thread or the controller is absent and logs any other failure.
        /// </summary>
        private void ApplyButtonLedsToWheel()
        {
            try
            {
                var backlightcontrol = PCThreadDeviceWheelMain.Instance?.m_DeviceWheelLedBacklightButtons;
                backlightcontrol?.PrivateDataSet();
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "PCDeviceWheelSaveLoad::ApplyButtonLedsToWheel Failed! " + ex.Message);
            }
        }

        /// <summary>
        /// Deletes the selected profiles. It works on a copy of the selection because each delete
        /// rebuilds the list. A single selection is deleted even when it is a recommended profile;
        /// in a multiple selection, recommended profiles are skipped.
        /// </summary>
        public async void PrivateTryDelete()
        {
            if (PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItems.Count != 0)
            {
                List<SettingListItem> SettingsListSelectedItems = new List<SettingListItem>(PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItems);
                if (SettingsListSelectedItems.Count == 1)
                {
                    if (await PrivateIsDeleteOk(SettingsListSelectedItems[0].SettingListItemFileNameWithExtension))
                    {
                        PrivateDelete(m_UiSaveLoad.GameSettingsDir + @"\" + SettingsListSelectedItems[0].SettingListItemFileNameWithExtension, SettingsListSelectedItems[0].SettingListItemFileName);
                    }
                }
                else
                {
                    if (await PrivateIsDeleteOk(SettingsListSelectedItems.Count))
                    {
                        foreach (SettingListItem item in SettingsListSelectedItems)
                        {
                            if (!item.SettingListItemIsRecommended)
                            {
                                string s = item.SettingListItemFileNameWithExtension;
                                PrivateDelete(m_UiSaveLoad.GameSettingsDir + @"\" + s, item.SettingListItemFileName);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Copies the given files into the selected game's folder and rebuilds the list. The list
        /// reselects the current profile or, with none selected, the first imported file's name. An
        /// empty list gives null to GetFileNameWithoutExtension, which returns null.
        /// </summary>
        public async void PrivateTryImport(List<string> profiles, bool overridefile = false)
        {
            if (await PrivateImport(profiles.ToArray(), overridefile))
            {
                if (m_UiSaveLoad.SettingsListSelectedItem != null)
                {
                    string name = m_UiSaveLoad.SettingsListSelectedItem.SettingListItemFileNameWithExtension;
                    m_UiSaveLoad.ProfileListBuild(System.IO.Path.GetFileNameWithoutExtension(name)); 
                }
                else
                {
                    m_UiSaveLoad.ProfileListBuild(System.IO.Path.GetFileNameWithoutExtension(profiles.FirstOrDefault()));
                }
            }
        }
        /// <summary>
        /// Creates the game folder if needed and copies each file in under its own name. A file
        /// already in the folder is replaced only when overridefile is true and is otherwise left
        /// alone. It also resets the tab's do-for-all flag, and it returns true.
        /// </summary>
        private async Task<bool> PrivateImport(string[] ImportFiles, bool overridefile = false)
        {
            m_UiSaveLoad.DialogProfileAlreadyExistsDoForAll = false;
            bool DialogProfileAlreadyExistsOverride = overridefile;

            List<string> ProfilOk = new List<string>();

            if (false == PCUtilDirectoriesAndFiles.PathExists(m_UiSaveLoad.GameSettingsDir))
            {
                // Directory doesn't exists, then creates
                System.IO.Directory.CreateDirectory(m_UiSaveLoad.GameSettingsDir);
            }

            foreach (var item in ImportFiles)
            {
                string dest = m_UiSaveLoad.GameSettingsDir + @"\" + Path.GetFileName(item);
                if (PCUtilDirectoriesAndFiles.FileExists(dest))
                {
                    if (DialogProfileAlreadyExistsOverride)
                    {
                        PCUtilDirectoriesAndFiles.Copy(item, dest, true);
                        ProfilOk.Add(Path.GetFileNameWithoutExtension(item));
                    }
                }
                else
                {
                    PCUtilDirectoriesAndFiles.Copy(item, dest, true);
                    ProfilOk.Add(Path.GetFileNameWithoutExtension(item));
                }
            }

            return true;
        }
        private async void PrivateTryExport()
        {
            string folderPath = string.Empty;

            await PrivateExport(folderPath);
        }
        /// <summary>
        /// Copies every selected profile from the game folder to ExportFolder, replacing files of
        /// the same name. Because the do-for-all flag is reset just above, an existing destination
        /// falls to the inner else branch, which also copies with overwrite. Returns true.
        /// </summary>
        public async Task<bool> PrivateExport(string ExportFolder)
        {
            m_UiSaveLoad.DialogProfileAlreadyExistsDoForAll = false;
            bool DialogProfileAlreadyExistsOverride = true;

            List<string> ProfilOk = new List<string>();

            foreach (var item in (new List<SettingListItem>(PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItems)))
            {
                string src = m_UiSaveLoad.GameSettingsDir + @"\" + item.SettingListItemFileNameWithExtension;
                string dest = ExportFolder + @"\" + item.SettingListItemFileNameWithExtension;
                if (PCUtilDirectoriesAndFiles.FileExists(dest))
                {
                    if (m_UiSaveLoad.DialogProfileAlreadyExistsDoForAll)
                    {
                        if (DialogProfileAlreadyExistsOverride)
                        {
                            PCUtilDirectoriesAndFiles.Copy(src, dest, true);
                            ProfilOk.Add(item.SettingListItemFileName);
                        }
                    }
                    
                    else
                    {
                        PCUtilDirectoriesAndFiles.Copy(src, dest, true);
                        ProfilOk.Add(item.SettingListItemFileName);
                    }
                }
                else
                {
                    PCUtilDirectoriesAndFiles.Copy(src, dest, true);
                    ProfilOk.Add(item.SettingListItemFileName);
                }
            }
            
            return true;
        }
        /// <summary>
        /// Toggles the game's default profile. When the config's stored default equals
        /// SelectedProfileFileName, the default is cleared; otherwise SelectedProfileFileName
        /// becomes the default. The change is then saved. For example, with "A.pws" stored,
        /// selecting "A.pws" clears it and selecting "B.pws" replaces it. Unknown games, with a
        /// negative index, are ignored, and the list is rebuilt only after a successful save.
        /// </summary>
        public void PrivateSetAsDefault(int majorId, int minorID)
        {
            try
            {
                string fileNameToBeDISPLAYED = System.Convert.ToString(SelectedProfileFileName);
                string fileNameProfileOnly = System.Convert.ToString(SelectedProfileFileName);
                PCXmlFileGameConfig Game = new PCXmlFileGameConfig();
                Game.Initialize();
                int index = Game.GameIndexGet(majorId, minorID);

                if (index < 0)
                {
                    return;
                }

                // Check if already, reset
                if (string.Equals(Game.AttributeList[index].GameProfile, fileNameProfileOnly))
                {
                    Game.GameProfileList[index] = string.Empty;
                }
                else
                {
                    Game.GameProfileList[index] = fileNameToBeDISPLAYED;
                }

                if (Game.GameProfileSaveChanges(Game.MajorIdList[index], Game.MinorIdList[index], Game.GameProfileList[index]))
                {
                    // Refresh Profile Tutorial List Items to enable / disable DEFAULT buttons and labels
                    m_UiSaveLoad.ProfileListBuild(Path.GetFileNameWithoutExtension(fileNameToBeDISPLAYED));
                }
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "PrivateSetAsDefault Failed " + e.Message.ToString());
            }
        }
        /// <summary>
        /// Deletes one profile file and acts further only if that succeeds. It clears the game's
        /// default when the default named this profile, and clears the active profile when it is
        /// this profile for the same game, matched by the game title in square brackets. Profile
        /// comes without extension, so .pws is appended before comparing. Lists are rebuilt and
        /// ProfileChanged is raised with -1, -1.
        /// </summary>
        private void PrivateDelete(string Path, string Profile)
        {
            if (PCUtilDirectoriesAndFiles.Delete(Path))
            {
                PCXmlFileGameConfig Game = new PCXmlFileGameConfig();
                Game.Initialize();
                int index = Game.GameIndexGet(System.Convert.ToInt32(m_UiSaveLoad.GameMajorId), System.Convert.ToInt32(m_UiSaveLoad.GameMinorId));

                if (m_UiSaveLoad.DefaultSettingGet(m_UiSaveLoad.GameMajorId, m_UiSaveLoad.GameMinorId) == Profile + ".pws")
                {
                    Game.GameProfileList[index] = "";
                    Game.GameProfileSaveChanges(Game.MajorIdList[index], Game.MinorIdList[index], "");
                }

                var name = Game.TitleList[index];
                if (m_UiSaveLoad.ActiveProfileName == Profile + ".pws" && m_UiSaveLoad.ActiveProfileGameName == "[" + name + "]")
                {
                    m_UiSaveLoad.ActiveProfileClear();
                }
                m_UiSaveLoad.ProfileListBuild("");
                m_UiSaveLoad.CarListBuild();
                m_UiSaveLoad.ProfileToCarListBuild();

                ProfileChanged.Invoke(-1, -1);
            }
        }
        /// <summary>
        /// True when at least one of the five load checkboxes is ticked.
        /// </summary>
        private bool PrivateIsSettingsChecked()
        {
            bool IsValid = true;
            if (!m_UiSaveLoad.CheckboxIsTuningMenuLoadChecked &&
                !m_UiSaveLoad.CheckboxIsVibrationLoadChecked &&
                !m_UiSaveLoad.CheckboxIsDynamicFfbLoadChecked &&
                !m_UiSaveLoad.CheckboxIsLedLoadChecked &&
                !m_UiSaveLoad.CheckboxIsItmLoadChecked)
            {
                IsValid = false;
            }
            if (!IsValid)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares the profile's recorded device types with the connected devices and stores the
        /// outcome in the per-user registry value DeviceMismatchOk, which CarLoad reads when the
        /// warning is off. Types are parsed with Convert.ToInt32, so non-numeric strings throw
        /// FormatException. The pedal compared is the connected pedal, or otherwise the wheel's
        /// pedal type. Without a wheel, it writes and returns the initial true before comparing.
        /// </summary>
        private async Task<bool> PrivateIsDevicesMatchAutoLoad(string BaseType, string WheelType, string SWType, string PedalType)
        {
            bool PreIsDevicesMatch = true;
            string deviceList = "";
            if (null == m_DeviceWheel)
            {
               PCUtilRegistry.SetRegistryValueCurrentUser(@"SOFTWARE\Welmenia\FanatecService\Settings", "DeviceMismatchOk", PreIsDevicesMatch);
               return PreIsDevicesMatch;
            }

            bool BaseTypeIsMatching = (m_DeviceWheel.Properties.BaseType == Convert.ToInt32(BaseType));
            bool WheelTypeIsMatching = (m_DeviceWheel.Properties.WheelType == Convert.ToInt32(WheelType));
            bool SWTypeIsMatching = (m_DeviceWheel.Properties.SteeringWheelType == Convert.ToInt32(SWType));
            bool PedalTypeIsMatching = (m_DevicePedal == null ? m_DeviceWheel.Properties.WheelPedalType : m_DevicePedal.Properties.PedalType) == Convert.ToInt32(PedalType);

            if (!BaseTypeIsMatching || !WheelTypeIsMatching)
            {
                deviceList += "Wheel Base";
            }
            if (!SWTypeIsMatching)
            {
                deviceList += (deviceList == "") ? "Steering wheel" : ", steering wheel";
            }
            if (!PedalTypeIsMatching)
            {
                deviceList += (deviceList == "") ? "Pedal" : ", pedal";
            }

            if (string.Empty != deviceList)
            {
                PreIsDevicesMatch = false;
            }
            PCUtilRegistry.SetRegistryValueCurrentUser(@"SOFTWARE\Welmenia\FanatecService\Settings", "DeviceMismatchOk", PreIsDevicesMatch);

            return PreIsDevicesMatch;
        }

        /// <summary>
        /// Used by manual loads of profiles that are not recommended. It returns at once when
        /// neither device is connected. Otherwise, base, wheel and steering wheel types are
        /// compared when a wheel exists, and the pedal type against the connected pedal or the
        /// wheel's pedal type. The value returned is the initial true.
        /// </summary>
        private async Task<bool> PrivateIsDevicesMatch(string BaseType, string WheelType, string SWType, string PedalType)
        {
            bool PreIsDevicesMatch = true;

            bool BaseTypeIsMatching = true;
            bool WheelTypeIsMatching = true;
            bool SWTypeIsMatching = true;
            bool PedalTypeIsMatching = true;
            short WheelPedalType = 0;
            
            // List of devices
            string deviceList = "";

            if (null == m_DeviceWheel && null == m_DevicePedal)
            {
                return PreIsDevicesMatch;
            }

            if (m_DeviceWheel != null)
            {
                BaseTypeIsMatching = (m_DeviceWheel.Properties.BaseType == Convert.ToInt32(BaseType));
                WheelTypeIsMatching = (m_DeviceWheel.Properties.WheelType == Convert.ToInt32(WheelType));
                SWTypeIsMatching = (m_DeviceWheel.Properties.SteeringWheelType == Convert.ToInt32(SWType));
                WheelPedalType = m_DeviceWheel.Properties.WheelPedalType;
            }

            if (m_DevicePedal != null)
            {
                WheelPedalType =  m_DevicePedal.Properties.PedalType;
            }

            PedalTypeIsMatching = (WheelPedalType == Convert.ToInt32(PedalType));

            if (!BaseTypeIsMatching || !WheelTypeIsMatching)
            {
                deviceList += "WHEEL BASE";
            }
            if (!SWTypeIsMatching)
            {
                deviceList += (deviceList == "") ? "Steering wheel" : ", STEERING WHEEL";
            }
            if (!PedalTypeIsMatching)
            {
                deviceList += (deviceList == "") ? "Pedal" : ", PEDAL";
            }

            return PreIsDevicesMatch;
        }

        private async Task<bool> PrivateIsDeleteOk(string Profile)
        {
            return true;
        }

        private async Task<bool> PrivateIsDeleteOk(int Count)
        {
            return true;
        }
        /// <summary>
        /// Enables telemetry output for the game selected in the UI. It uses the game's entry in
        /// SteamIdList and the located game files, then refreshes the telemetry status display. The
        /// game must be known to the config, since the index is used without a range check.
        /// </summary>
        private void PrivateGameTelemetrySetup()
        {
            PCXmlFileGameConfig Game = new PCXmlFileGameConfig();
            Game.Initialize();
            int index = Game.GameIndexGet(System.Convert.ToInt32(m_UiSaveLoad.GameMajorId), System.Convert.ToInt32(m_UiSaveLoad.GameMinorId));
            int gameMajorId = System.Convert.ToInt32(m_UiSaveLoad.GameMajorId);
            int gameMinorId = System.Convert.ToInt32(m_UiSaveLoad.GameMinorId);
            string steamID = Game.SteamIdList[index];
            string message = "";

            PCGameSteamFiles SteamFiles = new PCGameSteamFiles();
            SteamFiles.Initialize();

            PCGameFeatureTelemetry.Enable(gameMajorId, gameMinorId, steamID, SteamFiles, 20888, 20889, ref message);
            m_UiSaveLoad.GameTelemetryStatusRefresh();
        }
        /// <summary>
        /// Disables the game's own LED feature using its ini path and store id from the game
        /// config. It then publishes the returned message to GameSupportSettingsEvent subscribers
        /// and refreshes the status display. The id strings are parsed with Convert.ToInt32.
        /// </summary>
        public void PrivateGameNativeLedFeatureDisable(string majorID, string minorID, string controllerFileName)
        {
            PCXmlFileGameConfig Game = new PCXmlFileGameConfig();
            Game.Initialize();
            int index = Game.GameIndexGet(System.Convert.ToInt32(majorID), System.Convert.ToInt32(minorID));
            int gameMajorId = System.Convert.ToInt32(majorID);
            int gameMinorId = System.Convert.ToInt32(minorID);
            string iniPath = Game.IniPathList[index];
            string steamID = Game.SteamIdList[index];
            string message = "";

            PCGameSteamFiles SteamFiles = new PCGameSteamFiles();
            SteamFiles.Initialize();

            PCGameFeatureNativeLed.Disable(gameMajorId, gameMinorId, "", iniPath, steamID, SteamFiles, ref message, controllerFileName);
            PublishGameSupportSettings(message);
            m_UiSaveLoad.GameTelemetryStatusRefresh();
        }

        /// <summary>
        /// Wraps the message in factoryPropertyNotifyEventArgs and raises the static event through
        /// a local copy of the handler, so a subscriber removed between the check and the call
        /// cannot cause a null call.
        /// </summary>
        public void PublishGameSupportSettings(string message)
        {
            EventHandler<object> handler = GameSupportSettingsEvent;
            if (null != handler)
            {
                if (null != handler)
                {
                    factoryPropertyNotifyEventArgs<string> arg = new factoryPropertyNotifyEventArgs<string>(message);
                    handler(this, arg);
                }
            }
        }

        /// <summary>
        /// The enable counterpart: the same lookup without the ini path, then the same publish and
        /// refresh.
        /// </summary>
        public void PrivateNativeLedFeatureEnable(string majorID, string minorID, string controllerFileName)
        {
            PCXmlFileGameConfig Game = new PCXmlFileGameConfig();
            Game.Initialize();
            int index = Game.GameIndexGet(System.Convert.ToInt32(majorID), System.Convert.ToInt32(minorID));
            int gameMajorId = System.Convert.ToInt32(majorID);
            int gameMinorId = System.Convert.ToInt32(minorID);
            string steamID = Game.SteamIdList[index];
            string message = "";

            PCGameSteamFiles SteamFiles = new PCGameSteamFiles();
            SteamFiles.Initialize();

            PCGameFeatureNativeLed.Enable(gameMajorId, gameMinorId, steamID, SteamFiles, ref message, controllerFileName);
            PublishGameSupportSettings(message);
            m_UiSaveLoad.GameTelemetryStatusRefresh();
        }
        /// <summary>
        /// Opens the recommended-settings link stored for the selected game through the shell,
        /// which picks the handler for it. A failure to start is logged and not thrown.
        /// </summary>
        private void PrivateRecommendedSettings()
        {
            PCXmlFileGameConfig Game = new PCXmlFileGameConfig();
            Game.Initialize();
            int index = Game.GameIndexGet(System.Convert.ToInt32(m_UiSaveLoad.GameMajorId), System.Convert.ToInt32(m_UiSaveLoad.GameMinorId));

            string link = Game.RecommendedSettingsLink[index];

            Process cmd = new Process();
            cmd.StartInfo.UseShellExecute = true;
            cmd.StartInfo.FileName = link;
            try
            {
                cmd.Start();
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "PCUiUserControlFlyoutAbout::PrivateLaunchBrowser | Browser.Start() Failed! " + e.Message.ToString());
            }
        }

        /// <summary>
        /// Reapplies only the LED sections of the active profile to a wheel that has just arrived.
        /// It stops when no profile is active, no wheel is present, the profile's device info
        /// cannot be read, or the profile was saved for a different steering wheel type. After a
        /// successful LED-only load, the button LEDs are pushed to the wheel.
        /// </summary>
        private void PrivateLedRevProfileSettingReload()
        {
            if( string.IsNullOrEmpty(m_UiSaveLoad.ActiveProfileName) || string.IsNullOrWhiteSpace(m_UiSaveLoad.ActiveProfileName) || m_DeviceWheel == null )
            {
                return;
            }

            string BaseType = GameControlDll.BASE_TYPE.UNINITIALIZED.ToString();
            string WheelType = GameControlDll.WHEEL_TYPE.UNINITIALIZED.ToString();
            string SteeringWheelType = GameControlDll.STEERINGWHEEL_TYPE.UNINITIALIZED.ToString();
            string PedalType = GameControlDll.PEDAL_TYPE.UNINITIALIZED.ToString();
            string IsWheelRimAdvancedPaddleConnected = "False";
            string IsRecommended = "False";
            string PathProfile = m_UiSaveLoad.GameSettingsDir + @"\" + m_UiSaveLoad.ActiveProfileName;

            short ButtonLedType = GameControlDll.BUTTONLED_TYPE.UNINITIALIZED;

            if (!PCXmlFileWheelSettings.PreLoadDeviceInfo(PathProfile, ref BaseType, ref WheelType, ref SteeringWheelType, ref PedalType, ref IsWheelRimAdvancedPaddleConnected, ref IsRecommended, false))
            {
                return;
            }

            // Only the steering wheel type must match; base and pedal types are not compared here.
            if (Convert.ToInt32(SteeringWheelType) == m_DeviceWheel.Properties.SteeringWheelType)
            {
                try
                {
                    if (m_DeviceWheel != null)
                    {
                        ButtonLedType = m_DeviceWheel.Properties.ButtonLedType;
                    }
                }
                catch (Exception)
                {
                    LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "PCDeviceWheelSaveLoad::PrivateLedRevProfileSettingReload m_Device NULL");
                }

                // The five feature flags select LED only, in the same order as PrivateLoad passes
                // them.
                if (!PCXmlFileWheelSettings.Load(PathProfile, false, false, false, true, false, m_IsAutoSetupAvailable, ButtonLedType))
                {
                    LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "PCDeviceWheelSaveLoad::PrivateLoad PCXmlFileWheelSettings.Load Failed!");
                    return;
                }
                ApplyButtonLedsToWheel();
            }
        }
    }
}
