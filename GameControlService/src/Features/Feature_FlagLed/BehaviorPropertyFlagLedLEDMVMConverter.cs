/*
 * Converts a flag LED profile into a keyed container of editable controls and back again.
 * GetControlBindingContainer builds one control per flag or status item through
 * GetControlBindingValue, which checks the game's telemetry list for that item's requirement. Each
 * control is merged into the container by PrivateAdd2Container, so existing entries keep their
 * identity. GetFlagLeds reads the container back into a new profile through PrivateGetFlagLedItem
 * and ColorStripGet. The game ids live in static fields that GetControlBindingContainer writes and
 * GetFlagLeds reads, so a container must be built before it is read back, and all callers share
 * these fields.
 */
using LogHelper;
using GameControlService.Features.GameTelemetry;
using System.Runtime.CompilerServices;

namespace GameControlService.Features.Feature_FlagLed
{
    public  class BehaviorPropertyFlagLedLEDMVMConverter
    {
        private struct FlagColor
        {
            public int Value;
        }

        /// <summary>
        /// Both start at -1 and only GetControlBindingContainer replaces them. GetFlagLeds copies
        /// whatever is here, so reading back before any build yields -1 for both ids.
        /// </summary>
        static int _GameMajorId = -1;
        static int _GameMinorId = -1;
        private static readonly ConditionalWeakTable<PCControlBindingValueContainer, int[]> _ContainerGameIds = new ConditionalWeakTable<PCControlBindingValueContainer, int[]>();

        /// <summary>
        /// Builds one LED control for a profile entry, or returns null when MajorId is set but the
        /// game config has no index for MajorId/MinorId. A negative MajorId skips the telemetry
        /// check, and the control counts as having telemetry. The control mirrors FlagLed: its six
        /// colour slots come from ColorStripSet, IsDisabled is the inverse of IsActive and Interval
        /// is copied, while HasInterval comes from the caller.
        /// </summary>
        public static PCLedRevAndFlagControlBindingValue GetControlBindingValue(FlagLed FlagLed, string Key, string Label, string Hint, string Requirement,int MajorId, int MinorId, int Order, bool HasInterval = false)
        {
            bool IsTelemetryAvaiable = true;
            if (MajorId >= 0)
            {
                // Check Telemetrie
                PCXmlFileGameConfig _PCLedRevControlBindingValueProvider = new PCXmlFileGameConfig();
                _PCLedRevControlBindingValueProvider.Initialize();
                int gameIndex = _PCLedRevControlBindingValueProvider.GameIndexGet(MajorId, MinorId);
                if (gameIndex < 0)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCBehaviorDisplayLEDUtility::GetControlBindingValue failed! GameIndex < 0");
                    return null;
                }
                // A missing requirement does not stop the build; the control is still returned,
                // only flagged as lacking telemetry. Requirement can differ from Key, e.g.
                // WheelSpin and WheelLock both check WheelAngularSpeed.
                if (!_PCLedRevControlBindingValueProvider.TelemetryListList[gameIndex].Contains(Requirement))
                    IsTelemetryAvaiable = false;
            }

            // All branches build the same control and differ only in the integer passed before the
            // final true: 0 for this group of status keys, 1 for IsFlagRed, 4 for IsFlagYellow, 3
            // for IsFlagBlue, 2 for IsFlagGreen, 7 for IsFlagWhite and 12 for any other key.
            if (Key == "WheelSpin" || Key == "WheelLock" || Key == "IsInPit" || Key == "IsPitLimiterOn" || Key == "IsAbsInAction" ||
                Key == "IsTcInAction" || Key == "IsDrsAllowed" || Key == "IsDrsInAction" || Key == "IsP2PAvailable" || Key == "IsP2PActive" ||
                Key == "IsRainLights" || Key == "IsFlashinglights" ||
                Key == "IsLightsOn" || Key == "IsDirectionLightsLeft" || Key == "IsDirectionLightsRight")
            {
                PCLedRevAndFlagControlBindingValue bindingValue = new PCLedRevAndFlagControlBindingValue(Key, Label, "", Hint,
                    IsTelemetryAvaiable, "", Order, FlagLed.IsActive, new string[] { Key }, 0, true);
                ColorStripSet(bindingValue, FlagLed.ColorStrip);
                bindingValue.IsDisabled = !FlagLed.IsActive;
                bindingValue.HasInterval = HasInterval;
                bindingValue.Interval = FlagLed.Interval;
                return bindingValue;
            }
            else if (Key == "IsFlagRed")
            {
                PCLedRevAndFlagControlBindingValue bindingValue = new PCLedRevAndFlagControlBindingValue(Key, Label, "", Hint,
                    IsTelemetryAvaiable, "", Order, FlagLed.IsActive, new string[] { Key }, 1, true);
                ColorStripSet(bindingValue, FlagLed.ColorStrip);
                bindingValue.IsDisabled = !FlagLed.IsActive;
                bindingValue.HasInterval = HasInterval;
                bindingValue.Interval = FlagLed.Interval;
                return bindingValue;
            }
            else if (Key == "IsFlagYellow")
            {
                PCLedRevAndFlagControlBindingValue bindingValue = new PCLedRevAndFlagControlBindingValue(Key, Label, "", Hint,
                    IsTelemetryAvaiable, "", Order, FlagLed.IsActive, new string[] { Key }, 4, true);
                ColorStripSet(bindingValue, FlagLed.ColorStrip);
                bindingValue.IsDisabled = !FlagLed.IsActive;
                bindingValue.HasInterval = HasInterval;
                bindingValue.Interval = FlagLed.Interval;
                return bindingValue;
            }
            else if (Key == "IsFlagBlue")
            {
                PCLedRevAndFlagControlBindingValue bindingValue = new PCLedRevAndFlagControlBindingValue(Key, Label, "", Hint,
                    IsTelemetryAvaiable, "", Order, FlagLed.IsActive, new string[] { Key }, 3, true);
                ColorStripSet(bindingValue, FlagLed.ColorStrip);
                bindingValue.IsDisabled = !FlagLed.IsActive;
                bindingValue.HasInterval = HasInterval;
                bindingValue.Interval = FlagLed.Interval;
                return bindingValue;
            }
            else if (Key == "IsFlagGreen")
            {
                PCLedRevAndFlagControlBindingValue bindingValue = new PCLedRevAndFlagControlBindingValue(Key, Label, "", Hint,
                    IsTelemetryAvaiable, "", Order, FlagLed.IsActive, new string[] { Key }, 2, true);
                ColorStripSet(bindingValue, FlagLed.ColorStrip);
                bindingValue.IsDisabled = !FlagLed.IsActive;
                bindingValue.HasInterval = HasInterval;
                bindingValue.Interval = FlagLed.Interval;
                return bindingValue;
            }
            else if (Key == "IsFlagWhite")
            {
                PCLedRevAndFlagControlBindingValue bindingValue = new PCLedRevAndFlagControlBindingValue(Key, Label, "", Hint,
                    IsTelemetryAvaiable, "", Order, FlagLed.IsActive, new string[] { Key }, 7, true);
                ColorStripSet(bindingValue, FlagLed.ColorStrip);
                bindingValue.IsDisabled = !FlagLed.IsActive;
                bindingValue.HasInterval = HasInterval;
                bindingValue.Interval = FlagLed.Interval;
                return bindingValue;
            }
            else
            {
                // Reached by every key not listed above, including IsFlagOrange as
                // GetControlBindingContainer passes it.
                PCLedRevAndFlagControlBindingValue bindingValue = new PCLedRevAndFlagControlBindingValue(Key, Label, "", Hint,
                    IsTelemetryAvaiable, "", Order, FlagLed.IsActive, new string[] { Key }, 12, true);
                ColorStripSet(bindingValue, FlagLed.ColorStrip);
                bindingValue.IsDisabled = !FlagLed.IsActive;
                bindingValue.HasInterval = HasInterval;
                bindingValue.Interval = FlagLed.Interval;
                return bindingValue;
            }
        }

        /// <summary>
        /// Fills Container with the 21 flag and status controls, then the enabled toggle and the
        /// brightness percentage. count++ runs for every item even when GetControlBindingValue
        /// returns null, so Order is fixed by position: IsInPit gets 0, IsFlagOrange 20,
        /// LED_FLAGS_ENABLED 21 and FLAG_LED_BRIGHTNESS 22. The trailing true is passed for the
        /// pit, flashing, indicator and flag items; the others take the default false.
        /// </summary>
        public static void GetControlBindingContainer(PCControlBindingValueContainer Container, FlagLedsProfile FlagLedSettings, string name = "LedFlags")
        {
            int count = 0;
            // Written before the items are built so that a later GetFlagLeds returns the same game
            // ids.
            _GameMajorId = FlagLedSettings.GameMajorId;
            _GameMinorId = FlagLedSettings.GameMinorId;
            _ContainerGameIds.Remove(Container);
            _ContainerGameIds.Add(Container, new int[] { _GameMajorId, _GameMinorId });
            PrivateAdd2Container(Container, "IsInPit", GetControlBindingValue(FlagLedSettings.IsInPit, "IsInPit", "Pitlane", "HintPitLane2", "IsInPit",
                _GameMajorId, _GameMinorId, count++, true));
            PrivateAdd2Container(Container, "IsPitLimiterOn", GetControlBindingValue(FlagLedSettings.IsPitLimiterOn, "IsPitLimiterOn", "Pit Limiter", "HintPitLimiter1", "IsPitLimiterOn",
                _GameMajorId, _GameMinorId, count++, true));
            PrivateAdd2Container(Container, "WheelSpin", GetControlBindingValue(FlagLedSettings.WheelSpin, "WheelSpin", "Wheel Spin", "HintWheelSpin1", "WheelAngularSpeed",
                _GameMajorId, _GameMinorId, count++));
            PrivateAdd2Container(Container, "WheelLock", GetControlBindingValue(FlagLedSettings.WheelLock, "WheelLock", "Wheel Lock", "HintWheelLock1", "WheelAngularSpeed",
                _GameMajorId, _GameMinorId, count++));
            PrivateAdd2Container(Container, "IsTcInAction", GetControlBindingValue(FlagLedSettings.IsTCInAction, "IsTcInAction", "Traction Control", "HintLedFlagsTC", "IsTcInAction",
                _GameMajorId, _GameMinorId, count++));
            PrivateAdd2Container(Container, "IsAbsInAction", GetControlBindingValue(FlagLedSettings.IsAbsInAction, "IsAbsInAction", "Anti-Lock Brakes", "HintLedFlagsABS", "IsAbsInAction",
                _GameMajorId, _GameMinorId, count++));
            PrivateAdd2Container(Container, "IsDrsAllowed", GetControlBindingValue(FlagLedSettings.IsDrsAllowed, "IsDrsAllowed", "DRS Allowed", "HintLedFlagsDRSAllowed", "IsDrsAllowed",
                _GameMajorId, _GameMinorId, count++));
            PrivateAdd2Container(Container, "IsDrsInAction", GetControlBindingValue(FlagLedSettings.IsDrsInAction, "IsDrsInAction", "DRS Active", "HintLedFlagsDRSActive", "IsDrsInAction",
                _GameMajorId, _GameMinorId, count++));
            PrivateAdd2Container(Container, "IsP2PAvailable", GetControlBindingValue(FlagLedSettings.IsP2PAvailable, "IsP2PAvailable", "P2P Available", "HintLedFlagsP2PAvailable", "IsP2PAvailable",
                _GameMajorId, _GameMinorId, count++));
            PrivateAdd2Container(Container, "IsP2PActive", GetControlBindingValue(FlagLedSettings.IsP2PActive, "IsP2PActive", "P2P Active", "HintLedFlagsP2PActive", "IsP2PActive",
                _GameMajorId, _GameMinorId, count++));
            PrivateAdd2Container(Container, "IsLightsOn", GetControlBindingValue(FlagLedSettings.IsLightsOn, "IsLightsOn", "Lights", "HintLedFlagsLightsOn", "IsLightsOn",
                _GameMajorId, _GameMinorId, count++));
            PrivateAdd2Container(Container, "IsRainLights", GetControlBindingValue(FlagLedSettings.IsRainLights, "IsRainLights", "Rain Lights", "HintLedFlagsRainLights", "IsRainLights",
                _GameMajorId, _GameMinorId, count++));
            PrivateAdd2Container(Container, "IsFlashinglights", GetControlBindingValue(FlagLedSettings.IsFlashinglights, "IsFlashinglights", "Flashing Lights", "HintLedFlagsFlashingLights", "IsFlashinglights",
                _GameMajorId, _GameMinorId, count++, true));
            PrivateAdd2Container(Container, "IsDirectionLightsLeft", GetControlBindingValue(FlagLedSettings.IsDirectionLightsLeft, "IsDirectionLightsLeft", "Left Indicator", "HintLedFlagsIndicatorLeft", "IsDirectionLightsLeft",
                _GameMajorId, _GameMinorId, count++, true));
            PrivateAdd2Container(Container, "IsDirectionLightsRight", GetControlBindingValue(FlagLedSettings.IsDirectionLightsRight, "IsDirectionLightsRight", "Right Indicator", "HintLedFlagsIndicatorRight", "IsDirectionLightsRight",
                _GameMajorId, _GameMinorId, count++, true));
            PrivateAdd2Container(Container, "IsFlagGreen", GetControlBindingValue(FlagLedSettings.IsFlagGreen, "IsFlagGreen", "Green Flag", "HintLedFlagsGreen", "IsFlagGreen",
                _GameMajorId, _GameMinorId, count++, true));
            PrivateAdd2Container(Container, "IsFlagYellow", GetControlBindingValue(FlagLedSettings.IsFlagYellow, "IsFlagYellow", "Yellow Flag", "HintLedFlagsYellow", "IsFlagYellow",
                _GameMajorId, _GameMinorId, count++, true));
            PrivateAdd2Container(Container, "IsFlagRed", GetControlBindingValue(FlagLedSettings.IsFlagRed, "IsFlagRed", "Red Flag", "HintLedFlagsRed", "IsFlagRed",
                _GameMajorId, _GameMinorId, count++, true));
            PrivateAdd2Container(Container, "IsFlagBlue", GetControlBindingValue(FlagLedSettings.IsFlagBlue, "IsFlagBlue", "Blue Flag", "HintLedFlagsBlue", "IsFlagBlue",
                _GameMajorId, _GameMinorId, count++, true));
            PrivateAdd2Container(Container, "IsFlagWhite", GetControlBindingValue(FlagLedSettings.IsFlagWhite, "IsFlagWhite", "White Flag", "HintLedFlagsWhite", "IsFlagWhite",
                _GameMajorId, _GameMinorId, count++, true));
            PrivateAdd2Container(Container, "IsFlagOrange", GetControlBindingValue(FlagLedSettings.IsFlagOrange, "IsFlagOrange", "Orange Flag", "HintLedFlagsOrange", "IsFlagOrange",
                _GameMajorId, _GameMinorId, count++, true));
            // These two are plain ControlBindingValues, not LED controls, so when the key already
            // exists PrivateAdd2Container updates them through SetValueFromControlBinding.
            PrivateAdd2Container(Container, "LED_FLAGS_ENABLED", new ControlBindingValue(FlagLedSettings.IsEnabled, typeof(bool), "", "", "Enabled", CBVDisplayType.TOGGLE,count++));
            PrivateAdd2Container(Container, "FLAG_LED_BRIGHTNESS", new ControlBindingValue(FlagLedSettings.Brightness, typeof(int), "", "", "Brightness", CBVDisplayType.PERCENTAGE, count++));
        }

        /// <summary>
        /// Adds Value under key, or merges it into the entry already there so the stored object is
        /// kept rather than replaced. A null Value, as returned for an unknown game, is ignored and
        /// leaves any existing entry unchanged. For LED controls, colours, disabled state,
        /// interval, brightness and the telemetry flag are copied onto the existing object; other
        /// kinds go through SetValueFromControlBinding. The existing entry under an LED key must
        /// also be a PCLedRevAndFlagControlBindingValue, or the cast throws.
        /// </summary>
        private static void PrivateAdd2Container(PCControlBindingValueContainer Container, string key, ControlBindingValue Value)
        {
            if (Value == null)
                return;
            if (Container.ContainsKey(key))
            {
                if (Value.DisplayType == CBVDisplayType.LED_REVANDFLAG)
                {
                    CopyColor((PCLedRevAndFlagControlBindingValue)Container[key], (PCLedRevAndFlagControlBindingValue)Value);
                    ((PCLedRevAndFlagControlBindingValue)Container[key]).IsTelemetryAvailable = ((PCLedRevAndFlagControlBindingValue)Value).IsTelemetryAvailable;
                }
                    
                if (Value.DisplayType != CBVDisplayType.LED_REVANDFLAG)
                    Container[key].SetValueFromControlBinding(Value);
            }
            else
                Container.TryAdd(key, Value);
        }

        /// <summary>
        /// Copies all nine colour index slots plus IsDisabled, Interval and Brightness from the new
        /// control onto the existing one. Label, Hint, Order and HasInterval on the existing
        /// control stay as they were.
        /// </summary>
        private static void CopyColor(PCLedRevAndFlagControlBindingValue ControlBindValue, PCLedRevAndFlagControlBindingValue NewControlBindingValue)
        {
            ControlBindValue.LedColorIndex1 = NewControlBindingValue.LedColorIndex1;
            ControlBindValue.LedColorIndex2 = NewControlBindingValue.LedColorIndex2;
            ControlBindValue.LedColorIndex3 = NewControlBindingValue.LedColorIndex3;
            ControlBindValue.LedColorIndex4 = NewControlBindingValue.LedColorIndex4;
            ControlBindValue.LedColorIndex5 = NewControlBindingValue.LedColorIndex5;
            ControlBindValue.LedColorIndex6 = NewControlBindingValue.LedColorIndex6;
            ControlBindValue.LedColorIndex7 = NewControlBindingValue.LedColorIndex7;
            ControlBindValue.LedColorIndex8 = NewControlBindingValue.LedColorIndex8;
            ControlBindValue.LedColorIndex9 = NewControlBindingValue.LedColorIndex9;
            ControlBindValue.IsDisabled = NewControlBindingValue.IsDisabled;
            ControlBindValue.Interval = NewControlBindingValue.Interval;
            ControlBindValue.Brightness = NewControlBindingValue.Brightness;
        }

        /// <summary>
        /// Builds a new profile from the container. The game ids are those recorded when this
        /// container was built, or the static fields if it was never built here. Enabled
        /// and brightness are read only when their keys exist; otherwise the new profile keeps its
        /// own values. Each flag item goes through PrivateGetFlagLedItem, so a missing one comes
        /// back as a default FlagLed(6) rather than null.
        /// </summary>
        public static FlagLedsProfile GetFlagLeds(PCControlBindingValueContainer Container)
        {
            FlagLedsProfile FlagLedsProfile = new FlagLedsProfile();
            int[] gameIds;
            bool hasGameIds = _ContainerGameIds.TryGetValue(Container, out gameIds);
            FlagLedsProfile.GameMajorId = hasGameIds ? gameIds[0] : _GameMajorId;
            FlagLedsProfile.GameMinorId = hasGameIds ? gameIds[1] : _GameMinorId;

            if (Container.ContainsKey("FLAG_LED_BRIGHTNESS"))
            {
                ControlBindingValue Value = Container["FLAG_LED_BRIGHTNESS"];
                FlagLedsProfile.Brightness = Value.IntValue;
            }
            if (Container.ContainsKey("LED_FLAGS_ENABLED"))
            {
                ControlBindingValue Value = Container["LED_FLAGS_ENABLED"];
                FlagLedsProfile.IsEnabled  = Value.BoolValue;
            }

            FlagLedsProfile.WheelSpin = PrivateGetFlagLedItem(Container, "WheelSpin");
            FlagLedsProfile.WheelLock = PrivateGetFlagLedItem(Container, "WheelLock");
            FlagLedsProfile.IsInPit = PrivateGetFlagLedItem(Container, "IsInPit");
            FlagLedsProfile.IsPitLimiterOn = PrivateGetFlagLedItem(Container, "IsPitLimiterOn");
            FlagLedsProfile.IsAbsInAction = PrivateGetFlagLedItem(Container, "IsAbsInAction");
            // The container key is IsTcInAction, matching the one GetControlBindingContainer
            // writes, although the profile property is spelled IsTCInAction.
            FlagLedsProfile.IsTCInAction = PrivateGetFlagLedItem(Container, "IsTcInAction");
            FlagLedsProfile.IsDrsAllowed = PrivateGetFlagLedItem(Container, "IsDrsAllowed");
            FlagLedsProfile.IsDrsInAction = PrivateGetFlagLedItem(Container, "IsDrsInAction");
            FlagLedsProfile.IsP2PAvailable = PrivateGetFlagLedItem(Container, "IsP2PAvailable");
            FlagLedsProfile.IsP2PActive = PrivateGetFlagLedItem(Container, "IsP2PActive");
            FlagLedsProfile.IsRainLights = PrivateGetFlagLedItem(Container, "IsRainLights");
            FlagLedsProfile.IsFlashinglights = PrivateGetFlagLedItem(Container, "IsFlashinglights");
            FlagLedsProfile.IsLightsOn = PrivateGetFlagLedItem(Container, "IsLightsOn");
            FlagLedsProfile.IsDirectionLightsLeft = PrivateGetFlagLedItem(Container, "IsDirectionLightsLeft");
            FlagLedsProfile.IsDirectionLightsRight = PrivateGetFlagLedItem(Container, "IsDirectionLightsRight");
            FlagLedsProfile.IsFlagRed = PrivateGetFlagLedItem(Container, "IsFlagRed");
            FlagLedsProfile.IsFlagYellow = PrivateGetFlagLedItem(Container, "IsFlagYellow");
            FlagLedsProfile.IsFlagBlue = PrivateGetFlagLedItem(Container, "IsFlagBlue");
            FlagLedsProfile.IsFlagGreen= PrivateGetFlagLedItem(Container, "IsFlagGreen");
            FlagLedsProfile.IsFlagWhite = PrivateGetFlagLedItem(Container, "IsFlagWhite");
            FlagLedsProfile.IsFlagOrange = PrivateGetFlagLedItem(Container, "IsFlagOrange");

            return FlagLedsProfile;
        }

        /// <summary>
        /// Reads one LED control back into a six-LED FlagLed. A missing key returns a default
        /// FlagLed(6) silently; a key holding a non-LED value logs an error and returns the same
        /// default. Otherwise IsActive is the inverse of IsDisabled, the colours come from
        /// ColorStripGet and Interval is copied; the control's Brightness is not carried into the
        /// item.
        /// </summary>
        private static FlagLed PrivateGetFlagLedItem(PCControlBindingValueContainer Container, string Key)
        {
            if (!Container.ContainsKey(Key))
                return new FlagLed(6);

            PCLedRevAndFlagControlBindingValue Led = Container[Key] as PCLedRevAndFlagControlBindingValue;
            if (Led == null)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "In PrivateGetFlagLedItem Try to Read " + Key + "in Container " + Container.XmlParentNode.Name);
                return new FlagLed(6);
            }
            return new FlagLed(6)
            {
                IsActive = !Led.IsDisabled,
                ColorStrip = ColorStripGet(Led),
                Interval = Led.Interval
            };
        }

        /// <summary>
        /// Reads only slots 1 to 6 of the control into a six-entry strip, with index 0 taking
        /// LedColorIndex1. Slots 7 to 9, which CopyColor carries, are not read, and no clamping is
        /// applied in this direction.
        /// </summary>
        public static LedColorStrip ColorStripGet(PCLedRevAndFlagControlBindingValue RevLedAndFlagValue)
        {
            LedColorStrip colorStrip = new LedColorStrip(6);

            colorStrip.LedColorSet(0, new LedColor(0) { ColorIndex = RevLedAndFlagValue.LedColorIndex1 });
            colorStrip.LedColorSet(1, new LedColor(0) { ColorIndex = RevLedAndFlagValue.LedColorIndex2 });
            colorStrip.LedColorSet(2, new LedColor(0) { ColorIndex = RevLedAndFlagValue.LedColorIndex3 });
            colorStrip.LedColorSet(3, new LedColor(0) { ColorIndex = RevLedAndFlagValue.LedColorIndex4 });
            colorStrip.LedColorSet(4, new LedColor(0) { ColorIndex = RevLedAndFlagValue.LedColorIndex5 });
            colorStrip.LedColorSet(5, new LedColor(0) { ColorIndex = RevLedAndFlagValue.LedColorIndex6 });
            return colorStrip;
        }

        /// <summary>
        /// Writes the strip's first six colours into slots 1 to 6, clamping each, so colour must
        /// hold at least six entries or the indexing throws. Slots 7 to 9 are left untouched.
        /// </summary>
        public static void ColorStripSet(PCLedRevAndFlagControlBindingValue RevLedFlagValue, LedColorStrip colour)
        {
            RevLedFlagValue.LedColorIndex1 = ClampColorIndex(colour.Colors[0].ColorIndex);
            RevLedFlagValue.LedColorIndex2 = ClampColorIndex(colour.Colors[1].ColorIndex);
            RevLedFlagValue.LedColorIndex3 = ClampColorIndex(colour.Colors[2].ColorIndex);
            RevLedFlagValue.LedColorIndex4 = ClampColorIndex(colour.Colors[3].ColorIndex);
            RevLedFlagValue.LedColorIndex5 = ClampColorIndex(colour.Colors[4].ColorIndex);
            RevLedFlagValue.LedColorIndex6 = ClampColorIndex(colour.Colors[5].ColorIndex);
        }

        /// <summary>
        /// Indices of 15 or more become 0 and smaller ones pass unchanged, e.g. 14 stays 14 while
        /// 15 or 20 become 0. A profile colour of 20 therefore becomes 0 in the control and is read
        /// back as 0 by ColorStripGet.
        /// </summary>
        private static int ClampColorIndex(int ColorIndex)
        {
            if (ColorIndex >= 15) { return 0; }
            return ColorIndex;
        }
    }
}
