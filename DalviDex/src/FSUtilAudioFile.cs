/*
 * Reads a FullForce effect's audio file (WAV) into float samples for playback on the wheel; the
 * decoding is NAudio's. Multi-channel files are mixed down to one channel.
 */
using NAudio.Wave;

namespace DalviDex
{
    public class FSUtilAudioFile
    {
        private readonly string m_Path;
        private int m_SampleRate;
        private int m_DurationMs;

        public FSUtilAudioFile(string path)
        {
            m_Path = path;
        }

        /// <summary>Fills samples (one channel, -1..1); on failure samples stays as given and errorMsg says why.</summary>
        public void ReadAudioData(ref float[] samples, out string errorMsg)
        {
            errorMsg = null;
            try
            {
                using WaveFileReader reader = new WaveFileReader(m_Path);
                ISampleProvider provider = reader.ToSampleProvider();
                int channels = provider.WaveFormat.Channels;
                List<float> mono = new List<float>();
                float[] buffer = new float[provider.WaveFormat.SampleRate * channels];
                int read;
                while ((read = provider.Read(buffer.AsSpan())) > 0)
                {
                    for (int i = 0; i + channels <= read; i += channels)
                    {
                        float sum = 0;
                        for (int c = 0; c < channels; c++)
                        {
                            sum += buffer[i + c];
                        }
                        mono.Add(sum / channels);
                    }
                }
                m_SampleRate = provider.WaveFormat.SampleRate;
                m_DurationMs = m_SampleRate > 0 ? (int)(mono.Count * 1000L / m_SampleRate) : 0;
                samples = mono.ToArray();
            }
            catch (Exception ex)
            {
                errorMsg = "FSUtilAudioFile: " + m_Path + ": " + ex.Message;
            }
        }

        public int GetSampleRate() => m_SampleRate;

        public int GetDurationMs() => m_DurationMs;
    }
}
