/*
 * Static fields shared across threads hold the pressed flag and the UTC tick time of the last
 * press; Report writes them and HeldWithin reads them.
 */
using System.Threading;

namespace LogHelper
{
    // Joy-Button-Index des Tuning-Menue-Knopfs.
    public static class TuningMenuButton
    {
        public const int ButtonIndex = 27;

        private static int s_Held;
        private static long s_LastHeldTicks;

        public static void Report(bool Held)
        {
            // Only presses refresh the stamp, so after a release it keeps the last pressed time.
            if (Held) Interlocked.Exchange(ref s_LastHeldTicks, System.DateTime.UtcNow.Ticks);
            Interlocked.Exchange(ref s_Held, Held ? 1 : 0);
        }

        // Liefert true, wenn der Knopf gerade gehalten wird oder zuletzt innerhalb
        // der letzten WindowMs Millisekunden gehalten wurde.
        public static bool HeldWithin(int WindowMs)
        {
            // Comparing 0 with 0 reads the flag atomically without changing it.
            if (1 == Interlocked.CompareExchange(ref s_Held, 0, 0)) return true;
            long LastTicks = Interlocked.Read(ref s_LastHeldTicks);
            // Zero means no press was ever reported.
            if (LastTicks == 0) return false;
            // With WindowMs 500 the limit is 5,000,000 ticks, so a release 300 ms ago (3,000,000
            // ticks) returns true.
            return (System.DateTime.UtcNow.Ticks - LastTicks) < System.TimeSpan.FromMilliseconds(WindowMs).Ticks;
        }
    }
}
