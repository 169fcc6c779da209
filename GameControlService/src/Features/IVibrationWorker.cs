/*
 * Vibration worker: adds a VibrationCommand setter and an IDeviceAdapterVibration setter.
 */
namespace GameControlService.Features
{
    public interface IVibrationWorker : IBehaviorWorker
    {
        void SetVibrationCommand(VibrationCommand DigitCommando);

        void DeviceSet(IDeviceAdapterVibration Adapter);
    }
}
