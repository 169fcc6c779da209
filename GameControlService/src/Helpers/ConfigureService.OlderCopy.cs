/*
 * Registers and runs the Windows service through Topshelf. HostFactory.Run constructs a
 * GameControlService, calls StartService when the host starts and StopService when it stops, and
 * blocks until the host exits.
 */
using System;
using LogHelper;
using Topshelf;
using Topshelf.HostConfigurators;
using Topshelf.Runtime;
using Topshelf.ServiceConfigurators;

namespace GameControlService.Helpers
{
	internal static class ConfigureService
	{
		private static string serviceName = "GameControlService";

		private static string serviceDescription = "Jalnerio Game Control Service";

		internal static void Configure()
		{
			try
			{
				HostFactory.Run(delegate(HostConfigurator configure)
				{
					configure.SetServiceName(serviceName);
					configure.SetDisplayName(serviceName);
					configure.SetDescription(serviceDescription);
					configure.Service<GameControlService>(delegate(ServiceConfigurator<GameControlService> service)
					{
						service.ConstructUsing((HostSettings s) => new GameControlService());
						service.WhenStarted(delegate(GameControlService s)
						{
							s.StartService();
						});
						service.WhenStopped(delegate(GameControlService s)
						{
							s.StopService();
						});
					});
					// The service runs under the LocalSystem account.
					configure.RunAsLocalSystem();
					configure.OnException(delegate(Exception ex)
					{
						// Unhandled exceptions are logged with their message, inner exception and
						// stack trace.
						LOGGER.Trace(LOG_LEVEL.ERROR, "GameControlService : Unhandled exception occurred " + ex.Message + ex.InnerException?.ToString() + ex.StackTrace);
					});
					// After a crash the service restarts one minute later, and the failure count
					// resets after one day.
					configure.EnableServiceRecovery(delegate(ServiceRecoveryConfigurator rc)
					{
						rc.RestartService(1);
						rc.OnCrashOnly();
						rc.SetResetPeriod(1);
					});
				});
			}
			catch (Exception ex2)
			{
				// Catches anything thrown out of HostFactory.Run so the process ends with a log
				// line; the stack trace is not included here.
				LOGGER.Trace(LOG_LEVEL.ERROR, "GameControlService : Service terminated unexpectedly " + ex2.Message + ex2.InnerException?.ToString());
			}
		}
	}
}
