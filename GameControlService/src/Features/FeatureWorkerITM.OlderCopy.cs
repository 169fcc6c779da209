/*
 * Keeps the device's ITM data subscription alive and drives its displays' pages from a loop that
 * the caller ticks. Each Work tick holds _DeviceLocker and runs four steps in order: it
 * re-requests the subscription on a fast-then-slow schedule, reads each display's page into the
 * shared ItmState, sends any pending parameter command, and pushes saved favourite pages back a
 * bounded number of times. When retries keep failing, it wakes the displays in two stages: first
 * the Legacy page, then a chosen target page. Device page callbacks update the same ItmState and
 * can advance that wake early. DisplayTestHold parks the displays on Legacy under a reference
 * count, and disposing the last scope puts their pages back.
 */
using System;
using System.Threading;
using DalviDex;
using GameControlDll;
using GameControlService.Behaviors;
using LogHelper;

namespace GameControlService.Features
{
    /// <summary>
    /// Device numbers are 1 for the base, 4 for ItmDisplay.Bentley and 3 for the wheel display,
    /// which is Gtswx, FormV3 or Bme in that order of precedence. SetPage also takes an ItmDevice
    /// code (1, 3, 4, 5 or 6) that has to match the device, or nothing is written.
    /// </summary>
    public class FeatureWorkerITM : IITMWorker, IBehaviorWorker
    {
        /// <summary>
        /// Guards _Adapter and the adapter calls made from Work, the callbacks and the public
        /// setters, so a DeviceSet from another thread cannot swap the adapter in the middle of a
        /// tick.
        /// </summary>
        private object _DeviceLocker = new object();
        /// <summary>
        /// The constructor fills this, so members can call it before DeviceSet supplies a real
        /// device.
        /// </summary>
        private IDeviceITMAdapter _Adapter;

        /// <summary>
        /// Guards only the single pending command, which is handed from SetParameterCommand to
        /// ProcessCommando.
        /// </summary>
        private object _CommandoLocker = new object();
        private ITMParameterCommando _ParamerCommand;

        /// <summary>
        /// Set by DeviceSet and consumed by the next PrivateAcquireSubscription, which then resets
        /// the retry and wake state.
        /// </summary>
        private bool _DeviceChanged = false;
        /// <summary>
        /// Gate for the whole of Work; it is set only through SetFavPageParameter.
        /// </summary>
        private bool _isITMEnabled = false;

        /// <summary>
        /// The first 15 attempts are 500 ms apart and later ones 5000 ms apart; a failing attempt
        /// only starts the wake once more than 15 attempts have been made. For example, attempt 16
        /// comes about 7.5 s after the first.
        /// </summary>
        private const int FastAttempts = 15;
        private const int FastRetryMs = 500;
        private const int SlowRetryMs = 5000;
        /// <summary>
        /// Attempts since the last success or reset; it picks the retry interval and decides when
        /// waking starts.
        /// </summary>
        private int _SubscriptionAttempts = 0;
        /// <summary>
        /// Last parameter count read; a non-zero value marks a subscription that was working, which
        /// is what makes an empty read count as a loss.
        /// </summary>
        private int _SubscriptionParameters = 0;
        /// <summary>
        /// How long a subscription that was working may read empty before it counts as lost, unless
        /// a fresh unsolicited Legacy shortens this to UnsolicitedLegacyGraceMs.
        /// </summary>
        private const int SubscriptionLostGraceMs = 2000;

        // ITM (OG) answers a change with a burst of device events on its own: base
        // restart, then a settle onto Legacy. A lone Legacy event for a display switches
        // off ITM for good (FR-155). So a Legacy for a display on a saved favourite gets
        // no board: it is what the burst leaves in the meantime. Only a Legacy for a
        // display without one, or a second one in a row, is the real answer.
        private const int UnsolicitedLegacyGraceMs = 500;
        /// <summary>
        /// How long a noted unsolicited Legacy stays fresh. While it is fresh, a loss waits only
        /// UnsolicitedLegacyGraceMs and the wake starts on the first failing attempt.
        /// </summary>
        private const int UnsolicitedLegacyWindowMs = 5000;

        /// <summary>
        /// Stages advance in PrivateWakeSubscription: Idle sends Legacy, LegacySent sends the
        /// target pages, and TargetSent only returns to Idle.
        /// </summary>
        private enum WakeStage { Idle, LegacySent, TargetSent }
        private WakeStage _WakeStage = WakeStage.Idle;
        /// <summary>
        /// Fallback target for a display with no favourite, last real page or known page that
        /// differs from its Legacy page.
        /// </summary>
        private const int WakePage = 1;
        /// <summary>
        /// -1 means no favourite: CheckFavoritePages skips it, and PrivateTargetPage passes over it
        /// because it needs a value above 0.
        /// </summary>
        private int _PageBaseFav = -1;
        private int _PageBaseAnalysis = -1;
        /// <summary>
        /// Restarted on every base page write and page event; a favourite is pushed only after more
        /// than _PageBaseDurationInMs has passed since then.
        /// </summary>
        private DateTime _PageBaseStartTime = DateTime.MinValue;
        private int _PageBaseDurationInMs = 1000;

        /// <summary>
        /// Favourite, settle duration and timer for the Bme display, following the same rules as
        /// the base.
        /// </summary>
        private int _PageBmeFav = -1;
        private int _PageBmeAnalysis = -1;
        private int _PageBmeDurationInMs = 1000;
        private DateTime _PageBmeStartTime = DateTime.MinValue;

        // When the subscription went empty. Only a subscription that was working is a loss.
        private DateTime _SubscriptionEmptySince = DateTime.MinValue;

        /// <summary>
        /// Favourite, settle duration and timer for device 4, Gtswx and FormV3, each following the
        /// same -1 and duration rules as the base.
        /// </summary>
        private int _PageBentleyFav = -1;
        private int _PageBentleyDurationInMs = 1000;
        private DateTime _PageBentleyStartTime = DateTime.MinValue;
        private int _PageGtswxFav = -1;
        private int _PageGtswxDurationInMs = 1000;
        private DateTime _PageGtswxStartTime = DateTime.MinValue;
        private int _PageFormV3Fav = -1;
        private int _PageFormV3DurationInMs = 1000;
        private DateTime _PageFormV3StartTime = DateTime.MinValue;

        /// <summary>
        /// Page bookkeeping shared by the tick, the callbacks and the display test: device reports,
        /// host writes, last real page, analysis page and the enabled flag.
        /// </summary>
        private readonly ItmState _ItmState = new ItmState();
        public ItmState State{ get { return _ItmState; } }

        /// <summary>
        /// Earliest time for the next subscription attempt; MinValue means an attempt may be made
        /// at once.
        /// </summary>
        private DateTime _SubscriptionNextTry = DateTime.MinValue;

        /// <summary>
        /// Time set by PrivateNoteUnsolicitedLegacy; it is MinValue when nothing has been noted,
        /// and a working subscription clears it.
        /// </summary>
        private DateTime _UnsolicitedLegacyAt = DateTime.MinValue;

        /// <summary>
        /// Set when a loss followed a fresh unsolicited Legacy, so the very first failing attempt
        /// wakes the displays instead of waiting past FastAttempts.
        /// </summary>
        private bool _WakeImmediately = false;

        /// <summary>
        /// Each display gets at most 3 favourite pushes, and a page event showing the favourite
        /// resets its counter. Bme, Gtswx and FormV3 share the single wheel counter.
        /// </summary>
        private const int FavouriteAttemptsMax = 3;
        private int _FavouriteAttemptsBase = 0;
        private int _FavouriteAttemptsWheel = 0;
        private int _FavouriteAttemptsBentley = 0;

        // The display test holds the ITM displays on Legacy while this is held, so the WM
        // displays are not covered by the output of an ITM display underneath (FR-155).
        private readonly object _DisplayTestLocker = new object();
        /// <summary>
        /// Number of open holds: only the first parks the displays, and only the release that
        /// brings the count to 0 restores them.
        /// </summary>
        private int _DisplayTestHoldCount = 0;
        /// <summary>
        /// True only when DisplayTestHold switched ITM on itself, so the release switches it off
        /// only in that case.
        /// </summary>
        private bool _DisplayTestEnabledItm = false;
        /// <summary>
        /// Page each display showed before parking, indexed by the ItmDisplay value. 0 means
        /// unknown, and the release then falls back to SetPageRestore.
        /// </summary>
        private readonly int[] _DisplayTestPageBefore = new int[5];
        /// <summary>
        /// Pause after parking so the device takes Legacy before the caller goes on;
        /// DisplayTestHold blocks its caller for this long.
        /// </summary>
        private const int DisplayTestParkSettleMs = 400;

        #region Construction

        public FeatureWorkerITM()
        {
            // Placeholder adapter used until DeviceSet supplies one.
            _Adapter = new NoITMDeviceAdapter();
        }

        #endregion

        /// <summary>
        /// Switches the ITM off.
        /// </summary>
        public void Stop()
        {
            if (_Adapter != null)
            {
                // Callbacks are unsubscribed before the writes. Then analysis page 1 and a fixed
                // series of page writes go out, and ITM is disabled last.
                _Adapter.UnsubscribeCallbacks();
                _Adapter.ITMAnalysisPageSet(1);

                // Each 200 ms pause spaces the writes out, so Stop blocks its caller for about one
                // second.
                Thread.Sleep(200);

                _Adapter.ItmPageSet(3, 6);

                Thread.Sleep(200);

                _Adapter.ItmPageSet(4, 5);

                Thread.Sleep(200);

                _Adapter.ItmPageSet(3, 6);

                Thread.Sleep(200);
                _Adapter.ItmPageSet(3, 6);

                Thread.Sleep(200);

                // Disabling comes after every page write, so all of those writes are sent while
                // ITM is still on.
                _Adapter.Enable(false);
            }
        }

        /// <summary>
        /// The runner's subscription.
        /// </summary>
        /// <returns>The data</returns>
        public ITM_SUBSCRIBED_DATA GetSubscribtionData()
        {
            // Held so that a concurrent DeviceSet cannot replace the adapter during the read.
            lock (_DeviceLocker)
            {
                return _Adapter.SubscribedDataGet();
            }
        }

        /// <summary>
        /// Tells the runner which device answers to ITM.
        /// </summary>
        /// <param name="ItmAdapter">The adapter, or nothing</param>
        public void DeviceSet(IDeviceITMAdapter ItmAdapter)
        {
            lock (_DeviceLocker)
            {
                // Replacement happens under the lock, and the flag makes the next tick restart the
                // subscription from attempt 1.
                _Adapter = ItmAdapter ?? new NoITMDeviceAdapter();
    
                // A new device starts its own subscription.
                _DeviceChanged = true;
            }
        }

        /// <summary>
        /// Sets the Parameter command.
        /// </summary>
        /// <param name="NewState">New State.</param>
        public void SetParameterCommand(ITMParameterCommando NewState)
        {
            // Short lock, taken separately from the device lock, so a command can be set while a
            // tick is running.
            lock (_CommandoLocker)
            {
                // Overwrites any command that ProcessCommando has not taken yet, so only the
                // latest one reaches the device.
                _ParamerCommand = NewState;
            }
        }

        /// <summary>
        /// Keeps the subscription alive, and wakes it when it is gone.
        /// </summary>
        private void PrivateAcquireSubscription()
        {
            // After a device change, the retry count, last count and next-try time are cleared so
            // the new device gets fast retries at once. The wake ladder returns to Idle and any
            // unsolicited Legacy note is dropped.
            if (_DeviceChanged)
            {
                _DeviceChanged = false;

                _SubscriptionAttempts = 0;
                _SubscriptionParameters = 0;
                _SubscriptionNextTry = DateTime.MinValue;
    
                _WakeStage = WakeStage.Idle;
                _WakeImmediately = false;
                _UnsolicitedLegacyAt = DateTime.MinValue;
            }

            // The runner notifies the parameters in real time. A parameter can vanish between
            // two notifications, so a count read at that moment is not the device's answer.
            int Parameters = PrivateSubscribedParameterCount();

            // Any filled parameter counts as success: the count is kept, and the loss timer,
            // retries and unsolicited note are cleared so the next loss starts from scratch.
            if (0 < Parameters)
            {
                // Lost only if it stays gone: otherwise a transient false reports blink the map.
                _SubscriptionParameters = Parameters;
    
                _SubscriptionEmptySince = DateTime.MinValue;
                _SubscriptionAttempts = 0;
                _SubscriptionNextTry = DateTime.MinValue;
    
                _WakeImmediately = false;
                _UnsolicitedLegacyAt = DateTime.MinValue;
                return;
            }

            // Reached only with an empty read. A subscription that was working gets a grace period
            // first; one that never worked goes straight to the retry schedule below.
            if (0 < _SubscriptionParameters)
            {
                // The first empty read only starts the clock; no attempt is made on this tick.
                if (DateTime.MinValue == _SubscriptionEmptySince)
                {
                    _SubscriptionEmptySince = DateTime.Now;
                    return;
                }

                bool Unsolicited = PrivateUnsolicitedLegacyIsFresh();
                // Example: empty for 600 ms with a Legacy noted 1 s ago gives a 500 ms grace, so
                // it counts as lost now. Without the note it would wait until 2000 ms.
                int GraceMs = Unsolicited ? UnsolicitedLegacyGraceMs : SubscriptionLostGraceMs;

                if ((DateTime.Now - _SubscriptionEmptySince).TotalMilliseconds < GraceMs)
                {
                    return;
                }

                // On a loss everything is cleared, so retries restart at fast attempt 1 and the
                // ladder at Legacy. _WakeImmediately records whether the loss came from an
                // unsolicited Legacy.
                _SubscriptionEmptySince = DateTime.MinValue;

                _SubscriptionParameters = 0;
                _SubscriptionAttempts = 0;
                _SubscriptionNextTry = DateTime.MinValue;
    
                _WakeStage = WakeStage.Idle;
                _WakeImmediately = Unsolicited;

                LogHelper.LOGGER.Trace(LOG_LEVEL.ITM, "ITM subscription lost, waking again" + (Unsolicited ? " (unsolicited Legacy, skipping the ladder)" : ""));
            }

            // Nothing is sent between scheduled attempts; this holds both for losses and for a
            // subscription that never worked.
            if (DateTime.Now < _SubscriptionNextTry)
            {
                return;
            }

            _SubscriptionAttempts++;

            // Attempts 1 to 15 schedule the next one 500 ms later; from attempt 16 on, 5000 ms
            // later.
            _SubscriptionNextTry = DateTime.Now.AddMilliseconds(
                _SubscriptionAttempts <= FastAttempts ? FastRetryMs : SlowRetryMs);

            // The count is read straight back after the request; if it is non-zero, the success
            // branch at the top takes it up on the next tick.
            _Adapter.AquireITMSubscribedData();
            _SubscriptionParameters = PrivateSubscribedParameterCount();

            LogHelper.LOGGER.Trace(LOG_LEVEL.ITM, "ITM subscription attempt=" + _SubscriptionAttempts + " parameters=" + _SubscriptionParameters);

            // Only a failing attempt can wake, and each one advances the ladder by one stage.
            // Attempts 16, 17 and 18 therefore send Legacy, then targets, then go idle, and the
            // cycle repeats at the slow interval. With _WakeImmediately set, the first failing
            // attempt already sends Legacy.
            if (0 == _SubscriptionParameters)
            {
                // Running failed several times over: wake it. An unsolicited Legacy has
                // already done that, and does not need to happen a third time.
                if (_WakeImmediately || FastAttempts < _SubscriptionAttempts)
                {
                    // Unless the app parked them on Legacy itself, e.g. the display test
                    // keeping the WM displays from being covered (FR-155).
                    if (!PrivateEveryDisplayOnLegacyByChoice())
                    {
                        PrivateWakeSubscription();
                    }
                }
            }
        }

        /// <summary>
        /// Wakes the displays one after the other: LEGACY first, then the saved PAGES.
        /// </summary>
        private void PrivateWakeSubscription()
        {
            // The display test is holding the displays on Legacy: waking one now covers a
            // WM display behind it again (FR-155). It is waken afterwards.
            if (PrivateDisplayTestHeld())
            {
                // Returns without touching _WakeStage, so the ladder resumes from the same stage
                // once the hold ends.
                return;
            }

            // Stage one writes each present display's Legacy page: 6 for the base and wheel, 5 for
            // device 4.
            if (WakeStage.Idle == _WakeStage)
            {
                _WakeStage = WakeStage.LegacySent;

                LogHelper.LOGGER.Trace(LOG_LEVEL.ITM, "ITM wake stage=legacy");

                // PrivateWakeDevice skips absent devices and records a page in ItmState only when
                // the write is accepted.
                PrivateWakeDevice(1, 6, _Adapter.HasBaseITM());
                PrivateWakeDevice(3, 6, _Adapter.HasBMEITM() || _Adapter.HasGtswxITM() || _Adapter.HasFormV3ITM());
                PrivateWakeDevice(4, 5, _Adapter.HasBentleyITM());

                _Adapter.StopSetBaseStartup();

                return;
            }

            // Stage two comes either from the next failing attempt or from
            // EventItmPageChangedCallback when the device answers the Legacy write, whichever
            // happens first.
            if (WakeStage.LegacySent == _WakeStage)
            {
                _WakeStage = WakeStage.TargetSent;

                LogHelper.LOGGER.Trace(LOG_LEVEL.ITM, "ITM wake stage=target");

                PrivateWakeTargets();
                _Adapter.StopSetBaseStartup();

                return;
            }

            // Stage three sends nothing; it only resets, so the next wake starts again with
            // Legacy.
            if (WakeStage.TargetSent == _WakeStage)
            {
                _WakeStage = WakeStage.Idle;
            }
        }

        /// <summary>
        /// The page to wake a display on.
        ///
        /// The favourite, when the device is showing Legacy because the app chose it
        /// (FR-155). Otherwise the last page that means something - not the Legacy the
        /// device reports because it has none yet: waking it on that is what gets Legacy
        /// switched off.
        ///
        /// </summary>
        private void PrivateWakeTargets()
        {
            LogHelper.LOGGER.Trace(LOG_LEVEL.ITM, "ITM wake target wheel fav=" + PrivateWheelFavPage() + " last=" + PrivateWheelLastPage() + " reported=" + PrivateWheelPage() + " -> " + PrivateTargetPage(PrivateWheelFavPage(), PrivateWheelLastPage(), PrivateWheelPage(), 6));

            // Each display's target comes from PrivateTargetPage, fed its favourite, last real
            // page, current known page and its Legacy page.
            PrivateWakeDevice(1, PrivateTargetPage(_PageBaseFav, _ItmState.LastRealPageGet(ItmDisplay.Base), _ItmState.PageGet(ItmDisplay.Base), 6), _Adapter.HasBaseITM());
 
            // The wheel uses the favourite, last page and reported page of whichever wheel display
            // is present, with Legacy page 6; device 4 below uses Legacy page 5.
            PrivateWakeDevice(3, PrivateTargetPage(PrivateWheelFavPage(), PrivateWheelLastPage(), PrivateWheelPage(), 6), _Adapter.HasBMEITM() || _Adapter.HasGtswxITM() || _Adapter.HasFormV3ITM());
            PrivateWakeDevice(4, PrivateTargetPage(_PageBentleyFav, _ItmState.LastRealPageGet(ItmDisplay.Bentley), _ItmState.PageGet(ItmDisplay.Bentley), 5), _Adapter.HasBentleyITM());
        }

        /// <summary>
        /// Returns the first candidate that is positive and not the Legacy page, in the order
        /// favourite, last real page, known page, and otherwise WakePage. Example with Legacy 6:
        /// favourite -1, last real page 3, known 6 gives 3; -1, 0, 6 gives 1. SetPageRestore passes
        /// LegacyFavouriteAllowed, so there a favourite equal to Legacy is returned as it is.
        /// </summary>
        private int PrivateTargetPage(int FavouritePage, int LastRealPage, int KnownPage, int LegacyPage, bool LegacyFavouriteAllowed = false)
        {
            // The display test restores the favourite while it is on Legacy: waking it on
            // Legacy as well raced the restore, and the device is on Legacy because the app
            // put it there, not because ITM gave up on it (FR-155).
            if (LegacyFavouriteAllowed && LegacyPage == FavouritePage)
            {
                return FavouritePage;
            }

            if (0 < FavouritePage && LegacyPage != FavouritePage)
            {
                return FavouritePage;
            }

            if (0 < LastRealPage && LegacyPage != LastRealPage)
            {
                return LastRealPage;
            }

            if (0 < KnownPage && LegacyPage != KnownPage)
            {
                return KnownPage;
            }

            // The wake page in every other case: a device that never showed a real page has
            // nothing to get back to.
            return WakePage;
        }

        /// <summary>
        /// Follows the same precedence as PrivateWheelDisplay, and falls back to the Bme favourite
        /// even when no wheel display is present.
        /// </summary>
        private int PrivateWheelFavPage()
        {
            if (_Adapter.HasGtswxITM()) { return _PageGtswxFav; }
            if (_Adapter.HasFormV3ITM()) { return _PageFormV3Fav; }
            return _PageBmeFav;
        }

        /// <summary>
        /// Reported page of the wheel display chosen by the same Gtswx, FormV3, Bme precedence.
        /// </summary>
        private int PrivateWheelPage()
        {
            if (_Adapter.HasGtswxITM()) { return _ItmState.PageGet(ItmDisplay.Gtswx); }
            if (_Adapter.HasFormV3ITM()) { return _ItmState.PageGet(ItmDisplay.FormV3); }
            return _ItmState.PageGet(ItmDisplay.Bme);
        }

        /// <summary>
        /// Any device number other than 1 and 4 maps to the wheel display.
        /// </summary>
        private ItmDisplay PrivateDisplayFor(int Device)
        {
            if (1 == Device) { return ItmDisplay.Base; }
            if (4 == Device) { return ItmDisplay.Bentley; }
            return PrivateWheelDisplay();
        }

        /// <summary>
        /// True only when at least one ITM display is present and ItmState says each present one is
        /// on Legacy by choice. A display that is not, or having no display at all, gives false, so
        /// waking is not suppressed.
        /// </summary>
        private bool PrivateEveryDisplayOnLegacyByChoice()
        {
            bool HasOne = false;

            if (_Adapter.HasBaseITM())
            {
                HasOne = true;
                if (!_ItmState.IsOnLegacyByChoice(ItmDisplay.Base)) { return false; }
            }
            if (_Adapter.HasBentleyITM())
            {
                HasOne = true;
                if (!_ItmState.IsOnLegacyByChoice(ItmDisplay.Bentley)) { return false; }
            }
            if (_Adapter.HasBMEITM() || _Adapter.HasGtswxITM() || _Adapter.HasFormV3ITM())
            {
                HasOne = true;
                if (!_ItmState.IsOnLegacyByChoice(PrivateWheelDisplay())) { return false; }
            }

            return HasOne;
        }

        /// <summary>
        /// Reads each wanted display's page through its runner's contract.
        /// </summary>
        private void PrivateReadPagesFromDevice()
        {
            // Polled on every tick after the subscription step, passing true where the event
            // callbacks pass false.
            if (_Adapter.HasBaseITM())
            {
                _ItmState.PageReportedByDevice(ItmDisplay.Base, _Adapter.DeterminePageFromData(1), true);
            }

            if (_Adapter.HasBentleyITM())
            {
                _ItmState.PageReportedByDevice(ItmDisplay.Bentley, _Adapter.DeterminePageFromData(4), true);
            }

            // A single wheel display is read from device 3, chosen by the wheel precedence.
            if (_Adapter.HasBMEITM() || _Adapter.HasGtswxITM() || _Adapter.HasFormV3ITM())
            {
                _ItmState.PageReportedByDevice(PrivateWheelDisplay(), _Adapter.DeterminePageFromData(3), true);
            }
        }

        private ItmDisplay PrivateWheelDisplay()
        {
            if (_Adapter.HasGtswxITM()) { return ItmDisplay.Gtswx; }
            if (_Adapter.HasFormV3ITM()) { return ItmDisplay.FormV3; }
            return ItmDisplay.Bme;
        }

        private int PrivateWheelLastPage()
        {
            return _ItmState.LastRealPageGet(PrivateWheelDisplay());
        }
        /// <summary>
        /// Records a Legacy that answered nothing: an unsolicited one, or the one the ladder
        /// sends.
        ///
        /// A Legacy for a display on a saved favourite is left out: ITM (OG) answers a change
        /// with a burst of events on its own (base restart, then a settle onto Legacy), and a
        /// lone Legacy switches ITM off for good (FR-155). That burst is not a real answer -
        /// the board check would read it as Legacy never displaying the favourite - and it
        /// held the subscription loss off for 5 s, the pause behind the TEST PassThrough
        /// block.
        /// </summary>
        /// <param name="DeviceId">The device that reported</param>
        private void PrivateNoteUnsolicitedLegacy(ushort DeviceId)
        {
            // Between the two stages the first one's Legacy is the ladder's own, not an
            // answer; a lone event after that is the real no.
            if (WakeStage.Idle != _WakeStage)
            {
                return;
            }

            // The startup has not validated it: a Legacy then is the validation showing it
            // answered nothing. A Legacy for a display without a favourite counts on FR-155.
            if (0 == _SubscriptionParameters)
            {
                return;
            }

            // Noted only when the display this event is for now stands on its Legacy page in
            // ItmState, which the callback updated just before: 6 for base and wheel, 5 for device
            // 4. Several wheel flags can match device 3, and any one of them is enough.
            bool WantsRealPage = false;

            if (_Adapter.HasBaseITM() && 1 == DeviceId)
            {
                WantsRealPage |= (_ItmState.PageGet(ItmDisplay.Base) == 6);
            }

            if (_Adapter.HasGtswxITM() && 3 == DeviceId)
            {
                WantsRealPage |= (_ItmState.PageGet(ItmDisplay.Gtswx) == 6);
            }

            if (_Adapter.HasBMEITM() && 3 == DeviceId)
            {
                WantsRealPage |= (_ItmState.PageGet(ItmDisplay.Bme) == 6);
            }

            if (_Adapter.HasBentleyITM() && 4 == DeviceId)
            {
                WantsRealPage |= (_ItmState.PageGet(ItmDisplay.Bentley) == 5);
            }

            if (_Adapter.HasFormV3ITM() && 3 == DeviceId)
            {
                WantsRealPage |= (_ItmState.PageGet(ItmDisplay.FormV3) == 6);
            }

            if (!WantsRealPage)
            {
                return;
            }

            // Read by PrivateUnsolicitedLegacyIsFresh during the next loss check; the next
            // successful read clears it.
            _UnsolicitedLegacyAt = DateTime.Now;

            LogHelper.LOGGER.Trace(LOG_LEVEL.ITM, "ITM unsolicited Legacy device=" + DeviceId);
        }

        /// <summary>
        /// Fresh for 5 s after it was noted. Example: noted 4.9 s ago is fresh, 5.1 s ago is not;
        /// MinValue is never fresh.
        /// </summary>
        private bool PrivateUnsolicitedLegacyIsFresh()
        {
            if (DateTime.MinValue == _UnsolicitedLegacyAt)
            {
                return false;
            }

            return (DateTime.Now - _UnsolicitedLegacyAt).TotalMilliseconds < UnsolicitedLegacyWindowMs;
        }

        /// <summary>
        /// Writes one ITM device's wake page.
        /// </summary>
        /// <param name="Device">DEVICE_BASE or DEVICE_BME</param>
        /// <param name="Page">The page</param>
        /// <param name="IsPresent">Whether that device is there to wake</param>
        private void PrivateWakeDevice(int Device, int Page, bool IsPresent)
        {
            // Absent devices are skipped without a write or a state change.
            if (!IsPresent)
            {
                return;
            }

            LogHelper.LOGGER.Trace(LOG_LEVEL.ITM, "ITM wake device=" + Device + " page=" + Page);

            // ItmState is updated only when ItmPageSet reports success, passing true where SetPage
            // passes false.
            if (_Adapter.ItmPageSet(Device, Page))
            {
                _ItmState.PageWrittenByHost(PrivateDisplayFor(Device), Page, true);
            }
        }

        /// <summary>
        /// The number of PARAM_INFO the subscribtion result carries.
        /// </summary>
        /// <returns>How many are set</returns>
        private int PrivateSubscribedParameterCount()
        {
            // Counts only entries whose IdParam is non-zero. Null data or a null ParamInfo gives
            // 0, which every caller reads as having no subscription.
            ITM_SUBSCRIBED_DATA Subscribed = _Adapter.SubscribedDataGet();

            if (Subscribed == null || Subscribed.ParamInfo == null)
            {
                return 0;
            }

            int Filled = 0;

            foreach (FS_ITM_PARAM_INFO Info in Subscribed.ParamInfo)
            {
                if (0 != Info.IdParam)
                {
                    Filled++;
                }
            }

            return Filled;
        }

        /// <summary>
        /// Ticks the feature at the frequency of the caller.
        /// </summary>
        /// <param name="Time">Time elapsed since the simulation started.</param>
        /// <param name="DeltaTime">Time elapsed during the last frame of the simulation.</param>
        public void Work(double Time, double DeltaTime)
        {
            // The whole tick holds _DeviceLocker, so callbacks and SetPage wait for it. The order
            // matters: the subscription step may write wake pages, then pages are read so the
            // favourite check sees current values.
            lock (_DeviceLocker)
            {
                // With the adapter unavailable or ITM disabled, no step runs and no state changes.
                if (!_Adapter.IsAvaiable())
                {
                    return;
                }

                // Lets the user activate the displays manually: until ITM is switched on the
                // test command must not switch it on.
                if (!_isITMEnabled)
                {
                    return;
                }

                PrivateAcquireSubscription();
                PrivateReadPagesFromDevice();
                ProcessCommando();
                CheckFavoritePages();
            }
        }

        private void ProcessCommando()
        {
            // The command is taken and cleared under its own lock so it is sent only once; the
            // send happens under the device lock that Work holds.
            ITMParameterCommando Commando = null;     
            lock (_CommandoLocker)
            {
                Commando = _ParamerCommand;
                _ParamerCommand = null;
            }

            if (Commando == null)
            {
                return;
            }
           
            _Adapter.ITMParameterSet(Commando.Parameters, Commando.SubmitUnits);
        }

        /// <summary>
        /// Callback to notify the analysis page has changed.
        /// </summary>
        /// <returns>When true, everything went fine.</returns>
        public bool EventItmAnalysisPageChangedCallback()
        {
            lock (_DeviceLocker)
            {
                if (!_Adapter.IsAvaiable())
                {
                    return false;
                }

                // Only the base tracks the analysis page. Analysis 6 records base page 6; analysis
                // 1 to 5 records 0, which CheckFavoritePages reads as still in analysis; any other
                // value is ignored.
                if (_Adapter.HasBaseITM())
                {
                    int PageValue = _Adapter.ITMAnalysisPageGet();

                    if (PageValue == 6)
                    {
                        _ItmState.PageReportedByDevice(ItmDisplay.Base, 6, false);
                    }
                    else
                    {
                        if (PageValue > 0 && PageValue < 6)
                        {
                            // Reset
                            _ItmState.PageReportedByDevice(ItmDisplay.Base, 0, false);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Callback to notify the page on a device has changed.
        /// </summary>
        /// <param name="DeviceId">Device that calls back.</param>
        /// <returns>When true, everything went fine.</returns>
        public bool EventItmPageChangedCallback(UInt16 DeviceId)
        {
            lock (_DeviceLocker)
            {
                // ITM answered to the change.
                if (WakeStage.LegacySent == _WakeStage)
                {
                    PrivateWakeSubscription();
                }

                if (!_Adapter.IsAvaiable()) {
                    return true;
                }

                if (_Adapter.HasBaseITM() && DeviceId == 1)
                {
                    // base replays the Legacy boot climb when the analysis page changes, and
                    // nothing drives its badges: blank until the climb is over.
                    _Adapter.StopSetBaseStartup();

                    int PageValue = _Adapter.DeterminePageFromData(1);

                    // Event reports pass false, where the per-tick poll passes true.
                    _ItmState.PageReportedByDevice(ItmDisplay.Base, PageValue, false);

                    // Reaching the favourite resets its push counter, allowing three new pushes if
                    // the page later drifts away.
                    if (PageValue == _PageBaseFav)
                    {
                        _FavouriteAttemptsBase = 0;
                    }

                    // Legacy during analysis 1 to 5 is recorded as 0, the same rule as in the
                    // analysis callback.
                    if (PageValue == 6)
                    {
                        int AnalysisPage = _Adapter.ITMAnalysisPageGet();
                        if (AnalysisPage > 0 && AnalysisPage < 6)
                        {
                            // Reset
                            _ItmState.PageReportedByDevice(ItmDisplay.Base, 0, false);
                        }
                    }

                    // Every base event restarts the settle timer, so a favourite push waits the
                    // full duration after the last event of a burst.
                    _PageBaseStartTime = DateTime.Now;
                }

                // NOTE: On wheels Gtswx & Bme will notify the same page
                // Gtswx is added just after Bme, so in the end Gtswx is the one reporting
                // to the UI       
                if (_Adapter.HasGtswxITM() && DeviceId == 3)
                {
                    // When the adapter reports several wheel types, each matching block runs for
                    // device 3 and records into its own display.
                    int PageValue = _Adapter.DeterminePageFromData(3);
                    _ItmState.PageReportedByDevice(ItmDisplay.Gtswx, PageValue, false);

                    if (PageValue == _PageGtswxFav)
                    {
                        _FavouriteAttemptsWheel = 0;
                    }

                    _PageGtswxStartTime = DateTime.Now;
                }

                if (_Adapter.HasBMEITM() && DeviceId == 3)
                {
                    int PageValue = _Adapter.DeterminePageFromData(3);
                    _ItmState.PageReportedByDevice(ItmDisplay.Bme, PageValue, false);

                    if (PageValue == _PageBmeFav)
                    {
                        _FavouriteAttemptsWheel = 0;
                    }

                    _PageBmeStartTime = DateTime.Now;
                }

                if (_Adapter.HasBentleyITM() && DeviceId == 4)
                {
                    int PageValue = _Adapter.DeterminePageFromData(4);
                    _ItmState.PageReportedByDevice(ItmDisplay.Bentley, PageValue, false);

                    if (PageValue == _PageBentleyFav)
                    {
                        _FavouriteAttemptsBentley = 0;
                    }

                    _PageBentleyStartTime = DateTime.Now;
                }

                if (_Adapter.HasFormV3ITM() && DeviceId == 3)
                {
                    int PageValue = _Adapter.DeterminePageFromData(3);
                    _ItmState.PageReportedByDevice(ItmDisplay.FormV3, PageValue, false);

                    if (PageValue == _PageFormV3Fav)
                    {
                        _FavouriteAttemptsWheel = 0;
                    }

                    _PageFormV3StartTime = DateTime.Now;

                    LogHelper.LOGGER.Trace(LOG_LEVEL.ITM, "   Device: FormV3");
                    LogHelper.LOGGER.Trace(LOG_LEVEL.ITM, "   Detected Page:   " + PageValue);
                }

                // Called after the state update so it sees the page this event reported.
                PrivateNoteUnsolicitedLegacy(DeviceId);

                LogHelper.LOGGER.Trace(LOG_LEVEL.ITM, "<< FeatureWorkerITM()::EventItmPageChangedCallback()");
            }
            return true;
        }

        private void CheckFavoritePages()
        {
            // The wake loop retakes over the displays from here: while the test holds them
            // on Legacy, a display answering Legacy got "its page back" and came back on ITM,
            // behind the output of an ITM display underneath (FR-155).
            if (PrivateDisplayTestHeld())
            {
                return;
            }

            // The base is pushed only when present, when its favourite is set and not shown, and
            // when fewer than 3 pushes were made. Example with 1000 ms: favourite 2, page 6, last
            // event 1.2 s ago, analysis outside 1 to 5 gives SetPage(1, 2, 1, false) and the
            // counter becomes 1.
            if (_Adapter.HasBaseITM() && _PageBaseFav != _ItmState.PageGet(ItmDisplay.Base) && _PageBaseFav != -1 && FavouriteAttemptsMax > _FavouriteAttemptsBase)
            {
                // Wait untill ITM_CMD_ANALYZE_PAGE == ITM_ANALYSIS_PAGE_XXX_LEGACY
                // In OG, there is an intermediate step that sets the analyse to 
                // BASELINE when entering fullscreen,
                // and only opening the LEGACY after that....
                {
                    // If not yet on Legacy, reset timer.
                    int AnalysisPage = _Adapter.ITMAnalysisPageGet();
                    // While analysis is 1 to 5 and the base page is 0, the timer keeps restarting,
                    // so no push happens until that state ends.
                    if (AnalysisPage > 0 && AnalysisPage < 6 && _ItmState.PageGet(ItmDisplay.Base) == 0)
                    {
                        _PageBaseStartTime = DateTime.Now;
                    }
                    else if ((DateTime.Now - _PageBaseStartTime).TotalMilliseconds > _PageBaseDurationInMs && _PageBaseFav > 0)
                    {
                        // With startTimer false, SetPage restarts the base timer only when the
                        // analysis is outside 1 to 5.
                        SetPage(1, _PageBaseFav, 1, false);
                        _FavouriteAttemptsBase++;
                    }
                }
            }

            // Bme is never pushed while device 4 is present.
            if (_Adapter.HasBMEITM() && !_Adapter.HasBentleyITM() && _PageBmeFav != _ItmState.PageGet(ItmDisplay.Bme) && _PageBmeFav != -1 && FavouriteAttemptsMax > _FavouriteAttemptsWheel)
            {
                if ((DateTime.Now - _PageBmeStartTime).TotalMilliseconds > _PageBmeDurationInMs && _PageBmeFav > 0)
                {
                    SetPage(3, _PageBmeFav, 3);
                    // Shared wheel counter: pushes for Bme, Gtswx and FormV3 together use the same
                    // 3 attempts.
                    _FavouriteAttemptsWheel++;
                }
            }

            if (_Adapter.HasBentleyITM() && _PageBentleyFav != _ItmState.PageGet(ItmDisplay.Bentley) && _PageBentleyFav != -1 && FavouriteAttemptsMax > _FavouriteAttemptsBentley)
            {
                if ((DateTime.Now - _PageBentleyStartTime).TotalMilliseconds > _PageBentleyDurationInMs && _PageBentleyFav > 0)
                {
                    SetPage(4, _PageBentleyFav, 4);
                    _FavouriteAttemptsBentley++;
                }
            }

            if (_Adapter.HasGtswxITM() && _PageGtswxFav != _ItmState.PageGet(ItmDisplay.Gtswx) && _PageGtswxFav != -1 && FavouriteAttemptsMax > _FavouriteAttemptsWheel)
            {
                if ((DateTime.Now - _PageGtswxStartTime).TotalMilliseconds > _PageGtswxDurationInMs && _PageGtswxFav > 0)
                {
                    // ItmDevice codes 3, 5 and 6 select the matching wheel branch in SetPage.
                    SetPage(3, _PageGtswxFav, 5);
                    _FavouriteAttemptsWheel++;
                }
            }

            if (_Adapter.HasFormV3ITM() && _PageFormV3Fav != _ItmState.PageGet(ItmDisplay.FormV3) && _PageFormV3Fav != -1 && FavouriteAttemptsMax > _FavouriteAttemptsWheel)
            {
                if ((DateTime.Now - _PageFormV3StartTime).TotalMilliseconds > _PageFormV3DurationInMs && _PageFormV3Fav > 0)
                {
                    SetPage(3, _PageFormV3Fav, 6);
                    _FavouriteAttemptsWheel++;
                }
            }
        }

        public void SetAnalysisPage(int Page)
        {
            lock (_DeviceLocker)
            {
                if (!_Adapter.IsAvaiable())
                {
                    return;
                }

                // The page is written to the device, then recorded in ItmState as the app's
                // request; nothing happens while the adapter is unavailable.
                _Adapter.ITMAnalysisPageSet(Page);

                _ItmState.AnalysisRequestedByApp(Page);
            }
        }

        public int ConnectedItmDevice()
        {
            int Type = 0;

            lock (_DeviceLocker)
            {
                if (!_Adapter.IsAvaiable())
                {
                    return -1;
                }

                // Bitmask: 1 base, 2 Bme, 8 device 4, 16 Gtswx, 32 FormV3. Example: base plus
                // Gtswx gives 17; -1 means unavailable or none present.
                if (_Adapter.HasBaseITM()) { Type |= 1; }
                if (_Adapter.HasBMEITM()) { Type |= 2; }
                if (_Adapter.HasBentleyITM()) { Type |= 8; }
                if (_Adapter.HasGtswxITM()) { Type |= 16; }
                if (_Adapter.HasFormV3ITM()) { Type |= 32; }
            }

            return (Type != 0) ? Type : -1;
        }

        public void SetPageRestore(int Device, int ItmDevice)
        {
            int PageValue;

            lock (_DeviceLocker)
            {
                if (!_Adapter.IsAvaiable())
                {
                    return;
                }

                // LegacyFavouriteAllowed is true here, so a favourite set to the Legacy page is
                // restored as that page. Example: base favourite 6 gives 6 rather than the last
                // real page.
                if (1 == Device)
                {
                    // PassThrough is not a device: a blocking plugin with no page of
                    // its own left the display switched off (FR-155).
                    PageValue = PrivateTargetPage(_PageBaseFav, _ItmState.LastRealPageGet(ItmDisplay.Base), _ItmState.PageGet(ItmDisplay.Base), 6, true);
                }
                else if (4 == Device)
                {
                    PageValue = PrivateTargetPage(_PageBentleyFav, _ItmState.LastRealPageGet(ItmDisplay.Bentley), _ItmState.PageGet(ItmDisplay.Bentley), 5, true);
                }
                else
                {
                    PageValue = PrivateTargetPage(PrivateWheelFavPage(), PrivateWheelLastPage(), PrivateWheelPage(), 6, true);
                }

                LogHelper.LOGGER.Trace(LOG_LEVEL.ITM, "ITM page restore device=" + Device + " page=" + PageValue);
            }

            // SetPage takes the device lock itself; the base gets startTimer false and the others
            // true. ItmDevice has to match the present device type, or nothing is written.
            SetPage(Device, PageValue, ItmDevice, !(1 == Device));
        }

        /// <summary>
        /// Holds the ITM displays on Legacy, so a plugin can fill the WM displays of the
        /// wheel without an ITM board covering them. On top of the ITM subscribtion, which is
        /// what gives the WM displays their output.
        /// </summary>
        /// <returns>Gives the displays back when disposed</returns>
        public IDisposable DisplayTestHold()
        {
            // Only the first of several concurrent holds parks the displays; later ones just get a
            // scope. The count returns to 0 only when every scope has been disposed.
            lock (_DisplayTestLocker)
            {
                _DisplayTestHoldCount++;
                if (1 < _DisplayTestHoldCount)
                {
                    return new DisplayTestScope(this);
                }
            }

            LogHelper.LOGGER.Trace(LOG_LEVEL.ITM, "ITM display test: parking the displays on Legacy");

            // Cleared first, so the release disables only what this hold enabled; the return value
            // of Enable is taken as whether ITM was switched on.
            _DisplayTestEnabledItm = false;
            if (!_ItmState.IsEnabled() && PrivateDisplayTestNeedsItmOn())
            {
                // GTSWX and OG only send the Dashboard Parameters while ITM is on: the WM
                // displays are fed by them, so the subscription must be there for the test.
                _DisplayTestEnabledItm = _Adapter.Enable(true);
            }

            // Parking runs after the test lock has been released and blocks the caller for
            // DisplayTestParkSettleMs.
            PrivateDisplayTestPark();
            return new DisplayTestScope(this);
        }

        /// <summary>
        /// True for Gtswx or FormV3, and whenever no Bme is present; only a setup with Bme and
        /// neither of those two runs the test without switching ITM on.
        /// </summary>
        private bool PrivateDisplayTestNeedsItmOn()
        {
            if (_Adapter.HasGtswxITM() || _Adapter.HasFormV3ITM()) { return true; }
            return !_Adapter.HasBMEITM();
        }

        private bool PrivateDisplayTestHeld()
        {
            lock (_DisplayTestLocker)
            {
                return 0 < _DisplayTestHoldCount;
            }
        }

        private void PrivateDisplayTestPark()
        {
            // The base and device 4 are parked when present, and one wheel display is chosen by
            // the same precedence as elsewhere, using ItmDevice codes 5, 6 or 3.
            PrivateDisplayTestParkOne(1, 1, ItmDisplay.Base, 6, _Adapter.HasBaseITM());
            PrivateDisplayTestParkOne(4, 4, ItmDisplay.Bentley, 5, _Adapter.HasBentleyITM());

            if (_Adapter.HasGtswxITM())
            {
                PrivateDisplayTestParkOne(3, 5, ItmDisplay.Gtswx, 6, true);
            }
            else if (_Adapter.HasFormV3ITM())
            {
                PrivateDisplayTestParkOne(3, 6, ItmDisplay.FormV3, 6, true);
            }
            else if (_Adapter.HasBMEITM())
            {
                PrivateDisplayTestParkOne(3, 3, ItmDisplay.Bme, 6, true);
            }

            // The device must have taken Legacy before the test runs: its displays are the
            // WM displays, not ITM boards behind them
            Thread.Sleep(DisplayTestParkSettleMs);
        }

        private void PrivateDisplayTestParkOne(int Device, int ItmDevice, ItmDisplay Display, int LegacyPage, bool IsPresent)
        {
            if (!IsPresent)
            {
                return;
            }

            // The page is remembered before any write so the release can return to it; 0 means it
            // was not known.
            _DisplayTestPageBefore[(int)Display] = _ItmState.PageGet(Display);

            if (LegacyPage == _ItmState.PageGet(Display))
            {
                // The same page twice is not a second write: cycle through another screen,
                // or the device does not notify it and the display stays on its own page.
                // Nobody is on ITM then, so the device mirrors nobody's state.
                if (PrivateSubscribedParameterCount() == 0)
                {
                    // Without a subscription, a display already on Legacy is left as it is, with
                    // no writes.
                    return;
                }

                // Example: base already on 6 with parameters subscribed writes page 1 and then 6,
                // so the device sees a change and notifies it.
                SetPage(Device, 1, ItmDevice, false);
            }

            // Parking passes startTimer false, so the base timer restarts only when the analysis
            // is outside 1 to 5.
            SetPage(Device, LegacyPage, ItmDevice, false);
        }

        private void PrivateDisplayTestRelease()
        {
            lock (_DisplayTestLocker)
            {
                // The count never goes below 0, and only the release that brings it to 0 goes on
                // to restore.
                if (0 < _DisplayTestHoldCount)
                {
                    _DisplayTestHoldCount--;
                }
                if (0 < _DisplayTestHoldCount)
                {
                    return;
                }
            }

            // The micro-analysis keeps its page: the analyse page put the device back on
            // Legacy, so parking it countered what the operator asked for (FR-155).
            // ITM off via ITMMasterEnable: the device must not keep the ITM behavior across
            // a plugin swap.
            if (!_ItmState.IsEnabled())
            {
                // With ITM off in the state, ITM is disabled only if the hold enabled it, and the
                // displays stay on Legacy.
                if (_DisplayTestEnabledItm)
                {
                    _Adapter.Enable(false);
                    _DisplayTestEnabledItm = false;
                }

                LogHelper.LOGGER.Trace(LOG_LEVEL.ITM, "ITM display test: ITM is off, leaving the displays on Legacy");
                return;
            }

            LogHelper.LOGGER.Trace(LOG_LEVEL.ITM, "ITM display test: restoring the pages");

            // Restores the same displays that were parked, in the same wheel precedence and with
            // the same ItmDevice codes.
            PrivateDisplayTestRestoreOne(1, 1, ItmDisplay.Base, _Adapter.HasBaseITM());
            PrivateDisplayTestRestoreOne(4, 4, ItmDisplay.Bentley, _Adapter.HasBentleyITM());

            if (_Adapter.HasGtswxITM())
            {
                PrivateDisplayTestRestoreOne(3, 5, ItmDisplay.Gtswx, true);
            }
            else if (_Adapter.HasFormV3ITM())
            {
                PrivateDisplayTestRestoreOne(3, 6, ItmDisplay.FormV3, true);
            }
            else if (_Adapter.HasBMEITM())
            {
                PrivateDisplayTestRestoreOne(3, 3, ItmDisplay.Bme, true);
            }
        }

        private void PrivateDisplayTestRestoreOne(int Device, int ItmDevice, ItmDisplay Display, bool IsPresent)
        {
            if (!IsPresent)
            {
                return;
            }

            // Page remembered at parking time; a hold that parked nothing for this display leaves
            // 0 here.
            int PageValue = _DisplayTestPageBefore[(int)Display];

            if (0 == PageValue)
            {
                // No page was known before the test: restore the page it should be on
                SetPageRestore(Device, ItmDevice);
                return;
            }

            LogHelper.LOGGER.Trace(LOG_LEVEL.ITM, "ITM display test: " + Display + " back to page " + PageValue);

            // As in SetPageRestore, the base gets startTimer false and the other devices true.
            SetPage(Device, PageValue, ItmDevice, !(1 == Device));
        }

        public void SetPage(int Device, int Page, int ItmDevice, bool startTimer = true)
        {
            // The analysis page is read before the lock and only affects whether the base timer
            // restarts.
            int Analysis = _ItmState.AnalysisGet();

            bool PageSent = false;

            lock (_DeviceLocker)
            {
                if (!_Adapter.IsAvaiable())
                {
                    return;
                }

                // Each branch needs its device present, a matching Device and ItmDevice pair, and
                // a page above 0. Example: SetPage(3, 4, 5) writes only when Gtswx is present; a
                // mismatched pair writes nothing.
                if (_Adapter.HasBaseITM() && Device == 1 && ItmDevice == 1 && Page > 0)
                {
                    _Adapter.ItmPageSet(Device, Page);
                    PageSent = true;
                    // The base timer restarts when startTimer is set or the analysis is outside 1
                    // to 5, so during analysis 1 to 5 a write with startTimer false leaves the
                    // timer alone.
                    if (startTimer || Analysis < 1 || Analysis > 5)
                    {
                        _PageBaseStartTime = DateTime.Now;
                    }
                }

                if (_Adapter.HasBMEITM() && Device == 3 && ItmDevice == 3 && Page > 0)
                {
                    _Adapter.ItmPageSet(Device, Page);
                    PageSent = true;
                    _PageBmeStartTime = DateTime.Now;
                }
                if (_Adapter.HasBentleyITM() && Device == 4 && ItmDevice == 4 && Page > 0)
                {
                    _Adapter.ItmPageSet(Device, Page);
                    PageSent = true;
                    _PageBentleyStartTime = DateTime.Now;
                }
                if (_Adapter.HasGtswxITM() && Device == 3 && ItmDevice == 5 && Page > 0)
                {
                    _Adapter.ItmPageSet(Device, Page);
                    PageSent = true;
                    _PageGtswxStartTime = DateTime.Now;
                }
                if (_Adapter.HasFormV3ITM() && Device == 3 && ItmDevice == 6 && Page > 0)
                {
                    _Adapter.ItmPageSet(Device, Page);
                    PageSent = true;
                    _PageFormV3StartTime = DateTime.Now;
                }

                // A sent page is recorded once with false, for the display that PrivateDisplayFor
                // maps the device number to.
                if (PageSent)
                {
                    _ItmState.PageWrittenByHost(PrivateDisplayFor(Device), Page, false);
                }
            }
        }

        public void SetFavPageParameter(
            bool isITMEnabled,
            int FavPageBase,
            int AnalysisPageBase,
            int FavPageDurationInMs,
            int FavPageBme,
            int AnalysisPageBme,
            int FavPageBmeDurationInMs,
            int FavPageBentley,
            int FavPageBentleyDuration,
            int FavPageGtswx,
            int FavPageGtswxDuration,
            int FavPageFormV3,
            int FavPageFormV3Duration)
        {
            // All settings are replaced together and read by the next tick. A favourite of -1
            // switches its restore off, and a false flag stops Work from doing anything.
            _isITMEnabled = isITMEnabled;
            _PageBaseFav = FavPageBase;
            _PageBaseAnalysis = AnalysisPageBase;
            _PageBaseDurationInMs = FavPageDurationInMs;

            _PageBmeFav = FavPageBme;
            _PageBmeAnalysis = AnalysisPageBme;
            _PageBmeDurationInMs = FavPageBmeDurationInMs;

            _PageBentleyFav = FavPageBentley;
            _PageBentleyDurationInMs = FavPageBentleyDuration;

            _PageGtswxFav = FavPageGtswx;
            _PageGtswxDurationInMs = FavPageGtswxDuration;

            _PageFormV3Fav = FavPageFormV3;
            _PageFormV3DurationInMs = FavPageFormV3Duration;
        }

        /// <summary>
        /// One scope is returned per hold. Dispose releases the hold once, and later calls are
        /// ignored, so one scope never lowers the count twice.
        /// </summary>
        private sealed class DisplayTestScope : IDisposable
        {
            private readonly FeatureWorkerITM _Worker;
            private bool _Disposed = false;

            public DisplayTestScope(FeatureWorkerITM Worker)
            {
                _Worker = Worker;
            }

            public void Dispose()
            {
                if (_Disposed)
                {
                    return;
                }

                // The flag is set before the release, so a repeated Dispose returns even if the
                // release is still running.
                _Disposed = true;
                _Worker.PrivateDisplayTestRelease();
            }
        }
    }
}
