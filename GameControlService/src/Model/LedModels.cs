/*
 * LED settings as the control apps send and receive them: display LEDs, rev LEDs (wheel and base),
 * button LEDs and flag LEDs. GameControlMain copies them to and from the Features profiles field by
 * field; colours are carried as Features.LedColorStrip and telemetry channels as
 * Features.Feature_ButtonLed.TelmetryChannel.
 */
using System.Collections.Generic;
using GameControlService.Features;
using GameControlService.Features.Feature_ButtonLed;

namespace GameControlService.Model
{
    /// <summary>
    /// Plain property bag for the display LEDs with no validation or logic of its own. Value-type
    /// members start at 0 or false and every class or list member starts null until a caller or
    /// deserializer sets it, so readers of a fresh instance must handle null ShiftBrackets and
    /// lists.
    /// </summary>
    public class LEDModel
    {
        public bool IsEnabled { get; set; }
        public bool IsSupported { get; set; }
        // LED slot priority of each telemetry item (LED_PRIORITY_LEVEL as int).
        public int ABSGraphics { get; set; }
        public int EngineMap { get; set; }
        public int Fuel_I { get; set; }
        public int Gear { get; set; }
        public int IBrakeBias { get; set; }
        public int IERS { get; set; }
        public int IRPM { get; set; }
        public int IsAbsInAction { get; set; }
        public int IsDrsAllowed { get; set; }
        public int IsInPitLedDisplay { get; set; }
        public int IsPitLimiterOn { get; set; }
        public int IsTcInAction { get; set; }
        public int LapNumber { get; set; }
        public int Position { get; set; }
        public int Sector { get; set; }
        public int Speed { get; set; }
        public int TCGraphics { get; set; }
        /// <summary>
        /// Null on a new LEDModel; nothing here creates the nested brackets object.
        /// </summary>
        public DisplayLedShiftBrackets ShiftBrackets { get; set; }

        /// <summary>
        /// Nested inside LEDModel, so code outside this class names it
        /// LEDModel.DisplayLedShiftBrackets.
        /// </summary>
        public class DisplayLedShiftBrackets
        {
            /// <summary>
            /// GearDefault is a single item kept apart from the two per-gear lists, which hold
            /// gears on the forward and backward sides separately.
            /// </summary>
            public ShiftBracketsGearItem GearDefault { get; set; }
            public List<ShiftBracketsGearItem> GearsForward { get; set; }
            public List<ShiftBracketsGearItem> GearsBackward { get; set; }
            public bool IsPerGearMode { get; set; }
            /// <summary>
            /// Each ShiftBracketsGearItem stores both a percentage and a raw value side by side.
            /// This class does not tie either one to IsRawEnabled or IsPerGearMode; that choice is
            /// made by the code that reads them.
            /// </summary>
            public bool IsRawEnabled { get; set; }
            /// <summary>
            /// MinRPMUI and MaxRPMUI are unsigned, so a negative value cannot be held here.
            /// </summary>
            public uint MinRPMUI { get; set; }
            public uint MaxRPMUI { get; set; }
        }

        public class ShiftBracketsGearItem
        {
            public double FlashPercentage { get; set; }
            public uint FlashRaw { get; set; }
        }
    }

    /// <summary>
    /// Each of the three colour strips pairs with an interval and an enable flag: flash with
    /// FlashInterval and IsFlashEnabled, pit lane with PitLaneInterval and IsPitLaneEnabled, pit
    /// limiter with PitLimiterInterval and IsPitLimiterEnabled.
    /// </summary>
    public class RevLedProfileModel
    {
        public int Brightness { get; set; }
        public int FlashInterval { get; set; }
        public int PitLaneInterval { get; set; }
        public int PitLimiterInterval { get; set; }
        public uint MinRPMUI { get; set; }
        public uint MaxRPMUI { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsFlashEnabled { get; set; }
        public bool IsInRawMode { get; set; }
        public bool IsPerGearMode { get; set; }
        public bool IsPitLaneEnabled { get; set; }
        public bool IsPitLimiterEnabled { get; set; }
        public bool IsSupported { get; set; }
        /// <summary>
        /// RevLedExpanded and TelemetryDataListIsExpanded hold view state carried along with the
        /// settings.
        /// </summary>
        public bool RevLedExpanded { get; set; }
        public bool TelemetryDataListIsExpanded { get; set; }
        public LedColorStrip FlashColorStrip { get; set; }
        public LedColorStrip PitLaneColorStrip { get; set; }
        public LedColorStrip PitLimiterColorStrip { get; set; }
        public RevLedGearProfile RevLedGearDefault { get; set; }
        public List<RevLedGearProfile> RevLedGearsForward { get; set; }
        public List<RevLedGearProfile> RevLedGearsBackward { get; set; }

        /// <summary>
        /// Per-gear settings that keep a raw and a percentage form of each threshold, colour and
        /// flash period in parallel members.
        /// </summary>
        public class RevLedGearProfile
        {
            public int Brightness { get; set; }
            public LedColorStrip ColorRaw { get; set; }
            public LedColorStrip ColorPercentage { get; set; }
            public uint PeriodFlashRaw { get; set; }
            public uint PeriodFlashPercentage { get; set; }
            /// <summary>
            /// The raw flash threshold is an int, while the profile's MinRPMUI and MaxRPMUI are
            /// uint; copying between them needs an explicit cast.
            /// </summary>
            public int RPMFlashRawThreshold { get; set; }
            public double RPMFlashPercentageThreshold { get; set; }
            /// <summary>
            /// The two threshold lists are independent; nothing here keeps their counts equal or
            /// their values in order.
            /// </summary>
            public List<int> RPMRawThreshold { get; set; }
            public List<double> RPMPercentageThreshold { get; set; }
        }
    }

    /// <summary>
    /// Holds three separate button lists, each a List of FPButtonLed; all three start null.
    /// </summary>
    public class ButtonLedModel
    {
        public bool Enabled { get; set; }
        /// <summary>
        /// Free-form string; this model gives it no fixed set of values.
        /// </summary>
        public string LastUsed { get; set; }
        public uint MinRawRevLed { get; set; }
        public uint MaxRawRevLed { get; set; }
        public bool RawModeEnabled { get; set; }
        public List<FPButtonLed> ButtonLedsBMW { get; set; }
        public List<FPButtonLed> ButtonLedsBMR { get; set; }
        public List<FPButtonLed> ButtonLedsGTSWX { get; set; }
    }

    /// <summary>
    /// Each button carries three colour sources side by side: a constant colour, telemetry colours
    /// by priority, and an RPM threshold colour.
    /// </summary>
    public class FPButtonLed
    {
        public FPButtonLedColor ConstantColor { get; set; }
        public FPButtonTelemetry Telemetry { get; set; }
        public FPButtonLedRPM RPM { get; set; }
    }

    /// <summary>
    /// Channels and brightness are uint, so negatives cannot be stored, but no upper bound is
    /// enforced here.
    /// </summary>
    public class FPButtonLedColor
    {
        public uint Red { get; set; }
        public uint Green { get; set; }
        public uint Blue { get; set; }
        public uint Brightness { get; set; }
    }

    public class FPButtonTelemetry
    {
        /// <summary>
        /// Three fixed slots rather than a list, so a button has at most one telemetry channel per
        /// priority level.
        /// </summary>
        public FPBButtonTelemetryItem LowPrio { get; set; }
        public FPBButtonTelemetryItem MedPrio { get; set; }
        public FPBButtonTelemetryItem HighPrio { get; set; }
    }

    public class FPBButtonTelemetryItem
    {
        public TelmetryChannel Channel { get; set; }
        public FPButtonLedColor Color { get; set; }
    }

    public class FPButtonLedRPM
    {
        public uint RawThreshhold { get; set; }
        /// <summary>
        /// Unlike RevLedGearProfile, which keeps percentage thresholds as double, this percentage
        /// is a uint and holds whole numbers only.
        /// </summary>
        public uint PrecentageThreshhold { get; set; }
        public bool RevLedModeEnabled { get; set; }
        public FPButtonLedColor Color { get; set; }
    }

    /// <summary>
    /// One FlagLed per signal, each with its own active flag, interval and colour strip, while
    /// Brightness is a single value for all of them.
    /// </summary>
    public class FlagLedModel
    {
        public bool IsEnabled { get; set; }
        public bool TelemetryDataListIsExpanded { get; set; }
        public bool IsColorSettable { get; set; }
        public int Brightness { get; set; }
        public FlagLed IsInPit { get; set; }
        public FlagLed IsPitLimiterOn { get; set; }
        public FlagLed WheelSpin { get; set; }
        public FlagLed WheelLock { get; set; }
        public FlagLed IsTCInAction { get; set; }
        public FlagLed IsAbsInAction { get; set; }
        public FlagLed IsDrsAllowed { get; set; }
        public FlagLed IsDrsInAction { get; set; }
        public FlagLed IsP2PActive { get; set; }
        public FlagLed IsP2PAvailable { get; set; }
        public FlagLed IsRainLights { get; set; }
        public FlagLed IsFlashinglights { get; set; }
        public FlagLed IsLightsOn { get; set; }
        public FlagLed IsDirectionLightsLeft { get; set; }
        public FlagLed IsDirectionLightsRight { get; set; }
        public FlagLed IsFlagGreen { get; set; }
        public FlagLed IsFlagYellow { get; set; }
        public FlagLed IsFlagRed { get; set; }
        public FlagLed IsFlagBlue { get; set; }
        public FlagLed IsFlagWhite { get; set; }
        public FlagLed IsFlagOrange { get; set; }
    }

    public class FlagLed
    {
        /// <summary>
        /// This constructor leaves ColorStrip null, so code that reads it must set or check it
        /// first; FlagLed(size) fills it instead.
        /// </summary>
        public FlagLed() { }

        /// <summary>Starts with a colour strip of the given size.</summary>
        public FlagLed(int size)
        {
            ColorStrip = new LedColorStrip(size);
        }

        public bool IsActive { get; set; }
        public int Interval { get; set; }
        public LedColorStrip ColorStrip { get; set; }
    }
}
