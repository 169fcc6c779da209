/*
 * State holders of the vibration, dynamic force-feedback and ITM settings tabs (the LED tab is
 * in Feature_RevLed): each is a singleton whose property setters store the value and raise
 * PropertyChanged, plus static containers of the tab's control-binding values. The vibration and
 * force-feedback containers hold one entry per setting (key, label, type, display order), built in
 * the constructor, because their converters only write into entries already present.
 */
using System;
using System.Collections.Generic;
using GameControlService.Features.GameTelemetry;

namespace GameControlService.Features
{
    /// <summary>
    /// The constructor fills the shared static ItemSettings with 43 entries and then turns the
    /// values of a fresh VibrationProfile into their defaults. The remaining members are per-tab
    /// display state that bindings observe.
    /// </summary>
    public class PCUiUserControlTabVibration : PCUiModelBase
    {
        /// <summary>
        /// ItemSettings must stay declared above Instance: static field initializers run in textual
        /// order, so if Instance came first its constructor would call PrivateAdd while
        /// ItemSettings is still null.
        /// </summary>
        public static PCControlBindingValueContainer ItemSettings = new("Vibration");

        private string m_TextblockWarning;
        private bool m_IsCustomGameProfile;
        /// <summary>
        /// Starts at -1 rather than 0 and stays there until a caller sets GameSupportType.
        /// </summary>
        private short m_GameSupportType = -1;
        /// <summary>
        /// Shown as the pedal name until a detected device's name is assigned. The steering wheel
        /// name below follows the same rule.
        /// </summary>
        private string m_DevicePedalName = "Not Available";
        private short m_DevicePedalType;
        private bool m_DevicePedalBrakeSupported;
        private bool m_DevicePedalThrottleSupported;
        private string m_DeviceSteeringWheelName = "Not Available";
        private short m_DeviceSteeringWheelType;
        private bool m_DeviceSteeringWheelSupported;
        private bool m_IsABSSupported;
        private bool m_IsTractionControlSupported;
        private bool m_IsWheelSpinSupported;
        private bool m_IsSuspensionTravelSupported;
        private bool m_IsUnderOverSteerSupported;
        private bool m_IsEngineVibrationSupportedInGame;
        private bool m_IsRevLimiterVibrationSupportedInGame;
        private bool m_IsWheelSpinAndLockSupportedInGame;

        /// <summary>
        /// Declared after ItemSettings so the constructor finds the container already created.
        /// </summary>
        public static PCUiUserControlTabVibration Instance = new();

        public PCUiUserControlTabVibration()
        {
            // Passed by ref to every PrivateAdd, which uses it and then increments it. The wheel
            // entries get 0 to 24, BRAKE_ABS gets 25 through BRAKE_OVERSTEER_FL at 33, and
            // THROTTLE_REV gets 34 through THROTTLE_OVERSTEER_FL at 42.
            int Order = 0;
            // Wheel rumble motor
            PrivateAdd("SW_ABS_ENABLED", typeof(bool), "ABS", ref Order);
            PrivateAdd("SW_ABS_STRENGTH", typeof(int), "ABS Strength", ref Order);
            PrivateAdd("SW_ABS_DURATION", typeof(int), "ABS Duration", ref Order);
            PrivateAdd("SW_ENGINE_ENABLED", typeof(bool), "Engine", ref Order);
            PrivateAdd("SW_ENGINE_STRENGTH", typeof(int), "Engine Strength", ref Order);
            PrivateAdd("SW_ENGINE_INITIAL_VIBRATION", typeof(int), "Engine Initial Vibration", ref Order);
            PrivateAdd("SW_REV_LIMITER_ENABLED", typeof(bool), "Rev Limiter", ref Order);
            PrivateAdd("SW_REV_LIMITER_STRENGTH", typeof(int), "Rev Limiter Strength", ref Order);
            // The typeof argument fixes the boxed type of the starting value and of the entry.
            // Thresholds and friction limits are double, strengths and durations are int, and
            // switches are bool.
            PrivateAdd("SW_REV_LIMITER_THRESHOLD", typeof(double), "Rev Limiter Threshold", ref Order);
            PrivateAdd("SW_ST_ENABLED", typeof(bool), "Suspension Travel", ref Order);
            PrivateAdd("SW_ST_STRENGTH", typeof(int), "Suspension Travel Strength", ref Order);
            PrivateAdd("SW_ST_THRESHOLD", typeof(double), "Suspension Travel Threshold", ref Order);
            PrivateAdd("SW_TC_ENABLED", typeof(bool), "Traction Control", ref Order);
            PrivateAdd("SW_TC_STRENGTH", typeof(int), "Traction Control Strength", ref Order);
            PrivateAdd("SW_TC_DURATION", typeof(int), "Traction Control Duration", ref Order);
            PrivateAdd("SW_WHEELLOCK_ENABLED", typeof(bool), "Wheel Lock", ref Order);
            PrivateAdd("SW_WHEELLOCK_STRENGTH", typeof(int), "Wheel Lock Strength", ref Order);
            PrivateAdd("SW_WHEELSPIN_ENABLED", typeof(bool), "Wheel Spin", ref Order);
            PrivateAdd("SW_WHEELSPIN_STRENGTH", typeof(int), "Wheel Spin Strength", ref Order);
            PrivateAdd("SW_UNDERSTEER_ENABLED", typeof(bool), "Understeer", ref Order);
            PrivateAdd("SW_UNDERSTEER_STRENGTH", typeof(int), "Understeer Strength", ref Order);
            PrivateAdd("SW_UNDERSTEER_FL", typeof(double), "Understeer Friction Limit", ref Order);
            PrivateAdd("SW_OVERSTEER_ENABLED", typeof(bool), "Oversteer", ref Order);
            PrivateAdd("SW_OVERSTEER_STRENGTH", typeof(int), "Oversteer Strength", ref Order);
            PrivateAdd("SW_OVERSTEER_FL", typeof(double), "Oversteer Friction Limit", ref Order);
            // Brake pedal motor
            PrivateAdd("BRAKE_ABS", typeof(bool), "ABS", ref Order);
            // Labels repeat across the wheel, brake and throttle groups, for example "ABS" and
            // "ABS Duration". Only the keys are distinct, so lookups must use the key, not the
            // label.
            PrivateAdd("BRAKE_ABS_DURATION", typeof(int), "ABS Duration", ref Order);
            PrivateAdd("BRAKE_ST", typeof(bool), "Suspension Travel", ref Order);
            PrivateAdd("BRAKE_ST_THRESHOLD", typeof(double), "Suspension Travel Threshold", ref Order);
            PrivateAdd("BRAKE_WHEELLOCK", typeof(bool), "Wheel Lock", ref Order);
            PrivateAdd("BRAKE_UNDERSTEER", typeof(bool), "Understeer", ref Order);
            PrivateAdd("BRAKE_UNDERSTEER_FL", typeof(double), "Understeer Friction Limit", ref Order);
            PrivateAdd("BRAKE_OVERSTEER", typeof(bool), "Oversteer", ref Order);
            PrivateAdd("BRAKE_OVERSTEER_FL", typeof(double), "Oversteer Friction Limit", ref Order);
            // Throttle pedal motor
            PrivateAdd("THROTTLE_REV", typeof(bool), "Rev Limiter", ref Order);
            PrivateAdd("THROTTLE_REV_THRESHOLD", typeof(double), "Rev Limiter Threshold", ref Order);
            PrivateAdd("THROTTLE_ST", typeof(bool), "Suspension Travel", ref Order);
            PrivateAdd("THROTTLE_ST_THRESHOLD", typeof(double), "Suspension Travel Threshold", ref Order);
            PrivateAdd("THROTTLE_WHEELSPIN", typeof(bool), "Wheel Spin", ref Order);
            PrivateAdd("THROTTLE_UNDERSTEER", typeof(bool), "Understeer", ref Order);
            PrivateAdd("THROTTLE_UNDERSTEER_FL", typeof(double), "Understeer Friction Limit", ref Order);
            PrivateAdd("THROTTLE_OVERSTEER", typeof(bool), "Oversteer", ref Order);
            PrivateAdd("THROTTLE_OVERSTEER_FL", typeof(double), "Oversteer Friction Limit", ref Order);

            // A new profile's values are the defaults.
            PCViewModelVibrationConverter.VibrationViewModelGet(new VibrationProfile(), ref ItemSettings);
            // Must run after VibrationViewModelGet. Otherwise the defaults would be the zero
            // values PrivateAdd created instead of the VibrationProfile's values.
            PCUiTabUtil.CurrentValuesAsDefaults(ItemSettings);
        }

        /// <summary>
        /// Creates the entry's starting value with Activator.CreateInstance, which yields the
        /// type's zero value: false for bool, 0 for int and 0.0 for double. The entry is then added
        /// under Key to the static container.
        /// </summary>
        private static void PrivateAdd(string Key, Type ValueType, string Label, ref int Order)
        {
            // Order++ hands the current count to this entry before incrementing, so the first call
            // gets 0. "Vibration" matches the name given to the container at its creation.
            ItemSettings.TryAdd(Key, new ControlBindingValue(Activator.CreateInstance(ValueType), ValueType, Key, "Vibration", Label, CBVDisplayType.REGULAR, Order++));
        }

        /// <summary>
        /// Sets which vibration effects the game (by ids) feeds with telemetry, from the game
        /// configuration's telemetry list; an unknown game (or -1) supports none.
        /// </summary>
        public void VibrationSettingsBuild(int MajorId, int MinorId)
        {
            // For a negative MajorId, or a pair the game configuration does not list, the list is
            // empty and every flag below becomes false.
            List<string> Telemetry = PCUiTabUtil.GameTelemetryList(MajorId, MinorId);
            IsABSSupported = Telemetry.Contains("IsAbsInAction");
            IsTractionControlSupported = Telemetry.Contains("IsTcInAction");
            IsWheelSpinSupported = Telemetry.Contains("WheelAngularSpeed");
            IsSuspensionTravelSupported = Telemetry.Contains("SuspensionTravel");
            IsUnderOverSteerSupported = Telemetry.Contains("SlipAngle");
            // One telemetry item can enable several flags. "iRPM" sets both the engine flag and
            // the rev-limiter flag.
            IsEngineVibrationSupportedInGame = Telemetry.Contains("iRPM");
            IsRevLimiterVibrationSupportedInGame = Telemetry.Contains("iRPM");
            // "WheelAngularSpeed" drives this flag and IsWheelSpinSupported alike, so a game
            // listing it enables both.
            IsWheelSpinAndLockSupportedInGame = Telemetry.Contains("WheelAngularSpeed");
        }

        /// <summary>
        /// Each setter stores the value and raises PropertyChanged with a literal name. Renaming a
        /// property without changing its string leaves bindings listening to the old name.
        /// </summary>
        public string TextblockWarning { get => m_TextblockWarning; set { m_TextblockWarning = value; OnPropertyChanged("TextblockWarning"); } }
        public bool IsCustomGameProfile { get => m_IsCustomGameProfile; set { m_IsCustomGameProfile = value; OnPropertyChanged("IsCustomGameProfile"); } }
        public short GameSupportType { get => m_GameSupportType; set { m_GameSupportType = value; OnPropertyChanged("GameSupportType"); } }
        public string DevicePedalName { get => m_DevicePedalName; set { m_DevicePedalName = value; OnPropertyChanged("DevicePedalName"); } }
        public short DevicePedalType { get => m_DevicePedalType; set { m_DevicePedalType = value; OnPropertyChanged("DevicePedalType"); } }
        public bool DevicePedalBrakeSupported { get => m_DevicePedalBrakeSupported; set { m_DevicePedalBrakeSupported = value; OnPropertyChanged("DevicePedalBrakeSupported"); } }
        public bool DevicePedalThrottleSupported { get => m_DevicePedalThrottleSupported; set { m_DevicePedalThrottleSupported = value; OnPropertyChanged("DevicePedalThrottleSupported"); } }
        public string DeviceSteeringWheelName { get => m_DeviceSteeringWheelName; set { m_DeviceSteeringWheelName = value; OnPropertyChanged("DeviceSteeringWheelName"); } }
        public short DeviceSteeringWheelType { get => m_DeviceSteeringWheelType; set { m_DeviceSteeringWheelType = value; OnPropertyChanged("DeviceSteeringWheelType"); } }
        public bool DeviceSteeringWheelSupported { get => m_DeviceSteeringWheelSupported; set { m_DeviceSteeringWheelSupported = value; OnPropertyChanged("DeviceSteeringWheelSupported"); } }
        public bool IsABSSupported { get => m_IsABSSupported; set { m_IsABSSupported = value; OnPropertyChanged("IsABSSupported"); } }
        public bool IsTractionControlSupported { get => m_IsTractionControlSupported; set { m_IsTractionControlSupported = value; OnPropertyChanged("IsTractionControlSupported"); } }
        public bool IsWheelSpinSupported { get => m_IsWheelSpinSupported; set { m_IsWheelSpinSupported = value; OnPropertyChanged("IsWheelSpinSupported"); } }
        public bool IsSuspensionTravelSupported { get => m_IsSuspensionTravelSupported; set { m_IsSuspensionTravelSupported = value; OnPropertyChanged("IsSuspensionTravelSupported"); } }
        public bool IsUnderOverSteerSupported { get => m_IsUnderOverSteerSupported; set { m_IsUnderOverSteerSupported = value; OnPropertyChanged("IsUnderOverSteerSupported"); } }
        public bool IsEngineVibrationSupportedInGame { get => m_IsEngineVibrationSupportedInGame; set { m_IsEngineVibrationSupportedInGame = value; OnPropertyChanged("IsEngineVibrationSupportedInGame"); } }
        public bool IsRevLimiterVibrationSupportedInGame { get => m_IsRevLimiterVibrationSupportedInGame; set { m_IsRevLimiterVibrationSupportedInGame = value; OnPropertyChanged("IsRevLimiterVibrationSupportedInGame"); } }
        public bool IsWheelSpinAndLockSupportedInGame { get => m_IsWheelSpinAndLockSupportedInGame; set { m_IsWheelSpinAndLockSupportedInGame = value; OnPropertyChanged("IsWheelSpinAndLockSupportedInGame"); } }
    }

    /// <summary>
    /// Follows the same pattern as the vibration tab with its own static container. It holds eight
    /// entries in the "FFBProfile" group, and their defaults come from a fresh
    /// FeaturePropertyDynamicFFB.
    /// </summary>
    public class PCUiUserControlTabDynamicFfbMenu : PCUiModelBase
    {
        /// <summary>
        /// This is a separate static from the vibration tab's ItemSettings, although both classes
        /// use the name.
        /// </summary>
        public static PCControlBindingValueContainer ItemSettings = new("FFBProfile");

        private string m_TextblockWarning;
        private bool m_IsCustomGameProfile;
        /// <summary>
        /// As on the vibration tab, -1 is the value until a game support type is assigned.
        /// </summary>
        private short m_GameSupportType = -1;
        private string m_DeviceName = "Not Available";
        private bool m_IsDeviceDetected;
        private bool m_IsTransducerSupported;

        /// <summary>
        /// Must stay below ItemSettings for the same initializer-order reason as the vibration
        /// tab's Instance.
        /// </summary>
        public static PCUiUserControlTabDynamicFfbMenu Instance = new();

        public PCUiUserControlTabDynamicFfbMenu()
        {
            // Orders run from 0 for D_OVERLAY_ENABLED to 7 for REV_DRIVING_FADEININTENSITY, in
            // call order.
            int Order = 0;
            PrivateAdd("D_OVERLAY_ENABLED", typeof(bool), "Speed Damping", ref Order);
            PrivateAdd("D_OVERLAY_SPEEDTHRESHOLD", typeof(int), "Speed Threshold", ref Order);
            PrivateAdd("D_OVERLAY_SPEEDTHRESHOLD_MAX", typeof(int), "Speed Threshold Max", ref Order);
            PrivateAdd("D_OVERLAY_WHEELANGLERANGE", typeof(int), "Wheel Angle Range", ref Order);
            PrivateAdd("D_OVERLAY_DAMPERSTRENGTH", typeof(int), "Damper Strength", ref Order);
            PrivateAdd("REV_DRIVING_ENABLED", typeof(bool), "Reverse Driving Damping", ref Order);
            PrivateAdd("REV_DRIVING_DAMPERSTRENGTH", typeof(int), "Reverse Damper Strength", ref Order);
            PrivateAdd("REV_DRIVING_FADEININTENSITY", typeof(int), "Fade-in Intensity", ref Order);

            // The converter writes the values of a new FeaturePropertyDynamicFFB into the entries
            // already added above. Entries are created only by PrivateAdd.
            PCViewModelFFBConverter.FFBViewModelGet(new FeaturePropertyDynamicFFB(), ref ItemSettings);
            // Runs after the converter, so the captured defaults are the FeaturePropertyDynamicFFB
            // values rather than zeros.
            PCUiTabUtil.CurrentValuesAsDefaults(ItemSettings);
        }

        /// <summary>
        /// Matches the vibration tab's PrivateAdd but writes to this class's container, with group
        /// "FFBProfile".
        /// </summary>
        private static void PrivateAdd(string Key, Type ValueType, string Label, ref int Order)
        {
            ItemSettings.TryAdd(Key, new ControlBindingValue(Activator.CreateInstance(ValueType), ValueType, Key, "FFBProfile", Label, CBVDisplayType.REGULAR, Order++));
        }

        /// <summary>Unit changes raised by the settings flyout: tells the speed entries to refresh.</summary>
        public void SpeedUnitSetAndUpdate()
        {
            // Only the notification is raised. No entry or value changes in this method.
            OnPropertyChanged("ItemSettings");
        }

        public string TextblockWarning { get => m_TextblockWarning; set { m_TextblockWarning = value; OnPropertyChanged("TextblockWarning"); } }
        public bool IsCustomGameProfile { get => m_IsCustomGameProfile; set { m_IsCustomGameProfile = value; OnPropertyChanged("IsCustomGameProfile"); } }
        public short GameSupportType { get => m_GameSupportType; set { m_GameSupportType = value; OnPropertyChanged("GameSupportType"); } }
        public string DeviceName { get => m_DeviceName; set { m_DeviceName = value; OnPropertyChanged("DeviceName"); } }
        public bool IsDeviceDetected { get => m_IsDeviceDetected; set { m_IsDeviceDetected = value; OnPropertyChanged("IsDeviceDetected"); } }
        public bool IsTransducerSupported { get => m_IsTransducerSupported; set { m_IsTransducerSupported = value; OnPropertyChanged("IsTransducerSupported"); } }
    }

    /// <summary>
    /// Has no constructor, so all six containers start empty and nothing here fills them or
    /// captures defaults.
    /// </summary>
    public class PCUiUserControlTabITM : PCUiModelBase
    {
        /// <summary>
        /// Each of the six fields is its own container object even though all are created with the
        /// name "ITM". An entry added to one is not seen in the others.
        /// </summary>
        public static PCControlBindingValueContainer BaseSettings = new("ITM");
        public static PCControlBindingValueContainer BaseSettingsView = new("ITM");
        public static PCControlBindingValueContainer BmeSettingsView = new("ITM");
        public static PCControlBindingValueContainer BentleySettingsView = new("ITM");
        public static PCControlBindingValueContainer GtswxSettingsView = new("ITM");
        public static PCControlBindingValueContainer FormV3SettingsView = new("ITM");

        private string m_TextblockWarning;
        private bool m_IsCustomGameProfile;
        /// <summary>
        /// Starts false, like the expander flags below, until a caller sets it.
        /// </summary>
        private bool m_IsITMAvailable;
        private bool m_ItmWheelBaseIsExpanded;
        private bool m_ItmSteeringWheelIsExpanded;
        private bool m_ItmBentleyIsExpanded;
        private bool m_ItmGtswxIsExpanded;
        private bool m_ItmFormV3IsExpanded;
        private string m_TextblockWheelBaseName;
        private string m_TextblockSteeringWheelName;

        /// <summary>
        /// Because there is no constructor, creating Instance adds no entries and only sets up the
        /// backing fields.
        /// </summary>
        public static PCUiUserControlTabITM Instance = new();

        /// <summary>
        /// Each setter stores the value and raises PropertyChanged with the property's name as a
        /// literal string.
        /// </summary>
        public string TextblockWarning { get => m_TextblockWarning; set { m_TextblockWarning = value; OnPropertyChanged("TextblockWarning"); } }
        public bool IsCustomGameProfile { get => m_IsCustomGameProfile; set { m_IsCustomGameProfile = value; OnPropertyChanged("IsCustomGameProfile"); } }
        public bool IsITMAvailable { get => m_IsITMAvailable; set { m_IsITMAvailable = value; OnPropertyChanged("IsITMAvailable"); } }
        public bool ItmWheelBaseIsExpanded { get => m_ItmWheelBaseIsExpanded; set { m_ItmWheelBaseIsExpanded = value; OnPropertyChanged("ItmWheelBaseIsExpanded"); } }
        public bool ItmSteeringWheelIsExpanded { get => m_ItmSteeringWheelIsExpanded; set { m_ItmSteeringWheelIsExpanded = value; OnPropertyChanged("ItmSteeringWheelIsExpanded"); } }
        public bool ItmBentleyIsExpanded { get => m_ItmBentleyIsExpanded; set { m_ItmBentleyIsExpanded = value; OnPropertyChanged("ItmBentleyIsExpanded"); } }
        public bool ItmGtswxIsExpanded { get => m_ItmGtswxIsExpanded; set { m_ItmGtswxIsExpanded = value; OnPropertyChanged("ItmGtswxIsExpanded"); } }
        public bool ItmFormV3IsExpanded { get => m_ItmFormV3IsExpanded; set { m_ItmFormV3IsExpanded = value; OnPropertyChanged("ItmFormV3IsExpanded"); } }
        public string TextblockWheelBaseName { get => m_TextblockWheelBaseName; set { m_TextblockWheelBaseName = value; OnPropertyChanged("TextblockWheelBaseName"); } }
        public string TextblockSteeringWheelName { get => m_TextblockSteeringWheelName; set { m_TextblockSteeringWheelName = value; OnPropertyChanged("TextblockSteeringWheelName"); } }
    }

    /// <summary>
    /// Holds helpers shared by the tab constructors and VibrationSettingsBuild. It keeps no state
    /// of its own.
    /// </summary>
    internal static class PCUiTabUtil
    {
        /// <summary>Makes every entry's present value its default (what DefaultValueApply restores).</summary>
        public static void CurrentValuesAsDefaults(PCControlBindingValueContainer Container)
        {
            // Works on whatever entries the container holds at the moment of the call. An empty
            // container is simply a no-op.
            foreach (ControlBindingValue Item in Container.Values)
            {
                // Entries added after this call keep no captured default from it.
                Item.CurrentValueAsDefault();
            }
        }

        /// <summary>The telemetry items the game configuration lists for the game, empty for an unknown game.</summary>
        public static List<string> GameTelemetryList(int MajorId, int MinorId)
        {
            // A negative MajorId returns at once without loading the game configuration. MinorId
            // is not checked here.
            if (MajorId < 0)
            {
                // A new list is returned on each empty result, so callers may read it without
                // sharing it with another caller.
                return new List<string>();
            }
            // The configuration is created and initialized on every call. Each
            // VibrationSettingsBuild therefore loads it again, and Initialize has to run before
            // GameIndexGet.
            PCXmlFileGameConfig Config = new PCXmlFileGameConfig();
            Config.Initialize();
            int Index = Config.GameIndexGet(MajorId, MinorId);
            // A negative index, meaning the pair was not found, gives an empty list. Otherwise the
            // method returns the TelemetryListList entry at that index.
            return Index < 0 ? new List<string>() : Config.TelemetryListList[Index];
        }
    }
}
