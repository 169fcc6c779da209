/*
 * Builds the Autofac registrations that tie each command's action name to the handler class that
 * processes it. MessageHandlerResolver later resolves a handler by that same name from a scope of
 * the built container. The string given to Named must therefore equal the Action the control app
 * sends exactly, including case. Every line uses Autofac's default per-dependency lifetime, so
 * each resolve creates a fresh handler object.
 */
using Autofac;

namespace GameControlService.HandlerFactory
{
    public class HandlerBuilder
    {
        /// <summary>
        /// Returns the builder without calling Build, so the caller can add registrations of its
        /// own first; each call starts a new, independent builder.
        /// </summary>
        public static ContainerBuilder BuildHandler()
        {
            var builder = new ContainerBuilder();
            // The name, not the class, is the routing key: DisplayLED, FavouriteChanged and
            // LoadProfileSummary differ from their class names, so renaming a class leaves routing
            // alone while editing a string changes it.
            builder.RegisterType<RefreshList>().Named<IMessageHandler>("Refresh");
            builder.RegisterType<CustomGameHandler>().Named<IMessageHandler>("CustomGames");
            builder.RegisterType<ResetHandler>().Named<IMessageHandler>("Reset");
            builder.RegisterType<DynamicFFBHandler>().Named<IMessageHandler>("DynamicFFB");
            builder.RegisterType<DeviceListHandler>().Named<IMessageHandler>("DeviceList");
            builder.RegisterType<FavouriteHandler>().Named<IMessageHandler>("FavouriteChanged");
            builder.RegisterType<VibrationHandler>().Named<IMessageHandler>("Vibration");
            builder.RegisterType<ITMHandler>().Named<IMessageHandler>("ITM");
            builder.RegisterType<LogLevelSettingsHandler>().Named<IMessageHandler>("LogLevelSettings");
            builder.RegisterType<GameFunctionTestsHandler>().Named<IMessageHandler>("GameFunctionCommands");
            builder.RegisterType<ProfileHandler>().Named<IMessageHandler>("Profile");
            builder.RegisterType<HardwareSupportHandler>().Named<IMessageHandler>("HardwareSupport");
            builder.RegisterType<AddRemoveCarHandler>().Named<IMessageHandler>("AddRemoveCar");
            builder.RegisterType<FavoriteProfileHandler>().Named<IMessageHandler>("FavoriteProfile");
            builder.RegisterType<SelectedGameHandler>().Named<IMessageHandler>("SelectedGame");
            builder.RegisterType<ImportProfileHandler>().Named<IMessageHandler>("ImportProfile");
            builder.RegisterType<ExportProfileHandler>().Named<IMessageHandler>("ExportProfile");
            builder.RegisterType<SaveLoadProfileHandler>().Named<IMessageHandler>("SaveLoadProfile");
            builder.RegisterType<RenameProfileHandler>().Named<IMessageHandler>("RenameProfile");
            builder.RegisterType<DeleteProfileHandler>().Named<IMessageHandler>("DeleteProfile");
            builder.RegisterType<NewProfileHandler>().Named<IMessageHandler>("NewProfile");
            builder.RegisterType<ProfileSummaryHandler>().Named<IMessageHandler>("LoadProfileSummary");
            builder.RegisterType<SteamEnvPathHandler>().Named<IMessageHandler>("SteamEnvPath");
            builder.RegisterType<ImportFanalabProfilesHandler>().Named<IMessageHandler>("ImportAllProfiles");
            builder.RegisterType<InstalledGamesHandler>().Named<IMessageHandler>("InstalledGames");
            builder.RegisterType<DislayLEDAdaptor>().Named<IMessageHandler>("DisplayLED");
            builder.RegisterType<DisplayLEDSyncHandler>().Named<IMessageHandler>("DisplayLEDSyncWithRevLED");
            builder.RegisterType<RevLEDHandler>().Named<IMessageHandler>("RevLEDWheel");
            builder.RegisterType<RevLEDBaseHandler>().Named<IMessageHandler>("RevLEDBase");
            builder.RegisterType<FlagLedHandler>().Named<IMessageHandler>("FlagLED");
            builder.RegisterType<ButtonLedHandler>().Named<IMessageHandler>("ButtonLED");
            builder.RegisterType<UnitsChangeHandler>().Named<IMessageHandler>("UnitsChanged");
            // Registering another type under a name already in use keeps both registrations, and
            // the resolver then runs only the first one it gets back.
            builder.RegisterType<JalnerioAppStatusHandler>().Named<IMessageHandler>("JalnerioAppStatus");
            builder.RegisterType<TelemetryDemoHandler>().Named<IMessageHandler>("TelemetryDemo");

            return builder;
        }
    }
}
