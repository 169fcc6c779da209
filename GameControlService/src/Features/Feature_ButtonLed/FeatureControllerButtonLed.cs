/*
 * On every controller tick, turns the active button LED profile and the latest game telemetry into
 * one colour per button and hands the list to the worker. For each button, Tick starts from the
 * constant colour and lets the low, medium and high priority telemetry items override it in that
 * order. It then applies the RPM rule in raw or percentage mode, so the last rule that matches
 * wins. Game, telemetry and wheel state come from base class fields checked at the top of Tick.
 * When telemetry stops or the game is removed, the constant colours are sent instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameControlService.Features.Feature_ButtonLed
{
    public class FeatureControllerButtonLed : FeatureControllerBase
    {
        #region Public Methods

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="Worker">Worker that sets the button LED state</param>
        public FeatureControllerButtonLed(FeatureWorkerButtonLed Worker)
        {
            _ButtonLedWorker = Worker;
        }

        /// <summary>
        /// Calles from paren on ever controller v sync timer tick after checks
        /// </summary>
        /// <remarks>Base checks are: Interface not null, WheelBase available, WheelRim Available</remarks>
        /// <param name="deltaTime">time since the last tick called in milliseconds. min=0.1ms. max=100ms</param>
        public void Tick(double deltaTime, double AbsTime)
        {
            // Any failed guard returns without calling the worker, so the LEDs keep whatever was
            // last sent; IsInGame blocks only when the game reports it through HasIsInGame.
            GTDataInfo GT = _TelemetryData;
            if (false == _IsGameRunning
                || false == _IsTelemetryRunning
                || null == GT
                || ( GT.HasIsInGame && false == GT.IsInGame )
                || false == _IsWheelArrived )
            {
                return;
            }

            // Both fields are read once into locals, so the loop works on one profile object even
            // if the Profile setter replaces the field meanwhile.
            FPButtonLedProfile ButtonLedProfile = _ButtonLedProfile;
            GTDataInfo GTData = _TelemetryData;

            // Colours are appended in button order, so list position i is button i as returned by
            // GetCurrentButtonLeds.
            List<FPButtonLedColor> Color = new List<FPButtonLedColor>();
            List<FPButtonLed> ButtonLeds = ButtonLedProfile.GetCurrentButtonLeds();

            foreach (FPButtonLed ButtonLed in ButtonLeds)
            {
                // The constant colour is used by reference, not copied, so the list given to the
                // worker can hold objects owned by the profile.
                FPButtonLedColor Updatecolor = PrivateGetConstColor(ButtonLed);
                // Override order example: constant blue; LowPrio ISINPIT set to green while in the
                // pit gives green; HighPrio FLAGRED under a red flag then gives red; an enabled
                // RPM rule above its threshold finally gives the RPM colour.
                SetTelemetryColor(ButtonLed.Telemetry.LowPrio, ref Updatecolor, GTData);
                SetTelemetryColor(ButtonLed.Telemetry.MedPrio, ref Updatecolor, GTData);
                SetTelemetryColor(ButtonLed.Telemetry.HighPrio, ref Updatecolor, GTData);

                // RawModeEnabled selects the absolute RPM threshold, and otherwise a percentage of
                // MaxRPM is used; both paths do nothing unless the button's RevLedModeEnabled is
                // set.
                if (ButtonLedProfile.RawModeEnabled)
                {
                    SetRPMRawColor(ButtonLed, ref Updatecolor, GTData);
                }
                else
                {
                    SetRPMPercentageColor(ButtonLed, ref Updatecolor, GTData);
                }

                Color.Add(Updatecolor);
            }
            // Sent on every tick that passes the guard, whether or not any colour changed.
            _ButtonLedWorker.SetLedState(Color);
        }

        public override void TelemetryDataStopped()
        {
            // Restores the constant colours so telemetry overrides do not stay lit after data
            // stops; the base handler runs afterwards.
            List<FPButtonLedColor> ColorList = _ButtonLedProfile.GetConstantColor();
            _ButtonLedWorker.SetLedState(ColorList);
            base.TelemetryDataStopped();
        }

        public override void GameRemoved()
        {
            // The same reset as TelemetryDataStopped, for when the game goes away.
            List<FPButtonLedColor> ColorList = _ButtonLedProfile.GetConstantColor();
            _ButtonLedWorker.SetLedState(ColorList);
            base.GameRemoved();
        }

        public FPButtonLedProfile Profile
        {
            // Both directions copy, so callers can edit the profile they got or the one they
            // passed in without changing what Tick uses.
            get { return _ButtonLedProfile.DeepCopy(); }
            set { _ButtonLedProfile = value.DeepCopy(); }
        }

        private void PrivateBlinkTest()
        {
            // Goes through the Profile getter, so it works on a copy of the constant colours;
            // BLEDState is indexed up to 8, so at least nine entries are needed.
            FeatureCommandButtonLed ButtonLedBlinkCommand = new FeatureCommandButtonLed(Profile.GetConstantColor());
            ButtonLedBlinkCommand.BLEDState[0].IsFlashing = true;   //Knopf 1 blinkt
            ButtonLedBlinkCommand.BLEDState[1].IsFlashing = true;   //Knopf 2 blinkt
            ButtonLedBlinkCommand.BLEDState[2].IsFlashing = true;   //Knopf 3 blinkt
            ButtonLedBlinkCommand.BLEDState[6].IsFlashing = true;   //Knopf 7 blinkt
            ButtonLedBlinkCommand.BLEDState[7].IsFlashing = true;   //Knopf 8 blinkt
            ButtonLedBlinkCommand.BLEDState[8].IsFlashing = true;   //Knopf 9 blinkt
            ButtonLedBlinkCommand.TimeOffInms = 1000;     //Zeit ist jetzt 1000ms fren Wechsler blinkt 

            _ButtonLedWorker.SetLedState(ButtonLedBlinkCommand);
        }

        private void SetRPMRawColor(FPButtonLed ButtonProfile, ref FPButtonLedColor Color, GTDataInfo GTData)
        {
            // If RPM RawLimit is enbaled we overrite
            if (false == ButtonProfile.RPM.RevLedModeEnabled)
            {
                return;
            }

            // Strictly greater than: with RawThreshhold 7000, RPM 7000 keeps the current colour
            // and 7001 switches; with the default 0, any positive RPM switches.
            if (GTData.HasRPM && GTData.RPM > ButtonProfile.RPM.RawThreshhold)
            {
                // Replaces whatever the telemetry items chose.
                Color = ButtonProfile.RPM.Color;
            }
        }

        private void SetRPMPercentageColor(FPButtonLed ButtonProfile, ref FPButtonLedColor Color, GTDataInfo GTData)
        {
            // If RPM RawLimit is enbaled we overrite
            if (false == ButtonProfile.RPM.RevLedModeEnabled)
            {
                return;
            }

            // Needs both RPM and MaxRPM; if either is missing the colour is left as it is.
            if (GTData.HasRPM && GTData.HasMaxRPM)
            {
                // The threshold is a share of MaxRPM: 99 percent of 8000 gives 7920, so RPM 7921
                // overrides.
                float PercentageRpm = ( ((float)ButtonProfile.RPM.PrecentageThreshhold) / 100 ) * GTData.MaxRPM;
                if (GTData.RPM > PercentageRpm)
                {
                    Color = ButtonProfile.RPM.Color;
                }
            }
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Returns the assigned constant color
        /// </summary>
        /// <param name="ButtonProfile">Input Profile</param>
        /// <returns>Constant Color from Profile</returns>
        private FPButtonLedColor PrivateGetConstColor(FPButtonLed ButtonProfile)
        {
            // Returns the profile's own object, not a copy.
            return ButtonProfile.ConstantColor;
        }

        /// <summary>
        /// Check of Telemetry shoould override
        /// </summary>
        /// <param name="TelemetryItem">Telemetry Settings to check</param>
        /// <param name="Color">Color to override</param>
        /// <param name="GTData">GRame Telemetry </param>
        private void SetTelemetryColor(FPBButtonTelemetryItem TelemetryItem, ref FPButtonLedColor Color, GTDataInfo GTData)
        {
            // Only the switch sets Override; flag channels reach its default case and are handled
            // by the checks below, which use fixed colours instead of TelemetryItem.LedColor.
            bool Override = false;

            // Check Telemetry. If our item was checked, we implement the color.
            switch (TelemetryItem.Channel)
            {
                case TelmetryChannel.WHEELSPIN:
                    Override = PrivateTelemetryIsWheelSpin(GTData);
                    break;
                case TelmetryChannel.WHEELLOCK:
                    Override = PrivateTelemetryGetWheelLock(GTData);
                    break;
                case TelmetryChannel.ISINPIT:
                    Override = PrivateTelemetryIsInPit(GTData);
                    break;
                case TelmetryChannel.ISPITLIMITERON:
                    Override = PrivateTelemetryIsPitLimiterOn(GTData);
                    break;
                case TelmetryChannel.ISABSINACTION:
                    Override = PrivateTelemetryIsAbsActive(GTData);
                    break;
                case TelmetryChannel.ISTCINACTION:
                    Override = PrivateTelemetryIsTcActive(GTData);
                    break;
                case TelmetryChannel.ISDRSALLOWED:
                    Override = PrivateTelemetryIsDrsAllowed(GTData);
                    break;
                case TelmetryChannel.ISDRSACTIVE:
                    Override = PrivateTelemetryIsDrsInAction(GTData);
                    break;
                case TelmetryChannel.ISP2PAVAILABLE:
                    Override = PrivateTelemetryIsP2PAvailable(GTData);
                    break;
                case TelmetryChannel.ISP2PACTIVE:
                    Override = PrivateTelemetryIsP2PInAction(GTData);
                    break;
                case TelmetryChannel.ISLIGHTSON:
                    Override = PrivateTelemetryIsLightsOn(GTData);
                    break;
                case TelmetryChannel.ISRAINLIGHTS:
                    Override = PrivateTelemetryIsRainLights(GTData);
                    break;
                case TelmetryChannel.ISFLASHINGLIGHTS:
                    Override = PrivateTelemetryIsFlashingLights(GTData);
                    break;
                case TelmetryChannel.ISINDICATORLEFT:
                    Override = PrivateTelemetryIsIndicatorLeft(GTData);
                    break;
                case TelmetryChannel.ISINDICATORRIGHT:
                    Override = PrivateTelemetryIsIndicatorRight(GTData);
                    break;
                case TelmetryChannel.UNINITIALIZED:
                default:
                    break;
            }

            if (Override)
            {
                // The item's configured colour replaces the incoming one; when the channel is
                // inactive, the colour passed in is kept.
                Color = TelemetryItem.LedColor;
            }

            // Implement the flag colors, the first active flag wins
            if (TelemetryItem.Channel == TelmetryChannel.FLAGRED 
                || TelemetryItem.Channel == TelmetryChannel.FLAGSALL)
            {
                // With FLAGSALL the checks run red, yellow, blue, green, white, orange: if yellow
                // and blue are both shown, yellow wins because its return skips the later checks.
                if (PrivateTelemetryFlagRed(GTData))
                {
                    Color = FPButtonLedColor.CreateRedColor();
                    return;
                }
            }

            if (TelemetryItem.Channel == TelmetryChannel.FLAGYELLOW
                || TelemetryItem.Channel == TelmetryChannel.FLAGSALL)
            {
                if (PrivateTelemetryFlagYellow(GTData))
                {
                    Color = FPButtonLedColor.CreateYellowColor();
                    return;
                }
            }

            if (TelemetryItem.Channel == TelmetryChannel.FLAGBLUE
                || TelemetryItem.Channel == TelmetryChannel.FLAGSALL)
            {
                if (PrivateTelemetryFlagBlue(GTData))
                {
                    Color = FPButtonLedColor.CreateBlueColor();
                    return;
                }
            }

            if (TelemetryItem.Channel == TelmetryChannel.FLAGGREEN
                || TelemetryItem.Channel == TelmetryChannel.FLAGSALL)
            {
                if (PrivateTelemetryFlagGreen(GTData))
                {
                    Color = FPButtonLedColor.CreateGreenColor();
                    return;
                }
            }

            if (TelemetryItem.Channel == TelmetryChannel.FLAGWHITE
                || TelemetryItem.Channel == TelmetryChannel.FLAGSALL)
            {
                if (PrivateTelemetryFlagWhite(GTData))
                {
                    Color = FPButtonLedColor.CreateWhiteColor();
                    return;
                }
            }

            if (TelemetryItem.Channel == TelmetryChannel.FLAGORANGE
                || TelemetryItem.Channel == TelmetryChannel.FLAGSALL)
            {
                if (PrivateTelemetryFlagOrange(GTData))
                {
                    Color = FPButtonLedColor.CreateOrangeColor();
                    return;
                }
            }
        }

        /// <summary>
        /// Either of two tests reports spin. The first fires when a rear slip angle times
        /// WheelSpinThreshold exceeds 1: with threshold 10, a slip of 0.11 gives 1.1 &gt; 1.
        /// </summary>
        private bool PrivateTelemetryIsWheelSpin(GTDataInfo GTData)
        {
            // Is SlipAngle reading above a threshhold
            if (GTData.HasWheelSlipAngleFrontLeft
                && GTData.HasWheelSpinThreshold)
            {
                if (GTData.WheelSlipAngleRearLeft * GTData.WheelSpinThreshold > 1.0f
                    || GTData.WheelSlipAngleRearRight * GTData.WheelSpinThreshold > 1.0f)
                {
                    return true;
                }
            }

            // Is angular speed above a threshhold
            if (GTData.HasWheelAngularSpeedFrontLeft
                && GTData.HasWheelSpinThreshold
                && GTData.HasSpeedInKMH)
            {
                double FrontLeftAngular = GTData.WheelAngularSpeedFrontLeft;
                double FrontRightAngular = GTData.WheelAngularSpeedFrontRight;
                double RearLeftAngular = GTData.WheelAngularSpeedRearLeft;
                double RearRightAngular = GTData.WheelAngularSpeedRearRight;
                float Acutal = GTData.SpeedInKMH;
                float Threshhold = GTData.WheelSpinThreshold;

                // Each angular speed is rounded to two decimals and made positive, so a wheel
                // turning backwards counts by its size.
                FrontLeftAngular = Math.Abs(System.Math.Round((float)FrontLeftAngular, 2));
                FrontRightAngular = Math.Abs(System.Math.Round((float)FrontRightAngular, 2));
                RearLeftAngular = Math.Abs(System.Math.Round((float)RearLeftAngular, 2));
                RearRightAngular = Math.Abs(System.Math.Round((float)RearRightAngular, 2));

                // Any wheel more than the threshold above the speed counts: speed 50, threshold 10
                // and rear left 61.234 give 61.23 − 50 = 11.23 > 10.
                if (FrontLeftAngular - Acutal > Threshhold
                    || FrontRightAngular - Acutal > Threshhold
                    || RearLeftAngular - Acutal > Threshhold
                    || RearRightAngular - Acutal > Threshhold)
                {
                    // At 5 km/h or less this test reports no spin, even when a wheel exceeds the
                    // threshold.
                    if (Acutal > 5.0f)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The same product test as the first spin check, on the front wheels with
        /// WheelLockThreshold: threshold 5 fires above a slip of 0.2.
        /// </summary>
        private bool PrivateTelemetryGetWheelLock(GTDataInfo gTData)
        {
            if (gTData.HasWheelSlipAngleFrontLeft
                && gTData.HasWheelLockThreshold)
            {
                if (gTData.WheelSlipAngleFrontLeft * gTData.WheelLockThreshold > 1.0f
                    || gTData.WheelSlipAngleFrontRight * gTData.WheelLockThreshold > 1.0f)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This and the boolean helpers below return true only when the game reports the field and
        /// its value is true; a game that does not provide the field always counts as off.
        /// </summary>
        private bool PrivateTelemetryIsPitLimiterOn(GTDataInfo gTData)
        {
            if (gTData.HasIsPitLimiterOn
                && gTData.IsPitLimiterOn)
            {
                return true;
            }

            return false;
        }

        private bool PrivateTelemetryIsInPit(GTDataInfo gTData)
        {
            if (gTData.HasIsInPit
                && gTData.IsInPit)
            {
                return true;
            }

            return false;
        }

        private bool PrivateTelemetryIsAbsActive(GTDataInfo gTData)
        {
            if (gTData.HasIsAbsActive
                && gTData.IsAbsActive)
            {
                return true;
            }
            return false;
        }

        private bool PrivateTelemetryIsTcActive(GTDataInfo gTData)
        {
            if (gTData.HasIsTcActive
                && gTData.IsTcActive)
            {
                return true;
            }
            return false;
        }

        private bool PrivateTelemetryIsDrsAllowed(GTDataInfo gTData)
        {
            if ( gTData.HasIsDrsAllowed
                && gTData.IsDrsAllowed )
            {
                return true;
            }
            return false;
        }

        private bool PrivateTelemetryIsDrsInAction(GTDataInfo gTData)
        {
            if (gTData.HasIsDrsActive 
                && gTData.IsDrsActive)
            {
                return true;
            }
            return false;
        }

        private bool PrivateTelemetryIsP2PAvailable(GTDataInfo gTData)
        {
            if ( gTData.HasIsP2PAvailable 
                && gTData.IsP2PAvailable)
            {
                return true;
            }
            return false;
        }

        private bool PrivateTelemetryIsP2PInAction(GTDataInfo gTData)
        {
            if (gTData.HasIsP2PActive 
                && gTData.IsP2PActive)
            {
                return true;
            }
            return false;
        }

        private bool PrivateTelemetryIsLightsOn(GTDataInfo gTData)
        {
            if (gTData.HasLightsOn
                && gTData.IsLightsOn)
            {
                return true;
            }
            return false;
        }

        private bool PrivateTelemetryIsRainLights(GTDataInfo gTData)
        {
            if (gTData.HasRainLights
                && gTData.IsRainLights)
            {
                return true;
            }
            return false;
        }

        private bool PrivateTelemetryIsFlashingLights(GTDataInfo gTData)
        {
            if (gTData.HasFlashinglights
                && gTData.IsFlashinglights)
            {
                return true;
            }
            return false;
        }

        private bool PrivateTelemetryIsIndicatorLeft(GTDataInfo gTData)
        {
            if (gTData.HasDirectionLightsLeft
                && gTData.IsDirectionLightsLeft)
            {
                return true;
            }
            return false;
        }

        private bool PrivateTelemetryIsIndicatorRight(GTDataInfo gTData)
        {
            if (gTData.HasDirectionLightsRight
                && gTData.IsDirectionLightsRight)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The flag helpers follow the same rule; SetTelemetryColor calls them in its own fixed
        /// order.
        /// </summary>
        private bool PrivateTelemetryFlagRed(GTDataInfo gTData)
        {
            if (gTData.HasIsFlagRed
                && gTData.IsFlagRed)
            {
                return true;
            }
            return false;
        }

        private bool PrivateTelemetryFlagBlue(GTDataInfo gTData)
        {
            if (gTData.HasIsFlagBlue
                && gTData.IsFlagBlue)
            {
                return true;
            }
            return false;
        }

        private bool PrivateTelemetryFlagGreen(GTDataInfo gTData)
        {
            if (gTData.HasIsFlagGreen
                && gTData.IsFlagGreen)
            {
                return true;
            }
            return false;
        }

        private bool PrivateTelemetryFlagYellow(GTDataInfo gTData)
        {
            if (gTData.HasIsFlagYellow
                && gTData.IsFlagYellow)
            {
                return true;
            }
            return false;
        }

        private bool PrivateTelemetryFlagWhite(GTDataInfo gTData)
        {
            if (gTData.HasIsFlagWhite
                && gTData.IsFlagWhite)
            {
                return true;
            }
            return false;
        }

        private bool PrivateTelemetryFlagOrange(GTDataInfo gTData)
        {
            if (gTData.HasIsFlagOrange
                && gTData.IsFlagOrange)
            {
                return true;
            }
            return false;
        }

        private bool PrivateTelemetryAllFlags(GTDataInfo gTData)
        {
            return PrivateTelemetryFlagBlue(gTData)
                || PrivateTelemetryFlagRed(gTData)
                || PrivateTelemetryFlagYellow(gTData)
                || PrivateTelemetryFlagGreen(gTData)
                || PrivateTelemetryFlagWhite(gTData)
                || PrivateTelemetryFlagOrange(gTData);
        }
        #endregion Private Methods

        #region Private members
        /// <summary>
        /// Set once in the constructor and used for every colour update.
        /// </summary>
        FeatureWorkerButtonLed _ButtonLedWorker;
        /// <summary>
        /// Starts as a new profile, so Tick and the reset handlers have an object before the first
        /// Profile assignment.
        /// </summary>
        FPButtonLedProfile _ButtonLedProfile = new();
        #endregion Private members
    }
}
