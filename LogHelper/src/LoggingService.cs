/*
 * Sets up NLog to write every level to a daily file under the log folder, routes
 * Microsoft.Extensions.Logging through NLog, and keeps one resolved logger for the rest of the
 * process. InitializeNLog must run first; until then GetLogger returns null, and LogHelper's
 * methods return without logging.
 */
using Microsoft.Extensions.Logging;
using NLog;
using NLog.Config;
using NLog.Extensions.Logging;
using NLog.Targets;
using Microsoft.Extensions.DependencyInjection;

namespace LogHelper
{
    public class LoggingService
    {
        static Microsoft.Extensions.Logging.ILogger _serviceProvider;
        public static void InitializeNLog()
        {
            _serviceProvider = ConfigureLogging().GetService<ILogger<LoggingService>>();
        }
        public static Microsoft.Extensions.Logging.ILogger GetLogger()
        {
            return _serviceProvider;
        }
        /// <summary>
        /// Replaces any earlier global NLog configuration. The file is named by the current date.
        /// At a new day, or once it passes 104857600 bytes (100 × 1024 × 1024, that is 100 MB), it
        /// is archived with a sequence number in place of {#}. KeepFileOpen false closes the file
        /// after each write.
        /// </summary>
        public static ServiceProvider ConfigureLogging()
        {

            // Configure NLog
            var config = new LoggingConfiguration();

            // Configure targets
            var fileTarget = new FileTarget("fileTarget")
            {
                FileName = System.IO.Path.Combine(DIR.LOGFOLDER, "OneJalnerioLog-${shortdate}.log"),
                ArchiveFileName = System.IO.Path.Combine(DIR.LOGFOLDER, "OneJalnerioLog-${shortdate}_{#}.log"), // Add {#} for multiple archives
                ArchiveNumbering = ArchiveNumberingMode.Sequence,           // Option: Sequence, Rolling, Date
                ArchiveEvery = FileArchivePeriod.Day,                      // Option: Day, Hour, Week, Month, Year
                ArchiveAboveSize = 104857600,                         // Option: 100mb in bytes
                Layout = "${longdate} | ${level:uppercase=true} | ${message} ${exception:format=toString,StackTrace}",
                ConcurrentWrites = true,
                KeepFileOpen = false,
            };

            // Add rules
            config.AddTarget(fileTarget);
            config.AddRuleForAllLevels(fileTarget);

            // Apply configuration
            LogManager.Configuration = config;

            // Build ServiceCollection
            var serviceCollection = new ServiceCollection();
            serviceCollection.AddLogging(builder =>
            {
                builder.AddNLog();
            });

            return serviceCollection.BuildServiceProvider();
        }
    }
}
