/*
 * Holds the user settings that the vibration controller reads: one top-level profile bundling
 * separate sections for the steering wheel, the brake pedal and the throttle pedal. Each class
 * copies itself field by field in DeepCopy, and the controller's Profile property calls the
 * top-level DeepCopy on every read and every write. Any field added here must also be copied
 * there, or it silently reverts to its default.
 */
namespace GameControlService.Features
{
    //Profile holding software and vibration controller vibration parameters
    public class VibrationProfile : ProfileBase, IDeepCopy<VibrationProfile>
    {
        /// <summary>
        /// The constructor creates all three sections, so a fresh profile never holds a null
        /// section; Tick reads them without null checks.
        /// </summary>
        public VibrationSWProfile SWProfile;
        public VibrationBrakeProfile BrakeProfile;
        public VibrationThrottleProfile ThrottleProfile;

        public VibrationProfile()
        {
            this.SWProfile = new VibrationSWProfile();
            this.BrakeProfile = new VibrationBrakeProfile();
            this.ThrottleProfile = new VibrationThrottleProfile();
        }

        public new VibrationProfile DeepCopy()
        {
            // The sections this constructor creates are then replaced by copies of this profile's
            // own sections.
            VibrationProfile Copy = new VibrationProfile();

            Copy.SWProfile = SWProfile.DeepCopy();
            Copy.BrakeProfile = BrakeProfile.DeepCopy();
            Copy.ThrottleProfile = ThrottleProfile.DeepCopy();

            return Copy;
        }
    }

    /// <summary>
    /// Wheel section: the controller multiplies strengths by 10, durations are in milliseconds, and
    /// rev thresholds are percentages of max RPM.
    /// </summary>
    public class VibrationSWProfile : ProfileBase, IDeepCopy<VibrationSWProfile>
    {
        public int ABSStrength = 10;
        /// <summary>
        /// Wheel command duration while ABS is active; traction control has its own duration, and
        /// every other effect uses 50 ms.
        /// </summary>
        public int ABSDuration = 250;
        public bool ABSEnabled;
        public int EngineStrength = 10;
        /// <summary>
        /// Percentage of max RPM at which engine vibration starts; 100 means only at or above max
        /// RPM.
        /// </summary>
        public int EngineInitialVibration = 100;
        public bool EngineEnabled;
        public bool RevLimiterEnabled = true;
        public int RevLimiterStrength = 10;
        /// <summary>
        /// At 98, the rev-limiter effect starts at 98% of max RPM.
        /// </summary>
        public double RevLimiterThreshhold = 98;
        public int SuspensionTravelStrength = 10;
        /// <summary>
        /// Compared against the front suspension travel deltas; reaching this value fires the
        /// effect.
        /// </summary>
        public double SuspensionTravelThreshhold = 5;
        public bool SuspensionTravelEnabled;
        public int TractionControlStrength = 10;
        public int TractionControlDuration = 250;
        public bool TractionControlEnabled;
        public bool WheelLockEnabled = true;
        public int WheelLockStrength = 10;
        public bool WheelSpinEnabled = true;
        public int WheelSpinStrength = 10;
        public bool UnderSteerEnabled;
        /// <summary>
        /// Starts at 0, so enabling under-steer without setting a strength produces 0 and no wheel
        /// command; OverSteerStrength behaves the same way.
        /// </summary>
        public int UnderSteerStrength;
        /// <summary>
        /// Friction limit angle: both front slip angles, taken as magnitudes rounded to two
        /// decimals, must exceed it.
        /// </summary>
        public double UnderSteerFL = 6.0;
        public bool OverSteerWheelEnabled;
        public int OverSteerStrength;
        public double OverSteerFL = 6.0;
    

        public VibrationSWProfile()
        {
        }

        /// <summary>
        /// Every field above is listed here; a field left out returns to its default whenever the
        /// profile passes through the controller's Profile property.
        /// </summary>
        public VibrationSWProfile DeepCopy()
        {
            VibrationSWProfile Copy = new VibrationSWProfile();

            Copy.ABSEnabled = ABSEnabled;
            Copy.ABSStrength = ABSStrength;
            Copy.ABSDuration = ABSDuration;

            Copy.EngineEnabled = EngineEnabled;
            Copy.EngineStrength = EngineStrength;
            Copy.EngineInitialVibration = EngineInitialVibration;

            Copy.RevLimiterEnabled = RevLimiterEnabled;
            Copy.RevLimiterStrength = RevLimiterStrength;
            Copy.RevLimiterThreshhold = RevLimiterThreshhold;

            Copy.SuspensionTravelEnabled = SuspensionTravelEnabled;
            Copy.SuspensionTravelStrength = SuspensionTravelStrength;
            Copy.SuspensionTravelThreshhold = SuspensionTravelThreshhold;

            Copy.TractionControlEnabled = TractionControlEnabled;
            Copy.TractionControlStrength = TractionControlStrength;
            Copy.TractionControlDuration = TractionControlDuration;

            Copy.WheelLockEnabled = WheelLockEnabled;
            Copy.WheelLockStrength = WheelLockStrength;

            Copy.WheelSpinEnabled = WheelSpinEnabled;
            Copy.WheelSpinStrength = WheelSpinStrength;

            Copy.UnderSteerEnabled = UnderSteerEnabled;
            Copy.UnderSteerStrength = UnderSteerStrength;
            Copy.UnderSteerFL = UnderSteerFL;

            Copy.OverSteerStrength = OverSteerStrength;
            Copy.OverSteerWheelEnabled = OverSteerWheelEnabled;
            Copy.OverSteerFL = OverSteerFL;

            return Copy;
        }
    }
    
  /// <summary>
  /// Throttle section: its effects return a fixed 100 when they fire, so it holds switches and
  /// thresholds but no strengths.
  /// </summary>
  public class VibrationThrottleProfile : ProfileBase, IDeepCopy<VibrationThrottleProfile>
    {
        public bool RevEnabled;
        /// <summary>
        /// Percentage of max RPM for the rev effect on the throttle channel.
        /// </summary>
        public double RevThreshhold = 98;

        public bool SuspensionTravelEnabled;
        public double SuspensionTravelThreshhold = 10.0;

        /// <summary>
        /// Only a switch; the spin threshold comes from the telemetry, not from the profile.
        /// </summary>
        public bool WheelSpinEnabled;

        public bool UnderSteerEnabled;
        /// <summary>
        /// Both front slip-angle magnitudes must exceed this angle for the throttle under-steer
        /// effect to fire.
        /// </summary>
        public double UnderSteerFrictionLimitAngle = 6.0;

        public bool OverSteerEnabled;
        public double OverSteerFrictionLimitAngle = 6.0;

        public VibrationThrottleProfile()
        {
        }
      
        /// <summary>
        /// Copies every throttle field; a field added to the class must be added here as well.
        /// </summary>
        public VibrationThrottleProfile DeepCopy()
        {
            VibrationThrottleProfile Copy = new VibrationThrottleProfile();

            Copy.RevEnabled = RevEnabled;
            Copy.RevThreshhold = RevThreshhold;

            Copy.SuspensionTravelEnabled = SuspensionTravelEnabled;
            Copy.SuspensionTravelThreshhold = SuspensionTravelThreshhold;

            Copy.WheelSpinEnabled = WheelSpinEnabled;

            Copy.UnderSteerEnabled = UnderSteerEnabled;
            Copy.UnderSteerFrictionLimitAngle = UnderSteerFrictionLimitAngle;

            Copy.OverSteerEnabled = OverSteerEnabled;
            Copy.OverSteerFrictionLimitAngle = OverSteerFrictionLimitAngle;

            return Copy;
        }
    }

  /// <summary>
  /// Brake section: like the throttle section it holds switches and thresholds only, and the
  /// controller gives 100 for any active effect.
  /// </summary>
  public class VibrationBrakeProfile : ProfileBase, IDeepCopy<VibrationBrakeProfile>
    {
        // ABS options
        public bool ABSEnabled = true;
        /// <summary>
        /// Duration of the whole pedal command, brake and throttle channels alike, while ABS is
        /// active.
        /// </summary>
        public int ABSDuration = 250;

        // Suspension travel options
        public bool SuspensionTravelEnabled;
        /// <summary>
        /// Either front suspension travel delta at or above this value fires the brake effect.
        /// </summary>
        public double SuspensionTravelThreshhold = 5.0;

        // Wheel lock options
        public bool WheelLockEnabled = true;

        // Wheel spin options
        public bool WheelSpinEnabled = true;

        // Under steer options
        public bool UnderSteerEnabled;
        public double UnderSteerFrictionLimitAngle = 6.0;

        // Over steer options
        public bool OverSteerEnabled;
        public double OverSteerFricitonLimitAngle = 6.0;

        public VibrationBrakeProfile()
        {
        }

  
        /// <summary>
        /// Copies every brake field; the wheel-lock threshold is not stored here because it comes
        /// from the telemetry.
        /// </summary>
        public VibrationBrakeProfile DeepCopy()
        {
            VibrationBrakeProfile copy = new VibrationBrakeProfile();

            // ABS options
            copy.ABSEnabled = this.ABSEnabled;
            copy.ABSDuration = this.ABSDuration;

            // Suspension travel options
            copy.SuspensionTravelEnabled = this.SuspensionTravelEnabled;
            copy.SuspensionTravelThreshhold = this.SuspensionTravelThreshhold;

            // Wheel lock options
            copy.WheelLockEnabled = this.WheelLockEnabled;

            // Wheel spin options
            copy.WheelSpinEnabled = this.WheelSpinEnabled;

            // Under steer options
            copy.UnderSteerEnabled = this.UnderSteerEnabled;
            copy.UnderSteerFrictionLimitAngle = this.UnderSteerFrictionLimitAngle;

            // Over steer options
            copy.OverSteerEnabled = this.OverSteerEnabled;
            copy.OverSteerFricitonLimitAngle = this.OverSteerFricitonLimitAngle;


            return copy;
        }
    }
}
