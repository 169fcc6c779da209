// The Steam searcher as the game setups use it: the app reports the Steam folder (SteamEnvPath),
// and a game's folder is found from its appmanifest_<id>.acf in one of the Steam libraries.
using GameControlService.Features.GameTelemetry;
using GameControlService.Model;

namespace GameControlService.Tests
{
    [Collection("gcs")]
    public class SteamGameTests
    {
        private readonly GcsFixture F;
        public SteamGameTests(GcsFixture f) { F = f; }

        [Fact]
        public void SteamManifest_OfTheGameIdIsRead_NotOneWhoseNameHoldsThatId()
        {
            // Builds a Steam folder and a second library that libraryfolders.vdf lists. The Steam
            // folder holds appmanifest_1365960.acf, whose name contains 365960, while the real
            // manifest for 365960 sits in the library. The lookup must return the library's
            // SteamApps folder and installdir "Right", not "Other".
            string steam = Path.Combine(GcsFixture.Root, "steam"), lib = Path.Combine(GcsFixture.Root, "steamlib");
            foreach (string dir in new[] { steam, steam + "\\SteamApps", lib, lib + "\\SteamApps" }) Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(steam + "\\SteamApps", "libraryfolders.vdf"), "\"libraryfolders\"\n{\n\t\"1\"\t\"" + lib + "\"\n}\n");
            File.WriteAllText(Path.Combine(steam + "\\SteamApps", "appmanifest_1365960.acf"), "\"AppState\"\n{\n\t\"installdir\"\t\"Other\"\n}\n");
            File.WriteAllText(Path.Combine(lib + "\\SteamApps", "appmanifest_365960.acf"), "\"AppState\"\n{\n\t\"installdir\"\t\"Right\"\n}\n");
            // SteamEnvParameter is static and shared by every test on the fixture. It is saved
            // here and put back in finally, after the SteamEnvPath message below changes it.
            var before = PCUiUserControlListboxGames.SteamEnvParameter;
            F.Send("SteamEnvPath", new SteamEnvPathModel { SteamPath = steam });
            try
            {
                var files = new PCGameSteamFiles();
                // Initialize has to succeed before the manifest path and value lookups are asked.
                Assert.True(files.Initialize());
                string dir = "", folder = "";
                Assert.True(files.AppManifestFilePathGet("365960", ref dir));
                Assert.Equal(lib + "\\SteamApps", dir);
                Assert.True(files.AppManifestFileValueGet("365960", "installdir", ref folder));
                Assert.Equal("Right", folder);
            }
            finally
            {
                PCUiUserControlListboxGames.SteamEnvParameter = before;
            }
        }
    }
}
