/*
 * Firmware update tests in the "updates" collection, which receive the UpdateServer fixture; xUnit
 * does not run tests of one collection in parallel. For each test, the constructor empties the
 * firmware folder under the server's public folder and subscribes to the static
 * FirmwareUpdateEvent. It then runs a status check and waits for the event that asks to start the
 * firmware manager. Dispose unsubscribes, so handlers from earlier instances do not pile up on the
 * static event.
 */
using System.Diagnostics;
using DalviDex;
using DalviDex.Model;

namespace Updates.Tests;

[Collection("updates")]
public sealed class FirmwareUpdateTests : IDisposable
{
    private readonly UpdateServer server;
    private readonly List<FirwareUpdateInfoModel> seen = new();
    private readonly FirmwareUpdateAdapter adapter;

    public FirmwareUpdateTests(UpdateServer server)
    {
        this.server = server;
        server.Clean(@"\Jalnerio\Firmware");
        FirmwareUpdateAdapter.FirmwareUpdateEvent += OnEvent;
        adapter = new FirmwareUpdateAdapter();
        // The check fetches the manifest, versions.xml and changelog.xml, then asks the UI to start the firmware manager.
        adapter.convertAction(new FirmwareUpdateActionModel { UpdateAction = FirmwareUpdateActionEnum.CheckUpdateStatus });
        Assert.NotNull(UpdateServer.WaitFor(seen, m => m.StartFirmWareManagerExe));
    }

    private void OnEvent(object sender, object e)
    {
        // Events arrive from the adapter's work, not the test thread, so adds happen under a lock
        // on the list.
        lock (seen) seen.Add((FirwareUpdateInfoModel)e);
    }

    public void Dispose() => FirmwareUpdateAdapter.FirmwareUpdateEvent -= OnEvent;

    [Fact]
    public void Download_ThenFirmwareCopy_LeavesThePackageInTheFwFolder()
    {
        adapter.convertAction(new FirmwareUpdateActionModel { UpdateAction = FirmwareUpdateActionEnum.TriggerDownload });
        // Progress 90 marks the end of the download; the pause leaves time for a late -1 event
        // before the test checks that none came.
        Assert.NotNull(UpdateServer.WaitFor(seen, m => m.Progress == 90));
        Thread.Sleep(500);
        lock (seen) Assert.DoesNotContain(seen, m => m.Progress == -1);

        // DalviDex starts FirmwareCopy.exe from the main program's folder (LandaDex's); under the test
        // host that folder is dotnet's, so the test starts the built program itself, with the
        // same PUBLIC, in a working folder holding the fw folder.
        string work = Directory.CreateTempSubdirectory("updates-fwcopy").FullName;
        string fw = Path.Combine(work, @"C:\Program Files\Jalnerio\Jalnerio Wheel\fw");
        Directory.CreateDirectory(fw);
        // The program is taken from the test output folder, with work as its working folder and
        // PUBLIC set to the server's folder, so it finds the files the download left.
        var psi = new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "FirmwareCopy")) { WorkingDirectory = work };
        psi.Environment["PUBLIC"] = server.Public;
        using (var p = Process.Start(psi))
        {
            // The wait is capped at 30 seconds, and exit code 0 means the copy succeeded.
            Assert.True(p.WaitForExit(30000));
            Assert.Equal(0, p.ExitCode);
        }
        // The copied files must match the server's originals byte for byte as text.
        Assert.Equal(File.ReadAllText(Path.Combine(server.Root, "fw", "wheelbase.bin")), File.ReadAllText(Path.Combine(fw, "wheelbase.bin")));
        Assert.Equal(File.ReadAllText(Path.Combine(server.Root, "fw", "versions.xml")), File.ReadAllText(Path.Combine(fw, "versions.xml")));
        UpdateServer.DeleteTree(work);
    }

    [Fact]
    public void ChangeLog_IsPublished_AsTheServerWroteIt()
    {
        string published = null;
        // The handler keeps the payload, and the assertion after the call needs the event raised
        // before GetChangeLog returns.
        EventHandler<object> onChangeLog = (s, e) => published = (string)e;
        ChangeLogAdapter.ChangeLogEvent += onChangeLog;
        try
        {
            new ChangeLogAdapter().GetChangeLog();
        }
        finally
        {
            // Unsubscribing in finally leaves no handler on the static event even if GetChangeLog
            // throws.
            ChangeLogAdapter.ChangeLogEvent -= onChangeLog;
        }
        Assert.Equal(File.ReadAllText(Path.Combine(server.Root, "fw", "changelog.xml")), published);
    }
}
