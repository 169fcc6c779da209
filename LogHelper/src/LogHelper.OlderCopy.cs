/*
 * Provides one lazily created LogHelper whose LogAsync forwards messages to the ILogger from
 * LoggingService, so LoggingService.InitializeNLog must have run first. Static flags and the
 * LogCategory settings decide what gets written, and the instance itself only holds a condition
 * that reads EnableLogging.
 */
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Threading.Tasks;

namespace LogHelper
{
    public sealed class LogHelper
    {
        public static LogHelper Instance
        {
            get
            {
                // The lock makes the null check and the creation a single step, so concurrent
                // first callers all get the same instance.
                lock (padlock)
                {
                    // Singleton pattern to create a single instance of the LogHelper.
                    if (instance == null)
                    {
                        instance = new LogHelper(
                            check =>
                            {
                                // The argument is ignored and EnableLogging is read at each call,
                                // so changing it later changes what IsLoggingRequired returns.
                                return EnableLogging;
                            });
                    }

                    return instance;
                }
            }
        }

        // Singleton instance of LogHelper.
        private static LogHelper instance = null;

        /// <summary>
        /// LogAsync does not consult this flag; it only feeds IsLoggingRequired through the
        /// condition set up in Instance.
        /// </summary>
        public static bool EnableLogging = false;
        public static bool IsFromMobileClient = false;

        // Public property to set and get the telemetry context (what occured prior to the crash).
        public static string TelemetryContext { get; set; }

        // Instance of LogCategory to handle different log categories.
        public LogCategory LogSettings = new LogCategory();

        // File path for the log file.
        private string logFilePath = Environment.ExpandEnvironmentVariables("%PUBLIC%") + "\\\\JalnerioService\\\\OneJalnerioLog.txt";

        private string mobileClientlogFilePath = Environment.ExpandEnvironmentVariables("%PUBLIC%") + "\\\\JalnerioService\\\\OneJalnerioMobileClientLog.txt";

        // Singleton instance object used for locking.
        private static readonly object padlock = new object();

        // A function to check if the log message is allowed.
        private Func<bool, bool> loggingCondition;

        // Private constructor to prevent direct instantiation.
        private LogHelper(Func<bool, bool> loggingCondition)
        {
            // Set the logging rule.
            this.loggingCondition = loggingCondition;
        }

        /// <summary>
        /// Returns EnableLogging whatever check is; for example, it returns true for check false
        /// when EnableLogging is true.
        /// </summary>
        public bool IsLoggingRequired(bool check)
        {
            return (this.loggingCondition(check));
        }

        /// <summary>
        /// Logs a message asynchronously based on the specified parameters.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="isError"></param>
        /// <param name="allowLog"></param>
        /// <returns></returns>
        public async Task LogAsync(string message, bool isError = false, bool allowLog = true)
        {
            // When allowLog is false, nothing is written, errors included.
            if (allowLog)
            {
                // This is null until LoggingService.InitializeNLog has run, and in that case the
                // logging calls below are skipped.
                var _logger = LoggingService.GetLogger();

                // Errors are always written. Other messages are written only when LogSettings.Info
                // is true, and it starts false, so informational text is dropped until it is set.
                if (isError)
                    _logger?.LogError(message);
                else if (LogSettings.Info == true)
                    _logger?.LogInformation(message);
            }
        }

        /// <summary>
        /// Renames the file by appending _old and today's short date in the current culture, so
        /// OneJalnerioLog.txt becomes OneJalnerioLog.txt_old followed by that date. File.Move throws if
        /// the target name already exists.
        /// </summary>
        private static void MoveOverSizeFile(string logFilePath)
        {
            // Create an archive file name and move it.
            string archFileName = logFilePath + "_old" + DateTime.Now.ToShortDateString();
            File.Move(logFilePath, archFileName);
        }
    }

    /// <summary>
    /// Holds one flag per LOG_LEVEL category, all false by default; of these, LogAsync reads only
    /// Info.
    /// </summary>
    public class LogCategory
    {
        public bool ThreadDeviceWheel { get; set; }
        public bool ThreadGameTelemetry { get; set; }
        public bool ThreadGameDetector { get; set; }
        public bool ThreadNetGameTelemetry { get; set; }
        public bool ThreadNetListener { get; set; }
        public bool ThreadNetReceiver { get; set; }
        public bool ThreadNetTransmitter { get; set; }
        public bool ClientConnectionManager { get; set; }
        public bool UIListBoxGames { get; set; }
        public bool XML { get; set; }
        public bool Registry { get; set; }
        public bool Directory { get; set; }
        public bool SteamFiles { get; set; }
        public bool Info { get; set; }
        public bool ThreadBehaviour { get; set; }
        public bool ITM { get; set; }
        public bool CDALP { get; set; }
        public bool Message { get; set; }
    }
}
