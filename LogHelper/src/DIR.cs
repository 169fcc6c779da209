/*
 * Names the folders the service reads and writes. The constants are relative paths with no drive
 * or root, and several end in a separator so a file name can be appended directly. The static
 * fields are absolute paths, built once when the type is first used, from the application base
 * folder or the PUBLIC environment variable. Changing PUBLIC after that first use has no effect on
 * them.
 */
using System;

namespace LogHelper
{
    public struct DIR
    {
        public const string IMAGEFOLDER = "image";
        public const string STEAMAPPSFOLDER = "SteamApps";
        public const string EVENTSCRAPERFOLDER = "tools\\EventViewerScraper";
        public const string DLLFOLDER = "dll";
        public const string BACKGROUNDFOLDER = "background";
        public const string PLUGIN = "plugin";
        public const string WHEELBASEFOLDER = "image\\WheelDevice\\Base\\";
        public const string OLDWHEELBASEFOLDER = "image\\WheelDevice\\Base\\OldFrontView\\";
        public const string WHEELRIMFOLDER = "image\\WheelDevice\\Rim\\";
        public const string WHEELPEDALFOLDER = "image\\WheelDevice\\Pedal\\";
        public const string WHEELSHIFTERFOLDER = "image\\WheelDevice\\Shifter\\";
        public const string WHEELHANDBRAKEFOLDER = "image\\WheelDevice\\Handbrake\\";
        public const string RECOMMENDEDPROFILES = "recommendedProfiles\\";
        public const string GAMEICONSFOLDER = "image\\GameIcons\\";
        /// <summary>
        /// BaseDirectory normally ends with a separator, which is why xml is appended with no
        /// separator of its own; an install under C:\App\ gives C:\App\xml.
        /// </summary>
        public static string INSTALLATIONXMLFOLDER = AppDomain.CurrentDomain.BaseDirectory + @"xml";
        /// <summary>
        /// GetEnvironmentVariable returns null when PUBLIC is not set, and string concatenation
        /// treats null as empty. Every PUBLIC-based path here then starts with a bare backslash and
        /// resolves from the current drive's root.
        /// </summary>
        public static string APPDATAXMLFOLDER = Environment.GetEnvironmentVariable("PUBLIC") + @"\Jalnerio\OneJalnerio\xml";
        /// <summary>
        /// This folder sits inside LOGFOLDER, so deleting LOGFOLDER recursively removes this folder
        /// too.
        /// </summary>
        public static string COMPRESSEDFOLDER = Environment.GetEnvironmentVariable("PUBLIC") + @"\Jalnerio Logs\Compressed";
        public static string LOGFOLDER = Environment.GetEnvironmentVariable("PUBLIC") + @"\Jalnerio Logs";
        /// <summary>
        /// Unlike the other PUBLIC-based fields, this is the PUBLIC folder itself, with no
        /// subfolder added.
        /// </summary>
        public static string DOCUMENTSFOLDER = Environment.GetEnvironmentVariable("PUBLIC");
        public static string UPDATEFOLDER = Environment.GetEnvironmentVariable("PUBLIC") + @"\Jalnerio\Update";
        public static string APPDATASETTINGSFOLDER = Environment.GetEnvironmentVariable("PUBLIC") + @"\Jalnerio\OneJalnerio\settings";
        /// <summary>
        /// Per-game folders, all relative, so each has to be joined to a base folder before use.
        /// Because they are nested, they are reached as DIR.GAMES, and reflection over DIR's own
        /// static fields does not return them.
        /// </summary>
        public struct GAMES
        {
            public const string ACSETTINGSFOLDER = @"Assetto Corsa\cfg";
            public const string ACCSETTINGSFOLDER = @"Assetto Corsa Competizione\Config";
            public const string ACESETTINGSFOLDER = @"Assetto Corsa EVO\Config";
            public const string ACRSETTINGSFOLDER = @"Assetto Corsa Rally\Config";
            /// <summary>
            /// Plugin folders such as this one are a single name, or Bin32 or Bin64 plus that name,
            /// so they resolve below whatever install folder they are joined to.
            /// </summary>
            public const string AUTOMOBILISTAPLUGINFOLDER = @"plugins";
            public const string AUTOMOBILISTAUSERDATAFOLDER = @"Automobilista\userdata";
            public const string AUTOMOBILISTASETTINGSFOLDER = @"settings";
            public const string DIRTRALLYSETTINGSFOLDER = @"My Games\Dirt Rally\hardwaresettings";
            public const string DIRTRALLY2SETTINGSFOLDER = @"My Games\DiRT Rally 2.0\hardwaresettings";
            public const string F12014SETTINGSFOLDER = @"My Games\F1 2014\hardwaresettings";
            public const string F12015SETTINGSFOLDER = @"My Games\F1 2015\hardwaresettings";
            public const string F12016SETTINGSFOLDER = @"My Games\F1 2016\hardwaresettings";
            public const string F12017SETTINGSFOLDER = @"My Games\F1 2017\hardwaresettings";
            public const string F12018SETTINGSFOLDER = @"My Games\F1 2018\hardwaresettings";
            public const string F12019SETTINGSFOLDER = @"My Games\F1 2019\hardwaresettings";
            public const string F12020SETTINGSFOLDER = @"My Games\F1 2020\hardwaresettings";
            public const string F12021SETTINGSFOLDER = @"My Games\F1 2021\hardwaresettings";
            public const string F12022SETTINGSFOLDER = @"My Games\F1 22\hardwaresettings";
            public const string F12023SETTINGSFOLDER = @"My Games\F1 23\hardwaresettings";
            public const string F12024SETTINGSFOLDER = @"My Games\F1 24\hardwaresettings";
            public const string F12024BETASETTINGSFOLDER = @"My Games\F1 24 Beta\hardwaresettings";
            public const string F12025SETTINGSFOLDER = @"My Games\F1 25\hardwaresettings";
            public const string F12025BETASETTINGSFOLDER = @"My Games\F1 25 Beta\hardwaresettings";
            public const string PMRESETTINGSFOLDER = @"My Games\ProjectMotorRacin\";
            public const string RRRESETTINGSFOLDER = @"My Games\SimBin\RaceRoom Racing Experience\UserData\ControlSet";
            public const string RFACTORPLUGINFOLDER = @"plugins";
            public const string RFACTOR2PLUGINFOLDER = @"Bin32\plugins";
            public const string RFACTOR2PLUGIN64FOLDER = @"Bin64\plugins";



            public const string GRID2019SETTINGSFOLDER = @"My Games\GRID (2019)\hardwaresettings";
            public const string WRCGENERATIONSSETTINGSFOLDER = @"My Games\WRCG";
            public const string WRC23SETTINGSFOLDER = @"My Games\WRC\telemetry";
            public const string LMUPLUGINFOLDER = @"\plugins";
            /// <summary>
            /// The protocol folder on the next line lies inside this mods folder, so creating the
            /// deeper one with Directory.CreateDirectory also creates this one.
            /// </summary>
            public const string BEAMNGLOCALMODSFOLDER = @"BeamNG\BeamNG.drive\current\mods";
            public const string BEAMNGLOCALMODSPROTOCOLFOLDER = @"BeamNG\BeamNG.drive\current\mods\unpacked\jalneriotelemetry\lua\vehicle\protocols";
            public const string BEAMNGLOCALSETTINGSFOLDER = @"BeamNG\BeamNG.drive\current\settings";
            public const string GRIDSETTINGSFOLDER = @"My Games\GRID Autosport\hardwaresettings";
        }
    }
}
