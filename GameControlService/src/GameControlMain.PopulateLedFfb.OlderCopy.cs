/*
 * Moves LED and force-feedback settings between the profile handler reached through
 * PCThreadDeviceWheelMain._FanalabProfileHandler and this service's own models. The Populate
 * methods read a copy from FeaturePropertyGet(), rebuild it field by field into a model field
 * (led, btnLedModel, revLedModel or flagLedModel) that is created on first use, and publish it.
 * They do this only when HasSteeringWheelLEDs reports the matching LED kind. The Set and Sync
 * methods go the other way: they edit the aggregation's copy, write it back through the matching
 * Copy setter, push it to a view model, re-read the aggregation and hand it to CreateSettingPath.
 * Every public method catches all exceptions and only logs the message, so no failure reaches the
 * caller.
 */
using GameControlService.Features;
using GameControlService.Features.Feature_ButtonLed;
using GameControlService.Features.Feature_FlagLed;
using GameControlService.Features.Feature_RevLed;
using GameControlService.Model;
using GameControlService.SaveSettingsPath;
using LogHelper;
using System.Collections.Generic;
using System.Linq;

namespace GameControlService
{
    public partial class GameControlMain
    {
        /// <summary>
        /// Refreshes the shared led field from the display LED profile and publishes it. Each
        /// display item's Prio enum is cast to int, so LEDModel holds priorities as plain integers
        /// that SetDisplayLED casts back. The field is reused after the first call, so anyone still
        /// holding the same reference sees the new values.
        /// </summary>
        public void PopulateLEDValues()
        {
            try
            {
                // The field is created before the device check, so led is non-null after this call
                // even when no wheel or no display LED is present; SyncDisplayLEDWithRevLED
                // publishes led right after calling this method.
                if (led == null)
                {
                    led = new LEDModel();
                }

                if (PCThreadDeviceWheelMain.Instance != null)
                {
                    // The first of the five out values is the display-LED flag; the other four are
                    // discarded here.
                    PCThreadDeviceWheelMain.Instance.HasSteeringWheelLEDs(out var hasDisplayLED, out _, out _, out _, out _);

                    if (hasDisplayLED)
                    {
                        // Every field below is read from this one returned object, fetched once.
                        DisplayLedProfile displayLedProfile = PCThreadDeviceWheelMain._FanalabProfileHandler.FeaturePropertyGet().DisplayLedCopyGet;
                        led.Speed = (int)displayLedProfile.Speed.Prio;
                        led.Position = (int)displayLedProfile.Position.Prio;
                        led.TCGraphics = (int)displayLedProfile.TCGraphics.Prio;
                        led.ABSGraphics = (int)displayLedProfile.ABSGraphics.Prio;
                        led.LapNumber = (int)displayLedProfile.LapNumber.Prio;
                        led.EngineMap = (int)displayLedProfile.EngineMap.Prio;
                        led.Fuel_I = (int)displayLedProfile.Fuel_I.Prio;
                        led.Gear = (int)displayLedProfile.Gear.Prio;
                        led.IRPM = (int)displayLedProfile.iRPM.Prio;
                        led.IsTcInAction = (int)displayLedProfile.IsTcInAction.Prio;
                        led.IsAbsInAction = (int)displayLedProfile.IsAbsInAction.Prio;
                        led.IsDrsAllowed = (int)displayLedProfile.IsDrsAllowed.Prio;
                        led.IsPitLimiterOn = (int)displayLedProfile.IsPitLimiterOn.Prio;
                        led.IsInPitLedDisplay = (int)displayLedProfile.IsInPitLedDisplay.Prio;
                        led.IERS = (int)displayLedProfile.iERS.Prio;
                        led.IBrakeBias = (int)displayLedProfile.iBrakeBias.Prio;
                        led.Sector = (int)displayLedProfile.Sector.Prio;
                        // IsSupported is copied here, but SetDisplayLED writes back only
                        // IsEnabled, so IsSupported is only ever taken from the profile side.
                        led.IsEnabled = displayLedProfile.IsEnabled;
                        led.IsSupported = displayLedProfile.IsSupported;
                        // Shift brackets are rebuilt into new LEDModel objects rather than
                        // assigned, with one new item per forward and backward gear in source
                        // order, so index n in GearsForward matches index n in the profile list. A
                        // null GearsForward or GearsBackward makes Select throw, which the catch
                        // logs; led then keeps the fields already set above alongside its old
                        // ShiftBrackets, and no event is sent.
                        led.ShiftBrackets = new LEDModel.DisplayLedShiftBrackets
                        {
                            IsRawEnabled = displayLedProfile.ShiftBracketsItem.IsRawEnabled,
                            IsPerGearMode = displayLedProfile.ShiftBracketsItem.IsPerGearMode,
                            GearDefault = new LEDModel.ShiftBracketsGearItem
                            {
                                FlashPercentage = displayLedProfile.ShiftBracketsItem.GearDefault.FlashPercentage,
                                FlashRaw = displayLedProfile.ShiftBracketsItem.GearDefault.FlashRaw,
                            },
                            GearsForward = displayLedProfile.ShiftBracketsItem.GearsForward.Select(gf => new LEDModel.ShiftBracketsGearItem
                            {
                                FlashPercentage = gf.FlashPercentage,
                                FlashRaw = gf.FlashRaw
                            }).ToList(),
                            GearsBackward = displayLedProfile.ShiftBracketsItem.GearsBackward.Select(gb => new LEDModel.ShiftBracketsGearItem
                            {
                                FlashPercentage = gb.FlashPercentage,
                                FlashRaw = gb.FlashRaw
                            }).ToList(),
                            MinRPMUI = displayLedProfile.ShiftBracketsItem.MinRPMUI,
                            MaxRPMUI = displayLedProfile.ShiftBracketsItem.MaxRPMUI
                        };
                        // The event is published only when the display-LED flag is set; with no
                        // instance or no display LED, the method ends without logging.
                        PublishDisplayLEDEvent(led);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Only the exception message is logged, with no method name, unlike most other
                // handlers here.
                LOGGER.Trace(LOG_LEVEL.ERROR, ex.Message.ToString());
            }
        }

        /// <summary>
        /// Same pattern for button LEDs. The third out flag gates the read, and the three
        /// wheel-specific lists are rebuilt through DeepCopyButtonLeds into new Model objects
        /// instead of being assigned from the profile.
        /// </summary>
        public void PopulateButtonLEDValues()
        {
            try
            {
                if (btnLedModel == null)
                {
                    btnLedModel = new ButtonLedModel();
                }

                if (PCThreadDeviceWheelMain.Instance != null)
                {
                    PCThreadDeviceWheelMain.Instance.HasSteeringWheelLEDs(out _, out _, out var hasButtonLED, out _, out _);

                    if (hasButtonLED)
                    {
                        FPButtonLedProfile buttonLED = PCThreadDeviceWheelMain._FanalabProfileHandler.FeaturePropertyGet().ButtonLedProfileCopyGet;
                        btnLedModel.MinRawRevLed = buttonLED.MinRawRevLed;
                        btnLedModel.MaxRawRevLed = buttonLED.MaxRawRevLed;
                        btnLedModel.RawModeEnabled = buttonLED.RawModeEnabled;
                        btnLedModel.Enabled = buttonLED.Enabled;
                        btnLedModel.LastUsed = buttonLED.LastUsed;
                        btnLedModel.ButtonLedsBMW = DeepCopyButtonLeds(buttonLED.ButtonLedsBMW);
                        btnLedModel.ButtonLedsBMR = DeepCopyButtonLeds(buttonLED.ButtonLedsBMR);
                        btnLedModel.ButtonLedsGTSWX = DeepCopyButtonLeds(buttonLED.ButtonLedsGTSWX);
                        PublishButtonLEDEvent(btnLedModel);
                    }
                }
                else
                {
                    // Unlike the other Populate methods, a missing instance is logged here at INFO
                    // level; a wheel without button LEDs still ends without logging.
                    LOGGER.Trace(LOG_LEVEL.INFO, "PCThreadDeviceWheelMain.Instance is null.");
                }

               
            }
            catch (System.Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PopulateButtonLEDValues Failed! " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Converts Features.Feature_ButtonLed.FPButtonLed items into Model.FPButtonLed items,
        /// reading the source's Brigthness into Brightness for every colour. A null list yields an
        /// empty list rather than null. A null item, or a null ConstantColor, Telemetry, priority
        /// entry, LedColor or RPM part, throws NullReferenceException. That exception ends
        /// PopulateButtonLEDValues in its catch: lists assigned before the failing one stay
        /// updated, and no event is published.
        /// </summary>
        private List<Model.FPButtonLed> DeepCopyButtonLeds(List<Features.Feature_ButtonLed.FPButtonLed> source)
        {
            if (source == null)
            {
                return new List<Model.FPButtonLed>();
            }

            // The output keeps the source order with one copy per item; a three-item source gives
            // a three-item list whose index 2 mirrors source index 2.
            var target = new List<Model.FPButtonLed>();

            foreach (var item in source)
            {
                // Each of the three telemetry priorities gets its own Channel and a new colour
                // object; the source's LedColor becomes Color on the model.
                var copy = new Model.FPButtonLed
                {
                    ConstantColor = new Model.FPButtonLedColor
                    {
                        Red = item.ConstantColor.Red,
                        Green = item.ConstantColor.Green,
                        Blue = item.ConstantColor.Blue,
                        Brightness = item.ConstantColor.Brigthness
                    },
                    Telemetry = new Model.FPButtonTelemetry
                    {
                        LowPrio = new Model.FPBButtonTelemetryItem
                        {
                            Channel = item.Telemetry.LowPrio.Channel,
                            Color = new Model.FPButtonLedColor
                            {
                                Red = item.Telemetry.LowPrio.LedColor.Red,
                                Green = item.Telemetry.LowPrio.LedColor.Green,
                                Blue = item.Telemetry.LowPrio.LedColor.Blue,
                                Brightness = item.Telemetry.LowPrio.LedColor.Brigthness
                            }
                        },
                        MedPrio = new Model.FPBButtonTelemetryItem
                        {
                            Channel = item.Telemetry.MedPrio.Channel,
                            Color = new Model.FPButtonLedColor
                            {
                                Red = item.Telemetry.MedPrio.LedColor.Red,
                                Green = item.Telemetry.MedPrio.LedColor.Green,
                                Blue = item.Telemetry.MedPrio.LedColor.Blue,
                                Brightness = item.Telemetry.MedPrio.LedColor.Brigthness
                            }
                        },
                        HighPrio = new Model.FPBButtonTelemetryItem
                        {
                            Channel = item.Telemetry.HighPrio.Channel,
                            Color = new Model.FPButtonLedColor
                            {
                                Red = item.Telemetry.HighPrio.LedColor.Red,
                                Green = item.Telemetry.HighPrio.LedColor.Green,
                                Blue = item.Telemetry.HighPrio.LedColor.Blue,
                                Brightness = item.Telemetry.HighPrio.LedColor.Brigthness
                            }
                        }
                    },
                    RPM = new Model.FPButtonLedRPM
                    {
                        RawThreshhold = item.RPM.RawThreshhold,
                        PrecentageThreshhold = item.RPM.PrecentageThreshhold,
                        RevLedModeEnabled = item.RPM.RevLedModeEnabled,
                        Color = new Model.FPButtonLedColor
                        {
                            Red = item.RPM.Color.Red,
                            Green = item.RPM.Color.Green,
                            Blue = item.RPM.Color.Blue,
                            Brightness = item.RPM.Color.Brigthness
                        }
                    }
                };
                target.Add(copy);
            }

            return target;
        }

        /// <summary>
        /// Fills revLedModel from RevLedBaseCopyGet and publishes it through
        /// PublishRevLEDBaseEvent. PopulateRevLEDValues fills the same object from
        /// RevLedWheelCopyGet, so whichever runs last decides what the field holds. A subscriber
        /// that kept the reference from one event sees the other method's values after the next
        /// call.
        /// </summary>
        public void PopulateRevLEDBaseValues()
        {
            try
            {
                if (revLedModel == null)
                {
                    revLedModel = new RevLedProfileModel();
                }

                if (PCThreadDeviceWheelMain.Instance != null)
                {
                    // Here the fifth out value gates the read, whereas PopulateRevLEDValues uses
                    // the second.
                    PCThreadDeviceWheelMain.Instance.HasSteeringWheelLEDs(out _, out _, out _, out _, out var hasRevLED);
                    if (hasRevLED)
                    {
                        RevLedProfile revLEDBase = PCThreadDeviceWheelMain._FanalabProfileHandler.FeaturePropertyGet().RevLedBaseCopyGet;
                        revLedModel.Brightness = revLEDBase.Brightness;
                        revLedModel.IsPitLaneEnabled = revLEDBase.IsPitLaneEnabled;
                        revLedModel.IsPitLimiterEnabled = revLEDBase.IsPitLimiterEnabled;
                        revLedModel.IsFlashEnabled = revLEDBase.IsFlashEnabled;
                        revLedModel.PitLaneInterval = revLEDBase.PitLaneInterval;
                        revLedModel.PitLimiterInterval = revLEDBase.PitLimiterInterval;
                        revLedModel.FlashInterval = revLEDBase.FlashInterval;
                        revLedModel.IsEnabled = revLEDBase.IsEnabled;
                        revLedModel.IsSupported = revLEDBase.IsSupported;
                        revLedModel.TelemetryDataListIsExpanded = revLEDBase.TelemetryDataListIsExpanded;
                        revLedModel.RevLedExpanded = revLEDBase.RevLedExpanded;
                        revLedModel.IsInRawMode = revLEDBase.IsInRawMode;
                        revLedModel.IsPerGearMode = revLEDBase.IsPerGearMode;
                        revLedModel.MinRPMUI = revLEDBase.MinRPMUI;
                        revLedModel.MaxRPMUI = revLEDBase.MaxRPMUI;
                        // Gear lists are rebuilt from new RevLedGearProfile objects in source
                        // order, reading the source's ColorPerecentage into ColorPercentage. A
                        // null list makes Select throw into the catch below, with the scalar
                        // fields above already overwritten and no event published.
                        revLedModel.RevLedGearsForward = revLEDBase.RevLedGearsForward.Select(g => new RevLedProfileModel.RevLedGearProfile
                        {
                            ColorRaw = g.ColorRaw,
                            ColorPercentage = g.ColorPerecentage,
                            RPMRawThreshold = g.RPMRawThreshold,
                            RPMPercentageThreshold = g.RPMPercentageThreshold,
                            RPMFlashRawThreshold = g.RPMFlashRawThreshold,
                            RPMFlashPercentageThreshold = g.RPMFlashPercentageThreshold,
                            PeriodFlashRaw = g.PeriodFlashRaw,
                            PeriodFlashPercentage = g.PeriodFlashPercentage,
                            Brightness = g.Brightness,
                        }).ToList();
                        // The default gear is copied field by field in the same way; a null
                        // RevLedGearDefault throws at this point.
                        revLedModel.RevLedGearDefault = new RevLedProfileModel.RevLedGearProfile
                        {
                            ColorRaw = revLEDBase.RevLedGearDefault.ColorRaw,
                            ColorPercentage = revLEDBase.RevLedGearDefault.ColorPerecentage,
                            RPMRawThreshold = revLEDBase.RevLedGearDefault.RPMRawThreshold,
                            RPMPercentageThreshold = revLEDBase.RevLedGearDefault.RPMPercentageThreshold,
                            RPMFlashRawThreshold = revLEDBase.RevLedGearDefault.RPMFlashRawThreshold,
                            RPMFlashPercentageThreshold = revLEDBase.RevLedGearDefault.RPMFlashPercentageThreshold,
                            PeriodFlashRaw = revLEDBase.RevLedGearDefault.PeriodFlashRaw,
                            PeriodFlashPercentage = revLEDBase.RevLedGearDefault.PeriodFlashPercentage,
                            Brightness = revLEDBase.RevLedGearDefault.Brightness,
                        };
                        revLedModel.RevLedGearsBackward = revLEDBase.RevLedGearsBackward.Select(g => new RevLedProfileModel.RevLedGearProfile
                        {
                            ColorRaw = g.ColorRaw,
                            ColorPercentage = g.ColorPerecentage,
                            RPMRawThreshold = g.RPMRawThreshold,
                            RPMPercentageThreshold = g.RPMPercentageThreshold,
                            RPMFlashRawThreshold = g.RPMFlashRawThreshold,
                            RPMFlashPercentageThreshold = g.RPMFlashPercentageThreshold,
                            PeriodFlashRaw = g.PeriodFlashRaw,
                            PeriodFlashPercentage = g.PeriodFlashPercentage,
                            Brightness = g.Brightness,
                        }).ToList();
                        // The three colour strips are assigned as they are rather than rebuilt
                        // like the gear entries, whereas PopulateFlagLedValues builds new strips
                        // through PopulateLedColorStrip.
                        revLedModel.PitLaneColorStrip = revLEDBase.PitLaneColorStrip;
                        revLedModel.PitLimiterColorStrip = revLEDBase.PitLimiterColorStrip;
                        revLedModel.FlashColorStrip = revLEDBase.FlashColorStrip;
                        PublishRevLEDBaseEvent(revLedModel);
                    }
                }
            }
            catch (System.Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PopulateRevLEDBaseValues Failed! " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Uses the same field-by-field mapping as PopulateRevLEDBaseValues, but reads
        /// RevLedWheelCopyGet, is gated by the second out flag and publishes through
        /// PublishRevLEDEvent. RevLedWheelCopyGet is also the profile that SyncDisplayLEDWithRevLED
        /// feeds into the display LED. A field added to one of the two rev mappings must be added
        /// to the other to keep both events in step.
        /// </summary>
        public void PopulateRevLEDValues()
        {
            try
            {
                if(revLedModel == null)
                {
                    revLedModel = new RevLedProfileModel();
                }

                if (PCThreadDeviceWheelMain.Instance != null)
                {
                    PCThreadDeviceWheelMain.Instance.HasSteeringWheelLEDs(out _, out var hasRevLED, out _, out _, out _);
                    if (hasRevLED)
                    {
                        RevLedProfile revLEDWheel = PCThreadDeviceWheelMain._FanalabProfileHandler.FeaturePropertyGet().RevLedWheelCopyGet;
                        revLedModel.Brightness = revLEDWheel.Brightness;
                        revLedModel.IsPitLaneEnabled = revLEDWheel.IsPitLaneEnabled;
                        revLedModel.IsPitLimiterEnabled = revLEDWheel.IsPitLimiterEnabled;
                        revLedModel.IsFlashEnabled = revLEDWheel.IsFlashEnabled;
                        revLedModel.PitLaneInterval = revLEDWheel.PitLaneInterval;
                        revLedModel.PitLimiterInterval = revLEDWheel.PitLimiterInterval;
                        revLedModel.FlashInterval = revLEDWheel.FlashInterval;
                        revLedModel.IsEnabled = revLEDWheel.IsEnabled;
                        revLedModel.IsSupported = revLEDWheel.IsSupported;
                        revLedModel.TelemetryDataListIsExpanded = revLEDWheel.TelemetryDataListIsExpanded;
                        revLedModel.RevLedExpanded = revLEDWheel.RevLedExpanded;
                        revLedModel.IsInRawMode = revLEDWheel.IsInRawMode;
                        revLedModel.IsPerGearMode = revLEDWheel.IsPerGearMode;
                        revLedModel.MinRPMUI = revLEDWheel.MinRPMUI;
                        revLedModel.MaxRPMUI = revLEDWheel.MaxRPMUI;
                        revLedModel.RevLedGearsForward = revLEDWheel.RevLedGearsForward.Select(g => new RevLedProfileModel.RevLedGearProfile
                        {
                            ColorRaw = g.ColorRaw,
                            ColorPercentage = g.ColorPerecentage,
                            RPMRawThreshold = g.RPMRawThreshold,
                            RPMPercentageThreshold = g.RPMPercentageThreshold,
                            RPMFlashRawThreshold = g.RPMFlashRawThreshold,
                            RPMFlashPercentageThreshold = g.RPMFlashPercentageThreshold,
                            PeriodFlashRaw = g.PeriodFlashRaw,
                            PeriodFlashPercentage = g.PeriodFlashPercentage,
                            Brightness = g.Brightness,
                        }).ToList();
                        revLedModel.RevLedGearDefault = new RevLedProfileModel.RevLedGearProfile
                        {
                            ColorRaw = revLEDWheel.RevLedGearDefault.ColorRaw,
                            ColorPercentage = revLEDWheel.RevLedGearDefault.ColorPerecentage,
                            RPMRawThreshold = revLEDWheel.RevLedGearDefault.RPMRawThreshold,
                            RPMPercentageThreshold = revLEDWheel.RevLedGearDefault.RPMPercentageThreshold,
                            RPMFlashRawThreshold = revLEDWheel.RevLedGearDefault.RPMFlashRawThreshold,
                            RPMFlashPercentageThreshold = revLEDWheel.RevLedGearDefault.RPMFlashPercentageThreshold,
                            PeriodFlashRaw = revLEDWheel.RevLedGearDefault.PeriodFlashRaw,
                            PeriodFlashPercentage = revLEDWheel.RevLedGearDefault.PeriodFlashPercentage,
                            Brightness = revLEDWheel.RevLedGearDefault.Brightness,
                        };
                        revLedModel.RevLedGearsBackward = revLEDWheel.RevLedGearsBackward.Select(g => new RevLedProfileModel.RevLedGearProfile
                        {
                            ColorRaw = g.ColorRaw,
                            ColorPercentage = g.ColorPerecentage,
                            RPMRawThreshold = g.RPMRawThreshold,
                            RPMPercentageThreshold = g.RPMPercentageThreshold,
                            RPMFlashRawThreshold = g.RPMFlashRawThreshold,
                            RPMFlashPercentageThreshold = g.RPMFlashPercentageThreshold,
                            PeriodFlashRaw = g.PeriodFlashRaw,
                            PeriodFlashPercentage = g.PeriodFlashPercentage,
                            Brightness = g.Brightness,
                        }).ToList();
                        revLedModel.PitLaneColorStrip = revLEDWheel.PitLaneColorStrip;
                        revLedModel.PitLimiterColorStrip = revLEDWheel.PitLimiterColorStrip;
                        revLedModel.FlashColorStrip = revLEDWheel.FlashColorStrip;
                        PublishRevLEDEvent(revLedModel);
                    }
                }
            }
            catch (System.Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PopulateRevLEDValues Failed! " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Writes a DynamicFFBModel into the dynamic FFB profile, pushes it to the FFB view model
        /// and saves it; a null model does nothing. The copy is edited, written back, then shown,
        /// then saved from a fresh read, so the saved state includes the edit. Nothing is published
        /// here, unlike SetDisplayLED.
        /// </summary>
        public void SetFFBValues(DynamicFFBModel dynamicFFBModel)
        {
            try
            {
                if (dynamicFFBModel != null)
                {
                    FeaturePropertyAggregation featurePropertyAggregation = PCThreadDeviceWheelMain._FanalabProfileHandler.FeaturePropertyGet();
                    FeaturePropertyDynamicFFB dynamicFFBCopy = featurePropertyAggregation.DynamicFFBCopyGet;

                    // set dynamic FFB properties
                    dynamicFFBCopy.SpeedDamping.SpeedDampingEnabled = dynamicFFBModel.SpeedDampingEnabled;
                    // Both speed thresholds, the angle range and the strength are passed through
                    // unchanged; no range check or ordering between SpeedThreshhold and
                    // SpeedThreshholdMax is done here.
                    dynamicFFBCopy.SpeedDamping.SpeedThreshholdMax = dynamicFFBModel.SpeedThreshholdMax;
                    dynamicFFBCopy.SpeedDamping.SpeedThreshhold = dynamicFFBModel.SpeedThreshhold;
                    dynamicFFBCopy.SpeedDamping.WheelAngleRange = dynamicFFBModel.WheelAngleRange;
                    dynamicFFBCopy.SpeedDamping.DamperStrength = dynamicFFBModel.DamperStrength;

                    // set reverse damping properties
                    dynamicFFBCopy.ReverseDamping.DamperStrength = dynamicFFBModel.ReverseDamperStrength;
                    dynamicFFBCopy.ReverseDamping.ReverseDampingEnabled = dynamicFFBModel.ReverseDampingEnabled;
                    dynamicFFBCopy.ReverseDamping.FadeIntesity = dynamicFFBModel.FadeIntesity;

                    // The edited object is written back through the setter before anything reads
                    // the aggregation again.
                    featurePropertyAggregation.DynamicFFBCopySet = dynamicFFBCopy;

                    // If Instance is null, this line throws after the write-back, so the handler
                    // holds the change but the catch skips the save below.
                    PCThreadDeviceWheelMain.Instance._ViewModelFFB.SetPropertys(dynamicFFBCopy);

                    // Re-reads the aggregation after the set so CreateSettingPath receives what
                    // the handler now holds rather than the earlier reference.
                    featurePropertyAggregation = PCThreadDeviceWheelMain._FanalabProfileHandler.FeaturePropertyGet();
                    this.CreateSettingPath(featurePropertyAggregation);
                }
            }
            catch (System.Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "SetFFBValues Failed! " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Refreshes flagLedModel from FlagLedCopyGet, gated by the fourth out flag. The four
        /// scalar settings are copied directly. Each flag entry goes through
        /// PopulateConvertFlagLed, which gives new FlagLed and strip objects, so flagLedModel's
        /// strips are not the profile's. A null entry or strip throws into the catch, leaving the
        /// earlier entries updated and nothing published.
        /// </summary>
        public void PopulateFlagLedValues()
        {
            try
            {
                if (flagLedModel == null)
                {
                    flagLedModel = new FlagLedModel();
                }

                if (PCThreadDeviceWheelMain.Instance != null)
                {
                    PCThreadDeviceWheelMain.Instance.HasSteeringWheelLEDs(out _, out _, out _, out var hasFlagLED, out _);
                    if (hasFlagLED)
                    {
                        FlagLedsProfile flagLedProfile = PCThreadDeviceWheelMain._FanalabProfileHandler.FeaturePropertyGet().FlagLedCopyGet;
                        flagLedModel.IsEnabled = flagLedProfile.IsEnabled;
                        flagLedModel.TelemetryDataListIsExpanded = flagLedProfile.TelemetryDataListIsExpanded;
                        flagLedModel.IsColorSettable = flagLedProfile.IsColorSettable;
                        flagLedModel.Brightness = flagLedProfile.Brightness;
                        flagLedModel.IsInPit = PopulateConvertFlagLed(flagLedProfile.IsInPit);
                        flagLedModel.IsPitLimiterOn = PopulateConvertFlagLed(flagLedProfile.IsPitLimiterOn);
                        flagLedModel.WheelSpin = PopulateConvertFlagLed(flagLedProfile.WheelSpin);
                        flagLedModel.WheelLock = PopulateConvertFlagLed(flagLedProfile.WheelLock);
                        flagLedModel.IsTCInAction = PopulateConvertFlagLed(flagLedProfile.IsTCInAction);
                        flagLedModel.IsAbsInAction = PopulateConvertFlagLed(flagLedProfile.IsAbsInAction);
                        flagLedModel.IsDrsAllowed = PopulateConvertFlagLed(flagLedProfile.IsDrsAllowed);
                        flagLedModel.IsDrsInAction = PopulateConvertFlagLed(flagLedProfile.IsDrsInAction);
                        flagLedModel.IsP2PActive = PopulateConvertFlagLed(flagLedProfile.IsP2PActive);
                        flagLedModel.IsP2PAvailable = PopulateConvertFlagLed(flagLedProfile.IsP2PAvailable);
                        flagLedModel.IsRainLights = PopulateConvertFlagLed(flagLedProfile.IsRainLights);
                        flagLedModel.IsFlashinglights = PopulateConvertFlagLed(flagLedProfile.IsFlashinglights);
                        flagLedModel.IsLightsOn = PopulateConvertFlagLed(flagLedProfile.IsLightsOn);
                        flagLedModel.IsDirectionLightsLeft = PopulateConvertFlagLed(flagLedProfile.IsDirectionLightsLeft);
                        flagLedModel.IsDirectionLightsRight = PopulateConvertFlagLed(flagLedProfile.IsDirectionLightsRight);
                        flagLedModel.IsFlagGreen = PopulateConvertFlagLed(flagLedProfile.IsFlagGreen);
                        flagLedModel.IsFlagYellow = PopulateConvertFlagLed(flagLedProfile.IsFlagYellow);
                        flagLedModel.IsFlagRed = PopulateConvertFlagLed(flagLedProfile.IsFlagRed);
                        flagLedModel.IsFlagBlue = PopulateConvertFlagLed(flagLedProfile.IsFlagBlue);
                        flagLedModel.IsFlagWhite = PopulateConvertFlagLed(flagLedProfile.IsFlagWhite);
                        flagLedModel.IsFlagOrange = PopulateConvertFlagLed(flagLedProfile.IsFlagOrange);
                        PublishFlagLEDEvent(flagLedModel);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Logs only the bare message, as PopulateLEDValues does.
                LOGGER.Trace(LOG_LEVEL.ERROR, ex.Message.ToString());
            }
        }
        /// <summary>
        /// Builds a Model.FlagLed from a feature FlagLed by copying IsActive and Interval and
        /// rebuilding the strip through PopulateLedColorStrip.
        /// </summary>
        private Model.FlagLed PopulateConvertFlagLed(Features.Feature_FlagLed.FlagLed source)
        {
            return new Model.FlagLed(0)
            {
                IsActive = source.IsActive,
                Interval = source.Interval,
                ColorStrip = PopulateLedColorStrip(source.ColorStrip),
            };
        }
        /// <summary>
        /// Copies a strip by count. A new LedColorStrip is built from the source count, and each
        /// slot gets a new LedColor carrying only ColorIndex. The indexing requires the new strip
        /// to already hold Colors.Count entries; otherwise the assignment throws into the calling
        /// populate method's catch. An empty source gives an empty strip. Colours with ColorIndex
        /// 4, 1, 7 give three new entries with 4, 1, 7 in the same order.
        /// </summary>
        private LedColorStrip PopulateLedColorStrip(LedColorStrip source)
        {
            LedColorStrip stripCopy = new(source.Colors.Count);
            for (int i = 0; i < source.Colors.Count; i++)
            {
                stripCopy.Colors[i] = new LedColor(0)
                {
                    ColorIndex = source.Colors[i].ColorIndex
                };
            }
            return stripCopy;
        }

        /// <summary>
        /// Works as the reverse of PopulateLEDValues for the display LED. Each int priority is cast
        /// to LED_PRIORITY_LEVEL, undoing the (int) cast there, so a value read there and sent back
        /// unchanged lands on the same enum member. The cast itself accepts any integer. After the
        /// write-back, view-model push and save, the caller's model is published.
        /// </summary>
        public void SetDisplayLED(LEDModel ledModel)
        {
            try
            {
                if (ledModel != null)
                {
                    FeaturePropertyAggregation featurePropertyAggregation = PCThreadDeviceWheelMain._FanalabProfileHandler.FeaturePropertyGet();
                    DisplayLedProfile displayLedCopy = featurePropertyAggregation.DisplayLedCopyGet;

                    displayLedCopy.Speed.Prio = (LED_PRIORITY_LEVEL)ledModel.Speed;
                    displayLedCopy.iRPM.Prio = (LED_PRIORITY_LEVEL)ledModel.IRPM;
                    displayLedCopy.Fuel_I.Prio = (LED_PRIORITY_LEVEL)ledModel.Fuel_I;
                    displayLedCopy.Gear.Prio = (LED_PRIORITY_LEVEL)ledModel.Gear;
                    displayLedCopy.TCGraphics.Prio = (LED_PRIORITY_LEVEL)ledModel.TCGraphics;
                    displayLedCopy.IsTcInAction.Prio = (LED_PRIORITY_LEVEL)ledModel.IsTcInAction;
                    displayLedCopy.ABSGraphics.Prio = (LED_PRIORITY_LEVEL)ledModel.ABSGraphics;
                    displayLedCopy.IsAbsInAction.Prio = (LED_PRIORITY_LEVEL)ledModel.IsAbsInAction;
                    displayLedCopy.EngineMap.Prio = (LED_PRIORITY_LEVEL)ledModel.EngineMap;
                    displayLedCopy.IsDrsAllowed.Prio = (LED_PRIORITY_LEVEL)ledModel.IsDrsAllowed;
                    displayLedCopy.IsPitLimiterOn.Prio = (LED_PRIORITY_LEVEL)ledModel.IsPitLimiterOn;
                    displayLedCopy.IsInPitLedDisplay.Prio = (LED_PRIORITY_LEVEL)ledModel.IsInPitLedDisplay;
                    displayLedCopy.LapNumber.Prio = (LED_PRIORITY_LEVEL)ledModel.LapNumber;
                    displayLedCopy.Position.Prio = (LED_PRIORITY_LEVEL)ledModel.Position;
                    displayLedCopy.Sector.Prio = (LED_PRIORITY_LEVEL)ledModel.Sector;
                    displayLedCopy.iERS.Prio = (LED_PRIORITY_LEVEL)ledModel.IERS;
                    displayLedCopy.iBrakeBias.Prio = (LED_PRIORITY_LEVEL)ledModel.IBrakeBias;
                    displayLedCopy.IsEnabled = ledModel.IsEnabled;
                    // ShiftBracketsItem is replaced by whatever PrivateShiftBracketsFromModel
                    // returns; it receives both the model's brackets and the profile's current
                    // item.
                    displayLedCopy.ShiftBracketsItem = PrivateShiftBracketsFromModel(ledModel.ShiftBrackets, displayLedCopy.ShiftBracketsItem);

                    featurePropertyAggregation.DisplayLedCopySet = displayLedCopy;

                    // As in SetFFBValues, a null Instance throws here after the write-back,
                    // skipping the save and the publish.
                    PCThreadDeviceWheelMain.Instance._ViewModelDisplayLed.SetPropertyDisplayLedController(displayLedCopy);

                    featurePropertyAggregation = PCThreadDeviceWheelMain._FanalabProfileHandler.FeaturePropertyGet();
                    this.CreateSettingPath(featurePropertyAggregation);
                    // Publishes the ledModel passed in, not the led field; led keeps its previous
                    // contents until the next PopulateLEDValues.
                    PublishDisplayLEDEvent(ledModel);
                }

            }
            catch (System.Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "SetDisplayLED Failed! " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Copies the rev LED wheel settings into the display LED profile through
        /// PCViewModelRevLEDModelConverter.SyncWithRevLedPropertys, then stores, shows, saves,
        /// refreshes led and publishes. Unlike the Set methods, it takes no input and works only on
        /// what the handler already holds.
        /// </summary>
        public void SyncDisplayLEDWithRevLED()
        {
            try
            {
                // Both profiles are read from this one aggregation object.
                FeaturePropertyAggregation featurePropertyAggregation = PCThreadDeviceWheelMain._FanalabProfileHandler.FeaturePropertyGet();
                DisplayLedProfile displayLedProfileSync = featurePropertyAggregation.DisplayLedCopyGet;
                RevLedProfile revLEDWheel = featurePropertyAggregation.RevLedWheelCopyGet;

                // Both copies must be present; if either is null, an error is logged and the
                // method returns before anything is written or saved.
                if (displayLedProfileSync == null || revLEDWheel == null)
                {
                    LOGGER.Trace(LOG_LEVEL.ERROR, "SyncDisplayLEDWithRevLED: no display or rev LED profile to sync");
                    return;
                }

                // Sync
                displayLedProfileSync = PCViewModelRevLEDModelConverter.SyncWithRevLedPropertys(displayLedProfileSync, revLEDWheel);
                // The synced result replaces the display profile only, and RevLedWheelCopyGet is
                // left as it was read.
                featurePropertyAggregation.DisplayLedCopySet = displayLedProfileSync;

                PCThreadDeviceWheelMain.Instance._ViewModelDisplayLed.SetPropertyDisplayLedController(displayLedProfileSync);

                // Write to file and update UI
                featurePropertyAggregation = PCThreadDeviceWheelMain._FanalabProfileHandler.FeaturePropertyGet();
                this.CreateSettingPath(featurePropertyAggregation);
                // PopulateLEDValues rebuilds led from the display profile just written and
                // publishes it itself when the wheel reports a display LED. In that case two
                // display events go out carrying the same led object. Without a display LED, only
                // the publish below runs, carrying led as it was before, or a new empty LEDModel
                // if led was null.
                PopulateLEDValues();
                PublishDisplayLEDEvent(led);
            }
            catch (System.Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "SyncDisplayLEDWithRevLED error " + ex.Message.ToString());
            }
        }
    }
}
