/*
 * Moves vibration and in-car adjustment (ITM) settings between the device profile handler and flat
 * models that a user interface can show and edit. It also writes and reads profile sections as
 * JSON text inside named child elements of an XML element. Populate methods read the current
 * profile, fill a model that is created on first use, and raise an event with it. Set methods take
 * an edited model, write it into the shared feature aggregation and pass the fetched aggregation
 * to CreateSettingPath. Load methods replace one section of the aggregation passed by reference,
 * and some also update the matching view model. Most failures are logged through LogHelper and
 * swallowed, so the caller gets no exception and no event.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Management;
using System.Xml.Linq;
using DalviDex;
using GameControlService.Features;
using GameControlService.Model;
using LogHelper;
using static GameControlService.Features.FeaturePropertyUtilJsonParser;

namespace GameControlService
{
    public partial class GameControlMain
    {
        /// <summary>
        /// Bit flags for groups of profile values, meant to be combined with bitwise OR. Each
        /// member is a distinct power of two, so ITM | Vibration is 5, and each group can still be
        /// tested on its own. All is 0xF, which is 1 + 2 + 4 + 8, so it covers every group. A new
        /// group would need the next free bit (16) and a matching change to All.
        /// </summary>
        [Flags]
        internal enum ProfileValueGroups
        {
            None = 0,
            ITM = 1,
            FFB = 2,
            Vibration = 4,
            LED = 8,
            All = 0xF
        }
        /// <summary>
        /// Static flags shared by every instance and every thread. volatile makes each read see the
        /// latest write from another thread, but it does not make a read followed by a write
        /// atomic.
        /// </summary>
        public static volatile bool IsDisplayOutputEnabled = true;
        public static volatile bool PrioLedOutput = true;
        public static volatile bool ActiveGameHardWareSupportEnabled = true;
        public static volatile bool IsDeviceConnected = false;

        /// <summary>
        /// Copies the vibration section field by field into vibrationModel. The model is created
        /// only on the first call and reused afterwards, so PublishVibrationEvent gets the same
        /// instance each time. Thresholds and friction limits are doubles in the profile but
        /// strings in the model. They are formatted with the invariant culture so
        /// SetVibrationValues can parse them back: 12.5 becomes "12.5" even where the system
        /// culture uses a decimal comma.
        /// </summary>
        public void PopulateVibrationValues()
        {
            if (vibrationModel == null)
                vibrationModel = new VibrationModel();
            try
            {
                // A null anywhere in this chain throws, the catch below logs it, and no event is
                // published. Only the SW, Brake and Throttle sub-profiles are read.
                var vibrationProfile = PCThreadDeviceWheelMain.Instance._ViewModelVibration._ProfileHandler.FeaturePropertyGet().VibrationCopyGet;
                vibrationModel.SWAbsEnabled = vibrationProfile.SWProfile.ABSEnabled;
                vibrationModel.SWAbsStrength = vibrationProfile.SWProfile.ABSStrength;
                vibrationModel.SWAbsDuration = vibrationProfile.SWProfile.ABSDuration;
                vibrationModel.SWEngineEnabled = vibrationProfile.SWProfile.EngineEnabled;
                vibrationModel.SWEngineStrength = vibrationProfile.SWProfile.EngineStrength;
                vibrationModel.SWEngineInitialVibration = vibrationProfile.SWProfile.EngineInitialVibration;
                vibrationModel.SWRevLimiterEnabled = vibrationProfile.SWProfile.RevLimiterEnabled;
                vibrationModel.SWRevLimiterStrength = vibrationProfile.SWProfile.RevLimiterStrength;
                vibrationModel.SWRevLimiterThreshold = vibrationProfile.SWProfile.RevLimiterThreshhold.ToString(CultureInfo.InvariantCulture);
                vibrationModel.SWSuspensionTravelEnabled = vibrationProfile.SWProfile.SuspensionTravelEnabled;
                vibrationModel.SWSuspensionTravelStrength = vibrationProfile.SWProfile.SuspensionTravelStrength;
                vibrationModel.SWSuspensionTravelThreshold = vibrationProfile.SWProfile.SuspensionTravelThreshhold.ToString(CultureInfo.InvariantCulture);
                vibrationModel.SWTractionControlEnabled = vibrationProfile.SWProfile.TractionControlEnabled;
                vibrationModel.SWTractionControlStrength = vibrationProfile.SWProfile.TractionControlStrength;
                vibrationModel.SWTractionControlDuration = vibrationProfile.SWProfile.TractionControlDuration;
                vibrationModel.SWWheelLockEnabled = vibrationProfile.SWProfile.WheelLockEnabled;
                vibrationModel.SWWheelLockStrength = vibrationProfile.SWProfile.WheelLockStrength;
                vibrationModel.SWWheelSpinEnabled = vibrationProfile.SWProfile.WheelSpinEnabled;
                vibrationModel.SWWheelSpinStrength = vibrationProfile.SWProfile.WheelSpinStrength;
                vibrationModel.SWUnderSteerEnabled = vibrationProfile.SWProfile.UnderSteerEnabled;
                vibrationModel.SWUnderSteerStrength = vibrationProfile.SWProfile.UnderSteerStrength;
                vibrationModel.SWUnderSteerFrictionLimit = vibrationProfile.SWProfile.UnderSteerFL.ToString(CultureInfo.InvariantCulture);
                vibrationModel.SWOverSteerEnabled = vibrationProfile.SWProfile.OverSteerWheelEnabled;
                vibrationModel.SWOverSteerStrength = vibrationProfile.SWProfile.OverSteerStrength;
                vibrationModel.SWOverSteerFrictionLimit = vibrationProfile.SWProfile.OverSteerFL.ToString(CultureInfo.InvariantCulture);
                // The brake and throttle entries copied here have no strength values, only enable
                // flags, one duration and thresholds or angles formatted as strings.
                vibrationModel.BrakeAbsEnabled = vibrationProfile.BrakeProfile.ABSEnabled;
                vibrationModel.BrakeAbsDuration = vibrationProfile.BrakeProfile.ABSDuration;
                vibrationModel.BrakeSuspensionTravelEnabled = vibrationProfile.BrakeProfile.SuspensionTravelEnabled;
                vibrationModel.BrakeSuspensionTravelThreshold = vibrationProfile.BrakeProfile.SuspensionTravelThreshhold.ToString(CultureInfo.InvariantCulture);
                vibrationModel.BrakeWheelLockEnabled = vibrationProfile.BrakeProfile.WheelLockEnabled;
                vibrationModel.BrakeUnderSteerEnabled   = vibrationProfile.BrakeProfile.UnderSteerEnabled;  
                vibrationModel.BrakeUnderSteerFrictionLimit = vibrationProfile.BrakeProfile.UnderSteerFrictionLimitAngle.ToString(CultureInfo.InvariantCulture);
                vibrationModel.BrakeOverSteerEnabled =  vibrationProfile.BrakeProfile.OverSteerEnabled;
                vibrationModel.BrakeOverSteerFrictionLimit = vibrationProfile.BrakeProfile.OverSteerFricitonLimitAngle.ToString(CultureInfo.InvariantCulture);
                vibrationModel.ThrottleRevEnabled = vibrationProfile.ThrottleProfile.RevEnabled;
                vibrationModel.ThrottleRevThreshold = vibrationProfile.ThrottleProfile.RevThreshhold.ToString(CultureInfo.InvariantCulture);
                vibrationModel.ThrottleSuspensionTravelEnabled =  vibrationProfile.ThrottleProfile.SuspensionTravelEnabled;
                vibrationModel.ThrottleSuspensionTravelThreshold = vibrationProfile.ThrottleProfile.SuspensionTravelThreshhold.ToString(CultureInfo.InvariantCulture);
                vibrationModel.ThrottleWheelSpinEnabled = vibrationProfile.ThrottleProfile.WheelSpinEnabled;
                vibrationModel.ThrottleUnderSteerEnabled = vibrationProfile.ThrottleProfile.UnderSteerEnabled;
                vibrationModel.ThrottleUnderSteerFrictionLimit = vibrationProfile.ThrottleProfile.UnderSteerFrictionLimitAngle.ToString(CultureInfo.InvariantCulture);
                vibrationModel.ThrottleOverSteerEnabled = vibrationProfile.ThrottleProfile.OverSteerEnabled;
                vibrationModel.ThrottleOverSteerFrictionLimit = vibrationProfile.ThrottleProfile.OverSteerFrictionLimitAngle.ToString(CultureInfo.InvariantCulture);

                // Support flags are copied only when the vibration tab object exists. Otherwise
                // they keep the value the reused model already held, which is the model's default
                // on the first call.
                if (m_PCUiUserControlTabVibration != null)
                {
                    vibrationModel.IsWheelSpinSupported = m_PCUiUserControlTabVibration.IsWheelSpinSupported;
                    vibrationModel.IsSuspensionTravelSupported = m_PCUiUserControlTabVibration.IsSuspensionTravelSupported;
                    vibrationModel.IsABSSupported = m_PCUiUserControlTabVibration.IsABSSupported;
                    vibrationModel.IsTractionControlSupported = m_PCUiUserControlTabVibration.IsTractionControlSupported;
                    vibrationModel.IsUnderOverSteerSupported = m_PCUiUserControlTabVibration.IsUnderOverSteerSupported;
                    // These three InGame flags are stored negated, so true on the tab becomes
                    // false in the model, and the reverse.
                    vibrationModel.IsWheelSpinAndLockSupportedInGame = !m_PCUiUserControlTabVibration.IsWheelSpinAndLockSupportedInGame;
                    vibrationModel.IsEngineVibrationSupportedInGame = !m_PCUiUserControlTabVibration.IsEngineVibrationSupportedInGame;
                    vibrationModel.IsRevLimiterVibrationSupportedInGame = !m_PCUiUserControlTabVibration.IsRevLimiterVibrationSupportedInGame;
                }
                // Reached only if every copy above succeeded; an exception earlier skips the
                // event.
                PublishVibrationEvent(vibrationModel);
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "ERROR, PopulateVibrationValues Failed! " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Writes an edited model back into the vibration section and saves it.
        /// DalviDex.Settings.CurrentPage decides what is written: "steeringwheel" writes only SW
        /// fields and "pedals" writes only brake and throttle fields. Any other value writes no
        /// fields, yet the profile is still pushed to the view model, stored and saved. A null
        /// model does nothing.
        /// </summary>
        public void SetVibrationValues(VibrationModel vibrationModel)
        {
            try
            {
                if (vibrationModel != null)
                {
                    // This reads through PCThreadDeviceWheelMain._FanalabProfileHandler, while
                    // PopulateVibrationValues reads through _ViewModelVibration._ProfileHandler.
                    var _Property = PCThreadDeviceWheelMain._FanalabProfileHandler.FeaturePropertyGet();
                    var profile = _Property.VibrationCopyGet;

                    if (DalviDex.Settings.CurrentPage == "steeringwheel")
                    {

                        profile.SWProfile.ABSEnabled = vibrationModel.SWAbsEnabled;
                        profile.SWProfile.ABSStrength = vibrationModel.SWAbsStrength;
                        profile.SWProfile.ABSDuration = vibrationModel.SWAbsDuration;
                        profile.SWProfile.EngineEnabled = vibrationModel.SWEngineEnabled;
                        profile.SWProfile.EngineStrength = vibrationModel.SWEngineStrength;
                        profile.SWProfile.EngineInitialVibration = vibrationModel.SWEngineInitialVibration;
                        profile.SWProfile.RevLimiterEnabled = vibrationModel.SWRevLimiterEnabled;
                        profile.SWProfile.RevLimiterStrength = vibrationModel.SWRevLimiterStrength;
                        // double.Parse with the invariant culture matches the formatting in
                        // PopulateVibrationValues, so "0.75" gives 0.75. A null string throws
                        // ArgumentNullException and text such as "abc" throws FormatException.
                        // After such a throw, the fields above are already assigned on this
                        // profile object, but SetPropertys, VibrationCopySet and CreateSettingPath
                        // are skipped.
                        profile.SWProfile.RevLimiterThreshhold = double.Parse(vibrationModel.SWRevLimiterThreshold, CultureInfo.InvariantCulture);
                        profile.SWProfile.SuspensionTravelEnabled = vibrationModel.SWSuspensionTravelEnabled;
                        profile.SWProfile.SuspensionTravelStrength = vibrationModel.SWSuspensionTravelStrength;
                        profile.SWProfile.SuspensionTravelThreshhold = double.Parse(vibrationModel.SWSuspensionTravelThreshold, CultureInfo.InvariantCulture);
                        profile.SWProfile.TractionControlEnabled = vibrationModel.SWTractionControlEnabled;
                        profile.SWProfile.TractionControlStrength = vibrationModel.SWTractionControlStrength;
                        profile.SWProfile.TractionControlDuration = vibrationModel.SWTractionControlDuration;
                        profile.SWProfile.WheelLockEnabled = vibrationModel.SWWheelLockEnabled;
                        profile.SWProfile.WheelLockStrength = vibrationModel.SWWheelLockStrength;
                        profile.SWProfile.WheelSpinEnabled = vibrationModel.SWWheelSpinEnabled;
                        profile.SWProfile.WheelSpinStrength = vibrationModel.SWWheelSpinStrength;
                        profile.SWProfile.UnderSteerEnabled = vibrationModel.SWUnderSteerEnabled;
                        profile.SWProfile.UnderSteerStrength = vibrationModel.SWUnderSteerStrength;
                        profile.SWProfile.UnderSteerFL = double.Parse(vibrationModel.SWUnderSteerFrictionLimit, CultureInfo.InvariantCulture);
                        profile.SWProfile.OverSteerWheelEnabled = vibrationModel.SWOverSteerEnabled;
                        profile.SWProfile.OverSteerStrength = vibrationModel.SWOverSteerStrength;
                        profile.SWProfile.OverSteerFL = double.Parse(vibrationModel.SWOverSteerFrictionLimit, CultureInfo.InvariantCulture);


                    }
                    // This is a separate if, not else if, but the two page names differ, so at
                    // most one block runs per call.
                    if (DalviDex.Settings.CurrentPage == "pedals")
                    {

                        profile.BrakeProfile.ABSEnabled = vibrationModel.BrakeAbsEnabled;
                        profile.BrakeProfile.ABSDuration = vibrationModel.BrakeAbsDuration;
                        profile.BrakeProfile.SuspensionTravelEnabled = vibrationModel.BrakeSuspensionTravelEnabled;
                        profile.BrakeProfile.SuspensionTravelThreshhold = double.Parse(vibrationModel.BrakeSuspensionTravelThreshold, CultureInfo.InvariantCulture);
                        profile.BrakeProfile.WheelLockEnabled = vibrationModel.BrakeWheelLockEnabled;
                        profile.BrakeProfile.UnderSteerEnabled = vibrationModel.BrakeUnderSteerEnabled;
                        profile.BrakeProfile.UnderSteerFrictionLimitAngle = double.Parse(vibrationModel.BrakeUnderSteerFrictionLimit, CultureInfo.InvariantCulture);
                        profile.BrakeProfile.OverSteerEnabled = vibrationModel.BrakeOverSteerEnabled;
                        profile.BrakeProfile.OverSteerFricitonLimitAngle = double.Parse(vibrationModel.BrakeOverSteerFrictionLimit, CultureInfo.InvariantCulture);
                        profile.ThrottleProfile.RevEnabled = vibrationModel.ThrottleRevEnabled;
                        profile.ThrottleProfile.RevThreshhold = double.Parse(vibrationModel.ThrottleRevThreshold, CultureInfo.InvariantCulture);
                        profile.ThrottleProfile.SuspensionTravelEnabled = vibrationModel.ThrottleSuspensionTravelEnabled;
                        profile.ThrottleProfile.SuspensionTravelThreshhold = double.Parse(vibrationModel.ThrottleSuspensionTravelThreshold, CultureInfo.InvariantCulture);
                        profile.ThrottleProfile.WheelSpinEnabled = vibrationModel.ThrottleWheelSpinEnabled;
                        profile.ThrottleProfile.UnderSteerEnabled = vibrationModel.ThrottleUnderSteerEnabled;
                        profile.ThrottleProfile.UnderSteerFrictionLimitAngle = double.Parse(vibrationModel.ThrottleUnderSteerFrictionLimit, CultureInfo.InvariantCulture);
                        profile.ThrottleProfile.OverSteerEnabled = vibrationModel.ThrottleOverSteerEnabled;
                        profile.ThrottleProfile.OverSteerFrictionLimitAngle = double.Parse(vibrationModel.ThrottleOverSteerFrictionLimit, CultureInfo.InvariantCulture);

                    }
                    // The order is: view model first, then the aggregation's vibration section.
                    // The aggregation is then fetched again, so CreateSettingPath receives the
                    // handler's current object rather than the local reference.
                    PCThreadDeviceWheelMain.Instance._ViewModelVibration.SetPropertys(profile);
                    _Property.VibrationCopySet = profile;
                    _Property = PCThreadDeviceWheelMain._FanalabProfileHandler.FeaturePropertyGet();
                    CreateSettingPath(_Property);


                }
            }
            catch (Exception ex)
            {

                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "SetVibrationValues Failed! " + ex.Message.ToString());
            }
        }

        // Profile saving and loading methods
        private void CurrentConfigSaveVibrationProfile(XElement xElement, FeaturePropertyAggregation Property)
        {
            // Serializes the vibration section and wraps it in a child element named
            // "VibrationProfile", the name CurrentConfigLoadVibrationProfile looks up, so the two
            // must change together. Add runs last, so if serialization fails the parent gets no
            // child and the error is only logged.
            try
            {
                var xJsonStr = FeaturePropertyUtilJsonParser.VibrationProfileToJson(Property.VibrationCopyGet);
                var xContent = PCBehaviorXMLUtility.GetXElement("VibrationProfile", xJsonStr);
                xElement.Add(xContent);
            }
            catch (Exception ex)
            {

                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "CurrentConfigSaveVibrationProfile Failed! " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Stores the flag LED section under "FlagLed", the name CurrentConfigLoadFlagLeds reads
        /// back. On failure no child is added and the error is logged.
        /// </summary>
        private void CurrentConfigSaveFlagLeds(XElement xElement, FeaturePropertyAggregation Property)
        {
            try
            {
                var xJsonFlagLeds = FeaturePropertyUtilJsonParser.FlagLedsToJson(Property.FlagLedCopyGet);
                var xFlagLeds = PCBehaviorXMLUtility.GetXElement("FlagLed", xJsonFlagLeds);
                xElement.Add(xFlagLeds);
            }
            catch (Exception ex)
            {

                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "CurrentConfigSaveFlagLeds Failed! " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Saves the base rev LED section under "RevLedBase", which
        /// CurrentConfigLoadRevLedBaseProfile reads back.
        /// </summary>
        private void CurrentConfigSaveRevLedsBase(XElement xElement, FeaturePropertyAggregation Profiles)
        {
            try
            {
                var xProfileRevleds = Profiles.RevLedBaseCopyGet;
                // IsSupported is set to true on the object before it is serialized, so the saved
                // JSON always carries true for it.
                xProfileRevleds.IsSupported = true;
                var xJsonRevLeds = FeaturePropertyUtilJsonParser.RevLedsToJson(xProfileRevleds);
                var xRevLeds = PCBehaviorXMLUtility.GetXElement("RevLedBase", xJsonRevLeds);
                xElement.Add(xRevLeds);
            }
            catch (Exception ex)
            {

                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "CurrentConfigSaveRevLedsBase Failed! " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Same steps as CurrentConfigSaveRevLedsBase, but for the wheel rev LED section under
        /// "RevLedWheel"; IsSupported is forced to true here too.
        /// </summary>
        private void CurrentConfigSaveRevLedsWheel(XElement xElement, FeaturePropertyAggregation Profiles)
        {
            try
            {
                var xProfileRevleds = Profiles.RevLedWheelCopyGet;
                xProfileRevleds.IsSupported = true;
                var xJsonRevLeds = FeaturePropertyUtilJsonParser.RevLedsToJson(xProfileRevleds);
                var xRevLeds = PCBehaviorXMLUtility.GetXElement("RevLedWheel", xJsonRevLeds);
                xElement.Add(xRevLeds);
            }
            catch (Exception ex)
            {

                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "CurrentConfigSaveRevLedsWheel Failed! " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Saves the display LED section under "DisplayLedProfile", which
        /// CurrentConfigLoadDisplayLedProfile reads back.
        /// </summary>
        private void CurrentConfigSaveDsiplayLedProfile(XElement xElement, FeaturePropertyAggregation Property)
        {
            try
            {
                var xDisplayLeds = Property.DisplayLedCopyGet;
                // IsEnabled and IsSupported are both set to true before serialization, so a saved
                // display LED section always records them as true.
                xDisplayLeds.IsEnabled = true;
                xDisplayLeds.IsSupported = true;
                var xJsonDisplayLeds = FeaturePropertyUtilJsonParser.DisplayLedProfileToJson(xDisplayLeds);
                var xDisplayLedProfile = PCBehaviorXMLUtility.GetXElement("DisplayLedProfile", xJsonDisplayLeds);
                xElement.Add(xDisplayLedProfile);

            }
            catch (Exception ex)
            {

                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "CurrentConfigSaveDsiplayLedProfile Failed! " + ex.Message.ToString());
            }

        }

        /// <summary>
        /// Replaces the vibration section from the "VibrationProfile" child element. A null parse
        /// result leaves the aggregation and the view model unchanged, and an exception is logged
        /// and swallowed. The ref parameter is only used to set a member and is never reassigned.
        /// </summary>
        private void CurrentConfigLoadVibrationProfile(XElement xElement, ref FeaturePropertyAggregation Property)
        {
            try
            {
                var xVibrationProfile = FeaturePropertyUtilJsonParser.VibrationProfileFromJson(PCBehaviorXMLUtility.GetJsonElement(xElement, "VibrationProfile"));
                if (xVibrationProfile != null)
                {
                    // Every loader except the tuning one calls SetGameId(-1, -1) on the parsed
                    // section before storing it.
                    xVibrationProfile.SetGameId(-1, -1);
                    Property.VibrationCopySet = xVibrationProfile;
                    // The vibration, tuning and ITM loaders also push the loaded section into
                    // their view model; the LED loaders update only the aggregation.
                    PCThreadDeviceWheelMain.Instance._ViewModelVibration.SetPropertys(xVibrationProfile);
                }
            }
            catch (Exception ex)
            {


                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "CurrentConfigLoadVibrationProfile Failed! " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Reads the "TuningMenuProfile" child. A non-null result replaces the tuning section and
        /// is passed to the tuning view model through TuningMenuDataSet, with no SetGameId call.
        /// </summary>
        private void CurrentConfigLoadTuningProfile(XElement xElement, ref FeaturePropertyAggregation Property)
        {
            try
            {
                var xTuningProfile = FeaturePropertyUtilJsonParser.TuningMenuProfileFromJson(PCBehaviorXMLUtility.GetJsonElement(xElement, "TuningMenuProfile"));
                if (xTuningProfile != null)
                {
                    Property.TuningMenuCopySet = xTuningProfile;
                    PCThreadDeviceWheelMain.Instance._ViewModelTuningMenu.TuningMenuDataSet(xTuningProfile);
                }
            }
            catch (Exception ex)
            {

                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "CurrentConfigLoadTuningProfile Failed! " + ex.Message.ToString());
            }
        }


        private void GameControlMain_ITMPopulateEvent(object sender, object e)
        {
        }

        /// <summary>
        /// Saves the ITM section under "ITMProfile", the element name CurrentConfigLoadITMProfile
        /// reads.
        /// </summary>
        private void CurrentConfigSaveITMProfile(XElement xElement, FeaturePropertyAggregation Property)
        {
            try
            {
                var xJsonStr = FeaturePropertyUtilJsonParser.ITMProfileToJson(Property.ITMProfileCopyGet);
                var xContent = PCBehaviorXMLUtility.GetXElement("ITMProfile", xJsonStr);
                xElement.Add(xContent);
            }
            catch (Exception ex)
            {

                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "ERROR ITMProfileToJson Failed! " + ex.Message.ToString());

            }
        }

        /// <summary>
        /// The LED loaders have no try block, so a parse exception reaches their caller instead of
        /// being logged here. A null parse result changes nothing.
        /// </summary>
        private void CurrentConfigLoadFlagLeds(XElement xElement, ref FeaturePropertyAggregation Property)
        {
            var Content = FeaturePropertyUtilJsonParser.FlagLedsFromJson(PCBehaviorXMLUtility.GetJsonElement(xElement, "FlagLed"));
            if (Content != null)
            {
                Content.SetGameId(-1, -1);
                Property.FlagLedCopySet = Content;
            }
        }

        /// <summary>
        /// Public, unlike most loaders here. It reads the "RevLedWheel" child with
        /// RevLedProfileFromJson, the same parser the base rev LED loader uses.
        /// </summary>
        public void CurrentConfigLoadRevLedWheelProfile(XElement xElement, ref FeaturePropertyAggregation Profiles)
        {
            var Content = FeaturePropertyUtilJsonParser.RevLedProfileFromJson(PCBehaviorXMLUtility.GetJsonElement(xElement, "RevLedWheel"));
            if (Content != null)
            {
                Content.SetGameId(-1, -1);
                Profiles.RevLedWheelCopySet = Content;
            }
        }

        /// <summary>
        /// Reads "ButtonLedProfile" and replaces the button LED section only when parsing returns a
        /// non-null object.
        /// </summary>
        private void CurrentConfigLoadButtonLedProfile(XElement xElement, ref FeaturePropertyAggregation Property)
        {
            var Content = FeaturePropertyUtilJsonParser.ButtonLedFromJson(PCBehaviorXMLUtility.GetJsonElement(xElement, "ButtonLedProfile"));
            if (Content != null)
            {
                Content.SetGameId(-1, -1);
                Property.ButtonLedProfileCopySet = Content;
            }
        }

        /// <summary>
        /// Same steps as the wheel variant, reading "RevLedBase" into RevLedBaseCopySet.
        /// </summary>
        public void CurrentConfigLoadRevLedBaseProfile(XElement xElement, ref FeaturePropertyAggregation Proflies)
        {
            var Content = FeaturePropertyUtilJsonParser.RevLedProfileFromJson(PCBehaviorXMLUtility.GetJsonElement(xElement, "RevLedBase"));
            if (Content != null)
            {
                Content.SetGameId(-1, -1);
                Proflies.RevLedBaseCopySet = Content;
            }
        }

        /// <summary>
        /// Reads "DisplayLedProfile" into the display LED section; no view model is updated.
        /// </summary>
        private void CurrentConfigLoadDisplayLedProfile(XElement xElement, ref FeaturePropertyAggregation Property)
        {
            var Content = FeaturePropertyUtilJsonParser.DisplayLedProfileFromJson(PCBehaviorXMLUtility.GetJsonElement(xElement, "DisplayLedProfile"));
            if (Content != null)
            {
                Content.SetGameId(-1, -1);
                Property.DisplayLedCopySet = Content;
            }
        }

        /// <summary>
        /// Replaces the ITM section from "ITMProfile" and passes it to the ITM view model's
        /// SetProperty. Errors are logged, not rethrown.
        /// </summary>
        private void CurrentConfigLoadITMProfile(XElement xElement, ref FeaturePropertyAggregation Property)
        {
            try
            {
                var ITMProfile = FeaturePropertyUtilJsonParser.ITMProfileFromJSON(PCBehaviorXMLUtility.GetJsonElement(xElement, "ITMProfile"));
                if (ITMProfile != null)
                {
                    ITMProfile.SetGameId(-1, -1);
                    Property.ITMProfileCopySet = ITMProfile;
                    PCThreadDeviceWheelMain.Instance._ViewModelITM.SetProperty(ITMProfile);
                }
            }
            catch (Exception ex)
            {

                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "ERROR ITMProfileFromJSON Failed! " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Builds the ITM model for the user interface and raises ITMEvent with it. When the wheel
        /// thread instance or its ITM view model is null, nothing happens and no event fires.
        /// itmModel is created on the first call, reused afterwards, and is the object given to
        /// PopulateITMValuesAdapter.
        /// </summary>
        public void PopulateITMValues(object iTMProfile = null)
        {
            try
            {
                if (itmModel == null)
                    itmModel = new ITMModel();
                if (PCThreadDeviceWheelMain.Instance != null && PCThreadDeviceWheelMain.Instance._ViewModelITM != null)
                {
                    // The ?. turns a null aggregation into a null profile instead of an exception,
                    // and the choice below then falls back to the view model's _ITMProfile.
                    var profile = PCThreadDeviceWheelMain._FanalabProfileHandler.FeaturePropertyGet()?.ITMProfileCopyGet;
                    ITMProfile resultProfile;
                    // With no argument, the aggregation's ITM section is used and the view model's
                    // own _ITMProfile is the fallback. With an argument, the argument is used. The
                    // as cast turns an argument that is not an ITMProfile into null, and that null
                    // is passed on unchanged.
                    if (iTMProfile == null)
                        resultProfile = profile ?? PCThreadDeviceWheelMain.Instance._ViewModelITM._ITMProfile;
                    else
                        resultProfile = iTMProfile as ITMProfile;

                    // The chosen profile goes through ProfileWithCurrentPages before
                    // PopulateITMValuesAdapter fills itmModel. The adapter's return value is what
                    // gets published.
                    resultProfile = PCThreadDeviceWheelMain.Instance._ViewModelITM.ProfileWithCurrentPages(resultProfile);
                    var result = PCThreadDeviceWheelMain.Instance._ViewModelITM.PopulateITMValuesAdapter(itmModel, resultProfile);
                    PublishITMEvent(result);
                }

            }
            catch (Exception ex)
            {

                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "ERROR PopulateITMValues Failed! " + ex.Message.ToString());

            }
        }

        /// <summary>
        /// Converts an edited ITM model into a profile with SetITMValuesAdapter, stores it as the
        /// aggregation's ITM section and saves through CreateSettingPath. As in SetVibrationValues,
        /// the aggregation is fetched again before saving. The parameter hides the itmModel field,
        /// which this method does not touch. A null model does nothing, and failures are logged.
        /// </summary>
        public void SetITMValues(global::GameControlService.Model.ITMModel itmModel)
        {
            if (itmModel != null)
            {
                try
                {
                    var _Property = PCThreadDeviceWheelMain._FanalabProfileHandler.FeaturePropertyGet();
                    var profile = PCThreadDeviceWheelMain.Instance._ViewModelITM.SetITMValuesAdapter(itmModel);
                    _Property.ITMProfileCopySet = profile;
                    _Property = PCThreadDeviceWheelMain._FanalabProfileHandler.FeaturePropertyGet();
                    CreateSettingPath(_Property);
                }
                catch (Exception ex)
                {
                    LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "ERROR SetITMValues Failed! " + ex.Message.ToString());
                }
            }
        }

        /// <summary>
        /// Raises ITMEvent for every subscriber; with none, the null-conditional call does nothing.
        /// If a handler throws, the handlers after it in the invocation list are not called, and
        /// the exception is logged instead of reaching the caller.
        /// </summary>
        public void PublishITMEvent(object args)
        {
            try
            {
                ITMEvent?.Invoke(this, args);
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "ERROR PublishITMEvent Failed! " + ex.Message.ToString());
            }

        }

        public void SetProperties(DisplayLedProfile displayLedProfile)
        {
        }
    }
}
