/*
 * Keeps a display-test handover scope held while calibration steps arrive, and lets it go when no
 * step comes within two minutes or a few seconds after the last step. Start and Step each replace
 * the one pending one-shot timer while holding s_Lock, and s_Generation lets a callback from a
 * replaced timer do nothing.
 */
using System;
using System.Threading;
using LogHelper;

namespace DalviDex
{
    public static class ShifterCalibrationDisplayHold
    {
        private const int Steps = 9;
        private const int TimeoutMs = 120000;
        private const int DoneScreenMs = 3000;

        private static readonly object s_Lock = new object();
        private static IDisposable s_Scope;
        private static int s_StepsDone;
        private static Timer s_Timer;
        private static int s_Generation;

        public static void Start()
        {
            lock (s_Lock)
            {
                if (s_Scope == null)
                {
                    s_Scope = DisplayTestHandover.Keep();
                }

                // Calling Start again while the scope is held keeps that scope and restarts the
                // count from zero.
                s_StepsDone = 0;
                PrivateArmTimeout(TimeoutMs);
            }
        }

        public static void Step()
        {
            lock (s_Lock)
            {
                // A Step before Start, or after the timer has released the scope, changes nothing.
                if (s_Scope == null)
                {
                    return;
                }

                if (s_StepsDone >= Steps)
                {
                    return;
                }

                s_StepsDone++;
                PrivateArmTimeout(s_StepsDone >= Steps ? DoneScreenMs : TimeoutMs);
            }
        }

        private static void PrivateArmTimeout(int DelayMs)
        {
            // The new generation is taken before the old timer is disposed, so a callback from
            // that timer that is already running or waiting on the lock sees an older Gen and
            // skips the release.
            int Gen = ++s_Generation;
            s_Timer?.Dispose();
            s_Timer = new Timer(_ =>
            {
                lock (s_Lock)
                {
                    if (Gen == s_Generation)
                    {
                        PrivateRelease();
                    }
                }
            });

            s_Timer.Change(DelayMs, Timeout.Infinite);
        }

        private static void PrivateRelease()
        {
            s_Timer?.Change(Timeout.Infinite, Timeout.Infinite);
            if (s_Scope != null)
            {
                s_Scope.Dispose();
                s_Scope = null;
            }
        }
    }
}
