/*
 * Each action as the apps send it, through MessageHandlerResolver and the registered handlers, with the
 * real JalnerioMain on the device stand-in: what reaches the device and what the service publishes.
 */
using DalviDex;
using LogHelper;

namespace DriverControlService.Tests;

[Collection("service")]
public class ActionTests
{
    private readonly ServiceFixture fx;

    public ActionTests(ServiceFixture fx)
    {
        this.fx = fx;
        fx.Clear();
    }

    private static FSDeviceSdk Sdk => JalnerioMain.m_deviceWheelBase.Sdk;

    private static string Tuning(int sen, int ffb) =>
        "{\"SEN\":" + sen + ",\"FFB\":" + ffb + ",\"SHO\":100,\"BLI\":0,\"FFS\":1,\"DEA\":0,\"DRI\":0,\"FOR\":100,\"SPR\":100," +
        "\"DPR\":100,\"NDP\":0,\"NFR\":0,\"BRF\":50,\"BRG\":0,\"FEI\":100,\"MPS\":0,\"ACP\":0,\"INT\":0,\"NIN\":0,\"FUL\":0}";

    [Fact]
    public void TuningSettings_written_to_the_base_and_published_back()
    {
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
        fx.Handle("TuningIndexChanged", "{\"UserSetupIndex\":1,\"SimplifiedMode\":0}");
    }

    [Fact]
    public void TuningMenuRefresh_republishes_the_tuning_menu()
    {
        fx.Handle("TuningMenuRefresh", "REFRESH");
        Assert.NotNull(fx.WaitFor("BackendPublisherTuningsSettingsQueueName"));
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
        fx.Handle("PedalsSettings", "{\"PedalsTuningSettings\":[{\"PropertyName\":\"BRG\",\"PropertyValue\":30}]}");
        Assert.Equal(30, Sdk.WheelTuningMenu.BRG);
        Assert.Equal(30, JalnerioMain.jalnerioDeviceModel.PedalsTuningSetting.BRG);
    }

    [Fact]
    public void LogLevelSettings_are_applied_and_saved_in_the_config()
    {
        fx.Handle("LogLevelSettings", "{\"Info\":true,\"ITM\":true,\"Message\":true}");
        Assert.True(LogHelper.LogHelper.Instance.LogSettings.ITM);
        Assert.True(SetLogCategory.Message);
        Assert.Contains("\"ITM\":true", MqttPublisher.ConfigurationFileManager.GetConfigValue("LogSettings"));
    }

    [Fact]
    public void ForceFeedbackSettings_pure_force_switches_the_base_effect()
    {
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
        Assert.True(Sdk.IsWheelBaseModeSwitchable);
        fx.Handle("WheelBaseMode", "{\"Mode\":\"PCComp\"}");
        Assert.Contains("FSDeviceSdk::WheelBaseModeSet mode", fx.LogText());
        fx.Handle("WheelBaseMode", "{\"Mode\":\"Console\"}");
        Assert.Contains("WheelBaseModeSet ignored: unknown mode Console", fx.LogText());
    }

    [Fact]
    public void HandbrakeSettings_mode_switch_goes_to_the_usb_adapter()
    {
        fx.Handle("HandbrakeSettings", "{\"UpdationType\":1,\"MinorMax\":null}");
        Assert.Contains("ChangeModeOfUSBAdapter", fx.LogText());
        Assert.Contains("PrivateDeviceRemovalHandler DeviceUsbHandbrake", fx.LogText());
    }

    [Fact]
    public void PedalsUSBAdaptorSettings_mode_switch_goes_to_the_pedals()
    {
        fx.Handle("PedalsUSBAdaptorSettings", "{\"UpdationType\":1}");
        Assert.Contains("ChangeModeOfUSBAdapter PEDAL", fx.LogText());
        Assert.NotNull(fx.WaitFor("BackendPublisherPedalsChangeQueueName"));
    }

    [Fact]
    public void ShifterSettings_mode_switch_goes_to_the_shifter()
    {
        fx.Handle("ShifterSettings", "{\"UpdationType\":1}");
        Assert.Contains("ChangeModeOfUSBAdapter Shifter", fx.LogText());
    }

    [Fact]
    public void Changelog_is_read_and_published()
    {
        fx.Handle("Changelog", "GetChangelog");
        Assert.NotNull(fx.WaitFor("BackendPublisherChangeLogQueueName"));
    }
}
