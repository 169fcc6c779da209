/*
 * Holds shift-light settings: one profile per forward gear, per reverse gear and a default, plus
 * strips for pit lane, pit limiter and flash. Each gear profile keeps raw-RPM and percentage
 * thresholds with matching nine-light colour strips. Gears are addressed by a signed number: 0 and
 * up index the forward list, -1 and down map onto the backward list. NormalizeToLedCount pads
 * loaded data so every strip and threshold list has at least nine entries, and GearList2Border
 * trims the gear lists to limits.
 */
using System.Collections.Generic;
using System.Linq;

namespace GameControlService.Features
{
    public class RevLedsConst
    {
        /// <summary>
        /// Gear profile strips and threshold lists are created at this size, and
        /// NormalizeToLedCount pads to it.
        /// </summary>
        public const int LedCount = 9;
        public const int MaxForwardGearsCount = 9;
        public const int MaxBackwardGearsCount = 1;
        public const uint MaxRPM = 20000;
        public const uint MinRPM = 1000;
    }

    /// <summary>
    /// Every list starts with nine zeros or off colours, and the flash threshold starts at 99
    /// percent with a period of 200.
    /// </summary>
    public class RevLedGearProfile : IDeepCopy<RevLedGearProfile>
    {
        public LedColorStrip ColorRaw = new LedColorStrip(RevLedsConst.LedCount);
        public LedColorStrip ColorPerecentage = new LedColorStrip(RevLedsConst.LedCount);
        public List<int> RPMRawThreshold = Enumerable.Repeat(0, RevLedsConst.LedCount).ToList();
        public List<double> RPMPercentageThreshold = Enumerable.Repeat(0.0, RevLedsConst.LedCount).ToList();
        public int RPMFlashRawThreshold = 0;
        public double RPMFlashPercentageThreshold = 99.0;

        public uint PeriodFlashRaw = 200;
        public uint PeriodFlashPercentage = 200;
        public int Brightness = 100;

        public RevLedGearProfile DeepCopy()
        {
            var Copy = new RevLedGearProfile();
            Copy.ColorRaw = BCUtility.DeepCopy(ColorRaw);
            Copy.ColorPerecentage = BCUtility.DeepCopy(ColorPerecentage);

            Copy.RPMRawThreshold = BCUtility.DeepCopy(RPMRawThreshold);
            Copy.RPMPercentageThreshold = BCUtility.DeepCopy(RPMPercentageThreshold);
            Copy.RPMFlashRawThreshold = RPMFlashRawThreshold;
            Copy.RPMFlashPercentageThreshold = RPMFlashPercentageThreshold;

            Copy.PeriodFlashRaw = PeriodFlashRaw;
            Copy.PeriodFlashPercentage = PeriodFlashPercentage;
            Copy.Brightness = Brightness;

            return Copy;
        }

        /// <summary>
        /// Starts from RPMFlashRawThreshold, so the result is the largest of the flash threshold
        /// and all light thresholds: lights at 3000 to 7000 with flash at 7500 give 7500. An empty
        /// threshold list returns the flash threshold.
        /// </summary>
        public int MaxRPMRawThreshold()
        {
            int Max = RPMFlashRawThreshold;
            foreach (var it in RPMRawThreshold)
            {
                if (it > Max) Max = it;
            }
            return Max;
        }

        /// <summary>
        /// Same scan for the smallest value; since new lists hold only zeros, an untouched profile
        /// returns 0.
        /// </summary>
        public int MinRPMRawThreshold()
        {
            int Min = RPMFlashRawThreshold;
            foreach (var it in RPMRawThreshold)
            {
                if (it < Min) Min = it;
            }
            return Min;
        }
    }

    public class RevLedProfile : ProfileBase, IDeepCopy<RevLedProfile>
    {
        /// <summary>
        /// Index i holds the profile for gear i; entries may be null, which NormalizeToLedCount
        /// skips.
        /// </summary>
        public List<RevLedGearProfile> RevLedGearsForward = new List<RevLedGearProfile>();
        public RevLedGearProfile RevLedGearDefault;
        /// <summary>
        /// Index 0 holds gear -1 and index 1 holds gear -2.
        /// </summary>
        public List<RevLedGearProfile> RevLedGearsBackward = new List<RevLedGearProfile>();

        public LedColorStrip PitLaneColorStrip;
        public LedColorStrip PitLimiterColorStrip;
        public LedColorStrip FlashColorStrip;

        public bool IsPitLaneEnabled;
        public bool IsPitLimiterEnabled;
        public bool IsFlashEnabled;

        public int PitLaneInterval;
        public int PitLimiterInterval;
        public int FlashInterval;

        public bool IsEnabled;
        public bool IsSupported;
        public bool TelemetryDataListIsExpanded;
        public bool RevLedExpanded;
        public bool IsInRawMode;
        public bool IsPerGearMode;

        public int Brightness;
        public uint MinRPMUI = RevLedsConst.MinRPM;
        public uint MaxRPMUI = RevLedsConst.MaxRPM;

        public RevLedProfile() : base() { }

        /// <summary>
        /// Creates the default gear if it is missing. It then pads the strips and threshold lists
        /// of every non-null gear, and the three special strips, to nine entries. Longer lists are
        /// left unchanged and null gears stay null. Padded thresholds are 0 and padded colours are
        /// off.
        /// </summary>
        public void NormalizeToLedCount()
        {
            if (RevLedGearDefault == null)
            {
                RevLedGearDefault = new RevLedGearProfile();
            }

            RevLedGearProfile[] Buffer = RevLedGearsForward
                .Concat(RevLedGearsBackward)
                .Append(RevLedGearDefault)
                .ToArray();

            foreach (var Gear in Buffer)
            {
                if (Gear == null)
                    continue;

                Gear.ColorRaw = PrivateStripPad(Gear.ColorRaw);
                Gear.ColorPerecentage = PrivateStripPad(Gear.ColorPerecentage);

                Gear.RPMRawThreshold = PrivateListPad(Gear.RPMRawThreshold);
                Gear.RPMPercentageThreshold = PrivateListPad(Gear.RPMPercentageThreshold);
            }

            PitLaneColorStrip = PrivateStripPad(PitLaneColorStrip);
            PitLimiterColorStrip = PrivateStripPad(PitLimiterColorStrip);
            FlashColorStrip = PrivateStripPad(FlashColorStrip);
        }

        /// <summary>
        /// Pads in place and returns the same list, or a new one when given null; a list of seven
        /// ints gets two zeros appended.
        /// </summary>
        private static List<T> PrivateListPad<T>(List<T> Values)
        {
            if (Values == null)
            {
                Values = new List<T>();
            }

            while (Values.Count < RevLedsConst.LedCount)
            {
                Values.Add(default(T));
            }

            return Values;
        }

        /// <summary>
        /// Null entries become off colours before padding, so afterwards no entry of the returned
        /// strip is null.
        /// </summary>
        private static LedColorStrip PrivateStripPad(LedColorStrip Strip)
        {
            if (Strip == null)
            {
                return new LedColorStrip(RevLedsConst.LedCount);
            }

            if (Strip.Colors == null)
            {
                Strip.Colors = new List<LedColor>();
            }

            for (int Idx = 0; Idx < Strip.Colors.Count; Idx++)
            {
                if (Strip.Colors[Idx] == null)
                {
                    Strip.Colors[Idx] = new LedColor(0);
                }
            }

            while (Strip.Colors.Count < RevLedsConst.LedCount)
            {
                Strip.Colors.Add(new LedColor(0));
            }

            return Strip;
        }

        /// <summary>
        /// Gear lists, gear profiles and strips go through BCUtility.DeepCopy, while the game ids
        /// and scalar settings are assigned directly.
        /// </summary>
        public RevLedProfile DeepCopy()
        {
            return new RevLedProfile()
            {
                GameMajorId = GameMajorId,
                GameMinorId = GameMinorId,

                RevLedGearsForward = BCUtility.DeepCopy(RevLedGearsForward),
                RevLedGearDefault = BCUtility.DeepCopy(RevLedGearDefault),
                RevLedGearsBackward = BCUtility.DeepCopy(RevLedGearsBackward),

                PitLaneColorStrip = BCUtility.DeepCopy(PitLaneColorStrip),
                PitLimiterColorStrip = BCUtility.DeepCopy(PitLimiterColorStrip),
                FlashColorStrip = BCUtility.DeepCopy(FlashColorStrip),

                IsPitLaneEnabled = IsPitLaneEnabled,
                IsPitLimiterEnabled = IsPitLimiterEnabled,
                IsFlashEnabled = IsFlashEnabled,

                PitLaneInterval = PitLaneInterval,
                PitLimiterInterval = PitLimiterInterval,
                FlashInterval = FlashInterval,

                IsEnabled = IsEnabled,
                IsSupported = IsSupported,
                TelemetryDataListIsExpanded = TelemetryDataListIsExpanded,
                RevLedExpanded = RevLedExpanded,
                IsInRawMode = IsInRawMode,
                IsPerGearMode = IsPerGearMode,

                Brightness = Brightness,
                MaxRPMUI = MaxRPMUI,
                MinRPMUI = MinRPMUI,
            };
        }

        /// <summary>
        /// With Default set, it replaces RevLedGearDefault and ignores Gear. Gear 0 and up replaces
        /// that forward position, or appends if the position is past the end, so with two forward
        /// gears Gear 5 lands at index 2. Negative gears map to -Gear - 1, so Gear -1 is backward
        /// index 0, and the same append rule applies.
        /// </summary>
        public void RPMGearProfileSetOrAppend(RevLedGearProfile GearProfil, int Gear, bool Default)
        {
            if (Default)
            {
                RevLedGearDefault = GearProfil;
                return;
            }
            if (Gear >= 0)
            {
                int index = Gear;
                if (index < RevLedGearsForward.Count)
                {
                    RevLedGearsForward[index] = GearProfil;
                }
                else
                {
                    RevLedGearsForward.Add(GearProfil);
                }
                return;
            }
            int BackIndex = (-Gear - 1);
            if (BackIndex < RevLedGearsBackward.Count)
            {
                RevLedGearsBackward[BackIndex] = GearProfil;
            }
            else
            {
                RevLedGearsBackward.Add(GearProfil);
            }
        }

        /// <summary>
        /// Returns false and changes nothing when the list is already empty.
        /// </summary>
        public bool GearForwardRemoveLast()
        {
            if (RevLedGearsForward.Count == 0)
            {
                return false;
            }
            RevLedGearsForward.RemoveAt(RevLedGearsForward.Count - 1);
            return true;
        }

        public bool GearBackwardRemoveLast()
        {
            if (RevLedGearsBackward.Count == 0)
            {
                return false;
            }
            RevLedGearsBackward.RemoveAt(RevLedGearsBackward.Count - 1);
            return true;
        }

        /// <summary>
        /// Removes gears from the end of each list until it fits its limit, and reports whether
        /// anything was removed. With 11 forward gears and a limit of 9, gears 9 and 10 go.
        /// </summary>
        public bool GearList2Border(int MaxForwardCount, int MaxBackwardCount)
        {
            bool Changed = false;
            if (ForwardGearsCount > MaxForwardCount)
            {
                RevLedGearsForward.RemoveRange(MaxForwardCount, ForwardGearsCount - MaxForwardCount);
                Changed = true;
            }
            if (BackwardGearsCount > MaxBackwardCount)
            {
                RevLedGearsBackward.RemoveRange(MaxBackwardCount, BackwardGearsCount - MaxBackwardCount);
                Changed = true;
            }
            return Changed;
        }

        public int BackwardGearsCount => RevLedGearsBackward.Count;
        public int ForwardGearsCount => RevLedGearsForward.Count;

        /// <summary>
        /// Uses the same gear mapping as RPMGearProfileSetOrAppend but never appends. A gear with
        /// no profile returns null, as does a default request while RevLedGearDefault is unset.
        /// </summary>
        public RevLedGearProfile RPMGearProfileGet(int Gear, bool DefaultGear)
        {
            if(DefaultGear)
            {
                return RevLedGearDefault;
            }

            if (Gear >= 0)
            {
                int geariIndex = Gear;
                if (Gear < ForwardGearsCount)
                {
                    return RevLedGearsForward[geariIndex];
               }
            }
            else
            {
                int BackIndex = (-Gear - 1);
                if (BackIndex < BackwardGearsCount)
                {
                    return RevLedGearsBackward[BackIndex];
                }
            }
            return null;
        }
    }
}
