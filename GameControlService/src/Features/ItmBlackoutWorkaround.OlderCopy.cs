using LogHelper;

namespace GameControlService.Features
{
   /// <summary>
   /// Mitigation for display blank-out on ITM pages.
   /// Re-writes the wheel 3-digit LEDs every ~15 s while a supported ITM page is active.
   /// </summary>
   public static class ItmBlackoutWorkaround
   {
      /// <summary>
      /// Keepalive cadence while workaround is active.
      /// </summary>
      public const long KeepaliveIntervalMs = 15000L;

      private static volatile bool _WheelItmPageActive;

      /// <summary>Whether keepalive re-writes are currently active.</summary>
      public static bool WheelItmPageActive => _WheelItmPageActive;

      /// <summary>
      /// Set whether a wheel ITM page is active.
      /// </summary>
      /// <param name="Active">True for ITM pages 1–5, false for other pages.</param>
      public static void SetWheelItmPageActive(bool Active)
      {
         if (_WheelItmPageActive == Active)
         {
            return;
         }

         _WheelItmPageActive = Active;
         LOGGER.Trace(LOG_LEVEL.INFO, $"ITM blackout workaround: keepalive {(Active ? "ON" : "OFF")}");
      }

      /// <summary>
      /// Test whether rim page code is an ITM display mode.
      /// </summary>
      public static bool IsItmPage(int Page)
      {
         return Page >= 1 && Page < 6;
      }

      /// <summary>
      /// Wrap display adapter with keepalive behavior.
      /// </summary>
      public static IDisplayLedAdapter Wrap(IDisplayLedAdapter Adapter)
      {
         if (Adapter == null || Adapter is ItmBlackoutKeepaliveDisplayAdapter)
            return Adapter;

         return new ItmBlackoutKeepaliveDisplayAdapter(Adapter);
      }

      /// <summary>
      /// Forward tick to keepalive adapter.
      /// </summary>
      public static void Tick(IDisplayLedAdapter Adapter)
      {
         (Adapter as ItmBlackoutKeepaliveDisplayAdapter)?.Tick();
      }
   }
}
