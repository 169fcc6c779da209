/*
 * Moves vibration, in-game tuning (ITM) and LED settings between three places: the profile
 * aggregation held by the device profile handlers, the XML configuration, and the user-facing
 * models published as events. Populate methods read the current profile, turn it into a model and
 * raise an event. Set methods do the reverse, then hand the refreshed aggregation to
 * CreateSettingPath. Each CurrentConfigSave method serializes one profile to JSON and adds it to a
 * parent XElement under a fixed element name. The matching CurrentConfigLoad method reads that
 * same name back, so the two names must stay identical.
 */
using Autofac;
using DalviDex;
using GameControlService.Model;
using LogHelper;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.Security.Policy;
using System.Security.Principal;
using System.Text.Json.Serialization;
using System.Xml.Linq;
using ITMProfile = GameControlService.Features.ITMProfile;
using GameControlService.Features;
using static System.Collections.Specialized.BitVector32;
using System.Management;

namespace GameControlService
{
    public partial class GameControlMain
    {
        /// <summary>
        /// These process-wide switches are static, so every instance shares them. Volatile makes
        /// each read see the latest write from any thread, but it does not make a read followed by
        /// a write atomic.
        /// </summary>
        public static volatile bool IsDisplayOutputEnabled = true;
        public static volatile bool PrioLedOutput = true;
        public static volatile bool ActiveGameHardWareSupportEnabled = true;

        /// <summary>
        /// Starts false, so code that checks it treats the device as absent until something sets
        /// it.
        /// </summary>
        public static volatile bool IsDeviceConnected = false;



        /// <summary>
        /// Populate Vibration Model with values
        /// </summary>
        public void PopulateVibrationValues()
        {
            // The model is created lazily and then reused, so any field this method does not
            // assign keeps its value from an earlier call.
            if (vibrationModel == null)
                vibrationModel = new VibrationModel();
            try
            {
                // Get Vibration Settings from FeaturePropertyAggregation
                var FeaturePropertyAggregation = PCThreadDeviceWheelMain.Instance._ViewModelVibration._ProfileHandler.FeaturePropertyGet();

                // Profile objects are read from this aggregation, which comes through the
                // vibration view model's profile handler. SetVibrationValues writes through
                // PCThreadDeviceWheelMain._VelvalioProfileHandler instead.
                var copyVibrationData = FeaturePropertyAggregation.VibrationCopyGet;

                #region Vibration Steering Wheel Settings

                //Steering Wheel
                vibrationModel.SWAbsEnabled = copyVibrationData.SWProfile.ABSEnabled;
                vibrationModel.SWAbsStrength = copyVibrationData.SWProfile.ABSStrength;
                vibrationModel.SWAbsDuration = copyVibrationData.SWProfile.ABSDuration;
                vibrationModel.SWEngineEnabled = copyVibrationData.SWProfile.EngineEnabled;
                vibrationModel.SWEngineStrength = copyVibrationData.SWProfile.EngineStrength;
                vibrationModel.SWEngineInitialVibration = copyVibrationData.SWProfile.EngineInitialVibration;
                vibrationModel.SWRevLimiterEnabled = copyVibrationData.SWProfile.RevLimiterEnabled;
                vibrationModel.SWRevLimiterStrength = copyVibrationData.SWProfile.RevLimiterStrength;
                // Thresholds and friction limits are doubles in the profile but strings in the
                // model. The invariant culture always gives "0.75" for 0.75, whatever the
                // machine's locale, so the invariant double.Parse in SetVibrationValues can read
                // the value back.
                vibrationModel.SWRevLimiterThreshold = copyVibrationData.SWProfile.RevLimiterThreshhold.ToString(CultureInfo.InvariantCulture);
                vibrationModel.SWSuspensionTravelEnabled = copyVibrationData.SWProfile.SuspensionTravelEnabled;
                vibrationModel.SWSuspensionTravelStrength = copyVibrationData.SWProfile.SuspensionTravelStrength;
                vibrationModel.SWSuspensionTravelThreshold = copyVibrationData.SWProfile.SuspensionTravelThreshhold.ToString(CultureInfo.InvariantCulture);
                vibrationModel.SWTractionControlEnabled = copyVibrationData.SWProfile.TractionControlEnabled;
                vibrationModel.SWTractionControlStrength = copyVibrationData.SWProfile.TractionControlStrength;
                vibrationModel.SWTractionControlDuration = copyVibrationData.SWProfile.TractionControlDuration;
                vibrationModel.SWWheelLockEnabled = copyVibrationData.SWProfile.WheelLockEnabled;
                vibrationModel.SWWheelLockStrength = copyVibrationData.SWProfile.WheelLockStrength;
                vibrationModel.SWWheelSpinEnabled = copyVibrationData.SWProfile.WheelSpinEnabled;
                vibrationModel.SWWheelSpinStrength = copyVibrationData.SWProfile.WheelSpinStrength;
                vibrationModel.SWUnderSteerEnabled = copyVibrationData.SWProfile.UnderSteerEnabled; ;
                vibrationModel.SWUnderSteerStrength = copyVibrationData.SWProfile.UnderSteerStrength;
                vibrationModel.SWUnderSteerFrictionLimit = copyVibrationData.SWProfile.UnderSteerFL.ToString(CultureInfo.InvariantCulture);
                vibrationModel.SWOverSteerEnabled = copyVibrationData.SWProfile.OverSteerWheelEnabled;
                vibrationModel.SWOverSteerStrength = copyVibrationData.SWProfile.OverSteerStrength;
                vibrationModel.SWOverSteerFrictionLimit = copyVibrationData.SWProfile.OverSteerFL.ToString(CultureInfo.InvariantCulture);

                #endregion

                #region Vibration Pedals Settings

                //Pedals
                vibrationModel.BrakeAbsEnabled = copyVibrationData.BrakeProfile.ABSEnabled;
                vibrationModel.BrakeAbsDuration = copyVibrationData.BrakeProfile.ABSDuration;
                vibrationModel.BrakeSuspensionTravelEnabled = copyVibrationData.BrakeProfile.SuspensionTravelEnabled;
                vibrationModel.BrakeSuspensionTravelThreshold = copyVibrationData.BrakeProfile.SuspensionTravelThreshhold.ToString(CultureInfo.InvariantCulture);
                vibrationModel.BrakeWheelLockEnabled = copyVibrationData.BrakeProfile.WheelLockEnabled;
                vibrationModel.BrakeUnderSteerEnabled = copyVibrationData.BrakeProfile.UnderSteerEnabled;
                vibrationModel.BrakeUnderSteerFrictionLimit = copyVibrationData.BrakeProfile.UnderSteerFrictionLimitAngle.ToString(CultureInfo.InvariantCulture);
                vibrationModel.BrakeOverSteerEnabled = copyVibrationData.BrakeProfile.OverSteerEnabled;
                vibrationModel.BrakeOverSteerFrictionLimit = copyVibrationData.BrakeProfile.OverSteerFricitonLimitAngle.ToString(CultureInfo.InvariantCulture);

                vibrationModel.ThrottleRevEnabled = copyVibrationData.ThrottleProfile.RevEnabled;
                vibrationModel.ThrottleRevThreshold = copyVibrationData.ThrottleProfile.RevThreshhold.ToString(CultureInfo.InvariantCulture);
                vibrationModel.ThrottleSuspensionTravelEnabled = copyVibrationData.ThrottleProfile.SuspensionTravelEnabled;
                vibrationModel.ThrottleSuspensionTravelThreshold = copyVibrationData.ThrottleProfile.SuspensionTravelThreshhold.ToString(CultureInfo.InvariantCulture);
                vibrationModel.ThrottleWheelSpinEnabled = copyVibrationData.ThrottleProfile.WheelSpinEnabled;
                vibrationModel.ThrottleUnderSteerEnabled = copyVibrationData.ThrottleProfile.UnderSteerEnabled;
                vibrationModel.ThrottleUnderSteerFrictionLimit = copyVibrationData.ThrottleProfile.UnderSteerFrictionLimitAngle.ToString(CultureInfo.InvariantCulture);
                vibrationModel.ThrottleOverSteerEnabled = copyVibrationData.ThrottleProfile.OverSteerEnabled;
                vibrationModel.ThrottleOverSteerFrictionLimit = copyVibrationData.ThrottleProfile.OverSteerFrictionLimitAngle.ToString(CultureInfo.InvariantCulture);
                #endregion

                // The support flags are copied only when the vibration tab object exists.
                // Otherwise they keep whatever value the reused model already held.
                if (m_PCUiUserControlTabVibration != null) 
                {
                    vibrationModel.IsWheelSpinSupported = m_PCUiUserControlTabVibration.IsWheelSpinSupported;
                    vibrationModel.IsSuspensionTravelSupported = m_PCUiUserControlTabVibration.IsSuspensionTravelSupported;
                    vibrationModel.IsABSSupported = m_PCUiUserControlTabVibration.IsABSSupported;
                    vibrationModel.IsTractionControlSupported = m_PCUiUserControlTabVibration.IsTractionControlSupported;
                    vibrationModel.IsUnderOverSteerSupported = m_PCUiUserControlTabVibration.IsUnderOverSteerSupported;
                    // These three InGame flags are stored as the negation of the tab's values,
                    // unlike the five flags above. Setting the tab to true publishes false.
                    vibrationModel.IsWheelSpinAndLockSupportedInGame = !m_PCUiUserControlTabVibration.IsWheelSpinAndLockSupportedInGame;
                    vibrationModel.IsEngineVibrationSupportedInGame = !m_PCUiUserControlTabVibration.IsEngineVibrationSupportedInGame;
                    vibrationModel.IsRevLimiterVibrationSupportedInGame = !m_PCUiUserControlTabVibration.IsRevLimiterVibrationSupportedInGame;
                }
                // Publish on MQTT topic
                PublishVibrationEvent(vibrationModel);
            }
            catch (Exception ex)
            {
                // Any failure while reading the profile lands here, and the method returns without
                // raising the vibration event.
                LOGGER.Trace(LOG_LEVEL.ERROR, "ERROR, PopulateVibrationValues Failed! " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Set Vibration Values base on user inputs
        /// </summary>
        /// <param name="vibrationModel"></param>
        public void SetVibrationValues(VibrationModel vibrationModel)
        {
            try
            {
                // A null model is ignored with no log entry, and no profile change is made.
                if (vibrationModel != null)
                {
                    // The settings are read from the shared profile handler, then only the section
                    // for the current page is overwritten. Fields for the page the user is not on
                    // keep their stored values.
                    var FeaturePropertyAggregation = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet();
                    VibrationProfile vibrationProfile = FeaturePropertyAggregation.VibrationCopyGet;

                    #region Vibration Steering Wheel Settings
                    // The page name must match exactly, including case. A page other than
                    // "steeringwheel" or "pedals" changes no fields, but the unchanged profile is
                    // still pushed to the view model, written back and passed to
                    // CreateSettingPath.
                    if (Settings.CurrentPage == "steeringwheel")
                    {
                        //Steering wheel
                        vibrationProfile.SWProfile.ABSEnabled = vibrationModel.SWAbsEnabled;
                        vibrationProfile.SWProfile.ABSStrength = vibrationModel.SWAbsStrength;
                        vibrationProfile.SWProfile.ABSDuration = vibrationModel.SWAbsDuration;
                        vibrationProfile.SWProfile.EngineEnabled = vibrationModel.SWEngineEnabled;
                        vibrationProfile.SWProfile.EngineStrength = vibrationModel.SWEngineStrength;
                        vibrationProfile.SWProfile.EngineInitialVibration = vibrationModel.SWEngineInitialVibration;
                        vibrationProfile.SWProfile.RevLimiterEnabled = vibrationModel.SWRevLimiterEnabled;
                        vibrationProfile.SWProfile.RevLimiterStrength = vibrationModel.SWRevLimiterStrength;
                        // The text is parsed with the invariant culture, the same format
                        // PopulateVibrationValues writes. A null or unparsable string throws, and
                        // the catch block logs it. Because this happens before SetPropertys, the
                        // view model, the write-back and CreateSettingPath are all skipped.
                        vibrationProfile.SWProfile.RevLimiterThreshhold = double.Parse(vibrationModel.SWRevLimiterThreshold, CultureInfo.InvariantCulture);
                        vibrationProfile.SWProfile.SuspensionTravelEnabled = vibrationModel.SWSuspensionTravelEnabled;
                        vibrationProfile.SWProfile.SuspensionTravelStrength = vibrationModel.SWSuspensionTravelStrength;
                        vibrationProfile.SWProfile.SuspensionTravelThreshhold = double.Parse(vibrationModel.SWSuspensionTravelThreshold, CultureInfo.InvariantCulture);
                        vibrationProfile.SWProfile.TractionControlEnabled = vibrationModel.SWTractionControlEnabled;
                        vibrationProfile.SWProfile.TractionControlStrength = vibrationModel.SWTractionControlStrength;
                        vibrationProfile.SWProfile.TractionControlDuration = vibrationModel.SWTractionControlDuration;
                        vibrationProfile.SWProfile.WheelLockEnabled = vibrationModel.SWWheelLockEnabled;
                        vibrationProfile.SWProfile.WheelLockStrength = vibrationModel.SWWheelLockStrength;
                        vibrationProfile.SWProfile.WheelSpinEnabled = vibrationModel.SWWheelSpinEnabled;
                        vibrationProfile.SWProfile.WheelSpinStrength = vibrationModel.SWWheelSpinStrength;
                        vibrationProfile.SWProfile.UnderSteerEnabled = vibrationModel.SWUnderSteerEnabled;
                        vibrationProfile.SWProfile.UnderSteerStrength = vibrationModel.SWUnderSteerStrength;
                        vibrationProfile.SWProfile.UnderSteerFL = double.Parse(vibrationModel.SWUnderSteerFrictionLimit, CultureInfo.InvariantCulture);
                        vibrationProfile.SWProfile.OverSteerWheelEnabled = vibrationModel.SWOverSteerEnabled;
                        vibrationProfile.SWProfile.OverSteerStrength = vibrationModel.SWOverSteerStrength;
                        vibrationProfile.SWProfile.OverSteerFL = double.Parse(vibrationModel.SWOverSteerFrictionLimit, CultureInfo.InvariantCulture);
                    }
                    #endregion

                    #region Vibration Pedals Settings
                    // The pedals page sets both the brake and the throttle sections, since both
                    // live under the same page.
                    if (Settings.CurrentPage == "pedals")
                    {
                        //Pedals
                        vibrationProfile.BrakeProfile.ABSEnabled = vibrationModel.BrakeAbsEnabled;
                        vibrationProfile.BrakeProfile.ABSDuration = vibrationModel.BrakeAbsDuration;
                        vibrationProfile.BrakeProfile.SuspensionTravelEnabled = vibrationModel.BrakeSuspensionTravelEnabled;
                        vibrationProfile.BrakeProfile.SuspensionTravelThreshhold = double.Parse(vibrationModel.BrakeSuspensionTravelThreshold, CultureInfo.InvariantCulture);
                        vibrationProfile.BrakeProfile.WheelLockEnabled = vibrationModel.BrakeWheelLockEnabled;
                        vibrationProfile.BrakeProfile.UnderSteerEnabled = vibrationModel.BrakeUnderSteerEnabled;
                        vibrationProfile.BrakeProfile.UnderSteerFrictionLimitAngle = double.Parse(vibrationModel.BrakeUnderSteerFrictionLimit, CultureInfo.InvariantCulture);
                        vibrationProfile.BrakeProfile.OverSteerEnabled = vibrationModel.BrakeOverSteerEnabled;
                        vibrationProfile.BrakeProfile.OverSteerFricitonLimitAngle = double.Parse(vibrationModel.BrakeOverSteerFrictionLimit, CultureInfo.InvariantCulture);

                        // This section has no strength fields, only switches and thresholds; the
                        // same is true of the brake section above.
                        vibrationProfile.ThrottleProfile.RevEnabled = vibrationModel.ThrottleRevEnabled;
                        vibrationProfile.ThrottleProfile.RevThreshhold = double.Parse(vibrationModel.ThrottleRevThreshold, CultureInfo.InvariantCulture);
                        vibrationProfile.ThrottleProfile.SuspensionTravelEnabled = vibrationModel.ThrottleSuspensionTravelEnabled;
                        vibrationProfile.ThrottleProfile.SuspensionTravelThreshhold = double.Parse(vibrationModel.ThrottleSuspensionTravelThreshold, CultureInfo.InvariantCulture);
                        vibrationProfile.ThrottleProfile.WheelSpinEnabled = vibrationModel.ThrottleWheelSpinEnabled;
                        vibrationProfile.ThrottleProfile.UnderSteerEnabled = vibrationModel.ThrottleUnderSteerEnabled;
                        vibrationProfile.ThrottleProfile.UnderSteerFrictionLimitAngle = double.Parse(vibrationModel.ThrottleUnderSteerFrictionLimit, CultureInfo.InvariantCulture);
                        vibrationProfile.ThrottleProfile.OverSteerEnabled = vibrationModel.ThrottleOverSteerEnabled;
                        vibrationProfile.ThrottleProfile.OverSteerFrictionLimitAngle = double.Parse(vibrationModel.ThrottleOverSteerFrictionLimit, CultureInfo.InvariantCulture);
                    }
                    #endregion

                    //Set Currrent Vibration Setting values to current profile in FeaturePropertyAggregation
                    PCThreadDeviceWheelMain.Instance._ViewModelVibration.SetPropertys(vibrationProfile);

                    // The profile is pushed to the view model first, then stored back into the
                    // aggregation.
                    FeaturePropertyAggregation.VibrationCopySet = vibrationProfile;
                    // The aggregation is fetched again after the write, so CreateSettingPath
                    // receives it as the handler holds it now, not the reference taken at the
                    // start.
                    FeaturePropertyAggregation = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet();
                    CreateSettingPath(FeaturePropertyAggregation);
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "SetVibrationValues Failed! " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Save Current Vibration Profile in XML
        /// </summary>
        /// <param name="xElement"></param>
        /// <param name="Property"></param>
        private void CurrentConfigSaveVibrationProfile(XElement xElement, FeaturePropertyAggregation Property)
        {
            try
            {
                // The profile is serialized to JSON and wrapped in a "VibrationProfile" element.
                // CurrentConfigLoadVibrationProfile looks up that same name.
                var vibrationProfileJson = FeaturePropertyUtilJsonParser.VibrationProfileToJson(Property.VibrationCopyGet);
                // If serialization or wrapping throws, nothing is added to xElement. The other
                // save methods still run independently, each with its own catch.
                XElement vibrationProfilExtension = PCBehaviorXMLUtility.GetXElement("VibrationProfile", vibrationProfileJson);
                xElement.Add(vibrationProfilExtension);
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "CurrentConfigSaveVibrationProfile Failed! " + ex.Message.ToString());
            }
        }

        private void CurrentConfigSaveFlagLeds(XElement xElement, FeaturePropertyAggregation Property)
        {
            try
            {
                var flagLedProfileJson = FeaturePropertyUtilJsonParser.FlagLedsToJson(Property.FlagLedCopyGet);
                XElement flaagLedElement = PCBehaviorXMLUtility.GetXElement("FlagLed", flagLedProfileJson);
                xElement.Add(flaagLedElement);
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "CurrentConfigSaveFlagLeds Failed! " + ex.Message.ToString());
            }
        }

        private void CurrentConfigSaveRevLedsBase(XElement xElement, FeaturePropertyAggregation Profiles)
        {
            try
            {
                var profile = Profiles.RevLedBaseCopyGet;
                // IsSupported is forced to true on the object returned by RevLedBaseCopyGet before
                // it is serialized, so the saved JSON always marks base rev LEDs as supported.
                profile.IsSupported = true;

                var revBaseProfileJson = FeaturePropertyUtilJsonParser.RevLedsToJson(profile);
                XElement flaagLedElement = PCBehaviorXMLUtility.GetXElement("RevLedBase", revBaseProfileJson);
                xElement.Add(flaagLedElement);
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "CurrentConfigSaveRevLedsBase Failed! " + ex.Message.ToString());
            }
        }

        private void CurrentConfigSaveRevLedsWheel(XElement xElement, FeaturePropertyAggregation Profiles)
        {
            try
            {
                var profile = Profiles.RevLedWheelCopyGet;
                // This is the same forcing as for the base rev LEDs, but under "RevLedWheel", the
                // name CurrentConfigLoadRevLedWheelProfile reads.
                profile.IsSupported = true;

                var revWheelProfileJson = FeaturePropertyUtilJsonParser.RevLedsToJson(profile);
                XElement flaagLedElement = PCBehaviorXMLUtility.GetXElement("RevLedWheel", revWheelProfileJson);
                xElement.Add(flaagLedElement);
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "CurrentConfigSaveRevLedsWheel Failed! " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Save Current DisplayLed Profile in XML
        /// </summary>
        /// <param name="xElement"></param>
        /// <param name="Property"></param>
        private void CurrentConfigSaveDsiplayLedProfile(XElement xElement, FeaturePropertyAggregation Property)
        {
            try
            {
                var profile = Property.DisplayLedCopyGet;
                // Both IsEnabled and IsSupported are set to true before serializing, so the
                // "DisplayLedProfile" element always stores them as true, whatever the live
                // profile said.
                profile.IsEnabled = true;
                profile.IsSupported = true;

                var displayLedProfileJson = FeaturePropertyUtilJsonParser.DisplayLedProfileToJson(profile);
                XElement itmProfilExtension = PCBehaviorXMLUtility.GetXElement("DisplayLedProfile", displayLedProfileJson);
                xElement.Add(itmProfilExtension);
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "CurrentConfigSaveDsiplayLedProfile Failed! " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Load Current Vibration Profile from XML
        /// </summary>
        /// <param name="xElement"></param>
        /// <param name="Property"></param>
        private void CurrentConfigLoadVibrationProfile(XElement xElement, ref FeaturePropertyAggregation Property)
        {
            try
            {
                // If the element is absent or its JSON does not parse to a profile, the null check
                // below leaves the aggregation and the view model untouched.
                VibrationProfile vibrationProfile = FeaturePropertyUtilJsonParser.VibrationProfileFromJson(PCBehaviorXMLUtility.GetJsonElement(xElement, "VibrationProfile"));
                if (vibrationProfile != null)
                {
                    // The loaded profile gets game ids of -1, -1 before it is stored. Every load
                    // in this file except tuning does the same.
                    vibrationProfile.SetGameId(-1, -1);
                    Property.VibrationCopySet = vibrationProfile;
                    // The view model is updated after the aggregation, so both hold the same
                    // loaded profile object.
                    PCThreadDeviceWheelMain.Instance._ViewModelVibration.SetPropertys(vibrationProfile);
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "CurrentConfigLoadVibrationProfile Failed! " + ex.Message.ToString());
            }
        }

        private void CurrentConfigLoadTuningProfile(XElement xElement, ref FeaturePropertyAggregation Property)
        {
            try
            {
                // The JSON is read from "TuningMenuProfile". Unlike the other loads, SetGameId is
                // not called on the result.
                var jsonString = PCBehaviorXMLUtility.GetJsonElement(xElement, "TuningMenuProfile");
                FeaturePropertyTuningMenu tuningMenuProfile = FeaturePropertyUtilJsonParser.TuningMenuProfileFromJson(jsonString);
                if (tuningMenuProfile != null)
                {
                    // The parsed tuning profile is stored in the aggregation and also passed to
                    // the tuning menu view model.
                    Property.TuningMenuCopySet = tuningMenuProfile;
                    PCThreadDeviceWheelMain.Instance._ViewModelTuningMenu.TuningMenuDataSet(tuningMenuProfile);
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "CurrentConfigLoadTuningProfile Failed! " + ex.Message.ToString());
            }
        }

        private void GameControlMain_ITMPopulateEvent(object sender, object e)
        {

        }


        /// <summary>
        /// Save Current ITM Profile in XML
        /// </summary>
        /// <param name="xElement"></param>
        /// <param name="Property"></param>
        private void CurrentConfigSaveITMProfile(XElement xElement, FeaturePropertyAggregation Property)
        {
            try
            {
                var itmProfileJson = FeaturePropertyUtilJsonParser.ITMProfileToJson(Property.ITMProfileCopyGet);
                XElement itmProfilExtension = PCBehaviorXMLUtility.GetXElement("ITMProfile", itmProfileJson);
                xElement.Add(itmProfilExtension);
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "ERROR ITMProfileToJson Failed! " + ex.Message.ToString());
            }
        }
        private void CurrentConfigLoadFlagLeds(XElement xElement, ref FeaturePropertyAggregation Property)
        {
            // This load has no try/catch, so any exception from reading or parsing goes to the
            // caller. The same holds for the rev LED, button LED and display LED loads.
            var json = PCBehaviorXMLUtility.GetJsonElement(xElement, "FlagLed");
            var FlagLedsProfile = FeaturePropertyUtilJsonParser.FlagLedsFromJson(json);
            if (FlagLedsProfile != null)
            {
                // A null result, meaning a missing or unparsable element, leaves the existing flag
                // LED profile in place.
                FlagLedsProfile.SetGameId(-1, -1);
                Property.FlagLedCopySet = FlagLedsProfile;
            }
        }

        /// <summary>
        /// This method is public, unlike most loads here. It writes into the aggregation passed by
        /// ref and does not touch any view model.
        /// </summary>
        public void CurrentConfigLoadRevLedWheelProfile(XElement xElement, ref FeaturePropertyAggregation Profiles)
        {
            var json = PCBehaviorXMLUtility.GetJsonElement(xElement, "RevLedWheel");
            var RevLedProfile = FeaturePropertyUtilJsonParser.RevLedProfileFromJson(json);
            if (RevLedProfile != null)
            {
                RevLedProfile.SetGameId(-1, -1);
                Profiles.RevLedWheelCopySet = RevLedProfile;
            }
        }
        /// <summary>
        /// The JSON is read from "ButtonLedProfile" and, when it parses, is stored with game ids
        /// -1, -1. No view model is updated.
        /// </summary>
        private void CurrentConfigLoadButtonLedProfile(XElement xElement, ref FeaturePropertyAggregation Property)
        {
            var json = PCBehaviorXMLUtility.GetJsonElement(xElement, "ButtonLedProfile");
            var ButtonLedProfile = FeaturePropertyUtilJsonParser.ButtonLedFromJson(json);
            if (ButtonLedProfile != null)
            {
                ButtonLedProfile.SetGameId(-1, -1);
                Property.ButtonLedProfileCopySet = ButtonLedProfile;
            }
        }

        /// <summary>
        /// This load reads "RevLedBase", the name CurrentConfigSaveRevLedsBase writes.
        /// </summary>
        public void CurrentConfigLoadRevLedBaseProfile(XElement xElement, ref FeaturePropertyAggregation Proflies)
        {
            var json = PCBehaviorXMLUtility.GetJsonElement(xElement, "RevLedBase");

            var RevLedProfile = FeaturePropertyUtilJsonParser.RevLedProfileFromJson(json);
            if (RevLedProfile != null)
            {
                RevLedProfile.SetGameId(-1, -1);
                Proflies.RevLedBaseCopySet = RevLedProfile;
            }
        }
        /// <summary>
        /// Load Current DisplayLed Profile from XML
        /// </summary>
        /// <param name="xElement"></param>
        /// <param name="Property"></param>
        private void CurrentConfigLoadDisplayLedProfile(XElement xElement, ref FeaturePropertyAggregation Property)
        {
            // The display LED profile is loaded into the aggregation only. No view model is
            // notified here.
            var jsonString = PCBehaviorXMLUtility.GetJsonElement(xElement, "DisplayLedProfile");
            var displayLedProfile = FeaturePropertyUtilJsonParser.DisplayLedProfileFromJson(jsonString);
            if (displayLedProfile != null)
            {
                displayLedProfile.SetGameId(-1, -1);
                Property.DisplayLedCopySet = displayLedProfile;
            }
        }
        /// <summary>
        /// Load Current ITM Profile from XML.
        /// </summary>
        /// <param name="xElement"></param>
        /// <param name="Property"></param>
        private void CurrentConfigLoadITMProfile(XElement xElement, ref FeaturePropertyAggregation Property)
        {
            try
            {
                //Load ITM profile from JSON
                ITMProfile iTMProfile = FeaturePropertyUtilJsonParser.ITMProfileFromJSON(PCBehaviorXMLUtility.GetJsonElement(xElement, "ITMProfile"));
                // If the ITM element is missing or its JSON does not parse, the aggregation and
                // the ITM view model keep their current profiles.
                if (iTMProfile != null)
                {
                    iTMProfile.SetGameId(-1, -1);
                    Property.ITMProfileCopySet = iTMProfile;
                    // The ITM view model gets the same object that was just stored in the
                    // aggregation.
                    PCThreadDeviceWheelMain.Instance._ViewModelITM.SetProperty(iTMProfile);
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "ERROR ITMProfileFromJSON Failed! " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Populate ITM Moodel with values
        /// </summary>
        public void PopulateITMValues(object iTMProfile = null, bool force = false)
        {

            try
            {
                // The ITM model is created once and then reused. PopulateITMValuesAdapter fills
                // this same instance on every call.
                if (itmModel == null)
                    itmModel = new ITMModel();


                // If the wheel singleton or its ITM view model does not exist yet, the method does
                // nothing and publishes nothing.
                if(PCThreadDeviceWheelMain.Instance != null && PCThreadDeviceWheelMain.Instance._ViewModelITM!=null)
                {
                    // Get ITM Settings from Feature Property Aggregation
                    var FeaturePropertyAggregation = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet();

                    // Profile choice: when no profile is passed, the aggregation's ITM copy is
                    // used, falling back to the view model's _ITMProfile if the aggregation or its
                    // copy is null. When a profile is passed, the "as" cast gives null for any
                    // object that is not an ITMProfile.
                    var copyITMData = iTMProfile == null ? FeaturePropertyAggregation?.ITMProfileCopyGet ?? PCThreadDeviceWheelMain.Instance._ViewModelITM._ITMProfile : iTMProfile as ITMProfile; 

                    // The chosen profile is run through ProfileWithCurrentPages before it is
                    // adapted into the model, and the result replaces copyITMData.
                    copyITMData = PCThreadDeviceWheelMain.Instance._ViewModelITM.ProfileWithCurrentPages(copyITMData);
                    var populatedModel = PCThreadDeviceWheelMain.Instance._ViewModelITM.PopulateITMValuesAdapter(itmModel, copyITMData);
                    // The populated model is serialized to JSON and used as a signature to detect
                    // whether anything changed since the last publish.
                    var signature = MqttPublisher.JSONHelper.SerializeDtoToJSON(populatedModel);
                    // Two calls with the same data give the same signature, so the second returns
                    // without raising ITMEvent. Passing force = true publishes even when nothing
                    // changed.
                    if (!force && signature == _lastItmModelSignature)
                    {
                        return;
                    }
                    // The signature is stored only when an event is about to be raised. A skipped
                    // call leaves the last published signature as the comparison point.
                    _lastItmModelSignature = signature;
                    PublishITMEvent(populatedModel);
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "ERROR PopulateITMValues Failed! " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Set ITM Values base on user inputs
        /// </summary>
        /// <param name="itmModel"></param>
        public void SetITMValues(ITMModel itmModel)
        {
            // A null model is silently ignored, and nothing is logged.
            if (itmModel != null)
            {
                try
                {
                    var FeaturePropertyAggregation = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet();


                    // The view model's adapter turns the user model into a profile, which then
                    // replaces the aggregation's ITM copy.
                    var itmProfile = PCThreadDeviceWheelMain.Instance._ViewModelITM.SetITMValuesAdapter(itmModel);
                    FeaturePropertyAggregation.ITMProfileCopySet = itmProfile;

                    // The aggregation is fetched again after the write, as in SetVibrationValues,
                    // so CreateSettingPath sees the updated state.
                    FeaturePropertyAggregation = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet();
                    CreateSettingPath(FeaturePropertyAggregation);
                }
                catch (Exception ex)
                {
                    LOGGER.Trace(LOG_LEVEL.ERROR, "ERROR SetITMValues Failed! " + ex.Message.ToString());
                }
            }
        }

        /// <summary>
        /// Publish ITM Event
        /// </summary>
        public void PublishITMEvent(object args)
        {
            try
            {
                // If there are no subscribers, the null-conditional call does nothing. Handlers
                // run in subscription order, and if one throws, the later handlers are not called.
                ITMEvent?.Invoke(this, args);
            }
            catch (Exception ex)
            {
                // An exception thrown by a subscriber is caught and logged here, not returned to
                // the caller.
                LOGGER.Trace(LOG_LEVEL.ERROR, "ERROR PublishITMEvent Failed! " + ex.Message.ToString());
            }
        }

        public void SetProperties(DisplayLedProfile displayLedProfile)
        {
        }
    }
}
