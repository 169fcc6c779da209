/*
 * Checks device state by writing lines such as "wheelbase.x = 49151" to a simulated HID file and
 * waiting for the events that the shared DeviceFixture collects. The constructor clears those
 * events, so nothing left over from an earlier test can satisfy a WaitFor. Dispose deletes the
 * file, pauses, and resets the current page to "home", so each test starts with no file. Tests in
 * the "devices" collection run one at a time, because they share this one file and the static
 * JalnerioMain devices.
 */
using DalviDex;
using DalviDex.Model;

/// <summary>
/// Steering angle, USB handbrake value and connection, and USB unplugs, driven through the
/// simulated HID file as in HidDiscoveryTests.
/// </summary>
[Collection("devices")]
public class UsbDeviceStateTests : IDisposable
{
    /// <summary>
    /// The file sits next to the test assembly. In these tests, deleting it after a "plugged = 0"
    /// line is followed by the device being detected again.
    /// </summary>
    private static readonly string SimFile = Path.Combine(AppContext.BaseDirectory, "hid_devices.txt");
    private readonly DeviceFixture _f;

    public UsbDeviceStateTests(DeviceFixture f) { _f = f; _f.Clear(); }

    public void Dispose()
    {
        File.Delete(SimFile);
        // Gives the deletion time to take effect before the next test writes its own file.
        Thread.Sleep(500);
        DalviDex.Settings.CurrentPage = "home";
    }

    private static void Sim(string text) => File.WriteAllText(SimFile, text);

    [Fact]
    public void WheelBasePage_PublishesTheAngleThatFollowsTheWheel()
    {
        // The page is set before the file is written, because calibration events are expected only
        // for the wheelbase page.
        DalviDex.Settings.CurrentPage = "wheelbase";

        // The raw value must come back unchanged as CalibrationAngle: 49151 with a positive Angle,
        // and 16383 below with a negative Angle.
        Sim("wheelbase.x = 49151\n");
        Assert.NotNull(_f.WaitFor<MeasurementModel>("CalibrationEvent", m => m.CalibrationAngle == 49151 && m.Angle > 0));
        Sim("wheelbase.x = 16383\n");
        Assert.NotNull(_f.WaitFor<MeasurementModel>("CalibrationEvent", m => m.CalibrationAngle == 16383 && m.Angle < 0));
    }

    [Fact]
    public void UsbHandbrake_KeepsItsOwnValueWhileTheWheelMoves()
    {
        DalviDex.Settings.CurrentPage = "handbrake";
        Sim("handbrake.slider = 191\n");
        Assert.NotNull(_f.WaitFor<HandBrakeModel>("HandBrakeChangeEvent", h => h.BrakePressureApplied == 25));

        // From here on, only events caused by the wheel moving are counted.
        _f.Clear();
        // The slider line repeats the same 191, so only the wheel axis changes between writes.
        // Each sleep gives the write time to be read.
        Sim("handbrake.slider = 191\nwheelbase.x = 40000\n");
        Thread.Sleep(300);
        Sim("handbrake.slider = 191\nwheelbase.x = 41000\n");
        Thread.Sleep(300);

        // There must be no handbrake event, and the model must still hold the 25 it got from
        // slider 191.
        Assert.DoesNotContain(_f.Events, e => e.Name == "HandBrakeChangeEvent");
        Assert.Equal(25, JalnerioMain.jalnerioDeviceModel.HandBrakeData.BrakePressureApplied);
    }

    [Fact]
    public void UsbHandbrake_ArrivalSaysConnectedViaUsb()
    {
        // Unplugs first, so the later arrival has a state change to report.
        Sim("handbrake.plugged = 0\n");
        Assert.NotNull(_f.WaitFor<HandBrakeModel>("HandBrakeChangeEvent", h => !h.IsConnectedViaUSB));
        _f.Clear();

        File.Delete(SimFile);

        Assert.NotNull(_f.WaitFor<HandBrakeModel>("HandBrakeChangeEvent", h => h.IsConnectedViaUSB));
    }

    [Fact]
    public void UsbUnplugs_ArePublishedWithTheirOwnPath()
    {
        // Both paths are read before anything is unplugged, so each event's DeviceID can be
        // matched to its own device.
        string handbrakePath = JalnerioMain.m_deviceUsbHandbrake.Hid.SymbolicLinkName;
        string shifterPath = JalnerioMain.m_deviceUsbShifter.Hid.SymbolicLinkName;

        Sim("handbrake.plugged = 0\n");
        Assert.NotNull(_f.WaitFor<DeviceModel>("DeviceUnPluggedEvent", d => d.DeviceID == handbrakePath));
        File.Delete(SimFile);
        Assert.NotNull(_f.WaitFor<DeviceModel>("DeviceDetectionEvent", d => d.DeviceID == handbrakePath));
        _f.Clear();

        Sim("shifter.plugged = 0\n");

        Assert.NotNull(_f.WaitFor<DeviceModel>("DeviceUnPluggedEvent", d => d.DeviceID == shifterPath));
        // Unplugging the shifter must leave the handbrake device in place.
        Assert.NotNull(JalnerioMain.m_deviceUsbHandbrake);
    }

    [Fact]
    public void WheelUnplug_KeepsTheUsbHandbrake()
    {
        var handbrake = JalnerioMain.m_deviceUsbHandbrake;

        Sim("wheelbase.plugged = 0\n");
        Assert.NotNull(_f.WaitFor<DeviceModel>("DeviceUnPluggedEvent"));
        // Waits so that any late handbrake events have arrived before their absence is asserted.
        Thread.Sleep(500);

        Assert.Same(handbrake, JalnerioMain.m_deviceUsbHandbrake);
        Assert.DoesNotContain(_f.Events, e => e.Payload is HandBrakeModel h && h.IsConnected && !h.IsConnectedViaUSB);
    }

    [Fact]
    public void UsbPedalsReportTrigger_ReturnsWhenTheDeviceFails()
    {
        // A pedals config with a zero handle and a default second argument, so the device call
        // cannot succeed.
        var pedals = new FSCplCommandUsbPedalsConfig(IntPtr.Zero, default);

        // Runs on a worker task with a 5 s limit, so a hang fails the test instead of blocking the
        // run.
        Assert.True(Task.Run(() => pedals.PedalsUsbReportTrigger(IntPtr.Zero)).Wait(5000));
    }
}
