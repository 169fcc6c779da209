/*
 * LED worker: extends IBehaviorWorker with a LedState setter and an ILedAdapter setter.
 */
namespace GameControlService.Features
{
    public interface ILEDWorker : IBehaviorWorker
    {
        void SetLedState(LedState NewState);
        void DeviceSet(Feature_Led.ILedAdapter Adapter);
    }
}
