/*
 * Turns each game telemetry sample into the shared live feed model read by the mobile dash.
 * PopulateTelemetryFeed logs game-state changes and then, while in game, copies every field into
 * the static LiveTelemetry instance in place. During the copy it turns NaN floats into 0, blank
 * strings into an empty string and null or negative ints into 0, and rounds times, temperatures
 * and fuel to fixed decimals. When not in game, Reset swaps in a new model that carries over only
 * the two car ids. Both methods return the current static instance, so a reference kept from
 * before a Reset no longer follows the feed.
 */
using System;
using Newtonsoft.Json;
using static GameControlService.Features.ITMMobileWorker;
using GameControlService.Features.Feature_ITMMobile;

namespace GameControlService.Features
{
    public class FeatureControllerITMMobile : FeatureControllerBase
    {
        /// <summary>
        /// Shared by all callers: PopulateTelemetryFeed changes it in place, while Reset replaces
        /// the whole object.
        /// </summary>
        public static global::GameControlService.Features.Feature_ITMMobile.LiveTelemetryModel LiveTelemetry = new global::GameControlService.Features.Feature_ITMMobile.LiveTelemetryModel();

        // Human-readable game state for diagnostics, logged whenever it changes.
        private static string _LastGameState = string.Empty;

        private IITMMobileWorker _Worker = new ITMMobileWorker();
        private IDeviceAdapterInput _InputAdapter { get; set; } = new NoInputDeviceAdapter();

        private object DeviceLocker = new object();

        private object _iTMObj = new object();

        /// <summary>
        /// The injected worker replaces the default ITMMobileWorker created by the field
        /// initializer.
        /// </summary>
        public FeatureControllerITMMobile(IITMMobileWorker ITMMobileWorker)
        {
            lock (DeviceLocker)
            {
                this._Worker = ITMMobileWorker;
            }
        }

        /// <summary>
        /// Rounds a float to 1 decimal place.
        /// </summary>
        private static float Round1(float value)
        {
            // AwayFromZero moves exact halves away from zero: 2.25f gives 2.3 and -2.25f gives
            // -2.3, where the default to-even mode would give 2.2 and -2.2.
            return (float)Math.Round(value, 1, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Rounds a float to 2 decimal places.
        /// </summary>
        private static float Round2(float value)
        {
            return (float)Math.Round(value, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Rounds a double to 4 decimal places.
        /// </summary>
        private static double Round4(double value)
        {
            return Math.Round(value, 4, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Rounds a float to 3 decimal places.
        /// </summary>
        private static float Round3(float value)
        {
            return (float)Math.Round(value, 3, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Used to return the int value of a nullable int.
        /// Cant use .GetValueOrDefault, because we need to compare the value against another value instead of just returning what the value is, or 0 if null.
        /// </summary>
        private static int GetIntValue(int? value)
        {
            // if it is a -1 (unset), we return 0.
            if (value == null | value < 0)
            {
                return 0;
            }
            else
            {
                return value.Value;
            }
        }

        /// <summary>
        /// Keeps -1 but turns anything lower, or null, into 0: -1 stays -1, -2 becomes 0 and 4
        /// stays 4.
        /// </summary>
        private static int GetIntValueWithMinusone(int? value)
        {
            if (value == null || value < -1)
            {
                return 0;
            }
            else
            {
                return value.Value;
            }
        }

        private static bool GetBoolValue(bool? value)
        {
            return value.GetValueOrDefault();
        }

        /// <summary>
        /// Only NaN is replaced; positive and negative infinity pass through unchanged.
        /// </summary>
        private static float GetFloatValue(float value)
        {
            if (!Single.IsNaN(value))
            {
                return value;
            }
            else
            {
                return 0f;
            }
        }

        /// <summary>
        /// Null, empty and whitespace-only strings all become an empty string, so the feed never
        /// carries null here.
        /// </summary>
        private static string GetStringValue(string value)
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                return value;
            }
            else
            {
                return "";
            }
        }

        private static double GetDoubleValue(double value)
        {
            if (!Double.IsNaN(value))
            {
                return value;
            }
            else
            {
                return 0;
            }
        }

        public static global::GameControlService.Features.Feature_ITMMobile.LiveTelemetryModel Reset()
        {
            // Builds a new model instead of clearing fields, so every value other than the two car
            // ids goes back to the model's defaults.
            LiveTelemetry = new global::GameControlService.Features.Feature_ITMMobile.LiveTelemetryModel
            {
                // We need to keep the CarId that was last sent
                CarId = LiveTelemetry.CarId,
                CarIdLong = LiveTelemetry.CarIdLong,
            };
            return LiveTelemetry;
        }

        public static global::GameControlService.Features.Feature_ITMMobile.LiveTelemetryModel PopulateTelemetryFeed(GTDataInfo gtData)
        {
            // Surface every game-state transition. Each value is only read when its Has-flag is set.
            string state = $"IsInGame={(gtData.HasIsInGame ? gtData.IsInGame.ToString() : "n/a")} IsGamePaused={(gtData.HasIsGamePaused ? gtData.IsGamePaused.ToString() : "n/a")} GamePhase={(gtData.HasGamePhase ? gtData.GamePhase.ToString() : "n/a")}";
            if (state != _LastGameState)
            {
                _LastGameState = state;
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ALWAYS, "LiveTelemetry | game state " + state);
            }

            // Branches on IsInGame itself, whatever HasIsInGame says.
            if (gtData.IsInGame)
            {
                LiveTelemetry.CarId = GetStringValue(gtData.CarId);
                LiveTelemetry.CarIdLong = GetStringValue(gtData.CarIdLong);
                LiveTelemetry.BrakeBias = Round1(GetFloatValue(gtData.BrakeBias));
                // Math.Round without a mode rounds halves to even, unlike the Round helpers: 87.5
                // gives 88 but 86.5 gives 86. Speed is rounded the same way.
                LiveTelemetry.BrakeTemperatureFL = (float)Math.Round(GetFloatValue(gtData.BrakeTemperatureFL));
                LiveTelemetry.BrakeTemperatureFR = (float)Math.Round(GetFloatValue(gtData.BrakeTemperatureFR));
                LiveTelemetry.BrakeTemperatureRL = (float)Math.Round(GetFloatValue(gtData.BrakeTemperatureRL));
                LiveTelemetry.BrakeTemperatureRR = (float)Math.Round(GetFloatValue(gtData.BrakeTemperatureRR));
                LiveTelemetry.FuelInLiters = Round1(GetFloatValue(gtData.FuelInLiters_F));
                LiveTelemetry.FuelMaxInLiters = Round1(GetFloatValue(gtData.FuelMaxInLiters_I));
                // Gear uses the variant that keeps -1, so -1 reaches the feed while lower values
                // become 0.
                LiveTelemetry.Gear = GetIntValueWithMinusone(gtData.iGear);
                LiveTelemetry.ErsValue = GetIntValue(gtData.ErsPowerLevel);
                LiveTelemetry.IsDrsActive = GetBoolValue(gtData.IsDrsActive);
                LiveTelemetry.IsDrsZone = GetBoolValue(gtData.IsDrsAllowed);
                LiveTelemetry.IsInPit = GetBoolValue(gtData.IsInPit);
                LiveTelemetry.IsPitLimiterOn = GetBoolValue(gtData.IsPitLimiterOn);
                LiveTelemetry.TcCutValue = GetIntValue(gtData.TcCutValue);
                LiveTelemetry.FuelPerLap = Round2(GetFloatValue(gtData.FuelPerLap));
                LiveTelemetry.EstimatedLapTime = Round3(GetFloatValue(gtData.EstimatedLapTime));
                LiveTelemetry.LapTotal = GetIntValue(gtData.LapTotal);
                LiveTelemetry.LapCurrent = GetIntValue(gtData.LapNumber);
                LiveTelemetry.Position = GetIntValue(gtData.Position);
                LiveTelemetry.CountCar = GetIntValue(gtData.CountCar);
                LiveTelemetry.RPM = GetIntValue(gtData.RPM);
                LiveTelemetry.MaxRPM = GetIntValue(gtData.MaxRPM);
                LiveTelemetry.SpeedInKMH = (float)Math.Round(GetFloatValue(gtData.SpeedInKMH));
                LiveTelemetry.TyreTemperatureFrontLeftInCelsius = Round1(GetFloatValue(gtData.TyreTemperatureFrontLeftInCelsius));
                LiveTelemetry.TyreTemperatureFrontRightInCelsius = Round1(GetFloatValue(gtData.TyreTemperatureFrontRightInCelsius));
                LiveTelemetry.TyreTemperatureRearLeftInCelsius = Round1(GetFloatValue(gtData.TyreTemperatureRearLeftInCelsius));
                LiveTelemetry.TyreTemperatureRearRightInCelsius = Round1(GetFloatValue(gtData.TyreTemperatureRearRightInCelsius));
                LiveTelemetry.EngineMap = GetIntValue(gtData.EngineMap);
                LiveTelemetry.TcValue = GetIntValue(gtData.TcValue);
                LiveTelemetry.AbsValue = GetIntValue(gtData.AbsValue);
                LiveTelemetry.OilTemperatureInCelsius = Round1(GetFloatValue(gtData.OilTemperatureInCelsius));
                LiveTelemetry.TimeLapCurrent = Round3(GetFloatValue(gtData.TimeLapCurrent));
                LiveTelemetry.TimeLapLast = Round3(GetFloatValue(gtData.TimeLapLast));
                LiveTelemetry.TimeLeft = Round3(GetFloatValue(gtData.TimeLeft));
                LiveTelemetry.TimeLapBest = Round3(GetFloatValue(gtData.TimeLapBest));
                LiveTelemetry.Delta = Round3(GetFloatValue(gtData.DeltaLapTime));
                LiveTelemetry.TimeCarAhead = Round3(GetFloatValue(gtData.TimeCarAhead));
                LiveTelemetry.TimeCarBehind = Round3(GetFloatValue(gtData.TimeCarBehind));
            }
            else
            {
                // Reset replaces LiveTelemetry, so the return below hands back the new instance.
                Reset();
            }
            return LiveTelemetry;
        }
    }
}
