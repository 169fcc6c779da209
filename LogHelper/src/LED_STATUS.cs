/*
 * Status index published to the UI after a profile load; 0 (no status) is what the service
 * publishes at start and on reset.
 */
namespace LogHelper
{
    public enum LED_STATUS
    {
        PROFILE_LOADED = 1,
        CAR_PRESET_SET = 2,
        PROFILE_ACTIVE = 3,
    }
}
