/*
 * Sends settings through JalnerioMain's update methods and reads the result back from the
 * simulated devices' SDK objects or from the published events. Tests that change a value pick the
 * other of two values depending on what is current, so each write is a real change and a stale
 * read fails. The shared devices keep state between tests, so order matters: the Z tests release
 * the USB handbrake and shifter, and the name-order orderer puts them after every other test.
 */
using DalviDex;
using DalviDex.Model;
using static JalnerioSdkDll.JalnerioSdkLibAdapter;

[Collection("devices")]
[TestCaseOrderer("AlphabeticalOrderer", "DalviDex.Tests")]
public class JalnerioMainTests
{
    private readonly DeviceFixture _f;
    /// <summary>
    /// xUnit builds a new instance for each test, so each test begins with an empty event queue.
    /// </summary>
    public JalnerioMainTests(DeviceFixture f) { _f = f; _f.Clear(); }

    /// <summary>
    /// Read on each use, so a base re-detected after an unplug is picked up.
    /// </summary>
    private static FSDevice Wheel => JalnerioMain.m_deviceWheelBase;

    private TuningSettingsModel CurrentTuning()
    {
        var tm = Wheel.Sdk.WheelTuningMenu;
        // Refreshing before copying makes the returned model show the wheel's current values,
        // which B relies on to check its write.
        tm.TMDataGet();
        return new TuningSettingsModel
        {
            SEN = tm.SEN, FFB = tm.FFB, SHO = tm.SHO, BLI = tm.BLI, FFS = tm.FFS, DRI = tm.DRI, FOR = tm.FOR,
            SPR = tm.SPR, DPR = tm.DPR, NDP = tm.NDP, NFR = tm.NFR, BRF = tm.BRF, BRG = tm.BRG, FEI = tm.FEI,
            INT = tm.INT, NIN = tm.NIN, FUL = tm.FUL,
        };
    }

    [Fact]
    public void A_DeviceList_PublishesEveryAttachedDevice()
    {
        _f.Main.PublishDeviceList();

        // Several detection events are published; the base type picks out the wheel.
        var wheel = _f.WaitFor<DeviceModel>("DeviceDetectionEvent", d => d.BaseTypeID == "FS_WHEEL_BASETYPE_PDD1");
        Assert.NotNull(wheel);
        Assert.True(wheel.IsConnected);
        Assert.Equal("PC", wheel.Mode);
        Assert.NotNull(_f.WaitFor<PedalsModel>("PedalsChangeEvent", p => p.IsPedalsConnectedViaUsb));
        Assert.NotNull(_f.WaitFor<ShifterModel>("ShifterChangeEvent"));
        Assert.NotNull(_f.WaitFor<HandBrakeModel>("HandBrakeChangeEvent"));
        Assert.NotNull(_f.WaitFor<MeasurementModel>("CalibrationEvent"));
    }

    [Fact]
    public void B_TuningSettings_AreWrittenToTheWheelAndReadBack()
    {
        var wanted = CurrentTuning();
        // E.g. FFB at 70 becomes 60 and any other value becomes 70; NDP alternates the same way
        // between 20 and 30.
        wanted.FFB = wanted.FFB == 70 ? 60 : 70;
        wanted.NDP = wanted.NDP == 20 ? 30 : 20;

        _f.Main.UpdateDeviceSettings(wanted);

        var read = CurrentTuning();
        Assert.Equal(wanted.FFB, read.FFB);
        Assert.Equal(wanted.NDP, read.NDP);
    }

    [Fact]
    public void C_TuningIndexChange_SelectsTheUserSetup()
    {
        var tm = Wheel.Sdk.WheelTuningMenu;
        int target = tm.UserSetupIndex == 3 ? 4 : 3;

        _f.Main.UpdateTuningIndexValue(new TuningIndexModel { UserSetupIndex = target, SimplifiedMode = tm.SimplifiedMode });

        tm.TMDataGet();
        Assert.Equal(target, tm.UserSetupIndex);
    }

    [Fact]
    public void D_PedalsSettings_BrakeGainGoesToTheWheelBaseTuning()
    {
        int gain = Wheel.Sdk.WheelTuningMenu.BRG == 80 ? 75 : 80;

        _f.Main.UpdatePedals(new PedalsTunningSettingsModel
        {
            PedalsTuningSettings = new List<PedalsTuningsModel> { new() { PropertyName = "BRG", PropertyValue = gain } },
        });

        Wheel.Sdk.WheelTuningMenu.TMDataGet();
        Assert.Equal(gain, Wheel.Sdk.WheelTuningMenu.BRG);
        // The brake gain is checked both on the base's tuning menu and in the model JalnerioMain
        // keeps.
        Assert.Equal(gain, JalnerioMain.jalnerioDeviceModel.PedalsTuningSetting.BRG);
    }

    [Fact]
    public void E_PedalCurve_IsStoredOnTheUsbPedals()
    {
        var points = new FS_PEDAL_CURVE_POINT[FS_PP_MAX_CURVE_POINTS];
        // Point i is (10i, 5i), so point 6 reads back with y = 30.
        for (int i = 0; i < points.Length; i++) points[i] = new FS_PEDAL_CURVE_POINT { x = i * 10, y = i * 5 };

        _f.Main.SetPodiumPedalsCurve(new PodiumPedalSetCurveModel
        {
            Pedal = FS_PEDAL_TYPE.FS_PEDAL_TYPE_BRAKE,
            CurveIdx = 2,
            CurveInfo = new FS_PEDAL_CUSTOM_CURVE { nNumPoints = points.Length, Points = points },
        });

        var read = JalnerioMain.m_deviceUsbPedals.Sdk.PPGetCurvePoints(FS_PEDAL_TYPE.FS_PEDAL_TYPE_BRAKE, 2);
        Assert.Equal(points.Length, read.nNumPoints);
        Assert.Equal(30f, read.Points[6].y);
    }

    [Fact]
    public void F_PedalCurve_WithAnIndexOutsideZeroToTwo_IsIgnored()
    {
        // Index 3 lies outside 0 to 2, so the first point must be unchanged after the call.
        var before = JalnerioMain.m_deviceUsbPedals.Sdk.PPGetCurvePoints(FS_PEDAL_TYPE.FS_PEDAL_TYPE_CLUTCH, 3);

        _f.Main.SetPodiumPedalsCurve(new PodiumPedalSetCurveModel
        {
            Pedal = FS_PEDAL_TYPE.FS_PEDAL_TYPE_CLUTCH,
            CurveIdx = 3,
            CurveInfo = new FS_PEDAL_CUSTOM_CURVE { nNumPoints = 1, Points = new FS_PEDAL_CURVE_POINT[FS_PP_MAX_CURVE_POINTS] },
        });

        var after = JalnerioMain.m_deviceUsbPedals.Sdk.PPGetCurvePoints(FS_PEDAL_TYPE.FS_PEDAL_TYPE_CLUTCH, 3);
        Assert.Equal(before.Points[0].x, after.Points[0].x);
    }

    [Fact]
    public void G_SteeringWheelSettings_ClutchBitePointReachesTheWheel()
    {
        int cbp = Wheel.Sdk.CBP == 35 ? 40 : 35;

        _f.Main.ACPSettings(new SteeringWheelInputModel { EventType = "CBP", CBP = cbp });

        Wheel.Sdk.GetCBP();
        Assert.Equal(cbp, Wheel.Sdk.CBP);
    }

    [Fact]
    public void H_FunctionTest_ButtonLeds_RestoresRevLedMode()
    {
        // The mode is switched on first so that, after the button LED test, a non-zero result
        // shows it was put back.
        FSLedButtonsRevLedModeEnable(Wheel.Sdk.InterfaceCmdWheelLedButtons, true);

        _f.Main.SteeringWheelFunctionTest("btnTestRimButtonLED");

        Assert.NotEqual(0, FSLedButtonsIsRevLedModeEnabled(Wheel.Sdk.InterfaceCmdWheelLedButtons));
    }

    [Fact]
    public void I_MouseEmulation_LeftClickChoiceIsPublished()
    {
        _f.Main.MouseEmulationSettings(new MouseEmulationInputModel { EventType = "LEFTCLICK", LeftClick = "Button 7" });

        var published = _f.WaitFor<MouseEmulationModel>("SteeringMouseDetectedEvent", m => m.LeftKey == "Button 7");
        Assert.NotNull(published);
    }

    [Fact]
    public void J_ForceFeedbackTest_OnThenOff()
    {
        _f.Main.UpdateForceFeedBackTest(new ForceFeedbackTestSettingsModel { SettingName = "RoadTextureAndCurbVibration", SettingValue = true });
        Assert.True(Wheel.Sdk.ForceFeedbackTest.FFRoadTexture);
        Assert.True(JalnerioMain.jalnerioDeviceModel.ForceFeedbackTestData.IsRoadTextureAndCurbVibration);

        _f.Main.UpdateForceFeedBackTest(new ForceFeedbackTestSettingsModel { SettingName = "RoadTextureAndCurbVibration", SettingValue = false });
        Assert.False(Wheel.Sdk.ForceFeedbackTest.FFRoadTexture);
        Assert.False(JalnerioMain.jalnerioDeviceModel.ForceFeedbackTestData.IsRoadTextureAndCurbVibration);
    }

    [Fact]
    public void K_CalibrationPublish_CarriesTheSteeringPosition()
    {
        _f.Main.PublishCalibrationData();

        var m = _f.WaitFor<MeasurementModel>("CalibrationEvent");
        Assert.NotNull(m);
        // The published calibration angle is the wheel's current X axis from its device state.
        Assert.Equal(Wheel.DeviceStateData.lAxisX, m.CalibrationAngle);
    }

    [Fact]
    public void Z1_HandbrakeSettings_AdapterSwitchReleasesTheUsbHandbrake()
    {
        Assert.NotNull(JalnerioMain.m_deviceUsbHandbrake);

        // UpdationType 1 switches the handbrake to the adapter, which drops the USB handbrake
        // device.
        _f.Main.UpdateHandBrakeSettings(new HandBrakeSettingsModel { UpdationType = 1 });

        Assert.Null(JalnerioMain.m_deviceUsbHandbrake);
    }

    [Fact]
    public void Z2_ShifterSettings_AdapterSwitchReleasesTheUsbShifter()
    {
        Assert.NotNull(JalnerioMain.m_deviceUsbShifter);

        _f.Main.UpdateShifterSettings(new ShifterSettingsModel { UpdationType = 1 });

        Assert.Null(JalnerioMain.m_deviceUsbShifter);
    }

    [Fact]
    public void L_PedalsSettings_Cspv3BrakeForce_ReadsBackAsSet()
    {
        var sdk = JalnerioMain.m_deviceUsbPedals.Sdk;
        // The real pedals type is saved and CSPV3 forced so BRF goes to the CSPv3 brake gain;
        // finally puts the real type back for later tests.
        int type = sdk.m_DevicePedalsInfo.u.Pedals.UsbPedalsType;
        sdk.m_DevicePedalsInfo.u.Pedals.UsbPedalsType = (int)FS_PEDALSTYPE.CSPV3;
        try
        {
            _f.Main.UpdatePedals(new PedalsTunningSettingsModel
            {
                PedalsTuningSettings = new List<PedalsTuningsModel> { new() { PropertyName = "BRF", PropertyValue = 30 } },
            });
            Assert.Equal(30, sdk.CommandUsbPedalsConfig.CSPv3BrakeGainGet());
        }
        finally { sdk.m_DevicePedalsInfo.u.Pedals.UsbPedalsType = type; }
    }

    /// <summary>
    /// Changes only the file-system user id for later file access and returns the previous one.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("libc")] static extern int setfsuid(int fsuid);

    [Fact]
    public void M_WheelSettingSet_WhenTheFileCannotBeRead_KeepsTheOtherSavedSettings()
    {
        string path = Path.Combine(LogHelper.DIR.APPDATASETTINGSFOLDER, "wheel_settings.json");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        string saved = File.Exists(path) ? File.ReadAllText(path) : null;
        // The two other settings are seeded true so losing them would show.
        File.WriteAllText(path, "{\"CombinedPedals\":true,\"ShifterPaddlesAsShifterSQ\":true}");
        // Writable but not readable: for root too, while its file-system user is another one.
        File.SetUnixFileMode(path, UnixFileMode.UserWrite | UnixFileMode.GroupWrite | UnixFileMode.OtherWrite);
        int fsuid = setfsuid(65534);
        // The set runs while the file cannot be read; the Get calls then check that the seeded
        // settings survived.
        try { WheelSettingsStore.Set(WheelSettingsStore.SteeringWheelRevStripe, true); }
        finally { setfsuid(fsuid); File.SetUnixFileMode(path, UnixFileMode.UserRead | UnixFileMode.UserWrite); }
        try
        {
            Assert.True(WheelSettingsStore.Get(WheelSettingsStore.CombinedPedals));
            Assert.True(WheelSettingsStore.Get(WheelSettingsStore.ShifterPaddlesAsShifterSQ));
        }
        finally
        {
            // Puts back the settings file that existed before the test, or removes the one it
            // created.
            if (saved == null) File.Delete(path); else File.WriteAllText(path, saved);
        }
    }
}
