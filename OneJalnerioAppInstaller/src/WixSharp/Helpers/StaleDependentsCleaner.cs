/*
 * Scrubs an MSI product's Dependents registration in HKLM. Remove takes one snapshot of all
 * Add/Remove Programs keys, then, in the 64-bit and the 32-bit registry view, reads each dependent
 * ID with its provider DisplayName, lets InstallerDecisions.StaleDependents pick the stale ones
 * and deletes their keys. IDs refused for lack of access are collected with their view and passed
 * together to RemoveElevated, which deletes them with one elevated reg.exe run and rechecks each
 * key. Every exception stays inside Remove and ends up only in the optional log.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Security;
using Microsoft.Win32;

namespace WixSharp.Helpers
{
    /// <summary>
    /// Removes stale bundle dependencies of an AppMsi product: while they linger, the MSI
    /// engine treats the AppMsi as protected and an update may roll back.
    /// </summary>
    public static class StaleDependentsCleaner
    {
        const string UninstallPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        const string DependenciesPath = @"SOFTWARE\Classes\Installer\Dependencies";
        const string DisplayNameValue = "DisplayName";
        /// <summary>
        /// Raw Win32 code as carried by Win32Exception.NativeErrorCode, unlike the HRESULT form in
        /// InstallerDecisions.ErrorCancelled.
        /// </summary>
        const int ErrorCancelled = 1223; // Win32 ERROR_CANCELLED: elevation declined

        /// <param name="log">Optional trace of the decisions.</param>
        public static IReadOnlyList<string> Remove(string productCode, Action<string> log)
        {
            var removed = new List<string>();

            try
            {
                // Read once, so both views are compared against the same list of registered
                // bundles.
                var registered = RegisteredBundleIds();
                var productPath = $@"{DependenciesPath}\{productCode}\Dependents";
                // Each denied ID keeps the view it failed in, so the elevated reg.exe call targets
                // that same view.
                var denied = new List<KeyValuePair<RegistryView, string>>();

                // The entries may live in the 64-bit and the 32-bit view of HKLM; both need
                // separate passes. Deletion may throw without elevation: RemoveElevated
                // clears the leftovers in that case.
                foreach (var view in new[] { RegistryView.Registry64, RegistryView.Registry32 })
                {
                    using (var hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                    {
                        Dictionary<string, string> dependents;
                        using (var dependentsKey = hklm.OpenSubKey(productPath))
                        {
                            if (dependentsKey == null)
                                continue;

                            // The names are copied into a dictionary and the read-only key is
                            // closed before any deletion; each provider name comes from the key
                            // with the same ID under DependenciesPath.
                            dependents = dependentsKey.GetSubKeyNames()
                                .ToDictionary(id => id, id => ProviderName(hklm, id),
                                              StringComparer.OrdinalIgnoreCase);
                        }

                        foreach (var d in dependents)
                            log?.Invoke($"Dependent {d.Key} ({d.Value ?? "no name"}) of {productCode}, " +
                                        $"{(view == RegistryView.Registry64 ? "64" : "32")}-bit view");

                        foreach (var id in InstallerDecisions.StaleDependents(dependents, registered))
                        {
                            try
                            {
                                // Reopened writable per ID; if the Dependents key has vanished,
                                // key is null and nothing is deleted, and false means an already
                                // missing subkey raises no error.
                                using (var key = hklm.OpenSubKey(productPath, true))
                                    key?.DeleteSubKeyTree(id, false);

                                removed.Add(id);
                                log?.Invoke($"Removed stale dependent {id} of {productCode}");
                            }
                            catch (Exception ex) when (ex is UnauthorizedAccessException ||
                                                       ex is SecurityException)
                            {
                                // An ID already denied in one view is not added again, so it goes
                                // to RemoveElevated once, with the view it was first denied in.
                                if (!denied.Any(d => string.Equals(d.Value, id,
                                        StringComparison.OrdinalIgnoreCase)))
                                    denied.Add(new KeyValuePair<RegistryView, string>(view, id));
                            }
                        }
                    }
                }

                if (denied.Count > 0)
                    removed.AddRange(RemoveElevated(productPath, denied, productCode, log));
            }
            catch (Exception ex)
            {
                log?.Invoke($"Could not remove stale dependents of {productCode}: {ex.Message}");
            }

            // An ID removed in both views is returned once, compared without case.
            return removed.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>
        /// Names of the Add/Remove Programs registrations right now, in both HKLM registry
        /// views and in HKCU.
        /// </summary>
        static List<string> RegisteredBundleIds()
        {
            // Both HKLM views and HKCU are read; overlaps do no harm because StaleDependents turns
            // the list into a set.
            var ids = new List<string>();

            foreach (var view in new[] { RegistryView.Registry64, RegistryView.Registry32 })
            using (var hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
            using (var uninstall = hklm.OpenSubKey(UninstallPath))
            {
                if (uninstall != null)
                    ids.AddRange(uninstall.GetSubKeyNames());
            }

            using (var uninstall = Registry.CurrentUser.OpenSubKey(UninstallPath))
            {
                if (uninstall != null)
                    ids.AddRange(uninstall.GetSubKeyNames());
            }

            return ids;
        }

        /// <summary>
        /// Returns null when the provider key or its DisplayName is missing, not a string, or
        /// unreadable; a null name never passes the BundleName prefix check, so such dependents are
        /// kept.
        /// </summary>
        static string ProviderName(RegistryKey hklm, string id)
        {
            try
            {
                using (var provider = hklm.OpenSubKey($@"{DependenciesPath}\{id}"))
                    return provider?.GetValue(DisplayNameValue) as string;
            }
            catch { return null; }
        }

        /// <summary>
        /// Fallback when the keys cannot be deleted without elevation: one UAC prompt via
        /// cmd /c reg.exe for all denied keys in their registry views; declining the prompt
        /// leaves the install as before.
        /// </summary>
        static IEnumerable<string> RemoveElevated(string dependentsPath,
                                                  List<KeyValuePair<RegistryView, string>> denied,
                                                  string productCode,
                                                  Action<string> log)
        {
            // The dependent IDs are already validated GUIDs, so only the path, which carries
            // productCode, is checked: a quote would break the reg.exe quoting and a percent sign
            // would be expanded by cmd.
            if (dependentsPath == null || dependentsPath.IndexOfAny(new[] { '"', '%' }) >= 0)
            {
                log?.Invoke("Stale dependents path cannot be passed to cmd safely: " + dependentsPath);
                return new List<string>();
            }

            // E.g. denied IDs A in the 64-bit view and B in the 32-bit view give reg delete
            // "HKLM\…\Dependents\A" /f /reg:64 & reg delete "HKLM\…\Dependents\B" /f /reg:32, and
            // & runs the second even if the first fails.
            var commands = string.Join(" & ", denied.Select(d =>
                "reg " + InstallerDecisions.RegDeleteArguments(
                    dependentsPath + @"\" + d.Value, d.Key == RegistryView.Registry64)));

            log?.Invoke("Removing stale dependents elevated: " + commands);

            try
            {
                // /d skips cmd AutoRun commands and /c exits after the commands; the runas verb,
                // which needs UseShellExecute, brings one UAC prompt for the whole list.
                var psi = new ProcessStartInfo("cmd.exe", "/d /c " + commands);
                psi.UseShellExecute = true;
                psi.Verb = "runas";
                psi.WindowStyle = ProcessWindowStyle.Hidden;

                using (var process = Process.Start(psi))
                {
                    // Waiting lets the recheck below see the result; Process.Start can return
                    // null, leaving nothing to wait for.
                    process?.WaitForExit();
                    log?.Invoke("Elevated removal finished with exit code " + process?.ExitCode);
                }
            }
            catch (Win32Exception ex) when (ex.NativeErrorCode == ErrorCancelled)
            {
                log?.Invoke("Elevation for removing stale dependents was declined.");
            }
            catch (Exception ex)
            {
                log?.Invoke($"Elevated removal of stale dependents failed: {ex.Message}");
            }

            // Success is judged by rechecking each key in its own view, not by the exit code, so
            // after a declined prompt or failed command those IDs stay out of the result.
            var removed = new List<string>();
            foreach (var d in denied)
            using (var hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, d.Key))
            using (var key = hklm.OpenSubKey(dependentsPath + @"\" + d.Value))
            {
                if (key == null)
                {
                    removed.Add(d.Value);
                    log?.Invoke($"Removed stale dependent {d.Value} of {productCode} (elevated)");
                }
                else
                    log?.Invoke($"Stale dependent {d.Value} of {productCode} is still registered");
            }

            return removed;
        }
    }
}
