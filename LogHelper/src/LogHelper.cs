/*
 * Gives the process one shared LogHelper that sends messages to the logger from LoggingService.
 * Two reflection helpers go with it: one turns a struct's public fields into a log line, the other
 * maps a constant's value back to its field name. Once the logger exists, errors always reach the
 * log, while plain messages also need LogSettings.Info.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using System.Reflection;
using System.Text;


namespace LogHelper
{
    public sealed class LogHelper
    {
        private Func<bool, bool> loggingCondition;
        public static string TelemetryContext { get; set; }
        public LogCategory LogSettings = new LogCategory();
        private LogHelper(Func<bool, bool> loggingCondition)
        {
            this.loggingCondition = loggingCondition;
        }
        private static LogHelper instance = null;
        public static bool EnableLogging = false;
        public static bool IsFromMobileClient = false;
        /// <summary>
        /// The instance is created lazily on first access, and every read takes the lock, so two
        /// threads racing at startup still get the same instance.
        /// </summary>
        public static LogHelper Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new LogHelper(check => LogHelper.EnableLogging);
                    }
                    return instance;
                }
            }
        }
        private static readonly object padlock = new object();

        public async Task LogAsync(string message, bool isError = false)
        {
            ILogger logger = LoggingService.GetLogger();
            if (logger == null) return;

            if (isError)
            {
                logger.LogError(message);
            }
            else
            {
                // Optional: only log Info if enabled
                if (LogSettings.Info)
                {
                    logger.LogInformation(message);
                }
            }
        }

        /// <summary>
        /// Writes at Information level without checking LogSettings.Info. Only public instance
        /// fields are listed, not properties; a struct with A = 1 and B = 2 and the prefix "S: "
        /// gives the line "S: A: 1, B: 2".
        /// </summary>
        public async Task LogStructAsync(string prefix, object obj)
        {
            ILogger logger = LoggingService.GetLogger();
            if (logger == null || obj == null) return;

            var fields = obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
            var sb = new StringBuilder();

            foreach (var field in fields)
            {
                var value = field.GetValue(obj);
                sb.Append($"{field.Name}: {value}, ");
            }

            if (sb.Length >= 2) sb.Length -= 2;

            string fullLogMessage = prefix + sb.ToString();

            logger.LogInformation(fullLogMessage);
        }

    }
    public static class StructFieldNameHelper
    {
        /// <summary>
        /// Returns the first public static field of TStruct, constants included, whose declared
        /// type is exactly TValue and whose value equals value; otherwise it returns "unknown".
        /// GetFieldName&lt;LOG_LEVEL, uint&gt;(4096) gives "DIRECTORY", but a combined mask such as
        /// 4097 gives "unknown". When two fields hold equal values, the order GetFields returns
        /// decides which name comes back.
        /// </summary>
        public static string GetFieldName<TStruct, TValue>(TValue value) where TStruct : struct
        {
            Type type = typeof(TStruct);
            Type valueType = typeof(TValue);

            foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (field.FieldType == valueType)
                {
                    object? constantValue = field.GetValue(null);
                    if (Equals(constantValue, value))
                    {
                        return field.Name;
                    }
                }
            }

            return "unknown";
        }

    }
}
