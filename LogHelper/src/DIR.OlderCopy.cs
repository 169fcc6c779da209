/*
 * Supplies the folder paths and relative folder names the program uses for settings, logs, images
 * and game integrations. The static fields are built once, when the struct is first touched, from
 * the PUBLIC environment variable and the application base directory, so later changes to either
 * are not seen. The const names are relative pieces that must be joined to some base folder before
 * use.
 */
using System;

namespace LogHelper
{
    public struct DIR
    {
        /// <summary>
        /// BaseDirectory normally ends in a separator, which is why the folder name is appended
        /// without a backslash of its own.
        /// </summary>
        public static string INSTALLATIONXMLFOLDER = AppDomain.CurrentDomain.BaseDirectory + @"xml";
        /// <summary>
        /// If PUBLIC is not set, GetEnvironmentVariable returns null and string concatenation
        /// treats it as empty, leaving only the relative suffix; the same holds for every
        /// PUBLIC-based field here.
        /// </summary>
        public static string APPDATAXMLFOLDER = Environment.GetEnvironmentVariable("PUBLIC") + @"\Jalnerio\OneJalnerio\xml";
        /// <summary>
        /// LoggingService writes its daily log files here, and LOGGER.LogsCollect opens the same
        /// folder, though it builds the path separately from %PUBLIC%.
        /// </summary>
        public static string LOGFOLDER = Environment.GetEnvironmentVariable("PUBLIC") + @"\Jalnerio Logs";

        public static string DOCUMENTSFOLDER = Environment.GetEnvironmentVariable("PUBLIC");
        /// <summary>
        /// The update and settings folders share the Jalnerio root under PUBLIC; the settings folder
        /// sits beside the xml folder of APPDATAXMLFOLDER.
        /// </summary>
        public static string UPDATEFOLDER = Environment.GetEnvironmentVariable("PUBLIC") + @"\Jalnerio\Update";
        public static string APPDATASETTINGSFOLDER = Environment.GetEnvironmentVariable("PUBLIC") + @"\Jalnerio\OneJalnerio\settings";

        public const string IMAGEFOLDER = @"image";
        public const string STEAMAPPSFOLDER = "SteamApps";

        // Path to the Event Viewer Scraper Folder
        public const string EVENTSCRAPERFOLDER = @"tools\EventViewerScraper";

        // Dll Folder
        public const string DLLFOLDER = "dll";
        // Background image Folder
        public const string BACKGROUNDFOLDER = "background";

        public const string PLUGIN = "plugin";

        // Path for Device Images
        public const string WHEELBASEFOLDER = @"image\WheelDevice\Base\";
        public const string OLDWHEELBASEFOLDER = @"image\WheelDevice\Base\OldFrontView\";
        public const string WHEELRIMFOLDER = @"image\WheelDevice\Rim\";
        public const string WHEELPEDALFOLDER = @"image\WheelDevice\Pedal\";
        public const string WHEELSHIFTERFOLDER = @"image\WheelDevice\Shifter\";
        public const string WHEELHANDBRAKEFOLDER = @"image\WheelDevice\Handbrake\";

        // Path for Game Images
        public const string RECOMMENDEDPROFILES = @"recommendedProfiles\";

        /// <summary>
        /// Folder names that end in a backslash can take a file name appended directly, while the
        /// ones without it need a separator added first.
        /// </summary>
        public const string GAMEICONSFOLDER = @"image\GameIcons\";


        /// <summary>
        /// Paths beginning with My Games are relative to the folder that holds My Games, while the
        /// plugin folders are relative to a game's own installation.
        /// </summary>
        public struct GAMES
        {
            public const string ACSETTINGSFOLDER = @"Assetto Corsa\cfg";
            public const string ACCSETTINGSFOLDER = @"Assetto Corsa Competizione\Config";  // LEGACY V1
            public const string ACESETTINGSFOLDER = @"Assetto Corsa EVO\Config";
            public const string AUTOMOBILISTAPLUGINFOLDER = "plugins"; // The Plugin SubFolder in the Automobilista installation
            public const string AUTOMOBILISTAUSERDATAFOLDER = @"Automobilista\userdata";   //V2
            public const string AUTOMOBILISTASETTINGSFOLDER = @"settings"; // LEGACY V1
            public const string DIRTRALLYSETTINGSFOLDER = @"My Games\Dirt Rally\hardwaresettings";
            public const string DIRTRALLY2SETTINGSFOLDER = @"My Games\DiRT Rally 2.0\hardwaresettings";
            public const string F12014SETTINGSFOLDER = @"My Games\F1 2014\hardwaresettings"; // LEGACY V1
            public const string F12015SETTINGSFOLDER = @"My Games\F1 2015\hardwaresettings"; // LEGACY V1
            public const string F12016SETTINGSFOLDER = @"My Games\F1 2016\hardwaresettings"; // LEGACY V1
            public const string F12017SETTINGSFOLDER = @"My Games\F1 2017\hardwaresettings";
            public const string F12018SETTINGSFOLDER = @"My Games\F1 2018\hardwaresettings";
            public const string F12019SETTINGSFOLDER = @"My Games\F1 2019\hardwaresettings";
            public const string F12020SETTINGSFOLDER = @"My Games\F1 2020\hardwaresettings";
            public const string F12021SETTINGSFOLDER = @"My Games\F1 2021\hardwaresettings";
            public const string F12022SETTINGSFOLDER = @"My Games\F1 22\hardwaresettings";
            public const string F12023SETTINGSFOLDER = @"My Games\F1 23\hardwaresettings";
            public const string F12024SETTINGSFOLDER = @"My Games\F1 24\hardwaresettings";
            public const string F12024BETASETTINGSFOLDER = @"My Games\F1 24 Beta\hardwaresettings";   // LEGACY V1 Beta
            public const string F12025SETTINGSFOLDER = @"My Games\F1 25\hardwaresettings";
            public const string F12025BETASETTINGSFOLDER = @"My Games\F1 25 Beta\hardwaresettings";
            public const string RRRESETTINGSFOLDER = @"My Games\SimBin\RaceRoom Racing Experience\UserData\ControlSet";
            public const string RFACTORPLUGINFOLDER = "plugins"; // The plugin subfolder in the rFactor 1 installation
            public const string RFACTOR2PLUGINFOLDER = @"Bin32\plugins"; // The plugin subfolder in the rFactor 2 installation
            public const string RFACTOR2PLUGIN64FOLDER = @"Bin64\plugins"; // The plugin subfolder in the rFactor 2 installation
            public const string GRID2019SETTINGSFOLDER = @"My Games\GRID (2019)\hardwaresettings"; // LEGACY V1
            public const string WRCGENERATIONSSETTINGSFOLDER = @"My Games\WRCG";
            public const string WRC23SETTINGSFOLDER = @"My Games\WRC\telemetry";
            /// <summary>
            /// Unlike the other plugin folders, this value begins with a backslash; Path.Combine
            /// treats such a second argument as rooted and returns it alone.
            /// </summary>
            public const string LMUPLUGINFOLDER = @"\plugins";
            public const string GRIDSETTINGSFOLDER = @"My Games\GRID Autosport\hardwaresettings";  //V2
        }
    }
}
