/*
 * Holds the lighting settings of one backlit wheel-rim button, or of the whole button set, as a
 * bindable value. It covers normal, event, pressed and rev-light colour channels, up to three
 * chosen telemetry items, and twelve 4-bit colour indices packed into the inherited LongValue.
 * Commands bound from the view open and close the display, rev-light and flag panels and a
 * per-button colour picker. Opening a panel backs up the RPM slider limits from the shared
 * backlight collection into the rev-light raw collection, and closing it copies them back.
 * Telemetry selection commands find per-button entries in the static PCUiUserControlTabLed
 * collections by keys such as Button3_RedTelemetry1 and write the chosen item's default colour and
 * id there. Packed colours are read from the current user's registry or from the default, and
 * IsDisabled is written back on every change unless the object is a clone.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Input;
using GameControlService.Features;
using GameControlService.Features.Feature_RevLed;
using System.Collections.ObjectModel;
using TelemetryItem = GameControlService.Features.PCGameTelemetryDataJsonShared.TelemetryItem;

namespace GameControlService
{
    /// <summary>
    /// Instances built by the two telemetry constructors own their own telemetry item table. Most
    /// commands, however, act on the static collections of PCUiUserControlTabLed rather than on
    /// this object, so the instance that runs a command need not be the one whose colours change.
    /// Rev-light mode, the panel flags and the picker flags live on each instance, and the open and
    /// close methods read and set them together so that only one panel or picker is shown at a
    /// time.
    /// </summary>
    public class PCLedBacklightButtonsControlBindingValue : Features.ControlBindingValue
    {
        #region Variables
        /// <summary>
        /// Number of the rim button this value describes. The first three constructors set it and
        /// the copy constructor carries it over; the picker and telemetry commands take their
        /// button number from their parameter instead.
        /// </summary>
        private int m_Button;
        /// <summary>
        /// Channels for the button's normal state. The default telemetry table uses 0 and 15 for
        /// colours and 12 for brightness, but no setter here limits the range, so any int is
        /// accepted.
        /// </summary>
        private int m_RedNormal;
        private int m_GreenNormal;
        private int m_BlueNormal;
        private int m_BrightnessNormal;
        /// <summary>
        /// Channels for the first telemetry slot. Slots 2 and 3 have no fields on this class; the
        /// change commands reach them through shared-collection entries whose keys end in
        /// Telemetry2 and Telemetry3.
        /// </summary>
        private int m_RedTelemetry1;
        private int m_GreenTelemetry1;
        private int m_BlueTelemetry1;
        private int m_BrightnessTelemetry1;
        /// <summary>
        /// Channels for the pressed state, exposed through RedPressed to BrightnessPressed. Like
        /// the other channel fields they are plain storage with change notification and no
        /// clamping.
        /// </summary>
        private int m_RedPressed;
        private int m_GreenPressed;
        private int m_BluePressed;
        private int m_BrightnessPressed;
        /// <summary>
        /// Channels used while the button acts as part of the rev-light display. RevLedChanged
        /// works on the Button{n}_...RevLed entries of the shared collection, not on these fields.
        /// </summary>
        private int m_RedRevLed;
        private int m_GreenRevLed;
        private int m_BlueRevLed;
        private int m_BrightnessRevLed;
        /// <summary>
        /// Positions in TelemetryItems selected for the three slots. They start at 0, the disabled
        /// entry. ComboBoxChanged uses them directly as list indices, so each must stay below the
        /// table's count, which is 15 for the default table.
        /// </summary>
        private int m_TelemetryItemId1;
        private int m_TelemetryItemId2;
        private int m_TelemetryItemId3;
        /// <summary>
        /// Availability of the five individual flags. The constructor and every selection-change
        /// command copy these from table positions 10 to 14, which are Red, Yellow, Blue, Green and
        /// White Flag in the default table.
        /// </summary>
        private bool m_IsRedFlagAvailable;
        private bool m_IsYellowFlagAvailable;
        private bool m_IsBlueFlagAvailable;
        private bool m_IsGreenFlagAvailable;
        private bool m_IsWhiteFlagAvailable;

        /// <summary>
        /// Carried over by the copy constructor along with the other state. Holds an array
        /// reference, so the copy and the source share one array.
        /// </summary>
        public string[] RequiredTelemetry { get; set; }

        /// <summary>
        /// Requirement names of the item currently chosen for each slot. They are taken from that
        /// item's Requirement array by reference, so the array is shared with the table entry
        /// rather than copied.
        /// </summary>
        public string[] RequiredTelemetry1 { get; set; }
        public string[] RequiredTelemetry2 { get; set; }
        public string[] RequiredTelemetry3 { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Leaves every field at its default: no telemetry table, all channels 0, and only
        /// ShowNormalColor and ShowRGBActivation true because of their initialisers. Commands that
        /// index TelemetryItems would fail on such an object until a table is assigned.
        /// </summary>
        public PCLedBacklightButtonsControlBindingValue()
        {
        }

        /// <summary>
        /// Used by Clone. Values are copied through the public setters, so each copied property
        /// raises PropertyChanged on the new object. Arrays and the TelemetryItems collection are
        /// assigned by reference, which makes the copy share them with the source.
        /// </summary>
        public PCLedBacklightButtonsControlBindingValue(PCLedBacklightButtonsControlBindingValue Copy) : base(Copy)
        {
            // Set before any setter runs. SaveToRegistry checks this flag, so a copy never writes
            // its IsDisabled state to the registry.
            m_IsClone = true;
            RequiredTelemetry = Copy.RequiredTelemetry;
            Key = Copy.Key;
            Button = Copy.Button;
            RedNormal = Copy.RedNormal;
            GreenNormal = Copy.GreenNormal;
            BlueNormal = Copy.BlueNormal;
            BrightnessNormal = Copy.BrightnessNormal;
            RedTelemetry1 = Copy.RedTelemetry1;
            GreenTelemetry1 = Copy.GreenTelemetry1;
            BlueTelemetry1 = Copy.BlueTelemetry1;
            BrightnessTelemetry1 = Copy.BrightnessTelemetry1;
            RedPressed = Copy.RedPressed;
            GreenPressed = Copy.GreenPressed;
            BluePressed = Copy.BluePressed;
            BrightnessPressed = Copy.BrightnessPressed;
            RedRevLed = Copy.RedRevLed;
            GreenRevLed = Copy.GreenRevLed;
            BlueRevLed = Copy.BlueRevLed;
            BrightnessRevLed = Copy.BrightnessRevLed;
            XmlAttribute = Copy.XmlAttribute;
            XmlAttributeValue = Copy.XmlAttributeValue;
            // Shared reference: changing an item's colour or availability through the clone
            // changes the same item in the source's table.
            TelemetryItems = Copy.TelemetryItems;
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Create a value for LED Backlight Buttons control binding.
        /// </summary>
        public PCLedBacklightButtonsControlBindingValue(
            object value,
            Type type,
            int valueDefault,
            string xmlKey,
            string xmlParentNode,
            string label,
            short displayType,
            string registrySubkey,
            string registryName,
            int button,
            PCUiCommandRelay command = null,
            int order = 0) :
            base(-1, typeof(int), "", "", label, CBVDisplayType.LED_REVANDFLAG, "", "", command, order)
        {
            // Mandatory
            Type = type;
            // The base receives empty XML and registry names, and the properties below set them to
            // empty again. This form is therefore never tied to a registry value, and
            // SaveToRegistry does nothing for it.
            Label = label;
            Button = button;
            // valueDefault is boxed as an int here, which is the form LedDefaultColorApply's (int)
            // unboxing cast requires.
            DefaultValue = valueDefault;
            // Convert.ToInt32 accepts any IConvertible value. A null value gives 0, and a
            // non-numeric string throws a FormatException.
            IntValue = Convert.ToInt32(value);
            XmlKey = "";
            XmlParentNodeName = "";
            RegistrySubkey = "";
            RegistryName = "";
            // displayType replaces the LED_REVANDFLAG display type passed to the base constructor,
            // so the caller's value is the one that stays.
            DisplayType = displayType;
            Command = command;
            Order = order;
        }

        /// <summary>
        /// Create a value for LED Backlight Buttons control binding.
        /// </summary>
        public PCLedBacklightButtonsControlBindingValue(
            object value,
            Type type,
            string xmlKey,
            string xmlParentNode,
            string revLed,
            float revLedValue,
            string label,
            short displayType,
            string registrySubkey,
            string registryName,
            int button,
            PCUiCommandRelay command = null,
            int order = 0) :
            base(-1, typeof(int), "", "", label, CBVDisplayType.LED_REVANDFLAG, registrySubkey, registryName, command, order)
        {
            // Mandatory
            Type = type;
            // Rev-light form: it keeps the registry location and records the rev-light name and
            // value on top of the common fields set by every constructor.
            Label = label;
            Button = button;
            // DefaultValue keeps the caller's object unchanged. A later (int) unboxing cast in
            // LedDefaultColorApply therefore only works if value was a boxed int, while
            // Convert.ToInt64 in LedBacklightButtonsColorSetUsingDefaultOrRegistry accepts any
            // numeric type.
            DefaultValue = value;
            IntValue = Convert.ToInt32(value);
            XmlKey = "";
            XmlParentNodeName = "";
            // The rev-light name is stored in XmlAttribute, and the copy constructor carries it
            // over together with XmlAttributeValue.
            XmlAttribute = revLed;
            RevLedValue = revLedValue;
            // Unlike the first form, this one keeps registrySubkey and registryName, so IsDisabled
            // changes on it are persisted by SaveToRegistry.
            RegistrySubkey = registrySubkey;
            RegistryName = registryName;
            DisplayType = displayType;
            Command = command;
            Order = order;
        }

        /// <summary>
        /// Create a value for LED Backlight Buttons control binding.
        /// </summary>
        public PCLedBacklightButtonsControlBindingValue(
            object value,
            Type type,
            ObservableCollection<PCGameTelemetryDataJsonShared.TelemetryItem> telemetryItems,
            string xmlAttribute,
            int xmlAttributeValue,
            string xmlKey,
            string xmlParentNode,
            string label,
            short displayType,
            string registrySubkey,
            string registryName,
            int button,
            PCUiCommandRelay command = null,
            int order = 0) :
            base(-1, typeof(int), telemetryItems, xmlAttribute, xmlAttributeValue, "", 
                "", label, CBVDisplayType.LED_REVANDFLAG, "", "", command, order)
        {
            // Mandatory
            Type = type;
            // Telemetry form: this object gets its own item table, and XmlAttribute and
            // XmlAttributeValue record which slot it belongs to and which item is selected.
            Label = label;
            Button = button;
            DefaultValue = value;
            // Convert.ToInt32 throws on a non-numeric string and gives 0 for null, as in the other
            // forms.
            IntValue = Convert.ToInt32(value);
            // Required for telemetry
            ObservableCollection<TelemetryItem> DefaultTelemetryItems = new()
            {
                new TelemetryItem() {Id = 0, Name = "-- Disabled --",         Requirement = new string[]{ "None" }, Editable = false, Red = (int)0, Green = (int)0, Blue = (int)0, Brightness = (int)0, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = false, IsMultiColor = false },
                new TelemetryItem() {Id = 1, Name = "Wheel Spin",             Requirement = new string[]{ "WheelAngularSpeed" }, Editable = true, Red = (int)15, Green = (int)15, Blue = (int)0, Brightness = (int)12, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = false, IsMultiColor = false },
                new TelemetryItem() {Id = 2, Name = "Wheel Lock",             Requirement = new string[]{ "WheelAngularSpeed" }, Editable = true, Red = (int)0, Green = (int)0, Blue = (int)15, Brightness = (int)12, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = false, IsMultiColor = false },
                new TelemetryItem() {Id = 3, Name = "Pitlane",                Requirement = new string[]{ "IsInPit" }, Editable = true, Red = (int)15, Green = (int)15, Blue = (int)15, Brightness = (int)12, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = false, IsMultiColor = false },
                new TelemetryItem() {Id = 4, Name = "Pit Limiter",            Requirement = new string[]{ "IsPitLimiterOn" }, Editable = true, Red = (int)15, Green = (int)0, Blue = (int)15, Brightness = (int)12, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = false, IsMultiColor = false },
                new TelemetryItem() {Id = 5, Name = "Anti-Lock Brakes",       Requirement = new string[]{ "IsAbsInAction" }, Editable = true, Red = (int)0, Green = (int)15, Blue = (int)15, Brightness = (int)12, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = false, IsMultiColor = false },
                new TelemetryItem() {Id = 6, Name = "Traction Control",       Requirement = new string[]{ "IsTcInAction" }, Editable = true, Red = (int)15, Green = (int)0, Blue = (int)15, Brightness = (int)12, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = false, IsMultiColor = false },
                new TelemetryItem() {Id = 7, Name = "DRS Allowed",            Requirement = new string[]{ "IsDrsAllowed" }, Editable = true, Red = (int)15, Green = (int)15, Blue = (int)15, Brightness = (int)12, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = false, IsMultiColor = false },
                new TelemetryItem() {Id = 8, Name = "DRS Active",             Requirement = new string[]{ "IsDrsInAction" }, Editable = true, Red = (int)15, Green = (int)15, Blue = (int)15, Brightness = (int)12, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = false, IsMultiColor = false },
                new TelemetryItem() {Id = 9, Name = "-- All Flags --",        Requirement = new string[]{ "Flags" }, Editable = false, Red = (int)0, Green = (int)0, Blue = (int)0, Brightness = (int)12, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = true, IsMultiColor = true },
                new TelemetryItem() {Id = 10, Name = "Red Flag",              Requirement = new string[]{ "IsFlagRed" }, Editable = false, Red = (int)15, Green = (int)0, Blue = (int)0, Brightness = (int)12, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = true, IsMultiColor = false },
                new TelemetryItem() {Id = 11, Name = "Yellow Flag",           Requirement = new string[]{ "IsFlagYellow" }, Editable = false, Red = (int)15, Green = (int)15, Blue = (int)0, Brightness = (int)12, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = true, IsMultiColor = false },
                new TelemetryItem() {Id = 12, Name = "Blue Flag",             Requirement = new string[]{ "IsFlagBlue" }, Editable = false, Red = (int)0, Green = (int)0, Blue = (int)15, Brightness = (int)12, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = true, IsMultiColor = false },
                new TelemetryItem() {Id = 13, Name = "Green Flag",            Requirement = new string[]{ "IsFlagGreen" }, Editable = false, Red = (int)0, Green = (int)15, Blue = (int)0, Brightness = (int)12, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = true, IsMultiColor = false },
                new TelemetryItem() {Id = 14, Name = "White Flag",            Requirement = new string[]{ "IsFlagWhite" }, Editable = false, Red = (int)15, Green = (int)15, Blue = (int)15, Brightness = (int)12, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = true, IsMultiColor = false },
            };
            // The telemetryItems argument reaches only the base constructor. This instance then
            // takes a freshly built default table, so each value built this way owns a separate
            // collection. In that table each item's list position equals its Id: 0 is disabled, 1
            // to 8 are single events, 9 is all flags and 10 to 14 are the individual flags. With
            // this table, the position the Telemetry*Changed commands index by and the Id they
            // store are the same number.
            TelemetryItems = DefaultTelemetryItems;
            // Names the slot the entry belongs to. LedDefaultColorApply looks for the text
            // Telemetry1 in it to decide whether the entry's telemetry channels are reset.
            XmlAttribute = xmlAttribute;
            // Holds the Id of the selected telemetry item; 0 is the disabled entry.
            // Telemetry*Changed and LedDefaultColorApply overwrite it.
            XmlAttributeValue = xmlAttributeValue;
            XmlKey = "";
            XmlParentNodeName = "";
            RegistrySubkey = registrySubkey;
            RegistryName = registryName;
            DisplayType = displayType;
            Command = command;
            Order = order;
        }

        /// <summary>
        /// Create a value for LED Backlight Buttons control binding.
        /// </summary>
        public PCLedBacklightButtonsControlBindingValue(
            string key,
            string label,
            string xmlParentNode,
            string hint, 
            string registrySubkey,
            int order) :
            base(-1, typeof(long), key, "", label, CBVDisplayType.LED_BACKLIGHTBUTTONS, registrySubkey, key, null, 0)
        {
            // Mandatory from basic control class
            Key = "";
            // Key is cleared after the base call, so this object's Key is empty when construction
            // ends. Find with a non-empty id will not match it until Key is assigned.
            Order = order;

            // Hint is only stored and raised for binding; no logic here reads it.
            Label = label;
            Hint = hint;

            // Required for telemetry
            ObservableCollection<TelemetryItem> DefaultTelemetryItems = new()
            {
                new TelemetryItem() {Id = 0, Name = "-- Disabled --",         Requirement = new string[]{ "None" }, Editable = false, Red = (int)0, Green = (int)0, Blue = (int)0, Brightness = (int)0, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = false, IsMultiColor = false },
                new TelemetryItem() {Id = 1, Name = "Wheel Spin",             Requirement = new string[]{ "WheelAngularSpeed" }, Editable = true, Red = (int)15, Green = (int)15, Blue = (int)0, Brightness = (int)12, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = false, IsMultiColor = false },
                new TelemetryItem() {Id = 2, Name = "Wheel Lock",             Requirement = new string[]{ "WheelAngularSpeed" }, Editable = true, Red = (int)0, Green = (int)0, Blue = (int)15, Brightness = (int)12, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = false, IsMultiColor = false },
                new TelemetryItem() {Id = 3, Name = "Pitlane",                Requirement = new string[]{ "IsInPit" }, Editable = true, Red = (int)15, Green = (int)15, Blue = (int)15, Brightness = (int)12, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = false, IsMultiColor = false },
                new TelemetryItem() {Id = 4, Name = "Pit Limiter",            Requirement = new string[]{ "IsPitLimiterOn" }, Editable = true, Red = (int)15, Green = (int)0, Blue = (int)15, Brightness = (int)12, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = false, IsMultiColor = false },
                new TelemetryItem() {Id = 5, Name = "Anti-Lock Brakes",       Requirement = new string[]{ "IsAbsInAction" }, Editable = true, Red = (int)0, Green = (int)15, Blue = (int)15, Brightness = (int)12, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = false, IsMultiColor = false },
                new TelemetryItem() {Id = 6, Name = "Traction Control",       Requirement = new string[]{ "IsTcInAction" }, Editable = true, Red = (int)15, Green = (int)0, Blue = (int)15, Brightness = (int)12, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = false, IsMultiColor = false },
                new TelemetryItem() {Id = 7, Name = "DRS Allowed",            Requirement = new string[]{ "IsDrsAllowed" }, Editable = true, Red = (int)15, Green = (int)15, Blue = (int)15, Brightness = (int)12, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = false, IsMultiColor = false },
                new TelemetryItem() {Id = 8, Name = "DRS Active",             Requirement = new string[]{ "IsDrsInAction" }, Editable = true, Red = (int)15, Green = (int)15, Blue = (int)15, Brightness = (int)12, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = false, IsMultiColor = false },
                new TelemetryItem() {Id = 9, Name = "-- All Flags --",        Requirement = new string[]{ "Flags" }, Editable = false, Red = (int)0, Green = (int)0, Blue = (int)0, Brightness = (int)12, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = true, IsMultiColor = true },
                new TelemetryItem() {Id = 10, Name = "Red Flag",              Requirement = new string[]{ "IsFlagRed" }, Editable = false, Red = (int)15, Green = (int)0, Blue = (int)0, Brightness = (int)12, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = true, IsMultiColor = false },
                new TelemetryItem() {Id = 11, Name = "Yellow Flag",           Requirement = new string[]{ "IsFlagYellow" }, Editable = false, Red = (int)15, Green = (int)15, Blue = (int)0, Brightness = (int)12, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = true, IsMultiColor = false },
                new TelemetryItem() {Id = 12, Name = "Blue Flag",             Requirement = new string[]{ "IsFlagBlue" }, Editable = false, Red = (int)0, Green = (int)0, Blue = (int)15, Brightness = (int)12, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = true, IsMultiColor = false },
                new TelemetryItem() {Id = 13, Name = "Green Flag",            Requirement = new string[]{ "IsFlagGreen" }, Editable = false, Red = (int)0, Green = (int)15, Blue = (int)0, Brightness = (int)12, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = true, IsMultiColor = false },
                new TelemetryItem() {Id = 14, Name = "White Flag",            Requirement = new string[]{ "IsFlagWhite" }, Editable = false, Red = (int)15, Green = (int)15, Blue = (int)15, Brightness = (int)12, IsOnTelemetryList = true, IsTelemetryAvailable = true, IsFlag = true, IsMultiColor = false },
            };
            // Same default table as the telemetry constructor, again freshly built, so this object
            // does not share items with any other instance.
            TelemetryItems = DefaultTelemetryItems;

            // TelemetryItemId1 to 3 are still 0 at this point, so all three slots start from the
            // disabled entry. Their requirement is the array holding None, and they are marked
            // available and listed.
            RequiredTelemetry1 = TelemetryItems[TelemetryItemId1].Requirement;
            RequiredTelemetry2 = TelemetryItems[TelemetryItemId2].Requirement;
            RequiredTelemetry3 = TelemetryItems[TelemetryItemId3].Requirement;
            // Availability for each slot is copied from the chosen item once here. After that it
            // is only refreshed by ComboBoxChanged for the slot named in its parameter.
            IsTelemetryAvailable1 = TelemetryItems[TelemetryItemId1].IsTelemetryAvailable;
            IsTelemetryAvailable2 = TelemetryItems[TelemetryItemId2].IsTelemetryAvailable;
            IsTelemetryAvailable3 = TelemetryItems[TelemetryItemId3].IsTelemetryAvailable;
            IsOnTelemetryList1 = TelemetryItems[TelemetryItemId1].IsOnTelemetryList;
            IsOnTelemetryList2 = TelemetryItems[TelemetryItemId1].IsOnTelemetryList;
            IsOnTelemetryList3 = TelemetryItems[TelemetryItemId1].IsOnTelemetryList;
            // Positions 10 to 14 are the five individual flags in the default table, and all are
            // marked available there, so all five start true.
            IsRedFlagAvailable = TelemetryItems[10].IsTelemetryAvailable;
            IsYellowFlagAvailable = TelemetryItems[11].IsTelemetryAvailable;
            IsBlueFlagAvailable = TelemetryItems[12].IsTelemetryAvailable;
            IsGreenFlagAvailable = TelemetryItems[13].IsTelemetryAvailable;
            IsWhiteFlagAvailable = TelemetryItems[14].IsTelemetryAvailable;
        }

        /// <summary>
        /// Unpacks twelve 4-bit colour indices from bits 47 down to 0 of CombinedLedColor. Index 1
        /// comes from the highest nibble and index 12 from the lowest; bits 48 and up are ignored.
        /// For 0x123456789ABC the indices come out 1, 2, 3 and so on up to 12. Each assignment goes
        /// through a LedColorIndex setter, which writes the same nibble back into LongValue. After
        /// the call, bits 0 to 47 of LongValue equal those of the argument, and its higher bits
        /// keep their earlier value.
        /// </summary>
        public void LedColorSet(long CombinedLedColor)
        {
            // Shifting first and then masking with 0xF keeps exactly one nibble. The sign bits of
            // a negative argument, which lie above bit 47, never reach an index.
            LedColorIndex1 = (int)((CombinedLedColor >> 44) & (long)0xF);
            LedColorIndex2 = (int)((CombinedLedColor >> 40) & (long)0xF);
            LedColorIndex3 = (int)((CombinedLedColor >> 36) & (long)0xF);
            LedColorIndex4 = (int)((CombinedLedColor >> 32) & (long)0xF);
            LedColorIndex5 = (int)((CombinedLedColor >> 28) & (long)0xF);
            LedColorIndex6 = (int)((CombinedLedColor >> 24) & (long)0xF);
            LedColorIndex7 = (int)((CombinedLedColor >> 20) & (long)0xF);
            LedColorIndex8 = (int)((CombinedLedColor >> 16) & (long)0xF);
            LedColorIndex9 = (int)((CombinedLedColor >> 12) & (long)0xF);
            LedColorIndex10 = (int)((CombinedLedColor >> 8) & (long)0xF);
            LedColorIndex11 = (int)((CombinedLedColor >> 4) & (long)0xF);
            LedColorIndex12 = (int)(CombinedLedColor & (long)0xF);
        }

        /// <summary>
        /// Resets buttons 1 to 12 in the shared PCUiUserControlTabLed.ItemSettingsBacklightButtons
        /// collection, not this object. Normal channels always return to their DefaultValue. The
        /// four first-slot telemetry channels are reset, and their item selection set to 0, only
        /// when the red entry's XmlAttribute contains Telemetry1. Every key built here must exist
        /// in the collection, and every DefaultValue read must be a boxed int because of the (int)
        /// casts.
        /// </summary>
        public void LedDefaultColorApply()
        {
            // Runs for 1 to 12 inclusive whatever rim is attached, so the collection must hold all
            // twelve sets of keys.
            for (int i = 1; i < 13; i++)
            {
                string RedNormalKey = "Button" + i.ToString() + "_RedNormal";
                string GreenNormalKey = "Button" + i.ToString() + "_GreenNormal";
                string BlueNormalKey = "Button" + i.ToString() + "_BlueNormal";
                string BrightnessNormalKey = "Button" + i.ToString() + "_BrightnessNormal";
                string RedTelemetryKey = "Button" + i.ToString() + "_RedTelemetry1";
                string GreenTelemetryKey = "Button" + i.ToString() + "_GreenTelemetry1";
                string BlueTelemetryKey = "Button" + i.ToString() + "_BlueTelemetry1";
                string BrightnessTelemetryKey = "Button" + i.ToString() + "_BrightnessTelemetry1";

                // Only the red entry's XmlAttribute is tested; the green, blue and brightness
                // entries of the same button are reset on its result.
                if (PCUiUserControlTabLed.ItemSettingsBacklightButtons[RedTelemetryKey].XmlAttribute.Contains("Telemetry1"))
                {
                    // 0 selects the disabled telemetry item, which is Id 0 in the default table.
                    PCUiUserControlTabLed.ItemSettingsBacklightButtons[RedTelemetryKey].XmlAttributeValue = 0; // none
                    PCUiUserControlTabLed.ItemSettingsBacklightButtons[GreenTelemetryKey].XmlAttributeValue = 0; // none
                    PCUiUserControlTabLed.ItemSettingsBacklightButtons[BlueTelemetryKey].XmlAttributeValue = 0; // none
                    PCUiUserControlTabLed.ItemSettingsBacklightButtons[BrightnessTelemetryKey].XmlAttributeValue = 0; // none
                    PCUiUserControlTabLed.ItemSettingsBacklightButtons[RedTelemetryKey].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons[RedTelemetryKey].DefaultValue;
                    PCUiUserControlTabLed.ItemSettingsBacklightButtons[GreenTelemetryKey].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons[GreenTelemetryKey].DefaultValue;
                    PCUiUserControlTabLed.ItemSettingsBacklightButtons[BlueTelemetryKey].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons[BlueTelemetryKey].DefaultValue;
                    PCUiUserControlTabLed.ItemSettingsBacklightButtons[BrightnessTelemetryKey].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons[BrightnessTelemetryKey].DefaultValue;
                }
                // Normal channels are reset for every button, whatever the outcome of the
                // telemetry test above.
                PCUiUserControlTabLed.ItemSettingsBacklightButtons[RedNormalKey].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons[RedNormalKey].DefaultValue;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons[GreenNormalKey].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons[GreenNormalKey].DefaultValue;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons[BlueNormalKey].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons[BlueNormalKey].DefaultValue;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons[BrightnessNormalKey].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons[BrightnessNormalKey].DefaultValue;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Every setter in this region stores the value and raises PropertyChanged even when the
        /// value has not changed. None of them clamp, persist or touch LongValue.
        /// </summary>
        public int Button
        {
            get { return m_Button; }
            set
            {
                m_Button = value;
                OnPropertyChanged("Button");
            }
        }

        /// <summary>
        /// Normal red channel. The reset in LedDefaultColorApply writes the IntValue of shared
        /// entries such as Button1_RedNormal, not this property.
        /// </summary>
        public int RedNormal
        {
            get { return m_RedNormal; }
            set
            {
                m_RedNormal = value;
                OnPropertyChanged("RedNormal");
            }
        }

        public int GreenNormal
        {
            get { return m_GreenNormal; }
            set
            {
                m_GreenNormal = value;
                OnPropertyChanged("GreenNormal");
            }
        }

        public int BlueNormal
        {
            get { return m_BlueNormal; }
            set
            {
                m_BlueNormal = value;
                OnPropertyChanged("BlueNormal");
            }
        }

        public int BrightnessNormal
        {
            get { return m_BrightnessNormal; }
            set
            {
                m_BrightnessNormal = value;
                OnPropertyChanged("BrightnessNormal");
            }
        }

        /// <summary>
        /// First-slot event colour on this object. The Telemetry1Changed command writes the shared
        /// collection's Button{n}_RedTelemetry1 entries instead of these properties.
        /// </summary>
        public int RedTelemetry1
        {
            get { return m_RedTelemetry1; }
            set
            {
                m_RedTelemetry1 = value;
                OnPropertyChanged("RedTelemetry1");
            }
        }

        public int GreenTelemetry1
        {
            get { return m_GreenTelemetry1; }
            set
            {
                m_GreenTelemetry1 = value;
                OnPropertyChanged("GreenTelemetry1");
            }
        }

        public int BlueTelemetry1
        {
            get { return m_BlueTelemetry1; }
            set
            {
                m_BlueTelemetry1 = value;
                OnPropertyChanged("BlueTelemetry1");
            }
        }

        public int BrightnessTelemetry1
        {
            get { return m_BrightnessTelemetry1; }
            set
            {
                m_BrightnessTelemetry1 = value;
                OnPropertyChanged("BrightnessTelemetry1");
            }
        }

        /// <summary>
        /// Pressed-state red channel; plain storage with notification.
        /// </summary>
        public int RedPressed
        {
            get { return m_RedPressed; }
            set
            {
                m_RedPressed = value;
                OnPropertyChanged("RedPressed");
            }
        }

        public int GreenPressed
        {
            get { return m_GreenPressed; }
            set
            {
                m_GreenPressed = value;
                OnPropertyChanged("GreenPressed");
            }
        }

        public int BluePressed
        {
            get { return m_BluePressed; }
            set
            {
                m_BluePressed = value;
                OnPropertyChanged("BluePressed");
            }
        }

        public int BrightnessPressed
        {
            get { return m_BrightnessPressed; }
            set
            {
                m_BrightnessPressed = value;
                OnPropertyChanged("BrightnessPressed");
            }
        }

        /// <summary>
        /// Rev-light red channel. The copy constructor copies all four rev-light channels through
        /// these setters.
        /// </summary>
        public int RedRevLed
        {
            get { return m_RedRevLed; }
            set
            {
                m_RedRevLed = value;
                OnPropertyChanged("RedRevLed");
            }
        }

        public int GreenRevLed
        {
            get { return m_GreenRevLed; }
            set
            {
                m_GreenRevLed = value;
                OnPropertyChanged("GreenRevLed");
            }
        }

        public int BlueRevLed
        {
            get { return m_BlueRevLed; }
            set
            {
                m_BlueRevLed = value;
                OnPropertyChanged("BlueRevLed");
            }
        }

        public int BrightnessRevLed
        {
            get { return m_BrightnessRevLed; }
            set
            {
                m_BrightnessRevLed = value;
                OnPropertyChanged("BrightnessRevLed");
            }
        }

        /// <summary>
        /// Selection for slot 1. ComboBoxChanged reads it as an index into TelemetryItems, so the
        /// binding must have updated it before that command runs, or the previous selection is
        /// used.
        /// </summary>
        public int TelemetryItemId1
        {
            get { return m_TelemetryItemId1; }
            set
            {
                m_TelemetryItemId1 = value;
                OnPropertyChanged("TelemetryItemId1");
            }
        }

        /// <summary>
        /// Selection for slot 2, read by ComboBoxChanged when its parameter is 2, with the same
        /// index rule as slot 1.
        /// </summary>
        public int TelemetryItemId2
        {
            get { return m_TelemetryItemId2; }
            set
            {
                m_TelemetryItemId2 = value;
                OnPropertyChanged("TelemetryItemId2");
            }
        }

        /// <summary>
        /// Selection for slot 3, read by ComboBoxChanged when its parameter is 3.
        /// </summary>
        public int TelemetryItemId3
        {
            get { return m_TelemetryItemId3; }
            set
            {
                m_TelemetryItemId3 = value;
                OnPropertyChanged("TelemetryItemId3");
            }
        }

        /// <summary>
        /// The constructor and every change command overwrite this with the value from
        /// TelemetryItems[10], so a value set directly lasts only until the next such command.
        /// </summary>
        public bool IsRedFlagAvailable
        {
            get { return m_IsRedFlagAvailable; }
            set
            {
                m_IsRedFlagAvailable = value;
                OnPropertyChanged("IsRedFlagAvailable");
            }
        }

        public bool IsYellowFlagAvailable
        {
            get { return m_IsYellowFlagAvailable; }
            set
            {
                m_IsYellowFlagAvailable = value;
                OnPropertyChanged("IsYellowFlagAvailable");
            }
        }

        public bool IsBlueFlagAvailable
        {
            get { return m_IsBlueFlagAvailable; }
            set
            {
                m_IsBlueFlagAvailable = value;
                OnPropertyChanged("IsBlueFlagAvailable");
            }
        }

        public bool IsGreenFlagAvailable
        {
            get { return m_IsGreenFlagAvailable; }
            set
            {
                m_IsGreenFlagAvailable = value;
                OnPropertyChanged("IsGreenFlagAvailable");
            }
        }

        public bool IsWhiteFlagAvailable
        {
            get { return m_IsWhiteFlagAvailable; }
            set
            {
                m_IsWhiteFlagAvailable = value;
                OnPropertyChanged("IsWhiteFlagAvailable");
            }
        }
        #endregion

        #region IsDisabled
        /// <summary>
        /// Backing field written only through IsDisabled, so every change also reaches
        /// SaveToRegistry.
        /// </summary>
        private bool m_IsDisabled;

        /// <summary>
        /// Plain auto-property; nothing in this class reads it, and setting it neither notifies nor
        /// persists.
        /// </summary>
        public bool IsDisabledByDefault { get; set; }

        /// <summary>
        /// Setting this persists immediately, even when the value is unchanged. The registry value
        /// name is Key followed by _IsDisabled, under RegistrySubkey.
        /// </summary>
        public bool IsDisabled
        {
            get { return m_IsDisabled; }
            set
            {
                // Update
                m_IsDisabled = value;
                // Notification comes before the registry write, so bound views update even if the
                // write does not happen.
                OnPropertyChanged("IsDisabled");

                // Save this value to Registry and use this value as default next time the application is launched.
                SaveToRegistry();
            }
        }

        /// <summary>
        /// Save this value to Registry and use this value as default next time the application is launched.
        /// </summary>
        private void SaveToRegistry()
        {
            // Skipped when RegistrySubkey is empty, as it is for objects made with the first
            // constructor, and always skipped for clones.
            if (RegistrySubkey != "" && !m_IsClone)
            {
                // Writes under the current user's hive. With Key empty, the value name would be
                // just _IsDisabled.
                PCUtilRegistry.SetRegistryValueCurrentUser(RegistrySubkey, this.Key + "_IsDisabled", m_IsDisabled);
            }
        }

        #endregion

        #region Key
        /// <summary>
        /// Key is compared by Find using ordinal, case-sensitive equality.
        /// LedBacklightButtonsColorSetUsingDefaultOrRegistry also uses it as the registry value
        /// name.
        /// </summary>
        private string m_Key;

        /// <summary>
        /// The unique key of this Object CBV. Use for easier Registry, XML saving, and finding the correct object for events etc.
        /// This make saving to Registry easier using an array for number of buttons available.
        /// </summary>
        public string Key
        {
            get { return m_Key; }
            set
            {
                // Update
                m_Key = value;
                OnPropertyChanged("Key");
            }
        }
        #endregion

        #region LedColorIndex1, LedColorIndex2, LedColorIndex3, LedColorIndex4, LedColorIndex5, LedColorIndex6, LedColorIndex7, LedColorIndex8, LedColorIndex9, LedColorIndex10, LedColorIndex11, LedColorIndex12
        /// <summary>
        /// Held by reference. Changing an element of the array raises no PropertyChanged; only
        /// assigning a new array does.
        /// </summary>
        private int[] m_LedRGBOptionNormal;
        /// <summary>
        /// Unpacked copies of the twelve nibbles. Each setter also patches LongValue, so the fields
        /// and LongValue stay in step only while every write goes through the properties or
        /// LedColorSet.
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
        private int m_LedColorIndex10;
        private int m_LedColorIndex11;
        private int m_LedColorIndex12;

        /// <summary>
        /// The setter stores the caller's array itself, so later changes the caller makes to it are
        /// visible here.
        /// </summary>
        public int[] LedRGBOptionNormal
        {
            get { return m_LedRGBOptionNormal; }
            set
            {
                // Update and Save
                m_LedRGBOptionNormal = value;
                OnPropertyChanged("LedRGBOptionNormal");
            }
        }

        /// <summary>
        /// Clears bits 44 to 47 of LongValue and ORs in the new index. The value is not masked, so
        /// it must be 0 to 15: 16 would also set bit 48, and a negative value would set every bit
        /// from 44 upward. Example: LongValue 0x0A0000000000 with index 3 becomes 0x3A0000000000,
        /// leaving the A in the next nibble alone.
        /// </summary>
        public int LedColorIndex1
        {
            get { return m_LedColorIndex1; }
            set
            {
                // Write value
                m_LedColorIndex1 = value;
                LongValue = (LongValue & ~((long)0xF << 44)) | ((long)m_LedColorIndex1 << 44);
                OnPropertyChanged("LedColorIndex1");
            }
        }

        /// <summary>
        /// Same pattern for bits 40 to 43. In general, index n uses a shift of 48 minus 4n, so
        /// index 2 shifts by 40 and index 12 by 0.
        /// </summary>
        public int LedColorIndex2
        {
            get { return m_LedColorIndex2; }
            set
            {
                // Write value
                m_LedColorIndex2 = value;
                LongValue = (LongValue & ~((long)0xF << 40)) | ((long)m_LedColorIndex2 << 40);
                OnPropertyChanged("LedColorIndex2");
            }
        }

        public int LedColorIndex3
        {
            get { return m_LedColorIndex3; }
            set
            {
                // Write value
                m_LedColorIndex3 = value;
                LongValue = (LongValue & ~((long)0xF << 36)) | ((long)m_LedColorIndex3 << 36);
                OnPropertyChanged("LedColorIndex3");
            }
        }

        public int LedColorIndex4
        {
            get { return m_LedColorIndex4; }
            set
            {
                // Write value
                m_LedColorIndex4 = value;
                LongValue = (LongValue & ~((long)0xF << 32)) | ((long)m_LedColorIndex4 << 32);
                OnPropertyChanged("LedColorIndex4");
            }
        }

        public int LedColorIndex5
        {
            get { return m_LedColorIndex5; }
            set
            {
                // Write value
                m_LedColorIndex5 = value;
                LongValue = (LongValue & ~((long)0xF << 28)) | ((long)m_LedColorIndex5 << 28);
                OnPropertyChanged("LedColorIndex5");
            }
        }

        public int LedColorIndex6
        {
            get { return m_LedColorIndex6; }
            set
            {
                // Write value
                m_LedColorIndex6 = value;
                LongValue = (LongValue & ~((long)0xF << 24)) | ((long)m_LedColorIndex6 << 24);
                OnPropertyChanged("LedColorIndex6");
            }
        }

        public int LedColorIndex7
        {
            get { return m_LedColorIndex7; }
            set
            {
                // Write value
                m_LedColorIndex7 = value;
                LongValue = (LongValue & ~((long)0xF << 20)) | ((long)m_LedColorIndex7 << 20);
                OnPropertyChanged("LedColorIndex7");
            }
        }

        public int LedColorIndex8
        {
            get { return m_LedColorIndex8; }
            set
            {
                // Write value
                m_LedColorIndex8 = value;
                LongValue = (LongValue & ~((long)0xF << 16)) | ((long)m_LedColorIndex8 << 16);
                OnPropertyChanged("LedColorIndex8");
            }
        }

        public int LedColorIndex9
        {
            get { return m_LedColorIndex9; }
            set
            {
                // Write value
                m_LedColorIndex9 = value;
                // Reads back through the LedColorIndex9 getter, which returns the field assigned
                // just above, so the result equals using the field directly.
                LongValue = (LongValue & ~((long)0xF << 12)) | ((long)LedColorIndex9 << 12);
                OnPropertyChanged("LedColorIndex9");
            }
        }

        public int LedColorIndex10
        {
            get { return m_LedColorIndex10; }
            set
            {
                m_LedColorIndex10 = value;
                LongValue = (LongValue & ~((long)0xF << 8)) | ((long)LedColorIndex10 << 8);
                OnPropertyChanged("LedColorIndex10");
            }
        }

        public int LedColorIndex11
        {
            get { return m_LedColorIndex11; }
            set
            {
                m_LedColorIndex11 = value;
                LongValue = (LongValue & ~((long)0xF << 4)) | ((long)LedColorIndex11 << 4);
                OnPropertyChanged("LedColorIndex11");
            }
        }

        public int LedColorIndex12
        {
            get { return m_LedColorIndex12; }
            set
            {
                m_LedColorIndex12 = value;
                // Lowest nibble, so no shift is needed; the same 0 to 15 precondition applies.
                LongValue = (LongValue & ~(long)0xF) | (long)LedColorIndex12;
                OnPropertyChanged("LedColorIndex12");
            }
        }
        #endregion

        #region Hint
        /// <summary>
        /// Text for the user shown beside the control; set by the fourth constructor.
        /// </summary>
        private string m_Hint;

        /// <summary>
        /// Documentation and feature hints to user.
        /// </summary>
        public string Hint
        {
            get { return m_Hint; }
            set
            {

                // Update
                m_Hint = value;
                OnPropertyChanged("Hint");
            }
        }
        #endregion

        #region Is Telemetry

        /// <summary>
        /// Availability and list membership for each slot, copied from the selected item. The view
        /// binds to these instead of reading the table directly.
        /// </summary>
        private bool m_IsTelemetryAvailable1;
        private bool m_IsTelemetryAvailable2;
        private bool m_IsTelemetryAvailable3;
        private bool m_IsOnTelemetryList1;
        private bool m_IsOnTelemetryList2;
        private bool m_IsOnTelemetryList3;

        /// <summary>
        /// Refreshed for slot 1 by the constructor and by ComboBoxChanged with parameter 1.
        /// </summary>
        public bool IsTelemetryAvailable1
        {
            get { return m_IsTelemetryAvailable1; }
            set
            {
                m_IsTelemetryAvailable1 = value;
                OnPropertyChanged("IsTelemetryAvailable1");
            }
        }

        public bool IsTelemetryAvailable2
        {
            get { return m_IsTelemetryAvailable2; }
            set
            {
                m_IsTelemetryAvailable2 = value;
                OnPropertyChanged("IsTelemetryAvailable2");
            }
        }

        public bool IsTelemetryAvailable3
        {
            get { return m_IsTelemetryAvailable3; }
            set
            {
                m_IsTelemetryAvailable3 = value;
                OnPropertyChanged("IsTelemetryAvailable3");
            }
        }

        /// <summary>
        /// Mirrors the chosen item's IsOnTelemetryList. In the default table every item has it set
        /// true.
        /// </summary>
        public bool IsOnTelemetryList1
        {
            get { return m_IsOnTelemetryList1; }
            set
            {
                m_IsOnTelemetryList1 = value;
                OnPropertyChanged("IsOnTelemetryList1");
            }
        }

        public bool IsOnTelemetryList2
        {
            get { return m_IsOnTelemetryList2; }
            set
            {
                m_IsOnTelemetryList2 = value;
                OnPropertyChanged("IsOnTelemetryList2");
            }
        }

        public bool IsOnTelemetryList3
        {
            get { return m_IsOnTelemetryList3; }
            set
            {
                m_IsOnTelemetryList3 = value;
                OnPropertyChanged("IsOnTelemetryList3");
            }
        }
        #endregion

        #region SelectedTab

        /// <summary>
        /// Like the panel flags below, this returns early on an unchanged value, so no
        /// PropertyChanged fires. PrivateOpenRGBPicker sets it to 0 when it opens a labelled
        /// button.
        /// </summary>
        private int m_selectedTab;

        public int SelectedTab
        {
            get { return m_selectedTab; }
            set
            {
                // Early return means rebinding the same tab index raises no notification.
                if (value == m_selectedTab) return;
                m_selectedTab = value;
                OnPropertyChanged("SelectedTab");
            }
        }
        #endregion

        #region IsRGBOpenNormal
        /// <summary>
        /// Plain notifying flag with no early return; nothing in this class reads or sets it.
        /// </summary>
        private bool m_IsRGBOpenNormal;

        public bool IsRGBOpenNormal
        {
            get { return m_IsRGBOpenNormal; }
            set
            {
                m_IsRGBOpenNormal = value;
                OnPropertyChanged("IsRGBOpenNormal");
            }
        }
        #endregion

        #region IsLiveTelemetry
        /// <summary>
        /// Snapshot of PCUiUserControlTabLed.Instance.IsTelemetryLive, taken when a panel or picker
        /// opens. It is not refreshed while the panel stays open.
        /// </summary>
        private bool m_IsLiveTelemetry;
        public bool IsLiveTelemetry
        {
            get { return m_IsLiveTelemetry; }
            set
            {
                m_IsLiveTelemetry = value;
                OnPropertyChanged("IsLiveTelemetry");
            }
        }
        #endregion

        #region LedNumberActive
        /// <summary>
        /// The panel openers and PrivateCloseRGBPicker reset the field straight to 0, which
        /// bypasses this setter and raises no notification. PrivateOpenRGBPicker goes through the
        /// setter, so its changes do notify.
        /// </summary>
        private int m_LedNumberActive;

        /// <summary>
        /// Last LED number to be used for RGB selection
        /// </summary>
        public int LedNumberActive
        {
            get { return m_LedNumberActive; }
            set
            {
                m_LedNumberActive = value;
                OnPropertyChanged("LedNumberActive");
            }
        }
        #endregion

        #region ButtonName
        /// <summary>
        /// Heading for the picker. PrivateOpenRGBPicker sets it from the rim type and button number
        /// and leaves it unchanged for a number that has no label.
        /// </summary>
        private string m_ButtonName;

        /// <summary>
        /// Button Name
        /// </summary>
        public string ButtonName
        {
            get { return m_ButtonName; }
            set
            {
                m_ButtonName = value;
                OnPropertyChanged("ButtonName");
            }
        }
        #endregion

        #region Commands

        #region LedDisabled

        /// <summary>
        /// Created on first access and then cached, so every binding shares one relay. Executing it
        /// flips IsDisabled, which persists the new state.
        /// </summary>
        private ICommand m_LedDisabled;

        public ICommand LedDisabled
        {
            get
            {
                if (m_LedDisabled == null)
                {
                    // The parameter is ignored; the toggle always acts on this object.
                    m_LedDisabled = new PCUiCommandRelay(param => {
                        PrivateLedDisabled();
                    });
                }
                return m_LedDisabled;
            }
        }
        #endregion

        #region LedRGBColorSetUsingDefaultOrRegistry
        /// <summary>
        /// Set the RGB color based on registry (default or read) and the user selected mode (telemetry items)
        /// </summary>
        public void LedBacklightButtonsColorSetUsingDefaultOrRegistry()
        {
            // Starts at -1. If the registry read fails, the helper creates the missing value from
            // OptionValues as it stands at that point.
            long OptionValues = -1;

            // Set from registry or default
            if (PrivateRegistryPropertyGet(RegistrySubkey, Key, ref OptionValues) && OptionValues != -1)
            {
                // A stored -1 is treated like a missing value and falls through to the default.
                // Any other stored number, including 0, is unpacked as the colour set.
                LedColorSet(OptionValues);
                return;
            }
            // Convert.ToInt64 accepts a boxed int or long DefaultValue. A null DefaultValue gives
            // 0, which clears all twelve indices.
            LedColorSet(Convert.ToInt64(DefaultValue));
        }

        /// <summary>
        /// Return the value stored in the registry for the given key, or the passed value if there is none
        /// </summary>
        public int LedBacklightButtonsColorSetUsingDefaultOrRegistry(string key, int value)
        {
            // Reads a named value under this object's RegistrySubkey and returns it as an int. A
            // failed read or a stored -1 returns the caller's value unchanged, though a failed
            // read also creates the value in the registry.
            long OptionValues = -1;

            // Set from registry or default
            if (PrivateRegistryPropertyGet(RegistrySubkey, key, ref OptionValues) && OptionValues != -1)
            {
                // The cast keeps only the low 32 bits. A stored 0x1_0000_0005 comes back as 5.
                value = (int)OptionValues;
                return value;
            }
            return value;
        }
        #endregion

        #region OpenDisplaySettings
        /// <summary>
        /// Cached relay, created on first use, like the other commands in this class.
        /// </summary>
        private ICommand m_OpenDisplaySettings;

        public ICommand OpenDisplaySettings
        {
            get
            {
                if (m_OpenDisplaySettings == null)
                {
                    m_OpenDisplaySettings = new PCUiCommandRelay(param => {
                        PrivateOpenDisplaySettings(param);
                    });
                }
                return m_OpenDisplaySettings;
            }
        }
        /// <summary>
        /// Opens the display panel and closes the rev-light and flag panels and every picker, so
        /// only one of them shows at a time. The RPM slider limits in ItemSettingsBacklightButtons
        /// are copied into ItemSettingsRevLedRaw as a backup. The matching close copies them back,
        /// so the open must run first, or the close restores whatever the raw entries already held.
        /// </summary>
        private void PrivateOpenDisplaySettings(object param)
        {
            // The rev-light settings view is hidden only in rev-light mode; outside it,
            // ShowRevLedSettings is already false from PrivateEnableREVLeMode.
            if (IsRevLedModeEnabled)
            {
                ShowRevLedSettings = false;
            }
            IsDisplaySettingsOpen = true;
            // PrivateOpenRGBPicker checks DisplaySettingsWasOpen. When it is set, the picker
            // copies the backed-up slider limits back before it takes over.
            DisplaySettingsWasOpen = true;
            // Editing stays on for the whole time the panel is open; only the picker paths switch
            // it off.
            PCUiUserControlTabLed.Instance.IsUserEditing = true;
            IsLiveTelemetry = PCUiUserControlTabLed.Instance.IsTelemetryLive;
            // Written to the field, so no PropertyChanged is raised for LedNumberActive.
            m_LedNumberActive = 0;
            IsRevLedSettingsOpen = false;
            IsFlagLedSettingsOpen = false;

            // Every picker flag is cleared, so opening a panel also closes any open picker.
            IsRGBPickerOpen = false;
            IsRGBPickerOpen1 = false;
            IsRGBPickerOpen2 = false;
            IsRGBPickerOpen3 = false;
            IsRGBPickerOpen4 = false;
            IsRGBPickerOpen5 = false;
            IsRGBPickerOpen6 = false;
            IsRGBPickerOpen7 = false;
            IsRGBPickerOpen8 = false;
            IsRGBPickerOpen9 = false;
            IsRGBPickerOpen10 = false;
            IsRGBPickerOpen11 = false;
            IsRGBPickerOpen12 = false;

            // The colour view switches to the rev-light page; ShowRevLedColor is the only page
            // flag left true.
            ShowNormalColor = false;
            ShowTelemetry1Color = false;
            ShowTelemetry2Color = false;
            ShowTelemetry3Color = false;
            ShowRevLedColor = true;

            // edit setting
            PCUiUserControlTabLed.Instance.ShowBracketSettings = true;
            // load value
            PCUiUserControlTabLed.ItemSettingsRevLedRaw["RpmSliderRawRpmMax"].IntValue = PCUiUserControlTabLed.ItemSettingsBacklightButtons["RPM_SLIDER_RAW_RPM_MAX"].IntValue;
            // Max is copied before min. Both keys must exist in each of the two collections, or
            // the indexer fails.
            PCUiUserControlTabLed.ItemSettingsRevLedRaw["RpmSliderRawRpmMin"].IntValue = PCUiUserControlTabLed.ItemSettingsBacklightButtons["RPM_SLIDER_RAW_RPM_MIN"].IntValue;
        }
        #endregion

        #region IsDisplaySettingsOpen

        /// <summary>
        /// Early return on an unchanged value, so repeated opens raise no extra notification.
        /// </summary>
        private bool m_IsDisplaySettingsOpen;

        public bool IsDisplaySettingsOpen
        {
            get { return m_IsDisplaySettingsOpen; }
            set
            {
                if (m_IsDisplaySettingsOpen == value) return;
                m_IsDisplaySettingsOpen = value;
                OnPropertyChanged("IsDisplaySettingsOpen");
            }
        }
        #endregion

        #region DisplaySettingsWasOpen

        /// <summary>
        /// Cleared by the panel close and by PrivateOpenRGBPicker once it has restored the slider
        /// limits.
        /// </summary>
        private bool m_DisplaySettingsWasOpen;

        public bool DisplaySettingsWasOpen
        {
            get { return m_DisplaySettingsWasOpen; }
            set
            {
                if (m_DisplaySettingsWasOpen == value) return;
                m_DisplaySettingsWasOpen = value;
                OnPropertyChanged("DisplaySettingsWasOpen");
            }
        }
        #endregion

        #region CloseDisplaySettings

        private ICommand m_CloseDisplaySettings;

        public ICommand CloseDisplaySettings
        {
            get
            {
                if (m_CloseDisplaySettings == null)
                {
                    m_CloseDisplaySettings = new PCUiCommandRelay(param => {
                        PrivateCloseDisplaySettings(param);
                    });
                }
                return m_CloseDisplaySettings;
            }
        }
        /// <summary>
        /// Reverses PrivateOpenDisplaySettings. It shows the rev-light settings again in rev-light
        /// mode, clears both panel flags and copies the backed-up RPM limits from
        /// ItemSettingsRevLedRaw into ItemSettingsBacklightButtons. Slider edits made while the
        /// panel was open are therefore replaced by the values backed up at open.
        /// </summary>
        private void PrivateCloseDisplaySettings(object param)
        {
            if (IsRevLedModeEnabled)
            {
                ShowRevLedSettings = true;
            }
            IsDisplaySettingsOpen = false;
            DisplaySettingsWasOpen = false;

            // Editing stays true after the panel closes, unlike PrivateCloseRGBPicker, which sets
            // it false.
            PCUiUserControlTabLed.Instance.IsUserEditing = true;

            // reset backup
            PCUiUserControlTabLed.ItemSettingsBacklightButtons["RPM_SLIDER_RAW_RPM_MAX"].IntValue = PCUiUserControlTabLed.ItemSettingsRevLedRaw["RpmSliderRawRpmMax"].IntValue; // return to original value
            // Min is restored after max, in the same order as the backup.
            PCUiUserControlTabLed.ItemSettingsBacklightButtons["RPM_SLIDER_RAW_RPM_MIN"].IntValue = PCUiUserControlTabLed.ItemSettingsRevLedRaw["RpmSliderRawRpmMin"].IntValue;
        }
        #endregion

        #region OpenRevLedSettings
        private ICommand m_OpenRevLedSettings;

        public ICommand OpenRevLedSettings
        {
            get
            {
                if (m_OpenRevLedSettings == null)
                {
                    m_OpenRevLedSettings = new PCUiCommandRelay(param => {
                        PrivateOpenRevLedSettings(param);
                    });
                }
                return m_OpenRevLedSettings;
            }
        }
        /// <summary>
        /// Same sequence as the display panel open, but it sets the rev-light panel and
        /// RevLedSettingsWasOpen, and closes the display and flag panels instead. The RPM limits
        /// are backed up here too.
        /// </summary>
        private void PrivateOpenRevLedSettings(object param)
        {
            if (IsRevLedModeEnabled)
            {
                ShowRevLedSettings = false;
            }
            // Raises a notification only when the panel was closed, because of the early return in
            // the setter.
            IsRevLedSettingsOpen = true;
            // Records that this panel was opened; cleared again by PrivateCloseRevLedSettings.
            RevLedSettingsWasOpen = true;
            PCUiUserControlTabLed.Instance.IsUserEditing = true;
            IsLiveTelemetry = PCUiUserControlTabLed.Instance.IsTelemetryLive;
            m_LedNumberActive = 0;
            IsDisplaySettingsOpen = false;
            IsFlagLedSettingsOpen = false;

            IsRGBPickerOpen = false;
            IsRGBPickerOpen1 = false;
            IsRGBPickerOpen2 = false;
            IsRGBPickerOpen3 = false;
            IsRGBPickerOpen4 = false;
            IsRGBPickerOpen5 = false;
            IsRGBPickerOpen6 = false;
            IsRGBPickerOpen7 = false;
            IsRGBPickerOpen8 = false;
            IsRGBPickerOpen9 = false;
            IsRGBPickerOpen10 = false;
            IsRGBPickerOpen11 = false;
            IsRGBPickerOpen12 = false;

            ShowNormalColor = false;
            ShowTelemetry1Color = false;
            ShowTelemetry2Color = false;
            ShowTelemetry3Color = false;
            ShowRevLedColor = true;

            // load value
            PCUiUserControlTabLed.ItemSettingsRevLedRaw["RpmSliderRawRpmMax"].IntValue = PCUiUserControlTabLed.ItemSettingsBacklightButtons["RPM_SLIDER_RAW_RPM_MAX"].IntValue;
            // Backup is taken on every open, so reopening the panel overwrites the previous backup
            // with the current limits.
            PCUiUserControlTabLed.ItemSettingsRevLedRaw["RpmSliderRawRpmMin"].IntValue = PCUiUserControlTabLed.ItemSettingsBacklightButtons["RPM_SLIDER_RAW_RPM_MIN"].IntValue;
        }
        #endregion

        #region IsRevLedSettingsOpen

        /// <summary>
        /// One of three panel flags; each panel opener sets its own flag and clears the other two.
        /// </summary>
        private bool m_IsRevLedSettingsOpen;
        public bool IsRevLedSettingsOpen
        {
            get { return m_IsRevLedSettingsOpen; }
            set
            {
                if (m_IsRevLedSettingsOpen == value) return;
                m_IsRevLedSettingsOpen = value;
                OnPropertyChanged("IsRevLedSettingsOpen");
            }
        }
        #endregion

        #region RevLedSettingsWasOpen

        /// <summary>
        /// Cleared on close; the setter's early return skips duplicate notifications.
        /// </summary>
        private bool m_RevLedSettingsWasOpen;

        public bool RevLedSettingsWasOpen
        {
            get { return m_RevLedSettingsWasOpen; }
            set
            {
                if (m_RevLedSettingsWasOpen == value) return;
                m_RevLedSettingsWasOpen = value;
                OnPropertyChanged("RevLedSettingsWasOpen");
            }
        }
        #endregion

        #region CloseRevLedSettings

        private ICommand m_CloseRevLedSettings;

        public ICommand CloseRevLedSettings
        {
            get
            {
                if (m_CloseRevLedSettings == null)
                {
                    m_CloseRevLedSettings = new PCUiCommandRelay(param => {
                        PrivateCloseRevLedSettings(param);
                    });
                }
                return m_CloseRevLedSettings;
            }
        }
        /// <summary>
        /// Reverses PrivateOpenRevLedSettings in the same way as the display close: the rev-light
        /// settings view comes back in rev-light mode, both rev-light panel flags are cleared and
        /// the RPM limits are restored from the backup.
        /// </summary>
        private void PrivateCloseRevLedSettings(object param)
        {
            if (IsRevLedModeEnabled)
            {
                ShowRevLedSettings = true;
            }
            IsRevLedSettingsOpen = false;
            RevLedSettingsWasOpen = false;

            PCUiUserControlTabLed.Instance.IsUserEditing = true;

            // reset backup
            PCUiUserControlTabLed.ItemSettingsBacklightButtons["RPM_SLIDER_RAW_RPM_MAX"].IntValue = PCUiUserControlTabLed.ItemSettingsRevLedRaw["RpmSliderRawRpmMax"].IntValue; // return to original value
            PCUiUserControlTabLed.ItemSettingsBacklightButtons["RPM_SLIDER_RAW_RPM_MIN"].IntValue = PCUiUserControlTabLed.ItemSettingsRevLedRaw["RpmSliderRawRpmMin"].IntValue;
        }
        #endregion

        #region OpenFlagLedSettings
        /// <summary>
        /// Cached relay for opening the flag panel.
        /// </summary>
        private ICommand m_OpenFlagLedSettings;

        public ICommand OpenFlagLedSettings
        {
            get
            {
                if (m_OpenFlagLedSettings == null)
                {
                    m_OpenFlagLedSettings = new PCUiCommandRelay(param => {
                        PrivateOpenFlagLedSettings(param);
                    });
                }
                return m_OpenFlagLedSettings;
            }
        }
        /// <summary>
        /// Same sequence as the other panel openers, for the flag panel: it sets
        /// IsFlagLedSettingsOpen and FlagLedSettingsWasOpen, closes the display and rev-light
        /// panels, clears every picker, shows the rev-light colour page and backs up the RPM
        /// limits.
        /// </summary>
        private void PrivateOpenFlagLedSettings(object param)
        {
            if (IsRevLedModeEnabled)
            {
                ShowRevLedSettings = false;
            }
            // Set before the other panels are closed. Because the three flags are independent
            // properties, a view bound to all three may briefly see two of them true.
            IsFlagLedSettingsOpen = true;
            FlagLedSettingsWasOpen = true;
            PCUiUserControlTabLed.Instance.IsUserEditing = true;
            IsLiveTelemetry = PCUiUserControlTabLed.Instance.IsTelemetryLive;
            m_LedNumberActive = 0;
            IsDisplaySettingsOpen = false;
            IsRevLedSettingsOpen = false;

            IsRGBPickerOpen = false;
            IsRGBPickerOpen1 = false;
            IsRGBPickerOpen2 = false;
            IsRGBPickerOpen3 = false;
            IsRGBPickerOpen4 = false;
            IsRGBPickerOpen5 = false;
            IsRGBPickerOpen6 = false;
            IsRGBPickerOpen7 = false;
            IsRGBPickerOpen8 = false;
            IsRGBPickerOpen9 = false;
            IsRGBPickerOpen10 = false;
            IsRGBPickerOpen11 = false;
            IsRGBPickerOpen12 = false;

            ShowNormalColor = false;
            ShowTelemetry1Color = false;
            ShowTelemetry2Color = false;
            ShowTelemetry3Color = false;
            ShowRevLedColor = true;

            // load value
            PCUiUserControlTabLed.ItemSettingsRevLedRaw["RpmSliderRawRpmMax"].IntValue = PCUiUserControlTabLed.ItemSettingsBacklightButtons["RPM_SLIDER_RAW_RPM_MAX"].IntValue;
            PCUiUserControlTabLed.ItemSettingsRevLedRaw["RpmSliderRawRpmMin"].IntValue = PCUiUserControlTabLed.ItemSettingsBacklightButtons["RPM_SLIDER_RAW_RPM_MIN"].IntValue;
        }
        #endregion

        #region IsFlagLedSettingsOpen

        /// <summary>
        /// Flag panel state, with an early return on unchanged values.
        /// </summary>
        private bool m_IsFlagLedSettingsOpen;
        public bool IsFlagLedSettingsOpen
        {
            get { return m_IsFlagLedSettingsOpen; }
            set
            {
                if (m_IsFlagLedSettingsOpen == value) return;
                m_IsFlagLedSettingsOpen = value;
                OnPropertyChanged("IsFlagLedSettingsOpen");
            }
        }
        #endregion

        #region FlagLedSettingsWasOpen

        private bool m_FlagLedSettingsWasOpen;

        public bool FlagLedSettingsWasOpen
        {
            get { return m_FlagLedSettingsWasOpen; }
            set
            {
                if (m_FlagLedSettingsWasOpen == value) return;
                m_FlagLedSettingsWasOpen = value;
                OnPropertyChanged("FlagLedSettingsWasOpen");
            }
        }
        #endregion

        #region CloseFlagLedSettings

        private ICommand m_CloseFlagLedSettings;

        public ICommand CloseFlagLedSettings
        {
            get
            {
                if (m_CloseFlagLedSettings == null)
                {
                    m_CloseFlagLedSettings = new PCUiCommandRelay(param => {
                        PrivateCloseFlagLedSettings(param);
                    });
                }
                return m_CloseFlagLedSettings;
            }
        }
        /// <summary>
        /// Reverses PrivateOpenFlagLedSettings: the rev-light settings view comes back in rev-light
        /// mode, both flag panel flags are cleared, editing stays on, and the RPM limits are
        /// restored from ItemSettingsRevLedRaw.
        /// </summary>
        private void PrivateCloseFlagLedSettings(object param)
        {
            if (IsRevLedModeEnabled)
            {
                ShowRevLedSettings = true;
            }
            IsFlagLedSettingsOpen = false;
            FlagLedSettingsWasOpen = false;

            PCUiUserControlTabLed.Instance.IsUserEditing = true;

            // reset backup
            PCUiUserControlTabLed.ItemSettingsBacklightButtons["RPM_SLIDER_RAW_RPM_MAX"].IntValue = PCUiUserControlTabLed.ItemSettingsRevLedRaw["RpmSliderRawRpmMax"].IntValue; // return to original value
            PCUiUserControlTabLed.ItemSettingsBacklightButtons["RPM_SLIDER_RAW_RPM_MIN"].IntValue = PCUiUserControlTabLed.ItemSettingsRevLedRaw["RpmSliderRawRpmMin"].IntValue;
        }
        #endregion

        #region RGB Picker

        #region OpenRGBPicker
        /// <summary>
        /// Cached relay; the view passes the button number as the command parameter.
        /// </summary>
        private ICommand m_OpenRGBPicker;

        public ICommand OpenRGBPicker
        {
            get
            {
                if (m_OpenRGBPicker == null)
                {
                    m_OpenRGBPicker = new PCUiCommandRelay(param => {
                        PrivateOpenRGBPicker(param);
                    });
                }
                return m_OpenRGBPicker;
            }
        }
        /// <summary>
        /// Tab commands. Each shows exactly one colour page by setting one Show* flag true and the
        /// other four false, and ignores its parameter.
        /// </summary>
        private ICommand m_OpenConstant;

        public ICommand OpenConstant
        {
            get
            {
                if (m_OpenConstant == null)
                {
                    m_OpenConstant = new PCUiCommandRelay(param => {
                        PrivateOpenConstant();
                    });
                }
                return m_OpenConstant;
            }
        }
        private ICommand m_OpenTelemetry1;

        public ICommand OpenTelemetry1
        {
            get
            {
                if (m_OpenTelemetry1 == null)
                {
                    m_OpenTelemetry1 = new PCUiCommandRelay(param => {
                        PrivateOpenTelemetry1();
                    });
                }
                return m_OpenTelemetry1;
            }
        }
        private ICommand m_OpenTelemetry2;

        public ICommand OpenTelemetry2
        {
            get
            {
                if (m_OpenTelemetry2 == null)
                {
                    m_OpenTelemetry2 = new PCUiCommandRelay(param => {
                        PrivateOpenTelemetry2();
                    });
                }
                return m_OpenTelemetry2;
            }
        }
        private ICommand m_OpenTelemetry3;

        public ICommand OpenTelemetry3
        {
            get
            {
                if (m_OpenTelemetry3 == null)
                {
                    m_OpenTelemetry3 = new PCUiCommandRelay(param => {
                        PrivateOpenTelemetry3();
                    });
                }
                return m_OpenTelemetry3;
            }
        }
        private ICommand m_OpenRpm;

        public ICommand OpenRpm
        {
            get
            {
                if (m_OpenRpm == null)
                {
                    m_OpenRpm = new PCUiCommandRelay(param => {
                        PrivateOpenRpm();
                    });
                }
                return m_OpenRpm;
            }
        }
        /// <summary>
        /// Normal colour page, the page shown by default because ShowNormalColor starts true.
        /// </summary>
        private void PrivateOpenConstant()
        {
            ShowNormalColor = true;
            ShowTelemetry1Color = false;
            ShowTelemetry2Color = false;
            ShowTelemetry3Color = false;
            ShowRevLedColor = false;
        }
        private void PrivateOpenTelemetry1()
        {
            ShowNormalColor = false;
            ShowTelemetry1Color = true;
            ShowTelemetry2Color = false;
            ShowTelemetry3Color = false;
            ShowRevLedColor = false;
        }
        private void PrivateOpenTelemetry2()
        {
            ShowNormalColor = false;
            ShowTelemetry1Color = false;
            ShowTelemetry2Color = true;
            ShowTelemetry3Color = false;
            ShowRevLedColor = false;
        }
        private void PrivateOpenTelemetry3()
        {
            ShowNormalColor = false;
            ShowTelemetry1Color = false;
            ShowTelemetry2Color = false;
            ShowTelemetry3Color = true;
            ShowRevLedColor = false;
        }
        /// <summary>
        /// Rev-light colour page, the same page the panel openers select.
        /// </summary>
        private void PrivateOpenRpm()
        {
            ShowNormalColor = false;
            ShowTelemetry1Color = false;
            ShowTelemetry2Color = false;
            ShowTelemetry3Color = false;
            ShowRevLedColor = true;
        }
        /// <summary>
        /// Opens or closes the colour picker for one button. Clicking the button whose picker is
        /// open closes it. Any other button closes the panels and opens its own picker, labelled by
        /// the attached rim type.
        /// </summary>
        private void PrivateOpenRGBPicker(object param)
        {
            // Pickers cannot open in rev-light mode; the command does nothing then, not even
            // closing an open panel.
            if (IsRevLedModeEnabled) return;
            // Accepts a boxed number or a numeric string from the view. A null parameter gives 0,
            // which matches no label but still opens the picker below.
            int _button = Convert.ToInt32(param);
            IsDisplaySettingsOpen = false;
            IsRevLedSettingsOpen = false;
            IsFlagLedSettingsOpen = false;

            // Toggle case: the active number goes to 0, the picker closes and editing stops.
            if (IsRGBPickerOpen && LedNumberActive == _button)
            {
                LedNumberActive = 0;
                IsRGBPickerOpen = false;
                PCUiUserControlTabLed.Instance.IsUserEditing = false;
                // RPM_RAW_ENABLED is restored from REV_LED_RAW_ENABLED in ItemSettingsRevLed.
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["RPM_RAW_ENABLED"].BoolValue = PCUiUserControlTabLed.ItemSettingsRevLed["REV_LED_RAW_ENABLED"].BoolValue; // return to original value
            }
            else
            {
                // When any panel was open, its backed-up slider limits are copied back before the
                // picker takes over, and the flags are cleared so a later picker open skips this
                // step.
                if (DisplaySettingsWasOpen || RevLedSettingsWasOpen || FlagLedSettingsWasOpen)
                {
                    PCUiUserControlTabLed.ItemSettingsBacklightButtons["RPM_SLIDER_RAW_RPM_MAX"].IntValue = PCUiUserControlTabLed.ItemSettingsRevLedRaw["RpmSliderRawRpmMax"].IntValue;
                    PCUiUserControlTabLed.ItemSettingsBacklightButtons["RPM_SLIDER_RAW_RPM_MIN"].IntValue = PCUiUserControlTabLed.ItemSettingsRevLedRaw["RpmSliderRawRpmMin"].IntValue;
                    DisplaySettingsWasOpen = false;
                    RevLedSettingsWasOpen = false;
                    FlagLedSettingsWasOpen = false;
                }
                // Goes through the setter, so LedNumberActive notifies; the toggle test above
                // compares against this value on the next click.
                LedNumberActive = _button;
                // Editing is switched off while the picker state is rebuilt and switched back on
                // at the end of this branch.
                PCUiUserControlTabLed.Instance.IsUserEditing = false;
                IsLiveTelemetry = PCUiUserControlTabLed.Instance.IsTelemetryLive;

                // Every per-button flag is cleared before one is set, so at most one is true once
                // this branch finishes.
                IsRGBPickerOpen1 = false;
                IsRGBPickerOpen2 = false;
                IsRGBPickerOpen3 = false;
                IsRGBPickerOpen4 = false;
                IsRGBPickerOpen5 = false;
                IsRGBPickerOpen6 = false;
                IsRGBPickerOpen7 = false;
                IsRGBPickerOpen8 = false;
                IsRGBPickerOpen9 = false;
                IsRGBPickerOpen10 = false;
                IsRGBPickerOpen11 = false;
                IsRGBPickerOpen12 = false;

                // The three telemetry sub-views are closed whenever a different button's picker
                // opens.
                IsTelemetry1Open = false;
                IsTelemetry2Open = false;
                IsTelemetry3Open = false;

                // First of three label sets. This rim has twelve named buttons, and each one opens
                // on the normal colour page with tab 0.
                if (PCUiUserControlTabLed.Instance.DeviceWheelRimHasPBMR)
                {
                    // Trace: for button 2 the result is ButtonName Dial BOOST, IsRGBPickerOpen2
                    // true, tab 0 and only the normal page flag set.
                    if (_button == 1)
                    {
                        ButtonName = "HYB";
                        IsRGBPickerOpen1 = true;
                        SelectedTab = 0;
                        ShowNormalColor = true;
                        ShowTelemetry1Color = false;
                        ShowTelemetry2Color = false;
                        ShowTelemetry3Color = false;
                        ShowRevLedColor = false;
                    }
                    if (_button == 2)
                    {
                        ButtonName = "Dial BOOST";
                        IsRGBPickerOpen2 = true;
                        SelectedTab = 0;
                        ShowNormalColor = true;
                        ShowTelemetry1Color = false;
                        ShowTelemetry2Color = false;
                        ShowTelemetry3Color = false;
                        ShowRevLedColor = false;
                    }
                    if (_button == 3)
                    {
                        ButtonName = "ENG";
                        IsRGBPickerOpen3 = true;
                        SelectedTab = 0;
                        ShowNormalColor = true;
                        ShowTelemetry1Color = false;
                        ShowTelemetry2Color = false;
                        ShowTelemetry3Color = false;
                        ShowRevLedColor = false;
                    }
                    if (_button == 4)
                    {
                        ButtonName = "PGE";
                        IsRGBPickerOpen4 = true;
                        SelectedTab = 0;
                        ShowNormalColor = true;
                        ShowTelemetry1Color = false;
                        ShowTelemetry2Color = false;
                        ShowTelemetry3Color = false;
                        ShowRevLedColor = false;
                    }
                    if (_button == 5)
                    {
                        ButtonName = "RIGHT";
                        IsRGBPickerOpen5 = true;
                        SelectedTab = 0;
                        ShowNormalColor = true;
                        ShowTelemetry1Color = false;
                        ShowTelemetry2Color = false;
                        ShowTelemetry3Color = false;
                        ShowRevLedColor = false;
                    }
                    if (_button == 6)
                    {
                        ButtonName = "STG";
                        IsRGBPickerOpen6 = true;
                        SelectedTab = 0;
                        ShowNormalColor = true;
                        ShowTelemetry1Color = false;
                        ShowTelemetry2Color = false;
                        ShowTelemetry3Color = false;
                        ShowRevLedColor = false;
                    }
                    if (_button == 7)
                    {
                        ButtonName = "LEFT";
                        IsRGBPickerOpen7 = true;
                        SelectedTab = 0;
                        ShowNormalColor = true;
                        ShowTelemetry1Color = false;
                        ShowTelemetry2Color = false;
                        ShowTelemetry3Color = false;
                        ShowRevLedColor = false;
                    }
                    if (_button == 8)
                    {
                        ButtonName = "LNC";
                        IsRGBPickerOpen8 = true;
                        SelectedTab = 0;
                        ShowNormalColor = true;
                        ShowTelemetry1Color = false;
                        ShowTelemetry2Color = false;
                        ShowTelemetry3Color = false;
                        ShowRevLedColor = false;
                    }
                    if (_button == 9)
                    {
                        ButtonName = "Dial ENGINE";
                        IsRGBPickerOpen9 = true;
                        SelectedTab = 0;
                        ShowNormalColor = true;
                        ShowTelemetry1Color = false;
                        ShowTelemetry2Color = false;
                        ShowTelemetry3Color = false;
                        ShowRevLedColor = false;
                    }
                    if (_button == 10)
                    {
                        ButtonName = "A/D";
                        IsRGBPickerOpen10 = true;
                        SelectedTab = 0;
                        ShowNormalColor = true;
                        ShowTelemetry1Color = false;
                        ShowTelemetry2Color = false;
                        ShowTelemetry3Color = false;
                        ShowRevLedColor = false;
                    }
                    if (_button == 11)
                    {
                        ButtonName = "STA";
                        IsRGBPickerOpen11 = true;
                        SelectedTab = 0;
                        ShowNormalColor = true;
                        ShowTelemetry1Color = false;
                        ShowTelemetry2Color = false;
                        ShowTelemetry3Color = false;
                        ShowRevLedColor = false;
                    }
                    if (_button == 12)
                    {
                        ButtonName = "Dial REGEN";
                        IsRGBPickerOpen12 = true;
                        SelectedTab = 0;
                        ShowNormalColor = true;
                        ShowTelemetry1Color = false;
                        ShowTelemetry2Color = false;
                        ShowTelemetry3Color = false;
                        ShowRevLedColor = false;
                    }
                }
                else if (PCUiUserControlTabLed.Instance.DeviceWheelRimIsGTSWX)
                {
                    // This rim has four labelled buttons. Numbers 5 to 12 still open the general
                    // picker below but set no per-button flag or label.
                    if (_button == 1)
                    {
                        ButtonName = "D-Pad Left Top";
                        IsRGBPickerOpen1 = true;
                        SelectedTab = 0;
                        ShowNormalColor = true;
                        ShowTelemetry1Color = false;
                        ShowTelemetry2Color = false;
                        ShowTelemetry3Color = false;
                        ShowRevLedColor = false;
                    }
                    if (_button == 2)
                    {
                        ButtonName = "D-Pad Left Bottom";
                        IsRGBPickerOpen2 = true;
                        SelectedTab = 0;
                        ShowNormalColor = true;
                        ShowTelemetry1Color = false;
                        ShowTelemetry2Color = false;
                        ShowTelemetry3Color = false;
                        ShowRevLedColor = false;
                    }
                    if (_button == 3)
                    {
                        ButtonName = "D-Pad Right Bottom";
                        IsRGBPickerOpen3 = true;
                        SelectedTab = 0;
                        ShowNormalColor = true;
                        ShowTelemetry1Color = false;
                        ShowTelemetry2Color = false;
                        ShowTelemetry3Color = false;
                        ShowRevLedColor = false;
                    }
                    if (_button == 4)
                    {
                        ButtonName = "D-Pad Right Top";
                        IsRGBPickerOpen4 = true;
                        SelectedTab = 0;
                        ShowNormalColor = true;
                        ShowTelemetry1Color = false;
                        ShowTelemetry2Color = false;
                        ShowTelemetry3Color = false;
                        ShowRevLedColor = false;
                    }
                }
                else
                {
                    // Default layout: it sets the labels and per-button flags only, so the colour
                    // page flags keep whatever state they had before.
                    if (_button == 1)
                    {
                        ButtonName = "RAD";
                        IsRGBPickerOpen1 = true;
                        SelectedTab = 0;
                    }
                    if (_button == 2)
                    {
                        ButtonName = "TC";
                        IsRGBPickerOpen2 = true;
                        SelectedTab = 0;

                    }
                    if (_button == 3)
                    {
                        ButtonName = "-";
                        IsRGBPickerOpen3 = true;
                        SelectedTab = 0;
                    }
                    if (_button == 4)
                    {
                        ButtonName = "OK";
                        IsRGBPickerOpen4 = true;
                        SelectedTab = 0;
                    }
                    if (_button == 5)
                    {
                        ButtonName = "FCY";
                        IsRGBPickerOpen5 = true;
                        SelectedTab = 0;
                    }
                    if (_button == 6)
                    {
                        ButtonName = "DRK";
                        IsRGBPickerOpen6 = true;
                        SelectedTab = 0;
                    }
                    if (_button == 7)
                    {
                        IsRGBPickerOpen7 = true;
                        ButtonName = "HI";
                        SelectedTab = 0;
                    }
                    if (_button == 8)
                    {
                        ButtonName = "ALS";
                        IsRGBPickerOpen8 = true;
                        SelectedTab = 0;
                    }
                    if (_button == 9)
                    {
                        ButtonName = "+";
                        IsRGBPickerOpen9 = true;
                        SelectedTab = 0;
                    }
                    if (_button == 10)
                    {
                        ButtonName = "WIP";
                        IsRGBPickerOpen10 = true;
                        SelectedTab = 0;
                    }
                    if (_button == 11)
                    {
                        ButtonName = "PSL";
                        IsRGBPickerOpen11 = true;
                        SelectedTab = 0;
                    }
                    if (_button == 12)
                    {
                        ButtonName = "N";
                        IsRGBPickerOpen12 = true;
                        SelectedTab = 0;
                    }
                }
                // Reached for any number, including 0 from a null parameter or values outside the
                // labelled range, so the picker can open with no per-button flag set.
                IsRGBPickerOpen = true;
                PCUiUserControlTabLed.Instance.IsUserEditing = true;
            }
        }
        #endregion

        #region IsRGBPickerOpen

        /// <summary>
        /// General picker state, separate from the twelve per-button flags; the toggle test reads
        /// it together with LedNumberActive.
        /// </summary>
        private bool m_IsRGBPickerOpen;
        public bool IsRGBPickerOpen
        {
            get { return m_IsRGBPickerOpen; }
            set
            {
                if (m_IsRGBPickerOpen == value) return;
                m_IsRGBPickerOpen = value;
                OnPropertyChanged("IsRGBPickerOpen");
            }
        }
        #endregion

        #region ShowRGBSliders
        /// <summary>
        /// Plain notifying flag; nothing in this class sets it.
        /// </summary>
        private bool m_ShowRGBSliders;

        public bool ShowRGBSliders
        {
            get { return m_ShowRGBSliders; }
            set
            {
                m_ShowRGBSliders = value;
                OnPropertyChanged("ShowRGBSliders");
            }
        }
        #endregion

        #region IsTelemetry1Open

        /// <summary>
        /// Cleared by the picker open and close; nothing in this class sets it true.
        /// </summary>
        private bool m_IsTelemetry1Open;
        public bool IsTelemetry1Open
        {
            get { return m_IsTelemetry1Open; }
            set
            {
                if (m_IsTelemetry1Open == value) return;
                m_IsTelemetry1Open = value;
                OnPropertyChanged("IsTelemetry1Open");
            }
        }
        #endregion

        #region IsTelemetry2Open

        private bool m_IsTelemetry2Open;
        public bool IsTelemetry2Open
        {
            get { return m_IsTelemetry2Open; }
            set
            {
                if (m_IsTelemetry2Open == value) return;
                m_IsTelemetry2Open = value;
                OnPropertyChanged("IsTelemetry2Open");
            }
        }
        #endregion

        #region IsTelemetry3Open

        private bool m_IsTelemetry3Open;
        public bool IsTelemetry3Open
        {
            get { return m_IsTelemetry3Open; }
            set
            {
                if (m_IsTelemetry3Open == value) return;
                m_IsTelemetry3Open = value;
                OnPropertyChanged("IsTelemetry3Open");
            }
        }
        #endregion

        #region ShowNormalColor

        /// <summary>
        /// Starts true so the normal colour page shows before any tab command runs.
        /// </summary>
        private bool m_ShowNormalColor = true;
        public bool ShowNormalColor
        {
            get { return m_ShowNormalColor; }
            set
            {
                if (m_ShowNormalColor == value) return;
                m_ShowNormalColor = value;
                OnPropertyChanged("ShowNormalColor");
            }
        }
        #endregion

        #region ShowTelemetry1Color

        private bool m_ShowTelemetry1Color;
        public bool ShowTelemetry1Color
        {
            get { return m_ShowTelemetry1Color; }
            set
            {
                if (m_ShowTelemetry1Color == value) return;
                m_ShowTelemetry1Color = value;
                OnPropertyChanged("ShowTelemetry1Color");
            }
        }
        #endregion

        #region ShowTelemetry2Color

        private bool m_ShowTelemetry2Color;
        public bool ShowTelemetry2Color
        {
            get { return m_ShowTelemetry2Color; }
            set
            {
                if (m_ShowTelemetry2Color == value) return;
                m_ShowTelemetry2Color = value;
                OnPropertyChanged("ShowTelemetry2Color");
            }
        }
        #endregion

        #region ShowTelemetry3Color

        private bool m_ShowTelemetry3Color;
        public bool ShowTelemetry3Color
        {
            get { return m_ShowTelemetry3Color; }
            set
            {
                if (m_ShowTelemetry3Color == value) return;
                m_ShowTelemetry3Color = value;
                OnPropertyChanged("ShowTelemetry3Color");
            }
        }
        #endregion

        #region ShowRevLedColor
        private bool m_ShowRevLedColor;
        public bool ShowRevLedColor
        {
            get { return m_ShowRevLedColor; }
            set
            {
                if (m_ShowRevLedColor == value) return;
                m_ShowRevLedColor = value;
                OnPropertyChanged("ShowRevLedColor");
            }
        }
        #endregion

        #region IsRGBPickerOpen1

        /// <summary>
        /// One flag per button. The picker open clears all twelve before setting one, and
        /// PrivateCloseRGBPicker clears them all.
        /// </summary>
        private bool m_IsRGBPickerOpen1;
        public bool IsRGBPickerOpen1
        {
            get { return m_IsRGBPickerOpen1; }
            set
            {
                if (m_IsRGBPickerOpen1 == value) return;
                m_IsRGBPickerOpen1 = value;
                OnPropertyChanged("IsRGBPickerOpen1");
            }
        }
        #endregion

        #region IsRGBPickerOpen2

        private bool m_IsRGBPickerOpen2;
        public bool IsRGBPickerOpen2
        {
            get { return m_IsRGBPickerOpen2; }
            set
            {
                if (m_IsRGBPickerOpen2 == value) return;
                m_IsRGBPickerOpen2 = value;
                OnPropertyChanged("IsRGBPickerOpen2");
            }
        }
        #endregion

        #region IsRGBPickerOpen3

        private bool m_IsRGBPickerOpen3;
        public bool IsRGBPickerOpen3
        {
            get { return m_IsRGBPickerOpen3; }
            set
            {
                if (m_IsRGBPickerOpen3 == value) return;
                m_IsRGBPickerOpen3 = value;
                OnPropertyChanged("IsRGBPickerOpen3");
            }
        }
        #endregion

        #region IsRGBPickerOpen4

        private bool m_IsRGBPickerOpen4;
        public bool IsRGBPickerOpen4
        {
            get { return m_IsRGBPickerOpen4; }
            set
            {
                if (m_IsRGBPickerOpen4 == value) return;
                m_IsRGBPickerOpen4 = value;
                OnPropertyChanged("IsRGBPickerOpen4");
            }
        }
        #endregion

        #region IsRGBPickerOpen5

        private bool m_IsRGBPickerOpen5;
        public bool IsRGBPickerOpen5
        {
            get { return m_IsRGBPickerOpen5; }
            set
            {
                if (m_IsRGBPickerOpen5 == value) return;
                m_IsRGBPickerOpen5 = value;
                OnPropertyChanged("IsRGBPickerOpen5");
            }
        }
        #endregion

        #region IsRGBPickerOpen6

        private bool m_IsRGBPickerOpen6;
        public bool IsRGBPickerOpen6
        {
            get { return m_IsRGBPickerOpen6; }
            set
            {
                if (m_IsRGBPickerOpen6 == value) return;
                m_IsRGBPickerOpen6 = value;
                OnPropertyChanged("IsRGBPickerOpen6");
            }
        }
        #endregion

        #region IsRGBPickerOpen7

        private bool m_IsRGBPickerOpen7;
        public bool IsRGBPickerOpen7
        {
            get { return m_IsRGBPickerOpen7; }
            set
            {
                if (m_IsRGBPickerOpen7 == value) return;
                m_IsRGBPickerOpen7 = value;
                OnPropertyChanged("IsRGBPickerOpen7");
            }
        }
        #endregion

        #region IsRGBPickerOpen8

        private bool m_IsRGBPickerOpen8;
        public bool IsRGBPickerOpen8
        {
            get { return m_IsRGBPickerOpen8; }
            set
            {
                if (m_IsRGBPickerOpen8 == value) return;
                m_IsRGBPickerOpen8 = value;
                OnPropertyChanged("IsRGBPickerOpen8");
            }
        }
        #endregion

        #region IsRGBPickerOpen9

        private bool m_IsRGBPickerOpen9;
        public bool IsRGBPickerOpen9
        {
            get { return m_IsRGBPickerOpen9; }
            set
            {
                if (m_IsRGBPickerOpen9 == value) return;
                m_IsRGBPickerOpen9 = value;
                OnPropertyChanged("IsRGBPickerOpen9");
            }
        }
        #endregion

        #region IsRGBPickerOpen10

        private bool m_IsRGBPickerOpen10;
        public bool IsRGBPickerOpen10
        {
            get { return m_IsRGBPickerOpen10; }
            set
            {
                if (m_IsRGBPickerOpen10 == value) return;
                m_IsRGBPickerOpen10 = value;
                OnPropertyChanged("IsRGBPickerOpen10");
            }
        }
        #endregion

        #region IsRGBPickerOpen11

        private bool m_IsRGBPickerOpen11;
        public bool IsRGBPickerOpen11
        {
            get { return m_IsRGBPickerOpen11; }
            set
            {
                if (m_IsRGBPickerOpen11 == value) return;
                m_IsRGBPickerOpen11 = value;
                OnPropertyChanged("IsRGBPickerOpen11");
            }
        }
        #endregion

        #region IsRGBPickerOpen12

        private bool m_IsRGBPickerOpen12;
        public bool IsRGBPickerOpen12
        {
            get { return m_IsRGBPickerOpen12; }
            set
            {
                if (m_IsRGBPickerOpen12 == value) return;
                m_IsRGBPickerOpen12 = value;
                OnPropertyChanged("IsRGBPickerOpen12");
            }
        }
        #endregion

        #region CloseRGBPicker

        /// <summary>
        /// Cached relay for closing the picker from the view.
        /// </summary>
        private ICommand m_CloseRGBPicker;

        public ICommand CloseRGBPicker
        {
            get
            {
                if (m_CloseRGBPicker == null)
                {
                    m_CloseRGBPicker = new PCUiCommandRelay(param => {
                        PrivateCloseRGBPicker(param);
                    });
                }
                return m_CloseRGBPicker;
            }
        }
        /// <summary>
        /// Closes the picker together with every per-button and telemetry flag, stops editing and
        /// zeroes the active button field without notification. It then copies the RPM limits from
        /// ItemSettingsBacklightButtons into ItemSettingsRevLedRaw, the same direction as the panel
        /// openers, so a later panel close restores these values.
        /// </summary>
        private void PrivateCloseRGBPicker(object param)
        {
            Convert.ToInt32(param);

            // Disable editing
            PCUiUserControlTabLed.Instance.IsUserEditing = false;

            // The general flag is cleared first, matching the toggle-close path in
            // PrivateOpenRGBPicker.
            IsRGBPickerOpen = false;

            IsRGBPickerOpen1 = false;
            IsRGBPickerOpen2 = false;
            IsRGBPickerOpen3 = false;
            IsRGBPickerOpen4 = false;
            IsRGBPickerOpen5 = false;
            IsRGBPickerOpen6 = false;
            IsRGBPickerOpen7 = false;
            IsRGBPickerOpen8 = false;
            IsRGBPickerOpen9 = false;
            IsRGBPickerOpen10 = false;
            IsRGBPickerOpen11 = false;
            IsRGBPickerOpen12 = false;
            IsTelemetry1Open = false;
            IsTelemetry2Open = false;
            IsTelemetry3Open = false;
            // Field write again, so a view bound to LedNumberActive keeps showing the old button
            // number.
            m_LedNumberActive = 0;

            // load value
            PCUiUserControlTabLed.ItemSettingsRevLedRaw["RpmSliderRawRpmMax"].IntValue = PCUiUserControlTabLed.ItemSettingsBacklightButtons["RPM_SLIDER_RAW_RPM_MAX"].IntValue;
            // Min follows max, as in the panel openers.
            PCUiUserControlTabLed.ItemSettingsRevLedRaw["RpmSliderRawRpmMin"].IntValue = PCUiUserControlTabLed.ItemSettingsBacklightButtons["RPM_SLIDER_RAW_RPM_MIN"].IntValue;
        }
        #endregion

        #endregion

        #region RevLed

        #region EnableREVLeMode

        /// <summary>
        /// Cached relay for the rev-light mode toggle; the parameter is ignored.
        /// </summary>
        private ICommand m_EnableREVLeMode;
        public ICommand EnableREVLeMode
        {
            get
            {
                if (m_EnableREVLeMode == null)
                {
                    m_EnableREVLeMode = new PCUiCommandRelay(param => {
                        PrivateEnableREVLeMode();
                    });
                }
                return m_EnableREVLeMode;
            }
        }
        /// <summary>
        /// Flips rev-light mode and sets the two visibility flags opposite to each other. Turning
        /// the mode on hides the RGB activation controls and shows the rev-light settings; turning
        /// it off does the reverse.
        /// </summary>
        private void PrivateEnableREVLeMode()
        {
            IsRevLedModeEnabled = !IsRevLedModeEnabled;
            if (IsRevLedModeEnabled)
            {
                ShowRGBActivation = false;
                ShowRevLedSettings = true;
            }
            else
            {
                ShowRGBActivation = true;
                ShowRevLedSettings = false;
            }
        }
        #endregion

        #region IsRevLedModeEnabled
        /// <summary>
        /// Read by every panel open and close and by PrivateOpenRGBPicker, which refuses to open
        /// while it is true. The setter always notifies.
        /// </summary>
        private bool m_IsRevLedModeEnabled;
        public bool IsRevLedModeEnabled
        {
            get { return m_IsRevLedModeEnabled; }
            set
            {
                m_IsRevLedModeEnabled = value;
                OnPropertyChanged("IsRevLedModeEnabled");
            }
        }
        #endregion

        #region LedAsRevSwitch
        /// <summary>
        /// Plain notifying flag; nothing in this class reads it.
        /// </summary>
        private bool m_LedAsRevLed;
        public bool LedAsRevLed
        {
            get { return m_LedAsRevLed; }
            set
            {
                m_LedAsRevLed = value;
                OnPropertyChanged("LedAsRevLed");
            }
        }
        #endregion

        #region ShowRGBActivation
        /// <summary>
        /// Starts true, matching rev-light mode starting off.
        /// </summary>
        private bool m_ShowRGBActivation = true;

        public bool ShowRGBActivation
        {
            get { return m_ShowRGBActivation; }
            set
            {
                // Update
                m_ShowRGBActivation = value;
                OnPropertyChanged("ShowRGBActivation");
            }
        }
        #endregion

        #region ShowRevLedSettings

        /// <summary>
        /// Early return on unchanged values. The panel openers hide this view and the closers show
        /// it again, but only in rev-light mode.
        /// </summary>
        private bool m_ShowRevLedSettings;

        public bool ShowRevLedSettings
        {
            get { return m_ShowRevLedSettings; }
            set
            {
                if (m_ShowRevLedSettings == value) return;
                m_ShowRevLedSettings = value;
                OnPropertyChanged("ShowRevLedSettings");
            }
        }
        #endregion

        #region Telemetry1Changed

        /// <summary>
        /// Cached relay. The view must pass an object that exposes Property1 and Property2.
        /// </summary>
        private ICommand m_Telemetry1Changed;

        public ICommand Telemetry1Changed
        {
            get
            {
                if (m_Telemetry1Changed == null)
                {
                    m_Telemetry1Changed = new PCUiCommandRelay(param => {
                        PrivateTelemetry1Changed(param);
                    });
                }
                return m_Telemetry1Changed;
            }
        }
        /// <summary>
        /// Applies a newly chosen slot-1 telemetry item to one button in the shared collection.
        /// param must expose readable properties named Property1, the position in the
        /// TelemetryItems list, and Property2, the button number, both boxed ints. A missing
        /// property makes GetProperty return null so the next call throws, and any other boxed type
        /// fails the cast.
        /// </summary>
        private void PrivateTelemetry1Changed(Object param)
        {
            PropertyInfo prop1 = param.GetType().GetProperty("Property1");
            object val1 = prop1.GetValue(param, null);
            int valueInt1 = (int)val1;
            PropertyInfo prop2 = param.GetType().GetProperty("Property2");
            object val2 = prop2.GetValue(param, null);
            int valueInt2 = (int)val2;

            // Keys follow the pattern Button{n}_{Channel}Telemetry1. For Property2 = 3 the red key
            // is Button3_RedTelemetry1.
            string m_RedTelemetryKey = "Button" + valueInt2.ToString() + "_RedTelemetry1";
            string m_GreenTelemetryKey = "Button" + valueInt2.ToString() + "_GreenTelemetry1";
            string m_BlueTelemetryKey = "Button" + valueInt2.ToString() + "_BlueTelemetry1";
            string m_BrightnessTelemetryKey = "Button" + valueInt2.ToString() + "_BrightnessTelemetry1";

            // Each entry's own TelemetryItems list is read at the same position. With the default
            // table and Property1 = 4, which is Pit Limiter, the entries receive 15, 0, 15 and 12,
            // and each XmlAttributeValue becomes 4.
            int m_RedTelemetryDefaultColor = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_RedTelemetryKey].TelemetryItems[valueInt1].Red;
            int m_GreenTelemetryDefaultColor = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_GreenTelemetryKey].TelemetryItems[valueInt1].Green;
            int m_BlueTelemetryDefaultColor = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BlueTelemetryKey].TelemetryItems[valueInt1].Blue;
            int m_BrightnessTelemetryDefaultColor = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BrightnessTelemetryKey].TelemetryItems[valueInt1].Brightness;
            int valueIntWrite1 = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_RedTelemetryKey].TelemetryItems[valueInt1].Id;
            int valueIntWrite2 = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_GreenTelemetryKey].TelemetryItems[valueInt1].Id;
            int valueIntWrite3 = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BlueTelemetryKey].TelemetryItems[valueInt1].Id;
            int valueIntWrite4 = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BrightnessTelemetryKey].TelemetryItems[valueInt1].Id;

            // The colour is reset to the new item's default every time the selection changes, so a
            // custom colour chosen for the previous item is replaced.
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_RedTelemetryKey].IntValue = m_RedTelemetryDefaultColor;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_GreenTelemetryKey].IntValue = m_GreenTelemetryDefaultColor;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BlueTelemetryKey].IntValue = m_BlueTelemetryDefaultColor;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BrightnessTelemetryKey].IntValue = m_BrightnessTelemetryDefaultColor;

            // XmlAttributeValue stores the item's Id rather than its list position; the two are
            // equal for the default table.
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_RedTelemetryKey].XmlAttributeValue = valueIntWrite1;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_GreenTelemetryKey].XmlAttributeValue = valueIntWrite2;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BlueTelemetryKey].XmlAttributeValue = valueIntWrite3;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BrightnessTelemetryKey].XmlAttributeValue = valueIntWrite4;

            // Flag availability is refreshed from this object's own table, not from the entries
            // just written.
            IsRedFlagAvailable = TelemetryItems[10].IsTelemetryAvailable;
            IsYellowFlagAvailable = TelemetryItems[11].IsTelemetryAvailable;
            IsBlueFlagAvailable = TelemetryItems[12].IsTelemetryAvailable;
            IsGreenFlagAvailable = TelemetryItems[13].IsTelemetryAvailable;
            IsWhiteFlagAvailable = TelemetryItems[14].IsTelemetryAvailable;
        }
        #endregion

        #region Telemetry2Changed

        private ICommand m_Telemetry2Changed;

        public ICommand Telemetry2Changed
        {
            get
            {
                if (m_Telemetry2Changed == null)
                {
                    m_Telemetry2Changed = new PCUiCommandRelay(param => {
                        PrivateTelemetry2Changed(param);
                    });
                }
                return m_Telemetry2Changed;
            }
        }
        /// <summary>
        /// Same as PrivateTelemetry1Changed for slot 2, using keys that end in Telemetry2. Each
        /// keyed entry's table must hold at least Property1 + 1 items.
        /// </summary>
        private void PrivateTelemetry2Changed(Object param)
        {
            PropertyInfo prop1 = param.GetType().GetProperty("Property1");
            object val1 = prop1.GetValue(param, null);
            int valueInt1 = (int)val1;
            PropertyInfo prop2 = param.GetType().GetProperty("Property2");
            object val2 = prop2.GetValue(param, null);
            int valueInt2 = (int)val2;

            // For Property2 = 7 the red key is Button7_RedTelemetry2.
            string m_RedTelemetryKey = "Button" + valueInt2.ToString() + "_RedTelemetry2";
            string m_GreenTelemetryKey = "Button" + valueInt2.ToString() + "_GreenTelemetry2";
            string m_BlueTelemetryKey = "Button" + valueInt2.ToString() + "_BlueTelemetry2";
            string m_BrightnessTelemetryKey = "Button" + valueInt2.ToString() + "_BrightnessTelemetry2";

            int m_RedTelemetryDefaultColor = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_RedTelemetryKey].TelemetryItems[valueInt1].Red;
            int m_GreenTelemetryDefaultColor = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_GreenTelemetryKey].TelemetryItems[valueInt1].Green;
            int m_BlueTelemetryDefaultColor = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BlueTelemetryKey].TelemetryItems[valueInt1].Blue;
            int m_BrightnessTelemetryDefaultColor = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BrightnessTelemetryKey].TelemetryItems[valueInt1].Brightness;
            int valueIntWrite1 = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_RedTelemetryKey].TelemetryItems[valueInt1].Id;
            int valueIntWrite2 = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_GreenTelemetryKey].TelemetryItems[valueInt1].Id;
            int valueIntWrite3 = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BlueTelemetryKey].TelemetryItems[valueInt1].Id;
            int valueIntWrite4 = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BrightnessTelemetryKey].TelemetryItems[valueInt1].Id;

            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_RedTelemetryKey].IntValue = m_RedTelemetryDefaultColor;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_GreenTelemetryKey].IntValue = m_GreenTelemetryDefaultColor;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BlueTelemetryKey].IntValue = m_BlueTelemetryDefaultColor;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BrightnessTelemetryKey].IntValue = m_BrightnessTelemetryDefaultColor;

            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_RedTelemetryKey].XmlAttributeValue = valueIntWrite1;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_GreenTelemetryKey].XmlAttributeValue = valueIntWrite2;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BlueTelemetryKey].XmlAttributeValue = valueIntWrite3;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BrightnessTelemetryKey].XmlAttributeValue = valueIntWrite4;

            IsRedFlagAvailable = TelemetryItems[10].IsTelemetryAvailable;
            IsYellowFlagAvailable = TelemetryItems[11].IsTelemetryAvailable;
            IsBlueFlagAvailable = TelemetryItems[12].IsTelemetryAvailable;
            IsGreenFlagAvailable = TelemetryItems[13].IsTelemetryAvailable;
            IsWhiteFlagAvailable = TelemetryItems[14].IsTelemetryAvailable;
        }
        #endregion

        #region Telemetry3Changed

        private ICommand m_Telemetry3Changed;

        public ICommand Telemetry3Changed
        {
            get
            {
                if (m_Telemetry3Changed == null)
                {
                    m_Telemetry3Changed = new PCUiCommandRelay(param => {
                        PrivateTelemetry3Changed(param);
                    });
                }
                return m_Telemetry3Changed;
            }
        }
        /// <summary>
        /// Same as PrivateTelemetry1Changed for slot 3, with the same parameter shape and
        /// default-colour reset.
        /// </summary>
        private void PrivateTelemetry3Changed(Object param)
        {
            PropertyInfo prop1 = param.GetType().GetProperty("Property1");
            object val1 = prop1.GetValue(param, null);
            int valueInt1 = (int)val1;
            PropertyInfo prop2 = param.GetType().GetProperty("Property2");
            object val2 = prop2.GetValue(param, null);
            int valueInt2 = (int)val2;

            // Keys end in Telemetry3, and each must exist in the shared collection.
            string m_RedTelemetryKey = "Button" + valueInt2.ToString() + "_RedTelemetry3";
            string m_GreenTelemetryKey = "Button" + valueInt2.ToString() + "_GreenTelemetry3";
            string m_BlueTelemetryKey = "Button" + valueInt2.ToString() + "_BlueTelemetry3";
            string m_BrightnessTelemetryKey = "Button" + valueInt2.ToString() + "_BrightnessTelemetry3";

            int m_RedTelemetryDefaultColor = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_RedTelemetryKey].TelemetryItems[valueInt1].Red;
            int m_GreenTelemetryDefaultColor = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_GreenTelemetryKey].TelemetryItems[valueInt1].Green;
            int m_BlueTelemetryDefaultColor = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BlueTelemetryKey].TelemetryItems[valueInt1].Blue;
            int m_BrightnessTelemetryDefaultColor = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BrightnessTelemetryKey].TelemetryItems[valueInt1].Brightness;
            int valueIntWrite1 = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_RedTelemetryKey].TelemetryItems[valueInt1].Id;
            int valueIntWrite2 = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_GreenTelemetryKey].TelemetryItems[valueInt1].Id;
            int valueIntWrite3 = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BlueTelemetryKey].TelemetryItems[valueInt1].Id;
            int valueIntWrite4 = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BrightnessTelemetryKey].TelemetryItems[valueInt1].Id;

            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_RedTelemetryKey].IntValue = m_RedTelemetryDefaultColor;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_GreenTelemetryKey].IntValue = m_GreenTelemetryDefaultColor;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BlueTelemetryKey].IntValue = m_BlueTelemetryDefaultColor;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BrightnessTelemetryKey].IntValue = m_BrightnessTelemetryDefaultColor;

            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_RedTelemetryKey].XmlAttributeValue = valueIntWrite1;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_GreenTelemetryKey].XmlAttributeValue = valueIntWrite2;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BlueTelemetryKey].XmlAttributeValue = valueIntWrite3;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BrightnessTelemetryKey].XmlAttributeValue = valueIntWrite4;

            IsRedFlagAvailable = TelemetryItems[10].IsTelemetryAvailable;
            IsYellowFlagAvailable = TelemetryItems[11].IsTelemetryAvailable;
            IsBlueFlagAvailable = TelemetryItems[12].IsTelemetryAvailable;
            IsGreenFlagAvailable = TelemetryItems[13].IsTelemetryAvailable;
            IsWhiteFlagAvailable = TelemetryItems[14].IsTelemetryAvailable;
        }
        #endregion

        #region RevLedChanged

        private ICommand m_RevLedChanged;

        public ICommand RevLedChanged
        {
            get
            {
                if (m_RevLedChanged == null)
                {
                    m_RevLedChanged = new PCUiCommandRelay(param => {
                        PrivateRevLedChanged(param);
                    });
                }
                return m_RevLedChanged;
            }
        }
        /// <summary>
        /// Uses the same Property1 and Property2 parameter shape, but only Property2 selects the
        /// Button{n}_...RevLed entries. Property1 must still be present and a boxed int because it
        /// is read and cast. Each entry's current colour and attribute value are read and then
        /// assigned back as they are.
        /// </summary>
        private void PrivateRevLedChanged(Object param)
        {
            PropertyInfo prop1 = param.GetType().GetProperty("Property1");
            object val1 = prop1.GetValue(param, null);
            int valueInt1 = (int)val1;
            PropertyInfo prop2 = param.GetType().GetProperty("Property2");
            object val2 = prop2.GetValue(param, null);
            int valueInt2 = (int)val2;

            // For Property2 = 5 the keys are Button5_RedRevLed, Button5_GreenRevLed,
            // Button5_BlueRevLed and Button5_BrightnessRevLed.
            string m_RedRevKey = "Button" + valueInt2.ToString() + "_RedRevLed";
            string m_GreenRevKey = "Button" + valueInt2.ToString() + "_GreenRevLed";
            string m_BlueRevKey = "Button" + valueInt2.ToString() + "_BlueRevLed";
            string m_BrightnessRevKey = "Button" + valueInt2.ToString() + "_BrightnessRevLed";

            // Current values are read from the entries, not from a telemetry table, so no default
            // colour is applied here.
            int m_RedRevDefaultColor = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_RedRevKey].IntValue;
            int m_GreenRevDefaultColor = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_GreenRevKey].IntValue;
            int m_BlueRevDefaultColor = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BlueRevKey].IntValue;
            int m_BrightnessRevDefaultColor = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BrightnessRevKey].IntValue;
            int valueIntWrite1 = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_RedRevKey].XmlAttributeValue;
            int valueIntWrite2 = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_GreenRevKey].XmlAttributeValue;
            int valueIntWrite3 = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BlueRevKey].XmlAttributeValue;
            int valueIntWrite4 = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BrightnessRevKey].XmlAttributeValue;

            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_RedRevKey].IntValue = m_RedRevDefaultColor;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_GreenRevKey].IntValue = m_GreenRevDefaultColor;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BlueRevKey].IntValue = m_BlueRevDefaultColor;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BrightnessRevKey].IntValue = m_BrightnessRevDefaultColor;

            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_RedRevKey].XmlAttributeValue = valueIntWrite1;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_GreenRevKey].XmlAttributeValue = valueIntWrite2;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BlueRevKey].XmlAttributeValue = valueIntWrite3;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BrightnessRevKey].XmlAttributeValue = valueIntWrite4;

            // The five flag values are refreshed from this object's table, as in the telemetry
            // commands.
            IsRedFlagAvailable = TelemetryItems[10].IsTelemetryAvailable;
            IsYellowFlagAvailable = TelemetryItems[11].IsTelemetryAvailable;
            IsBlueFlagAvailable = TelemetryItems[12].IsTelemetryAvailable;
            IsGreenFlagAvailable = TelemetryItems[13].IsTelemetryAvailable;
            IsWhiteFlagAvailable = TelemetryItems[14].IsTelemetryAvailable;
        }
        #endregion

        #region RevLedFlashChanged

        private ICommand m_RevLedFlashChanged;

        public ICommand RevLedFlashChanged
        {
            get
            {
                if (m_RevLedFlashChanged == null)
                {
                    m_RevLedFlashChanged = new PCUiCommandRelay(param => { PrivateRevLedFlashChanged(param);});
                }
                return m_RevLedFlashChanged;
            }
        }
        /// <summary>
        /// Same as PrivateRevLedChanged for the flash colour entries, keyed
        /// Button{n}_{Channel}RevLedFlash.
        /// </summary>
        private void PrivateRevLedFlashChanged(Object param)
        {
            PropertyInfo prop1 = param.GetType().GetProperty("Property1");
            object val1 = prop1.GetValue(param, null);
            int valueInt1 = (int)val1;
            PropertyInfo prop2 = param.GetType().GetProperty("Property2");
            object val2 = prop2.GetValue(param, null);
            int valueInt2 = (int)val2;

            // For Property2 = 1 the red key is Button1_RedRevLedFlash.
            string m_RedRevKey = "Button" + valueInt2.ToString() + "_RedRevLedFlash";
            string m_GreenRevKey = "Button" + valueInt2.ToString() + "_GreenRevLedFlash";
            string m_BlueRevKey = "Button" + valueInt2.ToString() + "_BlueRevLedFlash";
            string m_BrightnessRevKey = "Button" + valueInt2.ToString() + "_BrightnessRevLedFlash";

            int m_RedRevDefaultColor = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_RedRevKey].IntValue;
            int m_GreenRevDefaultColor = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_GreenRevKey].IntValue;
            int m_BlueRevDefaultColor = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BlueRevKey].IntValue;
            int m_BrightnessRevDefaultColor = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BrightnessRevKey].IntValue;
            int valueIntWrite1 = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_RedRevKey].XmlAttributeValue;
            int valueIntWrite2 = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_GreenRevKey].XmlAttributeValue;
            int valueIntWrite3 = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BlueRevKey].XmlAttributeValue;
            int valueIntWrite4 = PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BrightnessRevKey].XmlAttributeValue;

            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_RedRevKey].IntValue = m_RedRevDefaultColor;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_GreenRevKey].IntValue = m_GreenRevDefaultColor;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BlueRevKey].IntValue = m_BlueRevDefaultColor;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BrightnessRevKey].IntValue = m_BrightnessRevDefaultColor;

            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_RedRevKey].XmlAttributeValue = valueIntWrite1;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_GreenRevKey].XmlAttributeValue = valueIntWrite2;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BlueRevKey].XmlAttributeValue = valueIntWrite3;
            PCUiUserControlTabLed.ItemSettingsBacklightButtons[m_BrightnessRevKey].XmlAttributeValue = valueIntWrite4;

            IsRedFlagAvailable = TelemetryItems[10].IsTelemetryAvailable;
            IsYellowFlagAvailable = TelemetryItems[11].IsTelemetryAvailable;
            IsBlueFlagAvailable = TelemetryItems[12].IsTelemetryAvailable;
            IsGreenFlagAvailable = TelemetryItems[13].IsTelemetryAvailable;
            IsWhiteFlagAvailable = TelemetryItems[14].IsTelemetryAvailable;
        }
        #endregion

        #region ComboBoxChanged

        /// <summary>
        /// Cached relay; the parameter names the slot whose combo box changed.
        /// </summary>
        private ICommand m_ComboBoxChanged;

        public ICommand ComboBoxChanged
        {
            get
            {
                if (m_ComboBoxChanged == null)
                {
                    m_ComboBoxChanged = new PCUiCommandRelay(param => { PrivateComboBoxChanged(param); });
                }
                return m_ComboBoxChanged;
            }
        }      
        /// <summary>
        /// Refreshes slot state after a combo box change. For the named slot it copies the
        /// requirement, list and availability state of TelemetryItems at that slot's id. The slot's
        /// id must therefore already hold the new selection and be a valid index.
        /// </summary>
        private void PrivateComboBoxChanged(object Param)
        {
            // Accepts anything Convert.ToInt32 handles. Numbers other than 1 to 3 only refresh the
            // five flag values.
            int item = Convert.ToInt32(Param);
            IsRedFlagAvailable = TelemetryItems[10].IsTelemetryAvailable;
            IsYellowFlagAvailable = TelemetryItems[11].IsTelemetryAvailable;
            IsBlueFlagAvailable = TelemetryItems[12].IsTelemetryAvailable;
            IsGreenFlagAvailable = TelemetryItems[13].IsTelemetryAvailable;
            IsWhiteFlagAvailable = TelemetryItems[14].IsTelemetryAvailable;
            // Example: slot 2 with TelemetryItemId2 = 7 picks DRS Allowed, so RequiredTelemetry2
            // becomes the array holding IsDrsAllowed.
            if (item == 1)
            {
                RequiredTelemetry1 = TelemetryItems[TelemetryItemId1].Requirement;
                IsOnTelemetryList1 = TelemetryItems[TelemetryItemId1].IsOnTelemetryList;
                IsTelemetryAvailable1 = TelemetryItems[TelemetryItemId1].IsTelemetryAvailable;
            }
            if (item == 2)
            {
                RequiredTelemetry2 = TelemetryItems[TelemetryItemId2].Requirement;
                IsOnTelemetryList2 = TelemetryItems[TelemetryItemId2].IsOnTelemetryList;
                IsTelemetryAvailable2 = TelemetryItems[TelemetryItemId2].IsTelemetryAvailable;
            }
            if (item == 3)
            {
                RequiredTelemetry3 = TelemetryItems[TelemetryItemId3].Requirement;
                IsOnTelemetryList3 = TelemetryItems[TelemetryItemId3].IsOnTelemetryList;
                IsTelemetryAvailable3 = TelemetryItems[TelemetryItemId3].IsTelemetryAvailable;
            }
        }
        #endregion

        #endregion

        #region Private Functions

        /// <summary>
        /// The toggle goes through the IsDisabled setter, so each click is written to the registry
        /// unless this object is a clone or has no subkey.
        /// </summary>
        private void PrivateLedDisabled()
        {
            IsDisabled = !IsDisabled;
        }
        #endregion

        #endregion
        #region Clone
        /// <summary>
        /// Returns a copy built by the copy constructor. The copy shares TelemetryItems with this
        /// object and never writes to the registry.
        /// </summary>
        public override object Clone()
        {
            return new PCLedBacklightButtonsControlBindingValue(this);
        }
        #endregion

        #region Find
        /// <summary>
        /// Linear search of Collection.Values for the first value whose Key equals Id exactly,
        /// using ordinal, case-sensitive comparison. Returns null when nothing matches, and a null
        /// Id matches only a value whose Key is null.
        /// </summary>
        public static PCLedBacklightButtonsControlBindingValue Find(string Id, PCControlBindingValueContainer Collection)
        {
            // The explicitly typed foreach casts each element, so every value in the collection
            // must be a PCLedBacklightButtonsControlBindingValue, or the loop throws
            // InvalidCastException.
            foreach (PCLedBacklightButtonsControlBindingValue Value in Collection.Values)
            {
                if (Id == Value.Key)
                {
                    return Value;
                }
            }

            return null;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Returns true when the named value was read into Value.
        /// </summary>
        private bool PrivateRegistryPropertyGet(string LedSubkey, string Property, ref long Value)
        {
            // On a failed read it creates the value from whatever Value holds at that point and
            // returns false, so the caller uses its fallback this time. A later call finds the
            // created value and returns true.
            if (!PCUtilRegistry.GetRegistryValueCurrentUser(LedSubkey, Property, ref Value))
            {
                PCUtilRegistry.CreateRegistryValueCurrentUser(LedSubkey, Property, Value);
                return false;
            }
            return true;
        }
        #endregion

    }
  }
