/*
 * Migrates a saved profile XML file one format step at a time, from 3.7 up to 4.3; each UpdateFrom
 * step loads the file, changes it and saves it back to the same path. In the XDocument steps a
 * GetProperty method first rewrites the root attributes to the new Version, keeping only an exact
 * IsRecommended="True". It then reads the old section into a feature object and detaches that
 * section. The step hands the object to a FeaturePropertyUtilXML bound to the same root, which
 * writes the new layout, and then saves. Each step returns the version string it reached, or "0"
 * when any exception escapes; the 4.0 to 4.1 step edits the Device element through XmlDocument
 * instead, and the 4.2 to 4.3 step converts a JSON-held button-light profile from variant 1 to the
 * current shape.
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
        /// Rewrites the root attributes to Version 3.8, reads the legacy Vibration section's
        /// SteeringWheel, Brake and Throttle children into a new VibrationProfile, then detaches
        /// Vibration from the document. It returns null when the Vibration children cannot be
        /// listed or when any exception occurs. In both cases the root attribute rewrite may
        /// already have happened on the shared XDocument, which UpdateFrom3_7To3_8 still saves.
        /// </summary>
        public static GameControlService.Features.VibrationProfile GetPropertyVibrationProfile(XDocument XmlFile)
        {
            try
            {
                var chl = GameControlService.Features.LegacyPropertyXMLHelper.Childrens2Dict(XmlFile.Root);

                var rootNode = XmlFile.Root;

                var isRecommendedAttribute = rootNode.Attribute("IsRecommended");
                bool isRecommended = false;
                if (isRecommendedAttribute != null)
                {
                    // Only the exact text "True" counts; "true", "1" or a missing attribute all
                    // leave isRecommended false, so the flag does not survive the rewrite below.
                    if (isRecommendedAttribute.Value == "True")
                    {
                        isRecommended = true;
                    }
                }

                //get rid off all attributes and readd them
                rootNode.RemoveAttributes();
                // Version is written first and IsRecommended is added after it, so a recommended
                // file ends with Version="3.8" IsRecommended="True". Any other root attribute is
                // gone after this point.
                rootNode.SetAttributeValue("Version", "3.8");

                if (isRecommended == true)
                {
                    rootNode.SetAttributeValue("IsRecommended", "True");
                }

                // Attribute changes do not touch the children, so this dictionary holds the same
                // elements as the earlier one; all lookups below go through chl2 and the
                // dictionaries built from it.
                var chl2 = GameControlService.Features.LegacyPropertyXMLHelper.Childrens2Dict(rootNode);

                var Vibration = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chl2, "Vibration");
                var chlVibration = GameControlService.Features.LegacyPropertyXMLHelper.Childrens2Dict(Vibration);

                // Every field starts from the value a new VibrationProfile gives it; a sub-section
                // that cannot be listed below leaves all of its fields at those starting values.
                VibrationProfile profile = new VibrationProfile();

                // When the Vibration children cannot be listed the method falls through to return
                // null, so the caller writes no vibration data but still saves the rewritten root.
                if (chlVibration != null)
                {
                    // SteeringWheel, Brake and Throttle are each optional: a missing one skips
                    // only its own block, and the other two are still read.
                    var SW = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlVibration, "SteeringWheel");
                    var chlSW = GameControlService.Features.LegacyPropertyXMLHelper.Childrens2Dict(SW);
                    if (chlSW != null)
                    {
                        // Element names in the file differ from the profile fields they feed. For
                        // example, TractionControlThreshold fills TractionControlDuration,
                        // RevLimiter fills RevLimiterStrength and InitialVibration fills
                        // EngineInitialVibration; keep these pairs intact when changing the
                        // mapping.
                        var TCThreshhold = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlSW, "TractionControlThreshold");
                        var UnderSteerFL = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlSW, "UnderSteerFL");
                        var SWAbsStrength = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlSW, "AbsStrength");
                        var OverSteerFL = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlSW, "OverSteerFL");
                        var SWSuspensionTravelThreshold = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlSW, "SuspensionTravelThreshold");
                        var UnderSteerEnabled = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlSW, "UnderSteerEnabled");
                        var RevLimiter = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlSW, "RevLimiter");
                        var Engine = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlSW, "Engine");
                        var RevLimiterThreshold = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlSW, "RevLimiterThreshold");
                        var TractionControl = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlSW, "TractionControl");
                        var SuspensionTravelEnabled = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlSW, "SuspensionTravelEnabled");
                        var SWAbsEnabled = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlSW, "AbsEnabled");
                        var WheelLockEnabled = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlSW, "WheelLockEnabled");
                        var OverSteerEnabled = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlSW, "OverSteerEnabled");
                        var TractionControlEnabled = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlSW, "TractionControlEnabled");
                        var SuspensionTravel = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlSW, "SuspensionTravel");
                        var OverSteer = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlSW, "OverSteer");
                        var WheelLock = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlSW, "WheelLock");
                        var SWWheelSpinEnabled = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlSW, "WheelSpinEnabled");
                        var InitialVibration = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlSW, "InitialVibration");
                        var UnderSteer = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlSW, "UnderSteer");
                        var AbsDuration = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlSW, "AbsDuration");
                        var RevEnabled = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlSW, "RevEnabled");
                        var EngineEnabled = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlSW, "EngineEnabled");
                        var WheelSpin = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlSW, "WheelSpin");
                        

                        // Each helper receives the profile field by ref and writes the parsed
                        // value into it in place. Because ref arguments must match exactly, the
                        // int, double or bool helper chosen has to match the field's declared
                        // type.
                        GetIntFromNode(TCThreshhold, ref profile.SWProfile.TractionControlDuration);
                        GetDoubleFromNode(UnderSteerFL, ref profile.SWProfile.UnderSteerFL);
                        GetIntFromNode(SWAbsStrength, ref profile.SWProfile.ABSStrength);
                        GetDoubleFromNode(OverSteerFL, ref profile.SWProfile.OverSteerFL);
                        GetDoubleFromNode(SWSuspensionTravelThreshold, ref profile.SWProfile.SuspensionTravelThreshhold);
                        GetBoolFromNode(UnderSteerEnabled, ref profile.SWProfile.UnderSteerEnabled);
                        GetIntFromNode(RevLimiter, ref profile.SWProfile.RevLimiterStrength);
                        GetIntFromNode(Engine, ref profile.SWProfile.EngineStrength);
                        GetDoubleFromNode(RevLimiterThreshold, ref profile.SWProfile.RevLimiterThreshhold);
                        GetIntFromNode(TractionControl, ref profile.SWProfile.TractionControlStrength);
                        GetBoolFromNode(SuspensionTravelEnabled, ref profile.SWProfile.SuspensionTravelEnabled);
                        GetBoolFromNode(SWAbsEnabled, ref profile.SWProfile.ABSEnabled);
                        GetBoolFromNode(WheelLockEnabled, ref profile.SWProfile.WheelLockEnabled);
                        GetBoolFromNode(OverSteerEnabled, ref profile.SWProfile.OverSteerWheelEnabled);
                        GetBoolFromNode(TractionControlEnabled, ref profile.SWProfile.TractionControlEnabled);
                        GetIntFromNode(SuspensionTravel, ref profile.SWProfile.SuspensionTravelStrength);
                        GetIntFromNode(OverSteer, ref profile.SWProfile.OverSteerStrength);
                        GetIntFromNode(WheelLock, ref profile.SWProfile.WheelLockStrength);
                        GetBoolFromNode(SWWheelSpinEnabled, ref profile.SWProfile.WheelSpinEnabled);
                        GetIntFromNode(InitialVibration, ref profile.SWProfile.EngineInitialVibration);
                        GetIntFromNode(UnderSteer, ref profile.SWProfile.UnderSteerStrength);
                        GetIntFromNode(AbsDuration, ref profile.SWProfile.ABSDuration);
                        GetBoolFromNode(RevEnabled, ref profile.SWProfile.RevLimiterEnabled);
                        GetBoolFromNode(EngineEnabled, ref profile.SWProfile.EngineEnabled);
                        GetIntFromNode(WheelSpin, ref profile.SWProfile.WheelSpinStrength);
                    }

                    // In the Brake section several plain names hold flags: SuspensionTravel and
                    // WheelLock are read as bools into the ...Enabled fields, while AbsVibration
                    // is read as an int into ABSDuration.
                    var Brake = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlVibration, "Brake");
                    var chlBrake = GameControlService.Features.LegacyPropertyXMLHelper.Childrens2Dict(Brake);

                    if (chlBrake != null)
                    {
                        var BrakeSuspensionTravelThreshold = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlBrake, "SuspensionTravelThreshold");
                        var BrakeSuspensionTravel = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlBrake, "SuspensionTravel");
                        var VibrationOversteerFrictionLimitAngle = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlBrake, "VibrationOversteerFrictionLimitAngle");
                        var BrakeWheelLock = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlBrake, "WheelLock");
                        var VibrationUndersteer = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlBrake, "VibrationUndersteer");
                        var BrakeAbsVibration = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlBrake, "AbsVibration");
                        var VibrationOversteer = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlBrake, "VibrationOversteer");
                        var VibrationUndersteerFrictionLimitAngle = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlBrake, "VibrationUndersteerFrictionLimitAngle");
                        var BrakeAbs = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlBrake, "Abs");

                        // The friction-limit angles and the suspension threshold are read as
                        // doubles; the rest of the Brake values are flags, except ABSDuration.
                        GetDoubleFromNode(BrakeSuspensionTravelThreshold, ref profile.BrakeProfile.SuspensionTravelThreshhold);
                        GetBoolFromNode(BrakeSuspensionTravel, ref profile.BrakeProfile.SuspensionTravelEnabled);
                        GetDoubleFromNode(VibrationOversteerFrictionLimitAngle, ref profile.BrakeProfile.OverSteerFricitonLimitAngle);
                        GetBoolFromNode(BrakeWheelLock, ref profile.BrakeProfile.WheelLockEnabled);
                        GetBoolFromNode(VibrationUndersteer, ref profile.BrakeProfile.UnderSteerEnabled);
                        GetIntFromNode(BrakeAbsVibration, ref profile.BrakeProfile.ABSDuration);
                        GetBoolFromNode(VibrationOversteer, ref profile.BrakeProfile.OverSteerEnabled);
                        GetDoubleFromNode(VibrationUndersteerFrictionLimitAngle, ref profile.BrakeProfile.UnderSteerFrictionLimitAngle);
                        GetBoolFromNode(BrakeAbs, ref profile.BrakeProfile.ABSEnabled);
                    }

                    // Throttle is read from the same Vibration dictionary as the other two
                    // sections and fills profile.ThrottleProfile.
                    var Throttle = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlVibration, "Throttle");
                    var chlThrottle = GameControlService.Features.LegacyPropertyXMLHelper.Childrens2Dict(Throttle);

                    if (chlThrottle != null)
                    {
                        var ThrottleWheelSpins = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlThrottle, "WheelSpin");
                        var ThrottleVibrationUndersteer = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlThrottle, "VibrationUndersteer");
                        var ThrottleRevLimiterThreshold = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlThrottle, "RevLimiterThreshold");
                        var ThrottleRevLimiter = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlThrottle, "RevLimiter");
                        var ThrottleVibrationOversteerFrictionLimitAngle = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlThrottle, "VibrationOversteerFrictionLimitAngle");
                        var ThrottleVibrationOversteer = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlThrottle, "VibrationOversteer");
                        var ThrottleVibrationUndersteerFrictionLimitAngle = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlThrottle, "VibrationUndersteerFrictionLimitAngle");
                        var ThrottleSuspensionTravelThreshold = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlThrottle, "SuspensionTravelThreshold");
                        var ThrottleSuspensionTravel = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlThrottle, "SuspensionTravel");

                        // Throttle's WheelSpin and RevLimiter are read as on/off flags into
                        // WheelSpinEnabled and RevEnabled. The SteeringWheel entries with the same
                        // names are read as int strengths instead.
                        GetBoolFromNode(ThrottleWheelSpins, ref profile.ThrottleProfile.WheelSpinEnabled);
                        GetBoolFromNode(ThrottleVibrationUndersteer, ref profile.ThrottleProfile.UnderSteerEnabled);
                        GetDoubleFromNode(ThrottleRevLimiterThreshold, ref profile.ThrottleProfile.RevThreshhold);
                        GetBoolFromNode(ThrottleRevLimiter, ref profile.ThrottleProfile.RevEnabled);
                        GetBoolFromNode(ThrottleVibrationUndersteer, ref profile.ThrottleProfile.UnderSteerEnabled);
                        GetDoubleFromNode(ThrottleVibrationOversteerFrictionLimitAngle, ref profile.ThrottleProfile.OverSteerFrictionLimitAngle);
                        GetBoolFromNode(ThrottleVibrationOversteer, ref profile.ThrottleProfile.OverSteerEnabled);
                        GetDoubleFromNode(ThrottleVibrationUndersteerFrictionLimitAngle, ref profile.ThrottleProfile.UnderSteerFrictionLimitAngle);
                        GetDoubleFromNode(ThrottleSuspensionTravelThreshold, ref profile.ThrottleProfile.SuspensionTravelThreshhold);
                        GetBoolFromNode(ThrottleSuspensionTravel, ref profile.ThrottleProfile.SuspensionTravelEnabled);
                    }

                    //remove to keep original with data 
                    Vibration.Remove();

                    // By this point the old Vibration element has been detached from the same
                    // document, and UpdateFrom3_7To3_8 writes this profile back through
                    // VibrationProfileSave.
                    return profile;
                }

                return null;
            }
            catch (System.Exception ex)
            {
                // An exception anywhere in the reading is swallowed and gives null. Changes
                // already made to the document, such as the attribute rewrite, stay in it.
                return null;
            }
        }

        /// <summary>
        /// Loads the file at path File and lets GetPropertyVibrationProfile bump the root to 3.8
        /// and lift out the Vibration section. When a profile was read, it is written back in the
        /// new layout, and the document is saved to the same path. Returns "3.8" after saving, or
        /// "0" if anything throws; an exception before Save leaves the file on disk untouched.
        /// </summary>
        private static string UpdateFrom3_7To3_8(string File)
        {
            try
            {
                XDocument doc = XDocument.Load(File);

                XElement root = doc.Root;

                var Vibration = GetPropertyVibrationProfile(doc);
                if (Vibration != null)
                {
                    // The writer is bound to the same root the reader just changed, so the new
                    // vibration section is written into the document that is saved below.
                    FeaturePropertyUtilXML PropertyUtilXML = new FeaturePropertyUtilXML();
                    PropertyUtilXML.SetXMLRoot(root);
                    PropertyUtilXML.VibrationProfileSave(Vibration);
                }

                // Saving happens even when no profile came back, so a file without Vibration
                // children is still written with its rewritten root attributes.
                doc.Save(File);
            }
            catch (System.Exception ex)
            {
                return "0";
            }

            return "3.8";
        }


        /// <summary>
        /// Works like the vibration reader, but for step 3.9. It rewrites the root attributes to
        /// Version 3.9, reads DynamicFFB/Damper's DamperOverlay and ReverseDriving children into a
        /// new FeaturePropertyDynamicFFB, and detaches DynamicFFB. It returns null when the
        /// DynamicFFB children are absent, when Damper is absent, or on any exception.
        /// </summary>
        public static GameControlService.Features.FeaturePropertyDynamicFFB GetPropertyDynamicFFB(XDocument XmlFile)
        {
            try
            {
                var chl = GameControlService.Features.LegacyPropertyXMLHelper.Childrens2Dict(XmlFile.Root);

                var rootNode = XmlFile.Root;

                var isRecommendedAttribute = rootNode.Attribute("IsRecommended");
                bool isRecommended = false;
                if (isRecommendedAttribute != null)
                {
                    if (isRecommendedAttribute.Value == "True")
                    {
                        isRecommended = true;
                    }
                }

                //get rid off all attributes and readd them
                rootNode.RemoveAttributes();
                // The root becomes Version 3.9 even when the conversion below returns null,
                // because the caller saves the document either way.
                rootNode.SetAttributeValue("Version", "3.9");

                if (isRecommended == true)
                {
                    rootNode.SetAttributeValue("IsRecommended", "True");
                }

                var chl2 = GameControlService.Features.LegacyPropertyXMLHelper.Childrens2Dict(rootNode);

                var DynamicFFB = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chl2, "DynamicFFB");
                var chlDynamicFFB = GameControlService.Features.LegacyPropertyXMLHelper.Childrens2Dict(DynamicFFB);

                FeaturePropertyDynamicFFB profile = new FeaturePropertyDynamicFFB();

                if (chlDynamicFFB != null)
                {
                    // Damper is required: without it the method returns null and DynamicFFB stays
                    // in the document. A missing DamperOverlay or ReverseDriving only leaves that
                    // group's fields at their starting values.
                    var Damper = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlDynamicFFB, "Damper");
                    var chlDamper = GameControlService.Features.LegacyPropertyXMLHelper.Childrens2Dict(Damper);
                    if (Damper != null)
                    {
                        var DamperOverlay = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlDamper, "DamperOverlay");
                        var chlDamperOverlay = GameControlService.Features.LegacyPropertyXMLHelper.Childrens2Dict(DamperOverlay);

                        if (chlDamperOverlay != null)
                        {
                            // Overlay names map to differently spelled fields: Enabled goes to
                            // SpeedDampingEnabled, SpeedThresholdMax to SpeedThreshholdMax,
                            // SpeedThreshold to SpeedThreshhold, and DamperStrength to the
                            // speed-damping DamperStrength.
                            var SpeedDampingEnabled = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlDamperOverlay, "Enabled");
                            var TopBorder = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlDamperOverlay, "SpeedThresholdMax");
                            var WheelAngleRange = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlDamperOverlay, "WheelAngleRange");
                            var ButtomBorder = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlDamperOverlay, "SpeedThreshold");
                            var SpeedDampingIntensity = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlDamperOverlay, "DamperStrength");

                            GetBoolFromNode(SpeedDampingEnabled, ref profile.SpeedDamping.SpeedDampingEnabled);
                            GetIntFromNode(TopBorder, ref profile.SpeedDamping.SpeedThreshholdMax);
                            GetIntFromNode(WheelAngleRange, ref profile.SpeedDamping.WheelAngleRange);
                            GetIntFromNode(ButtomBorder, ref profile.SpeedDamping.SpeedThreshhold);
                            GetIntFromNode(SpeedDampingIntensity, ref profile.SpeedDamping.DamperStrength);
                        }

                        var ReverseDriving = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlDamper, "ReverseDriving");
                        var chlReverseDriving = GameControlService.Features.LegacyPropertyXMLHelper.Childrens2Dict(ReverseDriving);
                        if (chlReverseDriving != null)
                        {
                            // A child named Enabled exists under both DamperOverlay and
                            // ReverseDriving. Each lookup uses its own section's dictionary, so
                            // the two values never mix.
                            var ReverseDampingEnabled = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlReverseDriving, "Enabled");
                            var DamperStrength = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlReverseDriving, "DamperStrength");
                            var FadeInIntensity = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chlReverseDriving, "FadeInIntensity");

                            GetBoolFromNode(ReverseDampingEnabled, ref profile.ReverseDamping.ReverseDampingEnabled);
                            GetIntFromNode(DamperStrength, ref profile.ReverseDamping.DamperStrength);
                            // FadeInIntensity in the file fills the field spelled FadeIntesity.
                            GetIntFromNode(FadeInIntensity, ref profile.ReverseDamping.FadeIntesity);
                        }
                    }
                    else
                    {
                        return null;
                    }

                    //remove to keep original with data 
                    DynamicFFB.Remove();

                    // UpdateFrom3_8To3_9 writes this profile through FFBProfileSave after the old
                    // DynamicFFB element has been detached above.
                    return profile;
                }

                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Loads the file and lets GetPropertyDynamicFFB set Version 3.9 and lift out the damping
        /// settings. It writes them back in the 3.9 layout when present and saves to the same path.
        /// Returns "3.9" after saving, or "0" on any exception; an exception before Save leaves the
        /// file unchanged.
        /// </summary>
        private static string UpdateFrom3_8To3_9(string File)
        {
            try
            {
                XDocument doc = XDocument.Load(File);

                XElement root = doc.Root;

                // The variable Vibration holds the FeaturePropertyDynamicFFB read for this step.
                var Vibration = GetPropertyDynamicFFB(doc);
                if (Vibration != null)
                {
                    FeaturePropertyUtilXML PropertyUtilXML = new FeaturePropertyUtilXML();
                    PropertyUtilXML.SetXMLRoot(root);
                    PropertyUtilXML.FFBProfileSave(Vibration);
                }

                // Saved whether or not damping data was found, so the version bump is kept in both
                // cases.
                doc.Save(File);
            }
            catch (System.Exception ex)
            {
                return "0";
            }

            return "3.9";
        }


        /// <summary>
        /// Rewrites the root attributes to Version 4.0, then gathers the LedBacklightButtons
        /// section's flat Button{n}_ elements into a variant-1 button-light profile. The shared
        /// settings come from GetPartOfProfile, followed by one FPButtonLed per button for buttons
        /// 1 to 12. The section is then detached. Returns null if the section is absent or if
        /// anything throws.
        /// </summary>
        public static FPButtonLedProfileVariant1 GetPropertyButtonLed(XDocument XmlFile)
        {
            try
            {
                var chl = GameControlService.Features.LegacyPropertyXMLHelper.Childrens2Dict(XmlFile.Root);

                var rootNode = XmlFile.Root;

                var isRecommendedAttribute = rootNode.Attribute("IsRecommended");
                bool isRecommended = false;
                if (isRecommendedAttribute != null)
                {
                    if (isRecommendedAttribute.Value == "True")
                    {
                        isRecommended = true;
                    }
                }

                //get rid off all attributes and readd them
                rootNode.RemoveAttributes();
                rootNode.SetAttributeValue("Version", "4.0");

                if (isRecommended == true)
                {
                    rootNode.SetAttributeValue("IsRecommended", "True");
                }

                var chl2 = GameControlService.Features.LegacyPropertyXMLHelper.Childrens2Dict(rootNode);

                var ButtonLedNode = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chl2, "LedBacklightButtons");

                // A file without LedBacklightButtons has already been rewritten to Version 4.0
                // before this null return, and the caller still saves it.
                if (ButtonLedNode == null)
                {
                    return null;
                }

                var chldeviceSettings2 = GameControlService.Features.LegacyPropertyXMLHelper.Childrens2Dict(ButtonLedNode);

                FPButtonLedProfileVariant1 profile = GetPartOfProfile(chldeviceSettings2);

                // Buttons are numbered 1 to 12 inclusive and appended in that order, so
                // ButtonLeds[0] holds Button1 and ButtonLeds[11] holds Button12.
                for (int i = 1; i <= 12; i++)
                {
                    FPButtonLed newButtonLed = new FPButtonLed();
                    newButtonLed.ConstantColor = GetConstColor(i, chldeviceSettings2);

                    // Priority numbers count downward: elements ending in 3 fill LowPrio, 2 fill
                    // MedPrio and 1 fill HighPrio. For button 5, MedPrio is read from
                    // Button5_RedTelemetry2, Button5_BlueTelemetry2 and the matching Green and
                    // Brightness elements.
                    newButtonLed.Telemetry.LowPrio = GetTelemetryItem(i, 3, chldeviceSettings2);
                    newButtonLed.Telemetry.MedPrio = GetTelemetryItem(i, 2, chldeviceSettings2);
                    newButtonLed.Telemetry.HighPrio = GetTelemetryItem(i, 1, chldeviceSettings2);
                    newButtonLed.RPM = GetButtonLedRPM(i, chldeviceSettings2);

                    profile.ButtonLeds.Add(newButtonLed);
                }

                // The old flat section is dropped from the document; the caller writes the
                // replacement through ButtonLedProfileSaveVariant1.
                ButtonLedNode.Remove();

                return profile;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds one button's constant color from its four ...Normal elements. For example,
        /// ButtonNr 3 reads Button3_RedNormal, Button3_BlueNormal, Button3_GreenNormal and
        /// Button3_BrightnessNormal, each as an unsigned value, into a new FPButtonLedColor.
        /// </summary>
        private static FPButtonLedColor GetConstColor(int ButtonNr, Dictionary<string, XElement> Dict)
        {
            var prefix = "Button" + ButtonNr.ToString() + "_";

            var RedNode = LegacyPropertyXMLHelper.GetNode(Dict, prefix + "RedNormal");
            var BlueNode = LegacyPropertyXMLHelper.GetNode(Dict, prefix + "BlueNormal");
            var GreenNode = LegacyPropertyXMLHelper.GetNode(Dict, prefix + "GreenNormal");
            var BrigthnessNode = LegacyPropertyXMLHelper.GetNode(Dict, prefix + "BrightnessNormal");

            FPButtonLedColor ConstantColor = new FPButtonLedColor();

            GetUIntFromNode(RedNode, ref ConstantColor.Red);
            GetUIntFromNode(BlueNode, ref ConstantColor.Blue);
            GetUIntFromNode(GreenNode, ref ConstantColor.Green);
            GetUIntFromNode(BrigthnessNode, ref ConstantColor.Brigthness);

            return ConstantColor;
        }

        /// <summary>
        /// Reads one button's rev-light color from its ...RevLed elements. The RPM settings come
        /// from attributes spread over three of those elements: the raw threshold from the red
        /// element, the percentage threshold from the green element and the rev-mode flag from the
        /// blue element.
        /// </summary>
        private static FPButtonLedRPM GetButtonLedRPM(int ButtonNr, Dictionary<string, XElement> Dict)
        {
            var prefix = "Button" + ButtonNr.ToString() + "_";

            var RedNode = LegacyPropertyXMLHelper.GetNode(Dict, prefix + "RedRevLed");
            var BlueNode = LegacyPropertyXMLHelper.GetNode(Dict, prefix + "BlueRevLed");
            var GreenNode = LegacyPropertyXMLHelper.GetNode(Dict, prefix + "GreenRevLed");
            var BrigthnessNode = LegacyPropertyXMLHelper.GetNode(Dict, prefix + "BrightnessRevLed");

            FPButtonLedColor Color = new FPButtonLedColor();
            GetUIntFromNode(RedNode, ref Color.Red);
            GetUIntFromNode(BlueNode, ref Color.Blue);
            GetUIntFromNode(GreenNode, ref Color.Green);
            GetUIntFromNode(BrigthnessNode, ref Color.Brigthness);

            FPButtonLedRPM rpm = new FPButtonLedRPM();
            rpm.Color = Color;

            // Any attribute whose name contains RPMRaw matches, so when several match, the last
            // one that parses wins. A value of "0" is skipped and leaves RawThreshhold at its
            // starting value. Negative text such as "-5", text too large for a uint, or
            // non-numeric text throws inside the try and is ignored in the same way; "1500" sets
            // 1500.
            foreach (var attribute in RedNode?.Attributes() ?? new List<XAttribute>())
            {
                if (attribute.Name.ToString().Contains("RPMRaw"))
                {
                    try
                    {
                        if (attribute.Value != "0")
                        {
                            uint val = Convert.ToUInt32(attribute.Value, CultureInfo.InvariantCulture);
                            rpm.RawThreshhold = val;
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }

            // The percentage follows the same rule: RPMPercentage="85" sets PrecentageThreshhold
            // to 85, while "0" or "abc" keep the starting value.
            foreach (var attribute in GreenNode?.Attributes() ?? new List<XAttribute>())
            {
                if (attribute.Name.ToString().Contains("RPMPercentage"))
                {
                    try
                    {
                        if (attribute.Value != "0")
                        {
                            uint val = Convert.ToUInt32(attribute.Value, CultureInfo.InvariantCulture);
                            rpm.PrecentageThreshhold = val;
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }

            foreach (var attribute in BlueNode?.Attributes() ?? new List<XAttribute>())
            {
                if (attribute.Name.ToString().Contains("RevLedEnabled"))
                {
                    try
                    {
                        // Any value other than the exact text "0" counts as enabled, so "1" and
                        // "False" both give true.
                        rpm.RevLedModeEnabled = attribute.Value != "0" ? true : false;

                    }
                    catch (Exception)
                    {

                    }
                }
            }

            return rpm;
        }

        /// <summary>
        /// Creates the variant-1 profile and fills the settings shared by all buttons from four
        /// section-level elements: the raw RPM slider minimum and maximum, the raw-mode flag and
        /// the overall Enabled flag. GetPropertyButtonLed fills the per-button list afterwards.
        /// </summary>
        public static FPButtonLedProfileVariant1 GetPartOfProfile(Dictionary<string, XElement> Dict)
        {
            FPButtonLedProfileVariant1 profile = new FPButtonLedProfileVariant1();

            var MinRawRevLed = LegacyPropertyXMLHelper.GetNode(Dict, "RpmSliderRawRpmMin");
            var MaxRawRevLed = LegacyPropertyXMLHelper.GetNode(Dict, "RpmSliderRawRpmMax");
            var RawRevLed = LegacyPropertyXMLHelper.GetNode(Dict, "RPMRawEnabled");
            var Enabled = LegacyPropertyXMLHelper.GetNode(Dict, "Enabled");

            GetUIntFromNode(MinRawRevLed, ref profile.MinRawRevLed);
            GetUIntFromNode(MaxRawRevLed, ref profile.MaxRawRevLed);
            GetBoolFromNode(RawRevLed, ref profile.RawModeEnabled);
            GetBoolFromNode(Enabled, ref profile.Enabled);

            return profile;
        }

        /// <summary>
        /// Reads one button's LED color for one telemetry priority, with element names built from
        /// both numbers. For example, ButtonNr 2 and TelemetryPrio 1 give Button2_RedTelemetry1 and
        /// the matching Blue, Green and Brightness names.
        /// </summary>
        private static FPBButtonTelemetryItem GetTelemetryItem(int ButtonNr, int TelemetryPrio, Dictionary<string, XElement> Dict)
        {
            var prefix = "Button" + ButtonNr.ToString() + "_";

            var RedNode = LegacyPropertyXMLHelper.GetNode(Dict, prefix + "RedTelemetry" + TelemetryPrio.ToString());
            var BlueNode = LegacyPropertyXMLHelper.GetNode(Dict, prefix + "BlueTelemetry" + TelemetryPrio.ToString());
            var GreenNode = LegacyPropertyXMLHelper.GetNode(Dict, prefix + "GreenTelemetry" + TelemetryPrio.ToString());
            var BrigthnessNode = LegacyPropertyXMLHelper.GetNode(Dict, prefix + "BrightnessTelemetry" + TelemetryPrio.ToString());

            FPButtonLedColor ledColor = new FPButtonLedColor();

            GetUIntFromNode(RedNode, ref ledColor.Red);
            GetUIntFromNode(BlueNode, ref ledColor.Blue);
            GetUIntFromNode(GreenNode, ref ledColor.Green);
            GetUIntFromNode(BrigthnessNode, ref ledColor.Brigthness);

            FPBButtonTelemetryItem TelemetryItem = new FPBButtonTelemetryItem();

            TelemetryItem.LedColor = ledColor;

            // The channel comes from an attribute on the red element whose name contains
            // Telemetry. Its integer value is cast to TelmetryChannel as is. Text that does not
            // parse is ignored, and the item keeps its starting channel; if several attributes
            // match, the last one that parses wins.
            foreach (var attribute in RedNode?.Attributes() ?? new List<XAttribute>())
            {
                if (attribute.Name.ToString().Contains("Telemetry"))
                {
                    try
                    {
                        int val = Convert.ToInt32(attribute.Value, CultureInfo.InvariantCulture);
                        TelemetryItem.Channel = (TelmetryChannel)val;
                    }
                    catch (Exception)
                    {

                    }
                }
            }

            return TelemetryItem;
        }

        /// <summary>
        /// Loads the file and lets GetPropertyButtonLed set Version 4.0 and lift out the flat
        /// button-light section. It writes the collected profile back in the variant-1 layout and
        /// saves. Returns "4.0" after saving, or "0" on any exception; an exception before Save
        /// leaves the file unchanged.
        /// </summary>
        private static string UpdateFrom3_9To4_0(string File)
        {
            try
            {
                XDocument doc = XDocument.Load(File);

                XElement root = doc.Root;

                // By the time this returns, Version is already 4.0 and LedBacklightButtons is
                // detached, even if the result is null.
                var ButtonLed = GetPropertyButtonLed(doc);
                if (ButtonLed != null)
                {
                    FeaturePropertyUtilXML PropertyUtilXML = new FeaturePropertyUtilXML();
                    PropertyUtilXML.SetXMLRoot(root);
                    PropertyUtilXML.ButtonLedProfileSaveVariant1(ButtonLed);
                }

                doc.Save(File);
            }
            catch (System.Exception ex)
            {
                return "0";
            }

            return "4.0";
        }


        /// <summary>
        /// Works through XmlDocument rather than XDocument. It rewrites the Settings root's
        /// attributes to Version 4.1, replaces the Device element's BME flag with a numeric
        /// ButtonModuleType attribute, and saves. Returns "4.1", or "0" on any exception; an
        /// exception before Save leaves the file untouched.
        /// </summary>
        private static string UpdateFrom4_0To4_1(string File)
        {
            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(File);


                // The root must be an element named Settings. Otherwise SelectSingleNode gives
                // null, the next line throws, and the step returns "0" without writing anything.
                XmlNode RootNode = xDoc.SelectSingleNode("Settings");
                var isRecommendedAttribute = RootNode.Attributes["IsRecommended"];
                bool isRecommended = false;
                if (isRecommendedAttribute != null)
                {
                    if (isRecommendedAttribute.Value == "True")
                    {
                        isRecommended = true;
                    }
                }

                //get rid off all attributes and readd them
                RootNode.Attributes.RemoveAll();

                // Version is appended to an emptied collection, so it becomes the root's first
                // attribute.
                XmlAttribute attr = null;
                attr = xDoc.CreateAttribute("Version");
                attr.Value = "4.1";
                RootNode.Attributes.Append(attr);

                if (isRecommended == true)
                {
                    attr = xDoc.CreateAttribute("IsRecommended");
                    RootNode.Attributes.Append(isRecommendedAttribute);
                }

                
                // Only the first Device child directly under Settings receives ButtonModuleType. A
                // missing Device makes the next line throw and ends the step with "0".
                XmlNode deviceNode = RootNode.SelectSingleNode("Device");
                var BME = deviceNode.Attributes["BME"];
                bool hasBME = false;
                if (BME != null)
                {
                    if (BME.Value == "True")
                    {
                        hasBME = true;
                    }
                }

                XmlAttribute newAttribute = null;
                newAttribute = xDoc.CreateAttribute("ButtonModuleType");
                // Only the exact text "True" gives ButtonModuleType="1"; "False", "true", any
                // other value or no BME attribute gives "0". Append replaces an existing attribute
                // of the same name, so a Device that already carries ButtonModuleType ends up with
                // the new value.
                if (hasBME)
                {
                    newAttribute.Value = "1";
                    deviceNode.Attributes.Append(newAttribute);
                }
                else
                {
                    newAttribute.Value = "0";
                    deviceNode.Attributes.Append(newAttribute);
                }
                
                // GetElementsByTagName searches the whole document, so BME is stripped from every
                // Device element at any depth, not just the one converted above. RemoveNamedItem
                // on an element without BME leaves it unchanged.
                XmlNodeList deviceNodes = xDoc.GetElementsByTagName("Device");
                foreach (XmlNode device in deviceNodes)
                {
                    device.Attributes.RemoveNamedItem("BME");
                }

                xDoc.Save(File);

                
            }
            catch (System.Exception ex)
            {
                return "0";
            }


            return "4.1";
        }

        /// <summary>
        /// Loads the file and passes it, with target version "4.2", to GetPropertyTuningMenu. Any
        /// tuning data returned is written through TuningMenuSave on the same root, and the
        /// document is saved. This method itself changes no attribute; it returns "4.2" after
        /// saving, or "0" on any exception.
        /// </summary>
        private static string UpdateFrom4_1To4_2(string File)
        {
            try
            {
                string newVersion = "4.2";

                XDocument doc = XDocument.Load(File);

                XElement root = doc.Root;

                var Tuning = GetPropertyTuningMenu(doc, newVersion);

                if (Tuning != null)
                {
                    FeaturePropertyUtilXML PropertyUtilXML = new FeaturePropertyUtilXML();
                    PropertyUtilXML.SetXMLRoot(root);
                    // TuningMenuSave runs only when tuning data came back; the save below runs
                    // either way.
                    PropertyUtilXML.TuningMenuSave(Tuning);
                }

                doc.Save(File);
            }
            catch (System.Exception ex)
            {
                return "0";
            }

            return "4.2";
        }

        /// <summary>
        /// Converts the stored button-light profile from variant 1 to FPButtonLedProfile. It sets
        /// the root to Version 4.3 and parses the JSON held under ButtonLedProfile; if that yields
        /// a profile, the old element is replaced with the converted one. The document is saved
        /// whether or not a profile was found. Returns "4.3", or "0" on any exception.
        /// </summary>
        private static string UpdateFrom4_2To4_3(string File)
        {
            try
            {
                string newVersion = "4.3";

                XDocument doc = XDocument.Load(File);

                XElement root = doc.Root;

                //set version first
                root.RemoveAttributes();
                // Every root attribute is cleared and only Version is written back, so after this
                // step Version="4.3" is the root's sole attribute.
                root.SetAttributeValue("Version", newVersion);

                //get json element
                var ledElement = PCBehaviorXMLUtility.GetJsonElement(root, "ButtonLedProfile");
                // A null result means there is nothing to convert; the old element is then left as
                // it is and only the version changes.
                var ledProfile = FeaturePropertyUtilJsonParser.ButtonLedFromJsonVariant1(ledElement);

                if (ledProfile != null)
                {
                    var chl2 = GameControlService.Features.LegacyPropertyXMLHelper.Childrens2Dict(root);
                    // The old element is looked up by the same name the JSON was read from. It is
                    // detached before ButtonLedProfileSave runs, so the variant-1 data is gone
                    // from the document when the new profile is written.
                    var oldLedNode = GameControlService.Features.LegacyPropertyXMLHelper.GetNode(chl2, "ButtonLedProfile");
                    if (oldLedNode != null)
                    {
                        oldLedNode.Remove();
                    }

                    FPButtonLedProfile newLed = new FPButtonLedProfile();
                    // newLed is filled from the parsed variant-1 profile before it is handed to
                    // the writer bound to this root.
                    newLed.SetFromVariant1(ledProfile);

                    FeaturePropertyUtilXML PropertyUtilXML = new FeaturePropertyUtilXML();
                    PropertyUtilXML.SetXMLRoot(root);
                    PropertyUtilXML.ButtonLedProfileSave(newLed);
                }

                // Saved even when nothing was converted, so the version bump to 4.3 is kept.
                doc.Save(File);
            }
            catch (System.Exception ex)
            {
                return "0";
            }

            return "4.3";
        }
    }
}
