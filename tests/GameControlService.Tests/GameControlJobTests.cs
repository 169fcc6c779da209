// Jobs of the GameControlService core driven as the apps drive them: a {"Action","Message"} message through
// MessageHandlerResolver into a GameControlMain that GameControlService.Initialize built on the
// stand-ins (simulated device, native stand-ins); the answer is the model its event carries.
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using System.Threading;
using System.Xml.Linq;
using Autofac;
using GameControlService;
using GameControlService.Features;
using GameControlService.Features.Feature_ITMMobile;
using GameControlService.Features.GameTelemetry;
using GameControlService.HandlerFactory;
using GameControlService.Model;
using MqttPublisher;

namespace GameControlService.Tests
{
    /// <summary>
    /// Shared state for the "gcs" collection. It holds one GameControlService initialized on a
    /// per-process temp folder, plus helpers that send messages as the apps do, read and set the
    /// profile parts, and capture the model an event raises.
    /// </summary>
    public sealed class GcsFixture
    {
        /// <summary>
        /// The folder name includes the process id, so runs at the same time use different folders.
        /// The path ends in "/".
        /// </summary>
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "gcs-tests-" + Environment.ProcessId) + "/";

        /// <summary>
        /// One service serves every test in the collection; Main and Send both go through it.
        /// </summary>
        public readonly global::GameControlService.GameControlService Service = new global::GameControlService.GameControlService();

        public GcsFixture()
        {
            // DIR reads PUBLIC once, on first use.
            Directory.CreateDirectory(Root);
            // Set before Initialize, because the paths take PUBLIC only once; a change made
            // afterwards would not move them.
            Environment.SetEnvironmentVariable("PUBLIC", Root);
            Service.Initialize();
            // The wheel thread finds the simulated devices after start and sets up their
            // profiles; the jobs are tried once that has settled.
            NativeStandIns.WaitUntil(() => GameControlMain.IsDeviceConnected, 10000);
            Thread.Sleep(1500);
        }

        public GameControlMain Main => Service.gameControlMain;

        /// <summary>
        /// Each read asks the profile handler again, so a test sees current values after every Send
        /// or Set.
        /// </summary>
        public static FeaturePropertyAggregation Props => PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertyGet();

        /// <summary>Sends the parts fill sets, in an otherwise empty aggregation, to the profile handler.</summary>
        public static void Set(Action<FeaturePropertyAggregation> fill)
        {
            // All seven constructor arguments are null; fill assigns only the parts the test wants
            // to send.
            var send = new FeaturePropertyAggregation(null, null, null, null, null, null, null);
            fill(send);
            PCThreadDeviceWheelMain._VelvalioProfileHandler.FeaturePropertySet(send);
        }

        /// <summary>
        /// The current-settings XML file in the app-data XML folder. Several tests read it to see
        /// that a job also saved its section.
        /// </summary>
        public string SettingsFile => LogHelper.DIR.APPDATAXMLFOLDER + "\\" + GameControlMain.CURRENTSETTINGS;

        public void Send(string action, object message)
        {
            // A string is sent unchanged, for messages that are plain text or ready JSON, such as
            // "DynamicFFB" or "{\"XML\":true}". Any other object is serialized to JSON first.
            string text = message as string ?? JSONHelper.SerializeDtoToJSON(message);
            // Each message resolves its handler in a new lifetime scope of the service's Autofac
            // container and runs against Main, as a message from an app would.
            MessageHandlerResolver.ResolveAndHandleMessage(Service.container.BeginLifetimeScope(),
                new DalviDex.Model.BaseMessageModel { Action = action, Message = text }, Main);
        }

        /// <summary>
        /// Runs act and returns the last model the event raised while act ran, or else the first
        /// one raised within 5 s after it (default if none).
        /// </summary>
        public static T Capture<T>(Action<EventHandler<T>> add, Action<EventHandler<T>> remove, Action act)
        {
            // got stays default when nothing is raised in time, so callers that use the result
            // fail at that point.
            T got = default;
            using var seen = new ManualResetEventSlim();
            // Each raise overwrites got, which is why the last model raised during act wins. If
            // act has already raised, Set makes the wait return at once.
            EventHandler<T> h = (s, e) => { got = e; seen.Set(); };
            add(h);
            try
            {
                act();
                // The result of Wait is not checked, so a timeout shows only as the default value
                // returned.
                seen.Wait(5000);
                return got;
            }
            finally
            {
                // Unsubscribed in finally, so a handler never outlives its test, even when act
                // throws.
                remove(h);
            }
        }

        /// <summary>
        /// The first game-list entry that is neither a separator nor untitled. Many tests use it,
        /// so their profiles all land in that one game's folder.
        /// </summary>
        public string FirstGameName() => PCUiUserControlTabSaveLoad.Instance.GameList.First(g => !g.IsSeparator && !string.IsNullOrEmpty(g.GameListItemTitle)).GameListItemTitle;
    }

    /// <summary>
    /// xUnit builds GcsFixture once for all classes marked [Collection("gcs")] and runs those
    /// classes one after another, since they share the service and its files.
    /// </summary>
    [CollectionDefinition("gcs")]
    public class GcsCollection : ICollectionFixture<GcsFixture> { }

    [Collection("gcs")]
    public class GameControlJobTests
    {
        private readonly GcsFixture F;
        /// <summary>
        /// The constructor receives the single shared fixture, already initialized.
        /// </summary>
        public GameControlJobTests(GcsFixture f) { F = f; }

        /// <summary>
        /// Sending DynamicFFB updates the profile and writes an FFBProfile section to the settings
        /// file. A later Refresh then raises the event with the reverse damper strength that was
        /// sent, 22.
        /// </summary>
        [Fact]
        public void DynamicFFB_SetsDeviceAndSavesThenRefreshReturnsIt()
        {
            F.Send("DynamicFFB", new DynamicFFBModel { DamperStrength = 37, SpeedThreshhold = 120, SpeedThreshholdMax = 280, WheelAngleRange = 45, FadeIntesity = 3, ReverseDamperStrength = 22 });

            Assert.Equal(37, GcsFixture.Props.DynamicFFBCopyGet.SpeedDamping.DamperStrength);
            Assert.Contains("FFBProfile", File.ReadAllText(F.SettingsFile));
            DynamicFFBModel back = GcsFixture.Capture<DynamicFFBModel>(h => F.Main.DynamicFFBEvent += h, h => F.Main.DynamicFFBEvent -= h,
                () => F.Send("Refresh", "DynamicFFB"));
            Assert.Equal(22, back.ReverseDamperStrength);
        }

        /// <summary>
        /// Reads the current vibration model through Refresh, changes the ABS strength, sends it
        /// and reads it back through a second Refresh.
        /// </summary>
        [Fact]
        public void Vibration_SetThenRefreshGivesTheValueBack()
        {
            VibrationModel current = (VibrationModel)GcsFixture.Capture<object>(h => F.Main.VibrationEvent += h, h => F.Main.VibrationEvent -= h,
                () => F.Send("Refresh", "Vibration"));
            // Toggles between 60 and 61, so the value sent always differs from the one held,
            // whatever an earlier test left.
            current.SWAbsStrength = current.SWAbsStrength == 60 ? 61 : 60;
            F.Send("Vibration", current);

            VibrationModel back = (VibrationModel)GcsFixture.Capture<object>(h => F.Main.VibrationEvent += h, h => F.Main.VibrationEvent -= h,
                () => F.Send("Refresh", "Vibration"));
            Assert.Equal(current.SWAbsStrength, back.SWAbsStrength);
            Assert.Contains("VibrationProfile", File.ReadAllText(F.SettingsFile));
        }

        /// <summary>
        /// The model read through Refresh is sent back with a display duration of 7000 ms, which
        /// the ITM profile must then hold.
        /// </summary>
        [Fact]
        public void ITM_SetEnabledFlagIsStored()
        {
            ITMModel current = (ITMModel)GcsFixture.Capture<object>(h => F.Main.ITMEvent += h, h => F.Main.ITMEvent -= h,
                () => F.Send("Refresh", "ITM"));
            Assert.NotNull(current);
            current.BaseProfile.DisplayDurationInMs = 7000;
            F.Send("ITM", current);
            Assert.Equal(7000, GcsFixture.Props.ITMProfileCopyGet.BaseProfile.DisplayDurationInMs);
        }

        /// <summary>
        /// After strength 12 is set, a "DynamicFFB" reset must give the damper strength of a
        /// freshly built FeaturePropertyDynamicFFB.
        /// </summary>
        [Fact]
        public void Reset_DynamicFFB_PutsDefaultsBack()
        {
            F.Send("DynamicFFB", new DynamicFFBModel { DamperStrength = 12, SpeedThreshhold = 120, SpeedThreshholdMax = 280, WheelAngleRange = 45 });
            F.Send("Reset", new ResetModel { ResetType = "DynamicFFB" });
            Assert.Equal(new FeaturePropertyDynamicFFB().SpeedDamping.DamperStrength, GcsFixture.Props.DynamicFFBCopyGet.SpeedDamping.DamperStrength);
        }

        /// <summary>
        /// An unknown reset type leaves the strength of 13 in place.
        /// </summary>
        [Fact]
        public void Reset_UnknownTypeChangesNothing()
        {
            F.Send("DynamicFFB", new DynamicFFBModel { DamperStrength = 13, SpeedThreshhold = 120, SpeedThreshholdMax = 280, WheelAngleRange = 45 });
            F.Send("Reset", new ResetModel { ResetType = "Nothing" });
            Assert.Equal(13, GcsFixture.Props.DynamicFFBCopyGet.SpeedDamping.DamperStrength);
        }

        /// <summary>
        /// Refresh with "DisplayAllLED" raises the display LED event. The changed Speed must come
        /// back in the event that the DisplayLED job raises and be stored as the speed's Prio.
        /// </summary>
        [Fact]
        public void DisplayLED_SetPriorityIsStoredAndPublished()
        {
            LEDModel led = GcsFixture.Capture<LEDModel>(h => F.Main.DisplayLEDChangeEvent += h, h => F.Main.DisplayLEDChangeEvent -= h,
                () => F.Send("Refresh", "DisplayAllLED"));
            Assert.NotNull(led);
            Assert.NotNull(led.ShiftBrackets);
            // Toggles between 1 and 2 so a change is always sent.
            led.Speed = led.Speed == 1 ? 2 : 1;
            LEDModel back = GcsFixture.Capture<LEDModel>(h => F.Main.DisplayLEDChangeEvent += h, h => F.Main.DisplayLEDChangeEvent -= h,
                () => F.Send("DisplayLED", led));
            Assert.Equal(led.Speed, back.Speed);
            // Prio is cast to int to compare it with the Speed that was sent.
            Assert.Equal(led.Speed, (int)GcsFixture.Props.DisplayLedCopyGet.Speed.Prio);
        }

        /// <summary>
        /// The same "DisplayAllLED" refresh also raises the rev LED event. Brightness toggles
        /// between 40 and 41, and the settings file must then hold a RevLedWheel section.
        /// </summary>
        [Fact]
        public void RevLEDWheel_BrightnessIsStored()
        {
            RevLedProfileModel rev = GcsFixture.Capture<RevLedProfileModel>(h => F.Main.RevLEDChangeEvent += h, h => F.Main.RevLEDChangeEvent -= h,
                () => F.Send("Refresh", "DisplayAllLED"));
            rev.Brightness = rev.Brightness == 40 ? 41 : 40;
            F.Send("RevLEDWheel", rev);
            Assert.Equal(rev.Brightness, GcsFixture.Props.RevLedWheelCopyGet.Brightness);
            Assert.Contains("RevLedWheel", File.ReadAllText(F.SettingsFile));
        }

        /// <summary>
        /// Brightness toggles between 30 and 31 and must be the value the flag-LED profile then
        /// holds.
        /// </summary>
        [Fact]
        public void FlagLED_BrightnessIsStored()
        {
            FlagLedModel flag = GcsFixture.Capture<FlagLedModel>(h => F.Main.FlagLedChangeEvent += h, h => F.Main.FlagLedChangeEvent -= h,
                () => F.Send("Refresh", "DisplayAllLED"));
            flag.Brightness = flag.Brightness == 30 ? 31 : 30;
            F.Send("FlagLED", flag);
            Assert.Equal(flag.Brightness, GcsFixture.Props.FlagLedCopyGet.Brightness);
        }

        /// <summary>
        /// The raw rev-LED maximum toggles between 15000 and 15001 (unsigned) and must also reach
        /// the settings file as ButtonLedProfile.
        /// </summary>
        [Fact]
        public void ButtonLED_RawLimitsAreStored()
        {
            ButtonLedModel btn = GcsFixture.Capture<ButtonLedModel>(h => F.Main.ButtonLedChangeEvent += h, h => F.Main.ButtonLedChangeEvent -= h,
                () => F.Send("Refresh", "DisplayAllLED"));
            btn.MaxRawRevLed = btn.MaxRawRevLed == 15000u ? 15001u : 15000u;
            F.Send("ButtonLED", btn);
            Assert.Equal(btn.MaxRawRevLed, GcsFixture.Props.ButtonLedProfileCopyGet.MaxRawRevLed);
            Assert.Contains("ButtonLedProfile", File.ReadAllText(F.SettingsFile));
        }

        /// <summary>
        /// Saves strength 71 with every section and checks that the published list contains
        /// "RoundTrip". It then sets 5, loads only the FFB section and expects 71 again.
        /// </summary>
        [Fact]
        public void SaveLoadProfile_SaveThenLoadGivesTheValuesBack()
        {
            string game = F.FirstGameName();
            F.Send("DynamicFFB", new DynamicFFBModel { DamperStrength = 71, SpeedThreshhold = 120, SpeedThreshholdMax = 280, WheelAngleRange = 45 });
            GameProfileListModel list = GcsFixture.Capture<GameProfileListModel>(h => F.Main.GameProfilesListEvent += h, h => F.Main.GameProfilesListEvent -= h,
                () => F.Send("SaveLoadProfile", new SaveLoadProfileModel { Action = "save", GameName = game, ProfileName = "RoundTrip", DynamicFFB = true, ITM = true, LED = true, Vibration = true }));
            Assert.Contains(list.GameProfileList.SelectMany(g => g.ProfileList), p => p.Name == "RoundTrip");

            F.Send("DynamicFFB", new DynamicFFBModel { DamperStrength = 5, SpeedThreshhold = 120, SpeedThreshholdMax = 280, WheelAngleRange = 45 });
            // The action is written "save", "SAVE" and "LOAD" in different tests, so both letter
            // cases are sent to the handler.
            F.Send("SaveLoadProfile", new SaveLoadProfileModel { Action = "LOAD", GameName = game, ProfileName = "RoundTrip", DynamicFFB = true });
            Assert.Equal(71, GcsFixture.Props.DynamicFFBCopyGet.SpeedDamping.DamperStrength);
        }

        /// <summary>
        /// Create, rename and delete are each checked through the file in the game's own
        /// major_minor folder.
        /// </summary>
        [Fact]
        public void NewRenameDeleteProfile_MoveTheProfileFile()
        {
            string game = F.FirstGameName();
            F.Send("NewProfile", new NewProfileModel { GameName = game, ProfileName = "Fresh", DynamicFFB = true });
            // The game's own folder: publishing the profile list leaves GameSettingsDir on the last game.
            var item = PCUiUserControlTabSaveLoad.Instance.GameList.First(g => g.GameListItemTitle == game);
            string dir = LogHelper.DIR.APPDATASETTINGSFOLDER + "\\" + item.GameListItemMajorId + "_" + item.GameListItemMinorId;
            Assert.True(File.Exists(dir + "\\Fresh.pws"));

            F.Send("RenameProfile", new RenameProfileModel { GameName = game, ProfileName = "Fresh", NewProfileName = "Renamed" });
            Assert.False(File.Exists(dir + "\\Fresh.pws"));
            Assert.True(File.Exists(dir + "\\Renamed.pws"));

            F.Send("DeleteProfile", new DeleteProfileModel { GameName = game, ProfileName = "Renamed" });
            Assert.False(File.Exists(dir + "\\Renamed.pws"));
        }

        /// <summary>
        /// The summary of a profile saved with FFB must carry FFB preview settings. The request
        /// uses DeleteProfileModel to carry the game and profile names.
        /// </summary>
        [Fact]
        public void LoadProfileSummary_PublishesTheSummary()
        {
            string game = F.FirstGameName();
            F.Send("SaveLoadProfile", new SaveLoadProfileModel { Action = "SAVE", GameName = game, ProfileName = "Summary", DynamicFFB = true });
            ProfileSummaryModel summary = GcsFixture.Capture<ProfileSummaryModel>(h => F.Main.ProfileSummaryEvent += h, h => F.Main.ProfileSummaryEvent -= h,
                () => F.Send("LoadProfileSummary", new DeleteProfileModel { GameName = game, ProfileName = "Summary" }));
            Assert.NotNull(summary);
            Assert.NotEmpty(summary.DynamicFFBPreviewSettings);
        }

        /// <summary>
        /// Marks the first game as favourite; both requests that publish the game list must then
        /// show it flagged. The action name is used as the assert message, so a failure names the
        /// request.
        /// </summary>
        [Fact]
        public void FavouriteChanged_MarksTheGameInBothGameListRequests()
        {
            string game = F.FirstGameName();
            F.Send("FavouriteChanged", new GameFavouriteModel { GameName = game, IsFavourite = true });
            foreach (var (action, message) in new[] { ("Refresh", (object)"LoadGame"), ("GameFunctionCommands", new CommandModel { Command = "PublishGames" }) })
            {
                GameModel games = GcsFixture.Capture<GameModel>(h => F.Main.AvailableGamesEvent += h, h => F.Main.AvailableGamesEvent -= h,
                    () => F.Send(action, message));
                Assert.True(games.GameDashboard.Single(g => g.Name == game).IsFavourite, action);
            }
        }

        /// <summary>
        /// Deletes the settings file first, so a file found afterwards with at least one element
        /// under its root can only come from the save AppExit made.
        /// </summary>
        [Fact]
        public void JalnerioAppStatus_AppExitSavesTheCurrentSettings()
        {
            File.Delete(F.SettingsFile);
            F.Send("JalnerioAppStatus", "AppExit");
            Assert.True(XDocument.Load(F.SettingsFile).Root.Elements().Any());
        }

        /// <summary>
        /// A DeviceList message for a connected "Base" publishes the profile list again, and that
        /// list must include the profile just created.
        /// </summary>
        [Fact]
        public void DeviceList_ConnectPublishesProfilesAgain()
        {
            F.Send("NewProfile", new NewProfileModel { GameName = F.FirstGameName(), ProfileName = "Listed" });
            GameProfileListModel list = GcsFixture.Capture<GameProfileListModel>(h => F.Main.GameProfilesListEvent += h, h => F.Main.GameProfilesListEvent -= h,
                () => F.Send("DeviceList", new DalviDex.Model.DeviceModel { DeviceName = "Base", IsConnected = true }));
            Assert.Contains(list.GameProfileList.Single(g => g.Name == F.FirstGameName()).ProfileList, p => p.Name == "Listed");
        }

        /// <summary>The older app's settings folder below the local application data, as GameControlService's string literal names it.</summary>
        private static string OlderAppSettingsFolder()
        {
            // Opens the service's own assembly file to read the literals in its metadata.
            using var pe = new PEReader(File.OpenRead(typeof(GameControlMain).Assembly.Location));
            MetadataReader md = pe.GetMetadataReader();
            // User-string handles are offsets into the #US heap. Offset 1 is the first entry,
            // since offset 0 holds the empty string. GetNextHandle steps entry by entry until the
            // handle is nil at the end of the heap.
            for (var h = MetadataTokens.UserStringHandle(1); !h.IsNil; h = md.GetNextHandle(h))
            {
                string s = md.GetUserString(h);
                // The first literal that starts with a backslash and ends with "\settings\" is
                // taken.
                if (s.StartsWith("\\") && s.EndsWith("\\settings\\")) return s;
            }
            throw new InvalidOperationException("no settings folder literal");
        }

        /// <summary>
        /// Saves a profile, then moves its file into the older app's folder below a temporary local
        /// app-data root. The import must bring "Older" into the published list.
        /// </summary>
        [Fact]
        public void ImportAllProfiles_BringsTheOlderAppsProfilesIntoTheList()
        {
            string game = F.FirstGameName();
            var item = PCUiUserControlTabSaveLoad.Instance.GameList.First(g => g.GameListItemTitle == game);
            string ids = item.GameListItemMajorId + "_" + item.GameListItemMinorId;
            F.Send("SaveLoadProfile", new SaveLoadProfileModel { Action = "SAVE", GameName = game, ProfileName = "Older", DynamicFFB = true });
            string data = Path.Combine(GcsFixture.Root, "localappdata");
            // The game's major_minor folder below the older app's settings folder, inside the
            // temporary data root.
            string older = data + OlderAppSettingsFolder() + ids;
            Directory.CreateDirectory(data);
            Directory.CreateDirectory(older);
            // The file is moved, not copied, so the profile exists only in the older folder.
            // Finding it in the list afterwards shows the import brought it back.
            File.Move(LogHelper.DIR.APPDATASETTINGSFOLDER + "\\" + ids + "\\Older.pws", Path.Combine(older, "Older.pws"));
            // On Unix, .NET resolves the local application data folder from XDG_DATA_HOME, so this
            // points that folder at data.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            try
            {
                GameProfileListModel list = GcsFixture.Capture<GameProfileListModel>(h => F.Main.GameProfilesListEvent += h, h => F.Main.GameProfilesListEvent -= h,
                    () => F.Send("ImportAllProfiles", new ImportAllProfilesModel { GameName = game, Override = true }));
                Assert.Contains(list.GameProfileList.Single(g => g.Name == game).ProfileList, p => p.Name == "Older");
            }
            finally
            {
                // Cleared in finally so later tests resolve the folder as before; the older folder
                // is then removed.
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
                Directory.Delete(older, true);
            }
        }

        /// <summary>
        /// Play makes the player active and raises a status that contains "Play" in any letter
        /// case. Stop then clears Active.
        /// </summary>
        [Fact]
        public void TelemetryDemo_PlayStartsFramesAndStopEndsThem()
        {
            var player = Features.TelemetryDemo.TelemetryDemoPlayer.Instance;
            string status = GcsFixture.Capture<string>(h => player.StatusChanged += h, h => player.StatusChanged -= h,
                () => F.Send("TelemetryDemo", "{\"Command\":\"Play\"}"));
            Assert.True(player.Active);
            Assert.Contains("Play", status, StringComparison.OrdinalIgnoreCase);
            F.Send("TelemetryDemo", "{\"Command\":\"Stop\"}");
            Assert.False(player.Active);
        }

        [Fact]
        public void SelectedGame_ListsTheGamesProfiles()
        {
            string game = F.FirstGameName();
            // The other game is the first titled, non-separator entry after the first game, used
            // as the selection that must not list "Picked".
            string other = PCUiUserControlTabSaveLoad.Instance.GameList.First(g => !g.IsSeparator && !string.IsNullOrEmpty(g.GameListItemTitle) && g.GameListItemTitle != game).GameListItemTitle;
            F.Send("NewProfile", new NewProfileModel { GameName = game, ProfileName = "Picked" });
            F.Send("SelectedGame", new SelectedGameModel { GameName = other });
            Assert.DoesNotContain(PCUiUserControlTabSaveLoad.Instance.SettingsList, p => p.SettingListItemFileName == "Picked");
            F.Send("SelectedGame", new SelectedGameModel { GameName = game });
            Assert.Contains(PCUiUserControlTabSaveLoad.Instance.SettingsList, p => p.SettingListItemFileName == "Picked");
        }

        /// <summary>
        /// Saves and then loads "Active". The Profile request must answer with the game name and
        /// with the profile name without ".pws".
        /// </summary>
        [Fact]
        public void Profile_PublishesTheActiveProfile()
        {
            string game = F.FirstGameName();
            F.Send("SaveLoadProfile", new SaveLoadProfileModel { Action = "SAVE", GameName = game, ProfileName = "Active", DynamicFFB = true });
            F.Send("SaveLoadProfile", new SaveLoadProfileModel { Action = "LOAD", GameName = game, ProfileName = "Active", DynamicFFB = true });
            NativeStandIns.WaitUntil(() => PCUiUserControlTabSaveLoad.Instance.ActiveProfileName == "Active.pws", 5000); // set in the background
            ActiveProfileModel active = GcsFixture.Capture<ActiveProfileModel>(h => F.Main.ActiveProfileEvent += h, h => F.Main.ActiveProfileEvent -= h,
                () => F.Send("Profile", new ProfileModel { GameName = game }));
            Assert.Equal(game, active.GameName);
            Assert.Equal("Active", active.ProfileName);
        }

        [Fact]
        public void HardwareSupport_SwitchesTheGamesTelemetryAndAnswers()
        {
            string game = F.FirstGameName();
            // The opposite of the game's current telemetry flag, so the request always changes it.
            bool enable = !PCUiUserControlListboxGames.Instance.AvailableGameList.First(g => g.Name == game).EnableTelemetry;
            object answer = GcsFixture.Capture<object>(h => PCViewModelSaveLoad.GameSupportSettingsEvent += h, h => PCViewModelSaveLoad.GameSupportSettingsEvent -= h,
                () => F.Send("HardwareSupport", new EnableHardwareSupportModel { GameName = game, IsEnabled = enable }));
            // The support-settings event must answer the request, and a fresh game list must carry
            // the new flag.
            Assert.NotNull(answer);
            GameModel games = GcsFixture.Capture<GameModel>(h => F.Main.AvailableGamesEvent += h, h => F.Main.AvailableGamesEvent -= h,
                () => F.Send("Refresh", "LoadGame"));
            Assert.Equal(enable, games.GameDashboard.Single(g => g.Name == game).EnableTelemetry);
        }

        [Fact]
        public void LogLevelSettings_ReplacesTheLogMask()
        {
            F.Send("LogLevelSettings", "{\"XML\":true}");
            // The mask after the request is the XML category combined with the ERROR level, so the
            // earlier mask is replaced, not added to.
            Assert.Equal((uint)LogHelper.EnumLogCategory.XML | LogHelper.LOG_LEVEL.ERROR, LogHelper.LOGGER.LevelGet());
        }

        [Fact]
        public void RevLEDBase_BrightnessIsStored()
        {
            // The simulated rim has no base rev LEDs to publish, so the wheel's settings are sent to the base.
            RevLedProfileModel rev = GcsFixture.Capture<RevLedProfileModel>(h => F.Main.RevLEDChangeEvent += h, h => F.Main.RevLEDChangeEvent -= h,
                () => F.Send("Refresh", "DisplayAllLED"));
            // The JSON round trip gives a separate model, so the change below is not made on the
            // object the event handed out.
            rev = JSONHelper.SerializeDtoToJSON(rev).DeSerializeDtoToJSON<RevLedProfileModel>();
            rev.Brightness = rev.Brightness == 50 ? 51 : 50;
            F.Send("RevLEDBase", rev);
            Assert.Equal(rev.Brightness, GcsFixture.Props.RevLedBaseCopyGet.Brightness);
        }

        [Fact]
        public void DisplayLEDSyncWithRevLED_TakesTheRevLedRange()
        {
            RevLedProfileModel rev = GcsFixture.Capture<RevLedProfileModel>(h => F.Main.RevLEDChangeEvent += h, h => F.Main.RevLEDChangeEvent -= h,
                () => F.Send("Refresh", "DisplayAllLED"));
            // 9100 or 9200, whichever differs from what the display LEDs hold, so the sync has a
            // real change to copy into the shift brackets.
            rev.MaxRPMUI = GcsFixture.Props.DisplayLedCopyGet.ShiftBracketsItem.MaxRPMUI == 9100 ? 9200u : 9100u;
            F.Send("RevLEDWheel", rev);
            LEDModel led = GcsFixture.Capture<LEDModel>(h => F.Main.DisplayLEDChangeEvent += h, h => F.Main.DisplayLEDChangeEvent -= h,
                () => F.Send("DisplayLEDSyncWithRevLED", "true"));
            Assert.Equal(rev.MaxRPMUI, led.ShiftBrackets.MaxRPMUI);
        }

        /// <summary>
        /// Exports "Shared" to a folder and deletes it, then imports the exported file. The
        /// published list must contain "Shared" again.
        /// </summary>
        [Fact]
        public void ExportThenImportProfile()
        {
            string game = F.FirstGameName();
            F.Send("NewProfile", new NewProfileModel { GameName = game, ProfileName = "Shared" });
            string outDir = Path.Combine(GcsFixture.Root, "export");
            Directory.CreateDirectory(outDir);
            F.Send("ExportProfile", new ExportProfileModel { GameName = game, ProfilePath = outDir, Profiles = new List<string> { "Shared" } });
            // Single requires the export folder to hold exactly one file.
            string exported = Directory.GetFiles(outDir).Single();

            F.Send("DeleteProfile", new DeleteProfileModel { GameName = game, ProfileName = "Shared" });
            GameProfileListModel list = GcsFixture.Capture<GameProfileListModel>(h => F.Main.GameProfilesListEvent += h, h => F.Main.GameProfilesListEvent -= h,
                () => F.Send("ImportProfile", new ImportProfileModel { GameName = game, Profiles = new List<string> { exported } }));
            Assert.Contains(list.GameProfileList.SelectMany(g => g.ProfileList), p => p.Name == "Shared");
        }

        /// <summary>
        /// Reports an installed game with an exe path and a detect-via name. The next published
        /// game list must carry both.
        /// </summary>
        [Fact]
        public void InstalledGames_RecordsTheExe()
        {
            string game = F.FirstGameName();
            GameModel games = GcsFixture.Capture<GameModel>(h => F.Main.AvailableGamesEvent += h, h => F.Main.AvailableGamesEvent -= h,
                () => F.Send("InstalledGames", new InstalledGameModel { GameName = game, ExeDetection = "/opt/games/x/run.exe", ExePathDetectVia = "run.exe" }));
            GameDashboardModel entry = games.GameDashboard.Single(g => g.Name == game);
            Assert.Equal("/opt/games/x/run.exe", entry.ExePath);
            Assert.Contains("run.exe", entry.ExePathList);
        }

        /// <summary>
        /// Drives the private telemetry handler of a second, uninitialized service through
        /// reflection. It counts only what that instance publishes, because LiveTelemetryPublished
        /// is static and shared with the fixture's service.
        /// </summary>
        [Fact]
        public void LiveTelemetry_RateLimitAndKeepAlive()
        {
            var service = new global::GameControlService.GameControlService();
            MethodInfo feed = typeof(global::GameControlService.GameControlService).GetMethod("PCThreadGameTelemetry_LiveTelemetryChangeEvent", BindingFlags.NonPublic | BindingFlags.Instance);
            int sent = 0;
            // The sender check filters out publications from any other instance.
            EventHandler<string> count = (s, json) => { if (s == service) Interlocked.Increment(ref sent); };
            global::GameControlService.GameControlService.LiveTelemetryPublished += count;
            try
            {
                // The start time is taken before the first call, so the later sleep tops up to
                // 1100 ms since then.
                var start = Environment.TickCount64;
                feed.Invoke(service, new object[] { null, new LiveTelemetryModel() });
                // The first frame is published.
                Assert.Equal(1, sent);
                feed.Invoke(service, new object[] { null, new LiveTelemetryModel() });   // inside 33 ms
                Assert.Equal(1, sent);
                Thread.Sleep(60);
                feed.Invoke(service, new object[] { null, new LiveTelemetryModel() });   // same frame inside 1 s
                Assert.Equal(1, sent);
                // Sleeps whatever is left of 1100 ms; for example, if 70 ms have passed it sleeps
                // 1030. Math.Max keeps the argument from going negative.
                Thread.Sleep((int)Math.Max(0, 1100 - (Environment.TickCount64 - start)));
                feed.Invoke(service, new object[] { null, new LiveTelemetryModel() });   // keep-alive after 1 s
                Assert.Equal(2, sent);
            }
            finally
            {
                // The counting handler is removed so it does not stay on the static event.
                global::GameControlService.GameControlService.LiveTelemetryPublished -= count;
            }
        }

        /// <summary>
        /// Saves "Lit" with LEDs and "Unlit" without, then asks for both summaries in that order.
        /// Rev LED settings in the Unlit summary would be ones carried over from Lit.
        /// </summary>
        [Fact]
        public void LoadProfileSummary_ProfileWithoutLedsShowsNoBrightnessOfTheOneBefore()
        {
            string game = F.FirstGameName();
            F.Send("SaveLoadProfile", new SaveLoadProfileModel { Action = "SAVE", GameName = game, ProfileName = "Lit", DynamicFFB = true, LED = true });
            F.Send("SaveLoadProfile", new SaveLoadProfileModel { Action = "SAVE", GameName = game, ProfileName = "Unlit", DynamicFFB = true });
            Func<string, ProfileSummaryModel> summary = name => GcsFixture.Capture<ProfileSummaryModel>(h => F.Main.ProfileSummaryEvent += h, h => F.Main.ProfileSummaryEvent -= h,
                () => F.Send("LoadProfileSummary", new DeleteProfileModel { GameName = game, ProfileName = name }));
            Assert.NotEmpty(summary("Lit").RevLedSettings);
            Assert.Empty(summary("Unlit").RevLedSettings);
        }

        /// <summary>
        /// Renaming onto a name that is already taken must leave both files. This is checked in
        /// both directions.
        /// </summary>
        [Fact]
        public void RenameProfile_ToATakenNameKeepsBothProfiles()
        {
            string game = F.FirstGameName();
            F.Send("NewProfile", new NewProfileModel { GameName = game, ProfileName = "TakenB" });
            F.Send("NewProfile", new NewProfileModel { GameName = game, ProfileName = "SourceA" });
            var item = PCUiUserControlTabSaveLoad.Instance.GameList.First(g => g.GameListItemTitle == game);
            string dir = LogHelper.DIR.APPDATASETTINGSFOLDER + "\\" + item.GameListItemMajorId + "_" + item.GameListItemMinorId;

            // Both ways round, so the folder's listing order does not decide which file is taken.
            foreach (var (from, to) in new[] { ("SourceA", "TakenB"), ("TakenB", "SourceA") })
            {
                F.Send("RenameProfile", new RenameProfileModel { GameName = game, ProfileName = from, NewProfileName = to });
                // After each attempted rename both files exist, and the pair of names is the
                // assert message.
                Assert.True(File.Exists(dir + "\\SourceA.pws") && File.Exists(dir + "\\TakenB.pws"), from + " -> " + to);
            }
        }
    }
}
