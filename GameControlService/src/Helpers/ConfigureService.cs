/*
 * Registers and runs the process as a Windows service through Topshelf. HostFactory.Run builds a
 * GameControlService, calls StartService on start and StopService on stop, and blocks until the
 * host exits. Unhandled exceptions inside the host are logged through OnException. An exception
 * that escapes HostFactory.Run itself is caught and logged here.
 */
using System;
using Topshelf;
using Topshelf.Runtime;

namespace GameControlService.Helpers
{
    static class ConfigureService
    {
        static string serviceName = "GameControlService";
        static string serviceDescription = "Velorix Game Control Service";

        internal static void Configure()
        {
            try
            {
                HostFactory.Run(configure =>
                {
                    configure.SetServiceName(serviceName);
                    configure.SetDisplayName(serviceName);
                    configure.SetDescription(serviceDescription);

                    configure.Service<GameControlService>(service =>
                    {
                        service.ConstructUsing(s => new GameControlService());
                        service.WhenStarted(s => s.StartService());
                        service.WhenStopped(s => s.StopService());
                    });

                    configure.RunAsLocalSystem();

                    configure.OnException(ex => LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "GameControlService : Unhandled exception occurred " + ex.Message + ex.InnerException + ex.StackTrace));

                    // Recovery restarts the service after a one-minute delay, only when it stopped
                    // by crashing, and the failure count resets after one day.
                    configure.EnableServiceRecovery(rc =>
                    {
                        rc.RestartService(1);
                        rc.OnCrashOnly();
                        rc.SetResetPeriod(1);
                    });
                }
                );
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "GameControlService : Service terminated unexpectedly " + ex.Message + ex.InnerException);
            }
        }
    }
}
