/*
 * Status sets Failed to -1, so the default, None, is zero, and InProgress and Success take 1 and
 * 2. Each update type numbers its bootloader step 1.
 */
namespace DalviDex.Model
{
    public enum PedalsUpdationType
    {
        UsbAdapterBootloaderModeSet = 1
    }
    public enum ShifterUpdationType
    {
        UsbAdapterBootloaderModeSet = 1
    }
    public enum Status
    {
        Failed = -1,
        None = 0,
        InProgress,
        Success
    }
    public enum HandBrakeUpdationType
    {
        PostionSet = 0,
        UsbAdapterBootloaderModeSet = 1
    }
}
