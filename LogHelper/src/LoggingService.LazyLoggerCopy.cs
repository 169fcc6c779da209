/*
 * Sets up NLog to write every log level to a dated file in DIR.LOGFOLDER and exposes it as a
 * Microsoft.Extensions.Logging ILogger. InitializeNLog must run once before GetLogger, which
 * returns null until then. Each ConfigureLogging call replaces NLog's global configuration and
 * builds a new service provider.
 */
using System;
using System.IO;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;


using NLog;
using NLog.Extensions.Logging;
using NLog.Config;
using NLog.Targets;

namespace LogHelper
{
    public class LoggingService
    {
        private static readonly Lazy<ILogger> _loggerInstance = new(() =>
        {
            var serviceProvider = ConfigureLogging();
            return serviceProvider.GetService<ILogger<LoggingService>>()!;
        });
        private static ILogger _serviceProvider = null!;

        /// <summary>
        /// Initialize NLog Logging with congiuration
        /// </summary>
        public static void InitializeNLog()
        {
            // The provider built here is not kept; only the logger taken from it is stored.
            _serviceProvider = ConfigureLogging().GetService<ILogger<LoggingService>>()!;
        }

        /// <summary>
        /// Get NLog service instance
        /// </summary>
        public static ILogger GetLogger()
        {
            return _serviceProvider;
        }

        /// <summary>
        /// Configures logging using Microsoft DI.
        /// </summary>
        public static ServiceProvider ConfigureLogging()
        {
            // Define NLog configuration
            var config = new LoggingConfiguration();

            // Define file target
            var logfile = new FileTarget("fileTarget")
            {
                FileName = Path.Combine(DIR.LOGFOLDER, "OneJalnerioLog-${shortdate}.log"), // File path for logs
                ArchiveFileName = Path.Combine(DIR.LOGFOLDER, "OneJalnerioLog-${shortdate}_{#}.log"), // Archive logs by date
                ArchiveNumbering = ArchiveNumberingMode.Sequence,
                ArchiveEvery = FileArchivePeriod.Day,
                ArchiveAboveSize = 100 * 1024 * 1024, // Archive logs above 100MB

                Layout = "${longdate}|${level:uppercase=true}|${message} ${exception:format=toString,StackTrace}",


                ConcurrentWrites = true, // File access safety
                KeepFileOpen = false // Ensures logs are properly flushed
            };

            // Add file target to configuration
            config.AddTarget(logfile);
            // With no level bounds, this rule sends Trace through Fatal to the file. A day's file
            // is archived when it passes 100 MB (104,857,600 bytes) or when the day changes, with
            // a sequence number in place of {#}.
            config.AddRuleForAllLevels(logfile); // Apply logging configuration

            // Set NLog as the logging provider
            LogManager.Configuration = config;

            // Setup Microsoft.Extensions.Logging
            var services = new ServiceCollection();
            // AddNLog reads from LogManager, so the configuration must be assigned above before
            // loggers from this provider write anything.
            services.AddLogging(builder => builder.AddNLog());

            return services.BuildServiceProvider();
        }
    }
}
