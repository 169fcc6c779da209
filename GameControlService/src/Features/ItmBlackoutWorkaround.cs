/*
 * Keeps the wheel's three-digit display from going dark while a settings page is shown. A
 * decorator around IDisplayLedAdapter remembers the last text written. While the static page flag
 * is on, it briefly writes a keepalive pattern every 15 s and then restores that text. The flag is
 * a single static value shared by every wrapped adapter. Callers wrap their adapter once with Wrap
 * and then call the static Tick often. Tick does nothing for adapters that were not wrapped.
 */
using System;

namespace GameControlService.Features
{
    /// <summary>
    /// JALNERIO ITM: on settings pages 1..5 a 15s "888"<->"---" keepalive toggle runs over the
    /// last display text so the display does not black out. Other pages keep hardware behavior.
    /// </summary>
    public static class ItmBlackoutWorkaround
    {
        public const long KeepaliveIntervalMs = 15000;

        /// <summary>
        /// Volatile because it can be set on one thread and read in Tick on another. One value is
        /// shared by every wrapped adapter.
        /// </summary>
        private static volatile bool _WheelItmPageActive = false;

        public static bool WheelItmPageActive => _WheelItmPageActive;

        public static void SetWheelItmPageActive(bool Active)
        {
            // Only a real change is stored and logged, so repeated calls with the same value stay
            // quiet.
            if (_WheelItmPageActive == Active)
            {
                return;
            }
            _WheelItmPageActive = Active;
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, "ITM blackout workaround: keepalive " + (Active ? "ON" : "OFF"));
        }

        public static bool IsItmPage(int Page)
        {
            // Pages 1 to 5 count. Page 0 and pages 6 and above do not.
            return Page >= 1 && Page < 6;
        }

        public static IDisplayLedAdapter Wrap(IDisplayLedAdapter Adapter)
        {
            // Null passes through, and an already wrapped adapter is returned as it is, so calling
            // Wrap twice never stacks two keepalive layers.
            if (Adapter == null || Adapter is ItmBlackoutKeepaliveDisplayAdapter)
            {
                return Adapter;
            }
            return new ItmBlackoutKeepaliveDisplayAdapter(Adapter);
        }

        /// <summary>
        /// Runs the keepalive tick if the adapter was wrapped by Wrap.
        /// </summary>
        public static void Tick(IDisplayLedAdapter Adapter)
        {
            (Adapter as ItmBlackoutKeepaliveDisplayAdapter)?.Tick();
        }
    }

    internal sealed class ItmBlackoutKeepaliveDisplayAdapter : IDisplayLedAdapter
    {
        private const string KeepalivePattern = "888";
        private const string KeepalivePatternAlt = "---";

        private readonly IDisplayLedAdapter _Inner;
        private string _LastText;
        private long _LastKeepaliveMs;

        public ItmBlackoutKeepaliveDisplayAdapter(IDisplayLedAdapter Inner)
        {
            _Inner = Inner;
        }

        public bool IsAvaiable()
        {
            return _Inner.IsAvaiable();
        }

        public bool LedCount(ref int LedCount)
        {
            return _Inner.LedCount(ref LedCount);
        }

        public bool SetThreeDigitLed(string Digit)
        {
            // Remembered so Tick can write it back after the keepalive pattern.
            _LastText = Digit;
            return _Inner.SetThreeDigitLed(Digit);
        }

        public bool SetOff()
        {
            // Null marks the display as off, so Tick ends with SetOff instead of restoring text.
            _LastText = null;
            return _Inner.SetOff();
        }

        public void Tick()
        {
            if (!ItmBlackoutWorkaround.WheelItmPageActive || !_Inner.IsAvaiable())
            {
                // Resetting to 0 makes the first Tick after the page becomes active again write at
                // once, instead of waiting out the interval.
                _LastKeepaliveMs = 0;
                return;
            }
            long Now = Environment.TickCount64;
            // Example: the last write was at 100000 ms and now is 110000, so 10000 < 15000 and the
            // write is skipped. At 115000 it fires.
            if (_LastKeepaliveMs != 0 && (Now - _LastKeepaliveMs) < ItmBlackoutWorkaround.KeepaliveIntervalMs)
            {
                return;
            }
            _LastKeepaliveMs = Now;
            try
            {
                // The pattern is chosen to differ from the remembered text, so the display always
                // changes once before it returns to the last text.
                string Pattern = (_LastText == KeepalivePattern) ? KeepalivePatternAlt : KeepalivePattern;
                _Inner.SetThreeDigitLed(Pattern);
                if (_LastText != null)
                {
                    _Inner.SetThreeDigitLed(_LastText);
                }
                else
                {
                    _Inner.SetOff();
                }
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "ITM blackout workaround: keepalive failed " + e.Message);
            }
        }
    }
}
