/*
 * Watches for configured games to start and stop, and streams decoded telemetry frames from a
 * native extractor library to UI, hardware and mobile listeners. The native library reports
 * launches, stops and telemetry frames through callbacks. The callbacks only store state and set
 * an AutoResetEvent, and Run, on the worker thread, does the work for whichever event woke it.
 * Detection alternates: a detected launch switches the native detector to watch that exe for a
 * stop, and a stop switches it back to watching the whole exe list. Construct the object first,
 * then call Start(shared) to build the exe list and start the thread, and call RequestExit to end
 * the loop.
 */
#pragma warning disable IDE0130 // Namespace does not match folder structure
using GameControlService.Features.Feature_ITMMobile;
using GameControlService.Features.GameDetection;
using GameControlService.Features.GameTelemetry;
using GameControlService.Features.HardwareControllers;
using GameControlService.Model;
using LogHelper;
using MQTTPublisher;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace GameControlService.Features.GameTelemetry
{
    public class PCThreadGameTelemetry : PCThreadBase
    {
        private PCThreadGameDetector m_ThreadGameDetector = new PCThreadGameDetector();
        private PCXmlFileGameConfig m_XmlGameConfig = new PCXmlFileGameConfig();
        /// <summary>
        /// Each AutoResetEvent wakes Run once per wait, so several Sets before Run waits collapse
        /// into a single pass through the matching branch.
        /// </summary>
        private readonly AutoResetEvent m_EventExit = new AutoResetEvent(false);
        private readonly AutoResetEvent m_EventGameLaunchDetected = new AutoResetEvent(false);
        private readonly AutoResetEvent m_EventGameStopDetected = new AutoResetEvent(false);
        private readonly AutoResetEvent m_EventResetGameDetection = new AutoResetEvent(false);
        private readonly AutoResetEvent m_ExtractStartDLL = new AutoResetEvent(false);
        private readonly AutoResetEvent m_EventTelemetryReady = new AutoResetEvent(false);
        PCGameTelemetryDataJsonShared m_TelemetryDataJsonShared;
        /// <summary>
        /// The array order fixes the branch indices in Run. WaitAny reports the lowest signalled
        /// index, so a pending exit (index 0) always wins over queued work.
        /// </summary>
        private readonly WaitHandle[] m_EventsAll = new WaitHandle[6];
        /// <summary>
        /// Holds the previous frame so each GTDataInfo can compare it with the current one. It
        /// starts as a default GTData, so the first frame is compared with an empty frame.
        /// </summary>
        GTData Previos = new();
        public bool m_IsGameRunning = false;
        public string m_GameRunningExeName = null;
        /// <summary>
        /// Held by Run while it reads the latest payload and publishes it to the shared store.
        /// </summary>
        private object m_Lock = new object();
        public DelegateGameAvailability GameDetected { get; set; }
        public DelegateGameAvailability GameRemoved { get; set; }
        public DelegateGameAvailability GameGeitDetected { get; set; }
        public DelegateGameTelemetry GameTelemetryReady { get; set; }
        public DelegateGameTelemetry GameTelemetryStopped { get; set; }
        public DelegateGameTelemetry2 GameTelemetry2Ready { get; set; }

        /// <summary>
        /// The callbacks are kept in fields so the delegates handed to native code stay reachable.
        /// A delegate referenced only during the call could be garbage collected while the library
        /// still holds its function pointer.
        /// </summary>
        private CallbackGameDetectorStringParam m_CallbackGameLaunchDetected;
        private CallbackGameDetectorStringParam m_CallbackGameStopDetected;
        private CallbackGameTelemetryStringParam m_CallbackTelemetryExtracted;
        private bool m_IsInitialized = false;
        private int m_ProcessInterval = 0;
        /// <summary>
        /// Each telemetry callback overwrites this payload, so if frames arrive faster than Run
        /// wakes, only the newest frame is decoded.
        /// </summary>
        private string m_JSONDataEncoded = null;
        /// <summary>
        /// Failures within 30 s of the first failed extractor start are traced quietly. After that,
        /// one error line is logged for the session.
        /// </summary>
        private const int ExtractStartGraceMillis = 30_000;
        private DateTime m_ExtractStartFirstFailureUtc = DateTime.MinValue;
        private bool m_ExtractStartErrorLogged = false;
        /// <summary>
        /// True while a delayed extractor start is queued. It is cleared when branch 4 runs, and it
        /// keeps a game-start pass from queueing a second start.
        /// </summary>
        private volatile bool m_IsExtractRetryScheduled = false;
        /// <summary>
        /// Pure rule for queueing an extractor start. For example, (true, false) gives true; (true,
        /// true) gives false because a retry is already pending; (false, anything) gives false.
        /// </summary>
        internal static bool ShouldSignalExtractStart(bool isSupported, bool isExtractRetryScheduled)
        {
            return isSupported && !isExtractRetryScheduled;
        }
        public event EventHandler<object>? GameDetectionEvent;
        public event EventHandler<int>? GameTelemetryGearChangeEvent;
        public static event EventHandler<object>? ITMMobileChangeEvent;
        public static event EventHandler<object>? TelemetryDataChangeEvent;

        #region EXPORTS
#pragma warning disable SYSLIB1054
        [DllImport(@"dll\GameTelemetryExtractor.dll", CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void GteDllGameLaunchDetectStart([MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] GameExeList, int Size, CallbackGameDetectorStringParam CbGameLaunchDetected);
        [DllImport(@"dll\GameTelemetryExtractor.dll", CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void GteDllGameStopDetectStart([MarshalAs(UnmanagedType.LPWStr)] string GameExeName, CallbackGameDetectorStringParam CbGameStopDetected);
        [DllImport(@"dll\GameTelemetryExtractor.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void GteDllGameDetectorExit();
        [DllImport(@"dll\GameTelemetryExtractor.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void GteDllInitialize();
        [DllImport(@"dll\GameTelemetryExtractor.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void GteDllUninitialize();
        /// <summary>
        /// The return value is marshalled as a one-byte bool, so the byte the library returns is
        /// read as the success flag rather than a four-byte BOOL.
        /// </summary>
        [DllImport(@"dll\GameTelemetryExtractor.dll", CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GteDllExtractStart(int MajorId, int MinorId, CallbackGameTelemetryStringParam CbTelemetryExtracted);
        [DllImport(@"dll\GameTelemetryExtractor.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void GteDllExtractStop();
#pragma warning restore SYSLIB1054
        #endregion

        /// <summary>
        /// Serves both as the throttle for payload trace dumps and as the sleep between extractor
        /// start retries.
        /// </summary>
        private const int TelemetryDumpIntervalMillis = 1000;
        private List<string> m_GameExeNameList = new List<string>();
        private DateTime m_LastTelemetryDumpUtc = DateTime.MinValue;
        /// <summary>
        /// Fills m_EventsAll in the index order Run relies on, routes UI launch-via-exe clicks to a
        /// detection reset, binds the callbacks and initializes the native library once for this
        /// instance.
        /// </summary>
        public PCThreadGameTelemetry()
        {
            m_EventsAll[0] = m_EventExit;
            m_EventsAll[1] = m_EventGameLaunchDetected;
            m_EventsAll[2] = m_EventGameStopDetected;
            m_EventsAll[3] = m_EventResetGameDetection;
            m_EventsAll[4] = m_ExtractStartDLL;
            m_EventsAll[5] = m_EventTelemetryReady;
            PCUiUserControlListboxGames.Instance.LaunchViaExeClicked += LaunchViaExeClicked;
            m_CallbackGameLaunchDetected = PrivateDelegateGameLaunchDetected;
            m_CallbackGameStopDetected = PrivateDelegateGameStopDetected;
            m_CallbackTelemetryExtracted = PrivateDelegateTelemetryExtracted;
            GteDllInitialize();
        }
        /// <summary>
        /// Saves the shared store, hands it to the telemetry flyout and flattens every configured
        /// game's exe names into one list, with GEIT.exe appended. It then starts native launch
        /// detection with that list and starts the worker thread. The list is cleared first, so
        /// calling Start again does not duplicate names.
        /// </summary>
        public bool Start(PCGameTelemetryDataJsonShared TelemetryDataJsonShared)
        {
            m_TelemetryDataJsonShared = TelemetryDataJsonShared;
            PCUiUserControlFlyoutTelemetryFeed.Instance.Initialize(TelemetryDataJsonShared);
            m_XmlGameConfig.Initialize();
            m_GameExeNameList.Clear();
            for (int ii = 0; ii < m_XmlGameConfig.Count; ii++)
            {
                foreach (string item in m_XmlGameConfig.ExeNameListList[ii])
                {
                    m_GameExeNameList.Add(item);
                }
            }
            m_GameExeNameList.Add("GEIT.exe");
            // The collection expression copies the list into a string[], which is marshalled as an
            // array of wide strings; Count is passed as its length.
            GteDllGameLaunchDetectStart([.. m_GameExeNameList], m_GameExeNameList.Count, m_CallbackGameLaunchDetected);
            return Start();
        }
        protected override void Run()
        {
            LogHelper.LogHelper.LOGGER.Trace(LogHelper.LogHelper.LOG_LEVEL.THREAD_GAME_TELEMETRY, "PCThreadGameTelemetry::Run | START!\n");
            while (true)
            {
                int EventIndex = WaitHandle.WaitAny(m_EventsAll);
                if (EventIndex == 0) // EXIT
                {
                    // m_IsInitialized is true only after an extractor start succeeded, so this
                    // teardown runs only when extraction was active.
                    if (false != m_IsInitialized)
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
                        catch (Exception e)
                        {
                            LogHelper.LogHelper.LOGGER.Trace(LogHelper.LogHelper.LOG_LEVEL.ERROR, "PCThreadGameTelemetry Run " + e.Message.ToString());
                        }
                    }
                    // Leaving the loop ends Run and with it the worker thread.
                    break;
                }
                else if (1 == EventIndex) // GAME START
                {
                    PCViewModelSaveLoad.CarSelected = string.Empty;
                    m_IsGameRunning = true;
                    PrivateResetExtractStartDiagnostics();
                    // Copies the telemetry-enable flag of the first UI game whose exe list
                    // contains this exe. If nothing matches, the previous value is kept.
                    if (m_GameRunningExeName != string.Empty && PCUiUserControlListboxGames.Instance.AvailableGameList.Where(x => x.ExePathList.Contains(m_GameRunningExeName)).Count() > 0)
                    {
                        GameControlMain.ActiveGameHardWareSupportEnabled = PCUiUserControlListboxGames.Instance.AvailableGameList.Where(x => x.ExePathList.Contains(m_GameRunningExeName)).FirstOrDefault().EnableTelemetry;
                    }

                    // GEIT skips the config lookup; branch 4 starts its extractor with fixed ids.
                    if (PrivateIsGEITRunning(m_GameRunningExeName) == true)
                    {
                        GameGeitDetected(0, 0);
                        m_ExtractStartDLL.Set(); // DELAY
                    }
                    else
                    {
                        // Looks up the config row for the running exe and reports its major and
                        // minor ids to GameDetected listeners.
                        int GameIndex = m_XmlGameConfig.GameIndexGet("exe", m_GameRunningExeName);
                        int MajorId = m_XmlGameConfig.MajorIdList[GameIndex];
                        int MinorId = m_XmlGameConfig.MinorIdList[GameIndex];
                        GameDetected(MajorId, MinorId);
                        // Skip re-starting the extractor if a retry is in flight.
                        if (ShouldSignalExtractStart(
                            m_XmlGameConfig.IsSupportedList.Count > GameIndex ? m_XmlGameConfig.IsSupportedList[GameIndex] : false,
                            m_IsExtractRetryScheduled))
                        {
                            m_ExtractStartDLL.Set(); // DELAY
                        }
                        LogHelper.LogHelper.LOGGER.Trace(LogHelper.LogHelper.LOG_LEVEL.INFO, "==========================Game Detected==========================");
                        LogHelper.LogHelper.LOGGER.Trace(LogHelper.LogHelper.LOG_LEVEL.INFO, m_XmlGameConfig.TitleList[GameIndex] + "[" + m_GameRunningExeName + "]");
                        LogHelper.LogHelper.LOGGER.Trace(LogHelper.LogHelper.LOG_LEVEL.INFO, "=================================================================");
                    }

                    PCUiUserControlListboxGames.Instance.IsGameDetected = true; // Visual Status

                    // Once a start has been handled, the native detector is switched to watch this
                    // exe for a stop.
                    GteDllGameStopDetectStart(m_GameRunningExeName, m_CallbackGameStopDetected);
                }
                else if (2 == EventIndex) // GAME STOP
                {
                    // Clears the UI telemetry status, stops a running extractor, notifies
                    // listeners, restores hardware support to enabled and resets failure
                    // diagnostics. It then resumes launch detection with the full exe list.
                    PCViewModelSaveLoad.CarSelected = string.Empty;
                    PCUiUserControlTabMainMenu.Instance.IconTelemetryWarningVisibility = false;
                    PCUiUserControlTabMainMenu.Instance.TelemetryWarningVisibility = false;
                    PCUiUserControlTabMainMenu.Instance.TelemtryDataSendInterval = "---";
                    if (m_IsInitialized) { GteDllExtractStop(); }
                    m_IsInitialized = false;
                    GameRemoved(0, 0);
                    m_IsGameRunning = false;
                    PrivateResetExtractStartDiagnostics();
                    GameControlMain.ActiveGameHardWareSupportEnabled = true;
                    PCUiUserControlListboxGames.Instance.IsGameDetected = false; // Visual Status
                    GteDllGameLaunchDetectStart([.. m_GameExeNameList], m_GameExeNameList.Count, m_CallbackGameLaunchDetected);
                }
                else if (3 == EventIndex) // RESET GAME DETECTION
                {
                    PrivateResetGameDetection();
                }
                else if (4 == EventIndex) // DELAYED GTM START
                {
                    // Cleared before the attempt, so a retry queued below is the only one pending.
                    m_IsExtractRetryScheduled = false;
                    if (PrivateIsGEITRunning(m_GameRunningExeName) == true)
                    {
                        // GEIT uses fixed major id 99 and minor id 0 instead of values from the
                        // config.
                        m_IsInitialized = GteDllExtractStart(99, 0, m_CallbackTelemetryExtracted); // 99|X=GEIT
                    }
                    else
                    {
                        int GameIndex = m_XmlGameConfig.GameIndexGet("exe", m_GameRunningExeName);
                        // For an exe with no config row, or an empty config, the event is set
                        // again after a pause while a game runs, so this branch runs again.
                        if ((0 > GameIndex) || (0 == m_XmlGameConfig.MajorIdList.Count))
                        {
                            LogHelper.LogHelper.LOGGER.Trace(LogHelper.LogHelper.LOG_LEVEL.ERROR, "PCThreadGameTelemetry::Run failed! 0 > GameIndex || 0 == XmlGameConfig.MajorIdList.Count");
                            if (m_IsGameRunning)
                            {
                                m_IsExtractRetryScheduled = true;
                                Thread.Sleep(TelemetryDumpIntervalMillis);
                                m_ExtractStartDLL.Set();
                            }
                            continue;
                        }
                        int MajorId = m_XmlGameConfig.MajorIdList[GameIndex];
                        int MinorId = m_XmlGameConfig.MinorIdList[GameIndex];
                        LogHelper.LogHelper.LOGGER.Trace(LogHelper.LogHelper.LOG_LEVEL.THREAD_GAME_TELEMETRY, "PCThreadGameTelemetry::Run | MajorId: " + MajorId + " MinorId: " + MinorId);
                        // Runs only when the extractor is not running, so extra signals after a
                        // successful start do nothing.
                        if (!m_IsInitialized)
                        {
                            m_IsInitialized = PrivateExtractStartDll(MajorId, MinorId);
                            if (!m_IsInitialized)
                            {
                                // Retries only while a game runs. PrivateExtractStartDll also
                                // returns false once the game stops, which ends the cycle. The
                                // sleep blocks the worker, so other events wait for up to 1000 ms.
                                // For example, a first failure at t=0 gives retries about every
                                // second, quiet traces until 30 s, then one error.
                                if (m_IsGameRunning)
                                {
                                    // Some game builds only expose the shared-memory file map
                                    // a moment after game launch. Retry instead of disabling
                                    // telemetry for the whole session.
                                    m_IsExtractRetryScheduled = true;
                                    Thread.Sleep(TelemetryDumpIntervalMillis);
                                    m_ExtractStartDLL.Set();
                                }
                            }
                        }
                    }
                }
                else if (5 == EventIndex) // TELEMETRY READY
                {

                    try
                    {
                        lock (m_Lock)
                        {
                            object? JsonDataDecoded = null;
                            string JSONDataEncoded = m_JSONDataEncoded;
                            // On a parse failure, continue leaves the lock and drops this frame,
                            // so the store keeps the previous frame.
                            if (!string.IsNullOrWhiteSpace(JSONDataEncoded))
                            {
                                try
                                {
                                    JsonDataDecoded = System.Text.Json.JsonSerializer.Deserialize<JsonElement>(JSONDataEncoded);
                                }
                                catch (Exception)
                                {
                                    continue;
                                }
                            }
                            // A null, empty or whitespace payload counts as no data: the warning
                            // is shown and GameTelemetryStopped is raised.
                            if (!string.IsNullOrWhiteSpace(JSONDataEncoded))
                            {
                                m_TelemetryDataJsonShared.DataEncoded = JSONDataEncoded;
                                m_TelemetryDataJsonShared.DataDecoded = JsonDataDecoded;
                                // The warning is cleared only when it is shown, so a steady stream
                                // does not cause repeated property writes.
                                if (PCUiUserControlTabMainMenu.Instance.IconTelemetryWarningVisibility)
                                {
                                    PCUiUserControlTabMainMenu.Instance.IconTelemetryWarningVisibility = false;
                                    PCUiUserControlTabMainMenu.Instance.TelemetryWarningVisibility = false;
                                }
                                PCUiUserControlTabMainMenu.Instance.TelemtryDataSendInterval = m_ProcessInterval + " ms";
                                GTData Data = m_TelemetryDataJsonShared.GetGameTelemetryData();
                                // Pairs the current frame with the previous one, then advances
                                // Previos so the next frame compares with this one.
                                GTDataInfo DataInfo = new(Data, Previos);
                                Previos = Data;
                                // These delegates are called on the worker thread without a null
                                // check, so they must be assigned before telemetry arrives. The
                                // same holds for GameDetected, GameRemoved and GameGeitDetected.
                                GameTelemetry2Ready(DataInfo);
                                GameTelemetryReady();

                                // Gear, mobile feed and telemetry-data listeners run on the thread
                                // pool so the worker is not blocked. The lambda captures this
                                // frame's Data and DataInfo. TelemetryDataChangeEvent fires only
                                // when TelemetryContext equals that exact string.
                                _ = Task.Run(() =>
                                {
                                    GameTelemetryGearChangeEvent?.Invoke(this, Data.iGear);
                                    (ITMMobileModel ITMMobileData, TelemetryData TelemetryData) = FeatureControllerITMMobile.PopulateTelemetryFeed(DataInfo);
                                    ITMMobileChangeEvent?.Invoke(this, ITMMobileData);
                                    if (LogHelper.LogHelper.TelemetryContext == "TelemetryContext")
                                    {
                                        TelemetryDataChangeEvent?.Invoke(this, TelemetryData);
                                    }
                                });
                            }
                            else
                            {
                                // The warning is set once per outage, but GameTelemetryStopped is
                                // raised for every empty frame.
                                if (PCUiUserControlTabMainMenu.Instance.IconTelemetryWarningVisibility == false)
                                {
                                    PCUiUserControlTabMainMenu.Instance.IconTelemetryWarningVisibility = true;
                                    PCUiUserControlTabMainMenu.Instance.TelemetryWarningVisibility = true;
                                    PCUiUserControlTabMainMenu.Instance.TelemtryDataSendInterval = "---";
                                }
                                GameTelemetryStopped();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        LogHelper.LogHelper.LOGGER.Trace(LogHelper.LogHelper.LOG_LEVEL.THREAD_GAME_TELEMETRY, "PCThreadGameTelemetry::Run | Json.Decode() Failed!" + e.Message);
                        LogHelper.LogHelper.LOGGER.Trace(LogHelper.LogHelper.LOG_LEVEL.ERROR, "PCThreadGameTelemetry::Run | Json.Decode() Failed!" + e.Message);
                    }
                }
            }
        }
        /// <summary>
        /// Walks the JSON tokens and stores each scalar under the most recent property name, so
        /// nesting is flattened and a repeated name keeps its last value. Integers that fit a long
        /// are stored as long, other numbers as double. For example, {"a":1,"b":2.5,"c":{"a":true}}
        /// yields a=true and b=2.5.
        /// </summary>
        private Dictionary<string, object> ParseJsonToDictionary(string json)
        {
            var dictionary = new Dictionary<string, object>();
            var reader = new Utf8JsonReader(System.Text.Encoding.UTF8.GetBytes(json));

            string? currentKey = null;
            while (reader.Read())
            {
                switch (reader.TokenType)
                {
                    case JsonTokenType.PropertyName:
                        currentKey = reader.GetString();
                        break;
                    case JsonTokenType.String:
                        dictionary[currentKey!] = reader.GetString()!;
                        break;
                    case JsonTokenType.Number:
                        if (reader.TryGetInt64(out long longVal))
                        {
                            dictionary[currentKey!] = longVal;
                        }
                        else if (reader.TryGetDouble(out double doubleVal))
                        {
                            dictionary[currentKey!] = doubleVal;
                        }
                        break;
                    case JsonTokenType.True:
                    case JsonTokenType.False:
                        dictionary[currentKey!] = reader.GetBoolean();
                        break;
                    case JsonTokenType.Null:
                        dictionary[currentKey!] = null!;
                        break;
                }
            }

            return dictionary;
        }
        /// <summary>
        /// Marks exit as requested and wakes Run, whose exit branch tears down the native side.
        /// </summary>
        public void RequestExit(bool CleanUp = false)
        {
            m_IsExitRequested = true;
            m_EventExit.Set();
        }
        // Delegates
        public void LaunchViaExeClicked()
        {
            m_EventResetGameDetection.Set();
        }
        // private methods
        private bool PrivateExtractStartDll(int MajorId, int MinorId)
        {
            if (!m_IsGameRunning) { return false; }
            PCUiUserControlTabMainMenu.Instance.IconTelemetryWarningVisibility = true;
            PCUiUserControlTabMainMenu.Instance.TelemetryWarningVisibility = true;
            bool Success = GteDllExtractStart(MajorId, MinorId, m_CallbackTelemetryExtracted);
            if (false == Success)
            {
                PrivateTraceExtractStartFailure(MajorId, MinorId);
                GteDllExtractStop();
                return false;
            }
            PrivateResetExtractStartDiagnostics();
            LogHelper.LogHelper.LOGGER.Trace(LogHelper.LogHelper.LOG_LEVEL.THREAD_GAME_TELEMETRY, "PCThreadGameTelemetry::PrivateInitializeDll | GteDllInitialize Success!");
            return true;
        }
        /// <summary>
        /// The first failure time is recorded once, and elapsed time is measured from it. For
        /// example, a failure at 12 s is traced as waiting, one at 31 s logs a single error saying
        /// "after 31 s", and later failures log nothing.
        /// </summary>
        private void PrivateTraceExtractStartFailure(int MajorId, int MinorId)
        {
            if (DateTime.MinValue == m_ExtractStartFirstFailureUtc)
            {
                m_ExtractStartFirstFailureUtc = DateTime.UtcNow;
            }
            double FailureElapsedMillis = (DateTime.UtcNow - m_ExtractStartFirstFailureUtc).TotalMilliseconds;
            string Message = "PCThreadGameTelemetry::PrivateInitializeDll | GteDllInitialize Failed! MajorId: " + MajorId + " MinorId: " + MinorId;
            if (FailureElapsedMillis < ExtractStartGraceMillis)
            {
                LogHelper.LogHelper.LOGGER.Trace(LogHelper.LogHelper.LOG_LEVEL.THREAD_GAME_TELEMETRY, Message + " (waiting for the game to create its file map)");
                return;
            }
            if (!m_ExtractStartErrorLogged)
            {
                m_ExtractStartErrorLogged = true;
                LogHelper.LogHelper.LOGGER.Trace(LogHelper.LogHelper.LOG_LEVEL.ERROR, Message + " - still failing after " + ((int)(FailureElapsedMillis / 1_000)) + " s, retrying quietly from here");
            }
        }
        /// <summary>
        /// Called on game start, game stop and a successful start, so each session gets a fresh 30
        /// s window and one possible error line.
        /// </summary>
        private void PrivateResetExtractStartDiagnostics()
        {
            m_ExtractStartFirstFailureUtc = DateTime.MinValue;
            m_ExtractStartErrorLogged = false;
        }
        // Delegates
        private void PrivateDelegateGameLaunchDetected(nint gameExeName)
        {
            string? GameExeName = Marshal.PtrToStringUni(gameExeName);
            if (GameExeName == null)
            {
                return;
            }
            m_GameRunningExeName = GameExeName;
            m_IsGameRunning = true;
            if (m_GameRunningExeName != string.Empty && PCUiUserControlListboxGames.Instance.AvailableGameList.Where(x => x.ExePathList.Contains(m_GameRunningExeName)).Count() > 0)
            {
                GameControlMain.ActiveGameHardWareSupportEnabled = PCUiUserControlListboxGames.Instance.AvailableGameList.Where(x => x.ExePathList.Contains(m_GameRunningExeName)).FirstOrDefault().EnableTelemetry;
            }
            GameDetectionEvent?.Invoke(this, m_IsGameRunning);
            var activeGame = PCUiUserControlListboxGames.Instance.AvailableGameList.FirstOrDefault(x => x.ExePathList.Exists((string y) => { return y.ToString() == GameExeName; }));
            if (activeGame != null)
            {
                var ActiveGame = PCUiUserControlTabSaveLoad.Instance.GameList.FirstOrDefault(x => x.GameListItemTitle == activeGame.Name);
                if (ActiveGame != null)
                {
                    PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem = ActiveGame;
                }
            }
            if (PrivateIsGEITRunning(GameExeName) == true)
            {
                m_EventGameLaunchDetected.Set();
                return;
            }
            if (PCUiUserControlTabMainMenu.Instance.GameBannerSet(m_GameRunningExeName) == true)
            {
                m_EventGameLaunchDetected.Set();
            }
        }
        /// <summary>
        /// The pointer argument is not read. The Save/Load selection is cleared only when its title
        /// equals the running exe name.
        /// </summary>
        private void PrivateDelegateGameStopDetected(nint GameExeName)
        {
            PCUiUserControlTabMainMenu.Instance.GameBannerSet("");
            m_IsGameRunning = false;
            GameControlMain.ActiveGameHardWareSupportEnabled = true;
            if (PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem?.GameListItemTitle == m_GameRunningExeName)
            {
                PCUiUserControlTabSaveLoad.Instance.GameListSelectedItem = null;
            }
            m_EventGameStopDetected.Set();
        }
        /// <summary>
        /// Stores the interval and payload, wakes Run, then traces the payload, throttled.
        /// </summary>
        private void PrivateDelegateTelemetryExtracted(nint JSONDataEncoded, int ProcessInterval)
        {
            m_ProcessInterval = ProcessInterval;
            m_JSONDataEncoded = Marshal.PtrToStringUni(JSONDataEncoded);
            m_EventTelemetryReady.Set();
            PrivateTraceTelemetryPayload();
        }
        /// <summary>
        /// Dumps at most once per 1000 ms. Frames at 0, 400 and 1100 ms give dumps at 0 and 1100.
        /// The first frame always dumps because the last dump time starts at MinValue.
        /// </summary>
        private void PrivateTraceTelemetryPayload()
        {
            DateTime Now = DateTime.UtcNow;
            if ((Now - m_LastTelemetryDumpUtc).TotalMilliseconds < TelemetryDumpIntervalMillis) { return; }
            m_LastTelemetryDumpUtc = Now;
            LogHelper.LogHelper.LOGGER.Trace(LogHelper.LogHelper.LOG_LEVEL.THREAD_GAME_TELEMETRY_DATA, "======================== GAME TELEMETRY =========================");
            LogHelper.LogHelper.LOGGER.Trace(LogHelper.LogHelper.LOG_LEVEL.THREAD_GAME_TELEMETRY_DATA, "m_ProcessInterval " + m_ProcessInterval.ToString());
            LogHelper.LogHelper.LOGGER.Trace(LogHelper.LogHelper.LOG_LEVEL.THREAD_GAME_TELEMETRY_DATA, "m_JSONDataEncoded " + m_JSONDataEncoded);
            LogHelper.LogHelper.LOGGER.Trace(LogHelper.LogHelper.LOG_LEVEL.THREAD_GAME_TELEMETRY_DATA, "=================================================================");
        }
        /// <summary>
        /// Stops the native detector, reloads the config, rebuilds the exe list and restarts the
        /// native detector in the mode that fits the current state: stop detection if a game runs,
        /// launch detection otherwise. Exceptions are only logged.
        /// </summary>
        public void PrivateResetGameDetection()
        {
            try
            {
                // Load all supported game exe name
                GteDllGameDetectorExit();
                m_XmlGameConfig.Initialize();
                m_GameExeNameList.Clear();
                for (int i = 0; i < m_XmlGameConfig.Count; i++)
                {
                    foreach (string GameExeName in m_XmlGameConfig.ExeNameListList[i])
                    {
                        m_GameExeNameList.Add(GameExeName);
                    }
                }
                m_GameExeNameList.Add("GEIT.exe");
                if (m_IsGameRunning == true)
                {
                    GteDllGameStopDetectStart(m_GameRunningExeName, m_CallbackGameStopDetected);
                }
                else
                {
                    GteDllGameLaunchDetectStart([.. m_GameExeNameList], m_GameExeNameList.Count, m_CallbackGameLaunchDetected);
                }
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Instance.LogAsync("PrivateResetGameDetection ERROR" + e.Message.ToString(), false);
            }
        }
        /// <summary>
        /// Exact, case-sensitive comparison with "GEIT.exe".
        /// </summary>
        private bool PrivateIsGEITRunning(string GameExeName)
        {
            if (("GEIT.exe" == GameExeName))
            {
                return true;
            }
            return false;
        }
        #region delegates

        // Callback delegate
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public delegate void CallbackGameDetectorStringParam(IntPtr TelemetryData);

        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public delegate void CallbackGameTelemetryStringParam(IntPtr TelemetryData, int ProcessInterval);

        public delegate void DelegateGameAvailability(int MajorId, int MinorId);

        public delegate void DelegateGameTelemetry();

        public delegate void DelegateGameTelemetry2(GTDataInfo pCGameTelemetry);
        #endregion delegates
    }
}

#pragma warning restore IDE0130 // Namespace does not match folder structure
