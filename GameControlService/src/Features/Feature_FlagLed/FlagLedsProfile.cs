/*
 * The flag-LED profile: an enable switch, a brightness and one FlagLed per flag or status item of
 * the telemetry (colour strip over the flag LEDs, blink interval in ms, active switch). It is
 * stored as JSON in profiles and CurrentSettings.xml and copied deeply between the handler, the
 * controller and the view model.
 */
namespace GameControlService.Features.Feature_FlagLed
{
    /// <summary>
    /// Holds the settings of one flag or status item. DeepCopy hands the receiver a strip produced
    /// by ColorStrip.DeepCopy rather than the same strip reference.
    /// </summary>
    public class FlagLed : IDeepCopy<FlagLed>
    {
        /// <summary>
        /// Builds a strip of size LEDs through LedColorStrip's constructor. Create and DeepCopy
        /// pass 0 because their object initializers replace ColorStrip straight after.
        /// </summary>
        public FlagLed(int size)
        {
            ColorStrip = new LedColorStrip(size);
        }

        /// <summary>A flag LED with one colour index per LED, as older profiles store it.</summary>
        public static FlagLed Create(bool IsActive, int[] ColorIndices)
        {
            // The strip is built from ColorIndices, one LED per index. Interval is left at 0, so
            // an item created this way does not get the 500 ms that the profile constructor gives
            // some items.
            return new FlagLed(0) { IsActive = IsActive, ColorStrip = LedColorStrip.Create(ColorIndices) };
        }

        public LedColorStrip ColorStrip { get; set; }
        /// <summary>
        /// Milliseconds. The profile constructor sets 500 for the items it lets blink and 0 for the
        /// others; a new FlagLed starts at 0 until set.
        /// </summary>
        public int Interval { get; set; }
        /// <summary>
        /// Defaults to true, so each of the profile's 21 items starts active. Create overrides it
        /// with its argument, and DeepCopy with the source value.
        /// </summary>
        public bool IsActive { get; set; } = true;

        public FlagLed DeepCopy()
        {
            // A null ColorStrip is copied as null instead of throwing. The size-0 strip made by
            // the constructor is discarded by the initializer.
            return new FlagLed(0) { ColorStrip = ColorStrip?.DeepCopy(), Interval = Interval, IsActive = IsActive };
        }
    }

    /// <summary>
    /// Feature profile for the flag LEDs. GameMajorId and GameMinorId come from ProfileBase and are
    /// the only base members DeepCopy carries over.
    /// </summary>
    public class FlagLedsProfile : ProfileBase, IDeepCopy<FlagLedsProfile>
    {
        public bool IsEnabled { get; set; } = true;
        /// <summary>
        /// Starts at 100; the setter stores any int as given.
        /// </summary>
        public int Brightness { get; set; } = 100;
        public bool IsColorSettable { get; set; } = true;
        public bool TelemetryDataListIsExpanded { get; set; } = true;

        /// <summary>
        /// Each of the 21 items gets a fresh six-LED strip. Property initializers run before the
        /// constructor body, so PrivateColor below finds every strip already in place.
        /// </summary>
        public FlagLed IsInPit { get; set; } = new FlagLed(6);
        public FlagLed IsPitLimiterOn { get; set; } = new FlagLed(6);
        public FlagLed WheelSpin { get; set; } = new FlagLed(6);
        public FlagLed WheelLock { get; set; } = new FlagLed(6);
        public FlagLed IsTCInAction { get; set; } = new FlagLed(6);
        public FlagLed IsAbsInAction { get; set; } = new FlagLed(6);
        public FlagLed IsDrsAllowed { get; set; } = new FlagLed(6);
        public FlagLed IsDrsInAction { get; set; } = new FlagLed(6);
        public FlagLed IsP2PAvailable { get; set; } = new FlagLed(6);
        public FlagLed IsP2PActive { get; set; } = new FlagLed(6);
        public FlagLed IsLightsOn { get; set; } = new FlagLed(6);
        public FlagLed IsRainLights { get; set; } = new FlagLed(6);
        public FlagLed IsFlashinglights { get; set; } = new FlagLed(6);
        public FlagLed IsDirectionLightsLeft { get; set; } = new FlagLed(6);
        public FlagLed IsDirectionLightsRight { get; set; } = new FlagLed(6);
        public FlagLed IsFlagGreen { get; set; } = new FlagLed(6);
        public FlagLed IsFlagYellow { get; set; } = new FlagLed(6);
        public FlagLed IsFlagRed { get; set; } = new FlagLed(6);
        public FlagLed IsFlagBlue { get; set; } = new FlagLed(6);
        public FlagLed IsFlagWhite { get; set; } = new FlagLed(6);
        public FlagLed IsFlagOrange { get; set; } = new FlagLed(6);

        /// <summary>
        /// A new profile lights each flag in its own colour on all six LEDs and every status item
        /// in a colour of its own; blinking items blink at 500 ms.
        /// </summary>
        public FlagLedsProfile()
        {
            PrivateColor(IsInPit, PcLedColors.BLUE, 500);
            PrivateColor(IsPitLimiterOn, PcLedColors.MAGENTA, 500);
            PrivateColor(WheelSpin, PcLedColors.ORANGE, 0);
            PrivateColor(WheelLock, PcLedColors.CYAN, 0);
            PrivateColor(IsTCInAction, PcLedColors.YELLOW, 0);
            PrivateColor(IsAbsInAction, PcLedColors.ORANGE, 0);
            PrivateColor(IsDrsAllowed, PcLedColors.GREEN, 0);
            PrivateColor(IsDrsInAction, PcLedColors.DARKGREEN, 0);
            PrivateColor(IsP2PAvailable, PcLedColors.VIOLET, 0);
            PrivateColor(IsP2PActive, PcLedColors.PINK, 0);
            PrivateColor(IsLightsOn, PcLedColors.WHITE, 0);
            PrivateColor(IsRainLights, PcLedColors.RED, 500);
            PrivateColor(IsFlashinglights, PcLedColors.WHITE, 500);
            PrivateColor(IsDirectionLightsLeft, PcLedColors.YELLOW, 500);
            PrivateColor(IsDirectionLightsRight, PcLedColors.YELLOW, 500);
            PrivateColor(IsFlagGreen, PcLedColors.GREEN, 0);
            PrivateColor(IsFlagYellow, PcLedColors.YELLOW, 0);
            PrivateColor(IsFlagRed, PcLedColors.RED, 0);
            PrivateColor(IsFlagBlue, PcLedColors.BLUE, 0);
            PrivateColor(IsFlagWhite, PcLedColors.WHITE, 0);
            PrivateColor(IsFlagOrange, PcLedColors.ORANGE, 0);
        }

        /// <summary>
        /// Paints every LED of the item's strip with one colour and sets its blink interval.
        /// Led.ColorStrip must be non-null; in the constructor the initializers ensure that.
        /// </summary>
        private static void PrivateColor(FlagLed Led, PcLedColors Color, int Interval)
        {
            foreach (LedColor Item in Led.ColorStrip.Colors)
            {
                // The enum's integer value is stored as the colour index. For example, every one
                // of IsInPit's six LEDs gets (int)PcLedColors.BLUE.
                Item.ColorIndex = (int)Color;
            }
            Led.Interval = Interval;
        }

        public FlagLedsProfile DeepCopy()
        {
            // The initializer first runs the parameterless constructor, which builds and colours
            // 21 default items, then replaces each with a copy of this profile's item. A null item
            // here stays null in the copy instead of falling back to the default.
            return new FlagLedsProfile
            {
                GameMajorId = GameMajorId,
                GameMinorId = GameMinorId,
                IsEnabled = IsEnabled,
                Brightness = Brightness,
                IsColorSettable = IsColorSettable,
                TelemetryDataListIsExpanded = TelemetryDataListIsExpanded,
                IsInPit = IsInPit?.DeepCopy(),
                IsPitLimiterOn = IsPitLimiterOn?.DeepCopy(),
                WheelSpin = WheelSpin?.DeepCopy(),
                WheelLock = WheelLock?.DeepCopy(),
                IsTCInAction = IsTCInAction?.DeepCopy(),
                IsAbsInAction = IsAbsInAction?.DeepCopy(),
                IsDrsAllowed = IsDrsAllowed?.DeepCopy(),
                IsDrsInAction = IsDrsInAction?.DeepCopy(),
                IsP2PAvailable = IsP2PAvailable?.DeepCopy(),
                IsP2PActive = IsP2PActive?.DeepCopy(),
                IsLightsOn = IsLightsOn?.DeepCopy(),
                IsRainLights = IsRainLights?.DeepCopy(),
                IsFlashinglights = IsFlashinglights?.DeepCopy(),
                IsDirectionLightsLeft = IsDirectionLightsLeft?.DeepCopy(),
                IsDirectionLightsRight = IsDirectionLightsRight?.DeepCopy(),
                IsFlagGreen = IsFlagGreen?.DeepCopy(),
                IsFlagYellow = IsFlagYellow?.DeepCopy(),
                IsFlagRed = IsFlagRed?.DeepCopy(),
                IsFlagBlue = IsFlagBlue?.DeepCopy(),
                IsFlagWhite = IsFlagWhite?.DeepCopy(),
                IsFlagOrange = IsFlagOrange?.DeepCopy(),
            };
        }
    }
}
