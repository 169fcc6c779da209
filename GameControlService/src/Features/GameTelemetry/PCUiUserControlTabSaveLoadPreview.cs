/*
 * Fills a preview panel from a saved profile file and sets the load and save checkboxes on the
 * shared save/load tab to match what the file holds. PreviewSet is the entry point: it resets
 * every container, flag and header through PreviewClear, stops if the file is missing, and reads
 * the device types with PreviewDevice. It then runs the tuning-menu step and, unless the tab marks
 * a custom game, the vibration, LED, dynamic FFB and ITM steps. Each step pairs a PCUtilDevice
 * capability check on those types with a PCXmlFileWheelSettings pre-load call, and fills its
 * containers only when both succeed. Because every step reads BaseType, SteeringWheelType,
 * ButtonModuleType and PedalType, PreviewDevice must run before them. PreviewGameTelemetryStatus
 * is separate and only fills four text fields from a game id pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameControlService.Features.Feature_TuningMenu;
using Newtonsoft.Json;

namespace GameControlService.Features.GameTelemetry
{
    /// <summary>
    /// Bindable model behind the preview panel. Setters raise OnPropertyChanged with the property
    /// name. Containers that are changed in place through their indexer or Clear raise no
    /// notification by themselves, so the methods below raise the name explicitly after each such
    /// change.
    /// </summary>
    public class PCUiUserControlTabSaveLoadPreview : PCUiModelBase
    {
        /// <summary>
        /// Single shared instance. Every call to PreviewSet rewrites this one object, so a new
        /// preview fully replaces the state left by the previous one.
        /// </summary>
        public static PCUiUserControlTabSaveLoadPreview Instance = new PCUiUserControlTabSaveLoadPreview();

        /// <summary>
        /// Ordered list of tuning-menu keys that PrivatePreviewTuningMenuSet copies from the
        /// profile. It is static and is cleared only after the support check passes, so when the
        /// tuning menu is unsupported it still holds the list from the last supported preview.
        /// </summary>
        public static List<string> IdArray = new List<string>();

        /// <summary>
        /// Key-to-value settings containers shown by the panel. PreviewClear empties these objects
        /// in place, while some steps replace them through the setters, so bindings must handle
        /// both forms of change.
        /// </summary>
        private PCControlBindingValueContainer m_TuningMenuSettings = new PCControlBindingValueContainer();
        private PCControlBindingValueContainer m_VibrationSettingsWheel = new PCControlBindingValueContainer();
        private PCControlBindingValueContainer m_VibrationSettingsBrake = new PCControlBindingValueContainer();
        private PCControlBindingValueContainer m_VibrationSettingsThrottle = new PCControlBindingValueContainer();
        private PCControlBindingValueContainer m_DisplayLedSettings = new PCControlBindingValueContainer();
        private PCControlBindingValueContainer m_RevLedSliderSettings = new PCControlBindingValueContainer();
        private PCControlBindingValueContainer m_RevLedBrightnessSetting = new PCControlBindingValueContainer();
        private PCControlBindingValueContainer m_FlagLedBrightnessSetting = new PCControlBindingValueContainer();

        /// <summary>
        /// The Base containers mirror the rim rev LED containers for LEDs on the wheel base, and
        /// are filled by PrivatePreviewRevLedBase.
        /// </summary>
        private PCControlBindingValueContainer m_RevLedBaseSliderSettings = new PCControlBindingValueContainer();
        /// <summary>
        /// LED containers use the LED container type because the PreLoadRevLed and PreLoadLedFlags
        /// calls return that type, and the rev LED step assigns those results directly.
        /// </summary>
        private PCLedControlBindingValueContainer m_RevLedSettings = new PCLedControlBindingValueContainer();
        private PCLedControlBindingValueContainer m_RevLedBaseSettings = new PCLedControlBindingValueContainer();
        private PCLedControlBindingValueContainer m_LedFlagsSettings = new PCLedControlBindingValueContainer();

        /// <summary>
        /// Dynamic FFB values from the profile are split between these two containers by key
        /// substring. Keys that match neither substring are not shown.
        /// </summary>
        private PCControlBindingValueContainer m_DynamicFfbSettingsDampeningOverlay = new PCControlBindingValueContainer();
        private PCControlBindingValueContainer m_DynamicFfbSettingsReverseDrive = new PCControlBindingValueContainer();

        /// <summary>
        /// ITM containers hold the filtered output of PrivatePreviewITMSettingsBuild, one per
        /// hardware part that PCUtilDevice reports as supporting ITM.
        /// </summary>
        private PCControlBindingValueContainer m_ITMBaseSettings = new PCControlBindingValueContainer();
        private PCControlBindingValueContainer m_ITMRimSettings = new PCControlBindingValueContainer();
        private PCControlBindingValueContainer m_ITMBentleySettings = new PCControlBindingValueContainer();
        private PCControlBindingValueContainer m_ITMGtswxSettings = new PCControlBindingValueContainer();
        private PCControlBindingValueContainer m_ITMFormV3Settings = new PCControlBindingValueContainer();

        /// <summary>
        /// Backlight containers are filled only by PrivatePreviewBacklightButtonsSettings.
        /// BacklightButtonsSettingsUI is never written in this class.
        /// </summary>
        private PCControlBindingValueContainer m_BacklightButtonsSettings = new PCControlBindingValueContainer();
        private PCControlBindingValueContainer m_BacklightButtonsSettingsUI = new PCControlBindingValueContainer();

        /// <summary>
        /// Holds only the tuning-menu keys that are listed in IdArray and also present in the
        /// profile. The tuning-menu step writes into it through the indexer, so that step raises
        /// the notification by hand.
        /// </summary>
        public PCControlBindingValueContainer TuningMenuSettings
        {
            get { return m_TuningMenuSettings; }
            set { m_TuningMenuSettings = value; OnPropertyChanged("TuningMenuSettings"); }
        }

        /// <summary>
        /// Set to true only when the profile is in standard mode and the base belongs to one of the
        /// families that get the short four-key list. The view can then show a standard-mode
        /// header.
        /// </summary>
        private bool m_ShowTuningMenuStandardModeHeader;
        public bool ShowTuningMenuStandardModeHeader
        {
            get { return m_ShowTuningMenuStandardModeHeader; }
            set { m_ShowTuningMenuStandardModeHeader = value; OnPropertyChanged("ShowTuningMenuStandardModeHeader"); }
        }

        public PCControlBindingValueContainer VibrationSettingsWheel
        {
            get { return m_VibrationSettingsWheel; }
            set { m_VibrationSettingsWheel = value; OnPropertyChanged("VibrationSettingsWheel"); }
        }

        public PCControlBindingValueContainer VibrationSettingsBrake
        {
            get { return m_VibrationSettingsBrake; }
            set { m_VibrationSettingsBrake = value; OnPropertyChanged("VibrationSettingsBrake"); }
        }

        public PCControlBindingValueContainer VibrationSettingsThrottle
        {
            get { return m_VibrationSettingsThrottle; }
            set { m_VibrationSettingsThrottle = value; OnPropertyChanged("VibrationSettingsThrottle"); }
        }

        public PCControlBindingValueContainer DisplayLedSettings
        {
            get { return m_DisplayLedSettings; }
            set { m_DisplayLedSettings = value; OnPropertyChanged("DisplayLedSettings"); }
        }

        public PCControlBindingValueContainer RevLedSliderSettings
        {
            get { return m_RevLedSliderSettings; }
            set { m_RevLedSliderSettings = value; OnPropertyChanged("RevLedSliderSettings"); }
        }

        public PCControlBindingValueContainer RevLedBrightnessSetting
        {
            get { return m_RevLedBrightnessSetting; }
            set { m_RevLedBrightnessSetting = value; OnPropertyChanged("RevLedBrightnessSetting"); }
        }

        public PCControlBindingValueContainer FlagLedBrightnessSetting
        {
            get { return m_FlagLedBrightnessSetting; }
            set { m_FlagLedBrightnessSetting = value; OnPropertyChanged("FlagLedBrightnessSetting"); }
        }

        public PCControlBindingValueContainer RevLedBaseSliderSettings
        {
            get { return m_RevLedBaseSliderSettings; }
            set { m_RevLedBaseSliderSettings = value; OnPropertyChanged("RevLedBaseSliderSettings"); }
        }

        public PCLedControlBindingValueContainer RevLedSettings
        {
            get { return m_RevLedSettings; }
            set { m_RevLedSettings = value; OnPropertyChanged("RevLedSettings"); }
        }

        public PCLedControlBindingValueContainer RevLedBaseSettings
        {
            get { return m_RevLedBaseSettings; }
            set { m_RevLedBaseSettings = value; OnPropertyChanged("RevLedBaseSettings"); }
        }

        /// <summary>
        /// Copied from the profile's REV_LED_RAW_ENABLED entry. It selects whether the rev LED step
        /// reads the raw RPM sliders, with real RPM bounds, or the plain sliders with a fixed 0 to
        /// 100 range.
        /// </summary>
        private bool m_IsRevLedRawValue;
        public bool IsRevLedRawValue
        {
            get { return m_IsRevLedRawValue; }
            set { m_IsRevLedRawValue = value; OnPropertyChanged("IsRevLedRawValue"); }
        }

        /// <summary>
        /// Same switch as IsRevLedRawValue, but for the base rev LEDs, and read by
        /// PrivatePreviewRevLedBase.
        /// </summary>
        private bool m_IsRevLedBaseRawValue;
        public bool IsRevLedBaseRawValue
        {
            get { return m_IsRevLedBaseRawValue; }
            set { m_IsRevLedBaseRawValue = value; OnPropertyChanged("IsRevLedBaseRawValue"); }
        }

        /// <summary>
        /// Range for the rim rev LED sliders. The non-raw branch sets 0 and 100. The raw branch
        /// starts from 1000 and 20000 and replaces either bound when the raw data holds the
        /// matching key.
        /// </summary>
        private int m_RpmMin;
        public int RpmMin
        {
            get { return m_RpmMin; }
            set { m_RpmMin = value; OnPropertyChanged("RpmMin"); }
        }

        private int m_RpmMax;
        public int RpmMax
        {
            get { return m_RpmMax; }
            set { m_RpmMax = value; OnPropertyChanged("RpmMax"); }
        }

        /// <summary>
        /// Range for the base rev LED sliders. The non-raw branch sets 0 and 100. The raw branch
        /// sets no defaults, so a bound that is missing from the file keeps its value from an
        /// earlier preview, or 0 on first use.
        /// </summary>
        private int m_RpmMinBase;
        public int RpmMinBase
        {
            get { return m_RpmMinBase; }
            set { m_RpmMinBase = value; OnPropertyChanged("RpmMinBase"); }
        }

        private int m_RpmMaxBase;
        public int RpmMaxBase
        {
            get { return m_RpmMaxBase; }
            set { m_RpmMaxBase = value; OnPropertyChanged("RpmMaxBase"); }
        }

        public PCLedControlBindingValueContainer LedFlagsSettings
        {
            get { return m_LedFlagsSettings; }
            set { m_LedFlagsSettings = value; OnPropertyChanged("LedFlagsSettings"); }
        }

        public PCControlBindingValueContainer DynamicFfbSettingsDampeningOverlay
        {
            get { return m_DynamicFfbSettingsDampeningOverlay; }
            set { m_DynamicFfbSettingsDampeningOverlay = value; OnPropertyChanged("DynamicFfbSettingsDampeningOverlay"); }
        }

        public PCControlBindingValueContainer DynamicFfbSettingsReverseDrive
        {
            get { return m_DynamicFfbSettingsReverseDrive; }
            set { m_DynamicFfbSettingsReverseDrive = value; OnPropertyChanged("DynamicFfbSettingsReverseDrive"); }
        }

        public PCControlBindingValueContainer ITMBaseSettings
        {
            get { return m_ITMBaseSettings; }
            set { m_ITMBaseSettings = value; OnPropertyChanged("ITMBaseSettings"); }
        }

        public PCControlBindingValueContainer ITMRimSettings
        {
            get { return m_ITMRimSettings; }
            set { m_ITMRimSettings = value; OnPropertyChanged("ITMRimSettings"); }
        }

        public PCControlBindingValueContainer ITMBentleySettings
        {
            get { return m_ITMBentleySettings; }
            set { m_ITMBentleySettings = value; OnPropertyChanged("ITMBentleySettings"); }
        }

        public PCControlBindingValueContainer ITMGtswxSettings
        {
            get { return m_ITMGtswxSettings; }
            set { m_ITMGtswxSettings = value; OnPropertyChanged("ITMGtswxSettings"); }
        }

        public PCControlBindingValueContainer ITMFormV3Settings
        {
            get { return m_ITMFormV3Settings; }
            set { m_ITMFormV3Settings = value; OnPropertyChanged("ITMFormV3Settings"); }
        }

        public PCControlBindingValueContainer BacklightButtonsSettings
        {
            get { return m_BacklightButtonsSettings; }
            set { m_BacklightButtonsSettings = value; OnPropertyChanged("BacklightButtonsSettings"); }
        }
        public PCControlBindingValueContainer BacklightButtonsSettingsUI
        {
            get { return m_BacklightButtonsSettingsUI; }
            set { m_BacklightButtonsSettingsUI = value; OnPropertyChanged("BacklightButtonsSettingsUI"); }
        }
        /// <summary>
        /// Plain auto-property with no change notification. PreviewSet refreshes it on every valid
        /// preview from the speed unit in the settings flyout.
        /// </summary>
        public bool IsUnitInKph { get; set; }

        /// <summary>
        /// Runs the whole preview for one file. It clears first, so that a missing file leaves an
        /// empty panel with every header in its unavailable form. It loads device info next,
        /// because every later step reads the type fields. The tuning-menu step always runs. The
        /// other feature steps run only when the tab is not in custom-game mode.
        /// </summary>
        public void PreviewSet(string FileName, int ProfileStatus)
        {

            // Clears the panel before the existence check so that no data from an earlier profile
            // survives an invalid one.
            PreviewClear();

            // Check if the profile exists...
            IsProfileInvalid = !PCUtilDirectoriesAndFiles.FileExists(FileName);
            // For a missing file the method returns right after the clear. The tab checkboxes are
            // not touched, so they keep their state from the previous preview.
            if(IsProfileInvalid)
            {
                return;
            }

            // Reads the unit from the flyout singleton on each call. A change in the flyout
            // therefore shows up on the next preview.
            IsUnitInKph = PCUiUserControlFlyoutSettings.Instance.UnitSpeed == (int)PCDialogViewModelKernel.UnitsSpeed.kph;
            PreviewDevice(FileName);

            PrivatePreviewTuningMenuSet(FileName);
            // In custom-game mode only the tuning menu is previewed. Vibration, LED, dynamic FFB
            // and ITM containers stay empty from PreviewClear, their headers stay in the
            // unavailable form, and their checkboxes are left as they were.
            if(!PCUiUserControlTabSaveLoad.Instance.IsCustomGame)
            {
                PrivatePreviewVibrationSet(FileName);
                PrivatePreviewLedSet(FileName);
                PrivatePreviewDynamicFfbSet(FileName);
                PrivatePreviewITMSettings(FileName);
            }
        }

        /// <summary>
        /// Display strings for the telemetry block. PreviewGameTelemetryStatus sets all four on
        /// each call, starting with the unavailable text.
        /// </summary>
        private string m_GameTelemetryStatus;
        public string GameTelemetryStatus
        {
            get { return m_GameTelemetryStatus; }
            set { m_GameTelemetryStatus = value; OnPropertyChanged("GameTelemetryStatus"); }
        }

        private string m_VelvaLioGameSupportStatus;
        public string VelvaLioGameSupportStatus
        {
            get { return m_VelvaLioGameSupportStatus; }
            set { m_VelvaLioGameSupportStatus = value; OnPropertyChanged("VelvaLioGameSupportStatus"); }
        }

        private string m_VelvaLioTelemetryUdpPort;
        public string VelvaLioTelemetryUdpPort
        {
            get { return m_VelvaLioTelemetryUdpPort; }
            set { m_VelvaLioTelemetryUdpPort = value; OnPropertyChanged("VelvaLioTelemetryUdpPort"); }
        }

        private string m_VelvaLioTelemetryUdpPortForward;
        public string VelvaLioTelemetryUdpPortForward
        {
            get { return m_VelvaLioTelemetryUdpPortForward; }
            set { m_VelvaLioTelemetryUdpPortForward = value; OnPropertyChanged("VelvaLioTelemetryUdpPortForward"); }
        }

        /// <summary>
        /// Fills the four telemetry strings for a game id pair. All four are first set to the
        /// unavailable text, so an early return leaves a consistent placeholder. Otherwise two
        /// status flags and two port strings are read through ref parameters, and the flags are
        /// turned into fixed words.
        /// </summary>
        public void PreviewGameTelemetryStatus(Int32 MajorId, Int32 MinorId)
        {
            GameTelemetryStatus = "(Preview Unavailable)";
            VelvaLioGameSupportStatus = "(Preview Unavailable)";
            VelvaLioTelemetryUdpPort = "(Preview Unavailable)";
            VelvaLioTelemetryUdpPortForward = "(Preview Unavailable)";

            // A value of -1 in either id stops here. Example: MajorId 3 with MinorId -1 leaves all
            // four fields at "(Preview Unavailable)".
            if ((-1 == MajorId) || (-1 == MinorId)) return;

            Boolean bGameSupportStatus = false;
            Boolean bLogShmInactive = false;
            // Both flags start false, so if StatusGet leaves them unchanged the result is "FALSE"
            // and "ENABLED".
            PCGameFeatureTelemetry.StatusGet(MajorId, MinorId, ref bGameSupportStatus, ref bLogShmInactive);
            GameTelemetryStatus = bGameSupportStatus ? "TRUE" : "FALSE";
            // The mapping is inverted: a true bLogShmInactive shows "DISABLED", and a false one
            // shows "ENABLED".
            VelvaLioGameSupportStatus = bLogShmInactive ? "DISABLED" : "ENABLED";

            // Fallback port strings passed by ref. UdpPortDefaultLoad may replace them for this
            // game, and if it does not, these values are what the panel shows.
            String UdpPortDefault = "20888";
            String UdpPortForwardDefault = "20889";
            PCGameFeatureTelemetry.UdpPortDefaultLoad(MajorId, MinorId, ref UdpPortDefault, ref UdpPortForwardDefault);
            VelvaLioTelemetryUdpPort = UdpPortDefault;
            VelvaLioTelemetryUdpPortForward = UdpPortForwardDefault;
        }

        /// <summary>
        /// Returns the panel to its empty state: device types set to UNINITIALIZED, names emptied,
        /// containers cleared, headers set to their unavailable text and all support flags set to
        /// false. Each later step turns its header and flag back on only when it finds data, so
        /// anything not found stays shown as unavailable.
        /// </summary>
        public void PreviewClear()
        {
            // BaseType is not among these resets. It keeps its last value until PreviewDevice
            // reads a file successfully.
            WheelType = (int)GameControlDll.WHEEL_TYPE.UNINITIALIZED;
            PedalType = (int)GameControlDll.PEDAL_TYPE.UNINITIALIZED;
            SteeringWheelType = (int)GameControlDll.STEERINGWHEEL_TYPE.UNINITIALIZED;
            ButtonModuleType = (int)GameControlDll.BUTTON_MODULE_TYPE.UNINITIALIZED;
            NameDeviceType = "";
            NameRimType = "";
            NamePedalType = "";
            IsAPMConnected = false;

            // Clear empties the same container objects that the view is bound to, and no setter
            // runs, so the notifications below are raised explicitly.
            DynamicFfbSettingsReverseDrive.Clear();
            DynamicFfbSettingsDampeningOverlay.Clear();
            LedFlagsSettings.Clear();

            OnPropertyChanged("DynamicFfbSettingsReverseDrive");
            OnPropertyChanged("DynamicFfbSettingsDampeningOverlay");
            OnPropertyChanged("LedFlagsSettings");

            RevLedSettings.Clear();
            RevLedSliderSettings.Clear();
            RevLedBaseSettings.Clear();
            RevLedBaseSliderSettings.Clear();
            RevLedBrightnessSetting.Clear();
            FlagLedBrightnessSetting.Clear();

            OnPropertyChanged("RevLedSettings");
            OnPropertyChanged("RevLedSliderSettings");
            OnPropertyChanged("RevLedBaseSettings");
            OnPropertyChanged("RevLedBaseSliderSettings");
            OnPropertyChanged("RevLedBrightnessSetting");
            OnPropertyChanged("FlagLedBrightnessSetting");

            DisplayLedSettings.Clear();

            VibrationSettingsThrottle.Clear();
            VibrationSettingsBrake.Clear();
            VibrationSettingsWheel.Clear();

            TuningMenuSettings.Clear();

            ITMRimSettings.Clear();
            ITMBaseSettings.Clear();
            ITMGtswxSettings.Clear();
            ITMBentleySettings.Clear();
            ITMFormV3Settings.Clear();
            
            OnPropertyChanged("DisplayLedSettings");
            OnPropertyChanged("VibrationSettingsThrottle");
            OnPropertyChanged("VibrationSettingsBrake");
            OnPropertyChanged("VibrationSettingsWheel");
            OnPropertyChanged("TuningMenuSettings");
            OnPropertyChanged("ITMRimSettings");
            OnPropertyChanged("ITMBaseSettings");
            OnPropertyChanged("ITMGtswxSettings");
            OnPropertyChanged("ITMBentleySettings");
            OnPropertyChanged("ITMFormV3Settings");

            // The leading spaces are part of the displayed text. Each step writes the same text
            // without the "(Unavailable)" suffix when it finds data.
            TextblockTuningMenuHeader = "    Tuning Menu Preview (Unavailable)";
            TextblockVibrationHeader = "    Vibration Preview (Unavailable)";
            TextblockLedHeader = "    LED Preview (Unavailable)";
            TextblockDynamicFFBHeader = "    Dynamic FFB Preview (Unavailable)";
            TextblockItmHeader = "    ITM Preview (Unavailable)";

            // Every support flag starts false. A step sets a flag to true only while it checks
            // support, and sets it back to false when the profile has no matching data.
            IsItmWheelRimSupported = false;
            IsItmWheelBaseSupported = false;
            IsRevLedSupported = false;
            IsRevLedBaseSupported = false;
            IsLedDisplaySupported = false;
            IsTuningMenuSupported = false;
            IsDynamicFfbSupported = false;
            IsLedFlagSupported = false;
            IsVibrationPedalThrottleSupported = false;
            IsVibrationPedalBrakeSupported = false;
            IsSteeringRumbleSupported = false;
            IsBacklightButtonSupported = false;
        }

        /// <summary>
        /// Reads the device description from the profile into the type fields and builds the
        /// display names. The type strings start as the UNINITIALIZED enum names, and the APM
        /// string starts as "False". When PreLoadDeviceInfo returns false, nothing is assigned, and
        /// the fields keep what PreviewClear, or an earlier preview for BaseType, left in them.
        /// </summary>
        public void PreviewDevice(string FileName)
        {
            // Pre load the file and grab it's data
            string strBaseType = GameControlDll.BASE_TYPE.UNINITIALIZED.ToString();
            string strWheelType = GameControlDll.WHEEL_TYPE.UNINITIALIZED.ToString();
            string strSteeringWheelType = GameControlDll.STEERINGWHEEL_TYPE.UNINITIALIZED.ToString();
            string strPedalType = GameControlDll.PEDAL_TYPE.UNINITIALIZED.ToString();
            string strButtonModuleType = GameControlDll.BUTTON_MODULE_TYPE.UNINITIALIZED.ToString();
            string strIsApmConnected = "False";
            // The strings filled by the pre-load are parsed with Convert.ToInt32 as decimal
            // integers. The type fields are stored as ints and are cast to short for the
            // PCUtilDevice calls.
            if (PCXmlFileWheelSettings.PreLoadDeviceInfo(FileName, ref strBaseType, ref strWheelType, ref strSteeringWheelType, ref strPedalType, ref strButtonModuleType, ref strIsApmConnected, false))
            {
                BaseType = Convert.ToInt32(strBaseType);
                WheelType = Convert.ToInt32(strWheelType);
                SteeringWheelType = Convert.ToInt32(strSteeringWheelType);
                ButtonModuleType = Convert.ToInt32(strButtonModuleType);
                PedalType = Convert.ToInt32(strPedalType);

                // Convert.ToBoolean accepts only "True" or "False", in any letter case. Text such
                // as "1" throws FormatException and lands in the catch below, which sets
                // IsAPMConnected to true.
                try
                {
                    IsAPMConnected = Convert.ToBoolean(strIsApmConnected);
                }
                catch (Exception)
                {
                    // constraint: if profile does not know if APM is connected, then it is APM-ready by definition
                    IsAPMConnected = true;
                }

                // Names come from the numeric type ids. The base name uses both BaseType and
                // WheelType, and the rim name is looked up with a fixed 0 as its second argument.
                NameDeviceType = PCUtilDevice.WheelBaseNameGet((short)BaseType, (short)WheelType);
                NameRimType = PCUtilDevice.WheelRimNameGet((short)SteeringWheelType, 0);
                NamePedalType = PCUtilDevice.PedalsNameGet(PedalType);

                // A button module adds a suffix to the rim name. Example: a rim named "R" with a
                // PBMR module shows as "R + PBMR". Any other module type leaves the name
                // unchanged.
                if (ButtonModuleType == GameControlDll.BUTTON_MODULE_TYPE.PBME)
                {
                    NameRimType += " + PBME";
                }
                else if (ButtonModuleType == GameControlDll.BUTTON_MODULE_TYPE.PBMR)
                {
                    NameRimType += " + PBMR";
                }
            }
        }

        /// <summary>
        /// Builds the tuning-menu preview. Both checkboxes are set to checked first and are reset
        /// only when data or support is missing. The method then chooses a key list from the base
        /// family and the profile's standard-mode flag, adds keys for rim, APM and pedal features,
        /// and copies the profile entries that match those keys.
        /// </summary>
        private void PrivatePreviewTuningMenuSet(string FileName)
        {
            //Loading
            PCUiUserControlTabSaveLoad.Instance.CheckboxIsTuningMenuLoadChecked = true;
            //Saving
            PCUiUserControlTabSaveLoad.Instance.CheckboxIsTuningMenuSaveChecked = true;


            // PreLoadTuningMenu can return null, which counts as no tuning-menu data.
            PCControlBindingValueContainer Settings = PCXmlFileWheelSettings.PreLoadTuningMenu(FileName);
            IsTuningMenuSupported = PCUtilDevice.IsTuningMenuSupported((short)BaseType, (short)WheelType);

            // Missing data or an unsupported base/wheel pair unchecks both checkboxes and disables
            // loading. On success the Enabled state is not set here, so it keeps whatever the tab
            // already had.
            if (Settings == null || IsTuningMenuSupported == false)
            {
                //Loading
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsTuningMenuLoadChecked = false;
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsTuningMenuLoadEnabled = false;
                //Saving
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsTuningMenuSaveChecked = false;

                IsTuningMenuSupported = false;
                return;
            }

            // IdArray is rebuilt from empty for this profile.
            IdArray.Clear();
            // InStandardMode comes from the profile, not from the connected device. It picks the
            // shorter key lists and blocks the MPS, APM and CBP additions further down.
            bool bStandardMode = Settings["InStandardMode"].BoolValue;

            ShowTuningMenuStandardModeHeader = false;

            // Only the first matching branch adds keys, so order matters. The CSLDD/GTDDPRO
            // standard-mode case is tested before IsDDBase, and the CSDD-family branches are
            // reached only when IsDDBase returns false for the base. A base that matches no branch
            // starts with an empty list and can get only the add-on keys below.
            if (GameControlDll.BASE_TYPE.CSLEPS4 == BaseType || GameControlDll.BASE_TYPE.CSWV25 == BaseType)
            {
                List<string> ids;
                // SHO depends on the live tuning tab's SHOSettingEnabled setting, not on the
                // profile, so the same file can preview with or without it.
                if (Feature_TuningMenu.PCUiUserControlTabTuningMenu.Instance.SHOSettingEnabled)
                {
                    ids = new List<string>() { "SETUPIDX", "SEN", "FF", "DRI", "FEI", "FOR", "SPR", "DPR", "BLI", "SHO" };
                }
                else
                {
                    ids = new List<string>() { "SETUPIDX", "SEN", "FF", "DRI", "FEI", "FOR", "SPR", "DPR", "BLI" };
                }

                IdArray.AddRange(ids);
            }
            else if (bStandardMode && (GameControlDll.BASE_TYPE.CSLDD == BaseType || GameControlDll.BASE_TYPE.GTDDPRO == BaseType))
            {
                // Example: base CSLDD with InStandardMode true gives SETUPIDX, SEN, FF and NDP,
                // and sets the standard-mode header. Only the pedal, ROT and BIL checks below can
                // add more keys.
                ShowTuningMenuStandardModeHeader = true;

                string[] standardSettings = { "SETUPIDX", "SEN", "FF", "NDP" };
                IdArray.AddRange(standardSettings);
            }
            else if (PCUtilDevice.IsDDBase((short)BaseType))
            {
                List<string> ids;
                if (Feature_TuningMenu.PCUiUserControlTabTuningMenu.Instance.SHOSettingEnabled)
                {
                    ids = new List<string>() { "SETUPIDX", "SEN", "FF", "FFS", "NDP", "NFR", "NIN", "INT", "FEI", "FOR", "SPR", "DPR", "BLI", "SHO" };
                }
                else
                {
                    ids = new List<string>() { "SETUPIDX", "SEN", "FF", "FFS", "NDP", "NFR", "NIN", "INT", "FEI", "FOR", "SPR", "DPR", "BLI" };
                }
                IdArray.AddRange(ids);
            }
            else if (bStandardMode && (GameControlDll.BASE_TYPE.CSDD == BaseType || GameControlDll.BASE_TYPE.CSDDPlus == BaseType || GameControlDll.BASE_TYPE.PDD25 == BaseType || GameControlDll.BASE_TYPE.PDD25PLUS == BaseType || GameControlDll.BASE_TYPE.MIATA == BaseType || GameControlDll.BASE_TYPE.MIATAPS == BaseType))
            {
                ShowTuningMenuStandardModeHeader = true;

                string[] standardSettings = { "SETUPIDX", "SEN", "FF", "NDP" };
                IdArray.AddRange(standardSettings);
            }
            else if (!bStandardMode && (GameControlDll.BASE_TYPE.CSDD == BaseType || GameControlDll.BASE_TYPE.CSDDPlus == BaseType || GameControlDll.BASE_TYPE.PDD25 == BaseType || GameControlDll.BASE_TYPE.PDD25PLUS == BaseType || GameControlDll.BASE_TYPE.MIATA == BaseType || GameControlDll.BASE_TYPE.MIATAPS == BaseType))
            {
                List<string> ids;
                if (Feature_TuningMenu.PCUiUserControlTabTuningMenu.Instance.SHOSettingEnabled)
                {
                    ids = new List<string>() { "SETUPIDX", "SEN", "FF", "FUL", "NDP", "NFR", "NIN", "INT", "FEI", "FOR", "SPR", "DPR", "BLI", "SHO" };
                }
                else
                {
                    ids = new List<string>() { "SETUPIDX", "SEN", "FF", "FUL", "NDP", "NFR", "NIN", "INT", "FEI", "FOR", "SPR", "DPR", "BLI" };
                }
                IdArray.AddRange(ids);
            }
            // MPS, APM and CBP are added only outside standard mode. Pedal, ROT and BIL keys are
            // added in both modes.
            if (!bStandardMode && PCUtilDevice.HasMultiPositionSwitch((short)SteeringWheelType, ButtonModuleType))
            {
                IdArray.Add("MPS");
            }

            if (!bStandardMode && PCUtilDevice.HasSettableAdvancePaddleModule((short)SteeringWheelType, IsAPMConnected))
            {
                IdArray.Add("APM");
            }

            // CBP depends only on IsAPMConnected. Because PreviewDevice sets that flag to true
            // when the profile's value cannot be parsed, such profiles also get CBP.
            if (!bStandardMode && IsAPMConnected)
            {
                IdArray.Add("CBP");
            }

            // When both pedal checks are true, BRF is listed twice. The copy loop assigns by key,
            // so the second pass only writes the same entry again.
            if (PCUtilDevice.IsPedalSupportedInTuningMenu((short)PedalType))
            {
                IdArray.Add("BRF");
            }
            if (PCUtilDevice.IsPodiumPedalSupportedInTuningMenu((short)PedalType))
            {
                IdArray.Add("BRF");
                IdArray.Add("BPC");
                IdArray.Add("CPC");
                IdArray.Add("TPC");
            }

            if (PCUtilDevice.HasROT((short)SteeringWheelType))
            {
                IdArray.Add("ROT");
            }

            if (PCUtilDevice.HasBIL((short)SteeringWheelType))
            {
                IdArray.Add("BIL");
            }

            // Only keys that are listed and also present in the profile are copied, and blank ids
            // are skipped. An exception from a lookup ends the loop early and keeps the keys
            // copied so far.
            try
            {
                foreach (string strID in IdArray)
                {
                    if (!String.IsNullOrWhiteSpace(strID) && Settings.ContainsKey(strID))
                    {
                        TuningMenuSettings[strID] = Settings[strID];
                    }
                }
            }
            catch (Exception)
            {
            }
            
            // Entries were added through the indexer, so the setter did not raise this
            // notification.
            OnPropertyChanged("TuningMenuSettings");

            // The header changes only if at least one listed key was found. The checkboxes set at
            // the start are not revisited, so loading can stay checked while the header still
            // reads unavailable.
            if (!TuningMenuSettings.IsEmpty)
            {
                TextblockTuningMenuHeader = "    Tuning Menu Preview";
            }
        }

        /// <summary>
        /// Builds the vibration preview and sets its checkboxes. Loading starts checked and
        /// enabled. Saving is checked for recommended profiles and for the listed bases or the
        /// CSPV3 pedal, and is unchecked otherwise. With no data the same save rule runs again
        /// after loading has been disabled.
        /// </summary>
        private void PrivatePreviewVibrationSet(string FileName)
        {
            // Loading
            PCUiUserControlTabSaveLoad.Instance.CheckboxIsVibrationLoadChecked = true;
            PCUiUserControlTabSaveLoad.Instance.CheckboxIsVibrationLoadEnabled = true;

            // Saving
            if (PCUiUserControlTabSaveLoad.Instance.IsProfileRecommended)
            {
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsVibrationSaveChecked = true;
            }
            else if (BaseType == GameControlDll.BASE_TYPE.CSDD ||
                BaseType == GameControlDll.BASE_TYPE.CSDDPlus ||
                BaseType == GameControlDll.BASE_TYPE.CSLDD ||
                BaseType == GameControlDll.BASE_TYPE.GTDDPRO ||
                BaseType == GameControlDll.BASE_TYPE.PDD1 ||
                BaseType == GameControlDll.BASE_TYPE.PDD2 ||
                BaseType == GameControlDll.BASE_TYPE.PDD1_PS4 ||
                BaseType == GameControlDll.BASE_TYPE.PDD25 ||
                BaseType == GameControlDll.BASE_TYPE.PDD25PLUS ||
                BaseType == GameControlDll.BASE_TYPE.MIATA ||
                BaseType == GameControlDll.BASE_TYPE.MIATAPS ||
                PedalType == GameControlDll.PEDAL_TYPE.CSPV3)
            {
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsVibrationSaveChecked = true;
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsVibrationLoadChecked = true;
            }
            else
            {
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsVibrationSaveChecked = false;
            }

            // A null result means the profile has no vibration section.
            PCControlBindingValueContainer PCValueContainer = PCXmlFileWheelSettings.PreLoadVibration(FileName);
            // For the listed bases, this branch checks loading again after disabling it, so the
            // box ends checked but cannot be changed.
            if (null == PCValueContainer)
            {
                // Loading
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsVibrationLoadChecked = false;
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsVibrationLoadEnabled = false;

                // Saving
                if (PCUiUserControlTabSaveLoad.Instance.IsProfileRecommended)
                {
                    PCUiUserControlTabSaveLoad.Instance.CheckboxIsVibrationSaveChecked = true;
                }
                else if (BaseType == GameControlDll.BASE_TYPE.CSDD ||
                    BaseType == GameControlDll.BASE_TYPE.CSDDPlus ||
                    BaseType == GameControlDll.BASE_TYPE.CSLDD ||
                    BaseType == GameControlDll.BASE_TYPE.GTDDPRO ||
                    BaseType == GameControlDll.BASE_TYPE.PDD1 ||
                     BaseType == GameControlDll.BASE_TYPE.PDD2 ||
                    BaseType == GameControlDll.BASE_TYPE.PDD1_PS4 ||
                    BaseType == GameControlDll.BASE_TYPE.PDD25 ||
                    BaseType == GameControlDll.BASE_TYPE.PDD25PLUS ||
                    BaseType == GameControlDll.BASE_TYPE.MIATA ||
                    BaseType == GameControlDll.BASE_TYPE.MIATAPS ||
                    PedalType == GameControlDll.PEDAL_TYPE.CSPV3)
                {
                    PCUiUserControlTabSaveLoad.Instance.CheckboxIsVibrationSaveChecked = true;
                    PCUiUserControlTabSaveLoad.Instance.CheckboxIsVibrationLoadChecked = true;
                }
                else
                {
                    PCUiUserControlTabSaveLoad.Instance.CheckboxIsVibrationSaveChecked = false;
                }
                // All three flags are cleared because no values will be shown.
                IsSteeringRumbleSupported = false;
                IsVibrationPedalBrakeSupported = false;
                IsVibrationPedalThrottleSupported = false;

                return;
            }

            // Brake and throttle are marked supported whenever data exists. Only wheel rumble
            // depends on the rim type.
            IsSteeringRumbleSupported = PCUtilDevice.IsSteeringRumbleSupported((short)SteeringWheelType);
            IsVibrationPedalBrakeSupported = true;
            IsVibrationPedalThrottleSupported = true;

            // Keys are routed by substring, tested in order. Example: when rumble is unsupported,
            // a key containing "SW_" fails the first test and is dropped unless it also contains
            // "BRAKE_" or "THROTTLE_".
            foreach (KeyValuePair<string, ControlBindingValue> kv in PCValueContainer)
            {
                if (kv.Key.ToString().Contains("SW_") && IsSteeringRumbleSupported)
                {
                    VibrationSettingsWheel[kv.Key] = kv.Value;
                }
                else if (kv.Key.ToString().Contains("BRAKE_") && IsVibrationPedalBrakeSupported)
                {
                    VibrationSettingsBrake[kv.Key] = kv.Value;
                }
                else if (kv.Key.ToString().Contains("THROTTLE_") && IsVibrationPedalThrottleSupported)
                {
                    VibrationSettingsThrottle[kv.Key] = kv.Value;
                }
            }

            // Removals go to a clone, so both loops below enumerate an unchanged
            // VibrationSettingsWheel while entries are removed.
            PCControlBindingValueContainer clearedVibrationSettingsWheel = (PCControlBindingValueContainer)VibrationSettingsWheel.Clone();
            foreach(KeyValuePair<string, ControlBindingValue> kvEnabled in VibrationSettingsWheel)
            {
                if (kvEnabled.Key.Contains("ENABLED"))
                {
                    if (false == kvEnabled.Value.BoolValue)
                    {
                        // Get remove string for the value type
                        string EnabledString = "ENABLED";
                        // Works out the group prefix by cutting the length of "ENABLED" off the
                        // end. Example: "SW_X_ENABLED" has 12 characters, so Remove(5) gives
                        // "SW_X_". Every key containing "SW_X_", including the enable key itself,
                        // is then removed from the clone.
                        int RemoveCount = kvEnabled.Key.Length - EnabledString.Length;
                        string RemoveString = kvEnabled.Key.Remove(RemoveCount);

                        foreach (KeyValuePair<string, ControlBindingValue> kvDisabled in VibrationSettingsWheel)
                        {
                            // Check if the disabled values contain the same remove string
                            if(kvDisabled.Key.Contains(RemoveString))
                            {
                                // Remove all disabled values
                                ControlBindingValue cbvTmp = new ControlBindingValue();
                                // TryRemove returns false for a key that is already gone, so
                                // overlapping groups do not throw. The value written to cbvTmp is
                                // discarded.
                                clearedVibrationSettingsWheel.TryRemove(kvDisabled.Key, out cbvTmp);
                            }
                        }
                    }
                }
            }
            // Assignment goes through the setter, which already raises this notification. The next
            // line raises it a second time.
            VibrationSettingsWheel = clearedVibrationSettingsWheel;

            OnPropertyChanged("VibrationSettingsWheel");
            OnPropertyChanged("VibrationSettingsBrake");
            OnPropertyChanged("VibrationSettingsThrottle");

            // Brake and throttle are always true on this path, so the header always becomes
            // available once data exists.
            if (IsSteeringRumbleSupported || IsVibrationPedalBrakeSupported || IsVibrationPedalThrottleSupported)
            {
                TextblockVibrationHeader = "    Vibration Preview";
            }
        }

        /// <summary>
        /// Starts the LED preview with loading unchecked and disabled. Saving mirrors the
        /// save-enabled state for recommended profiles and is unchecked otherwise. The display,
        /// flag, rev LED and base rev LED steps then run in that order, and each one that finds
        /// data sets the header and loading to on. A later step's save rule overrides an earlier
        /// one's.
        /// </summary>
        private void PrivatePreviewLedSet(string FileName)
        {
            // Loading
            PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedLoadChecked = false;
            PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedLoadEnabled = false;

            // Saving
            if (PCUiUserControlTabSaveLoad.Instance.IsProfileRecommended)
            {
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedSaveChecked = PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedSaveEnabled;
            }
            else
            {
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedSaveChecked = false;
            }

            // Preview LED Display
            PrivatePreviewLedDisplay(FileName);

            // Preview LED Flags
            PrivatePreviewLedFlag(FileName);

            // Preview Rev LED
            PrivatePreviewRevLed(FileName);

            // Preview Rev LED Base
            PrivatePreviewRevLedBase(FileName);
        }

        /// <summary>
        /// Shows the LED display settings only when the profile has them and the rim/module pair
        /// supports a display. The container is replaced, not merged.
        /// </summary>
        private void PrivatePreviewLedDisplay(string FileName)
        {
            PCControlBindingValueContainer PCValueContainer = PCXmlFileWheelSettings.PreLoadLedDisplay(FileName);
            IsLedDisplaySupported = PCUtilDevice.IsLedDisplaySupported((short)SteeringWheelType, ButtonModuleType);
            if (null != PCValueContainer && IsLedDisplaySupported)
            {
                DisplayLedSettings = PCValueContainer;

                OnPropertyChanged("DisplayLedSettings");
                TextblockLedHeader = "    LED Preview";

                // Loading
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedLoadChecked = true;
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedLoadEnabled = true;

                // Saving
                if (PCUiUserControlTabSaveLoad.Instance.IsProfileRecommended)
                {
                    PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedSaveChecked = true;
                }
                else
                {
                    PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedSaveChecked = PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedSaveEnabled;
                }
            }
            else
            {
                IsLedDisplaySupported = false;
            }
        }

        /// <summary>
        /// Shows the flag LED settings when the profile has them and the rim/module pair supports
        /// flag LEDs. IsBrightnessSupported is set here and set again from the same inputs by the
        /// rev LED step.
        /// </summary>
        private void PrivatePreviewLedFlag(string FileName)
        {
            PCLedControlBindingValueContainer PCValueContainer = PCXmlFileWheelSettings.PreLoadLedFlags(FileName);
            IsLedFlagSupported = PCUtilDevice.IsLedFlagSupported((short)SteeringWheelType, ButtonModuleType);
            IsBrightnessSupported = PCUtilDevice.GetIsBrightnessSupported((short)SteeringWheelType, ButtonModuleType);

            if (null != PCValueContainer && IsLedFlagSupported)
            {
                // Brightness keys are copied into their own container, and the full container,
                // brightness keys included, becomes LedFlagsSettings.
                foreach (KeyValuePair<string, ControlBindingValue> kv in PCValueContainer)
                {
                    if (kv.Key.Contains("BRIGHTNESS"))
                    {
                        FlagLedBrightnessSetting[kv.Key] = kv.Value;
                    }
                }

                LedFlagsSettings = PCValueContainer;
                OnPropertyChanged("LedFlagsSettings");
                OnPropertyChanged("FlagLedBrightnessSetting");
                TextblockLedHeader = "    LED Preview";

                //Loading
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedLoadChecked = true;
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedLoadEnabled = true;
                //Saving
                if (PCUiUserControlTabSaveLoad.Instance.IsProfileRecommended)
                {
                    PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedSaveChecked = true;
                }
                else
                {
                    PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedSaveChecked = PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedSaveEnabled;
                }
            }
            else
            {
                IsLedFlagSupported = false;
            }
        }

        /// <summary>
        /// Shows the rim rev LEDs. Support is checked before the file is read, so unsupported rims
        /// skip the read and have their single-LED flag cleared. The backlight and brightness flags
        /// are set here from the rim/module pair, whatever the outcome of the support check.
        /// </summary>
        private void PrivatePreviewRevLed(string FileName)
        {
            IsRevLedSupported = PCUtilDevice.IsRevLedSteeringWheelSupported((short)SteeringWheelType, ButtonModuleType);
            IsBacklightButtonSupported = PCUtilDevice.IsWheelRimButtonLedSupported((short)SteeringWheelType, ButtonModuleType);
            IsBrightnessSupported = PCUtilDevice.GetIsBrightnessSupported((short)SteeringWheelType, ButtonModuleType);

            if (!IsRevLedSupported)
            {
                IsSteeringWheelSingleLed = false;
                return;
            }

            // Loading
            PCLedControlBindingValueContainer PCValueContainer = PCXmlFileWheelSettings.PreLoadRevLed(FileName);
            if (null != PCValueContainer)
            {
                // The raw flag is read from the first pre-load and picks which branch below runs.
                IsRevLedRawValue = PCValueContainer["REV_LED_RAW_ENABLED"].BoolValue;
            }
            else
            {
                IsRevLedSupported = false;
                IsSteeringWheelSingleLed = false;
                return;
            }

            RevLedSettings = PCValueContainer;
            OnPropertyChanged("RevLedSettings");

            // Rims with one LED or three LEDs show only a subset of the sliders. The three-LED
            // case covers two specific rim types tested directly.
            IsSteeringWheelSingleLed = PCUtilDevice.IsSteeringWheelRevLedSingle((short)SteeringWheelType);
            IsSteeringWheelThreeLed = (int)GameControlDll.STEERINGWHEEL_TYPE.DDRGT == (short)SteeringWheelType || (int)GameControlDll.STEERINGWHEEL_TYPE.ARCEE == (short)SteeringWheelType;

            IsSteeringWheelRGBLed = PCUtilDevice.IsWheelRimRGBLedSupported((short)SteeringWheelType, ButtonModuleType);
            TextblockLedHeader = "    LED Preview";

            // Check if LED is RPM or RAW. ATTENTION: Loading as RPM progress bar does not even need any information about RPM Min and RPM Max
            if (!IsRevLedRawValue)
            {
                // Full rims copy every RpmSlider and BRIGHTNESS key. Single and three-LED rims
                // copy only sliders 1, 4 and 7 and the flash keys, and get no brightness
                // container.
                foreach (KeyValuePair<string, ControlBindingValue> kv in PCValueContainer)
                {
                    if (!IsSteeringWheelSingleLed && !IsSteeringWheelThreeLed && kv.Key.Contains("RpmSlider"))
                    {
                        RevLedSliderSettings[kv.Key] = kv.Value;
                    }
                    else if (!IsSteeringWheelSingleLed && !IsSteeringWheelThreeLed && kv.Key.Contains("BRIGHTNESS"))
                    {
                        RevLedBrightnessSetting[kv.Key] = kv.Value;
                    }
                    else if(IsSteeringWheelSingleLed || IsSteeringWheelThreeLed)
                    {
                        if(kv.Key.Contains("RpmSlider1") ||
                           kv.Key.Contains("RpmSlider4") ||
                           kv.Key.Contains("RpmSlider7") ||
                           kv.Key.Contains("RpmSliderFlash")  ||
                           kv.Key.Contains("RpmSliderFlashIntervall"))
                        {
                            RevLedSliderSettings[kv.Key] = kv.Value;

                            // Renames the kept sliders so they read in sequence. Example: a slider
                            // labelled "LED7" becomes "LED3" and "LED4" becomes "LED2", while
                            // "LED1" stays.
                            RevLedSliderSettings[kv.Key].Label = (RevLedSliderSettings[kv.Key].Label == "LED4") ? "LED2" : RevLedSliderSettings[kv.Key].Label;
                            RevLedSliderSettings[kv.Key].Label = (RevLedSliderSettings[kv.Key].Label == "LED7") ? "LED3" : RevLedSliderSettings[kv.Key].Label;
                        }
                    }
                }

                OnPropertyChanged("RevLedSliderSettings");
                OnPropertyChanged("RevLedBrightnessSetting");

                // In this branch the bounds are fixed.
                RpmMin = 0;
                RpmMax = 100;

                //Loading
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedLoadChecked = true;
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedLoadEnabled = true;
                //Saving
                if (PCUiUserControlTabSaveLoad.Instance.IsProfileRecommended)
                {
                    PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedSaveChecked = true;
                }
                else
                {
                    PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedSaveChecked = PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedSaveEnabled;
                }
            }
            else
            {
                // Set default RPM Min/Max values first.
                RpmMin = 1000;
                RpmMax = 20000;

                // The raw data is a second read. RevLedSettings still holds the first container,
                // but its "Rpm" entry is replaced with the raw one. The cast requires that entry
                // to be a PCLedRevAndFlagControlBindingValue.
                PCValueContainer = PCXmlFileWheelSettings.PreLoadRevLedRaw(FileName);

                PCLedRevAndFlagControlBindingValue RpmRev = (PCLedRevAndFlagControlBindingValue)PCValueContainer["Rpm"];
                RevLedSettings["Rpm"] = RpmRev;
                OnPropertyChanged("RevLedSettings");

                foreach (KeyValuePair<string, ControlBindingValue> kv in PCValueContainer)
                {
                    // The min and max keys are tested first because they also contain
                    // "RpmSliderRaw". In a later position they would be copied as sliders instead
                    // of setting the bounds.
                    if (kv.Key.Contains("RpmSliderRawRpmMin"))
                    {
                        RpmMin = kv.Value.IntValue;
                    }
                    else if (kv.Key.Contains("RpmSliderRawRpmMax"))
                    {
                        RpmMax = kv.Value.IntValue;
                    }
                    else if (!IsSteeringWheelSingleLed && !IsSteeringWheelThreeLed && kv.Key.Contains("RpmSliderRaw"))
                    {
                        RevLedSliderSettings[kv.Key] = kv.Value;
                    }
                    else if (!IsSteeringWheelSingleLed && !IsSteeringWheelThreeLed && kv.Key.Contains("BRIGHTNESS"))
                    {
                        RevLedBrightnessSetting[kv.Key] = kv.Value;
                    }
                    else if (IsSteeringWheelSingleLed || IsSteeringWheelThreeLed)
                    {
                        // Same subset and renaming as the non-raw branch, applied to the raw
                        // slider keys.
                        if (kv.Key.Contains("RpmSliderRaw1") ||
                           kv.Key.Contains("RpmSliderRaw4") ||
                           kv.Key.Contains("RpmSliderRaw7") ||
                           kv.Key.Contains("RpmSliderRawFlash") ||
                           kv.Key.Contains("RpmSliderRawFlashIntervall"))
                        {
                            RevLedSliderSettings[kv.Key] = kv.Value;

                            RevLedSliderSettings[kv.Key].Label = (RevLedSliderSettings[kv.Key].Label == "LED4") ? "LED2" : RevLedSliderSettings[kv.Key].Label;
                            RevLedSliderSettings[kv.Key].Label = (RevLedSliderSettings[kv.Key].Label == "LED7") ? "LED3" : RevLedSliderSettings[kv.Key].Label;
                        }
                    }
                }


                OnPropertyChanged("RevLedSliderSettings");
                OnPropertyChanged("RevLedBrightnessSetting");

                //Loading
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedLoadChecked = true;
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedLoadEnabled = true;
                //Saving
                if (PCUiUserControlTabSaveLoad.Instance.IsProfileRecommended)
                {
                    PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedSaveChecked = true;
                }
                else
                {
                    PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedSaveChecked = PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedSaveEnabled;
                }
            }
        }

        /// <summary>
        /// Shows the base rev LEDs. The structure matches the rim step, but there is no single or
        /// three-LED subset and no brightness container, and raw mode takes its bounds only from
        /// the file.
        /// </summary>
        private void PrivatePreviewRevLedBase(string FileName)
        {
            IsRevLedBaseSupported = PCUtilDevice.IsRevLedBaseSupported((short)BaseType);

            if (!IsRevLedBaseSupported)
            {
                return;
            }

            // Loading
            PCLedControlBindingValueContainer PCValueContainer = PCXmlFileWheelSettings.PreLoadRevLedBase(FileName);
            if (null != PCValueContainer)
            {
                // When the profile has no base rev LED data, the support flag is cleared and
                // nothing else changes.
                IsRevLedBaseRawValue = PCValueContainer["REV_LED_RAW_ENABLED"].BoolValue;
            }
            else
            {
                IsRevLedBaseSupported = false;
                return;
            }

            RevLedBaseSettings = PCValueContainer;
            OnPropertyChanged("RevLedBaseSettings");

            TextblockLedHeader = "    LED Preview";

            // Check if LED is RPM or RAW. ATTENTION: Loading as RPM progress bar does not even need any information about RPM Min and RPM Max
            if (!IsRevLedBaseRawValue)
            {
                foreach (KeyValuePair<string, ControlBindingValue> kv in PCValueContainer)
                {
                    if (kv.Key.Contains("RpmSlider"))
                    {
                        RevLedBaseSliderSettings[kv.Key] = kv.Value;
                    }
                }

                OnPropertyChanged("RevLedBaseSliderSettings");

                RpmMinBase = 0;
                RpmMaxBase = 100;
            }
            else
            {
                // The raw base data is a second read. Unlike the rim step, RevLedBaseSettings
                // keeps its "Rpm" entry from the first read.
                PCValueContainer = PCXmlFileWheelSettings.PreLoadRevLedRawBase(FileName);

                foreach (KeyValuePair<string, ControlBindingValue> kv in PCValueContainer)
                {
                    // As in the rim step, the min and max keys are matched before the general
                    // "RpmSliderRaw" test so that they do not become sliders.
                    if (kv.Key.Contains("RpmSliderRawRpmMin"))
                    {
                        RpmMinBase = kv.Value.IntValue;
                    }
                    else if (kv.Key.Contains("RpmSliderRawRpmMax"))
                    {
                        RpmMaxBase = kv.Value.IntValue;
                    }
                    else if (kv.Key.Contains("RpmSliderRaw"))
                    {
                        RevLedBaseSliderSettings[kv.Key] = kv.Value;
                    }
                }

                OnPropertyChanged("RevLedBaseSliderSettings");

                //Loading
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedLoadChecked = true;
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedLoadEnabled = true;
                //Saving
                if (PCUiUserControlTabSaveLoad.Instance.IsProfileRecommended)
                {
                    PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedSaveChecked = true;
                }
                else
                {
                    PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedSaveChecked = PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedSaveEnabled;
                }
            }
        }

        /// <summary>
        /// Shows the dynamic FFB settings. Support depends on WheelType, not on the rim. Both
        /// checkboxes start on. When data or support is missing, loading is switched off, while
        /// saving stays checked for recommended profiles and is unchecked otherwise.
        /// </summary>
        private void PrivatePreviewDynamicFfbSet(string FileName)
        {
            // Loading
            PCUiUserControlTabSaveLoad.Instance.CheckboxIsDynamicFfbLoadChecked = true;
            PCUiUserControlTabSaveLoad.Instance.CheckboxIsDynamicFfbLoadEnabled = true;

            // Saving
            if (PCUiUserControlTabSaveLoad.Instance.IsProfileRecommended)
            {
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsDynamicFfbSaveChecked = true;
            }
            else
            {
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsDynamicFfbSaveChecked = PCUiUserControlTabSaveLoad.Instance.CheckboxIsDynamicFfbSaveEnabled;
            }

            PCControlBindingValueContainer PCValueContainer = PCXmlFileWheelSettings.PreLoadDynamicFfb(FileName);
            IsDynamicFfbSupported = PCUtilDevice.IsDynamicFfbSupported((short)WheelType);

            if (null == PCValueContainer || !IsDynamicFfbSupported)
            {
                // Loading
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsDynamicFfbLoadChecked = false;
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsDynamicFfbLoadEnabled = false;

                // Saving
                if (!PCUiUserControlTabSaveLoad.Instance.IsProfileRecommended)
                {
                    PCUiUserControlTabSaveLoad.Instance.CheckboxIsDynamicFfbSaveChecked = false;
                }

                IsDynamicFfbSupported = false;
                return;
            }

            // Splits the profile entries by substring between the two overlay containers. Keys
            // that match neither substring are not shown.
            foreach (KeyValuePair<string, ControlBindingValue> kv in PCValueContainer)
            {
                if (kv.Key.ToString().Contains("D_OVERLAY"))
                {
                    DynamicFfbSettingsDampeningOverlay[kv.Key] = kv.Value;
                }
                else if (kv.Key.ToString().Contains("REV_DRIVING"))
                {
                    DynamicFfbSettingsReverseDrive[kv.Key] = kv.Value;
                }
            }

            OnPropertyChanged("DynamicFfbSettingsDampeningOverlay");
            OnPropertyChanged("DynamicFfbSettingsReverseDrive");

            TextblockDynamicFFBHeader = "    Dynamic FFB Preview";
        }

        /// <summary>
        /// Shows the ITM settings for base, rim and the three other ITM part types, each only when
        /// supported and present in the file. Every part that finds data overwrites the shared ITM
        /// checkboxes, so the last part found decides the final state.
        /// </summary>
        private void PrivatePreviewITMSettings(string FileName)
        {
            // Loading
            PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmLoadChecked = false;
            PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmLoadEnabled = false;

            // Saving
            if (PCUiUserControlTabSaveLoad.Instance.IsProfileRecommended)
            {
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmSaveChecked = true;
            }
            else if (BaseType == GameControlDll.BASE_TYPE.CSDD ||
                BaseType == GameControlDll.BASE_TYPE.CSDDPlus ||
                BaseType == GameControlDll.BASE_TYPE.CSLDD ||
                BaseType == GameControlDll.BASE_TYPE.PDD25 ||
                BaseType == GameControlDll.BASE_TYPE.PDD25PLUS ||
                BaseType == GameControlDll.BASE_TYPE.MIATA ||
                BaseType == GameControlDll.BASE_TYPE.MIATAPS ||
                BaseType == GameControlDll.BASE_TYPE.GTDDPRO)
            {
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmSaveChecked = true;
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmLoadChecked = !PCUiUserControlTabSaveLoad.Instance.IsProfileRecommended;
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmLoadEnabled = false;
            }
            else
            {
                PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmSaveChecked = false;
            }

            IsItmWheelBaseSupported = PCUtilDevice.IsItmWheelBaseSupported((short)BaseType);
            if (IsItmWheelBaseSupported)
            {
                PCControlBindingValueContainer PCValueContainer = PCXmlFileWheelSettings.PreLoadWheelBaseITM(FileName);

                if (null != PCValueContainer)
                {
                    // The raw container is filtered before display, so only changed parameters and
                    // their thresholds appear.
                    ITMBaseSettings = PrivatePreviewITMSettingsBuild(PCValueContainer);

                    OnPropertyChanged("ITMBaseSettings");

                    TextblockItmHeader = "    ITM Preview";

                    // Loading
                    PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmLoadChecked = !PCUiUserControlTabSaveLoad.Instance.IsProfileRecommended;
                    PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmLoadEnabled = true;

                    // Saving
                    if(PCUiUserControlTabSaveLoad.Instance.IsProfileRecommended)
                    {
                        PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmSaveChecked = true;
                    }
                    else if (BaseType == GameControlDll.BASE_TYPE.CSDD ||
                        BaseType == GameControlDll.BASE_TYPE.CSDDPlus ||
                        BaseType == GameControlDll.BASE_TYPE.CSLDD ||
                        BaseType == GameControlDll.BASE_TYPE.GTDDPRO ||
                        BaseType == GameControlDll.BASE_TYPE.PDD1 ||
                        BaseType == GameControlDll.BASE_TYPE.PDD2 ||
                        BaseType == GameControlDll.BASE_TYPE.PDD1_PS4 ||
                        BaseType == GameControlDll.BASE_TYPE.PDD25 ||
                        BaseType == GameControlDll.BASE_TYPE.PDD25PLUS ||
                        BaseType == GameControlDll.BASE_TYPE.MIATA ||
                        BaseType == GameControlDll.BASE_TYPE.MIATAPS)
                    {
                        PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmSaveChecked = true;
                        PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmLoadChecked = !PCUiUserControlTabSaveLoad.Instance.IsProfileRecommended;
                    }
                }
                else
                {
                    // Even without base ITM data, the listed bases keep saving checked and loading
                    // checked for profiles that are not recommended. Loading's Enabled state is
                    // left as set earlier.
                    if (BaseType == GameControlDll.BASE_TYPE.CSDD ||
                        BaseType == GameControlDll.BASE_TYPE.CSDDPlus ||
                        BaseType == GameControlDll.BASE_TYPE.CSLDD ||
                        BaseType == GameControlDll.BASE_TYPE.GTDDPRO ||
                        BaseType == GameControlDll.BASE_TYPE.PDD1 ||
                        BaseType == GameControlDll.BASE_TYPE.PDD2 ||
                        BaseType == GameControlDll.BASE_TYPE.PDD1_PS4 ||
                        BaseType == GameControlDll.BASE_TYPE.PDD25 ||
                        BaseType == GameControlDll.BASE_TYPE.PDD25PLUS ||
                        BaseType == GameControlDll.BASE_TYPE.MIATA ||
                        BaseType == GameControlDll.BASE_TYPE.MIATAPS)
                    {
                        PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmSaveChecked = true;
                        PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmLoadChecked = !PCUiUserControlTabSaveLoad.Instance.IsProfileRecommended;
                    }

                    IsItmWheelBaseSupported = false;
                }
            }

            // From here on each part uses the same pattern. For profiles that are not recommended,
            // saving mirrors the save-enabled state, which can undo a checked state set by the
            // base step.
            IsItmWheelRimSupported = PCUtilDevice.IsItmButtonModuleSupported((short)SteeringWheelType, ButtonModuleType);
            if (IsItmWheelRimSupported)
            {
                PCControlBindingValueContainer PCValueContainer = PCXmlFileWheelSettings.PreLoadWheelRimITM(FileName);

                if (null != PCValueContainer)
                {
                    ITMRimSettings = PrivatePreviewITMSettingsBuild(PCValueContainer);

                    OnPropertyChanged("ITMRimSettings");

                    TextblockItmHeader = "    ITM Preview";

                    // Loading
                    PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmLoadChecked = !PCUiUserControlTabSaveLoad.Instance.IsProfileRecommended;
                    PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmLoadEnabled = true;

                    // Saving
                    if (PCUiUserControlTabSaveLoad.Instance.IsProfileRecommended)
                    {
                        PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmSaveChecked = true;
                    }
                    else
                    {
                        PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmSaveChecked = PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmSaveEnabled;
                    }
                }
                else
                {
                    IsItmWheelRimSupported = false;
                }
            }

            // ITM preview for the ITMBentleySettings container, gated on the rim/module pair.
            IsItmBentleySupported = PCUtilDevice.IsItmBentleySupported((short)SteeringWheelType, ButtonModuleType);
            if (IsItmBentleySupported)
            {
                PCControlBindingValueContainer PCValueContainer = PCXmlFileWheelSettings.PreLoadBentleyITM(FileName);

                if (null != PCValueContainer)
                {
                    ITMBentleySettings = PrivatePreviewITMSettingsBuild(PCValueContainer);

                    OnPropertyChanged("ITMBentleySettings");

                    TextblockItmHeader = "    ITM Preview";

                    // Loading
                    PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmLoadChecked = !PCUiUserControlTabSaveLoad.Instance.IsProfileRecommended;
                    PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmLoadEnabled = true;

                    // Saving
                    if (PCUiUserControlTabSaveLoad.Instance.IsProfileRecommended)
                    {
                        PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmSaveChecked = true;
                    }
                    else
                    {
                        PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmSaveChecked = PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmSaveEnabled;
                    }
                }
                else
                {
                    IsItmBentleySupported = false;
                }
            }

            // ITM preview for the Gtswx container, gated on the rim/module pair.
            IsItmGtswxSupported = PCUtilDevice.IsGtswxSupported((short)SteeringWheelType, ButtonModuleType);
            if (IsItmGtswxSupported)
            {
                PCControlBindingValueContainer PCValueContainer = PCXmlFileWheelSettings.PreLoadGtswxITM(FileName);
                if (null != PCValueContainer)
                {
                    ITMGtswxSettings = PrivatePreviewITMSettingsBuild(PCValueContainer);

                    OnPropertyChanged("ITMGtswxSettings");

                    TextblockItmHeader = "    ITM Preview";

                    // Loading
                    PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmLoadChecked = !PCUiUserControlTabSaveLoad.Instance.IsProfileRecommended;
                    PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmLoadEnabled = true;

                    // Saving
                    if (PCUiUserControlTabSaveLoad.Instance.IsProfileRecommended)
                    {
                        PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmSaveChecked = true;
                    }
                    else
                    {
                        PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmSaveChecked = PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmSaveEnabled;
                    }
                }
                else
                {
                    IsItmGtswxSupported = false;
                }
            }

            // ITM preview for the FormV3 container, gated on the rim/module pair.
            IsItmFormV3Supported = PCUtilDevice.IsFormV3Supported((short)SteeringWheelType, ButtonModuleType);
            if (IsItmFormV3Supported)
            {
                PCControlBindingValueContainer PCValueContainer = PCXmlFileWheelSettings.PreLoadFormV3ITM(FileName);
                if (null != PCValueContainer)
                {
                    ITMFormV3Settings = PrivatePreviewITMSettingsBuild(PCValueContainer);

                    OnPropertyChanged("ITMFormV3Settings");

                    TextblockItmHeader = "    ITM Preview";

                    // Loading
                    PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmLoadChecked = !PCUiUserControlTabSaveLoad.Instance.IsProfileRecommended;
                    PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmLoadEnabled = true;

                    // Saving
                    if (PCUiUserControlTabSaveLoad.Instance.IsProfileRecommended)
                    {
                        PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmSaveChecked = true;
                    }
                    else
                    {
                        PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmSaveChecked = PCUiUserControlTabSaveLoad.Instance.CheckboxIsItmSaveEnabled;
                    }
                }
                else
                {
                    IsItmFormV3Supported = false;
                }
            }
        }

        /// <summary>
        /// Shows the backlight button settings. All three LED checkboxes start off, whatever the
        /// profile's recommended state, and are all set to on when the rim supports button LEDs and
        /// the file has the data.
        /// </summary>
        private void PrivatePreviewBacklightButtonsSettings(string FileName)
        {
            // Loading
            PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedLoadChecked = false;
            PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedLoadEnabled = false;

            // Saving
            PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedSaveChecked = false;

            IsBacklightButtonSupported = PCUtilDevice.IsWheelRimButtonLedSupported((short)SteeringWheelType, ButtonModuleType);
            if (IsBacklightButtonSupported)
            {
                PCControlBindingValueContainer PCValueContainer = PCXmlFileWheelSettings.PreLoadBacklightButtons(FileName);
                if (null != PCValueContainer)
                {
                    BacklightButtonsSettings = PCValueContainer;
                    OnPropertyChanged("BacklightButtonSettings");

                    TextblockLedHeader = "    LED Preview";

                    // Loading
                    PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedLoadChecked = true;
                    PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedLoadEnabled = true;

                    // Saving
                    PCUiUserControlTabSaveLoad.Instance.CheckboxIsLedSaveChecked = true;
                }
                else
                {
                    IsBacklightButtonSupported = false;
                }
            }
        }

        /// <summary>
        /// Turns a raw ITM container into the set of entries to display. Change flags are kept only
        /// when true. A true threshold flag is swapped for its matching value entry, and every
        /// other entry is copied unchanged.
        /// </summary>
        private PCControlBindingValueContainer PrivatePreviewITMSettingsBuild(PCControlBindingValueContainer ITMSettings)
        {
            PCControlBindingValueContainer PCValueContainerITM = new PCControlBindingValueContainer();

            foreach (KeyValuePair<string, ControlBindingValue> kv in ITMSettings)
            {
                // Change flags that are false are dropped, so only changed parameters appear.
                if (kv.Key.ToString().Contains("ITM_PARAM_VAL_CHANGED"))
                {
                    if (kv.Value.BoolValue)
                    {
                        PCValueContainerITM[kv.Key] = kv.Value;
                    }
                }
                else if (kv.Key.ToString().Contains("ITM_PARAM_THRESHOLD_CHANGED_DOWN"))
                {
                    if (kv.Value.BoolValue)
                    {
                        // Builds the value key by swapping the flag prefix. Example: a true
                        // "ITM_PARAM_THRESHOLD_CHANGED_DOWN_A" gives suffix "_A" and copies
                        // "ITM_PARAM_THRESHOLD_CHANGED_DOWN_VALUE_A". The value keys also contain
                        // the flag text, so they never reach the final else branch.
                        string valueType = "ITM_PARAM_THRESHOLD_CHANGED_DOWN";
                        string replaceValueType = "ITM_PARAM_THRESHOLD_CHANGED_DOWN_VALUE";
                        string remove = kv.Key.Remove(0, valueType.Length);

                        string realValueKey = replaceValueType + remove;
                        // Writes the flag's label onto the value entry in the input container
                        // before copying it, so the displayed value carries the flag's label.
                        ITMSettings[realValueKey].Label = kv.Value.Label;
                        PCValueContainerITM[realValueKey] = ITMSettings[realValueKey];
                    }
                }
                else if (kv.Key.ToString().Contains("ITM_PARAM_THRESHOLD_CHANGED_UP"))
                {
                    if (kv.Value.BoolValue)
                    {
                        string valueType = "ITM_PARAM_THRESHOLD_CHANGED_UP";
                        string replaceValueType = "ITM_PARAM_THRESHOLD_CHANGED_UP_VALUE";
                        string remove = kv.Key.Remove(0, valueType.Length);

                        string realValueKey = replaceValueType + remove;
                        ITMSettings[realValueKey].Label = kv.Value.Label;
                        PCValueContainerITM[realValueKey] = ITMSettings[realValueKey];
                    }
                }
                else
                {
                    // Entries that are neither change flags nor threshold flags are copied as they
                    // are.
                    PCValueContainerITM[kv.Key] = kv.Value;
                }
            }

            return PCValueContainerITM;
        }

        /// <summary>
        /// Support flags bound by the view. Each step sets its flag from PCUtilDevice and sets it
        /// back to false when the profile lacks the data, so true means both device support and
        /// data present.
        /// </summary>
        private bool m_IsSteeringRumbleSupported;

        public bool IsSteeringRumbleSupported
        {
            get { return m_IsSteeringRumbleSupported; }
            set { m_IsSteeringRumbleSupported = value; OnPropertyChanged("IsSteeringRumbleSupported"); }
        }

        private bool m_IsVibrationPedalBrakeSupported;

        public bool IsVibrationPedalBrakeSupported
        {
            get { return m_IsVibrationPedalBrakeSupported; }
            set { m_IsVibrationPedalBrakeSupported = value; OnPropertyChanged("IsVibrationPedalBrakeSupported"); }
        }

        private bool m_IsVibrationPedalThrottleSupported;

        public bool IsVibrationPedalThrottleSupported
        {
            get { return m_IsVibrationPedalThrottleSupported; }
            set { m_IsVibrationPedalThrottleSupported = value; OnPropertyChanged("IsVibrationPedalThrottleSupported"); }
        }

        private bool m_IsDynamicFfbSupported;

        public bool IsDynamicFfbSupported
        {
            get { return m_IsDynamicFfbSupported; }
            set { m_IsDynamicFfbSupported = value; OnPropertyChanged("IsDynamicFfbSupported"); }
        }

        private bool m_IsTuningMenuSupported;

        public bool IsTuningMenuSupported
        {
            get { return m_IsTuningMenuSupported; }
            set { m_IsTuningMenuSupported = value; OnPropertyChanged("IsTuningMenuSupported"); }
        }

        private bool m_IsLedDisplaySupported;
        public bool IsLedDisplaySupported
        {
            get { return m_IsLedDisplaySupported; }
            set { m_IsLedDisplaySupported = value; OnPropertyChanged("IsLedDisplaySupported"); }
        }

        /// <summary>
        /// Set only by the rev LED step. It selects the reduced slider subset together with
        /// IsSteeringWheelThreeLed.
        /// </summary>
        private bool m_IsSteeringWheelSingleLed;
        public bool IsSteeringWheelSingleLed
        {
            get { return m_IsSteeringWheelSingleLed; }
            set { m_IsSteeringWheelSingleLed = value; OnPropertyChanged("IsSteeringWheelSingleLed"); }
        }

        private bool m_IsSteeringWheelThreeLed;
        public bool IsSteeringWheelThreeLed
        {
            get { return m_IsSteeringWheelThreeLed; }
            set { m_IsSteeringWheelThreeLed = value; OnPropertyChanged("IsSteeringWheelThreeLed"); }
        }

        private bool m_IsSteeringWheelRGBLed;
        public bool IsSteeringWheelRGBLed
        {
            get { return m_IsSteeringWheelRGBLed; }
            set { m_IsSteeringWheelRGBLed = value; OnPropertyChanged("IsSteeringWheelRGBLed"); }
        }

        private bool m_IsLedFlagSupported;
        public bool IsLedFlagSupported
        {
            get { return m_IsLedFlagSupported; }
            set { m_IsLedFlagSupported = value; OnPropertyChanged("IsLedFlagSupported"); }
        }

        private bool m_IsRevLedSupported;
        public bool IsRevLedSupported
        {
            get { return m_IsRevLedSupported; }
            set { m_IsRevLedSupported = value; OnPropertyChanged("IsRevLedSupported"); }
        }
        private bool m_IsRevLedBaseSupported;
        public bool IsRevLedBaseSupported
        {
            get { return m_IsRevLedBaseSupported; }
            set { m_IsRevLedBaseSupported = value; OnPropertyChanged("IsRevLedBaseSupported"); }
        }

        private bool m_IsItmWheelBaseSupported;
        public bool IsItmWheelBaseSupported
        {
            get { return m_IsItmWheelBaseSupported; }
            set { m_IsItmWheelBaseSupported = value; OnPropertyChanged("IsItmWheelBaseSupported"); }
        }

        private bool m_IsItmWheelRimSupported;
        public bool IsItmWheelRimSupported
        {
            get { return m_IsItmWheelRimSupported; }
            set { m_IsItmWheelRimSupported = value; OnPropertyChanged("IsItmWheelRimSupported"); }
        }

        private bool m_IsItmBentleySupported;
        public bool IsItmBentleySupported
        {
            get { return m_IsItmBentleySupported; }
            set { m_IsItmBentleySupported = value; OnPropertyChanged("IsItmBentleySupported"); }
        }

        private bool m_IsItmGtswxSupported;
        public bool IsItmGtswxSupported
        {
            get { return m_IsItmGtswxSupported; }
            set { m_IsItmGtswxSupported = value; OnPropertyChanged("IsItmGtswxSupported"); }
        }

        private bool m_IsItmFormV3Supported;
        public bool IsItmFormV3Supported
        {
            get { return m_IsItmFormV3Supported; }
            set { m_IsItmFormV3Supported = value; OnPropertyChanged("IsItmFormV3Supported"); }
        }

        private bool m_IsBacklightButtonsSupported;
        public bool IsBacklightButtonSupported
        {
            get { return m_IsBacklightButtonsSupported; }
            set { m_IsBacklightButtonsSupported = value; OnPropertyChanged("IsBacklightButtonSupported"); }
        }
        /// <summary>
        /// Set by the flag and rev LED steps from the rim/module pair. PreviewClear does not reset
        /// it.
        /// </summary>
        private bool m_IsBrightnessSupported;
        public bool IsBrightnessSupported
        {
            get { return m_IsBrightnessSupported; }
            set { m_IsBrightnessSupported = value; OnPropertyChanged("IsBrightnessSupported"); }
        }

        /// <summary>
        /// Header texts start in their available form and are switched to the unavailable form by
        /// the first PreviewClear.
        /// </summary>
        private string m_TextblockTuningMenuHeader = "    Tuning Menu Preview";
        public string TextblockTuningMenuHeader
        {
            get { return m_TextblockTuningMenuHeader; }
            set { m_TextblockTuningMenuHeader = value; OnPropertyChanged("TextblockTuningMenuHeader"); }
        }

        private string m_TextblockVibrationHeader = "    Vibration Preview";
        public string TextblockVibrationHeader
        {
            get { return m_TextblockVibrationHeader; }
            set { m_TextblockVibrationHeader = value; OnPropertyChanged("TextblockVibrationHeader"); }
        }

        private string m_TextblockDynamicFFBHeader = "    Dynamic FFB Preview";
        public string TextblockDynamicFFBHeader
        {
            get { return m_TextblockDynamicFFBHeader; }
            set { m_TextblockDynamicFFBHeader = value; OnPropertyChanged("TextblockDynamicFFBHeader"); }
        }

        private string m_TextblockLedHeader = "    LED Preview";
        public string TextblockLedHeader
        {
            get { return m_TextblockLedHeader; }
            set { m_TextblockLedHeader = value; OnPropertyChanged("TextblockLedHeader"); }
        }

        private string m_TextblockItmHeader = "    ITM Preview";
        public string TextblockItmHeader
        {
            get { return m_TextblockItmHeader; }
            set { m_TextblockItmHeader = value; OnPropertyChanged("TextblockItmHeader"); }
        }

        /// <summary>
        /// Device type ids come from PreviewDevice and are read by every feature step, cast to
        /// short for the PCUtilDevice checks.
        /// </summary>
        private int m_BaseType;
        public int BaseType
        {
            get { return m_BaseType; }
            set { m_BaseType = value; OnPropertyChanged("BaseType"); }
        }

        private int m_WheelType;
        public int WheelType
        {
            get { return m_WheelType; }
            set { m_WheelType = value; OnPropertyChanged("WheelType"); }
        }

        private int m_SteeringWheelType;
        public int SteeringWheelType
        {
            get { return m_SteeringWheelType; }
            set { m_SteeringWheelType = value; OnPropertyChanged("SteeringWheelType"); }
        }

        private int m_ButtonModuleType;
        public int ButtonModuleType
        {
            get { return m_ButtonModuleType; }
            set { m_ButtonModuleType = value; OnPropertyChanged("ButtonModuleType"); }
        }

        private int m_PedalType;
        public int PedalType
        {
            get { return m_PedalType; }
            set { m_PedalType = value; OnPropertyChanged("PedalType"); }
        }

        private string m_NameDeviceType;
        public string NameDeviceType
        {
            get { return m_NameDeviceType; }
            set { m_NameDeviceType = value; OnPropertyChanged("NameDeviceType"); }
        }

        private string m_NameRimType;
        public string NameRimType
        {
            get { return m_NameRimType; }
            set { m_NameRimType = value; OnPropertyChanged("NameRimType"); }
        }

        private string m_NamePedalType;
        public string NamePedalType
        {
            get { return m_NamePedalType; }
            set { m_NamePedalType = value; OnPropertyChanged("NamePedalType"); }
        }

        /// <summary>
        /// Parsed from the profile. Text that cannot be parsed counts as true, which affects the
        /// APM and CBP tuning keys.
        /// </summary>
        private bool m_IsAPMConnected;
        public bool IsAPMConnected
        {
            get { return m_IsAPMConnected; }
            set { m_IsAPMConnected = value; OnPropertyChanged("IsAPMConnected"); }
        }

        /// <summary>
        /// True when the profile file does not exist. In that case the preview stays cleared and no
        /// feature step runs.
        /// </summary>
        private bool m_IsProfileInvalid;
        public bool IsProfileInvalid
        {
            get { return m_IsProfileInvalid; }
            set { m_IsProfileInvalid = value; OnPropertyChanged("IsProfileInvalid"); }
        }
    }
}
