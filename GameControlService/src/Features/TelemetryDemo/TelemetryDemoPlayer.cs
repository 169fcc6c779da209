/*
 * Loops an embedded table of recorded telemetry rows as a demo and turns each row into a
 * LiveTelemetryModel, raising it through the Frame event. Commands reach Handle as JSON and drive
 * Play, Pause, Stop and Seek, which all change the shared index, loop counter, timer and state
 * under one lock. While playing, a timer calls Next every 30 ms; Next builds a frame with FrameOf,
 * advances and wraps the index, and publishes status every eighth frame. FrameOf is pure: it reads
 * a few recorded columns and derives fuel, temperatures, assists, pit, DRS, ERS, gaps and flags
 * from the lap time and the completed-loop count.
 */
using GameControlService.Features.Feature_ITMMobile;
using LogHelper;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameControlService.Features.TelemetryDemo
{
    /// <summary>
    /// Service-side telemetry demo player. Loops the embedded recording (<c>TelemetryDemo.dat</c>,
    /// 22-column rows) and turns each row into a <see cref="LiveTelemetryModel"/> with simulated race motion,
    /// fuel, pit, DRS, ERS, delta, temperatures and flag colours. Frames are delivered through <see cref="Frame"/>,
    /// the playback state through <see cref="StatusChanged"/>. Supports play/pause/stop/seek.
    /// </summary>
    public sealed class TelemetryDemoPlayer
    {
        /// <summary>
        /// Single shared player; every caller drives the same timer and position.
        /// </summary>
        public static TelemetryDemoPlayer Instance { get; } = new TelemetryDemoPlayer();

        /// <summary>Interval between published frames (30 ms, ~33 Hz).</summary>
        public static readonly TimeSpan FrameInterval = TimeSpan.FromMilliseconds(30);

        /// <summary>Per-corner temperature spread: FL, FR, RL, RR.</summary>
        private static readonly double[] CornerSpread = { 1.0, 0.97, 0.93, 0.90 };

        /// <summary>Fires for each simulated frame.</summary>
        public event EventHandler<LiveTelemetryModel>? Frame;

        /// <summary>Fires whenever the demo state is published (state + progress as JSON).</summary>
        public event EventHandler<string>? StatusChanged;

        /// <summary>
        /// Guards _index, _loop, _sinceStatus, _timer, State changes and the first load of Rows.
        /// </summary>
        private readonly object _lock = new();
        /// <summary>
        /// Stays null until Rows is first read; an empty list means the resource was missing or had
        /// no valid rows.
        /// </summary>
        private List<double[]>? _rows;

        /// <summary>The loaded <c>TelemetryDemo.dat</c> rows (22-column snapshots), parsed once on first use.</summary>
        private List<double[]> Rows => _rows ??= Parse(LoadRecording());

        /// <summary>Playback state: stopped, playing, paused.</summary>
        public TelemetryDemoState State { get; private set; } = TelemetryDemoState.Stopped;
        /// <summary>
        /// True while playing or paused; Seek does nothing unless this is true.
        /// </summary>
        public bool Active => State != TelemetryDemoState.Stopped;

        /// <summary>Playback position [0..1] for the progress display.</summary>
        public double Progress
        {
            get
            {
                // With 101 rows and _index 50 this gives 50 / 100 = 0.5; with zero or one row it
                // is 0.
                lock (_lock) { return Rows.Count > 1 ? (double)_index / (Rows.Count - 1) : 0; }
            }
        }

        /// <summary>
        /// Only non-null while playing; Pause and Stop dispose it and set it to null.
        /// </summary>
        private Timer? _timer;
        private int _index;
        /// <summary>
        /// Feeds FrameOf, which derives lap number, session time, fuel stint and all the cycling
        /// values from it.
        /// </summary>
        private int _loop;   // completed-lap counter
        /// <summary>
        /// Counts frames since the last status publication; Next resets it at 8.
        /// </summary>
        private int _sinceStatus;

        // ---- lifecycle control (play / pause / stop / seek) ----

        /// <summary>
        /// Handles a JSON playback command (<c>Play</c>, <c>Pause</c>, <c>Stop</c>, <c>Seek</c> with <c>Progress</c>)
        /// and publishes the resulting status.
        /// </summary>
        public void Handle(string message)
        {
            // Malformed JSON or a non-numeric Progress throws here and is only logged, so status
            // is still published afterwards.
            try
            {
                var obj = JsonNode.Parse(message);
                // A missing or unknown Command matches no case and changes nothing.
                switch (obj?["Command"]?.GetValue<string>())
                {
                    case "Play": Play(); break;
                    case "Pause": Pause(); break;
                    case "Stop": Stop(); break;
                    case "Seek":
                        if (obj["Progress"] is JsonValue seek) Seek(seek.GetValue<double>());
                        break;
                }
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Instance.LogAsync($"TelemetryDemoPlayer: Handle: {e.Message}", true);
            }
            PublishStatus();
        }

        /// <summary>Starts (or resumes) playback on its own timer thread at <see cref="FrameInterval"/>.</summary>
        public void Play()
        {
            lock (_lock)
            {
                // An empty recording (for example a missing resource) never starts a timer.
                if (State == TelemetryDemoState.Playing || Rows.Count == 0) return;
                // Resuming from Paused skips this, keeping the paused index and loop count.
                if (State == TelemetryDemoState.Stopped) { _index = 0; _loop = 0; } // fresh run starts at the beginning
                State = TelemetryDemoState.Playing;
                _timer?.Dispose();
                // A due time of zero makes the first frame fire at once on a thread-pool thread,
                // then every FrameInterval.
                _timer = new Timer(_ => Next(), null, TimeSpan.Zero, FrameInterval);
            }
        }

        /// <summary>
        /// Pauses at the current position; Play resumes from the paused index.
        /// </summary>
        public void Pause()
        {
            lock (_lock)
            {
                // Pausing when stopped or already paused is a no-op.
                if (State != TelemetryDemoState.Playing) return;
                _timer?.Dispose();
                _timer = null;
                State = TelemetryDemoState.Paused;
            }
        }
        /// <summary>
        /// Stops and returns to the beginning. Publishes an empty model so consumers clear their display.
        /// </summary>
        public void Stop()
        {
            lock (_lock)
            {
                _timer?.Dispose();
                _timer = null;
                // The timer is disposed even when already stopped, but the empty frame below is
                // sent only on an actual transition.
                if (State == TelemetryDemoState.Stopped) return;
                State = TelemetryDemoState.Stopped;
                _index = 0;
            }
            // Raised outside the lock; _loop is not reset here, Play resets it when starting from
            // Stopped.
            Frame?.Invoke(this, new LiveTelemetryModel());
        }

        /// <summary>Jumps to a fractional position in the recording and publishes that frame immediately.</summary>
        public void Seek(double fraction)
        {
            LiveTelemetryModel frame;
            lock (_lock)
            {
                if (!Active || Rows.Count == 0) return;
                // The fraction is clamped to 0..1 and rounded to a row, so 0.5 over 101 rows
                // selects row round(0.5 * 100) = 50.
                _index = (int)Math.Round(Math.Clamp(fraction, 0, 1) * (Rows.Count - 1));
                var r = Rows[_index];
                // The last row's lap time is used as the lap length for the whole recording.
                frame = FrameOf(r, _loop, Rows[^1][ColLapTime]);
            }
            Frame?.Invoke(this, frame);
        }

        private void Next()
        {
            LiveTelemetryModel frame;
            bool sendStatus = false;
            lock (_lock)
            {
                // A callback already queued when Pause or Stop disposed the timer finds State not
                // Playing and returns.
                if (State != TelemetryDemoState.Playing || Rows.Count == 0) return;
                var r = Rows[_index];
                frame = FrameOf(r, _loop, Rows[^1][ColLapTime]);
                _index++;
                // Wrapping past the last row counts one completed lap, which advances lap number,
                // session time and fuel stint.
                if (_index >= Rows.Count) { _index = 0; _loop++; }
                // 8 frames of 30 ms publish status roughly every 240 ms.
                if (++_sinceStatus >= 8) { _sinceStatus = 0; sendStatus = true; }
            }
            // Raise the events outside the lock so subscribers cannot deadlock against it.
            Frame?.Invoke(this, frame);
            if (sendStatus) PublishStatus();
        }

        /// <summary>
        /// Announces the demo state (and position) as JSON through <see cref="StatusChanged"/>.
        /// </summary>
        public void PublishStatus()
        {
            // The state name is lowercased, for example "paused"; Progress takes the lock itself,
            // State is read without it.
            var doc = new JsonObject { ["State"] = State.ToString().ToLowerInvariant(), ["Progress"] = Progress };
            StatusChanged?.Invoke(this, doc.ToJsonString());
        }

        // ---- recording / synthesis ----

        // 22 columns per row; the ones used here:
        private const int ColSpeed = 0;               // SpeedInKMH
        private const int ColGear = 1;                // Gear
        private const int ColRpm = 2;                 // RPM
        private const int ColRpmMax = 3;              // MaxRPM
        private const int ColPosition = 4;            // Position
        private const int ColPositionTotal = 5;       // CountCar
        private const int ColFuelMax = 7;             // FuelMaxInLiters
        private const int ColBrakeBias = 10;          // BrakeBias
        private const int ColLapTime = 18;            // TimeLapCurrent
        /// <summary>
        /// Rows whose whitespace-separated field count differs from this are skipped by Parse.
        /// </summary>
        private const int Columns = 22;

        // Session shape
        private const double FuelPerLap = 2.5;
        /// <summary>
        /// TimeLeft counts down from this and stops at zero.
        /// </summary>
        private const double SessionSeconds = 1200;
        private const int SessionLaps = 20;
        private const int FlagColors = 14;
        private const double FlagSeconds = 2;
        private const double MaxTyreTemp = 130;   // +130 C ceiling
        private const double MaxBrakeTemp = 900;  // +900 C ceiling
        private const double MaxOilTemp = 130;    // +130 C ceiling
        private const double MaxDelta = 2.5;
        /// <summary>
        /// Period in seconds of the sine wave driving Delta.
        /// </summary>
        private const double DeltaPeriod = 12;
        private const double AssistSeconds = 4;
        private const double PitLimiterSeconds = 3;// Pit limiter on for the first seconds of the lap
        private const double PitLaneSeconds = 5;// In the pit lane for the first seconds of the lap
        private const double BestLapAdvantage = 0.25;   // best lap is slightly faster than the recorded lap
        private const double DrsZoneStart = 8;         // DRS zone: available from here ...
        private const double DrsOpenStart = 10;        // ... and open from here through the zone end
        private const double DrsZoneEnd = 16;
        private const double ErsSeconds = 3;
        private const int ErsLevels = 5;
        /// <summary>
        /// Added only to TimeLapLast on the first loop.
        /// </summary>
        private const double FirstLastLapExtra = 0.412;// the first lap from a standstill is slower

        /// <summary>Frames between status publications (~4 Hz).</summary>
        private const int StatusEveryFrames = 8;

        /// <summary>One recording row → the published snapshot.</summary>
        public static LiveTelemetryModel FrameOf(double[] row, int loop, double lapLength)
        {
            // Rounds to whole milliseconds, for example 1.23456 becomes 1.235.
            static double Ms(double seconds) => Math.Round(seconds * 1000) / 1000.0;

            double lapTime = row[ColLapTime];
            double fuelMax = row[ColFuelMax];
            // At least one lap per stint; a 50 L tank at 2.5 L per lap gives 20 laps.
            int stintLaps = Math.Clamp((int)Math.Floor(fuelMax / FuelPerLap), 1, 1000);
            // With 20-lap stints, loop 21 and lapTime 24 of 60 gives 1 + 0.4 = 1.4 lap lengths
            // used, so fuel shows 50 - 3.5 = 46.5.
            double progress = (loop % stintLaps) + lapTime / lapLength;   // fuel progress in laplengths
            double sessionTime = loop * lapLength + lapTime;
            // A zero lap length leaves every temperature at 0 instead of dividing by zero.
            double heat = lapLength > 0 ? Math.Clamp(lapTime / lapLength, 0, 1) : 0;
            // Tyre, brake and oil temps climb with the lap fraction towards their ceilings.
            float Tyre(int corner) => (float)(Math.Round(MaxTyreTemp * heat * CornerSpread[corner] * DrsOpenStart) / DrsOpenStart);
            // Halfway through the lap the rear-right brake reads 900 * 0.5 * 0.90 = 405.
            float Brake(int corner) => (float)Math.Round(MaxBrakeTemp * heat * CornerSpread[corner]);

            // Positive = behind the best lap.
            double delta = Ms(MaxDelta * Math.Sin(2 * Math.PI * sessionTime / DeltaPeriod));

            // Four-second steps; at sessionTime 50 ticks is 12, giving TC 1, TC cut 5, ABS 8 and
            // engine map 3.
            int ticks = (int)Math.Floor(sessionTime / AssistSeconds);

            // Because Delta swings ±2.5 s, EstimatedLapTime ranges around this best lap.
            double bestLap = lapLength - BestLapAdvantage;

            // Tyre, fuel and oil values are multiplied and divided by DrsOpenStart (10), rounding
            // them to one decimal; at half a lap the front-left tyre is 130 * 0.5 * 1.0 = 65.0.
            var frame = new LiveTelemetryModel()
            {
                SpeedInKMH = (float)Math.Round(row[ColSpeed]),
                Gear = (int)Math.Round(row[ColGear]),
                RPM = (int)Math.Round(row[ColRpm]),
                MaxRPM = (int)Math.Round(row[ColRpmMax]),
                Position = (int)Math.Round(row[ColPosition]),
                CountCar = (int)Math.Round(row[ColPositionTotal]),
                // Sawtooth within each stint: drains evenly, refuels at the start of the next stint.
                FuelInLiters = (float)(Math.Round((fuelMax - (progress * FuelPerLap)) * DrsOpenStart) / DrsOpenStart),
                FuelMaxInLiters = (float)fuelMax,
                FuelPerLap = (float)FuelPerLap,
                // Lap counter from 1.
                LapCurrent = loop + 1,
                LapTotal = SessionLaps,

                BrakeBias = (float)row[ColBrakeBias],// Static front brake bias (%), straight from the recording's brake bias column.

                // TC, TC cut and ABS cycle through 1..12 every 4 s, phase-shifted.
                TcValue = (ticks % 12) + 1,
                TcCutValue = ((ticks + 4) % 12) + 1,
                AbsValue = ((ticks + 7) % 12) + 1,

                EngineMap = (ticks % 10) + 1,// Engine map between 1..10.

                IsDrsZone = lapTime >= DrsZoneStart && lapTime < DrsZoneEnd,
                IsDrsActive = lapTime >= DrsOpenStart && lapTime < DrsZoneEnd,

                ErsValue = (int)Math.Floor(sessionTime / ErsSeconds) % ErsLevels,

                IsInPit = lapTime < PitLaneSeconds,
                IsPitLimiterOn = lapTime < PitLimiterSeconds,

                TimeCarAhead = (float)Ms(1.5 + (1.2 * Math.Sin(2 * Math.PI * sessionTime / 20))),
                TimeCarBehind = (float)Ms(0.9 + (0.6 * Math.Cos(2 * Math.PI * sessionTime / 15))),

                TyreTemperatureFrontLeftInCelsius = Tyre(0),
                TyreTemperatureFrontRightInCelsius = Tyre(1),
                TyreTemperatureRearLeftInCelsius = Tyre(2),
                TyreTemperatureRearRightInCelsius = Tyre(3),
                BrakeTemperatureFL = Brake(0),
                BrakeTemperatureFR = Brake(1),
                BrakeTemperatureRL = Brake(2),
                BrakeTemperatureRR = Brake(3),
                OilTemperatureInCelsius = (float)(Math.Round(MaxOilTemp * heat * DrsOpenStart) / DrsOpenStart),// Warms to the +130 C ceiling through the lap.

                Delta = (float)delta,
                TimeLapCurrent = (float)lapTime,
                TimeLapLast = (float)(loop > 0 ? lapLength : Ms(lapLength + FirstLastLapExtra)),	// The first lap from a standstill is slower; later laps match the recording.
                TimeLapBest = (float)Ms(bestLap),
                EstimatedLapTime = (float)Ms(bestLap + delta),

                // Session clock counts down from the session length, freezing at zero.
                TimeLeft = (float)Math.Clamp(SessionSeconds - sessionTime, 0, SessionSeconds),

                FlagLeds = (int)Math.Floor(sessionTime / FlagSeconds) % FlagColors
            };
            return frame;
        }

        /// <summary>Parses <c>TelemetryDemo.dat</c> text: 22-column snapshot rows; headers and junk skipped.</summary>
        public static List<double[]> Parse(string text)
        {
            // Lines are split on '\n' only; Trim removes any trailing '\r'.
            var rows = new List<double[]>();
            foreach (var line in text.Split('\n'))
            {
                // A null separator array splits on any whitespace, and empty entries are dropped
                // so repeated spaces do not add fields.
                var f = line.Trim().Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length != Columns) continue;
                var v = new double[Columns];
                bool ok = true;
                // One field failing invariant-culture parsing drops the whole row, so header text
                // is skipped as well.
                for (int i = 0; i < Columns && ok; i++)
                    ok = double.TryParse(f[i], NumberStyles.Float, CultureInfo.InvariantCulture, out v[i]);
                if (ok) rows.Add(v);
            }
            return rows;
        }

        /// <summary>The recording, embedded as the manifest resource <c>TelemetryDemo.dat</c>.</summary>
        private static string LoadRecording()
        {
            // A missing resource yields an empty string, which parses to no rows and keeps Play
            // from starting.
            using var s = Assembly.GetExecutingAssembly().GetManifestResourceStream("TelemetryDemo.dat");
            if (s is null) return "";
            using var reader = new StreamReader(s);
            return reader.ReadToEnd();
        }
    }
}
