/*
 * Holds shared telemetry definitions: a three-state flag type and fixed thresholds for detecting
 * wheel spin, wheel lock and wheel slip.
 */
namespace GameTelemetry
{
    public enum GTBoolValue : byte
    {
        /// <summary>
        /// Zero makes default(GTBoolValue) mean unknown, which matches the value the JSON resolver
        /// treats as unset.
        /// </summary>
        NOT_AVAIABLE = 0,
        True = 1,
        False = 2,
    }

    /// <summary>
    /// The speed limits are in km/h and are stored as double even though some are written as float
    /// literals; 5, 10 and 0 convert to double exactly.
    /// </summary>
    public static class GTActivateThreshold
    {
        /// <summary>
        /// Below 5 Km/h the wheel spin condition will be ignored
        /// until car speed reaches that value again
        /// </summary>
        public const double MinSpeedWheelSpin = 5.0f;
        
        /// <summary>
        /// Below 10 Km/h the wheel lock condition will be ignored
        /// until car speed reaches that value again
        /// </summary>
        public const double MinSpeedWheelLock = 10.0f;

        /// <summary>
        /// below 0.00 m/sec^2 the speed director is deceleration (acceleration negative) 
        /// the wheel lock condition cann be idetified
        /// </summary>
        public const double MinBreakWheelLock = 0.0f;

        /// <summary>
        /// Threshold (0.0 - 1.0) that trigger a wheel slip condition
        /// ignored if wheel lock or wheel spin is present
        /// </summary>
        public const double MinSlipWheelLock = 0.7;
    }
}
