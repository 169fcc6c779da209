/*
 * Each action as the apps send it, through MessageHandlerResolver and the registered handlers, with the
 * real JalnerioMain on the device stand-in: what reaches the device and what the service publishes.
 */
using System.Reflection;
using DalviDex;
using JalnerioSdkDll;
using LogHelper;

namespace DriverControlService.Tests;

/// <summary>
/// Shares one ServiceFixture with the other "service" classes, so the same running service and
/// broker watcher serve every test here.
/// </summary>
[Collection("service")]
public class ActionTests
{
    private readonly ServiceFixture fx;

    public ActionTests(ServiceFixture fx)
    {
        this.fx = fx;
        // Drops messages collected so far, so a WaitFor only matches what this test causes.
        fx.Clear();
    }

    /// <summary>
    /// Every tuning assertion reads the wheel base's SDK object through the static JalnerioMain.
    /// </summary>
    private static FSDeviceSdk Sdk => JalnerioMain.m_deviceWheelBase.Sdk;

    /// <summary>A value the SDK stand-in holds for its simulated device of this type (null if never set).</summary>
    private static long? Stored(uint deviceType, string key)
    {
        var devices = (System.Collections.IDictionary)typeof(JalnerioSdkLibAdapter).GetField("_devices", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        var device = devices[deviceType];
        var values = (Dictionary<string, long>)device.GetType().GetField("Values").GetValue(device);
        // Reads while holding the adapter's static _lock object, so the map is not read in the
        // middle of a change.
        lock (typeof(JalnerioSdkLibAdapter).GetField("_lock", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))
        {
            // Returns null for a key that was never stored, so a test can tell "never set" apart
            // from 0.
            return values.TryGetValue(key, out long v) ? v : null;
        }
    }

    /// <summary>
    /// Builds a complete tuning JSON with every field present. Only SEN and FFB vary; the rest stay
    /// fixed.
    /// </summary>
    private static string Tuning(int sen, int ffb) =>
        "{\"SEN\":" + sen + ",\"FFB\":" + ffb + ",\"SHO\":100,\"BLI\":0,\"FFS\":1,\"DEA\":0,\"DRI\":0,\"FOR\":100,\"SPR\":100," +
        "\"DPR\":100,\"NDP\":0,\"NFR\":0,\"BRF\":50,\"BRG\":0,\"FEI\":100,\"MPS\":0,\"ACP\":0,\"INT\":0,\"NIN\":0,\"FUL\":0}";

    [Fact]
    public void TuningSettings_written_to_the_base_and_published_back()
    {
        // One action must update the base and also publish the new values on both the backend
        // topic and the mobile topic.
        fx.Handle("TuningSettings", Tuning(720, 80));
        Assert.Equal(720, Sdk.WheelTuningMenu.SEN);
        Assert.Equal(80, Sdk.WheelTuningMenu.FFB);
        Assert.NotNull(fx.WaitFor("BackendPublisherTuningsSettingsQueueName", p => p.Contains("\"SEN\":720")));
        Assert.NotNull(fx.WaitFor("MobilePublisherTuningsSettingsQueueName", p => p.Contains("\"SEN\":720")));
    }

    [Fact]
    public void TuningIndexChanged_selects_the_user_setup()
    {
        fx.Handle("TuningIndexChanged", "{\"UserSetupIndex\":3,\"SimplifiedMode\":0}");
        Assert.NotNull(fx.WaitFor("BackendPublisherTuningsSettingsQueueName", p => p.Contains("\"UserIndex\":3")));
        // Selects setup 1 again, because the service is shared and setup 3 would otherwise stay
        // selected for later tests.
        fx.Handle("TuningIndexChanged", "{\"UserSetupIndex\":1,\"SimplifiedMode\":0}");
    }

    [Fact]
    public void TuningMenuRefresh_republishes_the_tuning_menu()
    {
        // Stores known values, clears, and then asks for a refresh. Seeing 540 and 70 in the reply
        // shows that the refresh publishes the current menu.
        fx.Handle("TuningSettings", Tuning(540, 70));
        fx.Clear();
        fx.Handle("TuningMenuRefresh", "REFRESH");
        Assert.NotNull(fx.WaitFor("BackendPublisherTuningsSettingsQueueName", p => p.Contains("\"SEN\":540") && p.Contains("\"FFB\":70")));
    }

    [Fact]
    public void LoadDeviceList_refresh_publishes_driver_version_and_devices()
    {
        fx.Handle("LoadDeviceList", "Refresh");
        Assert.NotNull(fx.WaitFor("BackendPublisherDriverVersionDisplayQueueName"));
        Assert.NotNull(fx.WaitFor("BackendPublisherDeviceQueueName", p => p.Contains("\"IsConnected\":true")));
        Assert.NotNull(fx.WaitFor("BackendSteeringChangeQueueName"));
    }

    [Fact]
    public void SteeringWheelSettings_ACP_event_sets_the_value_on_the_base()
    {
        // With FunctionType ACP, the EventType names the field to read, here SHO, whose value 40
        // must reach the base.
        fx.Handle("SteeringWheelSettings", "{\"FunctionType\":\"ACP\",\"EventType\":\"SHO\",\"SHO\":40}");
        Assert.Equal(40, Sdk.WheelTuningMenu.SHO);
        Assert.NotNull(fx.WaitFor("BackendPublisherSteeringBaseDataQueueName"));
    }

    [Fact]
    public void SteeringMouseSettings_sensitivity_goes_to_the_base()
    {
        fx.Handle("SteeringMouseSettings", "{\"EventType\":\"SENMOUSEUP\",\"Sen\":630}");
        Assert.Equal(630, Sdk.WheelTuningMenu.SEN);
        Assert.NotNull(fx.WaitFor("BackendPublisherSteeringMouseDataQueueName"));
    }

    [Fact]
    public void SetPageContext_sets_the_page_and_publishes_its_data()
    {
        // One action sets both Settings.CurrentPage and the log telemetry context, then publishes
        // that page's data: calibration for "wheelbase", pedal data for "pedals".
        fx.Handle("SetPageContext", "wheelbase");
        Assert.Equal("wheelbase", Settings.CurrentPage);
        Assert.Equal("wheelbase", LogHelper.LogHelper.TelemetryContext);
        Assert.NotNull(fx.WaitFor("BackendPublisherCalibrationChangeQueueName"));
        fx.Handle("SetPageContext", "pedals");
        Assert.NotNull(fx.WaitFor("BackendPublisherPedalsChangeQueueName"));
    }

    [Fact]
    public void PedalsSettings_brake_gain_goes_to_the_base()
    {
        // A single property entry must update both the SDK menu and the pedals tuning model.
        fx.Handle("PedalsSettings", "{\"PedalsTuningSettings\":[{\"PropertyName\":\"BRG\",\"PropertyValue\":30}]}");
        Assert.Equal(30, Sdk.WheelTuningMenu.BRG);
        Assert.Equal(30, JalnerioMain.jalnerioDeviceModel.PedalsTuningSetting.BRG);
    }

    [Fact]
    public void LogLevelSettings_are_applied_and_saved_in_the_config()
    {
        // The levels must be applied to the running LogHelper and also saved under "LogSettings"
        // in the configuration file.
        fx.Handle("LogLevelSettings", "{\"Info\":true,\"ITM\":true,\"Message\":true}");
        Assert.True(LogHelper.LogHelper.Instance.LogSettings.ITM);
        Assert.True(SetLogCategory.Message);
        Assert.Contains("\"ITM\":true", MqttPublisher.ConfigurationFileManager.GetConfigValue("LogSettings"));
    }

    [Fact]
    public void ForceFeedbackSettings_pure_force_switches_the_base_effect()
    {
        // Switches the effect on and then off, to show the setting follows the value and does not
        // only toggle.
        fx.Handle("ForceFeedbackSettings", "{\"SettingName\":\"PureForceEffects\",\"SettingValue\":true}");
        Assert.True(Sdk.ForceFeedbackTest.FFBOnlyForce);
        fx.Handle("ForceFeedbackSettings", "{\"SettingName\":\"PureForceEffects\",\"SettingValue\":false}");
        Assert.False(Sdk.ForceFeedbackTest.FFBOnlyForce);
    }

    [Fact]
    public void JalnerioAppStatus_is_kept_for_the_force_feedback_test()
    {
        fx.Handle("JalnerioAppStatus", "AppMinimized");
        Assert.Equal("AppMinimized", JalnerioMain.AppWindowState);
    }

    [Fact]
    public void WheelBaseMode_sends_the_mode_to_the_base_and_ignores_an_unknown_one()
    {
        // A precondition: unless the base reports its mode as switchable, the mode write could not
        // be checked.
        Assert.True(Sdk.IsWheelBaseModeSwitchable);
        fx.Handle("WheelBaseMode", "{\"Mode\":\"PCComp\"}");
        // "PCComp" stores 2. The following "Console" request must leave that 2 in place.
        Assert.Equal(2, Stored(JalnerioSdkLibAdapter.FS_DEVICE_TYPE.WHEEL, "mode"));
        fx.Handle("WheelBaseMode", "{\"Mode\":\"Console\"}");
        Assert.Equal(2, Stored(JalnerioSdkLibAdapter.FS_DEVICE_TYPE.WHEEL, "mode"));
    }

    [Fact]
    public void HandbrakeSettings_mode_switch_goes_to_the_usb_adapter()
    {
        FSDevice handbrake = JalnerioMain.m_deviceUsbHandbrake;
        // The bootloader key is absent before the request and 1 after it, and the static handbrake
        // device object is replaced.
        Assert.Null(Stored(JalnerioSdkLibAdapter.FS_DEVICE_TYPE.HANDBRAKE, "bootloader"));
        fx.Handle("HandbrakeSettings", "{\"UpdationType\":1,\"MinorMax\":null}");
        Assert.Equal(1, Stored(JalnerioSdkLibAdapter.FS_DEVICE_TYPE.HANDBRAKE, "bootloader"));
        Assert.NotSame(handbrake, JalnerioMain.m_deviceUsbHandbrake);
    }

    [Fact]
    public void ShifterSettings_mode_switch_goes_to_the_shifter()
    {
        Assert.Null(Stored(JalnerioSdkLibAdapter.FS_DEVICE_TYPE.SHIFTER, "bootloader"));
        fx.Handle("ShifterSettings", "{\"UpdationType\":1}");
        Assert.Equal(1, Stored(JalnerioSdkLibAdapter.FS_DEVICE_TYPE.SHIFTER, "bootloader"));
    }

    [Fact]
    public void Changelog_is_read_and_published()
    {
        // where the firmware update check leaves the server's change log
        string folder = Environment.GetEnvironmentVariable("PUBLIC") + @"\Jalnerio\Firmware";
        // PUBLIC points at the fixture's scratch folder, so this file goes there. The version
        // string is a marker to look for in the published payload.
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "changelog.xml"), "<ChangeLog><Release version=\"9.8.7.6\" /></ChangeLog>");
        fx.Handle("Changelog", "GetChangelog");
        Assert.NotNull(fx.WaitFor("BackendPublisherChangeLogQueueName", p => p.Contains("9.8.7.6")));
    }
}
