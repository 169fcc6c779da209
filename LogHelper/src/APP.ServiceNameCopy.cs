/*
 * Fixed service name plus the running assembly's version, prefixed with V.
 */
namespace LogHelper
{
    public struct APP
    {
        public const string APP_NAME = "JalnerioService";
        public static string APP_VERSION = PCUtilDirectoriesAndFiles.GetVersion();
    }
}
