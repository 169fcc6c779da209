/*
 * Plays recorded effects on a wheel in two ways, through static state shared by every caller. In
 * the first, a text file is parsed into timed 64-byte HID reports, and a dedicated thread replays
 * the list in a loop until StopPlayForceFeedback raises a flag. In the second, decoded audio
 * samples are handed to a FullForcePlaybackSession, and only one session may be active at a time.
 * Both the parsed commands and the audio are cached per file name for the life of the process.
 * Stopping the audio playback waits for the session's worker, up to a timeout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;
using LogHelper;

namespace DalviDex
{
    /// <summary>
    /// All members used by callers are static, so the playback state and caches are shared across
    /// the process regardless of instances.
    /// </summary>
    public sealed class FSUtilCplFFBTests
    {
        // Effect loaders are cached for process lifetime.
        private static readonly object m_EffectCacheLock = new object();
        /// <summary>
        /// Keyed by file name, and holds the same list instance that PrivateFFBCommandsGet returns,
        /// so callers copy it rather than modifying it.
        /// </summary>
        private static readonly Dictionary<string, List<RECORD_WHEEL_FFB>> m_FFBCmdCache = new Dictionary<string, List<RECORD_WHEEL_FFB>>();
        /// <summary>
        /// Only successful loads are stored; a file that decodes to no samples is never cached and
        /// is read again on the next request.
        /// </summary>
        private static readonly Dictionary<string, CachedAudio> m_AudioCache = new Dictionary<string, CachedAudio>();

        private sealed class CachedAudio
        {
            public int SampleRate;
            public int DurationMs;
            public float[] Samples;
        }


        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct RECORD_WHEEL_FFB
        {
            /// <summary>
            /// Absolute time from the start of the recording in milliseconds, not a gap; the player
            /// derives gaps by subtracting consecutive values.
            /// </summary>
            public UInt32 TimeInterval;
            public FW_HID_COMMAND Report;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct FW_HID_COMMAND
        {
            /// <summary>
            /// Sized at 64 bytes for marshalling, and every report built here allocates exactly 64
            /// bytes to match.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public Byte[] Value;
        }

        // FFBplay functions

        static List<RECORD_WHEEL_FFB> m_ListFFBCmds = new List<RECORD_WHEEL_FFB>();
        /// <summary>
        /// Set by StartRecordedForceFeedback and by the player thread when it begins, and cleared
        /// only after it has sent its final report.
        /// </summary>
        static bool m_IsForceFeedbackPlaying = false;
        /// <summary>
        /// Polled by the player between records; the player itself resets it to false on exit, so
        /// each stop request applies to one run.
        /// </summary>
        static bool m_fStopPlayForceFeedback = false;
        /// <summary>
        /// Guards m_FullForcePlayback, so the check-and-start and the stop-and-clear sequences
        /// cannot interleave.
        /// </summary>
        private static readonly object m_FullForceSync = new object();
        private static readonly TimeSpan m_FullForceBufferDrainTimeout = TimeSpan.FromSeconds(2);
        /// <summary>
        /// May still point to a finished session; IsCompleted, not null, is what marks playback as
        /// inactive.
        /// </summary>
        private static FullForcePlaybackSession m_FullForcePlayback;
        internal static readonly TimeSpan FullForceWorkerStopTimeout = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Both calls act only on static state, so finalizing any instance stops whatever playback
        /// is running.
        /// </summary>
        ~FSUtilCplFFBTests()
        {
            StopPlayForceFeedback();
            StopPlayFullForce();
        }

        public static bool IsFullForcePlaying()
        {
            lock (m_FullForceSync)
            {
                return m_FullForcePlayback != null && !m_FullForcePlayback.IsCompleted;
            }
        }

        public static bool IsForceFeedbackPlaying()
        {
            return m_IsForceFeedbackPlaying;
        }

        /// <summary>
        /// Only raises the flag and returns at once, without waiting. When nothing is playing it
        /// does nothing, so a later start is not cancelled in advance.
        /// </summary>
        public static void StopPlayForceFeedback()
        {
            if (m_IsForceFeedbackPlaying == true)
            {
                m_fStopPlayForceFeedback = true;
            }
        }

        public static void StopPlayFullForce()
        {
            StopPlayFullForceAndWait(FullForceWorkerStopTimeout);
        }

        /// <summary>
        /// Returns true when there is no session or its worker ends within the timeout. The join
        /// happens while the lock is held, so starting and status checks block for up to the
        /// timeout. A timed-out session is left in place, so IsFullForcePlaying keeps reporting it.
        /// </summary>
        internal static bool StopPlayFullForceAndWait(TimeSpan timeout)
        {
            FullForcePlaybackSession session;
            bool stopped;
            lock (m_FullForceSync)
            {
                session = m_FullForcePlayback;
                if (session == null)
                {
                    return true;
                }

                stopped = session.StopAndWait(timeout);
                if (stopped && ReferenceEquals(m_FullForcePlayback, session))
                {
                    m_FullForcePlayback = null;
                }
            }

            if (!stopped)
            {
                LogHelper.LogHelper.Instance.LogAsync($"FSUtilCplFFBTests::StopPlayFullForce timed out after {timeout.TotalMilliseconds:0} ms; the native FullForce interface must not be destroyed while its worker is still running.", true);
            }
            return stopped;
        }

        /// <summary>
        /// Returns true once the thread is started, not when playback finishes. A still-running
        /// player holds the list lock for its whole loop, so this call blocks at the lock until
        /// that player stops.
        /// </summary>
        public static bool StartRecordedForceFeedback(IntPtr pInterfaceCmdWheel, string sFileName)
        {
            if (IntPtr.Zero == pInterfaceCmdWheel)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCplFFBTests::StartRecordedForceFeedback failed! IntPtr.Zero == pInterfaceCmdWheel", false);
                return false;
            }

            try
            {
                // Parse errors from a malformed file are thrown here and turned into a false
                // return by the catch below.
                List<RECORD_WHEEL_FFB> newCmds = PrivateFFBCommandsGet(sFileName);
                lock (m_ListFFBCmds)
                {
                    m_ListFFBCmds.Clear();
                    m_ListFFBCmds.AddRange(newCmds);
                    m_IsForceFeedbackPlaying = true;
                }

                // The thread is created with default settings, so it is a foreground thread.
                Thread oThread = new Thread(() =>
                {
                    PrivatePlayRecordedForceFeedback(pInterfaceCmdWheel);
                });

                oThread.Start();
            }

            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCplFFBTests::StartRecordedForceFeedback exception occured! " + ex.GetType().Name +
                ": " + ex.Message, true);
                return false;
            }
            return true;
        }

        static private List<RECORD_WHEEL_FFB> PrivateFFBCommandsGet(string sFileName)
        {
            lock (m_EffectCacheLock)
            {
                List<RECORD_WHEEL_FFB> cached;
                if (m_FFBCmdCache.TryGetValue(sFileName, out cached))
                {
                    return cached;
                }

                List<RECORD_WHEEL_FFB> cmds = new List<RECORD_WHEEL_FFB>();
                // Files are resolved in an Effects folder next to the executing assembly.
                using (StreamReader sr = new StreamReader(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Effects\" + sFileName))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        RECORD_WHEEL_FFB dataInit = new RECORD_WHEEL_FFB();
                        // Each line is space-separated: field 0 is the timestamp and fields 1 to 8
                        // are hex bytes; bytes 8 to 63 stay zero. A line with fewer fields throws,
                        // and then nothing is cached for the file.
                        String[] splitArray = line.Split(' ');
                        String[] splitTime = splitArray[0].Split('.');
                        dataInit.TimeInterval = 0;
                        // The timestamp is minutes.seconds.milliseconds, e.g. "1.02.500" gives
                        // 60000 + 2000 + 500 = 62500 ms.
                        dataInit.TimeInterval += Convert.ToUInt32(splitTime[0]) * 60 * 1000;
                        dataInit.TimeInterval += Convert.ToUInt32(splitTime[1]) * 1000;
                        dataInit.TimeInterval += Convert.ToUInt32(splitTime[2]);

                        dataInit.Report = new FW_HID_COMMAND();
                        dataInit.Report.Value = new Byte[64];
                        // Parsed as hex with the invariant culture, e.g. "0B" becomes 11.
                        dataInit.Report.Value[0] = Byte.Parse((string)splitArray.GetValue(1)!, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                        dataInit.Report.Value[1] = Byte.Parse((string)splitArray.GetValue(2)!, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                        dataInit.Report.Value[2] = Byte.Parse((string)splitArray.GetValue(3)!, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                        dataInit.Report.Value[3] = Byte.Parse((string)splitArray.GetValue(4)!, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                        dataInit.Report.Value[4] = Byte.Parse((string)splitArray.GetValue(5)!, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                        dataInit.Report.Value[5] = Byte.Parse((string)splitArray.GetValue(6)!, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                        dataInit.Report.Value[6] = Byte.Parse((string)splitArray.GetValue(7)!, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                        dataInit.Report.Value[7] = Byte.Parse((string)splitArray.GetValue(8)!, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);

                        cmds.Add(dataInit);
                    }
                }

                m_FFBCmdCache[sFileName] = cmds;
                return cmds;
            }
        }

        // Returns decoded float samples at source sample rate. The cache is per-process.
        static private CachedAudio PrivateAudioGet(string sFileName, out string errorMsg)
        {
            // Returns null and caches nothing when the reader yields no samples; errorMsg then
            // carries whatever message the reader reported.
            errorMsg = null;
            lock (m_EffectCacheLock)
            {
                CachedAudio cached;
                if (m_AudioCache.TryGetValue(sFileName, out cached))
                {
                    return cached;
                }

                FSUtilAudioFile audio = new FSUtilAudioFile(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Effects\" + sFileName);
                float[] samples = null;
                audio.ReadAudioData(ref samples, out errorMsg);
                if (samples == null || samples.Length == 0)
                {
                    return null;
                }

                // Sample rate and duration come from the reader, so playback uses the file's own
                // rate without resampling here.
                cached = new CachedAudio
                {
                    SampleRate = audio.GetSampleRate(),
                    DurationMs = audio.GetDurationMs(),
                    Samples = samples
                };
                m_AudioCache[sFileName] = cached;
                return cached;
            }
        }

        /// <summary>
        /// A zero pointer returns before any flag is touched, so IsForceFeedbackPlaying never
        /// reports true for it.
        /// </summary>
        static private void PrivatePlayRecordedForceFeedback(IntPtr pInterfaceCmdWheel)
        {
            if (pInterfaceCmdWheel == IntPtr.Zero)
            {
                return;
            }

            m_IsForceFeedbackPlaying = true;
            RECORD_WHEEL_FFB buffer = new RECORD_WHEEL_FFB();

            // The lock is held for the whole replay, which keeps StartRecordedForceFeedback from
            // swapping the list mid-loop.
            lock (m_ListFFBCmds)
            {
                int prevTimeStamp = 0;
                int currentTimeStamp = 0;
                int delayTimeStamp = 0;

                while (m_fStopPlayForceFeedback == false)
                {
                    Stopwatch sw = new Stopwatch();
                    foreach (RECORD_WHEEL_FFB recordCmd in m_ListFFBCmds)
                    {
                        RECORD_WHEEL_FFB record = recordCmd;

                        if (m_fStopPlayForceFeedback == true)
                        {
                            break;
                        }

                        // The timestamps persist across passes. A wait happens only when the
                        // gap is positive. For example, with times 0, 200 and 500, the second
                        // record is sent about 200 ms after the first and the third about 300 ms
                        // later. On the next pass the gap back to 0 is negative, so no wait occurs.
                        prevTimeStamp = currentTimeStamp;
                        currentTimeStamp = (int)record.TimeInterval;
                        delayTimeStamp = currentTimeStamp - prevTimeStamp;

                        sw.Start();
                        if (delayTimeStamp > 0)
                        {
                            // A spin on the stopwatch that does not check the stop flag, so a stop
                            // takes effect only after the current gap has elapsed.
                            while (sw.ElapsedMilliseconds <= delayTimeStamp)
                            {
                                // wait through
                            }
                        }
                        sw.Stop();
                        sw.Reset();

                        // Send only commands 8, 11 and 12.
                        if (record.Report.Value[2] == 8 || record.Report.Value[2] == 11 || record.Report.Value[2] == 12)
                        {
                            PrivateSendHidCommand(pInterfaceCmdWheel, record.Report);
                        }
                    }
                }
                // Emptied after the stop, so each start must load a list again.
                m_ListFFBCmds.Clear();

            // Sent once after every run, whatever the list contained, before the flags are reset.
            buffer = new RECORD_WHEEL_FFB();
            buffer.Report = new FW_HID_COMMAND();
            buffer.Report.Value = new Byte[64];
            buffer.Report.Value[0] = 1;
            buffer.Report.Value[1] = 3;
            buffer.Report.Value[2] = 8;
            buffer.Report.Value[3] = 0;
            buffer.Report.Value[4] = 0;
            buffer.Report.Value[5] = 0;
            buffer.Report.Value[6] = 0;
            buffer.Report.Value[7] = 0;
            PrivateSendHidCommand(pInterfaceCmdWheel, buffer.Report);

            m_IsForceFeedbackPlaying = false;
            m_fStopPlayForceFeedback = false;
            }
        }

        //Utils, implementation

        static private void PrivateSendHidCommand(IntPtr pCmdWheel, FSUtilCplFFBTests.FW_HID_COMMAND buffer)
        {
            if (pCmdWheel == IntPtr.Zero)
            {
                return;
            }

            // The report is copied into unmanaged memory sized from the marshalled struct, and
            // that memory is freed after the send call returns.
            IntPtr hidCmdPtr = IntPtr.Zero;
            hidCmdPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(FSUtilCplFFBTests.FW_HID_COMMAND)));
            Marshal.StructureToPtr(buffer, hidCmdPtr, true);
            int ret = JalnerioSdkDll.JalnerioSdkLibAdapter.FSWheelHidCommandSend(pCmdWheel, hidCmdPtr);

            // A failure is only logged; the caller gets no result, and replay continues with the
            // next record.
            if (JalnerioSdkDll.JalnerioSdkLibAdapter.FS_ERROR.SUCCESS != ret)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCplFFBTests::FSWheelHidCommandSend failed!", false);
            }

            if (hidCmdPtr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(hidCmdPtr);
                hidCmdPtr = IntPtr.Zero;
            }
        }

        // FFBFull

        public static bool StartRecordedFullForce(IntPtr InterfaceCmdWheel, IntPtr InterfaceCmdWheelFullForce, string sFileName)
        {
            // Returns false for null handles or audio that fails to load. An exception thrown by
            // session.Start, however, propagates to the caller.
            if (IntPtr.Zero == InterfaceCmdWheel || IntPtr.Zero == InterfaceCmdWheelFullForce)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCplFFBTests::StartRecordedFullForce failed! IntPtr.Zero == InterfaceCmdWheel || InterfaceCmdWheelFullForce", false);
                return false;
            }

            CachedAudio audio;
            try
            {
                string errorMsg;
                audio = PrivateAudioGet(sFileName, out errorMsg);
                if (audio == null)
                {
                    LogHelper.LogHelper.Instance.LogAsync("FSUtilCplFFBTests::StartRecordedFullForce: no audio data - " + errorMsg, true);
                    return false;
                }
            }

            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCplFFBTests::StartRecordedFullForce exception occured! " + ex.GetType().Name +
                ": " + ex.Message, true);
                return false;
            }

            // The session is built outside the lock; its delegates forward to the SDK, and its
            // worker does not run until Start.
            FullForcePlaybackSession session = new FullForcePlaybackSession(
                InterfaceCmdWheelFullForce,
                audio.SampleRate,
                audio.Samples,
                m_FullForceBufferDrainTimeout,
                (handle, size) => JalnerioSdkDll.JalnerioSdkLibAdapter.FSFfSetSampleBufferSize(handle, size),
                (handle, count, rate, samples) => JalnerioSdkDll.JalnerioSdkLibAdapter.FSFfSamplePlayStart2(handle, count, rate, samples),
                (handle) => JalnerioSdkDll.JalnerioSdkLibAdapter.FSFfGetBufferedSampleCount(handle),
                (handle, uninitializeResampler) => JalnerioSdkDll.JalnerioSdkLibAdapter.FSFfSamplePlayStop(handle, uninitializeResampler),
                (message) => LogHelper.LogHelper.Instance.LogAsync(message, true));

            lock (m_FullForceSync)
            {
                // A finished session is silently replaced here, while a running one makes this
                // call fail without stopping it.
                if (m_FullForcePlayback != null && !m_FullForcePlayback.IsCompleted)
                {
                    LogHelper.LogHelper.Instance.LogAsync("FSUtilCplFFBTests::StartRecordedFullForce failed! FullForce playback is already active.", false);
                    return false;
                }

                m_FullForcePlayback = session;
                try
                {
                    session.Start();
                }
                catch
                {
                    // Clears the slot before rethrowing, so a failed start does not leave a
                    // session that would block later starts.
                    m_FullForcePlayback = null;
                    throw;
                }
            }

            return true;
        }
    }
}
