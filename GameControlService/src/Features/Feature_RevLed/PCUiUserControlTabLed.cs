/*
 * State holder of the LED tab (rev, flag, 3-digit display and button LEDs): a singleton whose
 * property setters store the value and raise PropertyChanged (what the connected wheel offers,
 * the detected game's support type, live telemetry), plus the static LED binding containers (the
 * button-LED one filled with its settings here) and the LED view models that
 * PCThreadDeviceWheelMain creates and shares through it.
 */
namespace GameControlService.Features.Feature_RevLed
{
    /// <summary>
    /// There is one shared Instance, and the constructor registers everything into the static
    /// ItemSettingsBacklightButtons, so that data belongs to the type rather than to the object.
    /// Each public setter stores its field and raises PropertyChanged with the property's name as a
    /// literal string, even when the value is unchanged. A renamed property therefore needs its
    /// string renamed too.
    /// </summary>
    public class PCUiUserControlTabLed : PCUiModelBase
    {
        /// <summary>The rev-LED container, which also carries the wheel and base rev-LED view models.</summary>
        public class RevLedContainer : PCLedControlBindingValueContainer
        {
            /// <summary>
            /// Forwards the XML parent name to the base container, e.g. "RevLed" for
            /// ItemSettingsRevLed.
            /// </summary>
            public RevLedContainer(string XmlParentName) : base(XmlParentName)
            {
            }

            /// <summary>
            /// These two properties live on the container object and are distinct from the outer
            /// class's static fields PCDeviceWheelLedRev and PCDeviceBaseLedRev. No code in this
            /// class assigns either from the other.
            /// </summary>
            public PCViewModelRevLed PCDeviceWheelLedRev { get; set; }
            public PCViewModelRevLed PCDeviceBaseLedRev { get; set; }
        }

        /// <summary>
        /// Each container is created once, when the type is first used, with the name passed to its
        /// constructor ("RevLed", "RevLedRaw", "LedBacklightButtons", "ThreeDigitLed").
        /// </summary>
        public static RevLedContainer ItemSettingsRevLed = new("RevLed");
        public static PCLedControlBindingValueContainer ItemSettingsRevLedRaw = new("RevLedRaw");
        /// <summary>
        /// Filled by the constructor below; the fourth argument of every entry added there repeats
        /// "LedBacklightButtons".
        /// </summary>
        public static PCLedControlBindingValueContainer ItemSettingsBacklightButtons = new("LedBacklightButtons");
        public static PCControlBindingValueContainer ItemSettingsDisplayLed = new("ThreeDigitLed");
        /// <summary>The display view reads its shift-light sliders from the display container itself.</summary>
        public static PCControlBindingValueContainer ViewDisplayLedBehavior = ItemSettingsDisplayLed;

        /// <summary>
        /// These view models start null and this class never assigns them, so readers must allow
        /// for null until they are set.
        /// </summary>
        public static PCViewModelRevLed PCDeviceWheelLedRev;
        public static PCViewModelRevLed PCDeviceBaseLedRev;
        public static Feature_DisplayLed.PCViewModelDisplayLed ViewModelThreeDigit;
        public static Feature_FlagLed.PCViewModelFlagLed ViewModelFlagLeds;
        public static PCViewModelITM ViewModelITM;

        private string m_TextblockWarning;
        private bool m_IsCustomGameProfile;
        /// <summary>
        /// Starts at -1, not 0. RefreshDockPanels does not touch it; only the GameSupportType
        /// setter changes it.
        /// </summary>
        private short m_GameSupportType = -1;
        private bool m_IsTelemetryLive;
        private bool m_RevLedsIsExpanded;
        private bool m_RevLedsTelemetryDataListIsExpanded;
        private short m_SteeringWheelType;
        private bool m_DeviceSteeringWheelPresent;
        private bool m_DeviceSteeringWheelOrWheelBaseSupportsRevLed;
        private bool m_DeviceWheelRimRevLedSingle;
        private bool m_DeviceWheelRimRevLedThree;
        private bool m_DeviceWheelRimSupportsBacklightButtons;
        private bool m_DeviceWheelBaseSupportsRGBLeds;
        private bool m_DeviceWheelRimIsRForm;
        private bool m_DeviceWheelRimIsESports;
        private bool m_DeviceWheelRimIsESportsV2;
        private bool m_DeviceWheelRimIsBentley;
        private bool m_DeviceWheelRimIsGTSWX;
        private bool m_DeviceWheelRimIsBMWM4GT3;
        private bool m_DeviceWheelRimHasPBME;
        private bool m_DeviceWheelRimHasPBMR;
        private bool m_DeviceWheelHasRevLeds;
        private bool m_DeviceWheelBaseHasRevLeds;
        /// <summary>
        /// Both ids start at -1, the same pair RefreshDockPanels takes for no game, so the view
        /// sees no game until a call reports one.
        /// </summary>
        private int m_GameMajorId = -1;
        private int m_GameMinorId = -1;

        /// <summary>
        /// Declared after the four containers, and static initializers run in textual order, so the
        /// constructor call here finds ItemSettingsBacklightButtons already built rather than null.
        /// </summary>
        public static PCUiUserControlTabLed Instance = new();

        /// <summary>
        /// Registers the button-LED settings the button-LED view model, its converter and the
        /// profile loader read: per button (1 to 12) a red, green, blue and brightness value for the
        /// constant colour (Normal), the RPM colour (RevLed) and the three telemetry priorities
        /// (Telemetry1 to 3, marked in XmlAttribute), then the RPM switches and sliders.
        /// </summary>
        public PCUiUserControlTabLed()
        {
            // One counter runs through every entry. 12 buttons × 5 slots × 4 channels give 240
            // entries, numbered 0 to 239 by the post-increment, and the eight calls after the loop
            // continue with 240 to 247.
            int Order = 0;
            for (int Button = 1; Button <= 12; Button++)
            {
                foreach (string Slot in new[] { "Normal", "RevLed", "Telemetry1", "Telemetry2", "Telemetry3" })
                {
                    foreach (string Channel in new[] { "Red", "Green", "Blue", "Brightness" })
                    {
                        // Channel comes before slot in the key, e.g. Button = 3, Channel =
                        // "Green", Slot = "Telemetry2" gives "Button3_GreenTelemetry2". The
                        // readers named above look entries up by this exact text.
                        string Key = "Button" + Button + "_" + Channel + Slot;
                        // Each colour entry starts at 0 as an int. Among the five slots only
                        // Telemetry1 to 3 start with "Telemetry", so Normal and RevLed get an
                        // empty XmlAttribute.
                        ItemSettingsBacklightButtons.TryAdd(Key, new ControlBindingValue(0, typeof(int), Key, "LedBacklightButtons", Channel, CBVDisplayType.LED_BACKLIGHTBUTTONS, Order++)
                        {
                            XmlAttribute = Slot.StartsWith("Telemetry") ? Slot : ""
                        });
                    }
                }
            }
            // Order is passed by ref so the numbering carries on from the loop instead of
            // restarting. The switches start false, and Button and the sliders start at 0.
            PrivateBacklightAdd("LED_BACKLIGHT_BUTTONS_ENABLED", false, typeof(bool), ref Order);
            PrivateBacklightAdd("Button", 0, typeof(int), ref Order);
            PrivateBacklightAdd("RPM_ENABLED", false, typeof(bool), ref Order);
            PrivateBacklightAdd("RPM_RAW_ENABLED", false, typeof(bool), ref Order);
            PrivateBacklightAdd("RPM_SLIDER_FLASH", 0, typeof(int), ref Order);
            PrivateBacklightAdd("RPM_SLIDER_RAW_FLASH", 0, typeof(int), ref Order);
            PrivateBacklightAdd("RPM_SLIDER_RAW_RPM_MIN", 0, typeof(int), ref Order);
            PrivateBacklightAdd("RPM_SLIDER_RAW_RPM_MAX", 0, typeof(int), ref Order);
        }

        /// <summary>
        /// Adds one button-LED entry whose key doubles as its fifth argument. The post-increment
        /// hands out the current number and advances the caller's counter through ref.
        /// </summary>
        private static void PrivateBacklightAdd(string Key, object Value, System.Type ValueType, ref int Order)
        {
            ItemSettingsBacklightButtons.TryAdd(Key, new ControlBindingValue(Value, ValueType, Key, "LedBacklightButtons", Key, CBVDisplayType.LED_BACKLIGHTBUTTONS, Order++) { XmlAttribute = "" });
        }

        /// <summary>Takes the detected game (-1, -1 for none) whose LED panels are shown and tells the view.</summary>
        public void RefreshDockPanels(int MajorId, int MinorId)
        {
            // The fields are written directly because GameMajorId and GameMinorId have no setters.
            // This method is the only way to change them, and it raises both notifications even if
            // the ids are unchanged.
            m_GameMajorId = MajorId;
            m_GameMinorId = MinorId;
            OnPropertyChanged("GameMajorId");
            OnPropertyChanged("GameMinorId");
        }

        public int GameMajorId => m_GameMajorId;
        public int GameMinorId => m_GameMinorId;

        public string TextblockWarning { get => m_TextblockWarning; set { m_TextblockWarning = value; OnPropertyChanged("TextblockWarning"); } }
        public bool IsCustomGameProfile { get => m_IsCustomGameProfile; set { m_IsCustomGameProfile = value; OnPropertyChanged("IsCustomGameProfile"); } }
        public short GameSupportType { get => m_GameSupportType; set { m_GameSupportType = value; OnPropertyChanged("GameSupportType"); } }
        public bool IsTelemetryLive { get => m_IsTelemetryLive; set { m_IsTelemetryLive = value; OnPropertyChanged("IsTelemetryLive"); } }
        public bool RevLedsIsExpanded { get => m_RevLedsIsExpanded; set { m_RevLedsIsExpanded = value; OnPropertyChanged("RevLedsIsExpanded"); } }
        public bool RevLedsTelemetryDataListIsExpanded { get => m_RevLedsTelemetryDataListIsExpanded; set { m_RevLedsTelemetryDataListIsExpanded = value; OnPropertyChanged("RevLedsTelemetryDataListIsExpanded"); } }
        public short SteeringWheelType { get => m_SteeringWheelType; set { m_SteeringWheelType = value; OnPropertyChanged("SteeringWheelType"); } }
        public bool DeviceSteeringWheelPresent { get => m_DeviceSteeringWheelPresent; set { m_DeviceSteeringWheelPresent = value; OnPropertyChanged("DeviceSteeringWheelPresent"); } }
        /// <summary>
        /// Set by callers as its own flag; it is not derived here from DeviceWheelHasRevLeds or
        /// DeviceWheelBaseHasRevLeds.
        /// </summary>
        public bool DeviceSteeringWheelOrWheelBaseSupportsRevLed { get => m_DeviceSteeringWheelOrWheelBaseSupportsRevLed; set { m_DeviceSteeringWheelOrWheelBaseSupportsRevLed = value; OnPropertyChanged("DeviceSteeringWheelOrWheelBaseSupportsRevLed"); } }
        public bool DeviceWheelRimRevLedSingle { get => m_DeviceWheelRimRevLedSingle; set { m_DeviceWheelRimRevLedSingle = value; OnPropertyChanged("DeviceWheelRimRevLedSingle"); } }
        public bool DeviceWheelRimRevLedThree { get => m_DeviceWheelRimRevLedThree; set { m_DeviceWheelRimRevLedThree = value; OnPropertyChanged("DeviceWheelRimRevLedThree"); } }
        public bool DeviceWheelRimSupportsBacklightButtons { get => m_DeviceWheelRimSupportsBacklightButtons; set { m_DeviceWheelRimSupportsBacklightButtons = value; OnPropertyChanged("DeviceWheelRimSupportsBacklightButtons"); } }
        public bool DeviceWheelBaseSupportsRGBLeds { get => m_DeviceWheelBaseSupportsRGBLeds; set { m_DeviceWheelBaseSupportsRGBLeds = value; OnPropertyChanged("DeviceWheelBaseSupportsRGBLeds"); } }
        public bool DeviceWheelRimIsRForm { get => m_DeviceWheelRimIsRForm; set { m_DeviceWheelRimIsRForm = value; OnPropertyChanged("DeviceWheelRimIsRForm"); } }
        public bool DeviceWheelRimIsESports { get => m_DeviceWheelRimIsESports; set { m_DeviceWheelRimIsESports = value; OnPropertyChanged("DeviceWheelRimIsESports"); } }
        public bool DeviceWheelRimIsESportsV2 { get => m_DeviceWheelRimIsESportsV2; set { m_DeviceWheelRimIsESportsV2 = value; OnPropertyChanged("DeviceWheelRimIsESportsV2"); } }
        public bool DeviceWheelRimIsBentley { get => m_DeviceWheelRimIsBentley; set { m_DeviceWheelRimIsBentley = value; OnPropertyChanged("DeviceWheelRimIsBentley"); } }
        public bool DeviceWheelRimIsGTSWX { get => m_DeviceWheelRimIsGTSWX; set { m_DeviceWheelRimIsGTSWX = value; OnPropertyChanged("DeviceWheelRimIsGTSWX"); } }
        public bool DeviceWheelRimIsBMWM4GT3 { get => m_DeviceWheelRimIsBMWM4GT3; set { m_DeviceWheelRimIsBMWM4GT3 = value; OnPropertyChanged("DeviceWheelRimIsBMWM4GT3"); } }
        public bool DeviceWheelRimHasPBME { get => m_DeviceWheelRimHasPBME; set { m_DeviceWheelRimHasPBME = value; OnPropertyChanged("DeviceWheelRimHasPBME"); } }
        public bool DeviceWheelRimHasPBMR { get => m_DeviceWheelRimHasPBMR; set { m_DeviceWheelRimHasPBMR = value; OnPropertyChanged("DeviceWheelRimHasPBMR"); } }
        public bool DeviceWheelHasRevLeds { get => m_DeviceWheelHasRevLeds; set { m_DeviceWheelHasRevLeds = value; OnPropertyChanged("DeviceWheelHasRevLeds"); } }
        /// <summary>
        /// Like every setter here, a change to this flag updates no other property, so callers that
        /// change the wheel must set each related flag themselves.
        /// </summary>
        public bool DeviceWheelBaseHasRevLeds { get => m_DeviceWheelBaseHasRevLeds; set { m_DeviceWheelBaseHasRevLeds = value; OnPropertyChanged("DeviceWheelBaseHasRevLeds"); } }
    }
}
