/*
 * Models rev-LED display settings as plain mutable objects that can be deep-copied and
 * round-tripped through LINQ to XML elements. LegacyPropertyDisplayLED is the root: it owns
 * seventeen priority items, an enable flag and one shift-bracket set. Its BuildXMLElement and
 * FromXMLElement hand each part to the same-named method on that part's type. The shift-bracket
 * set keeps separate forward and reverse gear lists plus a fallback DefaultGear, and maps signed
 * gear numbers onto those lists. Every FromXMLElement returns null on any missing or unreadable
 * field and logs an error, so a partly valid element never yields a partly filled object.
 */
using LogHelper;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace GameControlService.Features;


/// <summary>
/// One telemetry item's display priority, held in a single enum field and written to XML as its
/// unsigned integer value under a "Prio" child.
/// </summary>
public class LegacyPropertyDisplayLEDItem : LegacyPropertyIXMLserializable
{
  public LED_PRIORITY_LEVEL   Prio = LED_PRIORITY_LEVEL.PRIO_OFF;

  #region Serialization
  /// <summary>
  /// The enum is written as its underlying numeric value, so changing the numeric values of
  /// LED_PRIORITY_LEVEL members changes what already saved elements mean when loaded.
  /// </summary>
  public XElement BuildXMLElement(string name)
  {
    XElement Node = new XElement(name);
    Node.Add(LegacyPropertyXMLHelper.StructTypeBuildXMLElement<uint>(
      "Prio",
      (uint) Prio));

    return Node; 
  }
  /// <summary>
  /// Returns null without logging for a null node or when the children cannot be collected; callers
  /// such as LegacyPropertyDisplayLED.FromXMLElement log the missing name themselves.
  /// </summary>
  public static LegacyPropertyDisplayLEDItem FromXMLElement(XElement Node)
  {
    if (Node == null)
    { 
      return null; 
    }
    Dictionary<string, XElement> Childrens = LegacyPropertyXMLHelper.Childrens2Dict(Node);
    if (Childrens == null)
    {
      return null;
    }
    // A missing or unparsable Prio rejects the whole item, but a parsed number of 5 or more is
    // accepted silently and falls back to PRIO_OFF. For example, a stored 7 loads as PRIO_OFF,
    // while a stored 2 is cast straight to the enum.
    uint? _Prio = LegacyPropertyXMLHelper.StructTypeFromXMLElement<uint>(LegacyPropertyXMLHelper.GetNode(Childrens, "Prio"));
    LED_PRIORITY_LEVEL Prio = LED_PRIORITY_LEVEL.PRIO_OFF;
    if (_Prio != null)
    {
      if (_Prio < 5u)
      {
        Prio = (LED_PRIORITY_LEVEL) _Prio;
      }
    }
    else
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "Prio"));
      return null;
    }

    return new LegacyPropertyDisplayLEDItem(Prio);
  }
  #endregion Serialization

  /// <summary>
  /// The default argument lets callers write new LegacyPropertyDisplayLEDItem() for an item that
  /// starts at PRIO_OFF.
  /// </summary>
  public LegacyPropertyDisplayLEDItem(LED_PRIORITY_LEVEL _Prio = LED_PRIORITY_LEVEL.PRIO_OFF)
  {
    Prio = _Prio;
  }

  /// <summary>
  /// Builds a new instance, so changing Prio on the copy leaves the source untouched.
  /// </summary>
  public LegacyPropertyDisplayLEDItem Copy()
  {
    return new LegacyPropertyDisplayLEDItem(Prio);
  }
}

/// <summary>
/// Shift-light thresholds for one gear: a percentage value and a raw value, starting at 99.0 and
/// 8200 from the field initialisers at the end of the class.
/// </summary>
public class LegacyPropertyDisplayLEDShiftBracketsGear : LegacyPropertyIXMLserializable {

  /// <summary>
  /// Both fields are value types, so the new object shares nothing with the source.
  /// </summary>
  public LegacyPropertyDisplayLEDShiftBracketsGear Copy() {
    return new LegacyPropertyDisplayLEDShiftBracketsGear {
      FlashPercentage = this.FlashPercentage,
      FlashRaw = this.FlashRaw
    };
  }

  #region Serialization
  /// <summary>
  /// FlashPercentage then FlashRaw is only the write order; reading looks each child up by name.
  /// </summary>
  public XElement BuildXMLElement(string name)
  {
    XElement Node = new XElement(name);
    Node.Add(LegacyPropertyXMLHelper.StructTypeBuildXMLElement<double>("FlashPercentage", this.FlashPercentage));
    Node.Add(LegacyPropertyXMLHelper.StructTypeBuildXMLElement<uint>("FlashRaw", this.FlashRaw));

    return Node;
  }
  /// <summary>
  /// Both fields are required. If either is missing or fails to parse, an error naming it is logged
  /// and null is returned, so the field defaults never fill gaps when loading.
  /// </summary>
  public static LegacyPropertyDisplayLEDShiftBracketsGear FromXMLElement(XElement Node)
  {
    if(Node == null)
    {
      return null;
    }
    Dictionary<string, XElement> Childrens = LegacyPropertyXMLHelper.Childrens2Dict(Node);
    if(Childrens == null)
    {
      return null;
    }
    double? _FlashPercentage = LegacyPropertyXMLHelper.StructTypeFromXMLElement<double>(LegacyPropertyXMLHelper.GetNode(Childrens, "FlashPercentage"));
    if (_FlashPercentage == null)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "FlashPercentage"));
      return null;
    }
    uint? _FlashRaw = LegacyPropertyXMLHelper.StructTypeFromXMLElement<uint>(LegacyPropertyXMLHelper.GetNode(Childrens, "FlashRaw"));
    if (_FlashRaw == null)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "FlashRaw"));
      return null;
    }

    return new LegacyPropertyDisplayLEDShiftBracketsGear {
        FlashRaw = (uint) _FlashRaw,
        FlashPercentage = (double) _FlashPercentage
    };
  }
  #endregion Serialization

  /// <summary>
  /// These defaults apply to every instance built with new, including DefaultGear and the first
  /// forward gear created by the LegacyPropertyDisplayLEDShiftBrackets constructor.
  /// </summary>
  public double FlashPercentage = 99.0;
  public uint FlashRaw = 8200;
}

/// <summary>
/// Shift-light configuration across gears. Forward gears are addressed by index 0 upward and
/// reverse gears by negative numbers, where gear -1 maps to BackwardGears[0]. GetGearProperty
/// serves any gear outside both lists from DefaultGear.
/// </summary>
public class LegacyPropertyDisplayLEDShiftBrackets{
  /// <summary>
  /// Upper bounds on list length applied by PrivateSetGears2Limit: at most 9 forward entries and 1
  /// reverse entry.
  /// </summary>
  public const int MaxGears = 9;
  public const int MaxBackwardGears = 1;

  public bool UsePerGearFeature = false;
  public bool RawEnabled = false;
  public int RawMin = 1000;
  public int RawMax = 20000;

  /// <summary>
  /// Private; callers reach entries through SetGearProperty, GetGearProperty and the Add and Delete
  /// methods, or replace both lists whole with SetForwardAndBackwardGears.
  /// </summary>
  private List<LegacyPropertyDisplayLEDShiftBracketsGear> ForwardGears = new List<LegacyPropertyDisplayLEDShiftBracketsGear>();
  private List<LegacyPropertyDisplayLEDShiftBracketsGear> BackwardGears = new List<LegacyPropertyDisplayLEDShiftBracketsGear>();
  /// <summary>
  /// Fallback thresholds returned for gears with no entry. The same object is also placed into a
  /// list by the Add methods when that list is empty, and by DeleteForwardGear when only one
  /// forward gear remains.
  /// </summary>
  public LegacyPropertyDisplayLEDShiftBracketsGear DefaultGear {
    get;
    set;
  } = new LegacyPropertyDisplayLEDShiftBracketsGear();

  /// <summary>
  /// A new instance starts with one default forward gear and no reverse gears, so MaxGear is 1 and
  /// MinGear is 0.
  /// </summary>
  public LegacyPropertyDisplayLEDShiftBrackets() {
    ForwardGears.Add(new LegacyPropertyDisplayLEDShiftBracketsGear());
  }


  /// <summary>
  /// Deep copy: every list element and DefaultGear are copied through their own Copy. The object
  /// initializer runs after the constructor, so the constructor's single forward gear is replaced
  /// by the copied list rather than added to. Entries that shared one object in the source become
  /// separate objects in the copy.
  /// </summary>
  public LegacyPropertyDisplayLEDShiftBrackets Copy()
  {
    return new LegacyPropertyDisplayLEDShiftBrackets
    {
      RawMin    = this.RawMin,
      RawMax    = this.RawMax,
      UsePerGearFeature = this.UsePerGearFeature,
      RawEnabled        = this.RawEnabled,
      ForwardGears = PrivateCopyList(this.ForwardGears),
      BackwardGears = PrivateCopyList(this.BackwardGears),
      DefaultGear = this.DefaultGear.Copy()
    };
  }

  /// <summary>
  /// Removes entries from the tail of each list; for example, 11 forward entries lose the last two,
  /// keeping indices 0 to 8. Lists already within bounds are left as they are.
  /// </summary>
  private void PrivateSetGears2Limit()
  {
    if (ForwardGears.Count > MaxGears)
    {
      ForwardGears.RemoveRange(MaxGears, ForwardGears.Count - MaxGears);
    }
    if (BackwardGears.Count > MaxBackwardGears)
    {
      BackwardGears.RemoveRange(MaxBackwardGears, BackwardGears.Count - MaxBackwardGears);
    }

  }

  /// <summary>
  /// Stores the given list objects themselves, so later changes the caller makes to those lists
  /// show here. No length limit is applied at this point.
  /// </summary>
  public void SetForwardAndBackwardGears(List<LegacyPropertyDisplayLEDShiftBracketsGear> _ForwardGears, List<LegacyPropertyDisplayLEDShiftBracketsGear> _BackwardGears)
  {
    ForwardGears = _ForwardGears;
    BackwardGears = _BackwardGears;
  }

  /// <summary>
  /// Helper for Copy that returns a new list of per-element copies, preserving gear order.
  /// </summary>
  private List<LegacyPropertyDisplayLEDShiftBracketsGear> PrivateCopyList(List<LegacyPropertyDisplayLEDShiftBracketsGear> List2Copy)
  {
    List<LegacyPropertyDisplayLEDShiftBracketsGear> Last = new List<LegacyPropertyDisplayLEDShiftBracketsGear>();
    foreach (LegacyPropertyDisplayLEDShiftBracketsGear Gear in List2Copy) 
    {
       Last.Add(Gear.Copy());
    }
    return Last;

  }
  #region Serialization
  /// <summary>
  /// The gear lists are written through LegacyPropertyXMLHelper.BuildXMLElement under
  /// "ForwardGears" and "BackwardGears". FromXMLElement reads them back with the matching helper
  /// under the same names, so renaming either side alone breaks loading.
  /// </summary>
  public XElement BuildXMLElement(string name)
  {
    XElement Node = new XElement(name);
    Node.Add(LegacyPropertyXMLHelper.StructTypeBuildXMLElement<int>("RawMin", this.RawMin));
    Node.Add(LegacyPropertyXMLHelper.StructTypeBuildXMLElement<int>("RawMax", this.RawMax));
    Node.Add(LegacyPropertyXMLHelper.StructTypeBuildXMLElement<bool>("UsePerGearFeature", this.UsePerGearFeature));
    Node.Add(LegacyPropertyXMLHelper.StructTypeBuildXMLElement<bool>("RawEnabled", this.RawEnabled));
    Node.Add(LegacyPropertyXMLHelper.BuildXMLElement<LegacyPropertyDisplayLEDShiftBracketsGear>("ForwardGears", this.ForwardGears));
    Node.Add(LegacyPropertyXMLHelper.BuildXMLElement<LegacyPropertyDisplayLEDShiftBracketsGear>("BackwardGears", this.BackwardGears));
    Node.Add(this.DefaultGear.BuildXMLElement("DefaultGear"));
    return Node;
  }
  /// <summary>
  /// All seven children are required; the first one missing or unreadable is logged by name and the
  /// load ends with null.
  /// </summary>
  public static LegacyPropertyDisplayLEDShiftBrackets FromXMLElement(XElement Node)
  {
    if (Node == null)
    {
      return null;
    }
    Dictionary<string, XElement> Childrens = LegacyPropertyXMLHelper.Childrens2Dict(Node);
    if (Childrens == null)
    {
      return null;

    }
    int? _RawMin = LegacyPropertyXMLHelper.StructTypeFromXMLElement<int>(LegacyPropertyXMLHelper.GetNode(Childrens, "RawMin"));
    if (_RawMin == null)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "RawMin"));
      return null;
    }
    int? _RawMax = LegacyPropertyXMLHelper.StructTypeFromXMLElement<int>(LegacyPropertyXMLHelper.GetNode(Childrens, "RawMax"));
    if (_RawMax == null)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "RawMax"));
      return null;
    }
    bool? _UsePerGearFeature = LegacyPropertyXMLHelper.StructTypeFromXMLElement<bool>(LegacyPropertyXMLHelper.GetNode(Childrens, "UsePerGearFeature"));
    if (_UsePerGearFeature == null)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "UsePerGearFeature"));
      return null;
    }

    bool? _RawEnabled = LegacyPropertyXMLHelper.StructTypeFromXMLElement<bool>(LegacyPropertyXMLHelper.GetNode(Childrens, "RawEnabled"));
    if (_RawEnabled == null)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "RawEnabled"));
      return null;
    }
    var ForwardGears = LegacyPropertyXMLHelper.FromXMLElement<LegacyPropertyDisplayLEDShiftBracketsGear>(LegacyPropertyXMLHelper.GetNode(Childrens, "ForwardGears"));
    if (ForwardGears == null)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "ForwardGears"));
      return null;
    }
    var BackwardGears = LegacyPropertyXMLHelper.FromXMLElement<LegacyPropertyDisplayLEDShiftBracketsGear>(LegacyPropertyXMLHelper.GetNode(Childrens, "BackwardGears"));
    if (BackwardGears == null)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "BackwardGears"));
      return null;
    }
    LegacyPropertyDisplayLEDShiftBracketsGear DefaultGear = LegacyPropertyDisplayLEDShiftBracketsGear.FromXMLElement(LegacyPropertyXMLHelper.GetNode(Childrens, "DefaultGear"));
    if (DefaultGear == null)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "DefaultGear"));
      return null;
    }

    // These assignments replace what the constructor created, including its single default forward
    // gear.
    LegacyPropertyDisplayLEDShiftBrackets Last = new LegacyPropertyDisplayLEDShiftBrackets {
 RawMin = (int) _RawMin,
 RawMax = (int) _RawMax,
 UsePerGearFeature = ((bool)_UsePerGearFeature),
 RawEnabled = ((bool)_RawEnabled),
 BackwardGears = BackwardGears,
 ForwardGears = ForwardGears,
 DefaultGear = DefaultGear
    };
    // Trimming after load means an element with more than 9 forward or more than 1 reverse entries
    // loads with the extra entries dropped.
    Last.PrivateSetGears2Limit();
    return Last;
  }
  #endregion Serialization

  /// <summary>
  /// When Default is true, the Gear argument is ignored and DefaultGear is replaced. Otherwise Gear
  /// must pass IsGearAvaiable, or nothing changes and false is returned. The given object is stored
  /// as is, not copied.
  /// </summary>
  public bool SetGearProperty(LegacyPropertyDisplayLEDShiftBracketsGear GearProperty, int Gear, bool Default) {
    if (Default)
    {
      this.DefaultGear = GearProperty;
      return true;
    }
    if (!this.IsGearAvaiable(Gear))
    {
      return false;
    }
    // Negative gears index the reverse list, so gear -1 writes BackwardGears[0].
    if (Gear < 0)
    {
      this.BackwardGears[-Gear - 1] = GearProperty;
    }
    if (Gear >= 0)
    {
      this.ForwardGears[Gear] = GearProperty;
    }
    return true;
  }
  /// <summary>
  /// Appends the same object as the last forward entry rather than a copy, so both slots refer to
  /// one instance until SetGearProperty replaces one of them. An empty list receives DefaultGear
  /// itself.
  /// </summary>
  public void AddForwardGearProperty()
  {
    if (this.ForwardGears.Count != 0)
    {
      this.ForwardGears.Add(this.ForwardGears[this.ForwardGears.Count - 1]);
    }
    else
    {
      this.ForwardGears.Add(this.DefaultGear);
    }
    // Adding at the limit is undone here: with 9 forward entries the append makes 10, the trim
    // removes it again, and the count stays 9.
    this.PrivateSetGears2Limit();
  }

  /// <summary>
  /// Works like AddForwardGearProperty on the reverse list. With MaxBackwardGears at 1, any add
  /// after the first entry is always trimmed away.
  /// </summary>
  public void AddBackwardGearProperty()
  {
    if (this.BackwardGears.Count != 0)
    {
      this.BackwardGears.Add(this.BackwardGears[this.BackwardGears.Count - 1]);
    }
    else
    {
      this.BackwardGears.Add(this.DefaultGear);
    }
    this.PrivateSetGears2Limit();
  }

  /// <summary>
  /// This method never empties the forward list: when one entry is left, it is replaced by
  /// DefaultGear instead of removed. An already empty list only logs an error.
  /// </summary>
  public void DeleteForwardGear()
  {
    if(this.ForwardGears.Count == 0)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, "Try to delete Gear on empty List");
    }
    else if (this.ForwardGears.Count == 1)
    {
      this.ForwardGears[0] = this.DefaultGear;
    }
    else
    {
      this.ForwardGears.RemoveAt(this.ForwardGears.Count - 1);
    }
  }
  /// <summary>
  /// Unlike the forward list, the reverse list can be emptied here, after which MinGear is 0.
  /// </summary>
  public void DeleteBackwardGear()
  {
    if (this.BackwardGears.Count == 0)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, "Try to delete Gear on empty List");
    }
    else {
      this.BackwardGears.RemoveAt(this.BackwardGears.Count - 1);
    }

  }
  /// <summary>
  /// With 3 forward and 1 reverse entries, MinGear is -1 and MaxGear is 3, although the highest
  /// valid forward index is 2.
  /// </summary>
  public int MinGear => -BackwardGears.Count();
  public int MaxGear => ForwardGears.Count();

  /// <summary>
  /// Unknown gears get DefaultGear rather than an error. Trace with 3 forward and 1 reverse
  /// entries: gear 2 returns ForwardGears[2]; gear -1 gives Backwards 0 and returns
  /// BackwardGears[0]; gear 3 or -2 falls through to DefaultGear.
  /// </summary>
  public LegacyPropertyDisplayLEDShiftBracketsGear GetGearProperty(int Gear)
  {
    if (Gear >= 0 && Gear < ForwardGears.Count)
    {
      return ForwardGears[Gear];
    }
    // For a non-negative gear this value is negative and fails the range check, so only negative
    // gears reach the reverse list.
    int Backwards = -Gear - 1;
    if (Backwards >= 0 && Backwards < BackwardGears.Count)
    {
      return BackwardGears[Backwards];
    }
    return DefaultGear;
  }

  /// <summary>
  /// True only when ClampGear returns the gear unchanged; SetGearProperty relies on this before
  /// indexing a list.
  /// </summary>
  public bool IsGearAvaiable(int Gear) {

    return ClampGear(Gear) == Gear;
  }
  /// <summary>
  /// Pulls a gear number into the configured range. Positive gears past the last forward index
  /// become ForwardGears.Count-1, and negative gears beyond the reverse count become
  /// -BackwardGears.Count. With 3 forward and 1 reverse entries, 5 gives 2 and -3 gives -1. Gear 0
  /// skips the forward check and is always returned as 0.
  /// </summary>
  public int ClampGear(int CurrentGear)
  {
    if (CurrentGear > 0)
    {
      if (CurrentGear >= ForwardGears.Count)
      {
        return ForwardGears.Count-1;
      }
      return CurrentGear;
    }
    else if(-CurrentGear > BackwardGears.Count)
    {
      return -BackwardGears.Count;
    }
    return CurrentGear;

  }
}

/// <summary>
/// Root settings object: one priority item per telemetry value, plus IsEnabled and the
/// shift-bracket settings. Every item starts at PRIO_OFF and IsEnabled starts false.
/// </summary>
public class LegacyPropertyDisplayLED : LegacyPropertyIXMLserializable
{
  public LegacyPropertyDisplayLEDItem Speed = new LegacyPropertyDisplayLEDItem(LED_PRIORITY_LEVEL.PRIO_OFF);
  public LegacyPropertyDisplayLEDItem iRPM  = new LegacyPropertyDisplayLEDItem(LED_PRIORITY_LEVEL.PRIO_OFF);
  public LegacyPropertyDisplayLEDItem Fuel_I  = new LegacyPropertyDisplayLEDItem(LED_PRIORITY_LEVEL.PRIO_OFF);
  public LegacyPropertyDisplayLEDItem Gear  = new LegacyPropertyDisplayLEDItem(LED_PRIORITY_LEVEL.PRIO_OFF);
  public LegacyPropertyDisplayLEDItem TCGraphics  = new LegacyPropertyDisplayLEDItem(LED_PRIORITY_LEVEL.PRIO_OFF);
  public LegacyPropertyDisplayLEDItem IsTcInAction  = new LegacyPropertyDisplayLEDItem(LED_PRIORITY_LEVEL.PRIO_OFF);
  public LegacyPropertyDisplayLEDItem ABSGraphics  = new LegacyPropertyDisplayLEDItem(LED_PRIORITY_LEVEL.PRIO_OFF);
  public LegacyPropertyDisplayLEDItem IsAbsInAction  = new LegacyPropertyDisplayLEDItem(LED_PRIORITY_LEVEL.PRIO_OFF);
  public LegacyPropertyDisplayLEDItem EngineMap  = new LegacyPropertyDisplayLEDItem(LED_PRIORITY_LEVEL.PRIO_OFF);
  public LegacyPropertyDisplayLEDItem IsDrsAllowed  = new LegacyPropertyDisplayLEDItem(LED_PRIORITY_LEVEL.PRIO_OFF);
  public LegacyPropertyDisplayLEDItem IsPitLimiterOn  = new LegacyPropertyDisplayLEDItem(LED_PRIORITY_LEVEL.PRIO_OFF);
  public LegacyPropertyDisplayLEDItem IsInPitLedDisplay  = new LegacyPropertyDisplayLEDItem(LED_PRIORITY_LEVEL.PRIO_OFF);
  public LegacyPropertyDisplayLEDItem LapNumber  = new LegacyPropertyDisplayLEDItem(LED_PRIORITY_LEVEL.PRIO_OFF);
  public LegacyPropertyDisplayLEDItem Position  = new LegacyPropertyDisplayLEDItem(LED_PRIORITY_LEVEL.PRIO_OFF);
  public LegacyPropertyDisplayLEDItem Sector  = new LegacyPropertyDisplayLEDItem(LED_PRIORITY_LEVEL.PRIO_OFF);
  public LegacyPropertyDisplayLEDItem iERS    = new LegacyPropertyDisplayLEDItem(LED_PRIORITY_LEVEL.PRIO_OFF);
  public LegacyPropertyDisplayLEDItem iBrakeBias = new LegacyPropertyDisplayLEDItem(LED_PRIORITY_LEVEL.PRIO_OFF);


  public bool  IsEnabled = false;
  /// <summary>
  /// Each new object gets its own shift-bracket set, which starts with one default forward gear.
  /// </summary>
  public LegacyPropertyDisplayLEDShiftBrackets ShiftBracketsProperty = new LegacyPropertyDisplayLEDShiftBrackets();



  /// <summary>
  /// Deep copy through each member's Copy, so the result shares no item, gear or list objects with
  /// the source.
  /// </summary>
  public LegacyPropertyDisplayLED Copy()
  {
    return new LegacyPropertyDisplayLED
    {
      Speed = this.Speed.Copy(),
      iRPM  = this.iRPM.Copy(),
      Fuel_I  = this.Fuel_I.Copy(),
      Gear  = this.Gear.Copy(),
      TCGraphics    = this.TCGraphics .Copy(),
      IsTcInAction  = this.IsTcInAction.Copy(),
      ABSGraphics = this.ABSGraphics.Copy(),
      IsAbsInAction = this.IsAbsInAction.Copy(),
      EngineMap = this.EngineMap.Copy(),
      IsDrsAllowed = this.IsDrsAllowed.Copy(),
      IsPitLimiterOn = this.IsPitLimiterOn.Copy(),
      IsInPitLedDisplay = this.IsInPitLedDisplay.Copy(),
      LapNumber = this.LapNumber.Copy(),
      Position = this.Position.Copy(),
      Sector = this.Sector.Copy(),
      iERS  = this.iERS  .Copy(),
      iBrakeBias = this.iBrakeBias.Copy(),
      IsEnabled = this.IsEnabled,
      ShiftBracketsProperty = this.ShiftBracketsProperty.Copy()
    };
  }
  #region Serialization
  /// <summary>
  /// Each child element is named after its field, and FromXMLElement looks up the same names. A
  /// renamed field therefore needs matching changes on both sides to keep existing elements
  /// loadable.
  /// </summary>
  public XElement BuildXMLElement(string name)
  {
    XElement Node = new XElement(name);
    Node.Add(Speed.BuildXMLElement("Speed"));
    Node.Add(iRPM.BuildXMLElement("iRPM"));
    Node.Add(Fuel_I.BuildXMLElement("Fuel_I"));
    Node.Add(Gear.BuildXMLElement("Gear"));
    Node.Add(TCGraphics.BuildXMLElement("TCGraphics"));
    Node.Add(IsTcInAction.BuildXMLElement("IsTcInAction"));
    Node.Add(ABSGraphics.BuildXMLElement("ABSGraphics"));
    Node.Add(IsAbsInAction.BuildXMLElement("IsAbsInAction"));
    Node.Add(EngineMap.BuildXMLElement("EngineMap"));
    Node.Add(IsDrsAllowed.BuildXMLElement("IsDrsAllowed"));
    Node.Add(IsPitLimiterOn.BuildXMLElement("IsPitLimiterOn"));
    Node.Add(IsInPitLedDisplay.BuildXMLElement("IsInPitLedDisplay"));
    Node.Add(LapNumber.BuildXMLElement("LapNumber"));
    Node.Add(Position.BuildXMLElement("Position"));
    Node.Add(Sector.BuildXMLElement("Sector"));
    Node.Add(iERS.BuildXMLElement("iERS"));
    Node.Add(iBrakeBias.BuildXMLElement("iBrakeBias"));
    Node.Add(LegacyPropertyXMLHelper.StructTypeBuildXMLElement<bool>("IsEnabled", this.IsEnabled));
    Node.Add(ShiftBracketsProperty.BuildXMLElement("ShiftBracketsProperty"));

    return Node;
  }
  /// <summary>
  /// Reads the shift-bracket set first, then each item in turn. Any failure logs the missing name
  /// and returns null for the whole object instead of using defaults for that part. An item whose
  /// priority number is out of range still loads, as PRIO_OFF.
  /// </summary>
  public static LegacyPropertyDisplayLED FromXMLElement(XElement Node)
  {
    if (Node == null)
    {
      return null;
    }
    Dictionary<string, XElement> Childrens = LegacyPropertyXMLHelper.Childrens2Dict(Node);
    if (Childrens == null)
    {
      return null;

    }
    LegacyPropertyDisplayLEDShiftBrackets _ShiftBracketsProperty = LegacyPropertyDisplayLEDShiftBrackets.FromXMLElement(LegacyPropertyXMLHelper.GetNode(Childrens, "ShiftBracketsProperty"));
    if (_ShiftBracketsProperty == null)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "ShiftBracketsProperty"));
      return null;
    }
    LegacyPropertyDisplayLEDItem Speed = LegacyPropertyDisplayLEDItem.FromXMLElement(LegacyPropertyXMLHelper.GetNode(Childrens, "Speed"));
    if (Speed == null)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "Speed"));
      return null;
    }
    LegacyPropertyDisplayLEDItem iRPM = LegacyPropertyDisplayLEDItem.FromXMLElement(LegacyPropertyXMLHelper.GetNode(Childrens, "iRPM"));
    if (iRPM == null)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "iRPM"));
      return null;
    }
    LegacyPropertyDisplayLEDItem Fuel_I = LegacyPropertyDisplayLEDItem.FromXMLElement(LegacyPropertyXMLHelper.GetNode(Childrens, "Fuel_I"));
    if (Fuel_I == null)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "Fuel_I"));
      return null;
    }
    LegacyPropertyDisplayLEDItem Gear = LegacyPropertyDisplayLEDItem.FromXMLElement(LegacyPropertyXMLHelper.GetNode(Childrens, "Gear"));
    if (Gear == null)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "Gear"));
      return null;
    }
    LegacyPropertyDisplayLEDItem TCGraphics = LegacyPropertyDisplayLEDItem.FromXMLElement(LegacyPropertyXMLHelper.GetNode(Childrens, "TCGraphics"));
    if (TCGraphics == null)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "TCGraphics"));
      return null;
    }
    LegacyPropertyDisplayLEDItem IsTcInAction = LegacyPropertyDisplayLEDItem.FromXMLElement(LegacyPropertyXMLHelper.GetNode(Childrens, "IsTcInAction"));
    if (IsTcInAction == null)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "IsTcInAction"));
      return null;
    }
    LegacyPropertyDisplayLEDItem ABSGraphics = LegacyPropertyDisplayLEDItem.FromXMLElement(LegacyPropertyXMLHelper.GetNode(Childrens, "ABSGraphics"));
    if (ABSGraphics == null)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "ABSGraphics"));
      return null;
    }
    LegacyPropertyDisplayLEDItem IsAbsInAction = LegacyPropertyDisplayLEDItem.FromXMLElement(LegacyPropertyXMLHelper.GetNode(Childrens, "IsAbsInAction"));
    if (IsAbsInAction == null)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "IsAbsInAction"));
      return null;
    }
    LegacyPropertyDisplayLEDItem EngineMap = LegacyPropertyDisplayLEDItem.FromXMLElement(LegacyPropertyXMLHelper.GetNode(Childrens, "EngineMap"));
    if (EngineMap == null)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "EngineMap"));
      return null;
    }
    LegacyPropertyDisplayLEDItem IsDrsAllowed = LegacyPropertyDisplayLEDItem.FromXMLElement(LegacyPropertyXMLHelper.GetNode(Childrens, "IsDrsAllowed"));
    if (IsDrsAllowed == null)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "IsDrsAllowed"));
      return null;
    }
    LegacyPropertyDisplayLEDItem IsPitLimiterOn = LegacyPropertyDisplayLEDItem.FromXMLElement(LegacyPropertyXMLHelper.GetNode(Childrens, "IsPitLimiterOn"));
    if (IsPitLimiterOn == null)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "IsPitLimiterOn"));
      return null;
    }
    LegacyPropertyDisplayLEDItem IsInPitLedDisplay = LegacyPropertyDisplayLEDItem.FromXMLElement(LegacyPropertyXMLHelper.GetNode(Childrens, "IsInPitLedDisplay"));
    if (IsInPitLedDisplay == null)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "IsInPitLedDisplay"));
      return null;
    }
    LegacyPropertyDisplayLEDItem LapNumber = LegacyPropertyDisplayLEDItem.FromXMLElement(LegacyPropertyXMLHelper.GetNode(Childrens, "LapNumber"));
    if (LapNumber == null)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "LapNumber"));
      return null;
    }
    LegacyPropertyDisplayLEDItem Position = LegacyPropertyDisplayLEDItem.FromXMLElement(LegacyPropertyXMLHelper.GetNode(Childrens, "Position"));
    if (Position == null)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "Position"));
      return null;
    }
    LegacyPropertyDisplayLEDItem Sector = LegacyPropertyDisplayLEDItem.FromXMLElement(LegacyPropertyXMLHelper.GetNode(Childrens, "Sector"));
    if (Sector == null)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "Sector"));
      return null;
    }
    LegacyPropertyDisplayLEDItem iERS = LegacyPropertyDisplayLEDItem.FromXMLElement(LegacyPropertyXMLHelper.GetNode(Childrens, "iERS"));
    if (iERS == null)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "iERS"));
      return null;
    }
    LegacyPropertyDisplayLEDItem iBrakeBias = LegacyPropertyDisplayLEDItem.FromXMLElement(LegacyPropertyXMLHelper.GetNode(Childrens, "iBrakeBias"));
    if (iBrakeBias == null)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "iBrakeBias"));
      return null;
    }
    // IsEnabled has no fallback here: an element without it is rejected even when every item
    // loaded.
    bool? IsEnabled = LegacyPropertyXMLHelper.StructTypeFromXMLElement<bool>(LegacyPropertyXMLHelper.GetNode(Childrens, "IsEnabled"));
    if (IsEnabled == null)
    {
      LOGGER.Trace(LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "IsEnabled"));
      return null;
    }

    // Each loaded part was built fresh by its own FromXMLElement, so it is used directly without
    // copying.
    return new LegacyPropertyDisplayLED
    {
      Speed = Speed,
      iRPM = iRPM,
      Fuel_I = Fuel_I,
      Gear = Gear,
      TCGraphics = TCGraphics,
      IsTcInAction = IsTcInAction,
      ABSGraphics = ABSGraphics,
      IsAbsInAction = IsAbsInAction,
      EngineMap = EngineMap,
      IsDrsAllowed = IsDrsAllowed,
      IsPitLimiterOn = IsPitLimiterOn,
      IsInPitLedDisplay = IsInPitLedDisplay,
      LapNumber = LapNumber,
      Position = Position,
      Sector = Sector,
      iERS = iERS,
      iBrakeBias = iBrakeBias,
      IsEnabled = (bool) IsEnabled,
      ShiftBracketsProperty = _ShiftBracketsProperty
    };
  }
  #endregion Serialization
}

/// <summary>
/// Shared constants for rev-LED handling.
/// </summary>
public static class RevLedConstants
{
  /// <summary>
  /// A mutable static field rather than a const, so it is read at run time and any code can
  /// reassign it for all users.
  /// </summary>
  public static int DefaultLedColors = 9;

}
