/*
 * Finds the DisplayVersion of the first HKLM uninstall entry whose DisplayName contains an
 * application name, and tells whether a version string is newer than it. GetInstalledVersion
 * searches the first path of its list through GetVersionFromRegistry and falls back to the last;
 * IsNewerVersionAvailable compares such a result with a candidate.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using System.Collections.Generic;

namespace WixSharp.Helpers
{
    public static class VersionChecker
    {
        /// <summary>
        /// Retrieves the installed version of the specified application from the registry,
        /// checking the first of the given uninstall key paths and then the last.
        /// </summary>
        public static string GetInstalledVersion(string appName, List<string> keys)
        {
            // keys must hold at least one path, since First throws on an empty list; paths between
            // the first and last are never searched.
            var installedVersion = GetVersionFromRegistry(keys.First(), appName);

            if (installedVersion == null)
                installedVersion = GetVersionFromRegistry(keys.Last(), appName);

            return installedVersion;
        }

        /// <summary>
        /// Helper function to query a specified registry path for the version of the installed application.
        /// </summary>
        private static string GetVersionFromRegistry(string registryKeyPath, string appName)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(registryKeyPath))
            {
                if (key != null)
                {
                    foreach (string subKeyName in key.GetSubKeyNames())
                    {
                        using (RegistryKey subKey = key.OpenSubKey(subKeyName))
                        {
                            // Convert.ToString turns a missing value into "", so an entry without
                            // DisplayName matches only an empty appName, and an empty appName
                            // matches the first subkey enumerated.
                            string displayName = Convert.ToString(subKey.GetValue("DisplayName"));
                            if (displayName != null && displayName.ToLower().Contains(appName.ToLower()))
                            {
                                // A match without DisplayVersion returns "" rather than null, so
                                // GetInstalledVersion does not try the last path.
                                return Convert.ToString(subKey.GetValue("DisplayVersion"));
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Compares the online version with the installed version to determine if a new version is available.
        /// </summary>
        public static bool IsNewerVersionAvailable(string installedVersion, string newVersion)
        {
            if (string.IsNullOrEmpty(installedVersion) || string.IsNullOrEmpty(newVersion))
            {
                return false;
            }

            try
            {
                // Version compares part by part as numbers: "1.10" is newer than "1.9", and
                // "1.2.0" is newer than "1.2" because a missing part counts as lower; a part such
                // as "2a", a single part such as "8" or a negative or too large part throws and
                // gives false.
                Version installed = new Version(installedVersion);
                Version newVersionAvailable = new Version(newVersion);

                return newVersionAvailable > installed; // Returns true if new version is greater
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is OverflowException)
            {
                return false;
            }
        }
    }
}
