/*
 * Keeps the ITM pages of the connected base, wheel and device-4 displays in step with the host,
 * using one background thread. Work only stores the newest tick and signals that thread. Each tick
 * then runs under _DeviceLocker in a fixed order: re-acquire the subscription, read the reported
 * pages into _ItmState, apply a queued parameter command, and re-send favourite pages. When the
 * subscription stays empty, a two-step wake writes the Legacy page and then a target page to every
 * present device, with fast retries that turn into slow ones. Device callbacks, app page writes
 * and the test and keep holds share this state, guarded by _DeviceLocker or _DisplayTestLocker.
 */
using System;
using System.Threading;
using static GameControlService.GameControlDll;

namespace GameControlService.Features
{
    /// <summary>
    /// One instance owns one background thread, started in the constructor and running until Stop
    /// is called.
    /// </summary>
    public class FeatureWorkerITM : IITMWorker, IBehaviorWorker
    {
        /// <summary>
        /// Never null after construction: it starts as the NoITMDeviceAdapter placeholder and is
        /// replaced only through DeviceSet, under _DeviceLocker.
        /// </summary>
        private IDeviceITMAdapter _Adapter;
        /// <summary>
        /// Holds at most one pending command. A newer SetParameterCommand overwrites one that was
        /// not yet processed, and ProcessCommando takes and clears it in one step.
        /// </summary>
        private ITMParameterCommando _ParamerCommand;
        /// <summary>
        /// _DeviceLocker serialises adapter calls and page state between the work thread, the
        /// device callbacks and the public setters. _CommandoLocker guards only _ParamerCommand, so
        /// queuing a command never waits for a device round-trip.
        /// </summary>
        private Object _DeviceLocker = new object();
        private Object _CommandoLocker = new object();
        /// <summary>
        /// Set by DeviceSet and consumed on the next tick by PrivateAcquireSubscription, which then
        /// resets all subscription and wake bookkeeping for the new adapter.
        /// </summary>
        private bool _DeviceChanged;

        /// <summary>
        /// Mirrors the flag passed to SetFavPageParameter. While false, every tick stops right
        /// after updating the blackout workaround.
        /// </summary>
        private bool   _isITMEnabled;
        private Thread          _WorkThread;
        private volatile bool   _WorkThreadExitRequested;
        /// <summary>
        /// Favourite pages use -1 for none. CheckFavoritePages also ignores values below 1, and
        /// PrivateTargetPage only picks positive values. The matching *DurationInMs field is the
        /// quiet time after the last page change before the favourite is written again.
        /// </summary>
        private int             _PageBaseFav = -1;
        private int             _PageBaseAnalysis = -1;
        /// <summary>
        /// Start times are the reference point for those durations. They are restarted by device
        /// page reports, host writes, app choices and the end of a keep.
        /// </summary>
        private DateTime        _PageBaseStartTime = DateTime.MinValue;
        private int             _PageBaseDurationInMs = 1000;
        private int             _PageBmeFav = -1;
        private int             _PageBmeAnalysis = -1;
        private int             _PageBmeDurationInMs = 1000;
        private DateTime        _PageBmeStartTime = DateTime.MinValue;
        private int _PageBentleyFav = -1;
        private int _PageBentleyDurationInMs = 1000;
        private DateTime _PageBentleyStartTime = DateTime.MinValue;
        private int _PageGtswxFav = -1;
        private int _PageGtswxDurationInMs = 1000;
        private DateTime _PageGtswxStartTime = DateTime.MinValue;
        private int _PageFormV3Fav = -1;
        private int _PageFormV3DurationInMs = 1000;
        private DateTime _PageFormV3StartTime = DateTime.MinValue;

        // Tick handed over from Work() to the worker thread.
        private double          _PendingWorkTime;
        private double          _PendingWorkDeltaTime;
        /// <summary>
        /// Ticks that arrive faster than the thread runs overwrite each other, so only the newest
        /// Time/DeltaTime pair is processed.
        /// </summary>
        private bool            _HasPendingWork;
        /// <summary>
        /// AutoResetEvent: several Set calls before one WaitOne release the thread only once. That
        /// is enough, because only the newest tick is stored.
        /// </summary>
        private readonly AutoResetEvent _WorkPending = new AutoResetEvent(false);
        private readonly Object _PendingWorkLock = new Object();

        // Subscription attempts: fast retries first, then back off to 5 s.
        private DateTime        _SubscriptionNextTry = DateTime.MinValue;
        /// <summary>
        /// MinValue means no clock is running. Otherwise it holds when a subscription that had
        /// parameters was first seen empty.
        /// </summary>
        private DateTime        _SubscriptionEmptySince = DateTime.MinValue;
        // When an unsolicited Legacy page was reported; shortens the grace of a lost subscription.
        private DateTime        _UnsolicitedLegacyAt = DateTime.MinValue;
        /// <summary>
        /// With these values, attempts 1 to 15 are spaced 500 ms apart and later attempts 5000 ms
        /// apart. On a first connect the wake starts at attempt 4, because 3 &lt; 4. On a reconnect
        /// it starts at attempt 16.
        /// </summary>
        private const int            FastAttempts = 15;
        private const int           FirstWakeAttempts = 3;
        private const int        WakeTargetDelayMs = 1000;
        private const int           FastRetryMs = 500;
        private const int         SlowRetryMs = 5000;
        /// <summary>
        /// Counts acquire calls since the last success or reset. It decides both the retry spacing
        /// and when the wake may start.
        /// </summary>
        private int             _SubscriptionAttempts;
        /// <summary>
        /// Zero means the subscription is treated as empty. A non-zero value is what lets a later
        /// empty read count as a lost subscription.
        /// </summary>
        private int             _SubscriptionParameters;   // parameters received of the current attempt

        // Last time the subscription delivered parameters.
        private DateTime        _SubscriptionLastNonZeroAt = DateTime.MinValue;
        /// <summary>
        /// The grace of 2000 ms is cut to UnsolicitedLegacyGraceMs (500 ms) while an unsolicited
        /// Legacy report is still within UnsolicitedLegacyWindowMs (5000 ms).
        /// </summary>
        private const int SubscriptionLostGraceMs = 2000;
        /// <summary>
        /// Per-display record of pages reported by the device and pages written by the host. Every
        /// target, favourite and Legacy decision reads from it.
        /// </summary>
        private readonly ItmState _ItmState = new ItmState();

        // What the last wake page command wrote: Legacy, then the target page.
        private enum WakeStage { Idle, LegacySent, TargetSent }
        /// <summary>
        /// Cycles Idle → LegacySent → TargetSent → Idle, one step per PrivateWakeSubscription call.
        /// It is also forced back to Idle on a device change, on a lost subscription, and when
        /// parameters arrive after TargetSent.
        /// </summary>
        private WakeStage _WakeStage = WakeStage.Idle;
        /// <summary>
        /// Fallback target when no favourite, last real or reported page qualifies. It is also the
        /// page a display already on Legacy is moved to before it is parked again.
        /// </summary>
        private const int WakePage = 1;
        /// <summary>
        /// Both values apply only while _UnsolicitedLegacyAt is set, as checked in
        /// PrivateUnsolicitedLegacyIsFresh and PrivateAcquireSubscription.
        /// </summary>
        private const int UnsolicitedLegacyGraceMs = 500;
        private const int UnsolicitedLegacyWindowMs = 5000;

        // A ladder restart skips the fast attempts, the first wake goes out at once.
        private bool            _WakeImmediately;

        // An unsolicited Legacy that happened right after the fast wake target was sent is
        // the device re-asserting Legacy. Stamped when the fast wake target is sent,
        // checked within LegacyReassertWindowMs.
        private DateTime        _FastWakeTargetAt = DateTime.MinValue;
        private const int       LegacyReassertWindowMs = 2000;

        // Legacy the device kept although ITM is enabled, started by a key pressed within
        // TuningButtonWindowMs. No page command is sent back while it is held.
        // Left by the device's page or by a page written by the host.
        private const int       TuningButtonWindowMs = 1500;
        /// <summary>
        /// Volatile because PageChosenByApp clears it without a lock. It is set only in
        /// PrivateNoteUnsolicitedLegacy, and cleared by a device change, a host write, an app
        /// choice, the end of a keep, or a non-Legacy report from the same device.
        /// </summary>
        private volatile bool   _LegacyKeptByDevice;
        /// <summary>
        /// Only a non-Legacy report from this device id lifts the keep through
        /// PrivateNoteUnsolicitedLegacy. Reports from other devices leave it in place.
        /// </summary>
        private ushort          _LegacyKeptDeviceId;

        // Release of the last keep hold: the work thread restarts the wake.
        private volatile bool   _WakeOnKeepRelease;

        // Count of attempts to set the favorite page
        private const int FavouriteAttemptsMax = 3;
        /// <summary>
        /// Counted per write toward FavouriteAttemptsMax. All wheel variants share
        /// _FavouriteAttemptsWheel, and a device report of the favourite page resets the matching
        /// counter to zero.
        /// </summary>
        private int _FavouriteAttemptsBase;
        private int _FavouriteAttemptsWheel;
        private int _FavouriteAttemptsBentley;

        // Display test hold: the displays are parked on their Legacy page until the
        // last hold is released.
        private readonly Object _DisplayTestLocker = new object();
        /// <summary>
        /// Both hold counts are guarded by _DisplayTestLocker. Either count above zero blocks
        /// waking and favourite writes through PrivateDisplayTestHeld.
        /// </summary>
        private int _DisplayTestHoldCount;
        /// <summary>
        /// Indexed by (int)ItmDisplay, so it must have a slot for every display value that is
        /// parked. Parking fills it and the release reads it back.
        /// </summary>
        private readonly int[] _DisplayTestPageBefore = new int[5];
        /// <summary>
        /// True only when DisplayTestHold itself turned ITM on, so the release turns it off again
        /// only in that case.
        /// </summary>
        private bool _DisplayTestEnabledItm;
        /// <summary>
        /// Parking blocks its caller for this long after the Legacy writes.
        /// </summary>
        private const int DisplayTestParkSettleMs = 400;

        // Push fade: a push holds the connected displays until the last hold is released
        private int _DisplayKeepCount;

        /// <summary>
        /// Returns the live ItmState instance that the work thread and callbacks keep updating, not
        /// a snapshot.
        /// </summary>
        public ItmState State
        {
            get { return _ItmState; }
        }

        /// <summary>
        /// Raised when the subscription delivers parameters after it was empty.
        /// </summary>
        public event Action SubscriptionAcquired;

        #region constructor and destructor

        /// <summary>
        /// The thread starts at once and runs against the placeholder adapter until DeviceSet
        /// supplies a real one. IsBackground keeps it from holding the process open if Stop is
        /// never called.
        /// </summary>
        public FeatureWorkerITM ()
        {
            _Adapter = new NoITMDeviceAdapter ();
            _WorkThread = new Thread(PrivateWorkThreadRun) { IsBackground = true };
            _WorkThread.Start ();
        }

        #endregion constructor and destructor

        #region public

        /// <summary>
        /// Only hands the tick over to the worker thread and returns: the device
        /// round-trips of a tick run on that thread (PrivateWorkThreadRun).
        /// </summary>
        public void Work (double Time, double DeltaTime)
        {
            // The lock makes Time, DeltaTime and the pending flag one consistent set for the
            // worker thread.
            lock (_PendingWorkLock)
            {
                _PendingWorkTime = Time;
                _PendingWorkDeltaTime = DeltaTime;
                _HasPendingWork = true;
            }
            // Signalled after the lock is released, so the woken thread can take the lock straight
            // away.
            _WorkPending.Set();
        }

        /// <summary>
        /// The device round-trips of a tick, run on the worker thread.
        /// </summary>
        private void PrivateWorkThreadRun ()
        {
            // The exit flag is checked both here and after waking, so the signal Stop sends ends
            // the loop without running another tick.
            while (!_WorkThreadExitRequested)
            {
                _WorkPending.WaitOne();
                if (_WorkThreadExitRequested)
                {
                    break;
                }
                double time;
                double deltaTime;
                lock (_PendingWorkLock)
                {
                    // A signal can arrive for a tick the previous round already took, so such an
                    // empty wake-up is skipped.
                    if (!_HasPendingWork)
                    {
                        continue;
                    }
                    time = _PendingWorkTime;
                    deltaTime = _PendingWorkDeltaTime;
                    _HasPendingWork = false;
                }
                // A throwing tick is logged and the loop goes on, so one failing device round-trip
                // never ends the thread. The next tick simply tries again.
                try
                {
                    PrivateWorkTick(time, deltaTime);
                }
                catch (Exception ex)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "FeatureWorkerITM::PrivateWorkThreadRun " + ex.Message);
                }
            }
        }

        private void PrivateWorkTick (double Time, double DeltaTime)
        {
            // The whole tick holds _DeviceLocker, so callbacks, SetPage and DeviceSet wait for it
            // to finish and never see a half-updated wake state.
            lock (_DeviceLocker)
            {
                // Evaluated on every tick, before any early return. It is true only for an
                // available, enabled adapter with a GTSWX or FormV3 wheel whose current wheel page
                // passes IsItmPage, so disabling ITM also turns it off.
                ItmBlackoutWorkaround.SetWheelItmPageActive(
                    _Adapter.IsAvaiable() && _isITMEnabled && (_Adapter.HasGtswxITM() || _Adapter.HasFormV3ITM()) && ItmBlackoutWorkaround.IsItmPage(_ItmState.PageGet(PrivateWheelDisplay())));

                if (!_Adapter.IsAvaiable())
                {
                    return;     // sets the workarounds back when the device goes away
                }

                if (!_isITMEnabled)
                {
                    return;
                }

                // Order matters. The subscription and wake are handled first. Reported pages are
                // read before CheckFavoritePages so favourites are compared with this tick's
                // reports, not the previous one's.
                PrivateAcquireSubscription();

                PrivateReadPagesFromDevice();

                ProcessCommando();

                CheckFavoritePages();
            }
        }

        /// <summary>
        /// The thread is stopped and joined first, so no tick writes pages while the final sequence
        /// goes out. Join would block forever if Stop ran on the worker thread itself.
        /// </summary>
        public void Stop ()
        {
            _WorkThreadExitRequested = true;
            _WorkPending.Set();
            _WorkThread.Join();

            if (_Adapter != null)
            {
                // After detaching the callbacks, it sets analysis page 1, writes Legacy pages to
                // devices 3 and 4 with 200 ms pauses between writes, and then disables the
                // adapter.
                _Adapter.UnsubscribeCallbacks();

                _Adapter.ITMAnalysisPageSet(1);

                Thread.Sleep(200);

                _Adapter.ItmPageSet(3, 6);

                Thread.Sleep(200);

                _Adapter.ItmPageSet(4, 5);

                Thread.Sleep(200);

                _Adapter.ItmPageSet(3, 6);

                Thread.Sleep(200);

                _Adapter.ItmPageSet(3, 6);

                Thread.Sleep(200);

                _Adapter.Enable(false);
            }
        }

        /// <summary>
        /// Taken under _DeviceLocker so it never reads while a tick or DeviceSet is switching the
        /// adapter.
        /// </summary>
        public ITM_SUBSCRIBED_DATA GetSubscribtionData ()
        {
            lock (_DeviceLocker)
            {
                return _Adapter.SubscribedDataGet();
            }
        }

        /// <summary>
        /// The swap happens under the lock, so a tick never changes adapters halfway through. The
        /// reset of subscription state waits for the next tick through _DeviceChanged.
        /// </summary>
        public void DeviceSet (IDeviceITMAdapter ItmAdapter)
        {
            lock (_DeviceLocker)
            {
                _Adapter = ItmAdapter;
                _DeviceChanged = true;
            }
        }

        public void SetParameterCommand (ITMParameterCommando NewState)
        {
            // Replaces any command still waiting; only the latest one reaches the adapter.
            lock (_CommandoLocker)
            {
                _ParamerCommand = NewState;
            }
        }

        #endregion public

        #region private

        /// <summary>
        /// Session start: on the first tick after a device connect start reading the ITM
        /// subscription, and restart the session when the subscription comes up empty.
        /// </summary>
        private void PrivateAcquireSubscription ()
        {
            // A new adapter starts a fresh session: attempts, wake stage, timestamps and any kept
            // Legacy from the old device are cleared before the first acquire.
            if (_DeviceChanged)
            {
                _DeviceChanged = false;
                _SubscriptionAttempts = 0;
                _SubscriptionParameters = 0;
                _SubscriptionNextTry = DateTime.MinValue;
                _WakeStage = WakeStage.Idle;
                _WakeImmediately = false;
                _UnsolicitedLegacyAt = DateTime.MinValue;
                _SubscriptionLastNonZeroAt = DateTime.MinValue;
                _FastWakeTargetAt = DateTime.MinValue;
                _LegacyKeptByDevice = false;
            }
            // A released keep is handled here, so the wake restart runs on the work thread under
            // _DeviceLocker.
            if (_WakeOnKeepRelease)
            {
                _WakeOnKeepRelease = false;
                PrivateWakeAfterKeep();
            }

            // Checks the current data first; an acquire is only issued further down, when this
            // comes back empty.
            int parameterCount = PrivateSubscribedParameterCount();
            if (0 < parameterCount)
            {
                // True only on the change from empty to filled, so SubscriptionAcquired fires once
                // per acquisition rather than on every tick.
                bool gotParameters = _SubscriptionParameters == 0;
                _SubscriptionParameters = parameterCount;
                _SubscriptionLastNonZeroAt = DateTime.Now;
                _SubscriptionEmptySince = DateTime.MinValue;
                // Success resets the ladder, so a later loss starts again from fast attempts.
                _SubscriptionAttempts = 0;
                _SubscriptionNextTry = DateTime.MinValue;
                _WakeImmediately = false;
                _UnsolicitedLegacyAt = DateTime.MinValue;
                if (_WakeStage == WakeStage.TargetSent)
                {
                    _WakeStage = WakeStage.Idle;   // the target page got through, the device sends again
                }
                if (gotParameters)
                {
                    SubscriptionAcquired?.Invoke();
                }
                return;
            }

            // The keeps stand until their session ends, whatever the output does.
            if (_LegacyKeptByDevice)
            {
                // Resetting the empty clock means the grace starts from zero once the keep ends.
                _SubscriptionEmptySince = DateTime.MinValue;
                return;
            }

            // Reached only when the subscription had parameters before and is empty now.
            if (0 < _SubscriptionParameters)
            {
                // The subscription went empty: wait out the grace, then restart the ladder.
                if (_SubscriptionEmptySince == DateTime.MinValue)
                {
                    // The first empty tick only starts the clock; no restart happens yet.
                    _SubscriptionEmptySince = DateTime.Now;
                    return;
                }
                bool unsolicitedLegacyFresh = PrivateUnsolicitedLegacyIsFresh();
                // Example: empty for 600 ms with an unsolicited Legacy 1 s ago gives a grace of
                // 500 ms, so the ladder restarts now with _WakeImmediately true. Without that
                // report it waits until 2000 ms.
                int logGraceMs = unsolicitedLegacyFresh ? UnsolicitedLegacyGraceMs : SubscriptionLostGraceMs;
                if ((DateTime.Now - _SubscriptionEmptySince).TotalMilliseconds < logGraceMs)
                {
                    return;
                }
                _SubscriptionEmptySince = DateTime.MinValue;
                _SubscriptionParameters = 0;
                _SubscriptionAttempts = 0;
                _SubscriptionNextTry = DateTime.MinValue;
                _WakeStage = WakeStage.Idle;
                // A fresh unsolicited Legacy skips the waiting attempts, and the wake goes out on
                // the first empty attempt.
                _WakeImmediately = unsolicitedLegacyFresh;
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "ITM subscription lost, waking again" + (unsolicitedLegacyFresh ? " (unsolicited Legacy, skipping the ladder)" : ""));
            }

            // Throttles acquire calls to the retry spacing chosen on the previous attempt.
            if (DateTime.Now < _SubscriptionNextTry)
            {
                return;
            }

            // Example: attempt 15 schedules the next try 500 ms later, attempt 16 schedules it
            // 5000 ms later.
            _SubscriptionAttempts++;
            _SubscriptionNextTry = DateTime.Now.AddMilliseconds(
                _SubscriptionAttempts <= FastAttempts ? FastRetryMs : SlowRetryMs);

            _Adapter.AquireITMSubscribedData();
            _SubscriptionParameters = PrivateSubscribedParameterCount();
            if (0 < _SubscriptionParameters)
            {
                _SubscriptionLastNonZeroAt = DateTime.Now;
                // Raised here as well, because the count is now non-zero and the next tick's
                // gotParameters check will not see a change.
                SubscriptionAcquired?.Invoke();
            }
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "ITM subscription attempt=" + _SubscriptionAttempts + " parameters=" + _SubscriptionParameters);

            // First connect (no non-zero subscription yet): wake after FirstWakeAttempts
            // attempts. Reconnect: wake after the FastAttempts.
            bool firstConnect = DateTime.MinValue == _SubscriptionLastNonZeroAt;
            int firstWakeAttempt = firstConnect ? FirstWakeAttempts : FastAttempts;
            // Waking needs an empty result and either an immediate wake or enough attempts: the
            // 4th on a first connect, the 16th on a reconnect.
            if (_SubscriptionParameters == 0 && (_WakeImmediately || firstWakeAttempt < _SubscriptionAttempts))
            {
                // No wake while Legacy is kept or every display is on Legacy by choice.
                if (!_LegacyKeptByDevice && !PrivateEveryDisplayOnLegacyByChoice())
                {
                    PrivateWakeSubscription();
                    // On a first connect within the fast attempts, the retry is re-spaced. After
                    // the Legacy step it waits 1000 ms for the target step; after any other step
                    // it waits 5000 ms.
                    if (firstConnect && _SubscriptionAttempts <= FastAttempts)
                    {
                        _SubscriptionNextTry = DateTime.Now.AddMilliseconds(
                            _WakeStage == WakeStage.LegacySent ? WakeTargetDelayMs : SlowRetryMs);
                    }
                }
            }
        }

        /// <summary>
        /// Wakes the subscription in steps: Legacy pages on the present devices first,
        /// then the target pages, then back to Legacy for the next round.
        /// </summary>
        private void PrivateWakeSubscription ()
        {
            // Nudging a device the app paused would write a page and pull the pause down.
            if (PrivateDisplayTestHeld())
            {
                return;
            }
            // Step one: Legacy page 6 to the base and wheel, Legacy page 5 to device 4, each only
            // when present.
            if (_WakeStage == WakeStage.Idle)
            {
                _WakeStage = WakeStage.LegacySent;
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "ITM wake stage=legacy");
                PrivateWakeDevice(1, 6, _Adapter.HasBaseITM());
                PrivateWakeDevice(3, 6, _Adapter.HasBMEITM() || _Adapter.HasGtswxITM() || _Adapter.HasFormV3ITM());
                PrivateWakeDevice(4, 5, _Adapter.HasBentleyITM());

                // Both write steps end with this adapter call.
                _Adapter.StopSetBaseStartup();
                return;
            }
            // Step two can be reached either from the next tick or earlier from
            // EventItmPageChangedCallback, whichever comes first after the Legacy writes.
            if (_WakeStage == WakeStage.LegacySent)
            {
                _WakeStage = WakeStage.TargetSent;
                if (_WakeImmediately)
                {
                    // Stamped only for an immediate wake, so PrivateNoteUnsolicitedLegacy can
                    // recognise a Legacy the device asserts again right after this target.
                    _FastWakeTargetAt = DateTime.Now;
                }
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "ITM wake stage=target");
                PrivateWakeTargets();

                _Adapter.StopSetBaseStartup();
                return;
            }

            // TargetSent and it still came back empty: back to Legacy for the next round.
            if (_WakeStage == WakeStage.TargetSent)
            {
                // A third call writes nothing and only returns to Idle, so a full round takes
                // three calls and the next one starts with Legacy again.
                _WakeStage = WakeStage.Idle;
            }
        }

        /// <summary>
        /// Favorite page first, then the last real page, then the reported page, else
        /// the wake page.
        /// </summary>
        private void PrivateWakeTargets ()
        {
            // Only logs the wheel choice; the line below computes it again for the write.
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "ITM wake target wheel fav=" + PrivateWheelFavPage() + " last=" + PrivateWheelLastPage() + " reported=" + PrivateWheelPage() + " -> " + PrivateTargetPage(PrivateWheelFavPage(), PrivateWheelLastPage(), PrivateWheelPage(), 6));

            // Each display gets its own fallback chain. The Legacy page is excluded, 6 for base
            // and wheel and 5 for device 4, so the target always moves the display off Legacy.
            PrivateWakeDevice(1, PrivateTargetPage(_PageBaseFav, _ItmState.LastRealPageGet(ItmDisplay.Base), _ItmState.PageGet(ItmDisplay.Base), 6), _Adapter.HasBaseITM());
            PrivateWakeDevice(3, PrivateTargetPage(PrivateWheelFavPage(), PrivateWheelLastPage(), PrivateWheelPage(), 6), _Adapter.HasBMEITM() || _Adapter.HasGtswxITM() || _Adapter.HasFormV3ITM());
            PrivateWakeDevice(4, PrivateTargetPage(_PageBentleyFav, _ItmState.LastRealPageGet(ItmDisplay.Bentley), _ItmState.PageGet(ItmDisplay.Bentley), 5), _Adapter.HasBentleyITM());
        }

        /// <summary>
        /// Returns the first positive candidate that differs from LegacyPage, in the order
        /// favourite, last real, known, else WakePage. Example: fav -1, last 3, known 6, Legacy 6
        /// gives 3. With LegacyFavouriteAllowed, a favourite equal to Legacy (6 == 6) is returned
        /// at once.
        /// </summary>
        private int PrivateTargetPage(int FavouritePage, int LastRealPage, int KnownPage, int LegacyPage, bool LegacyFavouriteAllowed = false)
        {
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
            return WakePage;
        }

        /// <summary>
        /// Uses the same GTSWX, then FormV3, then BME priority as PrivateWheelPage and
        /// PrivateWheelDisplay, so favourite, page and display always refer to the same wheel.
        /// </summary>
        private int PrivateWheelFavPage()
        {
            if (_Adapter.HasGtswxITM()) { return _PageGtswxFav; }
            if (_Adapter.HasFormV3ITM()) { return _PageFormV3Fav; }
            return _PageBmeFav;
        }

        private int PrivateWheelPage()
        {
            if (_Adapter.HasGtswxITM()) { return _ItmState.PageGet(ItmDisplay.Gtswx); }
            if (_Adapter.HasFormV3ITM()) { return _ItmState.PageGet(ItmDisplay.FormV3); }
            return _ItmState.PageGet(ItmDisplay.Bme);
        }

        /// <summary>
        /// Device 1 maps to Base and device 4 to Bentley; any other id is taken as the wheel on
        /// device 3.
        /// </summary>
        private ItmDisplay PrivateDisplayFor(int Device)
        {
            if (Device == 1) { return ItmDisplay.Base; }
            if (Device == 4) { return ItmDisplay.Bentley; }
            return PrivateWheelDisplay();
        }

        /// <summary>
        /// Every present display must be on Legacy by choice. With no display present it returns
        /// false, so an empty adapter never suppresses the wake.
        /// </summary>
        private bool PrivateEveryDisplayOnLegacyByChoice()
        {
            bool anyPresent = false;
            if (_Adapter.HasBaseITM())
            {
                anyPresent = true;
                if (!_ItmState.IsOnLegacyByChoice(ItmDisplay.Base))
                {
                    return false;
                }
            }
            if (_Adapter.HasBentleyITM())
            {
                anyPresent = true;
                if (!_ItmState.IsOnLegacyByChoice(ItmDisplay.Bentley))
                {
                    return false;
                }
            }
            if (_Adapter.HasBMEITM() || _Adapter.HasGtswxITM() || _Adapter.HasFormV3ITM())
            {
                anyPresent = true;
                if (!_ItmState.IsOnLegacyByChoice(PrivateWheelDisplay()))
                {
                    return false;
                }
            }
            return anyPresent;
        }

        /// <summary>
        /// Polls every present display on every tick with the same device ids the wake uses. The
        /// tick passes true where the page callbacks pass false.
        /// </summary>
        private void PrivateReadPagesFromDevice ()
        {
            if (_Adapter.HasBaseITM())
            {
                _ItmState.PageReportedByDevice(ItmDisplay.Base, _Adapter.DeterminePageFromData(1), true);
            }
            if (_Adapter.HasBentleyITM())
            {
                _ItmState.PageReportedByDevice(ItmDisplay.Bentley, _Adapter.DeterminePageFromData(4), true);
            }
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

        private void PrivateNoteUnsolicitedLegacy(ushort DeviceId)
        {
            // Works out whether the reporting device now shows its Legacy page: 6 for base and
            // wheel, 5 for device 4. Several wheel flags may match device 3, so the results are
            // OR-ed.
            bool onLegacy = false;
            if (_Adapter.HasBaseITM() && DeviceId == 1) { onLegacy |= _ItmState.PageGet(ItmDisplay.Base) == 6; }
            if (_Adapter.HasGtswxITM() && DeviceId == 3) { onLegacy |= _ItmState.PageGet(ItmDisplay.Gtswx) == 6; }
            if (_Adapter.HasBMEITM() && DeviceId == 3) { onLegacy |= _ItmState.PageGet(ItmDisplay.Bme) == 6; }
            if (_Adapter.HasBentleyITM() && DeviceId == 4) { onLegacy |= _ItmState.PageGet(ItmDisplay.Bentley) == 5; }
            if (_Adapter.HasFormV3ITM() && DeviceId == 3) { onLegacy |= _ItmState.PageGet(ItmDisplay.FormV3) == 6; }

            // A report off Legacy lifts a keep, but only one held by this same device.
            if (!onLegacy)
            {
                if (_LegacyKeptByDevice && _LegacyKeptDeviceId == DeviceId)
                {
                    _LegacyKeptByDevice = false;
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "ITM device=" + DeviceId + " left its Legacy screen");
                }
                return;
            }

            // Legacy already kept, or put there by the app: nothing to note.
            if (_LegacyKeptByDevice)
            {
                return;
            }
            // A Legacy the app chose is not unsolicited.
            if (_ItmState.IsOnLegacyByChoice(PrivateDisplayFor(DeviceId)))
            {
                return;
            }

            // Mid-wake the pages the host sends come back over the wire as well.
            if (_WakeStage != WakeStage.Idle)
            {
                return;
            }

            // Only a Legacy report within LegacyReassertWindowMs of the last non-empty
            // subscription counts.
            if (DateTime.MinValue == _SubscriptionLastNonZeroAt)
            {
                return;
            }
            if ((DateTime.Now - _SubscriptionLastNonZeroAt).TotalMilliseconds > LegacyReassertWindowMs)
            {
                return;
            }
            // Example: a target sent 800 ms before a Legacy report is inside the 2000 ms window,
            // so Legacy is kept.
            bool afterFastWakeTarget = DateTime.MinValue != _FastWakeTargetAt
                && (DateTime.Now - _FastWakeTargetAt).TotalMilliseconds < LegacyReassertWindowMs;
            // Only on device 3 with formV3 or GTSWX, and only when the tuning menu key was
            // pressed right before the Legacy report.
            bool inTuningMenu = 3 == DeviceId && (_Adapter.HasFormV3ITM() || _Adapter.HasGtswxITM())
                && LogHelper.TuningMenuButton.HeldWithin(TuningButtonWindowMs);
            // Either cue turns the report into a keep. No wake or page is sent back until a host
            // write, an app choice, a keep release or a non-Legacy report from this device lifts
            // it.
            if (afterFastWakeTarget || inTuningMenu)
            {
                _FastWakeTargetAt = DateTime.MinValue;
                _UnsolicitedLegacyAt = DateTime.MinValue;
                _LegacyKeptDeviceId = DeviceId;
                _LegacyKeptByDevice = true;
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "ITM Legacy " + (inTuningMenu ? "paged to on" : "re-asserted by") + " device=" + DeviceId + ", leaving it there");
                return;
            }
            // Any other qualifying report only shortens the grace of a lost subscription for
            // UnsolicitedLegacyWindowMs.
            _UnsolicitedLegacyAt = DateTime.Now;
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "ITM unsolicited Legacy device=" + DeviceId);
        }

        private bool PrivateUnsolicitedLegacyIsFresh()
        {
            // MinValue means no report is pending; otherwise the report is fresh for 5000 ms.
            if (DateTime.MinValue == _UnsolicitedLegacyAt)
            {
                return false;
            }
            return (DateTime.Now - _UnsolicitedLegacyAt).TotalMilliseconds < UnsolicitedLegacyWindowMs;
        }

        /// <summary>
        /// One wake page command to a present device.
        /// </summary>
        private void PrivateWakeDevice (int Device, int Page, bool IsPresent)
        {
            // Absent devices are skipped silently, so the wake can call this for every display
            // type.
            if (!IsPresent)
            {
                return;
            }
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "ITM wake device=" + Device + " page=" + Page);
            // The state records the page only when the adapter reports the write succeeded.
            if (_Adapter.ItmPageSet(Device, Page))
            {
                _ItmState.PageWrittenByHost(PrivateDisplayFor(Device), Page, true);
            }
        }

        /// <summary>
        /// Number of non-zero parameter ids in the subscription packet; only the non-zero
        /// ids count as a successful acquire.
        /// </summary>
        private int PrivateSubscribedParameterCount ()
        {
            ITM_SUBSCRIBED_DATA subscribed = _Adapter.SubscribedDataGet();
            // A missing packet or parameter list counts as zero, which the callers treat as an
            // empty subscription.
            if (subscribed == null || subscribed.ParamInfo == null)
            {
                return 0;
            }
            int count = 0;
            // Entries with id 0 are skipped; for example, ids 5, 0, 7 give 2.
            foreach (FS_ITM_PARAM_INFO paramInfo in subscribed.ParamInfo)
            {
                if (paramInfo.IdParam != 0)
                {
                    count++;
                }
            }
            return count;
        }

        private void ProcessCommando ()
        {
            ITMParameterCommando command = null;

            // Taking and clearing in one locked step means each command is applied at most once.
            // The adapter call then runs outside _CommandoLocker but still inside the tick's
            // _DeviceLocker.
            lock (_CommandoLocker)
            {
                command = _ParamerCommand;
                _ParamerCommand = null;
            }

            if (command == null)
            {
                return;
            }

            _Adapter.ITMParameterSet(command.Parameters, command.SubmitUnits);
        }

        /// <summary>
        /// Returns false only when the adapter is unavailable; otherwise true, even without a base.
        /// </summary>
        public bool EventItmAnalysisPageChangedCallback ()
        {
            lock (_DeviceLocker)
            {
                if (!_Adapter.IsAvaiable())
                {
                    return false;
                }

                // ANALYSIS lives on the BASE device (device id 1).
                if (_Adapter.HasBaseITM ())
                {
                    int analysisPage = _Adapter.ITMAnalysisPageGet ();

                    // Analysis 6 is stored as base page 6, and analysis 1 to 5 as base page 0. Any
                    // other value leaves the state unchanged.
                    if (analysisPage == 6)
                    {
                        _ItmState.PageReportedByDevice(ItmDisplay.Base, 6, false);
                    }
                    else if (analysisPage > 0 && analysisPage < 6)
                    {
                        _ItmState.PageReportedByDevice(ItmDisplay.Base, 0, false);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Always returns true; an unavailable adapter only skips the page reads.
        /// </summary>
        public bool EventItmPageChangedCallback (ushort DeviceId)
        {
            lock (_DeviceLocker)
            {
                // Any report during LegacySent, even from a device that is gone, triggers the
                // target step right away instead of waiting for the next tick.
                if (_WakeStage == WakeStage.LegacySent)
                {
                    PrivateWakeSubscription();   // Legacy went out, this device's report is the cue for the target page
                }

                if (!_Adapter.IsAvaiable())
                {
                    return true;
                }

                // device id 1 = BASE
                if (_Adapter.HasBaseITM () && DeviceId == 1)
                {
                    _Adapter.StopSetBaseStartup();

                    int pageBase = _Adapter.DeterminePageFromData (1);
                    _ItmState.PageReportedByDevice(ItmDisplay.Base, pageBase, false);

                    // Seeing the favourite resets the attempt counter, so later drifts get three
                    // fresh writes.
                    if (pageBase == _PageBaseFav)
                    {
                        _FavouriteAttemptsBase = 0;
                    }

                    // A base on page 6 while analysis 1 to 5 is active is recorded as page 0, the
                    // same mapping as the analysis callback.
                    if (pageBase == 6)
                    {
                        int analysisPage = _Adapter.ITMAnalysisPageGet ();
                        if (analysisPage > 0 && analysisPage < 6)
                        {
                            _ItmState.PageReportedByDevice(ItmDisplay.Base, 0, false);
                        }
                    }

                    // Restarting the timer keeps CheckFavoritePages from overwriting a page the
                    // device just changed to until the base duration has passed.
                    _PageBaseStartTime = DateTime.Now;
                }

                // All three wheel checks run for device 3. They share _FavouriteAttemptsWheel, and
                // whichever wheel flags the adapter reports are updated.
                if (_Adapter.HasGtswxITM () && DeviceId == 3)
                {
                    int pageGtswx = _Adapter.DeterminePageFromData (3);
                    _ItmState.PageReportedByDevice(ItmDisplay.Gtswx, pageGtswx, false);

                    if (pageGtswx == _PageGtswxFav)
                    {
                        _FavouriteAttemptsWheel = 0;
                    }

                    _PageGtswxStartTime = DateTime.Now;
                }

                if (_Adapter.HasBMEITM () && DeviceId == 3)
                {
                    int pageBme = _Adapter.DeterminePageFromData (3);
                    _ItmState.PageReportedByDevice(ItmDisplay.Bme, pageBme, false);

                    if (pageBme == _PageBmeFav)
                    {
                        _FavouriteAttemptsWheel = 0;
                    }

                    _PageBmeStartTime = DateTime.Now;
                }

                // device id 4 = Bentley
                if (_Adapter.HasBentleyITM () && DeviceId == 4)
                {
                    int pageBentley = _Adapter.DeterminePageFromData (4);
                    _ItmState.PageReportedByDevice(ItmDisplay.Bentley, pageBentley, false);

                    if (pageBentley == _PageBentleyFav)
                    {
                        _FavouriteAttemptsBentley = 0;
                    }

                    _PageBentleyStartTime = DateTime.Now;
                }

                if (_Adapter.HasFormV3ITM () && DeviceId == 3)
				{
                    int pageFormV3 = _Adapter.DeterminePageFromData (3);
                    _ItmState.PageReportedByDevice(ItmDisplay.FormV3, pageFormV3, false);

					if (pageFormV3 == _PageFormV3Fav)
					{
						_FavouriteAttemptsWheel = 0;
					}

					_PageFormV3StartTime = DateTime.Now;
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "   Device: FormV3");
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "   Detected Page:   " + pageFormV3);
				}

                // Runs after the pages are stored, so it judges Legacy from this report.
                PrivateNoteUnsolicitedLegacy(DeviceId);

                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "<< FeatureWorkerITM()::EventItmPageChangedCallback()");
            }
            return true;
        }

        /// <summary>
        /// Always called internally from the ITM work thread.
        /// </summary>
        private void CheckFavoritePages ()
        {
            // No favorite page while the displays are held.
            if (PrivateDisplayTestHeld())
            {
                return;
            }
            // A write happens only when the favourite is set, differs from the current page, has
            // fewer than 3 attempts, and the page has been quiet for the duration. Example: fav 2,
            // page 4, quiet 1500 ms with 1000 ms duration gives SetPage(1, 2, 1, false) and
            // attempts 1.
            if (_Adapter.HasBaseITM () && _PageBaseFav != _ItmState.PageGet(ItmDisplay.Base) && _PageBaseFav != -1 && FavouriteAttemptsMax > _FavouriteAttemptsBase)
            {
                // Do not fight the device when it is on analysis screen
                int analysisPage = _Adapter.ITMAnalysisPageGet ();

                // While the base shows page 0 with analysis 1 to 5, the timer keeps moving
                // forward, so the favourite is never written over the analysis screen.
                if (analysisPage > 0 && analysisPage < 6 && _ItmState.PageGet(ItmDisplay.Base) == 0)
                {
                    _PageBaseStartTime = DateTime.Now;
                }
                else if ((DateTime.Now - _PageBaseStartTime).TotalMilliseconds > _PageBaseDurationInMs && _PageBaseFav > 0)
                {
                    // startTimer false: SetPage restarts the base timer only if no analysis page 1
                    // to 5 is active.
                    SetPage (1, _PageBaseFav, 1, false);
                    _FavouriteAttemptsBase++;
                }
            }

            // The BME favourite is skipped whenever device 4 is present.
            if (_Adapter.HasBMEITM () && !_Adapter.HasBentleyITM() && _PageBmeFav != _ItmState.PageGet(ItmDisplay.Bme) && _PageBmeFav != -1 && FavouriteAttemptsMax > _FavouriteAttemptsWheel)
            {
                if ((DateTime.Now - _PageBmeStartTime).TotalMilliseconds > _PageBmeDurationInMs && _PageBmeFav > 0)
                {
                    SetPage (3, _PageBmeFav, 3);
                    _FavouriteAttemptsWheel++;
                }
            }

            if (_Adapter.HasBentleyITM() && _PageBentleyFav != _ItmState.PageGet(ItmDisplay.Bentley) && _PageBentleyFav != -1 && FavouriteAttemptsMax > _FavouriteAttemptsBentley)
            {
                if ((DateTime.Now - _PageBentleyStartTime).TotalMilliseconds > _PageBentleyDurationInMs && _PageBentleyFav > 0)
                {
                    SetPage (4, _PageBentleyFav, 4);
                    _FavouriteAttemptsBentley++;
                }
            }

			if (_Adapter.HasGtswxITM() && _PageGtswxFav != _ItmState.PageGet(ItmDisplay.Gtswx) && _PageGtswxFav != -1 && FavouriteAttemptsMax > _FavouriteAttemptsWheel)
			{
                if ((DateTime.Now - _PageGtswxStartTime).TotalMilliseconds > _PageGtswxDurationInMs && _PageGtswxFav > 0)
                {
					// 5 is the ItmDevice value SetPage requires for a GTSWX write on device 3.
					SetPage (3, _PageGtswxFav, 5);   // 5 = GTSWX (fixed device id)
                    _FavouriteAttemptsWheel++;
                }
            }

			if (_Adapter.HasFormV3ITM() && _PageFormV3Fav != _ItmState.PageGet(ItmDisplay.FormV3) && _PageFormV3Fav != -1 && FavouriteAttemptsMax > _FavouriteAttemptsWheel)
			{
                if ((DateTime.Now - _PageFormV3StartTime).TotalMilliseconds > _PageFormV3DurationInMs && _PageFormV3Fav > 0)
                {
					SetPage (3, _PageFormV3Fav, 6);  // 6 = FormV3 (fixed device id)
                    _FavouriteAttemptsWheel++;
                }
            }
        }

        /// <summary>
        /// Does not relate to favorite pages
        /// </summary>
        public void SetAnalysisPage (int Page)
        {
            // The adapter write and the state update happen under one lock, so a tick never sees
            // one without the other.
            lock (_DeviceLocker)
            {
                if (!_Adapter.IsAvaiable())
                {
                    return;
                }

                _Adapter.ITMAnalysisPageSet (Page);
                _ItmState.AnalysisRequestedByApp(Page);
            }
        }

        /// <summary>
        /// Which ITM receivers are connected, as a bit field: 1 = BASE, 2 = BME wheel,
        /// 8 = Bentley, 16 = GTSWX, 32 = Form V3. -1 = no device.
        /// </summary>
        public int ConnectedItmDevice ()
        {
            // Example: base plus GTSWX gives 1 | 16 = 17. An available adapter with none of these
            // returns -1, the same as an unavailable one.
            int devices = 0;

			lock (_DeviceLocker)
			{
				if (!_Adapter.IsAvaiable())
				{
					return -1;
				}

                if (_Adapter.HasBaseITM ()) devices |= 1;
                if (_Adapter.HasBMEITM ()) devices |= 2;
				if (_Adapter.HasBentleyITM()) devices |= 8;
				if (_Adapter.HasGtswxITM()) devices |= 16;
				if (_Adapter.HasFormV3ITM()) devices |= 32;
			}

			return devices != 0 ? devices : -1;
		}
        
        /// <summary>
        /// Re-applies the page of the given device: the favorite page, else the last real
        /// page, else the reported page. A no-op when no device is available.
        /// </summary>
        public void SetPageRestore (int Device, int ItmDevice)
        {
            // The target is chosen under the lock, which is released before SetPage takes it
            // again. The base write passes startTimer false; the others restart their timers.
            int page;
            lock (_DeviceLocker)
            {
                if (!_Adapter.IsAvaiable())
                {
                    return;
                }

                if (Device == 1)
                {
                    // LegacyFavouriteAllowed true: a favourite equal to Legacy is restored as
                    // well, unlike in the wake.
                    page = PrivateTargetPage(_PageBaseFav, _ItmState.LastRealPageGet(ItmDisplay.Base), _ItmState.PageGet(ItmDisplay.Base), 6, true);
                }
                else if (Device == 4)
                {
                    page = PrivateTargetPage(_PageBentleyFav, _ItmState.LastRealPageGet(ItmDisplay.Bentley), _ItmState.PageGet(ItmDisplay.Bentley), 5, true);
                }
                else
                {
                    page = PrivateTargetPage(PrivateWheelFavPage(), PrivateWheelLastPage(), PrivateWheelPage(), 6, true);
                }
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "ITM page restore device=" + Device + " page=" + page);
            }

            SetPage(Device, page, ItmDevice, Device != 1);
        }

        /// <summary>
        /// Parks the displays on Legacy while the hold runs. Nested holds are collapsed
        /// into the first one.
        /// </summary>
        public IDisposable DisplayTestHold ()
        {
            // Only the first hold parks the displays. Nested holds just raise the count, and each
            // returned scope releases exactly one hold when disposed.
            lock (_DisplayTestLocker)
            {
                _DisplayTestHoldCount++;
                if (_DisplayTestHoldCount > 1)
                {
                    return new DisplayTestScope(this);
                }
            }

            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "ITM display test: parking the displays on Legacy");

            // With ITM off the device is enabled for the test; it is turned back off when
            // the last hold is released.
            _DisplayTestEnabledItm = false;
            // Turns ITM on for the test only when it is off and a present display needs it; the
            // adapter's result records whether that happened.
            lock (_DeviceLocker)
            {
                if (!_ItmState.IsEnabled() && PrivateDisplayTestNeedsItmOn())
                {
                    _DisplayTestEnabledItm = _Adapter.Enable(true);
                }
            }

            // Parking runs outside _DisplayTestLocker and sleeps 400 ms, so the caller blocks for
            // about that long.
            PrivateDisplayTestPark();
            return new DisplayTestScope(this);
        }

        /// <summary>
        /// True for a GTSWX or FormV3 wheel, false for a BME wheel alone, and true when no wheel is
        /// present.
        /// </summary>
        private bool PrivateDisplayTestNeedsItmOn ()
        {
            if (_Adapter.HasGtswxITM() || _Adapter.HasFormV3ITM())
            {
                return true;
            }
            return !_Adapter.HasBMEITM();
        }

        private bool PrivateDisplayTestHeld ()
        {
            lock (_DisplayTestLocker)
            {
                // Both the test hold and the push keep count, so the wake and the favourite writes
                // stop for either.
                return _DisplayTestHoldCount > 0 || _DisplayKeepCount > 0;
            }
        }

        /// <summary>
        /// The wheel is parked once on device 3, with ItmDevice 5, 6 or 3 chosen by the same GTSWX,
        /// FormV3, BME priority.
        /// </summary>
        private void PrivateDisplayTestPark ()
        {
            lock (_DeviceLocker)
            {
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
            }
            // The Legacy sets get one interval to reach the devices.
            Thread.Sleep(DisplayTestParkSettleMs);
        }

        /// <summary>
        /// A display already on Legacy is first moved to the wake page, then set to Legacy
        /// again. With an empty subscription such a display is left as it is.
        /// </summary>
        private void PrivateDisplayTestParkOne (int Device, int ItmDevice, ItmDisplay Display, int LegacyPage, bool IsPresent)
        {
            if (!IsPresent)
            {
                return;
            }
            // The page is recorded before parking. Restoring it later relies on this value, and 0
            // leads to SetPageRestore.
            _DisplayTestPageBefore[(int)Display] = _ItmState.PageGet(Display);
            // Writing Legacy again to a display already on it may not produce a change, so it
            // first goes to WakePage and then back to Legacy. Example: Base on 6 with parameters
            // gives writes 1, then 6.
            if (LegacyPage == _ItmState.PageGet(Display))
            {
                if (0 >= PrivateSubscribedParameterCount())
                {
                    return;
                }
                SetPage(Device, WakePage, ItmDevice, false);
            }
            SetPage(Device, LegacyPage, ItmDevice, false);
        }

        /// <summary>
        /// Restores the pages when the last hold is released. The displays stay on Legacy
        /// when ITM is off.
        /// </summary>
        private void PrivateDisplayTestRelease ()
        {
            lock (_DisplayTestLocker)
            {
                // The decrement stops at zero, so an unmatched release cannot push the count below
                // it.
                if (_DisplayTestHoldCount > 0)
                {
                    _DisplayTestHoldCount--;
                }
                if (_DisplayTestHoldCount > 0)
                {
                    return;
                }
            }

            lock (_DeviceLocker)
            {
                // With ITM off the displays stay parked. ITM is only turned off again if the hold
                // turned it on.
                if (!_ItmState.IsEnabled())
                {
                    if (_DisplayTestEnabledItm)
                    {
                        _Adapter.Enable(false);
                        _DisplayTestEnabledItm = false;
                    }
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "ITM display test: ITM is off, leaving the displays on Legacy");
                    return;
                }
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "ITM display test: restoring the pages");
                // Restores the same display set that was parked, in the same order, with the same
                // wheel priority.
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
        }

        private void PrivateDisplayTestRestoreOne (int Device, int ItmDevice, ItmDisplay Display, bool IsPresent)
        {
            if (!IsPresent)
            {
                return;
            }
            int before = _DisplayTestPageBefore[(int)Display];
            if (0 == before)
            {
                // Nothing reported so far, the favorite-page sequence restores the page.
                SetPageRestore(Device, ItmDevice);
                return;
            }
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "ITM display test: " + Display.ToString() + " back to page " + before);
            // The base restore does not force its timer; the other displays restart theirs.
            SetPage(Device, before, ItmDevice, Device != 1);
        }

        /// <summary>
        /// The page the app picked stands: restarts the favorite-page timer of the device
        /// and lifts a Legacy kept by the device.
        /// </summary>
        public void PageChosenByApp (int Device)
        {
            // No lock is taken here. The timers restart so CheckFavoritePages waits a full
            // duration before overriding the app's page.
            DateTime now = DateTime.Now;
            if (Device == 1)
            {
                _PageBaseStartTime = now;
            }
            else if (Device == 4)
            {
                _PageBentleyStartTime = now;
            }
            else
            {
                _PageBmeStartTime = now;
                _PageGtswxStartTime = now;
                _PageFormV3StartTime = now;
            }
            // The app's choice also lifts a kept Legacy.
            _LegacyKeptByDevice = false;
        }

        /// <summary>
        /// Holds the displays while a push runs: no wake and no favorite page is written
        /// until the last hold is released.
        /// </summary>
        public IDisposable DisplayKeepHold ()
        {
            // Unlike the test hold it parks nothing; it only raises the count that
            // PrivateDisplayTestHeld checks.
            lock (_DisplayTestLocker)
            {
                _DisplayKeepCount++;
            }
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "ITM display keep: holding the displays");
            return new DisplayKeepScope(this);
        }

        /// <summary>
        /// Releases the displays when the last hold is released; the wake runs from the
        /// work thread.
        /// </summary>
        private void PrivateDisplayKeepRelease ()
        {
            lock (_DisplayTestLocker)
            {
                if (_DisplayKeepCount > 0)
                {
                    _DisplayKeepCount--;
                }
                if (_DisplayKeepCount > 0)
                {
                    return;
                }
            }
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "ITM display keep: released");
            // The flag is picked up by PrivateAcquireSubscription on the next tick, so the wake
            // restart touches the adapter only under the tick's lock.
            _WakeOnKeepRelease = true;
        }

        /// <summary>
        /// Restarts the subscription wake at once when the subscription is empty after
        /// the keep, and restarts the favorite-page timers.
        /// </summary>
        private void PrivateWakeAfterKeep ()
        {
            // The keep is cleared even when no wake follows.
            _LegacyKeptByDevice = false;
            // A subscription that survived the keep needs no restart.
            if (0 < PrivateSubscribedParameterCount())
            {
                return;
            }
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "ITM display keep: waking the displays");
            _SubscriptionParameters = 0;
            _SubscriptionEmptySince = DateTime.MinValue;
            _SubscriptionAttempts = 0;
            _SubscriptionNextTry = DateTime.MinValue;
            _WakeStage = WakeStage.Idle;
            // Starting with zero attempts, no next-try time and an immediate wake, the same tick
            // goes on to acquire and, if still empty, sends the Legacy step right away.
            _WakeImmediately = true;
            // The favourite timers restart so favourites wait a full duration after the keep.
            _PageBaseStartTime = DateTime.Now;
            _PageBmeStartTime = DateTime.Now;
            _PageBentleyStartTime = DateTime.Now;
            _PageGtswxStartTime = DateTime.Now;
            _PageFormV3StartTime = DateTime.Now;
        }

        public void SetPage (int Device, int Page, int ItmDevice, bool startTimer = true)
        {
            // The analysis page is read before taking the lock; it only decides whether the base
            // timer restarts.
            int analysis = _ItmState.AnalysisGet();
            bool written = false;
            lock (_DeviceLocker)
            {
                if (!_Adapter.IsAvaiable())
                {
                    return;
                }

                // Each branch writes only when its Device/ItmDevice pair matches a present display
                // and Page is positive, so a mismatched pair or a page of 0 writes nothing.
                if (_Adapter.HasBaseITM() && Device == 1 && ItmDevice == 1 /* base fixed id */ && Page > 0)
                {
                    _Adapter.ItmPageSet(Device, Page);
                    written = true;
                    // Example: startTimer false with analysis 3 leaves the base timer alone; with
                    // analysis 0 it restarts.
                    if (startTimer || analysis < 1 || analysis > 5)
                    {
                        _PageBaseStartTime = DateTime.Now;  // without startTimer only when no Analysis page is on
                    }
                }
                if (_Adapter.HasBMEITM () && Device == 3 && ItmDevice == 3 /* bme fixed id */ && Page > 0)
                {
                    _Adapter.ItmPageSet(Device, Page);
                    written = true;
                    _PageBmeStartTime = DateTime.Now;
                }
                if (_Adapter.HasBentleyITM() && Device == 4 && ItmDevice == 4 /* bentley fixed id */ && Page > 0)
                {
                    _Adapter.ItmPageSet(Device, Page);
                    written = true;
                    _PageBentleyStartTime = DateTime.Now;
                }
                if (_Adapter.HasGtswxITM () && Device == 3 && ItmDevice == 5 /* GTSWX is a wheel receiver */ && Page > 0)
                {
                    _Adapter.ItmPageSet(Device, Page);
                    written = true;
                    _PageGtswxStartTime = DateTime.Now;
                }
                if (_Adapter.HasFormV3ITM () && Device == 3 && ItmDevice == 6 /* formV3 is a wheel receiver */ && Page > 0)
                {
                    _Adapter.ItmPageSet(Device, Page);
                    written = true;
                    _PageFormV3StartTime = DateTime.Now;
                }
                // The state is updated once per call even if several branches wrote, and always
                // for the display PrivateDisplayFor maps Device to.
                if (written)
                {
                    _ItmState.PageWrittenByHost(PrivateDisplayFor(Device), Page, false);
                    // A page written by the host pulls the display off a kept Legacy.
                    _LegacyKeptByDevice = false;
                }
            }
        }

        public void SetFavPageParameter (bool isITMEnabled, int FavPageBase, int AnalysisPageBase, int FavPageDurationInMs,
                                       int FavPageBme, int AnalysisPageBme, int FavPageBmeDurationInMs, int FavPageBentley, int FavPageBentleyDuration,
                                         int FavPageGtswx, int FavPageGtswxDuration, int FavPageFormV3, int FavPageFormV3Duration)
        {
            // All favourite settings are replaced in one call. The analysis values are stored, but
            // nothing else shown here reads them.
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

        #endregion private

        /// <summary>
        /// Disposing more than once releases the hold only once.
        /// </summary>
        private sealed class DisplayTestScope : IDisposable
        {
            private readonly FeatureWorkerITM _Worker;
            private bool _Disposed;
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
                _Disposed = true;
                _Worker.PrivateDisplayTestRelease();
            }
        }

        /// <summary>
        /// Like DisplayTestScope, a second Dispose does nothing, so one keep is released once.
        /// </summary>
        private sealed class DisplayKeepScope : IDisposable
        {
            private readonly FeatureWorkerITM _Worker;
            private bool _Disposed;
            public DisplayKeepScope(FeatureWorkerITM Worker)
            {
                _Worker = Worker;
            }
            public void Dispose()
            {
                if (_Disposed)
                {
                    return;
                }
                _Disposed = true;
                _Worker.PrivateDisplayKeepRelease();
            }
        }
    }
}
