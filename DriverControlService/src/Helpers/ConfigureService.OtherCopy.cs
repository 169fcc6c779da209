/*
 * Sets up and runs the process as a Windows service through Topshelf, under a fixed service name
 * with a versioned description. The hosted DriverControlService instance receives start, stop and
 * session-change callbacks. Exceptions that Topshelf reports, and any exception escaping
 * HostFactory.Run itself, go to the log.
 */
using LogHelper;
using System;
using Topshelf;

namespace DriverControlService.Helpers
{
    /// <summary>
    /// Service Configure class
    /// </summary>
    internal static class ConfigureService
    {
        /// <summary>
        /// Service configuration
        /// </summary>
        private static string serviceName = "LandaDex";
        /// <summary>
        /// The version is read once, when this static class is first used.
        /// </summary>
        private static string serviceDescription = "Jalnerio Driver Control Service - " + DalviDex.Settings.AppVersion;

        /// <summary>
        /// Service Configure
        /// </summary>
        internal static void Configure()
        {
            try
            {
                // HostFactory.Run blocks until the host stops, so Configure returns only after the
                // service ends.
                HostFactory.Run(configure =>
                {
                    configure.SetServiceName(serviceName);
                    configure.SetDisplayName(serviceName);
                    configure.SetDescription(serviceDescription);
                    // Without EnableSessionChanged, the WhenSessionChanged callback below would
                    // never fire.
                    configure.EnableSessionChanged();            
                    configure.Service<DriverControlService>(service =>
                    {
                        service.ConstructUsing(s => new DriverControlService());
                        service.WhenStarted(s => s.StartService());
                        service.WhenStopped(s => s.StopService());
                        service.WhenSessionChanged((s, hc, chg) => s.SessionChangeService(chg));
                    });
                    // The service runs under the LocalSystem account.
                    configure.RunAsLocalSystem();
                    // Message, inner exception and stack trace are logged as three separate
                    // entries, and the inner-exception entry is written only when one exists.
                    configure.OnException((ex) =>
                    {
                        LogHelper.LogHelper.Instance.LogAsync("DriverControlService : Unhandled exception occurred " + ex.Message, true);
                        if (ex.InnerException != null)
                        {
                            LogHelper.LogHelper.Instance.LogAsync("DriverControlService : Inner Exception: " + ex.InnerException.ToString(), true);
                        }
                        LogHelper.LogHelper.Instance.LogAsync("DriverControlService : StackTrace: " + ex.StackTrace, true);
                    });
                    // The first and second failures each trigger a restart after 5 seconds.
                    configure.EnableServiceRecovery(rc =>  
                    {
                        rc.RestartService(TimeSpan.FromSeconds(5));
                        rc.RestartService(TimeSpan.FromSeconds(5));
                        // OnCrashOnly limits recovery to crashes, and the failure count resets
                        // after one day without failures.
                        rc.OnCrashOnly();
                        rc.SetResetPeriod(days: 1);
                    });
                });
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Instance.LogAsync("DriverControlService : Service terminated unexpectedly " + e.Message + e.InnerException?.ToString(), true);
            }
        }
    }
}
