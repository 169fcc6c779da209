using DalviDex;
using DalviDex.Model;

/// <summary>
/// The force-feedback test (ffbtest page: options on, shift-down paddle held) plays the effect files shipped
/// in DalviDex/Effects through to the SDK stand-in, whose record (JALNERIO_SDK_RECORD) shows what it got.
/// </summary>
[Collection("devices")]
public class FfbTestEffectsTests : IDisposable
{
    private static readonly string SimFile = Path.Combine(AppContext.BaseDirectory, "hid_devices.txt");
    /// <summary>
    /// The process id in the name keeps two test runs from reading each other's record.
    /// </summary>
    private static readonly string Record = Path.Combine(Path.GetTempPath(), "sdk-record-" + Environment.ProcessId + ".txt");
    private readonly DeviceFixture _f;

    public FfbTestEffectsTests(DeviceFixture f)
    {
        _f = f;
        // Deleting first means a record from an earlier test cannot satisfy the polling loop
        // below; a missing file is not an error for File.Delete.
        File.Delete(Record);
        Environment.SetEnvironmentVariable("JALNERIO_SDK_RECORD", Record);
    }

    public void Dispose()
    {
        File.Delete(SimFile);
        Settings.CurrentPage = "home";
        _f.Main.UpdateForceFeedBackTest(new ForceFeedbackTestSettingsModel { SettingName = "PureForceEffects", SettingValue = false });
        _f.Main.UpdateForceFeedBackTest(new ForceFeedbackTestSettingsModel { SettingName = "EngineShiftingRevLimiter", SettingValue = false });
        Thread.Sleep(300);
        Environment.SetEnvironmentVariable("JALNERIO_SDK_RECORD", null);
        File.Delete(Record);
    }

    [Fact]
    public void ShiftDownPaddle_PlaysTheForceRecordingAndTheEngineVibration()
    {
        _f.Main.UpdateForceFeedBackTest(new ForceFeedbackTestSettingsModel { SettingName = "PureForceEffects", SettingValue = true });
        _f.Main.UpdateForceFeedBackTest(new ForceFeedbackTestSettingsModel { SettingName = "EngineShiftingRevLimiter", SettingValue = true });
        _f.Main.UpdateFFBTestState("AppOpened");
        Settings.CurrentPage = "ffbtest";

        File.WriteAllText(SimFile, "wheelbase.buttons = 6\n");

        string text = "";
        for (int n = 0; n < 100 && !(text.Contains("WHEEL hid=01 03 08 C0 00") && text.Contains("FULL_FORCE samples=800@8000")); n++)
        {
            Thread.Sleep(50);
            text = File.Exists(Record) ? File.ReadAllText(Record) : "";
        }
        Assert.Contains("WHEEL hid=01 03 08 C0 00", text);
        Assert.Contains("FULL_FORCE samples=800@8000", text);
    }

    [Fact]
    public void ForceRecording_StopRightAfterStart_EndsThePlayer()
    {
        Assert.True(FSUtilCplFFBTests.StartRecordedForceFeedback(JalnerioMain.m_deviceWheelBase.Sdk.InterfaceCmdWheel, "FFBForcesOnly.dat"));
        FSUtilCplFFBTests.StopPlayForceFeedback();
        // The one-second wait gives the player time to end; the second stop after sampling makes
        // sure no player outlasts the test even when the assert fails.
        Thread.Sleep(1000);
        bool playing = FSUtilCplFFBTests.IsForceFeedbackPlaying();
        FSUtilCplFFBTests.StopPlayForceFeedback();
        Assert.False(playing);
    }
}
