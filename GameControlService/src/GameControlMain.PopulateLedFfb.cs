/*
 * Moves wheel settings in both directions between the device layer's active profile and this
 * service's own models. Each Populate method first checks that the device singleton exists. It
 * then asks which LED groups the wheel has, copies the matching profile section field by field
 * into a model held in a field of this partial class, and publishes that model. The two Set
 * methods run the other way: they write an incoming model into the profile copy, hand the edited
 * section to the matching view model, re-read the profile and pass it to CreateSettingPath. Every
 * method catches its own exceptions, so any failure stops that method before it publishes or
 * saves.
 */
using DalviDex;
using GameControlService.Features;
using GameControlService.Model;
using LogHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;

namespace GameControlService
{
    public partial class GameControlMain
    {
        /// <summary>
        /// Returns at once, because the copy and the publish run inside a task started with
        /// Task.Factory.StartNew. The method returns void, so callers cannot wait for it, and a
        /// failure is only logged from inside the task.
        /// </summary>
        public void PopulateFFBValues()
        {
            Task.Factory.StartNew(() =>
            {
                lock (dynamicFFBLock)
                try
                {
                    // The model is created on the first call only. Later calls overwrite the
                    // fields of this same instance instead of building a new one.
                    if(dynamicFFBModel == null)
                    {
                        dynamicFFBModel = new DynamicFFBModel();
                    }
                    // This is an alias of the field, not a copy, so the publish below sends the
                    // very object these assignments fill.
                    DynamicFFBModel clsDynamicFFBModel = dynamicFFBModel;
                    // When there is no device singleton, nothing is read or published and nothing
                    // is logged.
                    if (PCThreadDeviceWheelMain.Instance != null)
                    {
                        // Reads through the FFB view model's own profile handler, not through the
                        // static handler that the LED methods and SetFFBValues use.
                        FeaturePropertyDynamicFFB propertyScreen = PCThreadDeviceWheelMain.Instance._ViewModelFFB._ProfileHandler.FeaturePropertyGet().DynamicFFBCopyGet;
                        clsDynamicFFBModel.SpeedDampingEnabled = propertyScreen.SpeedDamping.SpeedDampingEnabled;
                        clsDynamicFFBModel.SpeedThreshholdMax = propertyScreen.SpeedDamping.SpeedThreshholdMax;
                        clsDynamicFFBModel.SpeedThreshhold = propertyScreen.SpeedDamping.SpeedThreshhold;
                        clsDynamicFFBModel.WheelAngleRange = propertyScreen.SpeedDamping.WheelAngleRange;
                        clsDynamicFFBModel.DamperStrength = propertyScreen.SpeedDamping.DamperStrength;
                        // Both damping groups have a DamperStrength. The reverse-damping value
                        // goes to ReverseDamperStrength so that the flat model keeps the two
                        // values apart.
                        clsDynamicFFBModel.ReverseDamperStrength = propertyScreen.ReverseDamping.DamperStrength;
                        clsDynamicFFBModel.ReverseDampingEnabled = propertyScreen.ReverseDamping.ReverseDampingEnabled;
                        clsDynamicFFBModel.FadeIntesity = propertyScreen.ReverseDamping.FadeIntesity;
                        PublishDynamicFFBEvent(dynamicFFBModel);
                    }
                }
                catch (Exception ex)
                {
                    // Only the exception message is logged, with no stack trace. Calling ToString
                    // on the message string returns it unchanged.
                    LOGGER.Trace(LOG_LEVEL.ERROR, $"{ex.Message.ToString()}");
                }
            });
        }

        /// <summary>
        /// Runs synchronously on the caller's thread, unlike PopulateFFBValues, and fills the led
        /// field that SetDisplayLED never touches.
        /// </summary>
        public void PopulateLEDValues()
        {
            try
            {
                // Created on the first call only; later calls refill this same instance.
                if(led == null)
                {
                    led = new LEDModel();
                }
                if (PCThreadDeviceWheelMain.Instance!= null)
                {
                    // All five out flags come from this one call, but this method acts only on the
                    // display-LED flag.
                    PCThreadDeviceWheelMain.Instance.HasSteeringWheelLEDs(
                out bool deviceHasDisplayLEDs,
                out bool deviceHasRevLEDs,
                out bool deviceHasButtonLEDs,
                out bool deviceHasFlagLEDs,
                out bool deviceHasRimLeds);
                    // On a wheel without display LEDs, led keeps whatever it held before and
                    // nothing is published.
                    if (deviceHasDisplayLEDs)
                    {
                        DisplayLedProfile source = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet().DisplayLedCopyGet;
                        // Each Prio is an enum value cast to its underlying integer. SetDisplayLED
                        // casts these integers back to LED_PRIORITY_LEVEL, so both directions rely
                        // on the enum's numeric values staying the same.
                        led.Speed = (int)source.Speed.Prio;
                        led.Position = (int)source.Position.Prio;
                        led.TCGraphics = (int)source.TCGraphics.Prio;
                        led.ABSGraphics = (int)source.ABSGraphics.Prio;
                        led.LapNumber = (int)source.LapNumber.Prio;
                        led.EngineMap = (int)source.EngineMap.Prio;
                        led.Fuel_I = (int)source.Fuel_I.Prio;
                        led.Gear = (int)source.Gear.Prio;
                        led.IRPM = (int)source.iRPM.Prio;
                        led.IsTcInAction = (int)source.IsTcInAction.Prio;
                        led.IsAbsInAction = (int)source.IsAbsInAction.Prio;
                        led.IsDrsAllowed = (int)source.IsDrsAllowed.Prio;
                        led.IsPitLimiterOn = (int)source.IsPitLimiterOn.Prio;
                        led.IsInPitLedDisplay = (int)source.IsInPitLedDisplay.Prio;
                        led.IERS = (int)source.iERS.Prio;
                        led.IBrakeBias = (int)source.iBrakeBias.Prio;
                        led.Sector = (int)source.Sector.Prio;
                        led.IsEnabled = source.IsEnabled;
                        led.IsSupported = source.IsSupported;
                        // The shift brackets are rebuilt as new model objects on every call. If
                        // either gear list is null, Select throws after the scalar fields above
                        // have already been written, so led is left partly updated and is not
                        // published.
                        led.ShiftBrackets = new LEDModel.DisplayLedShiftBrackets
                        {
                            IsRawEnabled = source.ShiftBracketsItem.IsRawEnabled,
                            IsPerGearMode = source.ShiftBracketsItem.IsPerGearMode,
                            GearDefault = new LEDModel.ShiftBracketsGearItem()
                            {
                                FlashPercentage = source.ShiftBracketsItem.GearDefault.FlashPercentage,
                                FlashRaw = source.ShiftBracketsItem.GearDefault.FlashRaw,
                            },
                            GearsForward = source.ShiftBracketsItem.GearsForward.Select(gf => new LEDModel.ShiftBracketsGearItem
                            {
                                FlashPercentage = gf.FlashPercentage,
                                FlashRaw = gf.FlashRaw,
                            }).ToList(),
                            GearsBackward = source.ShiftBracketsItem.GearsBackward.Select(gb => new LEDModel.ShiftBracketsGearItem
                            {
                                FlashPercentage = gb.FlashPercentage,
                                FlashRaw = gb.FlashRaw,
                            }).ToList(),
                            MinRPMUI = source.ShiftBracketsItem.MinRPMUI,
                            MaxRPMUI = source.ShiftBracketsItem.MaxRPMUI,
                        };
                        // Reached only after the whole model is filled, so any exception above
                        // prevents publication.
                        PublishDisplayLEDEvent(led);
                    }
                }

            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, $"{ex.Message.ToString()}");
            }
        }

        public void PopulateButtonLEDValues()
        {
            try
            {
                // Created on the first call only; later calls refill this same instance.
                if(btnLedModel == null)
                {
                    btnLedModel = new ButtonLedModel();
                }

                if (PCThreadDeviceWheelMain.Instance != null)
                {
                    PCThreadDeviceWheelMain.Instance.HasSteeringWheelLEDs(
                out bool deviceHasDisplayLEDs,
                out bool deviceHasRevLEDs,
                out bool deviceHasButtonLEDs,
                out bool deviceHasFlagLEDs,
                out bool deviceHasRimLeds);

                    // Only the button-LED flag is consulted, even though all five flags are
                    // fetched.
                    if (deviceHasButtonLEDs)
                    {
                        // The button-LED section is fetched fresh from the static profile handler
                        // on every call.
                        Feature_ButtonLed.FPButtonLedProfile buttonLedProfile = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet().ButtonLedProfileCopyGet;
                        btnLedModel.MinRawRevLed = buttonLedProfile.MinRawRevLed;
                        btnLedModel.MaxRawRevLed = buttonLedProfile.MaxRawRevLed;
                        btnLedModel.RawModeEnabled = buttonLedProfile.RawModeEnabled;
                        btnLedModel.Enabled = buttonLedProfile.Enabled;
                        btnLedModel.LastUsed = buttonLedProfile.LastUsed;
                        // Each of the three per-wheel lists goes through DeepCopyButtonLeds, so a
                        // null list in the profile becomes an empty list in the published model,
                        // never null.
                        btnLedModel.ButtonLedsBMW = DeepCopyButtonLeds(buttonLedProfile.ButtonLedsBMW);
                        btnLedModel.ButtonLedsBMR = DeepCopyButtonLeds(buttonLedProfile.ButtonLedsBMR);
                        btnLedModel.ButtonLedsGTSWX = DeepCopyButtonLeds(buttonLedProfile.ButtonLedsGTSWX);
                        PublishButtonLEDEvent(btnLedModel);
                    }
}
                else
                {
                    // This is the only Populate method that logs when the device singleton is
                    // missing; the others return silently.
                    LOGGER.Trace(LOG_LEVEL.INFO, "PCThreadDeviceWheelMain.Instance is null.");
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PopulateButtonLEDValues Failed! " + ex.Message);
            }
        }

        /// <summary>
        /// Builds a new list of new objects, so the returned list never holds the profile's own LED
        /// or colour objects. A null source and an empty source both give an empty list. If any
        /// nested member of an item is null (ConstantColor, Telemetry, one of its three priority
        /// items, or RPM), a NullReferenceException propagates to the caller's catch and nothing is
        /// published.
        /// </summary>
        private List<FPButtonLed> DeepCopyButtonLeds(List<Feature_ButtonLed.FPButtonLed> source)
        {
            if (source == null)
            {
                return new List<FPButtonLed>();
            }

            List<FPButtonLed> destination = new List<FPButtonLed>();

            foreach (var buttonLed in source)
            {
                // The source colour property is spelled Brigthness and maps to Brightness.
                // Telemetry colours are read from LedColor on the source but written to Color on
                // the copy.
                var copiedButtonLed = new FPButtonLed
                {
                    ConstantColor = new FPButtonLedColor
                    {
                        Red = buttonLed.ConstantColor.Red,
                        Green = buttonLed.ConstantColor.Green,
                        Blue = buttonLed.ConstantColor.Blue,
                        Brightness = buttonLed.ConstantColor.Brigthness,
                    },
                    Telemetry = new FPButtonTelemetry()
                    {
                        LowPrio = new FPBButtonTelemetryItem()
                        {
                            Channel = buttonLed.Telemetry.LowPrio.Channel,
                            Color = new FPButtonLedColor()
                            {
                                Red = buttonLed.Telemetry.LowPrio.LedColor.Red,
                                Green = buttonLed.Telemetry.LowPrio.LedColor.Green,
                                Blue = buttonLed.Telemetry.LowPrio.LedColor.Blue,
                                Brightness = buttonLed.Telemetry.LowPrio.LedColor.Brigthness,
                            }
                        },
                        MedPrio = new FPBButtonTelemetryItem
                        {
                            Channel = buttonLed.Telemetry.MedPrio.Channel,
                            Color = new FPButtonLedColor
                            {
                                Red = buttonLed.Telemetry.MedPrio.LedColor.Red,
                                Green = buttonLed.Telemetry.MedPrio.LedColor.Green,
                                Blue = buttonLed.Telemetry.MedPrio.LedColor.Blue,
                                Brightness = buttonLed.Telemetry.MedPrio.LedColor.Brigthness,
                            },
                        },
                        HighPrio = new FPBButtonTelemetryItem
                        {
                            Channel = buttonLed.Telemetry.HighPrio.Channel,
                            Color = new FPButtonLedColor
                            {
                                Red = buttonLed.Telemetry.HighPrio.LedColor.Red,
                                Green = buttonLed.Telemetry.HighPrio.LedColor.Green,
                                Blue = buttonLed.Telemetry.HighPrio.LedColor.Blue,
                                Brightness = buttonLed.Telemetry.HighPrio.LedColor.Brigthness,
                            },
                        },
                    },
                    RPM = new FPButtonLedRPM
                    {
                        RawThreshhold = buttonLed.RPM.RawThreshhold,
                        PrecentageThreshhold = buttonLed.RPM.PrecentageThreshhold,
                        RevLedModeEnabled = buttonLed.RPM.RevLedModeEnabled,
                        Color = new FPButtonLedColor
                        {
                            Red = buttonLed.RPM.Color.Red,
                            Green = buttonLed.RPM.Color.Green,
                            Blue = buttonLed.RPM.Color.Blue,
                            Brightness = buttonLed.RPM.Color.Brigthness,
                        },
                    },
                };
                // Items are appended in source order, so index i in the copy matches index i in
                // the profile list.
                destination.Add(copiedButtonLed);
            }
            return destination;
        }

        /// <summary>
        /// Fills the same revLedModel field as PopulateRevLEDValues, but reads the base rev-LED
        /// section. Whichever of the two methods ran last decides what the field holds.
        /// </summary>
        public void PopulateRevLEDBaseValues()
        {
            try
            {
                // This field is shared with PopulateRevLEDValues, so either method may be the one
                // that creates it.
                if(revLedModel == null)
                {
                    revLedModel = new RevLedProfileModel();
                }
                if (PCThreadDeviceWheelMain.Instance!= null)
                {
                    PCThreadDeviceWheelMain.Instance.HasSteeringWheelLEDs(
            out bool deviceHasDisplayLEDs,
            out bool deviceHasRevLEDs,
            out bool deviceHasButtonLEDs,
            out bool deviceHasFlagLEDs,
            out bool deviceHasRimLeds);

                    // Gated on the rim-LED flag, whereas PopulateRevLEDValues checks the rev-LED
                    // flag.
                    if (deviceHasRimLeds)
                    {
                        // The base section comes from RevLedBaseCopyGet, while the wheel section
                        // comes from RevLedWheelCopyGet.
                        RevLedProfile source = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet().RevLedBaseCopyGet;
                        revLedModel.Brightness = source.Brightness;
                        revLedModel.IsPitLaneEnabled = source.IsPitLaneEnabled;
                        revLedModel.IsPitLimiterEnabled = source.IsPitLimiterEnabled;
                        revLedModel.IsFlashEnabled = source.IsFlashEnabled;
                        revLedModel.PitLaneInterval = source.PitLaneInterval;
                        revLedModel.PitLimiterInterval = source.PitLimiterInterval;
                        revLedModel.FlashInterval = source.FlashInterval;
                        revLedModel.IsEnabled = source.IsEnabled;
                        revLedModel.IsSupported = source.IsSupported;
                        revLedModel.TelemetryDataListIsExpanded = source.TelemetryDataListIsExpanded;
                        revLedModel.RevLedExpanded = source.RevLedExpanded;
                        revLedModel.IsInRawMode = source.IsInRawMode;
                        revLedModel.IsPerGearMode = source.IsPerGearMode;
                        revLedModel.MinRPMUI = source.MinRPMUI;
                        revLedModel.MaxRPMUI = source.MaxRPMUI;
                        // The source spells ColorPerecentage, which maps to ColorPercentage. Each
                        // call assigns a freshly built list, so a list object published earlier is
                        // not modified by this method.
                        revLedModel.RevLedGearsForward = source.RevLedGearsForward.Select(g => new RevLedProfileModel.RevLedGearProfile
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
                        // The default gear profile is a new object on every call. If
                        // RevLedGearDefault is null, this throws after the forward gears have
                        // already been replaced, and the model is not published.
                        revLedModel.RevLedGearDefault = new RevLedProfileModel.RevLedGearProfile
                        {
                            ColorRaw = source.RevLedGearDefault.ColorRaw,
                            ColorPercentage = source.RevLedGearDefault.ColorPerecentage,
                            RPMRawThreshold = source.RevLedGearDefault.RPMRawThreshold,
                            RPMPercentageThreshold = source.RevLedGearDefault.RPMPercentageThreshold,
                            RPMFlashRawThreshold = source.RevLedGearDefault.RPMFlashRawThreshold,
                            RPMFlashPercentageThreshold = source.RevLedGearDefault.RPMFlashPercentageThreshold,
                            PeriodFlashRaw = source.RevLedGearDefault.PeriodFlashRaw,
                            PeriodFlashPercentage = source.RevLedGearDefault.PeriodFlashPercentage,
                            Brightness = source.RevLedGearDefault.Brightness,
                        };
                        revLedModel.RevLedGearsBackward = source.RevLedGearsBackward.Select(g => new RevLedProfileModel.RevLedGearProfile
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
                        // The colour strips are assigned directly, without the per-element rebuild
                        // that PopulateLedColorStrip does for the flag LEDs.
                        revLedModel.PitLaneColorStrip = source.PitLaneColorStrip;
                        revLedModel.PitLimiterColorStrip = source.PitLimiterColorStrip;
                        revLedModel.FlashColorStrip = source.FlashColorStrip;
                        PublishRevLEDBaseEvent(revLedModel);
                    }
                }

            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PopulateRevLEDBaseValues Failed! " + ex.Message);
            }
        }

        /// <summary>
        /// Performs the same copy as PopulateRevLEDBaseValues, but from the wheel rev-LED section,
        /// gated on the rev-LED flag, and published through PublishRevLEDEvent.
        /// </summary>
        public void PopulateRevLEDValues()
        {
            try
            {
                // Created here only if neither rev-LED method has run yet.
                if(revLedModel == null)
                {
                    revLedModel = new RevLedProfileModel();
                }
                if (PCThreadDeviceWheelMain.Instance!= null)
                {
                    PCThreadDeviceWheelMain.Instance.HasSteeringWheelLEDs(
                out bool deviceHasDisplayLEDs,
                out bool deviceHasRevLEDs,
                out bool deviceHasButtonLEDs,
                out bool deviceHasFlagLEDs,
                out bool deviceHasRimLeds);

                    if (deviceHasRevLEDs)
                    {
                        RevLedProfile revLedProfileModelChanged = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet().RevLedWheelCopyGet;
                        revLedModel.Brightness = revLedProfileModelChanged.Brightness;
                        revLedModel.IsPitLaneEnabled = revLedProfileModelChanged.IsPitLaneEnabled;
                        revLedModel.IsPitLimiterEnabled = revLedProfileModelChanged.IsPitLimiterEnabled;
                        revLedModel.IsFlashEnabled = revLedProfileModelChanged.IsFlashEnabled;
                        revLedModel.PitLaneInterval = revLedProfileModelChanged.PitLaneInterval;
                        revLedModel.PitLimiterInterval = revLedProfileModelChanged.PitLimiterInterval;
                        revLedModel.FlashInterval = revLedProfileModelChanged.FlashInterval;
                        revLedModel.IsEnabled = revLedProfileModelChanged.IsEnabled;
                        revLedModel.IsSupported = revLedProfileModelChanged.IsSupported;
                        revLedModel.TelemetryDataListIsExpanded = revLedProfileModelChanged.TelemetryDataListIsExpanded;
                        revLedModel.RevLedExpanded = revLedProfileModelChanged.RevLedExpanded;
                        revLedModel.IsInRawMode = revLedProfileModelChanged.IsInRawMode;
                        revLedModel.IsPerGearMode = revLedProfileModelChanged.IsPerGearMode;
                        revLedModel.MinRPMUI = revLedProfileModelChanged.MinRPMUI;
                        revLedModel.MaxRPMUI = revLedProfileModelChanged.MaxRPMUI;

                        revLedModel.RevLedGearsForward = revLedProfileModelChanged.RevLedGearsForward.Select(g => new RevLedProfileModel.RevLedGearProfile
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
                            ColorRaw = revLedProfileModelChanged.RevLedGearDefault.ColorRaw,
                            ColorPercentage = revLedProfileModelChanged.RevLedGearDefault.ColorPerecentage,
                            RPMRawThreshold = revLedProfileModelChanged.RevLedGearDefault.RPMRawThreshold,
                            RPMPercentageThreshold = revLedProfileModelChanged.RevLedGearDefault.RPMPercentageThreshold,
                            RPMFlashRawThreshold = revLedProfileModelChanged.RevLedGearDefault.RPMFlashRawThreshold,
                            RPMFlashPercentageThreshold = revLedProfileModelChanged.RevLedGearDefault.RPMFlashPercentageThreshold,
                            PeriodFlashRaw = revLedProfileModelChanged.RevLedGearDefault.PeriodFlashRaw,
                            PeriodFlashPercentage = revLedProfileModelChanged.RevLedGearDefault.PeriodFlashPercentage,
                            Brightness = revLedProfileModelChanged.RevLedGearDefault.Brightness,
                        };

                        revLedModel.RevLedGearsBackward = revLedProfileModelChanged.RevLedGearsBackward.Select(g => new RevLedProfileModel.RevLedGearProfile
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

                        revLedModel.PitLaneColorStrip = revLedProfileModelChanged.PitLaneColorStrip;
                        revLedModel.PitLimiterColorStrip = revLedProfileModelChanged.PitLimiterColorStrip;
                        revLedModel.FlashColorStrip = revLedProfileModelChanged.FlashColorStrip;
                        PublishRevLEDEvent(revLedModel);
                    }
                }

            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PopulateRevLEDValues Failed! " + ex.Message);
            }
        }

        /// <summary>
        /// The parameter has the same name as the field, so inside this method dynamicFFBModel
        /// always means the argument; the field is neither read nor changed. A null argument makes
        /// the method do nothing.
        /// </summary>
        public void SetFFBValues(DynamicFFBModel dynamicFFBModel)
        {
            try
            {
                if (dynamicFFBModel !=null)
                {
                    // The section is read once from the static profile handler, edited in place,
                    // and then assigned back through DynamicFFBCopySet.
                    var profileCopy = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet();
                    FeaturePropertyDynamicFFB copyFFBData = profileCopy.DynamicFFBCopyGet;
                    copyFFBData.SpeedDamping.SpeedDampingEnabled = dynamicFFBModel.SpeedDampingEnabled;
                    copyFFBData.SpeedDamping.SpeedThreshholdMax = dynamicFFBModel.SpeedThreshholdMax;
                    copyFFBData.SpeedDamping.SpeedThreshhold = dynamicFFBModel.SpeedThreshhold;
                    copyFFBData.SpeedDamping.WheelAngleRange = dynamicFFBModel.WheelAngleRange;
                    copyFFBData.SpeedDamping.DamperStrength = dynamicFFBModel.DamperStrength;
                    // ReverseDamperStrength goes back to ReverseDamping.DamperStrength, the
                    // reverse of the mapping in PopulateFFBValues.
                    copyFFBData.ReverseDamping.DamperStrength = dynamicFFBModel.ReverseDamperStrength;
                    copyFFBData.ReverseDamping.ReverseDampingEnabled = dynamicFFBModel.ReverseDampingEnabled;
                    copyFFBData.ReverseDamping.FadeIntesity = dynamicFFBModel.FadeIntesity;
                    // Writes the edited section back into the profile copy before the view model
                    // receives it.
                    profileCopy.DynamicFFBCopySet = copyFFBData;
                    //SetValues
                    PCThreadDeviceWheelMain.Instance._ViewModelFFB.SetPropertys(copyFFBData);
                    // The profile is re-read after the view model call instead of reusing the
                    // earlier reference, so CreateSettingPath receives the profile as it stands
                    // once SetPropertys has run.
                    profileCopy = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet();
                    CreateSettingPath(profileCopy);
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "SetFFBValues Failed! " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Copies the scalar flag-LED settings and converts each of the 21 flag entries through
        /// PopulateConvertFlagLed before publishing.
        /// </summary>
        public void PopulateFlagLedValues()
        {
            try
            {
                // Created on the first call only; later calls refill this same instance.
                if(flagLedModel == null)
                {
                    flagLedModel = new FlagLedModel();
                }
                if(PCThreadDeviceWheelMain.Instance != null)
                {
                    PCThreadDeviceWheelMain.Instance.HasSteeringWheelLEDs(
                out bool deviceHasDisplayLEDs,
                out bool deviceHasRevLEDs,
                out bool deviceHasButtonLEDs,
                out bool deviceHasFlagLEDs,
                out bool deviceHasRimLeds);
                    // Only the flag-LED flag is used here.
                    if (deviceHasFlagLEDs)
                    {
                        Feature_FlagLed.FlagLedsProfile flagLedsProfile = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet().FlagLedCopyGet;
                        flagLedModel.IsEnabled = flagLedsProfile.IsEnabled;
                        flagLedModel.TelemetryDataListIsExpanded = flagLedsProfile.TelemetryDataListIsExpanded;
                        flagLedModel.IsColorSettable = flagLedsProfile.IsColorSettable;
                        flagLedModel.Brightness = flagLedsProfile.Brightness;
                        // Each entry gets a new FlagLed with a rebuilt colour strip. A null entry
                        // throws and stops the method before publishing, with the earlier entries
                        // already overwritten.
                        flagLedModel.IsInPit = PopulateConvertFlagLed(flagLedsProfile.IsInPit);
                        flagLedModel.IsPitLimiterOn = PopulateConvertFlagLed(flagLedsProfile.IsPitLimiterOn);
                        flagLedModel.WheelSpin = PopulateConvertFlagLed(flagLedsProfile.WheelSpin);
                        flagLedModel.WheelLock = PopulateConvertFlagLed(flagLedsProfile.WheelLock);
                        flagLedModel.IsTCInAction = PopulateConvertFlagLed(flagLedsProfile.IsTCInAction);
                        flagLedModel.IsAbsInAction = PopulateConvertFlagLed(flagLedsProfile.IsAbsInAction);
                        flagLedModel.IsDrsAllowed = PopulateConvertFlagLed(flagLedsProfile.IsDrsAllowed);
                        flagLedModel.IsDrsInAction = PopulateConvertFlagLed(flagLedsProfile.IsDrsInAction);
                        flagLedModel.IsP2PActive = PopulateConvertFlagLed(flagLedsProfile.IsP2PActive);
                        flagLedModel.IsP2PAvailable = PopulateConvertFlagLed(flagLedsProfile.IsP2PAvailable);
                        flagLedModel.IsRainLights = PopulateConvertFlagLed(flagLedsProfile.IsRainLights);
                        flagLedModel.IsFlashinglights = PopulateConvertFlagLed(flagLedsProfile.IsFlashinglights);
                        flagLedModel.IsLightsOn = PopulateConvertFlagLed(flagLedsProfile.IsLightsOn);
                        flagLedModel.IsDirectionLightsLeft = PopulateConvertFlagLed(flagLedsProfile.IsDirectionLightsLeft);
                        flagLedModel.IsDirectionLightsRight = PopulateConvertFlagLed(flagLedsProfile.IsDirectionLightsRight);
                        flagLedModel.IsFlagGreen = PopulateConvertFlagLed(flagLedsProfile.IsFlagGreen);
                        flagLedModel.IsFlagYellow = PopulateConvertFlagLed(flagLedsProfile.IsFlagYellow);
                        flagLedModel.IsFlagRed = PopulateConvertFlagLed(flagLedsProfile.IsFlagRed);
                        flagLedModel.IsFlagBlue = PopulateConvertFlagLed(flagLedsProfile.IsFlagBlue);
                        flagLedModel.IsFlagWhite = PopulateConvertFlagLed(flagLedsProfile.IsFlagWhite);
                        flagLedModel.IsFlagOrange = PopulateConvertFlagLed(flagLedsProfile.IsFlagOrange);
                        PublishFlagLEDEvent(flagLedModel);
                    }
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, $"{ex.Message.ToString()}");
            }
        }

        /// <summary>
        /// Converts one profile flag entry: IsActive and Interval are copied and the colour strip
        /// is rebuilt. Any other member keeps the value the constructor gave it. A null source
        /// throws a NullReferenceException.
        /// </summary>
        private FlagLed PopulateConvertFlagLed(Feature_FlagLed.FlagLed source)
        {
            return new FlagLed(0)
            {
                IsActive = source.IsActive,
                Interval = source.Interval,
                ColorStrip = PopulateLedColorStrip(source.ColorStrip)
            };
        }
        /// <summary>
        /// Copies only ColorIndex into a fresh LedColor for each slot. Elements are assigned by
        /// index, so the method relies on the new strip's Colors having at least
        /// source.Colors.Count entries. Example: for a source with 3 colours, the target is built
        /// with 3, and Colors[0], Colors[1] and Colors[2] each get a new LedColor(0) carrying the
        /// matching source ColorIndex. With an empty source the loop never runs.
        /// </summary>
        private LedColorStrip PopulateLedColorStrip(LedColorStrip source)
        {
            LedColorStrip target = new LedColorStrip(source.Colors.Count);
            for (int i = 0; i < source.Colors.Count; i++)
            {
                
                target.Colors[i] = new LedColor(0)
                {
                    ColorIndex = source.Colors[i].ColorIndex
                };
            }
            return target;
        }

        /// <summary>
        /// Applies an incoming display-LED model to the profile, pushes it to the display-LED view
        /// model and re-reads the profile for CreateSettingPath. It then republishes the caller's
        /// own model object, not one re-read from the profile.
        /// </summary>
        public  void  SetDisplayLED(LEDModel ledModel)
        {
            try
            {
                if(ledModel != null)
                {
                    var profileCopy = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet();
                    DisplayLedProfile displayLedProperties = profileCopy.DisplayLedCopyGet;
                    // Each integer is cast to LED_PRIORITY_LEVEL. A C# enum cast does not check
                    // that the value is a defined member, so any integer is stored as given.
                    displayLedProperties.Speed.Prio = (LED_PRIORITY_LEVEL)ledModel.Speed;
                    displayLedProperties.iRPM.Prio = (LED_PRIORITY_LEVEL)ledModel.IRPM;
                    displayLedProperties.Fuel_I.Prio = (LED_PRIORITY_LEVEL)ledModel.Fuel_I;
                    displayLedProperties.Gear.Prio = (LED_PRIORITY_LEVEL)ledModel.Gear;
                    displayLedProperties.TCGraphics.Prio = (LED_PRIORITY_LEVEL)ledModel.TCGraphics;
                    displayLedProperties.IsTcInAction.Prio = (LED_PRIORITY_LEVEL)ledModel.IsTcInAction;
                    displayLedProperties.ABSGraphics.Prio = (LED_PRIORITY_LEVEL)ledModel.ABSGraphics;
                    displayLedProperties.IsAbsInAction.Prio = (LED_PRIORITY_LEVEL)ledModel.IsAbsInAction;
                    displayLedProperties.EngineMap.Prio = (LED_PRIORITY_LEVEL)ledModel.EngineMap;
                    displayLedProperties.IsDrsAllowed.Prio = (LED_PRIORITY_LEVEL)ledModel.IsDrsAllowed;
                    displayLedProperties.IsPitLimiterOn.Prio = (LED_PRIORITY_LEVEL)ledModel.IsPitLimiterOn;
                    displayLedProperties.IsInPitLedDisplay.Prio = (LED_PRIORITY_LEVEL)ledModel.IsInPitLedDisplay;
                    displayLedProperties.LapNumber.Prio = (LED_PRIORITY_LEVEL)ledModel.LapNumber;
                    displayLedProperties.Position.Prio = (LED_PRIORITY_LEVEL)ledModel.Position;
                    displayLedProperties.Sector.Prio = (LED_PRIORITY_LEVEL)ledModel.Sector;
                    displayLedProperties.iERS.Prio = (LED_PRIORITY_LEVEL)ledModel.IERS;
                    displayLedProperties.iBrakeBias.Prio = (LED_PRIORITY_LEVEL)ledModel.IBrakeBias;
                    displayLedProperties.IsEnabled = ledModel.IsEnabled;
                    // PrivateShiftBracketsFromModel receives both the model's brackets and the
                    // existing profile item, and its result replaces ShiftBracketsItem.
                    displayLedProperties.ShiftBracketsItem = PrivateShiftBracketsFromModel(ledModel.ShiftBrackets,displayLedProperties.ShiftBracketsItem);
                    // Stores the edited section back into the profile copy before the view model
                    // and the save step see it.
                    profileCopy.DisplayLedCopySet = displayLedProperties;
                    PCThreadDeviceWheelMain.Instance._ViewModelDisplayLed.SetPropertyDisplayLedController(displayLedProperties);
                    // Re-read after the view model call, as in SetFFBValues, so CreateSettingPath
                    // receives the profile as it stands after SetPropertyDisplayLedController.
                    profileCopy = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet();
                    CreateSettingPath(profileCopy);
                    // Reached only after the save step; an exception anywhere above skips the
                    // publish.
                    PublishDisplayLEDEvent(ledModel);
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "SetDisplayLED Failed! " + ex.Message);
            }
            
        }
       
    }
}
