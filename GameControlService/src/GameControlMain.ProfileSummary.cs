/*
 * Turns a stored game profile into a ProfileSummaryModel and publishes it. The method first drives
 * the shared save/load and preview singletons. It selects the game, resolves its major and minor
 * ids, builds the profile list, selects the matching settings entry and fires a selection change,
 * so the preview object then holds that profile's values. It reads device types from the profile
 * file and copies device names and telemetry status from the preview. It then walks each preview
 * settings collection, turning raw binding values into display strings with units, display types
 * and sort orders.
 */
using DalviDex;
using static DalviDex.CONST;
using GameControlService.Features;
using GameControlService.Features.GameTelemetry;
using GameControlService.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Mail;

namespace GameControlService
{
  public partial class GameControlMain
  {
        /// <summary>
        /// Works only through the shared PCUiUserControlTabSaveLoad and
        /// PCUiUserControlTabSaveLoadPreview instances, so it changes their selection state as a
        /// side effect. Any exception outside the two LED try blocks jumps to the outer catch,
        /// which logs the message, and then no summary is published at all.
        /// </summary>
        public void PopulateProfileSummary(DeleteProfileModel selectedProfile)
        {
            // Doubles are rounded to two places before formatting, so 7.5 with "F2" gives "7.50"
            // and 3.14159 with no format gives "3.14". Every non-Double type is shown through
            // IntValue, so a Boolean passed here prints its integer field, not True or False.
            string FormatNumber(ControlBindingValue value, string doubleFormat = null)
            {
                return value.Type.Name == "Double"
                    ? Math.Round(value.DoubleValue, 2).ToString(doubleFormat)
                    : value.IntValue.ToString();
            }

            // Adds a Boolean branch in front of FormatNumber, printing "True" or "False"; all
            // other types fall through to the numeric rules above.
            string FormatValue(ControlBindingValue value, string doubleFormat = null)
            {
                return value.Type.Name == "Boolean"
                    ? value.BoolValue.ToString()
                    : FormatNumber(value, doubleFormat);
            }

            // Only a Boolean that is false reads "Disabled". A value of any other type always
            // reads "Enabled", whatever its number.
            string FormatEnabled(ControlBindingValue value)
            {
                return value.Type.Name == "Boolean" && !value.BoolValue ? "Disabled" : "Enabled";
            }

            // Used where the caller already holds a bool, rather than a binding value whose type
            // must be checked first.
            string FormatSwitch(bool isOn)
            {
                return isOn ? "Enabled" : "Disabled";
            }

            // Maps curve indices 0–5 to their names. Any other text, including an empty string, is
            // returned unchanged, so unknown indices still show their raw number.
            string FormatCurve(string text)
            {
                switch (text)
                {
                    case "0": return "Custom 1";
                    case "1": return "Custom 2";
                    case "2": return "Custom 3";
                    case "3": return "Linear";
                    case "4": return "Progressive";
                    case "5": return "Degressive";
                    default: return text;
                }
            }

            try
            {
                // The game ids must be set before ProfileListBuild, because the profile list and
                // SettingsList are built for the currently selected game.
                UpdatedSelectedGame(new SelectedGameModel { GameName = selectedProfile.GameName });
                var saveLoad = PCUiUserControlTabSaveLoad.Instance;
                // If no game title matches, FirstOrDefault returns null and reading its id throws.
                // The outer catch then logs the error, and nothing is published.
                saveLoad.GameMajorId = saveLoad.GameList.FirstOrDefault(x => x.GameListItemTitle == selectedProfile.GameName).GameListItemMajorId;
                saveLoad.GameMinorId = saveLoad.GameList.FirstOrDefault(x => x.GameListItemTitle == selectedProfile.GameName).GameListItemMinorId;
                saveLoad.ProfileListBuild(selectedProfile.ProfileName);
                // Both the list and the single selected item are set from the same filename match.
                // ProfileSelectionChanged, which runs next, is what loads that profile into the
                // preview state read below.
                saveLoad.SettingsListSelectedItems = saveLoad.SettingsList.Where(x => selectedProfile.ProfileName == x.SettingListItemFileName).ToList();
                saveLoad.SettingsListSelectedItem = saveLoad.SettingsList.FirstOrDefault(x => selectedProfile.ProfileName == x.SettingListItemFileName);
                saveLoad.ProfileSelectionChanged();
                // Both ids are converted with Convert.ToInt32, so they must hold numeric text at
                // this point.
                PCUiUserControlTabSaveLoadPreview.Instance.PreviewGameTelemetryStatus(Convert.ToInt32(saveLoad.GameMajorId), Convert.ToInt32(saveLoad.GameMinorId));

                ProfileSummaryModel summary = new ProfileSummaryModel();
                // These defaults are the UNINITIALIZED enum names. PreLoadDeviceInfo overwrites
                // them through ref, and Convert.ToInt32 later parses baseType and wheelType, so
                // those two must come back as numeric strings.
                string baseType = GameControlDll.BASE_TYPE.UNINITIALIZED.ToString();
                string wheelType = GameControlDll.WHEEL_TYPE.UNINITIALIZED.ToString();
                string steeringWheelType = GameControlDll.STEERINGWHEEL_TYPE.UNINITIALIZED.ToString();
                string pedalType = GameControlDll.PEDAL_TYPE.UNINITIALIZED.ToString();
                string buttonModuleType = GameControlDll.BUTTON_MODULE_TYPE.UNINITIALIZED.ToString();
                string supported = "False";

                UpdatedSelectedGame(new SelectedGameModel { GameName = selectedProfile.GameName });
                saveLoad.GameMajorId = saveLoad.GameList.FirstOrDefault(x => x.GameListItemTitle == selectedProfile.GameName).GameListItemMajorId;
                saveLoad.GameMinorId = saveLoad.GameList.FirstOrDefault(x => x.GameListItemTitle == selectedProfile.GameName).GameListItemMinorId;
                // The file path is the game settings folder joined with the selected entry's
                // filename and extension. The selected item found above must therefore be non-null
                // here.
                PCXmlFileWheelSettings.PreLoadDeviceInfo(saveLoad.GameSettingsDir + "\\" + saveLoad.SettingsListSelectedItem.SettingListItemFileNameWithExtension,
                    ref baseType, ref wheelType, ref steeringWheelType, ref pedalType, ref buttonModuleType, ref supported, false);

                var preview = PCUiUserControlTabSaveLoadPreview.Instance;
                // Display names come from the preview, while the ids come from the file's numeric
                // device types. For the ids, Enum.GetName returns null for an undefined number.
                // WheelBaseID is then null, and SteeringWheelID is just the "FS_WHEEL_TYPE_"
                // prefix.
                summary.Device = new ConnectedDevice
                {
                    WheelBaseName = preview.NameDeviceType,
                    SteeringWheelName = preview.NameRimType,
                    PedalName = preview.NamePedalType,
                    WheelBaseID = Enum.GetName(typeof(ENUM_FS_WHEELBASE_TYPE), Convert.ToInt32(baseType)),
                    SteeringWheelID = "FS_WHEEL_TYPE_" + Enum.GetName(typeof(ENUM_FS_WHEEL_TYPE), Convert.ToInt32(wheelType)),
                    PedalID = pedalType
                };
                summary.GameTelemetrySettings = new GameTelemetrySettings
                {
                    GameTelemetryStatus = preview.GameTelemetryStatus,
                    HardwareSupportStatus = preview.VelvaLioGameSupportStatus,
                    UDPPort = preview.VelvaLioTelemetryUdpPort,
                    UDPPortForward = preview.VelvaLioTelemetryUdpPortForward
                };

                // Dynamic force feedback
                foreach (KeyValuePair<string, ControlBindingValue> entry in preview.DynamicFfbSettingsDampeningOverlay)
                {
                    string displayValue = FormatFFBDisplayItem(entry);
                    summary.DynamicFFBPreviewSettings.Add(new ProfileSettingsModel { Name = entry.Value.Label, Value = displayValue });
                }

                // Only REV_DRIVING_ENABLED is shown as an Enabled/Disabled switch. Every other
                // reverse-drive entry prints its IntValue, even if its type is Double.
                foreach (KeyValuePair<string, ControlBindingValue> entry in preview.DynamicFfbSettingsReverseDrive)
                {
                    summary.DynamicFFBPreviewSettings.Add(new ProfileSettingsModel
                    {
                        Name = entry.Value.Label,
                        Value = entry.Key == "REV_DRIVING_ENABLED" ? FormatSwitch(entry.Value.BoolValue) : entry.Value.IntValue.ToString()
                    });
                }

                // Vibration: steering wheel
                foreach (KeyValuePair<string, ControlBindingValue> entry in preview.VibrationSettingsWheel)
                {
                    string name = "[Steering Wheel] " + entry.Value.Label;
                    // This is a substring test, so any key containing ENABLED takes the switch
                    // branch, and FormatEnabled shows it as Enabled unless it is a false Boolean.
                    if (entry.Key.Contains("ENABLED"))
                    {
                        summary.VibrationPreviewSettings.Add(new ProfileSettingsUnitModel { Name = name, Value = FormatEnabled(entry.Value), Order = entry.Value.Order, Unit = "" });
                    }
                    else
                    {
                        string unit;
                        // Units are picked by exact key: two keys get "%", SW_ABS_DURATION gets
                        // "ms", and all others get no unit.
                        if (entry.Key == "SW_ENGINE_INITIAL_VIBRATION" || entry.Key == "SW_ST_THRESHOLD")
                            unit = "%";
                        else if (entry.Key == "SW_ABS_DURATION")
                            unit = "ms";
                        else
                            unit = "";
                        summary.VibrationPreviewSettings.Add(new ProfileSettingsUnitModel { Name = name, Value = FormatValue(entry.Value), Order = entry.Value.Order, Unit = unit });
                    }
                }

                // Vibration: brake
                HashSet<string> brakeSwitches = new HashSet<string> { "BRAKE_ABS", "BRAKE_ST", "BRAKE_UNDERSTEER", "BRAKE_OVERSTEER", "BRAKE_WHEELLOCK" };
                foreach (KeyValuePair<string, ControlBindingValue> entry in preview.VibrationSettingsBrake)
                {
                    string name = "[Brake] " + entry.Value.Label;
                    // The STEER_FL substring test runs before the switch-set lookup, so a key that
                    // matched both would be shown in degrees with two decimals. For example, 7.5
                    // is shown as "7.50" with unit "°".
                    if (entry.Key.Contains("STEER_FL"))
                    {
                        // FormatNumber is used here rather than FormatValue, so a Boolean entry in
                        // this branch would print its IntValue.
                        summary.VibrationPreviewSettings.Add(new ProfileSettingsUnitModel { Name = name, Value = FormatNumber(entry.Value, "F2"), Order = entry.Value.Order, Unit = "°" });
                    }
                    else if (brakeSwitches.Contains(entry.Key))
                    {
                        summary.VibrationPreviewSettings.Add(new ProfileSettingsUnitModel { Name = name, Value = FormatEnabled(entry.Value), Order = entry.Value.Order, Unit = "" });
                    }
                    else if (entry.Key == "BRAKE_ABS_DURATION")
                    {
                        summary.VibrationPreviewSettings.Add(new ProfileSettingsUnitModel { Name = name, Value = FormatValue(entry.Value), Order = entry.Value.Order, Unit = "ms" });
                    }
                    else
                    {
                        // All brake keys not caught above are formatted with "F2", so Double
                        // values always show two decimals and Booleans show True or False.
                        summary.VibrationPreviewSettings.Add(new ProfileSettingsUnitModel { Name = name, Value = FormatValue(entry.Value, "F2"), Order = entry.Value.Order, Unit = "" });
                    }
                }

                // Vibration: throttle
                HashSet<string> throttleSwitches = new HashSet<string> { "THROTTLE_ST", "THROTTLE_OVERSTEER", "THROTTLE_UNDERSTEER", "THROTTLE_REV", "THROTTLE_WHEELSPIN" };
                // Follows the same branch order as the brake loop: degree keys first, then
                // switches, then the rev threshold in percent, then everything else.
                foreach (KeyValuePair<string, ControlBindingValue> entry in preview.VibrationSettingsThrottle)
                {
                    string name = "[Throttle] " + entry.Value.Label;
                    if (entry.Key.Contains("STEER_FL"))
                    {
                        summary.VibrationPreviewSettings.Add(new ProfileSettingsUnitModel { Name = name, Value = FormatNumber(entry.Value, "F2"), Order = entry.Value.Order, Unit = "°" });
                    }
                    else if (throttleSwitches.Contains(entry.Key))
                    {
                        summary.VibrationPreviewSettings.Add(new ProfileSettingsUnitModel { Name = name, Value = FormatEnabled(entry.Value), Order = entry.Value.Order, Unit = "" });
                    }
                    else if (entry.Key == "THROTTLE_REV_THRESHOLD")
                    {
                        summary.VibrationPreviewSettings.Add(new ProfileSettingsUnitModel { Name = name, Value = FormatNumber(entry.Value, "F2"), Order = entry.Value.Order, Unit = "%" });
                    }
                    else
                    {
                        summary.VibrationPreviewSettings.Add(new ProfileSettingsUnitModel { Name = name, Value = FormatValue(entry.Value, "F2"), Order = entry.Value.Order, Unit = "" });
                    }
                }

                // ITM
                foreach (KeyValuePair<string, ControlBindingValue> entry in preview.ITMBaseSettings)
                {
                    summary.ITMPreviewSettings.Add(new ProfileSettingsModel { Name = entry.Value.Label, Value = FormatValue(entry.Value) });
                }
                foreach (KeyValuePair<string, ControlBindingValue> entry in preview.ITMGtswxSettings)
                {
                    summary.ITMPreviewSettings.Add(new ProfileSettingsModel { Name = entry.Value.Label, Value = FormatValue(entry.Value) });
                }
                foreach (KeyValuePair<string, ControlBindingValue> entry in preview.ITMBentleySettings)
                {
                    summary.ITMPreviewSettings.Add(new ProfileSettingsModel { Name = entry.Value.Label, Value = FormatValue(entry.Value) });
                }
                // Only rim entries with a null label are skipped. An empty or whitespace label is
                // still added, and the other ITM groups add every entry.
                foreach (KeyValuePair<string, ControlBindingValue> entry in preview.ITMRimSettings)
                {
                    if (entry.Value.Label != null)
                    {
                        summary.ITMPreviewSettings.Add(new ProfileSettingsModel { Name = entry.Value.Label, Value = FormatValue(entry.Value) });
                    }
                }
                foreach (KeyValuePair<string, ControlBindingValue> entry in preview.ITMFormV3Settings)
                {
                    summary.ITMPreviewSettings.Add(new ProfileSettingsModel { Name = entry.Value.Label, Value = FormatValue(entry.Value) });
                }

                // Display LEDs
                HashSet<string> hiddenDisplayKeys = new HashSet<string> { "RPM_PER_GEAR_ENABLE", "DISPLAY_LED_SUPPORTED", "DISP_LED_RAW_ENABLED", "DISPLAY_LED_ENABLED" };
                // DISPLAY_LED_ENABLED becomes a "Display" switch. Because it is also in the hidden
                // set, the second check skips it, so it appears only once.
                foreach (KeyValuePair<string, ControlBindingValue> entry in preview.DisplayLedSettings)
                {
                    if (entry.Key == "DISPLAY_LED_ENABLED")
                    {
                        summary.LedDisplaySettings.Add(new ProfileSettingsUnitModel { Name = "Display", Value = FormatSwitch(entry.Value.BoolValue), Order = entry.Value.Order, Type = "Switch" });
                    }
                    // Visible entries are tagged as "Priority" and formatted with FormatNumber. A
                    // Double value therefore gets two-place rounding, and a Boolean prints its
                    // IntValue.
                    if (!string.IsNullOrWhiteSpace(entry.Value.Label) && !hiddenDisplayKeys.Contains(entry.Key))
                    {
                        summary.LedDisplaySettings.Add(new ProfileSettingsUnitModel { Name = entry.Value.Label, Value = FormatNumber(entry.Value), Order = entry.Value.Order, Type = "Priority" });
                    }
                }

                // Rev LEDs
                foreach (KeyValuePair<string, ControlBindingValue> entry in preview.RevLedBrightnessSetting)
                {
                    if (!string.IsNullOrWhiteSpace(entry.Value.Label))
                    {
                        // Rev brightness values are added without an Order, so they keep the
                        // model's default order.
                        summary.RevLedSettings.Add(new ProfileSettingsUnitModel { Name = entry.Value.Label, Value = FormatNumber(entry.Value), Unit = "%", Type = "Slider" });
                    }
                }

                HashSet<string> revLedColorKeys = new HashSet<string> { "IsInPit", "IsPitLimiterOn", "Rpm", "RevLedFlash" };
                // This inner try keeps a failure while reading rev LED colors from stopping the
                // rest of the summary. Entries added before the failure stay in the list, and the
                // remaining rev LED entries are skipped.
                try
                {
                    foreach (var (key, value) in preview.RevLedSettings)
                    {
                        if (key == "REV_LED_ENABLED")
                        {
                            // The master switch gets a fixed Order of -1 instead of the entry's
                            // own order.
                            summary.RevLedSettings.Add(new ProfileSettingsUnitModel { Name = "RevLEDs Wheel", Value = FormatSwitch(value.BoolValue), Type = "Switch", Order = -1 });
                        }
                        if (revLedColorKeys.Contains(key) && !string.IsNullOrWhiteSpace(value?.Label))
                        {
                            // If the value is not a PCLedRevAndFlagControlBindingValue, the cast
                            // yields null and all nine colors are null. string.Join writes nulls
                            // as empty, so the value becomes ",,,,,,,," with eight commas.
                            PCLedRevAndFlagControlBindingValue ledValue = value as PCLedRevAndFlagControlBindingValue;
                            int?[] colors =
                            {
                                ledValue?.LedColorIndex1, ledValue?.LedColorIndex2, ledValue?.LedColorIndex3,
                                ledValue?.LedColorIndex4, ledValue?.LedColorIndex5, ledValue?.LedColorIndex6,
                                ledValue?.LedColorIndex7, ledValue?.LedColorIndex8, ledValue?.LedColorIndex9
                            };
                            // The pit and pit-limiter colors are marked "Static". The Rpm and
                            // RevLedFlash colors get a null unit.
                            summary.RevLedSettings.Add(new ProfileSettingsUnitModel
                            {
                                Name = value.Label,
                                Value = string.Join(",", colors),
                                Type = "LED",
                                Order = value.Order,
                                Unit = key == "IsInPit" || key == "IsPitLimiterOn" ? "Static" : null
                            });
                        }
                        if (key == "PER_GEAR_ENABLED")
                        {
                            // The per-gear switch goes into the slider list rather than
                            // RevLedSettings, and is shown as "Per Gear" or "Default".
                            summary.RevLedSliderSettings.Add(new ProfileSettingsUnitModel { Name = "Gear Mode", Value = value.BoolValue ? "Per Gear" : "Default", Type = "Switch", Order = -1 });
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "LedFlagsSettings Error " + ex.Message.ToString());
                }

                foreach (KeyValuePair<string, ControlBindingValue> entry in preview.RevLedSliderSettings)
                {
                    if (string.IsNullOrWhiteSpace(entry.Value.Label))
                        continue;

                    if (entry.Key == "RpmSliderRawFlashIntervall")
                    {
                        // A flash interval of 0 is shown as "Static" with no unit. Any other
                        // value, such as 150, is shown as "150" with "ms".
                        bool isStatic = entry.Value.IntValue == 0;
                        summary.RevLedSliderSettings.Add(new ProfileSettingsUnitModel
                        {
                            Name = entry.Value.Label,
                            Value = isStatic ? "Static" : entry.Value.IntValue.ToString(),
                            Unit = isStatic ? "" : "ms",
                            Type = "Slider",
                            Order = entry.Value.Order
                        });
                    }
                    else
                    {
                        // The raw-mode flag is looked up in RevLedSettings again for each slider.
                        // A missing key gives a default pair with a null Value, so rawEnabled is
                        // null and the unit falls back to "%".
                        bool? rawEnabled = PCUiUserControlTabSaveLoadPreview.Instance?.RevLedSettings?
                            .FirstOrDefault(x => x.Key == "REV_LED_RAW_ENABLED").Value?.BoolValue;
                        summary.RevLedSliderSettings.Add(new ProfileSettingsUnitModel
                        {
                            Name = entry.Value.Label,
                            Value = FormatValue(entry.Value),
                            Unit = rawEnabled.GetValueOrDefault() ? "RPM" : "%",
                            Type = "Slider",
                            Order = entry.Value.Order
                        });
                    }
                }

                // Flag LEDs
                foreach (KeyValuePair<string, ControlBindingValue> entry in preview.FlagLedBrightnessSetting)
                {
                    if (!string.IsNullOrWhiteSpace(entry.Value.Label))
                    {
                        summary.FlagLedSettings.Add(new ProfileSettingsUnitModel { Name = entry.Value.Label, Value = FormatValue(entry.Value), Unit = "%", Type = "Slider" });
                    }
                }

                try
                {
                    // Flag LEDs carry six color indices where rev LEDs carry nine. The enable
                    // switch is added with Order -1, and both it and the brightness key are kept
                    // out of the color rows.
                    foreach (var (key, value) in preview.LedFlagsSettings)
                    {
                        if (key == "LED_FLAGS_ENABLED")
                        {
                            summary.FlagLedSettings.Add(new ProfileSettingsUnitModel { Name = "FlagLEDs", Value = FormatSwitch(value.BoolValue), Type = "Switch", Order = -1 });
                        }
                        if (!string.IsNullOrWhiteSpace(value?.Label) && key != "FLAG_LED_BRIGHTNESS" && key != "LED_FLAGS_ENABLED")
                        {
                            PCLedRevAndFlagControlBindingValue ledValue = value as PCLedRevAndFlagControlBindingValue;
                            int?[] colors =
                            {
                                ledValue?.LedColorIndex1, ledValue?.LedColorIndex2, ledValue?.LedColorIndex3,
                                ledValue?.LedColorIndex4, ledValue?.LedColorIndex5, ledValue?.LedColorIndex6
                            };
                            string unit;
                            // A disabled flag overrides any interval. Without an interval the unit
                            // is null, a nonzero interval such as 250 becomes "250 ms", and an
                            // interval of 0 becomes "Static".
                            if (ledValue.IsDisabled)
                                unit = "Disabled";
                            else if (!ledValue.HasInterval)
                                unit = null;
                            else if (ledValue.Interval != 0)
                                unit = ledValue.Interval.ToString() + " ms";
                            else
                                unit = "Static";
                            summary.FlagLedSettings.Add(new ProfileSettingsUnitModel
                            {
                                Name = value.Label,
                                Value = string.Join(",", colors),
                                Type = "LED",
                                Order = value.Order,
                                Unit = unit
                            });
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "LedFlagsSettings Error " + ex.Message.ToString());
                }

                // These entries are added after the rev LED switch and color rows, with no Unit or
                // Type. Their value goes through FormatValue, so Booleans read True or False.
                foreach (KeyValuePair<string, ControlBindingValue> entry in preview.RevLedBaseSettings)
                {
                    if (!string.IsNullOrWhiteSpace(entry.Value.Label))
                    {
                        summary.RevLedSettings.Add(new ProfileSettingsUnitModel { Name = entry.Value.Label, Value = FormatValue(entry.Value) });
                    }
                }

                // Tuning menu
                foreach (string id in PCUiUserControlTabSaveLoadPreview.IdArray)
                {
                    foreach (KeyValuePair<string, ControlBindingValue> entry in preview.TuningMenuSettings)
                    {
                        if (id != entry.Key)
                            continue;

                        string label = entry.Value.Label;
                        // Tuning values are always taken from IntValue, and the label's bracket
                        // prefix decides how the number is displayed. All the tags checked below
                        // are five characters long and different from each other, so at most one
                        // of the following blocks applies to a label.
                        string text = entry.Value.IntValue.ToString();

                        if (label.StartsWith("[MPS]"))
                        {
                            // A value outside 0–3 keeps its plain number.
                            switch (text)
                            {
                                case "3": text = "AUTO"; break;
                                case "2": text = "CONSTANT"; break;
                                case "1": text = "PULSE"; break;
                                case "0": text = "ENCODER"; break;
                            }
                        }
                        if (label.StartsWith("[SEN]"))
                        {
                            // The value 2530 is shown as "AUTO", and any other value gets a degree
                            // sign, so 900 becomes "900°".
                            text = text == "2530" ? "AUTO" : text + "°";
                        }
                        if (label.StartsWith("[FFB]") || label.StartsWith("[FUL]") || label.StartsWith("[NDP]") || label.StartsWith("[NFR]")
                            || label.StartsWith("[NIN]") || label.StartsWith("[FOR]") || label.StartsWith("[SPR]") || label.StartsWith("[DPR]"))
                        {
                            // For these tags, 0 is shown as "OFF" and other values as percentages,
                            // so 75 becomes "75%".
                            text = text == "0" ? "OFF" : text + "%";
                        }
                        if (label.StartsWith("[INT]"))
                        {
                            text = text == "0" ? "OFF" : text;
                        }
                        if (label.StartsWith("[BLI]"))
                        {
                            // Here 101 is the OFF value, so 0 still shows as "0%" and 50 shows as
                            // "50%".
                            text = text == "101" ? "OFF" : text + "%";
                        }
                        if (label.StartsWith("[BRF]"))
                        {
                            text += "%";
                        }
                        if (label.StartsWith("[FFS]"))
                        {
                            // Only 1 shows as "PEAK". Every other value, including unexpected
                            // ones, shows as "LINEAR".
                            text = text == "1" ? "PEAK" : "LINEAR";
                        }
                        if (label.StartsWith("[SHO]"))
                        {
                            // Any nonzero value shows as "ON".
                            text = text == "0" ? "OFF" : "ON";
                        }
                        if (label.StartsWith("[ACP]"))
                        {
                            switch (text)
                            {
                                // Values outside 1–4 keep their plain number.
                                case "1": text = "Clutch Bite Point"; break;
                                case "2": text = "Clutch + Handbrake"; break;
                                case "3": text = "Throttle + Brake"; break;
                                case "4": text = "Analogue Axis"; break;
                            }
                        }
                        if (label.StartsWith("[BPC]") || label.StartsWith("[CPC]") || label.StartsWith("[TPC]"))
                        {
                            // The three pedal curve tags share the same index-to-name mapping, so
                            // 4 becomes "Progressive".
                            text = FormatCurve(text);
                        }

                        summary.TuningMenuPreviewSettings.Add(new ProfileSettingsModel { Name = label, Value = text });
                    }
                }

                // Publishing happens only after every section finished without an uncaught
                // exception. The event therefore always carries a fully built summary.
                PublishProfileSummaryEvent(summary);
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PopulateProfileSummary Error " + ex.Message.ToString());
            }
        }
    }
}
