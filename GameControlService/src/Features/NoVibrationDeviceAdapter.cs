/*
 * Adapter with no device behind it: it reports itself unavailable, and every call does nothing and
 * returns false.
 */
namespace GameControlService.Features
{
    public class NoVibrationDeviceAdapter : IDeviceAdapterVibration
    {
        public bool IsAvailable()
        {
            return false;
        }

        public bool SetOff(int index)
        {
            return false;
        }

        public bool SetOff()
        {
            return false;
        }

        public bool SetVibrationStrength(int[] StrengthsPrecentage)
        {
            return false;
        }
    }
}
