/*
 * Migrates a profile XML file one format step at a time. Each UpdateFrom method loads the file,
 * rewrites it, saves it back to the same path, and returns the version it reached, or "0" when
 * something throws. The three LINQ to XML steps follow one pattern: a GetProperty reader captures
 * the IsRecommended flag, resets the root attributes to the new Version, copies values from a
 * legacy section into a typed profile, and detaches that section. It then hands the profile back
 * for FeaturePropertyUtilXML to write in the new layout. The button-light reader builds its
 * profile from per-button element names that small helpers assemble from the button number. The
 * 4.0 to 4.1 step edits attributes through XmlDocument instead, and the 4.2 to 4.3 step converts a
 * JSON-held button-light profile to its newer type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;
using GameControlService.Features;
using GameControlService.Features.Feature_ButtonLed;

namespace ProfileUpdater
{
    public static partial class PWSProfile
    {
        /// <summary>
        /// Reads the legacy Vibration section into a VibrationProfile with steering-wheel, brake
        /// and throttle parts, and changes the passed document on the way. The root attributes
        /// become Version 3.8, plus IsRecommended when it was "True", and the Vibration element is
        /// detached on success. Returns null when the Vibration dictionary is null or anything
        /// throws; by then the root attributes have usually been rewritten already, since that step
        /// runs first.
        /// </summary>
        public static VibrationProfile? GetPropertyVibrationProfile(XDocument XmlFile)
        {
            try
            {
                LegacyPropertyXMLHelper.Childrens2Dict(XmlFile.Root);
                var element = XmlFile.Root;
                // The flag must be read before RemoveAttributes below, which would otherwise
                // discard it. Only the exact string "True" counts, so "true" or "1" leave it off.
                var isRecAttribute = element.Attribute("IsRecommended");
                var isRec = false;
                if (isRecAttribute != null && (isRecAttribute.Value == "True"))
                {
                    isRec = true;
                }
                // Wipes every root attribute and then rebuilds only Version and, if set,
                // IsRecommended, so any other root attribute is dropped for good.
                element.RemoveAttributes();
                element.SetAttributeValue("Version", "3.8");
                if (isRec)
                {
                    element.SetAttributeValue("IsRecommended", "True");
                }

                // Children are looked up by element name through this dictionary; each level of
                // nesting gets its own dictionary below.
                var childDict = LegacyPropertyXMLHelper.Childrens2Dict(element);

                var vibNode = LegacyPropertyXMLHelper.GetNode(childDict, "Vibration");
                var vibChildDict = LegacyPropertyXMLHelper.Childrens2Dict(vibNode);
                var outProfile = new VibrationProfile();
                // A null Vibration dictionary ends the read with null. Otherwise the wheel, Brake
                // and Throttle parts are each skipped on their own when their dictionary is null,
                // which leaves that part as constructed.
                if (vibChildDict != null)
                {
                    var swNode = LegacyPropertyXMLHelper.GetNode(vibChildDict, "SteeringWheel");
                    var swChildDict = LegacyPropertyXMLHelper.Childrens2Dict(swNode);
                    if (swChildDict != null)
                    {
                        // Legacy names map to differently named SWProfile fields, for example
                        // TractionControlThreshold feeds TractionControlDuration and
                        // OverSteerEnabled feeds OverSteerWheelEnabled, so these name pairs are
                        // the mapping to check when renaming anything.
                        var tcThresholdNode = LegacyPropertyXMLHelper.GetNode(swChildDict, "TractionControlThreshold");
                        var underSteerFLNode = LegacyPropertyXMLHelper.GetNode(swChildDict, "UnderSteerFL");
                        var ABSStrengthNode = LegacyPropertyXMLHelper.GetNode(swChildDict, "AbsStrength");
                        var overSteerFLNode = LegacyPropertyXMLHelper.GetNode(swChildDict, "OverSteerFL");
                        var wheelTravelThresholdNode = LegacyPropertyXMLHelper.GetNode(swChildDict, "SuspensionTravelThreshold");
                        var underSteerEnabledNode = LegacyPropertyXMLHelper.GetNode(swChildDict, "UnderSteerEnabled");
                        var rLStrengthNode = LegacyPropertyXMLHelper.GetNode(swChildDict, "RevLimiter");
                        var engineStrengthNode = LegacyPropertyXMLHelper.GetNode(swChildDict, "Engine");
                        var rLThresholdNode = LegacyPropertyXMLHelper.GetNode(swChildDict, "RevLimiterThreshold");
                        var tcStrengthNode = LegacyPropertyXMLHelper.GetNode(swChildDict, "TractionControl");
                        var wheelTravelEnabled = LegacyPropertyXMLHelper.GetNode(swChildDict, "SuspensionTravelEnabled");
                        var ABSEnabled = LegacyPropertyXMLHelper.GetNode(swChildDict, "AbsEnabled");
                        var wheelLockEnabled = LegacyPropertyXMLHelper.GetNode(swChildDict, "WheelLockEnabled");
                        var overSteerWheelStrength = LegacyPropertyXMLHelper.GetNode(swChildDict, "OverSteerEnabled");
                        var tcEnabledNode = LegacyPropertyXMLHelper.GetNode(swChildDict, "TractionControlEnabled");
                        var wheelSuspensionTravelNode = LegacyPropertyXMLHelper.GetNode(swChildDict, "SuspensionTravel");
                        var overSteerWheelNode = LegacyPropertyXMLHelper.GetNode(swChildDict, "OverSteer");
                        var wheelLockStrength = LegacyPropertyXMLHelper.GetNode(swChildDict, "WheelLock");
                        var wheelSpinEnabled = LegacyPropertyXMLHelper.GetNode(swChildDict, "WheelSpinEnabled");
                        var engInitVibrationNode = LegacyPropertyXMLHelper.GetNode(swChildDict, "InitialVibration");
                        var underSteerNode = LegacyPropertyXMLHelper.GetNode(swChildDict, "UnderSteer");
                        var ABSDuration = LegacyPropertyXMLHelper.GetNode(swChildDict, "AbsDuration");
                        var revEnabled = LegacyPropertyXMLHelper.GetNode(swChildDict, "RevEnabled");
                        var engEnabled = LegacyPropertyXMLHelper.GetNode(swChildDict, "EngineEnabled");
                        var wSpinStrength = LegacyPropertyXMLHelper.GetNode(swChildDict, "WheelSpin");
                        // The int, double and bool helpers are chosen per field to match its type,
                        // and each writes into the field through ref.
                        GetIntFromNode(tcThresholdNode, ref outProfile.SWProfile.TractionControlDuration);
                        GetDoubleFromNode(underSteerFLNode, ref outProfile.SWProfile.UnderSteerFL);
                        GetIntFromNode(ABSStrengthNode, ref outProfile.SWProfile.ABSStrength);
                        GetDoubleFromNode(overSteerFLNode, ref outProfile.SWProfile.OverSteerFL);
                        GetDoubleFromNode(wheelTravelThresholdNode, ref outProfile.SWProfile.SuspensionTravelThreshhold);
                        GetBoolFromNode(underSteerEnabledNode, ref outProfile.SWProfile.UnderSteerEnabled);
                        GetIntFromNode(rLStrengthNode, ref outProfile.SWProfile.RevLimiterStrength);
                        GetIntFromNode(engineStrengthNode, ref outProfile.SWProfile.EngineStrength);
                        GetDoubleFromNode(rLThresholdNode, ref outProfile.SWProfile.RevLimiterThreshhold);
                        GetIntFromNode(tcStrengthNode, ref outProfile.SWProfile.TractionControlStrength);
                        GetBoolFromNode(wheelTravelEnabled, ref outProfile.SWProfile.SuspensionTravelEnabled);
                        GetBoolFromNode(ABSEnabled, ref outProfile.SWProfile.ABSEnabled);
                        GetBoolFromNode(wheelLockEnabled, ref outProfile.SWProfile.WheelLockEnabled);
                        GetBoolFromNode(overSteerWheelStrength, ref outProfile.SWProfile.OverSteerWheelEnabled);
                        GetBoolFromNode(tcEnabledNode, ref outProfile.SWProfile.TractionControlEnabled);
                        GetIntFromNode(wheelSuspensionTravelNode, ref outProfile.SWProfile.SuspensionTravelStrength);
                        GetIntFromNode(overSteerWheelNode, ref outProfile.SWProfile.OverSteerStrength);
                        GetIntFromNode(wheelLockStrength, ref outProfile.SWProfile.WheelLockStrength);
                        GetBoolFromNode(wheelSpinEnabled, ref outProfile.SWProfile.WheelSpinEnabled);
                        GetIntFromNode(engInitVibrationNode, ref outProfile.SWProfile.EngineInitialVibration);
                        GetIntFromNode(underSteerNode, ref outProfile.SWProfile.UnderSteerStrength);
                        GetIntFromNode(ABSDuration, ref outProfile.SWProfile.ABSDuration);
                        GetBoolFromNode(revEnabled, ref outProfile.SWProfile.RevLimiterEnabled);
                        GetBoolFromNode(engEnabled, ref outProfile.SWProfile.EngineEnabled);
                        GetIntFromNode(wSpinStrength, ref outProfile.SWProfile.WheelSpinStrength);
                    }
                    // Brake names differ from the wheel ones: SuspensionTravel and WheelLock are
                    // read as on/off flags here, and the understeer and oversteer entries carry
                    // friction limit angles rather than strengths.
                    var brakeNode = LegacyPropertyXMLHelper.GetNode(vibChildDict, "Brake");
                    var brakeChildDict = LegacyPropertyXMLHelper.Childrens2Dict(brakeNode);
                    if (brakeChildDict != null)
                    {
                        var wheelTravelThresholdNode = LegacyPropertyXMLHelper.GetNode(brakeChildDict, "SuspensionTravelThreshold");
                        var wheelSuspensionTravelNode = LegacyPropertyXMLHelper.GetNode(brakeChildDict, "SuspensionTravel");
                        var overSteerNode = LegacyPropertyXMLHelper.GetNode(brakeChildDict, "VibrationOversteerFrictionLimitAngle");
                        var wheelLockStrength = LegacyPropertyXMLHelper.GetNode(brakeChildDict, "WheelLock");
                        var underSteerEnabled = LegacyPropertyXMLHelper.GetNode(brakeChildDict, "VibrationUndersteer");
                        var ABSDurationNode = LegacyPropertyXMLHelper.GetNode(brakeChildDict, "AbsVibration");
                        var overSteerEnabled = LegacyPropertyXMLHelper.GetNode(brakeChildDict, "VibrationOversteer");
                        var underSteerFLNode = LegacyPropertyXMLHelper.GetNode(brakeChildDict, "VibrationUndersteerFrictionLimitAngle");
                        var abs_enabled = LegacyPropertyXMLHelper.GetNode(brakeChildDict, "Abs");

                        GetDoubleFromNode(wheelTravelThresholdNode, ref outProfile.BrakeProfile.SuspensionTravelThreshhold);
                        GetBoolFromNode(wheelSuspensionTravelNode, ref outProfile.BrakeProfile.SuspensionTravelEnabled);
                        GetDoubleFromNode(overSteerNode, ref outProfile.BrakeProfile.OverSteerFricitonLimitAngle);
                        GetBoolFromNode(wheelLockStrength, ref outProfile.BrakeProfile.WheelLockEnabled);
                        GetBoolFromNode(underSteerEnabled, ref outProfile.BrakeProfile.UnderSteerEnabled);
                        GetIntFromNode(ABSDurationNode, ref outProfile.BrakeProfile.ABSDuration);
                        GetBoolFromNode(overSteerEnabled, ref outProfile.BrakeProfile.OverSteerEnabled);
                        GetDoubleFromNode(underSteerFLNode, ref outProfile.BrakeProfile.UnderSteerFrictionLimitAngle);
                        GetBoolFromNode(abs_enabled, ref outProfile.BrakeProfile.ABSEnabled);
                    }
                    // In the throttle part, WheelSpin, RevLimiter and SuspensionTravel are read
                    // through the bool helper as enable flags, while RevLimiterThreshold fills
                    // RevThreshhold.
                    var throttleNode = LegacyPropertyXMLHelper.GetNode(vibChildDict, "Throttle");
                    var throttleChildDict = LegacyPropertyXMLHelper.Childrens2Dict(throttleNode);
                    if (throttleChildDict != null)
                    {
                        var wheelSpinEnabled = LegacyPropertyXMLHelper.GetNode(throttleChildDict, "WheelSpin");
                        var underSteerEnabled = LegacyPropertyXMLHelper.GetNode(throttleChildDict, "VibrationUndersteer");
                        var rlThresholdNode = LegacyPropertyXMLHelper.GetNode(throttleChildDict, "RevLimiterThreshold");
                        var rLStrengthNode = LegacyPropertyXMLHelper.GetNode(throttleChildDict, "RevLimiter");
                        var oversteerFTangle = LegacyPropertyXMLHelper.GetNode(throttleChildDict, "VibrationOversteerFrictionLimitAngle");
                        var overSteerEnabled = LegacyPropertyXMLHelper.GetNode(throttleChildDict, "VibrationOversteer");
                        var understeerFTangle = LegacyPropertyXMLHelper.GetNode(throttleChildDict, "VibrationUndersteerFrictionLimitAngle");
                        var wheelTravelThresholdNode = LegacyPropertyXMLHelper.GetNode(throttleChildDict, "SuspensionTravelThreshold");
                        var wheelSuspensionTravelNode = LegacyPropertyXMLHelper.GetNode(throttleChildDict, "SuspensionTravel");

                        GetBoolFromNode(wheelSpinEnabled, ref outProfile.ThrottleProfile.WheelSpinEnabled);
                        GetBoolFromNode(underSteerEnabled, ref outProfile.ThrottleProfile.UnderSteerEnabled);
                        GetDoubleFromNode(rlThresholdNode, ref outProfile.ThrottleProfile.RevThreshhold);
                        GetBoolFromNode(rLStrengthNode, ref outProfile.ThrottleProfile.RevEnabled);
                        GetBoolFromNode(underSteerEnabled, ref outProfile.ThrottleProfile.UnderSteerEnabled);
                        GetDoubleFromNode(oversteerFTangle, ref outProfile.ThrottleProfile.OverSteerFrictionLimitAngle);
                        GetBoolFromNode(overSteerEnabled, ref outProfile.ThrottleProfile.OverSteerEnabled);
                        GetDoubleFromNode(understeerFTangle, ref outProfile.ThrottleProfile.UnderSteerFrictionLimitAngle);
                        GetDoubleFromNode(wheelTravelThresholdNode, ref outProfile.ThrottleProfile.SuspensionTravelThreshhold);
                        GetBoolFromNode(wheelSuspensionTravelNode, ref outProfile.ThrottleProfile.SuspensionTravelEnabled);
                    }
                }
                else
                {
                    return null;
                }
                // Detached only after every value has been copied into the profile, so the
                // document no longer holds the old section when the caller writes the new one.
                vibNode.Remove();
                return outProfile;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Loads the file, lets GetPropertyVibrationProfile restamp and strip it, writes the
        /// profile back when one came out, and saves over the original path. A null profile still
        /// leads to a save: a file whose Vibration dictionary was null is written out stamped 3.8,
        /// and this method returns "3.8". A load failure returns "0" and leaves the file on disk
        /// unchanged, because Save is never reached.
        /// </summary>
        private static string UpdateFrom3_7To3_8(string File)
        {
            try
            {
                var doc = XDocument.Load(File);
                var element = doc.Root;
                var prop = GetPropertyVibrationProfile(doc);
                if (prop != null)
                {
                    var utilXML = new FeaturePropertyUtilXML();
                    // The writer is bound to this document's root first, so the profile lands in
                    // the same tree that is saved next.
                    utilXML.SetXMLRoot(element);
                    utilXML.VibrationProfileSave(prop);
                }
                doc.Save(File);
            }
            catch (Exception)
            {
                return "0";
            }
            return "3.8";
        }



        /// <summary>
        /// Follows the same sequence as the vibration reader, but for the DynamicFFB section: it
        /// stamps Version 3.9 and fills the speed damping and reverse driving parts of a
        /// FeaturePropertyDynamicFFB. Returns null when the DynamicFFB dictionary is null, when no
        /// Damper node is found, or on any exception; the attribute rewrite has already happened in
        /// each of those cases.
        /// </summary>
        public static FeaturePropertyDynamicFFB? GetPropertyDynamicFFB(XDocument XmlFile)
        {
            try
            {
                LegacyPropertyXMLHelper.Childrens2Dict(XmlFile.Root);
                var element = XmlFile.Root;
                var isRecAttribute = element.Attribute("IsRecommended");
                var isRec = false;
                if (isRecAttribute != null && (isRecAttribute.Value == "True"))
                {
                    isRec = true;
                }
                element.RemoveAttributes();
                element.SetAttributeValue("Version", "3.9");
                if (isRec)
                {
                    element.SetAttributeValue("IsRecommended", "True");
                }

                var childDict = LegacyPropertyXMLHelper.Childrens2Dict(element);

                var ffbNode = LegacyPropertyXMLHelper.GetNode(childDict, "DynamicFFB");
                var ffbChildDict = LegacyPropertyXMLHelper.Childrens2Dict(ffbNode);
                var outProfile = new FeaturePropertyDynamicFFB();
                if (ffbChildDict != null)
                {
                    var damperNode = LegacyPropertyXMLHelper.GetNode(ffbChildDict, "Damper");
                    var damperChildDict = LegacyPropertyXMLHelper.Childrens2Dict(damperNode);
                    // A missing Damper returns null even when DynamicFFB exists. A missing
                    // DamperOverlay or ReverseDriving only leaves that part as constructed.
                    if (damperNode != null)
                    {
                        // The legacy DamperOverlay element supplies the new SpeedDamping part;
                        // every value except Enabled is read as an integer.
                        var speedDampingNode = LegacyPropertyXMLHelper.GetNode(damperChildDict, "DamperOverlay");
                        var speedDampingChildDict = LegacyPropertyXMLHelper.Childrens2Dict(speedDampingNode);
                        if (speedDampingChildDict != null)
                        {
                            var enabledNode = LegacyPropertyXMLHelper.GetNode(speedDampingChildDict, "Enabled");
                            var speedThreshholdMaxNode = LegacyPropertyXMLHelper.GetNode(speedDampingChildDict, "SpeedThresholdMax");
                            var wheelAngleRangeNode = LegacyPropertyXMLHelper.GetNode(speedDampingChildDict, "WheelAngleRange");
                            var speedThreshhold = LegacyPropertyXMLHelper.GetNode(speedDampingChildDict, "SpeedThreshold");
                            var strengthNode = LegacyPropertyXMLHelper.GetNode(speedDampingChildDict, "DamperStrength");
                            GetBoolFromNode(enabledNode, ref outProfile.SpeedDamping.SpeedDampingEnabled);
                            GetIntFromNode(speedThreshholdMaxNode, ref outProfile.SpeedDamping.SpeedThreshholdMax);
                            GetIntFromNode(wheelAngleRangeNode, ref outProfile.SpeedDamping.WheelAngleRange);
                            GetIntFromNode(speedThreshhold, ref outProfile.SpeedDamping.SpeedThreshhold);
                            GetIntFromNode(strengthNode, ref outProfile.SpeedDamping.DamperStrength);
                        }

                        var reverseDrivingNode = LegacyPropertyXMLHelper.GetNode(damperChildDict, "ReverseDriving");
                        var reverseDrivingChildDict = LegacyPropertyXMLHelper.Childrens2Dict(reverseDrivingNode);
                        if (reverseDrivingChildDict != null)
                        {
                            var enabledNode = LegacyPropertyXMLHelper.GetNode(reverseDrivingChildDict, "Enabled");
                            var damperStrengthNode = LegacyPropertyXMLHelper.GetNode(reverseDrivingChildDict, "DamperStrength");
                            var fadeInIntensityNode = LegacyPropertyXMLHelper.GetNode(reverseDrivingChildDict, "FadeInIntensity");

                            GetBoolFromNode(enabledNode, ref outProfile.ReverseDamping.ReverseDampingEnabled);
                            GetIntFromNode(damperStrengthNode, ref outProfile.ReverseDamping.DamperStrength);
                            GetIntFromNode(fadeInIntensityNode, ref outProfile.ReverseDamping.FadeIntesity);
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
                // Removed last, so any null return above leaves the DynamicFFB element in the
                // document.
                ffbNode.Remove();
                return outProfile;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The 3.8 to 3.9 step, shaped like UpdateFrom3_7To3_8: the file is saved even when no
        /// profile comes back. It returns "0" only when loading, writing the profile or saving
        /// throws, since read errors are already caught inside GetPropertyDynamicFFB.
        /// </summary>
        private static string UpdateFrom3_8To3_9(string File)
        {
            try
            {
                var doc = XDocument.Load(File);
                var element = doc.Root;
                var prop = GetPropertyDynamicFFB(doc);
                if (prop != null)
                {
                    var utilXML = new FeaturePropertyUtilXML();
                    utilXML.SetXMLRoot(element);
                    utilXML.FFBProfileSave(prop);
                }
                doc.Save(File);
            }
            catch (Exception)
            {
                return "0";
            }
            return "3.9";
        }

        /// <summary>
        /// Reads the LedBacklightButtons section into an FPButtonLedProfileVariant1 after stamping
        /// Version 4.0. The section-wide values come from GetPartOfProfile, then one FPButtonLed
        /// per button number 1 to 12 is appended in order, so ButtonLeds index 0 holds button 1.
        /// Returns null without removing anything when the section is absent. It also returns null
        /// on any exception, including one raised inside the per-button helpers.
        /// </summary>
        public static FPButtonLedProfileVariant1? GetPropertyButtonLed(XDocument XmlFile)
        {
            try
            {
                LegacyPropertyXMLHelper.Childrens2Dict(XmlFile.Root);
                var element = XmlFile.Root;
                var isRecAttribute = element.Attribute("IsRecommended");
                var isRec = false;
                if (isRecAttribute != null && (isRecAttribute.Value == "True"))
                {
                    isRec = true;
                }
                element.RemoveAttributes();
                element.SetAttributeValue("Version", "4.0");
                if (isRec)
                {
                    element.SetAttributeValue("IsRecommended", "True");
                }

                var childDict = LegacyPropertyXMLHelper.Childrens2Dict(element);

                var ledNode = LegacyPropertyXMLHelper.GetNode(childDict, "LedBacklightButtons");
                if (ledNode == null)
                {
                    return null;
                }
                var ledChildDict = LegacyPropertyXMLHelper.Childrens2Dict(ledNode);
                var outProfile = GetPartOfProfile(ledChildDict);

                // The loop fixes the count at twelve; an element for any higher button number
                // would stay unread and be removed along with the section.
                for (int ButtonNr = 1; ButtonNr <= 12; ButtonNr++)
                {
                    var newButton = new FPButtonLed();
                    // Each button takes a constant colour, three telemetry colours and a rev-LED
                    // setting, all looked up by names built from the button number.
                    newButton.ConstantColor = GetConstColor(ButtonNr, ledChildDict);
                    // Priority digits run opposite to the names: digit 1 is HighPrio and 3 is
                    // LowPrio, so button 2's low-priority red is looked up as
                    // Button2_RedTelemetry3.
                    newButton.Telemetry.LowPrio = GetTelemetryItem(ButtonNr, 3, ledChildDict);
                    newButton.Telemetry.MedPrio = GetTelemetryItem(ButtonNr, 2, ledChildDict);
                    newButton.Telemetry.HighPrio = GetTelemetryItem(ButtonNr, 1, ledChildDict);
                    newButton.RPM = GetButtonLedRPM(ButtonNr, ledChildDict);
                    outProfile.ButtonLeds.Add(newButton);
                }

                ledNode.Remove();
                return outProfile;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds one button's constant colour from four elements named from the button number, for
        /// example Button7_RedNormal for the red channel of button 7. Each channel is read as an
        /// unsigned integer into the matching FPButtonLedColor field.
        /// </summary>
        private static FPButtonLedColor GetConstColor(int ButtonNr, Dictionary<string, XElement>? Dict)
        {
            var BaseName = "Button" + ButtonNr.ToString() + "_";
            var constRed = LegacyPropertyXMLHelper.GetNode(Dict, BaseName + "RedNormal");
            var constBlue = LegacyPropertyXMLHelper.GetNode(Dict, BaseName + "BlueNormal");
            var constGreen = LegacyPropertyXMLHelper.GetNode(Dict, BaseName + "GreenNormal");
            var constBright = LegacyPropertyXMLHelper.GetNode(Dict, BaseName + "BrightnessNormal");
            var outProp = new FPButtonLedColor();
            GetUIntFromNode(constRed, ref outProp.Red);
            GetUIntFromNode(constBlue, ref outProp.Blue);
            GetUIntFromNode(constGreen, ref outProp.Green);
            GetUIntFromNode(constBright, ref outProp.Brigthness);
            return outProp;
        }
        /// <summary>
        /// Builds one button's rev-LED setting. The colour comes from the four RevLed elements, and
        /// the extra settings sit in attributes spread across them: the raw threshold on the red
        /// element, the percentage threshold on the green one, and the mode flag on the blue one.
        /// Any exception outside the small try blocks propagates to GetPropertyButtonLed, which
        /// then returns null.
        /// </summary>
        private static FPButtonLedRPM GetButtonLedRPM(int ButtonNr, Dictionary<string, XElement>? Dict)
        {
            var outRevLed = new FPButtonLedRPM();
            var BaseName = "Button" + ButtonNr.ToString() + "_";
            var revLedRed = LegacyPropertyXMLHelper.GetNode(Dict, BaseName + "RedRevLed");
            var revLedBlue = LegacyPropertyXMLHelper.GetNode(Dict, BaseName + "BlueRevLed");
            var revLedGreen = LegacyPropertyXMLHelper.GetNode(Dict, BaseName + "GreenRevLed");
            var revLedBright = LegacyPropertyXMLHelper.GetNode(Dict, BaseName + "BrightnessRevLed");

            var revLedColor = new FPButtonLedColor();
            GetUIntFromNode(revLedRed, ref revLedColor.Red);
            GetUIntFromNode(revLedBlue, ref revLedColor.Blue);
            GetUIntFromNode(revLedGreen, ref revLedColor.Green);
            GetUIntFromNode(revLedBright, ref revLedColor.Brigthness);
            outRevLed.Color = revLedColor;

            var redAttributes = revLedRed?.Attributes() ?? Array.Empty<XAttribute>();
            foreach (var a in redAttributes)
            {
                // Matched by substring, so any attribute whose name contains RPMRaw counts, and
                // the last match wins. A value of "0", or one that fails to parse as UInt32 such
                // as "-5" or "abc", leaves RawThreshhold unchanged.
                if (a.Name.ToString().Contains("RPMRaw"))
                {
                    try
                    {
                        if (a.Value != "0")
                        {
                            outRevLed.RawThreshhold = Convert.ToUInt32(a.Value, CultureInfo.InvariantCulture);
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }

            var greenAttributes = revLedGreen?.Attributes() ?? Array.Empty<XAttribute>();
            foreach (var a in greenAttributes)
            {
                // Follows the same rules as the raw threshold: "0" and unparsable values keep
                // PrecentageThreshhold as constructed, while a value such as "75" is stored as 75.
                if (a.Name.ToString().Contains("RPMPercentage"))
                {
                    try
                    {
                        if (a.Value != "0")
                        {
                            outRevLed.PrecentageThreshhold = Convert.ToUInt32(a.Value, CultureInfo.InvariantCulture);
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }

            var blueAttributes = revLedBlue?.Attributes() ?? Array.Empty<XAttribute>();
            foreach (var a in blueAttributes)
            {
                // Any value other than exactly "0" turns the mode on, so "1" and "True" both
                // enable it, and "0" turns it off. With no matching attribute the field is
                // untouched.
                if (a.Name.ToString().Contains("RevLedEnabled"))
                {
                    try
                    {
                        outRevLed.RevLedModeEnabled = a.Value != "0" ? true : false;
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            return outRevLed;
        }
        /// <summary>
        /// Reads the section-wide values that the per-button loop builds on: the raw RPM slider
        /// minimum and maximum as unsigned integers, plus the raw mode and overall enable flags. It
        /// returns a fresh profile, and GetPropertyButtonLed then adds the buttons to its
        /// ButtonLeds list.
        /// </summary>
        public static FPButtonLedProfileVariant1 GetPartOfProfile(Dictionary<string, XElement>? Dict)
        {
            var outProfile = new FPButtonLedProfileVariant1();
            var minRawRPM = LegacyPropertyXMLHelper.GetNode(Dict, "RpmSliderRawRpmMin");
            var maxRawRPM = LegacyPropertyXMLHelper.GetNode(Dict, "RpmSliderRawRpmMax");
            var rawRevEnabled = LegacyPropertyXMLHelper.GetNode(Dict, "RPMRawEnabled");
            var enabled = LegacyPropertyXMLHelper.GetNode(Dict, "Enabled");
            GetUIntFromNode(minRawRPM, ref outProfile.MinRawRevLed);
            GetUIntFromNode(maxRawRPM, ref outProfile.MaxRawRevLed);
            GetBoolFromNode(rawRevEnabled, ref outProfile.RawModeEnabled);
            GetBoolFromNode(enabled, ref outProfile.Enabled);
            return outProfile;
        }
        /// <summary>
        /// Builds one button's LED colour for one telemetry priority from elements whose names end
        /// in that priority digit. It then takes the channel from any attribute on the red element
        /// whose name contains Telemetry.
        /// </summary>
        private static FPBButtonTelemetryItem GetTelemetryItem(int ButtonNr, int TelemetryPrio, Dictionary<string, XElement>? Dict)
        {
            var outTelemetryItem = new FPBButtonTelemetryItem();
            var BaseName = "Button" + ButtonNr.ToString() + "_";
            var telemetryRed = LegacyPropertyXMLHelper.GetNode(Dict, BaseName + "RedTelemetry" + TelemetryPrio.ToString());
            var telemetryBlue = LegacyPropertyXMLHelper.GetNode(Dict, BaseName + "BlueTelemetry" + TelemetryPrio.ToString());
            var telemetryGreen = LegacyPropertyXMLHelper.GetNode(Dict, BaseName + "GreenTelemetry" + TelemetryPrio.ToString());
            var telemetryBright = LegacyPropertyXMLHelper.GetNode(Dict, BaseName + "BrightnessTelemetry" + TelemetryPrio.ToString());

            var color = new FPButtonLedColor();
            GetUIntFromNode(telemetryRed, ref color.Red);
            GetUIntFromNode(telemetryBlue, ref color.Blue);
            GetUIntFromNode(telemetryGreen, ref color.Green);
            GetUIntFromNode(telemetryBright, ref color.Brigthness);
            outTelemetryItem.LedColor = color;

            var att = telemetryRed?.Attributes() ?? Array.Empty<XAttribute>();
            foreach (var a in att)
            {
                if (a.Name.ToString().Contains("Telemetry"))
                {
                    try
                    {
                        // The number is cast straight to TelmetryChannel, and a C# enum cast does
                        // not check for a defined member, so any integer is stored as it is.
                        // Non-numeric text is skipped, and the channel stays as constructed.
                        var adb = Convert.ToInt32(a.Value, CultureInfo.InvariantCulture);
                        outTelemetryItem.Channel = (TelmetryChannel)adb;
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            return outTelemetryItem;
        }
        /// <summary>
        /// The 3.9 to 4.0 step. As in the earlier steps, the file is saved even when no
        /// button-light section was found, and it then carries only the new root attributes.
        /// </summary>
        private static string UpdateFrom3_9To4_0(string File)
        {
            try
            {
                var doc = XDocument.Load(File);
                var element = doc.Root;
                var prop = GetPropertyButtonLed(doc);
                if (prop != null)
                {
                    var utilXML = new FeaturePropertyUtilXML();
                    utilXML.SetXMLRoot(element);
                    utilXML.ButtonLedProfileSaveVariant1(prop);
                }
                doc.Save(File);
            }
            catch (Exception)
            {
                return "0";
            }
            return "4.0";
        }

        /// <summary>
        /// The 4.0 to 4.1 step works through XmlDocument rather than LINQ to XML. It restamps the
        /// Settings root, turns the BME attribute of the first Device under it into a
        /// ButtonModuleType value, and strips BME from every Device element in the document.
        /// </summary>
        private static string UpdateFrom4_0To4_1(string File)
        {
            try
            {
                var doc = new XmlDocument();
                doc.Load(File);
                // Selects the Settings element directly under the document. A root with another
                // name yields null, so the next line throws and the step returns "0" without
                // saving.
                var setting = doc.SelectSingleNode("Settings");

                // Looking up an attribute by name in XmlAttributeCollection gives null when it is
                // absent, which is why this checks for null before comparing to "True".
                var isRecAttribute = setting.Attributes["IsRecommended"];
                var isRec = false;
                if (isRecAttribute != null && (isRecAttribute.Value == "True"))
                {
                    isRec = true;
                }
                // This call detaches the captured isRecAttribute, which is what lets the same
                // object be appended again below.
                setting.Attributes.RemoveAll();
                XmlAttribute attribute = null;
                attribute = doc.CreateAttribute("Version");
                attribute.Value = "4.1";
                setting.Attributes.Append(attribute);
                if (isRec)
                {
                    doc.CreateAttribute("IsRecommended");
                    setting.Attributes.Append(isRecAttribute);
                }
                // Only the first Device child of Settings receives ButtonModuleType. BME equal to
                // "True" gives "1"; anything else, including a missing BME attribute, gives "0".
                var dev = setting.SelectSingleNode("Device");
                var bme = dev.Attributes["BME"];
                var bmeEnabled = false;
                if (bme != null && (bme.Value == "True"))
                {
                    bmeEnabled = true;
                }
                XmlAttribute attribute2 = null;
                attribute2 = doc.CreateAttribute("ButtonModuleType");
                if (bmeEnabled)
                {
                    attribute2.Value = "1";
                    dev.Attributes.Append(attribute2);
                }
                else
                {
                    attribute2.Value = "0";
                    dev.Attributes.Append(attribute2);
                }
                // GetElementsByTagName searches the whole document, so BME is removed from nested
                // Device elements too. RemoveNamedItem does nothing where the attribute is absent.
                var list = doc.GetElementsByTagName("Device");
                foreach (XmlNode n in list)
                {
                    n.Attributes.RemoveNamedItem("BME");
                }
                doc.Save(File);
            }
            catch (Exception)
            {
                return "0";
            }
            return "4.1";
        }

        /// <summary>
        /// The 4.1 to 4.2 step. The target version string is passed to GetPropertyTuningMenu,
        /// TuningMenuSave writes the result when one comes back, and the file is saved either way.
        /// </summary>
        private static string UpdateFrom4_1To4_2(string File)
        {
            try
            {
                string version = "4.2";
                var doc = XDocument.Load(File);
                var element = doc.Root;
                var prop = GetPropertyTuningMenu(doc, version);
                if (prop != null)
                {
                    var utilXML = new FeaturePropertyUtilXML();
                    utilXML.SetXMLRoot(element);
                    utilXML.TuningMenuSave(prop);
                }
                doc.Save(File);
            }
            catch (Exception)
            {
                return "0";
            }

            return "4.2";
        }

        /// <summary>
        /// The 4.2 to 4.3 step leaves only a Version attribute on the root. It then converts the
        /// ButtonLedProfile element from its variant 1 form into an FPButtonLedProfile and writes
        /// that back.
        /// </summary>
        private static string UpdateFrom4_2To4_3(string File)
        {
            try
            {
                string version = "4.3";
                var doc = XDocument.Load(File);
                var element = doc.Root;
                element.RemoveAttributes();
                element.SetAttributeValue("Version", version);

                // When ButtonLedFromJsonVariant1 returns null, the element is left as it is, and
                // the file is saved with only the new version stamp.
                var json = FeaturePropertyUtilJsonParser.ButtonLedFromJsonVariant1(PCBehaviorXMLUtility.GetJsonElement(element, "ButtonLedProfile"));
                if (json != null)
                {
                    // delete old notation, save new Json representation
                    var node = LegacyPropertyXMLHelper.GetNode(LegacyPropertyXMLHelper.Childrens2Dict(element), "ButtonLedProfile");
                    if (node != null)
                    {
                        node.Remove();
                    }
                    // SetFromVariant1 fills the new profile from the parsed variant 1 data before
                    // the writer, bound to this root, saves it.
                    var prop = new FPButtonLedProfile();
                    prop.SetFromVariant1(json);
                    var utilXML = new FeaturePropertyUtilXML();
                    utilXML.SetXMLRoot(element);
                    utilXML.ButtonLedProfileSave(prop);
                }
                doc.Save(File);
            }
            catch (Exception)
            {
                return "0";
            }
            return "4.3";
        }
    }
}
