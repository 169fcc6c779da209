/*
 * Upgrades a profile XML file in place, one format step at a time. Each private UpdateFromX_YToX_Z
 * method loads the file, reads a legacy section into an intermediate object, converts it to the
 * newer profile type, writes it under the root and saves to the same path. It returns the new
 * version string, or "0" on any exception. Every step rewrites the root's attributes so that only
 * Version remains, plus IsRecommended="True" when it was exactly "True" before. The steps feed
 * each other: 3.3→3.4 reads the BehaviorDisplayLed element that 3.0→3.1 adds.
 */
using GameControlService.Features;
using static GameControlService.Features.Feature_FlagLed;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace ProfileUpdater
{
    public static partial class PWSProfile
    {
        /// <summary>
        /// Reads the legacy ThreeDigitLed section into a LegacyPropertyDisplayLED and, as a side
        /// effect, restamps the root as version 3.1. The restamp changes the caller's document, so
        /// UpdateFrom3_0To3_1 saves the new version even when this returns null. Any required child
        /// that is missing or not numeric throws, which is logged and turns into a null result.
        /// </summary>
        public static LegacyPropertyDisplayLED GetPropertyDisplayLed(XDocument XmlFile)
        {
            try
            {
                Dictionary<string, XElement> RootDict = LegacyPropertyXMLHelper.Childrens2Dict(XmlFile.Root);
                XElement Root = XmlFile.Root;

                    // The marker must be read before RemoveAttributes wipes it. The comparison is
                    // case-sensitive, so a stored "true" or "TRUE" is not carried over.
                    XAttribute RecommendedAttr = Root.Attribute("IsRecommended");
                    bool IsRecommended = false;
                    if (RecommendedAttr != null && RecommendedAttr.Value == "True")
                    {
                        IsRecommended = true;
                    }

                // Every root attribute is dropped, not only Version. Any other attribute the file
                // had is lost, and only Version and the restored IsRecommended remain.
                Root.RemoveAttributes();
                Root.SetAttributeValue("Version",      "3.1");

                if (IsRecommended)
                {
                    Root.SetAttributeValue("IsRecommended", "True");
                }

                Dictionary<string, XElement> PropDict = LegacyPropertyXMLHelper.Childrens2Dict(Root);

                // Result is filled only when this dictionary is non-null. Otherwise control falls
                // through to the final return null.
                Dictionary<string, XElement> DisplayLedProperty = LegacyPropertyXMLHelper.Childrens2Dict(LegacyPropertyXMLHelper.GetNode(PropDict, "ThreeDigitLed"));

                LegacyPropertyDisplayLED Result = new LegacyPropertyDisplayLED();

                if (DisplayLedProperty != null)
                {
                    // Each required node below is dereferenced without a null check, so one absent
                    // element makes the whole result null through the catch.
                    XElement Enabled = LegacyPropertyXMLHelper.GetNode(DisplayLedProperty, "Enabled");
                    XElement Speed = LegacyPropertyXMLHelper.GetNode(DisplayLedProperty, "Speed");
                    XElement Fuel_I = LegacyPropertyXMLHelper.GetNode(DisplayLedProperty, "Fuel_I");
                    XElement iERS = LegacyPropertyXMLHelper.GetNode(DisplayLedProperty, "iERS");
                    XElement Sector = LegacyPropertyXMLHelper.GetNode(DisplayLedProperty, "Sector");
                    XElement Gear = LegacyPropertyXMLHelper.GetNode(DisplayLedProperty, "Gear");
                    XElement Position = LegacyPropertyXMLHelper.GetNode(DisplayLedProperty, "Position");
                    XElement IsPitLimiterOn = LegacyPropertyXMLHelper.GetNode(DisplayLedProperty, "IsPitLimiterOn");
                    XElement IsAbsInAction = LegacyPropertyXMLHelper.GetNode(DisplayLedProperty, "IsAbsInAction");
                    XElement IsDrsAllowed = LegacyPropertyXMLHelper.GetNode(DisplayLedProperty, "IsDrsAllowed");
                    XElement IsTcInAction = LegacyPropertyXMLHelper.GetNode(DisplayLedProperty, "IsTcInAction");
                    XElement iRPM = LegacyPropertyXMLHelper.GetNode(DisplayLedProperty, "iRPM");
                    XElement LapNumber = LegacyPropertyXMLHelper.GetNode(DisplayLedProperty, "LapNumber");
                    XElement TCGraphics = LegacyPropertyXMLHelper.GetNode(DisplayLedProperty, "TCGraphics");
                    XElement ABSGraphics = LegacyPropertyXMLHelper.GetNode(DisplayLedProperty, "ABSGraphics");
                    XElement EngineMap = LegacyPropertyXMLHelper.GetNode(DisplayLedProperty, "EngineMap");
                    XElement IsInPitLedDisplay = LegacyPropertyXMLHelper.GetNode(DisplayLedProperty, "IsInPitLedDisplay");
                    XElement iBrakeBias = LegacyPropertyXMLHelper.GetNode(DisplayLedProperty, "iBrakeBias");
                    XElement RpmSliderFlash = LegacyPropertyXMLHelper.GetNode(DisplayLedProperty, "RpmSliderFlash");
                    XElement RpmSliderRawFlash = LegacyPropertyXMLHelper.GetNode(DisplayLedProperty, "RpmSliderRawFlash");
                    XElement RpmSliderRawRpmMax = LegacyPropertyXMLHelper.GetNode(DisplayLedProperty, "RpmSliderRawRpmMax");
                    XElement RpmSliderRawRpmMin = LegacyPropertyXMLHelper.GetNode(DisplayLedProperty, "RpmSliderRawRpmMin");
                    XElement RpmMode = LegacyPropertyXMLHelper.GetNode(DisplayLedProperty, "RpmMode");

                    XElement ShowBracketSlider = LegacyPropertyXMLHelper.GetNode(DisplayLedProperty, "ShowBracketSlider");

                    // Unlike the flag-LED reader, this match ignores case, so "True", "true" and
                    // "TRUE" all enable the display.
                    Result.IsEnabled = Enabled.Value.ToLower() == "true";

                    // Convert.ToUInt32 throws on text that is negative, fractional or above
                    // 4294967295, which aborts the whole conversion. The enum cast does not check
                    // range, so an out-of-range number such as 99 becomes a LED_PRIORITY_LEVEL
                    // value with no name.
                    Result.Speed.Prio =  (LED_PRIORITY_LEVEL) Convert.ToUInt32(Speed.Value, CultureInfo.InvariantCulture);
                    Result.Fuel_I.Prio = (LED_PRIORITY_LEVEL) Convert.ToUInt32(Fuel_I.Value, CultureInfo.InvariantCulture);
                    Result.iERS.Prio = (LED_PRIORITY_LEVEL) Convert.ToUInt32(iERS.Value, CultureInfo.InvariantCulture);
                    Result.Sector.Prio = (LED_PRIORITY_LEVEL) Convert.ToUInt32(Sector.Value, CultureInfo.InvariantCulture);
                    Result.Gear.Prio = (LED_PRIORITY_LEVEL) Convert.ToUInt32(Gear.Value, CultureInfo.InvariantCulture);
                    Result.Position.Prio = (LED_PRIORITY_LEVEL) Convert.ToUInt32(Position.Value, CultureInfo.InvariantCulture);
                    Result.IsPitLimiterOn.Prio = (LED_PRIORITY_LEVEL) Convert.ToUInt32(IsPitLimiterOn.Value, CultureInfo.InvariantCulture);
                    Result.IsAbsInAction.Prio = (LED_PRIORITY_LEVEL) Convert.ToUInt32(IsAbsInAction.Value, CultureInfo.InvariantCulture);
                    Result.IsDrsAllowed.Prio = (LED_PRIORITY_LEVEL) Convert.ToUInt32(IsDrsAllowed.Value, CultureInfo.InvariantCulture);
                    Result.IsTcInAction.Prio = (LED_PRIORITY_LEVEL) Convert.ToUInt32(IsTcInAction.Value, CultureInfo.InvariantCulture);
                    Result.iRPM.Prio = (LED_PRIORITY_LEVEL) Convert.ToUInt32(iRPM.Value, CultureInfo.InvariantCulture);
                    Result.LapNumber.Prio = (LED_PRIORITY_LEVEL) Convert.ToUInt32(LapNumber.Value, CultureInfo.InvariantCulture);
                    Result.TCGraphics.Prio = (LED_PRIORITY_LEVEL) Convert.ToUInt32(TCGraphics.Value, CultureInfo.InvariantCulture);
                    Result.ABSGraphics.Prio = (LED_PRIORITY_LEVEL) Convert.ToUInt32(ABSGraphics.Value, CultureInfo.InvariantCulture);
                    Result.EngineMap.Prio = (LED_PRIORITY_LEVEL) Convert.ToUInt32(EngineMap.Value, CultureInfo.InvariantCulture);
                    Result.IsInPitLedDisplay.Prio = (LED_PRIORITY_LEVEL) Convert.ToUInt32(IsInPitLedDisplay.Value, CultureInfo.InvariantCulture);
                    Result.iBrakeBias.Prio = (LED_PRIORITY_LEVEL) Convert.ToUInt32(iBrakeBias.Value, CultureInfo.InvariantCulture);

                    // Legacy files had no per-gear settings, so only DefaultGear receives the
                    // flash values below.
                    Result.ShiftBracketsProperty.UsePerGearFeature =  false;

                    // The slider nodes are optional. When one is absent, the matching field keeps
                    // whatever value the new LegacyPropertyDisplayLED already held.
                    if (RpmMode != null)
                    {
                        Result.ShiftBracketsProperty.RawEnabled = RpmMode.Value.ToLower() == "true";
                    }

                    if (RpmSliderFlash != null)
                    {
                        // This is parsed as a double with the invariant culture, so "92.5" is read
                        // with a dot as the decimal separator whatever the machine locale.
                        Result.ShiftBracketsProperty.DefaultGear.FlashPercentage = Convert.ToDouble(RpmSliderFlash.Value, CultureInfo.InvariantCulture);
                    }

                    if (RpmSliderRawFlash != null)
                    {
                        Result.ShiftBracketsProperty.DefaultGear.FlashRaw = Convert.ToUInt32(RpmSliderRawFlash.Value, CultureInfo.InvariantCulture);
                    }

                    if (RpmSliderRawRpmMin != null)
                    {
                        Result.ShiftBracketsProperty.RawMin = Convert.ToInt32(RpmSliderRawRpmMin.Value, CultureInfo.InvariantCulture);
                    }

                    if (RpmSliderRawRpmMax != null)
                    {
                        Result.ShiftBracketsProperty.RawMax = Convert.ToInt32(RpmSliderRawRpmMax.Value, CultureInfo.InvariantCulture);
                    }

                    /* Override previous settings to newer ones, BehaviorRevLedWheel moved in a/this version to new place */
                    Dictionary<string, XElement> RevLedWheelProperty = LegacyPropertyXMLHelper.Childrens2Dict(LegacyPropertyXMLHelper.GetNode(PropDict, "BehaviorRevLedWheel"));

                    // This runs after the RpmMode read, so IsInRawMode wins when both exist. For
                    // example, RpmMode "false" with IsInRawMode "True" leaves RawEnabled true.
                    if (RevLedWheelProperty != null)
                    {
                        XElement IsInRawMode1 = LegacyPropertyXMLHelper.GetNode(RevLedWheelProperty, "IsInRawMode");

                        if (IsInRawMode1 != null)
                        {
                            Result.ShiftBracketsProperty.RawEnabled = IsInRawMode1.Value.ToLower() == "true";
                        }
                    }

                    return Result;
                }
            }
            catch (Exception e)
            {
                // Only the message is logged. The caller sees null and still saves the already
                // restamped document.
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PWSProfile::GetPropertyDisplayLed() failed: " + e.Message);
                return null;
            }

            // Reached only when the ThreeDigitLed dictionary was null and nothing threw.
            return null;
        }

        /// <summary>
        /// Loads the file, adds a new BehaviorDisplayLed element built from the legacy
        /// ThreeDigitLed data, and writes the document back over the same path. The ThreeDigitLed
        /// element itself is left in place.
        /// </summary>
        private static string UpdateFrom3_0To3_1(string File)
        {
            try
            {
                // If loading fails, the file is untouched and "0" is returned.
                XDocument XmlFile = XDocument.Load(File);
                XElement Root = XmlFile.Root;

                /* Update from 3.0 to 3.1*/
                LegacyPropertyDisplayLED DisplayLed = GetPropertyDisplayLed(XmlFile);

                // On null, no element is added, but the save below still writes the version-3.1
                // stamp set by the getter.
                if (DisplayLed != null)
                {
                    XElement DisplayLedPropertyNode = DisplayLed.BuildXMLElement("BehaviorDisplayLed");
                    Root.Add(DisplayLedPropertyNode);
                }

                // The save overwrites the source path; no separate copy is written.
                XmlFile.Save(File);
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PWSProfile::UpdateFrom3_0To3_1() failed: " + e.Message);
                // "0" tells the caller that this step failed.
                return "0";
            }

            return "3.1";
        }

        /// <summary>
        /// Unpacks one packed flag-LED record. The element text is a signed 64-bit decimal whose
        /// bits 12–35 hold six 4-bit colour indices, Color0 highest. For example, text 4886716416
        /// (0x123456000) yields colours 1, 2, 3, 4, 5, 6. Bits 0–11 and those above bit 35 are
        /// ignored.
        /// </summary>
        public static FlagLed FlagLedFromNode(XElement Node)
        {
            Int64 ParsedRecord = Convert.ToInt64(Node.Value, CultureInfo.InvariantCulture);
            // 6 Nibble color to upper part of 64bit
            int Color0 = ((int)((ParsedRecord >> 32) & 0x0F));
            int Color1 = ((int)((ParsedRecord >> 28) & 0x0F));
            int Color2 = ((int)((ParsedRecord >> 24) & 0x0F));
            int Color3 = ((int)((ParsedRecord >> 20) & 0x0F));
            int Color4 = ((int)((ParsedRecord >> 16) & 0x0F));
            int Color5 = ((int)((ParsedRecord >> 12) & 0x0F));

            // The first argument is true only when the Disabled attribute reads "false" in any
            // case. A missing Disabled attribute throws NullReferenceException, which the caller's
            // catch turns into null.
            return FlagLed.Create(Node.Attribute("Disabled").Value.ToLower() == "false", [ Color0, Color1, Color2, Color3, Color4, Color5 ]);
        }

        /// <summary>
        /// Reads the legacy LedFlags section into a FlagLedsProfile and restamps the root as
        /// version 3.2. Because the restamp happens first, it survives even when the method then
        /// returns null. Exceptions are logged and yield null, and any missing flag element
        /// voids the whole result.
        /// </summary>
        public static FlagLedsProfile GetPropertyFlagLeds(XDocument XmlFile)
        {
            try
            {
                Dictionary<string, XElement> RootDict = LegacyPropertyXMLHelper.Childrens2Dict(XmlFile.Root);
                XElement Root = XmlFile.Root;

                    /* Copy profiles recommended parameter */
                    XAttribute RecommendedAttr = Root.Attribute("IsRecommended");
                    // Kept before RemoveAttributes for the same reason as in the 3.1 step, with
                    // the same case-sensitive "True" test.
                    bool IsRecommended = false;
                    if (RecommendedAttr != null && RecommendedAttr.Value == "True")
                    {
                        IsRecommended = true;
                    }

                Root.RemoveAttributes();
                Root.SetAttributeValue("Version",      "3.2");

                if (IsRecommended)
                {
                    Root.SetAttributeValue("IsRecommended", "True");
                }

                Dictionary<string, XElement> PropDict = LegacyPropertyXMLHelper.Childrens2Dict(Root);

                Dictionary<string, XElement> Node = LegacyPropertyXMLHelper.Childrens2Dict(LegacyPropertyXMLHelper.GetNode(PropDict, "LedFlags"));

                FlagLedsProfile Result = new FlagLedsProfile();

                if (Node != null)
                {
                    XElement Enabled = LegacyPropertyXMLHelper.GetNode(Node, "Enabled");
                    XElement Brightness = LegacyPropertyXMLHelper.GetNode(Node, "Brightness");
                    XElement WheelSpin = LegacyPropertyXMLHelper.GetNode(Node, "WheelSpin");
                    XElement WheelLock = LegacyPropertyXMLHelper.GetNode(Node, "WheelLock");
                    XElement IsInPit = LegacyPropertyXMLHelper.GetNode(Node, "IsInPit");
                    XElement IsPitLimiterOn = LegacyPropertyXMLHelper.GetNode(Node, "IsPitLimiterOn");
                    XElement IsAbsInAction = LegacyPropertyXMLHelper.GetNode(Node, "IsAbsInAction");
                    XElement IsTcInAction = LegacyPropertyXMLHelper.GetNode(Node, "IsTcInAction");
                    XElement IsDrsAllowed = LegacyPropertyXMLHelper.GetNode(Node, "IsDrsAllowed");
                    // The stored element is named IsDrsActive but feeds the IsDrsInAction
                    // property.
                    XElement IsDrsInAction = LegacyPropertyXMLHelper.GetNode(Node, "IsDrsActive");
                    XElement IsFlagRed = LegacyPropertyXMLHelper.GetNode(Node, "IsFlagRed");
                    XElement IsFlagYellow = LegacyPropertyXMLHelper.GetNode(Node, "IsFlagYellow");
                    XElement IsFlagBlue = LegacyPropertyXMLHelper.GetNode(Node, "IsFlagBlue");
                    XElement IsFlagGreen = LegacyPropertyXMLHelper.GetNode(Node, "IsFlagGreen");
                    XElement IsFlagWhite = LegacyPropertyXMLHelper.GetNode(Node, "IsFlagWhite");

                    // This exact match makes "true" count as disabled, while the display-LED
                    // reader accepts any case.
                    Result.IsEnabled = (Enabled.Value == "True");

                    Result.WheelSpin = FlagLedFromNode(WheelSpin);
                    Result.WheelLock = FlagLedFromNode(WheelLock);
                    Result.IsInPit = FlagLedFromNode(IsInPit);
                    Result.IsPitLimiterOn = FlagLedFromNode(IsPitLimiterOn);
                    Result.IsAbsInAction = FlagLedFromNode(IsAbsInAction);
                    Result.IsTCInAction  = FlagLedFromNode(IsTcInAction);
                    Result.IsDrsAllowed = FlagLedFromNode(IsDrsAllowed);
                    Result.IsDrsInAction = FlagLedFromNode(IsDrsInAction);
                    Result.IsFlagRed = FlagLedFromNode(IsFlagRed);
                    Result.IsFlagYellow = FlagLedFromNode(IsFlagYellow);
                    Result.IsFlagBlue = FlagLedFromNode(IsFlagBlue);
                    Result.IsFlagGreen = FlagLedFromNode(IsFlagGreen);
                    Result.IsFlagWhite = FlagLedFromNode(IsFlagWhite);

                    return Result;
                }

                // The LedFlags dictionary was null; the caller then skips the save helper but
                // still writes the restamped document.
                return null;
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PWSProfile::GetPropertyFlagLeds() failed: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Converts legacy flag-LED settings into the newer layout and saves the file in place. It
        /// returns "3.2", or "0" when loading, converting or saving throws.
        /// </summary>
        private static string UpdateFrom3_1To3_2(string File)
        {
            try
            {
                XDocument XmlFile = XDocument.Load(File);
                XElement Root = XmlFile.Root;

                /* Update from 3.1 to 3.2*/
                FlagLedsProfile FlagLeds = GetPropertyFlagLeds(XmlFile);

                if (FlagLeds != null)
                {
                    // The helper is pointed at this document's Root before FlagLedsSave. The
                    // document is saved only afterwards, so whatever FlagLedsSave writes into Root
                    // reaches the file.
                    FeaturePropertyUtilXML XmlUtil = new FeaturePropertyUtilXML();

                    XmlUtil.SetXMLRoot(Root);

                    XmlUtil.FlagLedsSave(FlagLeds);
                }

                XmlFile.Save(File);
            }
            catch (Exception)
            {
                return "0";
            }

            return "3.2";
        }

        /// <summary>
        /// Copies a parsed legacy rev-LED setting into a RevLedProfile. Forward and backward gear
        /// lists are appended in their stored order, so gear positions are preserved. The legacy
        /// raw RPM bounds become the UI bounds MinRPMUI and MaxRPMUI.
        /// </summary>
        public static RevLedProfile RevLedProfileFromLegacyProp(LegacyPropertyRevLED Prop)
        {
            RevLedProfile Profile = new RevLedProfile();

            foreach (LegacyPropertyRevLEDGear GearProp in Prop.m_RevLedPropGearForward)
            {
                Profile.RevLedGearsForward.Add(FromLegacyGearProp(GearProp));
            }

            foreach (LegacyPropertyRevLEDGear GearProp in Prop.m_RevLedPropGearBackward)
            {
                Profile.RevLedGearsBackward.Add(FromLegacyGearProp(GearProp));
            }

            // The default gear goes through the same conversion as the per-gear entries.
            Profile.RevLedGearDefault = FromLegacyGearProp(Prop.DefaultGearProperty);

            Profile.PitLaneColorStrip = ColorFromLegacyColor(Prop.PitLaneColorStrip);
            Profile.PitLimiterColorStrip = ColorFromLegacyColor(Prop.m_PitLimiterColorList);
            Profile.FlashColorStrip = ColorFromLegacyColor(Prop.m_RevLedFlashColorList);

            Profile.IsPitLaneEnabled = Prop.m_IsPitLaneEnabled;
            Profile.IsPitLimiterEnabled = Prop.m_IsPitLimiterEnabled;
            Profile.IsFlashEnabled = Prop.m_IsRevLedFlashEnabled;
            Profile.IsEnabled = Prop.IsRevLedEnabled;
            Profile.IsInRawMode = Prop.m_IsInRawMode;
            Profile.IsPerGearMode = Prop.m_IsRevLedPerGearEnabled;

            Profile.MinRPMUI = Prop.RPMRawMin;
            Profile.MaxRPMUI = Prop.RPMRawMax;

            return Profile;
        }

        /// <summary>
        /// Always builds a nine-LED strip from indices 0 to 8, taking each LED's colour from the
        /// legacy ColorIndex at the same position.
        /// </summary>
        public static LedColorStrip ColorFromLegacyColor(LegacyPropertyRevLEDColorStrip RevColor)
        {
            LedColorStrip LedColor = new LedColorStrip(9);

            foreach (int Index in Enumerable.Range(0, 9))
            {
                LedColor.LedColorSet(Index, new LedColor(RevColor.ColorGet(Index).ColorIndex));
            }

            return LedColor;
        }

        /// <summary>
        /// Copies one legacy gear. Exactly nine percentage thresholds and nine raw thresholds are
        /// read by index, so each legacy array must supply at least indices 0 to 8.
        /// </summary>
        public static RevLedGearProfile FromLegacyGearProp(LegacyPropertyRevLEDGear Prop)
        {
            RevLedGearProfile GearProfile = new RevLedGearProfile();

            GearProfile.ColorRaw = ColorFromLegacyColor(Prop.ColorRaw);
            GearProfile.ColorPerecentage = ColorFromLegacyColor(Prop.ColorPercentage);

            foreach (int Index in Enumerable.Range(0, 9))
            {
                GearProfile.RPMPercentageThreshold[Index] = Prop.RevPercentage[Index];
            }

            foreach (int Index in Enumerable.Range(0, 9))
            {
                GearProfile.RPMRawThreshold[Index] = Prop.RevRaw[Index];
            }

            // Flash period and flash threshold are copied separately for percentage mode and raw
            // mode.
            GearProfile.PeriodFlashPercentage = Prop.FlashPeriodPercentage;
            GearProfile.PeriodFlashRaw = Prop.FlashPeriodRaw;
            GearProfile.RPMFlashRawThreshold = Prop.RevFlashRaw;
            GearProfile.RPMFlashPercentageThreshold = Prop.RevFlashPercentage;

            return GearProfile;
        }

        /// <summary>
        /// Looks up the named top-level element and parses it as a legacy rev-LED setting. Unlike
        /// the 3.1 and 3.2 readers, it does not touch root attributes. It returns null when parsing
        /// yields null or anything throws, and logs the message of what threw.
        /// </summary>
        public static RevLedProfile GetRevLedProfile(XDocument XmlFile, string Name)
        {
            try
            {
                LegacyPropertyRevLED Property = LegacyPropertyRevLED.FromXMLElement(LegacyPropertyXMLHelper.GetNode(LegacyPropertyXMLHelper.Childrens2Dict(XmlFile.Root), Name));

                if (Property != null)
                {
                    return RevLedProfileFromLegacyProp(Property);
                }
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PWSProfile::GetRevLedProfile() failed: " + e.Message);
                return null;
            }

            return null;
        }

        /// <summary>
        /// Stamps the root as 3.3 itself, then converts the wheel and base rev-LED sections
        /// independently. A missing wheel section does not stop the base one, and the file is saved
        /// even when neither exists.
        /// </summary>
        private static string UpdateFrom3_2To3_3(string File)
        {
            try
            {
                XDocument XmlFile = XDocument.Load(File);
                XElement Root = XmlFile.Root;

                // Same IsRecommended capture-and-restore as the other steps, so the marker
                // survives RemoveAttributes.
                XAttribute RecommendedAttr = Root.Attribute("IsRecommended");
                bool IsRecommended = false;
                if (RecommendedAttr != null && RecommendedAttr.Value == "True")
                {
                    IsRecommended = true;
                }

                Root.RemoveAttributes();
                Root.SetAttributeValue("Version",      "3.3");

                if (IsRecommended)
                {
                    Root.SetAttributeValue("IsRecommended", "True");
                }

                /* Update from 3.2 to 3.3*/
                RevLedProfile RevLedProfileWheel = GetRevLedProfile(XmlFile, "BehaviorRevLedWheel");

                if (RevLedProfileWheel != null)
                {
                    // A fresh helper is bound to the same Root for each section, and each profile
                    // is written under its own name.
                    FeaturePropertyUtilXML XmlUtil = new FeaturePropertyUtilXML();

                    XmlUtil.SetXMLRoot(Root);

                    XmlUtil.RevLedSave(RevLedProfileWheel, "RevLedProfileWheel");
                }

                RevLedProfile RevLedProfileBase = GetRevLedProfile(XmlFile, "BehaviorRevLedBase");

                if (RevLedProfileBase != null)
                {
                    FeaturePropertyUtilXML XmlUtil = new FeaturePropertyUtilXML();

                    XmlUtil.SetXMLRoot(Root);

                    XmlUtil.RevLedSave(RevLedProfileBase, "RevLedProfileBase");
                }

                XmlFile.Save(File);
            }
            catch (Exception)
            {
                return "0";
            }

            return "3.3";
        }

        /// <summary>
        /// Maps each legacy display item to a DisplayLedItem and converts the shift-bracket
        /// settings. The enabled flag is carried over as is.
        /// </summary>
        public static DisplayLedProfile DisplayLedFromLegacyProp(LegacyPropertyDisplayLED Prop)
        {
            return new DisplayLedProfile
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
                IsEnabled = Prop.IsEnabled
            };
        }

        /// <summary>
        /// Only the priority survives the conversion; a new DisplayLedItem receives no other legacy
        /// field.
        /// </summary>
        public static DisplayLedItem DisplayLedItemFromLegacyProp(LegacyPropertyDisplayLEDItem Prop)
        {
            return new DisplayLedItem
            {
                Prio = Prop.Prio,
            };
        }

        /// <summary>
        /// Converts the legacy shift brackets into a per-gear structure. Forward gears use indices
        /// 0 to MaxGear−1, and reverse gears use negative indices. For example, MaxGear 6 and
        /// MinGear −2 write indices 0–5, then −1 and −2.
        /// </summary>
        public static ShiftBracketsGearItem.DisplayLedShiftBrackets ShiftBracketsFromLegacyProp(LegacyPropertyDisplayLEDShiftBrackets Prop)
        {
            ShiftBracketsGearItem.DisplayLedShiftBrackets Item = new ShiftBracketsGearItem.DisplayLedShiftBrackets();

            // An int is cast to uint here. In an unchecked context a negative RawMin such as −1
            // wraps to 4294967295 instead of throwing.
            Item.MinRPMUI = (uint) Prop.RawMin;
            Item.MaxRPMUI = (uint) Prop.RawMax;

            for (int Index = 0; Index < Prop.MaxGear; Index++)
            {
                Item.RPMGearProfileSetOrAppend(FromLegacyGearProp(Prop.GetGearProperty(Index)), Index);
            }

            // When MinGear is 0 or positive, the bound −MinGear is 0 or less and no reverse gears
            // are written.
            for (int Index = 0; Index < -Prop.MinGear; Index++)
            {
                // Index 0 maps to gear −1, index 1 to −2, and so on.
                int GearIndex = -Index - 1;
                Item.RPMGearProfileSetOrAppend(FromLegacyGearProp(Prop.GetGearProperty(GearIndex)), GearIndex);
            }

            // The default gear is set separately from the indexed gears; the 3.0→3.1 step stores
            // its flash values there.
            Item.GearDefault = FromLegacyGearProp(Prop.DefaultGear);

            Item.IsPerGearMode = Prop.UsePerGearFeature;
            Item.IsRawEnabled = Prop.RawEnabled;

            return Item;
        }

        /// <summary>
        /// Only the two flash settings are carried over for each gear.
        /// </summary>
        public static ShiftBracketsGearItem FromLegacyGearProp(LegacyPropertyDisplayLEDShiftBracketsGear Prop)
        {
            return new ShiftBracketsGearItem
            {
                FlashPercentage = Prop.FlashPercentage,
                FlashRaw = Prop.FlashRaw
            };
        }

        /// <summary>
        /// Parses the named top-level element as a legacy display-LED setting and converts it. It
        /// returns null when parsing yields null or on any exception, which it logs.
        /// </summary>
        public static DisplayLedProfile GetDisplayLedProfile(XDocument XmlFile, string Name)
        {
            try
            {
                LegacyPropertyDisplayLED Prop = LegacyPropertyDisplayLED.FromXMLElement(LegacyPropertyXMLHelper.GetNode(LegacyPropertyXMLHelper.Childrens2Dict(XmlFile.Root), Name));

                if (Prop != null)
                {
                    return DisplayLedFromLegacyProp(Prop); ;
                }
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PWSProfile::GetDisplayLedProfile() failed: " + e.Message);
                return null;
            }

            return null;
        }

        /// <summary>
        /// Stamps the root as 3.4 and rewrites the BehaviorDisplayLed section, which the 3.0→3.1
        /// step created, into the newer display-LED profile layout.
        /// </summary>
        private static string UpdateFrom3_3To3_4(string File)
        {
            try
            {
                XDocument XmlFile = XDocument.Load(File);
                XElement Root = XmlFile.Root;

                XAttribute RecommendedAttr = Root.Attribute("IsRecommended");
                bool IsRecommended = false;
                if (RecommendedAttr != null && RecommendedAttr.Value == "True")
                {
                    IsRecommended = true;
                }

                Root.RemoveAttributes();
                Root.SetAttributeValue("Version",      "3.4");

                if (IsRecommended)
                {
                    Root.SetAttributeValue("IsRecommended", "True");
                }

                /* Update from 3.3 to 3.4*/
                DisplayLedProfile DisplayLedProfile = GetDisplayLedProfile(XmlFile, "BehaviorDisplayLed");

                if (DisplayLedProfile != null)
                {
                    FeaturePropertyUtilXML XmlUtil = new FeaturePropertyUtilXML();

                    XmlUtil.SetXMLRoot(Root);

                    // The helper was bound to Root first, so the profile lands in this document
                    // before the save below.
                    XmlUtil.DisplayLedProfileSave(DisplayLedProfile);
                }

                XmlFile.Save(File);
            }
            catch (Exception)
            {
                return "0";
            }

            return "3.4";
        }

        /// <summary>
        /// Overwrites Value only when the node exists and parses as an invariant-culture Int32. For
        /// example, a null node or the text "abc" leaves the caller's 42 unchanged.
        /// </summary>
        public static void SetValueFromNode(XElement Node, ref int Value)
        {
            try
            {
                if (Node != null)
                {
                    int ParsedValue = Convert.ToInt32(Node.Value, CultureInfo.InvariantCulture);
                    Value = ParsedValue;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// For a present node, Value becomes true only for "true" in any case; any other text, such
        /// as "1" or "yes", sets it to false. A null node leaves Value unchanged.
        /// </summary>
        public static void SetValueFromNode(XElement Node, ref bool Value)
        {
            try
            {
                if (Node != null)
                {
                    bool ParsedValue = Node.Value.ToLower() == "true";
                    Value = ParsedValue;
                }
            }
            catch (Exception)
            {

        }
        }
    }
}
