// The software check against the update server stand-in, with the installed version kept in the
// registry (the registry stand-in) as the installer writes it.
using DalviDex;
using DalviDex.Model;
using Microsoft.Win32;

namespace Updates.Tests;

[Collection("updates")]
public sealed class InstalledVersionTests
{
    private readonly UpdateServer server;

    public InstalledVersionTests(UpdateServer server) { this.server = server; }

    [Fact]
    public void Check_OffersTheUpdate_OnlyWhenTheInstalledVersionIsOlder()
    {
        var seen = new List<SoftwareUpdateInfoModel>();
        EventHandler<object> onEvent = (s, e) => { lock (seen) seen.Add((SoftwareUpdateInfoModel)e); };
        // CreateSubKey opens the uninstall entry, or creates it if missing, where the installed
        // version is kept.
        RegistryKey entry = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\JalnerioAppInstaller");
        SoftwareUpdateAdapter.SoftwareUpdateEvent += onEvent;
        try
        {
            entry.SetValue("DisplayName", "JalnerioAppInstaller");
            foreach (var (installed, offered) in new[] { ("1.0.0.0", true), ("2.1.0.0", false) })
            {
                entry.SetValue("DisplayVersion", installed);
                // Events and installer files are cleared on each pass, so the first pass's answer
                // or downloads cannot satisfy the second.
                lock (seen) seen.Clear();
                server.Clean(@"\Jalnerio\Installer");
                new SoftwareUpdateAdapter().convertAction(new SoftwareUpdateActionModel { UpdateAction = UpdateAction.Check });
                // Waits for the answer that carries the server's latest version; IsUpdateAvailable
                // is its verdict.
                var answer = UpdateServer.WaitFor(seen, m => m.LatestVersion == "2.1.0.0");
                Assert.NotNull(answer);
                Assert.Equal(offered, answer.IsUpdateAvailable);
            }
        }
        finally
        {
            SoftwareUpdateAdapter.SoftwareUpdateEvent -= onEvent;
            // DisplayName is removed in finally even when an assertion fails.
            entry.DeleteValue("DisplayName", false);
        }
    }
}
