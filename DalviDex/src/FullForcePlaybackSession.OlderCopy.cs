/*
 * Loops a float sample array through a native force-feedback interface on a background thread
 * until it is stopped or fails. The class only sequences the delegates it is given. Start launches
 * Play, which sends 100 ms packets and waits for the native buffered count to drop before sending
 * the next one, then sends any leftover tail. StopAndWait and Play's finally block share the
 * cancellation source and an interlocked flag, so the native stop call runs at most once whichever
 * side ends first. IsCompleted becomes true only after the worker's finally block has run.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace DalviDex
{
    internal sealed class FullForcePlaybackSession
    {
        /// <summary>
        /// Cancelled by StopAndWait, and also by WaitForBufferAtMost when a drain times out, so
        /// both paths stop the packet loop the same way.
        /// </summary>
        private readonly CancellationTokenSource m_Cancellation = new CancellationTokenSource();
        /// <summary>
        /// Set only in Play's finally block, after the native stop attempt, so IsCompleted never
        /// reports completion before that stop has been tried.
        /// </summary>
        private readonly ManualResetEventSlim m_Finished = new ManualResetEventSlim(false);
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
        /// <summary>
        /// Holds 0 until the first StopNativeOnce call; Interlocked.Exchange turns it into a
        /// one-shot guard between the caller thread and the worker thread.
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

            if (samples == null
                || samples.Length == 0)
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
            // The worker is created here but runs only after Start; as a background thread it does
            // not keep the process alive.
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
        /// Returns true only when the worker ends within the timeout; a negative timeout other than
        /// Timeout.InfiniteTimeSpan is rejected.
        /// </summary>
        internal bool StopAndWait(TimeSpan timeout)
        {
            if (timeout < TimeSpan.Zero
                && timeout != Timeout.InfiniteTimeSpan)
            {
                throw new ArgumentOutOfRangeException(nameof(timeout));
            }

            // Cancelling before the native stop lets the loop see the request instead of queueing
            // another packet after playback was stopped.
            m_Cancellation.Cancel();
            StopNativeOnce();
            // When called from the worker itself this returns false without joining, because a
            // thread cannot wait for its own end.
            return Thread.CurrentThread != m_Worker
                && m_Worker.Join(timeout);
        }

        private void Play()
        {
            try
            {
                // The packet length is 100 ms of samples, so 48000 Hz gives 4800; any rate below
                // 10 Hz rounds to 0 and is rejected.
                int packetLength = m_SampleRate * 100 / 1000;
                if (packetLength <= 0)
                {
                    throw new InvalidOperationException($"The FullForce sample rate '{m_SampleRate}' is too low.");
                }

                while (!m_Cancellation.IsCancellationRequested)
                {
                    // Reset on every pass because the tail step below changes the buffer size to
                    // 1.
                    m_SetSampleBufferSize(m_Interface, 10);
                    // Only whole packets are sent here. With 10000 samples at 48000 Hz, offsets 0
                    // and 4800 are sent, and 9600 stops the loop because 9600+4800 exceeds 10000.
                    for (int offset = 0; offset + packetLength <= m_Samples.Length && !m_Cancellation.IsCancellationRequested; offset += packetLength)
                    {
                        float[] packet = new ArraySegment<float>(m_Samples, offset, packetLength).ToArray();
                        if (m_Cancellation.IsCancellationRequested)
                        {
                            break;
                        }

                        m_PlaySamples(m_Interface, packet.Length, m_SampleRate, packet);
                        // Waits until at most half a packet (2400 samples at 48000 Hz) is still
                        // queued, then sends the next packet; false means cancel or timeout, which
                        // ends the thread.
                        if (!WaitForBufferAtMost(packetLength / 2))
                        {
                            return;
                        }
                    }

                    if (!m_Cancellation.IsCancellationRequested)
                    {
                        // In the example above the remainder is 400; an array whose length is a
                        // whole multiple of the packet length sends no tail.
                        int remainder = m_Samples.Length % packetLength;
                        if (remainder > 0)
                        {
                            m_SetSampleBufferSize(m_Interface, 1);
                            float[] tail = new ArraySegment<float>(
                                m_Samples,
                                m_Samples.Length - remainder,
                                remainder).ToArray();
                            if (m_Cancellation.IsCancellationRequested)
                            {
                                return;
                            }

                            m_PlaySamples(m_Interface, tail.Length, m_SampleRate, tail);
                            // Waits for the buffer to empty completely before the next pass
                            // restarts from offset 0.
                            if (!WaitForBufferAtMost(0))
                            {
                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged, not rethrown, so the worker ends quietly; the finally
                // block still runs.
                m_LogError("FSUtilCplFFBTests::PrivatePlayRecordedFullForce failed: " + ex);
            }
            finally
            {
                StopNativeOnce();
                m_Finished.Set();
            }
        }

        private bool WaitForBufferAtMost(int maximumBufferedSamples)
        {
            // The timeout is measured for each call, not across the whole session.
            Stopwatch stopwatch = Stopwatch.StartNew();
            while (!m_Cancellation.IsCancellationRequested)
            {
                if (m_GetBufferedSampleCount(m_Interface) <= maximumBufferedSamples)
                {
                    return true;
                }

                if (stopwatch.Elapsed >= m_BufferDrainTimeout)
                {
                    m_LogError(
                        $"FSUtilCplFFBTests::PrivatePlayRecordedFullForce timed out after {m_BufferDrainTimeout.TotalMilliseconds:0} ms waiting for the native sample buffer to drain.");
                    m_Cancellation.Cancel();
                    return false;
                }

                // Pauses for 1 ms between polls but returns at once when cancellation is
                // signalled.
                if (m_Cancellation.Token.WaitHandle.WaitOne(1))
                {
                    return false;
                }
            }

            // Reached when cancellation was already requested on entry or between polls.
            return false;
        }

        private void StopNativeOnce()
        {
            if (Interlocked.Exchange(ref m_NativeStopRequested, 1) != 0)
            {
                return;
            }

            try
            {
                // A failing stop delegate is logged, so Play's finally block still goes on to set
                // m_Finished.
                m_StopNativePlayback(m_Interface, true);
            }
            catch (Exception ex)
            {
                m_LogError("FSUtilCplFFBTests::FSFfSamplePlayStop failed: " + ex);
            }
        }
    }
}
