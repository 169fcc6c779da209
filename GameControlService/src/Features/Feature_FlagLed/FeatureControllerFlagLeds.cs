/*
 * Turns live telemetry into one LED colour strip plus blink timing for the wheel's flag LEDs, and
 * hands it to an ILEDWorker. Tick first decides whether anything may show at all. If it may,
 * EvaluateLedState runs a fixed chain of setters that share one strip and one pair of on/off
 * durations passed by ref, and the last setter whose condition holds wins. The profile lives in a
 * single field that the property setter and SyncFlagLedProperty replace or read under _SyncMutex.
 * Every tick also publishes the first non-zero colour index to
 * FeatureControllerITMMobile.LiveTelemetry.
 */
using System;
using System.Runtime;

namespace GameControlService.Features.Feature_FlagLed
{
    /// <summary>
    /// Game, telemetry and wheel state, plus _SyncMutex, are inherited from FeatureControllerBase
    /// and only read here. The LEDs change only when Tick runs or when a pit setter clears them
    /// during an evaluation.
    /// </summary>
    public class FeatureControllerFlagLeds:FeatureControllerBase
    {
        /// <summary>
        /// Handlers receive the profile instance that was passed to the FlagLedsPropertys setter,
        /// not the one stored in _FlagLedProfile.
        /// </summary>
        public delegate void PropertiesChangedHandler(FlagLedsProfile SenderProp);
        /// <summary>
        /// This is a multicast delegate and handlers are only ever added with +=, so registering
        /// the same handler twice makes it run twice per change.
        /// </summary>
        private PropertiesChangedHandler PropertyChanged = null;
        #region Variables   
        /// <summary>
        /// Every LED write goes through this worker, and SetLedState(null) is what StopLeds sends.
        /// </summary>
        private ILEDWorker _FlagLedDevice = null;
        /// <summary>
        /// It starts as a default profile so that Tick can read IsEnabled and Brightness before any
        /// profile is assigned. The setter replaces this reference rather than changing the object.
        /// </summary>
        private FlagLedsProfile _FlagLedProfile = new FlagLedsProfile();

        #endregion
        #region Constructor
        /// <summary>
        /// The worker is kept for the object's lifetime and is not checked, so a null worker throws
        /// NullReferenceException at the first SetLedState call.
        /// </summary>
        public FeatureControllerFlagLeds(ILEDWorker FlagLedWorker) :base()
        {
            this._FlagLedDevice = FlagLedWorker;
        }
      

        #endregion

        /// <summary>
        /// Hands the caller the current profile and subscribes its handler in one step under
        /// _SyncMutex, so a setter call cannot land between the snapshot and the subscription and
        /// be missed. CurrentProperty receives what DeepCopy returns, not the stored instance.
        /// </summary>
        public void SyncFlagLedProperty(ref FlagLedsProfile CurrentProperty, PropertiesChangedHandler PropertiyHandler)
        {

            this._SyncMutex.WaitOne();
            CurrentProperty = this._FlagLedProfile.DeepCopy();
            this.PropertyChanged += PropertiyHandler;
            this._SyncMutex.ReleaseMutex();
        }

        /// <summary>
        /// deltaTime and AbsTime are only passed on to EvaluateLedState, which does not read them.
        /// </summary>
        public void Tick(double deltaTime,double AbsTime)
        {

            // NoPlay gathers every reason to show nothing: the game or telemetry is not running,
            // there is no telemetry sample, or the profile is switched off.
            Boolean NoPlay = !this._IsGameRunning || !this._IsTelemetryRunning;

            if (this._TelemetryData == null)
            {
                NoPlay = true;
            }
            if (!_FlagLedProfile.IsEnabled)
            {
                NoPlay = true;
            }
         
            // These defaults apply when no setter sets an interval: 1000 on and 0 off, so there is
            // no off phase. A setter with Interval 800 replaces both with 400.
            uint DurationOn = 1000;
            uint DurationOff = 0;
            // EvaluateLedState is skipped when NoPlay is set, so it never receives null telemetry
            // from here.
            LedColorStrip _CurrentColorStrip = (NoPlay == true ?null: this.EvaluateLedState(
                      this._FlagLedProfile,
                      this._TelemetryData,
                      deltaTime,
                      AbsTime, ref DurationOn, ref DurationOff));

            // This is published on every tick, before the wheel check. The mobile view therefore
            // gets 0 when NoPlay is set, and still gets the real index when no wheel has arrived.
            FeatureControllerITMMobile.LiveTelemetry.FlagLeds = FlagColorIndex(_CurrentColorStrip);
            
            if (NoPlay)
            {
                StopLeds();
            }
            else
            {

                // While _IsWheelArrived is false the worker is sent null on every tick, the same
                // as in the NoPlay case.
                if (this._IsWheelArrived)
                {
                    // A null strip from EvaluateLedState, for example before the player is in
                    // game, reaches SetLeds and is sent as null, the same as StopLeds.
                    this.SetLeds(_CurrentColorStrip, DurationOn, DurationOff,this._FlagLedProfile.Brightness);

                }
                else
                {
                    StopLeds();
                }
               
            }
        }

        /// <summary>
        /// Reduces a strip to one number: the first non-zero ColorIndex in segment order, skipping
        /// null entries. For example, indices 0,0,3,5,0,0 give 3, while a null strip, null Colors
        /// or all zeros give 0.
        /// </summary>
        static public int FlagColorIndex(LedColorStrip ColorStrip)
        {
            var Result = 0;

            if (ColorStrip == null) return Result;
            if (ColorStrip.Colors == null) return Result;
            foreach(var Color in ColorStrip.Colors)
            {
                if(Color == null) continue;
                if (Color.ColorIndex != (int)PcLedColors.OFF)
                {
                    Result = Color.ColorIndex;
                    break;
                }
            }

            return Result;


        }
        /// <summary>
        /// The durations and brightness are packed into a LedState only when a strip exists. The
        /// default values match Tick's starting durations.
        /// </summary>
        private void SetLeds(LedColorStrip ColorStrip, uint DurationOn = 1000, uint DurationOff = 0,int brightness= 100)
        {
            if (ColorStrip == null)
            {
                this._FlagLedDevice.SetLedState(null);
            }
            else
            {
                this._FlagLedDevice.SetLedState(new LedState(ColorStrip, DurationOn, DurationOff,false,brightness));
            }
        
        }

        private void StopLeds()
        {
         
            this._FlagLedDevice.SetLedState(null);
        }

        /// <summary>
        /// Builds the strip in a fixed priority order. Each setter may overwrite the strip and the
        /// durations, so later calls win. From lowest to highest priority: pit, pit limiter, wheel
        /// lock, wheel spin, ABS, TC, DRS allowed, DRS active, P2P available, P2P active, lights
        /// on, rain lights, flashing lights, left and right direction lights, then the flags white,
        /// green, blue, yellow, red and orange. Reordering these calls changes which indication
        /// shows when several apply at once.
        /// </summary>
        private LedColorStrip EvaluateLedState(
          FlagLedsProfile FlagLedSettings, 
          GTDataInfo Telemetry,
          double deltaTime,
          double AbsTime,
          ref uint DurationOnTime,ref uint DurationOffTime)
        {
            // The null check is on the field, while the setters read FlagLedSettings. Tick passes
            // the field itself, so both refer to the same object.
            if (this._FlagLedProfile == null)
            {
                return null;
            }

            LedColorStrip _ColorStrip = null;
           
            if (Telemetry == null)
            {
                return null;
            }
            // Telemetry that cannot report IsInGame is treated the same as not being in game, so
            // nothing shows.
            if(!Telemetry.HasIsInGame)
            {
                return null;
            }
            if (!Telemetry.IsInGame) // grid bis Player im Play ist
            {
                return null;
            }


            // The durations are shared across setters and are overwritten only by a setter with a
            // non-zero Interval. For example, being in the pit with Interval 600 sets 300/300; if
            // ABS then takes over the colour, the strip is the ABS strip but it still blinks
            // 300/300.
            this.InPitSet(ref _ColorStrip,FlagLedSettings,Telemetry, ref DurationOnTime, ref DurationOffTime);
            // Runs after InPitSet and evaluates the pit case again on its own terms, so its result
            // replaces InPitSet's whenever one of its branches matches.
            this.PitLimiterSet(ref _ColorStrip, FlagLedSettings, Telemetry, ref DurationOnTime, ref DurationOffTime);
            
            // Wheel lock runs before wheel spin, so spin wins when both are detected. Each of them
            // writes Color only when at least one side is detected.
            this.WheelLockSet(ref _ColorStrip,FlagLedSettings, Telemetry);
            this.WheelSpinSet(ref _ColorStrip, FlagLedSettings, Telemetry);
            this.ABSActiveSet(ref _ColorStrip, FlagLedSettings, Telemetry);
            this.TCActiveSet(ref _ColorStrip, FlagLedSettings, Telemetry);
            this.DRSAllowedSet(ref _ColorStrip, FlagLedSettings, Telemetry);
            this.DRSActiveSet(ref _ColorStrip, FlagLedSettings, Telemetry);
            this.P2PAvailableSet(ref _ColorStrip, FlagLedSettings, Telemetry);
            this.P2PActiveSet(ref _ColorStrip, FlagLedSettings, Telemetry);
            this.LightsOnSet(ref _ColorStrip, FlagLedSettings, Telemetry, ref DurationOnTime, ref DurationOffTime);
            this.RainLightsSet(ref _ColorStrip, FlagLedSettings, Telemetry, ref DurationOnTime, ref DurationOffTime);
            this.FlashinglightsSet(ref _ColorStrip, FlagLedSettings, Telemetry, ref DurationOnTime, ref DurationOffTime);
            this.DirectionLightsLeftSet(ref _ColorStrip, FlagLedSettings, Telemetry, ref DurationOnTime, ref DurationOffTime);
            this.DirectionLightsRightSet(ref _ColorStrip, FlagLedSettings, Telemetry, ref DurationOnTime, ref DurationOffTime);
            this.IsFlagWhiteSet(ref _ColorStrip, FlagLedSettings, Telemetry, ref DurationOnTime, ref DurationOffTime);
            this.IsFlagGreenSet(ref _ColorStrip, FlagLedSettings, Telemetry, ref DurationOnTime, ref DurationOffTime);
            this.IsFlagBlueSet(ref _ColorStrip, FlagLedSettings, Telemetry, ref DurationOnTime, ref DurationOffTime);
            this.IsFlagYellowSet(ref _ColorStrip, FlagLedSettings, Telemetry, ref DurationOnTime, ref DurationOffTime);
            this.IsFlagRedSet(ref _ColorStrip, FlagLedSettings, Telemetry, ref DurationOnTime, ref DurationOffTime);
            this.IsFlagOrangeSet(ref _ColorStrip, FlagLedSettings, Telemetry, ref DurationOnTime, ref DurationOffTime);
            
            return _ColorStrip;

          
        }

        /// <summary>
        /// All flag setters share this shape. They skip when the telemetry lacks the field or the
        /// profile entry is inactive; otherwise they take the entry's strip and, with a non-zero
        /// Interval, split it evenly. Interval 1000 gives 500 on and 500 off, and integer division
        /// drops the remainder, so 999 gives 499 each. An Interval of 0 keeps whatever durations
        /// earlier setters left.
        /// </summary>
        private void IsFlagRedSet(ref LedColorStrip Color, FlagLedsProfile FlagLedSettings, GTDataInfo Telemetry,ref uint DurationOnTime,ref uint DurationOffTime)
        {
            if (!Telemetry.HasIsFlagRed) return;

            if (!FlagLedSettings.IsFlagRed.IsActive) return;

            if (Telemetry.IsFlagRed)
            {
                Color = FlagLedSettings.IsFlagRed.ColorStrip;
                if (FlagLedSettings.IsFlagRed.Interval != 0)
                {
                    DurationOnTime = (uint)FlagLedSettings.IsFlagRed.Interval / 2;
                    DurationOffTime = (uint)FlagLedSettings.IsFlagRed.Interval / 2;

                }
            }
        }
        /// <summary>
        /// This is called last in EvaluateLedState, so an active orange flag overrides every other
        /// indication, including red.
        /// </summary>
        private void IsFlagOrangeSet(ref LedColorStrip Color, FlagLedsProfile FlagLedSettings, GTDataInfo Telemetry ,ref uint DurationOnTime,ref uint DurationOffTime)
        {
            if (!Telemetry.HasIsFlagOrange) return;

            if (!FlagLedSettings.IsFlagOrange.IsActive) return;

            if (Telemetry.IsFlagOrange)
            {
                Color = FlagLedSettings.IsFlagOrange.ColorStrip;
                if (FlagLedSettings.IsFlagOrange.Interval != 0)
                {
                    DurationOnTime = (uint)FlagLedSettings.IsFlagOrange.Interval / 2;
                    DurationOffTime = (uint)FlagLedSettings.IsFlagOrange.Interval / 2;

                }
            }
        }
        /// <summary>
        /// Yellow is overridden only by red and orange in the call order.
        /// </summary>
        private void IsFlagYellowSet(
            ref LedColorStrip Color, FlagLedsProfile FlagLedSettings, GTDataInfo Telemetry,
            ref uint DurationOnTime,ref uint DurationOffTime)
        {
            if (!Telemetry.HasIsFlagYellow) return;

            if (!FlagLedSettings.IsFlagYellow.IsActive) return;

            if (Telemetry.IsFlagYellow)
            {
                Color = FlagLedSettings.IsFlagYellow.ColorStrip;
                if (FlagLedSettings.IsFlagYellow.Interval != 0)
                {
                    DurationOnTime = (uint)FlagLedSettings.IsFlagYellow.Interval / 2;
                    DurationOffTime = (uint)FlagLedSettings.IsFlagYellow.Interval / 2;

                }
            }
        }
        /// <summary>
        /// Blue ranks below yellow, red and orange, and above green and white.
        /// </summary>
        private void IsFlagBlueSet(ref LedColorStrip Color, FlagLedsProfile FlagLedSettings, GTDataInfo Telemetry,
        ref uint DurationOnTime,ref uint DurationOffTime)
        {
            if (!Telemetry.HasIsFlagBlue) return;

            if (!FlagLedSettings.IsFlagBlue.IsActive) return;

            if (Telemetry.IsFlagBlue)
            {
                Color = FlagLedSettings.IsFlagBlue.ColorStrip;
                if (FlagLedSettings.IsFlagBlue.Interval != 0)
                {
                    DurationOnTime = (uint)FlagLedSettings.IsFlagBlue.Interval / 2;
                    DurationOffTime = (uint)FlagLedSettings.IsFlagBlue.Interval / 2;

                }
            }
        }
        /// <summary>
        /// Among the flags, green outranks only white. Every flag still outranks the lights, driver
        /// aids, wheel and pit indications.
        /// </summary>
        private void IsFlagGreenSet(ref LedColorStrip Color, FlagLedsProfile FlagLedSettings, GTDataInfo Telemetry,
        ref uint DurationOnTime,ref uint DurationOffTime)
        {
            if (!Telemetry.HasIsFlagGreen) return;

            if (!FlagLedSettings.IsFlagGreen.IsActive) return;

            if (Telemetry.IsFlagGreen)
            {
                Color = FlagLedSettings.IsFlagGreen.ColorStrip;
                if (FlagLedSettings.IsFlagGreen.Interval != 0)
                {
                    DurationOnTime = (uint)FlagLedSettings.IsFlagGreen.Interval / 2;
                    DurationOffTime = (uint)FlagLedSettings.IsFlagGreen.Interval / 2;

                }
            }
        }

        /// <summary>
        /// White is the first flag setter called, so it is the lowest-priority flag.
        /// </summary>
        private void IsFlagWhiteSet(
            ref LedColorStrip Color, FlagLedsProfile FlagLedSettings, GTDataInfo Telemetry,ref uint DurationOnTime,ref uint DurationOffTime
            )
        {
            if (!Telemetry.HasIsFlagWhite) return;

            if (!FlagLedSettings.IsFlagWhite.IsActive) return;

            if (Telemetry.IsFlagWhite)
            {
                Color = FlagLedSettings.IsFlagWhite.ColorStrip;
                if (FlagLedSettings.IsFlagWhite.Interval != 0)
                {
                    DurationOnTime = (uint)FlagLedSettings.IsFlagWhite.Interval / 2;
                    DurationOffTime = (uint)FlagLedSettings.IsFlagWhite.Interval / 2;
                }
            }
        }
        /// <summary>
        /// Setters without duration parameters change only the colour. A blink timing set earlier,
        /// for example by the pit setters, still applies to their strip.
        /// </summary>
        private void DRSActiveSet(ref LedColorStrip Color, FlagLedsProfile FlagLedSettings, GTDataInfo Telemetry)
        {
            if (!Telemetry.HasIsDrsActive) return;

            if (!FlagLedSettings.IsDrsInAction.IsActive) return;

            if (Telemetry.IsDrsActive)
            {
                Color = FlagLedSettings.IsDrsInAction.ColorStrip;

            }
        }

        /// <summary>
        /// This runs before DRSActiveSet, so when telemetry reports DRS as both allowed and active,
        /// the active strip is the one kept.
        /// </summary>
        private void DRSAllowedSet(ref LedColorStrip Color, FlagLedsProfile FlagLedSettings, GTDataInfo Telemetry)
        {
            if (!Telemetry.HasIsDrsAllowed) return;

            if (!FlagLedSettings.IsDrsAllowed.IsActive) return;

            if (Telemetry.IsDrsAllowed)
            {
                Color = FlagLedSettings.IsDrsAllowed.ColorStrip;

            }
        }

        /// <summary>
        /// Unlike the flag setters, this consults no Has flag, so the profile strip is applied
        /// whenever the entry is active and IsP2PAvailable is true.
        /// </summary>
        private void P2PAvailableSet(ref LedColorStrip Color, FlagLedsProfile FlagLedSettings, GTDataInfo Telemetry)
        {
            if (!FlagLedSettings.IsP2PAvailable.IsActive) return;

            if (Telemetry.IsP2PAvailable)
            {
                Color = FlagLedSettings.IsP2PAvailable.ColorStrip;

            }
        }
        /// <summary>
        /// It has the same form as P2PAvailableSet and is called after it, so
        /// push-to-pass active outranks available.
        /// </summary>
        private void P2PActiveSet(ref LedColorStrip Color, FlagLedsProfile FlagLedSettings, GTDataInfo Telemetry)
        {
         
            if (!FlagLedSettings.IsP2PActive.IsActive) return;

            if (Telemetry.IsP2PActive)
            {
                Color = FlagLedSettings.IsP2PActive.ColorStrip;

            }
        }

        /// <summary>
        /// Rain lights replace the plain lights strip because LightsOnSet runs first. Their
        /// Interval, if non-zero, replaces the lights timing as well.
        /// </summary>
        private void RainLightsSet(ref LedColorStrip Color, FlagLedsProfile FlagLedSettings, GTDataInfo Telemetry, 
            ref uint DurationOnTime,ref uint DurationOffTime)
        {
            if (!Telemetry.HasRainLights) return;

            if (!FlagLedSettings.IsRainLights.IsActive) return;

            if (Telemetry.IsRainLights)
            {
                Color = FlagLedSettings.IsRainLights.ColorStrip;
                if (FlagLedSettings.IsRainLights.Interval != 0)
                {
                    DurationOnTime = (uint)FlagLedSettings.IsRainLights.Interval / 2;
                    DurationOffTime = (uint)FlagLedSettings.IsRainLights.Interval / 2;
                }
            }
        }
        /// <summary>
        /// Flashing lights run after rain lights and before the direction lights, and they follow
        /// the usual Has, IsActive and Interval rules.
        /// </summary>
        private void FlashinglightsSet(ref LedColorStrip Color, FlagLedsProfile FlagLedSettings, GTDataInfo Telemetry,
            ref uint DurationOnTime,ref uint DurationOffTime)
        {
            if (!Telemetry.HasFlashinglights) return;

            if (!FlagLedSettings.IsFlashinglights.IsActive) return;

            if (Telemetry.IsFlashinglights)
            {
                Color = FlagLedSettings.IsFlashinglights.ColorStrip;
                if (FlagLedSettings.IsFlashinglights.Interval != 0)
                {
                    DurationOnTime = (uint)FlagLedSettings.IsFlashinglights.Interval / 2;
                    DurationOffTime = (uint)FlagLedSettings.IsFlashinglights.Interval / 2;
                }
            }
        }
        /// <summary>
        /// This is the first light setter called, so every other light indication overrides it.
        /// </summary>
        private void LightsOnSet(ref LedColorStrip Color, FlagLedsProfile FlagLedSettings, GTDataInfo Telemetry,
            ref uint DurationOnTime,ref uint DurationOffTime)
        {
            if (!Telemetry.HasLightsOn) return;

            if (!FlagLedSettings.IsLightsOn.IsActive) return;

            if (Telemetry.IsLightsOn)
            {
                Color = FlagLedSettings.IsLightsOn.ColorStrip;
                if (FlagLedSettings.IsLightsOn.Interval != 0)
                {
                    DurationOnTime = (uint)FlagLedSettings.IsLightsOn.Interval / 2;
                    DurationOffTime = (uint)FlagLedSettings.IsLightsOn.Interval / 2;
                }
            }
        }

        /// <summary>
        /// There is no Has check here, so only the profile entry's IsActive and
        /// IsDirectionLightsLeft decide.
        /// </summary>
        private void DirectionLightsLeftSet(ref LedColorStrip Color, FlagLedsProfile FlagLedSettings, GTDataInfo Telemetry,
            ref uint DurationOnTime, ref uint DurationOffTime)
        {
            if (!FlagLedSettings.IsDirectionLightsLeft.IsActive) return;

            if (Telemetry.IsDirectionLightsLeft)
            {
                Color = FlagLedSettings.IsDirectionLightsLeft.ColorStrip;
                if (FlagLedSettings.IsDirectionLightsLeft.Interval != 0)
                {
                    DurationOnTime = (uint)FlagLedSettings.IsDirectionLightsLeft.Interval / 2;
                    DurationOffTime = (uint)FlagLedSettings.IsDirectionLightsLeft.Interval / 2;
                }
            }
        }
        /// <summary>
        /// Runs after the left indicator, so if both sides report true, the right strip and its
        /// timing are the ones kept.
        /// </summary>
        private void DirectionLightsRightSet(ref LedColorStrip Color, FlagLedsProfile FlagLedSettings, GTDataInfo Telemetry,
            ref uint DurationOnTime,ref uint DurationOffTime)
        {
            if (!FlagLedSettings.IsDirectionLightsRight.IsActive) return;

            if (Telemetry.IsDirectionLightsRight)
            {
                Color = FlagLedSettings.IsDirectionLightsRight.ColorStrip;
                if (FlagLedSettings.IsDirectionLightsRight.Interval != 0)
                {
                    DurationOnTime = (uint)FlagLedSettings.IsDirectionLightsRight.Interval / 2;
                    DurationOffTime = (uint)FlagLedSettings.IsDirectionLightsRight.Interval / 2;
                }
            }
        }
        /// <summary>
        /// Collects one strip per side into locals, then writes Color only when at least one side
        /// spins. Both sides are merged, a single side uses its own strip, and no spin leaves Color
        /// as the earlier setters left it.
        /// </summary>
        private void WheelSpinSet(ref LedColorStrip Color, FlagLedsProfile FlagLedSettings, GTDataInfo Telemetry)
        {

            if (!Telemetry.SupportWheelSpin()) return;

            if (!FlagLedSettings.WheelSpin.IsActive) return;

            LedColorStrip _LeftWheelColorStrip = null;
            LedColorStrip _RightWheelColorStrip = null;

            this.WheelSpinLeftSet(ref _LeftWheelColorStrip, FlagLedSettings, Telemetry);
            this.WheelSpinRightSet(ref _RightWheelColorStrip, FlagLedSettings, Telemetry);
            
            if ((_LeftWheelColorStrip == null) && (_RightWheelColorStrip == null)) return;

            if ((_LeftWheelColorStrip != null) && (_RightWheelColorStrip != null))
            {
                Color = LedColorStrip.Merge(_LeftWheelColorStrip, _RightWheelColorStrip);
            }
            else if(_LeftWheelColorStrip != null)
            {
                Color = _LeftWheelColorStrip;
            }
            else
            {
                Color = _RightWheelColorStrip;
            }


        }
        /// <summary>
        /// The left strip merges the profile strip with a fresh six-segment strip, with the profile
        /// strip as the first argument. The right side passes them in the opposite order, and that
        /// order is the only difference between the two methods.
        /// </summary>
        private void WheelSpinLeftSet(ref LedColorStrip Color, FlagLedsProfile FlagLedSettings, GTDataInfo Telemetry)
        {
            if (!Telemetry.SupportWheelSpin()) return;

            // IsActive is read from the field rather than from FlagLedSettings; the two are the
            // same object when called through EvaluateLedState.
            if (!this._FlagLedProfile.WheelSpin.IsActive) return;

            if (Telemetry.IsWheelSpinningLeft(5))
            {

                Color = LedColorStrip.Merge(FlagLedSettings.WheelSpin.ColorStrip, new LedColorStrip(6));

              

            }

        }

        private void WheelSpinRightSet(ref LedColorStrip Color, FlagLedsProfile FlagLedSettings, GTDataInfo Telemetry)
        {
            if (!Telemetry.SupportWheelSpin()) return;

            if (!this._FlagLedProfile.WheelSpin.IsActive) return;

            if (Telemetry.IsWheelSpinningRight(5))
            {
                Color = LedColorStrip.Merge( new LedColorStrip(6),FlagLedSettings.WheelSpin.ColorStrip);



            }
        }

        /// <summary>
        /// Uses the same combining rule as WheelSpinSet. It runs first, so a detected spin replaces
        /// a detected lock.
        /// </summary>
        private void WheelLockSet(ref LedColorStrip Color, FlagLedsProfile FlagLedSettings, GTDataInfo Telemetry)
        {
            if (!Telemetry.SupportWheelLock()) return;

            if (!this._FlagLedProfile.WheelLock.IsActive) return;

            LedColorStrip _LeftWheelColorStrip = null;
            LedColorStrip _RightWheelColorStrip = null;

            this.WheelLockLeftSet(ref _LeftWheelColorStrip, FlagLedSettings, Telemetry);
            this.WheelLockRightSet(ref _RightWheelColorStrip, FlagLedSettings, Telemetry);
            
            if ((_LeftWheelColorStrip == null) && (_RightWheelColorStrip == null)) return;

            if((_LeftWheelColorStrip != null)&&(_RightWheelColorStrip != null))
            {
                Color = LedColorStrip.Merge(_LeftWheelColorStrip, _RightWheelColorStrip);

            }else if(_LeftWheelColorStrip != null)
            {
                Color = _LeftWheelColorStrip;
            }
            else
            {
                Color = _RightWheelColorStrip;
            }

        }

        private void WheelLockLeftSet(ref LedColorStrip Color, FlagLedsProfile FlagLedSettings, GTDataInfo Telemetry)
        {
            if (!Telemetry.SupportWheelLock()) return;

            if (!this._FlagLedProfile.WheelLock.IsActive) return;
            // Uses the game's own threshold when telemetry reports one, otherwise 0.7.
            // WheelLockRightSet repeats the same choice, so any change must be made in both
            // places.
            double WheelLockThreshole = 0;
            if (!Telemetry.HasWheelLockThreshold) WheelLockThreshole = 0.7;
            else
            {
                WheelLockThreshole = Telemetry.WheelLockThreshold;
            }

            if (Telemetry.IsWheelLockLeft(10,0,WheelLockThreshole))
            {
                Color = LedColorStrip.Merge(FlagLedSettings.WheelLock.ColorStrip, new LedColorStrip(6));
            }

        }
        private void WheelLockRightSet(ref LedColorStrip Color, FlagLedsProfile FlagLedSettings, GTDataInfo Telemetry)
        {
            if (!Telemetry.SupportWheelLock()) return;

            if (!this._FlagLedProfile.WheelLock.IsActive) return;

            double WheelLockThreshole = 0;
            if (!Telemetry.HasWheelLockThreshold) WheelLockThreshole = 0.7;
            else
            {
                WheelLockThreshole = Telemetry.WheelLockThreshold;
            }

            if (Telemetry.IsWheelLockRight(10, 0, WheelLockThreshole))
            {
                // The right side passes the blank strip first, mirroring WheelLockLeftSet.
                Color = LedColorStrip.Merge( new LedColorStrip(6),FlagLedSettings.WheelLock.ColorStrip);
            }
        }


        /// <summary>
        /// Called after ABSActiveSet, so TC wins when both driver aids act in the same sample.
        /// </summary>
        private void TCActiveSet(ref LedColorStrip Color, FlagLedsProfile FlagLedSettings, GTDataInfo Telemetry)
        {
            if (!Telemetry.HasIsTcActive) return;

            if (!FlagLedSettings.IsTCInAction.IsActive) return;

            if (Telemetry.IsTcActive)
            {
                Color = FlagLedSettings.IsTCInAction.ColorStrip;

            }
        }

        /// <summary>
        /// ABS ranks just above wheel spin and below every other aid, light and flag.
        /// </summary>
        private void ABSActiveSet(ref LedColorStrip Color, FlagLedsProfile FlagLedSettings, GTDataInfo Telemetry)
        {
            if (!Telemetry.HasIsAbsActive) return;
            if (!FlagLedSettings.IsAbsInAction.IsActive) return;

            if (Telemetry.IsAbsActive)
            {
                Color = FlagLedSettings.IsAbsInAction.ColorStrip;

            }
        }

        /// <summary>
        /// Three cases are chosen by Telemetry.Major and Minor. For 11.1 the Has and IsActive
        /// checks are skipped. For Major 4 the pit strip shows only while the limiter is off. In
        /// every other case it shows whenever IsInPit is true.
        /// </summary>
        private void InPitSet(ref LedColorStrip Color, FlagLedsProfile FlagLedSettings, GTDataInfo Telemetry,
            ref uint DurationOnTime,ref uint DurationOffTime)
        {
            if((Telemetry.Major == 11)&&(Telemetry.Minor == 1))
            {
                //Bei ACC V1.95 wird die Boxengasse vom DTM2014 nicht richtig übertragen, daher schalten wir bei Schalenstatus nicht auf AllowPitLimiter
                //das reicht Wohl völlig aus, da sonst auch nur im Pitlane und mit UnderPlayerControl
                if(Telemetry.UnderPlayerControl == 1) //Wenn Ausserhalb des Playermodus dann keine Pitlane notification
                {
                     
                    // Writes null to the device directly and returns with Color unchanged. Tick's
                    // later SetLeds in the same tick still sends whatever the remaining setters
                    // produce.
                    this._FlagLedDevice.SetLedState(null);
                    return;
                }
                else
                {
                    if(Telemetry.IsInPit)
                    {
                        Color = FlagLedSettings.IsInPit.ColorStrip;
                        if(FlagLedSettings.IsInPit.Interval != 0)
                        {
                            DurationOnTime = (uint)FlagLedSettings.IsInPit.Interval / 2;
                            DurationOffTime = (uint)FlagLedSettings.IsInPit.Interval / 2;

                        }
                    }
                }
            }
            else
            {

                if (!Telemetry.HasIsInPit) return;

                if (!FlagLedSettings.IsInPit.IsActive) return;

                

                // Under Major 4, the limiter-on case in the pit is left entirely to PitLimiterSet.
                if (Telemetry.Major == 4)
                {
                    if (Telemetry.IsInPit && !Telemetry.IsPitLimiterOn)
                    {
                        Color = FlagLedSettings.IsInPit.ColorStrip;
                        if (FlagLedSettings.IsInPit.Interval != 0)
                        {
                            DurationOnTime = (uint)FlagLedSettings.IsInPit.Interval / 2;
                            DurationOffTime = (uint)FlagLedSettings.IsInPit.Interval / 2;

                        }
                    }


                }
                else
                {
                    if (Telemetry.IsInPit)
                    {
                        Color = FlagLedSettings.IsInPit.ColorStrip;
                        if (FlagLedSettings.IsInPit.Interval != 0)
                        {
                            DurationOnTime = (uint)FlagLedSettings.IsInPit.Interval / 2;
                            DurationOffTime = (uint)FlagLedSettings.IsInPit.Interval / 2;

                        }
                    }



                }
            }
        }

        /// <summary>
        /// Has three branches. In the pit with the limiter off, it shows the pit strip. With the
        /// limiter on and both profile entries active, it mixes the strips or picks the limiter
        /// strip. With the limiter on and only the limiter entry active, it shows the limiter
        /// strip. No Has check is made, so IsInPit and IsPitLimiterOn are read for every game.
        /// </summary>
        private void PitLimiterSet(ref LedColorStrip Color, FlagLedsProfile FlagLedSettings, GTDataInfo Telemetry,
            ref uint DurationOnTime,ref uint DurationOffTime)
        {
            if ((Telemetry.Major == 11) && (Telemetry.Minor == 1))
            {

                // For 11.1 the same early clear as in InPitSet happens here, so the device can
                // receive null twice in one evaluation.
                if (Telemetry.UnderPlayerControl == 1)  //Wenn Ausserhalb des Playermodus dann keine Pitlane notification
                {
                    this._FlagLedDevice.SetLedState(null);
                    return;
                }
            }
           
            // This repeats InPitSet's general case and timing, and overwrites whatever InPitSet
            // chose.
            if (FlagLedSettings.IsInPit.IsActive && Telemetry.IsInPit && !Telemetry.IsPitLimiterOn)
            {
                Color = FlagLedSettings.IsInPit.ColorStrip;
                if (FlagLedSettings.IsInPit.Interval != 0)
                {
                    DurationOnTime = (uint)FlagLedSettings.IsInPit.Interval / 2;
                    DurationOffTime = (uint)FlagLedSettings.IsInPit.Interval / 2;

                }


            }
            else if (FlagLedSettings.IsInPit.IsActive && FlagLedSettings.IsPitLimiterOn.IsActive && Telemetry.IsPitLimiterOn )
            {
                // Mixes the two strips segment by segment: a non-zero limiter index wins, and a
                // zero falls back to the pit index. For example, limiter 4,4,0,0,4,4 over pit
                // 2,2,2,2,2,2 gives 4,4,2,2,4,4. Both profile strips need at least six Colors
                // entries, or the indexing throws.
                if (FlagLedSettings.IsInPit.IsActive && Telemetry.IsInPit)
                {
                    LedColorStrip _Merge = new LedColorStrip(6);
                    LedColorStrip _PitLimiterColor = FlagLedSettings.IsPitLimiterOn.ColorStrip;
                    LedColorStrip _PitColor = FlagLedSettings.IsInPit.ColorStrip;
                    for (var i = 0; i < 6; i++) //bestimmte Segmente mergen (6 Ledsegmente)
                    {
                        _Merge.Colors[i].ColorIndex = _PitLimiterColor.Colors[i].ColorIndex; //pitlimiter hat vorrang
                        if (_PitLimiterColor.Colors[i].ColorIndex == (int)PcLedColors.OFF) //wenn pitlimiter color stip auf 0 ist dann pitcolor übernehmen wenn diese vorgegeben
                        {
                            _Merge.Colors[i].ColorIndex = _PitColor.Colors[i].ColorIndex;
                        }

                    }
                    Color = _Merge;


                }
                else if (FlagLedSettings.IsInPit.IsActive && !Telemetry.IsInPit) //IsInPit active aber nicht in der boxengasse in dem Fall coloriere nur Pitlimiter 
                {
                    Color = FlagLedSettings.IsPitLimiterOn.ColorStrip;
                }
                else if (!FlagLedSettings.IsInPit.IsActive && FlagLedSettings.IsPitLimiterOn.IsActive && Telemetry.IsPitLimiterOn) //IsInPit unactive coloriere nur Pitlimiter
                {
                    Color = FlagLedSettings.IsPitLimiterOn.ColorStrip;
                }
                // The limiter timing applies to whichever strip was chosen above, including the
                // mixed one, and replaces any pit timing.
                if (FlagLedSettings.IsPitLimiterOn.Interval != 0)
                {
                    DurationOnTime = (uint)FlagLedSettings.IsPitLimiterOn.Interval / 2;
                    DurationOffTime = (uint)FlagLedSettings.IsPitLimiterOn.Interval / 2;

                }
            }
            else if (!FlagLedSettings.IsInPit.IsActive && FlagLedSettings.IsPitLimiterOn.IsActive && Telemetry.IsPitLimiterOn)
            {
                // Here the pit entry is off, so being in the pit has no effect, and only the
                // limiter strip and its own Interval apply.
                Color = FlagLedSettings.IsPitLimiterOn.ColorStrip;

                if (FlagLedSettings.IsPitLimiterOn.Interval != 0)
                {
                    DurationOnTime = (uint)FlagLedSettings.IsPitLimiterOn.Interval / 2;
                    DurationOffTime = (uint)FlagLedSettings.IsPitLimiterOn.Interval / 2;

                }
            }
        }

        #region Properties
        /// <summary>
        /// The getter returns what DeepCopy produces rather than the stored instance. The setter
        /// stores the result of DeepCopy on value under _SyncMutex.
        /// </summary>
        public FlagLedsProfile FlagLedsPropertys
        {
            get
            {
                return this._FlagLedProfile.DeepCopy();
            }
            set
            {
                this._SyncMutex.WaitOne();

                this._FlagLedProfile = value.DeepCopy();
                this._SyncMutex.ReleaseMutex();

                // Handlers run synchronously on the setter's thread after the mutex is released.
                // They receive value itself rather than the stored result of DeepCopy.
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(value);
                }

            }
        }


        #endregion

    }
}
