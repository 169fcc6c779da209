using DalviDex;
using DalviDex.Model;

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

        var done = UpdateServer.WaitFor(seen, m => m.ExePath != null && m.Progress == 100);
        Assert.NotNull(done);
        Assert.Contains(seen, m => m.Progress == 5);
        Assert.StartsWith("INSTALLER STAND-IN", File.ReadAllText(done.ExePath));
    }

    [Fact]
    public void Download_WithAWrongChecksum_IsRefused_AndNotFetchedAgainAndAgain()
    {
        string good = File.ReadAllText(Path.Combine(server.Root, "release.json"));
        string hash = System.Text.Json.JsonDocument.Parse(good).RootElement.GetProperty("SHA256Checksum").GetString();
        File.WriteAllText(Path.Combine(server.Root, "release-bad.json"), good.Replace(hash, new string('0', 64)));
        UpdateServer.SetConfig("SoftwareReleaseUrl", server.Url("release-bad.json"));
        try
        {
            var adapter = Checked();
            adapter.convertAction(new SoftwareUpdateActionModel { UpdateAction = UpdateAction.Download });

            // After the failed hash check the package is dropped, the state set back to 10 % and the error reported.
            Assert.NotNull(UpdateServer.WaitFor(seen, m => m.ErrorCode == "ERR-DOWNLOAD"));
            Thread.Sleep(1500);
            lock (seen)
            {
                Assert.DoesNotContain(seen, m => m.ExePath != null);
                Assert.Single(seen, m => m.Progress == 98);
            }
            Assert.Empty(Directory.GetFiles(server.Public + @"\Jalnerio\Installer", "*.exe"));
        }
        finally
        {
            UpdateServer.SetConfig("SoftwareReleaseUrl", server.Url("release.json"));
        }
    }
}
