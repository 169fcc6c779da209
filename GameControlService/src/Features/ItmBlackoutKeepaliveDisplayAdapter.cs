/*
 * Wraps an IDisplayLedAdapter, passing calls through while remembering the last three-digit text
 * (null after SetOff); Tick, while a wheel ITM page is active and the inner adapter is available,
 * at most once per KeepaliveIntervalMs writes a pattern, then restores that text or turns the
 * display off.
 */
using System;
using LogHelper;

namespace GameControlService.Features
{
   /// <summary>
   /// Display adapter decorator that periodically writes a pattern and then re-writes the last
   /// three-digit string to keep the wheel 3-digit LEDs from blanking on ITM pages.
   /// </summary>
   internal sealed class ItmBlackoutKeepaliveDisplayAdapter : IDisplayLedAdapter
   {
      private const string KeepalivePattern = "888";
      /// <summary>
      /// Used when the last text already equals "888", so the pattern write always differs from the
      /// restored text.
      /// </summary>
      private const string KeepalivePatternAlt = "---";
      private readonly IDisplayLedAdapter _Inner;
      private string _LastText;
      /// <summary>
      /// Zero means no keepalive written yet, so the next eligible Tick writes at once.
      /// </summary>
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
         _LastText = Digit;
         return _Inner.SetThreeDigitLed(Digit);
      }

      public bool SetOff()
      {
         _LastText = null;
         return _Inner.SetOff();
      }

      /// <summary>
      /// Periodic tick; writes the keepalive when the interval has elapsed.
      /// </summary>
      public void Tick()
      {
         if (!ItmBlackoutWorkaround.WheelItmPageActive || !_Inner.IsAvaiable())
         {
            // Resetting makes the first Tick after an ITM page reactivates write immediately.
            _LastKeepaliveMs = 0;
            return;
         }

         long now = Environment.TickCount64;
         // E.g. last 10000, now 20000: 10000 < 15000, so nothing is written.
         if (_LastKeepaliveMs != 0 && now - _LastKeepaliveMs < ItmBlackoutWorkaround.KeepaliveIntervalMs)
         {
            return;
         }

         // Updated before writing, so after a failure the retry still waits a full interval.
         _LastKeepaliveMs = now;
         try
         {
            string kp = _LastText == KeepalivePattern ? KeepalivePatternAlt : KeepalivePattern;
            _Inner.SetThreeDigitLed(kp);
            if (_LastText != null)
            {
               _Inner.SetThreeDigitLed(_LastText);
            }
            else
            {
               _Inner.SetOff();
            }
         }
         catch (Exception ex)
         {
            LOGGER.Trace(LOG_LEVEL.ERROR, $"ITM blackout workaround: keepalive failed {ex.Message}");
         }
      }
   }
}
