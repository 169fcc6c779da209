/*
 * Wraps one telemetry snapshot (a GTData) together with an optional earlier snapshot and exposes
 * the current snapshot's fields as read-only properties. Tri-state GTBoolValue fields are turned
 * into bool through GTBoolValueUtil.ToBool. Each value has a matching Has property that tests for
 * a per-type "no data" marker through the HasValue overloads: NaN for float and double,
 * int.MinValue for int, GTBoolValue.NOT_AVAIABLE for flags, and string.Empty for strings. The
 * Changed properties first require the current value to be present, then compare it with the
 * earlier snapshot. The wheel spin and lock helpers build on the present-value checks and the
 * absolute wheel angular speeds.
 */
using System;

namespace GameControlService.Features;

/// <summary>
/// Holds exactly two snapshots, the current one and the baseline, so changes can only be detected
/// between those two; a later pair needs a new instance.
/// </summary>
public class GTDataInfo
{
    /// <summary>
    /// _Data feeds every property. _PreviosData is read only by the Changed properties. No member
    /// here reassigns either field after the constructor.
    /// </summary>
    private GTData _Data,_PreviosData;

    /// <summary>
    /// Data must not be null, because every property dereferences _Data and a null reference would
    /// throw NullReferenceException on first access. Previos is optional.
    /// </summary>
    public GTDataInfo(GTData Data, GTData Previos = null)
    {
        // With no earlier snapshot, the baseline becomes the current snapshot itself. The Changed
        // comparisons then read the same object on both sides instead of dereferencing null, which
        // makes the integer, float and string Changed checks report no change for a first
        // snapshot.
        if(Previos == null)
        {
            Previos = Data;
        }
        _PreviosData = Previos;
        _Data = Data;
    }

    /// <summary>
    /// Returns the raw snapshot, so callers see the unconverted GTBoolValue fields and the sentinel
    /// values that the other properties hide behind ToBool and HasValue.
    /// </summary>
    public GTData DebugData { get { return _Data; } }

    public int Major { get { return _Data.Major; } }
    public int Minor { get { return _Data.Minor; } }
    /// <summary>
    /// What ToBool returns for NOT_AVAIABLE is decided by GTBoolValueUtil, so check HasIsInGame
    /// when the difference between "false" and "unknown" matters. The same applies to every
    /// ToBool-backed property below.
    /// </summary>
    public bool IsInGame { get { return GTBoolValueUtil.ToBool(_Data.IsInGame); } }
    public bool IsGamePaused { get { return GTBoolValueUtil.ToBool(_Data.IsGamePaused); } }
    public int GamePhase { get { return _Data.GamePhase; } }
    /// <summary>
    /// Tests the int sentinel directly rather than through HasValue(int), with the same result:
    /// int.MinValue means no frame id.
    /// </summary>
    public bool HasFrameID { get { return _Data.FrameID != int.MinValue; } }
    /// <summary>
    /// A missing current frame id short-circuits to false. Example: previous 41 and current 42
    /// gives true; previous 42 and current 42 gives false; current int.MinValue gives false
    /// whatever the previous value was.
    /// </summary>
    public bool HasFrameIDChanged { get { return HasFrameID && _Data.FrameID != _PreviosData.FrameID; } }
    public int FrameID { get { return _Data.FrameID; } }

    public bool GarageStall { get { return GTBoolValueUtil.ToBool(_Data.GarageStall); } }
    /// <summary>
    /// Read as a plain int, not through ToBool, so its presence check uses the int.MinValue
    /// sentinel, not NOT_AVAIABLE.
    /// </summary>
    public int UnderPlayerControl { get { return _Data.UnderPlayerControl; } }
    public float Throttle { get { return _Data.Throttle; } }
    public float Brake { get { return _Data.Brake; } }
    public float Clutch { get { return _Data.Clutch; } }
    public float SteeringWheelAngle { get { return _Data.SteeringWheelAngle; } }
    public float SteeringWheelTorque { get { return _Data.SteeringWheelTorque; } }
    public float SteeringWheelTorque_ST { get { return _Data.SteeringWheelTorque_ST; } }
    public float SpeedInKMH { get { return _Data.SpeedInKMH; } }
    public float VelocityX { get { return _Data.VelocityX; } }
    public float VelocityY { get { return _Data.VelocityY; } }
    public float VelocityZ { get { return _Data.VelocityZ; } }
    /// <summary>
    /// The _I and _F fuel values are separate fields in the snapshot rather than conversions of
    /// each other. Each has its own sentinel: int.MinValue for the integer forms and NaN for the
    /// float forms.
    /// </summary>
    public int FuelInPercentage_I { get { return _Data.FuelInPercentage_I; } }
    public int FuelInLiters_I { get { return _Data.FuelInLiters_I; } }
    public int FuelMaxInLiters_I { get { return _Data.FuelMaxInLiters_I; } }
    public float FuelInPercentage_F { get { return _Data.FuelInPercentage_F; } }
    public float FuelInLiters_F { get { return _Data.FuelInLiters_F; } }
    public float FuelMaxInLiters_F { get { return _Data.FuelMaxInLiters_F; } }
    public float FuelPerLap { get { return _Data.FuelPerLap; } }
    public float FuelUsed { get { return _Data.FuelUsed; } }
    public int RPM { get { return _Data.RPM; } }
    public int MaxRPM { get { return _Data.MaxRPM; } }
    public int EngineMap { get { return _Data.EngineMap; } }
    public int ErsPowerLevel { get { return _Data.ErsPowerLevel; } }
    public bool ManualBoost { get { return GTBoolValueUtil.ToBool(_Data.ManualBoost); } }
    public bool ManualNoBoost { get { return GTBoolValueUtil.ToBool(_Data.ManualNoBoost); } }
    public bool PushToPass { get { return GTBoolValueUtil.ToBool(_Data.PushToPass); } }
    public bool PushToPassStatus { get { return GTBoolValueUtil.ToBool(_Data.PushToPassStatus); } }
    public bool IsP2PActive { get { return GTBoolValueUtil.ToBool(_Data.IsP2PActive); } }
    public bool IsP2PAvailable { get { return GTBoolValueUtil.ToBool(_Data.IsP2PAvailable); } }
    public int PushToPassCount { get { return _Data.PushToPassCount; } }
    public int iGear { get { return _Data.iGear; } }

    /// <summary>
    /// Maps the gear number to a label. Example: iGear 3 gives "[3]", 0 gives "[N]", and -1 gives
    /// "[R]". The absent marker int.MinValue is negative, so a missing gear also shows as "[R]";
    /// check HasiGear before trusting the label.
    /// </summary>
    public string sGear { get { if(_Data.iGear > 0) return "[" + _Data.iGear + "]"; else if (_Data.iGear == 0) return "[N]"; else return "[R]"; } }
    public float TyreTemperatureFrontLeftInCelsius { get { return _Data.TyreTemperatureFrontLeftInCelsius; } }
    public float TyreTemperatureFrontRightInCelsius { get { return _Data.TyreTemperatureFrontRightInCelsius; } }
    public float TyreTemperatureRearLeftInCelsius { get { return _Data.TyreTemperatureRearLeftInCelsius; } }
    public float TyreTemperatureRearRightInCelsius { get { return _Data.TyreTemperatureRearRightInCelsius; } }
    public float TyrePressureFrontLeftInPSI { get { return _Data.TyrePressureFrontLeftInPSI; } }
    public float TyrePressureFrontRightInPSI { get { return _Data.TyrePressureFrontRightInPSI; } }
    public float TyrePressureRearLeftInPSI { get { return _Data.TyrePressureRearLeftInPSI; } }
    public float TyrePressureRearRightInPSI { get { return _Data.TyrePressureRearRightInPSI; } }
    public bool IsTcActive { get { return GTBoolValueUtil.ToBool(_Data.IsTcActive); } }
    public bool IsTcCutActive { get { return GTBoolValueUtil.ToBool(_Data.IsTcCutActive); } }
    public bool IsAbsActive { get { return GTBoolValueUtil.ToBool(_Data.IsAbsActive); } }
    public int TcValue { get { return _Data.TcValue; } }
    public int TcCutValue { get { return _Data.TcCutValue; } }
    public int AbsValue { get { return _Data.AbsValue; } }
    public bool HasAbs { get { return GTBoolValueUtil.ToBool(_Data.HasAbs); } }
    public bool HasTc { get { return GTBoolValueUtil.ToBool(_Data.HasTc); } }
    public bool IsDrsAllowed { get { return GTBoolValueUtil.ToBool(_Data.IsDrsAllowed); } }
    public bool IsDrsActive { get { return GTBoolValueUtil.ToBool(_Data.IsDrsActive); } }
    public bool IsInPit { get { return GTBoolValueUtil.ToBool(_Data.IsInPit); } }
    public bool IsInPitLane { get { return GTBoolValueUtil.ToBool(_Data.IsInPitLane); } }
    public bool IsPitLimiterOn { get { return GTBoolValueUtil.ToBool(_Data.IsPitLimiterOn); } }
    public bool IsInPitLedDisplay { get { return GTBoolValueUtil.ToBool(_Data.IsInPitLedDisplay); } }
    public float BrakeBias { get { return _Data.BrakeBias; } }
    /// <summary>
    /// The whole and decimal parts are read as separate fields and are not derived from BrakeBias
    /// here, so the two forms can disagree if the source fills them differently.
    /// </summary>
    public int BrakeBiasWhole { get { return _Data.BrakeBiasWhole; } }
    public int BrakeBiasDecimal { get { return _Data.BrakeBiasDecimal; } }
    public int BrakeBiasOffset { get { return _Data.BrakeBiasOffset; } }
    /// <summary>
    /// The short FL/FR/RL/RR property names map to the longer ...InCelsius fields of the snapshot.
    /// The matching Has properties read the same long fields.
    /// </summary>
    public float BrakeTemperatureFL { get { return _Data.BrakeTemperatureFrontLeftInCelsius; } }
    public float BrakeTemperatureFR { get { return _Data.BrakeTemperatureFrontRightInCelsius; } }
    public float BrakeTemperatureRL { get { return _Data.BrakeTemperatureRearLeftInCelsius; } }
    public float BrakeTemperatureRR { get { return _Data.BrakeTemperatureRearRightInCelsius; } }


    public int LapNumber { get { return _Data.LapNumber; } }
    public int LapTotal { get { return _Data.LapTotal; } }
    public int Sector { get { return _Data.Sector; } }
    public int Position { get { return _Data.Position; } }
    public int CountCar { get { return _Data.CountCar; } }

    public float WaterTemperatureInCelsius { get { return _Data.WaterTemperatureInCelsius; } }
    public float OilTemperatureInCelsius { get { return _Data.OilTemperatureInCelsius; } }
    public double SuspensionTravelFrontLeft { get { return _Data.SuspensionTravelFrontLeft; } }
    public double SuspensionTravelFrontRight { get { return _Data.SuspensionTravelFrontRight; } }
    public double SuspensionTravelRearLeft { get { return _Data.SuspensionTravelRearLeft; } }
    public double SuspensionTravelRearRight { get { return _Data.SuspensionTravelRearRight; } }
    public double SuspensionTravelDeltaFrontLeft { get { return _Data.SuspensionTravelDeltaFrontLeft; } }
    public double SuspensionTravelDeltaFrontRight { get { return _Data.SuspensionTravelDeltaFrontRight; } }
    public double SuspensionTravelDeltaRearLeft { get { return _Data.SuspensionTravelDeltaRearLeft; } }
    public double SuspensionTravelDeltaRearRight { get { return _Data.SuspensionTravelDeltaRearRight; } }
    public double SuspensionTravelPreviousFrontLeft { get { return _Data.SuspensionTravelPreviousFrontLeft; } }
    public double SuspensionTravelPreviousFrontRight { get { return _Data.SuspensionTravelPreviousFrontRight; } }
    public double SuspensionTravelPreviousRearLeft { get { return _Data.SuspensionTravelPreviousRearLeft; } }
    public double SuspensionTravelPreviousRearRight { get { return _Data.SuspensionTravelPreviousRearRight; } }
    /// <summary>
    /// Each wheel angular speed is returned as an absolute value, so its sign is dropped and the
    /// spin and lock helpers compare magnitudes only. Math.Abs of NaN is still NaN, and the Has
    /// checks test the raw field, so absence remains detectable.
    /// </summary>
    public double WheelAngularSpeedFrontLeft { get { return Math.Abs(_Data.WheelAngularSpeedFrontLeft); } }
    public double WheelAngularSpeedFrontRight { get { return Math.Abs(_Data.WheelAngularSpeedFrontRight); } }
    public double WheelAngularSpeedRearLeft { get { return Math.Abs(_Data.WheelAngularSpeedRearLeft); } }
    public double WheelAngularSpeedRearRight { get { return Math.Abs(_Data.WheelAngularSpeedRearRight); } }
    public double WheelSlipFrontLeft { get { return _Data.WheelSlipFrontLeft; } }
    public double WheelSlipFrontRight { get { return _Data.WheelSlipFrontRight; } }
    public double WheelSlipRearLeft { get { return _Data.WheelSlipRearLeft; } }
    public double WheelSlipRearRight { get { return _Data.WheelSlipRearRight; } }
    public double WheelSlipAngleFrontLeft { get { return _Data.WheelSlipAngleFrontLeft; } }
    public double WheelSlipAngleFrontRight { get { return _Data.WheelSlipAngleFrontRight; } }
    public double WheelSlipAngleRearLeft { get { return _Data.WheelSlipAngleRearLeft; } }
    public double WheelSlipAngleRearRight { get { return _Data.WheelSlipAngleRearRight; } }
    /// <summary>
    /// IsWheelSpinningLeft/Right add WheelSpinThreshold to the car speed. The lock helpers below
    /// take their slip limit as a MinSlip argument rather than reading WheelLockThreshold.
    /// </summary>
    public float WheelSpinThreshold { get { return _Data.WheelSpinThreshold; } }
    public float WheelLockThreshold { get { return _Data.WheelLockThreshold; } }
    public float TimeLapCurrent { get { return _Data.TimeLapCurrent; } }
    public float TimeLapLast { get { return _Data.TimeLapLast; } }
    public float TimeLapBest { get { return _Data.TimeLapBest; } }
    public float DeltaLapTime { get { return _Data.DeltaLapTime; } }
    public float EstimatedLapTime { get { return _Data.EstimatedLapTime; } }
    public float SplitTime { get { return _Data.SplitTime; } }
    public float TimeCarAhead { get { return _Data.TimeCarAhead; } }
    public float TimeCarBehind { get { return _Data.TimeCarBehind; } }
    public float TimeLeft { get { return _Data.TimeLeft; } }
    public int GameMode { get { return _Data.GameMode; } }
    /// <summary>
    /// Returned as the raw bool field without ToBool and has no Has counterpart, so it has no "no
    /// data" state here.
    /// </summary>
    public bool IsNew { get { return _Data.IsNew; } }
    public int NetworkGame { get { return _Data.NetworkGame; } }
    public float SessionType { get { return _Data.SessionType; } }
    public float Steering { get { return _Data.Steering; } }
    public int PLayerCarId { get { return _Data.PLayerCarId; } }
    public string CarId { get { return _Data.CarId; } }
    public string CarIdLong { get { return _Data.CarIdLong; } }
    public bool IsFlagRed { get { return GTBoolValueUtil.ToBool(_Data.IsFlagRed); } }
    public bool IsFlagYellow { get { return GTBoolValueUtil.ToBool(_Data.IsFlagYellow); } }
    public bool IsFlagBlue { get { return GTBoolValueUtil.ToBool(_Data.IsFlagBlue); } }
    public bool IsFlagBlack { get { return GTBoolValueUtil.ToBool(_Data.IsFlagBlack); } }
    public bool IsFlagGreen { get { return GTBoolValueUtil.ToBool(_Data.IsFlagGreen); } }
    public bool IsFlagWhite { get { return GTBoolValueUtil.ToBool(_Data.IsFlagWhite); } }
    public bool IsFlagCheckered { get { return GTBoolValueUtil.ToBool(_Data.IsFlagCheckered); } }
    public bool IsFlagOrange { get { return GTBoolValueUtil.ToBool(_Data.IsFlagOrange); } }
    public bool IsGlobalFlagRed { get { return GTBoolValueUtil.ToBool(_Data.IsGlobalFlagRed); } }
    public bool IsGlobalFlagYellow { get { return GTBoolValueUtil.ToBool(_Data.IsGlobalFlagYellow); } }
    public bool IsGlobalFlagYellow1 { get { return GTBoolValueUtil.ToBool(_Data.IsGlobalFlagYellow1); } }
    public bool IsGlobalFlagYellow2 { get { return GTBoolValueUtil.ToBool(_Data.IsGlobalFlagYellow2); } }
    public bool IsGlobalFlagYellow3 { get { return GTBoolValueUtil.ToBool(_Data.IsGlobalFlagYellow3); } }
    public bool IsGlobalFlagBlue { get { return GTBoolValueUtil.ToBool(_Data.IsGlobalFlagBlue); } }
    public bool IsGlobalFlagGreen { get { return GTBoolValueUtil.ToBool(_Data.IsGlobalFlagGreen); } }
    public bool IsGlobalFlagWhite { get { return GTBoolValueUtil.ToBool(_Data.IsGlobalFlagWhite); } }
    public bool IsGlobalFlagChequered { get { return GTBoolValueUtil.ToBool(_Data.IsGlobalFlagChequered); } }
    public bool IsGlobalFlagOrange { get { return GTBoolValueUtil.ToBool(_Data.IsGlobalFlagOrange); } }
    public int FlagIndex { get { return _Data.FlagIndex; } }
    public bool IsRainLights { get { return GTBoolValueUtil.ToBool(_Data.IsRainLights); } }
    public bool IsFlashinglights { get { return GTBoolValueUtil.ToBool(_Data.IsFlashinglights); } }
    public bool IsLightsOn { get { return GTBoolValueUtil.ToBool(_Data.IsLightsOn); } }
    public bool IsDirectionLightsLeft { get { return GTBoolValueUtil.ToBool(_Data.IsDirectionLightsLeft); } }
    public bool IsDirectionLightsRight { get { return GTBoolValueUtil.ToBool(_Data.IsDirectionLightsRight); } }
    public int WiperLevel { get { return _Data.WiperLevel; } }
    public int MainDisplayIndex { get { return _Data.MainDisplayIndex; } }
    public int SecondaryDisplayIndex { get { return _Data.SecondaryDisplayIndex; } }

    /// <summary>
    /// Each Has property calls the HasValue overload picked by the field's static type, so the
    /// sentinel tested (NaN, int.MinValue, NOT_AVAIABLE or empty string) follows from the field's
    /// declared type.
    /// </summary>
    public bool HasIsInGame { get { return HasValue(_Data.IsInGame); } }
    public bool HasIsGamePaused { get { return HasValue(_Data.IsGamePaused); } }
    public bool HasGamePhase { get { return HasValue(_Data.GamePhase); } }
    public bool HasGarageStall { get { return HasValue(_Data.GarageStall); } }
    public bool HasUnderPlayerControl { get { return HasValue(_Data.UnderPlayerControl); } }
    public bool HasThrottle { get { return HasValue(_Data.Throttle); } }
    public bool HasBrake { get { return HasValue(_Data.Brake); } }
    public bool HasClutch { get { return HasValue(_Data.Clutch); } }
    public bool HasSteeringWheelAngle { get { return HasValue(_Data.SteeringWheelAngle); } }
    public bool HasSteeringWheelTorque { get { return HasValue(_Data.SteeringWheelTorque); } }
    public bool HasSteeringWheelTorque_ST { get { return HasValue(_Data.SteeringWheelTorque_ST); } }
    public bool HasSpeedInKMH { get { return HasValue(_Data.SpeedInKMH); } }
    /// <summary>
    /// Uses exact float inequality, so any difference counts. Example: 120.0 then 120.01 gives
    /// true. If the previous speed was NaN and the current one is present, NaN != x is true, so the
    /// first valid reading after a gap reports a change.
    /// </summary>
    public bool HasSpeedInKMHChanged { get { return HasSpeedInKMH && SpeedInKMH != _PreviosData.SpeedInKMH;  } }
    public bool HasVelocityX { get { return HasValue(_Data.VelocityX); } }
    public bool HasVelocityY { get { return HasValue(_Data.VelocityY); } }
    public bool HasVelocityZ { get { return HasValue(_Data.VelocityZ); } }
    public bool HasFuelInPercentage_I { get { return HasValue(_Data.FuelInPercentage_I); } }
    public bool HasFuelInLiters_I { get { return HasValue(_Data.FuelInLiters_I); } }
    /// <summary>
    /// Integer comparison. A previous value of int.MinValue (absent) with a current value of 30
    /// counts as a change, so data reappearing after a gap is reported once.
    /// </summary>
    public bool HasFuelInLitersChanged_I { get { return HasFuelInLiters_I && FuelInLiters_I != _PreviosData.FuelInLiters_I;  } }
    public bool HasFuelInPercentage_F { get { return HasValue(_Data.FuelInPercentage_F); } }
    public bool HasFuelInLiters_F { get { return HasValue(_Data.FuelInLiters_F); } }
    public bool HasFuelInLitersChanged_F { get { return HasFuelInLiters_F && FuelInLiters_F != _PreviosData.FuelInLiters_F;  } }
    public bool HasFuelMaxInLiters_I { get { return HasValue(_Data.FuelMaxInLiters_I); } }
    public bool HasFuelMaxInLiters_F { get { return HasValue(_Data.FuelMaxInLiters_F); } }
    public bool HasFuelPerLap { get { return HasValue(_Data.FuelPerLap); } }
    public bool HasFuelUsed { get { return HasValue(_Data.FuelUsed); } }
    public bool HasRPM { get { return HasValue(_Data.RPM); } }
    /// <summary>
    /// The integer Changed properties that follow (RPM, engine map, ERS level, TC, ABS, lap,
    /// sector, position) all use this pattern: the current value must be present, then it is
    /// compared with the raw baseline field using !=.
    /// </summary>
    public bool HasRPMChanged { get { return HasRPM && _Data.RPM != _PreviosData.RPM; } }
    public bool HasMaxRPM { get { return HasValue(_Data.MaxRPM); } }
    public bool HasEngineMap { get { return HasValue(_Data.EngineMap); } }
    public bool HasEngineMapChanged { get { return HasEngineMap && EngineMap != _PreviosData.EngineMap; } }
    public bool HasErsPowerLevel { get { return HasValue(_Data.ErsPowerLevel); } }
    public bool HasErsPowerLevelChanged { get { return HasErsPowerLevel && ErsPowerLevel != _PreviosData.ErsPowerLevel; } }
    public bool HasManualBoost { get { return HasValue(_Data.ManualBoost); } }
    public bool HasManualNoBoost { get { return HasValue(_Data.ManualNoBoost); } }
    public bool HasPushToPass { get { return HasValue(_Data.PushToPass); } }
    public bool HasPushToPassStatus { get { return HasValue(_Data.PushToPassStatus); } }
    public bool HasIsP2PActive { get { return HasValue(_Data.IsP2PActive); } }
    public bool HasIsP2PAvailable { get { return HasValue(_Data.IsP2PAvailable); } }
    public bool HasPushToPassCount { get { return HasValue(_Data.PushToPassCount); } }
    public bool HasiGear { get { return HasValue(_Data.iGear); } }

    /// <summary>
    /// Any gear step counts. Example: 2 to 3 is true, and a shift into neutral, 2 to 0, is also
    /// true. The baseline is not checked for presence, so int.MinValue to 1 counts as a change.
    /// </summary>
    public bool HasIGearChanged { get { return HasiGear && _PreviosData.iGear != iGear; } }
    public bool HasTyreTemperatureFrontLeftInCelsius { get { return HasValue(_Data.TyreTemperatureFrontLeftInCelsius); } }
    /// <summary>
    /// The tyre and oil temperature Changed properties compare floats exactly, so small
    /// fluctuations between snapshots still report a change.
    /// </summary>
    public bool HasTyreTemperatureFrontLeftInCelsiusChanged { get { return HasTyreTemperatureFrontLeftInCelsius && TyreTemperatureFrontLeftInCelsius != _PreviosData.TyreTemperatureFrontLeftInCelsius; } }
    public bool HasTyreTemperatureFrontRightInCelsius { get { return HasValue(_Data.TyreTemperatureFrontRightInCelsius); } }
    public bool HasTyreTemperatureFrontRightInCelsiusChanged { get { return HasTyreTemperatureFrontRightInCelsius && TyreTemperatureFrontRightInCelsius != _PreviosData.TyreTemperatureFrontRightInCelsius; } }
    public bool HasTyreTemperatureRearLeftInCelsius { get { return HasValue(_Data.TyreTemperatureRearLeftInCelsius); } }
    public bool HasTyreTemperatureRearLeftInCelsiusChanged { get { return HasTyreTemperatureRearLeftInCelsius && TyreTemperatureRearLeftInCelsius != _PreviosData.TyreTemperatureRearLeftInCelsius; } }
    public bool HasTyreTemperatureRearRightInCelsius { get { return HasValue(_Data.TyreTemperatureRearRightInCelsius); } }
    public bool HasTyreTemperatureRearRightInCelsiusChanged { get { return HasTyreTemperatureRearRightInCelsius && TyreTemperatureRearRightInCelsius != _PreviosData.TyreTemperatureRearRightInCelsius; } }
    public bool HasTyrePressureFrontLeftInPSI { get { return HasValue(_Data.TyrePressureFrontLeftInPSI); } }
    public bool HasTyrePressureFrontRightInPSI { get { return HasValue(_Data.TyrePressureFrontRightInPSI); } }
    public bool HasTyrePressureRearLeftInPSI { get { return HasValue(_Data.TyrePressureRearLeftInPSI); } }
    public bool HasTyrePressureRearRightInPSI { get { return HasValue(_Data.TyrePressureRearRightInPSI); } }
    public bool HasIsTcActive { get { return HasValue(_Data.IsTcActive); } }
    public bool HasIsTcCutActive { get { return HasValue(_Data.IsTcCutActive); } }
    public bool HasIsAbsActive { get { return HasValue(_Data.IsAbsActive); } }
    public bool HasTcValue { get { return HasValue(_Data.TcValue); } }
    public bool HasTCValueChanged { get { return HasTcValue && TcValue != _PreviosData.TcValue; } }
    public bool HasTcCutValue { get { return HasValue(_Data.TcCutValue); } }
    public bool HasAbsValue { get { return HasValue(_Data.AbsValue); } }
    public bool HasAbsValueChanged { get { return HasAbsValue && AbsValue != _PreviosData.AbsValue; } }
    public bool HasIsDrsAllowed { get { return HasValue(_Data.IsDrsAllowed); } }
    /// <summary>
    /// Both sides are compared after ToBool, so only a difference in the converted bool counts. Two
    /// different raw GTBoolValue states that convert to the same bool do not register as a change.
    /// </summary>
    public bool HasIsDrsAllowedChanged { get { return HasIsDrsAllowed && IsDrsAllowed != GTBoolValueUtil.ToBool(_PreviosData.IsDrsAllowed); } }
    public bool HasIsDrsActive { get { return HasValue(_Data.IsDrsActive); } }
    public bool HasIsDrsActiveChanged { get { return HasIsDrsActive && IsDrsActive != GTBoolValueUtil.ToBool(_PreviosData.IsDrsActive); } }
    public bool HasIsInPit { get { return HasValue(_Data.IsInPit); } }
    public bool HasIsInPitLane { get { return HasValue(_Data.IsInPitLane); } }
    public bool HasIsPitLimiterOn { get { return HasValue(_Data.IsPitLimiterOn); } }
    public bool HasIsInPitLedDisplay { get { return HasValue(_Data.IsInPitLedDisplay); } }
    public bool HasBrakeBias { get { return HasValue(_Data.BrakeBias); } }
    public bool HasBrakeBiasChanged { get { return HasBrakeBias && BrakeBias != _PreviosData.BrakeBias; } }
    public bool HasBrakeBiasWhole { get { return HasValue(_Data.BrakeBiasWhole); } }
    public bool HasBrakeBiasDecimal { get { return HasValue(_Data.BrakeBiasDecimal); } }
    public bool HasBrakeBiasOffset { get { return HasValue(_Data.BrakeBiasOffset); } }
    public bool HasBrakeTemperatureFL { get { return HasValue(_Data.BrakeTemperatureFrontLeftInCelsius); } }
    public bool HasBrakeTemperatureFR { get { return HasValue(_Data.BrakeTemperatureFrontRightInCelsius); } }
    public bool HasBrakeTemperatureRL { get { return HasValue(_Data.BrakeTemperatureRearLeftInCelsius); } }
    public bool HasBrakeTemperatureRR { get { return HasValue(_Data.BrakeTemperatureRearRightInCelsius); } }
    public bool HasLapNumber { get { return HasValue(_Data.LapNumber); } }
    /// <summary>
    /// Example: lap 4 in the baseline and lap 5 now gives true. With no baseline supplied, both
    /// sides are the same snapshot and the result is false.
    /// </summary>
    public bool HasLapNumberChanged { get { return HasLapNumber && LapNumber != _PreviosData.LapNumber; } }
    public bool HasLapTotal { get { return HasValue(_Data.LapTotal); } }
    public bool HasSector { get { return HasValue(_Data.Sector); } }
    public bool HasSectorChanged { get { return HasSector && Sector != _PreviosData.Sector; } }
    public bool HasPosition { get { return HasValue(_Data.Position); } }
    public bool HasPositionChanged { get { return HasPosition && Position != _PreviosData.Position; } }
    public bool HasCountCar { get { return HasValue(_Data.CountCar); } }
    public bool HasWaterTemperatureInCelsius { get { return HasValue(_Data.WaterTemperatureInCelsius); } }
    public bool HasOilTemperatureInCelsius { get { return HasValue(_Data.OilTemperatureInCelsius); } }
    public bool HasOilTemperatureInCelsiusChanged { get { return HasOilTemperatureInCelsius && OilTemperatureInCelsius != _PreviosData.OilTemperatureInCelsius; } }

    public bool HasSuspensionTravelFrontLeft { get { return HasValue(_Data.SuspensionTravelFrontLeft); } }
    public bool HasSuspensionTravelFrontRight { get { return HasValue(_Data.SuspensionTravelFrontRight); } }
    public bool HasSuspensionTravelRearLeft { get { return HasValue(_Data.SuspensionTravelRearLeft); } }
    public bool HasSuspensionTravelRearRight { get { return HasValue(_Data.SuspensionTravelRearRight); } }
    public bool HasSuspensionTravelDeltaFrontLeft { get { return HasValue(_Data.SuspensionTravelDeltaFrontLeft); } }
    public bool HasSuspensionTravelDeltaFrontRight { get { return HasValue(_Data.SuspensionTravelDeltaFrontRight); } }
    public bool HasSuspensionTravelDeltaRearLeft { get { return HasValue(_Data.SuspensionTravelDeltaRearLeft); } }
    public bool HasSuspensionTravelDeltaRearRight { get { return HasValue(_Data.SuspensionTravelDeltaRearRight); } }
    public bool HasSuspensionTravelPreviousFrontLeft { get { return HasValue(_Data.SuspensionTravelPreviousFrontLeft); } }
    public bool HasSuspensionTravelPreviousFrontRight { get { return HasValue(_Data.SuspensionTravelPreviousFrontRight); } }
    public bool HasSuspensionTravelPreviousRearLeft { get { return HasValue(_Data.SuspensionTravelPreviousRearLeft); } }
    public bool HasSuspensionTravelPreviousRearRight { get { return HasValue(_Data.SuspensionTravelPreviousRearRight); } }
    public bool HasWheelAngularSpeedFrontLeft { get { return HasValue(_Data.WheelAngularSpeedFrontLeft); } }
    public bool HasWheelAngularSpeedFrontRight { get { return HasValue(_Data.WheelAngularSpeedFrontRight); } }
    public bool HasWheelAngularSpeedRearLeft { get { return HasValue(_Data.WheelAngularSpeedRearLeft); } }
    public bool HasWheelAngularSpeedRearRight { get { return HasValue(_Data.WheelAngularSpeedRearRight); } }
    public bool HasWheelSlipFrontLeft { get { return HasValue(_Data.WheelSlipFrontLeft); } }
    public bool HasWheelSlipFrontRight { get { return HasValue(_Data.WheelSlipFrontRight); } }
    public bool HasWheelSlipRearLeft { get { return HasValue(_Data.WheelSlipRearLeft); } }
    public bool HasWheelSlipRearRight { get { return HasValue(_Data.WheelSlipRearRight); } }
    public bool HasWheelSlipAngleFrontLeft { get { return HasValue(_Data.WheelSlipAngleFrontLeft); } }
    public bool HasWheelSlipAngleFrontRight { get { return HasValue(_Data.WheelSlipAngleFrontRight); } }
    public bool HasWheelSlipAngleRearLeft { get { return HasValue(_Data.WheelSlipAngleRearLeft); } }
    public bool HasWheelSlipAngleRearRight { get { return HasValue(_Data.WheelSlipAngleRearRight); } }
    public bool HasWheelSpinThreshold { get { return HasValue(_Data.WheelSpinThreshold); } }
    public bool HasWheelLockThreshold { get { return HasValue(_Data.WheelLockThreshold); } }
    public bool HasTimeLapCurrent { get { return HasValue(_Data.TimeLapCurrent); } }
    public bool HasTimeLapLast { get { return HasValue(_Data.TimeLapLast); } }
    public bool HasTimeLapBest { get { return HasValue(_Data.TimeLapBest); } }
    /// <summary>
    /// Compares the default string forms of the two floats rather than the numbers, so two values
    /// count as equal whenever they format the same. A NaN baseline formats differently from any
    /// number, so a first valid best lap after a gap reports a change.
    /// </summary>
    public bool HasTimeLapBestChanged { get { if (HasTimeLapBest) return TimeLapBest.ToString() != _PreviosData.TimeLapBest.ToString(); else return false; } }

    public bool HasDeltaLapTime { get { return HasValue(_Data.DeltaLapTime); } }
    public bool HasEstimatedLapTime { get { return HasValue(_Data.EstimatedLapTime); } }
    public bool HasSplitTime { get { return HasValue(_Data.SplitTime); } }
    public bool HasTimeCarAhead { get { return HasValue(_Data.TimeCarAhead); } }
    public bool HasTimeCarBehind { get { return HasValue(_Data.TimeCarBehind); } }
    public bool HasTimeLeft { get { return HasValue(_Data.TimeLeft); } }
    public bool HasPLayerCarId { get { return HasValue(_Data.PLayerCarId); } }
    public bool HasCarId { get { return HasValue(_Data.CarId); } }
    public bool HasCarIdLong { get { return HasValue(_Data.CarIdLong); } }
    public bool HasIsFlagRed { get { return HasValue(_Data.IsFlagRed); } }
    public bool HasIsFlagYellow { get { return HasValue(_Data.IsFlagYellow); } }
    public bool HasIsFlagBlue { get { return HasValue(_Data.IsFlagBlue); } }
    public bool HasIsFlagGreen { get { return HasValue(_Data.IsFlagGreen); } }
    public bool HasIsFlagWhite { get { return HasValue(_Data.IsFlagWhite); } }
    public bool HasIsFlagCheckered { get { return HasValue(_Data.IsFlagCheckered); } }
    public bool HasIsFlagOrange { get { return HasValue(_Data.IsFlagOrange); } }
    public bool HasIsGlobalFlagRed { get { return HasValue(_Data.IsGlobalFlagRed); } }
    public bool HasIsGlobalFlagYellow { get { return HasValue(_Data.IsGlobalFlagYellow); } }
    public bool HasIsGlobalFlagYellow1 { get { return HasValue(_Data.IsGlobalFlagYellow1); } }
    public bool HasIsGlobalFlagYellow2 { get { return HasValue(_Data.IsGlobalFlagYellow2); } }
    public bool HasIsGlobalFlagYellow3 { get { return HasValue(_Data.IsGlobalFlagYellow3); } }
    public bool HasIsGlobalFlagBlue { get { return HasValue(_Data.IsGlobalFlagBlue); } }
    public bool HasIsGlobalFlagGreen { get { return HasValue(_Data.IsGlobalFlagGreen); } }
    public bool HasIsGlobalFlagWhite { get { return HasValue(_Data.IsGlobalFlagWhite); } }
    /// <summary>
    /// The property name says Checkered but it reads the IsGlobalFlagChequered field, the same
    /// field as IsGlobalFlagChequered above.
    /// </summary>
    public bool HasIsGlobalFlagCheckered { get { return HasValue(_Data.IsGlobalFlagChequered); } }
    public bool HasIsGlobalFlagOrange { get { return HasValue(_Data.IsGlobalFlagOrange); } }
    public bool HasFlagIndex { get { return HasValue(_Data.FlagIndex); } }
    public bool HasRainLights { get { return HasValue(_Data.IsRainLights); } }
    public bool HasFlashinglights { get { return HasValue(_Data.IsFlashinglights); } }
    public bool HasLightsOn { get { return HasValue(_Data.IsLightsOn); } }
    public bool HasDirectionLightsLeft { get { return HasValue(_Data.IsDirectionLightsLeft); } }
    public bool HasDirectionLightsRight { get { return HasValue(_Data.IsDirectionLightsRight); } }
    public bool HasWiperLevel { get { return HasValue(_Data.WiperLevel); } }
    public bool HasMainDisplayIndex { get { return HasValue(_Data.MainDisplayIndex); } }
    public bool HasSecondaryDisplayIndex { get { return HasValue(_Data.SecondaryDisplayIndex); } }

    /// <summary>
    /// True when any one of the four wheel speeds is present, not all four. The helpers below may
    /// therefore read NaN for some wheels; any comparison with NaN is false, so a missing wheel
    /// never reports spin or lock on its own.
    /// </summary>
    public bool SupportAngularSpeed()
    {
        return HasWheelAngularSpeedRearRight || HasWheelAngularSpeedRearLeft || HasWheelAngularSpeedFrontLeft || HasWheelAngularSpeedFrontRight;
    }
    /// <summary>
    /// Wheel spin also needs the threshold, because IsWheelSpinningLeft/Right add
    /// WheelSpinThreshold to the car speed; a NaN threshold would make every spin comparison false.
    /// </summary>
    public bool SupportWheelSpin()
    {
        return SupportAngularSpeed() && HasWheelSpinThreshold;
    }
    /// <summary>
    /// The right side is evaluated only when the left side is false. Callers are expected to check
    /// SupportWheelSpin first.
    /// </summary>
    public bool IsAtLeastOneWheelSpinning(double MinSpeed)
    {
        return IsWheelSpinningLeft(MinSpeed) || IsWheelSpinningRight(MinSpeed);
    }
    /// <summary>
    /// Returns false below MinSpeed. A NaN car speed passes this guard, because NaN &lt; MinSpeed
    /// is false, but it then produces a NaN SlipSpeed, every comparison fails, and the result is
    /// still false.
    /// </summary>
    public bool IsWheelSpinningLeft(double MinSpeed)
    {
        if (SpeedInKMH < MinSpeed) 
        {
            return false;
        }
        // Example: speed 100 and threshold 10 give SlipSpeed 110. A front-left wheel at 115 counts
        // as spinning, while one at 105 does not. The comparison is direct, with no unit
        // conversion between wheel speed and car speed.
        double SlipSpeed = SpeedInKMH + this.WheelSpinThreshold;
        if (WheelAngularSpeedFrontLeft > SlipSpeed || WheelAngularSpeedRearLeft > SlipSpeed)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Mirror of IsWheelSpinningLeft for the right front and rear wheels, with the same MinSpeed
    /// guard and SlipSpeed threshold.
    /// </summary>
    public bool IsWheelSpinningRight(double MinSpeed)
    {
        if (SpeedInKMH < MinSpeed)
        {
            return false;
        }
        double SlipSpeed = SpeedInKMH + this.WheelSpinThreshold;
        if (WheelAngularSpeedFrontRight > SlipSpeed || WheelAngularSpeedRearRight > SlipSpeed)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Lock detection needs brake and car speed in addition to at least one wheel speed, because
    /// IsWheelLockLeft/Right gate on Brake and IsWheelLock divides by SpeedInKMH.
    /// </summary>
    public bool SupportWheelLock()
    {
        return SupportAngularSpeed() && HasBrake && HasSpeedInKMH;
    }
    /// <summary>
    /// Returns false below MinSpeed or when Brake is at or below MinBrake, so the brake must
    /// strictly exceed MinBrake. Example: with MinBrake 0.1, a brake of 0.1 gives false and 0.11
    /// proceeds to the ratio test.
    /// </summary>
    public bool IsWheelLockLeft(double MinSpeed, double MinBrake, double MinSlip)
    {
        if (SpeedInKMH < MinSpeed || Brake <= MinBrake)
        {
            return false;
        }
        if (IsWheelLock(WheelAngularSpeedFrontLeft, MinSlip) || IsWheelLock(WheelAngularSpeedRearLeft, MinSlip))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Mirror of IsWheelLockLeft for the right front and rear wheels, with the same speed and brake
    /// gates.
    /// </summary>
    public bool IsWheelLockRight(double MinSpeed, double MinBrake, double MinSlip)
    {
        if (SpeedInKMH < MinSpeed || Brake <= MinBrake)
        {
            return false;
        }
        if (IsWheelLock(WheelAngularSpeedFrontRight, MinSlip) || IsWheelLock(WheelAngularSpeedRearRight, MinSlip))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Left is tested first and right only when left is false, with all three limits passed through
    /// unchanged.
    /// </summary>
    public bool IsAtLeastOneWheelLocked(double MinSpeed, double MinBrake, double MinSlip)
    {
        return IsWheelLockLeft(MinSpeed, MinBrake, MinSlip) || IsWheelLockRight(MinSpeed, MinBrake, MinSlip);
    }
    /// <summary>
    /// A wheel counts as locked when its speed relative to the car speed falls below the threshold.
    /// Example: car 100, wheel 40, MinSlip 0.5 gives 0.4, which is locked; wheel 60 gives 0.6,
    /// which is not. At a car speed of 0, a moving wheel gives +Infinity and a stopped one gives
    /// NaN, and neither is below the threshold.
    /// </summary>
    private bool IsWheelLock(double WheelAngularSpeed, double SlipThreshhold)
    {
        if ((WheelAngularSpeed / this.SpeedInKMH) < SlipThreshhold)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// NaN marks an absent float. Infinity is not NaN, so it counts as present.
    /// </summary>
    public bool HasValue(float Value)
    {
        return !float.IsNaN(Value);
    }
    public bool HasValue(double Value)
    {
        return !double.IsNaN(Value);
    }
    /// <summary>
    /// NOT_AVAIABLE is the only state treated as absent; every other GTBoolValue counts as present
    /// and is then interpreted by ToBool.
    /// </summary>
    public bool HasValue(GTBoolValue gTBoolValue)
    {
        return gTBoolValue != GTBoolValue.NOT_AVAIABLE;
    }
    /// <summary>
    /// int.MinValue is reserved as the absent marker, so a real reading of int.MinValue cannot be
    /// told apart from missing data.
    /// </summary>
    public bool HasValue(int Value)
    {
        return Value != int.MinValue;
    }
    /// <summary>
    /// Only string.Empty counts as absent. A null string is not equal to string.Empty, so it
    /// reports as present while CarId or CarIdLong would return null.
    /// </summary>
    public bool HasValue(string Value)
    {
        return Value != string.Empty;
    }

}
