/*
 * Maps a vibration profile to and from the string-keyed control bindings of the settings tab.
 * VibrationViewModelGet copies each field of the steering wheel, brake and throttle parts into the
 * binding under its key, and VibrationProfileFromContainer reads the same keys back into a new
 * profile. Both methods must use identical key-to-field pairs: a key written but never read, or
 * read under another name, stops that setting surviving a round trip from profile to controls and
 * back. Boolean, integer and double settings each go through the matching typed value of the
 * binding.
 */
using System.ComponentModel;


namespace GameControlService.Features
{
    /// <summary>
    /// Holds only static mapping methods and keeps no state.
    /// </summary>
    public class PCViewModelVibrationConverter
    {
      

        /// <summary>
        /// Writes 43 entries: 25 for the wheel part, 9 for the brake and 9 for the throttle. Each
        /// entry is fetched through the indexer and only its value is assigned, so the container
        /// must already hold a binding under every key.
        /// </summary>
        public static void VibrationViewModelGet(VibrationProfile Profile, ref PCControlBindingValueContainer Container)
        {
            // Wheel part: every effect has an enable flag and an integer strength, and most add
            // one more setting, either an integer duration or initial vibration, or a double
            // threshold or friction-limit value.
            Container["SW_ABS_ENABLED"].BoolValue                  = Profile.SWProfile.ABSEnabled;
            Container["SW_ABS_STRENGTH"].IntValue                  = Profile.SWProfile.ABSStrength;
            Container["SW_ABS_DURATION"].IntValue                  = Profile.SWProfile.ABSDuration;

            Container["SW_ENGINE_ENABLED"].BoolValue               = Profile.SWProfile.EngineEnabled;
            Container["SW_ENGINE_STRENGTH"].IntValue               = Profile.SWProfile.EngineStrength;
            Container["SW_ENGINE_INITIAL_VIBRATION"].IntValue      = Profile.SWProfile.EngineInitialVibration;

            Container["SW_REV_LIMITER_ENABLED"].BoolValue          = Profile.SWProfile.RevLimiterEnabled;
            Container["SW_REV_LIMITER_STRENGTH"].IntValue          = Profile.SWProfile.RevLimiterStrength;
            // Thresholds and friction-limit values travel through DoubleValue, strengths and
            // durations through IntValue, and VibrationProfileFromContainer reads each key with
            // the same typed value.
            Container["SW_REV_LIMITER_THRESHOLD"].DoubleValue       = Profile.SWProfile.RevLimiterThreshhold;

            Container["SW_ST_ENABLED"].BoolValue                   = Profile.SWProfile.SuspensionTravelEnabled;
            Container["SW_ST_STRENGTH"].IntValue                   = Profile.SWProfile.SuspensionTravelStrength;
            Container["SW_ST_THRESHOLD"].DoubleValue               = Profile.SWProfile.SuspensionTravelThreshhold;

            Container["SW_TC_ENABLED"].BoolValue                   = Profile.SWProfile.TractionControlEnabled;
            Container["SW_TC_STRENGTH"].IntValue                   = Profile.SWProfile.TractionControlStrength;
            Container["SW_TC_DURATION"].IntValue                   = Profile.SWProfile.TractionControlDuration;

            // Wheel lock and wheel spin carry only a flag and a strength.
            Container["SW_WHEELLOCK_ENABLED"].BoolValue            = Profile.SWProfile.WheelLockEnabled;
            Container["SW_WHEELLOCK_STRENGTH"].IntValue            = Profile.SWProfile.WheelLockStrength;

            Container["SW_WHEELSPIN_ENABLED"].BoolValue            = Profile.SWProfile.WheelSpinEnabled;
            Container["SW_WHEELSPIN_STRENGTH"].IntValue            = Profile.SWProfile.WheelSpinStrength;

            Container["SW_UNDERSTEER_ENABLED"].BoolValue           = Profile.SWProfile.UnderSteerEnabled;
            Container["SW_UNDERSTEER_STRENGTH"].IntValue           = Profile.SWProfile.UnderSteerStrength;
            Container["SW_UNDERSTEER_FL"].DoubleValue               = Profile.SWProfile.UnderSteerFL;

            // The enable flag maps to OverSteerWheelEnabled, whose name differs from the key
            // pattern; the reverse mapping uses the same field.
            Container["SW_OVERSTEER_ENABLED"].BoolValue            = Profile.SWProfile.OverSteerWheelEnabled;
            Container["SW_OVERSTEER_STRENGTH"].IntValue            = Profile.SWProfile.OverSteerStrength;
            Container["SW_OVERSTEER_FL"].DoubleValue                = Profile.SWProfile.OverSteerFL;


            // Brake and throttle keys have no strength entries, and their enable keys have no
            // _ENABLED suffix; for example BRAKE_ABS is the brake ABS flag and BRAKE_ABS_DURATION
            // its duration.
            Container["BRAKE_ABS"].BoolValue                       = Profile.BrakeProfile.ABSEnabled;
            Container["BRAKE_ABS_DURATION"].IntValue               = Profile.BrakeProfile.ABSDuration;

            Container["BRAKE_ST"].BoolValue                        = Profile.BrakeProfile.SuspensionTravelEnabled;
            Container["BRAKE_ST_THRESHOLD"].DoubleValue             = Profile.BrakeProfile.SuspensionTravelThreshhold;

            // Brake wheel lock and throttle wheel spin are flag-only settings.
            Container["BRAKE_WHEELLOCK"].BoolValue                 = Profile.BrakeProfile.WheelLockEnabled;

            Container["BRAKE_UNDERSTEER"].BoolValue                   = Profile.BrakeProfile.UnderSteerEnabled;
            // The brake part's friction-limit angles go to keys ending in _FL, the same suffix the
            // wheel part uses.
            Container["BRAKE_UNDERSTEER_FL"].DoubleValue                 = Profile.BrakeProfile.UnderSteerFrictionLimitAngle;

            Container["BRAKE_OVERSTEER"].BoolValue                    = Profile.BrakeProfile.OverSteerEnabled;
            Container["BRAKE_OVERSTEER_FL"].DoubleValue                  = Profile.BrakeProfile.OverSteerFricitonLimitAngle;


            // Throttle part: a rev flag and threshold stand where the brake side has ABS entries,
            // and the remaining pairs mirror the brake mapping.
            Container["THROTTLE_REV"].BoolValue                        = Profile.ThrottleProfile.RevEnabled;
            Container["THROTTLE_REV_THRESHOLD"].DoubleValue             = Profile.ThrottleProfile.RevThreshhold;

            Container["THROTTLE_ST"].BoolValue                        = Profile.ThrottleProfile.SuspensionTravelEnabled;
            Container["THROTTLE_ST_THRESHOLD"].DoubleValue              = Profile.ThrottleProfile.SuspensionTravelThreshhold;

            Container["THROTTLE_WHEELSPIN"].BoolValue                  = Profile.ThrottleProfile.WheelSpinEnabled;

            Container["THROTTLE_UNDERSTEER"].BoolValue                = Profile.ThrottleProfile.UnderSteerEnabled;
            Container["THROTTLE_UNDERSTEER_FL"].DoubleValue              = Profile.ThrottleProfile.UnderSteerFrictionLimitAngle;

            Container["THROTTLE_OVERSTEER"].BoolValue                 = Profile.ThrottleProfile.OverSteerEnabled;
            Container["THROTTLE_OVERSTEER_FL"].DoubleValue               = Profile.ThrottleProfile.OverSteerFrictionLimitAngle;
        }

        /// <summary>
        /// Builds a new profile from the current values of the same 43 keys; for example, a
        /// container holding BRAKE_ST true and BRAKE_ST_THRESHOLD 0.5 yields
        /// BrakeProfile.SuspensionTravelEnabled true and SuspensionTravelThreshhold 0.5.
        /// </summary>
        public static VibrationProfile VibrationProfileFromContainer(PCControlBindingValueContainer Container)
        {
            // SWProfile = { ... } is a nested object initializer: it sets properties on the
            // sub-profile already created by the VibrationProfile constructor instead of assigning
            // a new one. That constructor must therefore leave SWProfile, BrakeProfile and
            // ThrottleProfile non-null, and any sub-profile field not listed here keeps the
            // default it got there.
            VibrationProfile Profile = new VibrationProfile()
            {
                SWProfile = {
                    ABSEnabled          = Container["SW_ABS_ENABLED"].BoolValue,
                    ABSStrength         = Container["SW_ABS_STRENGTH"].IntValue,
                    ABSDuration         = Container["SW_ABS_DURATION"].IntValue,

                    EngineEnabled       = Container["SW_ENGINE_ENABLED"].BoolValue,
                    EngineStrength      = Container["SW_ENGINE_STRENGTH"].IntValue,
                    EngineInitialVibration = Container["SW_ENGINE_INITIAL_VIBRATION"].IntValue,

                    RevLimiterEnabled   = Container["SW_REV_LIMITER_ENABLED"].BoolValue,
                    RevLimiterStrength  = Container["SW_REV_LIMITER_STRENGTH"].IntValue,
                    RevLimiterThreshhold= Container["SW_REV_LIMITER_THRESHOLD"].DoubleValue,

                    SuspensionTravelEnabled = Container["SW_ST_ENABLED"].BoolValue,
                    SuspensionTravelStrength = Container["SW_ST_STRENGTH"].IntValue,
                    SuspensionTravelThreshhold = Container["SW_ST_THRESHOLD"].DoubleValue,

                    TractionControlEnabled = Container["SW_TC_ENABLED"].BoolValue,
                    TractionControlStrength = Container["SW_TC_STRENGTH"].IntValue,
                    TractionControlDuration = Container["SW_TC_DURATION"].IntValue,

                    WheelLockEnabled    = Container["SW_WHEELLOCK_ENABLED"].BoolValue,
                    WheelLockStrength   = Container["SW_WHEELLOCK_STRENGTH"].IntValue,

                    WheelSpinEnabled    = Container["SW_WHEELSPIN_ENABLED"].BoolValue,
                    WheelSpinStrength   = Container["SW_WHEELSPIN_STRENGTH"].IntValue,

                    UnderSteerEnabled   = Container["SW_UNDERSTEER_ENABLED"].BoolValue,
                    UnderSteerStrength  = Container["SW_UNDERSTEER_STRENGTH"].IntValue,
                    UnderSteerFL        = Container["SW_UNDERSTEER_FL"].DoubleValue,

                    OverSteerWheelEnabled = Container["SW_OVERSTEER_ENABLED"].BoolValue,
                    OverSteerStrength     = Container["SW_OVERSTEER_STRENGTH"].IntValue,
                    OverSteerFL           = Container["SW_OVERSTEER_FL"].DoubleValue
                },

                BrakeProfile = {
                    ABSEnabled          = Container["BRAKE_ABS"].BoolValue,
                    ABSDuration         = Container["BRAKE_ABS_DURATION"].IntValue,

                    SuspensionTravelEnabled = Container["BRAKE_ST"].BoolValue,
                    SuspensionTravelThreshhold = Container["BRAKE_ST_THRESHOLD"].DoubleValue,

                    WheelLockEnabled    = Container["BRAKE_WHEELLOCK"].BoolValue,

                    UnderSteerEnabled                  = Container["BRAKE_UNDERSTEER"].BoolValue,
                    UnderSteerFrictionLimitAngle       = Container["BRAKE_UNDERSTEER_FL"].DoubleValue,

                    OverSteerEnabled                   = Container["BRAKE_OVERSTEER"].BoolValue,
                    OverSteerFricitonLimitAngle        = Container["BRAKE_OVERSTEER_FL"].DoubleValue,
                },

                ThrottleProfile = {
                    RevEnabled          = Container["THROTTLE_REV"].BoolValue,
                    RevThreshhold       = Container["THROTTLE_REV_THRESHOLD"].DoubleValue,

                    SuspensionTravelEnabled = Container["THROTTLE_ST"].BoolValue,
                    SuspensionTravelThreshhold = Container["THROTTLE_ST_THRESHOLD"].DoubleValue,

                    WheelSpinEnabled    = Container["THROTTLE_WHEELSPIN"].BoolValue,

                    UnderSteerEnabled   = Container["THROTTLE_UNDERSTEER"].BoolValue,
                    UnderSteerFrictionLimitAngle  = Container["THROTTLE_UNDERSTEER_FL"].DoubleValue,

                    OverSteerEnabled             = Container["THROTTLE_OVERSTEER"].BoolValue,
                    OverSteerFrictionLimitAngle  = Container["THROTTLE_OVERSTEER_FL"].DoubleValue
                }
            };

            // Every call returns a separate instance filled with copied values, so the caller may
            // change it without affecting the controls.
            return Profile;
        }
    }
}
