/*
 * Converts a three-digit display profile into a container of keyed control-binding values for the
 * settings screen, and reads edited values back into the profile. GetControBindingContainer2
 * writes one entry per display item plus the shift-light slider entries for a chosen gear.
 * GetDisplayLedProfile reads the same keys back, and SetDisplayLedShiftBrackets stores the slider
 * values for that gear. Both directions share the string keys, so a key renamed on one side falls
 * back to defaults or error logs on the other. UpdateSliderRPMRange keeps the raw RPM slider
 * bounds around the flash point.
 */
using GameControlService.Features;
using GameControlService.Features.Feature_RevLed;
using GameControlService.Features.GameTelemetry;
using LogHelper;
using System;

namespace GameControlService
{
    internal static class PCViewModelDisplayLEDModelConverter
    {
        /// <summary>
        /// Builds one display entry whose IntValue carries the item's priority as an int, so
        /// PrivateGetLEDItem2 can cast it back. For MajorId &gt;= 0 it loads the game configuration
        /// and marks the item as lacking telemetry when Key is missing from that game's telemetry
        /// list. An unknown game returns null, which the container helpers skip. A negative MajorId
        /// skips the lookup and leaves telemetry marked as available.
        /// </summary>
        public static PCLedDisplayControlBindingValue? GetControlBindingValue2(DisplayLedItem DefaultPrioLevel, string Key, string Label, string Hint, Int32 MajorId, Int32 MinorId,
                bool IsPrio0Enabled, bool IsPrio1Enabled, bool IsPrio2Enabled, bool IsPrio3Enabled, int Order)
        {
            bool IsTelemetryAvailable = true;
            if (MajorId >= 0)
            {
                PCXmlFileGameConfig Config = new PCXmlFileGameConfig();
                Config.Initialize();
                var GameIndex = Config.GameIndexGet(MajorId, MinorId);
                if (GameIndex < 0)
                {
                    LOGGER.Trace(LOG_LEVEL.ERROR, "PCBehaviorDisplayLEDUtility::GetControlBindingValue failed! GameIndex < 0");
                    return null;
                }
                if (!Config.TelemetryListList[GameIndex].Contains(Key))
                {
                    IsTelemetryAvailable = false;
                }
            }
            // The key list holds only Key itself, and IntValue is set after construction so the
            // bound integer starts as the item's current priority.
            return new PCLedDisplayControlBindingValue(DefaultPrioLevel.Prio, Key, Label, Hint, IsTelemetryAvailable,
                IsPrio0Enabled, IsPrio1Enabled, IsPrio2Enabled, IsPrio3Enabled, new String[] { Key }, Order)
            { IntValue = (int)DefaultPrioLevel.Prio };
        }

        /// <summary>
        /// Fills Container with the display entries in a fixed order, where the counter i gives
        /// each one its position from 0 to 18. It then adds the shift-bracket values, which use
        /// order 0 and display type NONE. Keys already present are updated rather than added again.
        /// </summary>
        public static void GetControBindingContainer2(PCControlBindingValueContainer Container, DisplayLedProfile DisplayLedSettings, int Gear, string name = "ThreeDigitLed")
        {
            int i = 0;
            Int32 MajorId = DisplayLedSettings.GameMajorId;
            Int32 MinorId = DisplayLedSettings.GameMinorId;

            PrivateAdd2Container(Container, "DISPLAY_LED_ENABLED", new ControlBindingValue(DisplayLedSettings.IsEnabled, typeof(bool), "Enabled", "ThreeDigitLed", "Enable", CBVDisplayType.TOGGLE, "", "", null, i++));
            PrivateAdd2Container(Container, "DISPLAY_LED_SUPPORTED", new ControlBindingValue(DisplayLedSettings.IsSupported, typeof(bool), "Supported", "ThreeDigitLed", "Supported", CBVDisplayType.TOGGLE, "", "", null, i++));
            // The four booleans after the ids set which priority levels the item may take. For
            // example, Speed and iRPM allow only level 0, while IsDrsAllowed allows only level 1.
            PrivateAdd2Container(Container, GetControlBindingValue2(DisplayLedSettings.IsInPitLedDisplay, "IsInPitLedDisplay", "Pitlane Warning", "HintPitLane", MajorId, MinorId, false, true, true, true, i++));
            PrivateAdd2Container(Container, GetControlBindingValue2(DisplayLedSettings.IsPitLimiterOn, "IsPitLimiterOn", "Pit Limiter Warning", "Hint3DigitPitLimiter", MajorId, MinorId, false, true, true, true, i++));
            PrivateAdd2Container(Container, GetControlBindingValue2(DisplayLedSettings.Speed, "Speed", "Speed", "HintSpeed", MajorId, MinorId, true, false, false, false, i++));
            PrivateAdd2Container(Container, GetControlBindingValue2(DisplayLedSettings.iRPM, "iRPM", "RPM", "HintRpm", MajorId, MinorId, true, false, false, false, i++));
            PrivateAdd2Container(Container, GetControlBindingValue2(DisplayLedSettings.Gear, "Gear", "Gear", "HintGear", MajorId, MinorId, true, true, true, true, i++));
            PrivateAdd2Container(Container, GetControlBindingValue2(DisplayLedSettings.Position, "Position", "Position", "HintPosition", MajorId, MinorId, true, true, true, true, i++));
            PrivateAdd2Container(Container, GetControlBindingValue2(DisplayLedSettings.LapNumber, "LapNumber", "Lap Number", "HintLapNumber", MajorId, MinorId, true, true, true, true, i++));
            PrivateAdd2Container(Container, GetControlBindingValue2(DisplayLedSettings.Sector, "Sector", "Sector", "HintSector", MajorId, MinorId, false, true, true, true, i++));
            PrivateAdd2Container(Container, GetControlBindingValue2(DisplayLedSettings.Fuel_I, "Fuel_I", "Fuel", "HintFuelLiter", MajorId, MinorId, true, true, true, true, i++));
            PrivateAdd2Container(Container, GetControlBindingValue2(DisplayLedSettings.TCGraphics, "TCGraphics", "Traction Control Setting", "HintTCSetting", MajorId, MinorId, true, true, true, true, i++));
            PrivateAdd2Container(Container, GetControlBindingValue2(DisplayLedSettings.IsTcInAction, "IsTcInAction", "Traction Control Operating", "HintTC", MajorId, MinorId, false, true, true, true, i++));
            PrivateAdd2Container(Container, GetControlBindingValue2(DisplayLedSettings.ABSGraphics, "ABSGraphics", "Anti-Lock Brakes Setting", "HintABSSetting", MajorId, MinorId, true, true, true, true, i++));
            PrivateAdd2Container(Container, GetControlBindingValue2(DisplayLedSettings.IsAbsInAction, "IsAbsInAction", "Anti-Lock Brakes Operating", "HintABS2", MajorId, MinorId, false, true, true, true, i++));
            PrivateAdd2Container(Container, GetControlBindingValue2(DisplayLedSettings.EngineMap, "EngineMap", "Engine Map Setting", "HintEngineMap", MajorId, MinorId, true, true, true, true, i++));
            PrivateAdd2Container(Container, GetControlBindingValue2(DisplayLedSettings.iBrakeBias, "iBrakeBias", "Brake Bias", "HintBBal", MajorId, MinorId, false, true, true, true, i++));
            PrivateAdd2Container(Container, GetControlBindingValue2(DisplayLedSettings.iERS, "iERS", "ERS", "HintERS", MajorId, MinorId, true, true, true, true, i++));
            PrivateAdd2Container(Container, GetControlBindingValue2(DisplayLedSettings.IsDrsAllowed, "IsDrsAllowed", "DRS Allowed", "HintDRSAllowed", MajorId, MinorId, false, true, false, false, i++));

            // Without per-gear mode the default gear entry is shown whatever Gear is. In per-gear
            // mode the entry for Gear is looked up through GetGearOrDefaultProperty.
            ShiftBracketsGearItem itemTarget = DisplayLedSettings.ShiftBracketsItem.GearDefault;
            if(DisplayLedSettings.ShiftBracketsItem.IsPerGearMode)
            {
                itemTarget = DisplayLedSettings.ShiftBracketsItem.GetGearOrDefaultProperty(Gear);
            }
            PrivateAdd2Container(Container, "DISP_LED_RAW_ENABLED", new ControlBindingValue(DisplayLedSettings.ShiftBracketsItem.IsRawEnabled, typeof(bool), "", "", "", CBVDisplayType.NONE, 0));
            PrivateAdd2Container(Container, "RPM_PER_GEAR_ENABLE", new ControlBindingValue(DisplayLedSettings.ShiftBracketsItem.IsPerGearMode, typeof(bool), "", "", "", CBVDisplayType.NONE, 0));
            PrivateAdd2Container(Container, "RpmSliderFlash", new ControlBindingValue(itemTarget.FlashPercentage, typeof(double), "", "", "", CBVDisplayType.NONE, 0));
            PrivateAdd2Container(Container, "RpmSliderRawFlash", new ControlBindingValue(itemTarget.FlashRaw, typeof(Int32), "", "", "", CBVDisplayType.NONE, 0));
            // The min and max bounds belong to the whole profile, not to a gear, unlike the two
            // flash values above.
            PrivateAdd2Container(Container, "RpmSliderRawRpmMin", new ControlBindingValue(DisplayLedSettings.ShiftBracketsItem.MinRPMUI, typeof(Int32), "", "", "", CBVDisplayType.NONE, 0));
            PrivateAdd2Container(Container, "RpmSliderRawRpmMax", new ControlBindingValue(DisplayLedSettings.ShiftBracketsItem.MaxRPMUI, typeof(Int32), "", "", "", CBVDisplayType.NONE, 0));

        }

        /// <summary>
        /// Moves the raw RPM slider bounds so that min sits at most 250 RPM below the flash value
        /// and max is raised to flash + 250 when lower, capped at 20000. Values are read from and written to
        /// PCUiUserControlTabLed.ViewDisplayLedBehavior. A key missing from Container is logged and
        /// the method continues.
        /// </summary>
        public static void UpdateSliderRPMRange(PCControlBindingValueContainer Container)
        {
            if (!Container.ContainsKey("RpmSliderRawRpmMin") || 
                !Container.ContainsKey("RpmSliderRawRpmMax") ||
                !Container.ContainsKey("RpmSliderRawFlash") )
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "Container Led not Initilaized Correctly");
            }
            int minVal = PCUiUserControlTabLed.ViewDisplayLedBehavior["RpmSliderRawRpmMin"].IntValue;
            int maxVal = PCUiUserControlTabLed.ViewDisplayLedBehavior["RpmSliderRawRpmMax"].IntValue;
            int flashVal = PCUiUserControlTabLed.ViewDisplayLedBehavior["RpmSliderRawFlash"].IntValue;

            // For example, flash 8000 with min 7900 moves min to 7750, and flash 100 gives 0
            // through Math.Max. A flash of 0 leaves min untouched.
            if (minVal > (flashVal - 250) && flashVal != 0)
            {
                minVal = Math.Max(flashVal - 250, 0);
                PCUiUserControlTabLed.ViewDisplayLedBehavior["RpmSliderRawRpmMin"].IntValue = minVal;
            }

            // Max is rewritten only when it is below flash + 250 and not already 20000. For
            // example, flash 8000 with max 8100 gives 8250, while flash 19900 is capped at 20000.
            if (maxVal < (flashVal + 250) && maxVal != 20000)
            {
                maxVal = Math.Min(flashVal + 250, 20000);
                PCUiUserControlTabLed.ViewDisplayLedBehavior["RpmSliderRawRpmMax"].IntValue = maxVal;
            }
        }

        /// <summary>
        /// Adds a new LED entry, or if the key exists, copies the value and the telemetry and
        /// priority flags into the existing object, so the container keeps the same instance. A
        /// null Value from an unknown game is ignored.
        /// </summary>
        private static void PrivateAdd2Container(PCControlBindingValueContainer Container, PCLedDisplayControlBindingValue? Value)
        {
            if (Value == null)
            {
                return;
            }
            if (Container.ContainsKey(Value!.Key))
            {
                Container[Value.Key]!.SetValueFromControlBinding(Value);
                ((PCLedDisplayControlBindingValue)Container[Value.Key]).IsTelemetryAvailable = Value.IsTelemetryAvailable; // extra
                ((PCLedDisplayControlBindingValue)Container[Value.Key]).IsPrio0Enabled = Value.IsPrio0Enabled;             // extra
                ((PCLedDisplayControlBindingValue)Container[Value.Key]).IsPrio1Enabled = Value.IsPrio1Enabled;             // extra
                ((PCLedDisplayControlBindingValue)Container[Value.Key]).IsPrio2Enabled = Value.IsPrio2Enabled;             // extra
                ((PCLedDisplayControlBindingValue)Container[Value.Key]).IsPrio3Enabled = Value.IsPrio3Enabled;             // extra
            }
            else
            {
                Container.TryAdd(Value!.Key, Value);
            }
        }

        /// <summary>
        /// Same add-or-update rule for plain values, keyed by the explicit key argument.
        /// </summary>
        private static void PrivateAdd2Container(PCControlBindingValueContainer Container, string key, ControlBindingValue? Value)
        {
            if (Value == null)
            {
                return;
            }
            if (Container.ContainsKey(key))
            {
                Container[key]!.SetValueFromControlBinding(Value);
            }
            else
            {
                Container.TryAdd(key, Value);
            }
        }

        /// <summary>
        /// Reads one item back. A missing key gives a default DisplayLedItem; otherwise IntValue is
        /// cast to LED_PRIORITY_LEVEL, the reverse of the IntValue set in GetControlBindingValue2.
        /// </summary>
        private static DisplayLedItem PrivateGetLEDItem2(PCControlBindingValueContainer Container, string key)
        {
            if (!Container.ContainsKey(key))
            {
                return new DisplayLedItem() { };
            }
            else
            {
                return new DisplayLedItem()
                {
                    Prio = (LED_PRIORITY_LEVEL)Container[key].IntValue
                };
            }
        }

        /// <summary>
        /// Writes the container's edited values back into DisplayLedProperties, as the counterpart
        /// of GetControBindingContainer2. DISPLAY_LED_SUPPORTED is not read back. A missing item
        /// key resets that item to a default DisplayLedItem rather than keeping its old value.
        /// </summary>
        public static void GetDisplayLedProfile(PCControlBindingValueContainer Container, ref DisplayLedProfile DisplayLedProperties, int Gear)
        {
            if (Container.ContainsKey("DISPLAY_LED_ENABLED"))
            {
                ControlBindingValue Value = Container["DISPLAY_LED_ENABLED"];
                DisplayLedProperties.IsEnabled = Value.BoolValue;
            }
            DisplayLedProperties.Speed = PrivateGetLEDItem2(Container, "Speed");
            DisplayLedProperties.iRPM = PrivateGetLEDItem2(Container, "iRPM");
            DisplayLedProperties.Fuel_I = PrivateGetLEDItem2(Container, "Fuel_I");
            DisplayLedProperties.Gear = PrivateGetLEDItem2(Container, "Gear");
            DisplayLedProperties.TCGraphics = PrivateGetLEDItem2(Container, "TCGraphics");
            DisplayLedProperties.IsTcInAction = PrivateGetLEDItem2(Container, "IsTcInAction");
            DisplayLedProperties.ABSGraphics = PrivateGetLEDItem2(Container, "ABSGraphics");
            DisplayLedProperties.IsAbsInAction = PrivateGetLEDItem2(Container, "IsAbsInAction");
            DisplayLedProperties.EngineMap = PrivateGetLEDItem2(Container, "EngineMap");
            DisplayLedProperties.IsDrsAllowed = PrivateGetLEDItem2(Container, "IsDrsAllowed");
            DisplayLedProperties.IsPitLimiterOn = PrivateGetLEDItem2(Container, "IsPitLimiterOn");
            DisplayLedProperties.IsInPitLedDisplay = PrivateGetLEDItem2(Container, "IsInPitLedDisplay");
            DisplayLedProperties.IsTcInAction = PrivateGetLEDItem2(Container, "IsTcInAction");
            DisplayLedProperties.LapNumber = PrivateGetLEDItem2(Container, "LapNumber");
            DisplayLedProperties.Position = PrivateGetLEDItem2(Container, "Position");
            DisplayLedProperties.Sector = PrivateGetLEDItem2(Container, "Sector");
            DisplayLedProperties.iERS = PrivateGetLEDItem2(Container, "iERS");
            DisplayLedProperties.iBrakeBias = PrivateGetLEDItem2(Container, "iBrakeBias");
            // Default is computed from the profile's IsPerGearMode before
            // SetDisplayLedShiftBrackets overwrites that flag from RPM_PER_GEAR_ENABLE. The slider
            // values are therefore stored according to the mode the profile had before this call.
            SetDisplayLedShiftBrackets(Container, Gear, !DisplayLedProperties.ShiftBracketsItem.IsPerGearMode, ref DisplayLedProperties);            
        }

        /// <summary>
        /// Collects the two flash values for one gear. A missing key is logged and leaves that
        /// field at its ShiftBracketsGearItem default.
        /// </summary>
        private static ShiftBracketsGearItem GetDisplayLedShiftBracketsGearItem(PCControlBindingValueContainer Container)
        {
            ShiftBracketsGearItem item = new ShiftBracketsGearItem();
            if (Container.ContainsKey("RpmSliderRawFlash"))
            {
                item.FlashRaw = (uint)Container["RpmSliderRawFlash"].IntValue;
            }
            else
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "In PCBehaviorDisplayLEDShiftBrackesGearProperty::GetShiftBracketPropertys Failed to get RpmSliderRawFlash");
            }

            if (Container.ContainsKey("RpmSliderFlash"))
            {
                item.FlashPercentage = Container["RpmSliderFlash"].DoubleValue;
            }
            else
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "In PCBehaviorDisplayLEDShiftBrackesGearProperty::GetShiftBracketPropertys Failed to get RpmSliderFlash");
            }
            return item;
        }
        /// <summary>
        /// Stores the gear item first through RPMGearProfileSetOrAppend with Gear and Default, then
        /// copies the raw-mode flag, the per-gear flag and the min/max RPM bounds. Each missing key
        /// is logged and leaves the existing profile value unchanged.
        /// </summary>
        private static void SetDisplayLedShiftBrackets(PCControlBindingValueContainer Container, int Gear, bool Default, ref DisplayLedProfile DisplayLedPropertys)
        {
            ShiftBracketsGearItem item = GetDisplayLedShiftBracketsGearItem(Container);
            DisplayLedPropertys.ShiftBracketsItem.RPMGearProfileSetOrAppend(item, Gear, Default);

            if (Container.ContainsKey("DISP_LED_RAW_ENABLED"))
            {
                DisplayLedPropertys.ShiftBracketsItem.IsRawEnabled = Container["DISP_LED_RAW_ENABLED"].BoolValue;
            }
            else
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "In PCBehaviorDisplayLEDShiftBrackesGearProperty::GetShiftBracketPropertys Failed to get DISP_LED_RAW_ENABLED");
            }

            if (Container.ContainsKey("RPM_PER_GEAR_ENABLE"))
            {
                DisplayLedPropertys.ShiftBracketsItem.IsPerGearMode = Container["RPM_PER_GEAR_ENABLE"].BoolValue;
            }
            else
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "In PCBehaviorDisplayLEDShiftBrackesGearProperty::GetShiftBracketPropertys Failed to get RPM_PER_GEAR_ENABLE");
            }

            if (Container.ContainsKey("RpmSliderRawRpmMin"))
            {
                DisplayLedPropertys.ShiftBracketsItem.MinRPMUI = (uint)Container["RpmSliderRawRpmMin"].IntValue;
            }
            else
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "In PCBehaviorDisplayLEDShiftBrackesGearProperty::GetShiftBracketPropertys Failed to get RpmSliderRawRpmMin");
            }

            if (Container.ContainsKey("RpmSliderRawRpmMax"))
            {
                DisplayLedPropertys.ShiftBracketsItem.MaxRPMUI = (uint)Container["RpmSliderRawRpmMax"].IntValue;
            }
            else
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "In PCBehaviorDisplayLEDShiftBrackesGearProperty::GetShiftBracketPropertys Failed to get RpmSliderRawRpmMax");
            }
        }
    }
}
