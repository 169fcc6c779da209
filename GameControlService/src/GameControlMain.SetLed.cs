/*
 * Takes LED settings from the front end's models and applies them to the profiles kept by the
 * wheel profile handler. Each public setter follows the same path: read the
 * FeaturePropertyAggregation, copy the model's values into the relevant profile copy by building
 * new feature objects, write the copy back through its *CopySet property, then push it to the
 * matching view model or device. After that it reads the aggregation again and passes it to
 * CreateSettingPath. Private helpers convert nested model types field by field. OnTelemetryUpdate
 * keeps state across calls in the _lastGear and revLedModel fields: when the gear changes it grows
 * the rev-light gear lists and reapplies them through SetRevLED.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using Autofac;
using GameControlService.Features;
using GameControlService.Features.Feature_ButtonLed;
using GameControlService.Features.Feature_FlagLed;
using GameControlService.Features.Feature_RevLed;
using FPButtonLedColor = GameControlService.Features.Feature_ButtonLed.FPButtonLedColor;
using FPButtonTelemetry = GameControlService.Features.Feature_ButtonLed.FPButtonTelemetry;
using FPBButtonTelemetryItem = GameControlService.Features.Feature_ButtonLed.FPBButtonTelemetryItem;
using FPButtonLedRPM = GameControlService.Features.Feature_ButtonLed.FPButtonLedRPM;
using GameControlService.Model;
using Newtonsoft.Json;
using LogHelper;
using System.Linq;


namespace GameControlService
{
    public partial class GameControlMain
    {
        /// <summary>
        /// Brings the display LED profile in line with the wheel rev LED profile, stores and shows
        /// the result, then rebuilds the setting path and publishes the display LED event. Any
        /// failure is logged and swallowed, so callers never see an exception.
        /// </summary>
        public void SyncDisplayLEDWithRevLED()
        {
            try
            {
                // Both profiles are read from this single aggregation, so they come from the same
                // snapshot of the handler's state.
                FeaturePropertyAggregation featurePropertyGet = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet();
                DisplayLedProfile displayLedProfile = featurePropertyGet.DisplayLedCopyGet;
                RevLedProfile revLedProfile = featurePropertyGet.RevLedWheelCopyGet;
                // If either profile is missing, nothing is synced, stored or published; the method
                // only logs and returns.
                if (displayLedProfile == null || revLedProfile == null)
                {
                    LOGGER.Trace(LOG_LEVEL.ERROR, "SyncDisplayLEDWithRevLED: no display or rev LED profile to sync");
                    return;
                }

                // The returned profile is the one used from here on, so the code does not depend
                // on the converter changing its argument in place.
                displayLedProfile = Features.Feature_RevLed.PCViewModelRevLEDModelConverter.SyncWithRevLedPropertys(displayLedProfile, revLedProfile);
                // The synced profile is written into the aggregation before the view model
                // receives it.
                featurePropertyGet.DisplayLedCopySet = displayLedProfile;
                PCThreadDeviceWheelMain.Instance._ViewModelDisplayLed.SetPropertyDisplayLedController(displayLedProfile);

                // The aggregation is fetched again after the write, so CreateSettingPath works
                // from what the handler returns now rather than from the earlier snapshot.
                featurePropertyGet = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet();
                CreateSettingPath(featurePropertyGet);
                // PopulateLEDValues runs before the event is published with the led field.
                PopulateLEDValues();
                PublishDisplayLEDEvent(led);
            }
            catch (Exception e)
            {
                // Only the exception message is logged; this includes failures from an absent
                // handler or view model.
                LOGGER.Trace(LOG_LEVEL.ERROR, "SyncDisplayLEDWithRevLED error " + e.Message.ToString());
            }
        }

        /// <summary>
        /// Converts model shift brackets into the feature type. Current supplies the fallback range
        /// and the per-gear fallbacks; a null Current is replaced by a default instance. A null
        /// Source returns that fallback object as it is, not a copy of it.
        /// </summary>
        private static ShiftBracketsGearItem.DisplayLedShiftBrackets PrivateShiftBracketsFromModel(LEDModel.DisplayLedShiftBrackets Source, ShiftBracketsGearItem.DisplayLedShiftBrackets Current)
        {
            // Every step below reads its fallbacks from this object, so it must exist before the
            // range and gear conversions run.
            ShiftBracketsGearItem.DisplayLedShiftBrackets displayLedShiftBrackets = Current ?? new ShiftBracketsGearItem.DisplayLedShiftBrackets();
            if (Source == null)
                return displayLedShiftBrackets;
            // A new object is built rather than editing Current, so Current is never changed by
            // the conversion.
            ShiftBracketsGearItem.DisplayLedShiftBrackets converted = new ShiftBracketsGearItem.DisplayLedShiftBrackets
            {
                IsRawEnabled = Source.IsRawEnabled,
                IsPerGearMode = Source.IsPerGearMode,
                MinRPMUI = Source.MinRPMUI,
                MaxRPMUI = Source.MaxRPMUI
            };
            // An empty or inverted range falls back to the current range. For example, Min 8000
            // and Max 8000 gives Max <= Min, so both values are taken from the current brackets,
            // such as 1000 and 9000.
            if (converted.MaxRPMUI <= converted.MinRPMUI)
            {
                converted.MinRPMUI = displayLedShiftBrackets.MinRPMUI;
                converted.MaxRPMUI = displayLedShiftBrackets.MaxRPMUI;
            }
            // The range is settled before this call because converted is passed as Range, so each
            // gear's FlashRaw is clamped into the final range, including a substituted one.
            converted.GearDefault = PrivateShiftBracketsGearFromModel(Source.GearDefault, displayLedShiftBrackets.GearDefault, converted);
            // At most 9 forward gears and 1 backward gear are kept. A source with 12 forward
            // entries yields only the first 9.
            converted.GearsForward = PrivateShiftBracketsGearListFromModel(Source.GearsForward, displayLedShiftBrackets.GearsForward, converted, 9);
            converted.GearsBackward = PrivateShiftBracketsGearListFromModel(Source.GearsBackward, displayLedShiftBrackets.GearsBackward, converted, 1);
            return converted;
        }

        /// <summary>
        /// Converts a list of gear items, pairing each source entry with the fallback at the same
        /// index.
        /// </summary>
        private static List<ShiftBracketsGearItem> PrivateShiftBracketsGearListFromModel(List<LEDModel.ShiftBracketsGearItem> Source, List<ShiftBracketsGearItem> Fallback, ShiftBracketsGearItem.DisplayLedShiftBrackets Range, int MaxCount)
        {
            List<ShiftBracketsGearItem> result = new List<ShiftBracketsGearItem>();
            // A null source gives an empty list, not the fallback list, so existing per-gear
            // entries are dropped in that case.
            if (Source == null)
                return result;

            // The source count decides the length; fallback entries beyond it are ignored.
            // Example: Source has 3 entries and MaxCount is 1, so count is 1.
            int count = Math.Min(Source.Count, MaxCount);
            for (int index = 0; index < count; ++index)
            {
                // A fallback is used only when one exists at this index; otherwise a null source
                // entry becomes a fresh default item.
                ShiftBracketsGearItem gearItem = Fallback != null && index < Fallback.Count ? Fallback[index] : null;
                result.Add(PrivateShiftBracketsGearFromModel(Source[index], gearItem, Range));
            }
            return result;
        }

        /// <summary>
        /// A null Source gives a deep copy of the fallback, or a new item if there is no fallback,
        /// so the result never shares an instance with the fallback. Otherwise both values are
        /// clamped. Example: FlashPercentage 130 becomes 100, and FlashRaw 500 with Range
        /// 1000..9000 becomes 1000.
        /// </summary>
        private static ShiftBracketsGearItem PrivateShiftBracketsGearFromModel(LEDModel.ShiftBracketsGearItem Source, ShiftBracketsGearItem Fallback, ShiftBracketsGearItem.DisplayLedShiftBrackets Range)
        {
            return Source == null ? (Fallback == null ? new ShiftBracketsGearItem() : Fallback.DeepCopy()) : new ShiftBracketsGearItem()
                   {
                       FlashPercentage = Math.Clamp(Source.FlashPercentage, 0.0, 100.0),
                       FlashRaw = Math.Clamp(Source.FlashRaw, Range.MinRPMUI, Range.MaxRPMUI)
                   };
        }
        /// <summary>
        /// Applies a rev LED model to the wheel's rev LED profile. Gear lists are replaced only
        /// when the model's list is non-empty, the default gear and colour strips only when they
        /// are non-null, and every scalar field is always overwritten. The profile is then
        /// normalised, stored, shown, and the setting path is rebuilt. Errors are logged and
        /// swallowed.
        /// </summary>
        public void SetRevLED(RevLedProfileModel revModel)
        {
            try
            {
                // A null model leaves the profile, the view model and the setting path untouched.
                if (revModel != null)
                {
                    FeaturePropertyAggregation featurePropertyGet = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet();
                    RevLedProfile revLedProfile = featurePropertyGet.RevLedWheelCopyGet;


                    // An empty or null forward list keeps the profile's existing forward gears, so
                    // the profile is never emptied here. Each entry becomes a new
                    // RevLedGearProfile, so the profile shares no gear objects with the model that
                    // HandleGearChange keeps between calls.
                    if (revModel.RevLedGearsForward != null && revModel.RevLedGearsForward.Any())
                        revLedProfile.RevLedGearsForward = revModel.RevLedGearsForward.Select(g => new RevLedGearProfile
                        {
                            ColorRaw = g.ColorRaw,
                            ColorPerecentage = g.ColorPercentage,
                            RPMRawThreshold = g.RPMRawThreshold,
                            RPMPercentageThreshold = g.RPMPercentageThreshold,
                            RPMFlashRawThreshold = g.RPMFlashRawThreshold,
                            RPMFlashPercentageThreshold = g.RPMFlashPercentageThreshold,
                            PeriodFlashRaw = g.PeriodFlashRaw,
                            PeriodFlashPercentage = g.PeriodFlashPercentage,
                            Brightness = g.Brightness
                        }).ToList();

                    // The model's ColorPercentage goes into the profile's ColorPerecentage; every
                    // other field maps to the field of the same name.
                    if (revModel.RevLedGearDefault != null) revLedProfile.RevLedGearDefault = new RevLedGearProfile
                    {
                        ColorRaw = revModel.RevLedGearDefault.ColorRaw,
                        ColorPerecentage = revModel.RevLedGearDefault.ColorPercentage,
                        RPMRawThreshold = revModel.RevLedGearDefault.RPMRawThreshold,
                        RPMPercentageThreshold = revModel.RevLedGearDefault.RPMPercentageThreshold,
                        RPMFlashRawThreshold = revModel.RevLedGearDefault.RPMFlashRawThreshold,
                        RPMFlashPercentageThreshold = revModel.RevLedGearDefault.RPMFlashPercentageThreshold,
                        PeriodFlashRaw = revModel.RevLedGearDefault.PeriodFlashRaw,
                        PeriodFlashPercentage = revModel.RevLedGearDefault.PeriodFlashPercentage,
                        Brightness = revModel.RevLedGearDefault.Brightness
                    };
                    // Same rule as the forward list: the backward gears change only when the model
                    // sends at least one.
                    if (revModel.RevLedGearsBackward != null && revModel.RevLedGearsBackward.Any())
                        revLedProfile.RevLedGearsBackward = revModel.RevLedGearsBackward.Select(g => new RevLedGearProfile
                        {
                            ColorRaw = g.ColorRaw,
                            ColorPerecentage = g.ColorPercentage,
                            RPMRawThreshold = g.RPMRawThreshold,
                            RPMPercentageThreshold = g.RPMPercentageThreshold,
                            RPMFlashRawThreshold = g.RPMFlashRawThreshold,
                            RPMFlashPercentageThreshold = g.RPMFlashPercentageThreshold,
                            PeriodFlashRaw = g.PeriodFlashRaw,
                            PeriodFlashPercentage = g.PeriodFlashPercentage,
                            Brightness = g.Brightness
                        }).ToList();
                    // Each strip is rebuilt with the same length, and only ColorIndex is carried
                    // over from each colour. This keeps the profile free of references to the
                    // model's LedColor objects.
                    if (revModel.PitLaneColorStrip != null)
                    {
                        // The strip is sized from the model's colour count before the loop fills
                        // each slot by index.
                        revLedProfile.PitLaneColorStrip = new LedColorStrip(revModel.PitLaneColorStrip.Colors.Count);
                        for (int i = 0; i < revModel.PitLaneColorStrip.Colors.Count; i++)
                        {
                            revLedProfile.PitLaneColorStrip.Colors[i] = new LedColor(0)
                            {
                                ColorIndex = revModel.PitLaneColorStrip.Colors[i].ColorIndex
                            };
                        }
                    }
                    // Same per-index rebuild as the pit-lane strip.
                    if (revModel.PitLimiterColorStrip != null)
                    {
                        revLedProfile.PitLimiterColorStrip = new LedColorStrip(revModel.PitLimiterColorStrip.Colors.Count);
                        for (int i = 0; i < revModel.PitLimiterColorStrip.Colors.Count; i++)
                        {
                            revLedProfile.PitLimiterColorStrip.Colors[i] = new LedColor(0)
                            {
                                ColorIndex = revModel.PitLimiterColorStrip.Colors[i].ColorIndex
                            };
                        }
                    }
                    // Same per-index rebuild as the pit-lane strip.
                    if (revModel.FlashColorStrip != null)
                    {
                        revLedProfile.FlashColorStrip = new LedColorStrip(revModel.FlashColorStrip.Colors.Count);
                        for (int i = 0; i < revModel.FlashColorStrip.Colors.Count; i++)
                        {
                            revLedProfile.FlashColorStrip.Colors[i] = new LedColor(0)
                            {
                                ColorIndex = revModel.FlashColorStrip.Colors[i].ColorIndex
                            };
                        }
                    }
                    // These assignments run unconditionally, so every scalar in the model
                    // overwrites the profile. A freshly constructed model carries its default
                    // values into these fields.
                    revLedProfile.Brightness = revModel.Brightness;
                    revLedProfile.IsPitLaneEnabled = revModel.IsPitLaneEnabled;
                    revLedProfile.IsPitLimiterEnabled = revModel.IsPitLimiterEnabled;
                    revLedProfile.IsFlashEnabled = revModel.IsFlashEnabled;
                    revLedProfile.PitLaneInterval = revModel.PitLaneInterval;
                    revLedProfile.PitLimiterInterval = revModel.PitLimiterInterval;
                    revLedProfile.FlashInterval = revModel.FlashInterval;

                    revLedProfile.IsEnabled = revModel.IsEnabled;
                    revLedProfile.IsSupported = revModel.IsSupported;

                    revLedProfile.TelemetryDataListIsExpanded = revModel.TelemetryDataListIsExpanded;
                    revLedProfile.RevLedExpanded = revModel.RevLedExpanded;
                    revLedProfile.IsInRawMode = revModel.IsInRawMode;
                    revLedProfile.IsPerGearMode = revModel.IsPerGearMode;
                    // The RPM range is copied as sent, with no ordering check here, unlike the
                    // shift-bracket conversion.
                    revLedProfile.MinRPMUI = revModel.MinRPMUI;
                    revLedProfile.MaxRPMUI = revModel.MaxRPMUI;
                    // Normalisation runs after every field is assigned, so whatever it adjusts is
                    // based on the complete new gear lists and strips.
                    revLedProfile.NormalizeToLedCount();

                    // The updated copy is stored before the view model gets it.
                    featurePropertyGet.RevLedWheelCopySet = revLedProfile;

                    // This view model receives the same profile object that was just stored.
                    PCThreadDeviceWheelMain.Instance._ViewModelRevLedWheel.SetProfile(revLedProfile);

                    // The aggregation is read again after the write so CreateSettingPath sees the
                    // stored state.
                    featurePropertyGet = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet();
                    CreateSettingPath(featurePropertyGet);
                }
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed; anything assigned before the exception stays
                // on the profile copy but is not written back.
                LOGGER.Trace(LOG_LEVEL.ERROR, "SetRevLED Failed! " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Applies a rev LED model to the base's rev LED profile. Unlike SetRevLED, the gear lists
        /// and the default gear are always replaced, and the colour strips are taken as the model's
        /// own objects instead of being rebuilt. The store, view-model and setting-path steps match
        /// SetRevLED, using the base properties.
        /// </summary>
        public void SetRevLEDBase(RevLedProfileModel revModel)
        {
            try
            {
                // A null model does nothing.
                if (revModel != null)
                {
                    FeaturePropertyAggregation featurePropertyGet = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet();
                    // The base copy is edited here, never the wheel copy.
                    RevLedProfile revLedProfile = featurePropertyGet.RevLedBaseCopyGet;
                    // Every scalar is overwritten from the model, with the same field mapping as
                    // the wheel setter.
                    revLedProfile.Brightness = revModel.Brightness;
                    revLedProfile.IsPitLaneEnabled = revModel.IsPitLaneEnabled;
                    revLedProfile.IsPitLimiterEnabled = revModel.IsPitLimiterEnabled;
                    revLedProfile.IsFlashEnabled = revModel.IsFlashEnabled;
                    revLedProfile.PitLaneInterval = revModel.PitLaneInterval;
                    revLedProfile.PitLimiterInterval = revModel.PitLimiterInterval;
                    revLedProfile.FlashInterval = revModel.FlashInterval;
                    revLedProfile.IsEnabled = revModel.IsEnabled;
                    revLedProfile.IsSupported = revModel.IsSupported;
                    revLedProfile.TelemetryDataListIsExpanded = revModel.TelemetryDataListIsExpanded;
                    revLedProfile.RevLedExpanded = revModel.RevLedExpanded;
                    revLedProfile.IsInRawMode = revModel.IsInRawMode;
                    revLedProfile.IsPerGearMode = revModel.IsPerGearMode;
                    revLedProfile.MinRPMUI = revModel.MinRPMUI;
                    revLedProfile.MaxRPMUI = revModel.MaxRPMUI;

                    // Every forward gear becomes a new object, with ColorPercentage mapped to
                    // ColorPerecentage.
                    revLedProfile.RevLedGearsForward = revModel.RevLedGearsForward.Select(g => new RevLedGearProfile
                    {
                        ColorRaw = g.ColorRaw,
                        ColorPerecentage = g.ColorPercentage,
                        RPMRawThreshold = g.RPMRawThreshold,
                        RPMPercentageThreshold = g.RPMPercentageThreshold,
                        RPMFlashRawThreshold = g.RPMFlashRawThreshold,
                        RPMFlashPercentageThreshold = g.RPMFlashPercentageThreshold,
                        PeriodFlashRaw = g.PeriodFlashRaw,
                        PeriodFlashPercentage = g.PeriodFlashPercentage,
                        Brightness = g.Brightness
                    }).ToList();

                    // The default gear is always rebuilt from the model, even when the model sends
                    // an unchanged value.
                    revLedProfile.RevLedGearDefault = new RevLedGearProfile
                    {
                        ColorRaw = revModel.RevLedGearDefault.ColorRaw,
                        ColorPerecentage = revModel.RevLedGearDefault.ColorPercentage,
                        RPMRawThreshold = revModel.RevLedGearDefault.RPMRawThreshold,
                        RPMPercentageThreshold = revModel.RevLedGearDefault.RPMPercentageThreshold,
                        RPMFlashRawThreshold = revModel.RevLedGearDefault.RPMFlashRawThreshold,
                        RPMFlashPercentageThreshold = revModel.RevLedGearDefault.RPMFlashPercentageThreshold,
                        PeriodFlashRaw = revModel.RevLedGearDefault.PeriodFlashRaw,
                        PeriodFlashPercentage = revModel.RevLedGearDefault.PeriodFlashPercentage,
                        Brightness = revModel.RevLedGearDefault.Brightness
                    };
                    // The backward gears are converted the same way as the forward gears.
                    revLedProfile.RevLedGearsBackward = revModel.RevLedGearsBackward.Select(g => new RevLedGearProfile
                    {
                        ColorRaw = g.ColorRaw,
                        ColorPerecentage = g.ColorPercentage,
                        RPMRawThreshold = g.RPMRawThreshold,
                        RPMPercentageThreshold = g.RPMPercentageThreshold,
                        RPMFlashRawThreshold = g.RPMFlashRawThreshold,
                        RPMFlashPercentageThreshold = g.RPMFlashPercentageThreshold,
                        PeriodFlashRaw = g.PeriodFlashRaw,
                        PeriodFlashPercentage = g.PeriodFlashPercentage,
                        Brightness = g.Brightness
                    }).ToList();

                    // The model's strip instances are assigned directly, so the profile and the
                    // model refer to the same strip objects.
                    revLedProfile.PitLaneColorStrip = revModel.PitLaneColorStrip;
                    revLedProfile.PitLimiterColorStrip = revModel.PitLimiterColorStrip;
                    revLedProfile.FlashColorStrip = revModel.FlashColorStrip;
                    // Normalisation runs after all assignments, as in SetRevLED.
                    revLedProfile.NormalizeToLedCount();

                    // The copy is written back through the base property before the base view
                    // model is updated.
                    featurePropertyGet.RevLedBaseCopySet = revLedProfile;

                    PCThreadDeviceWheelMain.Instance._ViewModelRevLedBase.SetProfile(revLedProfile);

                    // The aggregation is read again so CreateSettingPath sees the stored state.
                    featurePropertyGet = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet();
                    CreateSettingPath(featurePropertyGet);
                }
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed; the profile copy may be partly updated but is
                // not written back.
                LOGGER.Trace(LOG_LEVEL.ERROR, "SetRevLED Failed! " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Applies a button backlight model to the button LED profile. Unlike the rev and flag
        /// setters, it hands the aggregation back to the handler explicitly and triggers the
        /// backlight-button device directly instead of updating a view model.
        /// </summary>
        public void SetButtonLED(ButtonLedModel btnModel)
        {
            try
            {
                // A null model does nothing.
                if (btnModel != null)
                {
                    FeaturePropertyAggregation featurePropertyGet = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet();
                    FPButtonLedProfile btnLedProfile = featurePropertyGet.ButtonLedProfileCopyGet;
                    // The scalar fields are copied as sent.
                    btnLedProfile.MinRawRevLed = btnModel.MinRawRevLed;
                    btnLedProfile.MaxRawRevLed = btnModel.MaxRawRevLed;
                    btnLedProfile.RawModeEnabled = btnModel.RawModeEnabled;
                    btnLedProfile.Enabled = btnModel.Enabled;
                    btnLedProfile.LastUsed = btnModel.LastUsed;
                    // Each of the three button lists is rebuilt as new objects; a null list in the
                    // model becomes an empty list.
                    btnLedProfile.ButtonLedsBMW = DeepCopyButtonLeds(btnModel.ButtonLedsBMW);
                    btnLedProfile.ButtonLedsBMR = DeepCopyButtonLeds(btnModel.ButtonLedsBMR);
                    btnLedProfile.ButtonLedsGTSWX = DeepCopyButtonLeds(btnModel.ButtonLedsGTSWX);

                    // The copy goes into the aggregation, and the aggregation goes to the handler,
                    // before the device is asked to update.
                    featurePropertyGet.ButtonLedProfileCopySet = btnLedProfile;
                    PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertySet(featurePropertyGet);

                    // Trigger device update
                    PCThreadDeviceWheelMain.Instance.m_DeviceWheelLedBacklightButtons.PrivateDataSetNormal(0);

                    // The aggregation is read again after the device call so CreateSettingPath
                    // sees the stored state.
                    featurePropertyGet = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet();
                    CreateSettingPath(featurePropertyGet);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed.
                LOGGER.Trace(LOG_LEVEL.ERROR, "SetButtonLED Failed! " + ex.Message);
            }
        }

        /// <summary>
        /// Converts model button LEDs into feature button LEDs, building a new object at every
        /// nesting level so nothing is shared with the model. Each element's ConstantColor,
        /// Telemetry (with its three priorities and their colours) and RPM (with its colour) must
        /// be non-null. Brightness maps to the feature field Brigthness.
        /// </summary>
        private List<Features.Feature_ButtonLed.FPButtonLed> DeepCopyButtonLeds(List<global::GameControlService.Model.FPButtonLed> source)
        {
            // A null source gives an empty list, so the profile never receives null here.
            if (source == null)
                return new List<Features.Feature_ButtonLed.FPButtonLed>();

            List<Features.Feature_ButtonLed.FPButtonLed> result = new List<Features.Feature_ButtonLed.FPButtonLed>();
            // Order is kept, so the result's index i corresponds to source index i.
            foreach (var led in source)
            {
                // The three telemetry priorities are copied the same way: the channel, plus a new
                // colour built from the item's Color.
                Features.Feature_ButtonLed.FPButtonLed convertedLed = new Features.Feature_ButtonLed.FPButtonLed
                {
                    ConstantColor = new FPButtonLedColor
                    {
                        Red = led.ConstantColor.Red,
                        Green = led.ConstantColor.Green,
                        Blue = led.ConstantColor.Blue,
                        Brigthness = led.ConstantColor.Brightness
                    },
                    Telemetry = new FPButtonTelemetry
                    {
                        LowPrio = new FPBButtonTelemetryItem
                        {
                            Channel = led.Telemetry.LowPrio.Channel,
                            LedColor = new FPButtonLedColor
                            {
                                Red = led.Telemetry.LowPrio.Color.Red,
                                Green = led.Telemetry.LowPrio.Color.Green,
                                Blue = led.Telemetry.LowPrio.Color.Blue,
                                Brigthness = led.Telemetry.LowPrio.Color.Brightness
                            }
                        },
                        MedPrio = new FPBButtonTelemetryItem
                        {
                            Channel = led.Telemetry.MedPrio.Channel,
                            LedColor = new FPButtonLedColor
                            {
                                Red = led.Telemetry.MedPrio.Color.Red,
                                Green = led.Telemetry.MedPrio.Color.Green,
                                Blue = led.Telemetry.MedPrio.Color.Blue,
                                Brigthness = led.Telemetry.MedPrio.Color.Brightness
                            }
                        },
                        HighPrio = new FPBButtonTelemetryItem
                        {
                            Channel = led.Telemetry.HighPrio.Channel,
                            LedColor = new FPButtonLedColor
                            {
                                Red = led.Telemetry.HighPrio.Color.Red,
                                Green = led.Telemetry.HighPrio.Color.Green,
                                Blue = led.Telemetry.HighPrio.Color.Blue,
                                Brigthness = led.Telemetry.HighPrio.Color.Brightness
                            }
                        }
                    },
                    RPM = new FPButtonLedRPM
                    {
                        RawThreshhold = led.RPM.RawThreshhold,
                        PrecentageThreshhold = led.RPM.PrecentageThreshhold,
                        RevLedModeEnabled = led.RPM.RevLedModeEnabled,
                        Color = new FPButtonLedColor
                        {
                            Red = led.RPM.Color.Red,
                            Green = led.RPM.Color.Green,
                            Blue = led.RPM.Color.Blue,
                            Brigthness = led.RPM.Color.Brightness
                        }
                    }
                };
                // Every element is converted and added; none are skipped or deduplicated.
                result.Add(convertedLed);
            }

            return result;
        }
        /// <summary>
        /// Builds a new feature FlagLed from a model flag. The source must be non-null. The strip
        /// goes through ConvertLedColorStrip, so it is either a fresh copy or empty.
        /// </summary>
        private Features.Feature_FlagLed.FlagLed ConvertFlagLed(Model.FlagLed source)
        {
            // The constructor argument 6 is passed as shown; the ColorStrip set below replaces
            // whatever strip the constructor creates.
            return new Features.Feature_FlagLed.FlagLed(6)
            {
                IsActive = source.IsActive,
                Interval = source.Interval,
                ColorStrip = ConvertLedColorStrip(source.ColorStrip)
            };
        }

        // Helper method to deep copy LedColorStrip
        private LedColorStrip ConvertLedColorStrip(LedColorStrip source)
        {
            // A missing strip, a missing colour list, or an empty colour list all give an empty
            // strip of size 0.
            if (source == null || source.Colors == null || source.Colors.Count == 0)
                return new LedColorStrip(0);

            // The result has the same length as the source, so the loop below fills every slot by
            // index.
            var result = new LedColorStrip(source.Colors.Count);
            for (int i = 0; i < source.Colors.Count; i++)
            {
                // Only ColorIndex is carried over; each slot gets a new LedColor.
                result.Colors[i] = new LedColor(0)
                {
                    ColorIndex = source.Colors[i].ColorIndex
                };
            }
            return result;
        }
        /// <summary>
        /// Applies a flag LED model to the flag LED profile. The scalar fields are copied, and each
        /// flag entry is converted into a new FlagLed. The profile is then stored, shown through
        /// the flag view model, and the setting path is rebuilt. Every flag entry in the model must
        /// be non-null, or the update stops in the catch.
        /// </summary>
        public void SetFlagLED(FlagLedModel flagModel)
        {
            try
            {
                // A null model does nothing.
                if (flagModel != null)
                {
                    FeaturePropertyAggregation featurePropertyGet = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet();
                    FlagLedsProfile flagLedsProfile = featurePropertyGet.FlagLedCopyGet;
                    // The scalar flag settings are copied as sent.
                    flagLedsProfile.IsEnabled = flagModel.IsEnabled;
                    flagLedsProfile.TelemetryDataListIsExpanded = flagModel.TelemetryDataListIsExpanded;
                    flagLedsProfile.IsColorSettable = flagModel.IsColorSettable;
                    flagLedsProfile.Brightness = flagModel.Brightness;
                    // Each flag goes through ConvertFlagLed, so the profile shares no FlagLed or
                    // strip objects with the model.
                    flagLedsProfile.IsInPit = ConvertFlagLed(flagModel.IsInPit);
                    flagLedsProfile.IsPitLimiterOn = ConvertFlagLed(flagModel.IsPitLimiterOn);
                    flagLedsProfile.WheelSpin = ConvertFlagLed(flagModel.WheelSpin);
                    flagLedsProfile.WheelLock = ConvertFlagLed(flagModel.WheelLock);
                    flagLedsProfile.IsTCInAction = ConvertFlagLed(flagModel.IsTCInAction);
                    flagLedsProfile.IsAbsInAction = ConvertFlagLed(flagModel.IsAbsInAction);
                    flagLedsProfile.IsDrsAllowed = ConvertFlagLed(flagModel.IsDrsAllowed);
                    flagLedsProfile.IsDrsInAction = ConvertFlagLed(flagModel.IsDrsInAction);
                    flagLedsProfile.IsP2PActive = ConvertFlagLed(flagModel.IsP2PActive);
                    flagLedsProfile.IsP2PAvailable = ConvertFlagLed(flagModel.IsP2PAvailable);
                    flagLedsProfile.IsLightsOn = ConvertFlagLed(flagModel.IsLightsOn);
                    flagLedsProfile.IsRainLights = ConvertFlagLed(flagModel.IsRainLights);
                    flagLedsProfile.IsDirectionLightsLeft = ConvertFlagLed(flagModel.IsDirectionLightsLeft);
                    flagLedsProfile.IsDirectionLightsRight = ConvertFlagLed(flagModel.IsDirectionLightsRight);
                    flagLedsProfile.IsFlashinglights = ConvertFlagLed(flagModel.IsFlashinglights);
                    flagLedsProfile.IsFlagGreen = ConvertFlagLed(flagModel.IsFlagGreen);
                    flagLedsProfile.IsFlagYellow = ConvertFlagLed(flagModel.IsFlagYellow);
                    flagLedsProfile.IsFlagRed = ConvertFlagLed(flagModel.IsFlagRed);
                    flagLedsProfile.IsFlagBlue = ConvertFlagLed(flagModel.IsFlagBlue);
                    flagLedsProfile.IsFlagWhite = ConvertFlagLed(flagModel.IsFlagWhite);
                    flagLedsProfile.IsFlagOrange = ConvertFlagLed(flagModel.IsFlagOrange);
                    // The copy is written back only after every flag has been converted.
                    featurePropertyGet.FlagLedCopySet = flagLedsProfile;
                    // This controller receives the same profile object that was just stored.
                    PCThreadDeviceWheelMain.Instance._ViewModelFlagLeds.SetPropertyFlagLedController(flagLedsProfile);

                    // The aggregation is read again so CreateSettingPath sees the stored state.
                    featurePropertyGet = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet();
                    CreateSettingPath(featurePropertyGet);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; a failure during conversion leaves the stored
                // profile unchanged.
                LOGGER.Trace(LOG_LEVEL.ERROR, "SetFlagLED Failed! " + ex.Message);
            }
        }

        // 档位变化时的处理方法
        public void OnTelemetryUpdate(int currentGear)
        {
            // Gear tracking runs only while display output and game hardware support are both
            // enabled and PrioLedOutput is off; otherwise the call is ignored.
            if (GameControlMain.IsDisplayOutputEnabled && GameControlMain.ActiveGameHardWareSupportEnabled && !GameControlMain.PrioLedOutput)
            {
                // Outside per-gear mode the method returns before _lastGear is updated. So after
                // switching to per-gear mode, the first gear reported is compared with the last
                // gear seen while the mode was on.
                if (!PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet().RevLedWheelCopyGet.IsPerGearMode)
                {
                    // Leaving here also skips HandleGearChange, so no gear entries are added and
                    // SetRevLED is not called.
                    return;
                }
                // 检查档位是否发生变化
                if (currentGear != _lastGear)
                {
                    // 处理档位变化
                    HandleGearChange(_lastGear, currentGear);
                    // _lastGear is updated after HandleGearChange, so that call receives the old
                    // gear as previousGear.
                    _lastGear = currentGear;
                }
            }
        }

        // 处理档位变化的方法
        private void HandleGearChange(int previousGear, int currentGear)
        {
            // revLedModel persists across gear changes and only ever grows. A positive gear
            // extends the forward list up to that gear number, and a negative gear extends the
            // backward list up to its absolute value. Gear 0 changes no list but still reapplies
            // the model. Each added entry copies previousGear's entry if it lies within the list,
            // otherwise the default, otherwise a new entry. Example: forward list of 3 and a shift
            // from 3 to 5 adds two entries, both copied from gear 3.
            if (revLedModel == null)
            {
                // The model is created only once, seeded from the current wheel profile, so the
                // SetRevLED call below writes back the profile's own scalar settings and gears.
                RevLedProfile current = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet().RevLedWheelCopyGet;
                revLedModel = new RevLedProfileModel
                {
                    Brightness = current.Brightness,
                    IsPitLaneEnabled = current.IsPitLaneEnabled,
                    IsPitLimiterEnabled = current.IsPitLimiterEnabled,
                    IsFlashEnabled = current.IsFlashEnabled,
                    PitLaneInterval = current.PitLaneInterval,
                    PitLimiterInterval = current.PitLimiterInterval,
                    FlashInterval = current.FlashInterval,
                    IsEnabled = current.IsEnabled,
                    IsSupported = current.IsSupported,
                    TelemetryDataListIsExpanded = current.TelemetryDataListIsExpanded,
                    RevLedExpanded = current.RevLedExpanded,
                    IsInRawMode = current.IsInRawMode,
                    IsPerGearMode = current.IsPerGearMode,
                    MinRPMUI = current.MinRPMUI,
                    MaxRPMUI = current.MaxRPMUI,
                    RevLedGearsForward = current.RevLedGearsForward?.Select(ToRevLedGearModel).ToList() ?? new List<RevLedProfileModel.RevLedGearProfile>(),
                    RevLedGearsBackward = current.RevLedGearsBackward?.Select(ToRevLedGearModel).ToList() ?? new List<RevLedProfileModel.RevLedGearProfile>(),
                    RevLedGearDefault = current.RevLedGearDefault == null ? null : ToRevLedGearModel(current.RevLedGearDefault),
                    PitLaneColorStrip = null,
                    PitLimiterColorStrip = null,
                    FlashColorStrip = null
                };
            }

            // 确保有足够的档位设置
            if (currentGear > 0)
            {
                // 确保前进档列表中有足够的元素
                EnsureGearSettings(revLedModel.RevLedGearsForward, previousGear, currentGear);
            }
            else if (currentGear < 0)
            {
                // 确保倒档列表中有足够的元素
                EnsureGearSettings(revLedModel.RevLedGearsBackward, previousGear, -currentGear);
            }

            // 应用档位设置
            SetRevLED(revLedModel);
        }

        // Copies a profile gear into a model gear.
        private static RevLedProfileModel.RevLedGearProfile ToRevLedGearModel(RevLedGearProfile g)
        {
            return new RevLedProfileModel.RevLedGearProfile
            {
                ColorRaw = g.ColorRaw,
                ColorPercentage = g.ColorPerecentage,
                RPMRawThreshold = g.RPMRawThreshold,
                RPMPercentageThreshold = g.RPMPercentageThreshold,
                RPMFlashRawThreshold = g.RPMFlashRawThreshold,
                RPMFlashPercentageThreshold = g.RPMFlashPercentageThreshold,
                PeriodFlashRaw = g.PeriodFlashRaw,
                PeriodFlashPercentage = g.PeriodFlashPercentage,
                Brightness = g.Brightness
            };
        }

        // 确保档位设置列表中有足够的元素
        private void EnsureGearSettings(List<RevLedProfileModel.RevLedGearProfile> gearList, int previousGear, int currentGear)
        {
            // 当档位超过列表大小时，添加新的档位设置
            while (gearList.Count < currentGear)
            {
                // 创建基于上一档或默认档的新设置
                RevLedProfileModel.RevLedGearProfile newGear = null;

                // 尝试从之前的档位复制设置
                if (previousGear > 0 && previousGear <= gearList.Count)
                {
                    // 复制上一个档位的设置
                    newGear = gearList[previousGear - 1];
                }
                else if (revLedModel.RevLedGearDefault != null)
                {
                    // 使用默认档位设置
                    newGear = revLedModel.RevLedGearDefault;
                }
                else
                {
                    // 创建全新的档位设置
                    newGear = new RevLedProfileModel.RevLedGearProfile();
                }

                // 创建副本以避免引用问题
                var newGearCopy = new RevLedProfileModel.RevLedGearProfile
                {
                    ColorRaw = newGear.ColorRaw,
                    ColorPercentage = newGear.ColorPercentage,
                    RPMRawThreshold = newGear.RPMRawThreshold,
                    RPMPercentageThreshold = newGear.RPMPercentageThreshold,
                    RPMFlashRawThreshold = newGear.RPMFlashRawThreshold,
                    RPMFlashPercentageThreshold = newGear.RPMFlashPercentageThreshold,
                    PeriodFlashRaw = newGear.PeriodFlashRaw,
                    PeriodFlashPercentage = newGear.PeriodFlashPercentage,
                    Brightness = newGear.Brightness
                };

                // 添加到列表
                gearList.Add(newGearCopy);
            }
        }
    }
}
