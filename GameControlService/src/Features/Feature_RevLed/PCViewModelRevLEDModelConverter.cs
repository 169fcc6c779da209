/*
 * Turns a rev-light profile into flat, string-keyed binding containers for the editing screen, and
 * copies its shift-bracket flags and per-gear flash thresholds onto a display profile. All four
 * builders share one layout: header toggles, brightness, an RPM colour strip, nine LED threshold
 * sliders, flash and period sliders, and the raw-mode flag. The percentage builders add flash,
 * pit-lane and pit-limiter strips. The raw builders add minimum and maximum RPM sliders instead.
 * Plain builders read the default gear, per-gear builders one forward gear, and colour strips
 * cross to and from the nine index fields through ColorStripSet and ColorStripGet2.
 */
using System.Collections.Generic;

namespace GameControlService.Features.Feature_RevLed
{
    public static class PCViewModelRevLEDModelConverter
    {
        /// <summary>
        /// Writes into the given display profile's ShiftBracketsItem and returns that same object,
        /// so callers holding the display profile see the changes even without the return value.
        /// Neither argument nor ShiftBracketsItem is checked for null. Only the mode flags, the RPM
        /// UI bounds and each gear's flash thresholds are carried over; per-LED thresholds and
        /// colours are not.
        /// </summary>
        public static DisplayLedProfile SyncWithRevLedPropertys(DisplayLedProfile CurrentDisplayLedPropertys, RevLedProfile RevLedPropertys)
        {
            CurrentDisplayLedPropertys.ShiftBracketsItem.IsRawEnabled = RevLedPropertys.IsInRawMode;
            CurrentDisplayLedPropertys.ShiftBracketsItem.IsPerGearMode = RevLedPropertys.IsPerGearMode;

            // The default gear goes through the same converter as the gear lists, so a null
            // default gear yields an item with default values rather than an error.
            CurrentDisplayLedPropertys.ShiftBracketsItem.GearDefault = FromRevLedGearProperty(RevLedPropertys.RevLedGearDefault);

            CurrentDisplayLedPropertys.ShiftBracketsItem.MaxRPMUI = RevLedPropertys.MaxRPMUI;
            CurrentDisplayLedPropertys.ShiftBracketsItem.MinRPMUI = RevLedPropertys.MinRPMUI;

            // Fresh lists are built and then assigned, so earlier gear entries are replaced
            // wholesale rather than merged; a count of zero leaves an empty list.
            List<ShiftBracketsGearItem> Forwards = new List<ShiftBracketsGearItem>();
            List<ShiftBracketsGearItem> Backwards = new List<ShiftBracketsGearItem>();
            for (int p = 0; p < RevLedPropertys.ForwardGearsCount; p++)
            {
                Forwards.Add(FromRevLedGearProperty(RevLedPropertys.RPMGearProfileGet(p, false)));
            }
            for (int p = 0; p < RevLedPropertys.BackwardGearsCount; p++)
            {
                // Reverse gears are requested with negative indexes starting at -1: with
                // BackwardGearsCount 2 the loop asks for -1 then -2, and the items land in
                // Backwards at positions 0 and 1.
                Backwards.Add(FromRevLedGearProperty(RevLedPropertys.RPMGearProfileGet(-(p + 1), false)));
            }
            CurrentDisplayLedPropertys.ShiftBracketsItem.GearsForward = Forwards;
            CurrentDisplayLedPropertys.ShiftBracketsItem.GearsBackward = Backwards;


            return CurrentDisplayLedPropertys;
        }

        /// <summary>
        /// Copies only the flash thresholds of one gear into a new item; a null gear still gives a
        /// new item with default values, so the caller's list keeps one entry per gear.
        /// </summary>
        public static ShiftBracketsGearItem FromRevLedGearProperty(RevLedGearProfile GearProperty)
        {
            ShiftBracketsGearItem gearItem = new ShiftBracketsGearItem();

            if (GearProperty != null)
            {
                gearItem.FlashPercentage = GearProperty.RPMFlashPercentageThreshold;
                gearItem.FlashRaw = (uint)GearProperty.RPMFlashRawThreshold;
            }

            return gearItem;
        }

        /// <summary>
        /// Builds a nine-LED strip from the binding's nine colour index fields, LedColorIndex1
        /// going to position 0 through LedColorIndex9 to position 8; the reverse direction of
        /// ColorStripSet.
        /// </summary>
        public static LedColorStrip ColorStripGet2(PCLedRevAndFlagControlBindingValue RevLedAndFlagValue)
        {
            LedColorStrip Strip = new LedColorStrip(9);
            Strip.LedColorSet(0, new LedColor(RevLedAndFlagValue.LedColorIndex1));
            Strip.LedColorSet(1, new LedColor(RevLedAndFlagValue.LedColorIndex2));
            Strip.LedColorSet(2, new LedColor(RevLedAndFlagValue.LedColorIndex3));
            Strip.LedColorSet(3, new LedColor(RevLedAndFlagValue.LedColorIndex4));
            Strip.LedColorSet(4, new LedColor(RevLedAndFlagValue.LedColorIndex5));
            Strip.LedColorSet(5, new LedColor(RevLedAndFlagValue.LedColorIndex6));
            Strip.LedColorSet(6, new LedColor(RevLedAndFlagValue.LedColorIndex7));
            Strip.LedColorSet(7, new LedColor(RevLedAndFlagValue.LedColorIndex8));
            Strip.LedColorSet(8, new LedColor(RevLedAndFlagValue.LedColorIndex9));
            return Strip;
        }

        /// <summary>
        /// Spreads a strip over the nine index fields, position n going to LedColorIndex(n+1). A
        /// null strip, or a null colour at some position, writes index 0 there, so passing null
        /// sets all nine fields to 0. Positions past 8 are never read.
        /// </summary>
        public static void ColorStripSet(PCLedRevAndFlagControlBindingValue RevLedAndFlagValue, LedColorStrip colour)
        {
            RevLedAndFlagValue.LedColorIndex1 = colour?.LedColorGet(0)?.ColorIndex ?? 0;
            RevLedAndFlagValue.LedColorIndex2 = colour?.LedColorGet(1)?.ColorIndex ?? 0;
            RevLedAndFlagValue.LedColorIndex3 = colour?.LedColorGet(2)?.ColorIndex ?? 0;
            RevLedAndFlagValue.LedColorIndex4 = colour?.LedColorGet(3)?.ColorIndex ?? 0;
            RevLedAndFlagValue.LedColorIndex5 = colour?.LedColorGet(4)?.ColorIndex ?? 0;
            RevLedAndFlagValue.LedColorIndex6 = colour?.LedColorGet(5)?.ColorIndex ?? 0;
            RevLedAndFlagValue.LedColorIndex7 = colour?.LedColorGet(6)?.ColorIndex ?? 0;
            RevLedAndFlagValue.LedColorIndex8 = colour?.LedColorGet(7)?.ColorIndex ?? 0;
            RevLedAndFlagValue.LedColorIndex9 = colour?.LedColorGet(8)?.ColorIndex ?? 0;
        }

        /// <summary>
        /// Builds the percentage view from the default gear. A null profile gives null instead of a
        /// container; otherwise RevLedGearDefault must be set and hold at least nine percentage
        /// thresholds, or the reads below fail.
        /// </summary>
        public static PCLedControlBindingValueContainer RevLedViewModelGet(RevLedProfile Profile, string Name)
        {

            if (Profile == null)
            {
                return null;
            }
            PCLedControlBindingValueContainer Config = new PCLedControlBindingValueContainer(Name);
            // These header entries are built identically in all four builders, so the screen finds
            // the same keys whichever view it receives.
            Config["REV_LED_ENABLED"] = new ControlBindingValue(Profile.IsEnabled, typeof(bool), "", "", "Enable  ", CBVDisplayType.TOGGLE);
            Config["REV_LED_SUPPORTED"] = new ControlBindingValue(Profile.IsSupported, typeof(bool), "", "", "Supported  ", CBVDisplayType.TOGGLE);
            Config["PER_GEAR_ENABLED"] = new ControlBindingValue(Profile.IsPerGearMode, typeof(bool), "", "", "Enable  ", CBVDisplayType.PER_GEAR);


            Config["REV_LED_BRIGHTNESS"] = new ControlBindingValue(Profile.Brightness, typeof(int), "", "", "Brightness", CBVDisplayType.PERCENTAGE);

            PCLedRevAndFlagControlBindingValue Rpm = new PCLedRevAndFlagControlBindingValue("Rpm", "RPM", "", "");
            // The RPM strip takes the default gear's percentage colours; the raw builders use
            // ColorRaw instead, so switching modes shows a different colour set.
            ColorStripSet(Rpm, Profile.RevLedGearDefault.ColorPerecentage);
            Config["Rpm"] = Rpm;
            // i numbers the sliders in the order they are added: LED1 to LED9 get 0 to 8, Flash
            // gets 9 and Interval 10. Inserting a slider shifts every number after it.
            int i = 0;
            Config.TryAdd("RpmSlider" + "1", new ControlBindingValue(Profile.RevLedGearDefault.RPMPercentageThreshold[0], typeof(double), "", "", "LED1", CBVDisplayType.RPM_PERCENTAGE, "", "", null, i++));
            Config.TryAdd("RpmSlider" + "2", new ControlBindingValue(Profile.RevLedGearDefault.RPMPercentageThreshold[1], typeof(double), "", "", "LED2", CBVDisplayType.RPM_PERCENTAGE, "", "", null, i++));
            Config.TryAdd("RpmSlider" + "3", new ControlBindingValue(Profile.RevLedGearDefault.RPMPercentageThreshold[2], typeof(double), "", "", "LED3", CBVDisplayType.RPM_PERCENTAGE, "", "", null, i++));
            Config.TryAdd("RpmSlider" + "4", new ControlBindingValue(Profile.RevLedGearDefault.RPMPercentageThreshold[3], typeof(double), "", "", "LED4", CBVDisplayType.RPM_PERCENTAGE, "", "", null, i++));
            Config.TryAdd("RpmSlider" + "5", new ControlBindingValue(Profile.RevLedGearDefault.RPMPercentageThreshold[4], typeof(double), "", "", "LED5", CBVDisplayType.RPM_PERCENTAGE, "", "", null, i++));
            Config.TryAdd("RpmSlider" + "6", new ControlBindingValue(Profile.RevLedGearDefault.RPMPercentageThreshold[5], typeof(double), "", "", "LED6", CBVDisplayType.RPM_PERCENTAGE, "", "", null, i++));
            Config.TryAdd("RpmSlider" + "7", new ControlBindingValue(Profile.RevLedGearDefault.RPMPercentageThreshold[6], typeof(double), "", "", "LED7", CBVDisplayType.RPM_PERCENTAGE, "", "", null, i++));
            Config.TryAdd("RpmSlider" + "8", new ControlBindingValue(Profile.RevLedGearDefault.RPMPercentageThreshold[7], typeof(double), "", "", "LED8", CBVDisplayType.RPM_PERCENTAGE, "", "", null, i++));
            Config.TryAdd("RpmSlider" + "9", new ControlBindingValue(Profile.RevLedGearDefault.RPMPercentageThreshold[8], typeof(double), "", "", "LED9", CBVDisplayType.RPM_PERCENTAGE, "", "", null, i++));
            Config.TryAdd("RpmSliderFlash", new ControlBindingValue(Profile.RevLedGearDefault.RPMFlashPercentageThreshold, typeof(double), "RpmSliderFlash", "", "Flash", CBVDisplayType.RPM_PERCENTAGE, "", "", null, i++));

            // This entry must exist before the flash strip below, which reads its IntValue back
            // out of the container.
            Config.TryAdd("RpmSliderFlashIntervall", new ControlBindingValue(Profile.RevLedGearDefault.PeriodFlashPercentage, typeof(int), "RpmSliderFlashIntervall", "", "Interval", CBVDisplayType.RPM_INTERVAL, "", "", null, i++));

            // The flash, pit-lane and pit-limiter entries take their colours from profile-level
            // strips, not from any gear, and mark themselves disabled when the matching enable
            // flag is off.
            PCLedRevAndFlagControlBindingValue Flash = new PCLedRevAndFlagControlBindingValue("RevLedFlash", "RPM Flash", "", "", true, true, interval: 3);
            ColorStripSet(Flash, Profile.FlashColorStrip);
            Flash.IsDisabled = !Profile.IsFlashEnabled;
            // The period is taken from the interval slider entry just added rather than from the
            // profile directly, so the strip and the slider start from the same source.
            Flash.Interval = Config["RpmSliderFlashIntervall"].IntValue;
            Config["RevLedFlash"] = Flash;




            PCLedRevAndFlagControlBindingValue PitLane = new PCLedRevAndFlagControlBindingValue("IsInPit", "Pitlane", "", "", true, true, interval: 1);
            ColorStripSet(PitLane, Profile.PitLaneColorStrip);
            PitLane.IsDisabled = !Profile.IsPitLaneEnabled;
            // Pit-lane and pit-limiter intervals come straight from the profile and are assigned
            // after construction, so the Interval property holds the profile value whatever the
            // constructor's interval argument set.
            PitLane.Interval = Profile.PitLaneInterval;
            Config["IsInPit"] = PitLane;

            PCLedRevAndFlagControlBindingValue PitLimiter = new PCLedRevAndFlagControlBindingValue("IsPitLimiterOn", "Pit Limiter", "", "", true, true, interval: 2);
            ColorStripSet(PitLimiter, Profile.PitLimiterColorStrip);
            PitLimiter.IsDisabled = !Profile.IsPitLimiterEnabled;
            PitLimiter.Interval = Profile.PitLimiterInterval;
            Config["IsPitLimiterOn"] = PitLimiter;
            // The raw-mode flag is added last and without a display type, unlike the toggles
            // above.
            Config["REV_LED_RAW_ENABLED"] = new ControlBindingValue(Profile.IsInRawMode, typeof(bool), "", "", "");


            return Config;
        }

        /// <summary>
        /// Same layout as RevLedViewModelGet, but the RPM colours, thresholds, flash slider and
        /// flash period come from one forward gear instead of the default gear. The profile must
        /// have at least one forward gear, and that gear needs at least nine percentage thresholds.
        /// </summary>
        public static PCLedControlBindingValueContainer RevLedPerGearViewModelGet(RevLedProfile Profile, string Name)
        {

            if (Profile == null)
            {
                return null;
            }
            PCLedControlBindingValueContainer Config = new PCLedControlBindingValueContainer(Name);
            Config["REV_LED_ENABLED"] = new ControlBindingValue(Profile.IsEnabled, typeof(bool), "", "", "Enable  ", CBVDisplayType.TOGGLE);
            Config["REV_LED_SUPPORTED"] = new ControlBindingValue(Profile.IsSupported, typeof(bool), "", "", "Supported  ", CBVDisplayType.TOGGLE);
            Config["PER_GEAR_ENABLED"] = new ControlBindingValue(Profile.IsPerGearMode, typeof(bool), "", "", "Enable  ", CBVDisplayType.PER_GEAR);


            Config["REV_LED_BRIGHTNESS"] = new ControlBindingValue(Profile.Brightness, typeof(int), "", "", "Brightness", CBVDisplayType.PERCENTAGE);

            PCLedRevAndFlagControlBindingValue Rpm = new PCLedRevAndFlagControlBindingValue("Rpm", "RPM", "", "");
            // Picks the second forward gear when there is more than one, else the first: six
            // forward gears give index 1, a single gear gives index 0, and an empty list fails at
            // the index below.
            int GearN = 0;
            if (Profile.RevLedGearsForward.Count > 1)
            {
                GearN = 1;
            }
            ColorStripSet(Rpm, Profile.RevLedGearsForward[GearN].ColorPerecentage);
            Config["Rpm"] = Rpm;
            int i = 0;

            Config.TryAdd("RpmSlider" + "1", new ControlBindingValue(Profile.RevLedGearsForward[GearN].RPMPercentageThreshold[0], typeof(double), "", "", "LED1", CBVDisplayType.RPM_PERCENTAGE, "", "", null, i++));
            Config.TryAdd("RpmSlider" + "2", new ControlBindingValue(Profile.RevLedGearsForward[GearN].RPMPercentageThreshold[1], typeof(double), "", "", "LED2", CBVDisplayType.RPM_PERCENTAGE, "", "", null, i++));
            Config.TryAdd("RpmSlider" + "3", new ControlBindingValue(Profile.RevLedGearsForward[GearN].RPMPercentageThreshold[2], typeof(double), "", "", "LED3", CBVDisplayType.RPM_PERCENTAGE, "", "", null, i++));
            Config.TryAdd("RpmSlider" + "4", new ControlBindingValue(Profile.RevLedGearsForward[GearN].RPMPercentageThreshold[3], typeof(double), "", "", "LED4", CBVDisplayType.RPM_PERCENTAGE, "", "", null, i++));
            Config.TryAdd("RpmSlider" + "5", new ControlBindingValue(Profile.RevLedGearsForward[GearN].RPMPercentageThreshold[4], typeof(double), "", "", "LED5", CBVDisplayType.RPM_PERCENTAGE, "", "", null, i++));
            Config.TryAdd("RpmSlider" + "6", new ControlBindingValue(Profile.RevLedGearsForward[GearN].RPMPercentageThreshold[5], typeof(double), "", "", "LED6", CBVDisplayType.RPM_PERCENTAGE, "", "", null, i++));
            Config.TryAdd("RpmSlider" + "7", new ControlBindingValue(Profile.RevLedGearsForward[GearN].RPMPercentageThreshold[6], typeof(double), "", "", "LED7", CBVDisplayType.RPM_PERCENTAGE, "", "", null, i++));
            Config.TryAdd("RpmSlider" + "8", new ControlBindingValue(Profile.RevLedGearsForward[GearN].RPMPercentageThreshold[7], typeof(double), "", "", "LED8", CBVDisplayType.RPM_PERCENTAGE, "", "", null, i++));
            Config.TryAdd("RpmSlider" + "9", new ControlBindingValue(Profile.RevLedGearsForward[GearN].RPMPercentageThreshold[8], typeof(double), "", "", "LED9", CBVDisplayType.RPM_PERCENTAGE, "", "", null, i++));
            Config.TryAdd("RpmSliderFlash", new ControlBindingValue(Profile.RevLedGearsForward[GearN].RPMFlashPercentageThreshold, typeof(double), "RpmSliderFlash", "", "Flash", CBVDisplayType.RPM_PERCENTAGE, "", "", null, i++));

            Config.TryAdd("RpmSliderFlashIntervall", new ControlBindingValue(Profile.RevLedGearsForward[GearN].PeriodFlashPercentage, typeof(int), "RpmSliderFlashIntervall", "", "Interval", CBVDisplayType.RPM_INTERVAL, "", "", null, i++));

            PCLedRevAndFlagControlBindingValue Flash = new PCLedRevAndFlagControlBindingValue("RevLedFlash", "RPM Flash", "", "", true, true, interval: 3);
            // Flash, pit-lane and pit-limiter colours and enable flags stay profile-wide even in
            // the per-gear view; only the flash period follows the chosen gear, through the
            // interval slider.
            ColorStripSet(Flash, Profile.FlashColorStrip);
            Flash.IsDisabled = !Profile.IsFlashEnabled;
            Flash.Interval = Config["RpmSliderFlashIntervall"].IntValue;
            Config["RevLedFlash"] = Flash;

            PCLedRevAndFlagControlBindingValue PitLane = new PCLedRevAndFlagControlBindingValue("IsInPit", "Pitlane", "", "", true, true, interval: 1);
            ColorStripSet(PitLane, Profile.PitLaneColorStrip);
            PitLane.IsDisabled = !Profile.IsPitLaneEnabled;
            PitLane.Interval = Profile.PitLaneInterval;
            Config["IsInPit"] = PitLane;

            PCLedRevAndFlagControlBindingValue PitLimiter = new PCLedRevAndFlagControlBindingValue("IsPitLimiterOn", "Pit Limiter", "", "", true, true, interval: 2);
            ColorStripSet(PitLimiter, Profile.PitLimiterColorStrip);
            PitLimiter.IsDisabled = !Profile.IsPitLimiterEnabled;
            PitLimiter.Interval = Profile.PitLimiterInterval;
            Config["IsPitLimiterOn"] = PitLimiter;
            Config["REV_LED_RAW_ENABLED"] = new ControlBindingValue(Profile.IsInRawMode, typeof(bool), "", "", "");


            return Config;
        }

        /// <summary>
        /// Raw-value view of the default gear: thresholds are integers, colours come from ColorRaw
        /// and the flash period from PeriodFlashRaw. Unlike the percentage views it emits no flash,
        /// pit-lane or pit-limiter strips, and adds minimum and maximum RPM sliders.
        /// </summary>
        public static PCLedControlBindingValueContainer RevLedRawViewModelGet(RevLedProfile Profile, string name)
        {
            if (Profile == null)
            {
                return null;
            }
            PCLedControlBindingValueContainer Config = new PCLedControlBindingValueContainer(name);
            Config["REV_LED_ENABLED"] = new ControlBindingValue(Profile.IsEnabled, typeof(bool), "", "", "Enable  ", CBVDisplayType.TOGGLE);
            Config["REV_LED_SUPPORTED"] = new ControlBindingValue(Profile.IsSupported, typeof(bool), "", "", "Supported  ", CBVDisplayType.TOGGLE);
            Config["PER_GEAR_ENABLED"] = new ControlBindingValue(Profile.IsPerGearMode, typeof(bool), "", "", "Enable  ", CBVDisplayType.PER_GEAR);


            Config["REV_LED_BRIGHTNESS"] = new ControlBindingValue(Profile.Brightness, typeof(int), "", "", "Brightness", CBVDisplayType.PERCENTAGE);

            PCLedRevAndFlagControlBindingValue Rpm = new PCLedRevAndFlagControlBindingValue("Rpm", "RPM", "", "");

            ColorStripSet(Rpm, Profile.RevLedGearDefault.ColorRaw);

            Config["Rpm"] = Rpm;
            int i = 0;
            // Raw slider keys carry a Raw infix and pass the key again as the third argument, so
            // they never share a key with the percentage sliders; numbering again runs 0 to 8 for
            // LED1 to LED9.
            Config.TryAdd("RpmSliderRaw" + "1", new ControlBindingValue(Profile.RevLedGearDefault.RPMRawThreshold[0], typeof(int), "RpmSliderRaw1", "", "LED1", CBVDisplayType.RPM_VALUE, "", "", null, i++));
            Config.TryAdd("RpmSliderRaw" + "2", new ControlBindingValue(Profile.RevLedGearDefault.RPMRawThreshold[1], typeof(int), "RpmSliderRaw2", "", "LED2", CBVDisplayType.RPM_VALUE, "", "", null, i++));
            Config.TryAdd("RpmSliderRaw" + "3", new ControlBindingValue(Profile.RevLedGearDefault.RPMRawThreshold[2], typeof(int), "RpmSliderRaw3", "", "LED3", CBVDisplayType.RPM_VALUE, "", "", null, i++));
            Config.TryAdd("RpmSliderRaw" + "4", new ControlBindingValue(Profile.RevLedGearDefault.RPMRawThreshold[3], typeof(int), "RpmSliderRaw4", "", "LED4", CBVDisplayType.RPM_VALUE, "", "", null, i++));
            Config.TryAdd("RpmSliderRaw" + "5", new ControlBindingValue(Profile.RevLedGearDefault.RPMRawThreshold[4], typeof(int), "RpmSliderRaw5", "", "LED5", CBVDisplayType.RPM_VALUE, "", "", null, i++));
            Config.TryAdd("RpmSliderRaw" + "6", new ControlBindingValue(Profile.RevLedGearDefault.RPMRawThreshold[5], typeof(int), "RpmSliderRaw6", "", "LED6", CBVDisplayType.RPM_VALUE, "", "", null, i++));
            Config.TryAdd("RpmSliderRaw" + "7", new ControlBindingValue(Profile.RevLedGearDefault.RPMRawThreshold[6], typeof(int), "RpmSliderRaw7", "", "LED7", CBVDisplayType.RPM_VALUE, "", "", null, i++));
            Config.TryAdd("RpmSliderRaw" + "8", new ControlBindingValue(Profile.RevLedGearDefault.RPMRawThreshold[7], typeof(int), "RpmSliderRaw8", "", "LED8", CBVDisplayType.RPM_VALUE, "", "", null, i++));
            Config.TryAdd("RpmSliderRaw" + "9", new ControlBindingValue(Profile.RevLedGearDefault.RPMRawThreshold[8], typeof(int), "RpmSliderRaw9", "", "LED9", CBVDisplayType.RPM_VALUE, "", "", null, i++));

            Config.TryAdd("RpmSliderRawFlash", new ControlBindingValue(Profile.RevLedGearDefault.RPMFlashRawThreshold, typeof(int), "RpmSliderRawFlash", "", "Flash", CBVDisplayType.RPM_VALUE, "", "", null, i++));

            Config.TryAdd("RpmSliderRawFlashIntervall", new ControlBindingValue(Profile.RevLedGearDefault.PeriodFlashRaw, typeof(int), "RpmSliderRawFlashIntervall", "", "Interval", CBVDisplayType.RPM_INTERVAL, "", "", null, i++));



            // The raw-mode flag sits between the interval slider and the RPM range sliders but
            // takes no number, so i continues unchanged: RawRpmMin gets 11 and RawRpmMax 12.
            Config["REV_LED_RAW_ENABLED"] = new ControlBindingValue(Profile.IsInRawMode, typeof(bool), "", "", "");

            // The range sliders show the profile-wide MinRPMUI and MaxRPMUI, the same fields
            // SyncWithRevLedPropertys copies onto the display profile.
            Config.TryAdd("RpmSliderRawRpmMin", new ControlBindingValue(Profile.MinRPMUI, typeof(int), "RpmSliderRawRpmMin", "", "RawRpmMin", CBVDisplayType.RPM_VALUE, "", "", null, i++));
            Config.TryAdd("RpmSliderRawRpmMax", new ControlBindingValue(Profile.MaxRPMUI, typeof(int), "RpmSliderRawRpmMax", "", "RawRpmMax", CBVDisplayType.RPM_VALUE, "", "", null, i++));


            return Config;
        }

        /// <summary>
        /// Raw-value counterpart of RevLedPerGearViewModelGet, with the same layout as
        /// RevLedRawViewModelGet but reading one forward gear's raw thresholds, colours and flash
        /// period.
        /// </summary>
        public static PCLedControlBindingValueContainer RevLedRawPerGearViewModelGet(RevLedProfile Profile, string name)
        {
            if (Profile == null)
            {
                return null;
            }
            PCLedControlBindingValueContainer Config = new PCLedControlBindingValueContainer(name);
            Config["REV_LED_ENABLED"] = new ControlBindingValue(Profile.IsEnabled, typeof(bool), "", "", "Enable  ", CBVDisplayType.TOGGLE);
            Config["REV_LED_SUPPORTED"] = new ControlBindingValue(Profile.IsSupported, typeof(bool), "", "", "Supported  ", CBVDisplayType.TOGGLE);
            Config["PER_GEAR_ENABLED"] = new ControlBindingValue(Profile.IsPerGearMode, typeof(bool), "", "", "Enable  ", CBVDisplayType.PER_GEAR);


            Config["REV_LED_BRIGHTNESS"] = new ControlBindingValue(Profile.Brightness, typeof(int), "", "", "Brightness", CBVDisplayType.PERCENTAGE);

            PCLedRevAndFlagControlBindingValue Rpm = new PCLedRevAndFlagControlBindingValue("Rpm", "RPM", "", "");
            // Same gear choice as the percentage per-gear view, so both modes edit the same gear:
            // index 1 when there are two or more forward gears, else 0.
            int GearN = 0;
            if (Profile.RevLedGearsForward.Count > 1)
            {
                GearN = 1;
            }
            // The chosen gear's ColorRaw is used, so the raw and percentage per-gear views show
            // separate colour sets for the same gear.
            ColorStripSet(Rpm, Profile.RevLedGearsForward[GearN].ColorRaw);
            Config["Rpm"] = Rpm;
            int i = 0;
            Config.TryAdd("RpmSliderRaw" + "1", new ControlBindingValue(Profile.RevLedGearsForward[GearN].RPMRawThreshold[0], typeof(int), "RpmSliderRaw1", "", "LED1", CBVDisplayType.RPM_VALUE, "", "", null, i++));
            Config.TryAdd("RpmSliderRaw" + "2", new ControlBindingValue(Profile.RevLedGearsForward[GearN].RPMRawThreshold[1], typeof(int), "RpmSliderRaw2", "", "LED2", CBVDisplayType.RPM_VALUE, "", "", null, i++));
            Config.TryAdd("RpmSliderRaw" + "3", new ControlBindingValue(Profile.RevLedGearsForward[GearN].RPMRawThreshold[2], typeof(int), "RpmSliderRaw3", "", "LED3", CBVDisplayType.RPM_VALUE, "", "", null, i++));
            Config.TryAdd("RpmSliderRaw" + "4", new ControlBindingValue(Profile.RevLedGearsForward[GearN].RPMRawThreshold[3], typeof(int), "RpmSliderRaw4", "", "LED4", CBVDisplayType.RPM_VALUE, "", "", null, i++));
            Config.TryAdd("RpmSliderRaw" + "5", new ControlBindingValue(Profile.RevLedGearsForward[GearN].RPMRawThreshold[4], typeof(int), "RpmSliderRaw5", "", "LED5", CBVDisplayType.RPM_VALUE, "", "", null, i++));
            Config.TryAdd("RpmSliderRaw" + "6", new ControlBindingValue(Profile.RevLedGearsForward[GearN].RPMRawThreshold[5], typeof(int), "RpmSliderRaw6", "", "LED6", CBVDisplayType.RPM_VALUE, "", "", null, i++));
            Config.TryAdd("RpmSliderRaw" + "7", new ControlBindingValue(Profile.RevLedGearsForward[GearN].RPMRawThreshold[6], typeof(int), "RpmSliderRaw7", "", "LED7", CBVDisplayType.RPM_VALUE, "", "", null, i++));
            Config.TryAdd("RpmSliderRaw" + "8", new ControlBindingValue(Profile.RevLedGearsForward[GearN].RPMRawThreshold[7], typeof(int), "RpmSliderRaw8", "", "LED8", CBVDisplayType.RPM_VALUE, "", "", null, i++));
            Config.TryAdd("RpmSliderRaw" + "9", new ControlBindingValue(Profile.RevLedGearsForward[GearN].RPMRawThreshold[8], typeof(int), "RpmSliderRaw9", "", "LED9", CBVDisplayType.RPM_VALUE, "", "", null, i++));

            Config.TryAdd("RpmSliderRawFlash", new ControlBindingValue(Profile.RevLedGearsForward[GearN].RPMFlashRawThreshold, typeof(int), "RpmSliderRawFlash", "", "Flash", CBVDisplayType.RPM_VALUE, "", "", null, i++));

            Config.TryAdd("RpmSliderRawFlashIntervall", new ControlBindingValue(Profile.RevLedGearsForward[GearN].PeriodFlashRaw, typeof(int), "RpmSliderRawFlashIntervall", "", "Interval", CBVDisplayType.RPM_INTERVAL, "", "", null, i++));



            Config["REV_LED_RAW_ENABLED"] = new ControlBindingValue(Profile.IsInRawMode, typeof(bool), "", "", "");

            // The range sliders stay profile-wide in the per-gear view and are numbered 11 and 12,
            // after the gear's eleven sliders.
            Config.TryAdd("RpmSliderRawRpmMin", new ControlBindingValue(Profile.MinRPMUI, typeof(int), "RpmSliderRawRpmMin", "", "RawRpmMin", CBVDisplayType.RPM_VALUE, "", "", null, i++));
            Config.TryAdd("RpmSliderRawRpmMax", new ControlBindingValue(Profile.MaxRPMUI, typeof(int), "RpmSliderRawRpmMax", "", "RawRpmMax", CBVDisplayType.RPM_VALUE, "", "", null, i++));


            return Config;
        }
    }
}
