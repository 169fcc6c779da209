/*
 * Slots of the feature service thread's event array: the thread waits on all of them and, since
 * the lowest signalled index wins, the exit request comes first.
 */
namespace GameControlService.Features
{
    public enum VELVALIO_TICK_EVENTS
    {
        THREAD_EXIT = 0,
        TICK10MS,
        FEATURES_TICK_10MS,
        GAME_DETECTED,
        GAME_REMOVED,
        TELEMETRY_DATA_READY,
        TELEMETRY_DATA_STOPPED,
        WHEEL_ARRIVED,
        WHEEL_REMOVED,
        PEDAL_ARRIVED,
        PEDAL_REMOVED
    }
}
