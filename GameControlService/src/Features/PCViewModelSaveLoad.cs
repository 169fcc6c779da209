/*
 * Keeps the wheel and pedal profile files, the current game and the current car in step with each
 * other. Device arrival and removal events store the device handles and rebuild the profile, car
 * and profile-to-car lists. Each telemetry tick enters EventTelemetryDataReady, which reads the
 * car ids, updates the game flags and the stored default, then feeds CDALPManager. When the
 * manager reports a profile change, or a car-bound profile that is not loaded yet, the tick loads
 * it through CarLoadCDALP. Every load path ends in PrivateLoad, which applies the file, refreshes
 * the active profile and lists and raises ProfileChanged, so Initialize and ProfileChanged must
 * both be set before events arrive.
 */
using static GameControlService.GameControlDll;
using GameControlService.Features;
using GameControlService.Features.Feature_ButtonLed;
using GameControlService.Features.Feature_FlagLed;
using GameControlService.Features.GameTelemetry;
using GameControlService.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.Serialization;
using static GameControlService.Features.GameTelemetry.PCUiUserControlTabSaveLoad;

namespace GameControlService.Features
{
    public class PCViewModelSaveLoad
    {
        #region Public Fields

        /// <summary>
        /// UI model shared by every load, save and list rebuild. The constructor takes the
        /// PCUiUserControlTabSaveLoad singleton, so all instances of this class read and write the
        /// same UI state and command slots.
        /// </summary>
        public PCUiUserControlTabSaveLoad m_UiSaveLoad;

        #endregion Public Fields

        #region Private Fields

        /// <summary>
        /// Null while no wheel is connected. EventWheelArrived sets it and EventWheelRemoved clears
        /// it, and most readers check for null before touching Properties.
        /// </summary>
        private ZalmevanDeviceWheel m_DeviceWheel;
        private ZalmevanDevicePedal m_DevicePedal;
        /// <summary>
        /// Created anew on each wheel arrival and released on removal. It is only used to find out
        /// whether auto setup is available.
        /// </summary>
        private ZalmevanTuningMenu m_TuningMenu;
        /// <summary>
        /// Source of every telemetry value read here. Initialize sets it, and
        /// EventTelemetryDataReady does nothing while it is still null.
        /// </summary>
        private PCGameTelemetryDataJsonShared m_TelemetryDataJsonShared;
        private string m_ImportDirectory;
        /// <summary>
        /// Read from the tuning menu when a wheel arrives. It is passed to every
        /// PCXmlFileWheelSettings.Load and Save call, and EventWheelRemoved does not reset it.
        /// </summary>
        private bool m_IsAutoSetupAvailable;
        private bool m_IsLoaded;
        /// <summary>
        /// True once a game's default profile has been applied. EventGameDetected returns early
        /// while it is set, and EventGameRemoved clears it so the next game start can load its
        /// default again. Default loads set the pair to (true, false) and car-bound loads to
        /// (false, true).
        /// </summary>
        private bool m_IsLoadedDefault;
        /// <summary>
        /// Set by EventGameRemoved and cleared by EventGameDetected. CarLoad and
        /// PrivateCarLoadCDALP refuse to load any profile while it is true.
        /// </summary>
        private bool m_GameStopped;
        /// <summary>
        /// Serializes CDALP change detection and loading on the telemetry tick against
        /// CdalpKeepManualProfile, so marking a manual profile cannot interleave with a car-driven
        /// load.
        /// </summary>
        private readonly object _CdalpLoadLock;
        /// <summary>
        /// Game ids from the last EventGameDetected, or -1 when no game is detected. While set,
        /// CarLoadCDALP replaces the ids its caller passes with these values.
        /// </summary>
        private int m_DetectedGameMajorId;
        private int m_DetectedGameMinorId;
        /// <summary>
        /// Profile name and time of the last CDALP load attempt. CarLoadCDALP uses them to skip
        /// repeat attempts for the same profile within 2000 ms.
        /// </summary>
        private string m_CdalpLastAttemptProfile;
        private DateTime m_CdalpLastAttemptTime;
        /// <summary>
        /// Last line written by PrivateCdalpTrace, kept so that identical consecutive trace lines
        /// are dropped.
        /// </summary>
        private string m_CdalpTraceLast;
        /// <summary>
        /// Time the CDALP profile list was last pushed. Starting at DateTime.MinValue makes the
        /// first telemetry tick refresh the list at once.
        /// </summary>
        private DateTime m_CdalpProfileListTime;

        private bool m_CustomCar;

        /// <summary>
        /// Last LED status sent through LEDStatusPublishEvent. The field starts at 0, so a first
        /// status whose value is 0 is not published.
        /// </summary>
        private int m_LEDStatus;

        #region Game Recognition

        /** Indicates the game currently running */
        private string m_currentRunningGame;

        /** Indicates the game currently selected from the game list */
        private string m_currentSelectedGameListItem;

        /** Car ID currently sent by the game telemetry */
        private string m_currentCarId;

        /** Car name corresponding to the car id */
        private string m_currentCarName;

        /** Currently loaded custom profile */
        private string m_CurrentProfile;

        /// <summary>
        /// Game name recorded by the last detection pass. EventTelemetryDataReady reruns
        /// DetectCurrentGame only while this differs from m_currentRunningGame.
        /// </summary>
        private string m_prevGame;

        private string m_PrevCarId;
        private string m_PrevCarIdLong;
        private string m_PrevProfile;
        private string m_PrevProfileLong;

        #endregion Game Recognition

        #region Game detection from telemetry service

        /// <summary>
        /// Per-game flags set from the telemetry Major and Minor ids whenever detection runs, and
        /// all cleared by EventGameRemoved. Only IsrF2CurrentGame and the F1 23 to 25 flags change
        /// behavior in this class.
        /// </summary>
        private bool IsACCurrentGame;
        private bool IsACCCurrentGame;
        private bool IsAMS2CurrentGame;
        private bool IsF12021CurrentGame;
        private bool IsF122CurrentGame;
        private bool IsF123CurrentGame;
        private bool IsF124CurrentGame;
        private bool IsF125CurrentGame;
        private bool IsiRacingCurrentGame;
        private bool IsR3ECurrentGame;
        private bool IsrF2CurrentGame;
        private bool IsLMUCurrentGame;
        private bool IsWRC23CurrentGame;
        private bool IsFMCurrentGame;

        #endregion Game detection from telemetry service

        #region Game detection from games list combo box

        /// <summary>
        /// Same games as the telemetry flags above, but matched against the game selected in the
        /// games list. They are recomputed on every telemetry tick.
        /// </summary>
        private bool IsAcCurrentGameList;
        private bool IsACCCurrentGameList;
        private bool IsAMS2CurrentGameList;
        private bool IsF12021CurrentGameList;
        private bool IsF122CurrentGameList;
        private bool IsF123CurrentGameList;
        private bool IsF124CurrentGameList;
        private bool IsF125CurrentGameList;
        private bool IsiRacingCurrentGameList;
        private bool IsR3ECurrentGameList;
        private bool IsrF2CurrentGameList;
        private bool IsLMUCurrentGameList;
        private bool IsWRC23CurrentGameList;
        private bool IsFMCurrentGameList;

        #endregion Game detection from games list combo box

        /* frame counter */
        private int PrevFrameId;

        /// <summary>
        /// Telemetry of the previous tick, paired with the current one in GTDataInfo so that
        /// changes between ticks can be seen. It is only updated while CDALPManager supports the
        /// game.
        /// </summary>
        private GTData _GTDataPrevios;
        /// <summary>
        /// Key built as "major_minor|selected file", for example "4_9|Race.pws".
        /// PrivateSetAsDefault runs only when this key changes, not on every tick.
        /// </summary>
        private string _SetAsDefaultKey;
        /// <summary>
        /// Created once in the constructor and used for the whole lifetime of the instance. Game
        /// start and stop, the telemetry data and the enabled profile list all flow into it.
        /// </summary>
        private CDALPManager _CDALPManager;

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// Takes the shared UI model, sets the sentinel values and attaches every UI command.
        /// Initialize must still be called before telemetry-driven methods can read game data.
        /// </summary>
        public PCViewModelSaveLoad()
        {
            this.m_UiSaveLoad = PCUiUserControlTabSaveLoad.Instance;

            /* Determines default directory */
            {
                m_ImportDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)
                                  ?? PCUiUserControlListboxGames.SteamEnvParameter?.EnvPath;
            }
            // The -1 game ids and the empty retry key mean "nothing detected" and "no earlier
            // attempt". EventGameRemoved restores the same values.
            _CdalpLoadLock = new object();
            m_DetectedGameMajorId = -1;
            m_DetectedGameMinorId = -1;
            m_CdalpLastAttemptProfile = "";
            m_CdalpLastAttemptTime = DateTime.MinValue;
            m_CdalpTraceLast = "";
            m_CdalpProfileListTime = DateTime.MinValue;
            // Both game names start as "UNDEFINED", so before detection SetDetectAndBindButton
            // sees them as equal and does not disable the button for that reason.
            m_currentRunningGame = "UNDEFINED";
            m_currentSelectedGameListItem = "UNDEFINED";
            m_CurrentProfile = "UNDEFINED";
            PrevFrameId = -1;

            // Each relay ignores its command parameter and calls the matching private handler on
            // this instance.
            m_UiSaveLoad.CommandSave = new PCUiCommandRelay(
                param => this.PrivateTrySave());
            m_UiSaveLoad.CommandLoad = new PCUiCommandRelay(
                param => this.PrivateTryLoad());
            m_UiSaveLoad.CommandDelete = new PCUiCommandRelay(
                param => this.PrivateTryDelete());
            m_UiSaveLoad.CommandGameTelemetrySetup = new PCUiCommandRelay(
                param => this.PrivateGameTelemetrySetup());
            m_UiSaveLoad.CommandGameRecommendedSettings = new PCUiCommandRelay(
                param => this.PrivateRecommendedSettings());
            m_UiSaveLoad.CommandSaveProfileCarsListAdd = new PCUiCommandRelay(
                param => this.PrivateTrySaveProfileCarsListAdd());
            m_UiSaveLoad.CommandSaveProfileCarsListRemove = new PCUiCommandRelay(
                param => this.PrivateTrySaveProfileCarsListRemove());
            m_UiSaveLoad.CommandSaveCustomCarsList = new PCUiCommandRelay(
                param => this.PrivateTrySaveCustomCarsList());
            m_UiSaveLoad.CommandGameSelectionChangedTelemetry = new PCUiCommandRelay(
                param => this.PrivateGameSelectionChanged());

            _CDALPManager = new CDALPManager();
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Invoked without a null check by PrivateLoad with the loaded game ids and by
        /// PrivateDelete with (-1, -1). It must therefore be assigned before any profile is loaded
        /// or deleted.
        /// </summary>
        public DelegateProfileState ProfileChanged { get; set; }

        public void Initialize(PCGameTelemetryDataJsonShared TelemetryDataJsonShared)
        {
            this.m_TelemetryDataJsonShared = TelemetryDataJsonShared;
        }

        /// <summary>
        /// Selects the loaded profile in the UI and copies its game ids into the UI model. It
        /// returns false when no profile is loaded, when the active name is empty, or when the file
        /// is not among the currently selected settings items.
        /// </summary>
        public bool SetActiveProfileItem()
        {
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, "Active Current Profile Loaded is  " + m_CurrentProfile);
            // Only an empty active name stops here; a null ActiveProfileName passes this test and
            // the search below simply finds no match.
            if (string.IsNullOrWhiteSpace(m_CurrentProfile) || m_UiSaveLoad.ActiveProfileName == string.Empty)
            {
                return false;
            }

            // Matching is exact on the file name with extension, so "Race.pws" finds an item whose
            // name is "Race.pws" but not one named "Race".
            var item = m_UiSaveLoad.SettingsListSelectedItems.FirstOrDefault(x => x.SettingListItemFileNameWithExtension == m_CurrentProfile);
            if (item != null)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, " Current Profile Set to   " + m_CurrentProfile);
                m_UiSaveLoad.SettingsListSelectedItem = item;
                m_UiSaveLoad.GameMajorId = item.SettingListItemMajorId;
                m_UiSaveLoad.GameMinorId = item.SettingListItemMinorId;
                return true;
            }
            return false;
        }

        #endregion Public Methods

        #region Device Events

        /// <summary>
        /// Both events are static, so subscribers receive notifications from every instance of this
        /// class.
        /// </summary>
        public static event EventHandler<object> GameSupportSettingsEvent;

        public static event EventHandler<int> LEDStatusPublishEvent;

        /// <summary>
        /// Raises LEDStatusPublishEvent only when the status index differs from the last one sent.
        /// The handler is copied to a local first, so an unsubscribe between the null check and the
        /// call cannot leave a null delegate.
        /// </summary>
        public void PublishLEDStatus(int statusIndex)
        {
            if (m_LEDStatus != statusIndex)
            {
                m_LEDStatus = statusIndex;
                EventHandler<int> handler = LEDStatusPublishEvent;
                if (null != handler) { handler(this, statusIndex); }
            }
        }

        /// <summary>
        /// Order matters here. The wheel is stored and its tuning menu built first, then the
        /// recommended profiles for this base and wheel type are copied, and only after that are
        /// the lists rebuilt so they show the new device. Last, the LED part of the active profile
        /// is reapplied. Any exception is logged and stops the remaining steps.
        /// </summary>
        public void EventWheelArrived(ZalmevanDeviceWheel DeviceWheel)
        {
            try
            {
                m_DeviceWheel = DeviceWheel;
                m_TuningMenu = new ZalmevanTuningMenu();
                m_TuningMenu.DeviceWheelSet(DeviceWheel);
                // Copies the recommended profiles that match this base and wheel type.
                // EventWheelRemoved makes the same call with (0, 0).
                PCXmlFileWheelSettings.PwsRecommendedProfileDuplicateLocally(m_DeviceWheel.Properties.BaseType, m_DeviceWheel.Properties.WheelType);
                m_IsAutoSetupAvailable = m_TuningMenu.TuningMenuIsAutoSetupAvailable();

                m_UiSaveLoad.IsDeviceWheelPresent = true;
                m_UiSaveLoad.ProfileListBuild("");
                m_UiSaveLoad.CarListBuild();
                m_UiSaveLoad.ProfileToCarListBuild();
                m_UiSaveLoad.ProfileListUpdateNotify();

                if (m_DeviceWheel == null)
                    return;
                m_UiSaveLoad.WheelDeviceProperties = m_DeviceWheel.Properties;

                m_UiSaveLoad.SaveCheckboxEnabledWheelUpdate();
                // For these base types the ITM and vibration checkboxes are forced on for both
                // save and load. PrivateSave uses the same list to store ITM and vibration no
                // matter what the checkboxes say.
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

                // Reapplies only the LED sections of the active profile, and only when the profile
                // was saved for the steering wheel that is now connected.
                PrivateLedRevProfileSettingReload();
            }
            catch (Exception)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "EventWheelArrived::Failed..");
            }
        }

        /// <summary>
        /// Clears the wheel and releases its tuning menu before the UI flags and lists are updated,
        /// so the rebuilt lists no longer see a wheel.
        /// </summary>
        public void EventWheelRemoved()
        {
            try
            {
                m_DeviceWheel = null;
                if (m_TuningMenu != null)
                {
                    m_TuningMenu.DeviceWheelSet(null);
                    m_TuningMenu.Release();
                }

                m_UiSaveLoad.IsDeviceWheelPresent = false;
                m_UiSaveLoad.WheelDeviceProperties = null;
                m_UiSaveLoad.SaveCheckboxEnabledWheelUpdate();
                m_UiSaveLoad.SaveLoadButtonEnabledSet();
                // Passing (0, 0) makes the recommended profile copy run without a wheel base or
                // wheel type.
                PCXmlFileWheelSettings.PwsRecommendedProfileDuplicateLocally(0, 0);
                m_UiSaveLoad.ProfileListBuild("");
                m_UiSaveLoad.CarListBuild();
                m_UiSaveLoad.ProfileToCarListBuild();
            }
            catch (Exception)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "EventWheelRemoved::Failed..");
            }
        }

        /// <summary>
        /// Runs without try/catch, so a null DevicePedal throws to the caller before any UI state
        /// changes. The lists are rebuilt so they can reflect the pedal.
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

        public void EventPedalRemoved()
        {
            m_DevicePedal = null;
            if (m_DeviceWheel != null)
            {
                if (m_DeviceWheel.Properties.SteeringWheelType != GameControlDll.STEERINGWHEEL_TYPE.BALLISTA)
                {
                }
            }
            // Pedal removal clears the pedal properties and enablement in the UI, but does not
            // rebuild the profile or car lists the way pedal arrival does.
            m_UiSaveLoad.PedalDeviceProperties = null;
            m_UiSaveLoad.IsDevicePedalPresent = false;
            m_UiSaveLoad.SaveCheckboxEnabledWheelUpdate();
            m_UiSaveLoad.SaveLoadButtonEnabledSet();
        }

        /// <summary>
        /// Applies a game's configured default profile once per game session. It selects the game
        /// in the list, tells CDALPManager, probes which sections the default file contains and
        /// loads exactly those. It then clears the manager's loaded profile so a car-bound profile
        /// can still replace the default. It is async void, so callers cannot await it, and it may
        /// pause at the device check.
        /// </summary>
        public async void EventGameDetected(int MajorId, int MinorId)
        {
            // EventGameRemoved is the only place that clears this flag, so repeated detect events
            // for a running game do nothing.
            if (m_IsLoadedDefault == true)
            {
                /* do not reload app if already loading default profile  */
                return;
            }
            m_UiSaveLoad.GameListSelectedSet(MajorId.ToString(), MinorId.ToString());
            {
                /* Feed the game-detect event to CDALP so it tracks the active product/variant. */
                _CDALPManager.EventGameArrived(MajorId, MinorId);
                /* Remember the detected (major, minor) so the deferred per-car
                 * profile load can key off the exact variant. */
                m_DetectedGameMajorId = MajorId;
                // These ids override the caller's ids in CarLoadCDALP for as long as the game is
                // detected.
                m_DetectedGameMinorId = MinorId;
            }

            PCXmlFileGameConfig GameConfig = new PCXmlFileGameConfig();
            GameConfig.Initialize();

            // The game index picks the default file name from GameProfileList; a game missing
            // from the configuration is treated as having no default.
            int nIndexGame = GameConfig.GameIndexGet(MajorId, MinorId);
            string DefaultSetting = (nIndexGame < 0) ? "" : GameConfig.GameProfileList[nIndexGame];

            // Cleared before the empty-default return, so car-bound profiles still load for games
            // that have no default profile.
            m_GameStopped = false;
            /* Check if no default setting - empty selection */
            if (DefaultSetting == "")
            {
                // With no default configured, only the active-profile mismatch display is
                // refreshed and nothing is loaded.
                m_UiSaveLoad.ActiveProfileGameMismatchUpdate();
                return;
            }

            /* Get default settings file info */
            string BaseType = GameControlDll.BASE_TYPE.UNINITIALIZED.ToString();
            string WheelType = GameControlDll.WHEEL_TYPE.UNINITIALIZED.ToString();
            string SwType = GameControlDll.STEERINGWHEEL_TYPE.UNINITIALIZED.ToString();
            string PedalType = GameControlDll.PEDAL_TYPE.UNINITIALIZED.ToString();
            string ButtonModuleType = "False";
            string IsCheckboxITMAvailable = "False";

            short ButtonLedType = GameControlDll.BUTTONLED_TYPE.UNINITIALIZED;

            // Profiles live in one folder per game. For example, major 4 and minor 9 give
            // APPDATASETTINGSFOLDER\4_9.
            string GameSettingsDir = LogHelper.DIR.APPDATASETTINGSFOLDER + @"\" + MajorId.ToString() + "_" + MinorId.ToString();
            // Fills the ref strings, which start at the UNINITIALIZED names, with the device types
            // recorded in the default file.
            PCXmlFileWheelSettings.PreLoadDeviceInfo(
                GameSettingsDir + @"\" + DefaultSetting,
                ref BaseType, ref WheelType, ref SwType, ref PedalType, ref ButtonModuleType, ref IsCheckboxITMAvailable, false);

            /* check if to show mismatch dialog message for auto load*/
            bool DeviceMismatchWarningIsChecked = PCUiUserControlFlyoutSettings.Instance.DeviceMismatchWarningIsChecked;
            bool IsDevicesMatchAutoLoad = true;
            // The device comparison runs only when the mismatch warning setting is checked;
            // otherwise the load goes ahead.
            if (DeviceMismatchWarningIsChecked == true)
            {
                IsDevicesMatchAutoLoad = await PrivateIsDevicesMatchAutoLoad(BaseType, WheelType, SwType, PedalType);
            }
            if (IsDevicesMatchAutoLoad == true)
            {
                try
                {
                    if (m_DeviceWheel != null)
                    {
                        // With no wheel connected, ButtonLedType stays UNINITIALIZED for the load.
                        ButtonLedType = m_DeviceWheel.Properties.ButtonLedType;
                    }
                }
                catch (Exception)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCDeviceWheelSaveLoad::EventGameDetected m_Device NULL");
                }
                string gameProfileFilePath = GameSettingsDir + @"\" + DefaultSetting;
                // Each PreLoad call returns non-null when its section exists in the file. The load
                // flags therefore follow the file's contents, not the UI checkboxes. The four
                // LED-related sections become one LED flag, and the base and rim ITM sections
                // become one ITM flag.
                bool IsPresentTuningMenu = PCXmlFileWheelSettings.PreLoadTuningMenu(gameProfileFilePath) != null;
                bool IsPresentDynamicFfb = PCXmlFileWheelSettings.PreLoadDynamicFfb(gameProfileFilePath) != null;
                bool IsPresentVibration = PCXmlFileWheelSettings.PreLoadVibration(gameProfileFilePath) != null;
                bool IsPresentLedDisplay = PCXmlFileWheelSettings.PreLoadLedDisplay(gameProfileFilePath) != null;
                bool IsPresentLedFlags = PCXmlFileWheelSettings.PreLoadLedFlags(gameProfileFilePath) != null;
                bool IsPresentRevLed = PCXmlFileWheelSettings.PreLoadRevLed(gameProfileFilePath) != null;
                bool IsPresentRevLedBase = PCXmlFileWheelSettings.PreLoadRevLedBase(gameProfileFilePath) != null;
                bool IsPresentWheelBaseItm = PCXmlFileWheelSettings.PreLoadWheelBaseITM(gameProfileFilePath) != null;
                bool IsPresentWheelRimItm = PCXmlFileWheelSettings.PreLoadWheelRimITM(gameProfileFilePath) != null;

                PrivateLoad(GameSettingsDir,
                            DefaultSetting,
                            MajorId, MinorId,
                            IsPresentTuningMenu,
                            IsPresentDynamicFfb,
                            IsPresentVibration,
                            (IsPresentLedDisplay || IsPresentLedFlags || IsPresentRevLed || IsPresentRevLedBase),
                            (IsPresentWheelBaseItm || IsPresentWheelRimItm),
                            ButtonLedType);

                // Clears the manager's record of the last loaded profile, so the next tick loads
                // the car's bound profile over this default.
                _CDALPManager.ClearLoadedProfile();

                m_UiSaveLoad.ProfileListBuild(Path.GetFileNameWithoutExtension(DefaultSetting));
                m_IsLoadedDefault = true;
                m_IsLoaded = false;
            }
        }

        /// <summary>
        /// Loads the profile bound to a car id through the profile-to-car list. It does nothing
        /// when no profile is bound or the game has stopped. Unlike the CDALP path it honors the
        /// device-mismatch setting, and when the warning is off it reads the stored
        /// DeviceMismatchOk choice instead.
        /// </summary>
        public async void CarLoad(int MajorId, int MinorId, string carId)
        {
            string ProfileName = GetProfileName(carId);
            if (ProfileName == null || m_GameStopped == true)
            {
                return;
            }

            // Selects the game in the UI list first, so the list's game ids match the profile that
            // is about to load.
            m_UiSaveLoad.GameListSelectedSet(MajorId.ToString(), MinorId.ToString());

            PCXmlFileGameConfig GameConfig = new PCXmlFileGameConfig();
            GameConfig.Initialize();

            int nIndexGame = GameConfig.GameIndexGet(MajorId, MinorId);
            string DefaultSetting = GameConfig.GameProfileList[nIndexGame];

            /* Get default settings file info */
            string BaseType = GameControlDll.BASE_TYPE.UNINITIALIZED.ToString();
            string WheelType = GameControlDll.WHEEL_TYPE.UNINITIALIZED.ToString();
            string SwType = GameControlDll.STEERINGWHEEL_TYPE.UNINITIALIZED.ToString();
            string PedalType = GameControlDll.PEDAL_TYPE.UNINITIALIZED.ToString();
            string ButtonModuleType = "False";
            string IsCheckboxITMAvailable = "False";
            short ButtonLedType = GameControlDll.BUTTONLED_TYPE.UNINITIALIZED;

            string GameSettingsDir = LogHelper.DIR.APPDATASETTINGSFOLDER + @"\" + MajorId.ToString() + "_" + MinorId.ToString();
            PCXmlFileWheelSettings.PreLoadDeviceInfo(
                GameSettingsDir + @"\" + ProfileName,
                ref BaseType, ref WheelType, ref SwType, ref PedalType, ref ButtonModuleType, ref IsCheckboxITMAvailable, false);

            /* check if to show mismatch dialog message for auto load when the checkbox is checked*/
            bool DeviceMismatchWarningIsChecked = PCUiUserControlFlyoutSettings.Instance.DeviceMismatchWarningIsChecked;
            bool IsDevicesMatchAutoLoad = true;
            if (DeviceMismatchWarningIsChecked == true)
            {
                // With the warning on, PrivateIsDevicesMatchAutoLoad decides. With it off, the
                // registry value DeviceMismatchOk in the per-user settings key decides, and
                // IsDevicesMatchAutoLoad keeps its true value when that value is absent.
                IsDevicesMatchAutoLoad = await PrivateIsDevicesMatchAutoLoad(BaseType, WheelType, SwType, PedalType);
            }
            else
            {
                /* load the value from registry when the checkbox is unchecked. */
                PCUtilRegistry.GetRegistryValueCurrentUser(@"SOFTWARE\Welmenia\FanatecService\Settings", "DeviceMismatchOk", ref IsDevicesMatchAutoLoad);
            }

            if (IsDevicesMatchAutoLoad == true)
            {
                try
                {
                    // There is no null check here: without a wheel the NullReferenceException is
                    // caught and logged, and ButtonLedType stays UNINITIALIZED.
                    ButtonLedType = m_DeviceWheel.Properties.ButtonLedType;
                }
                catch (Exception)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCDeviceWheelSaveLoad::CarLoad m_Device NULL");
                }

                string gameProfileFilePath = GameSettingsDir + @"\" + ProfileName;
                bool IsPresentTuningMenu = PCXmlFileWheelSettings.PreLoadTuningMenu(gameProfileFilePath) != null;
                bool IsPresentDynamicFfb = PCXmlFileWheelSettings.PreLoadDynamicFfb(gameProfileFilePath) != null;
                bool IsPresentVibration = PCXmlFileWheelSettings.PreLoadVibration(gameProfileFilePath) != null;
                bool IsPresentLedDisplay = PCXmlFileWheelSettings.PreLoadLedDisplay(gameProfileFilePath) != null;
                bool IsPresentLedFlags = PCXmlFileWheelSettings.PreLoadLedFlags(gameProfileFilePath) != null;
                bool IsPresentRevLed = PCXmlFileWheelSettings.PreLoadRevLed(gameProfileFilePath) != null;
                bool IsPresentRevLedBase = PCXmlFileWheelSettings.PreLoadRevLedBase(gameProfileFilePath) != null;
                bool IsPresentWheelBaseItm = PCXmlFileWheelSettings.PreLoadWheelBaseITM(gameProfileFilePath) != null;
                bool IsPresentWheelRimItm = PCXmlFileWheelSettings.PreLoadWheelRimITM(gameProfileFilePath) != null;

                if (ProfileName == null && DefaultSetting == "")
                {
                    return;
                }
                else if (ProfileName == null && DefaultSetting != "")
                {
                    if (m_IsLoadedDefault == false)
                    {
                        PrivateLoad(GameSettingsDir,
                                      DefaultSetting,
                                      MajorId, MinorId,
                                      IsPresentTuningMenu,
                                      IsPresentDynamicFfb,
                                      IsPresentVibration,
                                      (IsPresentLedDisplay || IsPresentLedFlags || IsPresentRevLed || IsPresentRevLedBase),
                                      (IsPresentWheelBaseItm || IsPresentWheelRimItm),
                                      ButtonLedType);

                        m_UiSaveLoad.ProfileListBuild(Path.GetFileNameWithoutExtension(DefaultSetting));
                        m_IsLoadedDefault = true;
                        m_IsLoaded = false;
                    }
                }
                else
                {
                    // Loads the bound profile with the section flags found in the file, then
                    // selects it in the profile list.
                    PrivateLoad(GameSettingsDir,
                                  ProfileName,
                                  MajorId, MinorId,
                                  IsPresentTuningMenu,
                                  IsPresentDynamicFfb,
                                  IsPresentVibration,
                                  (IsPresentLedDisplay || IsPresentLedFlags || IsPresentRevLed || IsPresentRevLedBase),
                                  (IsPresentWheelBaseItm || IsPresentWheelRimItm),
                                  ButtonLedType);

                    m_UiSaveLoad.ProfileListBuild(Path.GetFileNameWithoutExtension(ProfileName));
                    /* avoid the double loading, the profile name are stored here to later reload it if the game launches after */
                    m_PrevProfile = ProfileName;
                    m_PrevProfileLong = ProfileName;
                    m_IsLoadedDefault = false;
                    m_IsLoaded = true;
                }
            }
        }

        // CDALP
        // Dedupes per-car trace lines so a profile that cannot load does not repeat
        // the same entry on every telemetry tick.
        private void PrivateCdalpTrace(string Outcome)
        {
            string Line = "CDALP | car " + m_UiSaveLoad.CarId + " | " + Outcome;
            // Only consecutive duplicates are dropped. The same car and outcome on two ticks logs
            // once, and a change of car id or outcome logs again.
            if (Line == m_CdalpTraceLast)
            {
                return;
            }
            m_CdalpTraceLast = Line;
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, Line);
        }

        /// <summary>
        /// Quotes the bare file name for trace lines, for example "Race.pws" becomes "\"Race\"". A
        /// null name is treated as an empty one.
        /// </summary>
        private static string PrivateCdalpProfile(string ProfileName)
        {
            return "\"" + Path.GetFileNameWithoutExtension(ProfileName ?? "") + "\"";
        }

        public void CarLoadCDALP(int MajorId,
                                 int MinorId,
                                 string ProfileName,
                                 bool isCarPresetAvailable)
        {
            // Key the load off the detected game (major, minor) when one is known,
            // not off the ids passed in by the caller.
            if (m_DetectedGameMajorId >= 0)
            {
                MajorId = m_DetectedGameMajorId;
                MinorId = m_DetectedGameMinorId;
            }

            // Suppresses repeats of the same profile within 2000 ms. A request at 0 ms loads, one
            // at 1500 ms is only traced as retrying, and one at 2100 ms is attempted again. The
            // attempt is recorded before loading, so failed loads are throttled too.
            if (ProfileName == m_CdalpLastAttemptProfile
                && (DateTime.Now - m_CdalpLastAttemptTime).TotalMilliseconds < 2000)
            {
                PrivateCdalpTrace(PrivateCdalpProfile(ProfileName) + " | not loaded yet, retrying");
                return;
            }
            m_CdalpLastAttemptProfile = ProfileName;
            m_CdalpLastAttemptTime = DateTime.Now;

            try
            {
                // Exceptions are caught here so a failing profile cannot abort the telemetry tick,
                // which calls this while holding _CdalpLoadLock.
                PrivateCarLoadCDALP(MajorId, MinorId, ProfileName, isCarPresetAvailable);
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR,
                    "CarLoadCDALP " + MajorId + "." + MinorId + " " + ProfileName + " failed: " + e.Message);
                PrivateCdalpTrace(PrivateCdalpProfile(ProfileName) + " | load failed: " + e.Message);
            }
        }

        /// <summary>
        /// Does the actual CDALP load. It resolves the game's folder, drops LED sections according
        /// to the LED priority settings, and applies the file with PrivateLoad without any
        /// device-mismatch check. It then reports the load to CDALPManager and writes a trace line.
        /// </summary>
        private void PrivateCarLoadCDALP(int MajorId,
                                         int MinorId,
                                         string ProfileName,
                                         bool isCarPresetAvailable)
        {
            // A null profile name and a stopped game both end here with the same trace text.
            if (ProfileName == null || m_GameStopped == true)
            {
                PrivateCdalpTrace(PrivateCdalpProfile(ProfileName) + " | not loaded: game stopped");
                return;
            }

            m_UiSaveLoad.GameListSelectedSet(MajorId.ToString(), MinorId.ToString());

            PCXmlFileGameConfig GameConfig = new PCXmlFileGameConfig();
            GameConfig.Initialize();

            int nIndexGame = GameConfig.GameIndexGet(MajorId, MinorId);
            // An unknown game stops here with an error log and a trace line, before the index is
            // used to read GameProfileList.
            if (nIndexGame < 0)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR,
                    "CarLoadCDALP: game " + MajorId + "." + MinorId + " not in game config");
                PrivateCdalpTrace(PrivateCdalpProfile(ProfileName) +
                    " | not loaded: game " + MajorId + "." + MinorId + " not in game config");
                return;
            }
            string DefaultSetting = GameConfig.GameProfileList[nIndexGame];

            /* Get default settings file info */
            string BaseType = GameControlDll.BASE_TYPE.UNINITIALIZED.ToString();
            string WheelType = GameControlDll.WHEEL_TYPE.UNINITIALIZED.ToString();
            string SwType = GameControlDll.STEERINGWHEEL_TYPE.UNINITIALIZED.ToString();
            string PedalType = GameControlDll.PEDAL_TYPE.UNINITIALIZED.ToString();
            string ButtonModuleType = "False";
            string IsCheckboxITMAvailable = "False";
            short ButtonLedType = GameControlDll.BUTTONLED_TYPE.UNINITIALIZED;

            string GameSettingsDir = LogHelper.DIR.APPDATASETTINGSFOLDER + @"\" + MajorId.ToString() + "_" + MinorId.ToString();
            PCXmlFileWheelSettings.PreLoadDeviceInfo(
                GameSettingsDir + @"\" + ProfileName,
                ref BaseType, ref WheelType, ref SwType, ref PedalType, ref ButtonModuleType, ref IsCheckboxITMAvailable, false);

            /* CDALP profile loading: device-mismatch checks are deliberately skipped so a
             * bound per-car profile always loads, even on a different wheel base or wheel. */
            _ = PCUiUserControlFlyoutSettings.Instance.DeviceMismatchWarningIsChecked;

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
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCDeviceWheelSaveLoad::CarLoadCDALP m_Device NULL");
                }

                string gameProfileFilePath = GameSettingsDir + @"\" + ProfileName;

                bool IsPresentTuningMenu = PCXmlFileWheelSettings.PreLoadTuningMenu(gameProfileFilePath) != null;
                bool IsPresentDynamicFfb = PCXmlFileWheelSettings.PreLoadDynamicFfb(gameProfileFilePath) != null;
                bool IsPresentVibration = PCXmlFileWheelSettings.PreLoadVibration(gameProfileFilePath) != null;
                bool IsPresentLedDisplay = PCXmlFileWheelSettings.PreLoadLedDisplay(gameProfileFilePath) != null;
                bool IsPresentLedFlags = PCXmlFileWheelSettings.PreLoadLedFlags(gameProfileFilePath) != null;
                bool IsPresentRevLed = PCXmlFileWheelSettings.PreLoadRevLed(gameProfileFilePath) != null;
                bool IsPresentRevLedBase = PCXmlFileWheelSettings.PreLoadRevLedBase(gameProfileFilePath) != null;
                bool IsPresentWheelBaseItm = PCXmlFileWheelSettings.PreLoadWheelBaseITM(gameProfileFilePath) != null;
                bool IsPresentWheelRimItm = PCXmlFileWheelSettings.PreLoadWheelRimITM(gameProfileFilePath) != null;

                // LED sections are skipped when display output is off. They are also skipped when
                // display output is on, LED output has priority and a car preset was just applied.
                // For example, with all three true, the LED flags become false and ButtonLedType
                // becomes 0, so the LED values SetProfileBasedOnCarID applied stay in place.
                if (GameControlMain.IsDisplayOutputEnabled == false ||
                    (GameControlMain.IsDisplayOutputEnabled == true && GameControlMain.PrioLedOutput == true && isCarPresetAvailable == true))
                {
                    IsPresentLedDisplay = false;
                    IsPresentLedFlags = false;
                    IsPresentRevLed = false;
                    IsPresentRevLedBase = false;
                    ButtonLedType = 0;
                }
                // When game hardware support is off, the LED sections are never applied on this
                // path.
                if (GameControlMain.ActiveGameHardWareSupportEnabled == false)
                {
                    IsPresentLedDisplay = false;
                    IsPresentLedFlags = false;
                    IsPresentRevLed = false;
                    IsPresentRevLedBase = false;
                    ButtonLedType = 0;
                }

                if (ProfileName == null && DefaultSetting == "")
                {
                    return;
                }
                else if (ProfileName == null && DefaultSetting != "")
                {
                    if (m_IsLoadedDefault == false)
                    {
                        PrivateLoad(GameSettingsDir,
                                      DefaultSetting,
                                      MajorId, MinorId,
                                      IsPresentTuningMenu,
                                      IsPresentDynamicFfb,
                                      IsPresentVibration,
                                      (IsPresentLedDisplay || IsPresentLedFlags || IsPresentRevLed || IsPresentRevLedBase),
                                      (IsPresentWheelBaseItm || IsPresentWheelRimItm),
                                      ButtonLedType);

                        m_UiSaveLoad.ProfileListBuild(Path.GetFileNameWithoutExtension(DefaultSetting));
                        m_IsLoadedDefault = true;
                        m_IsLoaded = false;
                    }
                }
                else
                {
                    // Applies the bound profile with the adjusted flags and selects it in the
                    // profile list.
                    PrivateLoad(GameSettingsDir,
                                  ProfileName,
                                  MajorId, MinorId,
                                  IsPresentTuningMenu,
                                  IsPresentDynamicFfb,
                                  IsPresentVibration,
                                  (IsPresentLedDisplay || IsPresentLedFlags || IsPresentRevLed || IsPresentRevLedBase),
                                  (IsPresentWheelBaseItm || IsPresentWheelRimItm),
                                  ButtonLedType);

                    m_UiSaveLoad.ProfileListBuild(Path.GetFileNameWithoutExtension(ProfileName));
                    /* avoid the double loading, the profile name are stored here to later reload it if the game launches after */
                    m_PrevProfile = ProfileName;
                    m_PrevProfileLong = ProfileName;
                    m_IsLoadedDefault = false;
                    m_IsLoaded = true;

                    // Reports the load to the manager. The tick checks the manager's last loaded
                    // profile before it asks for the same profile again.
                    _CDALPManager.ProfileLoaded(ProfileName);
                    // The trace adds "(game not running yet)" when the profile was loaded before
                    // the manager saw the game process running.
                    PrivateCdalpTrace(PrivateCdalpProfile(ProfileName)
                        + " | loaded" + (_CDALPManager.IsGameRunning ? "" : " (game not running yet)"));
                }
            }
        }

        /* Gets the profile name from GUI list objects or listbox member objects*/
        private string GetProfileName(string carId)
        {
            // Returns the profile bound to carId by exact string comparison, or null. The scan
            // stops at the first entry with a null id, so entries after it are never searched.
            string name = null;
            {
                foreach (var item in m_UiSaveLoad.ProfileCarList)
                {
                    if (item.ProfileListItemId == null)
                    {
                        break;
                    }
                    if (item.ProfileListItemId.ToString() == carId)
                    {
                        name = item.ProfileListItemProfileName.ToString();
                        break;
                    }
                }
            }
            return name;
        }

        /* Gets the friendly name of the car from GUI list objects or listbox member objects */
        public string GetFriendlyCarName(string carName)
        {
            // Locks CarList while searching by car id and returns null when there is no match.
            // PrivateTrySaveProfileCarsListAdd leaves out entries for which this returns null.
            lock (m_UiSaveLoad.CarList)
            {
                string name = null;
                foreach (var item in m_UiSaveLoad.CarList)
                {
                    if (item.CarListItemId == carName)
                    {
                        name = item.CarListItemCarName;
                        break;
                    }
                }
                return (name);
            }
        }

        /// <summary>
        /// Resets all per-game state when the game exits. Order matters: the default flag, detected
        /// ids and retry key are cleared first, so the next game start and the next CDALP load are
        /// not blocked. CarLoad then runs with an empty car id before m_GameStopped is set. After
        /// that come the UI button, the car and game names and the game flags.
        /// </summary>
        public void EventGameRemoved()
        {
            m_IsLoadedDefault = false;
            int major = -1, minor = -1;
            string carId = "";

            m_TelemetryDataJsonShared.DataGet(@"Major", ref major);
            m_TelemetryDataJsonShared.DataGet(@"Minor", ref minor);

            // The manager is told the process stopped before the detected ids are reset, so later
            // CarLoadCDALP calls fall back to the ids passed in.
            _CDALPManager.EventGameProcessStopped();
            m_DetectedGameMajorId = -1;
            m_DetectedGameMinorId = -1;
            m_CdalpLastAttemptProfile = "";
            // Runs while m_GameStopped is still false, so it is not rejected by the stopped check.
            // It loads only if some profile-to-car entry has an empty id.
            CarLoad(major, minor, carId);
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

            // Set last, so from here on CarLoad and PrivateCarLoadCDALP refuse loads until
            // EventGameDetected clears it.
            m_GameStopped = true;
            m_CustomCar = false;
        }


        /// <summary>
        /// Detect state for games that accept custom cars. With an empty name the text is the
        /// generic detect label, otherwise it names the car. The button is enabled and the stored
        /// car name is cleared.
        /// </summary>
        private void SetDetectAndBindButtonToDetectState(string CarName = "")
        {
            if (CarName.Length == 0)
                m_UiSaveLoad.CurrentCar = "Detect custom car";
            else
                m_UiSaveLoad.CurrentCar = "Add current car [" + CarName + "] to profile";
            m_UiSaveLoad.ButtonDetectCarEnabled = true;
            m_currentCarName = null;
        }
        private void SetDetectAndBindButtonToDetectDeactivateState()
        {
            m_UiSaveLoad.CurrentCar = "Detect custom car";
            m_UiSaveLoad.ButtonDetectCarEnabled = false;
            m_currentCarName = null;
        }
        /// <summary>
        /// Picks one of four button states. Disabled comes first, when no game is running, there is
        /// no car id, the selected game differs from the running one, or the car is already bound.
        /// Next, a known car name enables binding. Otherwise games that accept custom cars get
        /// detect mode, and the rest get the inactive detect state.
        /// </summary>
        private void SetDetectAndBindButton(bool IsGameRunning,
                                            string CarId,
                                            string CarIdLong)
        {
            // The single | evaluates every operand, so IsCarAlreadyBound always runs and may
            // disable the button as a side effect, even when an earlier condition is already true.
            var isButtonToBeDisabled = (!IsGameRunning |
                                        CarId == "" |
                                        (m_currentSelectedGameListItem != m_currentRunningGame) |
                                        (IsCarAlreadyBound(CarId, CarIdLong)));
            // The car name is looked up before the decision, so the disabled state can still show
            // it. For example, a bound car named "GT3" shows "Add current car [GT3] to profile"
            // with the button disabled.
            var carName = GetCarName(CarId, CarIdLong); 
            if (isButtonToBeDisabled)
            {
                SetDetectAndBindButtonToBindDisabledState(carName);
                return;
            }

            if (carName != string.Empty)
            {
                SetDetectAndBindButtonToBindEnabledState(carName);
                return;
            }                         

            if (IsGameCustomCarSupporting())
            {
                SetDetectAndBindButtonToDetectState(carName);
                return;
            }

            SetDetectAndBindButtonToDetectDeactivateState();
        }

        /// <summary>
        /// Compares against the names DetectCurrentGame stores, so only the "AC", "AMS2" and "rF2"
        /// detections offer custom-car detection.
        /// </summary>
        private bool IsGameCustomCarSupporting()
        {
            if (m_currentRunningGame == "AC")
                return true;

            if (m_currentRunningGame == "AMS2")
                return true;

            if (m_currentRunningGame == "rF2")
                return true;

            return false;
        }

        /// <summary>
        /// Bind label with the button disabled. Without a car name the label omits the brackets.
        /// </summary>
        private void SetDetectAndBindButtonToBindDisabledState(string CarName = "")
        {
            if (CarName == "")
                m_UiSaveLoad.CurrentCar = "Add current car to profile";
            else
                m_UiSaveLoad.CurrentCar = "Add current car [" + CarName + "] to profile";
            m_UiSaveLoad.ButtonDetectCarEnabled = false;
            m_currentCarName = null;
        }
        
        /// <summary>
        /// Bind state with the button enabled. The car name is kept in m_currentCarName while this
        /// state holds.
        /// </summary>
        private void SetDetectAndBindButtonToBindEnabledState(string CarName)
        {
            m_UiSaveLoad.CurrentCar = "Add current car [" + CarName + "] to profile";
            m_UiSaveLoad.ButtonDetectCarEnabled = true;
            m_currentCarName = CarName;
        }

        /// <summary>
        /// Looks in the default car list by the short id first, then in the custom list by the long
        /// id. It returns "" when the id is empty or neither list has the car. Both lists are read
        /// under the CarList lock.
        /// </summary>
        private string GetCarName(string CarId, string CarIdLong)
        {
            lock (m_UiSaveLoad.CarList)
            {
                if (CarId == "")
                {
                    return "";
                }

                // default car list
                foreach (var item in m_UiSaveLoad.CarList)
                {
                    if (CarId == item.CarListItemId)
                    {
                        return item.CarListItemCarName;
                    }
                }

                // custom car list
                foreach (var item in m_UiSaveLoad.CarListCustom)
                {
                    if (CarIdLong == item.CarListItemId)
                    {
                        return item.CarListItemCarName;
                    }
                }

                return "";
            }
        }

        /// <summary>
        /// Reads Major and Minor from telemetry and, on a match, stores the game name as a side
        /// effect. For example, with major 4 and minor 9, only the (4, 9) call returns true and
        /// m_currentRunningGame becomes "F1"; the other F1 variants share that name but get false.
        /// </summary>
        private bool DetectCurrentGame(string game, int majorId, int minorId = 0)
        {
            int major = -1, minor = -1;

            m_TelemetryDataJsonShared.DataGet(@"Major", ref major);
            m_TelemetryDataJsonShared.DataGet(@"Minor", ref minor);
            if ((majorId == major) &&
                (minorId == minor))
            {
                m_currentRunningGame = game;
                return true;
            }
            
            return false;
        }

        

        /// <summary>
        /// Compares the selected game list item's id strings with the given ids and stores the game
        /// name on a match. A null selection throws, and the tick's catch then ends the tick.
        /// </summary>
        private bool DetectCurrentGameListItem(string game, int majorId, int minorId = 0)
        {
            if ((m_UiSaveLoad.GameListSelectedItem.GameListItemMajorId == majorId.ToString()) &&
                (m_UiSaveLoad.GameListSelectedItem.GameListItemMinorId == minorId.ToString()))
            {
                m_currentSelectedGameListItem = game;
                return true;
            }

            return false;
        }

        /* Builds the CDALP argument profile list from the enabled GUI profile list.
         * The profiles are supplied as inputs (the same data the GUI shows); the selection
         * priority itself stays in CDALPManager. */
        private List<CDALPItem> FromProfileList()
        {
            try
            {
                // Before the snapshot, the UI game selection follows the game marked active in the
                // games listbox, and the profile-to-car list is rebuilt for it. A failure here is
                // only logged, and the snapshot below still uses whatever list exists.
                if (PCUiUserControlListboxGames.Instance.AvailableGameList.Any(x => x.IsActive == true) == true)
                {
                    if (m_UiSaveLoad.GameList.Any(x => x.GameListItemTitle == PCUiUserControlListboxGames.Instance.AvailableGameList.FirstOrDefault(a => a.IsActive == true).Name) == true)
                    {
                        m_UiSaveLoad.GameListSelectedItem = m_UiSaveLoad.GameList.FirstOrDefault(x => x.GameListItemTitle == PCUiUserControlListboxGames.Instance.AvailableGameList.FirstOrDefault(a => a.IsActive == true).Name);
                        m_UiSaveLoad.ProfileToCarListBuild();
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "FromProfileList Failed to update profile " + e.Message.ToString());
            }
            List<ProfileListItem> ProfileList;
            // The list is copied under its lock, so rebuilds running on other threads cannot
            // change it during the loop below.
            lock (m_UiSaveLoad.ProfileCarListLock)
            {
                ProfileList = m_UiSaveLoad.ProfileCarList.ToList();
            }

            List<CDALPItem> ProfileArg = new List<CDALPItem>();
            /* The enabled-list order is the selection priority (first enabled match wins). */
            foreach (var item in ProfileList)
            {
                // Null entries are skipped; every other entry becomes a (car id, profile name)
                // pair in list order.
                if (item != null)
                {
                    ProfileArg.Add(new CDALPItem(item.ProfileListItemId, item.ProfileListItemProfileName));
                }
            }

            return ProfileArg;
        }

        /// <summary>
        /// Reports whether the selected settings item already has this car bound, matching either
        /// the short or the long id. On a match it also disables the detect button.
        /// </summary>
        private bool IsCarAlreadyBound(string CarId, string CarIdLong)
        {
            var settingListItem = m_UiSaveLoad.SettingsListSelectedItem;
            if (settingListItem == null)
            {
                return false;
            }
            foreach (var BoundCarItem in settingListItem.SettingListItemBoundCarsId)
            {
                if ((BoundCarItem == CarId) ||
                    (BoundCarItem == CarIdLong))
                {
                    m_UiSaveLoad.ButtonDetectCarEnabled = false;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Per-tick pipeline. It reads the car ids, redetects the running game when needed and
        /// matches the game list selection. It then stores the default when the game or selection
        /// changes, refreshes the CDALP list at most once a second and applies a car preset when
        /// LED priority allows. For supported games it loads changed or bound profiles, publishes
        /// the LED status and updates the detect button. Any exception only logs and ends the tick.
        /// </summary>
        public void EventTelemetryDataReady()
        {
            try
            {
                if (m_TelemetryDataJsonShared == null)
                    return;

                // used to determine if a vital game data element changes
                var gtData = m_TelemetryDataJsonShared.GetGameTelemetryData();
                // Combines the current and previous telemetry, so the manager can react to changes
                // between two ticks.
                var gtDataInfo = new GTDataInfo(gtData, _GTDataPrevios);

                // detects individual games used to make GUI decisions
                var CarId = "";
                var CarIdLong = "";
                // Both ids are copied to the UI model on every tick; PrivateCdalpTrace and the
                // custom-car save read them from there.
                m_TelemetryDataJsonShared.DataGet(@"CarId", ref CarId);
                m_UiSaveLoad.CarId = CarId;
                m_TelemetryDataJsonShared.DataGet(@"CarIdLong", ref CarIdLong);
                m_UiSaveLoad.CarIdLong = CarIdLong;

                // Detection reruns only while m_prevGame differs from m_currentRunningGame. For
                // example, after EventGameRemoved m_prevGame is null and the name is "UNDEFINED",
                // so the next tick runs detection. Once the game is not stopped, m_prevGame takes
                // the resulting name and detection pauses.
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
                // The list flags are recomputed every tick, because the user can change the
                // selected game at any time.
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

                // set the default profile whenever the game or the selected profile changes
                var TelemetrySettings = $"{gtDataInfo.Major}_{gtDataInfo.Minor}" + "|" + SelectedProfileFileName;
                if (TelemetrySettings != _SetAsDefaultKey)
                {
                    _SetAsDefaultKey = TelemetrySettings;
                    using (var profile = LogHelper.PerfProbe.Measure("SaveLoad.SetAsDefault"))
                        if (PrivateIsDefaultChangeNeeded(gtDataInfo.Major, gtDataInfo.Minor))
                            PrivateSetAsDefault(gtDataInfo.Major, gtDataInfo.Minor);
                }

                // refresh the enabled profile list for CDALP at most once per second
                if ((DateTime.Now - m_CdalpProfileListTime).TotalMilliseconds >= 1000)
                {
                    m_CdalpProfileListTime = DateTime.Now;
                    using (var profile = LogHelper.PerfProbe.Measure("SaveLoad.CdalpProfileList"))
                        _CDALPManager.SetProfileList(FromProfileList());
                }

                // CDALP
                var didSetProfile = false;
                // The car preset lookup runs only when display output, hardware support and LED
                // priority are all on. Its result is passed to CarLoadCDALP so the profile load
                // can leave the preset's LEDs alone.
                if (GameControlMain.IsDisplayOutputEnabled &&
                    GameControlMain.ActiveGameHardWareSupportEnabled &&
                    GameControlMain.PrioLedOutput)
                {
                    using (var profile = LogHelper.PerfProbe.Measure("SaveLoad.ProfileByCarId"))
                        didSetProfile = SetProfileBasedOnCarID(gtDataInfo, CarId, CarIdLong);
                }
                if (_CDALPManager.SupportsGame)
                {
                  // This measurement is disposed by hand just before the LED status is published,
                  // so publishing and the button update are timed separately.
                  var profile = LogHelper.PerfProbe.Measure("SaveLoad.Cdalp");
                  {
                    // Telemetry is passed to the manager before ProfileChangeDetect, so change
                    // detection sees this tick's data.
                    _CDALPManager.EventDataArrived(gtDataInfo);
                    string profileName;
                    lock (_CdalpLoadLock)
                    {
                        // A non-empty name from change detection is loaded first. Otherwise a
                        // car-bound profile is loaded only when it differs from the manager's last
                        // loaded profile. With a car id but no bound profile, only a trace line is
                        // written.
                        profileName = _CDALPManager.ProfileChangeDetect();
                        if (profileName != "")
                        {
                            CarLoadCDALP(gtDataInfo.Major, gtDataInfo.Minor, profileName, didSetProfile);
                        }
                        else if (_CDALPManager.PrivateHasCarProfile(CarId, CarIdLong))
                        {
                            profileName = _CDALPManager.PrivateProfilNameGet(CarId, CarIdLong);
                            // Clearing _LastLoadedProfile through RefreshCurrentLoadedProfiles
                            // makes this comparison fail, which forces the bound profile to load
                            // again on the next tick.
                            if (_CDALPManager._LastLoadedProfile != profileName)
                            {
                                CarLoadCDALP(gtDataInfo.Major, gtDataInfo.Minor, profileName, didSetProfile);
                            }
                            else
                            {
                                PrivateCdalpTrace(PrivateCdalpProfile(profileName) + " | already loaded");
                            }
                        }
                        else if (!string.IsNullOrEmpty(CarId))
                        {
                            /* A CarId identifies the car being driven, but no enabled profile
                             * is bound to this car. */
                            PrivateCdalpTrace("no profile bound");
                        }
                    }

                    // show a notice in GUI if car does not have profile
                    var IsDefaultProfileMissing = false;
                    // The notice applies when display output is on, no car preset was applied and
                    // the active profile model's name is blank.
                    if (GameControlMain.IsDisplayOutputEnabled &&
                        didSetProfile == false &&
                        PCUiUserControlTabSaveLoad.Instance != null &&
                        PCUiUserControlTabSaveLoad.Instance.GetActiveProfileModel() != null &&
                        string.IsNullOrWhiteSpace(PCUiUserControlTabSaveLoad.Instance.GetActiveProfileModel().ProfileName))
                    {
                        IsDefaultProfileMissing = true;
                    }

                    /* determine status */
                    var status = LogHelper.LED_STATUS.PROFILE_LOADED;
                    if (didSetProfile)
                    {
                        status = LogHelper.LED_STATUS.CAR_PRESET_SET;
                    }
                    else if (IsDefaultProfileMissing)
                    {
                        status = LogHelper.LED_STATUS.PROFILE_ACTIVE;
                    }
                    profile.Dispose();
                    PublishLEDStatus((int)status);

                    /* determine detect enable state */
                    using (var profile2 = LogHelper.PerfProbe.Measure("SaveLoad.DetectAndBindButton"))
                        SetDetectAndBindButton(_CDALPManager.IsGameRunning, _CDALPManager.CarId, _CDALPManager.CarIdLong);

                    // Only stored on this branch, so for unsupported games the previous-tick data
                    // stays at the last supported tick.
                    _GTDataPrevios = gtData;
                  }
                }
                else
                {
                    // For games the manager does not support, the button shows the generic bind
                    // label and stays disabled.
                    SetDetectAndBindButtonToBindDisabledState();
                }
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "EventTelemetryDataReady Failed " + e.Message.ToString());
            }
        }

        /// <summary>
        /// Static, so all instances share the selected file name. The tick uses it in the default
        /// key, and PrivateSetAsDefault writes it as the game default.
        /// </summary>
        public static string SelectedProfileFileName = string.Empty;

        public static string CarSelected = string.Empty;

        /// <summary>
        /// Path of the last applied recommended car profile. It is volatile so each tick reads the
        /// latest value, and an unchanged path skips reapplying.
        /// </summary>
        public static volatile string CarProfilePath = string.Empty;

        /// <summary>
        /// Looks up the recommended profile content for this game and car, and applies its LED
        /// sections only when the profile path changes. It returns whether any content exists, so
        /// later ticks for the same car still report a preset as set without applying it again.
        /// Errors are logged and return false.
        /// </summary>
        private bool SetProfileBasedOnCarID(GTDataInfo GTData, string CarId, string CarIdLong)
        {
            bool setProfileRecommended = false;
            try
            {
                const bool isCarProfileSelection = true; // recommended profle loading bash on car id
                // The car name found for these ids is stored in the static CarSelected, or "" when
                // the car is unknown.
                CarSelected = GetCarName(CarId, CarIdLong);
                string loadProfile = string.Empty;
                var RecContent = PCXmlFileWheelSettings.PwsRecommendedCarProfileLocally(GTData.Major, GTData.Minor, CarId, ref loadProfile);
                setProfileRecommended = !string.IsNullOrWhiteSpace(RecContent);

                if (CarProfilePath == loadProfile)
                {
                    return setProfileRecommended;
                }

                CarProfilePath = loadProfile;

                const bool isRecommended = false; // updates to current set cheackboxes - not to set defaults
                // RecContent is XML text, not a path; passing true for the car-selection argument
                // makes UpdateProfileBasedonCurrentSettings parse it as a string and apply only
                // the LED sections.
                UpdateProfileBasedonCurrentSettings(
                    RecContent, GTData.Major, GTData.Minor, false, isCarProfileSelection);

            }
            catch (Exception e)
            {
                setProfileRecommended = false;
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCDeviceWheelSaveLoad::SetProfileBasedOnCarID Failed " + e.Message.ToString());
            }
            return setProfileRecommended;
        }


        /// <summary>
        /// Forgets the manager's last loaded profile, so the next tick loads the car's bound
        /// profile again. Exceptions are swallowed.
        /// </summary>
        public void RefreshCurrentLoadedProfiles()
        {
            try
            {
                if (_CDALPManager != null)
                {
                    _CDALPManager._LastLoadedProfile = string.Empty;
                }
            }
            catch
            {
            }
        }

         /// <summary>
         /// Unloads the active profile, then clears the CDALP record so the same car profile loads
         /// again after a reconnect, then refreshes the profile list.
         /// </summary>
         public void EventBaseRemoved()
        {
            try
            {
                /* Surface the profile that is loaded right now, before it is unloaded
                 * below - once unloaded there is no longer a way to see which profile
                 * was active when the base was removed. Diagnostic only. */
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO,
                    "PCDeviceWheelSaveLoad::EventBaseRemoved | unloading active profile \""
                    + m_UiSaveLoad.ActiveProfileName + "\"");

                m_UiSaveLoad.ActiveProfileUnload();

                /* clear the last loaded CDALP profile so it is loaded again after a reconnect */
                RefreshCurrentLoadedProfiles();
                m_UiSaveLoad.ProfileListUpdateNotify();
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCDeviceWheelSaveLoad::EventBaseRemoved Failed! " + e.Message);
            }
        }

        public void CdalpKeepManualProfile()
        {
            // Marks the profile bound to the current car as loaded (without applying it),
            // so a manually loaded profile stays until the car actually changes.
            try
            {
                // Uses the same lock as the tick, so the manual profile cannot be marked loaded
                // while the tick is in the middle of detecting or loading.
                lock (_CdalpLoadLock)
                {
                    if (_CDALPManager == null || !_CDALPManager.SupportsGame)
                    {
                        return;
                    }
                    string carIdNow = _CDALPManager.CarId;
                    string carIdLongNow = _CDALPManager.CarIdLong;
                    if (_CDALPManager.PrivateHasCarProfile(carIdNow, carIdLongNow))
                    {
                        _CDALPManager.ProfileLoaded(_CDALPManager.PrivateProfilNameGet(carIdNow, carIdLongNow));
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "CdalpKeepManualProfile failed: " + e.Message);
            }
        }

        /// <summary>
        /// Builds a feature set from XML and hands it to the profile handler. With car selection,
        /// filePath holds XML text and only the LED sections are taken. Otherwise it is a file
        /// path, and tuning menu, vibration, dynamic FFB and ITM are taken too. Blank input does
        /// nothing.
        /// </summary>
        public void UpdateProfileBasedonCurrentSettings(
            string filePath,
            int majorID,
            int minorId,
            bool isRecommended,
            bool isCarProfileSelection)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return;
            }
            // XDocument.Parse reads a string of XML, while XDocument.Load reads the file at that
            // path.
            var xDocPws = isCarProfileSelection == true ? XDocument.Parse(filePath) :  XDocument.Load(filePath);
            // Sections not found in the XML stay null in this set when it is applied.
            FeaturePropertyAggregation FeaturePropertyCopySet = new FeaturePropertyAggregation(
                                                    null, null, null, null, null,
                                                    null, null);
            if (xDocPws.Root != null)
            {
                FeaturePropertyUtilXML FeaturePropertyUtil = new FeaturePropertyUtilXML();
                FeaturePropertyUtil.SetXMLRoot(xDocPws.Root);

                FPButtonLedProfile copyButtonLedProfile = FeaturePropertyUtil.ButtonLedProfileLoad();
                if (copyButtonLedProfile != null)
                {
                    // The button LED, display LED and flag LED profiles are tagged with the game
                    // ids; the rev LED profiles are not.
                    copyButtonLedProfile.SetGameId(majorID, minorId);
                    FeaturePropertyCopySet.ButtonLedProfileCopySet = copyButtonLedProfile;
                }

                DisplayLedProfile copyDisplayProfile = FeaturePropertyUtil.DisplayLedProfileLoad();
                if (copyDisplayProfile != null)
                {
                    copyDisplayProfile.SetGameId(majorID, minorId);
                    FeaturePropertyCopySet.DisplayLedCopySet = copyDisplayProfile;
                }

                FlagLedsProfile copyFlagLedProfile = FeaturePropertyUtil.FlagLedsLoad();
                if (copyFlagLedProfile != null)
                {
                    copyFlagLedProfile.SetGameId(majorID, minorId);
                    FeaturePropertyCopySet.FlagLedCopySet = copyFlagLedProfile;
                }

                RevLedProfile copyRevLedWheelProfile = FeaturePropertyUtil.RevLedProfileLoad("RevLedProfileWheel");
                if (copyRevLedWheelProfile != null)
                {
                    FeaturePropertyCopySet.RevLedWheelCopySet = copyRevLedWheelProfile;
                }

                RevLedProfile copyRevLedBaseProfile = FeaturePropertyUtil.RevLedProfileLoad("RevLedProfileBase");
                if (copyRevLedBaseProfile != null)
                {
                    FeaturePropertyCopySet.RevLedBaseCopySet = copyRevLedBaseProfile;
                }

                if (isCarProfileSelection == false)
                {
                    FeaturePropertyTuningMenu copyTuningMenuProfile = FeaturePropertyUtil.TuningMenuLoad(
                        isRecommended == true ? "TuningMenu" : "TuningMenuProfile");
                    if (copyTuningMenuProfile != null)
                    {
                        FeaturePropertyCopySet.TuningMenuCopySet = copyTuningMenuProfile;
                    }
                }

                if (isCarProfileSelection == false)
                {
                    VibrationProfile copyVibrationProfile = FeaturePropertyUtil.VibrationProfileLoad();
                    if (copyVibrationProfile != null)
                    {
                        FeaturePropertyCopySet.VibrationCopySet = copyVibrationProfile;
                    }

                    FeaturePropertyDynamicFFB copyDynamicFfb = FeaturePropertyUtil.FFBProfileLoad();
                    if (copyDynamicFfb != null)
                    {
                        FeaturePropertyCopySet.DynamicFFBCopySet = copyDynamicFfb;
                    }

                    ITMProfile copyItmProfile = FeaturePropertyUtil.ITMProfileLoad();
                    if (copyItmProfile != null)
                    {
                        FeaturePropertyCopySet.ITMProfileCopySet = copyItmProfile;
                    }

                    // When an ITM section is present, its enabled state is also pushed to the ITM
                    // view model, if the wheel thread and that model exist.
                    if (copyItmProfile != null && PCThreadDeviceWheelMain.Instance != null &&
                        PCThreadDeviceWheelMain.Instance._ViewModelITM != null)
                    {
                        PCThreadDeviceWheelMain.Instance._ViewModelITM.PrivateItmEnabledCheck(copyItmProfile.IsEnabled);
                    }

                }
                // The set is applied even when every section is null.
                PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertySet(FeaturePropertyCopySet);
            }
        }

        #endregion Public Methods

        #region Private Methods

        private async void PrivateGameSelectionChanged()
        {
            int major = -1, minor = -1;

            m_TelemetryDataJsonShared.DataGet(@"Major", ref major);
            m_TelemetryDataJsonShared.DataGet(@"Minor", ref minor);

            // Puts the detect button into its disabled bind state; the next telemetry tick
            // recomputes it through SetDetectAndBindButton.
            SetDetectAndBindButtonToBindDisabledState();
        }

        /// <summary>
        /// Checks the typed file name, saves through PrivateSave, and on success reloads the saved
        /// file using the load checkboxes. It then rebuilds the profile list with that name
        /// selected. For example, "Race.pws" selects "Race" whether or not the file existed before.
        /// </summary>
        public void PrivateTrySave()
        {
            bool IsFileNameValid = PCUtilDirectoriesAndFiles.FileNameValid(m_UiSaveLoad.TextboxFileName);
            string OrigPathName = m_UiSaveLoad.GameSettingsDir + @"\" + m_UiSaveLoad.TextboxFileNameWithExtension;
            string ProfileName = m_UiSaveLoad.TextboxFileNameWithExtension;
            bool IsOverride = true;
            if (File.Exists(OrigPathName) == true)
            {
                ProfileName = Path.GetFileNameWithoutExtension(OrigPathName);
                IsOverride = true;
            }

            if (IsFileNameValid && IsOverride)
            {
                if (PrivateSave() == true)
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
                        LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCDeviceWheelSaveLoad::PrivateTrySave m_Device NULL");
                    }
                    PrivateLoad(m_UiSaveLoad.GameSettingsDir,
                                  m_UiSaveLoad.TextboxFileNameWithExtension,
                                  Convert.ToInt32(m_UiSaveLoad.GameMajorId),
                                  Convert.ToInt32(m_UiSaveLoad.GameMinorId),
                                  m_UiSaveLoad.CheckboxIsTuningMenuLoadChecked,
                                  m_UiSaveLoad.CheckboxIsDynamicFfbLoadChecked,
                                  m_UiSaveLoad.CheckboxIsVibrationLoadChecked,
                                  m_UiSaveLoad.CheckboxIsLedLoadChecked,
                                  m_UiSaveLoad.CheckboxIsItmLoadChecked,
                                  ButtonLedType);
                }
            }
            m_UiSaveLoad.ProfileListBuild(Path.GetFileNameWithoutExtension(ProfileName));
        }

        /// <summary>
        /// Adds the current car to the game's custom car list. The car's own id is used as its
        /// name, and characters from filterContent's set are removed. Any existing entry with the
        /// same filtered id is dropped and the car is appended at the end, so saving twice leaves
        /// one entry. The list is then rebuilt.
        /// </summary>
        private async void PrivateTrySaveCustomCarsList()
        {
            if (m_UiSaveLoad.CarId == null || m_UiSaveLoad.GameMajorId == null || m_UiSaveLoad.GameMinorId == null)
            {
                return;
            }

            m_UiSaveLoad.CarName = m_UiSaveLoad.CarId;

            string CarId = m_UiSaveLoad.CarId;
            string CarIdLong = m_UiSaveLoad.CarIdLong;
            string CarIdFiltered = filterContent(CarId);
            string CarIdLongFiltered = filterContent(CarIdLong);
            string CarName = m_UiSaveLoad.CarName;
            string GameMajorId = m_UiSaveLoad.GameMajorId;
            string GameMinorId = m_UiSaveLoad.GameMinorId;

            // For the rF2 telemetry game, the long car id takes the place of the short id and its
            // filtered form becomes the name.
            if (IsrF2CurrentGame == true)
            {
                CarId = CarIdLong;
                CarIdFiltered = CarIdLongFiltered;
                CarName = CarIdLongFiltered;
            }

            PCUserControlDialogAddCustomCar.Instance.CarId = CarId;
            PCUserControlDialogAddCustomCar.Instance.CarIdFiltered = CarIdFiltered;
            PCUserControlDialogAddCustomCar.Instance.CarName = CarName;

            var CarListUpdate = new ObservableCollection<CarListItem>();
            var ListItem = new ObservableCollection<CarListItem>();
            // The current custom entries are copied except the one being replaced; entries with a
            // null id or name are dropped.
            foreach (var Item in m_UiSaveLoad.CarListCustom)
            {
                var listItem = new CarListItem();
                if (Item.CarListItemId != CarIdFiltered)
                {
                    var itemId = Item.CarListItemId;
                    var CarName_ = Item.CarListItemCarName;
                    if (itemId != null && CarName_ != null)
                    {
                        listItem = new CarListItem(itemId, CarName_, false, false);
                        ListItem.Add(listItem);
                    }
                }
            }
            var tempId = PCUserControlDialogAddCustomCar.Instance.CarId;
            var tempCarId = PCUserControlDialogAddCustomCar.Instance.CarIdFiltered;
            var tempCarName = PCUserControlDialogAddCustomCar.Instance.CarName;
            var listItemTemp = new CarListItem();
            listItemTemp = new CarListItem(tempCarId, tempCarName, false, false);
            ListItem.Add(listItemTemp);

            string ErrorMsg = "";
            PCXmlFileWheelSettings.SaveCarsListCustomAdd(ListItem, GameMajorId, GameMinorId, ref ErrorMsg);
            m_UiSaveLoad.CarListBuild();
        }

        /// <summary>
        /// Replaces each character from the set ~ # % &amp; * { } ( ) / : &lt; &gt; ? | " - with a
        /// space, then removes all whitespace. For example, "GT3 (Evo)/2" becomes "GT3Evo2".
        /// </summary>
        static string filterContent(string content)
        {
            string pattern = @"[\~#%&*{}()/:<>?|""-]";
            string replacement = " ";
            Regex rgx = new Regex(pattern);
            string result = rgx.Replace(content, replacement);
            result = Regex.Replace(result, @"\s+", "");

            return result;
        }

        /// <summary>
        /// Binds the selected car to the selected profile. When the car already appears in the
        /// profile-to-car list, the whole list is rewritten with SaveProfileCarsListChange;
        /// otherwise one entry is appended with SaveProfileCarsListAdd. A successful save rebuilds
        /// the car, profile and profile-to-car lists.
        /// </summary>
        public async void PrivateTrySaveProfileCarsListAdd()
        {
            try
            {
                if (m_UiSaveLoad.CarListSelectedItem == null ||
                m_UiSaveLoad.CarListSelectedItem.CarListItemCarName == null ||
                m_UiSaveLoad.SettingsListSelectedItem.SettingListItemFileName == null ||
                m_UiSaveLoad.GameMajorId == null ||
                m_UiSaveLoad.GameMinorId == null)
                {
                    return;
                }

                var CarName = m_UiSaveLoad.CarListSelectedItem.CarListItemCarName;
                var CarId = m_UiSaveLoad.CarListSelectedItem.CarListItemId;
                var FileName = m_UiSaveLoad.SettingsListSelectedItem.SettingListItemFileName;
                var FileNameWithExtension = FileName + @".pws";
                var GameMajorId = m_UiSaveLoad.GameMajorId;
                var GameMinorId = m_UiSaveLoad.GameMinorId;
                bool DoChange = true;
                bool IsAssigned = false;
                bool IsSaved = false;
                string ErrorMsg = "";

                var ListItem = new ObservableCollection<ProfileListItem>();
                var ListItemUpdated = new ObservableCollection<ProfileCarListItem>();
                var ListItemCustom = new ObservableCollection<ProfileCarListItem>();

                foreach (var item in m_UiSaveLoad.ProfileCarList)
                {
                    ProfileCarListItem itemProfile = new ProfileCarListItem();
                    if (item.ProfileListItemId == CarId)
                    {
                        string itemProfileName;
                        if (DoChange == true)
                        {
                            itemProfileName = FileName + @".pws";
                        }
                        else
                        {
                            itemProfileName = item.ProfileListItemProfileName;
                        }

                        string itemId = item.ProfileListItemId;
                        string itemFriendlyCarName = GetFriendlyCarName(item.ProfileListItemId);
                        if (itemId != null && itemProfileName != null && itemFriendlyCarName != null)
                        {
                            itemProfile = new ProfileCarListItem(itemId, itemProfileName, itemFriendlyCarName, false);
                            ListItemUpdated.Add(itemProfile);
                            IsAssigned = true;
                        }
                    }

                    // Entries for other cars are kept only when their id, profile name and
                    // friendly car name are all non-null; the rest are left out of the rewritten
                    // list.
                    if (item.ProfileListItemId != CarId)
                    {
                        string itemFriendlyCarName = GetFriendlyCarName(item.ProfileListItemId);
                        string itemId = item.ProfileListItemId;
                        string itemProfileName = item.ProfileListItemProfileName;
                        if (itemId != null && itemProfileName != null && itemFriendlyCarName != null)
                        {
                            itemProfile = new ProfileCarListItem(itemId, itemProfileName, itemFriendlyCarName, false);
                            ListItemUpdated.Add(itemProfile);
                        }
                    }
                }
                /* Add did change - list changed */
                if (IsAssigned == true)
                {
                    // Either save path clears m_IsLoaded.
                    IsSaved = PCXmlFileWheelSettings.SaveProfileCarsListChange(ListItemUpdated, GameMajorId, GameMinorId, ref ErrorMsg);
                    m_IsLoaded = false;
                }

                /* Add did not change - list unchanged */
                if (IsAssigned == false)
                {
                    IsSaved = PCXmlFileWheelSettings.SaveProfileCarsListAdd(CarId, FileName, CarName, GameMajorId, GameMinorId, ref ErrorMsg);
                    m_IsLoaded = false;
                }

                if (IsSaved == true)
                {
                    m_UiSaveLoad.CarListBuild();
                    m_UiSaveLoad.ProfileListBuild(m_UiSaveLoad.TextboxFileName);
                    m_UiSaveLoad.ProfileToCarListBuild();
                }
                Thread.Sleep(40);
            }
            catch (Exception E)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCViewModelSaveLoad::PrivateTrySaveProfileCarsListAdd Failed..." + E.ToString());
            }
        }

        /// <summary>
        /// Rewrites the profile-to-car list without the selected car. Every entry with that car id
        /// is removed, whichever profile it was bound to, and a successful save rebuilds the lists.
        /// </summary>
        private async void PrivateTrySaveProfileCarsListRemove()
        {
            if (m_UiSaveLoad.CarListSelectedItem == null ||
                m_UiSaveLoad.CarListSelectedItem.CarListItemId == null ||
                m_UiSaveLoad.GameMajorId == null ||
                m_UiSaveLoad.GameMinorId == null ||
                m_UiSaveLoad.SettingsListSelectedItem == null ||
                m_UiSaveLoad.SettingsListSelectedItem.SettingListItemFileName == null)
            {
                return;
            }

            var CarId = m_UiSaveLoad.CarListSelectedItem.CarListItemId;
            var GameMajorId = m_UiSaveLoad.GameMajorId;
            var GameMinorId = m_UiSaveLoad.GameMinorId;
            var FileName = m_UiSaveLoad.SettingsListSelectedItem.SettingListItemFileName + @".pws";

            var ListItem = new ObservableCollection<ProfileListItem>();
            var ListItemUpdated = new ObservableCollection<ProfileCarListItem>();

            foreach (var item in m_UiSaveLoad.ProfileCarList)
            {
                // Remove item
                if (item.ProfileListItemId != CarId)
                {
                    string itemFriendlyCarName = GetFriendlyCarName(item.ProfileListItemId);
                    string itemId = item.ProfileListItemId;
                    string itemProfileName = item.ProfileListItemProfileName;
                    ProfileCarListItem itemProfile = new ProfileCarListItem(itemId, itemProfileName, itemFriendlyCarName, false);
                    ListItemUpdated.Add(itemProfile);
                }
            }
            string ErrorMsg = "";
            if (PCXmlFileWheelSettings.SaveProfileCarsListRemove(ListItemUpdated, GameMajorId, GameMinorId, ref ErrorMsg) == true)
            {
                m_UiSaveLoad.CarListBuild();
                m_UiSaveLoad.ProfileListBuild(m_UiSaveLoad.TextboxFileName);
                m_UiSaveLoad.ProfileToCarListBuild();
            }
        }

        /// <summary>
        /// Collects the connected device types as strings and decides which optional sections to
        /// store. For listed base types, and for the CSPV3 pedal, ITM and vibration are stored no
        /// matter what the checkboxes say. Otherwise each section needs its save checkbox both
        /// checked and enabled. Without a wheel, the device strings stay at the UNINITIALIZED
        /// names.
        /// </summary>
        private bool PrivateSave()
        {
            int GameMajorType = Convert.ToInt32(m_UiSaveLoad.GameMajorId);
            var GameMajorId = m_UiSaveLoad.GameMajorId;
            var GameMinorId = m_UiSaveLoad.GameMinorId;
            string ErrorMsg = "";

            string BaseType = GameControlDll.BASE_TYPE.UNINITIALIZED.ToString();
            string WheelType = GameControlDll.WHEEL_TYPE.UNINITIALIZED.ToString();
            string SwType = GameControlDll.STEERINGWHEEL_TYPE.UNINITIALIZED.ToString();
            string ButtonModuleType = GameControlDll.BUTTON_MODULE_TYPE.UNINITIALIZED.ToString();
            string PedalType = GameControlDll.PEDAL_TYPE.UNINITIALIZED.ToString();
            string IsRimRightPaddleConnected = "False";
            string ButtonLedType = GameControlDll.BUTTONLED_TYPE.UNINITIALIZED.ToString();
            bool IsITMAvailable = false;
            bool IsVibrationAvailable = false; // keep disabled to allow checkbox save/load for brake pedal

            if (m_DeviceWheel != null)
            {
                BaseType = m_DeviceWheel.Properties.BaseType.ToString();
                WheelType = m_DeviceWheel.Properties.WheelType.ToString();
                SwType = m_DeviceWheel.Properties.SteeringWheelType.ToString();
                ButtonModuleType = m_DeviceWheel.Properties.WheelModuleType.ToString();
                // A separately connected pedal takes precedence over the pedal type the wheel
                // reports.
                PedalType = (m_DevicePedal == null) ?
                                m_DeviceWheel.Properties.WheelPedalType.ToString() :
                                m_DevicePedal.Properties.PedalType.ToString();

                IsRimRightPaddleConnected = m_DeviceWheel.Properties.IsWheelRimAdvancedPaddleConnected.ToString();
                try
                {
                    ButtonLedType = m_DeviceWheel.Properties.ButtonLedType.ToString();
                }
                catch (Exception)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCDeviceWheelSaveLoad::PrivateSave m_Device NULL");
                }
            }

            // Any exception while checking the base type is swallowed and ITM and vibration fall
            // back to the checkbox rule.
            try
            {
                if (m_DeviceWheel != null)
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
                        IsITMAvailable = true;
                        IsVibrationAvailable = true;
                    }
                }
            }
            catch (Exception)
            {
            }

            try
            {
                if (m_DevicePedal != null &&
                   m_DevicePedal.Properties.PedalType == GameControlDll.PEDAL_TYPE.CSPV3)
                {
                    /* Add critical dependency for storing brake pedal vibration settings 
                     * in the PWS file */
                    IsVibrationAvailable = true;
                    PedalType = m_DevicePedal.Properties.PedalType.ToString();
                }
            }
            catch (Exception)
            {
            }

            /* disable checkbox dependency settings */
            if (IsITMAvailable == false)
            {
                IsITMAvailable = (m_UiSaveLoad.CheckboxIsItmSaveChecked == true) && (m_UiSaveLoad.CheckboxIsItmSaveEnabled == true);
            }

            if (IsVibrationAvailable == false)
            {
                IsVibrationAvailable = (m_UiSaveLoad.CheckboxIsVibrationSaveChecked == true) && (m_UiSaveLoad.CheckboxIsVibrationSaveEnabled == true);
            }

            bool IsSaved = false;
            // Major ids below 999 take the first branch. The branches differ in the vibration
            // expression and in the argument passed just before ErrorMsg.
            if (GameMajorType < 999)
            {
                IsSaved = PCXmlFileWheelSettings.Save(
                                        m_UiSaveLoad.GameSettingsDir,
                                        m_UiSaveLoad.TextboxFileNameWithExtension,
                                        BaseType,
                                        WheelType,
                                        SwType,
                                        PedalType,
                                        ButtonModuleType,
                                        ButtonLedType,
                                        IsRimRightPaddleConnected,
                                        ((m_UiSaveLoad.CheckboxIsTuningMenuSaveChecked == true) && (m_UiSaveLoad.CheckboxIsTuningMenuSaveEnabled == true)),
                                        ((m_UiSaveLoad.CheckboxIsDynamicFfbSaveChecked == true) && (m_UiSaveLoad.CheckboxIsDynamicFfbSaveEnabled == true)),
                                        IsVibrationAvailable,
                                        ((m_UiSaveLoad.CheckboxIsLedSaveChecked == true) && (m_UiSaveLoad.CheckboxIsLedSaveEnabled == true)),
                                        IsITMAvailable,
                                        GameMajorId,
                                        GameMinorId,
                                        m_IsAutoSetupAvailable,
                                        false,
                                        ref ErrorMsg);
            }
            else
            {
                IsSaved = PCXmlFileWheelSettings.Save(
                                        m_UiSaveLoad.GameSettingsDir,
                                        m_UiSaveLoad.TextboxFileNameWithExtension,
                                        BaseType,
                                        WheelType,
                                        SwType,
                                        PedalType,
                                        ButtonModuleType,
                                        ButtonLedType,
                                        IsRimRightPaddleConnected,
                                        ((m_UiSaveLoad.CheckboxIsTuningMenuSaveChecked == true) && (m_UiSaveLoad.CheckboxIsTuningMenuSaveEnabled == true)),
                                        ((m_UiSaveLoad.CheckboxIsDynamicFfbSaveChecked == true) && (m_UiSaveLoad.CheckboxIsDynamicFfbSaveEnabled == true)),
                                        ((m_UiSaveLoad.CheckboxIsVibrationSaveChecked == true) && (m_UiSaveLoad.CheckboxIsVibrationSaveEnabled == true)),
                                        ((m_UiSaveLoad.CheckboxIsLedSaveChecked == true) && (m_UiSaveLoad.CheckboxIsLedSaveEnabled == true)),
                                        ((m_UiSaveLoad.CheckboxIsItmSaveChecked == true) && (m_UiSaveLoad.CheckboxIsItmSaveEnabled == true)),
                                        GameMajorId,
                                        GameMinorId,
                                        m_IsAutoSetupAvailable,
                                        true,
                                        ref ErrorMsg);
            }
            return (IsSaved);
        }

        /// <summary>
        /// Loads the selected profile, or the one passed in, which first becomes the selection.
        /// Recommended profiles skip the device comparison. The load uses the UI load checkboxes,
        /// and the profile list is rebuilt with the profile selected even if nothing was loaded.
        /// Exceptions are logged.
        /// </summary>
        public async void PrivateTryLoad(SettingListItem settingListItem = null)
        {
            try
            {
                if (settingListItem != null)
                {
                    m_UiSaveLoad.SettingsListSelectedItem = settingListItem;
                }
                if (m_UiSaveLoad.SettingsListSelectedItem == null)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR,
                        "PCDeviceWheelSaveLoad::PrivateTryLoad aborted: no profile selected");
                    return;
                }
                /* Get default settings file info */
                string BaseType = GameControlDll.BASE_TYPE.UNINITIALIZED.ToString();
                string WheelType = GameControlDll.WHEEL_TYPE.UNINITIALIZED.ToString();
                string SwType = GameControlDll.STEERINGWHEEL_TYPE.UNINITIALIZED.ToString();
                string PedalType = GameControlDll.PEDAL_TYPE.UNINITIALIZED.ToString();
                string ButtonModuleType = GameControlDll.BUTTON_MODULE_TYPE.UNINITIALIZED.ToString();
                string IsCheckboxITMAvailable = "False";
                short ButtonLedType = GameControlDll.BUTTONLED_TYPE.UNINITIALIZED;
                // The name is taken before loading, because the list rebuilds inside PrivateLoad
                // replace the selected item.
                var ProfileName = m_UiSaveLoad.SettingsListSelectedItem.SettingListItemFileNameWithExtension;

                PCXmlFileWheelSettings.PreLoadDeviceInfo(
                    m_UiSaveLoad.GameSettingsDir + @"\" + m_UiSaveLoad.SettingsListSelectedItem.SettingListItemFileNameWithExtension,
                    ref BaseType, ref WheelType, ref SwType, ref PedalType, ref ButtonModuleType, ref IsCheckboxITMAvailable, false);

                bool IsDevicesMatch = false;
                bool IsProfileRecommended = false;

                PCXmlFileWheelSettings.PreLoadIsRecommended(
                    m_UiSaveLoad.GameSettingsDir + @"\" + m_UiSaveLoad.SettingsListSelectedItem.SettingListItemFileNameWithExtension, ref IsProfileRecommended);

                if (IsProfileRecommended == false)
                {
                    /* Check devices of the profile against the connected devices */
                    IsDevicesMatch = await PrivateIsDevicesMatch(BaseType, WheelType, SwType, PedalType);
                }
                else
                {
                    IsDevicesMatch = true;
                }

                if (IsDevicesMatch == true)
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
                        LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCDeviceWheelSaveLoad::PrivateTryLoad m_Device NULL");
                    }
                    PrivateLoad(m_UiSaveLoad.GameSettingsDir,
                                  m_UiSaveLoad.SettingsListSelectedItem.SettingListItemFileNameWithExtension,
                                  Convert.ToInt32(m_UiSaveLoad.GameMajorId),
                                  Convert.ToInt32(m_UiSaveLoad.GameMinorId),
                                  m_UiSaveLoad.CheckboxIsTuningMenuLoadChecked,
                                  m_UiSaveLoad.CheckboxIsDynamicFfbLoadChecked,
                                  m_UiSaveLoad.CheckboxIsVibrationLoadChecked,
                                  m_UiSaveLoad.CheckboxIsLedLoadChecked,
                                  m_UiSaveLoad.CheckboxIsItmLoadChecked,
                                  ButtonLedType);
                }
                m_UiSaveLoad.ProfileListBuild(Path.GetFileNameWithoutExtension(ProfileName));

                /* F1 games: reset the loaded state when the selected profile is the current profile */
                if (IsF123CurrentGame || IsF124CurrentGame || IsF125CurrentGame)
                {
                    if (m_UiSaveLoad.SettingsListSelectedItem.SettingListItemFileNameWithExtension == m_CurrentProfile)
                    {
                        m_IsLoaded = false;
                        m_PrevProfile = m_CurrentProfile;
                    }
                }

            }
            catch (Exception )
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCDeviceWheelSaveLoad::PrivateLoad Failed!");
            }
        }

        /// <summary>
        /// Applies a profile file with the given section flags. On failure it only logs and
        /// returns, leaving the active profile, lists and ProfileChanged untouched. On success it
        /// updates the active profile before rebuilding the lists, so they show it, then pushes
        /// button LEDs and raises ProfileChanged.
        /// </summary>
        private void PrivateLoad(string Dir,
                                   string FileName,
                                   int MajorId, int MinorId,
                                   bool IsLoadTuningMenu,
                                   bool IsLoadDynamicFfb,
                                   bool IsLoadVibration,
                                   bool IsLoadLed,
                                   bool IsLoadItm,
                                   short ButtonLedType)
        {
            if (PCXmlFileWheelSettings.Load( Dir + @"\" + FileName,
                                             IsLoadTuningMenu,
                                             IsLoadDynamicFfb,
                                             IsLoadVibration,
                                             IsLoadLed,
                                             IsLoadItm,
                                             m_IsAutoSetupAvailable,
                                             ButtonLedType) == false)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCDeviceWheelSaveLoad::PrivateLoad PCXmlFileWheelSettings.Load Failed!");
                return;
            }

            string Loaded = "";
            if (m_UiSaveLoad.CheckboxIsTuningMenuLoadChecked == true)
            {
                Loaded += "Tuning Menu";
            }
            if (m_UiSaveLoad.CheckboxIsVibrationLoadChecked == true)
            {
                Loaded += (Loaded == "") ? "Vibration" : ", Vibration";
            }
            if (m_UiSaveLoad.CheckboxIsLedLoadChecked == true)
            {
                Loaded += (Loaded == "") ? "Led" : ", Led";
            }
            if (m_UiSaveLoad.CheckboxIsItmLoadChecked == true)
            {
                Loaded += (Loaded == "") ? "ITM" : ", ITM";
            }

            
            m_UiSaveLoad.ActiveProfileUpdate(MajorId, MinorId, FileName);
            m_UiSaveLoad.ActiveProfileGameMismatchUpdate();
            m_UiSaveLoad.ProfileListBuild("");
            m_UiSaveLoad.CarListBuild();
            m_UiSaveLoad.ProfileToCarListBuild();
            // m_CurrentProfile holds the file name with extension, which SetActiveProfileItem and
            // the F1 check in PrivateTryLoad compare against.
            m_CurrentProfile = FileName;

            // Apply newly loaded profile feature values to wheel
            if (IsLoadLed == true)
                ApplyButtonLedsToWheel();

            ProfileChanged(MajorId, MinorId);
        }

        /// <summary>
        /// Sends the button LED data to the wheel; with no wheel thread or LED object the
        /// null-conditional calls do nothing. Errors are logged.
        /// </summary>
        private void ApplyButtonLedsToWheel()
        {
            try
            {
                var LedButton = PCThreadDeviceWheelMain.Instance?.m_DeviceWheelLedBacklightButtons;
                LedButton?.PrivateDataSet();
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCDeviceWheelSaveLoad::ApplyButtonLedsToWheel Failed! " + e.Message);
            }

        }

        /// <summary>
        /// Deletes the selected profiles after confirmation. The selection is copied first, because
        /// each delete rebuilds the list and changes the selection. With several profiles,
        /// recommended ones are skipped; a single selection is deleted whether recommended or not.
        /// </summary>
        public async void PrivateTryDelete()
        {
            if (PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItems.Count == 0)
            {
                return;
            }

            var SettingsListSelectedItems = new List<SettingListItem>(PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItems);
            if (SettingsListSelectedItems.Count == 1)
            {
                if (await PrivateIsDeleteOk(SettingsListSelectedItems[0].SettingListItemFileNameWithExtension) == true)
                {
                    PrivateDelete(m_UiSaveLoad.GameSettingsDir + @"\" + SettingsListSelectedItems[0].SettingListItemFileNameWithExtension,
                                  SettingsListSelectedItems[0].SettingListItemFileName);
                }
            }
            else
            {
                if (await PrivateIsDeleteOk(SettingsListSelectedItems.Count) == false)
                {
                    return;
                }
                foreach (var item in SettingsListSelectedItems)
                {
                    if (item.SettingListItemIsRecommended == false)
                    {
                        string item_Filename = item.SettingListItemFileNameWithExtension;
                        PrivateDelete(m_UiSaveLoad.GameSettingsDir + @"\" + item_Filename,
                                  item.SettingListItemFileName);
                    }
                }
            }
        }

        /// <summary>
        /// After an import, the profile list is rebuilt with the previous selection kept, or with
        /// the first imported file when nothing was selected.
        /// </summary>
        public async void PrivateTryImport(List<string> profiles , bool overridefile = false)
        {
            if (await PrivateImport(profiles.ToArray(), overridefile) == true)
            {
                /* reselect loaded settings item as changed by the build list */
                if (m_UiSaveLoad.SettingsListSelectedItem != null)
                {
                    var selectedProfileFileName = m_UiSaveLoad.SettingsListSelectedItem.SettingListItemFileNameWithExtension;
                    m_UiSaveLoad.ProfileListBuild(Path.GetFileNameWithoutExtension(selectedProfileFileName));
                }
                else
                {
                    m_UiSaveLoad.ProfileListBuild(Path.GetFileNameWithoutExtension(profiles.FirstOrDefault()));
                }
            }
        }

        /// <summary>
        /// Copies each file into the game's profile folder under its own name, creating the folder
        /// if needed. An existing file is replaced only when overridefile is true. For example,
        /// importing A.pws and B.pws where B.pws exists copies only A.pws. The result is true in
        /// every case.
        /// </summary>
        private async Task<bool> PrivateImport(string[] ImportFiles, bool overridefile = false)
        {
            m_UiSaveLoad.DialogProfileAlreadyExistsDoForAll = false;
            bool doOverride = overridefile;
            var files = new List<string>();

            var profilePath = m_UiSaveLoad.GameSettingsDir;
            bool pathExists = PCUtilDirectoriesAndFiles.PathExists(profilePath);
            if (pathExists == false)
            {
                Directory.CreateDirectory(profilePath);
            }
            foreach (string ImportFile in ImportFiles)
            {
                var path = profilePath + @"\" + Path.GetFileName(ImportFile);
                var exists = PCUtilDirectoriesAndFiles.FileExists(path);
                if (exists == false)
                {
                    PCUtilDirectoriesAndFiles.Copy(ImportFile, path, true);
                    files.Add(Path.GetFileNameWithoutExtension(ImportFile));
                }
                else if (doOverride)// if file exist and overrite is true then create the file
                {
                    PCUtilDirectoriesAndFiles.Copy(ImportFile, path, true);
                    files.Add(Path.GetFileNameWithoutExtension(ImportFile));
                }
            }

            if (files.Count > 1)
            {
                var profiles = files[0];

                for (int i = 1; i < files.Count; i++)
                {
                    profiles += ", " + files[i];
                }              
            }

            return true;
        }

        private async void PrivateTryExport()
        {
            string Directory = string.Empty;

            await PrivateExport(Directory);
        }

        // Copies a stored profile to the export folder and clears the attributes of the copy.
        private static bool ExportCopy(string SourcePath, string DestPath)
        {
            if (PCUtilDirectoriesAndFiles.Copy(SourcePath, DestPath, true) == false)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR,
                    "PrivateExport | could not copy " + SourcePath + " to " + DestPath);
                return false;
            }
            PCUtilDirectoriesAndFiles.ClearAttributes(DestPath);
            return true;
        }

        /// <summary>
        /// Copies each selected profile from the game folder into ExportFolder and clears the
        /// copy's attributes. Existing files in the export folder are overwritten, with their
        /// attributes cleared before copying. The selection is copied first so it cannot change
        /// during the loop. The result is true in every case.
        /// </summary>
        public async Task<bool> PrivateExport(string ExportFolder)
        {
            m_UiSaveLoad.DialogProfileAlreadyExistsDoForAll = false;
            bool doOverride = true;
            bool overrideAll = false;
            var AppDataProfileDir = m_UiSaveLoad.GameSettingsDir + @"\";
            var files = new List<string>();
            foreach (var SettingsListSelectedItem in new List<SettingListItem>(PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItems))
            {
                var AppDataProfilePath = AppDataProfileDir + SettingsListSelectedItem.SettingListItemFileNameWithExtension;
                var ExportProfilePath = Path.Combine(ExportFolder, SettingsListSelectedItem.SettingListItemFileNameWithExtension);
                var existsProfile = PCUtilDirectoriesAndFiles.FileExists(ExportProfilePath);

                if (existsProfile == false)
                {
                    if (ExportCopy(AppDataProfilePath, ExportProfilePath))
                    {
                        files.Add(SettingsListSelectedItem.SettingListItemFileName);
                    }
                }
                else
                {
                    overrideAll = m_UiSaveLoad.DialogProfileAlreadyExistsDoForAll;
                    if (doOverride)
                    {
                        PCUtilDirectoriesAndFiles.ClearAttributes(ExportProfilePath);
                        if (ExportCopy(AppDataProfilePath, ExportProfilePath))
                        {
                            files.Add(SettingsListSelectedItem.SettingListItemFileName);
                        }
                    }
                }
            }

            if (files.Count != 1)
            {
                if (files.Count > 1)
                {
                    var profiles = files[0];

                    for (int i = 1; i < files.Count; i++)
                    {
                        profiles += ", " + files[i];
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Toggles a game default. When the stored default already equals the selected file, the
        /// result is empty, which clears it; otherwise the selected file becomes the default. For
        /// example, stored "Race.pws" with selected "Race.pws" gives "", and with "Wet.pws" gives
        /// "Wet.pws". The comparison is ordinal and case-sensitive.
        /// </summary>
        internal static string ResolveDefaultProfileToggle(string currentGameProfile, string fileName)
        {
            if (!string.Equals(currentGameProfile, fileName))
            {
                return fileName;
            }

            return string.Empty;
        }

        /// <summary>
        /// True when a profile is selected and it differs from the game's stored default.
        /// </summary>
        private static bool PrivateIsDefaultChangeNeeded(int majorId, int minorId)
        {
            if (string.IsNullOrEmpty(SelectedProfileFileName))
            {
                return false;
            }
            var NameList = new PCXmlFileGameConfig();
            NameList.Initialize();
            int nIndexGame = NameList.GameIndexGet(majorId, minorId);
            return nIndexGame >= 0 && !string.Equals(NameList.AttributeList[nIndexGame].GameProfile, SelectedProfileFileName);
        }

        /// <summary>
        /// Writes the toggled default for the game and rebuilds the profile list with the selected
        /// file chosen. Unknown games return without any change, and errors are logged. The tick
        /// calls this only when the game or selected file changes.
        /// </summary>
        public void PrivateSetAsDefault(int majorId, int minorID)
        {
            try
            {
                string prof = Convert.ToString(SelectedProfileFileName);
                var NameList = new PCXmlFileGameConfig();

                NameList.Initialize();

                int nIndexGame = NameList.GameIndexGet(majorId, minorID);
                if (nIndexGame < 0)
                {
                    return;
                }
                // The current default is read from AttributeList's GameProfile, while the new
                // value is written through GameProfileList.
                string fileName = NameList.AttributeList[nIndexGame].GameProfile;
                NameList.GameProfileList[nIndexGame] = PCViewModelSaveLoad.ResolveDefaultProfileToggle(fileName, prof);

                if (NameList.GameProfileSaveChanges(NameList.MajorIdList[nIndexGame],
                    NameList.MinorIdList[nIndexGame],
                    NameList.GameProfileList[nIndexGame]) == true)
                {
                    m_UiSaveLoad.ProfileListBuild(Path.GetFileNameWithoutExtension(prof));
                }
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PrivateSetAsDefault Failed " + e.Message.ToString());
            }
        }

        /// <summary>
        /// Deletes a profile file, and only when the delete succeeds updates the game configuration
        /// and UI. It clears the game default if that default was this profile. It clears the
        /// active profile if it is this one for the current game. It then rebuilds the lists and
        /// raises ProfileChanged with (-1, -1).
        /// </summary>
        private void PrivateDelete(string Path, string Profile)
        {
            if (PCUtilDirectoriesAndFiles.Delete(Path) == true)
            {
                PCXmlFileGameConfig NameList = new PCXmlFileGameConfig();
                NameList.Initialize();

                int currentRow = NameList.GameIndexGet(Convert.ToInt32(m_UiSaveLoad.GameMajorId),
                                                       Convert.ToInt32(m_UiSaveLoad.GameMinorId));
                var DefaultSetting = m_UiSaveLoad.DefaultSettingGet(m_UiSaveLoad.GameMajorId, m_UiSaveLoad.GameMinorId);

                /* if profile to delete is the default setting then clear default setting first */
                if (DefaultSetting == (Profile + ".pws"))
                {
                    NameList.GameProfileList[currentRow] = "";
                    NameList.GameProfileSaveChanges(NameList.MajorIdList[currentRow],
                                                    NameList.MinorIdList[currentRow],
                                                    "");
                }

                // The active game name is compared in brackets, for example a TitleList entry X
                // must appear as "[X]".
                string carName = NameList.TitleList[currentRow];
                if (m_UiSaveLoad.ActiveProfileName == (Profile + ".pws") && m_UiSaveLoad.ActiveProfileGameName == "[" + carName + "]")
                {
                    m_UiSaveLoad.ActiveProfileClear();
                }
                m_UiSaveLoad.ProfileListBuild("");
                m_UiSaveLoad.CarListBuild();
                m_UiSaveLoad.ProfileToCarListBuild();
                ProfileChanged(-1, -1);
            }
        }

        private bool PrivateIsSettingsChecked()
        {
            bool IsChecked = true;

            if (m_UiSaveLoad.CheckboxIsTuningMenuLoadChecked == false &&
                m_UiSaveLoad.CheckboxIsVibrationLoadChecked == false &&
                m_UiSaveLoad.CheckboxIsDynamicFfbLoadChecked == false &&
                m_UiSaveLoad.CheckboxIsLedLoadChecked == false &&
                m_UiSaveLoad.CheckboxIsItmLoadChecked == false)
            {
                IsChecked = false;
            }

            if (IsChecked == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares the profile's device types with the connected ones. IsMatch stays true, so auto
        /// loads are never blocked. A missing wheel, or any mismatch, stores true in
        /// DeviceMismatchOk, which CarLoad reads when the warning setting is off.
        /// </summary>
        private async Task<bool> PrivateIsDevicesMatchAutoLoad(string BaseType, string WheelType, string SWType, string PedalType)
        {
            bool IsMatch = true; // do not block loading of files due to base type missmatch
            string DeviceName = "";
            if (m_DeviceWheel == null)
            {
                PCUtilRegistry.SetRegistryValueCurrentUser(@"SOFTWARE\Welmenia\FanatecService\Settings", "DeviceMismatchOk", IsMatch);
                return IsMatch;
            }

            bool IsMatchBase = (m_DeviceWheel.Properties.BaseType == Convert.ToInt32(BaseType));
            bool IsMatchWheel = (m_DeviceWheel.Properties.WheelType == Convert.ToInt32(WheelType));
            bool IsMatchSW = (m_DeviceWheel.Properties.SteeringWheelType == Convert.ToInt32(SWType));
            // The pedal type comes from the separate pedal when one is connected, otherwise from
            // the wheel.
            bool IsMatchPedal = ((m_DevicePedal == null) ?
                                     m_DeviceWheel.Properties.WheelPedalType :
                                     m_DevicePedal.Properties.PedalType) == Convert.ToInt32(PedalType);

            if ((IsMatchBase == false) ||
                (IsMatchWheel == false))
            {
                DeviceName += "Wheel Base";
            }

            if (IsMatchSW == false)
            {
                DeviceName += (DeviceName == "") ? "Steering wheel" : ", steering wheel";
            }

            if (IsMatchPedal == false)
            {
                DeviceName += (DeviceName == "") ? "Pedal" : ", pedal";
            }

            if (string.Empty != DeviceName)
            {
                /* always enable load of profiles disabled through warning message for auto load */
                PCUtilRegistry.SetRegistryValueCurrentUser(@"SOFTWARE\Welmenia\FanatecService\Settings", "DeviceMismatchOk", IsMatch);
            }
            return (IsMatch);
        }

        /// <summary>
        /// Compares the profile's base, wheel, steering wheel and pedal types with the connected
        /// devices. When neither a wheel nor a pedal is connected, nothing is compared.
        /// </summary>
        private async Task<bool> PrivateIsDevicesMatch(string BaseType, string WheelType, string SWType, string PedalType)
        {
            bool IsMatch = true;
            bool IsMatchBase = true;
            bool IsMatchWheel = true;
            bool IsMatchSW = true;
            bool IsMatchPedal = true;
            short WhelType = 0;
            string DeviceName = "";

            if (m_DeviceWheel == null && m_DevicePedal == null)
                return (IsMatch);

            if (m_DeviceWheel != null)
            {
                IsMatchBase = (m_DeviceWheel.Properties.BaseType == Convert.ToInt32(BaseType));
                IsMatchWheel = (m_DeviceWheel.Properties.WheelType == Convert.ToInt32(WheelType));
                IsMatchSW = (m_DeviceWheel.Properties.SteeringWheelType == Convert.ToInt32(SWType));
                WhelType = m_DeviceWheel.Properties.WheelPedalType;
            }
            // A separate pedal replaces the wheel's pedal type; with no wheel, only the pedal is
            // compared and the wheel checks stay true.
            if (m_DevicePedal != null)
            {
                WhelType = m_DevicePedal.Properties.PedalType;
            }
            IsMatchPedal = (WhelType == Convert.ToInt32(PedalType));

            if ((IsMatchBase == false) ||
                (IsMatchWheel == false))
            {
                DeviceName += "WHEEL BASE";
            }

            if (IsMatchSW == false)
            {
                DeviceName += (DeviceName == "") ? "Steering wheel" : ", STEERING WHEEL";
            }

            if (IsMatchPedal == false)
            {
                DeviceName += (DeviceName == "") ? "Pedal" : ", PEDAL";
            }
           
            return (IsMatch);
        }

        private async Task<bool> PrivateIsDeleteOk(string Profile)
        {
            return (true);
        }

        private async Task<bool> PrivateIsDeleteOk(int Count)
        {
            return (true);
        }

        /// <summary>
        /// Enables telemetry for the game selected in the UI. It looks up the game's Steam id,
        /// loads the local Steam file information and passes both to PCGameFeatureTelemetry.Enable.
        /// The telemetry status in the UI is then refreshed.
        /// </summary>
        private void PrivateGameTelemetrySetup()
        {
            PCXmlFileGameConfig GameConfig = new PCXmlFileGameConfig();
            GameConfig.Initialize();

            /* Get index to current game list - GetNameList */
            int nIndexGame = GameConfig.GameIndexGet(Convert.ToInt32(m_UiSaveLoad.GameMajorId), Convert.ToInt32(m_UiSaveLoad.GameMinorId));
            int GameMajorId = Convert.ToInt32(m_UiSaveLoad.GameMajorId);
            int GameMinorId = Convert.ToInt32(m_UiSaveLoad.GameMinorId);

            /* Get native id for steam games */
            string GameSteamId = GameConfig.SteamIdList[nIndexGame];

            /* Get steam online file paths from steam local files */
            string Answer = "";
            PCGameSteamFiles GameSteamFiles = new PCGameSteamFiles();
            GameSteamFiles.Initialize();

             PCGameFeatureTelemetry.Enable(
                GameMajorId, GameMinorId,
                GameSteamId, GameSteamFiles, 20888, 20889, ref Answer);

            /* signed OK */
            m_UiSaveLoad.GameTelemetryStatusRefresh();
        }

        /// <summary>
        /// Disables the game's native LED feature, using the game's ini path and Steam data from
        /// the game configuration. It publishes the returned answer through
        /// GameSupportSettingsEvent and refreshes the telemetry status. The ids arrive as strings
        /// and are converted to int.
        /// </summary>
        public void PrivateGameNativeLedFeatureDisable(string majorID, string minorID,string controllerFileName)
        {
            PCXmlFileGameConfig GameConfig = new PCXmlFileGameConfig();
            GameConfig.Initialize();

            /* Get index to current game list - GetNameList */
            int nIndexGame = GameConfig.GameIndexGet(Convert.ToInt32(majorID),
                                                     Convert.ToInt32(minorID));
            int GameMajorId = Convert.ToInt32(majorID);
            int GameMinorId = Convert.ToInt32(minorID);

            var iniPath = GameConfig.IniPathList[nIndexGame];

            /* Get native id for steam games */
            var GameSteamId = GameConfig.SteamIdList[nIndexGame];
            string Answer = "";
            PCGameSteamFiles GameSteamFiles = new PCGameSteamFiles();
            GameSteamFiles.Initialize();

            PCGameFeatureNativeLed.Disable(GameMajorId, GameMinorId,string.Empty, iniPath, GameSteamId, GameSteamFiles, ref Answer, controllerFileName);

            PublishGameSupportSettings(Answer);


            /* signed OK */
            m_UiSaveLoad.GameTelemetryStatusRefresh();
        }
        /// <summary>
        /// Wraps the message in Notification&lt;string&gt; and raises the static event. The handler
        /// is copied first so a concurrent unsubscribe cannot leave a null delegate.
        /// </summary>
        public void PublishGameSupportSettings(string message)
        {
            EventHandler<object> handler = GameSupportSettingsEvent;
            if (null != handler)
            {
                Notification<string> notificationArg = new Notification<string>(message);
                handler(this, notificationArg);
            }
        }

        /// <summary>
        /// Enables the game's native LED feature with its Steam data, publishes the answer and
        /// refreshes the telemetry status, in the same order as the disable path.
        /// </summary>
        public void PrivateNativeLedFeatureEnable(string majorID, string minorID, string controllerFileName)
        {
            PCXmlFileGameConfig GameConfig = new PCXmlFileGameConfig();
            GameConfig.Initialize();

            /* Get index to current game list - GetNameList */
            int nIndexGame = GameConfig.GameIndexGet(Convert.ToInt32(majorID),
                                                     Convert.ToInt32(minorID));
            int GameMajorId = Convert.ToInt32(majorID);
            int GameMinorId = Convert.ToInt32(minorID);

            /* Get native id for steam games */
            var GameSteamId = GameConfig.SteamIdList[nIndexGame];

            /* Get steam online file paths from steam local files */
            string Answer = "";
            PCGameSteamFiles GameSteamFiles = new PCGameSteamFiles();
            GameSteamFiles.Initialize();

            PCGameFeatureNativeLed.Enable(GameMajorId, GameMinorId, GameSteamId, GameSteamFiles, ref Answer, controllerFileName);

            PublishGameSupportSettings(Answer);
            /* signed OK */
            m_UiSaveLoad.GameTelemetryStatusRefresh();
        }

        /// <summary>
        /// Opens the game's recommended settings link with the default handler. UseShellExecute
        /// must be true for .NET to hand a link or document to the shell, and a failed start is
        /// only logged.
        /// </summary>
        private void PrivateRecommendedSettings()
        {
            var GameConfig = new PCXmlFileGameConfig();

            GameConfig.Initialize();

            /* Get index to current game list - GetNameList */
            int nIndexGame = GameConfig.GameIndexGet(
                Convert.ToInt32(m_UiSaveLoad.GameMajorId),
                Convert.ToInt32(m_UiSaveLoad.GameMinorId));

            /* Get settings link name at current selected index */
            string LinkName = GameConfig.RecommendedSettingsLink[nIndexGame];

            /* Open browser to Recommended Settings link name */
            Process Browser = new Process();

            Browser.StartInfo.UseShellExecute = true;
            Browser.StartInfo.FileName = LinkName;
            try
            {
                Browser.Start();
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCUiUserControlFlyoutAbout::PrivateLaunchBrowser | Browser.Start() Failed! " + e.Message.ToString());
            }
            finally
            {
                Browser.Dispose();
            }
        }

        #endregion Private Methods

        /// <summary>
        /// Reapplies only the LED sections of the active profile after a wheel arrives. It does
        /// nothing without an active name, without a wheel, or when the file's device info cannot
        /// be read. The load runs only when the steering wheel type saved in the profile equals the
        /// connected one.
        /// </summary>
        private void PrivateLedRevProfileSettingReload()
        {
            if (string.IsNullOrEmpty(m_UiSaveLoad.ActiveProfileName) || string.IsNullOrWhiteSpace(m_UiSaveLoad.ActiveProfileName) || m_DeviceWheel == null)
            {
                return;
            }
           
            /* Get default settings file info */
            string BaseType = GameControlDll.BASE_TYPE.UNINITIALIZED.ToString();
            string WheelType = GameControlDll.WHEEL_TYPE.UNINITIALIZED.ToString();
            string SwType = GameControlDll.STEERINGWHEEL_TYPE.UNINITIALIZED.ToString();
            string PedalType = GameControlDll.PEDAL_TYPE.UNINITIALIZED.ToString();
            string ButtonModuleType = "False";
            string IsCheckboxITMAvailable = "False";
            var path = m_UiSaveLoad.GameSettingsDir + @"\" + m_UiSaveLoad.ActiveProfileName;
            short ButtonLedType = GameControlDll.BUTTONLED_TYPE.UNINITIALIZED;

            if (PCXmlFileWheelSettings.PreLoadDeviceInfo(
                path,
                ref BaseType, ref WheelType, ref SwType, ref PedalType, ref ButtonModuleType, ref IsCheckboxITMAvailable, false) == false)
            {
                return;
            }

            if (Convert.ToInt32(SwType) == m_DeviceWheel.Properties.SteeringWheelType)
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
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCDeviceWheelSaveLoad::PrivateLedRevProfileSettingReload m_Device NULL");
                }
                // Only the fourth flag, the LED section, is true, so tuning, dynamic FFB,
                // vibration and ITM keep their current values.
                var LoadWheelsOnly = PCXmlFileWheelSettings.Load(path,
                                                                false,
                                                                false,
                                                                false,
                                                                true,
                                                                false,
                                                                m_IsAutoSetupAvailable,
                                                                ButtonLedType);

                if (LoadWheelsOnly == false)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCDeviceWheelSaveLoad::PrivateLoad PCXmlFileWheelSettings.Load Failed!");
                    return;
                }
                ApplyButtonLedsToWheel();
            }
        }
        /// <summary>
        /// Signature of ProfileChanged: the game ids of the profile just loaded, or (-1, -1) after
        /// a delete.
        /// </summary>
        public delegate void DelegateProfileState(int MajorId, int MinorId);
    }
}
