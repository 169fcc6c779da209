/*
 * Turns facts the caller has already read, such as install state, display names, dependent IDs and
 * exit statuses, into installer decisions, command lines and user messages, and keeps two per-user
 * registry markers. StaleDependentsCleaner feeds StaleDependents its registry reads and runs the
 * RegDeleteArguments output through reg.exe. RegistryHelper keeps an update flag under one HKCU
 * key, written by SetUpdateRegistryEntry, read by ReadUpdateRegistryEntry and deleted with the key
 * by RemoveUpdateRegistryEntry, plus a RunOnce value set by AddStartupEntry and cleared by
 * RemoveStartupEntry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace WixSharp.Helpers
{
    /// <summary>
    /// Pure decision logic used by the installer's custom actions, free of MSI session,
    /// UI and registry access.
    /// </summary>
    public static class InstallerDecisions
    {
        /// <summary>
        /// ProductCode of the AppMsi.
        /// </summary>
        public const string AppMsiProductCode = "{F6A28FA9-93DF-4507-B327-3BCDA7660D00}";

        /// <summary>
        /// HRESULT_FROM_WIN32(ERROR_FAIL_NOACTION_REBOOT): the install cannot start until
        /// Windows is restarted.
        /// </summary>
        public const int ErrorFailNoActionReboot = -2147024546;

        /// <summary>
        /// UAC elevation declined. Equals HRESULT_FROM_WIN32(ERROR_INSTALL_USEREXIT).
        /// </summary>
        public const int ErrorInstallUserExit = -2147023294;

        /// <summary>
        /// Interrupted. Equals HRESULT_FROM_WIN32(ERROR_CANCELLED).
        /// </summary>
        public const int ErrorCancelled = -2147023673;

        /// <summary>
        /// DisplayName prefix shared by the application's bundle registrations.
        /// </summary>
        public const string BundleName = "JalnerioApp";

        /// <summary>
        /// Whether the AppMsi is installed although no installed entry starts with any of
        /// the given application display names.
        /// </summary>
        public static bool IsOrphanedAppMsi(bool isAppMsiInstalled,
                                            IEnumerable<string> installedDisplayNames,
                                            params string[] appDisplayNames)
        {
            // An AppMsi that is not installed is never orphaned, whatever the names say.
            if (!isAppMsiInstalled)
                return false;

            // A null name list counts as empty and null entries are skipped, so an installed
            // AppMsi with no names is orphaned. Prefixes compare case-insensitively, e.g. app name
            // "MyApp" with entry "MYAPP Suite 2" means not orphaned. With no appDisplayNames
            // given, nothing can match and every installed AppMsi counts as orphaned.
            return !(installedDisplayNames ?? Enumerable.Empty<string>())
                       .Any(name => name != null &&
                                    appDisplayNames.Any(app => name.StartsWith(app,
                                        StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// Uninstall command line for an AppMsi whose bundle dependency was removed.
        /// IGNOREDEPENDENCIES lifts the dependents protection.
        /// </summary>
        public static string OrphanedMsiUninstallCommand(string productCode, string logPath)
            => $@"msiexec /x {productCode} IGNOREDEPENDENCIES=ALL /passive /l*v ""{logPath}""";

        /// <summary>
        /// Bundle IDs among the AppMsi's dependents that are not registered Add/Remove
        /// Programs entries and whose name carries the bundle name prefix.
        /// </summary>
        /// <param name="dependentNames">Dependent bundle ID → bundle name, from the Dependencies registration.</param>
        /// <param name="registeredBundleIds">Registered Add/Remove Programs keys.</param>
        public static IReadOnlyList<string> StaleDependents(IDictionary<string, string> dependentNames,
                                                            IEnumerable<string> registeredBundleIds)
        {
            // Case-insensitive because registry key names are, so the same GUID in upper or lower
            // case counts as one bundle; a null list means nothing is registered.
            var registered = new HashSet<string>(registeredBundleIds ?? Enumerable.Empty<string>(),
                                                 StringComparer.OrdinalIgnoreCase);

            // A dependent is stale only when all three hold: its key is a braced GUID, no
            // Add/Remove Programs entry uses that ID, and its provider name starts with
            // BundleName. E.g. a dependent named with the BundleName prefix but whose ID is still
            // listed under Uninstall is kept, and one with a null name is never returned.
            return (dependentNames ?? new Dictionary<string, string>())
                   .Where(d => IsBundleId(d.Key) && !registered.Contains(d.Key) && IsJalnerioBundleName(d.Value))
                   .Select(d => d.Key)
                   .ToList();
        }

        /// <summary>
        /// Arguments for reg.exe deleting one key of the Dependencies registration, with the
        /// registry view (32/64) the key was found in.
        /// </summary>
        public static string RegDeleteArguments(string keyPath, bool registry64)
            => $@"delete ""HKLM\{keyPath}"" /f /reg:{(registry64 ? "64" : "32")}";

        private static bool IsJalnerioBundleName(string name)
            => name != null && name.StartsWith(BundleName, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// 38 characters is a 36-character GUID plus braces; the length and brace checks reject the
        /// unbraced and other forms Guid.TryParse alone would accept.
        /// </summary>
        private static bool IsBundleId(string id)
            => id != null && id.Length == 38 && id[0] == '{' && id[id.Length - 1] == '}' &&
               Guid.TryParse(id, out _);

        /// <summary>
        /// Failure message with specific advice for a pending restart or a cancelled
        /// elevation; otherwise falls back to the supplied advice.
        /// </summary>
        public static string ApplyFailureMessage(string action, int status, string defaultAdvice)
        {
            string advice;
            // A pending restart and a cancelled or declined elevation get their own advice; every
            // other status appends defaultAdvice after the cancelled line, and a null
            // defaultAdvice leaves just the blank line.
            if (status == ErrorFailNoActionReboot)
                advice = $"{action} of the JALNERIO Application could not start: Windows has to be " +
                         "restarted first to finish a previous JALNERIO installation.\n\n" +
                         "Kindly restart the PC (Restart, not Shut down) and try again.";
            else if (status == ErrorInstallUserExit || status == ErrorCancelled)
                advice = $"{action} of the JALNERIO Application is cancelled: it was cancelled or " +
                         "administrator rights were not granted.\n\n" +
                         "Kindly run it again and confirm the Windows security prompt.";
            else
                advice = $"{action} of the JALNERIO Application is cancelled.\n\n{defaultAdvice}";

            // X8 prints the int's two's-complement bits, so ErrorFailNoActionReboot shows as
            // "Error code: 0x8007015E".
            return advice + $"\n\nError code: 0x{status:X8}";
         }
    }

    /// <summary>
    /// Every method here except RemoveUpdateRegistryEntry catches its own exceptions and only
    /// reports them.
    /// </summary>
    internal static class RegistryHelper
    {
        const string RegistryKeyPath = @"Software\Welmenia\OneJalnerio";

        public static void SetUpdateRegistryEntry()
        {
            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(RegistryKeyPath))
                {
                    if (key != null)
                    {
                        // Stored as the string "True", which Convert.ToBoolean on the read side
                        // parses back.
                        key.SetValue("IsUpdateFlow", "True");
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error setting registry entry: " + ex.Message);
            }
        }

        public static bool ReadUpdateRegistryEntry()
        {
            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegistryKeyPath))
                {
                    if (key != null)
                    {
                        object value = key.GetValue("IsUpdateFlow");
                        // Convert.ToBoolean accepts "True" or "False" in any case and numeric
                        // values such as a DWORD 1; any other string throws FormatException, which
                        // the catch below turns into false.
                        return value != null && Convert.ToBoolean(value);
                    }
                    return false; // Registry key or value doesn't exist
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error reading registry entry: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Has no try/catch, so a missing permission or a failed delete reaches the caller.
        /// </summary>
        public static void RemoveUpdateRegistryEntry()
        {
            using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegistryKeyPath, true))
            {
                if (key != null)
                {
                    if (key.GetValue("IsUpdateFlow") != null)
                    {
                        key.DeleteValue("IsUpdateFlow");
                    }

                    // Delete the key once no values are left
                    if (key.ValueCount == 0)
                    {
                        // Reached only when no values remain, so a key still holding other values
                        // is kept; DeleteSubKey throws if the key has subkeys.
                        Microsoft.Win32.Registry.CurrentUser.DeleteSubKey(RegistryKeyPath);
                    }
                }
            }
        }
        public static void AddStartupEntry()
        {
            try
            {

                // Windows runs each RunOnce value once at the user's next logon and deletes it
                // afterwards.
                string strkey = "Software\\Microsoft\\Windows\\CurrentVersion\\RunOnce";

                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(strkey, true))
                {
                    if (key != null)
                    {
                        string exeFilePath = "C:\\Users\\Public\\Jalnerio\\Installer\\JalnerioAppInstaller.exe";

                        key.SetValue("JalnerioExePath", exeFilePath ?? "");

                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are shown to the user in a WPF message box and not rethrown.
                System.Windows.MessageBox.Show("Failed to add installer to startup: " + ex.Message, "Error");

            }
        }

        public static void RemoveStartupEntry()
        {
            try
            {
                string strkey = "Software\\Microsoft\\Windows\\CurrentVersion\\RunOnce";

                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(strkey, true))
                {
                    if (key != null)
                    {
                        // false makes a missing value no error, so removing twice is harmless.
                        key.DeleteValue("JalnerioExePath", false);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Failed to remove installer from startup: " + ex.Message, "Error");
            }
        }
    }
}
