/*
 * Owns one controller per hardware feature and passes every lifecycle event on to them. Construct
 * must run first: it builds each controller around its worker from the given worker aggregation.
 * Until then every field is null, and any event call would throw NullReferenceException; only the
 * two telemetry methods reach the ITM mobile controller through ?. instead. Game, telemetry and
 * wheel events reach all controllers, pedal events reach only vibration, and Tick advances the
 * timed controllers. FeaturePropertySet hands each controller the flagged parts of a profile set.
 */
using GameControlService.Features.Feature_ButtonLed;
using GameControlService.Features.Feature_FlagLed;

using GameControlService.Features.Feature_RevLed;

namespace GameControlService.Features
{
    public class FeatureControllerAggregation
    {
        /// <summary>
        /// Fields stay null until Construct; the properties below expose all of them except the ITM
        /// mobile controller.
        /// </summary>
        FeatureControllerDisplayLED         _DisplayLed;
        FeatureControllerFlagLeds           _FlagLeds;
        FeatureControllerITM                _ITM;
        /// <summary>
        /// Wheel and base rev LEDs share one controller class and differ only by the bool passed in
        /// Construct, false for the wheel and true for the base.
        /// </summary>
        FeatureControllerRevLED             _RevLedWheel;
        FeatureControllerRevLED             _RevLedBase;
        FeatureControllerVibration          _Vibration;
        FeatureControllerFFB                _FFB;

        FeatureControllerITMMobile          _ITMMobile;
        FeatureControllerButtonLed          _ButtonLed;

        public FeatureControllerAggregation()
        {

        }
        public FeatureControllerDisplayLED ControllerDisplayLED { get { return _DisplayLed; } }
        public FeatureControllerFlagLeds ControllerFlagLeds { get { return _FlagLeds; } }
        public FeatureControllerITM ControllerITM { get { return _ITM; } }
        public FeatureControllerRevLED ControllerRevLEDBase { get { return _RevLedBase; } }
        public FeatureControllerRevLED ControllerRevLEDWheel { get { return _RevLedWheel; } }
        public FeatureControllerVibration ControllerVibration { get { return _Vibration; } }
        public FeatureControllerButtonLed ControllerButtonLed { get { return _ButtonLed; } }
        public FeatureControllerFFB ControllerFFB { get { return _FFB; } }
      
        /// <summary>
        /// Calling this again replaces every controller with a new instance, so profiles given to
        /// the previous controllers are not carried over.
        /// </summary>
        public void Construct(FeatureWorkerAggregation WorkerAggregation)
        {
            _DisplayLed = new FeatureControllerDisplayLED(WorkerAggregation.BCWorkerDisplayLed);
            _FlagLeds = new FeatureControllerFlagLeds(WorkerAggregation.BCWorkerFlagLed);
            _ITM = new FeatureControllerITM(WorkerAggregation.BCWorkerITM);
            _RevLedWheel = new FeatureControllerRevLED(WorkerAggregation.BCWorkerRevLedWheel, false);
            _RevLedBase = new FeatureControllerRevLED(WorkerAggregation.BCWorkerRevLedBase, true);
            // The vibration controller is the only one driving two workers, one for the wheel and
            // one for the pedal.
            _Vibration = new FeatureControllerVibration(WorkerAggregation.BCWorkerVibrationWheel, WorkerAggregation.BCWorkerVibrationPedal);
            _FFB = new FeatureControllerFFB(WorkerAggregation.BCWorkerFFB);
            _ITMMobile = new FeatureControllerITMMobile(WorkerAggregation.BCWorkerITMMobile);
            _ButtonLed = new FeatureControllerButtonLed(WorkerAggregation.BCWorkerButtonLed);
        }

        public void EventGameDetected()
        {
            _DisplayLed.GameDetected();
            _FlagLeds.GameDetected();
            _ITM.GameDetected();
            _RevLedWheel.GameDetected();
            _RevLedBase.GameDetected();
            _Vibration.GameDetected();
            _FFB.GameDetected();
            _ITMMobile.GameDetected();
            _ButtonLed.GameDetected();
        }

        public void EventGameRemoved()
        {
            _DisplayLed.GameRemoved();
            _ITM.GameRemoved();
            _RevLedBase.GameRemoved();
            _RevLedWheel.GameRemoved();
            _FlagLeds.GameRemoved();
            _Vibration.GameRemoved();
            _FFB.GameRemoved();
            _ITMMobile.GameRemoved();
            _ButtonLed.GameRemoved();
        }

        /// <summary>
        /// Every controller receives the same GTDataInfo reference, which the base class keeps as
        /// its current telemetry.
        /// </summary>
        public void EventTelemetryDataReady(GTDataInfo GameTelemetry)
        {
            _DisplayLed.TelemetryDataReady(GameTelemetry);
            _FlagLeds.TelemetryDataReady(GameTelemetry);
            _ITM.TelemetryDataReady(GameTelemetry);
            _RevLedWheel.TelemetryDataReady(GameTelemetry);
            _RevLedBase.TelemetryDataReady(GameTelemetry);
            _Vibration.TelemetryDataReady(GameTelemetry);
            _FFB.TelemetryDataReady(GameTelemetry);
            _ITMMobile?.TelemetryDataReady(GameTelemetry);
            _ButtonLed.TelemetryDataReady(GameTelemetry);
        }

        public void EventTelemetryDataStopped()
        {
            _DisplayLed.TelemetryDataStopped();
            _ITM.TelemetryDataStopped();
            _RevLedBase.TelemetryDataStopped();
            _RevLedWheel.TelemetryDataStopped();
            _FlagLeds.TelemetryDataStopped();
            _Vibration.TelemetryDataStopped();
            _FFB.TelemetryDataStopped();
            _ITMMobile?.TelemetryDataStopped();
            _ButtonLed.TelemetryDataStopped();
        }

        public void EventWheelArrived()
        {
            _DisplayLed.WheelArrived();
            _ITM.WheelArrived();
            _RevLedBase.WheelArrived();
            _RevLedWheel.WheelArrived();
            _FlagLeds.WheelArrived();
            _Vibration.WheelArrived();
            _FFB.WheelArrived();
            _ITMMobile.WheelArrived();
            _ButtonLed.WheelArrived();
        }

        public void EventWheelRemoved()
        { 
            _DisplayLed.WheelRemoved();
            _FlagLeds.WheelRemoved();
            _ITM.WheelRemoved();
            _RevLedBase.WheelRemoved();
            _RevLedWheel.WheelRemoved();
            _Vibration.WheelRemoved();
            _FFB.WheelRemoved();
            _ITMMobile.WheelRemoved();
            _ButtonLed.WheelRemoved();
        }

        /// <summary>
        /// Pedal arrival and removal reach only the vibration controller; the other controllers are
        /// never told about pedals.
        /// </summary>
        public void EventPedalArrived()
        {
            _Vibration.PedalArrived();
        }

        public void EventPedalRemoved()
        {
            _Vibration.PedalRemoved();
        }

        /// <summary>
        /// Controllers receive DeltaTime first and AbsTime second, the reverse of this method's
        /// parameter order, and LastTickTime is not passed on.
        /// </summary>
        public void Tick(double LastTickTime, double AbsTime, double DeltaTime)
        {
            _DisplayLed.Tick(DeltaTime, AbsTime);
            _FlagLeds.Tick(DeltaTime, AbsTime);
            _ITM.Tick(DeltaTime, AbsTime);
            _RevLedBase.Tick(DeltaTime, AbsTime);
            _RevLedWheel.Tick(DeltaTime, AbsTime);
            _Vibration.Tick(DeltaTime, AbsTime);
            _FFB.Tick(DeltaTime, AbsTime);
            _ButtonLed.Tick(DeltaTime, AbsTime);
        }

        /// <summary>
        /// Each part of the profile set is copied into its controller only when the matching Has
        /// flag is true; otherwise that controller keeps its current profile.
        /// </summary>
        public void FeaturePropertySet(FeaturePropertyAggregation  _Profile)
        {
            if (_Profile.HasVibration)
            {
                _Vibration.Profile = _Profile.VibrationCopyGet;
            }

            if (_Profile.HasDisplayLed)
            {
                _DisplayLed.DisplayLedProfile = _Profile.DisplayLedCopyGet;
            }

            if (_Profile.HasDisplayLed)
            {
                _DisplayLed.DisplayLedProfile = _Profile.DisplayLedCopyGet;
            }

            if (_Profile.HasRevLedBase)
            {
                _RevLedBase.RevLedProfile = _Profile.RevLedBaseCopyGet;
            };
            // Wheel and base rev LEDs take separate profiles, each gated by its own flag.
            if (_Profile.HasRevLedWheel)
            {
                _RevLedWheel.RevLedProfile = _Profile.RevLedWheelCopyGet;
            }

            if (_Profile.HasItmProfile)
            {
                _ITM.ITMProfile = _Profile.ITMProfileCopyGet;
            }
            
            
            if (_Profile.HasFlagLed)
            {
                _FlagLeds.FlagLedsPropertys = _Profile.FlagLedCopyGet;
            }

            if (_Profile.HasDynamicFFB)
            {
                // The FFB controller takes the dynamic FFB part of the set.
                _FFB.Profile = _Profile.DynamicFFBCopyGet;
            }

            if (_Profile.HasButtonLed)
            {
                _ButtonLed.Profile = _Profile.ButtonLedProfileCopyGet;
            }

        }
    }
}
