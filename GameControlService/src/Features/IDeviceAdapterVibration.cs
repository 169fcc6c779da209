/*
 * Vibration contract; SetOff has two overloads, one taking an index and one without.
 */
namespace GameControlService.Features
{
    public interface IDeviceAdapterVibration
    {
        bool IsAvailable();
        bool SetVibrationStrength(int[] StrengthsPrecentage);
        bool SetOff(int index);
        bool SetOff();
    }
}
