/*
 * Defines number pairs that identify each supported game, and the settings record kept for one
 * game. The major number names a title or series and the minor number names an edition within it.
 * So the three F1 editions share major 4 and differ by minor 0, 1 and 2, while single-edition
 * games use minor 0. The values are static fields read from the struct without an instance.
 * GAME_CONFIG stores the same two numbers next to display, launch, executable and telemetry
 * settings.
 */
using System.Collections.Generic;

namespace GameControlService.Features.GameTelemetry
{
    public struct GAMEID
    {
        // Major and minor identifiers of each supported game.

        public static int MAJOR_ASSETTOCORSA = 0;
        public static int MINOR_ASSETTOCORSA = 0;

        public static int MAJOR_AUTOMOBILISTA = 1;
        public static int MINOR_AUTOMOBILISTA = 0;

        public static int MAJOR_DIRTRALLY = 2;
        public static int MINOR_DIRTRALLY = 0;

        public static int MAJOR_DIRT3 = 3;
        public static int MINOR_DIRT3 = 0;

        public static int MAJOR_F1 = 4;
        /// <summary>
        /// Only this major has more than one minor, one for each edition.
        /// </summary>
        public static int MINOR_F12014 = 0;
        public static int MINOR_F12015 = 1;
        public static int MINOR_F12016 = 2;

        public static int MAJOR_IRACING = 5;
        public static int MINOR_IRACING = 0;

        public static int MAJOR_NASCARHE = 6;
        public static int MINOR_NASCARHE = 0;

        public static int MAJOR_NCGW = 7;
        public static int MINOR_NCGW = 0;

        public static int MAJOR_PCARS = 8;
        public static int MINOR_PCARS = 0;

        public static int MAJOR_RACE07 = 9;
        public static int MINOR_RACE07 = 0;

        public static int MAJOR_RACEROOMEXP = 10;
        public static int MINOR_RACEROOMEXP = 0;

        public static int MAJOR_RFACTOR2 = 11;
        public static int MINOR_RFACTOR2 = 0;

        public static int MAJOR_WRC6 = 12;
        public static int MINOR_WRC6 = 0;

        public static int MAJOR_GRIDAUTOSPORT = 13;
        public static int MINOR_GRIDAUTOSPORT = 0;

        // Special game for custom game settings
        public static int MAJOR_GEIT = 99;
    }

    // ........................................................

    // Contains the configuration data for a single type of game.
    public class GAME_CONFIG
    {
        // Declare members.
        public int MajorId;
        public int MinorId;
        public bool IsHidden;
        public bool IsSupported;
        public bool IsFavorite;
        public string Title;
        public string ImageLogo;
        public string SteamLaunch;
        public string SteamId;
        public bool IsSteamInstalled;
        public string ExeLaunch;
        /// <summary>
        /// Both lists start out empty rather than null, so entries can be added right away. The
        /// string fields start out null.
        /// </summary>
        public List<string> ExeNameList = new();
        public bool IsExeLaunch;
        public List<string> TelemetryList = new();
        public bool IsCustomGame;
        public string IniPath;
        public string RecommendedSettingsLink;
        public string GameProfile;

    }

    // ........................................................
}
