/*
 * Holds a wheel's rev-LED configuration: forward and backward gear entries, a separate default
 * gear, three colour strips, enable flags and a raw RPM range. Gears are addressed by a signed
 * number: 0 and up index the forward list, and -1, -2 and so on index the backward list from 0.
 * Every path that appends to a list or loads from XML trims the lists to MaxGears forward and
 * MaxBackwardGears backward entries. BuildXMLElement and FromXMLElement are paired through
 * LegacyPropertyXMLHelper and must agree on element names. FromXMLElement returns null when a
 * required part cannot be read and uses fixed defaults for a few optional ones.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace GameControlService.Features
{
    public class LegacyPropertyRevLED : LegacyPropertyIXMLserializable
    {
        /// <summary>
        /// Upper bound on forward entries; trimming keeps only indices 0 to 8.
        /// </summary>
        public const int MaxGears = 9;
        /// <summary>
        /// Only one backward entry survives trimming, so gear -1 is the only reverse gear that can
        /// persist.
        /// </summary>
        public const int MaxBackwardGears = 1;

        /// <summary>
        /// Forward entries where list index n holds gear n, as used by RevLedGearPropertyGet,
        /// RevLedSinglePropertySet and GearDelete.
        /// </summary>
        public List<LegacyPropertyRevLEDGear> m_RevLedPropGearForward = new List<LegacyPropertyRevLEDGear>();

        /// <summary>
        /// Returned when callers pass the default flag instead of a gear number.
        /// InitializePerGearProperty appends this same instance to the forward list, not a copy.
        /// </summary>
        public LegacyPropertyRevLEDGear m_RevLedPropGearDefault = new LegacyPropertyRevLEDGear();

        /// <summary>
        /// Backward entries where gear -1 is index 0 and gear -2 would be index 1 (computed as
        /// -Gear - 1).
        /// </summary>
        public List<LegacyPropertyRevLEDGear> m_RevLedPropGearBackward = new List<LegacyPropertyRevLEDGear>();

        /// <summary>
        /// All three strips start from RevLedConstants.DefaultLedColors; TelemtryListDefault
        /// replaces all three with the wheel presets below.
        /// </summary>
        public LegacyPropertyRevLEDColorStrip m_PitLaneColorList = new LegacyPropertyRevLEDColorStrip(RevLedConstants.DefaultLedColors);

        public LegacyPropertyRevLEDColorStrip m_PitLimiterColorList = new LegacyPropertyRevLEDColorStrip(RevLedConstants.DefaultLedColors);

        public LegacyPropertyRevLEDColorStrip m_RevLedFlashColorList = new LegacyPropertyRevLEDColorStrip(RevLedConstants.DefaultLedColors);

        /// <summary>
        /// These start enabled, and FromXMLElement also falls back to true when the pit lane or pit
        /// limiter flag is absent.
        /// </summary>
        public bool m_IsPitLaneEnabled = true;
        public bool m_IsPitLimiterEnabled = true;
        public bool m_IsRevLedFlashEnabled = true;

        public bool m_IsRevLedEnabled = false;
        public bool m_IsInRawMode = false;
        public bool m_IsRevLedPerGearEnabled = false;

        /// <summary>
        /// FromXMLElement uses these same two values (20000 and 1000) when RawMax or RawMin is
        /// missing, so a change here should be made there too.
        /// </summary>
        public uint m_RPMRawMax = 20000;
        public uint m_RPMRawMin = 1000;

        /// <summary>
        /// Removes entries from the end, so the first nine forward entries and the first backward
        /// entry survive. For example, 12 forward entries become RemoveRange(9, 3), which drops
        /// indices 9 to 11.
        /// </summary>
        private void PrivateSetGears2Limit()
        {
            if (m_RevLedPropGearForward.Count > MaxGears)
            {
                m_RevLedPropGearForward.RemoveRange(MaxGears, m_RevLedPropGearForward.Count - MaxGears);
            }
            if (m_RevLedPropGearBackward.Count > MaxBackwardGears)
            {
                m_RevLedPropGearBackward.RemoveRange(MaxBackwardGears, m_RevLedPropGearBackward.Count - MaxBackwardGears);
            }
        }

        public uint RPMRawMax
        {
            get
            {
                return m_RPMRawMax;
            }
            set
            {
                m_RPMRawMax = value;
            }
        }

        public uint RPMRawMin
        {
            get
            {
                return m_RPMRawMin;
            }
            set
            {
                m_RPMRawMin = value;
            }
        }

        public bool IsRevLedEnabled
        {
            get
            {
                return m_IsRevLedEnabled;
            }
            set
            {
                m_IsRevLedEnabled = value;
            }
        }

        public bool IsInRawMode
        {
            get
            {
                return m_IsInRawMode;
            }
            set
            {
                m_IsInRawMode = value;
            }
        }

        public bool IsRevLedPerGearEnabled
        {
            get
            {
                return m_IsRevLedPerGearEnabled;
            }
            set
            {
                m_IsRevLedPerGearEnabled = value;
            }
        }

        /// <summary>
        /// Fills a new list with each gear's Copy() result, so adding or removing entries on the
        /// returned list leaves the source list unchanged. An empty source gives an empty list.
        /// </summary>
        private List<LegacyPropertyRevLEDGear> PrivateCopyGearList(List<LegacyPropertyRevLEDGear> RevLedGearPropertyList)
        {
            List<LegacyPropertyRevLEDGear> lCopy = new List<LegacyPropertyRevLEDGear>();

            foreach (LegacyPropertyRevLEDGear Gear in RevLedGearPropertyList)
            {
                lCopy.Add(Gear.Copy());
            }
            return lCopy;
        }
        public LegacyPropertyRevLED() { }

        /// <summary>
        /// Flags and the RPM range are copied by value. The gear lists are rebuilt and the default
        /// gear and strips go through their own Copy methods, so list edits on the copy do not
        /// reach this instance.
        /// </summary>
        public LegacyPropertyRevLED Copy()
        {    
            return new LegacyPropertyRevLED {
                m_RevLedPropGearForward = PrivateCopyGearList(m_RevLedPropGearForward),
                m_RevLedPropGearBackward = PrivateCopyGearList(m_RevLedPropGearBackward),
                m_RevLedPropGearDefault = m_RevLedPropGearDefault.Copy(),
                m_PitLaneColorList = m_PitLaneColorList.Copy(),
                m_PitLimiterColorList = m_PitLimiterColorList.Copy(),
                m_RevLedFlashColorList = m_RevLedFlashColorList.Copy(),
                m_IsPitLaneEnabled = m_IsPitLaneEnabled,
                m_IsPitLimiterEnabled = m_IsPitLimiterEnabled,
                m_IsRevLedFlashEnabled = m_IsRevLedFlashEnabled,
                m_IsRevLedEnabled = m_IsRevLedEnabled,
                m_IsRevLedPerGearEnabled = m_IsRevLedPerGearEnabled,
                m_IsInRawMode = m_IsInRawMode,
                m_RPMRawMax = m_RPMRawMax,
                m_RPMRawMin = m_RPMRawMin
            }; 
        }

        /// <summary>
        /// Children are written in a fixed order, but FromXMLElement looks them up by name through
        /// a dictionary. Order therefore does not matter, while each name, including
        /// PitLimterColorStripe exactly as written, must match the reader.
        /// </summary>
        public XElement BuildXMLElement(string name)
        {
            XElement ele = new XElement(name);

            // Each gear is written as a child that reuses the container name (ForwardGears inside
            // ForwardGears); the reader walks the children without checking their names.
            ele.Add(LegacyPropertyXMLHelper.BuildXMLElement<LegacyPropertyRevLEDGear>("ForwardGears", m_RevLedPropGearForward));
            ele.Add(LegacyPropertyXMLHelper.BuildXMLElement<LegacyPropertyRevLEDGear>("BackwardGears", m_RevLedPropGearBackward));
            ele.Add(m_RevLedPropGearDefault.BuildXMLElement("DefaultGear"));
            ele.Add(m_PitLaneColorList.BuildXML("PitLaneColorStripe"));
            ele.Add(m_PitLimiterColorList.BuildXML("PitLimterColorStripe"));
            ele.Add(m_RevLedFlashColorList.BuildXML("FlashColorStripe"));
            ele.Add(LegacyPropertyXMLHelper.StructTypeBuildXMLElement<bool>("IsPitLaneEnabled", m_IsPitLaneEnabled));
            ele.Add(LegacyPropertyXMLHelper.StructTypeBuildXMLElement<bool>("IsPitLimiterEnabled", m_IsPitLimiterEnabled));
            ele.Add(LegacyPropertyXMLHelper.StructTypeBuildXMLElement<bool>("IsRevLedFlashEnabled", m_IsRevLedFlashEnabled));

            ele.Add(LegacyPropertyXMLHelper.StructTypeBuildXMLElement<bool>("IsRevLedEnabled", m_IsRevLedEnabled));
            ele.Add(LegacyPropertyXMLHelper.StructTypeBuildXMLElement<bool>("IsInRawMode", m_IsInRawMode));
            ele.Add(LegacyPropertyXMLHelper.StructTypeBuildXMLElement<bool>("IsRevLedPerGearEnabled", m_IsRevLedPerGearEnabled));

            // The raw range is stored under RawMin and RawMax rather than the field names, and the
            // reader looks up these exact names.
            ele.Add(LegacyPropertyXMLHelper.StructTypeBuildXMLElement<uint>("RawMin", m_RPMRawMin));
            ele.Add(LegacyPropertyXMLHelper.StructTypeBuildXMLElement<uint>("RawMax", m_RPMRawMax));


            return ele;
        }

        /// <summary>
        /// Rebuilds an instance from an element written by BuildXMLElement and returns null for a
        /// null node. If a gear list, the default gear, the pit lane, pit limiter or flash strip, or
        /// the flash, rev-LED, per-gear or raw-mode flag cannot be read, it logs and returns null.
        /// RawMin, RawMax and the two pit flags fall back to defaults instead. The gear lists are
        /// trimmed before the instance is returned.
        /// </summary>
        public static LegacyPropertyRevLED FromXMLElement(XElement Node)
        {
            if (Node == null)
            {
                return null;
            }

            LegacyPropertyRevLEDGear temp = new LegacyPropertyRevLEDGear();

            // Indexes direct children by local name so each field below is a single lookup.
            // GetNode gives null for an absent name, and each reader turns that null into its own
            // failure or default.
            Dictionary<string, XElement> dict =
            LegacyPropertyXMLHelper.Childrens2Dict(Node);

            // An empty container yields an empty list rather than null. Only a missing element, or
            // a child whose own load returns null, aborts here.
            List<LegacyPropertyRevLEDGear> NewForwardGears =
                LegacyPropertyXMLHelper.FromXMLElement<LegacyPropertyRevLEDGear>
                (LegacyPropertyXMLHelper.GetNode(dict, "ForwardGears"));
            if (NewForwardGears == null)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR,
                    LegacyPropertyXMLHelper.ErrorMessage(Node, "ForwardGears"));
                return null;
            }

            List<LegacyPropertyRevLEDGear> NewBackwardGears =
            LegacyPropertyXMLHelper.FromXMLElement<LegacyPropertyRevLEDGear>(
                LegacyPropertyXMLHelper.GetNode(dict, "BackwardGears"));
            if (NewBackwardGears == null)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR,
                    LegacyPropertyXMLHelper.ErrorMessage(Node, "BackwardGears"));
                return null;
            }

            LegacyPropertyRevLEDGear NewDefaultGear
            = LegacyPropertyRevLEDGear.FromXMLElement(LegacyPropertyXMLHelper.GetNode(dict, "DefaultGear"));
            if (NewDefaultGear == null)
            {
                LogHelper.LOGGER.Trace(
                    LogHelper.LOG_LEVEL.ERROR,
                    LegacyPropertyXMLHelper.ErrorMessage(Node, "DefaultGear"));
                return null;
            }

            LegacyPropertyRevLEDColorStrip NewPitColorStripe
            = LegacyPropertyRevLEDColorStrip.FromXMLElement(LegacyPropertyXMLHelper.GetNode(dict, "PitLaneColorStripe"));
            if (NewPitColorStripe == null)
            {
                LogHelper.LOGGER.Trace(
                    LogHelper.LOG_LEVEL.ERROR,
                    LegacyPropertyXMLHelper.ErrorMessage(Node, "PitLaneColorStripe"));
                return null;
            }

            LegacyPropertyRevLEDColorStrip NewPitLimiterColorStripe
            = LegacyPropertyRevLEDColorStrip.FromXMLElement(LegacyPropertyXMLHelper.GetNode(dict, "PitLimterColorStripe"));
            if (NewPitLimiterColorStripe == null)
            {
                LogHelper.LOGGER.Trace(
                    LogHelper.LOG_LEVEL.ERROR,
                    LegacyPropertyXMLHelper.ErrorMessage(Node, "PitLimterColorStripe"));
                return null;
            }

            LegacyPropertyRevLEDColorStrip NewFlashColorStripe
            = LegacyPropertyRevLEDColorStrip.FromXMLElement(LegacyPropertyXMLHelper.GetNode(dict, "FlashColorStripe"));
            if (NewFlashColorStripe == null)
            {
                LogHelper.LOGGER.Trace(
                    LogHelper.LOG_LEVEL.ERROR,
                    LegacyPropertyXMLHelper.ErrorMessage(Node, "FlashColorStripe"));
                return null;
            }

            // The raw bounds are optional: a missing value is logged and replaced with 1000 or
            // 20000, the same values as the field initialisers.
            uint? NewRawMin = LegacyPropertyXMLHelper.StructTypeFromXMLElement<uint>(LegacyPropertyXMLHelper.GetNode(dict, "RawMin"));
            if (!NewRawMin.HasValue)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "RawMin"));
                NewRawMin = 1000;
            }

            uint? NewRawMax = LegacyPropertyXMLHelper.StructTypeFromXMLElement<uint>(LegacyPropertyXMLHelper.GetNode(dict, "RawMax"));
            if (!NewRawMax.HasValue)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "RawMax"));
                NewRawMax = 20000;
            }

            // Unlike the flags read further down, which abort the load, the pit lane and pit
            // limiter flags default to true when absent.
            bool? NewIsPitLaneEnabled = LegacyPropertyXMLHelper.StructTypeFromXMLElement<bool>(LegacyPropertyXMLHelper.GetNode(dict, "IsPitLaneEnabled"));
            if (!NewIsPitLaneEnabled.HasValue)
            {
                NewIsPitLaneEnabled = true;
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "IsPitLimterEnabled"));
            }

            bool? NewIsPitLimiterEnabled = LegacyPropertyXMLHelper.StructTypeFromXMLElement<bool>(LegacyPropertyXMLHelper.GetNode(dict, "IsPitLimiterEnabled"));
            if (!NewIsPitLimiterEnabled.HasValue)
            {
                NewIsPitLimiterEnabled = true;
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "IsPitLimterEnabled"));
            }

            bool? NewIsRevLedFlashEnabled = LegacyPropertyXMLHelper.StructTypeFromXMLElement<bool>(LegacyPropertyXMLHelper.GetNode(dict, "IsRevLedFlashEnabled"));
            if (!NewIsRevLedFlashEnabled.HasValue)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "IsRevLedFlashEnabled"));
                return null;
            }

            bool? NewIsRevLedEnabled = LegacyPropertyXMLHelper.StructTypeFromXMLElement<bool>(LegacyPropertyXMLHelper.GetNode(dict, "IsRevLedEnabled"));
            if (!NewIsRevLedEnabled.HasValue)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "IsRevLedEnabled"));
                return null;
            }

            bool? NewIsRevLedPerGearEnabled = LegacyPropertyXMLHelper.StructTypeFromXMLElement<bool>(LegacyPropertyXMLHelper.GetNode(dict, "IsRevLedPerGearEnabled"));
            if (!NewIsRevLedPerGearEnabled.HasValue)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "IsRevLedPerGearEnabled"));
                return null;
            }

            bool? NewIsInRawMode = LegacyPropertyXMLHelper.StructTypeFromXMLElement<bool>(LegacyPropertyXMLHelper.GetNode(dict, "IsInRawMode"));
            if (!NewIsInRawMode.HasValue)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, LegacyPropertyXMLHelper.ErrorMessage(Node, "IsInRawMode"));
                return null;
            }


            // The result takes the freshly loaded gear lists and strips directly, without copying
            // them.
            LegacyPropertyRevLED lReturnValue = new LegacyPropertyRevLED
            {
                m_RevLedPropGearForward = NewForwardGears,
                m_RevLedPropGearDefault = NewDefaultGear,
                m_RevLedPropGearBackward = NewBackwardGears,
                m_RevLedFlashColorList = NewFlashColorStripe,
                m_IsPitLimiterEnabled = NewIsPitLimiterEnabled.Value,
                m_IsPitLaneEnabled = NewIsPitLaneEnabled.Value,
                m_IsInRawMode = NewIsInRawMode.Value,
                m_IsRevLedEnabled = NewIsRevLedEnabled.Value,
                m_IsRevLedPerGearEnabled = NewIsRevLedPerGearEnabled.Value,
                m_IsRevLedFlashEnabled = NewIsRevLedFlashEnabled.Value,
                m_PitLimiterColorList = NewPitLimiterColorStripe,
                m_PitLaneColorList = NewPitColorStripe,
                m_RPMRawMin = NewRawMin.Value,
                m_RPMRawMax = NewRawMax.Value
            };

            // Trims after assignment, so a file holding 11 forward gears loads with only the first
            // 9.
            lReturnValue.PrivateSetGears2Limit();

            return lReturnValue;
        }
        /// <summary>
        /// Nine-LED preset: the two LEDs at each end take the index named Off and the middle five
        /// take the index named White.
        /// </summary>
        public static LegacyPropertyRevLEDColorStrip WheelIsInPitRevLedDefault()
        {
            int Off = 1;
            int White = 0;
            return new LegacyPropertyRevLEDColorStrip(Off, Off, White, White, White, White, White, Off, Off);
        }

        /// <summary>
        /// Same nine-LED layout, with the index named Purple on the two LEDs at each end and White
        /// in the middle five.
        /// </summary>
        public static LegacyPropertyRevLEDColorStrip WheelIsPitLimiterOnDefault()
        {
            int Purple = 3;
            int White = 0;
            return new LegacyPropertyRevLEDColorStrip(Purple, Purple, White, White, White, White, White, Purple, Purple);
        }
        /// <summary>
        /// Default settings for RevLed of Wheel
        /// This is used when we read a Wheel
        /// </summary>
        public static LegacyPropertyRevLEDColorStrip WheelRevLedFlashSetting()
        {
            // Uses colour index 1 on all nine LEDs.
            return new LegacyPropertyRevLEDColorStrip(1, 1, 1, 1, 1, 1, 1, 1, 1);
        }
        
        /// <summary>
        /// Default settings for RevLed of Wheel
        /// This is used when we read a Wheel
        /// </summary>
        public static LegacyPropertyRevLEDColorStrip WheelRpmRangeSetting()
        {
            // Three groups of three LEDs: index 4 first, then the index named White, then the
            // index named LimeGreen.
            int White = 1;
            int LimeGreen = 3;
            return new LegacyPropertyRevLEDColorStrip(4, 4, 4, White, White, White, LimeGreen, LimeGreen, LimeGreen);
        }

        /// <summary>
        /// Default settings for Server Client when we write the default setting to the wheel
        /// This is sent to the client in the RevLed Message
        /// </summary>
        public static LegacyPropertyRevLEDGear PrivateGearDefaultSetting()
        {
            // ColorRaw and ColorPercentage come from two separate calls, so each gets its own
            // strip instance and can be edited without affecting the other.
            LegacyPropertyRevLEDGear ReturnValue = new LegacyPropertyRevLEDGear();
            ReturnValue.ColorRaw = LegacyPropertyRevLED.WheelRpmRangeSetting();
            ReturnValue.ColorPercentage = LegacyPropertyRevLED.WheelRpmRangeSetting();
            // Percentage thresholds climb from 85 to 99, and raw thresholds climb from 6500 to
            // 8200, mostly in steps of 200. The flash thresholds set below equal the top values,
            // 8200 raw and 99 percent.
            ReturnValue.RevPercentage = new List<double>(new double[] { 85, 86.5, 89.5, 91, 92.5, 94, 95.5, 99, 99} );
            ReturnValue.RevRaw = new List<int>(new int[] { 6500, 6700, 6900, 7100, 7300, 7500, 7700, 7900, 8100, 8200 });
            ReturnValue.RevFlashRaw = 8200;
            ReturnValue.RevFlashPercentage = 99;
            ReturnValue.FlashPeriodPercentage = 200;
            ReturnValue.FlashPeriodRaw = 200;
            return ReturnValue;
        }

        /// <summary>
        /// Initialize a default setting for a device that doesn't have Led Related property
        /// </summary>
        public void PCBehaviorRPMDefault()
        {

            // Resets to one forward gear and no backward gears. The default gear and the forward
            // entry come from separate calls, so they are distinct objects. Colour strips, flags
            // and the RPM range are left untouched.
            DefaultGearProperty = PrivateGearDefaultSetting();
            m_RevLedPropGearForward = new List<LegacyPropertyRevLEDGear>();
            m_RevLedPropGearForward.Add(PrivateGearDefaultSetting());
            m_RevLedPropGearBackward = new List<LegacyPropertyRevLEDGear>();
        }

        /// <summary>
        /// Reset to Telemtry list
        /// </summary>
        public void TelemtryListDefault()
        {
            // Switches to raw mode, enables the pit lane and pit limiter, and installs the wheel
            // presets for all three strips. Gear lists, the RPM range and the flash flag keep
            // their current values.
            IsInRawMode = true;

            IsPitLaneEnabled = true;
            IsPitLimiterEnabled = true;

            PitLaneColorStrip = WheelIsInPitRevLedDefault();

            PitLimiterColor = WheelIsPitLimiterOnDefault();

            m_RevLedFlashColorList = WheelRevLedFlashSetting();

        }

        public bool IsPitLaneEnabled
        {
            get
            {
                return m_IsPitLaneEnabled;
            }
            set
            {
                m_IsPitLaneEnabled = value;
            }
        }

        public bool IsPitLimiterEnabled
        {
            get
            {
                return m_IsPitLimiterEnabled;
            }
            set
            {
                m_IsPitLimiterEnabled = value;
            }
        }

        public bool IsRevLedFlashEnabled
        {
            get
            {
                return m_IsRevLedFlashEnabled;
            }
            set
            {
                m_IsRevLedFlashEnabled = value;
            }
        }

        public LegacyPropertyRevLEDColorStrip PitLaneColorStrip
        {
            get
            {
                return m_PitLaneColorList;
            }
            set
            {
                m_PitLaneColorList = value;
            }
        }

        public LegacyPropertyRevLEDColorStrip PitLimiterColor
        {
            get
            {
                return m_PitLimiterColorList;
            }
            set
            {
                m_PitLimiterColorList = value;
            }
        }

        public LegacyPropertyRevLEDColorStrip RevLedFlashColor
        {
            get
            {
                return m_RevLedFlashColorList;
            }
            set
            {
                m_RevLedFlashColorList = value;
            }
        }

        /// <summary>
        /// Appends the default gear object itself, so later edits made through DefaultGearProperty
        /// and through that forward entry affect the same object. The result is always true.
        /// </summary>
        public bool InitializePerGearProperty()
        {
            m_RevLedPropGearForward.Add(m_RevLedPropGearDefault);
            return true;
        }

        /// <summary>
        /// The default flag takes priority over Gear. Otherwise 0 and up index the forward list,
        /// and negative values map as -1 to backward index 0. An out-of-range gear, such as Gear 3
        /// when there are two forward entries, is logged and returns null.
        /// </summary>
        public LegacyPropertyRevLEDGear RevLedGearPropertyGet(int Gear, bool DefaultGear = false)
        {
            if (DefaultGear)
            {
                return m_RevLedPropGearDefault;
            }
            if (Gear >= 0)
            {
                if (Gear < m_RevLedPropGearForward.Count)
                {
                    return m_RevLedPropGearForward[Gear];
                }
            }
            else if (Gear < 0)
            {
                int lBackwardGear = -Gear - 1;
                if (lBackwardGear < m_RevLedPropGearBackward.Count())
                {
                    return m_RevLedPropGearBackward[lBackwardGear];
                }
            }

            //Should not be here
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Wrong Gear in PCBehaviorPropRevLed::RevLedSinglePropertyGet\n");
            return null;

        }

        /// <summary>
        /// Replaces an entry when its index is below Count, or appends one when the index equals
        /// Count. For example, with three forward entries Gear 3 appends and Gear 5 logs and
        /// returns false. Backward gears follow the same rule after -1 maps to index 0. Each append
        /// is followed by a trim, so a tenth forward gear is added, then removed, and the call
        /// still returns true.
        /// </summary>
        public bool RevLedSinglePropertySet(LegacyPropertyRevLEDGear NewProperty, int Gear, bool Default = false)
        {
            if (Default)
            {
                m_RevLedPropGearDefault = NewProperty;
                return true;
            }
            if (Gear == 0)
            {
                int lGear = Gear;
                if (lGear < m_RevLedPropGearForward.Count)
                {
                    m_RevLedPropGearForward[lGear] = NewProperty;
                    return true;
                }
                else if (lGear == m_RevLedPropGearForward.Count || lGear > m_RevLedPropGearForward.Count)
                {
                    m_RevLedPropGearForward.Add(NewProperty);
                    PrivateSetGears2Limit();
                    return true;
                }
            }
            else if (Gear > 0)
            {
                int lGear = Gear;
                if (lGear < m_RevLedPropGearForward.Count)
                {
                    m_RevLedPropGearForward[lGear] = NewProperty;
                    return true;
                }
                else if (lGear == m_RevLedPropGearForward.Count)
                {
                    m_RevLedPropGearForward.Add(NewProperty);
                    PrivateSetGears2Limit();
                    return true;
                }
            }
            else
            {
                int lBackwardGear = -Gear - 1;
                if (lBackwardGear < m_RevLedPropGearBackward.Count())
                {
                    m_RevLedPropGearBackward[lBackwardGear] = NewProperty;
                    return true;
                }
                else if (lBackwardGear == m_RevLedPropGearBackward.Count)
                {
                    m_RevLedPropGearBackward.Add(NewProperty);
                    PrivateSetGears2Limit();
                    return true;
                }
            }

            //Should not be here
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Wrong Gear in PCBehaviorPropRevLed::RevLedSinglePropertySet\n");
            return false;

        }

        /// <summary>
        /// Removes the last forward entry; on an empty list it logs and returns false without
        /// changing anything.
        /// </summary>
        public bool GearForwardDelete()
        {
            if (m_RevLedPropGearForward.Count == 0)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Wrong Gear in PCBehaviorPropRevLed::GearDelete(\n");
                return false;
            }
            m_RevLedPropGearForward.RemoveAt(m_RevLedPropGearForward.Count - 1);
            return true;
        }

        /// <summary>
        /// Same as GearForwardDelete, but acts on the backward list.
        /// </summary>
        public bool GearDeleteBackward()
        {
            if (m_RevLedPropGearBackward.Count == 0)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Wrong Gear in PCBehaviorPropRevLed::GearDelete(\n");
                return false;
            }
            m_RevLedPropGearBackward.RemoveAt(m_RevLedPropGearBackward.Count - 1);
            return true;
        }

        /// <summary>
        /// Removing an entry shifts later entries down, so gear numbers above the removed one now
        /// address different settings. For example, deleting gear 1 out of four makes the old gear
        /// 2 become gear 1.
        /// </summary>
        public bool GearDelete(int Gear)
        {
            if (Gear >= 0)
            {
                if (m_RevLedPropGearForward.Count <= Gear)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Wrong Gear in PCBehaviorPropRevLed::GearDelete(" + Gear.ToString() + "\n");
                    return false;
                }
                m_RevLedPropGearForward.RemoveAt(Gear);
            }
            else
            {
                int lBackwardGear = -Gear - 1;
                if (m_RevLedPropGearBackward.Count <= lBackwardGear)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Wrong Gear in PCBehaviorPropRevLed::GearDelete(" + Gear.ToString() + "\n");
                    return false;
                }
                m_RevLedPropGearBackward.RemoveAt(lBackwardGear);
            }
            return true;
        }

        public int ForwardGearsCountGet()
        {
            return m_RevLedPropGearForward.Count();
        }
        public int BackwardGearsCountGet()
        {
            return m_RevLedPropGearBackward.Count();
        }

        /// <summary>
        /// Setting this replaces only the field's reference. A forward entry added earlier by
        /// InitializePerGearProperty still refers to the previous object.
        /// </summary>
        public LegacyPropertyRevLEDGear DefaultGearProperty
        {
            get
            {
                return m_RevLedPropGearDefault;
            }

            set
            {
                m_RevLedPropGearDefault = value;
            }
        }

    }

}
