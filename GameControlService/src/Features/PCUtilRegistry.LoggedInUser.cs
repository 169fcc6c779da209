/*
 * The other half of PCUtilRegistry: the name of the user logged in at the console, which the
 * service (running as LocalSystem) needs to find that user's registry hive.
 */
using System;
using System.Linq;
using System.Management;

namespace GameControlService.Features
{
    public static partial class PCUtilRegistry
    {
        /// <summary>
        /// "DOMAIN\user" of the interactive session as WMI reports it, or null when there is none
        /// or WMI cannot be asked (on a machine without WMI the lookup throws and null comes back).
        /// </summary>
        static string GetLoggedInUsername()
        {
            try
            {
                using ManagementObjectSearcher Searcher = new ManagementObjectSearcher("SELECT UserName FROM Win32_ComputerSystem");
                using ManagementObjectCollection Results = Searcher.Get();
                return Results.Cast<ManagementBaseObject>().Select(Item => Item["UserName"] as string).FirstOrDefault(Name => !string.IsNullOrEmpty(Name));
            }
            catch (Exception Ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCUtilRegistry::GetLoggedInUsername | " + Ex.Message);
                return null;
            }
        }
    }
}
