/*
 * Holds on/off switches for each kind of log output, all false until set. LogHelper.LogAsync reads
 * Info and drops non-error messages while it is false.
 */
namespace LogHelper
{
    /// <summary>
    /// A single static switch, separate from the Message property of each LogCategory instance;
    /// setting one does not change the other.
    /// </summary>
    public static class SetLogCategory
    {
        public static bool Message { get; set; }
    }


    /// <summary>
    /// One instance lives on the LogHelper singleton as LogSettings, so the switches are shared
    /// process-wide through it. The bits in LOG_LEVEL follow the same categories but form a
    /// separate mask, and setting a property here leaves LogLevel unchanged.
    /// </summary>
    public class LogCategory
    {
        // Log the current thread device wheel state
        public bool ThreadDeviceWheel { get; set; }

        // Log the current thread game telemetry state
        public bool ThreadGameTelemetry { get; set; }

        // Log the current thread game detector state
        public bool ThreadGameDetector { get; set; }

        // Log the current thread net telemetry
        public bool ThreadNetGameTelemetry { get; set; }

        // Log the current thread net listener
        public bool ThreadNetListener { get; set; }

        // Log the current thread net receiver
        public bool ThreadNetReceiver { get; set; }

        // Log the current thread net transmitter
        public bool ThreadNetTransmitter { get; set; }

        // Log the current client connection manager
        public bool ClientConnectionManager { get; set; }

        // supporting for name of UI objects
        public bool UIListBoxGames { get; set; }

        // Log XML
        public bool XML { get; set; }

        // Log Registry
        public bool Registry { get; set; }

        // Log Directory
        public bool Directory { get; set; }

        // Log Steam Files
        public bool SteamFiles { get; set; }

        // Log Info
        public bool Info { get; set; }

        // Log Thread Behaviour
        public bool ThreadBehaviour { get; set; }

        // Log the INTERNAL_TELEMETRY_MODE
        public bool ITM { get; set; }

        // Log the CDALP
        public bool CDALP { get; set; }

        public bool Message { get; set; }
    }
}
