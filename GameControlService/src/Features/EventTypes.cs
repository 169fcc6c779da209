/*
 * Numbers the service's events as int constants, from Exit at 0 to EventWorkerTick at 11, with no
 * gaps.
 */
namespace GameControlService.Features
{
    public static class EventTypes
    {
        public const int Exit = 0;
        public const int EventGameDetected = 1;
        public const int EventGameRemoved = 2;
        public const int EventTelemetryDataReady = 3;
        public const int EventTelemetryDataStopped = 4;
        public const int EventWheelArrived = 5;
        public const int EventWheelRemoved = 6;
        public const int EventPedalArrived = 7;
        public const int EventPedalRemoved = 8;
        public const int EventPropertiesChanged = 9;
        public const int EventTick = 10;
        public const int EventWorkerTick = 11;
        /// <summary>
        /// One past the last event, so it equals the count, 12, and serves as an exclusive bound or
        /// array size. A new event needs a number below it, and MaxEvent must be raised by one.
        /// </summary>
        public const int MaxEvent = 12;
    }
}
