/*
 * Error paths of the software and firmware updates, each against a copy of the update
 * server stand-in with one file changed: a bad manifest, a missing firmware change log, a refused
 * firmware checksum (also on each retry), and a check after a finished firmware download.
 */
using DalviDex;
using DalviDex.Model;

namespace Updates.Tests;

[Collection("updates")]
public sealed class UpdateErrorPathTests : IDisposable
{
    private readonly UpdateServer server;
    private readonly List<SoftwareUpdateInfoModel> software = new();
    private readonly List<FirwareUpdateInfoModel> firmware = new();

    public UpdateErrorPathTests(UpdateServer server)
    {
        this.server = server;
        server.Clean(@"\Jalnerio\Installer");
        server.Clean(@"\Jalnerio\Firmware");
        SoftwareUpdateAdapter.SoftwareUpdateEvent += OnSoftware;
        FirmwareUpdateAdapter.FirmwareUpdateEvent += OnFirmware;
    }

    private void OnSoftware(object sender, object e) { lock (software) software.Add((SoftwareUpdateInfoModel)e); }
    private void OnFirmware(object sender, object e) { lock (firmware) firmware.Add((FirwareUpdateInfoModel)e); }

    public void Dispose()
    {
        SoftwareUpdateAdapter.SoftwareUpdateEvent -= OnSoftware;
        FirmwareUpdateAdapter.FirmwareUpdateEvent -= OnFirmware;
    }

    /// <summary>Serves the named file with the text given and points the setting at it (or at its folder).</summary>
    private void Serve(string key, string file, string text, string url)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(server.Root, file)));
        File.WriteAllText(Path.Combine(server.Root, file), text);
        UpdateServer.SetConfig(key, server.Url(url));
    }

    private static void Firmware(FirmwareUpdateAdapter adapter, FirmwareUpdateActionEnum action) =>
        adapter.convertAction(new FirmwareUpdateActionModel { UpdateAction = action });

    [Fact]
    public void SoftwareCheck_WithAManifestThatIsNotJson_AnswersOnce()
    {
        Serve("SoftwareReleaseUrl", "release-notjson.json", "<html>not json</html>", "release-notjson.json");
        try
        {
            new SoftwareUpdateAdapter().convertAction(new SoftwareUpdateActionModel { UpdateAction = UpdateAction.Check });
            Assert.NotNull(UpdateServer.WaitFor(software, m => m.ErrorCode == "ERR-DOWNLOAD"));
            Thread.Sleep(1000);
            lock (software) Assert.Single(software);
        }
        finally
        {
            UpdateServer.SetConfig("SoftwareReleaseUrl", server.Url("release.json"));
        }
    }

    [Theory]
    [InlineData("fw-notjson/", "<html>not json</html>")]
    [InlineData("fw-nolog/", null)] // a good manifest and versions.xml, but no changelog.xml
    public void FirmwareCheck_WithAManifestThatIsNotJson_OrNoChangeLog_AnswersOnce(string folder, string manifest)
    {
        Directory.CreateDirectory(Path.Combine(server.Root, folder));
        File.Copy(Path.Combine(server.Root, "fw", "versions.xml"), Path.Combine(server.Root, folder, "versions.xml"), true);
        Serve("FirmwareReleaseUrl", folder + "release-fw.json", manifest ?? File.ReadAllText(Path.Combine(server.Root, "fw", "release-fw.json")), folder);
        try
        {
            Firmware(new FirmwareUpdateAdapter(), FirmwareUpdateActionEnum.CheckUpdateStatus);
            Assert.NotNull(UpdateServer.WaitFor(firmware, m => m.ErrorCode == "ERR-DOWNLOAD"));
            Thread.Sleep(1000);
            lock (firmware) Assert.Single(firmware);
        }
        finally
        {
            UpdateServer.SetConfig("FirmwareReleaseUrl", server.Url("fw/"));
        }
    }

    [Fact]
    public void FirmwareDownload_WithAWrongChecksum_LeavesNothingToCopy_AndItsRetriesStopAfterTheThird()
    {
        foreach (var file in Directory.GetFiles(Path.Combine(server.Root, "fw")))
            File.Copy(file, Path.Combine(Directory.CreateDirectory(Path.Combine(server.Root, "fw-badsum")).FullName, Path.GetFileName(file)), true);
        string manifest = File.ReadAllText(Path.Combine(server.Root, "fw", "release-fw.json"));
        Serve("FirmwareReleaseUrl", "fw-badsum/release-fw.json", manifest.Replace("\"checksum\": \"4c", "\"checksum\": \"00"), "fw-badsum/");
        try
        {
            var adapter = new FirmwareUpdateAdapter();
            Firmware(adapter, FirmwareUpdateActionEnum.CheckUpdateStatus);
            Assert.NotNull(UpdateServer.WaitFor(firmware, m => m.StartFirmWareManagerExe));
            Firmware(adapter, FirmwareUpdateActionEnum.TriggerDownload);
            Assert.NotNull(UpdateServer.WaitFor(firmware, m => m.ErrorCode == "ERR-DOWNLOAD"));

            // RunFirmwareCopy (at the next check) copies what the Temp folder holds.
            string temp = Path.Combine(server.Public + @"\Jalnerio\Firmware", "Temp");
            Assert.Empty(Directory.Exists(temp) ? Directory.GetFiles(temp) : Array.Empty<string>());

            for (int retry = 1; retry <= 4; retry++)
            {
                Thread.Sleep(300); // the failed download lets go of its lock file after the report
                lock (firmware) firmware.Clear();
                Firmware(adapter, FirmwareUpdateActionEnum.CheckUpdateStatus);
                // Three checks retry the download; the fourth starts over with a fresh check.
                Assert.NotNull(UpdateServer.WaitFor(firmware, m => retry <= 3 ? m.ErrorCode == "ERR-DOWNLOAD" : m.StartFirmWareManagerExe));
            }
        }
        finally
        {
            UpdateServer.SetConfig("FirmwareReleaseUrl", server.Url("fw/"));
        }
    }

    [Fact]
    public void FirmwareCheck_AfterAFinishedDownload_DoesNotDownloadAgain()
    {
        var adapter = new FirmwareUpdateAdapter();
        Firmware(adapter, FirmwareUpdateActionEnum.CheckUpdateStatus);
        Assert.NotNull(UpdateServer.WaitFor(firmware, m => m.StartFirmWareManagerExe));
        Firmware(adapter, FirmwareUpdateActionEnum.TriggerDownload);
        // The last file reports 90 %, and so does the finished download.
        Assert.NotNull(UpdateServer.WaitFor(firmware, m => m.Progress == 90 && firmware.Count(f => f.Progress == 90) == 2));
        Thread.Sleep(500);

        lock (firmware) firmware.Clear();
        Firmware(adapter, FirmwareUpdateActionEnum.CheckUpdateStatus);
        Thread.Sleep(1500);
        lock (firmware) Assert.DoesNotContain(firmware, m => m.IsDownloading == Status.InProgress);
    }
}
