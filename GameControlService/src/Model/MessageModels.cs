/*
 * Message payloads that the control apps send in BaseMessageModel.Message; each handler
 * deserializes one of these and passes it to GameControlMain. Plain get/set properties, so the
 * JSON field names are the property names.
 */
using System.Collections.Generic;

namespace GameControlService.Model
{
    /// <summary>
    /// The three unit values are plain ints with no range check in this class; a field left out of
    /// the payload stays 0.
    /// </summary>
    public class SettingUnitModel
    {
        public int UnitSpeed { get; set; }
        public int UnitTemperature { get; set; }
        public int UnitVolume { get; set; }
    }

    /// <summary>
    /// The enable flags and the strength and threshold values are independent properties, so a
    /// false flag does not clear its numbers.
    /// </summary>
    public class DynamicFFBModel
    {
        public int DamperStrength { get; set; }
        /// <summary>
        /// Property names are the wire names, so this name and SpeedThreshhold below must be sent
        /// letter for letter as written, and renaming either changes the JSON the control apps must
        /// send.
        /// </summary>
        public int FadeIntesity { get; set; }
        public int ReverseDamperStrength { get; set; }
        public bool ReverseDampingEnabled { get; set; }
        public bool SpeedDampingEnabled { get; set; }
        public int SpeedThreshhold { get; set; }
        public int SpeedThreshholdMax { get; set; }
        public int WheelAngleRange { get; set; }
    }

    /// <summary>
    /// Holds one enabled flag and id pair plus five separate ITMProfile objects; a profile left out
    /// of the payload stays null, so each one has to be checked before use.
    /// </summary>
    public class ITMModel
    {
        public bool IsEnabled { get; set; }
        public int GameMajorId { get; set; }
        public int GameMinorId { get; set; }
        public ITMProfile BaseProfile { get; set; }
        public ITMProfile BmeProfile { get; set; }
        public ITMProfile BentleyProfile { get; set; }
        public ITMProfile FormV3Profile { get; set; }
        public ITMProfile GtswxProfile { get; set; }
    }

    /// <summary>
    /// One display's ITM page settings, the same fields as Features.ITMBaseProfile.
    /// </summary>
    public class ITMProfile
    {
        public bool IsEnabled { get; set; }
        /// <summary>
        /// The three page indexes are plain ints, and nothing here ties them to a page count, so
        /// any value, including a negative one, passes through unchanged.
        /// </summary>
        public int PageIDX { get; set; }
        public int PageFavIDX { get; set; }
        public int PageAnalysisIDX { get; set; }
        /// <summary>
        /// The duration is in milliseconds, as the name states; an omitted field gives 0.
        /// </summary>
        public int DisplayDurationInMs { get; set; }
        public bool ShowLapChange { get; set; }
        public bool ShowPositionChange { get; set; }
        /// <summary>
        /// Each ShowLimit flag pairs with the int after it, such as the fuel threshold in litres
        /// and the ERS percentage; the two are separate properties, so a threshold keeps its value
        /// while its flag is false.
        /// </summary>
        public bool ShowLimitFuel { get; set; }
        public int ShowFuelThresholdInL { get; set; }
        public bool ShowLimitERS { get; set; }
        public int ShowLimitERSPercentage { get; set; }
        public bool ShowDRSZoneChange { get; set; }
        public bool ShowDRSActive { get; set; }
        public bool ShowTCSettingChange { get; set; }
        public bool ShowABSSettingChange { get; set; }
        public bool ShowEngineMappingChange { get; set; }
        public bool ShowLimitUpperOilTemp { get; set; }
        public int ShowLimitUpperOilThreshold { get; set; }
        public bool ShowBrakeBiasChange { get; set; }
        public bool ShowBestLapTimeChange { get; set; }
        /// <summary>
        /// The tyre limits come as eight flag and threshold pairs: the lower bound for FL, FR, RL
        /// and RR, then the upper bound in the same order.
        /// </summary>
        public bool ShowLimitLowerFLTireTemp { get; set; }
        public int ShowLimitLowerFLTireTempThreshold { get; set; }
        public bool ShowLimitLowerFRTireTemp { get; set; }
        public int ShowLimitLowerFRTireTempThreshold { get; set; }
        public bool ShowLimitLowerRLTireTemp { get; set; }
        public int ShowLimitLowerRLTireTempThreshold { get; set; }
        public bool ShowLimitLowerRRTireTemp { get; set; }
        public int ShowLimitLowerRRTireTempThreshold { get; set; }
        public bool ShowLimitUpperFLTireTemp { get; set; }
        public int ShowLimitUpperFLTireTempThreshold { get; set; }
        public bool ShowLimitUpperFRTireTemp { get; set; }
        public int ShowLimitUpperFRTireTempThreshold { get; set; }
        public bool ShowLimitUpperRLTireTemp { get; set; }
        public int ShowLimitUpperRLTireTempThreshold { get; set; }
        public bool ShowLimitUpperRRTireTemp { get; set; }
        public int ShowLimitUpperRRTireTempThreshold { get; set; }
    }

    public class CustomGameModel
    {
        /// <summary>"Add", "Edit" or "Delete".</summary>
        public string ActionType { get; set; }
        /// <summary>
        /// Every id and path here is a string, so GameID is text, whereas GameDashboardModel
        /// publishes GameID as an int.
        /// </summary>
        public string GameID { get; set; }
        public string GameName { get; set; }
        public string ImagePath { get; set; }
        public string SteamID { get; set; }
        /// <summary>
        /// ExeDetection and ExePathDetectVia also appear, with the same string type, on
        /// InstalledGameModel.
        /// </summary>
        public string ExeDetection { get; set; }
        public string ExePathDetectVia { get; set; }
    }

    public class GameFavouriteModel
    {
        public string GameName { get; set; }
        public bool IsFavourite { get; set; }
    }

    public class FavoriteProfileModel
    {
        public string GameName { get; set; }
        public string ProfileName { get; set; }
        public bool IsFav { get; set; }
    }

    public class GameProfileCarModel
    {
        /// <summary>"Add" adds the car; anything else removes it.</summary>
        public string Action { get; set; }
        public string GameName { get; set; }
        public string ProfileName { get; set; }
        public string CarID { get; set; }
    }

    public class SelectedGameModel
    {
        public string GameName { get; set; }
    }

    public class SaveLoadProfileModel
    {
        /// <summary>"SAVE", "NEW" or "LOAD" (any case).</summary>
        public string Action { get; set; }
        public string GameName { get; set; }
        public string ProfileName { get; set; }
        /// <summary>
        /// These five feature flags are the same set as in NewProfileModel and ProfileGameModel,
        /// one bool per feature group.
        /// </summary>
        public bool DynamicFFB { get; set; }
        public bool ITM { get; set; }
        public bool LED { get; set; }
        public bool TuningMenu { get; set; }
        public bool Vibration { get; set; }
    }

    public class NewProfileModel
    {
        public string GameName { get; set; }
        public string ProfileName { get; set; }
        public bool DynamicFFB { get; set; }
        public bool ITM { get; set; }
        public bool LED { get; set; }
        public bool TuningMenu { get; set; }
        public bool Vibration { get; set; }
    }

    public class RenameProfileModel
    {
        public string GameName { get; set; }
        public string ProfileName { get; set; }
        /// <summary>
        /// ProfileName names the existing profile and NewProfileName the target; this class does
        /// not check that they differ or are non-empty.
        /// </summary>
        public string NewProfileName { get; set; }
    }

    public class DeleteProfileModel
    {
        public string GameName { get; set; }
        public string ProfileName { get; set; }
    }

    public class ExportProfileModel
    {
        public string GameName { get; set; }
        public string ProfilePath { get; set; }
        /// <summary>
        /// Unlike the lists in the publish models, this list has no initializer, so an omitted
        /// Profiles field leaves it null rather than empty; ImportProfileModel's list behaves the
        /// same way.
        /// </summary>
        public List<string> Profiles { get; set; }
    }

    public class ImportProfileModel
    {
        public string GameName { get; set; }
        public List<string> Profiles { get; set; }
    }

    public class InstalledGameModel
    {
        public string GameName { get; set; }
        public string ExeDetection { get; set; }
        public string ExePathDetectVia { get; set; }
    }

    public class SteamEnvPathModel
    {
        public string SteamPath { get; set; }
        public string EnvPath { get; set; }
    }

    public class EnableTelemetryModel
    {
        public string GameName { get; set; }
        /// <summary>
        /// The ports arrive as ints here, while GameDashboardModel and GameTelemetrySettings
        /// publish ports as strings, so a conversion sits between the two.
        /// </summary>
        public int UDPport { get; set; }
        public int UDPPortForward { get; set; }
    }

    /// <summary>Payload of GameFunctionCommands: the name of the game function to run.</summary>
    public class CommandModel
    {
        public string Command { get; set; }
    }

    /// <summary>Payload of Reset: which settings group to reset to its defaults.</summary>
    public class ResetModel
    {
        /// <summary>
        /// ResetType is free text; this class does not limit it to a fixed set of group names.
        /// </summary>
        public string ResetType { get; set; }
    }

    /// <summary>Payload of Profile: the game whose profile data is asked for.</summary>
    public class ProfileModel
    {
        public string GameName { get; set; }
    }

    /// <summary>Payload of HardwareSupport: turns the game's own LED output on or off.</summary>
    public class EnableHardwareSupportModel
    {
        public string GameName { get; set; }
        /// <summary>
        /// IsEnabled defaults to false, so a payload that omits the field asks for the output to be
        /// turned off.
        /// </summary>
        public bool IsEnabled { get; set; }
    }
}

namespace GameControlService.Model
{
    /// <summary>Payload of ImportAllProfiles: the game whose profiles are imported, and whether to overwrite.</summary>
    public class ImportAllProfilesModel
    {
        public string GameName { get; set; }
        /// <summary>
        /// Override defaults to false, so an import request that leaves it out does not ask to
        /// overwrite.
        /// </summary>
        public bool Override { get; set; }
    }
}
