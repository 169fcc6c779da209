/*
 * Log categories as the settings UI names them, each with the LOG_LEVEL bit it switches on. Callers
 * OR the values of the checked categories into the mask they pass to LOGGER.
 */
namespace LogHelper
{
    public enum EnumLogCategory : uint
    {
        ThreadDeviceWheel = 1u << 1,
        ThreadGameTelemetry = 1u << 2,
        ThreadGameDetector = 1u << 3,
        ThreadNetGameTelemetry = 1u << 4,
        ThreadNetListener = 1u << 5,
        ThreadNetReceiver = 1u << 6,
        ThreadNetTransmitter = 1u << 7,
        ClientConnectionManager = 1u << 8,
        UIListBoxGames = 1u << 9,
        XML = 1u << 10,
        Registry = 1u << 11,
        Directory = 1u << 12,
        SteamFiles = 1u << 13,
        Info = 1u << 14,
        ThreadBehaviour = 1u << 15,
        ITM = 1u << 16,
        CDALP = 1u << 17,
        Message = 1u << 18,
    }
}
