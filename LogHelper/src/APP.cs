/*
 * Holds the application name, minimum driver and firmware limits, and version strings. APP_VERSION
 * is read once from GetVersion, when the struct is first used.
 */
using System;

namespace LogHelper
{
    public struct APP
    {
        public const string APP_NAME = "OneJalnerio";
        public const int MIN_DRIVER_VERSION = 453;
        public const string MIN_DRIVER_VERSION_MSI = "8.46.3";
        public const short MAX_ROTATION_STARTING_FW664 = 2530;
        public const int MIN_FIRMWARE_VERSION_2520_ROTATION = 664;
        public static String VERSIONAPPENDIX = " Bentley FLag LED Test";
        public static String APP_VERSION = PCUtilDirectoriesAndFiles.GetVersion();
    }
}
