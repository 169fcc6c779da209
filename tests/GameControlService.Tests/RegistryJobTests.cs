// Jobs whose state the program keeps in the registry (here the registry stand-in): custom game ids
// and the hardware-support choice per game.
using System.Xml.Linq;
using GameControlService.Features.GameTelemetry;
using GameControlService.Model;
using MqttPublisher;

namespace GameControlService.Tests
{
    /// <summary>
    /// Tests in the "gcs" collection share one GcsFixture, and xUnit runs them one after another.
    /// They rely on that because they all change the same game list and stored files.
    /// </summary>
    [Collection("gcs")]
    public class RegistryJobTests
    {
        private readonly GcsFixture F;
        public RegistryJobTests(GcsFixture f) { F = f; }

        [Fact]
        public void CustomGames_TwoGetDifferentIds_AndDeletingOneKeepsTheOther()
        {
            // send returns the GameModel captured from AvailableGamesEvent while the CustomGames
            // message is sent, which is the game list as published after that change.
            Func<CustomGameModel, GameModel> send = model => GcsFixture.Capture<GameModel>(h => F.Main.AvailableGamesEvent += h, h => F.Main.AvailableGamesEvent -= h,
                () => F.Send("CustomGames", JSONHelper.SerializeDtoToJSON(model)));
            foreach (string name in new[] { "Registry Game A", "Registry Game B" })
            {
                // An empty file is written at the exe path built from the game name, so the game
                // has an existing file to detect.
                string exe = Path.Combine(GcsFixture.Root, name.Replace(' ', '_') + ".exe");
                File.WriteAllText(exe, "");
                send(new CustomGameModel { ActionType = "Add", GameName = name, ExeDetection = exe, ExePathDetectVia = exe });
            }
            // entry reloads CustomGameConfig.xml on every call and returns the Game whose title
            // matches, or null. Because it reloads, later calls see the file as it is after each
            // delete.
            Func<string, XElement> entry = name => XDocument.Load(LogHelper.DIR.APPDATAXMLFOLDER + "\\CustomGameConfig.xml").Root.Elements("Game").SingleOrDefault(g => (string)g.Element("title") == name);
            // Two adds in a row must get different majorId attributes in the stored config.
            Assert.NotEqual((string)entry("Registry Game A").Attribute("majorId"), (string)entry("Registry Game B").Attribute("majorId"));

            // The delete message carries the numeric GameID from the in-memory list, sent as a
            // string.
            int id = PCUiUserControlListboxGames.Instance.AvailableGameList.Single(g => g.Name == "Registry Game A").GameID;
            GameModel after = send(new CustomGameModel { ActionType = "Delete", GameID = id.ToString(), GameName = "Registry Game A" });
            Assert.DoesNotContain(after.GameDashboard, g => g.Name == "Registry Game A");
            Assert.Contains(after.GameDashboard, g => g.Name == "Registry Game B");
            // The stored entry of the other game must survive the delete, not only its dashboard
            // entry.
            Assert.NotNull(entry("Registry Game B"));
            Assert.True(after.GameDashboard.Single(g => g.Name == "Registry Game B").IsCustomGame);
            // The other tests take the first game of the list, which a custom game left behind would be.
            id = PCUiUserControlListboxGames.Instance.AvailableGameList.Single(g => g.Name == "Registry Game B").GameID;
            Assert.DoesNotContain(send(new CustomGameModel { ActionType = "Delete", GameID = id.ToString(), GameName = "Registry Game B" }).GameDashboard, g => g.Name == "Registry Game B");
        }

        [Fact]
        public void HardwareSupport_TurnedOn_IsStillOnWhenTheGameListIsBuiltAfterARestart()
        {
            const string game = "Assetto Corsa Competizione";
            // The setting goes through the same message the app sends. The finally block turns it
            // off again so the flag does not carry over into other tests on the shared fixture.
            F.Send("HardwareSupport", new EnableHardwareSupportModel { GameName = game, IsEnabled = true });
            try
            {
                // A restart starts with no flags cached and builds the game list as GameControlMain does.
                PCUiUserControlListboxGames.Instance.GameHardwareSupportList.Clear();
                // The flag cache is cleared before the rebuild, so EnableTelemetry can only come
                // from what the HardwareSupport message stored.
                PCUiUserControlListboxGames.Instance.GameListBuild(true, false);
                Assert.True(PCUiUserControlListboxGames.Instance.AvailableGameList.Single(g => g.Name == game).EnableTelemetry);
            }
            finally
            {
                F.Send("HardwareSupport", new EnableHardwareSupportModel { GameName = game, IsEnabled = false });
            }
        }

        /// <summary>
        /// Does the same capture-and-send as the lambda in the first test, for the tests below.
        /// </summary>
        private GameModel SendCustomGame(CustomGameModel model) => GcsFixture.Capture<GameModel>(h => F.Main.AvailableGamesEvent += h, h => F.Main.AvailableGamesEvent -= h,
            () => F.Send("CustomGames", JSONHelper.SerializeDtoToJSON(model)));

        /// <summary>
        /// Creates an empty exe in the fixture root named from the game, with spaces turned to
        /// underscores (e.g. "Registry Game C" becomes Registry_Game_C.exe). It then adds the game
        /// and returns the exe path for later edits.
        /// </summary>
        private string AddCustomGame(string name)
        {
            string exe = Path.Combine(GcsFixture.Root, name.Replace(' ', '_') + ".exe");
            File.WriteAllText(exe, "");
            SendCustomGame(new CustomGameModel { ActionType = "Add", GameName = name, ExeDetection = exe, ExePathDetectVia = exe });
            return exe;
        }

        /// <summary>
        /// Looks the id up fresh on each call. Single throws if the name is missing or listed
        /// twice.
        /// </summary>
        private string GameId(string name) => PCUiUserControlListboxGames.Instance.AvailableGameList.Single(g => g.Name == name).GameID.ToString();

        [Fact]
        public void CustomGames_EditWithAMissingExe_KeepsTheGame()
        {
            const string name = "Registry Game C";
            string exe = AddCustomGame(name);
            // The edit points ExeDetection at the exe path with ".gone" appended, where no file
            // exists, and the game must still be listed. Each of these tests deletes its game at
            // the end, for the reason given in the first test.
            GameModel after = SendCustomGame(new CustomGameModel { ActionType = "Edit", GameID = GameId(name), GameName = name, ExeDetection = exe + ".gone", ExePathDetectVia = exe });
            Assert.Contains(after.GameDashboard, g => g.Name == name);
            SendCustomGame(new CustomGameModel { ActionType = "Delete", GameID = GameId(name), GameName = name });
        }

        [Fact]
        public void CustomGames_EditToASteamGame_StoresTheSteamIdOnce()
        {
            const string name = "Registry Game D";
            string exe = AddCustomGame(name);
            SendCustomGame(new CustomGameModel { ActionType = "Edit", GameID = GameId(name), GameName = name, SteamID = "4242", ExePathDetectVia = exe });
            XElement launch = XDocument.Load(LogHelper.DIR.APPDATAXMLFOLDER + "\\CustomGameConfig.xml").Root.Elements("Game").Single(g => (string)g.Element("title") == name).Element("steamlaunch");
            Assert.Equal("4242", (string)launch.Attribute("id"));
            Assert.Equal("steam://rungameid/4242", launch.Value);
            SendCustomGame(new CustomGameModel { ActionType = "Delete", GameID = GameId(name), GameName = name });
        }

        [Fact]
        public void CustomGames_EditOfAFavourite_KeepsItFavourite()
        {
            const string name = "Registry Game E";
            string exe = AddCustomGame(name);
            // The game is made a favourite before the edit, so the rebuild below checks that the
            // edit did not drop the flag from storage.
            F.Send("FavouriteChanged", new GameFavouriteModel { GameName = name, IsFavourite = true });
            SendCustomGame(new CustomGameModel { ActionType = "Edit", GameID = GameId(name), GameName = name, ExeDetection = exe, ExePathDetectVia = exe });
            // A restart builds the list from what is stored.
            PCUiUserControlListboxGames.Instance.GameListBuild(true, false);
            Assert.True(PCUiUserControlListboxGames.Instance.AvailableGameList.Single(g => g.Name == name).IsFavourite);
            SendCustomGame(new CustomGameModel { ActionType = "Delete", GameID = GameId(name), GameName = name });
        }
    }
}
