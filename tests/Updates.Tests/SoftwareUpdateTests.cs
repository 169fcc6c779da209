using System.Net;
using System.Text.Json.Nodes;
using DalviDex;
using DalviDex.Model;
using Microsoft.Win32;

namespace Updates.Tests;

[Collection("updates")]
public sealed class SoftwareUpdateTests : IDisposable
{
    private readonly UpdateServer server;
    private readonly List<SoftwareUpdateInfoModel> seen = new();

    public SoftwareUpdateTests(UpdateServer server)
    {
        this.server = server;
        server.Clean(@"\Jalnerio\Installer");
        SoftwareUpdateAdapter.SoftwareUpdateEvent += OnEvent;
    }

    private void OnEvent(object sender, object e)
    {
        lock (seen) seen.Add((SoftwareUpdateInfoModel)e);
    }

    public void Dispose() => SoftwareUpdateAdapter.SoftwareUpdateEvent -= OnEvent;

    /// <summary>
    /// Hands back the adapter the check ran on, so later actions go to the same instance.
    /// </summary>
    private SoftwareUpdateAdapter Checked()
    {
        var adapter = new SoftwareUpdateAdapter();
        adapter.convertAction(new SoftwareUpdateActionModel { UpdateAction = UpdateAction.Check });
        Assert.NotNull(UpdateServer.WaitFor(seen, m => m.LatestVersion == "2.1.0.0"));
        return adapter;
    }

    [Fact]
    public void Download_ReportsProgress_ChecksTheHash_AndOffersTheInstaller()
    {
        var adapter = Checked();
        adapter.convertAction(new SoftwareUpdateActionModel { UpdateAction = UpdateAction.Download });

        // The last event carries ExePath and Progress 100; an earlier event at 5 must also have
        // come.
        var done = UpdateServer.WaitFor(seen, m => m.ExePath != null && m.Progress == 100);
        Assert.NotNull(done);
        Assert.Contains(seen, m => m.Progress == 5);
        // The file at ExePath holds the package text the server serves.
        Assert.StartsWith("INSTALLER STAND-IN", File.ReadAllText(done.ExePath));
    }

    [Fact]
    public void Download_WithAWrongChecksum_IsRefused_AndNotFetchedAgainAndAgain()
    {
        string good = File.ReadAllText(Path.Combine(server.Root, "release.json"));
        // The real checksum is read, and a copy of the manifest gets a 64-character hex string of
        // SHA-256 length that the package will not match.
        string hash = System.Text.Json.JsonDocument.Parse(good).RootElement.GetProperty("SHA256Checksum").GetString();
        File.WriteAllText(Path.Combine(server.Root, "release-bad.json"), good.Replace(hash, new string('0', 64)));
        UpdateServer.SetConfig("SoftwareReleaseUrl", server.Url("release-bad.json"));
        try
        {
            var adapter = Checked();
            adapter.convertAction(new SoftwareUpdateActionModel { UpdateAction = UpdateAction.Download });

            // After the failed hash check the package is dropped, the state set back to 10 % and the error reported.
            Assert.NotNull(UpdateServer.WaitFor(seen, m => m.ErrorCode == "ERR-DOWNLOAD"));
            // The pause lets any retry arrive. A single event at 98 shows the hash step ran once,
            // so the package was not fetched again.
            Thread.Sleep(1500);
            lock (seen)
            {
                Assert.DoesNotContain(seen, m => m.ExePath != null);
                Assert.Single(seen, m => m.Progress == 98);
            }
            // No installer file is left in the folder after the refusal.
            Assert.Empty(Directory.GetFiles(server.Public + @"\Jalnerio\Installer", "*.exe"));
        }
        finally
        {
            UpdateServer.SetConfig("SoftwareReleaseUrl", server.Url("release.json"));
        }
    }

    [Fact]
    public void Check_AfterTheTrackerExpired_OffersTheExtractedInstallerOnce_AndOnlyWhileItIsNewer()
    {
        // A finished download leaves download_tracker.json behind; setting its ExpiryDate a day
        // back makes the next checks meet an expired tracker.
        var adapter = Checked();
        adapter.convertAction(new SoftwareUpdateActionModel { UpdateAction = UpdateAction.Download });
        Assert.NotNull(UpdateServer.WaitFor(seen, m => m.ExePath != null));
        string path = server.Public + @"\Jalnerio\Installer\download_tracker.json";
        var tracker = JsonNode.Parse(File.ReadAllText(path));
        tracker["ExpiryDate"] = DateTime.Now.AddDays(-1);
        File.WriteAllText(path, tracker.ToJsonString());
        RegistryKey entry = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\JalnerioAppInstaller");
        try
        {
            entry.SetValue("DisplayName", "JalnerioAppInstaller");
            foreach (var (installed, offered) in new[] { ("1.0.0.0", true), ("2.1.0.0", false) })
            {
                entry.SetValue("DisplayVersion", installed);
                lock (seen) seen.Clear();
                adapter.convertAction(new SoftwareUpdateActionModel { UpdateAction = UpdateAction.Check });
                Assert.NotNull(UpdateServer.WaitFor(seen, m => m.LatestVersion == "2.1.0.0"));
                // Waits a second for any second event before checking there was only one.
                Thread.Sleep(1000);
                lock (seen)
                {
                    Assert.Single(seen);
                    Assert.Equal(offered, seen[0].ExePath != null);
                }
            }
        }
        finally
        {
            entry.DeleteValue("DisplayName", false);
        }
    }

    [Fact]
    public void Cancel_WhileAChunkWaitsToBeRetried_StopsTheDownload_EvenWhenACheckFollows()
    {
        // The package server tells the size but fails every read, so the download waits to retry it.
        int port = UpdateServer.FreePort(), reads = 0;
        var package = new HttpListener();
        package.Prefixes.Add($"http://127.0.0.1:{port}/");
        package.Start();
        Task.Run(() =>
        {
            while (package.IsListening)
            {
                // GetContext blocks until a request comes; stopping the listener in finally makes
                // it throw, which ends this task.
                var c = package.GetContext();
                if (c.Request.HttpMethod == "GET") { Interlocked.Increment(ref reads); c.Response.StatusCode = 500; }
                else c.Response.ContentLength64 = 100;
                c.Response.Close();
            }
        });
        string manifest = File.ReadAllText(Path.Combine(server.Root, "release.json"));
        // Swaps the fixture's base URL for the failing server, so the package is fetched from it.
        File.WriteAllText(Path.Combine(server.Root, "release-failing.json"), manifest.Replace(server.Url(""), $"http://127.0.0.1:{port}/"));
        UpdateServer.SetConfig("SoftwareReleaseUrl", server.Url("release-failing.json"));
        try
        {
            var adapter = Checked();
            adapter.convertAction(new SoftwareUpdateActionModel { UpdateAction = UpdateAction.Download });
            // Waits up to 5 seconds (100 × 50 ms) for the first failed GET, so the cancel lands
            // while a retry is pending.
            for (int i = 0; i < 100 && Volatile.Read(ref reads) == 0; i++) Thread.Sleep(50);
            lock (seen) seen.Clear();
            adapter.convertAction(new SoftwareUpdateActionModel { UpdateAction = UpdateAction.Cancel });
            // Cancel is answered with an event that still names the latest version.
            Assert.NotNull(UpdateServer.WaitFor(seen, m => m.LatestVersion == "2.1.0.0"));
            adapter.convertAction(new SoftwareUpdateActionModel { UpdateAction = UpdateAction.Check });
            // Three seconds gives a pending retry time to happen; reads staying at 1 shows that
            // neither a retry nor the later Check restarted the download.
            Thread.Sleep(3000);
            Assert.Equal(1, Volatile.Read(ref reads));
        }
        finally
        {
            package.Stop();
            UpdateServer.SetConfig("SoftwareReleaseUrl", server.Url("release.json"));
        }
    }
}
