/*
 * Runs one worker loop that waits on six events: exit, game launch, game stop, detection reset,
 * extract start and telemetry frame ready. Native callbacks from GameTelemetryExtractor.dll run on
 * the library's own threads, store a little state and set one of these events, so native calls, UI
 * updates and JSON decoding all happen on the Run loop. A launch leads to an extract start, which
 * is retried each second while the game keeps running. Each decoded frame is paired with the
 * previous one and handed through one-slot mailboxes to a publisher thread and a relay thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using System.Threading;
using GameControlService.Model;
using GameControlService.Features.Feature_ITMMobile;

namespace GameControlService.Features.GameTelemetry
{
    public class PCThreadGameTelemetry : PCThreadBase
    {
        /// <summary>
        /// Receives the raw and parsed JSON of every good frame and yields the GTData for it;
        /// stored by the first full Start call and used only on the Run loop.
        /// </summary>
        private PCGameTelemetryDataJsonShared m_TelemetryDataJsonShared;
        /// <summary>
        /// These three fields keep the delegates handed to native code reachable, so the garbage
        /// collector cannot reclaim them while the library may still call through their function
        /// pointers.
        /// </summary>
        private PCThreadGameTelemetry.CallbackGameDetectorStringParam m_CallbackGameLaunchDetected;
        private PCThreadGameTelemetry.CallbackGameDetectorStringParam m_CallbackGameStopDetected;
        private PCThreadGameTelemetry.CallbackGameTelemetryStringParam m_CallbackTelemetryExtracted;
        private PCThreadGameDetector m_ThreadGameDetector = new PCThreadGameDetector();
        private PCXmlFileGameConfig m_XmlGameConfig = new PCXmlFileGameConfig();
        private System.Threading.WaitHandle[] m_EventsAll = new System.Threading.WaitHandle[6];
        private AutoResetEvent m_EventExit = new AutoResetEvent(false);
        private AutoResetEvent m_EventGameLaunchDetected = new AutoResetEvent(false);
        private AutoResetEvent m_EventGameStopDetected = new AutoResetEvent(false);
        private AutoResetEvent m_EventResetGameDetection = new AutoResetEvent(false);
        private AutoResetEvent m_ExtractStartDLL = new AutoResetEvent(false);
        private AutoResetEvent m_EventTelemetryReady = new AutoResetEvent(false);
        /// <summary>
        /// The last decoded frame, passed with each new frame into GTDataInfo; read and written
        /// only on the Run loop.
        /// </summary>
        private GTData Previos = new GTData();

        private Thread m_PublisherThread;
        private volatile bool m_PublisherExitRequested;
        /// <summary>
        /// One-slot mailbox for the publisher: Run overwrites it with the newest frame and the
        /// publisher takes and clears it under m_PendingPublishLock, so a frame not yet picked up
        /// is replaced, not queued.
        /// </summary>
        private GTDataInfo m_PendingPublishData;
        private AutoResetEvent m_EventPublishPending = new AutoResetEvent(false);
        private readonly object m_PendingPublishLock = new object();

        private Thread m_RelayThread;
        private volatile bool m_RelayExitRequested;
        /// <summary>
        /// Same one-slot mailbox as m_PendingPublishData, but for the relay thread, with its own
        /// lock and event so neither consumer waits on the other.
        /// </summary>
        private GTDataInfo m_PendingRelayData;
        private AutoResetEvent m_EventRelayPending = new AutoResetEvent(false);
        private readonly object m_PendingRelayLock = new object();

        /// <summary>
        /// Names passed to native launch detection: every exe name from the XML game config, plus
        /// GEIT.exe when filled by Start.
        /// </summary>
        private List<string> m_GameExeNameList = new List<string>();
        /// <summary>
        /// Holds 0 or 1 and is swapped with Interlocked, so only the first Start call does the full
        /// setup; Run sets it back to 0 on exit.
        /// </summary>
        private int m_IsStarted;

        /// <summary>
        /// Written both by native callback threads and by the Run loop; it decides whether a failed
        /// extract start is retried.
        /// </summary>
        public bool m_IsGameRunning;
        public string m_GameRunningExeName;
        /// <summary>
        /// True only after GteDllExtractStart succeeded for the current game; stop and exit call
        /// GteDllExtractStop only while it is set.
        /// </summary>
        private bool m_IsInitialized;
        private object m_Lock = new object();
        private int m_ProcessInterval;
        /// <summary>
        /// Latest frame string from the native callback; each callback overwrites it, so if several
        /// frames arrive before Run wakes, only the last one is decoded.
        /// </summary>
        private string m_JSONDataEncoded;

        public delegate void DelegateGameAvailability(int MajorId, int MinorId);
        public delegate void DelegateGameTelemetry();
        public delegate void DelegateGameTelemetry2(GTDataInfo pCGameTelemetry);
        public DelegateGameAvailability GameDetected { get; set; }
        public DelegateGameAvailability GameRemoved { get; set; }
        public DelegateGameAvailability GameGeitDetected { get; set; }
        public DelegateGameTelemetry GameTelemetryReady { get; set; }
        public DelegateGameTelemetry GameTelemetryStopped { get; set; }
        public DelegateGameTelemetry2 GameTelemetry2Ready { get; set; }

        /// <summary>
        /// Raised whenever a game has been detected
        /// Argument is the game running state
        /// </summary>
        public event EventHandler<Object>? GameDetectionEvent;

        /// <summary>
        /// Raised whenever a game has generated gear change event
        /// </summary>
        public event EventHandler<int>? GameTelemetryGearChangeEvent;

        /// <summary>
        /// Raised whenever game telemetry is updated
        /// </summary>
        public static event EventHandler<Object>? LiveTelemetryChangeEvent;

        /// <summary>
        /// Create new.
        /// </summary>
        public PCThreadGameTelemetry()
        {
            // WaitAny returns the lowest signalled index, so exit at 0 wins over everything and a
            // ready frame at 5 is handled last. Run compares the index with
            // PCTelemetryDeviceEvents values, so this order must match that enum.
            m_EventsAll[0] = m_EventExit;
            m_EventsAll[1] = m_EventGameLaunchDetected;
            m_EventsAll[2] = m_EventGameStopDetected;
            m_EventsAll[3] = m_EventResetGameDetection;
            m_EventsAll[4] = m_ExtractStartDLL;
            m_EventsAll[5] = m_EventTelemetryReady;

            // A click in the games list only sets the reset event; the reset itself runs later on
            // the Run loop.
            PCUiUserControlListboxGames.Instance.LaunchViaExeClicked += LaunchViaExeClicked;

            m_CallbackGameLaunchDetected = PrivateDelegateGameLaunchDetected;
            m_CallbackGameStopDetected = PrivateDelegateGameStopDetected;
            m_CallbackTelemetryExtracted = PrivateDelegateTelemetryExtracted;

            //Initialize GameTelemetryExtractor.dll
            GteDllInitialize();
        }

        // Extract start failures within this time after the first one are traced as waiting, not as errors
        private const int ExtractStartGraceMs = 30000;
        /// <summary>
        /// DateTime.MinValue means no failure since the last reset; the first failed extract start
        /// records its time here.
        /// </summary>
        private DateTime m_ExtractStartFirstFailureUtc = DateTime.MinValue;
        /// <summary>
        /// Ensures the error after the grace period is logged once per run of failures, not on
        /// every one-second retry.
        /// </summary>
        private bool m_ExtractStartErrorLogged;

        // Set while an extract start retry is queued, so a game launch does
        // not signal the extract start again.
        private volatile bool m_IsExtractRetryScheduled;

        /// <summary>
        /// Example: a supported game with a retry already queued gives true &amp;&amp; !true =
        /// false, so the launch leaves the start to the queued retry and at most one start signal
        /// is pending. An unsupported game never signals.
        /// </summary>
        internal static bool ShouldSignalExtractStart(bool isSupported, bool isExtractRetryScheduled) =>
            isSupported && !isExtractRetryScheduled;

        /// <summary>
        /// Start this thread
        /// </summary>
        public bool Start(PCGameTelemetryDataJsonShared TelemetryDataJsonShared)
        {
            // Repeat calls while the thread is alive only re-arm game launch detection.
            if (Interlocked.Exchange(ref m_IsStarted, 1) == 1)
            {
                // On a repeat call the shared JSON holder and exe list stay as they were. Only
                // launch detection is restarted with the existing list, and not while a game runs,
                // because stop detection is armed then.
                if (!m_IsGameRunning)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ALWAYS, $"PCThreadGameTelemetry::Start | already running, game launch detection re-registered");
                    GteDllGameLaunchDetectStart(m_GameExeNameList.ToArray(), m_GameExeNameList.Count, m_CallbackGameLaunchDetected);
                }
                else
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ALWAYS, $"PCThreadGameTelemetry::Start | already running, game running");
                }
                return true;
            }

            // Stored before detection starts because each decoded frame on the Run loop is written
            // into this holder.
            m_TelemetryDataJsonShared = TelemetryDataJsonShared;

            //Initialize the FlyOut Telemetry feed
            PCUiUserControlFlyoutTelemetryFeed.Instance.Initialize(TelemetryDataJsonShared);

            //Initialize the Xml game config for Exe Names
            m_XmlGameConfig.Initialize();
            // Cleared first so a full Start after an exit does not duplicate names;
            // ExeNameListList has one name list per configured game, flattened here.
            m_GameExeNameList.Clear();
            for(int i = 0; i < m_XmlGameConfig.Count; i++)
            {
                foreach (var it in m_XmlGameConfig.ExeNameListList[i])
                {
                    m_GameExeNameList.Add(it);
                }
            }
            // GEIT.exe is watched on top of the configured games and takes its own path later,
            // with fixed ids 99 and 0 and no config lookup.
            m_GameExeNameList.Add("GEIT.exe");

            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ALWAYS, $"PCThreadGameTelemetry::Start | game launch detection for {m_GameExeNameList.Count} exe names");
            GteDllGameLaunchDetectStart(m_GameExeNameList.ToArray(), m_GameExeNameList.Count, m_CallbackGameLaunchDetected);

            // Detection is armed before the parameterless Start is called; a launch callback
            // arriving first only sets m_EventGameLaunchDetected, which stays signalled until a
            // waiter consumes it.
            return Start();
        }

        #region DLL Import function
        /// <summary>
        /// Create a separate thread to detect game process creation independantly
        /// </summary>
        [DllImport("dll\\GameTelemetryExtractor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void GteDllGameLaunchDetectStart([MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] GameExeList, int Size, CallbackGameDetectorStringParam CbGameLaunchDetected);

        /// <summary>
        /// Create a separate thread to detect game process termination independantly
        /// </summary>
        /// <param name="GameExeName">Game Exe name using which CbGameStopDetected is already called</param>
        /// <param name="CbGameStopDetected">Function to be called when game process termination is detected</param>
        [DllImport("dll\\GameTelemetryExtractor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void GteDllGameStopDetectStart([MarshalAs(UnmanagedType.LPWStr)] string GameExeName, CallbackGameDetectorStringParam CbGameStopDetected);

        /// <summary>
        /// Free memory
        /// </summary>
        [DllImport("dll\\GameTelemetryExtractor.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GteDllGameDetectorExit();

        /// <summary>/// (function) Initialize/// </summary>
        [DllImport("dll\\GameTelemetryExtractor.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GteDllInitialize();

        /// <summary>
        /// UnIntialize
        /// </summary>
        [DllImport("dll\\GameTelemetryExtractor.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GteDllUninitialize();

        /// <summary>
        /// Start extracting game telemetry data
        /// </summary>
        [DllImport("dll\\GameTelemetryExtractor.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GteDllExtractStart(int MajorId, int MinorId, CallbackGameTelemetryStringParam CbTelemetryExtracted);

        /// <summary>
        /// Stop telemetry data extraction
        /// </summary>
        [DllImport("dll\\GameTelemetryExtractor.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GteDllExtractStop();

        /// <summary>
        /// Function for callback on GameDetection with game name
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public delegate void CallbackGameDetectorStringParam(IntPtr TelemetryData);
        
        /// <summary>
        /// Function for Callback on Extraction with json encoded string
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public delegate void CallbackGameTelemetryStringParam(IntPtr TelemetryData, int ProcessInterval);

        #endregion

        #region Publisher thread (main thread hands off one frame at a time)
        /// <summary>
        /// Runs on its own background thread and calls the UI and listener handlers, so slow
        /// handlers do not hold up decoding on Run. Each wake takes whatever frame is in the
        /// mailbox; frames replaced in between are never seen. A handler exception is logged and
        /// the loop goes on with the next frame.
        /// </summary>
        private void PrivatePublisherThreadRun()
        {
            LogHelper.PerfProbe.RegisterCurrentThread("Telemetry publisher");

            while (!m_PublisherExitRequested)
            {
                // Block until the worker has produced a new frame.
                // Several signals while we're busy invoking handlers
                // collapse into one wake-up.
                m_EventPublishPending.WaitOne();
                // On exit Run sets the flag before the event, so this check ends the loop instead
                // of handling a leftover frame.
                if (m_PublisherExitRequested) break;

                GTDataInfo local;
                lock (m_PendingPublishLock)
                {
                    local = m_PendingPublishData;
                    // Clearing the slot under the lock means a wake-up whose frame was already
                    // taken finds null and goes back to waiting.
                    m_PendingPublishData = null;
                }
                if (local == null) continue;

                try
                {
                    using (LogHelper.PerfProbe.Measure("Publisher.GameTelemetryReady"))
                        GameTelemetryReady?.Invoke();

                    // Copying the event to a local before the null check means a handler removed
                    // on another thread between check and call cannot lead to a null invoke.
                    var gearChange = GameTelemetryGearChangeEvent;
                    if (gearChange != null)
                        using (LogHelper.PerfProbe.Measure("Publisher.GearChange"))
                            gearChange.Invoke(this, local.iGear);

                    LiveTelemetryModel telemetryModel;
                    // The live model is built from every frame, even when no
                    // LiveTelemetryChangeEvent listener is attached.
                    using (LogHelper.PerfProbe.Measure("Publisher.PopulateTelemetryFeed"))
                        telemetryModel = FeatureControllerITMMobile.PopulateTelemetryFeed(local);

                    var changeEvent = LiveTelemetryChangeEvent;
                    if (changeEvent != null)
                        using (LogHelper.PerfProbe.Measure("Publisher.LiveTelemetryChange"))
                            changeEvent.Invoke(this, telemetryModel);
                }
                catch (Exception ex)
                {
                    LogHelper.LOGGER.Trace(
                        LogHelper.LOG_LEVEL.ERROR,
                        $"PCThreadGameTelemetry::PrivatePublisherThreadRun {ex.Message}");
                }
            }
        }
        #endregion

        #region Relay thread (off the main thread)
        /// <summary>
        /// Same mailbox loop as the publisher, but it only calls GameTelemetry2Ready, so that
        /// consumer's time is not added to the publisher's handlers or to decoding.
        /// </summary>
        private void PrivateRelayThreadRun()
        {
            LogHelper.PerfProbe.RegisterCurrentThread("Telemetry relay");

            while (!m_RelayExitRequested)
            {
                m_EventRelayPending.WaitOne();
                if (m_RelayExitRequested) break;

                GTDataInfo local;
                lock (m_PendingRelayLock)
                {
                    local = m_PendingRelayData;
                    m_PendingRelayData = null;
                }
                if (local == null) continue;

                try
                {
                    using (LogHelper.PerfProbe.Measure("Relay.GameTelemetry2Ready"))
                        GameTelemetry2Ready(local);
                }
                catch (Exception ex)
                {
                    LogHelper.LOGGER.Trace(
                        LogHelper.LOG_LEVEL.ERROR,
                        $"PCThreadGameTelemetry::PrivateRelayThreadRun {ex.Message}");
                }
            }
        }
        #endregion

        /// <summary>
        /// The helper threads start first so they are already waiting when the first frame arrives;
        /// all branches below run on this one thread and never overlap.
        /// </summary>
        protected override void Run()
        {
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ALWAYS, $"PCThreadGameTelemetry::Run | START");

            m_PublisherExitRequested = false;
            m_PublisherThread = new Thread(PrivatePublisherThreadRun);
            m_PublisherThread.IsBackground = true;
            m_PublisherThread.Start();

            m_RelayExitRequested = false;
            m_RelayThread = new Thread(PrivateRelayThreadRun);
            m_RelayThread.IsBackground = true;
            m_RelayThread.Start();


            while (true)
            {
                // Each AutoResetEvent resets when WaitAny returns it, so one signal is handled
                // once, and several Sets before the wake-up collapse into one pass.
                int iEvent = WaitHandle.WaitAny(m_EventsAll);

                if ((int)PCTelemetryDeviceEvents.EventExit == iEvent)
                {
                    // Native shutdown runs only when extraction had been started, in the order
                    // detector exit, extract stop, uninitialize.
                    if(m_IsInitialized)
                    {
                        try
                        {
                            GteDllGameDetectorExit();
                            GteDllExtractStop();
                            GteDllUninitialize();
                            m_IsInitialized = false;

                            PCUiUserControlTabMainMenu.Instance.IconTelemetryWarningVisibility = false;
                            PCUiUserControlTabMainMenu.Instance.TelemetryWarningVisibility = false;
                        }
                        catch (Exception error)
                        {
                            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCThreadGameTelemetry Run " + error.Message.ToString());
                        }
                    }

                    // Stop the publisher thread cleanly before exiting ourselves.
                    // Nudge it awake so its WaitOne returns, observes the flag,
                    // and ends; otherwise Join would block forever.
                    m_PublisherExitRequested = true;
                    m_EventPublishPending.Set();
                    // Each join follows its flag and Set, so Run returns only after both helpers
                    // have ended and no handler runs after exit.
                    m_PublisherThread.Join();

                    m_RelayExitRequested = true;
                    m_EventRelayPending.Set();
                    m_RelayThread.Join();

                    // Clear the started flag so a later Start() can launch a fresh thread.
                    Interlocked.Exchange(ref m_IsStarted, 0);

                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ALWAYS, $"PCThreadGameTelemetry::Run | EXIT");
                    return;
                }
                else if ((int)PCTelemetryDeviceEvents.GameLaunchDetected == iEvent)
                {
                    // Launch branch: the running state and hardware-support flag are set again
                    // here on the Run loop, then extraction and stop detection are set up.
                    PCViewModelSaveLoad.CarSelected = string.Empty;
                    m_IsGameRunning = true;
                    PrivateResetExtractStartDiagnostics();

                    // Same lookup as the launch callback: the first available game whose
                    // ExePathList holds the exe sets ActiveGameHardWareSupportEnabled from its
                    // EnableTelemetry; an exe not in the list leaves the flag as it was.
                    if (m_GameRunningExeName != string.Empty && PCUiUserControlListboxGames.Instance.AvailableGameList.Count(x => x.ExePathList.Contains(m_GameRunningExeName)) > 0)
                    {
                        GameControlMain.ActiveGameHardWareSupportEnabled = PCUiUserControlListboxGames.Instance.AvailableGameList.Where(x => x.ExePathList.Contains(m_GameRunningExeName)).FirstOrDefault().EnableTelemetry;
                    }
                    // GEIT skips the config lookup and always signals an extract start.
                    if(PrivateIsGEITRunning(m_GameRunningExeName))
                    {
                        GameGeitDetected(0, 0);
                        m_ExtractStartDLL.Set();
                    }
                    else
                    {
                        // GameIndexGet maps the exe to a config row; the major and minor ids are
                        // read from that same row.
                        int iGame = m_XmlGameConfig.GameIndexGet("exe", m_GameRunningExeName);
                        int MajorId = m_XmlGameConfig.MajorIdList[iGame];
                        int MinorId = m_XmlGameConfig.MinorIdList[iGame];
                        
                        // GameDetected fires for every configured game, but extraction starts only
                        // when the row has an IsSupportedList entry that is true; for row 4 with
                        // only 3 entries the game counts as unsupported.
                        GameDetected(MajorId, MinorId);

                        // Signal the extract start only for supported games with no retry queued.
                        if (ShouldSignalExtractStart(
                            m_XmlGameConfig.IsSupportedList.Count > iGame
                                ? m_XmlGameConfig.IsSupportedList[iGame]
                                : false,
                            m_IsExtractRetryScheduled))
                        {
                            m_ExtractStartDLL.Set();
                        }
                        LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, "==========================Game Detected==========================");
                        LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, $"{m_XmlGameConfig.TitleList[iGame]}" + "[" + $"{m_GameRunningExeName}" + "]");
                        LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, "=================================================================");
                    }

                    PCUiUserControlListboxGames.Instance.IsGameDetected = true;

                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ALWAYS, $"PCThreadGameTelemetry::Run | game stop detection for {m_GameRunningExeName}");
                    // Stop detection watches this exe only; its callback sets
                    // m_EventGameStopDetected.
                    GteDllGameStopDetectStart(m_GameRunningExeName, m_CallbackGameStopDetected);
                }
                else if ((int)PCTelemetryDeviceEvents.GameStopDetected == iEvent)
                {
		            // Stop branch: the live model is reset, the warning and interval text are
		            // cleared, and extraction is stopped if it had started.
		            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ALWAYS, $"PCThreadGameTelemetry::Run | game stopped: {m_GameRunningExeName}");
                    // Clear live telemetry model when game stops
                    LiveTelemetryChangeEvent?.Invoke(this, FeatureControllerITMMobile.Reset());

                    /* Clear active game name */
                    PCViewModelSaveLoad.CarSelected = string.Empty;

                    // Clear telemetry warning
                    PCUiUserControlTabMainMenu.Instance.IconTelemetryWarningVisibility = false;
                    PCUiUserControlTabMainMenu.Instance.TelemetryWarningVisibility = false;
                    PCUiUserControlTabMainMenu.Instance.TelemtryDataSendInterval = "---";

                    if(m_IsInitialized == true)
                    {
                        GteDllExtractStop();
                    }
                    // Clearing this makes the next launch run a fresh GteDllExtractStart instead
                    // of treating extraction as already running.
                    m_IsInitialized = false;
                    GameRemoved(0, 0);
                    // Also cleared by the stop callback; with it false, a retry handled later
                    // returns false from PrivateExtractStartDll and does not queue another.
                    m_IsGameRunning = false;
                    PrivateResetExtractStartDiagnostics();

                    GameControlMain.ActiveGameHardWareSupportEnabled = true;

                    PCUiUserControlListboxGames.Instance.IsGameDetected = false;
                    // Launch detection is re-armed with the full list so the next game start is
                    // seen.
                    GteDllGameLaunchDetectStart(m_GameExeNameList.ToArray(), m_GameExeNameList.Count, m_CallbackGameLaunchDetected);
                }
                else if ((int)PCTelemetryDeviceEvents.ResetGameDetection == iEvent)
                {
                    PrivateResetGameDetection();
                }
                else if ((int)PCTelemetryDeviceEvents.ExtractStart == iEvent)
                {
                    // The queued retry is being consumed now, so the flag is cleared on entry and
                    // a launch handled after this may signal again.
                    m_IsExtractRetryScheduled = false;

                    if (PrivateIsGEITRunning(m_GameRunningExeName))
                    {
                        // GEIT uses fixed ids 99 and 0; the result sets m_IsInitialized.
                        m_IsInitialized = GteDllExtractStart(99, 0, m_CallbackTelemetryExtracted);
                    }
                    else
                    {
                        int GameIndex = m_XmlGameConfig.GameIndexGet("exe", m_GameRunningExeName);
                        // A negative index means the exe is not in the config; an empty
                        // MajorIdList means no game rows were loaded.
                        if (0 > GameIndex || 0 == m_XmlGameConfig.MajorIdList.Count)
                        {
                            LogHelper.LOGGER.Trace(
                                LogHelper.LOG_LEVEL.ERROR,
                                "PCThreadGameTelemetry::Run failed! 0 > GameIndex || 0 == XmlGameConfig.MajorIdList.Count");
                            // While the game runs, signals again after the same pause as a
                            // failed start; once it has stopped, no retry is queued.
                            if (m_IsGameRunning)
                            {
                                m_IsExtractRetryScheduled = true;
                                Thread.Sleep(TelemetryDumpIntervalMs);
                                m_ExtractStartDLL.Set();
                            }
                            continue;
                        }

                        int MajorId = m_XmlGameConfig.MajorIdList[GameIndex];
                        int MinorId = m_XmlGameConfig.MinorIdList[GameIndex];

                        LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_GAME_TELEMETRY,
                            $"PCThreadGameTelemetry::Run | MajorId: {MajorId} MinorId: {MinorId}");

                        // Once extraction has started, further start signals do nothing until a
                        // stop clears m_IsInitialized.
                        if (!m_IsInitialized)
                        {
                            m_IsInitialized = PrivateExtractStartDll(MajorId, MinorId);

                            if (!m_IsInitialized)
                            {
                                // If game is still running, wait and re-signal the extract start
                                if (m_IsGameRunning)
                                {
                                    // The flag is set before the wait so a launch handled
                                    // afterwards does not add a second signal. The sleep blocks
                                    // Run for 1000 ms using TelemetryDumpIntervalMs, the same
                                    // constant as the dump throttle. If the game stops meanwhile,
                                    // the stop event at a lower index is handled first, and the
                                    // retry then ends.
                                    m_IsExtractRetryScheduled = true;
                                    Thread.Sleep(TelemetryDumpIntervalMs);
                                    m_ExtractStartDLL.Set();
                                }
                            }
                        }
                    }
                }
                else if ((int)PCTelemetryDeviceEvents.TelemetryReady == iEvent)
                {
                    // Decodes the latest frame; m_Lock is held for the whole decode and hand-off.
                    using (LogHelper.PerfProbe.Measure("Telemetry.Decode"))
                    {
                    try
                    {
                        lock (m_Lock)
                        {
                            object jsonElement = null;
                            string jsonDataEncoded = m_JSONDataEncoded;

                            // A null or whitespace payload is not parsed and is handled below as
                            // an empty packet.
                            if (!string.IsNullOrWhiteSpace(jsonDataEncoded))
                            {
                                try
                                {
                                    jsonElement = JsonSerializer.Deserialize<JsonElement>(jsonDataEncoded);
                                }
                                catch (Exception)
                                {
                                    // For a bad frame, continue leaves both the lock and the using
                                    // block and goes back to waiting; UI, Previos and the
                                    // mailboxes stay unchanged.
                                    continue; // Skip Bad Frame
                                }
                            }

                            if (!string.IsNullOrWhiteSpace(jsonDataEncoded))
                            {
                                // Both fields are set before GetGameTelemetryData is called on the
                                // same holder.
                                m_TelemetryDataJsonShared.DataEncoded = jsonDataEncoded;
                                m_TelemetryDataJsonShared.DataDecoded = jsonElement;

                                // The first good frame clears the warning that
                                // PrivateExtractStartDll raised before starting extraction.
                                if (PCUiUserControlTabMainMenu.Instance.IconTelemetryWarningVisibility == true)
                                {
                                    PCUiUserControlTabMainMenu.Instance.IconTelemetryWarningVisibility = false;
                                    PCUiUserControlTabMainMenu.Instance.TelemetryWarningVisibility = false;
                                }
                                // Shows the native process interval; a callback with 16 gives the
                                // text "16 ms".
                                PCUiUserControlTabMainMenu.Instance.TelemtryDataSendInterval = m_ProcessInterval.ToString() + " ms";

                                // Decode once, share the immutable GTDataInfo.
                                GTData gTData = m_TelemetryDataJsonShared.GetGameTelemetryData();
                                // Previos moves on only after a good decode, so after a skipped
                                // bad frame the older good frame is still the previous one.
                                GTDataInfo GTDataInfo = new GTDataInfo(gTData, Previos);
                                Previos = gTData;

                                // Hand off to the relay thread, which raises GameTelemetry2Ready.
                                lock (m_PendingRelayLock)
                                {
                                    // Both threads get the same GTDataInfo instance; the relay is
                                    // signalled before the publisher.
                                    m_PendingRelayData = GTDataInfo;
                                }
                                m_EventRelayPending.Set();

                                // Hand off to the publisher thread.
                                lock (m_PendingPublishLock)
                                {
                                    m_PendingPublishData = GTDataInfo;
                                }
                                m_EventPublishPending.Set();
                            }
                            else
                            {
                                // The warning is raised only when it was off, but
                                // GameTelemetryStopped is called for every empty packet.
                                if (PCUiUserControlTabMainMenu.Instance.IconTelemetryWarningVisibility == false)
                                {
                                    PCUiUserControlTabMainMenu.Instance.IconTelemetryWarningVisibility = true;
                                    PCUiUserControlTabMainMenu.Instance.TelemetryWarningVisibility = true;
                                    PCUiUserControlTabMainMenu.Instance.TelemtryDataSendInterval = "---";
                                }
                                // Empty packet: no telemetry data from the game.
                                GameTelemetryStopped();
                            }
                        }
                    }
                    catch (Exception error)
                    {
                        // Any other decode error is logged at two levels and the loop waits for
                        // the next event.
                        LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_GAME_TELEMETRY, "PCThreadGameTelemetry::Run | Json.Decode() Failed!" + error.Message.ToString());
                        LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR,
                            $"PCThreadGameTelemetry::Run | Json.Decode() Failed!{error.Message}");
                        continue;
                    }
                    }
                }
            }
        }

        private Dictionary<string, object>? ParseJsonToDictionary(string json)
        {
            var result = new Dictionary<string, object>();
            var reader = new Utf8JsonReader(Encoding.UTF8.GetBytes(json));

            string propertyName = null;

            while (reader.Read())
            {
                switch (reader.TokenType)
                {
                    case JsonTokenType.PropertyName:
                        propertyName = reader.GetString();
                        break;

                    case JsonTokenType.String:
                        result[propertyName] = reader.GetString();
                        break;

                    case JsonTokenType.Number:
                        if (reader.TryGetInt64(out long longValue))
                        {
                            result[propertyName] = longValue;
                        }
                        else if (reader.TryGetDouble(out double doubleValue))
                        {
                            result[propertyName] = doubleValue;
                        }


                        break;

                    case JsonTokenType.True:
                    case JsonTokenType.False:
                        result[propertyName] = reader.GetBoolean();
                        break;

                    case JsonTokenType.Null:
                        result[propertyName] = null;
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Requests thread exit
        /// </summary>
        public void RequestExit(bool CleanUp = false)
        {
            // Set thread exit flag, wakeup the thread and return.
            m_IsExitRequested = true;
            // Only signals; teardown happens later on the Run loop, so this returns before the
            // native library is shut down.
            m_EventExit.Set();
        }

        public void LaunchViaExeClicked()
        {
            m_EventResetGameDetection.Set();
        }

        // Starts telemetry extraction for the running game; returns false if it
        // could not be started yet.
        private bool PrivateExtractStartDll(int MajorId, int MinorId)
        {
            // Once the game has stopped, no start is tried; the caller then also queues no retry,
            // because it checks the same flag.
            if (!m_IsGameRunning)
            {
                return false;
            }

            // The warning is shown before each attempt and stays until the first non-empty frame
            // clears it.
            PCUiUserControlTabMainMenu.Instance.IconTelemetryWarningVisibility = true;
            PCUiUserControlTabMainMenu.Instance.TelemetryWarningVisibility = true;

            if (!GteDllExtractStart(MajorId, MinorId, m_CallbackTelemetryExtracted))
            {
                PrivateTraceExtractStartFailure(MajorId, MinorId);
                // Each failed start is followed by a stop, so every retry calls GteDllExtractStart
                // again after a stop.
                GteDllExtractStop();
                return false;
            }

            // A success clears the failure time, so a later run of failures gets its own 30 s
            // grace period.
            PrivateResetExtractStartDiagnostics();
            LogHelper.LOGGER.Trace(
                LogHelper.LOG_LEVEL.THREAD_GAME_TELEMETRY,
                "PCThreadGameTelemetry::PrivateInitializeDll | GteDllInitialize Success!");
            return true;
        }

        private void PrivateTraceExtractStartFailure(int MajorId, int MinorId)
        {
            // Example: first failure at t=0 s; a failure at t=12 s is traced as waiting, one at
            // t=31 s logs the error "after 31 s" once, and later ones log nothing.
            if (DateTime.MinValue == m_ExtractStartFirstFailureUtc)
            {
                m_ExtractStartFirstFailureUtc = DateTime.UtcNow;
            }

            double elapsedMs = (DateTime.UtcNow - m_ExtractStartFirstFailureUtc).TotalMilliseconds;
            string message = $"PCThreadGameTelemetry::PrivateInitializeDll | GteDllInitialize Failed! MajorId: {MajorId} MinorId: {MinorId}";

            if (elapsedMs < ExtractStartGraceMs)
            {
                LogHelper.LOGGER.Trace(
                    LogHelper.LOG_LEVEL.THREAD_GAME_TELEMETRY,
                    message + " (waiting for the game to create its file map)");
                return;
            }

            if (!m_ExtractStartErrorLogged)
            {
                m_ExtractStartErrorLogged = true;
                LogHelper.LOGGER.Trace(
                    LogHelper.LOG_LEVEL.ERROR,
                    message + $" - still failing after {(int)(elapsedMs / 1000)} s, retrying quietly from here");
            }
        }

        private void PrivateResetExtractStartDiagnostics()
        {
            m_ExtractStartFirstFailureUtc = DateTime.MinValue;
            m_ExtractStartErrorLogged = false;
        }

        // Called by the native game detector when a listed game process starts.
        private void PrivateDelegateGameLaunchDetected(IntPtr gameExeName)
        {
            // Runs on a native detector thread; a null pointer gives a null string, which is
            // logged and then ignored.
            string GameExeName = Marshal.PtrToStringUni(gameExeName);
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ALWAYS, $"PCThreadGameTelemetry | game launch detected: {GameExeName}");
            if(GameExeName == null)
            {
                return;
            }
            m_GameRunningExeName = GameExeName;
            m_IsGameRunning = true;
            if (GameExeName != string.Empty && PCUiUserControlListboxGames.Instance.AvailableGameList.Count(x => x.ExePathList.Contains(m_GameRunningExeName)) > 0)
            {
                GameControlMain.ActiveGameHardWareSupportEnabled = PCUiUserControlListboxGames.Instance.AvailableGameList.Where(x => x.ExePathList.Contains(m_GameRunningExeName)).FirstOrDefault().EnableTelemetry;
            }

            // GameDetectionEvent is raised with true on this native thread, before Run handles the
            // launch.
            GameDetectionEvent?.Invoke(this, m_IsGameRunning);

            // Exact string match on the exe name; the save/load list item is then matched by the
            // game's Name.
            var GameRunning = PCUiUserControlListboxGames.Instance.AvailableGameList.FirstOrDefault(x => x.ExePathList.Exists(y => y.ToString() == GameExeName));

            if (GameRunning != null) 
            {
                var gameListItem = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == GameRunning.Name);

                if (gameListItem != null)
                {
                    PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem = gameListItem;
                }
            }

            // Other exes signal Run only when GameBannerSet returns true; otherwise the launch
            // branch, including stop detection, does not run for this exe.
            if (PrivateIsGEITRunning(GameExeName))
            {
                m_EventGameLaunchDetected.Set();
            }
            else
            {
                if (PCUiUserControlTabMainMenu.Instance.GameBannerSet(m_GameRunningExeName))
                {
                    m_EventGameLaunchDetected.Set();
                }
            }

        }

        private void PrivateDelegateGameStopDetected(IntPtr GameExeName)
        {
            // Runs on a native detector thread; the banner and running flag change at once, before
            // Run handles the stop.
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ALWAYS, $"PCThreadGameTelemetry | game stop detected: {Marshal.PtrToStringUni(GameExeName)}");

            PCUiUserControlTabMainMenu.Instance.GameBannerSet("");
            m_IsGameRunning = false;

            GameControlMain.ActiveGameHardWareSupportEnabled = true;
            
            if(PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem?.GameListItemTitle == m_GameRunningExeName)
            {
                PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem = null;
            }

            // The rest of the stop work, including re-arming launch detection, runs on the Run
            // loop.
            m_EventGameStopDetected.Set();
        }

        private void PrivateDelegateTelemetryExtracted(IntPtr JSONDataEncoded, int ProcessInterval)
        {
            // Called by the native library for every frame; both fields are written before the
            // event is set, so Run sees this frame's interval and payload.
            m_ProcessInterval = ProcessInterval;

            m_JSONDataEncoded = Marshal.PtrToStringUni(JSONDataEncoded);
            LogHelper.PerfProbe.Count("Telemetry.NativeFrame", m_JSONDataEncoded?.Length ?? 0);
            if (LogHelper.PerfProbe.SampleDue("NativeFrame"))
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ALWAYS,
                    $"[PERF-SAMPLE] native telemetry {m_JSONDataEncoded}");
            // Signalled before the throttled dump, so logging does not delay the Run loop's
            // wake-up.
            m_EventTelemetryReady.Set();

            PrivateTraceTelemetryPayload();
        }

        private DateTime m_LastTelemetryDumpUtc = DateTime.MinValue;
        private const int TelemetryDumpIntervalMs = 1000;

        private void PrivateTraceTelemetryPayload()
        {
            // Dump the raw payload at most once per interval.
            var now = DateTime.UtcNow;
            // Example: after a dump at t=0 ms, a frame at 400 ms is not dumped and one at 1000 ms
            // is.
            if ((now - m_LastTelemetryDumpUtc).TotalMilliseconds < TelemetryDumpIntervalMs)
                return;
            m_LastTelemetryDumpUtc = now;

            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_GAME_TELEMETRY_DATA, "======================== GAME TELEMETRY =========================");
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_GAME_TELEMETRY_DATA, "m_ProcessInterval " + m_ProcessInterval.ToString());
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_GAME_TELEMETRY_DATA, "m_JSONDataEncoded " + m_JSONDataEncoded);
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.THREAD_GAME_TELEMETRY_DATA, "=================================================================");
        }

        /// <summary>
        /// Resets game detection with the current game list
        /// </summary>
        public void PrivateResetGameDetection()
        {
            // Runs on the Run loop through the reset event: it stops the native detector, rebuilds
            // the exe list from the reloaded config, then re-arms stop detection for a running
            // game or launch detection otherwise. Errors go to the async logger and are not
            // rethrown.
            try
            {
                GteDllGameDetectorExit();

                //Re-initialize the Xml game config for Exe Names upon change in games list
                m_XmlGameConfig.Initialize();
                m_GameExeNameList.Clear();
                for (int i = 0; i < m_XmlGameConfig.Count; i++)
                {
                    foreach (var it in m_XmlGameConfig.ExeNameListList[i])
                    {
                        m_GameExeNameList.Add(it);
                    }
                }
                m_GameExeNameList.Add("GEIT.exe");

                if (m_IsGameRunning)
                {
                    GteDllGameStopDetectStart(m_GameRunningExeName, m_CallbackGameStopDetected);
                }
                else
                {
                    GteDllGameLaunchDetectStart(m_GameExeNameList.ToArray(), m_GameExeNameList.Count, m_CallbackGameLaunchDetected);
                }
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Instance.LogAsync($"PrivateResetGameDetection ERROR" + e.Message.ToString(), false);
            }
        }

        /// <summary>
        /// Check if this game exe is GEIT.exe
        /// </summary>
        private bool PrivateIsGEITRunning(string GameExeName)
        {
            // Compares with exact case, so "geit.exe" does not take the GEIT path.
            if ("GEIT.exe" == GameExeName) return true;
            return false;
        }
    }
}
