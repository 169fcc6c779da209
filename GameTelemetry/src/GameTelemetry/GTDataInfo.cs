/*
 * Wraps one telemetry snapshot (GTData) and the snapshot taken before it, and exposes three views:
 * raw values passed straight through, Has* checks that test whether a reading is present, and
 * Has*Changed checks that compare the current reading with the previous one. Missing readings are
 * marked by sentinels rather than nulls: NaN for float and double, int.MinValue for int, the
 * type's default for GTBoolValue and the empty string for text. The HasValue overloads at the end
 * apply those rules. Value getters never test presence, so callers should consult the matching
 * Has* property first. Helpers near the end combine speed, brake and per-wheel angular speeds into
 * wheel-spin and wheel-lock checks.
 */
using System;

namespace GameTelemetry
{
    /// <summary>
    /// Nothing is cached: each property reads the two stored snapshots at the moment it is called,
    /// so the same instance can be queried repeatedly without side effects.
    /// </summary>
    public class GTDataInfo
    {

        /// <summary>
        /// Current snapshot; every value getter and every Has* presence check reads from this one.
        /// </summary>
        private GTData _Data;
        /// <summary>
        /// Earlier snapshot, read only by the change-detection properties, which compare one of its
        /// fields against the same field of _Data.
        /// </summary>
        private GTData _PreviosData;

        /// <summary>
        /// Previos is optional so the first snapshot of a session, which has nothing before it, can
        /// still be wrapped.
        /// </summary>
        public GTDataInfo(GTData Data, GTData Previos = null)
        {
            if (Previos == null)
            {
                // Using the current snapshot as its own predecessor makes the change checks report
                // no change on the first frame: each requires the value to be present, and a
                // present value compared with itself is equal, since NaN, the only float unequal
                // to itself, is excluded by the presence test.
                Previos = Data;
            }

            _PreviosData = Previos;
            _Data = Data;
        }

        /// <summary>
        /// Gives direct access to the raw current snapshot; the previous snapshot is not exposed.
        /// </summary>
        public GTData DebugData
        {
            get
            {
                return _Data;
            }
        }

        // Meta
        //==========================
        public Int32 Major
        {
            get
            {
                return _Data.Major;
            }
        }

        public Int32 Minor
        {
            get
            {
                return _Data.Minor;
            }
        }

        public bool IsInGame
        {
            get
            {
                // The boolean comes from the GTBoolValue ToBool conversion, so a missing reading
                // still yields some bool here; use HasIsInGame to tell a reported false from a
                // reading that was never sent.
                return _Data.IsInGame.ToBool();
            }
        }

        public bool IsGamePaused
        {
            get
            {
                return _Data.IsGamePaused.ToBool();
            }
        }

        public int GamePhase
        {
            get
            {
                return _Data.GamePhase;
            }
        }

        public bool HasFrameID
        {
            get
            {
                // Same test as HasValue(int): int.MinValue is the marker for an absent frame
                // counter.
                return _Data.FrameID != int.MinValue;
            }
        }

        public bool HasFrameIDChanged
        {
            // Reads _Data.FrameID directly. Example: previous 41, current 42 gives true; current
            // int.MinValue gives false whatever the previous was; previous int.MinValue and
            // current 42 gives true, because the sentinel differs from any real frame number.
            get { return HasFrameID && _Data.FrameID != _PreviosData.FrameID; }
        }

        public Int32 FrameID
        {
            get
            {
                // Returns int.MinValue unchanged when the game sent no frame counter, so check
                // HasFrameID before using the number.
                return _Data.FrameID;
            }
        }



        public bool GarageStall
        {
            get { return _Data.GarageStall.ToBool(); }
        }


        // Player input
        //==========================
        public int UnderPlayerControl
        {
            // Passed through as an int rather than converted to bool like the other state flags;
            // absent readings come back as int.MinValue.
            get { return _Data.UnderPlayerControl; }
        }


        public float Throttle
        {
            // Absent pedal readings come back as NaN, and any arithmetic on them yields NaN, so
            // guard with HasThrottle before computing with the value.
            get { return _Data.Throttle; }
        }

        public float Brake
        {
            get { return _Data.Brake; }
        }

        public float Clutch
        {
            get { return _Data.Clutch; }
        }


        public float SteeringWheelAngle
        {
            get { return _Data.SteeringWheelAngle; }
        }

        public float SteeringWheelTorque
        {
            get { return _Data.SteeringWheelTorque; }
        }

        public float SteeringWheelTorque_ST
        {
            get { return _Data.SteeringWheelTorque_ST; }
        }

        // Speed
        //==========================
        public float SpeedInKMH
        {
            // This value is the reference speed for the spin and lock helpers below, which compare
            // it directly with the per-wheel angular speeds.
            get { return _Data.SpeedInKMH; }
        }

        public float VelocityX
        {
            get { return _Data.VelocityX; }
        }

        public float VelocityY
        {
            get { return _Data.VelocityY; }
        }

        public float VelocityZ
        {
            get { return _Data.VelocityZ; }
        }

        // Fuel
        //==========================
        public int FuelInPercentage_I
        {
            // Fuel is offered in both integer (_I) and float (_F) forms, each with its own
            // presence check and its own sentinel: int.MinValue for the _I values, NaN for the _F
            // values.
            get { return _Data.FuelInPercentage_I; }
        }

        public int FuelInLiters_I
        {
            get { return _Data.FuelInLiters_I; }
        }

        public int FuelMaxInLiters_I
        {
            get { return _Data.FuelMaxInLiters_I; }
        }

        public float FuelInPercentage_F
        {
            get { return _Data.FuelInPercentage_F; }
        }

        public float FuelInLiters_F
        {
            get { return _Data.FuelInLiters_F; }
        }

        public float FuelMaxInLiters_F
        {
            get { return _Data.FuelMaxInLiters_F; }
        }

        public float FuelPerLap
        {
            get { return _Data.FuelPerLap; }
        }

        public float FuelUsed
        {
            get { return _Data.FuelUsed; }
        }

        // Engine
        //==========================
        public int RPM
        {
            // Absent RPM comes back as int.MinValue; HasRPM and HasRPMChanged guard against it.
            get { return _Data.RPM; }
        }

        public int MaxRPM
        {
            get { return _Data.MaxRPM; }
        }

        public int EngineMap
        {
            get { return _Data.EngineMap; }
        }


        // Boost
        //==========================
        public int ErsPowerLevel
        {
            get { return _Data.ErsPowerLevel; }
        }

        public bool ManualBoost
        {
            // Converted with ToBool like the other flags; HasManualBoost separates a false reading
            // from a missing one.
            get { return _Data.ManualBoost.ToBool(); }
        }

        public bool ManualNoBoost
        {
            get { return _Data.ManualNoBoost.ToBool(); }
        }

        // Drag Systems
        //==========================
        public bool PushToPass
        {
            get { return _Data.PushToPass.ToBool(); }
        }

        public bool PushToPassStatus
        {
            // Converted with ToBool; HasPushToPassStatus reports whether the game sent this value
            // at all.
            get { return
                    _Data.PushToPassStatus.ToBool();
            }
        }
        public bool IsP2PActive
        {
            get { return _Data.IsP2PActive.ToBool(); }
        }

        public bool IsP2PAvailable
        {
            get { return _Data.IsP2PAvailable.ToBool(); }
        }

        public int PushToPassCount
        {
            get { return _Data.PushToPassCount; }
        }


        // iGear
        //==========================
        public int iGear
        {
            // The sign of the raw gear number carries its meaning for sGear: positive for forward
            // gears, zero for neutral, negative for reverse.
            get { return _Data.iGear; }
        }

        public string sGear
        {
            get
            {
                // Example: iGear 3 returns "[3]", 0 returns "[N]", -1 returns "[R]".
                if (_Data.iGear > 0)
                {
                    return $"[{_Data.iGear}]";
                }
                else if (_Data.iGear == 0)
                {
                    return $"[N]";
                }
                else //_Data.iGear < 0
                {
                    // Any negative value lands here, including the int.MinValue marker for a
                    // missing gear, so a missing gear also prints as "[R]"; check HasiGear to tell
                    // the two apart.
                    return $"[R]";
                }
            }
        }

        // Tires
        //==========================
        public float TyreTemperatureFrontLeftInCelsius
        {
            // Absent temperatures come back as NaN; each corner has its own presence check and
            // change check.
            get { return _Data.TyreTemperatureFrontLeftInCelsius; }
        }

        public float TyreTemperatureFrontRightInCelsius
        {
            get { return _Data.TyreTemperatureFrontRightInCelsius; }
        }

        public float TyreTemperatureRearLeftInCelsius
        {
            get { return _Data.TyreTemperatureRearLeftInCelsius; }
        }

        public float TyreTemperatureRearRightInCelsius
        {
            get { return _Data.TyreTemperatureRearRightInCelsius; }
        }

        public float TyrePressureFrontLeftInPSI
        {
            // Pressures are passed through without conversion; absent ones come back as NaN.
            get { return _Data.TyrePressureFrontLeftInPSI; }
        }

        public float TyrePressureFrontRightInPSI
        {
            get { return _Data.TyrePressureFrontRightInPSI; }
        }

        public float TyrePressureRearLeftInPSI
        {
            get { return _Data.TyrePressureRearLeftInPSI; }
        }

        public float TyrePressureRearRightInPSI
        {
            get { return _Data.TyrePressureRearRightInPSI; }
        }

        // Assists
        //==========================
        public bool IsTcActive
        {
            // Assist flags go through ToBool, while the matching level values (TcValue, AbsValue)
            // are plain ints whose absence is int.MinValue.
            get { return _Data.IsTcActive.ToBool(); }
        }

        public bool IsTcCutActive
        {
            get { return _Data.IsTcCutActive.ToBool(); }
        }

        public bool IsAbsActive
        {
            get { return _Data.IsAbsActive.ToBool(); }
        }

        public int TcValue
        {
            get { return _Data.TcValue; }
        }

        public int TcCutValue
        {
            get { return _Data.TcCutValue; }
        }

        public int AbsValue
        {
            get { return _Data.AbsValue; }
        }

        public bool IsDrsAllowed
        {
            get { return _Data.IsDrsAllowed.ToBool(); }
        }

        public bool IsDrsActive
        {
            get { return _Data.IsDrsActive.ToBool(); }
        }


        // Pit
        //==========================
        public bool IsInPit
        {
            // Pit state flags are converted with ToBool; HasIsInPit and its neighbours report
            // whether each was sent.
            get { return _Data.IsInPit.ToBool(); }
        }

        public bool IsInPitLane
        {
            get { return _Data.IsInPitLane.ToBool(); }
        }


        public bool IsPitLimiterOn
        {
            get { return _Data.IsPitLimiterOn.ToBool(); }
        }

     

        public bool IsInPitLedDisplay
        {
           get { return _Data.IsInPitLedDisplay.ToBool(); }
        }

        // TC Settings and Values
        //==========================
        public float BrakeBias
        {
            // The float bias and its whole, decimal and offset integer parts are read as separate
            // fields, each with its own presence check; nothing here derives one from another.
            get { return _Data.BrakeBias; }
        }

        public int BrakeBiasWhole
        {
            get { return _Data.BrakeBiasWhole; }
        }

        public int BrakeBiasDecimal
        {
            get { return _Data.BrakeBiasDecimal; }
        }

        public int BrakeBiasOffset
        {
            get { return _Data.BrakeBiasOffset; }
        }


        // Session
        //==========================

        public int LapNumber
        {
            get
            {
                // Absent lap numbers come back as int.MinValue; HasLapNumberChanged compares this
                // with the previous snapshot.
                return _Data.LapNumber;
            }
        }

        public int LapTotal
        {
            get { return _Data.LapTotal; }
        }

        public int Sector
        {
            get { return _Data.Sector; }
        }

        public int Position
        {
            get { return _Data.Position; }
        }

        public int CountCar
        {
            get
            {
                // Car count passed through; int.MinValue when not reported.
                return _Data.CountCar;
            }
        }


        public float WaterTemperatureInCelsius
        {
            get { return _Data.WaterTemperatureInCelsius; }
        }

        public float OilTemperatureInCelsius
        {
            get { return _Data.OilTemperatureInCelsius; }
        }

        // Suspension
        //==========================
        public Double SuspensionTravelFrontLeft
        {
            // Suspension values are doubles with NaN as the missing marker. The *Previous variants
            // below are fields of the current snapshot itself, separate from the _PreviosData
            // snapshot used for change detection.
            get { return _Data.SuspensionTravelFrontLeft; }
        }

        public Double SuspensionTravelFrontRight
        {
            get { return _Data.SuspensionTravelFrontRight; }
        }

        public Double SuspensionTravelRearLeft
        {
            get { return _Data.SuspensionTravelRearLeft; }
        }

        public Double SuspensionTravelRearRight
        {
            get { return _Data.SuspensionTravelRearRight; }
        }

        public Double SuspensionTravelDeltaFrontLeft
        {
            get { return _Data.SuspensionTravelDeltaFrontLeft; }
        }

        public Double SuspensionTravelDeltaFrontRight
        {
            get { return _Data.SuspensionTravelDeltaFrontRight; }
        }


        public Double SuspensionTravelDeltaRearLeft
        {
            get { return _Data.SuspensionTravelDeltaRearLeft; }
        }

        public Double SuspensionTravelDeltaRearRight
        {
            get { return _Data.SuspensionTravelDeltaRearRight; }
        }

        public Double SuspensionTravelPreviousFrontLeft
        {
            get { return _Data.SuspensionTravelPreviousFrontLeft; }
        }

        public Double SuspensionTravelPreviousFrontRight
        {
            get { return _Data.SuspensionTravelPreviousFrontRight; }
        }

        public Double SuspensionTravelPreviousRearLeft
        {
            get { return _Data.SuspensionTravelPreviousRearLeft; }
        }

        public Double SuspensionTravelPreviousRearRight
        {
            get { return _Data.SuspensionTravelPreviousRearRight; }
        }

        //Wheel Movement
        //==========================
        public Double WheelAngularSpeedFrontLeft
        {
            // Math.Abs drops the sign, so the spin and lock checks compare magnitude only,
            // whatever the sign of the raw value. NaN stays NaN through Math.Abs, which keeps this
            // consistent with HasWheelAngularSpeedFrontLeft reading the raw field.
            get { return Math.Abs(_Data.WheelAngularSpeedFrontLeft); }
        }

        public Double WheelAngularSpeedFrontRight
        {
            get { return Math.Abs(_Data.WheelAngularSpeedFrontRight); }
        }

        public Double WheelAngularSpeedRearLeft
        {
            get { return Math.Abs(_Data.WheelAngularSpeedRearLeft); }
        }

        public Double WheelAngularSpeedRearRight
        {
            get { return Math.Abs(_Data.WheelAngularSpeedRearRight); }
        }

        public double WheelSlipFrontLeft
        {
            // Slip values are passed through as they arrive; unlike angular speed, the sign is
            // kept.
            get { return _Data.WheelSlipFrontLeft; }
        }

        public double WheelSlipFrontRight
        {
            get { return _Data.WheelSlipFrontRight; }
        }

        public double WheelSlipRearLeft
        {
            get { return _Data.WheelSlipRearLeft; }
        }

        public double WheelSlipRearRight
        {
            get { return _Data.WheelSlipRearRight; }
        }

        public double WheelSlipAngleFrontLeft
        {
            get { return _Data.WheelSlipAngleFrontLeft; }
        }

        public double WheelSlipAngleFrontRight
        {
            get { return _Data.WheelSlipAngleFrontRight; }
        }

        public double WheelSlipAngleRearLeft
        {
            get { return _Data.WheelSlipAngleRearLeft; }
        }

        public double WheelSlipAngleRearRight
        {
            get { return _Data.WheelSlipAngleRearRight; }
        }


        public float WheelSpinThreshold
        {
            // Added to SpeedInKMH by the spin helpers to form the speed a wheel must exceed to
            // count as spinning.
            get { return _Data.WheelSpinThreshold; }
        }

        public float WheelLockThreshold
        {
            get { return _Data.WheelLockThreshold; }
        }

        // Times
        //==========================
        public float TimeLapCurrent
        {
            // Lap times pass through as floats with NaN for absent values.
            get { return _Data.TimeLapCurrent; }
        }

        public float TimeLapLast
        {
            get { return _Data.TimeLapLast; }
        }

        public float TimeLapBest
        {
            get { return _Data.TimeLapBest; }
        }

        public float DeltaLapTime
        {
            get { return _Data.DeltaLapTime; }
        }

        public float EstimatedLapTime
        {
            get { return _Data.EstimatedLapTime; }
        }

        public float SplitTime
        {
            get { return _Data.SplitTime; }
        }

        public float TimeCarAhead
        {
            get { return _Data.TimeCarAhead; }
        }

        public float TimeCarBehind
        {
            get { return _Data.TimeCarBehind; }
        }

        // Car & Colors
        //=====================

        public int PLayerCarId
        {
            // Integer car identifier with int.MinValue as its missing marker, unlike CarId and
            // CarIdLong, which are strings.
            get { return _Data.PLayerCarId; }
        }

        public String CarId
        {
            // An empty string here counts as missing, per HasValue(string).
            get { return _Data.CarId; }
        }

        public String CarIdLong
        {
            get { return _Data.CarIdLong; }
        }

        // Local Flags
        //==========================
        public bool IsFlagRed
        {
            // Each local flag is converted with ToBool; the global flags below read separate
            // fields of the snapshot.
            get { return _Data.IsFlagRed.ToBool(); }
        }

        public bool IsFlagYellow
        {
            get { return _Data.IsFlagYellow.ToBool(); }
        }

        public bool IsFlagBlue
        {
            get { return _Data.IsFlagBlue.ToBool(); }
        }

        public bool IsFlagGreen
        {
            get { return _Data.IsFlagGreen.ToBool(); }
        }

        public bool IsFlagWhite
        {
            get { return _Data.IsFlagWhite.ToBool(); }
        }

        public bool IsFlagCheckered
        {
            get { return _Data.IsFlagCheckered.ToBool(); }
        }
        public bool IsFlagOrange
        {
            get { return _Data.IsFlagOrange.ToBool(); }
        }


        // Global Flags
        //==========================
        public bool IsGlobalFlagRed
        {
            // Global flags read their own snapshot fields, independent of the local IsFlag* values
            // above.
            get { return _Data.IsGlobalFlagRed.ToBool(); }
        }

        public bool IsGlobalFlagYellow
        {
            get { return _Data.IsGlobalFlagYellow.ToBool(); }
        }
        public bool IsGlobalFlagYellow1
        {
            get { return _Data.IsGlobalFlagYellow1.ToBool(); }
        }
        public bool IsGlobalFlagYellow2
        {
            get { return _Data.IsGlobalFlagYellow2.ToBool(); }
        }

        public bool IsGlobalFlagYellow3
        {
            get { return _Data.IsGlobalFlagYellow3.ToBool(); }
        }

        public bool IsGlobalFlagBlue
        {
            get { return _Data.IsGlobalFlagBlue.ToBool(); }
        }
        public bool IsGlobalFlagGreen
        {
            get { return _Data.IsGlobalFlagGreen.ToBool(); }
        }
        public bool IsGlobalFlagWhite
        {
            get { return _Data.IsGlobalFlagWhite.ToBool(); }
        }

        public bool IsGlobalFlagCheckered
        {
            // Reads the snapshot field spelled IsGlobalFlagChequered, although this property is
            // spelled Checkered.
            get { return _Data.IsGlobalFlagChequered.ToBool(); }
        }
        public bool IsGlobalFlagOrange
        {
            get { return _Data.IsGlobalFlagOrange.ToBool(); }
        }

        // Lights
        //==========================
        public bool IsRainLights
        {
            // Lights are converted with ToBool; the matching presence checks are named without the
            // Is prefix (HasRainLights and so on).
            get { return _Data.IsRainLights.ToBool(); }
        }

        public bool IsFlashinglights
        {
            get { return _Data.IsFlashinglights.ToBool(); }
        }

        public bool IsLightsOn
        {
            get { return _Data.IsLightsOn.ToBool(); }
        }

        public bool IsDirectionLightsLeft
        {
            get { return _Data.IsDirectionLightsLeft.ToBool(); }
        }

        public bool IsDirectionLightsRight
        {
            get { return _Data.IsDirectionLightsRight.ToBool(); }
        }


        // Display
        //==========================
        public int MainDisplayIndex
        {
            // Display indices are plain ints with int.MinValue marking absence.
            get { return _Data.MainDisplayIndex; }
        }

        public int SecondaryDisplayIndex
        {
            get { return _Data.SecondaryDisplayIndex; }
        }

        public bool HasIsInGame
        {
            // From here on each Has* property hands the raw field to the HasValue overload that
            // matches its type, so the missing marker tested depends on the field type.
            get { return HasValue(_Data.IsInGame); }
        }
        public bool HasIsGamePaused
        {
            get { return HasValue(_Data.IsGamePaused); }
        }

        public bool HasGamePhase
        {
            // GamePhase is an int, so this uses the int overload and tests for int.MinValue.
            get { return HasValue(_Data.GamePhase); }
        }

        public bool HasGarageStall
        {
            get { return HasValue(_Data.GarageStall); }
        }

        public bool HasUnderPlayerControl
        {
            get { return HasValue(_Data.UnderPlayerControl); }
        }

        // Player input
        //==========================
        public bool HasThrottle
        {
            // Float overload: true unless the throttle reading is NaN.
            get { return HasValue(_Data.Throttle); }
        }

        public bool HasBrake
        {
            get { return HasValue(_Data.Brake); }
        }

        public bool HasClutch
        {
            get { return HasValue(_Data.Clutch); }
        }

        public bool HasSteeringWheelAngle
        {
            get { return HasValue(_Data.SteeringWheelAngle); }
        }

        public bool HasSteeringWheelTorque
        {
            get { return HasValue(_Data.SteeringWheelTorque); }
        }

        public bool HasSteeringWheelTorque_ST
        {
            get { return HasValue(_Data.SteeringWheelTorque_ST); }
        }

        // Speed
        //==========================
        public bool HasSpeedInKMH
        {
            get { return HasValue(_Data.SpeedInKMH); }
        }

        public bool HasSpeedInKMHChanged
        {
            // Exact float comparison: 100.0 followed by 100.01 counts as a change, so any jitter
            // in the reported speed counts as a change on every frame.
            get { return HasSpeedInKMH && SpeedInKMH != _PreviosData.SpeedInKMH; }
        }

        public bool HasVelocityX
        {
            get { return HasValue(_Data.VelocityX); }
        }

        public bool HasVelocityY
        {
            get { return HasValue(_Data.VelocityY); }
        }

        public bool HasVelocityZ
        {
            get { return HasValue(_Data.VelocityZ); }
        }

        // Fuel
        //==========================
        public bool HasFuelInPercentage_I
        {
            get { return HasValue(_Data.FuelInPercentage_I); }
        }

        public bool HasFuelInLiters_I
        {
            get { return HasValue(_Data.FuelInLiters_I); }
        }

        public bool HasFuelInLitersChanged_I
        {
            // Integer fuel is tracked separately from the float version, so the two change checks
            // can disagree on the same pair of frames.
            get { return HasFuelInLiters_I && FuelInLiters_I != _PreviosData.FuelInLiters_I; }
        }

        public bool HasFuelInPercentage_F
        {
            get { return HasValue(_Data.FuelInPercentage_F); }
        }

        public bool HasFuelInLiters_F
        {
            get { return HasValue(_Data.FuelInLiters_F); }
        }

        public bool HasFuelInLitersChanged_F
        {
            // Exact float comparison; a previous reading of NaN against a present current reading
            // counts as changed.
            get { return HasFuelInLiters_F && FuelInLiters_F != _PreviosData.FuelInLiters_F; }
        }

        public bool HasFuelMaxInLiters_I
        {
            get { return HasValue(_Data.FuelMaxInLiters_I); }
        }

        public bool HasFuelMaxInLiters_F
        {
            get { return HasValue(_Data.FuelMaxInLiters_F); }
        }

        public bool HasFuelPerLap
        {
            get { return HasValue(_Data.FuelPerLap); }
        }

        public bool HasFuelUsed
        {
            get { return HasValue(_Data.FuelUsed); }
        }

        // Engine
        //==========================
        public bool HasRPM
        {
            get { return HasValue(_Data.RPM); }
        }

        public bool HasRPMChanged
        {
            // Compares the raw fields directly; a previous RPM of int.MinValue against a present
            // current value reports a change.
            get { return HasRPM && _Data.RPM != _PreviosData.RPM; }
        }

        public bool HasMaxRPM
        {
            get { return HasValue(_Data.MaxRPM); }
        }

        public bool HasEngineMap
        {
            get { return HasValue(_Data.EngineMap); }
        }

        public bool HasEngineMapChanged
        {
            // A change in the selected engine map, from the previous snapshot to this one, reports
            // true only when the current map is present.
            get { return HasEngineMap && EngineMap != _PreviosData.EngineMap; }
        }

        // Boost
        //==========================
        public bool HasErsPowerLevel
        {
            get { return HasValue(_Data.ErsPowerLevel); }
        }

        public bool HasErsPowerLevelChanged
        {
            // Same pattern as the other change checks: current present and different from the
            // previous snapshot's field.
            get { return HasErsPowerLevel && ErsPowerLevel != _PreviosData.ErsPowerLevel; }
        }

        public bool HasManualBoost
        {
            get { return HasValue(_Data.ManualBoost); }
        }

        public bool HasManualNoBoost
        {
            get { return HasValue(_Data.ManualNoBoost); }
        }

        // Drag Systems
        //==========================
        public bool HasPushToPass
        {
            get { return HasValue(_Data.PushToPass); }
        }

        public bool HasPushToPassStatus
        {
            get { return HasValue(_Data.PushToPassStatus); }
        }

        public bool HasIsP2PActive
        {
            get { return HasValue(_Data.IsP2PActive); }
        }

        public bool HasIsP2PAvailable
        {
            get { return HasValue(_Data.IsP2PAvailable); }
        }

        public bool HasPushToPassCount
        {
            get { return HasValue(_Data.PushToPassCount); }
        }


        // iGear
        //==========================
        public bool HasiGear
        {
            // int overload; a missing gear is int.MinValue, which sGear would otherwise render as
            // "[R]".
            get { return HasValue(_Data.iGear); }
        }

        public bool HasIGearChanged
        {
            // Example: previous 2, current 3 gives true; previous 3, current 3 gives false;
            // current missing gives false.
            get { return HasiGear && _PreviosData.iGear != iGear; }
        }

        // Tires
        //==========================
        public bool HasTyreTemperatureFrontLeftInCelsius
        {
            get { return HasValue(_Data.TyreTemperatureFrontLeftInCelsius); }
        }

        public bool HasTyreTemperatureFrontLeftInCelsiusChanged
        {
            // Exact float comparison of the front-left temperature; the other three corners below
            // follow the same pattern.
            get { return HasTyreTemperatureFrontLeftInCelsius && TyreTemperatureFrontLeftInCelsius != _PreviosData.TyreTemperatureFrontLeftInCelsius; }
        }

        public bool HasTyreTemperatureFrontRightInCelsius
        {
            get { return HasValue(_Data.TyreTemperatureFrontRightInCelsius); }
        }

        public bool HasTyreTemperatureFrontRightInCelsiusChanged
        {
            get { return HasTyreTemperatureFrontRightInCelsius && TyreTemperatureFrontRightInCelsius != _PreviosData.TyreTemperatureFrontRightInCelsius; }
        }

        public bool HasTyreTemperatureRearLeftInCelsius
        {
            get { return HasValue(_Data.TyreTemperatureRearLeftInCelsius); }
        }

        public bool HasTyreTemperatureRearLeftInCelsiusChanged
        {
            get { return HasTyreTemperatureRearLeftInCelsius && TyreTemperatureRearLeftInCelsius != _PreviosData.TyreTemperatureRearLeftInCelsius; }
        }

        public bool HasTyreTemperatureRearRightInCelsius
        {
            get { return HasValue(_Data.TyreTemperatureRearRightInCelsius); }
        }

        public bool HasTyreTemperatureRearRightInCelsiusChanged
        {
            get { return HasTyreTemperatureRearRightInCelsius && TyreTemperatureRearRightInCelsius != _PreviosData.TyreTemperatureRearRightInCelsius; }
        }

        public bool HasTyrePressureFrontLeftInPSI
        {
            get { return HasValue(_Data.TyrePressureFrontLeftInPSI); }
        }

        public bool HasTyrePressureFrontRightInPSI
        {
            get { return HasValue(_Data.TyrePressureFrontRightInPSI); }
        }

        public bool HasTyrePressureRearLeftInPSI
        {
            get { return HasValue(_Data.TyrePressureRearLeftInPSI); }
        }

        public bool HasTyrePressureRearRightInPSI
        {
            get { return HasValue(_Data.TyrePressureRearRightInPSI); }
        }

        // Assists
        //==========================
        public bool HasIsTcActive
        {
            get { return HasValue(_Data.IsTcActive); }
        }

        public bool HasIsTcCutActive
        {
            get { return HasValue(_Data.IsTcCutActive); }
        }

        public bool HasIsAbsActive
        {
            get { return HasValue(_Data.IsAbsActive); }
        }

        public bool HasTcValue
        {
            get { return HasValue(_Data.TcValue); }
        }

        public bool HasTCValueChanged
        {
            // Traction-control level change, guarded by HasTcValue so a missing current value
            // never reports a change.
            get { return HasTcValue && TcValue != _PreviosData.TcValue; }
        }

        public bool HasTcCutValue
        {
            get { return HasValue(_Data.TcCutValue); }
        }

        public bool HasAbsValue
        {
            get { return HasValue(_Data.AbsValue); }
        }

        public bool HasAbsValueChanged
        {
            get { return HasAbsValue && AbsValue != _PreviosData.AbsValue; }
        }

        public bool HasIsDrsAllowed
        {
            get { return HasValue(_Data.IsDrsAllowed); }
        }

        public bool HasIsDrsAllowedChanged
        {
            // Compares the ToBool results rather than the raw GTBoolValue fields, so two raw
            // values that convert to the same bool count as unchanged.
            get { return HasIsDrsAllowed && IsDrsAllowed != _PreviosData.IsDrsAllowed.ToBool(); }
        }

        public bool HasIsDrsActive
        {
            get { return HasValue(_Data.IsDrsActive); }
        }

        public bool HasIsDrsActiveChanged
        {
            // Same ToBool-based comparison as HasIsDrsAllowedChanged, applied to the DRS active
            // flag.
            get { return HasIsDrsActive && IsDrsActive != _PreviosData.IsDrsActive.ToBool(); }
        }

        // Pit
        //==========================
        public bool HasIsInPit
        {
            // GTBoolValue overload: present unless the field equals the type's default.
            get { return HasValue(_Data.IsInPit); }
        }

        public bool HasIsInPitLane
        {
            get { return HasValue(_Data.IsInPitLane); }
        }

        public bool HasIsPitLimiterOn
        {
            get { return HasValue(_Data.IsPitLimiterOn); }
        }

        public bool HasIsInPitLedDisplay
        {
            get { return HasValue(_Data.IsInPitLedDisplay); }
        }


        // TC Settings and Values
        //==========================
        public bool HasBrakeBias
        {
            get { return HasValue(_Data.BrakeBias); }
        }
        public bool HasBrakeBiasChanged
        {
            // Exact float comparison of the current bias with the previous snapshot's bias.
            get { return HasBrakeBias && BrakeBias != _PreviosData.BrakeBias; }
        }

        public bool HasBrakeBiasWhole
        {
            get { return HasValue(_Data.BrakeBiasWhole); }
        }

        public bool HasBrakeBiasDecimal
        {
            get { return HasValue(_Data.BrakeBiasDecimal); }
        }

        public bool HasBrakeBiasOffset
        {
            get { return HasValue(_Data.BrakeBiasOffset); }
        }

        public bool HasLapNumber
        {
            get
            {
                return HasValue(_Data.LapNumber);
            }
        }
        public bool HasLapNumberChanged
        {
            // Example: previous lap 3, current lap 4 gives true; both 4 gives false; current
            // missing gives false.
            get { return HasLapNumber && LapNumber != _PreviosData.LapNumber; }
        }

        public bool HasLapTotal
        {
            get { return HasValue(_Data.LapTotal); }
        }

        public bool HasSector
        {
            get { return HasValue(_Data.Sector); }
        }
        public bool HasSectorChanged
        {
            // Sector change between the two snapshots; a missing current sector never reports a
            // change.
            get { return HasSector && Sector != _PreviosData.Sector; }
        }

        public bool HasPosition
        {
            get { return HasValue(_Data.Position); }
        }
        public bool HasPositionChanged
        {
            // Position change between the two snapshots, guarded by HasPosition.
            get { return HasPosition && Position != _PreviosData.Position; }
        }

        public bool HasCountCar {
            // int overload: false only when the car count is int.MinValue.
            get { return HasValue(_Data.CountCar); } 
        }

        public bool HasWaterTemperatureInCelsius
        {
            get { return HasValue(_Data.WaterTemperatureInCelsius); }
        }

        public bool HasOilTemperatureInCelsius
        {
            get { return HasValue(_Data.OilTemperatureInCelsius); }
        }

        public bool HasOilTemperatureInCelsiusChanged
        {
            // Exact float comparison, guarded by HasOilTemperatureInCelsius.
            get { return HasOilTemperatureInCelsius && OilTemperatureInCelsius != _PreviosData.OilTemperatureInCelsius; }
        }


        // Suspension
        //==========================
        public bool HasSuspensionTravelFrontLeft
        {
            // double overload: present unless the travel value is NaN.
            get { return HasValue(_Data.SuspensionTravelFrontLeft); }
        }

        public bool HasSuspensionTravelFrontRight
        {
            get { return HasValue(_Data.SuspensionTravelFrontRight); }
        }

        public bool HasSuspensionTravelRearLeft
        {
            get { return HasValue(_Data.SuspensionTravelRearLeft); }
        }

        public bool HasSuspensionTravelRearRight
        {
            get { return HasValue(_Data.SuspensionTravelRearRight); }
        }

        public bool HasSuspensionTravelDeltaFrontLeft
        {
            get { return HasValue(_Data.SuspensionTravelDeltaFrontLeft); }
        }

        public bool HasSuspensionTravelDeltaFrontRight
        {
            get { return HasValue(_Data.SuspensionTravelDeltaFrontRight); }
        }


        public bool HasSuspensionTravelDeltaRearLeft
        {
            get { return HasValue(_Data.SuspensionTravelDeltaRearLeft); }
        }

        public bool HasSuspensionTravelDeltaRearRight
        {
            get { return HasValue(_Data.SuspensionTravelDeltaRearRight); }
        }

        public bool HasSuspensionTravelPreviousFrontLeft
        {
            get { return HasValue(_Data.SuspensionTravelPreviousFrontLeft); }
        }

        public bool HasSuspensionTravelPreviousFrontRight
        {
            get { return HasValue(_Data.SuspensionTravelPreviousFrontRight); }
        }

        public bool HasSuspensionTravelPreviousRearLeft
        {
            get { return HasValue(_Data.SuspensionTravelPreviousRearLeft); }
        }

        public bool HasSuspensionTravelPreviousRearRight
        {
            get { return HasValue(_Data.SuspensionTravelPreviousRearRight); }
        }

        //Wheel Movement
        //==========================
        public bool HasWheelAngularSpeedFrontLeft
        {
            // Tests the raw field rather than the Math.Abs result; both give the same answer,
            // because Math.Abs keeps NaN as NaN.
            get { return HasValue(_Data.WheelAngularSpeedFrontLeft); }
        }

        public bool HasWheelAngularSpeedFrontRight
        {
            get { return HasValue(_Data.WheelAngularSpeedFrontRight); }
        }

        public bool HasWheelAngularSpeedRearLeft
        {
            get { return HasValue(_Data.WheelAngularSpeedRearLeft); }
        }

        public bool HasWheelAngularSpeedRearRight
        {
            get { return HasValue(_Data.WheelAngularSpeedRearRight); }
        }

        public bool HasWheelSlipFrontLeft
        {
            // double overload applied to the raw slip value.
            get { return HasValue(_Data.WheelSlipFrontLeft); }
        }

        public bool HasWheelSlipFrontRight
        {
            get { return HasValue(_Data.WheelSlipFrontRight); }
        }

        public bool HasWheelSlipRearLeft
        {
            get { return HasValue(_Data.WheelSlipRearLeft); }
        }

        public bool HasWheelSlipRearRight
        {
            get { return HasValue(_Data.WheelSlipRearRight); }
        }

        public bool HasWheelSlipAngleFrontLeft
        {
            get { return HasValue(_Data.WheelSlipAngleFrontLeft); }
        }

        public bool HasWheelSlipAngleFrontRight
        {
            get { return HasValue(_Data.WheelSlipAngleFrontRight); }
        }

        public bool HasWheelSlipAngleRearLeft
        {
            get { return HasValue(_Data.WheelSlipAngleRearLeft); }
        }

        public bool HasWheelSlipAngleRearRight
        {
            get { return HasValue(_Data.WheelSlipAngleRearRight); }
        }


        public bool HasWheelSpinThreshold
        {
            // SupportWheelSpin depends on this, since the spin helpers add the threshold to the
            // vehicle speed.
            get { return HasValue(_Data.WheelSpinThreshold); }
        }

        public bool HasWheelLockThreshold
        {
            get { return HasValue(_Data.WheelLockThreshold); }
        }

        // Times
        //==========================
        public bool HasTimeLapCurrent
        {
            get { return HasValue(_Data.TimeLapCurrent); }
        }

        public bool HasTimeLapLast
        {
            get { return HasValue(_Data.TimeLapLast); }
        }

        public bool HasTimeLapBest
        {
            get { return HasValue(_Data.TimeLapBest); }
        }
        public bool HasTimeLapBestChanged
        {
            // Compares the text form of both floats rather than the numbers, so equality follows
            // float.ToString under the current culture; a previous value of NaN prints as "NaN"
            // and so counts as changed.
            get { return HasTimeLapBest && TimeLapBest.ToString() != _PreviosData.TimeLapBest.ToString(); }
        }


        public bool HasDeltaLapTime
        {
            get { return HasValue(_Data.DeltaLapTime); }
        }

        public bool HasEstimatedLapTime
        {
            get { return HasValue(_Data.EstimatedLapTime); }
        }

        public bool HasSplitTime
        {
            get { return HasValue(_Data.SplitTime); }
        }

        public bool HasTimeCarAhead
        {
            get { return HasValue(_Data.TimeCarAhead); }
        }

        public bool HasTimeCarBehind
        {
            get { return HasValue(_Data.TimeCarBehind); }
        }

        // Car & Colors
        //=====================

        public bool HasPLayerCarId
        {
            get { return HasValue(_Data.PLayerCarId); }
        }

        public bool HasCarId
        {
            // string overload: only the empty string counts as missing.
            get { return HasValue(_Data.CarId); }
        }

        public bool HasCarIdLong
        {
            get { return HasValue(_Data.CarIdLong); }
        }

        // Local Flags
        //==========================
        public bool HasIsFlagRed
        {
            // GTBoolValue overload; the other local flag checks below use the same test.
            get { return HasValue(_Data.IsFlagRed); }
        }

        public bool HasIsFlagYellow
        {
            get { return HasValue(_Data.IsFlagYellow); }
        }

        public bool HasIsFlagBlue
        {
            get { return HasValue(_Data.IsFlagBlue); }
        }

        public bool HasIsFlagGreen
        {
            get { return HasValue(_Data.IsFlagGreen); }
        }

        public bool HasIsFlagWhite
        {
            get { return HasValue(_Data.IsFlagWhite); }
        }

        public bool HasIsFlagCheckered
        {
            get { return HasValue(_Data.IsFlagCheckered); }
        }
        public bool HasIsFlagOrange
        {
            get { return HasValue(_Data.IsFlagOrange); }
        }

        // Global Flags
        //==========================
        public bool HasIsGlobalFlagRed
        {
            // Presence of each global flag is checked independently of the matching local flag.
            get { return HasValue(_Data.IsGlobalFlagRed); }
        }

        public bool HasIsGlobalFlagYellow
        {
            get { return HasValue(_Data.IsGlobalFlagYellow); }
        }
        public bool HasIsGlobalFlagYellow1
        {
            get { return HasValue(_Data.IsGlobalFlagYellow1); }
        }
        public bool HasIsGlobalFlagYellow2
        {
            get { return HasValue(_Data.IsGlobalFlagYellow2); }
        }

        public bool HasIsGlobalFlagYellow3
        {
            get { return HasValue(_Data.IsGlobalFlagYellow3); }
        }

        public bool HasIsGlobalFlagBlue
        {
            get { return HasValue(_Data.IsGlobalFlagBlue); }
        }
        public bool HasIsGlobalFlagGreen
        {
            get { return HasValue(_Data.IsGlobalFlagGreen); }
        }
        public bool HasIsGlobalFlagWhite
        {
            get { return HasValue(_Data.IsGlobalFlagWhite); }
        }

        public bool HasIsGlobalFlagCheckered
        {
            // Reads the IsGlobalFlagChequered field, matching the IsGlobalFlagCheckered getter.
            get { return HasValue(_Data.IsGlobalFlagChequered); }
        }
        public bool HasIsGlobalFlagOrange
        {
            get { return HasValue(_Data.IsGlobalFlagOrange); }
        }

        // Lights
        //==========================
        public bool HasRainLights
        {
            // Named without the Is prefix, but tests the IsRainLights field.
            get { return HasValue(_Data.IsRainLights); }
        }

        public bool HasFlashinglights
        {
            get { return HasValue(_Data.IsFlashinglights); }
        }

        public bool HasLightsOn
        {
            get { return HasValue(_Data.IsLightsOn); }
        }

        public bool HasDirectionLightsLeft
        {
            get { return HasValue(_Data.IsDirectionLightsLeft); }
        }

        public bool HasDirectionLightsRight
        {
            get { return HasValue(_Data.IsDirectionLightsRight); }
        }


        // Display
        //==========================
        public bool HasMainDisplayIndex
        {
            // int overload; false only for int.MinValue.
            get { return HasValue(_Data.MainDisplayIndex); }
        }

        public bool HasSecondaryDisplayIndex
        {
            get { return HasValue(_Data.SecondaryDisplayIndex); }
        }




        //Helper methods
        //===========================
        public bool SupportAngularSpeed()
        {
            // True when any one wheel reports angular speed. The spin and lock checks still read
            // all four wheels, and a missing wheel is NaN, which fails every comparison and so
            // never reports spin or lock.
            return HasWheelAngularSpeedRearRight || HasWheelAngularSpeedRearLeft
                || HasWheelAngularSpeedFrontLeft || HasWheelAngularSpeedFrontRight;
        }

        public bool SupportWheelSpin()
        {
            // Spin detection needs both wheel speeds and the threshold, because the threshold is
            // added to vehicle speed in the spin checks.
            return SupportAngularSpeed() && HasWheelSpinThreshold;
        }

        public bool IsAtLeastOneWheelSpinning(double MinSpeed)
        {
            // Short-circuits: the right side is evaluated only when no left wheel is spinning.
            return IsWheelSpinningLeft(MinSpeed) || IsWheelSpinningRight(MinSpeed);
        }

        public bool IsWheelSpinningLeft(double MinSpeed)
        { 
            //No spin under speed, also 0?
            if (SpeedInKMH < MinSpeed)
            {
                // Below MinSpeed no spin is reported. A NaN speed passes this test, since NaN <
                // MinSpeed is false, but then the threshold is NaN and the comparisons below fail,
                // so the result is still false.
                return false;
            }

            // Example: speed 100 km/h and WheelSpinThreshold 10 give a threshold of 110; a
            // front-left magnitude of 115 reports spin, and 108 does not.
            double ThreshHold = SpeedInKMH + WheelSpinThreshold;

            // Front and rear on the same side are checked together, so one spinning wheel is
            // enough for a true result.
            if (WheelAngularSpeedFrontLeft > ThreshHold || WheelAngularSpeedRearLeft > ThreshHold)
            {
                return true;
            }

            return false;
        }


        public bool IsWheelSpinningRight(double MinSpeed)
        {
            //No spin under speed, also 0?
            if (SpeedInKMH < MinSpeed)
            {
                return false;
            }

            // Same threshold as the left-side check: vehicle speed plus WheelSpinThreshold.
            double ThreshHold = SpeedInKMH + WheelSpinThreshold;

            if (WheelAngularSpeedFrontRight > ThreshHold || WheelAngularSpeedRearRight > ThreshHold )
            {
                return true;
            }

            return false;
        }

        public bool SupportWheelLock()
        {
            // Lock detection needs wheel speeds, brake input and vehicle speed, because it divides
            // wheel speed by vehicle speed only while braking.
            return SupportAngularSpeed() && HasBrake && HasSpeedInKMH;
        }

        public bool IsWheelLockLeft(double MinSpeed, double MinBrake, double MinSlip)
        {
            //No lock under speed, also 0?
            if (SpeedInKMH < MinSpeed || Brake <= MinBrake)
            {
                // Lock is reported only while braking strictly above MinBrake: a brake value equal
                // to MinBrake returns false, and so does a NaN brake, because NaN <= MinBrake is
                // false but the lock ratio below then decides.
                return false;
            }

            // A lock on either the front or rear left wheel makes the left side count as locked.
            return IsWheelLock(WheelAngularSpeedFrontLeft, MinSlip) || IsWheelLock(WheelAngularSpeedRearLeft, MinSlip);
        }


        public bool IsWheelLockRight(double MinSpeed, double MinBrake, double MinSlip)
        {
            //No lock under speed, also 0?
            if (SpeedInKMH < MinSpeed || Brake <= MinBrake)
            {
                return false;
            }
            // Mirrors IsWheelLockLeft for the right-hand wheels, using the same MinSpeed, MinBrake
            // and MinSlip rules.
            return IsWheelLock(WheelAngularSpeedFrontRight, MinSlip) || IsWheelLock(WheelAngularSpeedRearRight, MinSlip);
        }

        public bool IsAtLeastOneWheelLocked(double MinSpeed, double MinBrake, double MinSlip)
        {
            // Short-circuits: the right side is evaluated only when neither left wheel is locked.
            return IsWheelLockLeft(MinSpeed,MinBrake,MinSlip) || IsWheelLockRight(MinSpeed, MinBrake, MinSlip);
        }

        /// <summary>
        /// The division is done in double, so a zero vehicle speed does not throw: 0/0 gives NaN
        /// and a positive value divided by 0 gives +Infinity, and neither is below the threshold,
        /// so no lock is reported at zero speed.
        /// </summary>
        private bool IsWheelLock(double WheelAngularSpeed, double SlipThreshhold)
        {
            // WheelAngularSpeed / SpeekInKMH < SlipThreshold = Lock
            // Wheel               180 / 200 < 0.9  = No Lock
            // Wheel               160 / 200 < 0.9  = Lock

            if (WheelAngularSpeed / SpeedInKMH < SlipThreshhold)
            {
                return true;
            }
            // A missing wheel speed (NaN) makes the ratio NaN, which also falls through to false.
            return false;
        }


        public bool HasValue(float Value)
        {
            // NaN is the only missing marker for floats, so 0 and negative values count as
            // present.
            return !float.IsNaN(Value);
        }

        public bool HasValue(double Value)
        {
            // Same NaN rule as the float overload, used for the double-typed suspension and wheel
            // fields.
            return !double.IsNaN(Value);
        }

        public bool HasValue(GTBoolValue gTBoolValue)
        {
            // The default value of GTBoolValue is the missing marker, so it is never treated as a
            // real reading.
            return gTBoolValue != default(GTBoolValue);
        }

        public bool HasValue(int Value)
        {
            // int.MinValue is reserved as the missing marker, so a real reading can never be that
            // value.
            return Value != int.MinValue;
        }

        public bool HasValue(string Value)
        {
            // Only the empty string is treated as missing; any other text counts as present.
            return Value != string.Empty;
        }
    }
}
