/*
 * Worker whose Work checks the force-feedback adapter's availability under a lock, and whose Stop
 * stops the damping effect only when the adapter reports itself available; in the shown code the
 * adapter is always the NoDeviceAdapterFFB from its initializer.
 */
using GameControlService.Features;

namespace GameControlService.Features
{
    public class ITMMobileWorker : IITMMobileWorker, IBehaviorWorker
    {
        private object _DeviceLocker = new object();

        private IDeviceAdapterFFB _Adapter = new NoDeviceAdapterFFB();

        public ITMMobileWorker()
        {
        }

        public void Work(double Time, double DeltaTime)
        {
            lock (_DeviceLocker)
            {
                _Adapter.IsAvailable();
            }
        }

        public void Stop()
        {
            lock (_DeviceLocker)
            {
                if (!_Adapter.IsAvailable())
                {
                    return;
                }
                _Adapter.StopDampingEffect();
            }
        }
    }
}
