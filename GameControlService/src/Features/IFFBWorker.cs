/*
 * FFB worker: extends IBehaviorWorker with a damping command setter and an IDeviceAdapterFFB
 * setter.
 */
namespace GameControlService.Features
{
    public interface IFFBWorker : IBehaviorWorker
    {
        void SetDampingCommand(FFBDampingCommand DigitCommando);

        void DeviceSet(IDeviceAdapterFFB Adapter);
    }
}
