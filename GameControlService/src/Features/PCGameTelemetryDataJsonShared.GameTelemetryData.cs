/*
 * Builds one telemetry snapshot by reading named values through DataGet into a newly created
 * GTData and returning it. Most values are written straight into a GTData field passed by ref
 * under a source key, and that key often differs from the field name. Four per-wheel groups are
 * first read into a dynamic local, then split by index into front-left, front-right, rear-left and
 * rear-right fields. No step in this method uses a value read by an earlier step.
 */
namespace GameControlService.Features
{
    public partial class PCGameTelemetryDataJsonShared
    {

        /// <summary>
        /// Returns a fresh GTData on each call, so no values carry over from an earlier snapshot
        /// inside the returned object. Any field that DataGet does not assign keeps the value it
        /// had after construction.
        /// </summary>
        public GTData GetGameTelemetryData()
        {
            // Every DataGet call below writes into this one instance. Passing its fields by ref
            // lets the lookup assign each field in place without a separate return value per key.
            GTData data = new GTData();
            // The first string is the lookup key and the ref target is the destination, so
            // renaming a field here does not change which source value is read.
            DataGet("Major", ref data.Major);
            DataGet("Minor", ref data.Minor);
            DataGet("IsInGame", ref data.IsInGame);
            DataGet("FrameId", ref data.FrameID);
            DataGet("UnderPlayerControl", ref data.UnderPlayerControl);
            DataGet("GamePhase", ref data.GamePhase);
            DataGet("GarageStall", ref data.GarageStall);
            DataGet("Throttle", ref data.Throttle);
            DataGet("Brake", ref data.Brake);
            DataGet("Clutch", ref data.Clutch);
            DataGet("SteeringWheelAngle", ref data.SteeringWheelAngle);
            DataGet("SteeringWheelTorque", ref data.SteeringWheelTorque);
            DataGet("SteeringWheelTorque_ST", ref data.SteeringWheelTorque_ST);
            // Here and below the key and the field name differ, as with iSpeed into SpeedInKMH.
            // When editing, match the key to the source's naming, not to the field.
            DataGet("iSpeed", ref data.SpeedInKMH);
            DataGet("VelocityX", ref data.VelocityX);
            DataGet("VelocityY", ref data.VelocityY);
            DataGet("VelocityZ", ref data.VelocityZ);
            // Fuel comes as two parallel triples with _F and _I suffixes, and each triple is
            // copied into its matching suffixed fields.
            DataGet("Fuel_FP", ref data.FuelInPercentage_F);
            DataGet("Fuel_F", ref data.FuelInLiters_F);
            DataGet("FuelMax_F", ref data.FuelMaxInLiters_F);
            DataGet("Fuel_IP", ref data.FuelInPercentage_I);
            DataGet("Fuel_I", ref data.FuelInLiters_I);
            DataGet("FuelMax_I", ref data.FuelMaxInLiters_I);
            DataGet("FuelPerLap", ref data.FuelPerLap);
            DataGet("FuelUsed", ref data.FuelUsed);
            DataGet("RPM", ref data.RPM);
            DataGet("MaxRPM", ref data.MaxRPM);
            DataGet("EngineMap", ref data.EngineMap);
            DataGet("ErsPowerLevel", ref data.ErsPowerLevel);
            DataGet("ManualBoost", ref data.ManualBoost);
            DataGet("ManualNoBoost", ref data.ManualNoBoost);
            DataGet("PushToPass", ref data.PushToPass);
            DataGet("PushToPassStatus", ref data.PushToPassStatus);
            DataGet("IsP2PActive", ref data.IsP2PActive);
            DataGet("IsP2PAvailable", ref data.IsP2PAvailable);
            DataGet("PushToPassCount", ref data.PushToPassCount);
            DataGet("iGear", ref data.iGear);
            DataGet("Tyre_FL_Temp", ref data.TyreTemperatureFrontLeftInCelsius);
            DataGet("Tyre_FR_Temp", ref data.TyreTemperatureFrontRightInCelsius);
            DataGet("Tyre_RL_Temp", ref data.TyreTemperatureRearLeftInCelsius);
            DataGet("Tyre_RR_Temp", ref data.TyreTemperatureRearRightInCelsius);
            DataGet("TyrePressureFrontLeftInPSI", ref data.TyrePressureFrontLeftInPSI);
            DataGet("TyrePressureFrontRightInPSI", ref data.TyrePressureFrontRightInPSI);
            DataGet("TyrePressureRearLeftInPSI", ref data.TyrePressureRearLeftInPSI);
            DataGet("TyrePressureRearRightInPSI", ref data.TyrePressureRearRightInPSI);
            // The key says InAction while the field says Active. The same holds for ABS and DRS
            // below.
            DataGet("IsTcInAction", ref data.IsTcActive);
            DataGet("IsAbsInAction", ref data.IsAbsActive);
            DataGet("TCGraphics", ref data.TcValue);
            DataGet("TCCUTGraphics", ref data.TcCutValue);
            DataGet("ABSGraphics", ref data.AbsValue);
            DataGet("IsDrsAllowed", ref data.IsDrsAllowed);
            DataGet("IsDrsInAction", ref data.IsDrsActive);
            DataGet("IsInPit", ref data.IsInPit);
            DataGet("IsInPitLane", ref data.IsInPitLane);
            DataGet("IsPitLimiterOn", ref data.IsPitLimiterOn);
            DataGet("IsInPitLedDisplay", ref data.IsInPitLedDisplay);
            DataGet("BrakeBias", ref data.BrakeBias);
            DataGet("BrakeBiasWhole", ref data.BrakeBiasWhole);
            DataGet("BrakeBiasDecimal", ref data.BrakeBiasDecimal);
            DataGet("BrakeBiasOffset", ref data.BrakeBiasOffset);
            DataGet("BrakeTemperatureFL", ref data.BrakeTemperatureFrontLeftInCelsius);
            DataGet("BrakeTemperatureFR", ref data.BrakeTemperatureFrontRightInCelsius);
            DataGet("BrakeTemperatureRL", ref data.BrakeTemperatureRearLeftInCelsius);
            DataGet("BrakeTemperatureRR", ref data.BrakeTemperatureRearRightInCelsius);
            DataGet("LapNumber", ref data.LapNumber);
            DataGet("LapTotal", ref data.LapTotal);
            DataGet("Sector", ref data.Sector);
            DataGet("Position", ref data.Position);
            DataGet("CountCar", ref data.CountCar);
            // Unlike its neighbours, this key starts with a lowercase letter and is passed exactly
            // as written.
            DataGet("waterTemp", ref data.WaterTemperatureInCelsius);
            DataGet("OilTemp", ref data.OilTemperatureInCelsius);
            // Starts as null so the check below can tell whether DataGet assigned anything. If it
            // stays null, the four suspension-travel fields keep their constructed values.
            dynamic SusTravel = null;
            DataGet("SuspensionTravel", ref SusTravel);
            if (SusTravel != null)
            {
                // Indices 0 to 3 map in the order front-left, front-right, rear-left, rear-right.
                // For a value of [0.1, 0.2, 0.3, 0.4], FrontLeft gets 0.1 and RearRight gets 0.4.
                // The code assumes at least four elements and ignores any beyond the fourth. Each
                // element is converted to float at run time through dynamic binding.
                data.SuspensionTravelFrontLeft = (float)SusTravel[0];
                data.SuspensionTravelFrontRight = (float)SusTravel[1];
                data.SuspensionTravelRearLeft = (float)SusTravel[2];
                data.SuspensionTravelRearRight = (float)SusTravel[3];
            }

            // Uses the same null guard and the same four-index wheel order as suspension travel.
            dynamic SusTravelDelta = null;
            DataGet("SuspensionTravelDelta", ref SusTravelDelta);
            if (SusTravelDelta != null)
            {
                data.SuspensionTravelDeltaFrontLeft = (float)SusTravelDelta[0];
                data.SuspensionTravelDeltaFrontRight = (float)SusTravelDelta[1];
                data.SuspensionTravelDeltaRearLeft = (float)SusTravelDelta[2];
                data.SuspensionTravelDeltaRearRight = (float)SusTravelDelta[3];
            }


            // Uses the same pattern again. Because every group is guarded on its own, one missing
            // group leaves only its own four fields untouched.
            dynamic WheelAngularSpeed = null;
            DataGet("WheelAngularSpeed", ref WheelAngularSpeed);
            if (WheelAngularSpeed != null)
            {
                data.WheelAngularSpeedFrontLeft = (float)WheelAngularSpeed[0];
                data.WheelAngularSpeedFrontRight = (float)WheelAngularSpeed[1];
                data.WheelAngularSpeedRearLeft = (float)WheelAngularSpeed[2];
                data.WheelAngularSpeedRearRight = (float)WheelAngularSpeed[3];
            }

            // Wheel slip follows the same four-index order.
            dynamic WheelSlip = null;
            DataGet("WheelSlip", ref WheelSlip);
            if (WheelSlip != null)
            {
                data.WheelSlipFrontLeft = (float)WheelSlip[0];
                data.WheelSlipFrontRight = (float)WheelSlip[1];
                data.WheelSlipRearLeft = (float)WheelSlip[2];
                data.WheelSlipRearRight = (float)WheelSlip[3];
            }

            // The key SlipAngle feeds fields named WheelSlipAngle, and the wheel order matches the
            // groups above.
            dynamic SlipAngle = null;
            DataGet("SlipAngle", ref SlipAngle);
            if (SlipAngle != null)
            {
                data.WheelSlipAngleFrontLeft = (float)SlipAngle[0];
                data.WheelSlipAngleFrontRight = (float)SlipAngle[1];
                data.WheelSlipAngleRearLeft = (float)SlipAngle[2];
                data.WheelSlipAngleRearRight = (float)SlipAngle[3];
            }
            // The thresholds are read as single values, not per wheel, so each one covers all four
            // wheels.
            DataGet("WheelSpinThreshold", ref data.WheelSpinThreshold);
            DataGet("WheelLockThreshold", ref data.WheelLockThreshold);
            DataGet("TimeLapCurrent", ref data.TimeLapCurrent);
            DataGet("TimeLapLast", ref data.TimeLapLast);
            DataGet("TimeLapBest", ref data.TimeLapBest);
            // The short key Delta fills DeltaLapTime.
            DataGet("Delta", ref data.DeltaLapTime);
            DataGet("iEstimatedLapTime", ref data.EstimatedLapTime);
            DataGet("SplitTime", ref data.SplitTime);
            DataGet("TimeCarAhead", ref data.TimeCarAhead);
            DataGet("TimeCarBehind", ref data.TimeCarBehind);
            // The key's capitalisation differs from the field's PLayerCarId. Both are used as
            // spelled here.
            DataGet("PlayerCarID", ref data.PLayerCarId);
            DataGet("CarId", ref data.CarId);
            DataGet("CarIdLong", ref data.CarIdLong);
            DataGet("IsFlagRed", ref data.IsFlagRed);
            DataGet("IsFlagYellow", ref data.IsFlagYellow);
            DataGet("IsFlagBlue", ref data.IsFlagBlue);
            DataGet("IsFlagGreen", ref data.IsFlagGreen);
            DataGet("IsFlagWhite", ref data.IsFlagWhite);
            DataGet("IsFlagBlack", ref data.IsFlagBlack);
            DataGet("IsFlagCheckered", ref data.IsFlagCheckered);
            DataGet("IsFlagOrange", ref data.IsFlagOrange);
            // The global flag keys mostly drop the Is prefix and use Chequered, while
            // IsGlobalFlagBlue and IsGlobalFlagOrange keep the full field-style name. Each key
            // must stay exactly as written.
            DataGet("GlobalRed", ref data.IsGlobalFlagRed);
            DataGet("GlobalYellow", ref data.IsGlobalFlagYellow);
            DataGet("GlobalYellow1", ref data.IsGlobalFlagYellow1);
            DataGet("GlobalYellow2", ref data.IsGlobalFlagYellow2);
            DataGet("GlobalYellow3", ref data.IsGlobalFlagYellow3);
            DataGet("IsGlobalFlagBlue", ref data.IsGlobalFlagBlue);
            DataGet("GlobalGreen", ref data.IsGlobalFlagGreen);
            DataGet("GlobalWhite", ref data.IsGlobalFlagWhite);
            DataGet("GlobalChequered", ref data.IsGlobalFlagChequered);
            DataGet("IsGlobalFlagOrange", ref data.IsGlobalFlagOrange);
            // FlagIndex is read separately from the individual flag fields, and this method does
            // not cross-check them.
            DataGet("FlagIndex", ref data.FlagIndex);
            DataGet("IsRainlights", ref data.IsRainLights);
            DataGet("IsFlashinglights", ref data.IsFlashinglights);
            DataGet("IsLightsOn", ref data.IsLightsOn);
            DataGet("IsDirectionLightsLeft", ref data.IsDirectionLightsLeft);
            DataGet("IsDirectionLightsRight", ref data.IsDirectionLightsRight);
            // The abbreviated key WiperLV fills WiperLevel.
            DataGet("WiperLV", ref data.WiperLevel);
            DataGet("MainDisplayIndex", ref data.MainDisplayIndex);
            DataGet("SecondaryDisplayIndex", ref data.SecondaryDisplayIndex);

            // The result holds whatever DataGet supplied for each key, plus constructed values for
            // anything it did not assign.
            return data;
        }

    }
}
