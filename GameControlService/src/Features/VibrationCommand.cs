/*
 * Holds one vibration request as per-channel strengths and a duration in milliseconds. IsExpired
 * is true for a negative elapsed time or one beyond the duration, so elapsed 250 with Duration 250
 * is still live.
 */
namespace GameControlService.Features
{
    // command describes vibration command to thread
    public class VibrationCommand
    {
        public int[] Strengths
        {
            get;
            private set;
        }

        public int Duration
        {
            get;
            private set;
        }

        public VibrationCommand(int[] strengths, int duration)
        {
            Strengths = strengths;
            Duration = duration;
        }

        public bool IsExpired(int ShowTimeInMs)
        {
            if (ShowTimeInMs < 0 || ShowTimeInMs > Duration)
            {
                return true;
            }

            return false;
        }
    }
}
