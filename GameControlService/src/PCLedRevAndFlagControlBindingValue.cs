/*
 * Keeps the colours of nine LEDs as nine 4-bit colour indexes mirrored into one packed 36-bit
 * number in the inherited LongValue, with LED 1 in bits 32–35 down to LED 9 in bits 0–3. Each
 * index setter rewrites its own nibble of LongValue, and the LedColorSet overloads,
 * LedColorSetFromValue and LedDefaultColorApply unpack a packed number back through those same
 * setters. UI commands drive the editing: a press-down opens one LED's palette flag and the
 * release closes it, or, when SingleColor is positive, the release toggles that LED between 0 and
 * SingleColor. The disabled state is read from the current user's registry at construction, and
 * stored colours are loaded by LedColorSetUsingDefaultOrRegistry, which falls back to
 * DefaultValue.
 */
using System;


using System.Windows.Input;

namespace GameControlService
{
/// <summary>
/// Binding value for one rev or flag LED group; the base class receives typeof(long) as its value
/// type, and this class keeps the packed colour number in the inherited LongValue.
/// </summary>
public class PCLedRevAndFlagControlBindingValue : global::GameControlService.Features.ControlBindingValue {
  private string m_Key;
  private bool m_IsColorSettable;
  /// <summary>
  /// A positive value switches the press handlers from palette mode to direct toggling, where a
  /// released LED flips between 0 and this colour index; zero or negative keeps palette mode.
  /// </summary>
  private int m_SingleColor;
  /// <summary>
  /// The nine colour indexes are cached copies of the nibbles in LongValue; they stay in step only
  /// because every write goes through the property setters below.
  /// </summary>
  private int m_LedColorIndex1;
  private int m_LedColorIndex2;
  private int m_LedColorIndex3;
  private int m_LedColorIndex4;
  private int m_LedColorIndex5;
  private int m_LedColorIndex6;
  private int m_LedColorIndex7;
  private int m_LedColorIndex8;
  private int m_LedColorIndex9;
  private bool m_HasInterval;
  private bool m_HasRevLedInterval;
  private string m_Hint;
  private int m_Interval;
  private bool m_IsDisabled;
  private bool m_IsSupported;
  private bool m_IsTelemetryAvailable;
  private bool m_IsOnTelemetryList;
  /// <summary>
  /// Twelve palette-open flags exist, but the press handlers only ever touch flags 0 to 8, one per
  /// LED, with flag 0 belonging to LedColorIndex1.
  /// </summary>
  private bool m_IsPaletteOpen0;
  private bool m_IsPaletteOpen1;
  private bool m_IsPaletteOpen2;
  private bool m_IsPaletteOpen3;
  private bool m_IsPaletteOpen4;
  private bool m_IsPaletteOpen5;
  private bool m_IsPaletteOpen6;
  private bool m_IsPaletteOpen7;
  private bool m_IsPaletteOpen8;
  private bool m_IsPaletteOpen9;
  private bool m_IsPaletteOpen10;
  private bool m_IsPaletteOpen11;
  /// <summary>
  /// Flash variant of the palette flags, driven by LedFlashPressedDown and LedFlashPressedUp with
  /// the same 0-to-8 mapping.
  /// </summary>
  private bool m_IsPaletteFlashOpen0;
  private bool m_IsPaletteFlashOpen1;
  private bool m_IsPaletteFlashOpen2;
  private bool m_IsPaletteFlashOpen3;
  private bool m_IsPaletteFlashOpen4;
  private bool m_IsPaletteFlashOpen5;
  private bool m_IsPaletteFlashOpen6;
  private bool m_IsPaletteFlashOpen7;
  private bool m_IsPaletteFlashOpen8;
  private bool m_IsPaletteFlashOpen9;
  private bool m_IsPaletteFlashOpen10;
  private bool m_IsPaletteFlashOpen11;
  private int m_Brightness;
  /// <summary>
  /// Command backing fields start null and are created on first read of their property, then
  /// reused.
  /// </summary>
  private ICommand m_LedDisabled;
  private ICommand m_RpmValuesDisabled;
  private ICommand m_LedPressedDown;
  private ICommand m_LedPressedUp;
  private ICommand m_LedFlashPressedDown;
  private ICommand m_LedFlashPressedUp;
  /// <summary>
  /// Leaves every index at 0, so LongValue is not touched until a setter receives a non-zero value.
  /// </summary>
  public PCLedRevAndFlagControlBindingValue() : base() {}
  /// <summary>
  /// Copies settings property by property, so every change notification fires on the new object as
  /// the values arrive.
  /// </summary>
  public PCLedRevAndFlagControlBindingValue(PCLedRevAndFlagControlBindingValue Copy) : base(Copy) {
    // Marks the new object as a clone in the inherited flag before any property is assigned.
    this.m_IsClone = true;
    this.RequiredTelemetry = Copy.RequiredTelemetry;
    this.Key = Copy.Key;
    this.SingleColor = Copy.SingleColor;
    // Each index goes through its setter, which merges the nibble into LongValue only when the
    // copied index differs from the fresh field's 0.
    this.LedColorIndex1 = Copy.LedColorIndex1;
    this.LedColorIndex2 = Copy.LedColorIndex2;
    this.LedColorIndex3 = Copy.LedColorIndex3;
    this.LedColorIndex4 = Copy.LedColorIndex4;
    this.LedColorIndex5 = Copy.LedColorIndex5;
    this.LedColorIndex6 = Copy.LedColorIndex6;
    this.LedColorIndex7 = Copy.LedColorIndex7;
    this.LedColorIndex8 = Copy.LedColorIndex8;
    this.LedColorIndex9 = Copy.LedColorIndex9;
    this.HasInterval = Copy.HasInterval;
    this.Hint = Copy.Hint;
    this.Interval = Copy.Interval;
    this.IsDisabled = Copy.IsDisabled;
    this.IsDisabledByDefault = Copy.IsDisabledByDefault;
    this.IsTelemetryAvailable = Copy.IsTelemetryAvailable;
    this.IsOnTelemetryList = Copy.IsOnTelemetryList;
    this.IsPaletteOpen0 = Copy.IsPaletteOpen0;
    this.IsPaletteOpen1 = Copy.IsPaletteOpen1;
    this.IsPaletteOpen2 = Copy.IsPaletteOpen2;
    this.IsPaletteOpen3 = Copy.IsPaletteOpen3;
    this.IsPaletteOpen4 = Copy.IsPaletteOpen4;
    this.IsPaletteOpen5 = Copy.IsPaletteOpen5;
    this.IsPaletteOpen6 = Copy.IsPaletteOpen6;
    this.IsPaletteOpen7 = Copy.IsPaletteOpen7;
    this.IsPaletteOpen8 = Copy.IsPaletteOpen8;
    this.IsPaletteOpen9 = Copy.IsPaletteOpen9;
    this.IsPaletteOpen10 = Copy.IsPaletteOpen10;
    this.IsPaletteOpen11 = Copy.IsPaletteOpen11;
    this.IsPaletteFlashOpen0 = Copy.IsPaletteFlashOpen0;
    this.IsPaletteFlashOpen1 = Copy.IsPaletteFlashOpen1;
    this.IsPaletteFlashOpen2 = Copy.IsPaletteFlashOpen2;
    this.IsPaletteFlashOpen3 = Copy.IsPaletteFlashOpen3;
    this.IsPaletteFlashOpen4 = Copy.IsPaletteFlashOpen4;
    this.IsPaletteFlashOpen5 = Copy.IsPaletteFlashOpen5;
    this.IsPaletteFlashOpen6 = Copy.IsPaletteFlashOpen6;
    this.IsPaletteFlashOpen7 = Copy.IsPaletteFlashOpen7;
    this.IsPaletteFlashOpen8 = Copy.IsPaletteFlashOpen8;
    this.IsPaletteFlashOpen9 = Copy.IsPaletteFlashOpen9;
    this.IsPaletteFlashOpen10 = Copy.IsPaletteFlashOpen10;
    this.IsPaletteFlashOpen11 = Copy.IsPaletteFlashOpen11;
    this.Brightness = Copy.Brightness;
  }
  /// <summary>
  /// Sets up a binding whose colour command toggles LEDs by their 1-based number, then loads the
  /// disabled flag from the registry.
  /// </summary>
  public PCLedRevAndFlagControlBindingValue (string key, string label, string xmlParentNode, string hint, bool isTelemetryAvailable, string registrySubkey, int order, bool isDisabledDefault, string[] requiredTelemetry, int iSingleColor = 0, bool isOnTelemetryList = true) : base(-1, typeof(long), key, xmlParentNode, label, global::GameControlService.Features.CBVDisplayType.LED_REVANDFLAG, registrySubkey, key, null, 0) {
    this.Key = key;
    this.Order = order;
    this.Label = label;
    this.Hint = hint;
    this.IsTelemetryAvailable = isTelemetryAvailable;
    this.IsOnTelemetryList = isOnTelemetryList;
    this.RequiredTelemetry = requiredTelemetry;
    this.SingleColor = iSingleColor;
    // Must be set before the registry read below, because it is the fallback when no stored value
    // is found.
    this.IsDisabledByDefault = isDisabledDefault;
    // The command parameter is converted to an int, so a numeric string such as "3" works, and the
    // LED number then picks a branch in PrivateGenericLedColorSet.
    this.Command = new PCUiCommandRelay(param => this.PrivateGenericLedColorSet(Convert.ToInt32(param)));
    bool value = false;
    // Looks up the value named key + "_IsDisabled" under RegistrySubkey, which is read here after
    // the base constructor has run; for key "Rev" the value name is "Rev_IsDisabled".
    bool gotValue = global::GameControlService.Features.PCUtilRegistry.GetRegistryValueCurrentUser(this.RegistrySubkey, this.Key + "_IsDisabled", ref value);
    // A stored value wins over the default only when the read reports success; otherwise the
    // default is used.
    this.IsDisabled = gotValue ? value : IsDisabledByDefault;
  }
  /// <summary>
  /// Same as the constructor above, but it also records hasRevLedInterval before the registry read.
  /// </summary>
  public PCLedRevAndFlagControlBindingValue (string key, string label, string xmlParentNode, string hint, bool isTelemetryAvailable, bool hasRevLedInterval, string registrySubkey, int order, bool isDisabledDefault, string[] requiredTelemetry, int iSingleColor = 0, bool isOnTelemetryList = true) : base(-1, typeof(long), key, xmlParentNode, label, global::GameControlService.Features.CBVDisplayType.LED_REVANDFLAG, registrySubkey, key, null, 0) {
    this.Key = key;
    this.Order = order;
    this.Label = label;
    this.Hint = hint;
    this.IsTelemetryAvailable = isTelemetryAvailable;
    this.HasRevLedInterval = hasRevLedInterval;
    this.IsOnTelemetryList = isOnTelemetryList;
    this.RequiredTelemetry = requiredTelemetry;
    this.SingleColor = iSingleColor;
    this.IsDisabledByDefault = isDisabledDefault;
    this.Command = new PCUiCommandRelay(param => this.PrivateGenericLedColorSet(Convert.ToInt32(param)));
    bool value = false;
    bool gotValue = global::GameControlService.Features.PCUtilRegistry.GetRegistryValueCurrentUser(this.RegistrySubkey, this.Key + "_IsDisabled", ref value);
    this.IsDisabled = gotValue ? value : IsDisabledByDefault;
  }
  /// <summary>
  /// A rev-LED strip binding (RPM, flash, pit lane, pit limiter) without registry or telemetry
  /// requirements: the colour command is installed and the interval stored as given.
  /// </summary>
  public PCLedRevAndFlagControlBindingValue (string key, string label, string xmlParentNode, string hint, bool isTelemetryAvailable = true, bool hasRevLedInterval = false, int interval = 0) : base(-1, typeof(long), key, xmlParentNode, label, global::GameControlService.Features.CBVDisplayType.LED_REVANDFLAG, "", key, null, 0) {
    this.Key = key;
    this.Label = label;
    this.Hint = hint;
    this.IsTelemetryAvailable = isTelemetryAvailable;
    this.HasRevLedInterval = hasRevLedInterval;
    this.Interval = interval;
    this.Command = new PCUiCommandRelay(param => this.PrivateGenericLedColorSet(Convert.ToInt32(param)));
  }
  /// <summary>
  /// Rebuilds the colour command with the same 1-based toggle handler the constructors install, for
  /// an object made without it, such as one from the parameterless or copy constructor.
  /// </summary>
  public void SetCommand () {
    this.Command = new PCUiCommandRelay(param => this.PrivateGenericLedColorSet(Convert.ToInt32(param)));
  }
  /// <summary>
  /// Loads the packed colour from the registry value named Key; if it is missing or holds -1,
  /// DefaultValue is unpacked instead.
  /// </summary>
  public void LedColorSetUsingDefaultOrRegistry () {
    long value = -1;
    // When the value is missing, the helper also creates it with the -1 held in value before this
    // test fails, so the default is used again on the next load.
    if (this.PrivateRegistryPropertyGet(this.RegistrySubkey, this.Key, ref value) && (-1 != value))
      this.LedColorSet(value);
     else
      this.LedColorSet(Convert.ToInt64(this.DefaultValue));
  }
  /// <summary>
  /// Unpacks nine 4-bit fields from high to low; for example 17179869187, which is 4 shifted left
  /// by 32 plus 3, gives LedColorIndex1 = 4, LedColorIndex9 = 3 and 0 for the rest. Bits above 35
  /// are ignored.
  /// </summary>
  public void LedColorSet (long CombinedLedColor) {
    this.LedColorIndex1 = (int) ((CombinedLedColor >> 32) & 15);
    this.LedColorIndex2 = (int) ((CombinedLedColor >> 28) & 15);
    this.LedColorIndex3 = (int) ((CombinedLedColor >> 24) & 15);
    this.LedColorIndex4 = (int) ((CombinedLedColor >> 20) & 15);
    this.LedColorIndex5 = (int) ((CombinedLedColor >> 16) & 15);
    this.LedColorIndex6 = (int) ((CombinedLedColor >> 12) & 15);
    this.LedColorIndex7 = (int) ((CombinedLedColor >> 8) & 15);
    this.LedColorIndex8 = (int) ((CombinedLedColor >> 4) & 15);
    this.LedColorIndex9 = (int) (CombinedLedColor & 15);
  }
  /// <summary>
  /// Re-derives the nine cached indexes from the current LongValue; each setter writes back the
  /// same nibble, so LongValue ends up unchanged.
  /// </summary>
  public void LedColorSetFromValue () {
    long combinedLedColor = this.LongValue;
    this.LedColorIndex1 = (int) ((combinedLedColor >> 32) & 15);
    this.LedColorIndex2 = (int) ((combinedLedColor >> 28) & 15);
    this.LedColorIndex3 = (int) ((combinedLedColor >> 24) & 15);
    this.LedColorIndex4 = (int) ((combinedLedColor >> 20) & 15);
    this.LedColorIndex5 = (int) ((combinedLedColor >> 16) & 15);
    this.LedColorIndex6 = (int) ((combinedLedColor >> 12) & 15);
    this.LedColorIndex7 = (int) ((combinedLedColor >> 8) & 15);
    this.LedColorIndex8 = (int) ((combinedLedColor >> 4) & 15);
    this.LedColorIndex9 = (int) (combinedLedColor & 15);
  }
  /// <summary>
  /// Assigns raw indexes without range checks; each must stay within 0 to 15, because the setters
  /// OR the shifted value into LongValue without masking it.
  /// </summary>
  public void LedColorSet (int ledColorIndex1, int ledColorIndex2, int ledColorIndex3, int ledColorIndex4, int ledColorIndex5, int ledColorIndex6, int ledColorIndex7, int ledColorIndex8, int ledColorIndex9) {
    this.LedColorIndex1 = ledColorIndex1;
    this.LedColorIndex2 = ledColorIndex2;
    this.LedColorIndex3 = ledColorIndex3;
    this.LedColorIndex4 = ledColorIndex4;
    this.LedColorIndex5 = ledColorIndex5;
    this.LedColorIndex6 = ledColorIndex6;
    this.LedColorIndex7 = ledColorIndex7;
    this.LedColorIndex8 = ledColorIndex8;
    this.LedColorIndex9 = ledColorIndex9;
  }
  /// <summary>
  /// Packs nine indexes into DefaultValue with the same layout as the setters, each step clearing
  /// one nibble before ORing the new one in. With all nine indexes set to 1, the result is
  /// 4581298449, which is 0x111111111.
  /// </summary>
  public void LedDefaultColorSet (int ledColorIndex1, int ledColorIndex2, int ledColorIndex3, int ledColorIndex4, int ledColorIndex5, int ledColorIndex6, int ledColorIndex7, int ledColorIndex8, int ledColorIndex9) {
    long value = 0;
    // Because value starts at 0, the masking steps change nothing here; they mirror the setters'
    // clear-then-set pattern. Indexes above 15 would spill into the neighbouring slot.
    value &= 4294967295L;
    value |= ((long) ledColorIndex1) << 32;
    value &= 64692944895L;
    value |= ((long) ledColorIndex2) << 28;
    value &= 68467818495L;
    value |= ((long) ledColorIndex3) << 24;
    value &= 68703748095L;
    value |= ((long) ledColorIndex4) << 20;
    value &= 68718493695L;
    value |= ((long) ledColorIndex5) << 16;
    value &= 68719415295L;
    value |= ((long) ledColorIndex6) << 12;
    value &= 68719472895L;
    value |= ((long) ledColorIndex7) << 8;
    value &= 68719476495L;
    value |= ((long) ledColorIndex8) << 4;
    value &= 68719476720L;
    // Slot 9 takes the low four bits directly, with no shift.
    value |= ledColorIndex9;
    // Only DefaultValue changes here; the live indexes stay as they are until LedDefaultColorApply
    // or a default fallback unpacks it.
    this.DefaultValue = Convert.ToInt64(value);
  }
  /// <summary>
  /// Restores both the colours and the disabled flag to their defaults, converting DefaultValue to
  /// a long for each of the nine extractions.
  /// </summary>
  public void LedDefaultColorApply () {
    this.LedColorIndex1 = (int) ((Convert.ToInt64(this.DefaultValue) >> 32) & 15);
    this.LedColorIndex2 = (int) ((Convert.ToInt64(this.DefaultValue) >> 28) & 15);
    this.LedColorIndex3 = (int) ((Convert.ToInt64(this.DefaultValue) >> 24) & 15);
    this.LedColorIndex4 = (int) ((Convert.ToInt64(this.DefaultValue) >> 20) & 15);
    this.LedColorIndex5 = (int) ((Convert.ToInt64(this.DefaultValue) >> 16) & 15);
    this.LedColorIndex6 = (int) ((Convert.ToInt64(this.DefaultValue) >> 12) & 15);
    this.LedColorIndex7 = (int) ((Convert.ToInt64(this.DefaultValue) >> 8) & 15);
    this.LedColorIndex8 = (int) ((Convert.ToInt64(this.DefaultValue) >> 4) & 15);
    this.LedColorIndex9 = (int) (Convert.ToInt64(this.DefaultValue) & 15);
    this.IsDisabled = this.IsDisabledByDefault;
  }
  public string[] RequiredTelemetry {get; set;}
  public bool IsDisabledByDefault {get; set;}
  /// <summary>
  /// Raises a change notification on every assignment, even when the value is the same.
  /// </summary>
  public string Key {
    get {

      return this.m_Key;
    }
    set {

      this.m_Key = value;
      base.OnPropertyChanged("Key");
    }
  }
  public bool IsColorSettable {
    get {

      return this.m_IsColorSettable;
    }
    set {

      this.m_IsColorSettable = value;
      base.OnPropertyChanged("IsColorSettable");
    }
  }
  /// <summary>
  /// Raises its notification unconditionally; a change here does not recolour LEDs that are already
  /// set.
  /// </summary>
  public int SingleColor {
    get {

      return this.m_SingleColor;
    }
    set {

      this.m_SingleColor = value;
      base.OnPropertyChanged("SingleColor");
    }
  }
  /// <summary>
  /// Index of LED 1, stored in bits 32–35 of LongValue.
  /// </summary>
  public int LedColorIndex1 {
    get {

      return this.m_LedColorIndex1;
    }
    set {

      // The guard skips both the LongValue rewrite and the notification when the value is
      // unchanged.
      if (this.m_LedColorIndex1 != value) {

        this.m_LedColorIndex1 = value;
        // The mask 4294967295 keeps bits 0–31 and clears bit 32 and everything above it, so slot 1
        // is replaced. For example, setting 4 over a LongValue of 3 gives 17179869187.
        this.LongValue = (this.LongValue & 4294967295L) | (((long) this.m_LedColorIndex1) << 32);
        base.OnPropertyChanged("LedColorIndex1");
      }
    }
  }
  public int LedColorIndex2 {
    get {

      return this.m_LedColorIndex2;
    }
    set {

      if (this.m_LedColorIndex2 != value) {

        this.m_LedColorIndex2 = value;
        // The mask 64692944895 keeps bits 32–35 and 0–27, clears slot 2 in bits 28–31 and drops
        // any bits above 35. Every later mask follows the same pattern, moving four bits lower
        // each time.
        this.LongValue = (this.LongValue & 64692944895L) | (((long) this.m_LedColorIndex2) << 28);
        base.OnPropertyChanged("LedColorIndex2");
      }
    }
  }
  public int LedColorIndex3 {
    get {

      return this.m_LedColorIndex3;
    }
    set {

      if (this.m_LedColorIndex3 != value) {

        this.m_LedColorIndex3 = value;
        this.LongValue = (this.LongValue & 68467818495L) | (((long) this.m_LedColorIndex3) << 24);
        base.OnPropertyChanged("LedColorIndex3");
      }
    }
  }
  public int LedColorIndex4 {
    get {

      return this.m_LedColorIndex4;
    }
    set {

      if (this.m_LedColorIndex4 != value) {

        this.m_LedColorIndex4 = value;
        this.LongValue = (this.LongValue & 68703748095L) | (((long) this.m_LedColorIndex4) << 20);
        base.OnPropertyChanged("LedColorIndex4");
      }
    }
  }
  public int LedColorIndex5 {
    get {

      return this.m_LedColorIndex5;
    }
    set {

      if (this.m_LedColorIndex5 != value) {

        this.m_LedColorIndex5 = value;
        this.LongValue = (this.LongValue & 68718493695L) | (((long) this.m_LedColorIndex5) << 16);
        base.OnPropertyChanged("LedColorIndex5");
      }
    }
  }
  public int LedColorIndex6 {
    get {

      return this.m_LedColorIndex6;
    }
    set {

      if (this.m_LedColorIndex6 != value) {

        this.m_LedColorIndex6 = value;
        this.LongValue = (this.LongValue & 68719415295L) | (((long) this.m_LedColorIndex6) << 12);
        base.OnPropertyChanged("LedColorIndex6");
      }
    }
  }
  public int LedColorIndex7 {
    get {

      return this.m_LedColorIndex7;
    }
    set {

      if (this.m_LedColorIndex7 != value) {

        this.m_LedColorIndex7 = value;
        this.LongValue = (this.LongValue & 68719472895L) | (((long) this.m_LedColorIndex7) << 8);
        base.OnPropertyChanged("LedColorIndex7");
      }
    }
  }
  public int LedColorIndex8 {
    get {

      return this.m_LedColorIndex8;
    }
    set {

      if (this.m_LedColorIndex8 != value) {

        this.m_LedColorIndex8 = value;
        this.LongValue = (this.LongValue & 68719476495L) | (((long) this.m_LedColorIndex8) << 4);
        base.OnPropertyChanged("LedColorIndex8");
      }
    }
  }
  public int LedColorIndex9 {
    get {

      return this.m_LedColorIndex9;
    }
    set {

      if (this.m_LedColorIndex9 != value) {

        this.m_LedColorIndex9 = value;
        // The mask 68719476720 clears only the low nibble within the 36-bit range; the index goes
        // in unshifted.
        this.LongValue = (this.LongValue & 68719476720L) | (long) this.m_LedColorIndex9;
        base.OnPropertyChanged("LedColorIndex9");
      }
    }
  }
  public bool HasInterval {
    get {

      return this.m_HasInterval;
    }
    set {

      if (this.m_HasInterval != value) {

        this.m_HasInterval = value;
        base.OnPropertyChanged("HasInterval");
      }
    }
  }
  public bool HasRevLedInterval {
    get {

      return this.m_HasRevLedInterval;
    }
    set {

      if (this.m_HasRevLedInterval != value) {

        this.m_HasRevLedInterval = value;
        base.OnPropertyChanged("HasRevLedInterval");
      }
    }
  }
  public string Hint {
    get {

      return this.m_Hint;
    }
    set {

      if (this.m_Hint != value) {

        this.m_Hint = value;
        base.OnPropertyChanged("Hint");
      }
    }
  }
  public int Interval {
    get {

      return this.m_Interval;
    }
    set {

      if (this.m_Interval != value) {

        this.m_Interval = value;
        base.OnPropertyChanged("Interval");
      }
    }
  }
  /// <summary>
  /// Flipped by both the LedDisabled and RpmValuesDisabled commands and reset by
  /// LedDefaultColorApply; nothing in this class writes it back to the registry.
  /// </summary>
  public bool IsDisabled {
    get {

      return this.m_IsDisabled;
    }
    set {

      if (this.m_IsDisabled != value) {

        this.m_IsDisabled = value;
        base.OnPropertyChanged("IsDisabled");
      }
    }
  }
  public bool IsSupported {
    get {

      return this.m_IsSupported;
    }
    set {

      if (this.m_IsSupported != value) {

        this.m_IsSupported = value;
        base.OnPropertyChanged("IsSupported");
      }
    }
  }
  public bool IsTelemetryAvailable {
    get {

      return this.m_IsTelemetryAvailable;
    }
    set {

      if (this.m_IsTelemetryAvailable != value) {

        this.m_IsTelemetryAvailable = value;
        base.OnPropertyChanged("IsTelemetryAvailable");
      }
    }
  }
  public bool IsOnTelemetryList {
    get {

      return this.m_IsOnTelemetryList;
    }
    set {

      if (this.m_IsOnTelemetryList != value) {

        this.m_IsOnTelemetryList = value;
        base.OnPropertyChanged("IsOnTelemetryList");
      }
    }
  }
  /// <summary>
  /// One per LED from 0 to 8, set on press-down and cleared on release in palette mode.
  /// </summary>
  public bool IsPaletteOpen0 {
    get {

      return this.m_IsPaletteOpen0;
    }
    set {

      if (this.m_IsPaletteOpen0 != value) {

        this.m_IsPaletteOpen0 = value;
        base.OnPropertyChanged("IsPaletteOpen0");
      }
    }
  }
  public bool IsPaletteOpen1 {
    get {

      return this.m_IsPaletteOpen1;
    }
    set {

      if (this.m_IsPaletteOpen1 != value) {

        this.m_IsPaletteOpen1 = value;
        base.OnPropertyChanged("IsPaletteOpen1");
      }
    }
  }
  public bool IsPaletteOpen2 {
    get {

      return this.m_IsPaletteOpen2;
    }
    set {

      if (this.m_IsPaletteOpen2 != value) {

        this.m_IsPaletteOpen2 = value;
        base.OnPropertyChanged("IsPaletteOpen2");
      }
    }
  }
  public bool IsPaletteOpen3 {
    get {

      return this.m_IsPaletteOpen3;
    }
    set {

      if (this.m_IsPaletteOpen3 != value) {

        this.m_IsPaletteOpen3 = value;
        base.OnPropertyChanged("IsPaletteOpen3");
      }
    }
  }
  public bool IsPaletteOpen4 {
    get {

      return this.m_IsPaletteOpen4;
    }
    set {

      if (this.m_IsPaletteOpen4 != value) {

        this.m_IsPaletteOpen4 = value;
        base.OnPropertyChanged("IsPaletteOpen4");
      }
    }
  }
  public bool IsPaletteOpen5 {
    get {

      return this.m_IsPaletteOpen5;
    }
    set {

      if (this.m_IsPaletteOpen5 != value) {

        this.m_IsPaletteOpen5 = value;
        base.OnPropertyChanged("IsPaletteOpen5");
      }
    }
  }
  public bool IsPaletteOpen6 {
    get {

      return this.m_IsPaletteOpen6;
    }
    set {

      if (this.m_IsPaletteOpen6 != value) {

        this.m_IsPaletteOpen6 = value;
        base.OnPropertyChanged("IsPaletteOpen6");
      }
    }
  }
  public bool IsPaletteOpen7 {
    get {

      return this.m_IsPaletteOpen7;
    }
    set {

      if (this.m_IsPaletteOpen7 != value) {

        this.m_IsPaletteOpen7 = value;
        base.OnPropertyChanged("IsPaletteOpen7");
      }
    }
  }
  public bool IsPaletteOpen8 {
    get {

      return this.m_IsPaletteOpen8;
    }
    set {

      if (this.m_IsPaletteOpen8 != value) {

        this.m_IsPaletteOpen8 = value;
        base.OnPropertyChanged("IsPaletteOpen8");
      }
    }
  }
  public bool IsPaletteOpen9 {
    get {

      return this.m_IsPaletteOpen9;
    }
    set {

      if (this.m_IsPaletteOpen9 != value) {

        this.m_IsPaletteOpen9 = value;
        base.OnPropertyChanged("IsPaletteOpen9");
      }
    }
  }
  public bool IsPaletteOpen10 {
    get {

      return this.m_IsPaletteOpen10;
    }
    set {

      if (this.m_IsPaletteOpen10 != value) {

        this.m_IsPaletteOpen10 = value;
        base.OnPropertyChanged("IsPaletteOpen10");
      }
    }
  }
  public bool IsPaletteOpen11 {
    get {

      return this.m_IsPaletteOpen11;
    }
    set {

      if (this.m_IsPaletteOpen11 != value) {

        this.m_IsPaletteOpen11 = value;
        base.OnPropertyChanged("IsPaletteOpen11");
      }
    }
  }
  public bool IsPaletteFlashOpen0 {
    get {

      return this.m_IsPaletteFlashOpen0;
    }
    set {

      if (this.m_IsPaletteFlashOpen0 != value) {

        this.m_IsPaletteFlashOpen0 = value;
        base.OnPropertyChanged("IsPaletteFlashOpen0");
      }
    }
  }
  public bool IsPaletteFlashOpen1 {
    get {

      return this.m_IsPaletteFlashOpen1;
    }
    set {

      if (this.m_IsPaletteFlashOpen1 != value) {

        this.m_IsPaletteFlashOpen1 = value;
        base.OnPropertyChanged("IsPaletteFlashOpen1");
      }
    }
  }
  public bool IsPaletteFlashOpen2 {
    get {

      return this.m_IsPaletteFlashOpen2;
    }
    set {

      if (this.m_IsPaletteFlashOpen2 != value) {

        this.m_IsPaletteFlashOpen2 = value;
        base.OnPropertyChanged("IsPaletteFlashOpen2");
      }
    }
  }
  public bool IsPaletteFlashOpen3 {
    get {

      return this.m_IsPaletteFlashOpen3;
    }
    set {

      if (this.m_IsPaletteFlashOpen3 != value) {

        this.m_IsPaletteFlashOpen3 = value;
        base.OnPropertyChanged("IsPaletteFlashOpen3");
      }
    }
  }
  public bool IsPaletteFlashOpen4 {
    get {

      return this.m_IsPaletteFlashOpen4;
    }
    set {

      if (this.m_IsPaletteFlashOpen4 != value) {

        this.m_IsPaletteFlashOpen4 = value;
        base.OnPropertyChanged("IsPaletteFlashOpen4");
      }
    }
  }
  public bool IsPaletteFlashOpen5 {
    get {

      return this.m_IsPaletteFlashOpen5;
    }
    set {

      if (this.m_IsPaletteFlashOpen5 != value) {

        this.m_IsPaletteFlashOpen5 = value;
        base.OnPropertyChanged("IsPaletteFlashOpen5");
      }
    }
  }
  public bool IsPaletteFlashOpen6 {
    get {

      return this.m_IsPaletteFlashOpen6;
    }
    set {

      if (this.m_IsPaletteFlashOpen6 != value) {

        this.m_IsPaletteFlashOpen6 = value;
        base.OnPropertyChanged("IsPaletteFlashOpen6");
      }
    }
  }
  public bool IsPaletteFlashOpen7 {
    get {

      return this.m_IsPaletteFlashOpen7;
    }
    set {

      if (this.m_IsPaletteFlashOpen7 != value) {

        this.m_IsPaletteFlashOpen7 = value;
        base.OnPropertyChanged("IsPaletteFlashOpen7");
      }
    }
  }
  public bool IsPaletteFlashOpen8 {
    get {

      return this.m_IsPaletteFlashOpen8;
    }
    set {

      if (this.m_IsPaletteFlashOpen8 != value) {

        this.m_IsPaletteFlashOpen8 = value;
        base.OnPropertyChanged("IsPaletteFlashOpen8");
      }
    }
  }
  public bool IsPaletteFlashOpen9 {
    get {

      return this.m_IsPaletteFlashOpen9;
    }
    set {

      if (this.m_IsPaletteFlashOpen9 != value) {

        this.m_IsPaletteFlashOpen9 = value;
        base.OnPropertyChanged("IsPaletteFlashOpen9");
      }
    }
  }
  public bool IsPaletteFlashOpen10 {
    get {

      return this.m_IsPaletteFlashOpen10;
    }
    set {

      if (this.m_IsPaletteFlashOpen10 != value) {

        this.m_IsPaletteFlashOpen10 = value;
        base.OnPropertyChanged("IsPaletteFlashOpen10");
      }
    }
  }
  public bool IsPaletteFlashOpen11 {
    get {

      return this.m_IsPaletteFlashOpen11;
    }
    set {

      if (this.m_IsPaletteFlashOpen11 != value) {

        this.m_IsPaletteFlashOpen11 = value;
        base.OnPropertyChanged("IsPaletteFlashOpen11");
      }
    }
  }
  /// <summary>
  /// Copied by the copy constructor; notifies on every assignment with no range check.
  /// </summary>
  public int Brightness {
    get {

      return this.m_Brightness;
    }
    set {

      this.m_Brightness = value;
      base.OnPropertyChanged("Brightness");
    }
  }
  /// <summary>
  /// Created on first access and reused afterwards, so bindings that read the property several
  /// times share one command instance.
  /// </summary>
  public ICommand LedDisabled {get {

      if (null == this.m_LedDisabled)
        this.m_LedDisabled = new PCUiCommandRelay(param=> {
        	this.PrivateLedDisabled();
        }
          );
      return this.m_LedDisabled;
    }}
  public ICommand RpmValuesDisabled {get {

      if (null == this.m_RpmValuesDisabled)
        this.m_RpmValuesDisabled = new PCUiCommandRelay(param=> {
        	this.PrivateRpmValuesDisabled();
        }
          );
      return this.m_RpmValuesDisabled;
    }}
  /// <summary>
  /// The command parameter is passed through unchanged and converted to a 0-based LED index by the
  /// handler.
  /// </summary>
  public ICommand LedPressedDown {get {

      if (null == this.m_LedPressedDown)
        this.m_LedPressedDown = new PCUiCommandRelay(param=> {
        	this.PrivateLedPressedDown(param);
        }
          );
      return this.m_LedPressedDown;
    }}
  public ICommand LedPressedUp {get {

      if (null == this.m_LedPressedUp)
        this.m_LedPressedUp = new PCUiCommandRelay(param=> {
        	this.PrivateLedPressedUp(param);
        }
          );
      return this.m_LedPressedUp;
    }}
  public ICommand LedFlashPressedDown {get {

      if (null == this.m_LedFlashPressedDown)
        this.m_LedFlashPressedDown = new PCUiCommandRelay(param=> {
        	this.PrivateLedFlashPressedDown(param);
        }
          );
      return this.m_LedFlashPressedDown;
    }}
  public ICommand LedFlashPressedUp {get {

      if (null == this.m_LedFlashPressedUp)
        this.m_LedFlashPressedUp = new PCUiCommandRelay(param=> {
        	this.PrivateLedFlashPressedUp(param);
        }
          );
      return this.m_LedFlashPressedUp;
    }}
  /// <summary>
  /// Opens the palette for the 0-based LED index in Param; indexes outside 0 to 8 do nothing.
  /// </summary>
  private void PrivateLedPressedDown (Object Param) {
    // In single-colour mode no palette is shown; the release handler toggles the LED instead.
    if (this.SingleColor > 0)
      return;
    // The conversion throws for a parameter that is not numeric, so bindings must pass an index
    // such as "0" to "8".
    int i = Convert.ToInt32(Param);
    if (0 == i)
      this.IsPaletteOpen0 = true;
     else if (1 == i)
      this.IsPaletteOpen1 = true;
     else if (2 == i)
      this.IsPaletteOpen2 = true;
     else if (3 == i)
      this.IsPaletteOpen3 = true;
     else if (4 == i)
      this.IsPaletteOpen4 = true;
     else if (5 == i)
      this.IsPaletteOpen5 = true;
     else if (6 == i)
      this.IsPaletteOpen6 = true;
     else if (7 == i)
      this.IsPaletteOpen7 = true;
     else if (8 == i)
      this.IsPaletteOpen8 = true;
    
  }
  /// <summary>
  /// Flash counterpart of PrivateLedPressedDown, with the same 0-to-8 mapping and the same
  /// single-colour short-circuit.
  /// </summary>
  private void PrivateLedFlashPressedDown (Object Param) {
    if (this.SingleColor > 0)
      return;
    int i = Convert.ToInt32(Param);
    if (0 == i)
      this.IsPaletteFlashOpen0 = true;
     else if (1 == i)
      this.IsPaletteFlashOpen1 = true;
     else if (2 == i)
      this.IsPaletteFlashOpen2 = true;
     else if (3 == i)
      this.IsPaletteFlashOpen3 = true;
     else if (4 == i)
      this.IsPaletteFlashOpen4 = true;
     else if (5 == i)
      this.IsPaletteFlashOpen5 = true;
     else if (6 == i)
      this.IsPaletteFlashOpen6 = true;
     else if (7 == i)
      this.IsPaletteFlashOpen7 = true;
     else if (8 == i)
      this.IsPaletteFlashOpen8 = true;
    
  }
  /// <summary>
  /// Lets code outside the command system trigger the same release handling as the LedPressedUp
  /// command.
  /// </summary>
  public void PublicLedPressedUp (Object Param) {
    this.PrivateLedPressedUp(Param);
  }
  /// <summary>
  /// Completes a press: in palette mode it closes the flag opened on press-down, and in
  /// single-colour mode it toggles the LED's colour.
  /// </summary>
  private void PrivateLedPressedUp (Object Param) {
    int i = Convert.ToInt32(Param);
    // The index is converted first because both branches need it.
    if (this.SingleColor > 0)
      this.PrivateSingleLedColorToggle(i);
     else if (0 == i)
      this.IsPaletteOpen0 = false;
     else if (1 == i)
      this.IsPaletteOpen1 = false;
     else if (2 == i)
      this.IsPaletteOpen2 = false;
     else if (3 == i)
      this.IsPaletteOpen3 = false;
     else if (4 == i)
      this.IsPaletteOpen4 = false;
     else if (5 == i)
      this.IsPaletteOpen5 = false;
     else if (6 == i)
      this.IsPaletteOpen6 = false;
     else if (7 == i)
      this.IsPaletteOpen7 = false;
     else if (8 == i)
      this.IsPaletteOpen8 = false;
    
  }
  /// <summary>
  /// Flash counterpart of PrivateLedPressedUp; in single-colour mode it toggles the same
  /// LedColorIndex fields as the normal release.
  /// </summary>
  private void PrivateLedFlashPressedUp (Object Param) {
    int i = Convert.ToInt32(Param);
    if (this.SingleColor > 0)
      this.PrivateSingleLedColorToggle(i);
     else if (0 == i)
      this.IsPaletteFlashOpen0 = false;
     else if (1 == i)
      this.IsPaletteFlashOpen1 = false;
     else if (2 == i)
      this.IsPaletteFlashOpen2 = false;
     else if (3 == i)
      this.IsPaletteFlashOpen3 = false;
     else if (4 == i)
      this.IsPaletteFlashOpen4 = false;
     else if (5 == i)
      this.IsPaletteFlashOpen5 = false;
     else if (6 == i)
      this.IsPaletteFlashOpen6 = false;
     else if (7 == i)
      this.IsPaletteFlashOpen7 = false;
     else if (8 == i)
      this.IsPaletteFlashOpen8 = false;
    
  }
  /// <summary>
  /// Both this handler and PrivateRpmValuesDisabled flip the same IsDisabled flag.
  /// </summary>
  private void PrivateLedDisabled () {
    this.IsDisabled = !this.IsDisabled;
  }
  private void PrivateRpmValuesDisabled () {
    this.IsDisabled = !this.IsDisabled;
  }
  /// <summary>
  /// Uses a 0-based index, so Idx 0 toggles LedColorIndex1; with SingleColor 5, an LED at 0 becomes
  /// 5, and any non-zero colour, 5 or otherwise, becomes 0.
  /// </summary>
  private void PrivateSingleLedColorToggle (int Idx) {
    if (0 == Idx)
      this.LedColorIndex1 = (0 == this.LedColorIndex1) ? this.SingleColor : 0;
     else if (1 == Idx)
      this.LedColorIndex2 = (0 == this.LedColorIndex2) ? this.SingleColor : 0;
     else if (2 == Idx)
      this.LedColorIndex3 = (0 == this.LedColorIndex3) ? this.SingleColor : 0;
     else if (3 == Idx)
      this.LedColorIndex4 = (0 == this.LedColorIndex4) ? this.SingleColor : 0;
     else if (4 == Idx)
      this.LedColorIndex5 = (0 == this.LedColorIndex5) ? this.SingleColor : 0;
     else if (5 == Idx)
      this.LedColorIndex6 = (0 == this.LedColorIndex6) ? this.SingleColor : 0;
     else if (6 == Idx)
      this.LedColorIndex7 = (0 == this.LedColorIndex7) ? this.SingleColor : 0;
     else if (7 == Idx)
      this.LedColorIndex8 = (0 == this.LedColorIndex8) ? this.SingleColor : 0;
     else if (8 == Idx)
      this.LedColorIndex9 = (0 == this.LedColorIndex9) ? this.SingleColor : 0;
    
  }
  /// <summary>
  /// Delegates to the copy constructor, so the clone gets the clone flag and the copied settings.
  /// </summary>
  public override Object Clone () {
    return new PCLedRevAndFlagControlBindingValue(this);
  }
  /// <summary>
  /// Returns the first binding whose Key matches Id exactly (case-sensitive string equality), or
  /// null when none matches or the collection is empty.
  /// </summary>
  public static PCLedRevAndFlagControlBindingValue Find (string Id, global::GameControlService.Features.PCControlBindingValueContainer Collection) {
    // The typed foreach casts every element, so the collection must hold only this binding type or
    // the loop throws InvalidCastException.
    foreach (PCLedRevAndFlagControlBindingValue iter in Collection.Values) {
      if (Id == iter.Key)
        return iter;
      
    }
    return null;
  }
	/// <summary>
	/// Uses a 1-based LED number, unlike the 0-based press handlers. LEDs 1–3 toggle between 0 and
	/// 4, LEDs 4–6 between 0 and 1, and LEDs 7–9 between 0 and 3; any non-zero colour turns off,
	/// and other numbers do nothing.
	/// </summary>
	private void PrivateGenericLedColorSet (int Idx) {
	    if (1 == Idx)
	      this.LedColorIndex1 = (0 == this.LedColorIndex1) ? 4 : 0;
	     else if (2 == Idx)
	      this.LedColorIndex2 = (0 == this.LedColorIndex2) ? 4 : 0;
	     else if (3 == Idx)
	      this.LedColorIndex3 = (0 == this.LedColorIndex3) ? 4 : 0;
	     else if (4 == Idx)
	      this.LedColorIndex4 = (0 != this.LedColorIndex4) ? 0 : 1;
	     else if (5 == Idx)
	      this.LedColorIndex5 = (0 != this.LedColorIndex5) ? 0 : 1;
	     else if (6 == Idx)
	      this.LedColorIndex6 = (0 != this.LedColorIndex6) ? 0 : 1;
	     else if (7 == Idx)
	      this.LedColorIndex7 = (0 == this.LedColorIndex7) ? 3 : 0;
	     else if (8 == Idx)
	      this.LedColorIndex8 = (0 == this.LedColorIndex8) ? 3 : 0;
	     else if (9 == Idx)
	      this.LedColorIndex9 = (0 == this.LedColorIndex9) ? 3 : 0;
	    
	}
  /// <summary>
  /// Reads a long from the current user's registry; on failure it creates the value using whatever
  /// Value holds and reports false, so callers treat false as "use the default".
  /// </summary>
  private bool PrivateRegistryPropertyGet (string LedSubkey, string Property, ref long Value) {
    if (global::GameControlService.Features.PCUtilRegistry.GetRegistryValueCurrentUser(LedSubkey, Property, ref Value))
      return true;
    
    // Value still holds the caller's initial value here, because the read failed.
    global::GameControlService.Features.PCUtilRegistry.CreateRegistryValueCurrentUser(LedSubkey, Property, Value);
    return false;
  }
  /// <summary>
  /// Boolean overload with the same read-or-create behaviour as the long version above.
  /// </summary>
  private bool PrivateRegistryPropertyGet (string LedSubkey, string Property, ref bool Value) {
    if (global::GameControlService.Features.PCUtilRegistry.GetRegistryValueCurrentUser(LedSubkey, Property, ref Value))
      return true;
    
    global::GameControlService.Features.PCUtilRegistry.CreateRegistryValueCurrentUser(LedSubkey, Property, Value);
    return false;
  }
}
}
