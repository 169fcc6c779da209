/*
 * Holds one set of vibration settings as plain get/set properties with no logic or validation. The
 * properties fall into groups by prefix (SW, Brake, Throttle). In each group, an effect has an
 * Enabled flag followed by its tuning values. A final block of Boolean flags records which effects
 * are supported. Every value stays false, zero or null until it is set.
 */
using System;

namespace GameControlService.Model
{
    public class VibrationModel
    {
        /// <summary>
        /// The SW groups give each effect an integer Strength, and some add an integer Duration or
        /// initial vibration value.
        /// </summary>
        public Boolean SWAbsEnabled { get; set; }
        public int SWAbsStrength { get; set; }
        public int SWAbsDuration { get; set; }

        public Boolean SWEngineEnabled { get; set; }
        public int SWEngineStrength { get; set; }
        public int SWEngineInitialVibration { get; set; }

        public Boolean SWRevLimiterEnabled { get; set; }
        public int SWRevLimiterStrength { get; set; }
        /// <summary>
        /// Thresholds and friction limits, here and below, are stored as strings rather than
        /// numbers, so any parsing or range check happens wherever they are read.
        /// </summary>
        public string SWRevLimiterThreshold { get; set; }

        public Boolean SWSuspensionTravelEnabled { get; set; }
        public int SWSuspensionTravelStrength { get; set; }
        public string SWSuspensionTravelThreshold { get; set; }

        public Boolean SWTractionControlEnabled { get; set; }
        public int SWTractionControlStrength { get; set; }
        public int SWTractionControlDuration { get; set; }

        public Boolean SWWheelLockEnabled { get; set; }
        public int SWWheelLockStrength { get; set; }

        public Boolean SWWheelSpinEnabled { get; set; }
        public int SWWheelSpinStrength { get; set; }

        public Boolean SWUnderSteerEnabled { get; set; }
        public int SWUnderSteerStrength { get; set; }
        public string SWUnderSteerFrictionLimit { get; set; }

        public Boolean SWOverSteerEnabled { get; set; }
        public int SWOverSteerStrength { get; set; }
        public string SWOverSteerFrictionLimit { get; set; }

        /// <summary>
        /// The Brake and Throttle groups have no Strength field: each effect is an Enabled flag,
        /// sometimes with a duration, threshold or friction-limit value.
        /// </summary>
        public Boolean BrakeAbsEnabled { get; set; }
        public int BrakeAbsDuration { get; set; }

        public Boolean BrakeSuspensionTravelEnabled { get; set; }
        public string BrakeSuspensionTravelThreshold { get; set; }

        public Boolean BrakeWheelLockEnabled { get; set; }

        public Boolean BrakeUnderSteerEnabled { get; set; }
        public string BrakeUnderSteerFrictionLimit { get; set; }

        public Boolean BrakeOverSteerEnabled { get; set; }
        public string BrakeOverSteerFrictionLimit { get; set; }

        public Boolean ThrottleRevEnabled { get; set; }
        public string ThrottleRevThreshold { get; set; }

        public Boolean ThrottleSuspensionTravelEnabled { get; set; }
        public string ThrottleSuspensionTravelThreshold { get; set; }

        public Boolean ThrottleWheelSpinEnabled { get; set; }

        public Boolean ThrottleUnderSteerEnabled { get; set; }
        public string ThrottleUnderSteerFrictionLimit { get; set; }

        public Boolean ThrottleOverSteerEnabled { get; set; }
        public string ThrottleOverSteerFrictionLimit { get; set; }


        /// <summary>
        /// Capability flags come in two sets, the Is...Supported properties and the
        /// ...SupportedInGame properties. Nothing in this class ties either set to the Enabled
        /// flags above, so an effect can be enabled while its support flag is false.
        /// </summary>
        public Boolean IsWheelSpinSupported { get; set; }
        public Boolean IsSuspensionTravelSupported { get; set; }
        public Boolean IsABSSupported { get; set; }
        public Boolean IsTractionControlSupported { get; set; }
        public Boolean IsUnderOverSteerSupported { get; set; }

        public bool IsWheelSpinAndLockSupportedInGame { get; set; }
        public bool IsEngineVibrationSupportedInGame { get; set; }
        public bool IsRevLimiterVibrationSupportedInGame { get; set; }
    }
}
