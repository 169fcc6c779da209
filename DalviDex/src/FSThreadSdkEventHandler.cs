/*
 * Moves tuning-menu data changes onto a worker thread. SdkEventTuningMenuDataChanged signals an
 * auto-reset event, and Run wakes and raises the instance UpdateUiTuningMenu and then the static
 * TuningSettingChangedEvent. ExitNow sets the exit flag before signalling the same event, so Run
 * stops instead of notifying.
 */
namespace DalviDex
{

    /// <summary>
    /// PCThreadSdkEventHandler
    /// </summary>
    public class FSThreadSdkEventHandler : PCThreadBase
    {
        public event DelegateSdkEventDataArrival? UpdateUiTuningMenu;

        public static event DelegateSdkEventDataArrival? TuningSettingChangedEvent;

        private bool m_bExitRequested;

        /// <summary>
        /// Because the event is auto-reset, several signals that arrive before Run wakes produce a
        /// single notification.
        /// </summary>
        private WaitHandle[] waitHandles = [new AutoResetEvent(false)];

        public FSThreadSdkEventHandler()
        {
        }

        public void SdkEventTuningMenuDataChanged()
        {
            ((AutoResetEvent)waitHandles[0]).Set();
        }

        public void ExitNow()
        {
            m_bExitRequested = true;
            ((AutoResetEvent)waitHandles[0]).Set();
        }


        protected override void Run()
        {
            while (true)
            {
                var i = WaitHandle.WaitAny(waitHandles);
                // The exit flag is checked before dispatch, so the wake-up from ExitNow raises no
                // events.
                if (m_bExitRequested) break;

                if (i == 0)
                {
                    UpdateUiTuningMenu?.Invoke();
                    TuningSettingChangedEvent?.Invoke();
                }
            }
        }
    }
}
