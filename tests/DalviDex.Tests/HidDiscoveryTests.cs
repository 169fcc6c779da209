using DalviDex;
using DalviDex.Model;

/// <summary>
/// Discovery, hot-plug and input through the HID layer, on the Windows-library stand-ins
/// (stubs/native/win32_hid.cpp): the devices are moved, unplugged and plugged by writing the file
/// the stand-in watches (hid_devices.txt beside the test).
/// </summary>
[Collection("devices")]
public class HidDiscoveryTests : IDisposable
{
    private static readonly string SimFile = Path.Combine(AppContext.BaseDirectory, "hid_devices.txt");
    private readonly DeviceFixture _f;

    public HidDiscoveryTests(DeviceFixture f)
    {
        _f = f;
        // The fixture and its event queue are shared by every class in the collection, so clearing
        // here lets WaitFor match only events raised during this test.
        _f.Clear();
    }

    public void Dispose()
    {
        // Back to every device plugged in and at rest.
        File.Delete(SimFile);
        Thread.Sleep(300);
    }

    private static void Sim(string text)
    {
        File.WriteAllText(SimFile, text);
    }

    [Fact]
    public void StartUp_FindsTheSimulatedSetThroughHid()
    {
        var wheel = JalnerioMain.m_deviceWheelBase;
        Assert.Equal(0x0020, wheel.Hid.ProductId);
        Assert.True(wheel.Hid.HasMultiTopLevelCollection);
        Assert.NotNull(wheel.Hid.ColFF);
        Assert.Equal(0x183b, JalnerioMain.m_deviceUsbPedals.Hid.ProductId);
    }

    [Fact]
    public void UnplugThenPlug_PublishesTheUnplugAndTheDetectionAgain()
    {
        // Kept before unplugging, because m_deviceWheelBase becomes null and the path is needed to
        // match the unplug event and the re-detected base.
        string wheelPath = JalnerioMain.m_deviceWheelBase.Hid.SymbolicLinkName;

        Sim("wheelbase.plugged = 0\n");

        Assert.NotNull(_f.WaitFor<DeviceModel>("DeviceUnPluggedEvent", d => d.DeviceID == wheelPath && !d.IsConnected));
        Assert.Null(JalnerioMain.m_deviceWheelBase);
        // Clearing again keeps the detection wait from matching an event published before the
        // unplug.
        _f.Clear();

        // Deleting the file plugs everything back in; the base is expected to return under the
        // same symbolic link name.
        File.Delete(SimFile);

        Assert.NotNull(_f.WaitFor<DeviceModel>("DeviceDetectionEvent", d => d.IsConnected));
        Assert.Equal(wheelPath, JalnerioMain.m_deviceWheelBase?.Hid.SymbolicLinkName);
    }

    [Fact]
    public void InputReport_ChangesThePublishedPedalAndSteeringValues()
    {
        DalviDex.Settings.CurrentPage = "home";

        // A pedal axis at 65535 is expected to be published as throttle pressure "100", and
        // buttons = 1 as button index 0 pressed.
        Sim("pedals.x = 65535\nwheelbase.buttons = 1\n");

        Assert.NotNull(_f.WaitFor<PedalsPressureModel>("PedalsPressureChangeEvent", p => p.ThrottlePressureApplied == "100"));
        Assert.NotNull(_f.WaitFor<SteeringButtonsModel>("SteeringButtonsChangeEvent", b => b.Buttons.Any(x => x.buttonIndex == 0)));
    }

    /// <summary>
    /// The rows mark the edges of the ranges: pid 0e03 and 0fa0 fall in neither console mode, 0e04
    /// and 0e9f are PlayStation, 0f9f is Xbox.
    /// </summary>
    [Theory]
    [InlineData("\\\\?\\hid#vid_0eb7&pid_0e03#x", false, false)]
    [InlineData("\\\\?\\hid#vid_0eb7&pid_0e04#x", true, false)]
    [InlineData("\\\\?\\hid#vid_0eb7&pid_0e9f#x", true, false)]
    [InlineData("\\\\?\\hid#vid_0eb7&pid_0f9f#x", false, true)]
    [InlineData("\\\\?\\hid#vid_0eb7&pid_0fa0#x", false, false)]
    public void ConsoleMode_FollowsTheProductIdRanges(string path, bool playStation, bool xbox)
    {
        Assert.Equal(playStation, FSUtil.IsModePlayStation(path));
        Assert.Equal(xbox, FSUtil.IsModeXbox(path));
        // IsModePC takes the product id pulled from the path rather than the path itself, and is
        // expected true exactly when neither console mode is.
        Assert.Equal(!playStation && !xbox, FSUtil.IsModePC(FSUtil.ProductIdGet(path)));
    }

    [Fact]
    public void FirstClubSportBase_IsNamedInTheClubSportSeries()
    {
        // Index 0 with the CSW wheel type names the first ClubSport base.
        short csw = (short)JalnerioSdkDll.JalnerioSdkLibAdapter.FS_WHEEL_TYPE.CSW;

        Assert.Equal("ClubSport", Util.WheelBaseSeriesGet(0, csw));
        Assert.Equal("Wheel Base V1", Util.GetActualWheelBaseName(0, csw));
    }
}
