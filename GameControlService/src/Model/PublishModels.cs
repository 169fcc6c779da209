/*
 * Models that GameControlMain raises in its events and GameControlService publishes as JSON on the
 * queue named by each event's appSettings key. List members start empty, since the builders only
 * call Add on them.
 */
using System.Collections.Generic;

namespace GameControlService.Model
{
    public class LEDStatusModel
    {
        public int LEDStatus { get; set; }
    }

    public class LEDStateModel
    {
        /// <summary>
        /// The two flags are independent and both start false until a builder sets them.
        /// </summary>
        public bool IsDisplayOutputEnabled { get; set; }
        public bool PrioLedOutput { get; set; }
    }

    public class GameModel
    {
        /// <summary>
        /// The dashboard list is wrapped in one object, so the published JSON root is an object
        /// with a GameDashboard array rather than a bare array.
        /// </summary>
        public List<GameDashboardModel> GameDashboard { get; set; } = new List<GameDashboardModel>();
    }

    public class GameDashboardModel
    {
        public string Name { get; set; }
        public int GameID { get; set; }
        public bool EnableTelemetry { get; set; }
        public bool IsFavourite { get; set; }
        public bool IsSteamInstalled { get; set; }
        /// <summary>
        /// ExePathList and the single ExePath below are independent properties; nothing here keeps
        /// ExePath inside the list.
        /// </summary>
        public List<string> ExePathList { get; set; } = new List<string>();
        public string ImagePath { get; set; }
        public bool IsActive { get; set; }
        public bool IsCustomGame { get; set; }
        public string ExePath { get; set; }
        public string SteamID { get; set; }
        public string SteamPath { get; set; }
        public string RecommendedSettingsLink { get; set; }
        /// <summary>
        /// Ports are strings here, unlike the int ports of EnableTelemetryModel, and
        /// UDPPortForeward is published under exactly that name.
        /// </summary>
        public string UDPport { get; set; }
        public string UDPPortForeward { get; set; }
        public bool HasPortForwardSupport { get; set; }
    }

    public class GameProfileListModel
    {
        public List<ProfileGameModel> GameProfileList { get; set; } = new List<ProfileGameModel>();
    }

    public class ProfileGameModel
    {
        public string Name { get; set; }
        public int GameID { get; set; }
        public string DefaultControllerProfile { get; set; }
        public bool IsRecommendedSelected { get; set; }
        /// <summary>
        /// CarList and each GameProfile's SelectedCarList share the ProfileCarModel type, so a
        /// selected car carries the same CarID and Name fields as an entry in the full list.
        /// </summary>
        public List<ProfileCarModel> CarList { get; set; } = new List<ProfileCarModel>();
        public List<GameProfile> ProfileList { get; set; } = new List<GameProfile>();
        public bool TuningMenu { get; set; }
        public bool ITM { get; set; }
        public bool LED { get; set; }
        public bool DynamicFFB { get; set; }
        public bool Vibration { get; set; }
    }

    public class GameProfile
    {
        public string Name { get; set; }
        public bool IsFavourite { get; set; }
        public bool IsRecommendedProfile { get; set; }
        /// <summary>
        /// GameID and GameName are repeated on every profile, in addition to the same fields on the
        /// owning ProfileGameModel.
        /// </summary>
        public int GameID { get; set; }
        public string GameName { get; set; }
        public List<ProfileCarModel> SelectedCarList { get; set; } = new List<ProfileCarModel>();
    }

    public class ProfileCarModel
    {
        public string CarID { get; set; }
        public string Name { get; set; }
    }

    public class ActiveProfileModel
    {
        public string GameName { get; set; }
        public string ProfileName { get; set; }
        public bool IsCustomGame { get; set; }
    }

    public class ProfileSummaryModel
    {
        /// <summary>
        /// Device and GameTelemetrySettings are created with the summary, so an unfilled one is
        /// published as an object with null fields rather than as null.
        /// </summary>
        public ConnectedDevice Device { get; set; } = new ConnectedDevice();
        public GameTelemetrySettings GameTelemetrySettings { get; set; } = new GameTelemetrySettings();
        /// <summary>
        /// The preview lists use the two-field ProfileSettingsModel, while the vibration and LED
        /// lists use ProfileSettingsUnitModel, which adds Unit, Type and Order.
        /// </summary>
        public List<ProfileSettingsModel> DynamicFFBPreviewSettings { get; set; } = new List<ProfileSettingsModel>();
        public List<ProfileSettingsModel> TuningMenuPreviewSettings { get; set; } = new List<ProfileSettingsModel>();
        public List<ProfileSettingsUnitModel> VibrationPreviewSettings { get; set; } = new List<ProfileSettingsUnitModel>();
        public List<ProfileSettingsModel> ITMPreviewSettings { get; set; } = new List<ProfileSettingsModel>();
        public List<ProfileSettingsUnitModel> LedDisplaySettings { get; set; } = new List<ProfileSettingsUnitModel>();
        public List<ProfileSettingsUnitModel> RevLedSettings { get; set; } = new List<ProfileSettingsUnitModel>();
        public List<ProfileSettingsUnitModel> RevLedSliderSettings { get; set; } = new List<ProfileSettingsUnitModel>();
        public List<ProfileSettingsUnitModel> FlagLedSettings { get; set; } = new List<ProfileSettingsUnitModel>();
    }

    public class ConnectedDevice
    {
        public string WheelBaseName { get; set; }
        public string SteeringWheelName { get; set; }
        public string PedalName { get; set; }
        public string WheelBaseID { get; set; }
        public string SteeringWheelID { get; set; }
        public string PedalID { get; set; }
    }

    public class GameTelemetrySettings
    {
        /// <summary>
        /// All four values are strings that this class never sets, so any left unfilled are
        /// published as null.
        /// </summary>
        public string GameTelemetryStatus { get; set; }
        public string HardwareSupportStatus { get; set; }
        public string UDPPort { get; set; }
        public string UDPPortForward { get; set; }
    }

    public class ProfileSettingsModel
    {
        public string Name { get; set; }
        /// <summary>
        /// Value is a string, so numbers and flags are sent as text.
        /// </summary>
        public string Value { get; set; }
    }

    public class ProfileSettingsUnitModel
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Unit { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// Order defaults to 0, so entries that never set it all share the same order value.
        /// </summary>
        public int Order { get; set; }
    }
}
