/*
 * Maps message names to handler types. Each IMessageHandler implementation is registered in an
 * Autofac ContainerBuilder under a string key. The builder is returned unbuilt, so the caller must
 * call Build and then resolve a handler by name. A key absent from this list has no handler, and
 * keys must match exactly, including case.
 */
using Autofac;

namespace DriverControlService.HandlerFactory
{
    public class HandlerBuilder
    {
        /// <summary>
        /// Every type is registered with Autofac's default lifetime, so each named resolve creates
        /// a new handler instance rather than reusing one.
        /// </summary>
        public static ContainerBuilder BuildHandler()
        {
            var containerBuilder = new ContainerBuilder();
            // Tuning traffic is split across three keys (TuningSettings, TuningIndexChanged,
            // TuningMenuRefresh), each bound to its own handler type, so a sender must use the key
            // that matches the action.
            containerBuilder.RegisterType<BaseWheelTuningHandler>().Named<IMessageHandler>("TuningSettings");
            containerBuilder.RegisterType<BaseWheelTuningIndexChangeHandler>().Named<IMessageHandler>("TuningIndexChanged");
            containerBuilder.RegisterType<HandBrakeHandler>().Named<IMessageHandler>("HandbrakeSettings");
            containerBuilder.RegisterType<OneJalnerioFunctionTestsHandler>().Named<IMessageHandler>("OneJalnerioFunctionTests");
            containerBuilder.RegisterType<DeviceListHandler>().Named<IMessageHandler>("LoadDeviceList");
            containerBuilder.RegisterType<SteeringWheelHandler>().Named<IMessageHandler>("SteeringWheelSettings");
            containerBuilder.RegisterType<MouseEmulationHandler>().Named<IMessageHandler>("SteeringMouseSettings");
            containerBuilder.RegisterType<SetContextHandler>().Named<IMessageHandler>("SetPageContext");
            containerBuilder.RegisterType<PedalsHandler>().Named<IMessageHandler>("PedalsSettings");
            containerBuilder.RegisterType<PedalsCurveHandler>().Named<IMessageHandler>("PedalsCurveSettings");
            containerBuilder.RegisterType<PedalsUSBAdaptorHandler>().Named<IMessageHandler>("PedalsUSBAdaptorSettings");
            containerBuilder.RegisterType<LogLevelSettingsHandler>().Named<IMessageHandler>("LogLevelSettings");
            containerBuilder.RegisterType<ShifterHandler>().Named<IMessageHandler>("ShifterSettings");
            containerBuilder.RegisterType<ForceFeedbackTestHandler>().Named<IMessageHandler>("ForceFeedbackSettings");
            containerBuilder.RegisterType<SoftwareUpdateHandler>().Named<IMessageHandler>("SoftwareUpdateActions");
            containerBuilder.RegisterType<FirmwareUpdateHandler>().Named<IMessageHandler>("FirmwareUpdateActions");
            containerBuilder.RegisterType<JalnerioAppStatusHandler>().Named<IMessageHandler>("JalnerioAppStatus");
            containerBuilder.RegisterType<ChangeLogHandler>().Named<IMessageHandler>("Changelog");
            containerBuilder.RegisterType<BaseWheelTuningMenuRefreshHandler>().Named<IMessageHandler>("TuningMenuRefresh");
            containerBuilder.RegisterType<WheelBaseModeHandler>().Named<IMessageHandler>("WheelBaseMode");
            containerBuilder.RegisterType<HudLayoutsHandler>().Named<IMessageHandler>("HudLayouts");
            // Returning the builder rather than a built container lets the caller add more
            // registrations before calling Build.
            return containerBuilder;
        }
    }
}
