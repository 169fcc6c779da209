/*
 * Maps action names to message handler types in an Autofac ContainerBuilder, so that
 * MessageHandlerResolver can pick a handler by the Action field of an incoming message. Each
 * registration binds one concrete type to IMessageHandler under a string key, and senders must use
 * that key, not the class name. Several keys differ from their class names: "Refresh" selects
 * RefreshList, "LoadProfileSummary" selects ProfileSummaryHandler, "RevLEDWheel" selects
 * RevLEDHandler and "DisplayLED" selects DislayLEDAdaptor. The builder is returned unbuilt, so the
 * caller must call Build and pass the container, or a scope from it, to the resolver.
 */
namespace GameControlService.HandlerFactory
{
    using Autofac;

    /// <summary>
    /// Registers the message handlers by action name.
    /// </summary>
    public class HandlerBuilder
    {
        /// <summary>
        /// Returns a new builder on each call. The resolver takes FirstOrDefault of all handlers
        /// registered under a key, so a second registration under an existing key would leave the
        /// choice to that ordering; each of the 33 keys here appears once.
        /// </summary>
        public static ContainerBuilder BuildHandler()
        {
            ContainerBuilder builder = new();
            // RegisterType without a lifetime setting uses Autofac's default of a new instance per
            // resolve, so handler fields start fresh for every resolution.
            builder.RegisterType<RefreshList>().Named<IMessageHandler>("Refresh");
            builder.RegisterType<CustomGameHandler>().Named<IMessageHandler>("CustomGames");
            builder.RegisterType<ResetHandler>().Named<IMessageHandler>("Reset");
            builder.RegisterType<DynamicFFBHandler>().Named<IMessageHandler>("DynamicFFB");
            builder.RegisterType<DeviceListHandler>().Named<IMessageHandler>("DeviceList");
            // Keys mix spellings ("FavouriteChanged" here, "FavoriteProfile" below), so a sender
            // must copy each key exactly as written.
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
            builder.RegisterType<JalnerioAppStatusHandler>().Named<IMessageHandler>("JalnerioAppStatus");

            return builder;
        }
    }
}
