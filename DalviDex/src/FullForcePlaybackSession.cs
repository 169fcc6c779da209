/*
 * Streams an in-memory sample array to a native force-feedback interface on its own background
 * worker, repeating the whole array until it is cancelled. The worker sends chunks of 100 ms of
 * audio, and before each next chunk it polls the native buffered count until it falls far enough.
 * A cancellation token is shared between the worker and StopAndWait, and the native stop runs
 * exactly once, from whichever side gets there first. The native operations are supplied as
 * delegates, so the session itself holds only the pointer and the timing logic.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace DalviDex
{
    internal sealed class FullForcePlaybackSession
    {
        private readonly IntPtr m_Interface;
        private readonly int m_SampleRate;
        private readonly float[] m_Samples;
        private readonly TimeSpan m_BufferDrainTimeout;
        private readonly Action<IntPtr, int> m_SetSampleBufferSize;
        private readonly Action<IntPtr, int, int, float[]> m_PlaySamples;
        private readonly Func<IntPtr, int> m_GetBufferedSampleCount;
        private readonly Action<IntPtr, bool> m_StopNativePlayback;
        private readonly Action<string> m_LogError;
        private readonly Thread m_Worker;
        private readonly CancellationTokenSource m_Cancellation = new CancellationTokenSource();
        /// <summary>
        /// Set only in the worker's finally block, after the native stop, so IsCompleted becomes
        /// true only once the native playback has been told to stop.
        /// </summary>
        private readonly ManualResetEventSlim m_Finished = new ManualResetEventSlim(false);
        /// <summary>
        /// Holds 0 until the first StopNativeOnce call swaps it to 1 atomically.
        /// </summary>
        private int m_NativeStopRequested;

        internal FullForcePlaybackSession(
            IntPtr fullForceInterface,
            int sampleRate,
            float[] samples,
            TimeSpan bufferDrainTimeout,
            Action<IntPtr, int> setSampleBufferSize,
            Action<IntPtr, int, int, float[]> playSamples,
            Func<IntPtr, int> getBufferedSampleCount,
            Action<IntPtr, bool> stopNativePlayback,
            Action<string> logError)
        {
            if (fullForceInterface == IntPtr.Zero)
            {
                throw new ArgumentException("A FullForce interface is required.", nameof(fullForceInterface));
            }
            if (sampleRate <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(sampleRate));
            }
            if (samples == null || samples.Length == 0)
            {
                throw new ArgumentException("FullForce playback requires audio samples.", nameof(samples));
            }
            if (bufferDrainTimeout <= TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(nameof(bufferDrainTimeout));
            }

            m_Interface = fullForceInterface;
            m_SampleRate = sampleRate;
            m_Samples = samples;
            m_BufferDrainTimeout = bufferDrainTimeout;
            m_SetSampleBufferSize = setSampleBufferSize ?? throw new ArgumentNullException(nameof(setSampleBufferSize));
            m_PlaySamples = playSamples ?? throw new ArgumentNullException(nameof(playSamples));
            m_GetBufferedSampleCount = getBufferedSampleCount ?? throw new ArgumentNullException(nameof(getBufferedSampleCount));
            m_StopNativePlayback = stopNativePlayback ?? throw new ArgumentNullException(nameof(stopNativePlayback));
            m_LogError = logError ?? throw new ArgumentNullException(nameof(logError));
            // A background thread, so a session that has not stopped does not keep the process
            // alive.
            m_Worker = new Thread(Play)
            {
                IsBackground = true,
                Name = "Jalnerio FullForce playback"
            };
        }

        internal bool IsCompleted => m_Finished.IsSet;

        internal void Start()
        {
            m_Worker.Start();
        }

        /// <summary>
        /// Cancels the worker, then issues the native stop from the calling thread without waiting
        /// for the worker to notice. It then joins the worker. A negative timeout other than
        /// infinite throws. Called from the worker itself, it returns false instead of deadlocking.
        /// </summary>
        internal bool StopAndWait(TimeSpan timeout)
        {
            if (timeout < TimeSpan.Zero && timeout != Timeout.InfiniteTimeSpan)
            {
                throw new ArgumentOutOfRangeException(nameof(timeout));
            }

            m_Cancellation.Cancel();
            StopNativeOnce();
            if (ReferenceEquals(Thread.CurrentThread, m_Worker))
            {
                // Never allow the worker to wait for itself.
                return false;
            }
            return m_Worker.Join(timeout);
        }

        private void Play()
        {
            try
            {
                // One chunk holds 100 ms of samples, e.g. 48000 Hz gives 4800. Rates below 10 give
                // 0 and throw, which is then logged by the catch.
                int bufferSampleCount = m_SampleRate * 100 / 1000;
                if (bufferSampleCount <= 0)
                {
                    throw new InvalidOperationException($"The FullForce sample rate '{m_SampleRate}' is too low.");
                }

                while (!m_Cancellation.IsCancellationRequested)
                {
                    m_SetSampleBufferSize(m_Interface, 10);
                    // Only full chunks are sent here; the loop condition stops before a partial
                    // chunk, which is handled after the loop.
                    for (int offset = 0; offset + bufferSampleCount <= m_Samples.Length && !m_Cancellation.IsCancellationRequested; offset += bufferSampleCount)
                    {
                        float[] sampleBuffer = new ArraySegment<float>(m_Samples, offset, bufferSampleCount).ToArray();
                        if (m_Cancellation.IsCancellationRequested)
                        {
                            break;
                        }
                        m_PlaySamples(m_Interface, sampleBuffer.Length, m_SampleRate, sampleBuffer);
                        // Waits until at most half a chunk, e.g. 2400 samples, is still buffered.
                        // A false result means cancellation or a drain timeout, and the worker
                        // then ends through the finally.
                        if (!WaitForBufferAtMost(bufferSampleCount / 2))
                        {
                            return;
                        }
                    }

                    if (m_Cancellation.IsCancellationRequested)
                    {
                        break;
                    }
                    // The leftover tail, e.g. 10000 samples with 4800-sample chunks gives two full
                    // chunks and a 400-sample tail from offset 9600.
                    int remainingSampleCount = m_Samples.Length % bufferSampleCount;
                    if (remainingSampleCount > 0)
                    {
                        // The tail is sent with a buffer size of 1 and is drained fully (a limit
                        // of 0) before the outer loop starts the array again.
                        m_SetSampleBufferSize(m_Interface, 1);
                        float[] sampleBuffer = new ArraySegment<float>(
                            m_Samples,
                            m_Samples.Length - remainingSampleCount,
                            remainingSampleCount).ToArray();
                        if (m_Cancellation.IsCancellationRequested)
                        {
                            break;
                        }
                        m_PlaySamples(m_Interface, sampleBuffer.Length, m_SampleRate, sampleBuffer);
                        if (!WaitForBufferAtMost(0))
                        {
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged rather than rethrown, so the thread ends quietly and the
                // finally still runs.
                m_LogError($"FSUtilCplFFBTests::PrivatePlayRecordedFullForce failed: {ex}");
            }
            finally
            {
                StopNativeOnce();
                m_Finished.Set();
            }
        }

        /// <summary>
        /// Polls the native count about every millisecond. The timeout applies to each call
        /// separately. On timeout it cancels the whole session, so every loop in Play exits.
        /// </summary>
        private bool WaitForBufferAtMost(int maximumBufferedSamples)
        {
            Stopwatch wait = Stopwatch.StartNew();
            while (!m_Cancellation.IsCancellationRequested)
            {
                if (m_GetBufferedSampleCount(m_Interface) <= maximumBufferedSamples)
                {
                    return true;
                }
                if (wait.Elapsed >= m_BufferDrainTimeout)
                {
                    m_LogError($"FSUtilCplFFBTests::PrivatePlayRecordedFullForce timed out after {m_BufferDrainTimeout.TotalMilliseconds:0} ms waiting for the native sample buffer to drain.");
                    m_Cancellation.Cancel();
                    return false;
                }
                // WaitOne returns true as soon as cancellation is signalled, so a stop ends the
                // wait without the remaining 1 ms delay.
                if (m_Cancellation.Token.WaitHandle.WaitOne(1))
                {
                    return false;
                }
            }
            return false;
        }

        private void StopNativeOnce()
        {
            if (Interlocked.Exchange(ref m_NativeStopRequested, 1) != 0)
            {
                return;
            }
            // A failing native stop is only logged, so the worker's finally still sets m_Finished
            // and a waiting StopAndWait can complete.
            try
            {
                m_StopNativePlayback(m_Interface, true);
            }
            catch (Exception ex)
            {
                m_LogError("FSUtilCplFFBTests::FSFfSamplePlayStop failed: " + ex);
            }
        }
    }
}
