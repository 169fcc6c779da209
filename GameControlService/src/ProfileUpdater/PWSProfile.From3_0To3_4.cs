/*
 * Upgrades a saved settings XML file in place, one version step per call from 3.0 to 3.4: each
 * private UpdateFrom step loads the file, reads a legacy section under the root, converts it and
 * saves it back to the same path. Every step restamps the root by dropping all its attributes,
 * writing the new Version and restoring IsRecommended only when it was exactly "True". A step
 * returns the version reached, or "0" if anything throws. The 3.1 step writes the
 * BehaviorDisplayLed element that the 3.4 step reads back, so the steps must run in ascending
 * order.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

using LogHelper;
using GameControlService;
using GameControlService.Features;
using GameControlService.Features.Feature_FlagLed;
using static LogHelper.LOG_LEVEL;

namespace ProfileUpdater
{
    public static partial class PWSProfile
    {
        //
        // 3.0 --> 3.1
        //
        public static LegacyPropertyDisplayLED? GetPropertyDisplayLed(XDocument XmlFile)
        {
            // Reads the legacy ThreeDigitLed section into a LegacyPropertyDisplayLED and, as a
            // side effect, restamps the given document's root to Version 3.1, which the caller
            // then saves. Returns null when the child dictionary is null or when any read throws,
            // for example when GetNode yields null for a required child such as Speed, or a
            // priority is not unsigned integer text.
            try
            {
                LegacyPropertyXMLHelper.Childrens2Dict(XmlFile.Root);
                var prop = XmlFile.Root;

                // Only the exact text "True" is kept; "true" or "TRUE" is dropped because this
                // comparison is case-sensitive.
                var isRecAttribute = prop.Attribute("IsRecommended");
                bool isRecommended = false;
                if (isRecAttribute != null && isRecAttribute.Value == "True")
                {
                    isRecommended = true;
                }

                // All attributes are cleared first, so any root attribute other than Version and
                // IsRecommended is lost from the upgraded file.
                prop.RemoveAttributes();
                prop.SetAttributeValue("Version", "3.1");
                if (isRecommended) prop.SetAttributeValue("IsRecommended", "True");

                // The dictionary is built after the attribute change, and the lookups below go by
                // child element name.
                var childs = LegacyPropertyXMLHelper.Childrens2Dict(prop);

                var displayLedNode = LegacyPropertyXMLHelper.GetNode(childs, "ThreeDigitLed");

                var displayLedChildren = LegacyPropertyXMLHelper.Childrens2Dict(displayLedNode);

                var displayLedProp = new LegacyPropertyDisplayLED();

                // When this dictionary is null, the method skips to the final return null without
                // logging anything.
                if (displayLedChildren != null)
                {
                    // The enabled and priority nodes below are dereferenced without checks and are
                    // therefore required; the six rev-LED nodes that follow are optional and are
                    // null-checked before use.
                    var node = LegacyPropertyXMLHelper.GetNode(displayLedChildren, "Enabled");
                    var node_Speed = LegacyPropertyXMLHelper.GetNode(displayLedChildren, "Speed");
                    var node_Fuel = LegacyPropertyXMLHelper.GetNode(displayLedChildren, "Fuel_I");
                    var node_iERS = LegacyPropertyXMLHelper.GetNode(displayLedChildren, "iERS");
                    var node_Sector = LegacyPropertyXMLHelper.GetNode(displayLedChildren, "Sector");
                    var node_Gear = LegacyPropertyXMLHelper.GetNode(displayLedChildren, "Gear");
                    var node_Position = LegacyPropertyXMLHelper.GetNode(displayLedChildren, "Position");
                    var node_IsPitLimiterOn = LegacyPropertyXMLHelper.GetNode(displayLedChildren, "IsPitLimiterOn");
                    var node_IsAbsInAction = LegacyPropertyXMLHelper.GetNode(displayLedChildren, "IsAbsInAction");
                    var node_IsDrsAllowed = LegacyPropertyXMLHelper.GetNode(displayLedChildren, "IsDrsAllowed");
                    var node_IsTcInAction = LegacyPropertyXMLHelper.GetNode(displayLedChildren, "IsTcInAction");
                    var node_iRPM = LegacyPropertyXMLHelper.GetNode(displayLedChildren, "iRPM");
                    var node_LapNumber = LegacyPropertyXMLHelper.GetNode(displayLedChildren, "LapNumber");
                    var node_TCGraphics = LegacyPropertyXMLHelper.GetNode(displayLedChildren, "TCGraphics");
                    var node_ABSGraphics = LegacyPropertyXMLHelper.GetNode(displayLedChildren, "ABSGraphics");
                    var node_EngineMap = LegacyPropertyXMLHelper.GetNode(displayLedChildren, "EngineMap");
                    var node_IsInPitLedDisplay = LegacyPropertyXMLHelper.GetNode(displayLedChildren, "IsInPitLedDisplay");
                    var node_iBrakeBias = LegacyPropertyXMLHelper.GetNode(displayLedChildren, "iBrakeBias");

                    var node_RevLedFlashPercentage = LegacyPropertyXMLHelper.GetNode(displayLedChildren, "RpmSliderFlash");
                    var node_RevLedFlashRaw = LegacyPropertyXMLHelper.GetNode(displayLedChildren, "RpmSliderRawFlash");
                    var node_RevLedRawMax = LegacyPropertyXMLHelper.GetNode(displayLedChildren, "RpmSliderRawRpmMax");
                    var node_RevLedRawMin = LegacyPropertyXMLHelper.GetNode(displayLedChildren, "RpmSliderRawRpmMin");
                    var node_RevLedMode = LegacyPropertyXMLHelper.GetNode(displayLedChildren, "RpmMode");
                    var node_ShowBracketSlider = LegacyPropertyXMLHelper.GetNode(displayLedChildren, "ShowBracketSlider");

                    // The comparison ignores case, so "True" and "true" both enable the display,
                    // and any other text disables it.
                    displayLedProp.IsEnabled = node.Value.ToLower() == "true";
                    // Each priority is parsed as an unsigned integer with invariant culture and
                    // cast straight to LED_PRIORITY_LEVEL, so "2" becomes priority value 2. Text
                    // such as "-1" or "abc" throws, and the whole read returns null.
                    displayLedProp.Speed.Prio = (LED_PRIORITY_LEVEL)Convert.ToUInt32(node_Speed.Value, CultureInfo.InvariantCulture);
                    displayLedProp.Fuel_I.Prio = (LED_PRIORITY_LEVEL)Convert.ToUInt32(node_Fuel.Value, CultureInfo.InvariantCulture);
                    displayLedProp.iERS.Prio = (LED_PRIORITY_LEVEL)Convert.ToUInt32(node_iERS.Value, CultureInfo.InvariantCulture);
                    displayLedProp.Sector.Prio = (LED_PRIORITY_LEVEL)Convert.ToUInt32(node_Sector.Value, CultureInfo.InvariantCulture);
                    displayLedProp.Gear.Prio = (LED_PRIORITY_LEVEL)Convert.ToUInt32(node_Gear.Value, CultureInfo.InvariantCulture);
                    displayLedProp.Position.Prio = (LED_PRIORITY_LEVEL)Convert.ToUInt32(node_Position.Value, CultureInfo.InvariantCulture);
                    displayLedProp.IsPitLimiterOn.Prio = (LED_PRIORITY_LEVEL)Convert.ToUInt32(node_IsPitLimiterOn.Value, CultureInfo.InvariantCulture);
                    displayLedProp.IsAbsInAction.Prio = (LED_PRIORITY_LEVEL)Convert.ToUInt32(node_IsAbsInAction.Value, CultureInfo.InvariantCulture);
                    displayLedProp.IsDrsAllowed.Prio = (LED_PRIORITY_LEVEL)Convert.ToUInt32(node_IsDrsAllowed.Value, CultureInfo.InvariantCulture);
                    displayLedProp.IsTcInAction.Prio = (LED_PRIORITY_LEVEL)Convert.ToUInt32(node_IsTcInAction.Value, CultureInfo.InvariantCulture);
                    displayLedProp.iRPM.Prio = (LED_PRIORITY_LEVEL)Convert.ToUInt32(node_iRPM.Value, CultureInfo.InvariantCulture);
                    displayLedProp.LapNumber.Prio = (LED_PRIORITY_LEVEL)Convert.ToUInt32(node_LapNumber.Value, CultureInfo.InvariantCulture);
                    displayLedProp.TCGraphics.Prio = (LED_PRIORITY_LEVEL)Convert.ToUInt32(node_TCGraphics.Value, CultureInfo.InvariantCulture);
                    displayLedProp.ABSGraphics.Prio = (LED_PRIORITY_LEVEL)Convert.ToUInt32(node_ABSGraphics.Value, CultureInfo.InvariantCulture);
                    displayLedProp.EngineMap.Prio = (LED_PRIORITY_LEVEL)Convert.ToUInt32(node_EngineMap.Value, CultureInfo.InvariantCulture);
                    displayLedProp.IsInPitLedDisplay.Prio = (LED_PRIORITY_LEVEL)Convert.ToUInt32(node_IsInPitLedDisplay.Value, CultureInfo.InvariantCulture);
                    displayLedProp.iBrakeBias.Prio = (LED_PRIORITY_LEVEL)Convert.ToUInt32(node_iBrakeBias.Value, CultureInfo.InvariantCulture);

                    //
                    // Ignore UsePerGearFeature
                    //
                    displayLedProp.ShiftBracketsProperty.UsePerGearFeature = false;
                    // RpmMode seeds RawEnabled, but the IsInRawMode value read from
                    // BehaviorRevLedWheel further down overrides it when present, so that later
                    // block must stay after this one.
                    if (node_RevLedMode != null)
                    {
                        displayLedProp.ShiftBracketsProperty.RawEnabled = node_RevLedMode.Value.ToLower() == "true";
                    }
                    //
                    if (node_RevLedFlashPercentage != null)
                    {
                        // Parsed as a double with invariant culture, so "95.5" reads as 95.5
                        // whatever the machine locale. Only the default gear receives the legacy
                        // flash values.
                        displayLedProp.ShiftBracketsProperty.DefaultGear.FlashPercentage = Convert.ToDouble(node_RevLedFlashPercentage.Value, CultureInfo.InvariantCulture);
                    }

                    if (node_RevLedFlashRaw != null)
                    {
                        // FlashRaw must be non-negative integer text; "-5" throws and makes the
                        // whole read return null.
                        displayLedProp.ShiftBracketsProperty.DefaultGear.FlashRaw = Convert.ToUInt32(node_RevLedFlashRaw.Value, CultureInfo.InvariantCulture);
                    }

                    if (node_RevLedRawMin != null)
                    {
                        // The raw bounds are signed here. ShiftBracketsFromLegacyProp casts them
                        // to UInt32 during the 3.4 step.
                        displayLedProp.ShiftBracketsProperty.RawMin = Convert.ToInt32(node_RevLedRawMin.Value, CultureInfo.InvariantCulture);
                    }

                    if (node_RevLedRawMax != null)
                    {
                        displayLedProp.ShiftBracketsProperty.RawMax = Convert.ToInt32(node_RevLedRawMax.Value, CultureInfo.InvariantCulture);
                    }

                    // BehaviorRevLedWheel sits directly under the root beside ThreeDigitLed, so it
                    // is looked up in the root dictionary, not in the display children.
                    var behaviorRevLedWheelChildren = LegacyPropertyXMLHelper.Childrens2Dict(
                        LegacyPropertyXMLHelper.GetNode(childs, "BehaviorRevLedWheel")
                    );

                    if (behaviorRevLedWheelChildren != null)
                    {
                        // A missing IsInRawMode child leaves the RpmMode-derived value, or the
                        // default, as it was.
                        var nodeIsInRaw = LegacyPropertyXMLHelper.GetNode(behaviorRevLedWheelChildren, "IsInRawMode");
                        if (nodeIsInRaw != null)
                        {
                            displayLedProp.ShiftBracketsProperty.RawEnabled = nodeIsInRaw.Value.ToLower() == "true";
                        }
                    }

                    return displayLedProp;
                }
            }

            catch (Exception E)
            {
                // Only the exception message is logged. The caller sees just the null and still
                // saves the root that has already been restamped.
                LOGGER.Trace(ERROR, "PWSProfile::GetPropertyDisplayLed() failed: " + E.Message);
                return null;
            }

            return null;
        }

        /// <summary>
        /// Loads the file and lets GetPropertyDisplayLed restamp the root to 3.1 and read
        /// ThreeDigitLed. It then appends the converted section as a new BehaviorDisplayLed child
        /// and saves over the same path.
        /// </summary>
        private static string UpdateFrom3_0To3_1(string File)
        {
            try
            {
                //
                // Fix for 3_0
                //
                XDocument xml = XDocument.Load(File);
                XElement prop = xml.Root;
                // A null result does not stop the save below: the file is written with whatever
                // root attributes GetPropertyDisplayLed already set, and the method still returns
                // "3.1".
                var displayLedChildren = GetPropertyDisplayLed(xml);
                if (displayLedChildren != null)
                {
                    //Add as new chilren of property
                    //
                    XElement displayLedNode = displayLedChildren.BuildXMLElement("BehaviorDisplayLed");
                    prop.Add(displayLedNode);
                }
                xml.Save(File);
            }
            catch (Exception E)
            {
                LOGGER.Trace(ERROR, "PWSProfile::UpdateFrom3_0To3_1() failed: " + E.Message);
                // "0" is the failure marker, distinct from every version string the steps return.
                return "0";
            }

            return "3.1";
        }

        public static FlagLed FlagLedFromNode(XElement Node)
        {
            // The stored integer packs two colours with 4 bits per channel into bits 12 to 35,
            // from r1 at bits 32-35 down to b2 at bits 12-15. For example, 4886716416
            // (0x123456000) gives r1=1, g1=2, b1=3, r2=4, g2=5, b2=6; the low 12 bits and any bits
            // above 35 are ignored.
            Int64 value = Convert.ToInt64(Node.Value, CultureInfo.InvariantCulture);
            int r1 = (int)((value >> 32) & 0xf);
            int g1 = (int)((value >> 28) & 0xf);
            int b1 = (int)((value >> 24) & 0xf);
            int r2 = (int)((value >> 20) & 0xf);
            int g2 = (int)((value >> 16) & 0xf);
            int b2 = (int)((value >> 12) & 0xf);

            // The LED counts as enabled when the Disabled attribute reads "false" in any letter
            // case. A missing Disabled attribute throws, and GetPropertyFlagLeds turns that into a
            // null result.
            var x = FlagLed.Create(Node.Attribute("Disabled").Value.ToLower() == "false", new int[] { r1, g1, b1, r2, g2, b2 });

            return x;
        }

        public static FlagLedsProfile GetPropertyFlagLeds(XDocument XmlFile)
        {
            // Reads the legacy LedFlags section into a FlagLedsProfile and, like
            // GetPropertyDisplayLed, restamps the given document's root, here to Version 3.2. Each
            // flag child used below is required: a missing one or an unparsable value throws, and
            // the method logs the message and returns null.
            try
            {
                LegacyPropertyXMLHelper.Childrens2Dict(XmlFile.Root);
                var prop = XmlFile.Root;

                var isRecAttribute = prop.Attribute("IsRecommended");
                bool isRecommended = false;
                if (isRecAttribute != null && isRecAttribute.Value == "True")
                {
                    isRecommended = true;
                }

                prop.RemoveAttributes();
                prop.SetAttributeValue("Version", "3.2");
                if (isRecommended) prop.SetAttributeValue("IsRecommended", "True");

                var childs = LegacyPropertyXMLHelper.Childrens2Dict(prop);

                var flagLedsNode = LegacyPropertyXMLHelper.GetNode(childs, "LedFlags");

                var flagLedsChildren = LegacyPropertyXMLHelper.Childrens2Dict(flagLedsNode);

                var flagLedsProp = new FlagLedsProfile();

                if (flagLedsChildren != null)
                {
                    var node_Enabled = LegacyPropertyXMLHelper.GetNode(flagLedsChildren, "Enabled");
                    var node_Brightness = LegacyPropertyXMLHelper.GetNode(flagLedsChildren, "Brightness");
                    var node_WheelSpin = LegacyPropertyXMLHelper.GetNode(flagLedsChildren, "WheelSpin");
                    var node_WheelLock = LegacyPropertyXMLHelper.GetNode(flagLedsChildren, "WheelLock");
                    var node_IsInPit = LegacyPropertyXMLHelper.GetNode(flagLedsChildren, "IsInPit");
                    var node_IsPitLimiterOn = LegacyPropertyXMLHelper.GetNode(flagLedsChildren, "IsPitLimiterOn");
                    var node_IsAbsIsInAction = LegacyPropertyXMLHelper.GetNode(flagLedsChildren, "IsAbsInAction");
                    var node_IsTcIsInAction = LegacyPropertyXMLHelper.GetNode(flagLedsChildren, "IsTcInAction");
                    var node_IsDrsAllowed = LegacyPropertyXMLHelper.GetNode(flagLedsChildren, "IsDrsAllowed");
                    var node_IsDrsInAction = LegacyPropertyXMLHelper.GetNode(flagLedsChildren, "IsDrsActive");
                    var node_FlagRed = LegacyPropertyXMLHelper.GetNode(flagLedsChildren, "IsFlagRed");
                    var node_FlagYellow = LegacyPropertyXMLHelper.GetNode(flagLedsChildren, "IsFlagYellow");
                    var node_FlagBlue = LegacyPropertyXMLHelper.GetNode(flagLedsChildren, "IsFlagBlue");
                    var node_FlagGreen = LegacyPropertyXMLHelper.GetNode(flagLedsChildren, "IsFlagGreen");
                    var node_FlagWhite = LegacyPropertyXMLHelper.GetNode(flagLedsChildren, "IsFlagWhite");

                    // Unlike the display reader, this check is case-sensitive, so only "True"
                    // enables the flag LEDs.
                    flagLedsProp.IsEnabled = node_Enabled.Value == "True";
                    flagLedsProp.WheelSpin = FlagLedFromNode(node_WheelSpin);
                    flagLedsProp.WheelLock = FlagLedFromNode(node_WheelLock);
                    flagLedsProp.IsInPit = FlagLedFromNode(node_IsInPit);
                    flagLedsProp.IsPitLimiterOn = FlagLedFromNode(node_IsPitLimiterOn);
                    flagLedsProp.IsAbsInAction = FlagLedFromNode(node_IsAbsIsInAction);
                    flagLedsProp.IsTCInAction = FlagLedFromNode(node_IsTcIsInAction);
                    flagLedsProp.IsDrsAllowed = FlagLedFromNode(node_IsDrsAllowed);
                    flagLedsProp.IsDrsInAction = FlagLedFromNode(node_IsDrsInAction);
                    flagLedsProp.IsFlagRed = FlagLedFromNode(node_FlagRed);
                    flagLedsProp.IsFlagYellow = FlagLedFromNode(node_FlagYellow);
                    flagLedsProp.IsFlagBlue = FlagLedFromNode(node_FlagBlue);
                    flagLedsProp.IsFlagGreen = FlagLedFromNode(node_FlagGreen);
                    flagLedsProp.IsFlagWhite = FlagLedFromNode(node_FlagWhite);

                    return flagLedsProp;
                }
                // Reached when LedFlags yields no child dictionary. By this point the root has
                // already been restamped to 3.2.
                return null;
            }
            catch (Exception E)
            {
                LOGGER.Trace(ERROR, "PWSProfile::GetPropertyFlagLeds() failed: " + E.Message);
                return null;
            }
        }

        private static string UpdateFrom3_1To3_2(string File)
        {
            // Loads the file, then restamps it and reads LedFlags through GetPropertyFlagLeds. The
            // profile goes to a FeaturePropertyUtilXML bound to the root, and FlagLedsSave works
            // on the same document that is then saved. As in the 3.1 step, a null profile still
            // leads to a save and a "3.2" result.
            try
            {
                //
                // Fix for 3_1
                //
                XDocument xml = XDocument.Load(File);
                XElement prop = xml.Root;
                var flagLedsChildren = GetPropertyFlagLeds(xml);
                if (flagLedsChildren != null)
                {
                    //Add as new chilren of property
                    //
                    FeaturePropertyUtilXML chan = new FeaturePropertyUtilXML();
                    chan.SetXMLRoot(prop);
                    chan.FlagLedsSave(flagLedsChildren);
                }
                xml.Save(File);
            }
            catch (Exception E)
            {
                // Any exception, including a missing file or malformed XML from Load, yields "0"
                // with no log entry.
                return "0";
            }
            return "3.2";
        }
        //
        // Revled profile Migratie
        //
        public static RevLedProfile RevLedProfileFromLegacyProp(LegacyPropertyRevLED Prop)
        {
            // Builds a RevLedProfile from the legacy rev-LED object, adding the forward and
            // backward gears in their original order.
            var revLedProfile = new RevLedProfile();
            foreach (var propGearForward in Prop.m_RevLedPropGearForward)
            {
                revLedProfile.RevLedGearsForward.Add(FromLegacyGearProp(propGearForward));
            }
            foreach (var propGearBackward in Prop.m_RevLedPropGearBackward)
            {
                revLedProfile.RevLedGearsBackward.Add(FromLegacyGearProp(propGearBackward));
            }
            revLedProfile.RevLedGearDefault = FromLegacyGearProp(Prop.DefaultGearProperty);
            // Three separate nine-LED strips are converted, for pit lane, pit limiter and flash.
            revLedProfile.PitLaneColorStrip = ColorFromLegacyColor(Prop.PitLaneColorStrip);
            revLedProfile.PitLimiterColorStrip = ColorFromLegacyColor(Prop.m_PitLimiterColorList);
            revLedProfile.FlashColorStrip = ColorFromLegacyColor(Prop.m_RevLedFlashColorList);
            revLedProfile.IsPitLaneEnabled = Prop.m_IsPitLaneEnabled;
            revLedProfile.IsPitLimiterEnabled = Prop.m_IsPitLimiterEnabled;
            revLedProfile.IsFlashEnabled = Prop.m_IsRevLedFlashEnabled;
            revLedProfile.IsEnabled = Prop.IsRevLedEnabled;
            revLedProfile.IsInRawMode = Prop.m_IsInRawMode;
            revLedProfile.IsPerGearMode = Prop.m_IsRevLedPerGearEnabled;
            revLedProfile.MinRPMUI = Prop.RPMRawMin;
            revLedProfile.MaxRPMUI = Prop.RPMRawMax;
            return revLedProfile;
        }

        public static LedColorStrip ColorFromLegacyColor(LegacyPropertyRevLEDColorStrip RevColor)
        {
            // The new strip always has nine LEDs. Each index from 0 to 8 is read from the legacy
            // strip with ColorGet and rebuilt from that colour's ColorIndex.
            var ledColorStrip = new LedColorStrip(9);
            foreach (var index in Enumerable.Range(0, 9))
            {
                ledColorStrip.LedColorSet(index, new LedColor(RevColor.ColorGet(index).ColorIndex));
            }
            return ledColorStrip;
        }

        public static RevLedGearProfile FromLegacyGearProp(LegacyPropertyRevLEDGear Prop)
        {
            // Converts one legacy gear: first both colour strips, then nine percentage thresholds
            // and nine raw thresholds copied by index 0 to 8, then the flash periods and flash
            // thresholds. The target arrays are written by index, so each must already have at
            // least nine slots.
            var gear = new RevLedGearProfile();
            gear.ColorRaw = ColorFromLegacyColor(Prop.ColorRaw);
            gear.ColorPerecentage = ColorFromLegacyColor(Prop.ColorPercentage);
            foreach (var index in Enumerable.Range(0, 9))
            {
                gear.RPMPercentageThreshold[index] = Prop.RevPercentage[index];
            }
            foreach (var index in Enumerable.Range(0, 9))
            {
                gear.RPMRawThreshold[index] = Prop.RevRaw[index];
            }
            gear.PeriodFlashPercentage = Prop.FlashPeriodPercentage;
            gear.PeriodFlashRaw = Prop.FlashPeriodRaw;
            gear.RPMFlashRawThreshold = Prop.RevFlashRaw;
            gear.RPMFlashPercentageThreshold = Prop.RevFlashPercentage;
            return gear;
        }

        public static RevLedProfile? GetRevLedProfile(XDocument XmlFile, string Name)
        {
            try
            {
                // Looks up the child named Name directly under the root and parses it as a legacy
                // rev-LED section. Returns null when FromXMLElement gives null, and logs the
                // message and returns null when anything throws.
                var revLedProp = LegacyPropertyRevLED.FromXMLElement(LegacyPropertyXMLHelper.GetNode(LegacyPropertyXMLHelper.Childrens2Dict(XmlFile.Root), Name));
                if (revLedProp != null)
                {
                    return RevLedProfileFromLegacyProp(revLedProp);
                }
            }
            catch (Exception E)
            {
                LOGGER.Trace(ERROR, "PWSProfile::GetRevLedProfile() failed: " + E.Message);
                return null;
            }
            return null;
        }

        private static string UpdateFrom3_2To3_3(string File)
        {
            // Unlike the earlier steps, this one restamps the root itself before reading. It then
            // converts the wheel and base rev-LED sections independently and writes each under its
            // new name only when that legacy element parsed, so a file that has only one of them
            // gains only one new section.
            try
            {
                //
                // Fix for 3_3
                //
                XDocument xml = XDocument.Load(File);
                XElement prop = xml.Root;
                var isRecAttribute = prop.Attribute("IsRecommended");
                bool isRecommended = false;
                if (isRecAttribute != null && isRecAttribute.Value == "True")
                {
                    isRecommended = true;
                }

                prop.RemoveAttributes();
                prop.SetAttributeValue("Version", "3.3");
                if (isRecommended) prop.SetAttributeValue("IsRecommended", "True");

                // BehaviorRevLedWheel is the same element whose IsInRawMode child the 3.1 step
                // already consulted.
                var revLedProfileWheel = GetRevLedProfile(xml, "BehaviorRevLedWheel");
                if (revLedProfileWheel != null)
                {
                    //Add as new chilren of property
                    //
                    FeaturePropertyUtilXML chan = new FeaturePropertyUtilXML();
                    chan.SetXMLRoot(prop);
                    chan.RevLedSave(revLedProfileWheel, "RevLedProfileWheel");
                }
                var revLedProfileBase = GetRevLedProfile(xml, "BehaviorRevLedBase");
                if (revLedProfileBase != null)
                {
                    //Add as new chilren of property
                    //
                    FeaturePropertyUtilXML chan = new FeaturePropertyUtilXML();
                    chan.SetXMLRoot(prop);
                    chan.RevLedSave(revLedProfileBase, "RevLedProfileBase");
                }
                xml.Save(File);
            }
            catch (Exception E)
            {
                return "0";
            }
            return "3.3";
        }

        // Display Led Profile Migratie
        //
        public static DisplayLedProfile DisplayLedFromLegacyProp(LegacyPropertyDisplayLED Prop)
        {
            // Every display item keeps only its priority. The shift-bracket settings go through
            // ShiftBracketsFromLegacyProp, and IsEnabled is copied as it is.
            return new DisplayLedProfile()
            {
                ShiftBracketsItem = ShiftBracketsFromLegacyProp(Prop.ShiftBracketsProperty),
                Speed = DisplayLedItemFromLegacyProp(Prop.Speed),
                iRPM = DisplayLedItemFromLegacyProp(Prop.iRPM),
                Fuel_I = DisplayLedItemFromLegacyProp(Prop.Fuel_I),
                Gear = DisplayLedItemFromLegacyProp(Prop.Gear),
                TCGraphics = DisplayLedItemFromLegacyProp(Prop.TCGraphics),
                IsTcInAction = DisplayLedItemFromLegacyProp(Prop.IsTcInAction),
                ABSGraphics = DisplayLedItemFromLegacyProp(Prop.ABSGraphics),
                IsAbsInAction = DisplayLedItemFromLegacyProp(Prop.IsAbsInAction),
                EngineMap = DisplayLedItemFromLegacyProp(Prop.EngineMap),
                IsDrsAllowed = DisplayLedItemFromLegacyProp(Prop.IsDrsAllowed),
                IsPitLimiterOn = DisplayLedItemFromLegacyProp(Prop.IsPitLimiterOn),
                IsInPitLedDisplay = DisplayLedItemFromLegacyProp(Prop.IsInPitLedDisplay),
                LapNumber = DisplayLedItemFromLegacyProp(Prop.LapNumber),
                Position = DisplayLedItemFromLegacyProp(Prop.Position),
                Sector = DisplayLedItemFromLegacyProp(Prop.Sector),
                iERS = DisplayLedItemFromLegacyProp(Prop.iERS),
                iBrakeBias = DisplayLedItemFromLegacyProp(Prop.iBrakeBias),
                IsEnabled = Prop.IsEnabled,
            };
        }

        public static DisplayLedItem DisplayLedItemFromLegacyProp(LegacyPropertyDisplayLEDItem Prop)
        {
            // Prio is the only value taken from the legacy item.
            return new DisplayLedItem()
            {
                Prio = Prop.Prio,
            };
        }

        public static ShiftBracketsGearItem.DisplayLedShiftBrackets ShiftBracketsFromLegacyProp(LegacyPropertyDisplayLEDShiftBrackets Prop)
        {
            var ledShiftBrackets = new ShiftBracketsGearItem.DisplayLedShiftBrackets();
            ledShiftBrackets.MinRPMUI = (UInt32)Prop.RawMin;
            ledShiftBrackets.MaxRPMUI = (UInt32)Prop.RawMax;
            // Forward gears take indexes 0 to MaxGear-1, each converted from the legacy gear at
            // the same index.
            for (int index = 0; index < Prop.MaxGear; index++)
            {
                ledShiftBrackets.RPMGearProfileSetOrAppend(FromLegacyGearProp(Prop.GetGearProperty(index)), index, false);

            }
            // Reverse gears are addressed with negative indexes. A MinGear of -2 runs the loop for
            // index 0 and 1, which map to gears -1 and -2. A MinGear of 0 or above skips the loop.
            for (int index = 0; index < -Prop.MinGear; index++)
            {
                var reverseGear = -index - 1;
                ledShiftBrackets.RPMGearProfileSetOrAppend(FromLegacyGearProp(Prop.GetGearProperty(reverseGear)), reverseGear, false);
            }
            // The default gear is converted on its own, outside the per-gear loops. The 3.1 step
            // put the legacy flash values on this default gear.
            ledShiftBrackets.GearDefault = FromLegacyGearProp(Prop.DefaultGear);
            // IsPerGearMode and IsRawEnabled take the flags as read back from the legacy display
            // section.
            ledShiftBrackets.IsPerGearMode = Prop.UsePerGearFeature;
            ledShiftBrackets.IsRawEnabled = Prop.RawEnabled;
            return ledShiftBrackets;
        }

        public static ShiftBracketsGearItem FromLegacyGearProp(LegacyPropertyDisplayLEDShiftBracketsGear Prop)
        {
            // A shift-bracket gear carries only two flash thresholds, the percentage one and the
            // raw one.
            return new ShiftBracketsGearItem()
            {
                FlashPercentage = Prop.FlashPercentage,
                FlashRaw = Prop.FlashRaw
            };
        }

        public static DisplayLedProfile? GetDisplayLedProfile(XDocument XmlFile, string Name)
        {
            try
            {
                // Same lookup-and-convert shape as GetRevLedProfile, here for the display section
                // named Name.
                var displayLedProp = LegacyPropertyDisplayLED.FromXMLElement(LegacyPropertyXMLHelper.GetNode(LegacyPropertyXMLHelper.Childrens2Dict(XmlFile.Root), Name));
                if (displayLedProp != null)
                {
                    return DisplayLedFromLegacyProp(displayLedProp);
                }
            }
            catch (Exception E)
            {
                LOGGER.Trace(ERROR, "PWSProfile::GetDisplayLedProfile() failed: " + E.Message);
                return null;
            }
            return null;
        }

        private static string UpdateFrom3_3To3_4(string File)
        {
            // Final step: restamps the root to 3.4, reads back the BehaviorDisplayLed element
            // written by the 3.0 to 3.1 step, converts it and writes it with
            // DisplayLedProfileSave. If that element is absent or cannot be parsed, the file is
            // still saved as 3.4 and the method returns "3.4".
            try
            {
                //
                // Fix for 3_3
                //
                XDocument xml = XDocument.Load(File);
                XElement prop = xml.Root;
                var isRecAttribute = prop.Attribute("IsRecommended");
                bool isRecommended = false;
                if (isRecAttribute != null && isRecAttribute.Value == "True")
                {
                    isRecommended = true;
                }

                prop.RemoveAttributes();
                prop.SetAttributeValue("Version", "3.4");
                if (isRecommended) prop.SetAttributeValue("IsRecommended", "True");

                var displayLedProfile = GetDisplayLedProfile(xml, "BehaviorDisplayLed");
                if (displayLedProfile != null)
                {
                    FeaturePropertyUtilXML chan = new FeaturePropertyUtilXML();
                    chan.SetXMLRoot(prop);
                    chan.DisplayLedProfileSave(displayLedProfile);
                }
                xml.Save(File);
            }
            catch (Exception E)
            {
                return "0";
            }
            return "3.4";
        }

        public static void SetValueFromNode(XElement Node, ref int Value)
        {
            // Overwrites Value with the node's integer text parsed under invariant culture, so
            // "42" sets it to 42. A null node, or text that does not parse such as "12a", leaves
            // Value as it was, because the exception is swallowed.
            try
            {
                if (Node != null)
                {
                    Value = Convert.ToInt32(Node.Value, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void SetValueFromNode(XElement Node, ref bool Value)
        {
            // Any text other than "true" in some letter case sets Value to false, so "yes" or "1"
            // gives false. Only a null node leaves Value unchanged.
            try
            {
                if (Node != null)
                {
                    Value = Node.Value.ToLower() == "true";
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
