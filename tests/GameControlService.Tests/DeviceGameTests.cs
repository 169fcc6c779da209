// Device and game jobs of GameControlService on the native stand-ins : the simulated wheel that arrives at
// start, a game process started here under a listed exe name, and telemetry frames fed from a file.
// The adaptor stand-in writes what the program sends to the device into GCDLL_RECORD; the extractor
// stand-in feeds the lines of GTE_TELEMETRY_FILE. Both read these with getenv, so they are set with
// libc setenv before the shared fixture starts the service.
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using GameControlService;
using GameControlService.Features;
using GameControlService.Features.Feature_ITMMobile;
using GameControlService.Features.GameTelemetry;
using GameControlService.Model;

namespace GameControlService.Tests
{
    internal static class NativeStandIns
    {
        /// <summary>
        /// The folder name includes the process id, so two test runs on one machine do not share
        /// record or frame files.
        /// </summary>
        public static readonly string Dir = Path.Combine(Path.GetTempPath(), "gcs-devices-" + Environment.ProcessId);
        public static string RecordFile => Path.Combine(Dir, "device-record.txt");
        public static string FramesFile => Path.Combine(Dir, "frames.jsonl");

        [DllImport("libc")]
        private static extern int setenv(string name, string value, int overwrite);

        /// <summary>
        /// Runs when the test assembly loads, before any fixture, so the service already sees these
        /// variables when it starts.
        /// </summary>
        [ModuleInitializer]
        internal static void Init()
        {
            Directory.CreateDirectory(Dir);
            // The frames file starts empty, so no telemetry is fed until a test writes a frame.
            File.WriteAllText(FramesFile, "");
            setenv("GCDLL_RECORD", RecordFile, 1);
            setenv("GTE_TELEMETRY_FILE", FramesFile, 1);
            setenv("GTE_FRAME_INTERVAL_MS", "20", 1);
        }

        public static string[] Record() => File.Exists(RecordFile) ? File.ReadAllLines(RecordFile) : new string[0];

        /// <summary>
        /// Polls every 100 ms. It returns false after ms milliseconds and leaves the failure to the
        /// caller's Assert.
        /// </summary>
        public static bool WaitUntil(Func<bool> done, int ms = 15000)
        {
            var sw = Stopwatch.StartNew();
            while (!done())
            {
                if (sw.ElapsedMilliseconds > ms) return false;
                Thread.Sleep(100);
            }
            return true;
        }

        /// <summary>Starts a process whose name is the given exe name (a copy of sleep), as a game would run.</summary>
        public static Process StartGame(string exeName)
        {
            string path = Path.Combine(Dir, exeName);
            // The copy is made once per exe name and reused on later launches.
            if (!File.Exists(path))
            {
                File.Copy("/bin/sleep", path);
                // The copy needs its execute bit set before Process.Start can run it.
                File.SetUnixFileMode(path, UnixFileMode.UserRead | UnixFileMode.UserExecute | UnixFileMode.UserWrite);
            }
            // sleep 60 keeps the "game" alive for up to a minute, unless Stop kills it first.
            return Process.Start(path, "60");
        }

        /// <summary>Ends the game and waits until its stop has been detected, so the next launch is seen.</summary>
        public static void Stop(Process game)
        {
            game.Kill();
            game.WaitForExit();
            game.Dispose();
            // The result is ignored; at most 5 s is spent waiting for the service to notice the
            // game has gone.
            WaitUntil(() => !PCUiUserControlListboxGames.Instance.IsGameDetected, 5000);
        }

        public static string SupportedGameExe()
        {
            var config = new PCXmlFileGameConfig();
            config.Initialize();
            // Returns the first exe name of the first game that is marked supported and has at
            // least one exe. The Count check guards against IsSupportedList being shorter than
            // Count.
            for (int i = 0; i < config.Count; i++)
                if (config.IsSupportedList.Count > i && config.IsSupportedList[i] && config.ExeNameListList[i].Count > 0)
                    return config.ExeNameListList[i][0];
            throw new InvalidOperationException("no supported game in the configuration");
        }
    }

    /// <summary>
    /// Shares GcsFixture, and with it the single running service, with the other "gcs" classes.
    /// </summary>
    [Collection("gcs")]
    public class DeviceGameTests
    {
        private readonly GcsFixture F;
        public DeviceGameTests(GcsFixture f) { F = f; }

        /// <summary>The simulated wheel arrives about 2 s after the service starts; its adapters are built when the ITM is switched on.</summary>
        private static void WaitForWheel() =>
            Assert.True(NativeStandIns.WaitUntil(() => NativeStandIns.Record().Any(l => l.StartsWith("ItmEnable"))), string.Join("\n", NativeStandIns.Record()));

        [Fact]
        public void WheelArrival_AppliesCurrentProfileToRevLedsAndItm()
        {
            WaitForWheel();
            FeaturePropertyAggregation props = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet();
            string[] record = NativeStandIns.Record();
            // The ItmEnable line must carry 1 or 0 to match the current profile.
            Assert.Contains("ItmEnable " + (props.ITMProfileCopyGet.IsEnabled ? 1 : 0), record);
            Assert.Contains(record, l => l.StartsWith("ItmPage dev=1 "));
            // no game runs: the 9 rim rev LEDs are written off
            Assert.Contains(record, l => l.StartsWith("RevLed[rim]") && l.Split(' ').Skip(1).Count(x => x.Contains("=off:")) == 9);
        }

        [Fact]
        public void GameLaunchThenStop_PublishesTheGameActiveThenInactive()
        {
            string exe = NativeStandIns.SupportedGameExe();
            // The display name is looked up from the exe, so the dashboard entry can be found by
            // name.
            string name = PCUiUserControlListboxGames.Instance.AvailableGameList.First(g => g.ExePathList.Contains(exe)).Name;
            bool? active = null;
            // Keeps the latest IsActive of that game. Single throws if the name is missing or
            // appears twice in an event.
            EventHandler<GameModel> h = (s, e) => active = e.GameDashboard.Single(g => g.Name == name).IsActive;
            F.Main.AvailableGamesEvent += h;
            try
            {
                Process game = NativeStandIns.StartGame(exe);
                try
                {
                    Assert.True(NativeStandIns.WaitUntil(() => active == true), "not active on launch");
                }
                finally
                {
                    // The game is killed in finally, so a failed assertion does not leave a sleep
                    // process running into the next test.
                    NativeStandIns.Stop(game);
                }
                // After the stop has been detected, the last published state must be inactive.
                Assert.True(NativeStandIns.WaitUntil(() => active == false), "still active after stop");
            }
            finally
            {
                F.Main.AvailableGamesEvent -= h;
            }
        }

        [Fact]
        public void TelemetryFrames_DriveLiveTelemetryRevLedsAndDisplay_OnceHardwareSupportIsOn()
        {
            WaitForWheel();
            F.Send("UnitsChanged", new SettingUnitModel { UnitSpeed = 1, UnitTemperature = 0, UnitVolume = 0 }); // the display shows mph
            var display = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet().DisplayLedCopyGet;
            display.IsEnabled = true; // another test may have loaded a profile with the display off
            // Sends the enabled display settings to the display controller, so the Display lines
            // are written.
            PCThreadDeviceWheelMain.Instance._ViewModelDisplayLed.SetPropertyDisplayLedController(display);
            string exe = NativeStandIns.SupportedGameExe();
            // A game's LED output stays off until its hardware support is on; set before the launch, it holds for it.
            F.Send("HardwareSupport", new EnableHardwareSupportModel { GameName = PCUiUserControlListboxGames.Instance.AvailableGameList.First(g => g.ExePathList.Contains(exe)).Name, IsEnabled = true });
            // Gives the most recent rim rev-LED line, or "" before there is one.
            Func<string> revLeds = () => NativeStandIns.Record().LastOrDefault(l => l.StartsWith("RevLed[rim]")) ?? "";
            LiveTelemetryModel last = null;
            // Ignores frames with zero RPM, so last holds the most recent frame that carries data.
            EventHandler<object> h = (s, e) => { if (e is LiveTelemetryModel m && m.RPM > 0) last = m; };
            PCThreadGameTelemetry.LiveTelemetryChangeEvent += h;
            try
            {
                Process game = NativeStandIns.StartGame(exe);
                try
                {
                    // Frame speeds are shown in mph: 50 gives "031" (50 / 1.609 ≈ 31) and 123
                    // gives "076" (123 / 1.609 ≈ 76.4). At 1000 of 8000 RPM no rev LED is lit; at
                    // 7900 of 8000 at least one is.
                    File.WriteAllText(NativeStandIns.FramesFile, "{\"IsInGame\":true,\"iSpeed\":50,\"iGear\":2,\"RPM\":1000,\"MaxRPM\":8000}\n");
                    Assert.True(NativeStandIns.WaitUntil(() => NativeStandIns.Record().Contains("Display \"031\"") && !revLeds().Contains("=on:")), revLeds());
                    File.AppendAllText(NativeStandIns.FramesFile, "{\"IsInGame\":true,\"iSpeed\":123,\"iGear\":3,\"RPM\":7900,\"MaxRPM\":8000}\n");
                    Assert.True(NativeStandIns.WaitUntil(() => NativeStandIns.Record().Contains("Display \"076\"") && revLeds().Contains("=on:")), revLeds());
                    // The live telemetry event must also carry the second frame.
                    Assert.True(NativeStandIns.WaitUntil(() => last?.RPM == 7900), "no live telemetry");
                }
                finally
                {
                    NativeStandIns.Stop(game);
                    // Empties the frames file, so the extractor feeds no frames to later tests.
                    File.WriteAllText(NativeStandIns.FramesFile, "");
                }
            }
            finally
            {
                PCThreadGameTelemetry.LiveTelemetryChangeEvent -= h;
            }
            // SpeedInKMH keeps the frame's 123 unconverted, while the display showed 76.
            Assert.Equal(123, (int)last.SpeedInKMH);
            Assert.Equal(3, last.Gear);
            Assert.Equal(7900, last.RPM);
        }

        [Fact]
        public void WorkersStop_TurnsTheWheelButtonLedsOff()
        {
            WaitForWheel();
            // Builds a button-LED adapter over the active wheel's LED button interface, outside
            // the service's own workers.
            var adapter = new global::GameControlService.Features.Feature_ButtonLed.DeviceAdapterButtonLedCPP(PCThreadDeviceWheelMain.Instance.m_DeviceCollection.ActiveWheelGet().LedButtonInterface);
            Func<string> buttons = () => NativeStandIns.Record().LastOrDefault(l => l.StartsWith("ButtonLed 0=")) ?? "";
            // Sets all 12 button LEDs to a colour (Red 15, Brigthness 12), so the check below has
            // a lit state to see turned off.
            adapter.SetLedColorStrip(Enumerable.Range(0, 12).Select(i => new global::GameControlService.Features.Feature_ButtonLed.FPButtonLedColor { Red = 15, Brigthness = 12 }).ToList());
            Assert.True(NativeStandIns.WaitUntil(() => buttons().Contains("=on:")), buttons());
            // Constructs a worker set, attaches the adapter, then stops it. The wait below gives
            // the LEDs up to 3 s to go dark.
            var workers = new FeatureWorkerAggregation();
            workers.Construct(new DeviceEventDispatcherThread());
            workers.BCWorkerButtonLed.DeviceSet(adapter);
            workers.Stop(); // as the service does when it stops
            Assert.True(NativeStandIns.WaitUntil(() => !buttons().Contains("=on:"), 3000), buttons());
        }

        [Fact]
        public void WheelRefresh_DestroysTheFullForceInterfaceBeforeTakingItAgain()
        {
            WaitForWheel();
            // Only record lines written after this count are searched, so an earlier destroy
            // cannot match.
            int before = NativeStandIns.Record().Length;
            PCThreadDeviceWheelMain.Instance.PrivateDeviceWheelRefresh();
            Assert.Contains("Interface destroy FullForce", NativeStandIns.Record().Skip(before));
        }

        [Fact]
        public void GearChange_InPerGearMode_KeepsTheWheelsRevLedSettings()
        {
            WaitForWheel();
            // The settings are read twice: before is written back in finally, and rev is the one
            // changed.
            var before = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet().RevLedWheelCopyGet;
            var rev = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet().RevLedWheelCopyGet;
            rev.IsPerGearMode = true;
            // Toggles between 70 and 71, so the brightness set always differs from the current
            // one.
            rev.Brightness = rev.Brightness == 70 ? 71 : 70;
            GcsFixture.Set(p => p.RevLedWheelCopySet = rev);
            // The first gear change after start, before any app asked for the rev LEDs.
            typeof(GameControlMain).GetField("revLedModel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(F.Main, null);
            bool prio = GameControlMain.PrioLedOutput;
            // The static PrioLedOutput is forced off for this test and restored in finally.
            GameControlMain.PrioLedOutput = false;
            try
            {
                // Gear 1, then gear 2, gives one gear change. The per-gear setting and the
                // brightness must still be in the profile afterwards.
                F.Main.OnTelemetryUpdate(1);
                F.Main.OnTelemetryUpdate(2);
                var after = PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet().RevLedWheelCopyGet;
                Assert.True(after.IsPerGearMode);
                Assert.Equal(rev.Brightness, after.Brightness);
            }
            finally
            {
                GameControlMain.PrioLedOutput = prio;
                GcsFixture.Set(p => p.RevLedWheelCopySet = before);
            }
        }

        [Fact]
        public void TelemetryFrames_LeaveTheFlagLedsOff_ForADisabledPushToPassIndication()
        {
            WaitForWheel();
            // The flag LEDs are enabled, but the push-to-pass indication is made inactive.
            var flag = GcsFixture.Props.FlagLedCopyGet;
            flag.IsEnabled = true;
            flag.IsP2PAvailable.IsActive = false;
            GcsFixture.Set(p => p.FlagLedCopySet = flag);
            string exe = NativeStandIns.SupportedGameExe();
            F.Send("HardwareSupport", new EnableHardwareSupportModel { GameName = PCUiUserControlListboxGames.Instance.AvailableGameList.First(g => g.ExePathList.Contains(exe)).Name, IsEnabled = true });
            bool seen = false;
            EventHandler<object> h = (s, e) => { if (e is LiveTelemetryModel m && m.RPM == 4321) seen = true; };
            PCThreadGameTelemetry.LiveTelemetryChangeEvent += h;
            // Counted before launch, so only LED writes caused by this test are checked.
            int before = NativeStandIns.Record().Length;
            Process game = NativeStandIns.StartGame(exe);
            try
            {
                // The frame reports push-to-pass as available, with the marker RPM 4321 so the
                // handler can recognise it.
                File.WriteAllText(NativeStandIns.FramesFile, "{\"IsInGame\":true,\"IsP2PAvailable\":true,\"RPM\":4321,\"MaxRPM\":8000}\n");
                Assert.True(NativeStandIns.WaitUntil(() => seen), "no frame");
                // Waits after the frame has been seen, so any flag-LED writes it causes have time
                // to appear in the record.
                Thread.Sleep(500);
                // no flag LED gets a colour
                Assert.DoesNotContain(NativeStandIns.Record().Skip(before), l => l.StartsWith("FlagLed") && l.Replace("rgb(0,0,0)", "").Contains("rgb("));
            }
            finally
            {
                PCThreadGameTelemetry.LiveTelemetryChangeEvent -= h;
                NativeStandIns.Stop(game);
                File.WriteAllText(NativeStandIns.FramesFile, "");
                // Turns the push-to-pass indication back on and saves it, so later tests get the
                // profile as it was.
                flag.IsP2PAvailable.IsActive = true;
                GcsFixture.Set(p => p.FlagLedCopySet = flag);
            }
        }
    }
}
