/*
 * Builds one GameTelemetry.GTData snapshot by looking up a fixed list of string keys through
 * DataGet and writing each result straight into the matching field of a fresh GTData by ref.
 * Scalar values go directly into their fields. Five per-wheel quantities arrive as dynamic
 * collections, and each is unpacked into four corner fields only when DataGet has supplied
 * something non-null. Each call targets a different field, so the calls do not depend on one
 * another, and their order only groups related values.
 */
namespace ObriRio
{
    public partial class PCGameTelemetryDataJsonShared
    {
        /// <summary>
        /// Creates a new GTData on each call rather than updating a shared one, so a caller can
        /// keep an earlier snapshot while asking for the next. This method does no checking of its
        /// own; what a field holds when its key yields nothing depends on DataGet and on how GTData
        /// is constructed.
        /// </summary>
        public GameTelemetry.GTData GetGameTelemetryData()
        {
            GameTelemetry.GTData dataLocal = new GameTelemetry.GTData();

            // The first argument is the exact key string that DataGet looks up, and it often
            // differs from the field name. For example, "Fuel_FP" feeds FuelInPercentage_F.
            // Renaming a field leaves its key unchanged, and editing a key string changes which
            // value lands in that field.
            DataGet("Major", ref dataLocal.Major);
            DataGet("Minor", ref dataLocal.Minor);
            DataGet("IsInGame", ref dataLocal.IsInGame);
            DataGet("FrameId", ref dataLocal.FrameID);
            DataGet("UnderPlayerControl", ref dataLocal.UnderPlayerControl);
            DataGet("GamePhase", ref dataLocal.GamePhase);
            DataGet("GarageStall", ref dataLocal.GarageStall);

            DataGet("Throttle", ref dataLocal.Throttle);
            DataGet("Brake", ref dataLocal.Brake);
            DataGet("Clutch", ref dataLocal.Clutch);
            DataGet("SteeringWheelAngle", ref dataLocal.SteeringWheelAngle);
            DataGet("SteeringWheelTorque", ref dataLocal.SteeringWheelTorque);
            DataGet("SteeringWheelTorque_ST", ref dataLocal.SteeringWheelTorque_ST);

            // The key "iSpeed" fills SpeedInKMH, so search by the key string rather than the field
            // name when tracing this value.
            DataGet("iSpeed", ref dataLocal.SpeedInKMH);
            DataGet("VelocityX", ref dataLocal.VelocityX);
            DataGet("VelocityY", ref dataLocal.VelocityY);
            DataGet("VelocityZ", ref dataLocal.VelocityZ);

            // Two parallel fuel groups are read: keys ending in _F fill fields ending in _F, and
            // keys ending in _I fill fields ending in _I. The two groups are never combined or
            // compared here.
            DataGet("Fuel_FP", ref dataLocal.FuelInPercentage_F);
            DataGet("Fuel_F", ref dataLocal.FuelInLiters_F);
            DataGet("FuelMax_F", ref dataLocal.FuelMaxInLiters_F);

            DataGet("Fuel_IP", ref dataLocal.FuelInPercentage_I);
            DataGet("Fuel_I", ref dataLocal.FuelInLiters_I);
            DataGet("FuelMax_I", ref dataLocal.FuelMaxInLiters_I);

            DataGet("FuelPerLap", ref dataLocal.FuelPerLap);
            DataGet("FuelUsed", ref dataLocal.FuelUsed);

            DataGet("RPM", ref dataLocal.RPM);
            DataGet("MaxRPM", ref dataLocal.MaxRPM);
            DataGet("EngineMap", ref dataLocal.EngineMap);
            DataGet("ErsPowerLevel", ref dataLocal.ErsPowerLevel);

            DataGet("ManualBoost", ref dataLocal.ManualBoost);
            DataGet("ManualNoBoost", ref dataLocal.ManualNoBoost);
            DataGet("PushToPass", ref dataLocal.PushToPass);
            DataGet("PushToPassStatus", ref dataLocal.PushToPassStatus);
            DataGet("IsP2PActive", ref dataLocal.IsP2PActive);
            DataGet("IsP2PAvailable", ref dataLocal.IsP2PAvailable);
            DataGet("PushToPassCount", ref dataLocal.PushToPassCount);

            DataGet("iGear", ref dataLocal.iGear);

            // The corner suffixes FL, FR, RL and RR map to FrontLeft, FrontRight, RearLeft and
            // RearRight for both temperature and pressure. However, the temperature keys use a
            // "Tyre_" prefix and the pressure keys use "WheelPressure_".
            DataGet("Tyre_FL_Temp", ref dataLocal.TyreTemperatureFrontLeftInCelsius);
            DataGet("Tyre_FR_Temp", ref dataLocal.TyreTemperatureFrontRightInCelsius);
            DataGet("Tyre_RL_Temp", ref dataLocal.TyreTemperatureRearLeftInCelsius);
            DataGet("Tyre_RR_Temp", ref dataLocal.TyreTemperatureRearRightInCelsius);

            DataGet("WheelPressure_FL", ref dataLocal.TyrePressureFrontLeftInPSI);
            DataGet("WheelPressure_FR", ref dataLocal.TyrePressureFrontRightInPSI);
            DataGet("WheelPressure_RL", ref dataLocal.TyrePressureRearLeftInPSI);
            DataGet("WheelPressure_RR", ref dataLocal.TyrePressureRearRightInPSI);

            // Key names and field names diverge in this group. "IsTcInAction" fills IsTcActive,
            // and "TCGraphics", "TCCUTGraphics" and "ABSGraphics" fill TcValue, TcCutValue and
            // AbsValue.
            DataGet("IsTcInAction", ref dataLocal.IsTcActive);
            DataGet("IsAbsInAction", ref dataLocal.IsAbsActive);
            DataGet("TCGraphics", ref dataLocal.TcValue);
            DataGet("TCCUTGraphics", ref dataLocal.TcCutValue);
            DataGet("ABSGraphics", ref dataLocal.AbsValue);

            DataGet("IsDrsAllowed", ref dataLocal.IsDrsAllowed);
            DataGet("IsDrsInAction", ref dataLocal.IsDrsActive);

            DataGet("IsInPit", ref dataLocal.IsInPit);
            DataGet("IsInPitLane", ref dataLocal.IsInPitLane);
            DataGet("IsPitLimiterOn", ref dataLocal.IsPitLimiterOn);
            DataGet("IsInPitLedDisplay", ref dataLocal.IsInPitLedDisplay);

            DataGet("BrakeBias", ref dataLocal.BrakeBias);
            DataGet("BrakeBiasWhole", ref dataLocal.BrakeBiasWhole);
            DataGet("BrakeBiasDecimal", ref dataLocal.BrakeBiasDecimal);
            DataGet("BrakeBiasOffset", ref dataLocal.BrakeBiasOffset);

            DataGet("LapNumber", ref dataLocal.LapNumber);
            DataGet("LapTotal", ref dataLocal.LapTotal);
            DataGet("Sector", ref dataLocal.Sector);
            DataGet("Position", ref dataLocal.Position);
            DataGet("CountCar", ref dataLocal.CountCar);

            // "waterTemp" starts with a lowercase letter, unlike its neighbours. Keys are passed
            // exactly as written, so whether case matters is decided by DataGet.
            DataGet("waterTemp", ref dataLocal.WaterTemperatureInCelsius);
            DataGet("OilTemp", ref dataLocal.OilTemperatureInCelsius);

            // Declared dynamic and preset to null so the check below can tell whether DataGet
            // supplied anything. The collection's real type is resolved only at run time, when
            // each indexed element is converted to the type of its target field.
            dynamic suspensionTravelArray = null;
            DataGet("SuspensionTravel", ref suspensionTravelArray);

            if (suspensionTravelArray != null)
            {
                // The index order is fixed: 0 is front left, 1 front right, 2 rear left, 3 rear
                // right. The same order is used by every per-wheel collection below. The
                // collection needs at least four entries, and any extra entries are ignored.
                dataLocal.SuspensionTravelFrontLeft = suspensionTravelArray[0];
                dataLocal.SuspensionTravelFrontRight = suspensionTravelArray[1];
                dataLocal.SuspensionTravelRearLeft = suspensionTravelArray[2];
                dataLocal.SuspensionTravelRearRight = suspensionTravelArray[3];
            }

            // Same null-guarded unpacking as SuspensionTravel. If this key yields null, none of
            // the four delta fields is assigned here.
            dynamic suspensionTravelDeltaArray = null;
            DataGet("SuspensionTravelDelta", ref suspensionTravelDeltaArray);

            if (suspensionTravelDeltaArray != null)
            {
                dataLocal.SuspensionTravelDeltaFrontLeft = suspensionTravelDeltaArray[0];
                dataLocal.SuspensionTravelDeltaFrontRight = suspensionTravelDeltaArray[1];
                dataLocal.SuspensionTravelDeltaRearLeft = suspensionTravelDeltaArray[2];
                dataLocal.SuspensionTravelDeltaRearRight = suspensionTravelDeltaArray[3];
            }

            // Same four-corner unpacking, this time into the WheelAngularSpeed fields.
            dynamic wheelAngularSpeedArray = null;
            DataGet("WheelAngularSpeed", ref wheelAngularSpeedArray);

            if (wheelAngularSpeedArray != null)
            {
                dataLocal.WheelAngularSpeedFrontLeft = wheelAngularSpeedArray[0];
                dataLocal.WheelAngularSpeedFrontRight = wheelAngularSpeedArray[1];
                dataLocal.WheelAngularSpeedRearLeft = wheelAngularSpeedArray[2];
                dataLocal.WheelAngularSpeedRearRight = wheelAngularSpeedArray[3];
            }

            dynamic wheelSlipArray = null;
            DataGet("WheelSlip", ref wheelSlipArray);

            if (wheelSlipArray != null)
            {
                dataLocal.WheelSlipFrontLeft = wheelSlipArray[0];
                dataLocal.WheelSlipFrontRight = wheelSlipArray[1];
                dataLocal.WheelSlipRearLeft = wheelSlipArray[2];
                dataLocal.WheelSlipRearRight = wheelSlipArray[3];
            }

            // The "SlipAngle" key fills the WheelSlipAngle fields, which are separate from the
            // WheelSlip fields filled just above from "WheelSlip".
            dynamic slipAngleArray = null;
            DataGet("SlipAngle", ref slipAngleArray);

            if (slipAngleArray != null)
            {
                dataLocal.WheelSlipAngleFrontLeft = slipAngleArray[0];
                dataLocal.WheelSlipAngleFrontRight = slipAngleArray[1];
                dataLocal.WheelSlipAngleRearLeft = slipAngleArray[2];
                dataLocal.WheelSlipAngleRearRight = slipAngleArray[3];
            }

            // These two thresholds are read as single values, not per wheel, and this method does
            // not compare them against the slip values it just filled.
            DataGet("WheelSpinThreshold", ref dataLocal.WheelSpinThreshold);
            DataGet("WheelLockThreshold", ref dataLocal.WheelLockThreshold);

            DataGet("TimeLapCurrent", ref dataLocal.TimeLapCurrent);
            DataGet("TimeLapLast", ref dataLocal.TimeLapLast);
            DataGet("TimeLapBest", ref dataLocal.TimeLapBest);
            // "Delta" fills DeltaLapTime and "iEstimatedLapTime" fills EstimatedLapTime. Here too
            // the key strings, not the field names, decide what is read.
            DataGet("Delta", ref dataLocal.DeltaLapTime);
            DataGet("iEstimatedLapTime", ref dataLocal.EstimatedLapTime);
            DataGet("SplitTime", ref dataLocal.SplitTime);
            DataGet("TimeCarAhead", ref dataLocal.TimeCarAhead);
            DataGet("TimeCarBehind", ref dataLocal.TimeCarBehind);

            // "PlayerCarID" is stored into PLayerCarId, with the capitalisation as GTData declares
            // it. CarId and CarIdLong are distinct fields, each filled from its own key.
            DataGet("PlayerCarID", ref dataLocal.PLayerCarId);
            DataGet("CarId", ref dataLocal.CarId);
            DataGet("CarIdLong", ref dataLocal.CarIdLong);

            // Per-car flags are read first, then the global flags. Each flag is stored
            // independently, so several of them can be set in the same snapshot.
            DataGet("IsFlagRed", ref dataLocal.IsFlagRed);
            DataGet("IsFlagYellow", ref dataLocal.IsFlagYellow);
            DataGet("IsFlagBlue", ref dataLocal.IsFlagBlue);
            DataGet("IsFlagGreen", ref dataLocal.IsFlagGreen);
            DataGet("IsFlagWhite", ref dataLocal.IsFlagWhite);
            DataGet("IsFlagCheckered", ref dataLocal.IsFlagCheckered);
            DataGet("IsFlagOrange", ref dataLocal.IsFlagOrange);

            DataGet("IsGlobalFlagRed", ref dataLocal.IsGlobalFlagRed);
            DataGet("IsGlobalFlagYellow", ref dataLocal.IsGlobalFlagYellow);
            DataGet("IsGlobalFlagYellow1", ref dataLocal.IsGlobalFlagYellow1);
            DataGet("IsGlobalFlagYellow2", ref dataLocal.IsGlobalFlagYellow2);
            DataGet("IsGlobalFlagYellow3", ref dataLocal.IsGlobalFlagYellow3);
            DataGet("IsGlobalFlagBlue", ref dataLocal.IsGlobalFlagBlue);
            DataGet("IsGlobalFlagGreen", ref dataLocal.IsGlobalFlagGreen);
            DataGet("IsGlobalFlagWhite", ref dataLocal.IsGlobalFlagWhite);
            // The key is spelled "IsGlobalFlagCheckered", but the field is IsGlobalFlagChequered,
            // so a search for either spelling alone finds only one side.
            DataGet("IsGlobalFlagCheckered", ref dataLocal.IsGlobalFlagChequered);
            DataGet("IsGlobalFlagOrange", ref dataLocal.IsGlobalFlagOrange);

            // Light states and the two display indices are read last, by the same direct ref
            // lookup as the scalars above.
            DataGet("IsRainLights", ref dataLocal.IsRainLights);
            DataGet("IsFlashinglights", ref dataLocal.IsFlashinglights);
            DataGet("IsLightsOn", ref dataLocal.IsLightsOn);
            DataGet("IsDirectionLightsLeft", ref dataLocal.IsDirectionLightsLeft);
            DataGet("IsDirectionLightsRight", ref dataLocal.IsDirectionLightsRight);
            DataGet("MainDisplayIndex", ref dataLocal.MainDisplayIndex);
            DataGet("SecondaryDisplayIndex", ref dataLocal.SecondaryDisplayIndex);

            // The object is returned as filled, with no cross-field checks. For example,
            // FuelInLiters_F is not compared with FuelMaxInLiters_F, and a missing suspension
            // array does not stop the remaining fields from being filled.
            return dataLocal;
        }
    }
}
