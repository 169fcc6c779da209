// The damper effect that dynamic FFB computes during a game reaches the wheel adaptor
// (GCDLL_RECORD), and FavoriteProfile applies the profile it marks, on the shared fixture.
using System.Diagnostics;
using GameControlService.Features;
using GameControlService.Features.GameTelemetry;
using GameControlService.Model;

namespace GameControlService.Tests
{
    /// <summary>
    /// Joins the shared "gcs" collection. The service and its simulated wheel are therefore the
    /// same ones the other test classes use, and these tests do not run in parallel with them.
    /// </summary>
    [Collection("gcs")]
    public class FfbAndFavouriteProfileTests
    {
        private readonly GcsFixture F;
        /// <summary>
        /// The fixture is taken so that xUnit builds it, with the service initialized, before these
        /// tests run.
        /// </summary>
        public FfbAndFavouriteProfileTests(GcsFixture f) { F = f; }

        /// <summary>
        /// Speed damping from 100 to 300 with an angle range of 50. Only the damper strength varies
        /// between tests, which keeps the expected coefficients easy to work out.
        /// </summary>
        private static DynamicFFBModel SpeedDamping(int strength) =>
            new DynamicFFBModel { DamperStrength = strength, SpeedDampingEnabled = true, SpeedThreshhold = 100, SpeedThreshholdMax = 300, WheelAngleRange = 50 };

        /// <summary>
        /// Runs a game with frames at 200 km/h and checks the damper coefficient the adaptor
        /// records. It checks strength 35 first, then strength 80 sent while the game is still
        /// running.
        /// </summary>
        [Fact]
        public void DynamicFFB_InAGame_SendsTheDamperStrengthToTheWheel()
        {
            // Waits for an "ItmEnable" record, which shows the adaptor has seen the wheel. "no
            // wheel" names that failure.
            Assert.True(NativeStandIns.WaitUntil(() => NativeStandIns.Record().Any(l => l.StartsWith("ItmEnable"))), "no wheel");
            // The rim at its centre, as DalviDex's wheel-base input hands it on in LandaDex.
            DalviDex.GLOBAL.CalibrationAngle = 32767;
            string exe = NativeStandIns.SupportedGameExe();
            // Telemetry support is switched on before the game starts, for the game in the
            // available list whose exe list contains the exe.
            F.Send("HardwareSupport", new EnableHardwareSupportModel { GameName = PCUiUserControlListboxGames.Instance.AvailableGameList.First(g => g.ExePathList.Contains(exe)).Name, IsEnabled = true });
            F.Send("DynamicFFB", SpeedDamping(35));
            Process game = NativeStandIns.StartGame(exe);
            try
            {
                // 200 km/h: half way from threshold to max, so strength 35 gives 3500 * 0.5.
                File.WriteAllText(NativeStandIns.FramesFile, string.Concat(Enumerable.Repeat("{\"IsInGame\":true,\"iSpeed\":200,\"iGear\":3,\"RPM\":5000,\"MaxRPM\":8000}\n", 1000)));
                // The failure message lists every Ffb record, so a wrong coefficient shows in the
                // test output.
                Assert.True(NativeStandIns.WaitUntil(() => NativeStandIns.Record().Any(l => l.StartsWith("Ffb download") && l.Contains("coeff=1750/1750"))), string.Join("\n", NativeStandIns.Record().Where(l => l.StartsWith("Ffb"))));
                // Same speed with strength 80: 8000 * 0.5 gives the 4000 the next wait expects.
                F.Send("DynamicFFB", SpeedDamping(80));
                Assert.True(NativeStandIns.WaitUntil(() => NativeStandIns.Record().Any(l => l.StartsWith("Ffb download") && l.Contains("coeff=4000/4000"))), string.Join("\n", NativeStandIns.Record().Where(l => l.StartsWith("Ffb"))));
            }
            finally
            {
                // Stops the game and empties the frames file, so no frames reach the next test
                // that starts a game.
                NativeStandIns.Stop(game);
                File.WriteAllText(NativeStandIns.FramesFile, "");
            }
        }

        /// <summary>
        /// Saves strength 71 as "Favourite", then sets 5. Marking the profile as favourite must
        /// bring 71 back.
        /// </summary>
        [Fact]
        public void FavoriteProfile_AppliesTheProfile()
        {
            // Not the game the tests launch: its launch would load the favourite.
            string launched = NativeStandIns.SupportedGameExe();
            string game = PCUiUserControlTabSaveLoad.Instance.GameList.First(g => !g.IsSeparator && !string.IsNullOrEmpty(g.GameListItemTitle)
                && !PCUiUserControlListboxGames.Instance.AvailableGameList.Any(a => a.Name == g.GameListItemTitle && a.ExePathList.Contains(launched))).GameListItemTitle;
            F.Send("DynamicFFB", SpeedDamping(71));
            F.Send("SaveLoadProfile", new SaveLoadProfileModel { Action = "save", GameName = game, ProfileName = "Favourite", DynamicFFB = true });
            F.Send("DynamicFFB", SpeedDamping(5));

            // This message is the only step between strength 5 and the assertion, so reading 71
            // shows that marking it applied the profile.
            F.Send("FavoriteProfile", new FavoriteProfileModel { GameName = game, ProfileName = "Favourite", IsFav = true });
            Assert.Equal(71, GcsFixture.Props.DynamicFFBCopyGet.SpeedDamping.DamperStrength);
        }

        /// <summary>
        /// With a game running and its stored default selected, 200 in-game frames must leave the
        /// default "Keep.pws" unchanged.
        /// </summary>
        [Fact]
        public void GameRunning_WithItsDefaultProfileSelected_KeepsThatDefault()
        {
            string exe = NativeStandIns.SupportedGameExe();
            var cfg = new PCXmlFileGameConfig();
            cfg.Initialize();
            int i = cfg.GameIndexGet("exe", exe);
            // The ids of the launched game's entry, used both for the stored default and inside
            // each frame.
            int major = cfg.MajorIdList[i], minor = cfg.MinorIdList[i];
            Process game = NativeStandIns.StartGame(exe);
            try
            {
                // Waits for detection before writing the default, so the frames that follow are
                // handled with a running game.
                Assert.True(NativeStandIns.WaitUntil(() => PCUiUserControlListboxGames.Instance.IsGameDetected), "not detected");
                // The game's stored default is the profile selected: the ticks must leave it as it is.
                Assert.True(cfg.GameProfileSaveChanges(major, minor, "Keep.pws"));
                PCViewModelSaveLoad.SelectedProfileFileName = "Keep.pws";
                // Each of the 200 frames names the game's major and minor ids. The 2 s sleep then
                // gives the service time to work through them.
                File.WriteAllText(NativeStandIns.FramesFile, string.Concat(Enumerable.Repeat($"{{\"Major\":{major},\"Minor\":{minor},\"IsInGame\":true,\"iSpeed\":80}}\n", 200)));
                System.Threading.Thread.Sleep(2000);
                Assert.Equal("Keep.pws", PCUiUserControlTabSaveLoad.Instance.DefaultSettingGet(major.ToString(), minor.ToString()));
            }
            finally
            {
                // Clears the frames, the selected profile name and the game's stored default, so
                // later tests start with no default set.
                NativeStandIns.Stop(game);
                File.WriteAllText(NativeStandIns.FramesFile, "");
                PCViewModelSaveLoad.SelectedProfileFileName = string.Empty;
                cfg.GameProfileSaveChanges(major, minor, "");
            }
        }

        /// <summary>
        /// Marking the same profile as favourite twice must still leave it as the game's stored
        /// profile, "FavTwice.pws", with the extension added.
        /// </summary>
        [Fact]
        public void FavoriteProfile_MarkedTwiceStaysTheDefault()
        {
            string launched = NativeStandIns.SupportedGameExe();
            // The same choice as in FavoriteProfile_AppliesTheProfile: a titled entry that is not
            // the game the tests launch.
            var item = PCUiUserControlTabSaveLoad.Instance.GameList.First(g => !g.IsSeparator && !string.IsNullOrEmpty(g.GameListItemTitle)
                && !PCUiUserControlListboxGames.Instance.AvailableGameList.Any(a => a.Name == g.GameListItemTitle && a.ExePathList.Contains(launched)));
            F.Send("NewProfile", new NewProfileModel { GameName = item.GameListItemTitle, ProfileName = "FavTwice" });
            var fav = new FavoriteProfileModel { GameName = item.GameListItemTitle, ProfileName = "FavTwice", IsFav = true };
            F.Send("FavoriteProfile", fav);
            // The second, identical message is the case under test.
            F.Send("FavoriteProfile", fav);

            // A fresh configuration reads what the two messages stored, looked up by the item's
            // ids converted to int.
            var config = new PCXmlFileGameConfig();
            config.Initialize();
            Assert.Equal("FavTwice.pws", config.AttributeList[config.GameIndexGet(Convert.ToInt32(item.GameListItemMajorId), Convert.ToInt32(item.GameListItemMinorId))].GameProfile);
        }
    }
}
