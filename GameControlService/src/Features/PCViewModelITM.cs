/*
 * Keeps one wheel's in-wheel display settings consistent in three places: the profile stored
 * through the profile handler, the five settings containers on PCUiUserControlTabITM, and the
 * device reached through an IDeviceITMAdapter. User intents (enable, page, favourite, analysis
 * page, duration, alert and threshold toggles) come in through public methods. Each is routed to
 * the first flagged module family, applied to a copy of the held profile and stored through
 * SetProperty. Page-related intents are also recorded in the shared ItmState and written to the
 * device under _DeviceLocker. Device reports arrive through PrivateUiItmUpdate and
 * PrivateUiAnalysisPageUpdate; they update ItmState and re-render the view, which then publishes
 * the resulting pages on ITMHardwareChangeEvent. EventWheelArrived must run before any routing
 * works, because it sets the family flags that every router reads.
 */
using DalviDex;
using static GameControlService.GameControlDll;
using GameControlService.Features;
using GameControlService.Model;
using LogHelper;
using System;
using System.Linq;
using System.Threading;
using System.Text.Json;
using System.Threading.Tasks;

namespace GameControlService.Features
{
    /// <summary>
    /// One instance serves three kinds of caller: UI-facing callers, the device dispatcher
    /// callbacks and the enable-retry task. Everything that writes to the adapter or records
    /// device-related state in ItmState does so under _DeviceLocker. Profile edits never change the
    /// stored profile directly; they go through a copy handed to SetProperty.
    /// </summary>
    public class PCViewModelITM
    {
        /// <summary>
        /// True only while UpdateViewFromSettings pushes a profile into the binding containers.
        /// OnPropertyChangedViewModel ignores container changes while it is set, so a re-render is
        /// not read back and stored as if the user had edited a row.
        /// </summary>
        private bool _IsUpdatingView = false;
        /// <summary>
        /// Source of device reports; the constructor attaches PrivateUiItmUpdate and
        /// PrivateUiAnalysisPageUpdate to its delegates.
        /// </summary>
        private DeviceEventDispatcherThread _ThreadSdkEventHandler;

        /// <summary>
        /// Family flags are set from the wheel properties in EventWheelArrived and stay false until
        /// then, so every family router does nothing before a wheel arrives. All routers except
        /// PageSet test the flags in the order BME, Bentley, GTSWX, FormV3 and act only on the
        /// first one set. If several flags are true, the later families are never reached through
        /// those routers.
        /// </summary>
        private bool _IsItmBMESupported;
        private bool _IsItmBentleySupported;
        private bool _IsItmGTSWXSupported;
        private bool _IsItmFormV3Supported;

        /// <summary>
        /// Singleton UI objects. The tab holds the settings containers and the expand flags; the
        /// flyout supplies the speed, temperature and volume unit selections read by the label and
        /// unit methods.
        /// </summary>
        private PCUiUserControlTabITM _PCUiUserControlTabITM = PCUiUserControlTabITM.Instance;
        private PCUiUserControlFlyoutSettings _PCUiUserControlFlyoutSettings = PCUiUserControlFlyoutSettings.Instance;
        /// <summary>
        /// Makes SetupBinding attach the container handlers only once per instance. A second attach
        /// would add every handler again, and each row edit would then be stored twice.
        /// </summary>
        private bool _FirstTime = true;
        /// <summary>
        /// The working profile. UpdateViewFromSettings replaces it wholesale, while
        /// PrivateItmEnabledCheck and PublishHardwareChange change its fields in place. Every other
        /// edit starts from its DeepCopy and reaches storage only through SetProperty.
        /// </summary>
        public ITMProfile _ITMProfile = new ITMProfile();
        public static event EventHandler<object> ITMPopulateEvent;
        /// <summary>
        /// Both events are static, so subscribers hear every instance. ITMHardwareChangeEvent
        /// carries the profile built in PublishHardwareChange; SetITMEnabledFlagEvent carries the
        /// requested enabled flag as a boxed bool.
        /// </summary>
        public static event EventHandler<object> ITMHardwareChangeEvent;
        public static event EventHandler<object> SetITMEnabledFlagEvent;

        // Tracked wheel state ("desired state") — NOT raw device pages. Drives all display/auto-revert/clear decisions.
        private FeatureControllerITM _ITMController;
        /// <summary>
        /// Taken from the controller in the constructor. This class and FeatureControllerITM
        /// therefore read and write the same desired-state object; page indicators,
        /// ProfileWithCurrentPages and PublishHardwareChange all read from it.
        /// </summary>
        private ItmState _ItmState;

        /// <summary>
        /// Guards the adapter reference, the attach generation and every sequence of device write
        /// plus ItmState record. Holding it keeps a dispatcher report from landing between a host
        /// write and the record of that write.
        /// </summary>
        private object _DeviceLocker = new object();
        /// <summary>
        /// Starts as a NoITMDeviceAdapter, so calls made before SetITMDevice go to that object
        /// instead of a null reference. SetITMDevice also receives that type on detach, and it is
        /// the only adapter type counted as not real.
        /// </summary>
        private IDeviceITMAdapter _ITMDeviceAdapter = new NoITMDeviceAdapter();

        // Late-enable retry schedule in ms
        private static readonly int[] EnableRetryTimesMs = new int[] { 3000, 5000, 8000 };
        /// <summary>
        /// Incremented by every SetITMDevice call, including a detach. A retry task compares the
        /// value it captured with this field before each try and stops once they differ.
        /// </summary>
        private int _AttachGeneration = 0;
        /// <summary>
        /// Becomes true with the first real adapter and is never reset in this class, so every
        /// later real adapter counts as a late attach.
        /// </summary>
        private bool _HadItmDevice = false;

        /// <summary>
        /// The profile store this class reads the profile from and writes back through SetProperty.
        /// </summary>
        public IVelvalioProfileHandler _FanalabProfileHandler;
        /// <summary>
        /// The constructor must run in this order. It takes ItmState from the controller, registers
        /// for profile changes, loads and restores the profile, renders once, and only then
        /// attaches the dispatcher and container handlers. Because SetupBinding comes last, the
        /// first render reaches no OnPropertyChangedViewModel subscriber from this instance.
        /// </summary>
        public PCViewModelITM(IVelvalioProfileHandler fanalabProfileHandler, DeviceEventDispatcherThread threadSdkEventHandler, FeatureControllerITM ItmController)
        {
            _ITMController = ItmController;
            _ItmState = _ITMController.State;
            _ThreadSdkEventHandler = threadSdkEventHandler;
            _FanalabProfileHandler = fanalabProfileHandler;
            // The handler gets the aggregation overload of UpdateViewFromSettings as its
            // property-changed callback. That overload re-seeds ItmState and re-renders, but it
            // does not publish a hardware change.
            _FanalabProfileHandler.RegisterPropertyChanged(UpdateViewFromSettings);
            //Singleton context with multi data - profiles are stored by game major id & game minor id(multi maps game)
            _ITMProfile = _FanalabProfileHandler.FeaturePropertyGet().ITMProfileCopyGet;
            // Seed desired state from the loaded profile
            _ItmState.RestoreFromSettings(_ITMProfile);
            // The first render uses the ITMProfile overload, so it also raises
            // ITMHardwareChangeEvent with the pages just restored into ItmState.
            UpdateViewFromSettings(_ITMProfile);
            // From here on, device reports are delivered through these two delegates; both
            // handlers take _DeviceLocker before reading the adapter.
            _ThreadSdkEventHandler.UpdateUiItm += new DelegateSdkItmEventDataArrival(PrivateUiItmUpdate);
            _ThreadSdkEventHandler.UpdateUiAnalysisPage += new DelegateSdkEventDataArrival(PrivateUiAnalysisPageUpdate);
            // Attaching the container handlers after the first render keeps that render from being
            // stored back as a user edit.
            SetupBinding();
        }

        /// <summary>
        /// Every call adds another UnitChanged subscription, so each Initialize should be matched
        /// by one Uninitialize. The call also resets the SPEED row label in all five containers.
        /// </summary>
        public void Initialize(PCGameTelemetryDataJsonShared TelemetryDataJsonShared)
        {
            // PrivateItmUnitSet also runs on every device report and on wheel arrival, so labels
            // and device units follow both unit edits and hardware events.
            _PCUiUserControlFlyoutSettings.UnitChanged += PrivateItmUnitSet;
            PCUiUserControlTabITM.BaseSettingsView["SPEED"].Label = "Speed";
            PCUiUserControlTabITM.BmeSettingsView["SPEED"].Label = "Speed";
            PCUiUserControlTabITM.BentleySettingsView["SPEED"].Label = "Speed";
            PCUiUserControlTabITM.GtswxSettingsView["SPEED"].Label = "Speed";
            PCUiUserControlTabITM.FormV3SettingsView["SPEED"].Label = "Speed";
        }
        /// <summary>
        /// Uninitializes the ViewModel and unsubscribes from events.
        /// Call this method when the virtual wheel is disconnected or when the application is closing.
        /// </summary>
        public void Uninitialize()
        {
            // Removes only the unit subscription. The dispatcher delegates and the container
            // handlers stay attached.
            _PCUiUserControlFlyoutSettings.UnitChanged -= PrivateItmUnitSet;
        }

        /// <summary>
        /// Sets the ITM device adapter and re-applies the stored Enabled state, so ITM lights up
        /// without the user toggling the UI. A real adapter arriving after one was already attached
        /// in this session additionally schedules delayed enable retries.
        /// </summary>
        /// <param name="ITMDevice">The ITM device adapter instance that provides ITM functionality.</param>
        public void SetITMDevice(IDeviceITMAdapter ITMDevice)
        {
            int generation;          // persisted, monotonic — never reused across attach/detach cycles
            bool isLateAttach;       // a real adapter arriving after one was already attached this session
            // The adapter swap, the generation bump and the late-attach test happen together under
            // the lock. A running retry task therefore sees either the old generation with the old
            // adapter or the new pair. Example: the first real adapter gives isLateAttach false
            // and sets _HadItmDevice; a later NoITMDeviceAdapter detach bumps the generation,
            // which stops pending retries, without being late; the next real adapter gives
            // isLateAttach true.
            lock (_DeviceLocker)
            {
                _ITMDeviceAdapter = ITMDevice;
                _AttachGeneration++;
                generation = _AttachGeneration;
                var isRealAdapter = !(ITMDevice is NoITMDeviceAdapter);
                isLateAttach = isRealAdapter && _HadItmDevice;
                // The OR keeps the flag true once any real adapter has been seen, even across
                // later detaches.
                _HadItmDevice |= isRealAdapter;
            }
            // Runs after the lock is released; PrivateItmEnabledCheck takes _DeviceLocker itself.
            // It re-applies the stored enabled flag on every attach and detach, so ItmState, the
            // stored profile and SetITMEnabledFlagEvent all update even when the new adapter is a
            // NoITMDeviceAdapter.
            PrivateItmEnabledCheck(_ITMProfile.IsEnabled);

            // On late attach, schedule more retries at 3s/5s/8s — the device firmware can take
            // longer to accept the enable write.
            // Uncancelable by design: each tick re-checks the captured generation and IsEnabled under
            // _DeviceLocker and bails out when the attach has been invalidated or the user has disabled ITM.
            if (isLateAttach)
            {
                // Only a late real attach gets these extra tries; the first attach in a session
                // relies on the single enable write above.
                PrivateScheduleEnableRetries(generation);
            }
        }

        /// <summary>
        /// Fire-and-forget: the Task is discarded and nobody awaits it. Failures inside each try
        /// are caught and logged, so one failed write does not stop the remaining tries.
        /// </summary>
        private void PrivateScheduleEnableRetries(int Generation)
        {
            _ = Task.Run(async () =>
            {
                // Worked delays: the task waits 3000 ms, then 5000 - 3000 = 2000 ms, then 8000 -
                // 5000 = 3000 ms. The tries therefore land about 3 s, 5 s and 8 s after
                // scheduling, plus the time each try takes.
                int elapsedMs = 0;
                foreach (var RetryTime in EnableRetryTimesMs)
                {
                    await Task.Delay(RetryTime - elapsedMs);
                    elapsedMs = RetryTime;
                    try
                    {
                        lock (_DeviceLocker)
                        {
                            // Both conditions are read under the lock at each tick. Another
                            // SetITMDevice call, or the user turning ITM off in between, ends this
                            // loop; break leaves the foreach, so no later tries follow.
                            if (Generation != _AttachGeneration || !_ITMProfile.IsEnabled)
                            {
                                break;
                            }
                            // The enable write is made inside the lock so it cannot land in the
                            // middle of a page-set sequence on another thread.
                            _ITMDeviceAdapter.EnableITMScreen(true);
                        }
                    }
                    catch (Exception e)
                    {
                        // A failed try is only logged, and the loop moves on to the next delay.
                        LOGGER.Trace(LOG_LEVEL.ERROR, "PCViewModelITM::PrivateScheduleEnableRetries " + e.Message);
                    }
                }
            });
        }

        /// <summary>
        /// Attaches OnPropertyChangedViewModel to every row of all five containers. Any single row
        /// edit rebuilds and stores the whole profile from all containers.
        /// </summary>
        private void SetupBinding()
        {
            _ = PCUiUserControlTabITM.BaseSettingsView;
            // Without this guard, a repeated call would add each handler a second time.
            if (_FirstTime)
            {
                foreach (var keyValuePair in PCUiUserControlTabITM.BaseSettingsView)
                {
                    keyValuePair.Value.PropertyChanged += OnPropertyChangedViewModel;
                }
                foreach (var keyValuePair in PCUiUserControlTabITM.BmeSettingsView)
                {
                    keyValuePair.Value.PropertyChanged += OnPropertyChangedViewModel;
                }
                foreach (var keyValuePair in PCUiUserControlTabITM.BentleySettingsView)
                {
                    keyValuePair.Value.PropertyChanged += OnPropertyChangedViewModel;
                }
                foreach (var keyValuePair in PCUiUserControlTabITM.GtswxSettingsView)
                {
                    keyValuePair.Value.PropertyChanged += OnPropertyChangedViewModel;
                }
                foreach (var keyValuePair in PCUiUserControlTabITM.FormV3SettingsView)
                {
                    keyValuePair.Value.PropertyChanged += OnPropertyChangedViewModel;
                }
                _FirstTime = false;
            }
        }

        // Self-clear filter (#865): a host-written value is re-reported by the device, so the desired
        // state must be recorded right where we write. Records the page only when the write is accepted;
        // used for the fire-and-forget FAV / unilateral (Enable False) host writes.
        private void PrivatePageSetAndRecord(int Device, ItmDisplay Display, int Page)
        {
            // A rejected write leaves ItmState untouched, so the desired state never records a
            // page the adapter did not accept.
            if (!_ITMDeviceAdapter.ItmPageSet(Device, Page)) return;
            _ItmState.PageWrittenByHost(Display, Page, false);
        }

        /// <summary>
        /// Applies an enable or disable request. It writes the flag into the held profile and into
        /// ItmState, snapshots a copy, and drives the device sequence under the lock. It then
        /// carries selected fields from the held profile into the snapshot, stores it, and raises
        /// SetITMEnabledFlagEvent. SetITMDevice calls it on every attach and detach with the stored
        /// flag.
        /// </summary>
        public void PrivateItmEnabledCheck(bool propEnabled)
        {
            // The held profile is changed in place before the snapshot is taken, so the stored
            // copy carries the new flag.
            _ITMProfile.IsEnabled = propEnabled;
            _ItmState.EnableRequestedByApp(propEnabled);
            bool bitSetITMStarted = false;
            // Taken before the lock block changes the held profile's page and analysis fields.
            // Only the fields copied back after the lock reach the stored profile from this call.
            ITMProfile itmProfile = _ITMProfile.DeepCopy(); // SAFE DEEP COPY ON PURPOSE! _ITMProfile is handed over and stored in this class.

            EventHandler<object> handler;
            lock (_DeviceLocker)
            {
                // Favourite parameters are pushed to the controller before any page write in this
                // sequence.
                _ITMController.SetFavouriteParams();
                if (_ITMProfile.IsEnabled)
                {
                    //ITM Enabled
                    //3) If it is enabled, display the selected page with Fav setting on wheel rim
                    // Steering Wheel Rim activation: session id = 2
                    int currentAnalysisPage = _ItmState.AnalysisGet();
                    // An analysis page from 1 to 5 is dropped: the local value and the base
                    // profile's PageAnalysisIDX both become -1, so enabling returns the rim to
                    // normal pages. Example: ItmState reports analysis 3; it becomes -1, and the
                    // favourite sequence below runs.
                    if (1 <= currentAnalysisPage && 5 >= currentAnalysisPage)
                    {
                        currentAnalysisPage = -1;
                        _ITMProfile.BaseProfile.PageAnalysisIDX = -1;
                    }
           
                    if ((1 < currentAnalysisPage) && (6 > currentAnalysisPage))
                    {
                        //Do nothing!
                        //ITM is in analysis page
                     }
                    else
                    {
                        //ITM is in normal mode
                        _ITMProfile.BentleyProfile.PageIDX = _ITMProfile.BentleyProfile.PageFavIDX;
                        // Each family's current page in the held profile is set to its favourite.
                        // These PageIDX values are not among the fields copied into the snapshot
                        // after the lock.
                        _ITMProfile.BmeProfile.PageIDX = _ITMProfile.BmeProfile.PageFavIDX;
                        _ITMProfile.GtswxProfile.PageIDX = _ITMProfile.GtswxProfile.PageFavIDX;
                        _ITMProfile.FormV3Profile.PageIDX = _ITMProfile.FormV3Profile.PageFavIDX;

                        // The screen is enabled before the favourite pages are written.
                        _ITMDeviceAdapter.EnableITMScreen(true);

                        //Re-assert the favourite pages on (re-)enable. Self-clear filter: these majority-
                        //agreed FAV writes are recorded so the echoed value does not clear the display.
                        PrivatePageSetAndRecord(1, ItmDisplay.Base, _ITMProfile.BaseProfile.PageFavIDX);
                        // Device ids as used here: 1 is the base, 3 is shared by BME, GTSWX and
                        // FormV3, and 4 is Bentley. All five favourites are written whichever
                        // family is attached. Id 3 receives three writes in the order BME, GTSWX,
                        // FormV3, and each is recorded only if its write is accepted.
                        PrivatePageSetAndRecord(3, ItmDisplay.Bme, _ITMProfile.BmeProfile.PageFavIDX);
                        PrivatePageSetAndRecord(4, ItmDisplay.Bentley, _ITMProfile.BentleyProfile.PageFavIDX);
                        PrivatePageSetAndRecord(3, ItmDisplay.Gtswx, _ITMProfile.GtswxProfile.PageFavIDX);
                        PrivatePageSetAndRecord(3, ItmDisplay.FormV3, _ITMProfile.FormV3Profile.PageFavIDX);

                        // Set only on this normal-mode enable path; it becomes the stored
                        // BaseProfile.IsEnabled.
                        bitSetITMStarted = true;
                    }
                }
                else
                {
                    //check if steering wheel rim is in menu or analysis mode
                    int currentAnalysisPage = _ItmState.AnalysisGet();
                    // The menu is entered only when the rim is not in analysis, that is when the
                    // analysis page is 0 or less, or above 5. Example: 0 leads to
                    // ITMAnalysisPageSet(1) and PageAnalysisIDX 1; 3 leaves the rim in analysis
                    // and writes nothing here.
                    if (0 >= currentAnalysisPage || 5 < currentAnalysisPage)
                    {
                        //Steering Wheel Rim is not in analysis mode.
                        //Steering Wheel Rim activation: session id = 1
                        _ITMDeviceAdapter.ITMAnalysisPageSet(1); // Enter Menu
                        // Set on the held profile so that the copy step after the lock carries
                        // PageAnalysisIDX 1 into the stored profile.
                        _ITMProfile.BaseProfile.PageAnalysisIDX = 1; // Cycle to menu page
                        bitSetITMStarted = false;
                    }

                    //2) If ITM is disabled, deasserted speedo and clear all pages on wheel.
                    //Wait for A Bit for User to see the change in Steering Wheel Rim
                    Thread.Sleep(100);

                    //MasterID = 2: Button Module (When BME present) is connected to Base via magnetic clip, messages are forwarded from Base to BME. Normal communication is directly done with BME
                    //Clear all screens
                    PrivatePageSetAndRecord(3, ItmDisplay.Bme, 6);
                    // The disable path writes clear pages: value 6 on id 3 for BME, GTSWX and
                    // FormV3, and value 5 on id 4 for Bentley, each recorded only if accepted. The
                    // 100 ms sleep before them runs while _DeviceLocker is held, so dispatcher
                    // reports and page setters wait at least that long.
                    PrivatePageSetAndRecord(4, ItmDisplay.Bentley, 5);
                    PrivatePageSetAndRecord(3, ItmDisplay.Gtswx, 6);
                    PrivatePageSetAndRecord(3, ItmDisplay.FormV3, 6);

                    // The screen is switched off last, after the clear pages have been written.
                    _ITMDeviceAdapter.EnableITMScreen(false);
                }
            } // lock

            // Only these fields pass from the held profile into the snapshot: the base enabled
            // flag (true only on a normal-mode enable), the base and BME analysis and favourite
            // indices, and the other families' favourite indices.
            itmProfile.BaseProfile.IsEnabled = bitSetITMStarted;
            itmProfile.BaseProfile.PageAnalysisIDX = _ITMProfile.BaseProfile.PageAnalysisIDX;
            itmProfile.BaseProfile.PageFavIDX = _ITMProfile.BaseProfile.PageFavIDX;
            itmProfile.BmeProfile.PageAnalysisIDX = _ITMProfile.BmeProfile.PageAnalysisIDX;
            itmProfile.BmeProfile.PageFavIDX = _ITMProfile.BmeProfile.PageFavIDX;
            itmProfile.BentleyProfile.PageFavIDX = _ITMProfile.BentleyProfile.PageFavIDX;
            itmProfile.GtswxProfile.PageFavIDX = _ITMProfile.GtswxProfile.PageFavIDX;
            itmProfile.FormV3Profile.PageFavIDX = _ITMProfile.FormV3Profile.PageFavIDX;

            // Stored after the lock is released, so the profile handler's work does not run under
            // _DeviceLocker.
            SetProperty(itmProfile);

            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot turn into a null invocation. Receivers get the requested flag, not
            // bitSetITMStarted.
            handler = SetITMEnabledFlagEvent;
            if (handler != null)
            {
                handler(this, propEnabled); //Forward state of enabled to other pages
            }
        }

        #region Duration
        // Update the preferred display duration on the currently attached wheel family.
        // Base and the individual ITM button modules (BME / Bentley / GTSWX / FormV3) are
        // mutually exclusive families, so route the intent to whichever one is present and
        // write the duration only into that family's own profile.
        public void ItmDurationSet(int newDuration)
        {
            // The first flagged family wins, in the order BME, Bentley, GTSWX, FormV3. With no
            // family flagged, the request is dropped and nothing is stored.
            if (_IsItmBMESupported) { PrivateItmBMEDurationSet(newDuration); }
            else if (_IsItmBentleySupported) { PrivateItmBentleyDurationSet(newDuration); }
            else if (_IsItmGTSWXSupported) { PrivateItmGtswxDurationSet(newDuration); }
            else if (_IsItmFormV3Supported) { PrivateItmFormV3DurationSet(newDuration); }
        }
        // Base wheel display is independent - always record its own display duration.
        public void ItmDurationBaseSet(int newDuration) { PrivateItmBaseDurationSet(newDuration); }
        #endregion
        /// <summary>
        /// Every duration setter has the same shape: copy the held profile, set one family's
        /// DisplayDurationInMs, store. No range check is made, so the value is stored as given, and
        /// nothing is written to the device here.
        /// </summary>
        private void PrivateItmBaseDurationSet(int newDuration)
        {
            ITMProfile settings = _ITMProfile.DeepCopy();

            settings.BaseProfile.DisplayDurationInMs = newDuration;
            SetProperty(settings);
        }

        private void PrivateItmBMEDurationSet(int newDuration)
        {
            // Only BmeProfile changes, so the base and other family durations keep their stored
            // values.
            ITMProfile settings = _ITMProfile.DeepCopy();

            settings.BmeProfile.DisplayDurationInMs = newDuration;
            SetProperty(settings);
        }

        private void PrivateItmBentleyDurationSet(int newDuration)
        {

            // Only BentleyProfile changes; the same copy-and-store shape as the other duration
            // setters.
            ITMProfile settings = _ITMProfile.DeepCopy();

            settings.BentleyProfile.DisplayDurationInMs = newDuration;

            SetProperty(settings);
        }

        private void PrivateItmGtswxDurationSet(int newDuration)
        {
            // Only GtswxProfile changes; the same copy-and-store shape as the other duration
            // setters.
            ITMProfile settings = _ITMProfile.DeepCopy();

            settings.GtswxProfile.DisplayDurationInMs = newDuration;
            SetProperty(settings);
        }

        private void PrivateItmFormV3DurationSet(int newDuration)
        {
            // Only FormV3Profile changes; the same copy-and-store shape as the other duration
            // setters.
            ITMProfile settings = _ITMProfile.DeepCopy();

            settings.FormV3Profile.DisplayDurationInMs = newDuration;
            SetProperty(settings);
        }

        #region Favorite Page
        // Route a favourite-page intent to whichever module family is attached. This is NOT
        // gated on _ITMProfile.IsEnabled: flagging a screen as the rotation favourite must work,
        // and must be persisted, whether or not the rim display is currently enabled.
        public void FavoritePageSet(int favPageIndex)
        {
            // Uses the same first-flagged precedence as ItmDurationSet. The chosen handler both
            // toggles the favourite and, when setting one, writes that page to the device.
            if (_IsItmBMESupported) { PrivateFavoriteBMEPageSet(favPageIndex); }
            else if (_IsItmBentleySupported) { PrivateFavoriteBentleyPageSet(favPageIndex); }
            else if (_IsItmGTSWXSupported) { PrivateFavoriteGtswxPageSet(favPageIndex); }
            else if (_IsItmFormV3Supported) { PrivateFavoriteFormV3PageSet(favPageIndex); }
        }
        // Base wheel display is independent of the button-module families.
        public void FavoritePageBaseSet(int favPageIndex) { PrivateFavoriteBasePageSet(favPageIndex); }

        /// <summary>
        /// A favourite click works as a toggle. A new value becomes the favourite and is shown at
        /// once; clicking the current favourite again switches the favourite off (-1). The base
        /// variant also leaves analysis mode by clearing PageAnalysisIDX.
        /// </summary>
        private void PrivateFavoriteBasePageSet(object value)
        {
            // Convert.ToInt32 throws on a value it cannot convert. Nothing catches that here, so
            // it propagates to the caller before any state changes.
            int val = Convert.ToInt32(value);
            ITMProfile settings = _ITMProfile.DeepCopy();
            // The comparison uses the stored favourite in the copy, not ItmState. Example: the
            // stored favourite is 2 and the value is 4, so the favourite becomes 4, analysis is
            // cleared and page 4 is written to id 1. Sending 2 when 2 is stored instead sets -1
            // and writes nothing to the device.
            if (settings.BaseProfile.PageFavIDX != val)
            {
                settings.BaseProfile.PageFavIDX = val;
                _ItmState.FavouriteRequestedByApp(ItmDisplay.Base, val);
                //Yes and unit is not in analysis mode
                settings.BaseProfile.PageAnalysisIDX = -1;
                SetProperty(settings);
                // Called after the store. PrivateBasePageSet then copies the controller's profile
                // and stores again, so setting a favourite results in two SetProperty calls.
                _ITMController.SetFavouriteParams();
                PrivateBasePageSet(val, isClicked: true);
            }
            else
            {
                //Set PageFavIDX to -1 - Deactivate Fav function
                settings.BaseProfile.PageFavIDX = -1;
                // Switching the favourite off writes -1 to both the copy and ItmState and sends no
                // page, so the display keeps whatever it currently shows.
                _ItmState.FavouriteRequestedByApp(ItmDisplay.Base, -1);
                SetProperty(settings);
                _ITMController.SetFavouriteParams();
            }
        }
        /// <summary>
        /// Same toggle as the base variant, except that PageAnalysisIDX is left alone; the page
        /// write goes to id 3.
        /// </summary>
        private void PrivateFavoriteBMEPageSet(object value)
        {
            int val = Convert.ToInt32(value);
            ITMProfile settings = _ITMProfile.DeepCopy();
            if (settings.BmeProfile.PageFavIDX != val)
            {
                settings.BmeProfile.PageFavIDX = val;
                _ItmState.FavouriteRequestedByApp(ItmDisplay.Bme, val);

                //Yes and unit is not in analysis mode
                SetProperty(settings);
                _ITMController.SetFavouriteParams();
                PrivateBMEPageSet(val, isClicked: true);
            }
            else
            {
                //Set PageFavIDX to -1 - Deactivate Fav function
                settings.BmeProfile.PageFavIDX = -1;
                _ItmState.FavouriteRequestedByApp(ItmDisplay.Bme, -1);
                SetProperty(settings);
                _ITMController.SetFavouriteParams();
            }
        }
        /// <summary>
        /// Same toggle for BentleyProfile; when a favourite is set, the page write goes to id 4
        /// through PrivateBentleyPageSet.
        /// </summary>
        private void PrivateFavoriteBentleyPageSet(object value)
        {
            int val = Convert.ToInt32(value);
            ITMProfile settings = _ITMProfile.DeepCopy();
            if (settings.BentleyProfile.PageFavIDX != val)
            {
                settings.BentleyProfile.PageFavIDX = val;
                _ItmState.FavouriteRequestedByApp(ItmDisplay.Bentley, val);
                SetProperty(settings);
                _ITMController.SetFavouriteParams();
                PrivateBentleyPageSet(val, isClicked: true);

            }
            else
            {
                //Set PageFavIDX to -1 - Deactivate Fav function
                settings.BentleyProfile.PageFavIDX = -1;
                _ItmState.FavouriteRequestedByApp(ItmDisplay.Bentley, -1);
                SetProperty(settings);
                _ITMController.SetFavouriteParams();
            }
        }
        /// <summary>
        /// Same toggle for GtswxProfile; when a favourite is set, the page write goes to id 3
        /// through PrivateGtswxPageSet.
        /// </summary>
        private void PrivateFavoriteGtswxPageSet(object value)
        {
            int val = Convert.ToInt32(value);
            ITMProfile settings = _ITMProfile.DeepCopy();
            if (settings.GtswxProfile.PageFavIDX != val)
            {
                settings.GtswxProfile.PageFavIDX = val;
                _ItmState.FavouriteRequestedByApp(ItmDisplay.Gtswx, val);
                SetProperty(settings);
                _ITMController.SetFavouriteParams();
                PrivateGtswxPageSet(val, isClicked: true);
            }
            else
            {
                //Set PageFavIDX to -1 - Deactivate Fav function
                settings.GtswxProfile.PageFavIDX = -1;
                _ItmState.FavouriteRequestedByApp(ItmDisplay.Gtswx, -1);
                SetProperty(settings);
                _ITMController.SetFavouriteParams();
            }
        }

        /// <summary>
        /// Same toggle for FormV3Profile; when a favourite is set, the page write goes to id 3
        /// through PrivateFormV3PageSet.
        /// </summary>
        private void PrivateFavoriteFormV3PageSet(object value)
        {
            int val = Convert.ToInt32(value);
            ITMProfile settings = _ITMProfile.DeepCopy();
            if (settings.FormV3Profile.PageFavIDX != val)
            {
                settings.FormV3Profile.PageFavIDX = val;
                _ItmState.FavouriteRequestedByApp(ItmDisplay.FormV3, val);
                SetProperty(settings);
                _ITMController.SetFavouriteParams();
                PrivateFormV3PageSet(val, isClicked: true);
            }
            else
            {
                //Set PageFavIDX to -1 - Deactivate Fav function
                settings.FormV3Profile.PageFavIDX = -1;
                _ItmState.FavouriteRequestedByApp(ItmDisplay.FormV3, -1);
                SetProperty(settings);
                _ITMController.SetFavouriteParams();
            }
        }
        #endregion

        #region Default Values
        /// <summary>
        /// ITM Reset - Always reset the module which will be visible
        /// </summary>
        public void ITMReset()
        {
            // If there is a BME we would like to use it as this is a upgrade for us,
            // which has been added. Default settings are from ITMPage here.
            if (_IsItmBMESupported)
            {
                // The family flags tested are this instance's, but the reset runs through
                // PCThreadDeviceWheelMain.Instance._ViewModelITM rather than through this
                // reference. Only the first flagged family is reset.
                PCThreadDeviceWheelMain.Instance._ViewModelITM.PrivateItmBMEDefaultSet();
            }
            else if (_IsItmBentleySupported)
            {
                PCThreadDeviceWheelMain.Instance._ViewModelITM.PrivateItmBentleyDefaultSet();
            }
            else if (_IsItmGTSWXSupported)
            {
                PCThreadDeviceWheelMain.Instance._ViewModelITM.PrivateItmGtswxDefaultSet();
            }
            else if (_IsItmFormV3Supported)
            {
                PCThreadDeviceWheelMain.Instance._ViewModelITM.PrivateItmFormV3DefaultSet();
            }
        }

        public void ITMBaseReset()
        {
            // The base reset goes through the same shared reference and does not depend on any
            // family flag.
            PCThreadDeviceWheelMain.Instance._ViewModelITM.PrivateItmBaseDefaultSet();
        }

        // EFS Stuff
        public void PrivateItmBaseDefaultSet()
        {
            // Defaults come from a freshly constructed ITMProfile. Only BaseProfile is swapped
            // into a copy of the held profile, so the module families keep their settings.
            ITMProfile settings = new ITMProfile();
            ITMProfile temp = this._ITMProfile.DeepCopy();
            temp.BaseProfile = settings.BaseProfile;
            // Be want to leave Test-drive
            temp.BaseProfile.PageAnalysisIDX = 1;
            temp.BaseProfile.PageIDX = -1;
            temp.BaseProfile.PageFavIDX = -1;
            this.SetProperty(temp);
            // Get all devices currently !!! available !!! and write default profile settings to them
            // Data transfer go via base, so we do not need to enable / disable master/slave mode
            _ITMController.SetFavouriteParams();
            // IMPORTANT: /!\ DO NOT USE ITM FOR DEFAULT VALUES, USE THE BASE MODULE, OTHERWISE IT IS VERY SENSITIVE TO JORNADA PROBLEM!
            lock (_DeviceLocker)
            {
                // The device analysis write happens only when an adapter is available, but
                // ItmState records analysis 1 either way. The desired state therefore reads 1 even
                // with no device attached.
                if (_ITMDeviceAdapter.IsAvaiable())
                {
                    _ITMDeviceAdapter.ITMAnalysisPageSet(1);
                }
                _ItmState.AnalysisRequestedByApp(1); // restore the datalogger view after the defaults clear the page
            }

            // Update View
            this.UpdateViewFromSettings(temp);
            // The view is re-rendered from the same copy that was stored, and then the base
            // section is expanded.
            _PCUiUserControlTabITM.ItmWheelBaseIsExpanded = true; // Expand combobox to show user what has been changed...
        }
        public void PrivateItmBMEDefaultSet()
        {
            // Swaps in a fresh default BmeProfile. PrivateBMEPageSet then copies the controller's
            // profile, sets BmeProfile.PageIDX to 6, stores it and writes 6 to id 3.
            ITMProfile settings = new ITMProfile();
            ITMProfile temp = this._ITMProfile.DeepCopy();
            temp.BmeProfile = settings.BmeProfile;
            this.SetProperty(temp);
            // Get all devices currently !!! available !!! and write default profile settings to them
            // Data transfer go via base, so we do not need to enable / disable master/slave mode
            _ITMController.SetFavouriteParams();
            // Uses value 6 on id 3, the same value the disable path writes for the id-3 families.
            PrivateBMEPageSet(6, isClicked: false); // Show BME page 6
            // Update View
            this.UpdateViewFromSettings(temp);
            _PCUiUserControlTabITM.ItmSteeringWheelIsExpanded = true; // Expand combobox to show user what has been changed...
        }
        public void PrivateItmBentleyDefaultSet()
        {
            // Swaps in a fresh default BentleyProfile and follows the same store, push and
            // page-write order as the BME reset.
            ITMProfile settings = new ITMProfile();
            ITMProfile temp = this._ITMProfile.DeepCopy();
            temp.BentleyProfile = settings.BentleyProfile;
            this.SetProperty(temp);
            //Data transfer go via base, so we do not need to enable / disable master/slave mode
            _ITMController.SetFavouriteParams();
            // Writes 5 to id 4, the same value the disable path uses for id 4.
            PrivateBentleyPageSet(5, isClicked: false); //Bug in device, BME needs to know what is the current display page. Does not work via HID interface. Should be fixed in ITM documentation
            this.UpdateViewFromSettings(temp);
            //Update View
            _PCUiUserControlTabITM.ItmBentleyIsExpanded = true; //Expand combobox to show user what has been changed...
        }
        public void PrivateItmGtswxDefaultSet()
        {
            // Swaps in a fresh default GtswxProfile; then writes 6 to id 3 through
            // PrivateGtswxPageSet.
            ITMProfile settings = new ITMProfile();
            ITMProfile temp = this._ITMProfile.DeepCopy();
            temp.GtswxProfile = settings.GtswxProfile;
            this.SetProperty(temp);
            //Data transfer go via base, so we do not need to enable / disable master/slave mode
            //Do not use ITM for default values change, never!
            _ITMController.SetFavouriteParams();
            PrivateGtswxPageSet(6, false); //Bug in device, BME needs to know what is the current display page. Does not work via HID interface. Should be fixed in ITM documentation
            this.UpdateViewFromSettings(temp);
            //Update View
            _PCUiUserControlTabITM.ItmGtswxIsExpanded = true; //Expand combobox to show user what has been changed...
        }

        /// <summary>
        /// Private, unlike the other default setters; ITMReset still reaches it through the shared
        /// instance, because private members are accessible from any instance of the same class.
        /// </summary>
        private void PrivateItmFormV3DefaultSet()
        {
            ITMProfile settings = new ITMProfile();
            ITMProfile temp = this._ITMProfile.DeepCopy();
            // Only FormV3Profile is replaced, then 6 is written to id 3 through
            // PrivateFormV3PageSet.
            temp.FormV3Profile = settings.FormV3Profile;
            this.SetProperty(temp);
            //Data transfer go via base, so we do not need to enable / disable master/slave mode
            _ITMController.SetFavouriteParams();
            PrivateFormV3PageSet(6, false); //Bug in device, BME needs to know what is the current display page. Does not work via HID interface. Should be fixed in ITM documentation
            this.UpdateViewFromSettings(temp);
            //Update View
            _PCUiUserControlTabITM.ItmFormV3IsExpanded = true; //Expand combobox to show user what has been changed...

        }
        #endregion
        #region ParamsOnOff
        /// <summary>
        /// Param Value SET
        /// </summary>
        /// <param name="value"></param>
        public void ParamValueSet(object value)
        {
            // The value is passed on unchanged as an object; its string form is later parsed as an
            // FS_ITM_PARAM_ID name.
            if (_IsItmBMESupported)
            {
                PrivateParamBMEValueChanged(value);
            }
            else if (_IsItmBentleySupported)
            {
                PrivateParamBentleyValueChanged(value);
            }
            else if (_IsItmGTSWXSupported)
            {
                PrivateParamGtswxValueChanged(value);
            }
            else if (_IsItmFormV3Supported)
            {
                PrivateParamFormV3ValueChanged(value);
            }
        }

        // Base wheel toggles are independent - set them from whatever module is attached.
        public void ParamValueBaseSet(object value) { PrivateParamBaseValueChanged(value); }
        /// <summary>
        /// Base toggles always go to BaseProfile, whatever family flags are set.
        /// </summary>
        private void PrivateParamBaseValueChanged(object value)
        {
            ITMProfile settings = this._ITMProfile.DeepCopy();
            // PrivateParamValueChanged changes the sub-profile it is given and returns that same
            // object, so assigning it back leaves the reference unchanged.
            settings.BaseProfile = PrivateParamValueChanged(settings.BaseProfile, value);
            this.SetProperty(settings); //Will update UI with newly rendered images
        }
        private void PrivateParamBMEValueChanged(object value)
        {
            ITMProfile settings = this._ITMProfile.DeepCopy();
            settings.BmeProfile = PrivateParamValueChanged(settings.BmeProfile, value);
            this.SetProperty(settings); //Will update UI with newly rendered images
        }
        private void PrivateParamBentleyValueChanged(object value)
        {
            ITMProfile settings = this._ITMProfile.DeepCopy();
            settings.BentleyProfile = PrivateParamValueChanged(settings.BentleyProfile, value);
            this.SetProperty(settings); //Will update UI with newly rendered images
        }

        private void PrivateParamGtswxValueChanged(object value)
        {
            ITMProfile settings = this._ITMProfile.DeepCopy();
            settings.GtswxProfile = PrivateParamValueChanged(settings.GtswxProfile, value);
            this.SetProperty(settings); //Will update UI with newly rendered images
        }
        private void PrivateParamFormV3ValueChanged(object value)
        {
            ITMProfile settings = this._ITMProfile.DeepCopy();
            settings.FormV3Profile = PrivateParamValueChanged(settings.FormV3Profile, value);
            this.SetProperty(settings); //Will update UI with newly rendered images
        }
        /// <summary>
        /// Param Threshold SET
        /// </summary>
        /// <param name="value"></param>
        public void ParamThresholdSet(object value)
        {
            // Same first-flagged routing as ParamValueSet, but for the limit (threshold) toggles.
            if (_IsItmBMESupported)
            {
                PrivateParamBMEThresholdChanged(value);
            }
            else if (_IsItmBentleySupported)
            {
                PrivateParamBentleyThresholdChanged(value);
            }
            else if (_IsItmGTSWXSupported)
            {
                PrivateParamGtswxThresholdChanged(value);
            }
            else if (_IsItmFormV3Supported)
            {
                PrivateParamFormV3ThresholdChanged(value);
            }
        }

        // Base wheel threshold toggles are independent - set them from whatever module is attached.
        public void ParamThresholdBaseSet(object value) { PrivateParamBaseThresholdChanged(value); }
        /// <summary>
        /// Base threshold toggles always go to BaseProfile, whatever family flags are set.
        /// </summary>
        private void PrivateParamBaseThresholdChanged(object value)
        {
            ITMProfile settings = this._ITMProfile.DeepCopy();
            settings.BaseProfile = PrivateParamThresholdChanged(settings.BaseProfile, value);
            this.SetProperty(settings); //Will update UI with newly rendered images
        }
        private void PrivateParamBMEThresholdChanged(object value)
        {
            ITMProfile settings = this._ITMProfile.DeepCopy();
            settings.BmeProfile = PrivateParamThresholdChanged(settings.BmeProfile, value);
            this.SetProperty(settings); //Will update UI with newly rendered images
        }
        private void PrivateParamBentleyThresholdChanged(object value)
        {
            ITMProfile settings = this._ITMProfile.DeepCopy();
            settings.BentleyProfile = PrivateParamThresholdChanged(settings.BentleyProfile, value);
            this.SetProperty(settings); //Will update UI with newly rendered images
        }
        private void PrivateParamGtswxThresholdChanged(object value)
        {
            ITMProfile settings = this._ITMProfile.DeepCopy();
            settings.GtswxProfile = PrivateParamThresholdChanged(settings.GtswxProfile, value);
            this.SetProperty(settings); //Will update UI with newly rendered images
        }

        private void PrivateParamFormV3ThresholdChanged(object value)
        {
            ITMProfile settings = this._ITMProfile.DeepCopy();
            settings.FormV3Profile = PrivateParamThresholdChanged(settings.FormV3Profile, value);
            this.SetProperty(settings); //Will update UI with newly rendered images
        }

        #endregion

        public void PageSet(int pageIndex)
        {
            // Unlike the other routers, these are independent ifs, so every flagged family gets a
            // page write. BME, GTSWX and FormV3 all target id 3.
            if (_IsItmBMESupported) PrivateBMEPageSet(pageIndex, isClicked: true);
            if (_IsItmBentleySupported) PrivateBentleyPageSet(pageIndex, isClicked: true);
            if (_IsItmGTSWXSupported) PrivateGtswxPageSet(pageIndex, isClicked: true);
            if (_IsItmFormV3Supported) PrivateFormV3PageSet(pageIndex, isClicked: true);
        }
        /// <summary>
        /// The base page path does not depend on any family flag.
        /// </summary>
        public void PageBaseSet(int pageIndex) => PrivateBasePageSet(pageIndex, isClicked: true);

        /// <summary>
        /// Shared shape of the five page setters: copy the controller's profile, set one PageIDX,
        /// store it with page-apply suppressed, push favourite params, then register, write and
        /// record under one lock. isClicked is not read.
        /// </summary>
        private void PrivateBasePageSet(object Index, bool isClicked)
        {
            int DisplayIndex = Convert.ToInt32(Index);
            // Starts from the controller's profile rather than _ITMProfile.
            ITMProfile itmProfile = this._ITMController.ITMProfile.DeepCopy();
            // Convert.ToInt32 accepts any convertible object; an int passes through unchanged.
            itmProfile.BaseProfile.PageIDX = DisplayIndex;
            // FavouriteRequestedByApp/DisplayedByApp (in ProceedPageSet) already capture this;
            // no separate gesture-time record needed (ItmState is the state).
            // Setter suppressed feedback on the cycle path.
            _ITMController.SuppressPageApply = true;
            // The try/finally resets SuppressPageApply even when SetProperty throws, so the flag
            // is true only for the duration of this store.
            try { this.SetProperty(itmProfile); }
            finally { _ITMController.SuppressPageApply = false; }
            // Favourite params are pushed after the store here; the GTSWX setter pushes them
            // before its store.
            _ITMController.SetFavouriteParams(); // Passing Current Page as Fav through params in UI

            // Acquire _DeviceLocker fully; PageChosenByApp / ItmPageSet / PageWrittenByHost all run inside the lock,
            // closing the staged-lock window that an in-flight async callback could otherwise interleave with (vector (a), issue #531, PRs #565/#566).
            lock (_DeviceLocker)
            {
                // An unavailable adapter returns here with the profile already stored, so the
                // chosen page persists without reaching the device or ItmState.
                if (!_ITMDeviceAdapter.IsAvaiable()) return;
                // The controller is told which device id the app chose before the write, and the
                // record follows in the same locked section.
                _ITMController.PageChosenByApp(1);
                _ITMDeviceAdapter.ItmPageSet(1, DisplayIndex);
                // Self-clear filter (#865): the host just wrote this page, the device will report it back.
                _ItmState.PageWrittenByHost(ItmDisplay.Base, DisplayIndex, false);
            }
        }
        private void PrivateBMEPageSet(object Index, bool isClicked)
        {
            // BME variant: device id 3, recorded as ItmDisplay.Bme.
            int DisplayIndex = Convert.ToInt32(Index);
            ITMProfile itmProfile = this._ITMController.ITMProfile.DeepCopy();
            itmProfile.BmeProfile.PageIDX = DisplayIndex;
            // FavouriteRequestedByApp/DisplayedByApp (in ProceedPageSet) already capture this;
            // no separate gesture-time record needed (ItmState is the state).
            // Setter suppressed feedback on the cycle path.
            _ITMController.SuppressPageApply = true;
            try { this.SetProperty(itmProfile); }
            finally { _ITMController.SuppressPageApply = false; }
            _ITMController.SetFavouriteParams(); // Passing Current Page as Fav through params in UI

            // Acquire _DeviceLocker fully; PageChosenByApp / ItmPageSet / PageWrittenByHost all run inside the lock,
            // closing the staged-lock window that an in-flight async callback could otherwise interleave with (vector (a), issue #531, PRs #565/#566).
            lock (_DeviceLocker)
            {
                if (!_ITMDeviceAdapter.IsAvaiable()) return;
                _ITMController.PageChosenByApp(3);
                _ITMDeviceAdapter.ItmPageSet(3, DisplayIndex);
                // Self-clear filter (#865): the host just wrote this page, the device will report it back.
                _ItmState.PageWrittenByHost(ItmDisplay.Bme, DisplayIndex, false);
            }
        }
        private void PrivateBentleyPageSet(object Index, bool isClicked)
        {
            // Bentley variant: device id 4, recorded as ItmDisplay.Bentley.
            int DisplayIndex = Convert.ToInt32(Index);
            ITMProfile itmProfile = this._ITMController.ITMProfile.DeepCopy();
            itmProfile.BentleyProfile.PageIDX = DisplayIndex;
            // FavouriteRequestedByApp/DisplayedByApp (in ProceedPageSet) already capture this;
            // no separate gesture-time record needed (ItmState is the state).
            // Setter suppressed feedback on the cycle path.
            _ITMController.SuppressPageApply = true;
            try { this.SetProperty(itmProfile); }
            finally { _ITMController.SuppressPageApply = false; }
            _ITMController.SetFavouriteParams(); // Passing Current Page as Fav through params in UI

            // Acquire _DeviceLocker fully; PageChosenByApp / ItmPageSet / PageWrittenByHost all run inside the lock,
            // closing the staged-lock window that an in-flight async callback could otherwise interleave with (vector (a), issue #531, PRs #565/#566).
            lock (_DeviceLocker)
            {
                if (!_ITMDeviceAdapter.IsAvaiable()) return;
                _ITMController.PageChosenByApp(4);
                _ITMDeviceAdapter.ItmPageSet(4, DisplayIndex);
                // Self-clear filter (#865): the host just wrote this page, the device will report it back.
                _ItmState.PageWrittenByHost(ItmDisplay.Bentley, DisplayIndex, false);
            }
        }
        private void PrivateGtswxPageSet(object Index, bool isClicked)
        {
            // GTSWX variant: device id 3, recorded as ItmDisplay.Gtswx.
            int DisplayIndex = Convert.ToInt32(Index);
            ITMProfile itmProfile = this._ITMController.ITMProfile.DeepCopy();
            itmProfile.GtswxProfile.PageIDX = DisplayIndex;
            // FavouriteRequestedByApp/DisplayedByApp (in ProceedPageSet) already capture this;
            // no separate gesture-time record needed (ItmState is the state).
            _ITMController.SetFavouriteParams(); // Passing Current Page as Fav through params in UI
            // Setter suppressed feedback on the cycle path.
            _ITMController.SuppressPageApply = true;
            try { this.SetProperty(itmProfile); }
            finally { _ITMController.SuppressPageApply = false; }

            // Acquire _DeviceLocker fully; PageChosenByApp / ItmPageSet / PageWrittenByHost all run inside the lock,
            // closing the staged-lock window that an in-flight async callback could otherwise interleave with (vector (a), issue #531, PRs #565/#566).
            lock (_DeviceLocker)
            {
                if (!_ITMDeviceAdapter.IsAvaiable()) return;
                _ITMController.PageChosenByApp(3);
                _ITMDeviceAdapter.ItmPageSet(3, DisplayIndex);
                // Self-clear filter (#865): the host just wrote this page, the device will report it back.
                _ItmState.PageWrittenByHost(ItmDisplay.Gtswx, DisplayIndex, false);
            }
        }

        private void PrivateFormV3PageSet(object Index, bool isClicked)
        {
            // FormV3 variant: device id 3, recorded as ItmDisplay.FormV3.
            int DisplayIndex = Convert.ToInt32(Index);
            ITMProfile itmProfile = this._ITMController.ITMProfile.DeepCopy();
            itmProfile.FormV3Profile.PageIDX = DisplayIndex;
            // FavouriteRequestedByApp/DisplayedByApp (in ProceedPageSet) already capture this;
            // no separate gesture-time record needed (ItmState is the state).
            // Setter suppressed feedback on the cycle path.
            _ITMController.SuppressPageApply = true;
            try { this.SetProperty(itmProfile); }
            finally { _ITMController.SuppressPageApply = false; }
            _ITMController.SetFavouriteParams(); // Passing Current Page as Fav through params in UI

            // Acquire _DeviceLocker fully; PageChosenByApp / ItmPageSet / PageWrittenByHost all run inside the lock,
            // closing the staged-lock window that an in-flight async callback could otherwise interleave with (vector (a), issue #531, PRs #565/#566).
            lock (_DeviceLocker)
            {
                if (!_ITMDeviceAdapter.IsAvaiable()) return;
                _ITMController.PageChosenByApp(3);
                _ITMDeviceAdapter.ItmPageSet(3, DisplayIndex);
                // Self-clear filter (#865): the host just wrote this page, the device will report it back.
                _ItmState.PageWrittenByHost(ItmDisplay.FormV3, DisplayIndex, false);
            }
        }

        /// <summary>
        /// Sets the base analysis page. A click always acts; a non-click acts only when the value
        /// differs from ItmState's analysis page. The device write and the record happen under the
        /// lock, and PageAnalysisIDX is then stored with page-apply suppressed.
        /// </summary>
        public void PrivatePageAnalysisSet(Object page, bool IsClicked)
        {
            int val = Convert.ToInt32(page);
            ITMProfile settings = this._ITMProfile.DeepCopy();
            // Example: ItmState holds 2. A non-click value 2 does nothing; a non-click 3 writes 3;
            // a click with 2 writes 2 again.
            if (IsClicked || _ItmState.AnalysisGet() != val) // Recover Lap Counter value while ITM is disabled.
            {
                lock (_DeviceLocker)
                {
                    // An unavailable adapter returns before anything is stored, unlike the page
                    // setters, which store first.
                    if (!_ITMDeviceAdapter.IsAvaiable()) return;
                    _ITMDeviceAdapter.ITMAnalysisPageSet(val);
                    _ItmState.AnalysisRequestedByApp(val); // host-initiated value is authoritative; device echo must match before re-sync
                    // Example: val 2 sets the base PageIDX to 0 in the copy; val 0 or a negative
                    // value leaves the copied base page as it was.
                    if (0 < val)
                    {
                        settings.BaseProfile.PageIDX = 0; // Switch automatically temporarily to Base page to show Analysis data
                    }
                }
                // Written outside the lock but only after a successful locked write, since the
                // locked section returns early when no adapter is available.
                settings.BaseProfile.PageAnalysisIDX = val;
                // Setter suppressed feedback on the cycle path.
                _ITMController.SuppressPageApply = true;
                try { this.SetProperty(settings); }
                finally { _ITMController.SuppressPageApply = false; }

            }
        }

        /// <summary>
        /// Handles updates from UI command for ITM
        /// </summary>
        /// <param name="DeviceId">Device 1 = Wheel Base, Device Id 3 = COMBI to base, 4 = TLM</param>
        /// <returns></returns>
        private bool PrivateUiItmUpdate(UInt16 DeviceId)
        {
            // Handles a page report for one device id. It returns false without consuming the
            // report when no adapter is available, and true after a re-render otherwise. All reads
            // and ItmState records happen under the lock; the render happens after it is released.
            ITMProfile newprofile = null;
            lock (_DeviceLocker)
            {
                // Guard against the detach/attach race: once an attach has been
                // invalidated and the adapter detached, late device reports must not be consumed.
                if (!_ITMDeviceAdapter.IsAvaiable()) return false;
                // Logged before any family check, so every consumed report is traced with its id.
                LOGGER.Trace(LOG_LEVEL.ITM, ">> PCViewModelITM::PrivateUiItmUpdate(): device " + DeviceId);

                // Base reports use id 1 and are read only when the adapter says a base display is
                // present.
                if (_ITMDeviceAdapter.HasBaseITM())
                {
                    // FW Feedback
                    // Check if Base wheel ITM display page is currently shown.
                    if (DeviceId == 1)
                    {
                        // The page is recorded first. Page 6 together with a device analysis page
                        // from 1 to 5 means the rim is in analysis, so that page is reported as
                        // well, and the local page becomes -1 for the log line only. Example: page
                        // 6 with analysis 4 gives AnalysisReportedByDevice(4).
                        int page = _ITMDeviceAdapter.DeterminePageFromData(1);
                        _ItmState.PageReportedByDevice(ItmDisplay.Base, page, false);
                        if (page == 6)
                        {
                            int analyzingPage = _ITMDeviceAdapter.ITMAnalysisPageGet();
                            if (0 < analyzingPage && 6 > analyzingPage)
                            {
                                page = -1;
                                _ItmState.AnalysisReportedByDevice(analyzingPage);
                            }
                        }
                        LOGGER.Trace(LOG_LEVEL.ITM, "   Device: Base");
                        LOGGER.Trace(LOG_LEVEL.ITM, "   Detected Page:   " + page);
                    }
                }

                // BME, GTSWX and FormV3 share id 3. Each branch requires its family to be the only
                // one of the three present, so with two of them present no id-3 page is recorded.
                if (_ITMDeviceAdapter.HasGtswxITM() && !_ITMDeviceAdapter.HasFormV3ITM() && !_ITMDeviceAdapter.HasBMEITM())
                {
                    if (DeviceId == 3)
                    {
                        int ItmDeviceId = 3;
                        int page = _ITMDeviceAdapter.DeterminePageFromData(ItmDeviceId);
                        _ItmState.PageReportedByDevice(ItmDisplay.Gtswx, page, false);
                        LOGGER.Trace(LOG_LEVEL.ITM, "   Device: GTSWX");
                        LOGGER.Trace(LOG_LEVEL.ITM, "   Detected Page:   " + page);
                    }
                }
                // FormV3 reading of id 3, under the same exclusivity rule as the GTSWX branch
                // above.
                if (_ITMDeviceAdapter.HasFormV3ITM() && !_ITMDeviceAdapter.HasGtswxITM() && !_ITMDeviceAdapter.HasBMEITM())
                {
                    if (DeviceId == 3)
                    {
                        int ItmDeviceId = 3;
                        int page = _ITMDeviceAdapter.DeterminePageFromData(ItmDeviceId);
                        _ItmState.PageReportedByDevice(ItmDisplay.FormV3, page, false);
                        LOGGER.Trace(LOG_LEVEL.ITM, "   Device: FormV3");
                        LOGGER.Trace(LOG_LEVEL.ITM, "   Detected Page:   " + page);
                    }
                }
                // BME reading of id 3, under the same exclusivity rule.
                if (_ITMDeviceAdapter.HasBMEITM() && !_ITMDeviceAdapter.HasGtswxITM() && !_ITMDeviceAdapter.HasFormV3ITM())
                {
                    if (DeviceId == 3) //If BME present, Bentley information will not be beamed because of missing ID2 beaming of PU NOT Planed-> better work arround costs to much power, not planned!
                    {
                        int ItmDeviceId = 3;
                        int page = _ITMDeviceAdapter.DeterminePageFromData(ItmDeviceId);
                        _ItmState.PageReportedByDevice(ItmDisplay.Bme, page, false);
                        LOGGER.Trace(LOG_LEVEL.ITM, "   Device: BME");
                        LOGGER.Trace(LOG_LEVEL.ITM, "   Detected Page:   " + page);
                    }
                }
                // Bentley always send ID1 12 messages (own display is digital/analog, depends on activated wheel). ID2 12 messages only forwarded if device is present
                // If a gtswx/formv3/bme module is present, no ID2 data will be send, because display controller does forward only ID1 messages
                if (_ITMDeviceAdapter.HasBentleyITM() && DeviceId == 4 && _ITMDeviceAdapter.HasBentleyITM())
                {
                    // Bentley reports on its own id 4, so it does not compete with the id-3
                    // families.
                    int ItmDeviceId = 4;
                    int page = _ITMDeviceAdapter.DeterminePageFromData(ItmDeviceId);
                    _ItmState.PageReportedByDevice(ItmDisplay.Bentley, page, false);
                    LOGGER.Trace(LOG_LEVEL.ITM, "   Device: Bentley");
                    LOGGER.Trace(LOG_LEVEL.ITM, "   Detected Page:   " + page);
                }

                // Units are refreshed on every report, and CheckForClearScreen runs after all
                // records for this report have been made.
                PrivateItmUnitSet();
                _ITMController.CheckForClearScreen();
                //Update Page on UI If something changed with profiles or user clicked on page change, workaround for undetected Jornada Bug, BEwtleyULTI will always send BENTLEY_DIGITAL_PAGE_INFO_1
                newprofile = ProfileWithCurrentPages(_ITMController.ITMProfile);

                // The profile for the render was built from the controller's profile and ItmState
                // while the lock was held.
                LOGGER.Trace(LOG_LEVEL.ITM, "<< PCViewModelITM::PrivateUiItmUpdate()");
            }
            // Rendering and the ITMHardwareChangeEvent handlers run after the lock is released, so
            // subscribers never run while holding _DeviceLocker.
            UpdateViewFromSettings(newprofile);
            return true;
        }
        /// <summary>
        /// Handles an analysis-page report from the base. It returns false when no adapter is
        /// available; otherwise it records the mode change under the lock and re-renders from the
        /// held profile.
        /// </summary>
        private bool PrivateUiAnalysisPageUpdate()
        {
            lock (_DeviceLocker)
            {
                if (!_ITMDeviceAdapter.IsAvaiable()) return false;
                if (_ITMDeviceAdapter.HasBaseITM())
                {
                    int analysisPage = _ITMDeviceAdapter.ITMAnalysisPageGet();
                    // Value 6 means analysis was left on the device: analysis 0 and base page 6
                    // are recorded. Example: a report of 3 records analysis 3 and base page 0; a
                    // report of 0 records analysis 0 and no page.
                    if (analysisPage == 6)
                    {
                        // Analysis exited by device
                        _ItmState.AnalysisReportedByDevice(0); // mode-change only; no-op refuses while host analysis pending
                        _ItmState.PageReportedByDevice(ItmDisplay.Base, 6, false);
                    }
                    else
                    {
                        _ItmState.AnalysisReportedByDevice(analysisPage);
                        if (0 < analysisPage && 6 > analysisPage)
                        {
                            _ItmState.PageReportedByDevice(ItmDisplay.Base, 0, false); // normal base display = page 0
                        }
                    }
                }
            }
            // Re-renders from the held profile (not the controller's), after the lock is released;
            // this also publishes a hardware change.
            UpdateViewFromSettings(_ITMProfile);
            return true;
        }

        #region ITM_Stuff
        private void PrivateTemperatureLabelUpdate()
        {
            // A unit value of 1 selects the imperial label; any other value gives the metric one.
            PCUiUserControlTabITM.BaseSettingsView["UI_ITM_UNIT_TEMPERATURE"].Label = (_PCUiUserControlFlyoutSettings.UnitTemperature == 1) ? "°F" : "°C";
            PCUiUserControlTabITM.BmeSettingsView["UI_ITM_UNIT_TEMPERATURE"].Label = (_PCUiUserControlFlyoutSettings.UnitTemperature == 1) ? "°F" : "°C";
            PCUiUserControlTabITM.BentleySettingsView["UI_ITM_UNIT_TEMPERATURE"].Label = (_PCUiUserControlFlyoutSettings.UnitTemperature == 1) ? "°F" : "°C";
            PCUiUserControlTabITM.GtswxSettingsView["UI_ITM_UNIT_TEMPERATURE"].Label = (_PCUiUserControlFlyoutSettings.UnitTemperature == 1) ? "°F" : "°C";
            PCUiUserControlTabITM.FormV3SettingsView["UI_ITM_UNIT_TEMPERATURE"].Label = (_PCUiUserControlFlyoutSettings.UnitTemperature == 1) ? "°F" : "°C";
        }
        private void PrivateVolumeLabelUpdate()
        {
            // The same rule for volume: 1 gives the gallon label, any other value the litre label.
            PCUiUserControlTabITM.BaseSettingsView["UI_ITM_UNIT_VOLUME"].Label = (_PCUiUserControlFlyoutSettings.UnitVolume == 1) ? "G" : "L";
            PCUiUserControlTabITM.BmeSettingsView["UI_ITM_UNIT_VOLUME"].Label = (_PCUiUserControlFlyoutSettings.UnitVolume == 1) ? "G" : "L";
            PCUiUserControlTabITM.BentleySettingsView["UI_ITM_UNIT_VOLUME"].Label = (_PCUiUserControlFlyoutSettings.UnitVolume == 1) ? "G" : "L";
            PCUiUserControlTabITM.GtswxSettingsView["UI_ITM_UNIT_VOLUME"].Label = (_PCUiUserControlFlyoutSettings.UnitVolume == 1) ? "G" : "L";
            PCUiUserControlTabITM.FormV3SettingsView["UI_ITM_UNIT_VOLUME"].Label = (_PCUiUserControlFlyoutSettings.UnitVolume == 1) ? "G" : "L";
        }
        private void PrivateSpeedLabelUpdate()
        {
            // The same rule for speed: 1 gives the MPH label, any other value the KPH label.
            PCUiUserControlTabITM.BaseSettingsView["UI_ITM_UNIT_SPEED"].Label = (_PCUiUserControlFlyoutSettings.UnitSpeed == 1) ? "(MPH)" : "(KPH)";
            PCUiUserControlTabITM.BmeSettingsView["UI_ITM_UNIT_SPEED"].Label = (_PCUiUserControlFlyoutSettings.UnitSpeed == 1) ? "(MPH)" : "(KPH)";
            PCUiUserControlTabITM.BentleySettingsView["UI_ITM_UNIT_SPEED"].Label = (_PCUiUserControlFlyoutSettings.UnitSpeed == 1) ? "(MPH)" : "(KPH)";
            PCUiUserControlTabITM.GtswxSettingsView["UI_ITM_UNIT_SPEED"].Label = (_PCUiUserControlFlyoutSettings.UnitSpeed == 1) ? "(MPH)" : "(KPH)";
            PCUiUserControlTabITM.FormV3SettingsView["UI_ITM_UNIT_SPEED"].Label = (_PCUiUserControlFlyoutSettings.UnitSpeed == 1) ? "(MPH)" : "(KPH)";

        }
        private void PrivateItmUnitSet()
        {
            // Updates the labels in all five containers, then sends the same three selections as
            // enums to the service, so the labels and the device units are set from one reading.
            PrivateSpeedLabelUpdate();
            PrivateTemperatureLabelUpdate();
            PrivateVolumeLabelUpdate();
            SPEED_UNIT speedUnit = _PCUiUserControlFlyoutSettings.UnitSpeed == 1 ? SPEED_UNIT.miles_h : SPEED_UNIT.km_h;
            TEMPERATURE_UNIT tempUnit = _PCUiUserControlFlyoutSettings.UnitTemperature == 1 ? TEMPERATURE_UNIT.Fahrenheit : TEMPERATURE_UNIT.Celcius;
            VOLUME_UNIT volumeUnit = _PCUiUserControlFlyoutSettings.UnitVolume == 1 ? VOLUME_UNIT.GALLONS : VOLUME_UNIT.LITER;
            // Called on every device report and every unit change, so the service receives the
            // units repeatedly even when nothing changed.
            PCThreadDeviceWheelMain.VelvalioService.SettingsUnitSet(speedUnit, volumeUnit, tempUnit);
        }

        public void UpdateViewFromSettings(ITMProfile ITMProfiles)
        {
            // Wraps the profile so it follows the same path as profile-handler callbacks, then
            // publishes; only this overload raises ITMHardwareChangeEvent.
            FeaturePropertyAggregation props = new FeaturePropertyAggregation();
            props.ITMProfileCopySet = ITMProfiles;
            UpdateViewFromSettings(props);
            PublishHardwareChange();
        }
        public void UpdateViewFromSettings(FeaturePropertyAggregation Profiles)
        {
            // Without an ITM profile, the held profile, ItmState and the view are all left
            // untouched.
            if (!Profiles.HasItmProfile) return;
            // Replaces the held profile with the aggregation's copy; any in-place changes made
            // earlier are dropped unless they were stored.
            _ITMProfile = Profiles.ITMProfileCopyGet;
            // Re-seed desired state from the (possibly device-synced) profile. Pure restore — no
            // event handlers. Runs before the UI re-render (and before ProfileWithCurrentPages /
            // PublishHardwareChange at the PrivateUiItmUpdate call sites) so they see final state.
            _ItmState.RestoreSettingsOnly(_ITMProfile);
            // Set before filling the containers and cleared after the indicators, so their change
            // notifications are not stored back.
            _IsUpdatingView = true;

            // Rows are first filled from the profile; the page and analysis indicators are then
            // overwritten from ItmState, so indicators show the desired state rather than the
            // profile's PageIDX.
            PCViewModelITMModelConverter.GetControlBindingContainer(
                PCUiUserControlTabITM.BaseSettingsView,
                PCUiUserControlTabITM.BmeSettingsView,
                PCUiUserControlTabITM.BentleySettingsView,
                PCUiUserControlTabITM.GtswxSettingsView,
                PCUiUserControlTabITM.FormV3SettingsView,
                _ITMProfile);
            // Indicators from the desired state (host-confirmed).
            PCViewModelITMModelConverter.SetControlBindingContainerPage(PCUiUserControlTabITM.BaseSettingsView, _ItmState.PageGet(ItmDisplay.Base));
            // The indicator values come from ItmState, which RestoreSettingsOnly has just
            // re-seeded from the same profile.
            PCViewModelITMModelConverter.SetControlBindingContainerPage(PCUiUserControlTabITM.BmeSettingsView, _ItmState.PageGet(ItmDisplay.Bme));
            PCViewModelITMModelConverter.SetControlBindingContainerPage(PCUiUserControlTabITM.BentleySettingsView, _ItmState.PageGet(ItmDisplay.Bentley));
            PCViewModelITMModelConverter.SetControlBindingContainerPage(PCUiUserControlTabITM.GtswxSettingsView, _ItmState.PageGet(ItmDisplay.Gtswx));
            PCViewModelITMModelConverter.SetControlBindingContainerPage(PCUiUserControlTabITM.FormV3SettingsView, _ItmState.PageGet(ItmDisplay.FormV3));
            // Indicator reflects the host-confirmed analysis page.
            PCViewModelITMModelConverter.SetControlBindingContainerAnalysisPage(PCUiUserControlTabITM.BaseSettingsView, _ItmState.AnalysisGet());

            // Cleared before SetFavouriteParams, so any container change caused by that call would
            // be stored as a user edit.
            _IsUpdatingView = false;
            _ITMController.SetFavouriteParams(); // Passing Current Page as Fav through params in UI
        }

        /// <summary>
        /// Create new ITM Settings with current pages
        /// </summary>
        /// <returns></returns>
        public ITMProfile ProfileWithCurrentPages(ITMProfile Profile)
        {
            // A null profile is returned as null.
            if (Profile == null) return Profile;
            ITMProfile newprofile = Profile.DeepCopy();

            // Tests the held profile's enabled flag, not the argument's. When ITM is disabled,
            // every current page is reported as 0 and no favourite or analysis value is taken from
            // ItmState.
            if (!_ITMProfile.IsEnabled)
            {
                // Example: while disabled, all five PageIDX values come back as 0, whatever
                // ItmState holds.
                newprofile.BaseProfile.PageIDX = 0; //Reset to current display (after PrivateUiItmUpdate) to base rim. With this feature
                newprofile.BmeProfile.PageIDX = 0; //ITM Button Module Profile
                newprofile.BentleyProfile.PageIDX = 0; //Bentley ITM Profile
                newprofile.GtswxProfile.PageIDX = 0; // GTS / WX ITM Profile
                newprofile.FormV3Profile.PageIDX = 0; // FormV3 ITM Profile
                return newprofile;
            }

            // Desired state (host-confirmed)
            newprofile.BaseProfile.PageIDX = _ItmState.PageGet(ItmDisplay.Base);
            // While enabled, pages, favourites and the base analysis page all come from ItmState,
            // overriding the argument's values.
            newprofile.BmeProfile.PageIDX = _ItmState.PageGet(ItmDisplay.Bme);
            newprofile.BentleyProfile.PageIDX = _ItmState.PageGet(ItmDisplay.Bentley);
            newprofile.GtswxProfile.PageIDX = _ItmState.PageGet(ItmDisplay.Gtswx);
            newprofile.FormV3Profile.PageIDX = _ItmState.PageGet(ItmDisplay.FormV3);
            newprofile.BaseProfile.PageFavIDX = _ItmState.FavouriteGet(ItmDisplay.Base);
            newprofile.BmeProfile.PageFavIDX = _ItmState.FavouriteGet(ItmDisplay.Bme);
            newprofile.BentleyProfile.PageFavIDX = _ItmState.FavouriteGet(ItmDisplay.Bentley);
            newprofile.GtswxProfile.PageFavIDX = _ItmState.FavouriteGet(ItmDisplay.Gtswx);
            newprofile.FormV3Profile.PageFavIDX = _ItmState.FavouriteGet(ItmDisplay.FormV3);
            newprofile.BaseProfile.PageAnalysisIDX = _ItmState.AnalysisGet();

            // Base display shows page 0 while in analysis mode
            int currentAnalysisPage = newprofile.BaseProfile.PageAnalysisIDX;
            // Example: ItmState analysis 3 with base page 2 gives PageIDX 0 and PageAnalysisIDX 3.
            // Analysis 0 or 6 keeps the page from ItmState.
            if ((1 <= currentAnalysisPage) && (6 > currentAnalysisPage))
            {
                newprofile.BaseProfile.PageIDX = 0;
            }

            return newprofile;

        }

        public void PublishHardwareChange()
        {
            // Desired state is host-confirmed, so it is published as the wheel position.
            _ITMProfile.GtswxProfile.PageIDX = _ItmState.PageGet(ItmDisplay.Gtswx);
            // The held profile is changed in place, so later edits that start from its DeepCopy
            // carry these pages.
            _ITMProfile.BaseProfile.PageIDX = _ItmState.PageGet(ItmDisplay.Base);
            _ITMProfile.BentleyProfile.PageIDX = _ItmState.PageGet(ItmDisplay.Bentley);
            _ITMProfile.BmeProfile.PageIDX = _ItmState.PageGet(ItmDisplay.Bme);
            _ITMProfile.FormV3Profile.PageIDX = _ItmState.PageGet(ItmDisplay.FormV3);

            ITMProfile updatedProfile = _ITMProfile.DeepCopy();
            // Each family's page is set only when that sub-profile exists in the copy.
            if (updatedProfile.FormV3Profile != null) updatedProfile.FormV3Profile.PageIDX = _ItmState.PageGet(ItmDisplay.FormV3);
            if (updatedProfile.GtswxProfile != null) updatedProfile.GtswxProfile.PageIDX = _ItmState.PageGet(ItmDisplay.Gtswx);
            if (updatedProfile.BaseProfile != null) updatedProfile.BaseProfile.PageIDX = _ItmState.PageGet(ItmDisplay.Base);
            if (updatedProfile.BentleyProfile != null) updatedProfile.BentleyProfile.PageIDX = _ItmState.PageGet(ItmDisplay.Bentley);
            if (updatedProfile.BmeProfile != null) updatedProfile.BmeProfile.PageIDX = _ItmState.PageGet(ItmDisplay.Bme);

            // Copied to a local before the null check, so a concurrent unsubscribe cannot cause a
            // null invocation.
            var handler = ITMHardwareChangeEvent;
            if (handler != null)
            {
                handler(this, updatedProfile);
            }
        }

        /// <summary>
        /// The only path in this class to the stored profile; it does not change _ITMProfile
        /// itself.
        /// </summary>
        public void SetProperty(ITMProfile Profile)
        {
            FeaturePropertyAggregation props = new FeaturePropertyAggregation();
            //SafeDeepCopy, see PrivateItmEnabledCheck comment
            props.ITMProfileCopySet = Profile;
            // Any change of the held profile depends on the handler's property-changed callback
            // registered in the constructor.
            _FanalabProfileHandler.FeaturePropertySet(props);
        }

        private void OnPropertyChangedViewModel(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Ignored while a re-render is running.
            if (!_IsUpdatingView)
            {
                // Rebuilds the whole profile from all five containers, so one row change stores
                // every family's current container values.
                ITMProfile settings = PCViewModelITMModelConverter.GetProfileFromContainer(PCUiUserControlTabITM.BaseSettingsView, PCUiUserControlTabITM.BmeSettingsView, PCUiUserControlTabITM.BentleySettingsView, PCUiUserControlTabITM.GtswxSettingsView, PCUiUserControlTabITM.FormV3SettingsView);
                SetProperty(settings);
            }
        }

        public void EventWheelRemoved(bool RimChangeOnly)
        {
            // Keeps this instance's settings but takes page, favourite and base/BME analysis
            // indices from the controller's profile, so the removal stores the controller's last
            // known positions.
            ITMProfile itmProfile = _ITMProfile.DeepCopy();
            itmProfile.BaseProfile.PageAnalysisIDX = _ITMController.ITMProfile.BaseProfile.PageAnalysisIDX;
            itmProfile.BaseProfile.PageFavIDX = _ITMController.ITMProfile.BaseProfile.PageFavIDX;
            itmProfile.BaseProfile.PageIDX = _ITMController.ITMProfile.BaseProfile.PageIDX;
            itmProfile.BmeProfile.PageAnalysisIDX = _ITMController.ITMProfile.BmeProfile.PageAnalysisIDX;
            itmProfile.BmeProfile.PageFavIDX = _ITMController.ITMProfile.BmeProfile.PageFavIDX;
            itmProfile.BmeProfile.PageIDX = _ITMController.ITMProfile.BmeProfile.PageIDX;
            itmProfile.BentleyProfile.PageFavIDX = _ITMController.ITMProfile.BentleyProfile.PageFavIDX;
            itmProfile.BentleyProfile.PageIDX = _ITMController.ITMProfile.BentleyProfile.PageIDX;
            itmProfile.GtswxProfile.PageFavIDX = _ITMController.ITMProfile.GtswxProfile.PageFavIDX;
            itmProfile.GtswxProfile.PageIDX = _ITMController.ITMProfile.GtswxProfile.PageIDX;
            itmProfile.FormV3Profile.PageFavIDX = _ITMController.ITMProfile.FormV3Profile.PageFavIDX;
            itmProfile.FormV3Profile.PageIDX = _ITMController.ITMProfile.FormV3Profile.PageIDX;
            // Stored before unsubscribing, so the positions are saved even if the unsubscribe
            // throws.
            SetProperty(itmProfile);

            if (_ITMDeviceAdapter != null)
            {
                // Only the adapter's callbacks are dropped; the adapter reference itself stays
                // until the next SetITMDevice.
                _ITMDeviceAdapter.UnsubscribeCallbacks();
            }
        }
        public void EventWheelArrived(ZalmevanDeviceWheel DeviceWheel)
        {
            // Favourite params are pushed before the family flags are recomputed below.
            _ITMController.SetFavouriteParams();
            // Shows or hides the ITM tab according to the wheel's display support.
            _PCUiUserControlTabITM.IsITMAvailable = DeviceWheel.Properties.IsItmDisplaySupported;
            bool IsBasePaddlePresent = PCUtilDevice.IsItmWheelBaseSupported(DeviceWheel.Properties.BaseType);
            
            // The four family flags are computed independently and may be true together; routers
            // then act on the first one in the order BME, Bentley, GTSWX, FormV3.
            _IsItmBMESupported = PCUtilDevice.IsItmButtonModuleSupported(DeviceWheel.Properties.SteeringWheelType, DeviceWheel.Properties.WheelModuleType);
            _IsItmBentleySupported = PCUtilDevice.IsItmBentleySupported(DeviceWheel.Properties.SteeringWheelType, DeviceWheel.Properties.WheelModuleType);
            _IsItmGTSWXSupported = PCUtilDevice.IsGtswxSupported(DeviceWheel.Properties.SteeringWheelType, DeviceWheel.Properties.WheelModuleType);
            _IsItmFormV3Supported = PCUtilDevice.IsFormV3Supported(DeviceWheel.Properties.SteeringWheelType, DeviceWheel.Properties.WheelModuleType);

            _PCUiUserControlTabITM.TextblockWheelBaseName = PCUtilDevice.WheelBaseNameGet(DeviceWheel.Properties.BaseType, DeviceWheel.Properties.WheelType);
            short altWheelType = 0; //Initialize variable
            // The alternative rim type is computed first and then used to look up the rim name.
            altWheelType = PCUtilDevice.WheelRimAlternativeTypeGet(DeviceWheel.Properties.SteeringWheelType, DeviceWheel.Properties.WheelModuleType);
            _PCUiUserControlTabITM.TextblockSteeringWheelName = PCUtilDevice.WheelRimNameGet(DeviceWheel.Properties.SteeringWheelType, altWheelType);

            // Units are applied before the first report is read, so that report's render shows the
            // current labels.
            PrivateItmUnitSet();

            // Reads the initial page for the first flagged family: id 3 for BME, GTSWX or FormV3,
            // and id 4 for Bentley. No id-1 read is triggered here.
            if (_IsItmBMESupported)
            {
                PrivateUiItmUpdate(3);
            }
            else if (_IsItmBentleySupported)
            {
                PrivateUiItmUpdate(4);
            }
            else if (_IsItmGTSWXSupported)
            {
                PrivateUiItmUpdate(3);
            }
            else if (_IsItmFormV3Supported)
            {
                PrivateUiItmUpdate(3);
            }
        }

        public void EventProfileChanged(bool IsCustomGameProfile)
        {
            // Re-renders and publishes from the held profile.
            UpdateViewFromSettings(_ITMProfile); //Forward settings to UI
        }
        #endregion
        /// <summary>
        /// This parameter sets all dis-/ and enable "Threshold" for the ITM.
        /// </summary>
        /// <param name="Profile"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private ITMBaseProfile PrivateParamThresholdChanged(ITMBaseProfile Profile, object value)
        {
            // Flips one limit toggle on the given sub-profile. Names that do not parse are caught
            // and logged, and the profile is returned unchanged.
            try
            {
                // The value's string form is parsed by enum name; an unknown name throws
                // ArgumentException, which the catch below logs.
                FS_ITM_PARAM_ID valueEnum = (FS_ITM_PARAM_ID)Enum.Parse(typeof(FS_ITM_PARAM_ID), Convert.ToString(value));

                // Example: FUEL with ShowLimitFuel true sets it to false; a second call sets it
                // back to true. A parsed id with no branch here changes nothing.
                if (valueEnum == FS_ITM_PARAM_ID.FUEL)
                {
                    Profile.ShowLimitFuel = !Profile.ShowLimitFuel;
                }
                else if (valueEnum == FS_ITM_PARAM_ID.ERS_LEVEL)
                {
                    Profile.ShowLimitERS = !Profile.ShowLimitERS;
                }
                else if (valueEnum == FS_ITM_PARAM_ID.OIL_TEMP)
                {
                    Profile.ShowLimitUpperOilTemp = !Profile.ShowLimitUpperOilTemp;
                }
                else if (valueEnum == FS_ITM_PARAM_ID.TYRE_FL_C_TEMP)
                {
                    // The _C_TEMP ids flip the lower tyre limits, and the _I_TEMP ids below flip
                    // the upper tyre limits.
                    Profile.ShowLimitLowerFLTireTemp = !Profile.ShowLimitLowerFLTireTemp;
                }
                else if (valueEnum == FS_ITM_PARAM_ID.TYRE_FR_C_TEMP)
                {
                    Profile.ShowLimitLowerFRTireTemp = !Profile.ShowLimitLowerFRTireTemp;
                }
                else if (valueEnum == FS_ITM_PARAM_ID.TYRE_RL_C_TEMP)
                {
                    Profile.ShowLimitLowerRLTireTemp = !Profile.ShowLimitLowerRLTireTemp;
                }
                else if (valueEnum == FS_ITM_PARAM_ID.TYRE_RR_C_TEMP)
                {
                    Profile.ShowLimitLowerRRTireTemp = !Profile.ShowLimitLowerRRTireTemp;
                }
                else if (valueEnum == FS_ITM_PARAM_ID.TYRE_FL_I_TEMP)
                {
                    Profile.ShowLimitUpperFLTireTemp = !Profile.ShowLimitUpperFLTireTemp;
                }
                else if (valueEnum == FS_ITM_PARAM_ID.TYRE_FR_I_TEMP)
                {
                    Profile.ShowLimitUpperFRTireTemp = !Profile.ShowLimitUpperFRTireTemp;
                }
                else if (valueEnum == FS_ITM_PARAM_ID.TYRE_RL_I_TEMP)
                {
                    Profile.ShowLimitUpperRLTireTemp = !Profile.ShowLimitUpperRLTireTemp;
                }
                else if (valueEnum == FS_ITM_PARAM_ID.TYRE_RR_I_TEMP)
                {
                    Profile.ShowLimitUpperRRTireTemp = !Profile.ShowLimitUpperRRTireTemp;
                }
            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "ERROR PrivateParamThresholdChanged Failed! " + e.Message);
            }

            // The same object that was passed in is returned, whether or not a toggle was flipped.
            return Profile;
        }

        /// <summary>
        /// This parameter sets all dis-/ and enable "Value" for the ITM.
        /// </summary>
        /// <param name="Profile"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private ITMBaseProfile PrivateParamValueChanged(ITMBaseProfile Profile, object value)
        {
            // Value toggles are applied only while ITM is enabled; threshold toggles are not
            // gated. When disabled, the unchanged profile is returned, and the caller still stores
            // its copy.
            if (!_ITMProfile.IsEnabled)
            {
                return Profile;
            }

            try
            {
                // Parsed like the threshold ids; parse failures are logged, and the profile is
                // returned unchanged.
                FS_ITM_PARAM_ID valueEnum = (FS_ITM_PARAM_ID)Enum.Parse(typeof(FS_ITM_PARAM_ID), Convert.ToString(value));

                // Example: LAP flips ShowLapChange. Threshold ids such as FUEL match no branch
                // here, so they change nothing.
                if (valueEnum == FS_ITM_PARAM_ID.LAP)
                {
                    Profile.ShowLapChange = !Profile.ShowLapChange;
                }
                else if (valueEnum == FS_ITM_PARAM_ID.POSITION)
                {
                    Profile.ShowPositionChange = !Profile.ShowPositionChange;
                }
                else if (valueEnum == FS_ITM_PARAM_ID.DRS_ZONE)
                {
                    Profile.ShowDRSZoneChange = !Profile.ShowDRSZoneChange;
                }
                else if (valueEnum == FS_ITM_PARAM_ID.DRS_ACTIVE)
                {
                    Profile.ShowDRSActive = !Profile.ShowDRSActive;
                }
                else if (valueEnum == FS_ITM_PARAM_ID.TC_SETTING)
                {
                    Profile.ShowTCSettingChange = !Profile.ShowTCSettingChange;
                }
                else if (valueEnum == FS_ITM_PARAM_ID.ABS_SETTING)
                {
                    Profile.ShowABSSettingChange = !Profile.ShowABSSettingChange;
                }
                else if (valueEnum == FS_ITM_PARAM_ID.ENGINE_MAPPING)
                {
                    Profile.ShowEngineMappingChange = !Profile.ShowEngineMappingChange;
                }
                else if (valueEnum == FS_ITM_PARAM_ID.BRAKE_BIAS)
                {
                    Profile.ShowBrakeBiasChange = !Profile.ShowBrakeBiasChange;
                }
                else if (valueEnum == FS_ITM_PARAM_ID.BEST_LAP_TIME)
                {
                    Profile.ShowBestLapTimeChange = !Profile.ShowBestLapTimeChange;
                }
            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "ERROR PrivateParamValueChanged Failed! " + e.Message);
            }

            return Profile;
        }

        /// <summary>
        /// SetITMValuesAddapter to set current ITM Profile options
        /// This method sets the ITM settings for the current device based on the provided ITM model.
        /// </summary>
        /// <param name="itmModel">An instance of the ITMModel class containing the ITM settings.</param>
        // This method sets the current ITM values based on the provided ITM model.
        // It updates the current ITM settings based on the attached device
        public ITMProfile SetITMValuesAdapter(Model.ITMModel itmModel)
        {
            // Reads the stored profile fresh from the handler rather than using _ITMProfile.
            ITMProfile current = _FanalabProfileHandler.FeaturePropertyGet().ITMProfileCopyGet;
            // A null model returns the stored profile unchanged and stores nothing.
            if (itmModel is not null)
            {
                try
                {

                    // The top-level enabled flag is copied only into the profile. No device write
                    // or ItmState update happens here.
                    current.IsEnabled = itmModel.IsEnabled;
                    // The base block is copied only when the adapter reports a base display and
                    // the model carries one; otherwise the stored base settings are kept.
                    if (_ITMDeviceAdapter.HasBaseITM())
                    {
                        if (itmModel.BaseProfile is not null)
                        {
                            current.BaseProfile.IsEnabled = itmModel.BaseProfile.IsEnabled;
                            current.BaseProfile.PageIDX = itmModel.BaseProfile.PageIDX;
                            current.BaseProfile.PageFavIDX = itmModel.BaseProfile.PageFavIDX;
                            current.BaseProfile.PageAnalysisIDX = itmModel.BaseProfile.PageAnalysisIDX;
                            current.BaseProfile.DisplayDurationInMs = itmModel.BaseProfile.DisplayDurationInMs;
                            current.BaseProfile.ShowLapChange = itmModel.BaseProfile.ShowLapChange;
                            current.BaseProfile.ShowPositionChange = itmModel.BaseProfile.ShowPositionChange;
                            current.BaseProfile.ShowLimitFuel = itmModel.BaseProfile.ShowLimitFuel;
                            current.BaseProfile.ShowFuelThresholdInL = itmModel.BaseProfile.ShowFuelThresholdInL;
                            current.BaseProfile.ShowLimitERS = itmModel.BaseProfile.ShowLimitERS;
                            current.BaseProfile.ShowLimitERSPercentage = itmModel.BaseProfile.ShowLimitERSPercentage;
                            current.BaseProfile.ShowDRSZoneChange = itmModel.BaseProfile.ShowDRSZoneChange;
                            current.BaseProfile.ShowDRSActive = itmModel.BaseProfile.ShowDRSActive;
                            current.BaseProfile.ShowTCSettingChange = itmModel.BaseProfile.ShowTCSettingChange;
                            current.BaseProfile.ShowABSSettingChange = itmModel.BaseProfile.ShowABSSettingChange;
                            current.BaseProfile.ShowEngineMappingChange = itmModel.BaseProfile.ShowEngineMappingChange;
                            current.BaseProfile.ShowLimitUpperOilTemp = itmModel.BaseProfile.ShowLimitUpperOilTemp;
                            current.BaseProfile.ShowLimitUpperOilThreshold = itmModel.BaseProfile.ShowLimitUpperOilThreshold;
                            current.BaseProfile.ShowBrakeBiasChange = itmModel.BaseProfile.ShowBrakeBiasChange;
                            current.BaseProfile.ShowBestLapTimeChange = itmModel.BaseProfile.ShowBestLapTimeChange;
                            current.BaseProfile.ShowLimitLowerFLTireTemp = itmModel.BaseProfile.ShowLimitLowerFLTireTemp;
                            current.BaseProfile.ShowLimitLowerFLTireTempThreshold = itmModel.BaseProfile.ShowLimitLowerFLTireTempThreshold;
                            current.BaseProfile.ShowLimitLowerFRTireTemp = itmModel.BaseProfile.ShowLimitLowerFRTireTemp;
                            current.BaseProfile.ShowLimitLowerFRTireTempThreshold = itmModel.BaseProfile.ShowLimitLowerFRTireTempThreshold;
                            current.BaseProfile.ShowLimitLowerRLTireTemp = itmModel.BaseProfile.ShowLimitLowerRLTireTemp;
                            current.BaseProfile.ShowLimitLowerRLTireTempThreshold = itmModel.BaseProfile.ShowLimitLowerRLTireTempThreshold;
                            current.BaseProfile.ShowLimitLowerRRTireTemp = itmModel.BaseProfile.ShowLimitLowerRRTireTemp;
                            current.BaseProfile.ShowLimitLowerRRTireTempThreshold = itmModel.BaseProfile.ShowLimitLowerRRTireTempThreshold;
                            current.BaseProfile.ShowLimitUpperFLTireTemp = itmModel.BaseProfile.ShowLimitUpperFLTireTemp;
                            current.BaseProfile.ShowLimitUpperFLTireTempThreshold = itmModel.BaseProfile.ShowLimitUpperFLTireTempThreshold;
                            current.BaseProfile.ShowLimitUpperFRTireTemp = itmModel.BaseProfile.ShowLimitUpperFRTireTemp;
                            current.BaseProfile.ShowLimitUpperFRTireTempThreshold = itmModel.BaseProfile.ShowLimitUpperFRTireTempThreshold;
                            current.BaseProfile.ShowLimitUpperRLTireTemp = itmModel.BaseProfile.ShowLimitUpperRLTireTemp;
                            current.BaseProfile.ShowLimitUpperRLTireTempThreshold = itmModel.BaseProfile.ShowLimitUpperRLTireTempThreshold;
                            current.BaseProfile.ShowLimitUpperRRTireTemp = itmModel.BaseProfile.ShowLimitUpperRRTireTemp;
                            current.BaseProfile.ShowLimitUpperRRTireTempThreshold = itmModel.BaseProfile.ShowLimitUpperRRTireTempThreshold;
                        }
                    }
                    // Each family block is copied only when that family is flagged and the model
                    // carries it, so settings for absent families keep their stored values.
                    if (_IsItmBMESupported)
                    {
                        if (itmModel.BmeProfile is not null)
                        {
                            current.BmeProfile.IsEnabled = itmModel.BmeProfile.IsEnabled;
                            current.BmeProfile.PageIDX = itmModel.BmeProfile.PageIDX;
                            current.BmeProfile.PageFavIDX = itmModel.BmeProfile.PageFavIDX;
                            current.BmeProfile.PageAnalysisIDX = itmModel.BmeProfile.PageAnalysisIDX;
                            current.BmeProfile.DisplayDurationInMs = itmModel.BmeProfile.DisplayDurationInMs;
                            current.BmeProfile.ShowLapChange = itmModel.BmeProfile.ShowLapChange;
                            current.BmeProfile.ShowPositionChange = itmModel.BmeProfile.ShowPositionChange;
                            current.BmeProfile.ShowLimitFuel = itmModel.BmeProfile.ShowLimitFuel;
                            current.BmeProfile.ShowFuelThresholdInL = itmModel.BmeProfile.ShowFuelThresholdInL;
                            current.BmeProfile.ShowLimitERS = itmModel.BmeProfile.ShowLimitERS;
                            current.BmeProfile.ShowLimitERSPercentage = itmModel.BmeProfile.ShowLimitERSPercentage;
                            current.BmeProfile.ShowDRSZoneChange = itmModel.BmeProfile.ShowDRSZoneChange;
                            current.BmeProfile.ShowDRSActive = itmModel.BmeProfile.ShowDRSActive;
                            current.BmeProfile.ShowTCSettingChange = itmModel.BmeProfile.ShowTCSettingChange;
                            current.BmeProfile.ShowABSSettingChange = itmModel.BmeProfile.ShowABSSettingChange;
                            current.BmeProfile.ShowEngineMappingChange = itmModel.BmeProfile.ShowEngineMappingChange;
                            current.BmeProfile.ShowLimitUpperOilTemp = itmModel.BmeProfile.ShowLimitUpperOilTemp;
                            current.BmeProfile.ShowLimitUpperOilThreshold = itmModel.BmeProfile.ShowLimitUpperOilThreshold;
                            current.BmeProfile.ShowBrakeBiasChange = itmModel.BmeProfile.ShowBrakeBiasChange;
                            current.BmeProfile.ShowBestLapTimeChange = itmModel.BmeProfile.ShowBestLapTimeChange;
                            current.BmeProfile.ShowLimitLowerFLTireTemp = itmModel.BmeProfile.ShowLimitLowerFLTireTemp;
                            current.BmeProfile.ShowLimitLowerFLTireTempThreshold = itmModel.BmeProfile.ShowLimitLowerFLTireTempThreshold;
                            current.BmeProfile.ShowLimitLowerFRTireTemp = itmModel.BmeProfile.ShowLimitLowerFRTireTemp;
                            current.BmeProfile.ShowLimitLowerFRTireTempThreshold = itmModel.BmeProfile.ShowLimitLowerFRTireTempThreshold;
                            current.BmeProfile.ShowLimitLowerRLTireTemp = itmModel.BmeProfile.ShowLimitLowerRLTireTemp;
                            current.BmeProfile.ShowLimitLowerRLTireTempThreshold = itmModel.BmeProfile.ShowLimitLowerRLTireTempThreshold;
                            current.BmeProfile.ShowLimitLowerRRTireTemp = itmModel.BmeProfile.ShowLimitLowerRRTireTemp;
                            current.BmeProfile.ShowLimitLowerRRTireTempThreshold = itmModel.BmeProfile.ShowLimitLowerRRTireTempThreshold;
                            current.BmeProfile.ShowLimitUpperFLTireTemp = itmModel.BmeProfile.ShowLimitUpperFLTireTemp;
                            current.BmeProfile.ShowLimitUpperFLTireTempThreshold = itmModel.BmeProfile.ShowLimitUpperFLTireTempThreshold;
                            current.BmeProfile.ShowLimitUpperFRTireTemp = itmModel.BmeProfile.ShowLimitUpperFRTireTemp;
                            current.BmeProfile.ShowLimitUpperFRTireTempThreshold = itmModel.BmeProfile.ShowLimitUpperFRTireTempThreshold;
                            current.BmeProfile.ShowLimitUpperRLTireTemp = itmModel.BmeProfile.ShowLimitUpperRLTireTemp;
                            current.BmeProfile.ShowLimitUpperRLTireTempThreshold = itmModel.BmeProfile.ShowLimitUpperRLTireTempThreshold;
                            current.BmeProfile.ShowLimitUpperRRTireTemp = itmModel.BmeProfile.ShowLimitUpperRRTireTemp;
                            current.BmeProfile.ShowLimitUpperRRTireTempThreshold = itmModel.BmeProfile.ShowLimitUpperRRTireTempThreshold;
                        }
                    }
                    // Bentley block: copied under the same flag-and-non-null rule as the other
                    // families.
                    if (_IsItmBentleySupported)
                    {
                        if (itmModel.BentleyProfile is not null)
                        {
                            current.BentleyProfile.IsEnabled = itmModel.BentleyProfile.IsEnabled;
                            current.BentleyProfile.PageIDX = itmModel.BentleyProfile.PageIDX;
                            current.BentleyProfile.PageFavIDX = itmModel.BentleyProfile.PageFavIDX;
                            current.BentleyProfile.PageAnalysisIDX = itmModel.BentleyProfile.PageAnalysisIDX;
                            current.BentleyProfile.DisplayDurationInMs = itmModel.BentleyProfile.DisplayDurationInMs;
                            current.BentleyProfile.ShowLapChange = itmModel.BentleyProfile.ShowLapChange;
                            current.BentleyProfile.ShowPositionChange = itmModel.BentleyProfile.ShowPositionChange;
                            current.BentleyProfile.ShowLimitFuel = itmModel.BentleyProfile.ShowLimitFuel;
                            current.BentleyProfile.ShowFuelThresholdInL = itmModel.BentleyProfile.ShowFuelThresholdInL;
                            current.BentleyProfile.ShowLimitERS = itmModel.BentleyProfile.ShowLimitERS;
                            current.BentleyProfile.ShowLimitERSPercentage = itmModel.BentleyProfile.ShowLimitERSPercentage;
                            current.BentleyProfile.ShowDRSZoneChange = itmModel.BentleyProfile.ShowDRSZoneChange;
                            current.BentleyProfile.ShowDRSActive = itmModel.BentleyProfile.ShowDRSActive;
                            current.BentleyProfile.ShowTCSettingChange = itmModel.BentleyProfile.ShowTCSettingChange;
                            current.BentleyProfile.ShowABSSettingChange = itmModel.BentleyProfile.ShowABSSettingChange;
                            current.BentleyProfile.ShowEngineMappingChange = itmModel.BentleyProfile.ShowEngineMappingChange;
                            current.BentleyProfile.ShowLimitUpperOilTemp = itmModel.BentleyProfile.ShowLimitUpperOilTemp;
                            current.BentleyProfile.ShowLimitUpperOilThreshold = itmModel.BentleyProfile.ShowLimitUpperOilThreshold;
                            current.BentleyProfile.ShowBrakeBiasChange = itmModel.BentleyProfile.ShowBrakeBiasChange;
                            current.BentleyProfile.ShowBestLapTimeChange = itmModel.BentleyProfile.ShowBestLapTimeChange;
                            current.BentleyProfile.ShowLimitLowerFLTireTemp = itmModel.BentleyProfile.ShowLimitLowerFLTireTemp;
                            current.BentleyProfile.ShowLimitLowerFLTireTempThreshold = itmModel.BentleyProfile.ShowLimitLowerFLTireTempThreshold;
                            current.BentleyProfile.ShowLimitLowerFRTireTemp = itmModel.BentleyProfile.ShowLimitLowerFRTireTemp;
                            current.BentleyProfile.ShowLimitLowerFRTireTempThreshold = itmModel.BentleyProfile.ShowLimitLowerFRTireTempThreshold;
                            current.BentleyProfile.ShowLimitLowerRLTireTemp = itmModel.BentleyProfile.ShowLimitLowerRLTireTemp;
                            current.BentleyProfile.ShowLimitLowerRLTireTempThreshold = itmModel.BentleyProfile.ShowLimitLowerRLTireTempThreshold;
                            current.BentleyProfile.ShowLimitLowerRRTireTemp = itmModel.BentleyProfile.ShowLimitLowerRRTireTemp;
                            current.BentleyProfile.ShowLimitLowerRRTireTempThreshold = itmModel.BentleyProfile.ShowLimitLowerRRTireTempThreshold;
                            current.BentleyProfile.ShowLimitUpperFLTireTemp = itmModel.BentleyProfile.ShowLimitUpperFLTireTemp;
                            current.BentleyProfile.ShowLimitUpperFLTireTempThreshold = itmModel.BentleyProfile.ShowLimitUpperFLTireTempThreshold;
                            current.BentleyProfile.ShowLimitUpperFRTireTemp = itmModel.BentleyProfile.ShowLimitUpperFRTireTemp;
                            current.BentleyProfile.ShowLimitUpperFRTireTempThreshold = itmModel.BentleyProfile.ShowLimitUpperFRTireTempThreshold;
                            current.BentleyProfile.ShowLimitUpperRLTireTemp = itmModel.BentleyProfile.ShowLimitUpperRLTireTemp;
                            current.BentleyProfile.ShowLimitUpperRLTireTempThreshold = itmModel.BentleyProfile.ShowLimitUpperRLTireTempThreshold;
                            current.BentleyProfile.ShowLimitUpperRRTireTemp = itmModel.BentleyProfile.ShowLimitUpperRRTireTemp;
                            current.BentleyProfile.ShowLimitUpperRRTireTempThreshold = itmModel.BentleyProfile.ShowLimitUpperRRTireTempThreshold;
                        }
                    }
                    // GTSWX block: copied under the same flag-and-non-null rule.
                    if (_IsItmGTSWXSupported)
                    {
                        if (itmModel.GtswxProfile is not null)
                        {
                            current.GtswxProfile.IsEnabled = itmModel.GtswxProfile.IsEnabled;
                            current.GtswxProfile.PageIDX = itmModel.GtswxProfile.PageIDX;
                            current.GtswxProfile.PageFavIDX = itmModel.GtswxProfile.PageFavIDX;
                            current.GtswxProfile.PageAnalysisIDX = itmModel.GtswxProfile.PageAnalysisIDX;
                            current.GtswxProfile.DisplayDurationInMs = itmModel.GtswxProfile.DisplayDurationInMs;
                            current.GtswxProfile.ShowLapChange = itmModel.GtswxProfile.ShowLapChange;
                            current.GtswxProfile.ShowPositionChange = itmModel.GtswxProfile.ShowPositionChange;
                            current.GtswxProfile.ShowLimitFuel = itmModel.GtswxProfile.ShowLimitFuel;
                            current.GtswxProfile.ShowFuelThresholdInL = itmModel.GtswxProfile.ShowFuelThresholdInL;
                            current.GtswxProfile.ShowLimitERS = itmModel.GtswxProfile.ShowLimitERS;
                            current.GtswxProfile.ShowLimitERSPercentage = itmModel.GtswxProfile.ShowLimitERSPercentage;
                            current.GtswxProfile.ShowDRSZoneChange = itmModel.GtswxProfile.ShowDRSZoneChange;
                            current.GtswxProfile.ShowDRSActive = itmModel.GtswxProfile.ShowDRSActive;
                            current.GtswxProfile.ShowTCSettingChange = itmModel.GtswxProfile.ShowTCSettingChange;
                            current.GtswxProfile.ShowABSSettingChange = itmModel.GtswxProfile.ShowABSSettingChange;
                            current.GtswxProfile.ShowEngineMappingChange = itmModel.GtswxProfile.ShowEngineMappingChange;
                            current.GtswxProfile.ShowLimitUpperOilTemp = itmModel.GtswxProfile.ShowLimitUpperOilTemp;
                            current.GtswxProfile.ShowLimitUpperOilThreshold = itmModel.GtswxProfile.ShowLimitUpperOilThreshold;
                            current.GtswxProfile.ShowBrakeBiasChange = itmModel.GtswxProfile.ShowBrakeBiasChange;
                            current.GtswxProfile.ShowBestLapTimeChange = itmModel.GtswxProfile.ShowBestLapTimeChange;
                            current.GtswxProfile.ShowLimitLowerFLTireTemp = itmModel.GtswxProfile.ShowLimitLowerFLTireTemp;
                            current.GtswxProfile.ShowLimitLowerFLTireTempThreshold = itmModel.GtswxProfile.ShowLimitLowerFLTireTempThreshold;
                            current.GtswxProfile.ShowLimitLowerFRTireTemp = itmModel.GtswxProfile.ShowLimitLowerFRTireTemp;
                            current.GtswxProfile.ShowLimitLowerFRTireTempThreshold = itmModel.GtswxProfile.ShowLimitLowerFRTireTempThreshold;
                            current.GtswxProfile.ShowLimitLowerRLTireTemp = itmModel.GtswxProfile.ShowLimitLowerRLTireTemp;
                            current.GtswxProfile.ShowLimitLowerRLTireTempThreshold = itmModel.GtswxProfile.ShowLimitLowerRLTireTempThreshold;
                            current.GtswxProfile.ShowLimitLowerRRTireTemp = itmModel.GtswxProfile.ShowLimitLowerRRTireTemp;
                            current.GtswxProfile.ShowLimitLowerRRTireTempThreshold = itmModel.GtswxProfile.ShowLimitLowerRRTireTempThreshold;
                            current.GtswxProfile.ShowLimitUpperFLTireTemp = itmModel.GtswxProfile.ShowLimitUpperFLTireTemp;
                            current.GtswxProfile.ShowLimitUpperFLTireTempThreshold = itmModel.GtswxProfile.ShowLimitUpperFLTireTempThreshold;
                            current.GtswxProfile.ShowLimitUpperFRTireTemp = itmModel.GtswxProfile.ShowLimitUpperFRTireTemp;
                            current.GtswxProfile.ShowLimitUpperFRTireTempThreshold = itmModel.GtswxProfile.ShowLimitUpperFRTireTempThreshold;
                            current.GtswxProfile.ShowLimitUpperRLTireTemp = itmModel.GtswxProfile.ShowLimitUpperRLTireTemp;
                            current.GtswxProfile.ShowLimitUpperRLTireTempThreshold = itmModel.GtswxProfile.ShowLimitUpperRLTireTempThreshold;
                            current.GtswxProfile.ShowLimitUpperRRTireTemp = itmModel.GtswxProfile.ShowLimitUpperRRTireTemp;
                            current.GtswxProfile.ShowLimitUpperRRTireTempThreshold = itmModel.GtswxProfile.ShowLimitUpperRRTireTempThreshold;
                        }
                    }
                    // FormV3 block: copied under the same flag-and-non-null rule.
                    if (_IsItmFormV3Supported)
                    {
                        if (itmModel.FormV3Profile is not null)
                        {
                            current.FormV3Profile.IsEnabled = itmModel.FormV3Profile.IsEnabled;
                            current.FormV3Profile.PageIDX = itmModel.FormV3Profile.PageIDX;
                            current.FormV3Profile.PageFavIDX = itmModel.FormV3Profile.PageFavIDX;
                            current.FormV3Profile.PageAnalysisIDX = itmModel.FormV3Profile.PageAnalysisIDX;
                            current.FormV3Profile.DisplayDurationInMs = itmModel.FormV3Profile.DisplayDurationInMs;
                            current.FormV3Profile.ShowLapChange = itmModel.FormV3Profile.ShowLapChange;
                            current.FormV3Profile.ShowPositionChange = itmModel.FormV3Profile.ShowPositionChange;
                            current.FormV3Profile.ShowLimitFuel = itmModel.FormV3Profile.ShowLimitFuel;
                            current.FormV3Profile.ShowFuelThresholdInL = itmModel.FormV3Profile.ShowFuelThresholdInL;
                            current.FormV3Profile.ShowLimitERS = itmModel.FormV3Profile.ShowLimitERS;
                            current.FormV3Profile.ShowLimitERSPercentage = itmModel.FormV3Profile.ShowLimitERSPercentage;
                            current.FormV3Profile.ShowDRSZoneChange = itmModel.FormV3Profile.ShowDRSZoneChange;
                            current.FormV3Profile.ShowDRSActive = itmModel.FormV3Profile.ShowDRSActive;
                            current.FormV3Profile.ShowTCSettingChange = itmModel.FormV3Profile.ShowTCSettingChange;
                            current.FormV3Profile.ShowABSSettingChange = itmModel.FormV3Profile.ShowABSSettingChange;
                            current.FormV3Profile.ShowEngineMappingChange = itmModel.FormV3Profile.ShowEngineMappingChange;
                            current.FormV3Profile.ShowLimitUpperOilTemp = itmModel.FormV3Profile.ShowLimitUpperOilTemp;
                            current.FormV3Profile.ShowLimitUpperOilThreshold = itmModel.FormV3Profile.ShowLimitUpperOilThreshold;
                            current.FormV3Profile.ShowBrakeBiasChange = itmModel.FormV3Profile.ShowBrakeBiasChange;
                            current.FormV3Profile.ShowBestLapTimeChange = itmModel.FormV3Profile.ShowBestLapTimeChange;
                            current.FormV3Profile.ShowLimitLowerFLTireTemp = itmModel.FormV3Profile.ShowLimitLowerFLTireTemp;
                            current.FormV3Profile.ShowLimitLowerFLTireTempThreshold = itmModel.FormV3Profile.ShowLimitLowerFLTireTempThreshold;
                            current.FormV3Profile.ShowLimitLowerFRTireTemp = itmModel.FormV3Profile.ShowLimitLowerFRTireTemp;
                            current.FormV3Profile.ShowLimitLowerFRTireTempThreshold = itmModel.FormV3Profile.ShowLimitLowerFRTireTempThreshold;
                            current.FormV3Profile.ShowLimitLowerRLTireTemp = itmModel.FormV3Profile.ShowLimitLowerRLTireTemp;
                            current.FormV3Profile.ShowLimitLowerRLTireTempThreshold = itmModel.FormV3Profile.ShowLimitLowerRLTireTempThreshold;
                            current.FormV3Profile.ShowLimitLowerRRTireTemp = itmModel.FormV3Profile.ShowLimitLowerRRTireTemp;
                            current.FormV3Profile.ShowLimitLowerRRTireTempThreshold = itmModel.FormV3Profile.ShowLimitLowerRRTireTempThreshold;
                            current.FormV3Profile.ShowLimitUpperFLTireTemp = itmModel.FormV3Profile.ShowLimitUpperFLTireTemp;
                            current.FormV3Profile.ShowLimitUpperFLTireTempThreshold = itmModel.FormV3Profile.ShowLimitUpperFLTireTempThreshold;
                            current.FormV3Profile.ShowLimitUpperFRTireTemp = itmModel.FormV3Profile.ShowLimitUpperFRTireTemp;
                            current.FormV3Profile.ShowLimitUpperFRTireTempThreshold = itmModel.FormV3Profile.ShowLimitUpperFRTireTempThreshold;
                            current.FormV3Profile.ShowLimitUpperRLTireTemp = itmModel.FormV3Profile.ShowLimitUpperRLTireTemp;
                            current.FormV3Profile.ShowLimitUpperRLTireTempThreshold = itmModel.FormV3Profile.ShowLimitUpperRLTireTempThreshold;
                            current.FormV3Profile.ShowLimitUpperRRTireTemp = itmModel.FormV3Profile.ShowLimitUpperRRTireTemp;
                            current.FormV3Profile.ShowLimitUpperRRTireTempThreshold = itmModel.FormV3Profile.ShowLimitUpperRRTireTempThreshold;
                        }
                    }
                    // The game ids are always taken from the model; they decide which game profile
                    // the store call below applies to.
                    current.GameMajorId = itmModel.GameMajorId;
                    current.GameMinorId = itmModel.GameMinorId;
                    // Stored and returned only on the successful path.
                    SetProperty(current);
                    return current;
                }
                catch (Exception e)
                {
                    // On an exception, the partly updated profile is returned by the final return
                    // without being stored.
                    LOGGER.Trace(LOG_LEVEL.ERROR, "ERROR SetITMValues Failed! " + e.Message);
                }
            }

            return current;
        }
        /// <summary>
        /// This method populates the ITM settings for the current device based on the provided ITM model.
        /// It sets the current ITM settings based on the attached device
        /// </summary>
        public Model.ITMModel PopulateITMValuesAdapter(Model.ITMModel itmModel, ITMProfile profile)
        {
            try
            {
                // A null profile argument falls back to the stored profile from the handler.
                ITMProfile current = profile ?? _FanalabProfileHandler.FeaturePropertyGet().ITMProfileCopyGet;

                // A null itmModel throws here; the catch logs it and the method returns null.
                itmModel.IsEnabled = current.IsEnabled;
                // Uses the same gating as SetITMValuesAdapter: base data only when the adapter
                // reports a base display, and family data only for flagged families.
                if (_ITMDeviceAdapter.HasBaseITM())
                {
                    // A missing sub-model is created on demand. Sub-models for absent families are
                    // left as the caller passed them.
                    itmModel.BaseProfile ??= new Model.ITMProfile();
                    itmModel.BaseProfile.IsEnabled = current.BaseProfile.IsEnabled;
                    itmModel.BaseProfile.PageIDX = current.BaseProfile.PageIDX;
                    itmModel.BaseProfile.PageFavIDX = current.BaseProfile.PageFavIDX;
                    itmModel.BaseProfile.PageAnalysisIDX = current.BaseProfile.PageAnalysisIDX;
                    itmModel.BaseProfile.DisplayDurationInMs = current.BaseProfile.DisplayDurationInMs;
                    itmModel.BaseProfile.ShowLapChange = current.BaseProfile.ShowLapChange;
                    itmModel.BaseProfile.ShowPositionChange = current.BaseProfile.ShowPositionChange;
                    itmModel.BaseProfile.ShowLimitFuel = current.BaseProfile.ShowLimitFuel;
                    itmModel.BaseProfile.ShowFuelThresholdInL = current.BaseProfile.ShowFuelThresholdInL;
                    itmModel.BaseProfile.ShowLimitERS = current.BaseProfile.ShowLimitERS;
                    itmModel.BaseProfile.ShowLimitERSPercentage = current.BaseProfile.ShowLimitERSPercentage;
                    itmModel.BaseProfile.ShowDRSZoneChange = current.BaseProfile.ShowDRSZoneChange;
                    itmModel.BaseProfile.ShowDRSActive = current.BaseProfile.ShowDRSActive;
                    itmModel.BaseProfile.ShowTCSettingChange = current.BaseProfile.ShowTCSettingChange;
                    itmModel.BaseProfile.ShowABSSettingChange = current.BaseProfile.ShowABSSettingChange;
                    itmModel.BaseProfile.ShowEngineMappingChange = current.BaseProfile.ShowEngineMappingChange;
                    itmModel.BaseProfile.ShowLimitUpperOilTemp = current.BaseProfile.ShowLimitUpperOilTemp;
                    itmModel.BaseProfile.ShowLimitUpperOilThreshold = current.BaseProfile.ShowLimitUpperOilThreshold;
                    itmModel.BaseProfile.ShowBrakeBiasChange = current.BaseProfile.ShowBrakeBiasChange;
                    itmModel.BaseProfile.ShowBestLapTimeChange = current.BaseProfile.ShowBestLapTimeChange;
                    itmModel.BaseProfile.ShowLimitLowerFLTireTemp = current.BaseProfile.ShowLimitLowerFLTireTemp;
                    itmModel.BaseProfile.ShowLimitLowerFLTireTempThreshold = current.BaseProfile.ShowLimitLowerFLTireTempThreshold;
                    itmModel.BaseProfile.ShowLimitLowerFRTireTemp = current.BaseProfile.ShowLimitLowerFRTireTemp;
                    itmModel.BaseProfile.ShowLimitLowerFRTireTempThreshold = current.BaseProfile.ShowLimitLowerFRTireTempThreshold;
                    itmModel.BaseProfile.ShowLimitLowerRLTireTemp = current.BaseProfile.ShowLimitLowerRLTireTemp;
                    itmModel.BaseProfile.ShowLimitLowerRLTireTempThreshold = current.BaseProfile.ShowLimitLowerRLTireTempThreshold;
                    itmModel.BaseProfile.ShowLimitLowerRRTireTemp = current.BaseProfile.ShowLimitLowerRRTireTemp;
                    itmModel.BaseProfile.ShowLimitLowerRRTireTempThreshold = current.BaseProfile.ShowLimitLowerRRTireTempThreshold;
                    itmModel.BaseProfile.ShowLimitUpperFLTireTemp = current.BaseProfile.ShowLimitUpperFLTireTemp;
                    itmModel.BaseProfile.ShowLimitUpperFLTireTempThreshold = current.BaseProfile.ShowLimitUpperFLTireTempThreshold;
                    itmModel.BaseProfile.ShowLimitUpperFRTireTemp = current.BaseProfile.ShowLimitUpperFRTireTemp;
                    itmModel.BaseProfile.ShowLimitUpperFRTireTempThreshold = current.BaseProfile.ShowLimitUpperFRTireTempThreshold;
                    itmModel.BaseProfile.ShowLimitUpperRLTireTemp = current.BaseProfile.ShowLimitUpperRLTireTemp;
                    itmModel.BaseProfile.ShowLimitUpperRLTireTempThreshold = current.BaseProfile.ShowLimitUpperRLTireTempThreshold;
                    itmModel.BaseProfile.ShowLimitUpperRRTireTemp = current.BaseProfile.ShowLimitUpperRRTireTemp;
                    itmModel.BaseProfile.ShowLimitUpperRRTireTempThreshold = current.BaseProfile.ShowLimitUpperRRTireTempThreshold;
                }
                // BME fields are filled only when the BME flag is set.
                if (_IsItmBMESupported)
                {
                    itmModel.BmeProfile ??= new Model.ITMProfile();
                    itmModel.BmeProfile.IsEnabled = current.BmeProfile.IsEnabled;
                    itmModel.BmeProfile.PageIDX = current.BmeProfile.PageIDX;
                    itmModel.BmeProfile.PageFavIDX = current.BmeProfile.PageFavIDX;
                    itmModel.BmeProfile.PageAnalysisIDX = current.BmeProfile.PageAnalysisIDX;
                    itmModel.BmeProfile.DisplayDurationInMs = current.BmeProfile.DisplayDurationInMs;
                    itmModel.BmeProfile.ShowLapChange = current.BmeProfile.ShowLapChange;
                    itmModel.BmeProfile.ShowPositionChange = current.BmeProfile.ShowPositionChange;
                    itmModel.BmeProfile.ShowLimitFuel = current.BmeProfile.ShowLimitFuel;
                    itmModel.BmeProfile.ShowFuelThresholdInL = current.BmeProfile.ShowFuelThresholdInL;
                    itmModel.BmeProfile.ShowLimitERS = current.BmeProfile.ShowLimitERS;
                    itmModel.BmeProfile.ShowLimitERSPercentage = current.BmeProfile.ShowLimitERSPercentage;
                    itmModel.BmeProfile.ShowDRSZoneChange = current.BmeProfile.ShowDRSZoneChange;
                    itmModel.BmeProfile.ShowDRSActive = current.BmeProfile.ShowDRSActive;
                    itmModel.BmeProfile.ShowTCSettingChange = current.BmeProfile.ShowTCSettingChange;
                    itmModel.BmeProfile.ShowABSSettingChange = current.BmeProfile.ShowABSSettingChange;
                    itmModel.BmeProfile.ShowEngineMappingChange = current.BmeProfile.ShowEngineMappingChange;
                    itmModel.BmeProfile.ShowLimitUpperOilTemp = current.BmeProfile.ShowLimitUpperOilTemp;
                    itmModel.BmeProfile.ShowLimitUpperOilThreshold = current.BmeProfile.ShowLimitUpperOilThreshold;
                    itmModel.BmeProfile.ShowBrakeBiasChange = current.BmeProfile.ShowBrakeBiasChange;
                    itmModel.BmeProfile.ShowBestLapTimeChange = current.BmeProfile.ShowBestLapTimeChange;
                    itmModel.BmeProfile.ShowLimitLowerFLTireTemp = current.BmeProfile.ShowLimitLowerFLTireTemp;
                    itmModel.BmeProfile.ShowLimitLowerFLTireTempThreshold = current.BmeProfile.ShowLimitLowerFLTireTempThreshold;
                    itmModel.BmeProfile.ShowLimitLowerFRTireTemp = current.BmeProfile.ShowLimitLowerFRTireTemp;
                    itmModel.BmeProfile.ShowLimitLowerFRTireTempThreshold = current.BmeProfile.ShowLimitLowerFRTireTempThreshold;
                    itmModel.BmeProfile.ShowLimitLowerRLTireTemp = current.BmeProfile.ShowLimitLowerRLTireTemp;
                    itmModel.BmeProfile.ShowLimitLowerRLTireTempThreshold = current.BmeProfile.ShowLimitLowerRLTireTempThreshold;
                    itmModel.BmeProfile.ShowLimitLowerRRTireTemp = current.BmeProfile.ShowLimitLowerRRTireTemp;
                    itmModel.BmeProfile.ShowLimitLowerRRTireTempThreshold = current.BmeProfile.ShowLimitLowerRRTireTempThreshold;
                    itmModel.BmeProfile.ShowLimitUpperFLTireTemp = current.BmeProfile.ShowLimitUpperFLTireTemp;
                    itmModel.BmeProfile.ShowLimitUpperFLTireTempThreshold = current.BmeProfile.ShowLimitUpperFLTireTempThreshold;
                    itmModel.BmeProfile.ShowLimitUpperFRTireTemp = current.BmeProfile.ShowLimitUpperFRTireTemp;
                    itmModel.BmeProfile.ShowLimitUpperFRTireTempThreshold = current.BmeProfile.ShowLimitUpperFRTireTempThreshold;
                    itmModel.BmeProfile.ShowLimitUpperRLTireTemp = current.BmeProfile.ShowLimitUpperRLTireTemp;
                    itmModel.BmeProfile.ShowLimitUpperRLTireTempThreshold = current.BmeProfile.ShowLimitUpperRLTireTempThreshold;
                    itmModel.BmeProfile.ShowLimitUpperRRTireTemp = current.BmeProfile.ShowLimitUpperRRTireTemp;
                    itmModel.BmeProfile.ShowLimitUpperRRTireTempThreshold = current.BmeProfile.ShowLimitUpperRRTireTempThreshold;
                }
                // Bentley fields are filled only when the Bentley flag is set.
                if (_IsItmBentleySupported)
                {
                    itmModel.BentleyProfile ??= new Model.ITMProfile();
                    itmModel.BentleyProfile.IsEnabled = current.BentleyProfile.IsEnabled;
                    itmModel.BentleyProfile.PageIDX = current.BentleyProfile.PageIDX;
                    itmModel.BentleyProfile.PageFavIDX = current.BentleyProfile.PageFavIDX;
                    itmModel.BentleyProfile.PageAnalysisIDX = current.BentleyProfile.PageAnalysisIDX;
                    itmModel.BentleyProfile.DisplayDurationInMs = current.BentleyProfile.DisplayDurationInMs;
                    itmModel.BentleyProfile.ShowLapChange = current.BentleyProfile.ShowLapChange;
                    itmModel.BentleyProfile.ShowPositionChange = current.BentleyProfile.ShowPositionChange;
                    itmModel.BentleyProfile.ShowLimitFuel = current.BentleyProfile.ShowLimitFuel;
                    itmModel.BentleyProfile.ShowFuelThresholdInL = current.BentleyProfile.ShowFuelThresholdInL;
                    itmModel.BentleyProfile.ShowLimitERS = current.BentleyProfile.ShowLimitERS;
                    itmModel.BentleyProfile.ShowLimitERSPercentage = current.BentleyProfile.ShowLimitERSPercentage;
                    itmModel.BentleyProfile.ShowDRSZoneChange = current.BentleyProfile.ShowDRSZoneChange;
                    itmModel.BentleyProfile.ShowDRSActive = current.BentleyProfile.ShowDRSActive;
                    itmModel.BentleyProfile.ShowTCSettingChange = current.BentleyProfile.ShowTCSettingChange;
                    itmModel.BentleyProfile.ShowABSSettingChange = current.BentleyProfile.ShowABSSettingChange;
                    itmModel.BentleyProfile.ShowEngineMappingChange = current.BentleyProfile.ShowEngineMappingChange;
                    itmModel.BentleyProfile.ShowLimitUpperOilTemp = current.BentleyProfile.ShowLimitUpperOilTemp;
                    itmModel.BentleyProfile.ShowLimitUpperOilThreshold = current.BentleyProfile.ShowLimitUpperOilThreshold;
                    itmModel.BentleyProfile.ShowBrakeBiasChange = current.BentleyProfile.ShowBrakeBiasChange;
                    itmModel.BentleyProfile.ShowBestLapTimeChange = current.BentleyProfile.ShowBestLapTimeChange;
                    itmModel.BentleyProfile.ShowLimitLowerFLTireTemp = current.BentleyProfile.ShowLimitLowerFLTireTemp;
                    itmModel.BentleyProfile.ShowLimitLowerFLTireTempThreshold = current.BentleyProfile.ShowLimitLowerFLTireTempThreshold;
                    itmModel.BentleyProfile.ShowLimitLowerFRTireTemp = current.BentleyProfile.ShowLimitLowerFRTireTemp;
                    itmModel.BentleyProfile.ShowLimitLowerFRTireTempThreshold = current.BentleyProfile.ShowLimitLowerFRTireTempThreshold;
                    itmModel.BentleyProfile.ShowLimitLowerRLTireTemp = current.BentleyProfile.ShowLimitLowerRLTireTemp;
                    itmModel.BentleyProfile.ShowLimitLowerRLTireTempThreshold = current.BentleyProfile.ShowLimitLowerRLTireTempThreshold;
                    itmModel.BentleyProfile.ShowLimitLowerRRTireTemp = current.BentleyProfile.ShowLimitLowerRRTireTemp;
                    itmModel.BentleyProfile.ShowLimitLowerRRTireTempThreshold = current.BentleyProfile.ShowLimitLowerRRTireTempThreshold;
                    itmModel.BentleyProfile.ShowLimitUpperFLTireTemp = current.BentleyProfile.ShowLimitUpperFLTireTemp;
                    itmModel.BentleyProfile.ShowLimitUpperFLTireTempThreshold = current.BentleyProfile.ShowLimitUpperFLTireTempThreshold;
                    itmModel.BentleyProfile.ShowLimitUpperFRTireTemp = current.BentleyProfile.ShowLimitUpperFRTireTemp;
                    itmModel.BentleyProfile.ShowLimitUpperFRTireTempThreshold = current.BentleyProfile.ShowLimitUpperFRTireTempThreshold;
                    itmModel.BentleyProfile.ShowLimitUpperRLTireTemp = current.BentleyProfile.ShowLimitUpperRLTireTemp;
                    itmModel.BentleyProfile.ShowLimitUpperRLTireTempThreshold = current.BentleyProfile.ShowLimitUpperRLTireTempThreshold;
                    itmModel.BentleyProfile.ShowLimitUpperRRTireTemp = current.BentleyProfile.ShowLimitUpperRRTireTemp;
                    itmModel.BentleyProfile.ShowLimitUpperRRTireTempThreshold = current.BentleyProfile.ShowLimitUpperRRTireTempThreshold;
                }
                // GTSWX fields are filled only when the GTSWX flag is set.
                if (_IsItmGTSWXSupported)
                {
                    itmModel.GtswxProfile ??= new Model.ITMProfile();
                    itmModel.GtswxProfile.IsEnabled = current.GtswxProfile.IsEnabled;
                    itmModel.GtswxProfile.PageIDX = current.GtswxProfile.PageIDX;
                    itmModel.GtswxProfile.PageFavIDX = current.GtswxProfile.PageFavIDX;
                    itmModel.GtswxProfile.PageAnalysisIDX = current.GtswxProfile.PageAnalysisIDX;
                    itmModel.GtswxProfile.DisplayDurationInMs = current.GtswxProfile.DisplayDurationInMs;
                    itmModel.GtswxProfile.ShowLapChange = current.GtswxProfile.ShowLapChange;
                    itmModel.GtswxProfile.ShowPositionChange = current.GtswxProfile.ShowPositionChange;
                    itmModel.GtswxProfile.ShowLimitFuel = current.GtswxProfile.ShowLimitFuel;
                    itmModel.GtswxProfile.ShowFuelThresholdInL = current.GtswxProfile.ShowFuelThresholdInL;
                    itmModel.GtswxProfile.ShowLimitERS = current.GtswxProfile.ShowLimitERS;
                    itmModel.GtswxProfile.ShowLimitERSPercentage = current.GtswxProfile.ShowLimitERSPercentage;
                    itmModel.GtswxProfile.ShowDRSZoneChange = current.GtswxProfile.ShowDRSZoneChange;
                    itmModel.GtswxProfile.ShowDRSActive = current.GtswxProfile.ShowDRSActive;
                    itmModel.GtswxProfile.ShowTCSettingChange = current.GtswxProfile.ShowTCSettingChange;
                    itmModel.GtswxProfile.ShowABSSettingChange = current.GtswxProfile.ShowABSSettingChange;
                    itmModel.GtswxProfile.ShowEngineMappingChange = current.GtswxProfile.ShowEngineMappingChange;
                    itmModel.GtswxProfile.ShowLimitUpperOilTemp = current.GtswxProfile.ShowLimitUpperOilTemp;
                    itmModel.GtswxProfile.ShowLimitUpperOilThreshold = current.GtswxProfile.ShowLimitUpperOilThreshold;
                    itmModel.GtswxProfile.ShowBrakeBiasChange = current.GtswxProfile.ShowBrakeBiasChange;
                    itmModel.GtswxProfile.ShowBestLapTimeChange = current.GtswxProfile.ShowBestLapTimeChange;
                    itmModel.GtswxProfile.ShowLimitLowerFLTireTemp = current.GtswxProfile.ShowLimitLowerFLTireTemp;
                    itmModel.GtswxProfile.ShowLimitLowerFLTireTempThreshold = current.GtswxProfile.ShowLimitLowerFLTireTempThreshold;
                    itmModel.GtswxProfile.ShowLimitLowerFRTireTemp = current.GtswxProfile.ShowLimitLowerFRTireTemp;
                    itmModel.GtswxProfile.ShowLimitLowerFRTireTempThreshold = current.GtswxProfile.ShowLimitLowerFRTireTempThreshold;
                    itmModel.GtswxProfile.ShowLimitLowerRLTireTemp = current.GtswxProfile.ShowLimitLowerRLTireTemp;
                    itmModel.GtswxProfile.ShowLimitLowerRLTireTempThreshold = current.GtswxProfile.ShowLimitLowerRLTireTempThreshold;
                    itmModel.GtswxProfile.ShowLimitLowerRRTireTemp = current.GtswxProfile.ShowLimitLowerRRTireTemp;
                    itmModel.GtswxProfile.ShowLimitLowerRRTireTempThreshold = current.GtswxProfile.ShowLimitLowerRRTireTempThreshold;
                    itmModel.GtswxProfile.ShowLimitUpperFLTireTemp = current.GtswxProfile.ShowLimitUpperFLTireTemp;
                    itmModel.GtswxProfile.ShowLimitUpperFLTireTempThreshold = current.GtswxProfile.ShowLimitUpperFLTireTempThreshold;
                    itmModel.GtswxProfile.ShowLimitUpperFRTireTemp = current.GtswxProfile.ShowLimitUpperFRTireTemp;
                    itmModel.GtswxProfile.ShowLimitUpperFRTireTempThreshold = current.GtswxProfile.ShowLimitUpperFRTireTempThreshold;
                    itmModel.GtswxProfile.ShowLimitUpperRLTireTemp = current.GtswxProfile.ShowLimitUpperRLTireTemp;
                    itmModel.GtswxProfile.ShowLimitUpperRLTireTempThreshold = current.GtswxProfile.ShowLimitUpperRLTireTempThreshold;
                    itmModel.GtswxProfile.ShowLimitUpperRRTireTemp = current.GtswxProfile.ShowLimitUpperRRTireTemp;
                    itmModel.GtswxProfile.ShowLimitUpperRRTireTempThreshold = current.GtswxProfile.ShowLimitUpperRRTireTempThreshold;
                }
                // FormV3 fields are filled only when the FormV3 flag is set.
                if (_IsItmFormV3Supported)
                {
                    itmModel.FormV3Profile ??= new Model.ITMProfile();
                    itmModel.FormV3Profile.IsEnabled = current.FormV3Profile.IsEnabled;
                    itmModel.FormV3Profile.PageIDX = current.FormV3Profile.PageIDX;
                    itmModel.FormV3Profile.PageFavIDX = current.FormV3Profile.PageFavIDX;
                    itmModel.FormV3Profile.PageAnalysisIDX = current.FormV3Profile.PageAnalysisIDX;
                    itmModel.FormV3Profile.DisplayDurationInMs = current.FormV3Profile.DisplayDurationInMs;
                    itmModel.FormV3Profile.ShowLapChange = current.FormV3Profile.ShowLapChange;
                    itmModel.FormV3Profile.ShowPositionChange = current.FormV3Profile.ShowPositionChange;
                    itmModel.FormV3Profile.ShowLimitFuel = current.FormV3Profile.ShowLimitFuel;
                    itmModel.FormV3Profile.ShowFuelThresholdInL = current.FormV3Profile.ShowFuelThresholdInL;
                    itmModel.FormV3Profile.ShowLimitERS = current.FormV3Profile.ShowLimitERS;
                    itmModel.FormV3Profile.ShowLimitERSPercentage = current.FormV3Profile.ShowLimitERSPercentage;
                    itmModel.FormV3Profile.ShowDRSZoneChange = current.FormV3Profile.ShowDRSZoneChange;
                    itmModel.FormV3Profile.ShowDRSActive = current.FormV3Profile.ShowDRSActive;
                    itmModel.FormV3Profile.ShowTCSettingChange = current.FormV3Profile.ShowTCSettingChange;
                    itmModel.FormV3Profile.ShowABSSettingChange = current.FormV3Profile.ShowABSSettingChange;
                    itmModel.FormV3Profile.ShowEngineMappingChange = current.FormV3Profile.ShowEngineMappingChange;
                    itmModel.FormV3Profile.ShowLimitUpperOilTemp = current.FormV3Profile.ShowLimitUpperOilTemp;
                    itmModel.FormV3Profile.ShowLimitUpperOilThreshold = current.FormV3Profile.ShowLimitUpperOilThreshold;
                    itmModel.FormV3Profile.ShowBrakeBiasChange = current.FormV3Profile.ShowBrakeBiasChange;
                    itmModel.FormV3Profile.ShowBestLapTimeChange = current.FormV3Profile.ShowBestLapTimeChange;
                    itmModel.FormV3Profile.ShowLimitLowerFLTireTemp = current.FormV3Profile.ShowLimitLowerFLTireTemp;
                    itmModel.FormV3Profile.ShowLimitLowerFLTireTempThreshold = current.FormV3Profile.ShowLimitLowerFLTireTempThreshold;
                    itmModel.FormV3Profile.ShowLimitLowerFRTireTemp = current.FormV3Profile.ShowLimitLowerFRTireTemp;
                    itmModel.FormV3Profile.ShowLimitLowerFRTireTempThreshold = current.FormV3Profile.ShowLimitLowerFRTireTempThreshold;
                    itmModel.FormV3Profile.ShowLimitLowerRLTireTemp = current.FormV3Profile.ShowLimitLowerRLTireTemp;
                    itmModel.FormV3Profile.ShowLimitLowerRLTireTempThreshold = current.FormV3Profile.ShowLimitLowerRLTireTempThreshold;
                    itmModel.FormV3Profile.ShowLimitLowerRRTireTemp = current.FormV3Profile.ShowLimitLowerRRTireTemp;
                    itmModel.FormV3Profile.ShowLimitLowerRRTireTempThreshold = current.FormV3Profile.ShowLimitLowerRRTireTempThreshold;
                    itmModel.FormV3Profile.ShowLimitUpperFLTireTemp = current.FormV3Profile.ShowLimitUpperFLTireTemp;
                    itmModel.FormV3Profile.ShowLimitUpperFLTireTempThreshold = current.FormV3Profile.ShowLimitUpperFLTireTempThreshold;
                    itmModel.FormV3Profile.ShowLimitUpperFRTireTemp = current.FormV3Profile.ShowLimitUpperFRTireTemp;
                    itmModel.FormV3Profile.ShowLimitUpperFRTireTempThreshold = current.FormV3Profile.ShowLimitUpperFRTireTempThreshold;
                    itmModel.FormV3Profile.ShowLimitUpperRLTireTemp = current.FormV3Profile.ShowLimitUpperRLTireTemp;
                    itmModel.FormV3Profile.ShowLimitUpperRLTireTempThreshold = current.FormV3Profile.ShowLimitUpperRLTireTempThreshold;
                    itmModel.FormV3Profile.ShowLimitUpperRRTireTemp = current.FormV3Profile.ShowLimitUpperRRTireTemp;
                    itmModel.FormV3Profile.ShowLimitUpperRRTireTempThreshold = current.FormV3Profile.ShowLimitUpperRRTireTempThreshold;
                }
                // The game ids are copied last, whatever families are present.
                itmModel.GameMajorId = current.GameMajorId;
                itmModel.GameMinorId = current.GameMinorId;
                return itmModel;
            }
            catch (Exception e)
            {
                // On an exception, the model is returned as far as it was filled.
                LOGGER.Trace(LOG_LEVEL.ERROR, "ERROR SetITMValues Failed! " + e.Message);
            }
            return itmModel;
        }
    }
}
