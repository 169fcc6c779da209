/*
 * Builds and runs the Topshelf host for DriverControlService. It sets the service name and
 * description, maps the start, stop and session-change callbacks onto the instance, runs as
 * LocalSystem, logs unhandled exceptions and sets up crash recovery. HostFactory.Run blocks until
 * the host exits.
 */
using System;
using Topshelf;
using LogHelper;
using DalviDex;

namespace DriverControlService.Helpers
{
    internal static class ConfigureService
    {
        static string serviceName = "LandaDex";
        //Version number
        static string serviceDescription = $"Jalnerio Driver Control Service - {Settings.AppVersion}";
        internal static void Configure()
        {
            try
            {
                 HostFactory.Run(configure =>
                {
                    configure.SetServiceName(serviceName);
                    configure.SetDisplayName(serviceName);
                    configure.SetDescription(serviceDescription);
                    // Without this call the host does not deliver the session-change callback used
                    // to reconnect after an unlock.
                    configure.EnableSessionChanged();
                    
                    configure.Service<DriverControlService>(service =>
                    {
                        service.ConstructUsing(s => new DriverControlService());
                        service.WhenStarted(s => s.StartService());
                        service.WhenStopped(s =>
                        {
                            s.StopService();
                        });
                        service.WhenSessionChanged((s, hc, chg) => s.SessionChangeService(chg));
                    });

                    configure.RunAsLocalSystem();
                    configure.OnException((ex) =>
                    {
                        LogHelper.LogHelper.Instance.LogAsync("DriverControlService : Unhandled exception occurred " + ex.Message, true);
                        if (ex.InnerException != null)
                        {
                            LogHelper.LogHelper.Instance.LogAsync("DriverControlService : Inner Exception: " + ex.InnerException, true);
                        }
                        LogHelper.LogHelper.Instance.LogAsync("DriverControlService : StackTrace: " + ex.StackTrace, true);
                    });

                    // The first and second crash within one day each restart the service after
                    // five seconds. The failure count resets after a day, and a normal stop starts
                    // no recovery.
                    configure.EnableServiceRecovery(rc =>
                    {
                        rc.RestartService(TimeSpan.FromSeconds(5));
                        rc.RestartService(TimeSpan.FromSeconds(5));
                        rc.OnCrashOnly();
                        rc.SetResetPeriod(days: 1);
                    });
                });
            }
            catch (Exception exp)
            {
                LogHelper.LogHelper.Instance.LogAsync("DriverControlService : Service terminated unexpectedly " + exp.Message + exp.InnerException, true);
            }
        }
    }
}
