using System.Runtime;

namespace GameControlService.Features
{
  /// <summary>
  /// The ITM's page, remembered in one place.
  ///
  /// Everything that changes it says so here:
  ///
  ///  - <see cref="PageReportedByDevice"/> - the device told the host the page itself, by a button or by its poll.
  ///  - <see cref="PageWrittenByHost"/> - the host wrote a page to the device.
  ///  - <see cref="FavouriteRequestedByApp"/> - the dashboard asked for a favourite page.
  ///  - <see cref="AnalysisRequestedByApp"/> / <see cref="AnalysisReportedByDevice"/> - the lap analysis page, which only the
  ///    Base ITM has.
  ///  - <see cref="EnableRequestedByApp"/> - the dashboard switched the ITM on or off.
  /// </summary>
  public class ItmState
  {
    public const int NoPage = 0;

    /// <summary>Base, Bme, Bentley, Gtswx and FormV3.</summary>
    private const int DisplayCount = 5;

    /// <summary>The lap analysis page. Only the Base ITM has one, so it is kept apart from the rest.</summary>
    private int _Analysis;

    private readonly object _Locker = new();

    /// <summary>
    /// The page each display is showing, 1-based. 0 is no page.
    /// </summary>
    private readonly int[] _Page = new int[DisplayCount];

    /// <summary>The favourite page of each display.</summary>
    private readonly int[] _Favourite = new int[DisplayCount];

    /// <summary>
    /// The last real page each display was showing - neither no page nor the legacy page.
    /// </summary>
    private readonly int[] _LastReal = new int[DisplayCount];

    /// <summary>
    /// Which displays the host put on the legacy page by choice - see <see cref="PageWrittenByHost"/>.
    /// </summary>
    private readonly bool[] _LegacyByHost = new bool[DisplayCount];

    private string _LastSummary = string.Empty;

    /// <summary>Whether the Integrated Telemetry is wanted at all.</summary>
    private bool _Enabled = true;

    public ItmState()
    {
      for (int i = 0; i < DisplayCount; i++)
      {
        _Page[i] = NoPage;
        _Favourite[i] = NoPage;
        _LastReal[i] = NoPage;
        _LegacyByHost[i] = false;
      }
    }

    /// <summary>
    /// A page as the displays are numbered: 1-based. Anything below 1 becomes 0.
    /// </summary>
    public static int Normalise ( ItmDisplay Display, int Raw )
    {
      return Raw <= 0 ? NoPage : Raw;
    }

    /// <summary>
    /// Whether a page is a real one: not no page and not the legacy page - see <see cref="PrivateRememberReal"/>.
    /// </summary>
    private static bool PrivateIsRealPage ( ItmDisplay Display, int Page )
    {
      return Page != NoPage && !PrivateIsLegacyPage ( Display, Page );
    }

    /// <summary>
    /// Whether a page is the legacy one: 5 on the Bentley display, 6 on every other.
    /// </summary>
    private static bool PrivateIsLegacyPage ( ItmDisplay Display, int Page )
    {
      return ( ItmDisplay.Bentley == Display ? 5 : 6 ) == Page;
    }

    /// <summary>
    /// Remember a page as the last one the display was showing - but only a real one.
    /// </summary>
    private void PrivateRememberReal ( ItmDisplay Display, int Page )
    {
      if ( PrivateIsRealPage ( Display, Page ) )
      {
        _LastReal[(int) Display] = Page;
      }
    }

    private static string PrivatePageText ( int Page )
    {
      return Page == NoPage ? "none" : Page.ToString ();
    }

    private static void PrivateTrace ( string Text )
    {
      LogHelper.LOGGER.Trace ( LogHelper.LOG_LEVEL.ITM, $"ItmState {Text}" );
    }

    /// <summary>Every page this holds, for the trace.</summary>
    private string PrivateSummary ()
    {
      string Result = $"enabled={_Enabled} analysis={PrivatePageText ( _Analysis )}";
      for ( int i = 0; i < DisplayCount; i++ )
      {
        Result += $" {(ItmDisplay) i}={PrivatePageText ( _Page[i] )}/fav{PrivatePageText ( _Favourite[i] )}/last{PrivatePageText ( _LastReal[i] )}";
      }
      return Result;
    }

    //
    // What the device itself says.
    //
    /// <summary>
    /// The device reported the page itself - a button on the wheel, or its answer to a poll.
    ///
    /// A poll does not replace a page that is already known.
    /// </summary>
    public void PageReportedByDevice ( ItmDisplay Display, int RawPage, bool FromPoll = false )
    {
      int Page = Normalise ( Display, RawPage );
      lock ( _Locker )
      {
        int I = (int) Display;
        if ( FromPoll && _Page[I] != NoPage )
        {
          return;
        }
        //
        // A page the device reports is no longer the host's own legacy choice.
        //
        _LegacyByHost[I] = false;
        if ( _Page[I] == Page )
        {
          PrivateTrace ( $"{Display} device says {PrivatePageText ( Page )}, unchanged" );
          return;
        }
        PrivateTrace ( $"{Display} page {PrivatePageText ( _Page[I] )} -> {PrivatePageText ( Page )} from device" );
        _Page[I] = Page;
        PrivateRememberReal ( Display, Page );
      }
    }

    //
    // What this host wrote to it.
    //
    /// <summary>
    /// This host wrote the page, so it knows it without having to ask.
    ///
    /// Writing the legacy page is taken for the host's choice, unless the write came from a wake.
    /// </summary>
    public void PageWrittenByHost ( ItmDisplay Display, int RawPage, bool FromWake = false )
    {
      int Page = Normalise ( Display, RawPage );
      lock ( _Locker )
      {
        int I = (int) Display;
        _LegacyByHost[I] = !FromWake && PrivateIsLegacyPage ( Display, Page );
        PrivateTrace ( $"{Display} page {PrivatePageText ( _Page[I] )} -> {PrivatePageText ( Page )} from host" );
        _Page[I] = Page;
        PrivateRememberReal ( Display, Page );
        //
        // A page on the base display ends lap analysis.
        //
        if ( ItmDisplay.Base == Display && Page != NoPage )
        {
          _Analysis = NoPage;
        }
      }
    }

    //
    // What the dashboard asked for.
    //
    public void FavouriteRequestedByApp ( ItmDisplay Display, int RawPage )
    {
      int Page = Normalise ( Display, RawPage );
      lock ( _Locker )
      {
        PrivateTrace ( $"{Display} favourite {PrivatePageText ( _Favourite[(int) Display] )} -> {PrivatePageText ( Page )} from app" );
        _Favourite[(int) Display] = Page;
      }
    }

    public void AnalysisRequestedByApp ( int RawPage )
    {
      int Page = Normalise ( ItmDisplay.Base, RawPage );
      lock ( _Locker )
      {
        PrivateTrace ( $"analysis {PrivatePageText ( _Analysis )} -> {PrivatePageText ( Page )} from app" );
        _Analysis = Page;
        //
        // Lap analysis replaces the base display's page.
        //
        if ( Page != NoPage )
        {
          _Page[0] = NoPage;
        }
      }
    }

    public void AnalysisReportedByDevice ( int RawPage )
    {
      int Page = Normalise ( ItmDisplay.Base, RawPage );
      lock ( _Locker )
      {
        if ( _Analysis == Page )
        {
          PrivateTrace ( $"analysis says {PrivatePageText ( Page )}, unchanged" );
          return;
        }
        PrivateTrace ( $"analysis {PrivatePageText ( _Analysis )} -> {PrivatePageText ( Page )} from device" );
        _Analysis = Page;
      }
    }

    public void EnableRequestedByApp ( bool Enabled )
    {
      lock ( _Locker )
      {
        PrivateTrace ( $"enabled {_Enabled} -> {Enabled} from app" );
        _Enabled = Enabled;
      }
    }

    //
    // Where it is taken from once, at the start of a run.
    //
    /// <summary>
    /// Take the pages, favourites, analysis page and enabled state from the settings.
    /// </summary>
    public void RestoreFromSettings ( ITMProfile Profile )
    {
      if ( Profile == null )
      {
        return;
      }
      lock ( _Locker )
      {
        _Enabled = Profile.IsEnabled;
        _Analysis = Normalise ( ItmDisplay.Base, Profile.BaseProfile?.PageAnalysisIDX ?? NoPage );
        PrivateTakeFromProfile ( ItmDisplay.Base,     Profile.BaseProfile );
        PrivateTakeFromProfile ( ItmDisplay.Bme,      Profile.BmeProfile );
        PrivateTakeFromProfile ( ItmDisplay.Bentley,  Profile.BentleyProfile );
        PrivateTakeFromProfile ( ItmDisplay.Gtswx,    Profile.GtswxProfile );
        PrivateTakeFromProfile ( ItmDisplay.FormV3, Profile.FormV3Profile );

        PrivateTrace ( $"restored from settings: {PrivateSummary ()}" );
      }
    }

    private void PrivateTakeFromProfile ( ItmDisplay Display, ITMBaseProfile DeviceProfile )
    {
      if ( DeviceProfile == null )
      {
        return;
      }
      int I = (int) Display;
      _Page[I] = Normalise ( Display, DeviceProfile.PageIDX );
      _Favourite[I] = Normalise ( Display, DeviceProfile.PageFavIDX );
      PrivateRememberReal ( Display, _Page[I] );
    }

    /// <summary>
    /// Take only the enabled state and the favourite pages from the settings, for when they are reloaded while the host is
    /// running.
    /// </summary>
    public void RestoreSettingsOnly ( ITMProfile Profile )
    {
      if ( Profile == null )
      {
        return;
      }
      lock ( _Locker )
      {
        _Enabled = Profile.IsEnabled;
        PrivateTakeFavourite ( ItmDisplay.Base,       Profile.BaseProfile );
        PrivateTakeFavourite ( ItmDisplay.Bme,        Profile.BmeProfile );
        PrivateTakeFavourite ( ItmDisplay.Bentley,    Profile.BentleyProfile );
        PrivateTakeFavourite ( ItmDisplay.Gtswx,      Profile.GtswxProfile );
        PrivateTakeFavourite ( ItmDisplay.FormV3, Profile.FormV3Profile );
        //
        // Trace only when something changed.
        //
        string Summary = PrivateSummary ();
        if ( _LastSummary != Summary )
        {
          _LastSummary = Summary;
          PrivateTrace ( $"settings reloaded: {Summary}" );
        }
      }
    }

    private void PrivateTakeFavourite ( ItmDisplay Display, ITMBaseProfile DeviceProfile )
    {
      if ( DeviceProfile == null )
      {
        return;
      }
      _Favourite[(int) Display] = Normalise ( Display, DeviceProfile.PageFavIDX );
    }

    //
    // What the rest of the host is allowed to know.
    //
    public int PageGet ( ItmDisplay Display )
    {
      lock ( _Locker )
      {
        return _Page[(int) Display];
      }
    }

    /// <summary>
    /// Whether the host put this display on the legacy page by choice - see <see cref="PageWrittenByHost"/>.
    /// </summary>
    public bool IsOnLegacyByChoice ( ItmDisplay Display )
    {
      lock ( _Locker )
      {
        return _LegacyByHost[(int) Display];
      }
    }

    /// <summary>
    /// The last real page the display was showing, 0 for none.
    /// </summary>
    public int LastRealPageGet ( ItmDisplay Display )
    {
      lock ( _Locker )
      {
        return _LastReal[(int) Display];
      }
    }

    public int FavouriteGet ( ItmDisplay Display )
    {
      lock ( _Locker )
      {
        return _Favourite[(int) Display];
      }
    }

    public int AnalysisGet ()
    {
      lock ( _Locker )
      {
        return _Analysis;
      }
    }

    public bool IsEnabled ()
    {
      lock ( _Locker )
      {
        return _Enabled;
      }
    }
  }
}
