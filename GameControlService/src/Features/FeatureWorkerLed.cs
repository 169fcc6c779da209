/*
 * Drives the current LED adapter from a periodic Work call, which shows the latest LedState or
 * switches the lights off. DeviceSet, Work and Stop share one lock, so the adapter cannot be
 * swapped during a call. SetLedState only replaces a reference and does not take the lock.
 */
using GameControlService.Features.Feature_Led;

namespace GameControlService.Features
{
    public class FeatureWorkerLed : ILEDWorker, IBehaviorWorker
    {
        private ILedAdapter _Adapter;
        private object _DeviceLocker = new object();
        private LedState _LedState;
        private bool _DeviceChanged;

        public FeatureWorkerLed()
        {
            // Starts with a no-device adapter, so Work has an adapter to query before DeviceSet is
            // called.
            _Adapter = new NoLedDeviceAdapter();
        }

        public void DeviceSet(ILedAdapter LedAdapter)
        {
            lock (_DeviceLocker)
            {
                _Adapter = LedAdapter;
                _DeviceChanged = true;
            }
        }

        public void SetLedState(LedState NewState)
        {
            _LedState = NewState;
        }

        public void Work(double Time, double DeltaTime)
        {
            lock (_DeviceLocker)
            {
                if (!_Adapter.IsAvaiable())
                {
                    return;
                }
                if (!GameControlMain.IsDisplayOutputEnabled)
                {
                    _Adapter.SetOff();
                    return;
                }
                if (!GameControlMain.ActiveGameHardWareSupportEnabled)
                {
                    _Adapter.SetOff();
                    return;
                }
                //use thread save instance
                LedState TSLedState = _LedState; //Copies reference
                // Until SetLedState is first called, the lights are kept off.
                if (TSLedState == null)
                {
                    _Adapter.SetOff();
                    return;
                }

                // Time is in seconds and is turned into milliseconds within one on-plus-off
                // period. With 200 on and 300 off, Time 1.1 gives 1100 % 500 = 100, which is lit;
                // Time 1.35 gives 350, which is off. If both times are 0 the modulo is NaN, the
                // test is false and the lights stay off.
                if ((Time * 1000 % (TSLedState.TimeOnInms + TSLedState.TimeOffInms)) <= TSLedState.TimeOnInms)
                {
                    _Adapter.SetLedColorStrip(TSLedState.ColorStrip, TSLedState.IsRevLedFlash, TSLedState.Brightness);
                }
                else
                {
                    _Adapter.SetOff();
                }
            }
        }

        public void Stop()
        {
            lock (_DeviceLocker)
            {
                if (_Adapter.IsAvaiable())
                    _Adapter.SetOff();
            }
        }
    }
}
