/*
 * Builds a ProfileSummaryModel that describes one saved wheel profile and hands it to
 * PublishProfileSummaryEvent. It first sets the profile's game, game ids and settings entry on the
 * shared PCUiUserControlTabSaveLoad instance, runs its selection handler and the preview telemetry
 * lookup, then reads device ids from the profile file. After that it walks the setting collections
 * of the shared PCUiUserControlTabSaveLoadPreview instance section by section, turning each
 * control into display text with a unit, type and order. The order matters because both instances
 * are shared state: the settings entry must be selected before its file path is built, and the
 * preview collections are read only after the selection and telemetry calls. Any exception stops
 * the whole build and is logged, except inside the rev LED and flag LED loops, which log and let
 * the later sections continue.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Autofac;
using GameControlDll;
using GameControlService.Features.Filesystem;
using GameControlService.Features.GameTelemetry;
using GameControlService.Features.RacingWheel;
using GameControlService.Features.RacingWheel.CarDescriptions;
using GameControlService.Model;
using GameControlService.UI;
using LogHelper;
using LogHelperClient;
using Topshelf;
using static DalviDex.ComObject;

namespace GameControlService;

using System.Collections.Concurrent;
using System.Collections.Generic;
using MQTTSubscriber;

public partial class GameControlMain
{
    /// <summary>
    /// Uses only GameName and ProfileName from selectedProfile and returns nothing; the result
    /// leaves through PublishProfileSummaryEvent, and if any step throws, the outer catch logs the
    /// message and no event is published.
    /// </summary>
    public void PopulateProfileSummary(DeleteProfileModel selectedProfile)
    {
        // The outer try covers every step, so a failure in the game lookup, the file read or any
        // unprotected loop skips the publish call at the end.
        try
        {
            // Does the following
            // 1. Updates the Selected Game
            // 2. Updates the Selected Profile and triggers its selection events
            // Gets the Major and Minor Ids for Selected Game

            UpdatedSelectedGame(new SelectedGameModel() { GameName = selectedProfile.GameName });

            // The major id is taken from the first GameList entry whose title exactly equals the
            // profile's game name, so the lookup depends on that title being in GameList.
            PCUiUserControlTabSaveLoad.Instance.GameMajorId = PCUiUserControlTabSaveLoad.Instance.GameList
                .FirstOrDefault(x => x.GameListItemTitle == selectedProfile.GameName).GameListItemMajorId;
            // The minor id comes from the same first matching GameList entry; the pair is later
            // converted to int for the telemetry preview and drives which profiles
            // ProfileListBuild gathers.
            PCUiUserControlTabSaveLoad.Instance.GameMinorId = PCUiUserControlTabSaveLoad.Instance.GameList
                .FirstOrDefault(x => x.GameListItemTitle == selectedProfile.GameName).GameListItemMinorId;

            // This builds a list from Core Repo looking for Profiles that match Major and Minor
            PCUiUserControlTabSaveLoad.Instance.ProfileListBuild(selectedProfile.ProfileName);

            // Every SettingsList entry whose file name equals the profile name becomes selected,
            // and this is read only after ProfileListBuild has run for that profile name.
            PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItems = PCUiUserControlTabSaveLoad
                .Instance.SettingsList
                .Where(x => selectedProfile.ProfileName == x.SettingListItemFileName).ToList();
            // The single selected item is the first match, and its
            // SettingListItemFileNameWithExtension is what the device info read further down joins
            // onto GameSettingsDir.
            PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItem = PCUiUserControlTabSaveLoad
                .Instance.SettingsList
                .FirstOrDefault(x => selectedProfile.ProfileName == x.SettingListItemFileName);

            //Manual CallOut to trigger Events
            PCUiUserControlTabSaveLoad.Instance.ProfileSelectionChanged();

            // Gather the info for the Preview screen as well
            PCUiUserControlTabSaveLoadPreview.Instance.PreviewGameTelemetryStatus(
                Convert.ToInt32(PCUiUserControlTabSaveLoad.Instance.GameMajorId),
                Convert.ToInt32(PCUiUserControlTabSaveLoad.Instance.GameMinorId));

            // Here we need to prep any data here
            ProfileSummaryModel profileSummaryModel = new ProfileSummaryModel();
            // Each device id starts as the name of its enum's UNINITIALIZED member and the PTX
            // mode as the text False, and PreLoadDeviceInfo receives them by ref so it can replace
            // them with values read from the profile file.
            var profileWheelBaseId = BASE_TYPE.UNINITIALIZED.ToString();
            var profileSteeringWheelId = WHEEL_TYPE.UNINITIALIZED.ToString();
            var profileRimId = STEERINGWHEEL_TYPE.UNINITIALIZED.ToString();
            var profilePedalId = PEDAL_TYPE.UNINITIALIZED.ToString();
            var profileButtonModuleId = BUTTON_MODULE_TYPE.UNINITIALIZED.ToString();
            var profileCsl1PtxMode = "False";

            // The game selection and the major and minor ids are set again from the same GameList
            // match just before the profile file is read.
            UpdatedSelectedGame(new SelectedGameModel() { GameName = selectedProfile.GameName });
            PCUiUserControlTabSaveLoad.Instance.GameMajorId = PCUiUserControlTabSaveLoad.Instance.GameList
                .FirstOrDefault(x => x.GameListItemTitle == selectedProfile.GameName).GameListItemMajorId;
            PCUiUserControlTabSaveLoad.Instance.GameMinorId = PCUiUserControlTabSaveLoad.Instance.GameList
                .FirstOrDefault(x => x.GameListItemTitle == selectedProfile.GameName).GameListItemMinorId;
            // The path is GameSettingsDir, a backslash and the selected file name with extension;
            // afterwards the base and wheel ids are parsed as integers and turned into DalviDex
            // enum member names, and since Enum.GetName returns null for a number with no member,
            // the wheel id would then be just the text FS_WHEEL_TYPE_, while the pedal id is
            // passed through as read.
            PCXmlFileWheelSettings.PreLoadDeviceInfo(
                PCUiUserControlTabSaveLoad.Instance.GameSettingsDir + "\\" + 
                PCUiUserControlTabSaveLoad.Instance.SettingsListSelectedItem.SettingListItemFileNameWithExtension, 
                ref profileWheelBaseId, ref profileSteeringWheelId, ref profileRimId, ref profilePedalId, 
                ref profileButtonModuleId, ref profileCsl1PtxMode, false);
            
            // Now put the Data in the Profile Summary Model
            profileSummaryModel.Device = new ConnectedDevice()
            {
                WheelBaseName = PCUiUserControlTabSaveLoadPreview.Instance.NameDeviceType,
                SteeringWheelName = PCUiUserControlTabSaveLoadPreview.Instance.NameRimType,
                PedalName = PCUiUserControlTabSaveLoadPreview.Instance.NamePedalType,
                WheelBaseID = Enum.GetName(typeof(DalviDex.CONST.ENUM_FS_WHEELBASE_TYPE), Convert.ToInt32(profileWheelBaseId)),
                SteeringWheelID = "FS_WHEEL_TYPE_" + Enum.GetName(typeof(DalviDex.CONST.ENUM_FS_WHEEL_TYPE), Convert.ToInt32(profileSteeringWheelId)),
                PedalID = profilePedalId
                
            };
            // Telemetry status, hardware support and both UDP port values are copied from the
            // preview instance after PreviewGameTelemetryStatus has been called with the current
            // major and minor ids.
            profileSummaryModel.GameTelemetrySettings = new GameTelemetrySettings()
            {
                GameTelemetryStatus = PCUiUserControlTabSaveLoadPreview.Instance.GameTelemetryStatus,
                HardwareSupportStatus = PCUiUserControlTabSaveLoadPreview.Instance.FanaLabGameSupportStatus,
                UDPPort = PCUiUserControlTabSaveLoadPreview.Instance.FanaLabTelemetryUdpPort,
                UDPPortForward = PCUiUserControlTabSaveLoadPreview.Instance.FanaLabTelemetryUdpPortForward
            };
            
            // Dynamic Settings
             foreach (var control in PCUiUserControlTabSaveLoadPreview.Instance.DynamicFfbSettingsDampeningOverlay)
             {
                 // Format the ffbDisplayItem based on its type
                 string formattedValue = FormatFFBDisplayItem(control);

                 // Create and add the ProfileSettingsModel instance
                 profileSummaryModel.DynamicFFBPreviewSettings.Add(new ProfileSettingsModel()
                 {
                     Name = control.Value.Label,
                     Value = formattedValue
                 });
             }
             
             // REV_DRIVING_ENABLED is shown as Enabled or Disabled from its BoolValue; every other
             // reverse drive control shows its IntValue as text, for example 40 becomes "40".
             foreach (var control in PCUiUserControlTabSaveLoadPreview.Instance.DynamicFfbSettingsReverseDrive)
             {
                 profileSummaryModel.DynamicFFBPreviewSettings.Add(new ProfileSettingsModel()
                 {
                     Name = control.Value.Label,
                     Value = control.Key == "REV_DRIVING_ENABLED"
                         ? control.Value.BoolValue ? "Enabled" : "Disabled"
                         : control.Value.IntValue.ToString()
                 });
             }
             
             
             // Vibration Settings
             //Steering Wheel
            foreach (var control in PCUiUserControlTabSaveLoadPreview.Instance.VibrationSettingsWheel)
            {
                // Any key containing ENABLED anywhere is checked first and shown as a state:
                // Disabled only when the control is Boolean and false, so a non-Boolean control
                // here always reads Enabled.
                if (control.Key.Contains("ENABLED"))
                {
                    // Each steering wheel entry gets the "[Steering Wheel] " prefix and keeps the
                    // control's Order.
                    profileSummaryModel.VibrationPreviewSettings.Add(new ProfileSettingsUnitModel()
                    {
                        Name = "[Steering Wheel] " + control.Value.Label,
                        Value = control.Value.Type.Name == "Boolean" && !control.Value.BoolValue
                            ? "Disabled"
                            : "Enabled",
                        Order = control.Value.Order,
                        Unit = ""
                    });
                }
                else if (control.Key == "SW_ENGINE_INITIAL_VIBRATION")
                {
                    // The engine initial vibration value is rounded to two places and shown in
                    // percent; ToString without a format drops trailing zeros and follows the
                    // current culture, so 12.5 shows as "12.5".
                    profileSummaryModel.VibrationPreviewSettings.Add(new ProfileSettingsUnitModel()
                    {
                        Name = "[Steering Wheel] " + control.Value.Label,
                        Value = control.Value.Type.Name == "Boolean"
                            ? control.Value.BoolValue.ToString()
                            : control.Value.Type.Name == "Double"
                                ? Math.Round(control.Value.DoubleValue, 2).ToString()
                                : control.Value.IntValue.ToString(),
                        Order = control.Value.Order,
                        Unit = "%"
                    });
                }
                else if (control.Key == "SW_ST_THRESHOLD")
                {
                    // The steering wheel threshold uses the same type-based formatting as the
                    // engine entry, also in percent.
                    profileSummaryModel.VibrationPreviewSettings.Add(new ProfileSettingsUnitModel()
                    {
                        Name = "[Steering Wheel] " + control.Value.Label,
                        Value = control.Value.Type.Name == "Boolean"
                            ? control.Value.BoolValue.ToString()
                            : control.Value.Type.Name == "Double"
                                ? Math.Round(control.Value.DoubleValue, 2).ToString()
                                : control.Value.IntValue.ToString(),
                        Order = control.Value.Order,
                        Unit = "%"
                    });
                }
                else if (control.Key == "SW_ABS_DURATION")
                {
                    // ABS duration is formatted the same way but carries ms as its unit.
                    profileSummaryModel.VibrationPreviewSettings.Add(new ProfileSettingsUnitModel()
                    {
                        Name = "[Steering Wheel] " + control.Value.Label,
                        Value = control.Value.Type.Name == "Boolean"
                            ? control.Value.BoolValue.ToString()
                            : control.Value.Type.Name == "Double"
                                ? Math.Round(control.Value.DoubleValue, 2).ToString()
                                : control.Value.IntValue.ToString(),
                        Order = control.Value.Order,
                        Unit = "ms"
                    });
                }
                else
                {
                    // Any other steering wheel control gets no unit; a Boolean shows as "True" or
                    // "False" from bool.ToString.
                    profileSummaryModel.VibrationPreviewSettings.Add(new ProfileSettingsUnitModel()
                    {
                        Name = "[Steering Wheel] " + control.Value.Label,
                        Value = control.Value.Type.Name == "Boolean"
                            ? control.Value.BoolValue.ToString()
                            : control.Value.Type.Name == "Double"
                                ? Math.Round(control.Value.DoubleValue, 2).ToString()
                                : control.Value.IntValue.ToString(),
                        Order = control.Value.Order,
                        Unit = ""
                    });
                }
            }
            
            // Brake
            var brakeBoolSettings = new HashSet<string> { "BRAKE_ABS", "BRAKE_ST", "BRAKE_UNDERSTEER", "BRAKE_OVERSTEER", "BRAKE_WHEELLOCK" };
            
            // Brake entries are matched in a fixed order: keys containing STEER_FL, then exact
            // members of brakeBoolSettings, then the ABS duration key, then everything else.
            foreach (var control in PCUiUserControlTabSaveLoadPreview.Instance.VibrationSettingsBrake)
             {
                 // STEER_FL keys are angles: a Double is shown with the fixed F2 format, so 7.5
                 // becomes "7.50" with a degree unit, and any other type shows IntValue.
                 if (control.Key.Contains("STEER_FL"))
                 {
                     // Brake entries are prefixed with "[Brake] " so they stay distinguishable
                     // after joining the steering wheel entries in the same
                     // VibrationPreviewSettings list.
                     profileSummaryModel.VibrationPreviewSettings.Add(new ProfileSettingsUnitModel()
                     {
                         Name = "[Brake] " + control.Value.Label,
                         Value = control.Value.Type.Name == "Double"
                             ? Math.Round(control.Value.DoubleValue, 2).ToString("F2")
                             : control.Value.IntValue.ToString(),
                         Order = control.Value.Order,
                         Unit = "°"
                     });
                 }
                 else if (brakeBoolSettings.Contains(control.Key))
                 {
                     // HashSet.Contains is an exact, case-sensitive match, so only the five listed
                     // brake keys are shown as Enabled or Disabled.
                     profileSummaryModel.VibrationPreviewSettings.Add(new ProfileSettingsUnitModel()
                     {
                         Name = "[Brake] " + control.Value.Label,
                         Value = control.Value.Type.Name == "Boolean" && !control.Value.BoolValue
                             ? "Disabled"
                             : "Enabled",
                         Order = control.Value.Order,
                         Unit = ""
                     });
                 }
                 else if (control.Key == "BRAKE_ABS_DURATION")
                 {
                     // The ABS duration keeps the shorter ToString form for doubles and carries ms
                     // as its unit.
                     profileSummaryModel.VibrationPreviewSettings.Add(new ProfileSettingsUnitModel()
                     {
                         Name = "[Brake] " + control.Value.Label,
                         Value = control.Value.Type.Name == "Boolean"
                             ? control.Value.BoolValue.ToString()
                             : control.Value.Type.Name == "Double"
                                 ? Math.Round(control.Value.DoubleValue, 2).ToString()
                                 : control.Value.IntValue.ToString(),
                         Order = control.Value.Order,
                         Unit = "ms"
                     });
                 }
                 else
                 {
                     // Unlike the steering wheel fallback, doubles here use F2, so 3 shows as
                     // "3.00".
                     profileSummaryModel.VibrationPreviewSettings.Add(new ProfileSettingsUnitModel()
                     {
                         Name = "[Brake] " + control.Value.Label,
                         Value = control.Value.Type.Name == "Boolean"
                             ? control.Value.BoolValue.ToString()
                             : control.Value.Type.Name == "Double"
                                 ? Math.Round(control.Value.DoubleValue, 2).ToString("F2")
                                 : control.Value.IntValue.ToString(),
                         Order = control.Value.Order,
                         Unit = ""
                     });
                 }
             }
             
             // Throttle
             var throttleBoolSettings = new HashSet<string>
                 { "THROTTLE_ST", "THROTTLE_OVERSTEER", "THROTTLE_UNDERSTEER", "THROTTLE_REV", "THROTTLE_WHEELSPIN" };

             // Throttle controls follow the same order of checks as the brake loop, using
             // throttleBoolSettings as the exact state list.
             foreach (var control in PCUiUserControlTabSaveLoadPreview.Instance.VibrationSettingsThrottle)
             {
                 // Throttle angle entries containing STEER_FL are formatted like the brake ones,
                 // F2 with a degree unit.
                 if (control.Key.Contains("STEER_FL"))
                 {
                     // The "[Throttle] " prefix separates these from steering wheel and brake
                     // entries in the shared vibration list.
                     profileSummaryModel.VibrationPreviewSettings.Add(new ProfileSettingsUnitModel()
                     {
                         Name = "[Throttle] " + control.Value.Label,
                         Value = control.Value.Type.Name == "Double"
                             ? Math.Round(control.Value.DoubleValue, 2).ToString("F2")
                             : control.Value.IntValue.ToString(),
                         Order = control.Value.Order,
                         Unit = "°"
                     });
                 }
                 else if (throttleBoolSettings.Contains(control.Key))
                 {
                     // Only exact keys from throttleBoolSettings reach this branch; THROTTLE_REV
                     // is one of them, but THROTTLE_REV_THRESHOLD is not, because the set match is
                     // not a prefix match.
                     profileSummaryModel.VibrationPreviewSettings.Add(new ProfileSettingsUnitModel()
                     {
                         Name = "[Throttle] " + control.Value.Label,
                         Value = control.Value.Type.Name == "Boolean" && !control.Value.BoolValue
                             ? "Disabled"
                             : "Enabled",
                         Order = control.Value.Order,
                         Unit = ""
                     });
                 }
                 else if (control.Key == "THROTTLE_REV_THRESHOLD")
                 {
                     // The rev threshold is shown in percent with F2 for doubles, for example 85
                     // as a Double becomes "85.00".
                     profileSummaryModel.VibrationPreviewSettings.Add(new ProfileSettingsUnitModel()
                     {
                         Name = "[Throttle] " + control.Value.Label,
                         Value = control.Value.Type.Name == "Double"
                             ? Math.Round(control.Value.DoubleValue, 2).ToString("F2")
                             : control.Value.IntValue.ToString(),
                         Order = control.Value.Order,
                         Unit = "%"
                     });
                 }
                 else
                 {
                     // Remaining throttle controls show True or False for Booleans, F2 for doubles
                     // and IntValue otherwise, with no unit.
                     profileSummaryModel.VibrationPreviewSettings.Add(new ProfileSettingsUnitModel()
                     {
                         Name = "[Throttle] " + control.Value.Label,
                         Value = control.Value.Type.Name == "Boolean"
                             ? control.Value.BoolValue.ToString()
                             : control.Value.Type.Name == "Double"
                                 ? Math.Round(control.Value.DoubleValue, 2).ToString("F2")
                                 : control.Value.IntValue.ToString(),
                         Order = control.Value.Order,
                         Unit = ""
                     });
                 }
             }
            
            // ITM Settings
            foreach (var control in PCUiUserControlTabSaveLoadPreview.Instance.ITMBaseSettings)
            {
                // ITM entries carry only a name and a value: a Boolean shows True or False, a
                // Double is rounded to two places, and anything else shows IntValue.
                profileSummaryModel.ITMPreviewSettings.Add(new ProfileSettingsModel()
                {
                    Name = control.Value.Label,
                    Value = control.Value.Type.Name == "Boolean"
                        ? control.Value.BoolValue.ToString()
                        : control.Value.Type.Name == "Double"
                            ? Math.Round(control.Value.DoubleValue, 2).ToString()
                            : control.Value.IntValue.ToString()
                });
            }

            // These entries are appended after the base ones, so ITMPreviewSettings keeps the
            // group order of base, then this group, then the later groups.
            foreach (var control in PCUiUserControlTabSaveLoadPreview.Instance.ITMGtswxSettings)
            {
                // Formatting is identical to the base ITM group.
                profileSummaryModel.ITMPreviewSettings.Add(new ProfileSettingsModel()
                {
                    Name = control.Value.Label,
                    Value = control.Value.Type.Name == "Boolean"
                        ? control.Value.BoolValue.ToString()
                        : control.Value.Type.Name == "Double"
                            ? Math.Round(control.Value.DoubleValue, 2).ToString()
                            : control.Value.IntValue.ToString()
                });
            }

            // This group is added third, with the same type-based formatting.
            foreach (var control in PCUiUserControlTabSaveLoadPreview.Instance.ITMBentleySettings)
            {
                // Each control produces exactly one entry, including those with an empty label.
                profileSummaryModel.ITMPreviewSettings.Add(new ProfileSettingsModel()
                {
                    Name = control.Value.Label,
                    Value = control.Value.Type.Name == "Boolean"
                        ? control.Value.BoolValue.ToString()
                        : control.Value.Type.Name == "Double"
                            ? Math.Round(control.Value.DoubleValue, 2).ToString()
                            : control.Value.IntValue.ToString()
                });
            }
            
            // Unlike the other ITM groups, rim controls are filtered on their label.
            foreach (var control in PCUiUserControlTabSaveLoadPreview.Instance.ITMRimSettings)
            {
                // Only a null label is skipped; an empty string label still produces an entry.
                if (control.Value.Label != null)
                {
                // Rim values use the same Boolean, Double or integer formatting as the other ITM
                // groups.
                profileSummaryModel.ITMPreviewSettings.Add(new ProfileSettingsModel()
                {
                    Name = control.Value.Label,
                    Value = control.Value.Type.Name == "Boolean"
                        ? control.Value.BoolValue.ToString()
                        : control.Value.Type.Name == "Double"
                            ? Math.Round(control.Value.DoubleValue, 2).ToString()
                            : control.Value.IntValue.ToString()
                });
                }
            }
            
            // The last ITM group is added unfiltered.
            foreach (var control in PCUiUserControlTabSaveLoadPreview.Instance.ITMFormV3Settings)
            {
                // Same formatting as the earlier ITM groups.
                profileSummaryModel.ITMPreviewSettings.Add(new ProfileSettingsModel()
                {
                    Name = control.Value.Label,
                    Value = control.Value.Type.Name == "Boolean"
                        ? control.Value.BoolValue.ToString()
                        : control.Value.Type.Name == "Double"
                            ? Math.Round(control.Value.DoubleValue, 2).ToString()
                            : control.Value.IntValue.ToString()
                });
            }
            
            
             // Display LED Settings
             foreach (var control in PCUiUserControlTabSaveLoadPreview.Instance.DisplayLedSettings)
             {
                 // Special Processing
                 if (control.Key == "DISPLAY_LED_ENABLED")
                 {
                     // The display switch becomes one entry named "Display" with type Switch,
                     // showing Enabled or Disabled from its BoolValue.
                     profileSummaryModel.LedDisplaySettings.Add(new ProfileSettingsUnitModel()
                     {
                         Name = "Display",
                         Value = control.Value.BoolValue
                             ? "Enabled"
                             : "Disabled",
                         Order = control.Value.Order,
                         Type = "Switch"
                     });
                 }
                 
                 // Loop Through the rest
                 var displayBoolTypes = new HashSet<string> 
                 { "RPM_PER_GEAR_ENABLE","DISPLAY_LED_SUPPORTED", "DISP_LED_RAW_ENABLED", "DISPLAY_LED_ENABLED" };
                 // Controls with a blank label or a key in displayBoolTypes are left out;
                 // DISPLAY_LED_ENABLED is in that set so it is not added a second time as a
                 // Priority entry.
                 if (!string.IsNullOrWhiteSpace(control.Value.Label)
                     && !displayBoolTypes.Contains(control.Key))
                 {
                     // Priority entries show a Double rounded to two places and every other type
                     // as IntValue.
                     profileSummaryModel.LedDisplaySettings.Add(new ProfileSettingsUnitModel()
                     {
                         Name = control.Value.Label,
                         Value = control.Value.Type.Name == "Double"
                             ? Math.Round(control.Value.DoubleValue, 2).ToString()
                             : control.Value.IntValue.ToString(),
                         Order = control.Value.Order,
                         Type = "Priority"
                     });
                 }
             }

             // Rev Setup
             foreach (var control in PCUiUserControlTabSaveLoadPreview.Instance.RevLedBrightnessSetting)
             {
                 // Check and add only if conditions are met
                 if (!string.IsNullOrWhiteSpace(control.Value.Label))
                 {
                     // Brightness entries go into RevLedSettings before the rev loop adds its
                     // switch and LED entries, always with a percent unit and type Slider, and no
                     // Order is set.
                     profileSummaryModel.RevLedSettings.Add(new ProfileSettingsUnitModel()
                     {
                         Name = control.Value.Label,
                         Value = control.Value.Type.Name == "Double"
                             ? Math.Round(control.Value.DoubleValue, 2).ToString()
                             : control.Value.IntValue.ToString(),
                         Unit = "%",
                         Type = "Slider"
                     });
                 }
             }

            // Only these exact keys from RevLedSettings are shown as LED color entries.
            var revIncludedKeys = new HashSet<string>
            {
                "IsInPit", "IsPitLimiterOn", "Rpm", "RevLedFlash"
            };

            // This inner try keeps a failure in the rev LED loop from stopping the later sections;
            // entries already added before the failure stay in the model.
            try
            {
                // One control can yield several entries, since the three key checks below are
                // separate ifs and not an else chain.
                foreach (var control in PCUiUserControlTabSaveLoadPreview.Instance.RevLedSettings)
                {
                    // The key/value pair is deconstructed so the checks below can use the key and
                    // value directly.
                    var (key, value) = control;

                    // The rev LED master switch is named "RevLEDs Wheel" and given Order -1
                    // instead of the control's own Order.
                    if (key == "REV_LED_ENABLED")
                    {
                        // Its value reads Enabled or Disabled from BoolValue and its type is
                        // Switch.
                        profileSummaryModel.RevLedSettings.Add(new ProfileSettingsUnitModel
                        {
                            Name = "RevLEDs Wheel",
                            Value = value.BoolValue ? "Enabled" : "Disabled",
                            Type = "Switch",
                            Order = -1
                        });
                    }

                    // Listed keys become LED entries only when they also have a non-blank label.
                    if (revIncludedKeys.Contains(key))
                    {
                        // The null-conditional read means a null value is skipped instead of
                        // throwing.
                        if (!string.IsNullOrWhiteSpace(value?.Label))
                        {
                            // The as cast yields null when the value is not a
                            // PCLedRevAndFlagControlBindingValue, and then all nine indices read
                            // as null through the null-conditional access.
                            var ledIndices = value as PCLedRevAndFlagControlBindingValue;
                            // Nine color indices are collected in LED order for the rev strip.
                            int?[] colorIndices =
                            [
                                ledIndices?.LedColorIndex1, ledIndices?.LedColorIndex2, ledIndices?.LedColorIndex3,
                                ledIndices?.LedColorIndex4, ledIndices?.LedColorIndex5, ledIndices?.LedColorIndex6,
                                ledIndices?.LedColorIndex7, ledIndices?.LedColorIndex8, ledIndices?.LedColorIndex9
                            ];
                            // string.Join writes null elements as empty text, so indices 3, 3 and
                            // 5 followed by six nulls give "3,3,5,,,,,,", always nine positions
                            // separated by eight commas.
                            var hexString = string.Join(",", colorIndices);

                            // IsInPit and IsPitLimiterOn get the unit Static; Rpm and RevLedFlash
                            // get a null unit.
                            profileSummaryModel.RevLedSettings.Add(new ProfileSettingsUnitModel
                            {
                                Name = value.Label,
                                Value = hexString,
                                Type = "LED",
                                Order = value.Order,
                                Unit = key is "IsInPit" or "IsPitLimiterOn" ? "Static" : null
                            });
                        }
                    }

                    // The per-gear switch goes into RevLedSliderSettings, not RevLedSettings,
                    // showing Default when false and Per Gear when true.
                    if (key == "PER_GEAR_ENABLED")
                    {
                        // Like the other switches it gets Order -1 instead of the control's Order.
                        profileSummaryModel.RevLedSliderSettings.Add(new ProfileSettingsUnitModel
                        {
                            Name = "Gear Mode",
                            Value = !value.BoolValue ? "Default" : "Per Gear",
                            Type = "Switch",
                            Order = -1
                        });
                    }
                }
            }
            catch (Exception e)
            {
                // Only the exception message is logged; processing continues with the slider
                // settings.
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "LedFlagsSettings Error " + e.Message.ToString());
            }

            // Slider controls are added only when their label is not blank.
            foreach (var control in PCUiUserControlTabSaveLoadPreview.Instance.RevLedSliderSettings)
             {
                 // Check and add only if conditions are met
                 if (!string.IsNullOrWhiteSpace(control.Value.Label))
                 {
                     // The raw flash interval key has its own display rule, and every other slider
                     // uses the generic formatting.
                     if (control.Key == "RpmSliderRawFlashIntervall")
                     {
                         // An IntValue of 0 means the flash is off and is shown as Static with no
                         // unit, while 250 would show as "250" with ms.
                         var rpmSliderRawFlashIntervalDisabled = control.Value.IntValue == 0;
                         // This entry keeps the control's Order and type Slider.
                         profileSummaryModel.RevLedSliderSettings.Add(new ProfileSettingsUnitModel()
                         {
                             Name = control.Value.Label,
                             Value = rpmSliderRawFlashIntervalDisabled ? "Static" : control.Value.IntValue.ToString(),
                             Unit = rpmSliderRawFlashIntervalDisabled ? "" : "ms",
                             Type = "Slider",
                             Order = control.Value.Order
                         });
                     }
                     else
                     {
                         // The unit is RPM only when the REV_LED_RAW_ENABLED entry in
                         // RevLedSettings has BoolValue true; when that key is absent, the lookup
                         // gives an empty value, the comparison is not true, and the unit is %.
                         profileSummaryModel.RevLedSliderSettings.Add(new ProfileSettingsUnitModel()
                         {
                             Name = control.Value.Label,
                             Value = control.Value.Type.Name == "Boolean"
                                 ? control.Value.BoolValue.ToString()
                                 : control.Value.Type.Name == "Double"
                                     ? Math.Round(control.Value.DoubleValue, 2).ToString()
                                     : control.Value.IntValue.ToString(),
                             Unit =
                                 PCUiUserControlTabSaveLoadPreview.Instance?.RevLedSettings?.FirstOrDefault(x =>
                                     x.Key == "REV_LED_RAW_ENABLED").Value?.BoolValue == true
                                     ? "RPM"
                                     : "%",
                             Type = "Slider",
                             Order = control.Value.Order
                         });
                     }
                 }
             }

             // Flag Setup
             foreach (var control in PCUiUserControlTabSaveLoadPreview.Instance.FlagLedBrightnessSetting)
             {
                 // Check and add only if conditions are met
                 if (!string.IsNullOrWhiteSpace(control.Value.Label))
                 {
                     // Flag brightness entries show True or False for Booleans, a rounded value
                     // for doubles, and IntValue otherwise, always with a percent unit and type
                     // Slider.
                     profileSummaryModel.FlagLedSettings.Add(new ProfileSettingsUnitModel()
                     {
                         Name = control.Value.Label,
                         Value = control.Value.Type.Name == "Boolean"
                             ? control.Value.BoolValue.ToString()
                             : control.Value.Type.Name == "Double"
                                 ? Math.Round(control.Value.DoubleValue, 2).ToString()
                                 : control.Value.IntValue.ToString(),
                         Unit = "%",
                         Type = "Slider"
                     });
                 }
             }

            // Flag LEDs
            try
            {
                // A second inner try protects the flag LED loop in the same way as the rev LED
                // loop.
                foreach (var control in PCUiUserControlTabSaveLoadPreview.Instance.LedFlagsSettings)
                {
                    // Key and value are deconstructed from each flag settings pair.
                    var (key, value) = control;

                    // The flag master switch becomes one entry named "FlagLEDs" with Order -1.
                    if (key == "LED_FLAGS_ENABLED")
                    {
                        // Its value reads Enabled or Disabled from BoolValue and its type is
                        // Switch.
                        profileSummaryModel.FlagLedSettings.Add(new ProfileSettingsUnitModel
                        {
                            Name = "FlagLEDs",
                            Value = value.BoolValue ? "Enabled" : "Disabled",
                            Type = "Switch",
                            Order = -1
                        });
                    }

                    // Every other labelled flag control becomes an LED entry; the brightness and
                    // master switch keys are excluded because they are shown elsewhere or above.
                    if (!string.IsNullOrWhiteSpace(value?.Label)
                        && key != "FLAG_LED_BRIGHTNESS"
                        && key != "LED_FLAGS_ENABLED")
                    {
                        // The as cast is null when the value is not a
                        // PCLedRevAndFlagControlBindingValue, and then the IsDisabled read in the
                        // unit below throws, so the inner catch ends the flag loop.
                        var ledIndices = value as PCLedRevAndFlagControlBindingValue;
                        // Flag LEDs use six color indices, not the nine of the rev strip.
                        int?[] colorIndices =
                        [
                            ledIndices?.LedColorIndex1, ledIndices?.LedColorIndex2,
                            ledIndices?.LedColorIndex3, ledIndices?.LedColorIndex4,
                            ledIndices?.LedColorIndex5, ledIndices?.LedColorIndex6
                        ];
                        // Nulls become empty positions, so the value always has six
                        // comma-separated positions.
                        var hexString = string.Join(",", colorIndices);

                        // The unit reads Disabled when IsDisabled is set; otherwise, with an
                        // interval, a nonzero Interval of 500 shows as "500 ms" and zero shows as
                        // Static; without an interval the unit is null.
                        profileSummaryModel.FlagLedSettings.Add(new ProfileSettingsUnitModel
                        {
                            Name = value.Label,
                            Value = hexString,
                            Type = "LED",
                            Order = value.Order,
                            Unit = ledIndices.IsDisabled
                                ? "Disabled"
                                : ledIndices.HasInterval
                                    ? ledIndices.Interval != 0
                                        ? ledIndices.Interval + " ms"
                                        : "Static"
                                    : null
                        });
                    }
                }
            }
            catch (Exception e)
            {
                // The message is logged and the method goes on to the base rev LED settings.
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "LedFlagsSettings Error " + e.Message.ToString());
            }

            // Settings
             foreach (var control in PCUiUserControlTabSaveLoadPreview.Instance.RevLedBaseSettings)
             {
                 // Check and add only if conditions are met
                 if (!string.IsNullOrWhiteSpace(control.Value.Label))
                 {
                     // Base rev LED settings are appended to RevLedSettings after the rev LED
                     // entries, with no unit, type or order.
                     profileSummaryModel.RevLedSettings.Add(new ProfileSettingsUnitModel()
                     {
                         Name = control.Value.Label,
                         Value = control.Value.Type.Name == "Boolean"
                             ? control.Value.BoolValue.ToString()
                             : control.Value.Type.Name == "Double"
                                 ? Math.Round(control.Value.DoubleValue, 2).ToString()
                                 : control.Value.IntValue.ToString()
                     });
                 }
             }

             // Tuning Menu Settings
             foreach (var id in PCUiUserControlTabSaveLoadPreview.IdArray)
             {
            // The outer loop runs over IdArray, so tuning entries come out in IdArray order, ids
            // missing from TuningMenuSettings add nothing, and an id listed twice adds its entry
            // twice.
            foreach (var control in PCUiUserControlTabSaveLoadPreview.Instance.TuningMenuSettings)
                {
                    // Only the control whose key equals the current id is formatted; the others
                    // are passed over for this id.
                    if (id == control.Key)
                    {
                        // Every tuning value starts as IntValue text, and the label's bracketed
                        // prefix chooses how that text is rewritten.
                        var settingValue = control.Value.IntValue.ToString();

                        // Each prefix is a distinct bracketed tag, so at most one of the checks
                        // below rewrites the value.
                        if (control.Value.Label.StartsWith("[MPS]"))
                        {
                            // Values 0 to 3 map to named modes, and any other number stays as
                            // plain digits.
                            settingValue = settingValue switch
                            {
                                "3" => "AUTO",
                                "2" => "CONSTANT",
                                "1" => "PULSE",
                                "0" => "ENCODER",
                                _ => settingValue
                            };
                        }

                        // The SEN prefix marks an angle setting.
                        if (control.Value.Label.StartsWith("[SEN]"))
                        {
                            // The value 2530 is shown as AUTO, and any other value gets a degree
                            // sign, for example 900 becomes "900°".
                            settingValue = settingValue == "2530" ? "AUTO" : settingValue + "°";
                        }

                        // All of these prefixes are percentage settings that treat zero as off.
                        if (control.Value.Label.StartsWith("[FFB]") || control.Value.Label.StartsWith("[FUL]")
                            || control.Value.Label.StartsWith("[NDP]") || control.Value.Label.StartsWith("[NFR]") 
                            || control.Value.Label.StartsWith("[NIN]")
                            || control.Value.Label.StartsWith("[FOR]") || control.Value.Label.StartsWith("[SPR]")
                            || control.Value.Label.StartsWith("[DPR]"))
                        {
                            // Zero shows as OFF, and any other value gets a percent sign, for
                            // example 75 becomes "75%".
                            settingValue = settingValue == "0" ? "OFF" : settingValue + "%";
                        }

                        // The INT prefix also uses zero as off.
                        if (control.Value.Label.StartsWith("[INT]"))
                        {
                            // Zero shows as OFF, and other values stay as plain digits without a
                            // unit.
                            settingValue = settingValue == "0" ? "OFF" : settingValue;
                        }

                        // The BLI prefix uses 101 instead of zero as its off value.
                        if (control.Value.Label.StartsWith("[BLI]"))
                        {
                            // 101 shows as OFF, and every other value is a percentage, for example
                            // 50 becomes "50%".
                            settingValue = settingValue == "101" ? "OFF" : settingValue + "%";
                        }

                        // The BRF prefix has no off value.
                        if (control.Value.Label.StartsWith("[BRF]"))
                        {
                            // A percent sign is always appended, so 0 shows as "0%".
                            settingValue = settingValue + "%";
                        }

                        // FFS has two states.
                        if (control.Value.Label.StartsWith("[FFS]"))
                        {
                            // 1 shows as PEAK, and every other value, including unknown ones,
                            // shows as LINEAR.
                            settingValue = settingValue == "1" ? "PEAK" : "LINEAR";
                        }

                        // SHO is an on/off setting.
                        if (control.Value.Label.StartsWith("[SHO]"))
                        {
                            // 0 shows as OFF, and any nonzero value shows as ON.
                            settingValue = settingValue == "0" ? "OFF" : "ON";
                        }

                        // ACP picks one of four assignments by number.
                        if (control.Value.Label.StartsWith("[ACP]"))
                        {
                            // Values 1 to 4 map to names, and 0 or any other value stays as
                            // digits.
                            settingValue = settingValue switch
                            {
                                "1" => "Clutch Bite Point",
                                "2" => "Clutch + Handbrake",
                                "3" => "Throttle + Brake",
                                "4" => "Analogue Axis",
                                _ => settingValue
                            };
                        }

                        // BPC, CPC and TPC share the same six curve names.
                        if (control.Value.Label.StartsWith("[BPC]"))
                        {
                            // Values 0 to 5 map to three custom curves followed by Linear,
                            // Progressive and Degressive, and other values stay as digits.
                            settingValue = settingValue switch
                            {
                                "0" => "Custom 1",
                                "1" => "Custom 2",
                                "2" => "Custom 3",
                                "3" => "Linear",
                                "4" => "Progressive",
                                "5" => "Degressive",
                                _ => settingValue
                            };
                        }

                        // CPC uses the same curve table as BPC.
                        if (control.Value.Label.StartsWith("[CPC]"))
                        {
                            // Same 0 to 5 mapping as above.
                            settingValue = settingValue switch
                            {
                                "0" => "Custom 1",
                                "1" => "Custom 2",
                                "2" => "Custom 3",
                                "3" => "Linear",
                                "4" => "Progressive",
                                "5" => "Degressive",
                                _ => settingValue
                            };
                        }

                        // TPC uses the same curve table as BPC.
                        if (control.Value.Label.StartsWith("[TPC]"))
                        {
                            // Same 0 to 5 mapping as above.
                            settingValue = settingValue switch
                            {
                                "0" => "Custom 1",
                                "1" => "Custom 2",
                                "2" => "Custom 3",
                                "3" => "Linear",
                                "4" => "Progressive",
                                "5" => "Degressive",
                                _ => settingValue
                            };
                        }

                        // The entry keeps the full label, including its bracketed prefix, as its
                        // name.
                        profileSummaryModel.TuningMenuPreviewSettings.Add(new ProfileSettingsModel()
                        {
                            Name = control.Value.Label,
                            Value = settingValue
                        });
                    }
                }
            }
             
            //Publish the Event
            PublishProfileSummaryEvent(profileSummaryModel);
        }
        catch (Exception e)
        {
            // Reaching this catch means the summary was not published; only the exception message
            // is logged.
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PopulateProfileSummary Error " + e.Message.ToString());
        }
    }
}
