/*
 * Both priority enums end with MAX, one past the last level (4 and 5), so MAX equals their member
 * counts; LED_STATE adds IGNORE at -1.
 */
namespace GameControlService.Features
{
    public enum LED_PRIORITY
    {
        LOW = 0,
        NORMAL = 1,
        IMPORTANT = 2,
        CRITICAL = 3,
        MAX = 4
    }

    public enum LED_PRIORITY_LEVEL
    {
        PRIO_0 = 0,
        PRIO_1 = 1,
        PRIO_2 = 2,
        PRIO_3 = 3,
        PRIO_OFF = 4,
        MAX = 5
    }

    public enum LED_STATE
    {
        IGNORE = -1,
        OFF = 0,
        ON = 1
    }
}
