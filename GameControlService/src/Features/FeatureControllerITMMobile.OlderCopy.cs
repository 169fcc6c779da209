/*
 * Maps one raw game-telemetry sample into two display models, replacing missing or invalid inputs
 * with neutral defaults and adding imperial conversions. The static PopulateTelemetryFeed does the
 * work: it checks IsInGame once, then either overwrites the listed fields of two shared static
 * models or replaces both with fresh instances, and returns the pair. The small Get*Value helpers
 * do all the filtering: NaN becomes 0, null or blank text becomes an empty string, null booleans
 * become false, and null or negative integers become 0. The controller instance only holds a
 * worker and adapters, and PopulateTelemetryFeed touches none of that instance state.
 */
using System;
using DalviDex;
using Newtonsoft.Json;
using LogHelper;
using MQTTSubscriber;
using GameControlService.Features;
using GameControlService.Model;
using static GameControlService.Features.Feature_ITMMobile;

namespace GameControlService.Features
{   
    /// <summary>
    /// Instance members hold the worker and adapters, while the telemetry models and
    /// PopulateTelemetryFeed are static and shared by every caller in the process.
    /// </summary>
    public class FeatureControllerITMMobile : FeatureControllerBase
    {

        /// <summary>
        /// The initializer runs before the constructor body, which then overwrites this with the
        /// supplied worker, a null argument included.
        /// </summary>
        private IITMMobileWorker _Worker = new ITMMobileWorker();
        /// <summary>
        /// Starts as the no-op input adapter, so it is non-null from construction.
        /// </summary>
        private IDeviceAdapterInput _InputAdapter { get; set; } = new NoInputDeviceAdapter();

        /// <summary>
        /// Lock object that the constructor holds while it stores the worker.
        /// </summary>
        private object DeviceLocker = new object();
        private object _iTMObj = new object();

        /// <summary>
        /// The injected worker is stored without a null check, so a null argument leaves _Worker
        /// null.
        /// </summary>
        public FeatureControllerITMMobile(IITMMobileWorker ITMMobileWorker)
        {
            lock (DeviceLocker)
            {
                _Worker = ITMMobileWorker;
            }
        }

        // Safely get float value
        private static float GetFloatValue(float value)
        {
            // Only NaN is replaced; positive and negative infinity pass through unchanged, as do
            // all finite values.
            if (float.IsNaN(value))
            {
                return 0;
            }
            else
            {
                return value;
            }
        }

        // Safely get string value
        private static string GetStringValue(string value)
        {
            // IsNullOrWhiteSpace folds null, empty and whitespace-only text such as "  " into one
            // empty string, so callers never get null back.
            if (string.IsNullOrWhiteSpace(value))
            {
                return "";
            }
            else
            {
                return value;
            }
        }

        // Safely get double value
        private static double GetDoubleValue(double value)
        {
            // Double counterpart of the NaN rule, used for the suspension and wheel-speed values.
            if (double.IsNaN(value))
            {
                return 0;
            }
            else
            {
                return value;
            }
        }

        // Safely get int value
        private static int GetIntValue(int? value)
        {
            // A lifted comparison on a null int? is false, so null falls through to the else
            // branch; for example 5 gives 5, while -1 and null both give 0.
            if (value >= 0)
            {
                return value.Value;
            }
            else
            {
                return 0;
            }
        }

        // Safely get int value, allowing -1
        private static int GetIntValueWithMinusone(int? value)
        {
            // Like GetIntValue, but -1 is let through: -1 gives -1, -2 gives 0, and null gives 0
            // because HasValue is checked before Value is read.
            if (value.HasValue && value >= -1)
            {
                return value.Value;
            }
            else
            {
                return 0;
            }
        }

        // Safely get bool value
        private static bool GetBoolValue(bool? value)
        {
            // A null flag maps to false, so a missing value reads as off.
            return value ?? false;
        }

        /// <summary>
        /// Static, so one instance is shared by every caller and every controller, and in-game
        /// calls mutate it in place.
        /// </summary>
        static public ITMMobileModel ITMMobileModel = new ITMMobileModel();
        /// <summary>
        /// Second output model, updated or reset by the same call as ITMMobileModel.
        /// </summary>
        static public TelemetryData TelemetryDataModel = new TelemetryData();



        /// <summary>
        /// Fills both static models from one sample and returns references to them, not copies;
        /// gtData must be non-null, because its first member is read without a check.
        /// </summary>
        public static (ITMMobileModel, TelemetryData) PopulateTelemetryFeed(GTDataInfo gtData)
        {
            // Comparing with true also covers a nullable flag: null counts as not in game, so such
            // a sample takes the reset path.
            bool IsInGame = gtData.IsInGame == true;
            if (IsInGame == true)
            {
                // Major and Minor go through GetIntValue, so a negative or null version part is
                // stored as 0.
                ITMMobileModel.Major = GetIntValue(gtData.Major);
                ITMMobileModel.Minor = GetIntValue(gtData.Minor);
                // Inside this branch IsInGame was already true, so this stores true every time.
                ITMMobileModel.IsInGame = GetBoolValue(gtData.IsInGame);
                ITMMobileModel.IsNew = GetBoolValue(gtData.IsNew);
                ITMMobileModel.FrameID = GetIntValue(gtData.FrameID);
                ITMMobileModel.GameMode = GetIntValue(gtData.GameMode);
                ITMMobileModel.NetworkGame = GetIntValue(gtData.NetworkGame);
                ITMMobileModel.CarId = GetStringValue(gtData.CarId);
                ITMMobileModel.Throttle = GetFloatValue(gtData.Throttle);
                ITMMobileModel.Brake = GetFloatValue(gtData.Brake);
                ITMMobileModel.Clutch = GetFloatValue(gtData.Clutch);
                ITMMobileModel.Steering = GetFloatValue(gtData.Steering);
                ITMMobileModel.BrakeBias = GetFloatValue(gtData.BrakeBias);
                ITMMobileModel.IBrakeBias = GetFloatValue(gtData.BrakeBias);
                ITMMobileModel.BrakeBiasDecimal = GetIntValue(gtData.BrakeBiasDecimal);
                ITMMobileModel.BrakeBiasWhole = GetIntValue(gtData.BrakeBiasWhole);
                ITMMobileModel.BrakeTemperatureFL = GetFloatValue(gtData.BrakeTemperatureFL);
                ITMMobileModel.BrakeTemperatureFR = GetFloatValue(gtData.BrakeTemperatureFR);
                ITMMobileModel.BrakeTemperatureRL = GetFloatValue(gtData.BrakeTemperatureRL);
                ITMMobileModel.BrakeTemperatureRR = GetFloatValue(gtData.BrakeTemperatureRR);
                ITMMobileModel.CountCar = GetIntValue(gtData.CountCar);
                ITMMobileModel.ErsPowerLevel = GetIntValue(gtData.ErsPowerLevel);
                ITMMobileModel.FuelMaxInLiters_F = GetFloatValue(gtData.FuelMaxInLiters_F);
                // Litres to US gallons with 0.264172 gallons per litre, so 50 L gives about 13.21;
                // the product is filtered after conversion, so a NaN input still ends as 0.
                ITMMobileModel.FuelMaxInLiters_FG = GetFloatValue(gtData.FuelMaxInLiters_F * 0.264172f);
                ITMMobileModel.FuelMaxInLiters_I = GetIntValue(gtData.FuelMaxInLiters_I);
                // Convert.ToInt32 on a float rounds to the nearest integer, ties to even, rather
                // than truncating: 60 L gives 15.85, which is stored as 16.
                ITMMobileModel.FuelMaxInLiters_IG = GetIntValue(Convert.ToInt32(gtData.FuelMaxInLiters_I * 0.264172f));
                ITMMobileModel.FuelInLiters_F = GetFloatValue(gtData.FuelInLiters_F);
                ITMMobileModel.FuelInLiters_FG = GetFloatValue(gtData.FuelInLiters_F * 0.264172f);
                ITMMobileModel.FuelInLiters_I = GetIntValue(gtData.FuelInLiters_I);
                ITMMobileModel.FuelInLiters_IG = GetIntValue(Convert.ToInt32(gtData.FuelInLiters_I * 0.264172f));
                ITMMobileModel.FuelInLiters = GetFloatValue(gtData.FuelInLiters_F);
                // Built from the integer fuel figure, while FuelInLiters above is built from the
                // float one.
                ITMMobileModel.FuelMaxInLiters = GetFloatValue(gtData.FuelMaxInLiters_I);
                // Gear keeps -1 through GetIntValueWithMinusone while IGear clamps it to 0, so an
                // iGear of -1 gives Gear -1 and IGear 0; for every other input both fields are
                // equal.
                ITMMobileModel.Gear = GetIntValueWithMinusone(gtData.iGear);
                ITMMobileModel.IGear = GetIntValue(gtData.iGear);
                ITMMobileModel.ErsValue = GetIntValue(gtData.ErsPowerLevel);
                ITMMobileModel.IsDrsAllowed = GetBoolValue(gtData.IsDrsAllowed);
                ITMMobileModel.IsDrsActive = GetBoolValue(gtData.IsDrsActive);
                ITMMobileModel.IsDrsZone = GetBoolValue(gtData.IsDrsAllowed);
                ITMMobileModel.IsFlagRed = GetBoolValue(gtData.IsFlagRed);
                ITMMobileModel.IsFlagYellow = GetBoolValue(gtData.IsFlagYellow);
                ITMMobileModel.IsFlagBlue = GetBoolValue(gtData.IsFlagBlue);
                ITMMobileModel.IsFlagBlack = GetBoolValue(gtData.IsFlagBlack);
                ITMMobileModel.IsFlagGreen = GetBoolValue(gtData.IsFlagGreen);
                ITMMobileModel.IsFlagWhite = GetBoolValue(gtData.IsFlagWhite);
                ITMMobileModel.IsFlagCheckered = GetBoolValue(gtData.IsFlagCheckered);
                ITMMobileModel.IsFlagOrange = GetBoolValue(gtData.IsFlagOrange);
                ITMMobileModel.IsGlobalFlagRed = GetBoolValue(gtData.IsGlobalFlagRed);
                ITMMobileModel.IsGlobalFlagYellow = GetBoolValue(gtData.IsGlobalFlagYellow);
                ITMMobileModel.IsGlobalFlagYellow1 = GetBoolValue(gtData.IsGlobalFlagYellow1);
                ITMMobileModel.IsGlobalFlagYellow2 = GetBoolValue(gtData.IsGlobalFlagYellow2);
                ITMMobileModel.IsGlobalFlagYellow3 = GetBoolValue(gtData.IsGlobalFlagYellow3);
                ITMMobileModel.IsGlobalFlagBlue = GetBoolValue(gtData.IsGlobalFlagBlue);
                ITMMobileModel.IsGlobalFlagGreen = GetBoolValue(gtData.IsGlobalFlagGreen);
                ITMMobileModel.IsGlobalFlagWhite = GetBoolValue(gtData.IsGlobalFlagWhite);
                ITMMobileModel.IsGlobalFlagChequered = GetBoolValue(gtData.IsGlobalFlagChequered);
                ITMMobileModel.IsGlobalFlagOrange = GetBoolValue(gtData.IsGlobalFlagOrange);
                ITMMobileModel.FlagIndex = GetIntValue(gtData.FlagIndex);
                ITMMobileModel.IsInPit = GetBoolValue(gtData.IsInPit);
                ITMMobileModel.IsPitLimiterOn = GetBoolValue(gtData.IsPitLimiterOn);
                ITMMobileModel.LapNumber = GetIntValue(gtData.LapNumber);
                ITMMobileModel.LapTotal = GetIntValue(gtData.LapTotal);
                ITMMobileModel.Sector = GetIntValue(gtData.Sector);
                ITMMobileModel.LapCurrent = GetIntValue(gtData.LapNumber);
                ITMMobileModel.Position = GetIntValue(gtData.Position);
                ITMMobileModel.CountCar = GetIntValue(gtData.CountCar);
                ITMMobileModel.RPM = GetIntValue(gtData.RPM);
                ITMMobileModel.IRPM = GetIntValue(gtData.RPM);
                ITMMobileModel.MaxRPM = GetIntValue(gtData.MaxRPM);
                ITMMobileModel.SpeedInKMH = GetFloatValue(gtData.SpeedInKMH);
                ITMMobileModel.ISpeedInKMH = GetFloatValue(gtData.SpeedInKMH);
                // 0.621371 miles per kilometre, so 100 km/h gives 62.1371 mph.
                ITMMobileModel.SpeedInMPH = GetFloatValue(gtData.SpeedInKMH * 0.621371f);
                // Reads back the SpeedInMPH value just written, so this line must stay after the
                // one above it.
                ITMMobileModel.ISpeedInMPH = GetFloatValue(ITMMobileModel.SpeedInMPH);
                ITMMobileModel.SuspensionTravelFrontLeft = GetDoubleValue(gtData.SuspensionTravelFrontLeft);
                ITMMobileModel.SuspensionTravelFrontRight = GetDoubleValue(gtData.SuspensionTravelFrontRight);
                ITMMobileModel.SuspensionTravelRearLeft = GetDoubleValue(gtData.SuspensionTravelRearLeft);
                ITMMobileModel.SuspensionTravelRearRight = GetDoubleValue(gtData.SuspensionTravelRearRight);
                ITMMobileModel.SuspensionTravelDeltaFrontLeft = GetDoubleValue(gtData.SuspensionTravelDeltaFrontLeft);
                ITMMobileModel.SuspensionTravelDeltaFrontRight = GetDoubleValue(gtData.SuspensionTravelDeltaFrontRight);
                ITMMobileModel.SuspensionTravelDeltaRearLeft = GetDoubleValue(gtData.SuspensionTravelDeltaRearLeft);
                ITMMobileModel.SuspensionTravelDeltaRearRight = GetDoubleValue(gtData.SuspensionTravelDeltaRearRight);
                ITMMobileModel.TyreTemperatureFrontLeftInCelsius = GetFloatValue(gtData.TyreTemperatureFrontLeftInCelsius);
                // Celsius to Fahrenheit as C × 9 / 5 + 32: 100 °C gives 212 °F and 0 °C gives 32
                // °F; the same formula is used for every _F field below.
                ITMMobileModel.TyreTemperatureFrontLeft_F = GetFloatValue(gtData.TyreTemperatureFrontLeftInCelsius * 9.0f / 5.0f + 32.0f);
                ITMMobileModel.TyreTemperatureFrontRightInCelsius = GetFloatValue(gtData.TyreTemperatureFrontRightInCelsius);
                ITMMobileModel.TyreTemperatureFrontRight_F = GetFloatValue(gtData.TyreTemperatureFrontRightInCelsius * 9.0f / 5.0f + 32.0f);
                ITMMobileModel.TyreTemperatureRearLeftInCelsius = GetFloatValue(gtData.TyreTemperatureRearLeftInCelsius);
                ITMMobileModel.TyreTemperatureRearLeft_F = GetFloatValue(gtData.TyreTemperatureRearLeftInCelsius * 9.0f / 5.0f + 32.0f);
                ITMMobileModel.TyreTemperatureRearRightInCelsius = GetFloatValue(gtData.TyreTemperatureRearRightInCelsius);
                ITMMobileModel.TyreTemperatureRearRight_F = GetFloatValue(gtData.TyreTemperatureRearRightInCelsius * 9.0f / 5.0f + 32.0f);
                ITMMobileModel.TyrePressureFrontLeftPSI = GetFloatValue(gtData.TyrePressureFrontLeftInPSI);
                ITMMobileModel.TyrePressureFrontRightPSI = GetFloatValue(gtData.TyrePressureFrontRightInPSI);
                ITMMobileModel.TyrePressureRearLeftPSI = GetFloatValue(gtData.TyrePressureRearLeftInPSI);
                ITMMobileModel.TyrePressureRearRightPSI = GetFloatValue(gtData.TyrePressureRearRightInPSI);
                ITMMobileModel.WheelAngularSpeedFrontLeft = GetDoubleValue(gtData.WheelAngularSpeedFrontLeft);
                ITMMobileModel.WheelAngularSpeedFrontRight = GetDoubleValue(gtData.WheelAngularSpeedFrontRight);
                ITMMobileModel.WheelAngularSpeedRearLeft = GetDoubleValue(gtData.WheelAngularSpeedRearLeft);
                ITMMobileModel.WheelAngularSpeedRearRight = GetDoubleValue(gtData.WheelAngularSpeedRearRight);
                ITMMobileModel.WheelSpinThreshold = GetFloatValue(gtData.WheelSpinThreshold);
                ITMMobileModel.WheelLockThreshold = GetFloatValue(gtData.WheelLockThreshold);
                ITMMobileModel.TCGraphics = GetIntValue(gtData.TcValue);
                ITMMobileModel.ABSGraphics = GetIntValue(gtData.AbsValue);
                ITMMobileModel.EngineMap = GetIntValue(gtData.EngineMap);
                ITMMobileModel.HasAbs = GetBoolValue(gtData.HasAbs);
                ITMMobileModel.HasTc = GetBoolValue(gtData.HasTc);
                // The nullable ABS flag becomes an int, 1 when true and 0 when false or null; the
                // TC flag below follows the same rule.
                if (GetBoolValue(gtData.IsAbsActive))
                {
                    ITMMobileModel.IsAbsActive = 1;
                }
                else
                {
                    ITMMobileModel.IsAbsActive = 0;
                }
                if (GetBoolValue(gtData.IsTcActive))
                {
                    ITMMobileModel.IsTcActive = 1;
                }
                else
                {
                    ITMMobileModel.IsTcActive = 0;
                }
                ITMMobileModel.OilTemp = GetFloatValue(gtData.OilTemperatureInCelsius);
                // OilTemp and OilTemperatureInCelsius hold the same Celsius value; only OilTemp_F
                // is converted.
                ITMMobileModel.OilTemp_F = GetFloatValue(gtData.OilTemperatureInCelsius * 9.0f / 5.0f + 32.0f);
                ITMMobileModel.OilTemperatureInCelsius = GetFloatValue(gtData.OilTemperatureInCelsius);
                ITMMobileModel.WaterTemp = GetFloatValue(gtData.WaterTemperatureInCelsius);
                ITMMobileModel.WaterTemp_F = GetFloatValue(gtData.WaterTemperatureInCelsius * 9.0f / 5.0f + 32.0f);
                ITMMobileModel.IsRainLights = GetBoolValue(gtData.IsRainLights);
                ITMMobileModel.IsFlashinglights = GetBoolValue(gtData.IsFlashinglights);
                ITMMobileModel.IsLightsOn = GetBoolValue(gtData.IsLightsOn);
                ITMMobileModel.IsDirectionLightsLeft = GetBoolValue(gtData.IsDirectionLightsLeft);
                ITMMobileModel.IsDirectionLightsRight = GetBoolValue(gtData.IsDirectionLightsRight);
                ITMMobileModel.WiperLevel = GetIntValue(gtData.WiperLevel);
                // Lap and gap times pass only the NaN check, so negative values are kept here,
                // unlike in the integer fields.
                ITMMobileModel.TimeLapCurrent = GetFloatValue(gtData.TimeLapCurrent);
                ITMMobileModel.TimeLapLast = GetFloatValue(gtData.TimeLapLast);
                ITMMobileModel.TimeLeft = GetFloatValue(gtData.TimeLeft);
                ITMMobileModel.TimeLapBest = GetFloatValue(gtData.TimeLapBest);
                ITMMobileModel.Delta = GetFloatValue(gtData.DeltaLapTime);
                ITMMobileModel.TimeCarAhead = GetFloatValue(gtData.TimeCarAhead);
                ITMMobileModel.TimeCarBehind = GetFloatValue(gtData.TimeCarBehind);
            }
            else
            {
                // Out of game the static field is replaced with a fresh default instance instead
                // of being cleared in place, so callers holding the previous object keep its last
                // in-game values.
                ITMMobileModel = new ITMMobileModel();
            }

            // The test is repeated rather than merged into the first branch; the local flag cannot
            // change in between, so both models are always updated or reset together.
            if (IsInGame == true)
            {
                // Mirrors the first block for TelemetryData, but this block sets no HasAbs, HasTc,
                // ABS or TC activity, ErsValue, IsDrsZone or LapCurrent values.
                TelemetryDataModel.Major = GetIntValue(gtData.Major);
                TelemetryDataModel.Minor = GetIntValue(gtData.Minor);
                TelemetryDataModel.IsInGame = GetBoolValue(gtData.IsInGame);
                TelemetryDataModel.IsNew = GetBoolValue(gtData.IsNew);
                TelemetryDataModel.FrameID = GetIntValue(gtData.FrameID);
                TelemetryDataModel.GameMode = GetIntValue(gtData.GameMode);
                TelemetryDataModel.NetworkGame = GetIntValue(gtData.NetworkGame);
                TelemetryDataModel.CarId = GetStringValue(gtData.CarId);
                TelemetryDataModel.Throttle = GetFloatValue(gtData.Throttle);
                TelemetryDataModel.Brake = GetFloatValue(gtData.Brake);
                TelemetryDataModel.Clutch = GetFloatValue(gtData.Clutch);
                TelemetryDataModel.Steering = GetFloatValue(gtData.Steering);
                TelemetryDataModel.BrakeBias = GetFloatValue(gtData.BrakeBias);
                TelemetryDataModel.IBrakeBias = GetFloatValue(gtData.BrakeBias);
                TelemetryDataModel.BrakeBiasDecimal = GetIntValue(gtData.BrakeBiasDecimal);
                TelemetryDataModel.BrakeBiasWhole = GetIntValue(gtData.BrakeBiasWhole);
                TelemetryDataModel.BrakeTemperatureFL = GetFloatValue(gtData.BrakeTemperatureFL);
                TelemetryDataModel.BrakeTemperatureFR = GetFloatValue(gtData.BrakeTemperatureFR);
                TelemetryDataModel.BrakeTemperatureRL = GetFloatValue(gtData.BrakeTemperatureRL);
                TelemetryDataModel.BrakeTemperatureRR = GetFloatValue(gtData.BrakeTemperatureRR);
                TelemetryDataModel.CountCar = GetIntValue(gtData.CountCar);
                TelemetryDataModel.ErsPowerLevel = GetIntValue(gtData.ErsPowerLevel);
                TelemetryDataModel.FuelMaxInLiters_F = GetFloatValue(gtData.FuelMaxInLiters_F);
                TelemetryDataModel.FuelMaxInLiters_FG = GetFloatValue(gtData.FuelMaxInLiters_F * 0.264172f);
                TelemetryDataModel.FuelMaxInLiters_I = GetIntValue(gtData.FuelMaxInLiters_I);
                TelemetryDataModel.FuelMaxInLiters_IG = GetIntValue(Convert.ToInt32(gtData.FuelMaxInLiters_I * 0.264172f));
                TelemetryDataModel.FuelInLiters_F = GetFloatValue(gtData.FuelInLiters_F);
                TelemetryDataModel.FuelInLiters_FG = GetFloatValue(gtData.FuelInLiters_F * 0.264172f);
                TelemetryDataModel.FuelInLiters_I = GetIntValue(gtData.FuelInLiters_I);
                TelemetryDataModel.FuelInLiters_IG = GetIntValue(Convert.ToInt32(gtData.FuelInLiters_I * 0.264172f));
                TelemetryDataModel.Gear = GetIntValueWithMinusone(gtData.iGear);
                TelemetryDataModel.IGear = GetIntValue(gtData.iGear);
                TelemetryDataModel.IsDrsAllowed = GetBoolValue(gtData.IsDrsAllowed);
                TelemetryDataModel.IsDrsActive = GetBoolValue(gtData.IsDrsActive);
                TelemetryDataModel.IsFlagRed = GetBoolValue(gtData.IsFlagRed);
                TelemetryDataModel.IsFlagYellow = GetBoolValue(gtData.IsFlagYellow);
                TelemetryDataModel.IsFlagBlue = GetBoolValue(gtData.IsFlagBlue);
                TelemetryDataModel.IsFlagBlack = GetBoolValue(gtData.IsFlagBlack);
                TelemetryDataModel.IsFlagGreen = GetBoolValue(gtData.IsFlagGreen);
                TelemetryDataModel.IsFlagWhite = GetBoolValue(gtData.IsFlagWhite);
                TelemetryDataModel.IsFlagCheckered = GetBoolValue(gtData.IsFlagCheckered);
                TelemetryDataModel.IsFlagOrange = GetBoolValue(gtData.IsFlagOrange);
                TelemetryDataModel.IsGlobalFlagRed = GetBoolValue(gtData.IsGlobalFlagRed);
                TelemetryDataModel.IsGlobalFlagYellow = GetBoolValue(gtData.IsGlobalFlagYellow);
                TelemetryDataModel.IsGlobalFlagYellow1 = GetBoolValue(gtData.IsGlobalFlagYellow1);
                TelemetryDataModel.IsGlobalFlagYellow2 = GetBoolValue(gtData.IsGlobalFlagYellow2);
                TelemetryDataModel.IsGlobalFlagYellow3 = GetBoolValue(gtData.IsGlobalFlagYellow3);
                TelemetryDataModel.IsGlobalFlagBlue = GetBoolValue(gtData.IsGlobalFlagBlue);
                TelemetryDataModel.IsGlobalFlagGreen = GetBoolValue(gtData.IsGlobalFlagGreen);
                TelemetryDataModel.IsGlobalFlagWhite = GetBoolValue(gtData.IsGlobalFlagWhite);
                TelemetryDataModel.IsGlobalFlagChequered = GetBoolValue(gtData.IsGlobalFlagChequered);
                TelemetryDataModel.IsGlobalFlagOrange = GetBoolValue(gtData.IsGlobalFlagOrange);
                TelemetryDataModel.FlagIndex = GetIntValue(gtData.FlagIndex);
                TelemetryDataModel.IsInPit = GetBoolValue(gtData.IsInPit);
                TelemetryDataModel.IsPitLimiterOn = GetBoolValue(gtData.IsPitLimiterOn);
                TelemetryDataModel.LapNumber = GetIntValue(gtData.LapNumber);
                TelemetryDataModel.LapTotal = GetIntValue(gtData.LapTotal);
                TelemetryDataModel.Sector = GetIntValue(gtData.Sector);
                TelemetryDataModel.Position = GetIntValue(gtData.Position);
                TelemetryDataModel.CountCar = GetIntValue(gtData.CountCar);
                TelemetryDataModel.RPM = GetIntValue(gtData.RPM);
                TelemetryDataModel.IRPM = GetIntValue(gtData.RPM);
                TelemetryDataModel.MaxRPM = GetIntValue(gtData.MaxRPM);
                TelemetryDataModel.SpeedInKMH = GetFloatValue(gtData.SpeedInKMH);
                TelemetryDataModel.ISpeedInKMH = GetFloatValue(gtData.SpeedInKMH);
                TelemetryDataModel.SpeedInMPH = GetFloatValue(gtData.SpeedInKMH * 0.621371f);
                // As in the first block, this reads back the MPH value just stored in this model,
                // so the order of the two lines matters.
                TelemetryDataModel.ISpeedInMPH = GetFloatValue(TelemetryDataModel.SpeedInMPH);
                TelemetryDataModel.SuspensionTravelFrontLeft = GetDoubleValue(gtData.SuspensionTravelFrontLeft);
                TelemetryDataModel.SuspensionTravelFrontRight = GetDoubleValue(gtData.SuspensionTravelFrontRight);
                TelemetryDataModel.SuspensionTravelRearLeft = GetDoubleValue(gtData.SuspensionTravelRearLeft);
                TelemetryDataModel.SuspensionTravelRearRight = GetDoubleValue(gtData.SuspensionTravelRearRight);
                TelemetryDataModel.SuspensionTravelDeltaFrontLeft = GetDoubleValue(gtData.SuspensionTravelDeltaFrontLeft);
                TelemetryDataModel.SuspensionTravelDeltaFrontRight = GetDoubleValue(gtData.SuspensionTravelDeltaFrontRight);
                TelemetryDataModel.SuspensionTravelDeltaRearLeft = GetDoubleValue(gtData.SuspensionTravelDeltaRearLeft);
                TelemetryDataModel.SuspensionTravelDeltaRearRight = GetDoubleValue(gtData.SuspensionTravelDeltaRearRight);
                TelemetryDataModel.TyreTemperatureFrontLeftInCelsius = GetFloatValue(gtData.TyreTemperatureFrontLeftInCelsius);
                TelemetryDataModel.TyreTemperatureFrontLeft_F = GetFloatValue(gtData.TyreTemperatureFrontLeftInCelsius * 9.0f / 5.0f + 32.0f);
                TelemetryDataModel.TyreTemperatureFrontRightInCelsius = GetFloatValue(gtData.TyreTemperatureFrontRightInCelsius);
                TelemetryDataModel.TyreTemperatureFrontRight_F = GetFloatValue(gtData.TyreTemperatureFrontRightInCelsius * 9.0f / 5.0f + 32.0f);
                TelemetryDataModel.TyreTemperatureRearLeftInCelsius = GetFloatValue(gtData.TyreTemperatureRearLeftInCelsius);
                TelemetryDataModel.TyreTemperatureRearLeft_F = GetFloatValue(gtData.TyreTemperatureRearLeftInCelsius * 9.0f / 5.0f + 32.0f);
                TelemetryDataModel.TyreTemperatureRearRightInCelsius = GetFloatValue(gtData.TyreTemperatureRearRightInCelsius);
                TelemetryDataModel.TyreTemperatureRearRight_F = GetFloatValue(gtData.TyreTemperatureRearRightInCelsius * 9.0f / 5.0f + 32.0f);
                // Pressure fields here end in InPSI, while the matching ITMMobileModel fields end
                // in PSI.
                TelemetryDataModel.TyrePressureFrontLeftInPSI = GetFloatValue(gtData.TyrePressureFrontLeftInPSI);
                TelemetryDataModel.TyrePressureFrontRightInPSI = GetFloatValue(gtData.TyrePressureFrontRightInPSI);
                TelemetryDataModel.TyrePressureRearLeftInPSI = GetFloatValue(gtData.TyrePressureRearLeftInPSI);
                TelemetryDataModel.TyrePressureRearRightInPSI = GetFloatValue(gtData.TyrePressureRearRightInPSI);
                TelemetryDataModel.WheelAngularSpeedFrontLeft = GetDoubleValue(gtData.WheelAngularSpeedFrontLeft);
                TelemetryDataModel.WheelAngularSpeedFrontRight = GetDoubleValue(gtData.WheelAngularSpeedFrontRight);
                TelemetryDataModel.WheelAngularSpeedRearLeft = GetDoubleValue(gtData.WheelAngularSpeedRearLeft);
                TelemetryDataModel.WheelAngularSpeedRearRight = GetDoubleValue(gtData.WheelAngularSpeedRearRight);
                TelemetryDataModel.WheelSpinThreshold = GetFloatValue(gtData.WheelSpinThreshold);
                TelemetryDataModel.WheelLockThreshold = GetFloatValue(gtData.WheelLockThreshold);
                TelemetryDataModel.TCGraphics = GetIntValue(gtData.TcValue);
                TelemetryDataModel.ABSGraphics = GetIntValue(gtData.AbsValue);
                TelemetryDataModel.EngineMap = GetIntValue(gtData.EngineMap);
                TelemetryDataModel.OilTemp = GetFloatValue(gtData.OilTemperatureInCelsius);
                TelemetryDataModel.OilTemp_F = GetFloatValue(gtData.OilTemperatureInCelsius * 9.0f / 5.0f + 32.0f);
                TelemetryDataModel.WaterTemp = GetFloatValue(gtData.WaterTemperatureInCelsius);
                TelemetryDataModel.WaterTemp_F = GetFloatValue(gtData.WaterTemperatureInCelsius * 9.0f / 5.0f + 32.0f);
                TelemetryDataModel.IsRainLights = GetBoolValue(gtData.IsRainLights);
                TelemetryDataModel.IsFlashinglights = GetBoolValue(gtData.IsFlashinglights);
                TelemetryDataModel.IsLightsOn = GetBoolValue(gtData.IsLightsOn);
                TelemetryDataModel.IsDirectionLightsLeft = GetBoolValue(gtData.IsDirectionLightsLeft);
                TelemetryDataModel.IsDirectionLightsRight = GetBoolValue(gtData.IsDirectionLightsRight);
                TelemetryDataModel.WiperLevel = GetIntValue(gtData.WiperLevel);
                TelemetryDataModel.TimeLapCurrent = GetFloatValue(gtData.TimeLapCurrent);
                TelemetryDataModel.TimeLapLast = GetFloatValue(gtData.TimeLapLast);
                TelemetryDataModel.TimeLeft = GetFloatValue(gtData.TimeLeft);
                TelemetryDataModel.TimeLapBest = GetFloatValue(gtData.TimeLapBest);
                TelemetryDataModel.Delta = GetFloatValue(gtData.DeltaLapTime);
                TelemetryDataModel.TimeCarAhead = GetFloatValue(gtData.TimeCarAhead);
                TelemetryDataModel.TimeCarBehind = GetFloatValue(gtData.TimeCarBehind);
            }
            else
            {
                // Same reset as for ITMMobileModel: the static field gets a new default instance.
                TelemetryDataModel = new TelemetryData();
            }

            // Returns the static instances themselves, so a later in-game call changes the objects
            // this tuple refers to, while a later out-of-game call leaves them untouched.
            return (ITMMobileModel, TelemetryDataModel);
        }
    }
}
