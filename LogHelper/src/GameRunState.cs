/*
 * Keeps a process-wide running flag as an int so it can be read and swapped atomically, and
 * signals GameEnded when the flag drops from running to not running.
 */
using System;
using System.Threading;

namespace LogHelper
{
    /// <summary>
    /// Process-wide flag that tells whether a game is currently running.
    /// </summary>
    public static class GameRunState
    {
        private static int s_IsGameRunning;

        /// <summary>
        /// Raised once per running -> not-running transition, on whichever thread observes it.
        /// </summary>
        public static event Action GameEnded;

        public static bool IsGameRunning
        {
            get => Interlocked.CompareExchange(ref s_IsGameRunning, 0, 0) != 0;
            set
            {
                int newValue = value ? 1 : 0;
                int previous = Interlocked.Exchange(ref s_IsGameRunning, newValue);
                // Exchange hands back the old value, so repeated writes of the same value raise
                // nothing, and neither does any change to running.
                if (previous == newValue) return;

                if (!value)
                {
                    GameEnded?.Invoke();
                }
            }
        }
    }
}
