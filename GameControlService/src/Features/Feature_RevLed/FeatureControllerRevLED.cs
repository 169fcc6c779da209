/*
 * Turns each telemetry tick into a rev-LED state for one rim or base and hands it to an
 * ILEDWorker. Tick checks the game, telemetry, wheel and profile flags. EvaluateLedState then
 * picks, in priority order, game-specific blanking, pit-lane and pit-limiter strips, the rev-limit
 * flash, and finally a per-LED RPM bar, with on/off durations for blinking. The profile is shared
 * with other threads through a deep-copying property guarded by _SyncMutex, and subscribers are
 * told about changes through ProfileChanged.
 */
using System;
using System.Linq;
using System.Security;

namespace GameControlService.Features.Feature_RevLed
{
    public class FeatureControllerRevLED : FeatureControllerBase
    {
        /// <summary>
        /// Starts with the view model's default profile until a caller assigns one.
        /// </summary>
        private RevLedProfile _RevLedProfile = (PCViewModelRevLed.DefaultProfil());

        private ILEDWorker _RevLedDevice;
        private bool _IsBase = false;

        public delegate void ProfileChangedHandler(RevLedProfile SenderProp);
        /// <summary>
        /// Registered through SyncRevLedProperty and invoked by the RevLedProfile setter with the
        /// assigned profile.
        /// </summary>
        private ProfileChangedHandler ProfileChanged;

        public FeatureControllerRevLED(ILEDWorker RevLedWorker, bool IsBase)
        {
            _IsBase = IsBase;
            _RevLedDevice = RevLedWorker;
        }

        /// <summary>
        /// If any precondition fails, it sends a null state. Otherwise it evaluates the state and
        /// sends a deep copy of the strip, because EvaluateLedState can return strips owned by the
        /// profile.
        /// </summary>
        public void Tick(double deltaTime, double AbsTime)
        {
            bool SetStop = false;
            SetStop = SetStop || !_IsGameRunning;
            SetStop = SetStop || !_IsTelemetryRunning;
            if (_TelemetryData == null)
                SetStop = true;
            SetStop = SetStop || !_IsWheelArrived;
            SetStop = SetStop || !_RevLedProfile.IsEnabled;

            if (!SetStop)
            {
                // The defaults of 1000 ms on and 0 ms off mean steady light unless an interval
                // below overrides them.
                uint OnTime = 1000;
                uint OffTime = 0;
                bool isRevLedFlash = false;
                int Brightness = _RevLedProfile.Brightness;
                LedColorStrip color = this.EvaluateLedState(_RevLedProfile, deltaTime, AbsTime, ref OnTime, ref OffTime, ref isRevLedFlash, ref Brightness);
                SetLeds(color.DeepCopy(), OnTime, OffTime, isRevLedFlash, Brightness);
            }
            else
                StopLeds();
        }

        /// <summary>
        /// Returns a nine-LED strip and may overwrite the on/off durations, the flash flag and the
        /// brightness through the ref parameters. The first matching condition wins, so pit states
        /// take precedence over RPM display.
        /// </summary>
        private LedColorStrip EvaluateLedState(RevLedProfile RevLedProfile, double deltaTime, double AbsTime, ref uint DurationOnTime, ref uint DurationOffTime, ref bool isRelLedFlash, ref int Brightness)
        {
            // This fresh strip is what every blanking path and the no-RPM case return.
            LedColorStrip led_state = new LedColorStrip(9);

            bool IsPitLimiterOn = RevLedProfile.IsPitLimiterEnabled;
            bool IsPitLaneOn = RevLedProfile.IsPitLaneEnabled;
            Brightness = RevLedProfile.Brightness;

            //Game Specific LED Settings
            //DiRT Rally 2.0: RPM Telemetry is not available when not driving the car, e.g. in the service area
            if ((_TelemetryData.Major == 11) && (_TelemetryData.Minor == 1))
                if (_TelemetryData.UnderPlayerControl == 1)
                    return led_state;

            //RFactor,Sebring and Jordan Gp Cirucit have ugly RPM readings in the Pits, led will be turned off, Pit Lane Led still shows
            if (_TelemetryData.Major == 16 && _TelemetryData.Minor == 0)
                return led_state;
            // Returning here also skips the pit checks below for these titles.
            if (_TelemetryData.Major == 17 && _TelemetryData.Minor == 0)
                return led_state;

            //General Ingame Condition
            //Telemetrry API With HasIsInGame Flag: Turn Off Leds other than Pit Leds when not in control away from the refference object e.g. in a car
            if (_TelemetryData.HasIsInGame)
            {
                // The in-game flag is honoured only by telemetry sources that report having it.
                if (!_TelemetryData.IsInGame)
                    return led_state;
            }

            // Each interval is split evenly into on and off time; for example, a 500 ms pit-lane
            // interval gives 250 ms on and 250 ms off. An interval of 0 keeps the steady defaults.
            if (IsPitLaneOn && _TelemetryData.IsInPit == true && _TelemetryData.IsPitLimiterOn == false)
            {
                if (RevLedProfile.PitLaneInterval != 0)
                {
                    (DurationOnTime) = (uint)RevLedProfile.PitLaneInterval / 2;
                    (DurationOffTime) = (uint)RevLedProfile.PitLaneInterval / 2;
                }
                return RevLedProfile.PitLaneColorStrip;
            }
            else if (IsPitLaneOn && IsPitLimiterOn && _TelemetryData.IsPitLimiterOn == true)
            {
                // The pit limiter is engaged and both pit features are enabled. In the pit,
                // limiter colours are shown with its off slots filled from the pit-lane strip.
                // Outside the pit, only the limiter strip is shown.
                var pitLimiterStrip = new LedColorStrip(9);

                if (IsPitLaneOn && _TelemetryData.IsInPit)
                {
                    var limiter = RevLedProfile.PitLimiterColorStrip;
                    var pitlane = RevLedProfile.PitLaneColorStrip;


                    // For example, limiter red at LEDs 0–2 and off elsewhere, with pit-lane blue
                    // everywhere, gives red at 0–2 and blue at 3–8.
                    for (int i = 0; i < 9; i++)
                    {
                        pitLimiterStrip.Colors[i].ColorIndex = limiter.Colors[i].ColorIndex;

                        if (limiter.Colors[i].ColorIndex == (int)PcLedColors.OFF)
                        {
                            pitLimiterStrip.Colors[i].ColorIndex = pitlane.Colors[i].ColorIndex;
                        }

                    }


                }

                if (IsPitLimiterOn && !_TelemetryData.IsInPit)
                {
                    pitLimiterStrip = RevLedProfile.PitLimiterColorStrip;

                }

                if (RevLedProfile.PitLimiterInterval != 0)
                {
                    (DurationOnTime) = (uint)RevLedProfile.PitLimiterInterval / 2;
                    (DurationOffTime) = (uint)RevLedProfile.PitLimiterInterval / 2;
                }

                return pitLimiterStrip;

            }
            else if (!IsPitLaneOn && IsPitLimiterOn && _TelemetryData.IsPitLimiterOn)
            {
                // Only the limiter feature is enabled, so its strip is shown whether or not the
                // car is in the pit.
                if (RevLedProfile.PitLimiterInterval != 0)
                {
                    (DurationOnTime) = (uint)RevLedProfile.PitLimiterInterval / 2;
                    (DurationOffTime) = (uint)RevLedProfile.PitLimiterInterval / 2;
                }
                return RevLedProfile.PitLimiterColorStrip;
            }
            else if(IsPitLaneOn && !IsPitLimiterOn && _TelemetryData.IsInPitLane)
            {
                // This branch tests IsInPitLane rather than IsInPit.
                if (RevLedProfile.PitLaneInterval != 0)
                {
                    (DurationOnTime) = (uint)RevLedProfile.PitLaneInterval / 2;
                    (DurationOffTime) = (uint)RevLedProfile.PitLaneInterval / 2;
                }
                return RevLedProfile.PitLaneColorStrip;
            }
            else if (_TelemetryData.HasRPM && _TelemetryData.HasMaxRPM)
            {
                // Without gear telemetry, gear 0 and the non-per-gear profile are used.
                bool NoGear = true; // Are we in a Game where RPM Profiles by Gear are not possible?
                int iGear = 0;
                if (_TelemetryData.HasiGear)
                {
                    NoGear = false;
                    iGear = _TelemetryData.iGear;
                }
                var rpmProfile = RevLedProfile.RPMGearProfileGet(iGear, (NoGear || !RevLedProfile.IsPerGearMode));

                // When no profile exists for this gear, the non-per-gear profile is used instead.
                if (rpmProfile == null)
                {
                    NoGear = true;
                    rpmProfile = RevLedProfile.RPMGearProfileGet(iGear, NoGear);
                }


                // In percentage mode, flashing starts above a share of MaxRPM; for example, a
                // threshold of 95 with MaxRPM 8000 flashes above 7600 RPM.
                if ((RevLedProfile.IsInRawMode != true) && (_TelemetryData.RPM > ((rpmProfile.RPMFlashPercentageThreshold / 100d) * _TelemetryData.MaxRPM)))
                {
                    if (rpmProfile.PeriodFlashPercentage != 0)
                    {
                        (DurationOnTime) = rpmProfile.PeriodFlashPercentage / 2;
                        (DurationOffTime) = rpmProfile.PeriodFlashPercentage / 2;
                    }

                    // With flash enabled, the flash strip is returned and the flag is set.
                    // Otherwise, the full per-percentage colour strip is shown steadily above the
                    // threshold.
                    if (RevLedProfile.IsFlashEnabled)
                    {
                        isRelLedFlash = true;
                        return RevLedProfile.FlashColorStrip;
                    }
                    else
                        return rpmProfile.ColorPerecentage;
                }
                else if (RevLedProfile.IsInRawMode == true && _TelemetryData.RPM > rpmProfile.RPMFlashRawThreshold)
                {
                    // Raw mode compares RPM directly against absolute thresholds instead of a
                    // share of MaxRPM.
                    if (rpmProfile.PeriodFlashRaw != 0)
                    {
                        (DurationOnTime) = rpmProfile.PeriodFlashRaw / 2;
                        (DurationOffTime) = rpmProfile.PeriodFlashRaw / 2;
                    }

                    if (RevLedProfile.IsFlashEnabled)
                    {
                        isRelLedFlash = true;
                        return RevLedProfile.FlashColorStrip;
                    }
                    else
                        return rpmProfile.ColorRaw;

                }
                else
                {

                    // Below the flash threshold, each LED lights independently when RPM passes its
                    // own threshold. For example, a 60% threshold with MaxRPM 8000 lights that LED
                    // above 4800 RPM. LEDs under their threshold keep the fresh strip's default.
                    foreach (int LedIndex in Enumerable.Range(0, 9))
                    {
                        if ((RevLedProfile.IsInRawMode != true) && (_TelemetryData.RPM > (rpmProfile.RPMPercentageThreshold[LedIndex] / 100d) * _TelemetryData.MaxRPM))
                            led_state.LedColorSet(LedIndex, rpmProfile.ColorPerecentage.LedColorGet(LedIndex));
                        else if (RevLedProfile.IsInRawMode == true && rpmProfile.RPMRawThreshold[LedIndex] < _TelemetryData.RPM)
                            led_state.LedColorSet(LedIndex, rpmProfile.ColorRaw.LedColorGet(LedIndex));
                    }

                    return led_state;
                }
            }

            // Reached when RPM or MaxRPM telemetry is missing.
            return led_state;

        }

        private void SetLeds(LedColorStrip Color, uint DurationOn, uint DurationOff, bool IsRevLedFlash, int brightness = 100)
        {
            _RevLedDevice.SetLedState(new LedState(Color, DurationOn, DurationOff, IsRevLedFlash, brightness));
        }

        /// <summary>
        /// Passes null instead of a state, which is how Tick signals that any of its preconditions
        /// failed.
        /// </summary>
        private void StopLeds()
        {
            _RevLedDevice.SetLedState(null);
        }

        #region Synchronized Access To Properties

        public RevLedProfile RevLedProfile
        {
            get
            {
                // The getter returns a deep copy, so callers cannot change the stored profile.
                return _RevLedProfile.DeepCopy();
            }
            set
            {
                _SyncMutex.WaitOne();
                // The setter stores a copy, so later changes to the caller's object do not reach
                // the controller.
                _RevLedProfile = value.DeepCopy();
                _SyncMutex.ReleaseMutex();

                // Subscribers run after the mutex is released, and they receive the caller's
                // object rather than the stored copy.
                if (ProfileChanged != null)
                    ProfileChanged(value);
            }
        }


        /// <summary>
        /// Copying the profile and subscribing under the same mutex hold means no setter can store
        /// a new profile between the two steps.
        /// </summary>
        public void SyncRevLedProperty(ref RevLedProfile CurrentProperty,
                                    FeatureControllerRevLED.ProfileChangedHandler PropertiyHandler)
        {
            _SyncMutex.WaitOne();
            CurrentProperty = _RevLedProfile.DeepCopy();
            ProfileChanged += PropertiyHandler;
            _SyncMutex.ReleaseMutex();
        }

        #endregion
    }


}
