/*
 * The wheel's output interface handles (display, rim and base rev LEDs, flag LEDs, button LEDs) as
 * the device layer last published them. The LED and display adapters run their SDK calls through
 * the With* methods: false means no handle is published (the caller falls back to its own
 * handle); true means the call ran, or was skipped while a device test holds the outputs.
 */
using System;

namespace LogHelper
{
    public static class WheelOutputInterfaces
    {
        private static readonly object s_Lock = new object();
        private static IntPtr s_Display, s_RevLedRim, s_RevLedBase, s_FlagLed, s_ButtonLed;
        private static int s_Suspended;

        public static void Publish(IntPtr display, IntPtr revLedRim, IntPtr revLedBase, IntPtr flagLed, IntPtr buttonLed)
        {
            lock (s_Lock)
            {
                s_Display = display;
                s_RevLedRim = revLedRim;
                s_RevLedBase = revLedBase;
                s_FlagLed = flagLed;
                s_ButtonLed = buttonLed;
            }
        }

        /// <summary>
        /// Waits for a call that is running on a handle, so the handles can be destroyed after it.
        /// </summary>
        public static void Clear()
        {
            Publish(IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
        }

        public static string Describe()
        {
            lock (s_Lock)
            {
                return string.Format("Display=0x{0:X} RevLedRim=0x{1:X} RevLedBase=0x{2:X} FlagLed=0x{3:X} ButtonLed=0x{4:X} Suspended={5}",
                    (long)s_Display, (long)s_RevLedRim, (long)s_RevLedBase, (long)s_FlagLed, (long)s_ButtonLed, s_Suspended);
            }
        }

        /// <summary>
        /// Until the result is disposed, the With* methods skip their calls, so LED and display
        /// features do not overwrite what a device test shows.
        /// </summary>
        public static IDisposable SuspendForDeviceTest()
        {
            lock (s_Lock)
            {
                s_Suspended++;
            }
            return new SuspendScope();
        }

        public static bool WithDisplay(Func<IntPtr, bool> call) { return With(ref s_Display, call); }
        public static bool WithRevLedRim(Func<IntPtr, bool> call) { return With(ref s_RevLedRim, call); }
        public static bool WithRevLedBase(Func<IntPtr, bool> call) { return With(ref s_RevLedBase, call); }
        public static bool WithFlagLed(Func<IntPtr, bool> call) { return With(ref s_FlagLed, call); }
        public static bool WithButtonLed(Func<IntPtr, bool> call) { return With(ref s_ButtonLed, call); }

        private static bool With(ref IntPtr handle, Func<IntPtr, bool> call)
        {
            lock (s_Lock)
            {
                if (handle == IntPtr.Zero)
                    return false;
                if (s_Suspended > 0)
                    return true;
                return call(handle);
            }
        }

        private sealed class SuspendScope : IDisposable
        {
            private int m_Disposed;

            public void Dispose()
            {
                if (System.Threading.Interlocked.Exchange(ref m_Disposed, 1) != 0)
                    return;
                lock (s_Lock)
                {
                    s_Suspended--;
                }
            }
        }
    }
}
