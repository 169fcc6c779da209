/*
 * Byte tri-state; 0 is NOT_AVAIABLE, so a default-initialized value reads as unavailable.
 */
namespace GameControlService.Features
{
    public enum GTBoolValue : byte
    {
        NOT_AVAIABLE = 0,
        True = 1,
        False = 2
    }
}
