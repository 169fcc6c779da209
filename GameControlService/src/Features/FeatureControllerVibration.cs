/*
 * Turns a snapshot of game telemetry into vibration commands for a wheel worker and a pedal
 * worker, once per Tick call. Tick holds a lock and reads the current profile and telemetry. It
 * stops early unless the game, the telemetry and at least one device are reported present. It then
 * asks two duration helpers and three strength aggregators for values. Each aggregator takes the
 * maximum over per-effect checks, and each check returns 0 when its telemetry flag or profile
 * switch is off, so effects never add up. The wheel strength goes to both wheel channels, while
 * the brake and throttle strengths share one pedal command.
 */
using System;
using System.Linq;

namespace GameControlService.Features
{
    public class FeatureControllerVibration : FeatureControllerBase
    {
        #region Profile

        /// <summary>
        /// Hands out and takes in only deep copies, so a caller editing the object it received or
        /// passed in never changes what Tick reads; edits take effect only when written back
        /// through the setter.
        /// </summary>
        public VibrationProfile Profile
        {
            get 
            { 
                return _VibrationProfile.DeepCopy();
            }

            set 
            {
                // Replaces the whole object instead of changing fields in place, so a Tick that
                // has already taken the old reference keeps working with one consistent profile.
                _VibrationProfile = value.DeepCopy();
            }
        }

        #endregion Profile

      
        /// <summary>
        /// store current vibration profile (set through UI in the main form)
        /// </summary>
        private VibrationProfile _VibrationProfile = new VibrationProfile();

        /// <summary>
        /// manage USB communication driver for vibration adapter
        /// </summary>
        private IVibrationWorker _VibrationWorkerWheel = new VibrationWorker();
        /// <summary>
        /// Pedal worker; it receives the combined command built in Tick, with brake strength on one
        /// channel and throttle strength on the other.
        /// </summary>
        private IVibrationWorker _VibrationWorkerPedal = new VibrationWorker();

        /// <summary>
        /// prevent locking issues
        /// </summary>
        private Object _vibrationObj = new Object();


        #region Constructor

        /// <summary>
        /// Tick only queues commands on these workers; with VibrationWorker, the device is driven
        /// later by that worker's own periodic Work calls.
        /// </summary>
        public FeatureControllerVibration(IVibrationWorker Wheel, IVibrationWorker Pedal)
        {
            _VibrationWorkerWheel = Wheel;
            _VibrationWorkerPedal = Pedal;
        }

        #endregion Constructor

        #region Public

        public void Tick(double deltaTime, double AbsTime)
        {           
            // The lock keeps Tick calls from overlapping, so two passes never interleave their
            // reads and sends.
            lock (_vibrationObj)
            {
                // Local references fix the profile and telemetry for the whole pass, even if the
                // fields are reassigned meanwhile.
                VibrationProfile CurrentProfile = _VibrationProfile;
                GTDataInfo CurrentTelemetry = _TelemetryData;

                // check conditions
                if (!(_IsGameRunning && _IsTelemetryRunning && (CurrentTelemetry != null)))
                {
                    // Without a game, running telemetry or a telemetry object, nothing is sent; a
                    // command already on a worker simply runs out its duration.
                    return;
                }

                // Only a frame that carries the in-game flag with the value false stops here;
                // frames without the flag pass on.
                if ((CurrentTelemetry.HasIsInGame && (!CurrentTelemetry.IsInGame)))
                    return;

                // One present device is enough to pass; past this point both commands are built
                // and sent on the same rules.
                if (!(_IsWheelArrived || _IsPedalArrived))
                    return;

                
                // Durations are in milliseconds, since the worker compares them with elapsed
                // seconds times 1000; the brake duration applies to the whole pedal command,
                // throttle channel included.
                int BrkDuration = BrakeDuration(CurrentProfile, CurrentTelemetry);
                int WheelDuration = WheelDurationCalc(CurrentProfile, CurrentTelemetry);

                // With the default profile strength of 10, an active wheel effect gives 100, which
                // equals the fixed 100 that the pedal checks return.
                int WheelStrength1 = this.WheelStrength(CurrentProfile.SWProfile, CurrentTelemetry);
                int DesiredStrengthBrk = this.BrakeStrength(CurrentProfile.BrakeProfile, CurrentTelemetry);
                int DesiredStrengthThrtl = this.ThrottleStrength(CurrentProfile.ThrottleProfile, CurrentTelemetry);

                //create an abstract strength command with seperate intensity and duration
                VibrationCommand commandWheel = new VibrationCommand(new int[] { WheelStrength1, WheelStrength1 }, WheelDuration);
                // Pedal channel order is brake strength first, throttle strength second.
                VibrationCommand commandBrake = new VibrationCommand(new int[] { DesiredStrengthBrk, DesiredStrengthThrtl }, BrkDuration);

                //send vibration commands

                if (WheelStrength1 != 0)
                {
                    // A zero strength sends nothing, so the worker lets the last command run out
                    // its duration and then switches the device off.
                    _VibrationWorkerWheel.SetVibrationCommand(commandWheel);
                }

                if (DesiredStrengthBrk != 0 || DesiredStrengthThrtl !=0)
                {
                    // Sent when either pedal channel is nonzero; the other channel then goes out
                    // as 0.
                    _VibrationWorkerPedal.SetVibrationCommand(commandBrake);
                }

            }                     
        }


        /// <summary>
        /// Calculates the proper vibration command duration, based on the soruce. If several conditions are active, return the highest possible duration.
        /// </summary>
        /// <param name="Profile"></param>
        /// <param name="gTData"></param>
        /// <returns></returns>
        private int WheelDurationCalc (VibrationProfile Profile, GTDataInfo gTData)
        {
            // ABS takes precedence: when ABS and traction control are both active and enabled, the
            // ABS duration is returned even if the traction control duration is longer.
            if ((gTData.HasIsAbsActive && gTData.IsAbsActive) && (Profile.SWProfile.ABSEnabled))
            {
                return Profile.SWProfile.ABSDuration;
            }
            else
                if ((gTData.HasIsTcActive && gTData.IsTcActive) && (Profile.SWProfile.TractionControlEnabled))
            {
                return Profile.SWProfile.TractionControlDuration;
            }


            // 50 ms applies to every other effect; because Tick resends on each pass while an
            // effect holds, a short duration lets vibration stop soon after the condition ends.
            return 50;
        }
        private int BrakeDuration(VibrationProfile Profile, GTDataInfo gTData)
        {
            // Only ABS has its own pedal duration; every other brake or throttle effect gets 50
            // ms.
            if ((gTData.HasIsAbsActive && gTData.IsAbsActive) && (Profile.BrakeProfile.ABSEnabled))
            {
                return Profile.BrakeProfile.ABSDuration;
            }

            return 50;
        }

        /// <summary>
        /// calculates a vibration strenght based on the current telemetry info and vibration profile.
        /// </summary>
        /// <param name="Profile"></param>
        /// <param name="gtData"></param>
        /// <returns></returns>
        private int WheelStrength(VibrationSWProfile Profile, GTDataInfo gtData)
        {
            // The leading 0 puts a floor of 0 under the result, and the strongest effect wins.
            // Example: ABS at 100 and under-steer at 60 give the wheel 100, not 160.
            return new int[] { 0,
                    this.WheelStrengthAbs(Profile, gtData),
                    this.WheelStrengthEngine(Profile, gtData),
                    this.WheelStrengthRev(Profile, gtData),
                    this.WheelSuspsensionTravel(Profile,gtData),
                    this.WheelStrengthTc(Profile, gtData),
                    this.WheelStrengthLock(Profile, gtData),
                    this.WheelStrengthSpin(Profile, gtData),
                    this.WheelStrengthUnderSteer(Profile, gtData),
                    this.WheelStrengthOverSteer(Profile, gtData) }.Max();
        }

        private int BrakeStrength(VibrationBrakeProfile BrakeProfile, GTDataInfo gtData)
        {
            // Same maximum rule for the brake channel; every brake check returns either 0 or 100.
            return new int[] { 0,
                    this.BrakeStrengthAbs(BrakeProfile, gtData),
                    this.BrakeStrengthLock(BrakeProfile, gtData),
                    this.BrakeStrengthOverSteer(BrakeProfile, gtData),
                    this.BrakeStrengthUnderSteer(BrakeProfile, gtData),
                    this.BrakeStrengthSuspsensionTravel(BrakeProfile, gtData) }.Max();
        }

        //pedal vibration is deactivated after calibration due to PWM incompatibility with that vibration method
        private int ThrottleStrength(VibrationThrottleProfile ThrottleProfile, GTDataInfo gtData)
        {
            // Same maximum rule for the throttle channel; each check returns either 0 or 100.
            return new int[] { 0,
                    this.ThrottleSuspsensionTravel(ThrottleProfile, gtData),
                    this.ThrootleStrengthRev(ThrottleProfile, gtData),
                    this.ThrottleStrengthOverSteer(ThrottleProfile, gtData),
                    this.ThrottleStrengthUnderSteer(ThrottleProfile, gtData),
                    this.ThrootleStrengthSpin(ThrottleProfile, gtData) }.Max();
        }

        #endregion Public

        #region Private

        /// <summary>
        /// Gives 100 when either front suspension travel delta is at or above the throttle
        /// threshold (default 10.0); rear wheels are not read.
        /// </summary>
        private int ThrottleSuspsensionTravel(VibrationThrottleProfile Profile, GTDataInfo gTData)
        {
            if ((!Profile.SuspensionTravelEnabled) || (!gTData.HasSuspensionTravelDeltaFrontLeft))
                return 0;

            float tempL = (float)(gTData.SuspensionTravelDeltaFrontLeft);
            float tempR = (float)(gTData.SuspensionTravelDeltaFrontRight);

            float FL = (float)(gTData.SuspensionTravelDeltaFrontLeft);
            float FR = (float)(gTData.SuspensionTravelDeltaFrontRight);

            float Threshhold = (float)(Profile.SuspensionTravelThreshhold);

            if (tempL >= Threshhold || tempR >= Threshhold || FL >= Threshhold || FR >= Threshhold)
            {
                return 100;
            }

            return 0;
        }

        /// <summary>
        /// Compares each wheel's angular speed with the car speed; a wheel ahead of the car speed
        /// by more than the spin threshold from the telemetry counts as spinning.
        /// </summary>
        private int ThrootleStrengthSpin(VibrationThrottleProfile Profile, GTDataInfo gTData)
        {
            if ((!gTData.HasWheelAngularSpeedFrontLeft) || (!Profile.WheelSpinEnabled) || (!gTData.HasSpeedInKMH) || (!gTData.HasWheelSpinThreshold))
                return 0;

            float AbsoluteLinearWheelSpeed = gTData.SpeedInKMH;

            // At a speed value of 5 or less nothing fires, so spinning wheels at standstill or
            // while crawling never trigger this effect.
            if (AbsoluteLinearWheelSpeed > 5)
            {
                float tempL = (float)(gTData.WheelAngularSpeedFrontLeft);
                float tempR = (float)(gTData.WheelAngularSpeedFrontRight);
                float RL = (float)(gTData.WheelAngularSpeedRearLeft);
                float RR = (float)(gTData.WheelAngularSpeedRearRight);

                // Rounding to two decimals and taking the magnitude makes a wheel turning
                // backwards compare by its size.
                tempL = (float)(Math.Abs(Math.Round(tempL, 2)));
                tempR = (float)(Math.Abs(Math.Round(tempR, 2)));
                RL = (float)(Math.Abs(Math.Round(RL, 2)));
                RR = (float)(Math.Abs(Math.Round(RR, 2)));

                double Threshhold = gTData.WheelSpinThreshold;

                // Example: speed 50, rear-left 62 and threshold 10 give 62 - 50 = 12 > 10, so the
                // result is 100.
                if (((tempL - AbsoluteLinearWheelSpeed) > Threshhold) || (tempR - AbsoluteLinearWheelSpeed) > Threshhold || (RL - AbsoluteLinearWheelSpeed) > Threshhold || (RR - AbsoluteLinearWheelSpeed) > Threshhold)
                {
                    return 100;
                }

            }

            return 0;
        }

        /// <summary>
        /// Under-steer needs both front slip angles beyond the friction limit angle; one front
        /// wheel alone does not count.
        /// </summary>
        private int ThrottleStrengthUnderSteer(VibrationThrottleProfile Profile, GTDataInfo gTData)
        {
            if ((!gTData.HasWheelSlipAngleFrontLeft) || (!gTData.HasWheelSlipAngleFrontRight) || (!Profile.UnderSteerEnabled))
                return 0;

            double FLF = 0;

            double tempL = (double)(gTData.WheelSlipAngleFrontLeft);
            double tempR = (double)(gTData.WheelSlipAngleFrontRight);

            tempL = Math.Abs(Math.Round(tempL, 2));
            tempR = Math.Abs(Math.Round(tempR, 2));

            FLF = Profile.UnderSteerFrictionLimitAngle;
            // The limit is also rounded and made absolute, so a negative setting behaves like its
            // magnitude.
            FLF = Math.Abs(Math.Round(FLF, 2));

            // Example: with limit 6.0, slip angles 7.2 and -6.5 become 7.2 and 6.5, both above
            // 6.0, so the result is 100; with -5.9 instead it is 0.
            if (tempL > FLF && tempR > FLF)
            {
                return 100;
            }

            return 0;
        }

        /// <summary>
        /// Same test as under-steer, applied to the two rear slip angles against the over-steer
        /// limit.
        /// </summary>
        private int ThrottleStrengthOverSteer(VibrationThrottleProfile Profile, GTDataInfo gTData)
        {

            if ((!gTData.HasWheelSlipAngleRearLeft) || (!gTData.HasWheelSlipAngleRearRight) || (!Profile.OverSteerEnabled) )
                return 0;

            double FLF = 0;

            double tempL = (double)(gTData.WheelSlipAngleRearLeft);
            double tempR = (double)(gTData.WheelSlipAngleRearRight);

            tempL = Math.Abs(Math.Round(tempL, 2));
            tempR = Math.Abs(Math.Round(tempR, 2));

            FLF = Profile.OverSteerFrictionLimitAngle;
            FLF = Math.Abs(Math.Round(FLF, 2));

            if (tempL > FLF && tempR > FLF)
            {
                return 100;
            }

            return 0;
        }

        /// <summary>
        /// Gives full strength whenever the game reports ABS active and the brake profile enables
        /// it.
        /// </summary>
        private int BrakeStrengthAbs(VibrationBrakeProfile Profile, GTDataInfo gTData)
        {
            if ((!gTData.HasIsAbsActive) || (!gTData.IsAbsActive) || (!Profile.ABSEnabled))
            {
                return 0;
            }

            return 100;
        }

        /// <summary>
        /// Pedal version of the front suspension travel test, using the brake threshold (default
        /// 5.0).
        /// </summary>
        private int BrakeStrengthSuspsensionTravel(VibrationBrakeProfile Profile, GTDataInfo gTData)
        {

            if ((!Profile.SuspensionTravelEnabled) || (!gTData.HasSuspensionTravelDeltaFrontLeft))
                return 0;

            float tempL = (float)(gTData.SuspensionTravelDeltaFrontLeft);
            float tempR = (float)(gTData.SuspensionTravelDeltaFrontRight);

            float FL = (float)(gTData.SuspensionTravelDeltaFrontLeft);
            float FR = (float)(gTData.SuspensionTravelDeltaFrontRight);

            float Threshhold = (float)(Profile.SuspensionTravelThreshhold);
            int strength = 100;

            if (tempL >= Threshhold || tempR >= Threshhold || FL >= Threshhold || FR >= Threshhold)
            {
                return strength;
            }

            return 0;
        }

        /// <summary>
        /// Detects a locking wheel as one turning much slower than the car while any brake is
        /// applied.
        /// </summary>
        private int BrakeStrengthLock(VibrationBrakeProfile Profile, GTDataInfo gTData)
        {
            if ((!gTData.HasWheelAngularSpeedFrontLeft) || (!Profile.WheelLockEnabled) || (!gTData.HasSpeedInKMH) || (!gTData.HasBrake))
                return 0;

            float mov = 1.5f; //more movement
            // Only the sign of Brk matters below, so the 1.5 and 100 factors do not change the
            // outcome; any brake value above 0 qualifies.
            float Brk = (gTData.Brake * mov) * 100;

            float AbsoluteLinearWheelSpeed = gTData.SpeedInKMH;

            double Thr = gTData.WheelLockThreshold;

            // Requiring a speed above 10 also keeps the divisions below well away from zero.
            if (Brk > 0 && AbsoluteLinearWheelSpeed > 10)
            {
                float FrontLeft = (float)(gTData.WheelAngularSpeedFrontLeft);
                float FrontRight = (float)(gTData.WheelAngularSpeedFrontRight);
                float RearLeft = (float)(gTData.WheelAngularSpeedRearLeft);
                float RearRight = (float)(gTData.WheelAngularSpeedRearRight);

                FrontLeft = (float)(Math.Abs(Math.Round(FrontLeft, 2)));
                FrontRight = (float)(Math.Abs(Math.Round(FrontRight, 2)));
                RearLeft = (float)(Math.Abs(Math.Round(RearLeft, 2)));
                RearRight = (float)(Math.Abs(Math.Round(RearRight, 2)));

                // Uses the game's lock threshold when one is supplied, otherwise a ratio of 0.7.
                if (gTData.HasWheelLockThreshold)
                {
                    if ((Math.Abs(FrontLeft / AbsoluteLinearWheelSpeed) < Thr) ||
                        (Math.Abs(FrontRight / AbsoluteLinearWheelSpeed) < Thr) ||
                        (Math.Abs(RearLeft / AbsoluteLinearWheelSpeed) < Thr) ||
                        (Math.Abs(RearRight / AbsoluteLinearWheelSpeed) < Thr))
                    {
                        return 100;
                    }
                }

                else

                if ((Math.Abs(FrontLeft / AbsoluteLinearWheelSpeed) < 0.7) ||
                    (Math.Abs(FrontRight / AbsoluteLinearWheelSpeed) < 0.7) ||
                    (Math.Abs(RearLeft / AbsoluteLinearWheelSpeed) < 0.7) ||
                    (Math.Abs(RearRight / AbsoluteLinearWheelSpeed) < 0.7))
                {
                    // Example: speed 80 and front-left 40 give 40 / 80 = 0.5 < 0.7, so the result
                    // is 100.
                    return 100;
                }


            }

            return 0;
        }

        /// <summary>
        /// Fires at a percentage of max RPM. Example: max 8000 and threshold 98 give 7840, so 7840
        /// rpm and above return 100.
        /// </summary>
        private int ThrootleStrengthRev(VibrationThrottleProfile Profile, GTDataInfo gTData)
        {

            if ((!gTData.HasRPM) || (!gTData.HasMaxRPM) || (!Profile.RevEnabled))
                return 0;

            // With a max of 0 the threshold would be 0 and every RPM would pass, so the effect is
            // treated as having no data.
            if (gTData.MaxRPM == 0)
                return 0;

            // The RPM values are truncated to integers, but the threshold is a double, so the
            // percentage product itself is not truncated.
            int actualRPM = gTData.RPM;
            int maxRPM = gTData.MaxRPM;

            if (actualRPM >= (maxRPM * Profile.RevThreshhold / 100)) //98% rpm
            {
                return 100;
            }

            return 0;
        }

        /// <summary>
        /// Brake copy of the under-steer test, using the brake profile's limit angle.
        /// </summary>
        private int BrakeStrengthUnderSteer(VibrationBrakeProfile Profile, GTDataInfo gTData)
        {
            if ((!gTData.HasWheelSlipAngleFrontLeft) || (!gTData.HasWheelSlipAngleFrontRight) || (!Profile.UnderSteerEnabled))
                return 0;

            double FLF = 0;

            double tempL = (double)(gTData.WheelSlipAngleFrontLeft);
            double tempR = (double)(gTData.WheelSlipAngleFrontRight);

            tempL = Math.Abs(Math.Round(tempL, 2));
            tempR = Math.Abs(Math.Round(tempR, 2));

            FLF = Profile.UnderSteerFrictionLimitAngle;
            FLF = Math.Abs(Math.Round(FLF, 2));

            if (tempL > FLF && tempR > FLF)
            {
                return 100;
            }

            return 0;
        }

        /// <summary>
        /// Brake copy of the over-steer test on the rear slip angles.
        /// </summary>
        private int BrakeStrengthOverSteer(VibrationBrakeProfile Profile, GTDataInfo gTData)
        {

            if ((!gTData.HasWheelSlipAngleRearLeft) || (!gTData.HasWheelSlipAngleFrontRight) || (!Profile.OverSteerEnabled) )
                return 0;

            double FLF = 0;

            double tempL = (double)(gTData.WheelSlipAngleRearLeft);
            double tempR = (double)(gTData.WheelSlipAngleRearRight);

            tempL = Math.Abs(Math.Round(tempL, 2));
            tempR = Math.Abs(Math.Round(tempR, 2));

            FLF = Profile.OverSteerFricitonLimitAngle;
            FLF = Math.Abs(Math.Round(FLF, 2));

            if (tempL > FLF && tempR > FLF)
            {
                return 100;
            }

            return 0;
        }

        /// <summary>
        /// The profile strength is scaled by 10, so the default of 10 gives 100.
        /// </summary>
        private int WheelStrengthAbs(VibrationSWProfile Profile, GTDataInfo gTData)
        {
            if ((!gTData.HasIsAbsActive) || (!gTData.IsAbsActive) || (!Profile.ABSEnabled))
            {
                return 0;
            }

            return Profile.ABSStrength * 10;
        }

        /// <summary>
        /// Scales vibration with the square of the RPM fraction once RPM reaches
        /// EngineInitialVibration percent of max.
        /// </summary>
        private int WheelStrengthEngine(VibrationSWProfile Profile, GTDataInfo gTData)
        {
            if ((!gTData.HasRPM) || (!gTData.HasMaxRPM) || (!Profile.EngineEnabled))
                return 0;

            float rpm = gTData.RPM;
            float max_rpm = gTData.MaxRPM;

            if (max_rpm == 0)
                return 0;

            if (rpm >= max_rpm * Profile.EngineInitialVibration / 100)
            {
                // Example: rpm 6000, max 8000, strength 10 and start 50 give 6000 >= 4000, and
                // 0.5625 * 100 truncates to 56. With the default start of 100, this fires only at
                // or above max RPM.
                return (int)((rpm * rpm) / (max_rpm * max_rpm) * (Profile.EngineStrength * 10));
            }

            return 0;
        }

        /// <summary>
        /// Wheel rev-limiter effect; it uses the same percentage rule as the throttle rev check but
        /// returns the profile strength times 10.
        /// </summary>
        private int WheelStrengthRev(VibrationSWProfile Profile, GTDataInfo gTData)
        {

            if ((!gTData.HasRPM) || (!gTData.HasMaxRPM) || (!Profile.RevLimiterEnabled))
                return 0;

            if (gTData.MaxRPM == 0)
                return 0;

            int actualRPM = gTData.RPM;
            int maxRPM = gTData.MaxRPM;

            if (actualRPM >= (maxRPM * Profile.RevLimiterThreshhold / 100)) //98% rpm
            {
                return Profile.RevLimiterStrength * 10;
            }

            return 0;
        }



        /// <summary>
        /// Fires on the same front suspension rule as the pedals, with the wheel threshold (default
        /// 5) and the wheel strength times 10.
        /// </summary>
        private int WheelSuspsensionTravel(VibrationSWProfile Profile, GTDataInfo gTData)
        {

            if ((!Profile.SuspensionTravelEnabled) || (!gTData.HasSuspensionTravelDeltaFrontLeft))
                return 0;

            float tempL = (float)(gTData.SuspensionTravelDeltaFrontLeft);
            float tempR = (float)(gTData.SuspensionTravelDeltaFrontRight);

            float FL = (float)(gTData.SuspensionTravelDeltaFrontLeft);
            float FR = (float)(gTData.SuspensionTravelDeltaFrontRight);

            float Threshhold = (float)(Profile.SuspensionTravelThreshhold);
            int strength = Profile.SuspensionTravelStrength;

            if (tempL >= Threshhold || tempR >= Threshhold || FL >= Threshhold || FR >= Threshhold)
            {
                return Profile.SuspensionTravelStrength * 10;
            }

            return 0;
        }

        /// <summary>
        /// Gives the traction control strength times 10 whenever the game reports traction control
        /// active and the wheel profile enables it.
        /// </summary>
        private int WheelStrengthTc(VibrationSWProfile Profile, GTDataInfo gTData)
        {
            if ((!gTData.HasIsTcActive) || (!gTData.IsTcActive) || (!Profile.TractionControlEnabled))
            {
                return 0;
            }

            return Profile.TractionControlStrength * 10;
        }

        /// <summary>
        /// Same lock test as the brake pedal, but it always uses the fixed 0.7 ratio and never the
        /// game-supplied lock threshold.
        /// </summary>
        private int WheelStrengthLock(VibrationSWProfile Profile, GTDataInfo gTData)
        {

            if ((!gTData.HasWheelAngularSpeedFrontLeft) || (!Profile.WheelLockEnabled) || (!gTData.HasSpeedInKMH) || (!gTData.HasBrake))
                return 0;

            float mov = 1.5f; //more movement
            float Brk = (gTData.Brake * mov) * 100;

            float AbsoluteLinearWheelSpeed = gTData.SpeedInKMH;

            if (Brk > 0 && AbsoluteLinearWheelSpeed > 10)
            {
                float FrontLeft = (float)(gTData.WheelAngularSpeedFrontLeft);
                float FrontRight = (float)(gTData.WheelAngularSpeedFrontRight);
                float RearLeft = (float)(gTData.WheelAngularSpeedRearLeft);
                float RearRight = (float)(gTData.WheelAngularSpeedRearRight);

                FrontLeft = (float)(Math.Abs(Math.Round(FrontLeft, 2)));
                FrontRight = (float)(Math.Abs(Math.Round(FrontRight, 2)));
                RearLeft = (float)(Math.Abs(Math.Round(RearLeft, 2)));
                RearRight = (float)(Math.Abs(Math.Round(RearRight, 2)));

                int Strength = Profile.WheelLockStrength;

                if ((Math.Abs(FrontLeft / AbsoluteLinearWheelSpeed) < 0.7) ||
                    (Math.Abs(FrontRight / AbsoluteLinearWheelSpeed) < 0.7) ||
                    (Math.Abs(RearLeft / AbsoluteLinearWheelSpeed) < 0.7) ||
                    (Math.Abs(RearRight / AbsoluteLinearWheelSpeed) < 0.7))
                {
                    return Strength * 10;
                }


            }

            return 0;
        }

        /// <summary>
        /// Same spin test as the throttle channel; it returns the wheel spin strength times 10
        /// instead of 100.
        /// </summary>
        private int WheelStrengthSpin(VibrationSWProfile Profile, GTDataInfo gTData)
        {
            if ((!gTData.HasWheelAngularSpeedFrontLeft) || (!Profile.WheelSpinEnabled) || (!gTData.HasSpeedInKMH) || (!gTData.HasWheelSpinThreshold))
                return 0;

            float AbsoluteLinearWheelSpeed = gTData.SpeedInKMH;

            if (AbsoluteLinearWheelSpeed > 5)
            {
                float tempL = (float)(gTData.WheelAngularSpeedFrontLeft);
                float tempR = (float)(gTData.WheelAngularSpeedFrontRight);
                float RL = (float)(gTData.WheelAngularSpeedRearLeft);
                float RR = (float)(gTData.WheelAngularSpeedRearRight);

                tempL = (float)(Math.Abs(Math.Round(tempL, 2)));
                tempR = (float)(Math.Abs(Math.Round(tempR, 2)));
                RL = (float)(Math.Abs(Math.Round(RL, 2)));
                RR = (float)(Math.Abs(Math.Round(RR, 2)));

                double Threshhold = gTData.WheelSpinThreshold;

                if (((tempL - AbsoluteLinearWheelSpeed) > Threshhold) || (tempR - AbsoluteLinearWheelSpeed) > Threshhold || (RL - AbsoluteLinearWheelSpeed) > Threshhold || (RR - AbsoluteLinearWheelSpeed) > Threshhold)
                {
                    return Profile.WheelSpinStrength * 10;
                }

            }

            return 0;
        }


        /// <summary>
        /// Wheel under-steer reads its limit from UnderSteerFL; the test on both front slip angles
        /// matches the pedal version.
        /// </summary>
        private int WheelStrengthUnderSteer(VibrationSWProfile Profile, GTDataInfo gTData)
        {
            if ((!gTData.HasWheelSlipAngleFrontLeft) || (!gTData.HasWheelSlipAngleFrontRight) || (!Profile.UnderSteerEnabled))
                return 0;

            double FLF = 0;

            double tempL = (double)(gTData.WheelSlipAngleFrontLeft);
            double tempR = (double)(gTData.WheelSlipAngleFrontRight);

            tempL = Math.Abs(Math.Round(tempL, 2));
            tempR = Math.Abs(Math.Round(tempR, 2));

            FLF = Profile.UnderSteerFL;
            FLF = Math.Abs(Math.Round(FLF, 2));

            int Strength = Profile.UnderSteerStrength;

            if (tempL > FLF && tempR > FLF)
            {
                return Strength * 10;
            }

            return 0;
        }

        /// <summary>
        /// Wheel over-steer is switched by OverSteerWheelEnabled and compares both rear slip angles
        /// with OverSteerFL.
        /// </summary>
        private int WheelStrengthOverSteer(VibrationSWProfile Profile, GTDataInfo gTData)
        {

            if ((!gTData.HasWheelSlipAngleRearLeft) || (!gTData.HasWheelSlipAngleRearRight) || (!Profile.OverSteerWheelEnabled))
                return 0;

            double FLF = 0;

            double tempL = (double)(gTData.WheelSlipAngleRearLeft);
            double tempR = (double)(gTData.WheelSlipAngleRearRight);

            tempL = Math.Abs(Math.Round(tempL, 2));
            tempR = Math.Abs(Math.Round(tempR, 2));

            FLF = Profile.OverSteerFL;
            FLF = Math.Abs(Math.Round(FLF, 2));

            int Strength = Profile.OverSteerStrength;

            if (tempL > FLF && tempR > FLF)
            {
                return Strength * 10;
            }

            return 0;
        }


        /// <summary>
        /// Sends a fixed 1000 ms pulse at the ABS strength on both wheel channels when ABS is
        /// enabled, without telemetry and without the Tick lock.
        /// </summary>
        private void VibrationWheelTest(double deltaTime, double AbsTime, VibrationProfile Profile)
        {
            if (Profile.SWProfile.ABSEnabled)
            {
                VibrationCommand command = new VibrationCommand(new int[] { Profile.SWProfile.ABSStrength * 10, Profile.SWProfile.ABSStrength * 10 }, 1000);
                this._VibrationWorkerWheel.SetVibrationCommand(command);
            }
        }

        /// <summary>
        /// Sends one 1000 ms pedal pulse, with engine strength on the brake channel and rev-limiter
        /// strength on the throttle channel; the engine flag is checked first.
        /// </summary>
        private void VibrationPedalTest(double deltaTime, double AbsTime, VibrationProfile Profile)
        {
            if (Profile.SWProfile.EngineEnabled)
            {
                VibrationCommand command = new VibrationCommand(new int[] { Profile.SWProfile.EngineStrength * 10, Profile.SWProfile.RevLimiterStrength * 10 }, 1000);
                this._VibrationWorkerPedal.SetVibrationCommand(command);
                // The return stops the rev-limiter branch from sending the same command a second
                // time.
                return;
            }

            if (Profile.SWProfile.RevLimiterEnabled)
            {
                VibrationCommand command = new VibrationCommand(new int[] { Profile.SWProfile.EngineStrength * 10, Profile.SWProfile.RevLimiterStrength * 10 }, 1000);
                this._VibrationWorkerPedal.SetVibrationCommand(command);
            }
        }

        #endregion Private
    }
}
