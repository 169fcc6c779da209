/*
 * Defines the library's fixed vocabulary. The static CONST class nests text constants for pedal
 * names, pedal types and series, wheel base series and device display names. Numeric enums cover
 * wheel base types, steering wheel types and variants, wheel types, directions and force tests.
 * Nothing here runs: other code compares reported names and codes with these values. The strings
 * are const, so their text is copied into each assembly that uses them at compile time, and a
 * changed value only reaches those assemblies after a rebuild.
 */
using System.Linq;

namespace DalviDex
{
    /// <summary>
    /// Global Application Constants
    /// </summary>
    public static class CONST
    {
        /// <summary>
        /// Pedal names storage values as they are reported by USB data, GUI then takes care to (re)name these entries as separate device types
        /// </summary>
        public class PEDALSNAME
        {
            /// <summary>
            /// Jalnerio ClubSport Pedals V1
            /// </summary>
            public const string CLUBSPORTV1 = "Pedals V1";
            /// <summary>
            /// Jalnerio ClubSport Pedals V2 (ignores serie and wheelbase)
            /// </summary>
            public const string CLUBSPORTV2 = "Pedals V2";
            /// <summary>
            /// Jalnerio ClubSport Pedals V3 (for CSW V2.5, works as standalone for all others too)
            /// </summary>
            public const string CLUBSPORTV3 = "Pedals V3";
            /// <summary>
            /// Jalnerio Podium Pedals V2 - ignores wheelbase but set Series accordingly
            /// </summary>
            public const string PODIUMPEDAL = "Pedals";
            /// <summary>
            /// Jalnerio CSL Elite Pedals
            /// </summary>
            public const string CSLELITE = "Pedals LC";
            /// <summary>
            /// Jalnerio CSL Elite Pedals with Load Cell Kit
            /// </summary>
            public const string CSLLCK = "Pedals LCK (Load Cell Kit)";
            /// <summary>
            /// Jalnerio CSL Elite Pedals V2
            /// </summary>
            public const string CSLELITEV2 = "Pedals V2";
            /// <summary>
            /// Not yet initialized. Use it as last option for default entry.
            /// </summary>
            public const string UNINITIALIZED = "Uninitialized";
            /// <summary>
            /// Unknown, if this happens, we have a new pedal
            /// </summary>
            public const string UNKNOWN = "Unknown";
            /// <summary>
            /// An analog third party pedal was detected
            /// </summary>
            public const string ANALOG = "Analog";
        }

        /// <summary>
        /// Pedal type storage values
        /// </summary>
        public class PEDALTYPE
        {
            /// <summary>
            /// Jalnerio linear analog pedals
            /// </summary>
            public const string PEDALTYPEANALOG = "FS_PEDALSTYPE_ANALOG";
            /// <summary>
            /// Jalnerio ClubSport Pedals V3
            /// </summary>
            public const string PEDALTYPECSPV3 = "FS_PEDALSTYPE_CSPV3";
            /// <summary>
            /// Jalnerio Podium Pedals V2
            /// </summary>
            public const string PEDALTYPEPDP = "FS_PEDALSTYPE_PDP";
            /// <summary>
            /// Jalnerio CSL Elite Pedals
            /// </summary>
            public const string PEDALTYPECSLEP = "FS_PEDALSTYPE_CSLEP";
            /// <summary>
            /// Jalnerio CSL Elite Pedals (LC - load cell)
            /// </summary>
            public const string PEDALTYPECSLEPLC = "FS_PEDALSTYPE_CSLEPLC";
            /// <summary>
            /// Jalnerio CSL Elite Pedals (LCK = load cell kit)
            /// </summary>
            public const string PEDALTYPECSLPLCK = "FS_PEDALSTYPE_CSLPLCK";
            /// <summary>
            /// Jalnerio CSL Elite Pedals V2
            /// </summary>
            public const string PEDALTYPECSLEPV2 = "FS_PEDALSTYPE_CSLEPV2";
            /// <summary>
            /// Unlike the other pedal types, this value has no FS_PEDALSTYPE_ prefix. It is the
            /// same text as PEDALSNAME.UNKNOWN and PEDALSERIES.SERIESUNKNOWN, so an ordinal string
            /// comparison cannot tell which of the three classes a stored "Unknown" came from.
            /// </summary>
            public const string PEDALTYPEUNKNOWN = "Unknown";
            /// <summary>
            /// Shares its text with PEDALSNAME.UNINITIALIZED and PEDALSERIES.SERIESUNINITIALIZED,
            /// so one equality test against "Uninitialized" matches all three.
            /// </summary>
            public const string PEDALTYPEUNINITIALIZED = "Uninitialized";
        }

        /// <summary>
        /// Pedal serie storage value to use it on devices independendyl from wheelbase
        /// </summary>
        public class PEDALSERIES
        {
            /// <summary>
            /// Jalnerio CSL (ClubSport Lite) series
            /// </summary>
            public const string SERIESCSL = "CSL";
            /// <summary>
            /// Jalnerio ClubSport series
            /// </summary>
            public const string SERIESCLUBSPORT = "ClubSport";
            /// <summary>
            /// Jalnerio Podium series
            /// </summary>
            public const string SERIESPODIUM = "Podium";
            /// <summary>
            /// Jalnerio CSL Elite series
            /// </summary>
            public const string SERIESCSLELITE = "CSL Elite";
            /// <summary>
            /// Jalnerio GT Force (legacy) series
            /// </summary>
            public const string SERIESGT = "GT";
            /// <summary>
            /// Should never happen...
            /// </summary>
            public const string SERIESUNKNOWN = "Unknown";
            /// <summary>
            /// As it says. If this happens, pedal perhaps isn't connected properly
            /// </summary>
            public const string SERIESUNINITIALIZED = "Uninitialized";
        }

        /// <summary>
        /// Wheelbase series
        /// </summary>
        public class DEVICESERIES
        {
            /// <summary>
            /// CSL (without Elite)
            /// </summary>
            public const string SERIESCSL = "CSL";
            /// <summary>
            /// ClubSport
            /// </summary>
            public const string SERIESCLUBSPORT = "ClubSport";
            /// <summary>
            /// Podium
            /// </summary>
            public const string SERIESPODIUM = "Podium";
            /// <summary>
            /// CSL Elite
            /// </summary>
            public const string SERIESCSLELITE = "CSL Elite";
            /// <summary>
            /// GT (as in GT Force)
            /// </summary>
            public const string SERIESGT = "GT";
            /// <summary>
            /// "TrackSport"
            /// </summary>
            public const string SERIESTRACKSPORT = "TrackSport";
        }

        /// <summary>
        /// Device names
        /// </summary>
        public class DEVICENAME
        {
            /// <summary>
            /// Any string compared with these names must match them exactly, including spacing,
            /// case and the trademark signs further down, because string equality is ordinal.
            /// </summary>
            public const string WHEELBASECSLE = "CSL Elite Wheel Base";
            /// <summary>
            /// The trailing symbol is a non-ASCII character, so the source file must be saved in an
            /// encoding that keeps it, or the constant's value changes.
            /// </summary>
            public const string WHEELBASECSLEPS4 = "CSL Elite Wheel Base + (PS4™)";
            public const string WHEELBASECSWV1 = "ClubSport Wheel Base V1";
            public const string WHEELBASECSWV2 = "ClubSport Wheel Base V2";
            public const string WHEELBASECSWV25 = "ClubSport Wheel Base V2.5";
            /// <summary>
            /// DD1, DD2, DD and DD+ differ only in their last characters, so a StartsWith or
            /// Contains test on "Podium Wheel Base DD" matches all four; only whole-string equality
            /// picks one.
            /// </summary>
            public const string WHEELBASEDD10 = "Podium Wheel Base DD1";
            public const string WHEELBASEDD20 = "Podium Wheel Base DD2";
            public const string WHEELBASEPDD25 = "Podium Wheel Base DD";
            public const string WHEELBASEPDD25PLUS = "Podium Wheel Base DD+";
            public const string WHEELBASEDDCSL = "CSL DD";
            public const string WHEELBASEDDGTPRO = "GT DD PRO Wheel Base";
            /// <summary>
            /// Each COMP V2.5 name is the plain name above with " (COMP V2.5)" appended. For
            /// example, WHEELBASEDD10 "Podium Wheel Base DD1" becomes "Podium Wheel Base DD1 (COMP
            /// V2.5)", so a StartsWith test on the plain name also matches its COMP form.
            /// </summary>
            public const string WHEELBASEDD10COMP = "Podium Wheel Base DD1 (COMP V2.5)";
            public const string WHEELBASEDD20COMP = "Podium Wheel Base DD2 (COMP V2.5)";
            public const string WHEELBASEPDD25COMP = "Podium Wheel Base DD (COMP V2.5)";
            public const string WHEELBASEPDD25PLUSCOMP = "Podium Wheel Base DD+ (COMP V2.5)";
            public const string WHEELBASEDDCSLCOMP = "CSL DD (COMP V2.5)";
            public const string WHEELBASEDDGTPROCOMP = "GT DD PRO Wheel Base (COMP V2.5)";
            public const string WHEELBASECSDD = "ClubSport DD Wheel Base";
            public const string WHEELBASECSDDPLUS = "ClubSport DD+ Wheel Base";
            public const string WHEELBASEMIATA = "Miata Wheel Base";
            public const string WHEELBASEMIATAPS = "Miata PS Wheel Base";
            /// <summary>
            /// Five constants in this class (the base, pedal, shifter, handbrake and rim blanks)
            /// share the text "Not Available", so looking a constant up from its text cannot tell
            /// which device kind it belongs to.
            /// </summary>
            public const string WHEELBASEBLANK = "Not Available";
            /// <summary>
            /// The inverted entry below extends this text, so StartsWith("ClubSport Pedals V3") is
            /// true for both.
            /// </summary>
            public const string WHEELPEDALCSPV3 = "ClubSport Pedals V3";
            public const string WHEELPEDALCSPV3I = "ClubSport Pedals V3 inverted";
            public const string WHEELPEDALCSLEP = "CSL Elite Pedals";
            public const string WHEELPEDALCSLEPV2 = "CSL Elite Pedals V2";
            /// <summary>
            /// Differs from the next name only by the word "Elite", and both end in "Load Cell
            /// Kit", so an EndsWith test matches either.
            /// </summary>
            public const string WHEELPEDALCSLEPLCK = "CSL Elite Pedals Load Cell Kit";
            public const string WHEELPEDALCSLPLCK = "CSL Pedals Load Cell Kit";
            public const string WHEELPEDALPODIUM = "Podium Pedals";
            public const string WHEELPEDALBLANK = "Not Available";
            /// <summary>
            /// The only all-capital value in the class, so a case-sensitive comparison with "Auto
            /// Detect" does not match it.
            /// </summary>
            public const string WHEELPEDALAUTODETECT = "AUTO DETECT";
            /// <summary>
            /// The next shifter name extends this one, so StartsWith("ClubSport Shifter SQ")
            /// matches both.
            /// </summary>
            public const string WHEELSHIFTER = "ClubSport Shifter SQ";
            public const string WHEELSHIFTERSQ = "ClubSport Shifter SQ V 1.5";
            public const string WHEELSHIFTERBLANK = "Not Available";
            public const string WHEELHANDBRAKE = "ClubSport Handbrake V1.5";
            public const string WHEELHANDBRAKEBLANK = "Not Available";
            /// <summary>
            /// Steering wheel names run from here to the end of the class, and several are prefixes
            /// of others. "CSL Steering Wheel P1" starts both WHEELRIMCSLRP1V2 and
            /// WHEELRIMCSLRP1V2BLACKFRIDAY, and "CSL Steering Wheel P1 V2" starts the latter, so
            /// only whole-string equality separates them.
            /// </summary>
            public const string WHEELRIMCSLRP1GENERIC = "CSL Steering Wheel P1";
            public const string WHEELRIMCSLRP1PS4 = "CSL Elite Steering Wheel P1 for PlayStation 4";
            public const string WHEELRIMCSLRP1V2 = "CSL Steering Wheel P1 V2";
            public const string WHEELRIMCSLRP1BMW = "CSL Steering Wheel BMW";
            public const string WHEELRIMCSLRP1V2BLACKFRIDAY = "CSL Steering Wheel P1 V2 B. F. Edition";
            public const string WHEELRIMCSLRP1X = "CSL Elite Steering Wheel P1 for XBOX ONE";
            public const string WHEELRIMCSLRP1XORIGINAL = "CSL Steering Wheel P1 for XBOX ONE";
            public const string WHEELRIMCSWRBMW = "ClubSport Steering Wheel BMW M3 GT2";
            public const string WHEELRIMCSWRBMWV2 = "ClubSport Steering Wheel BMW M3 GT2 V2";
            /// <summary>
            /// "ClubSport Steering Wheel" is a prefix of almost every ClubSport rim name here. When
            /// prefix tests are tried in turn, it must come after the longer names or it captures
            /// them all.
            /// </summary>
            public const string WHEELRIMCSWRFORMGENERIC = "ClubSport Steering Wheel";
            public const string WHEELRIMCSWRFORM = "ClubSport Steering Wheel Formula Carbon";
            public const string WHEELRIMCSWRFORMBLACK = "ClubSport Steering Wheel Formula Black";
            /// <summary>
            /// Names containing ® or ™ are not equal to text that lacks those symbols or spells
            /// them out in letters.
            /// </summary>
            public const string WHEELRIMCSWRFORMESPORTS = "ClubSport Steering Wheel F1® Esports";
            public const string WHEELRIMCSWRFORMESPORTSV2 = "ClubSport Steering Wheel F1® Esports V2";
            public const string WHEELRIMCSWRFORMV2 = "ClubSport Steering Wheel Formula V2";
            public const string WHEELRIMCSWRPORSCHE = "ClubSport Steering Wheel Porsche 918 RSR";
            public const string WHEELRIMCSSWRS = "ClubSport Steering Wheel RS";
            public const string WHEELRIMCSUH = "ClubSport Steering Wheel Universal Hub";
            public const string WHEELRIMCSUHX = "ClubSport Steering Wheel Universal Hub for XBOX ONE";
            public const string WHEELRIMCSLRMCLV1_0 = "CSL Elite Steering Wheel McLaren GT3 V1.0";
            public const string WHEELRIMCSLRMCLV2 = "CSL Elite Steering Wheel McLaren GT3 V2";
            public const string WHEELRIMCSLRWRC = "CSL Elite Steering Wheel WRC";
            public const string WHEELRIMCSLUHUB = "CSL Universal Hub";
            public const string WHEELRIMCSLUHUBV2 = "CSL Universal Hub V2";
            public const string WHEELRIMCSUHUBV2 = "ClubSport Steering Wheel Universal Hub V2";
            public const string WHEELRIMCSUHUBV2X = "ClubSport Steering Wheel Universal Hub V2 for XBOX ONE";
            public const string WHEELRIMCSWRFORMV25 = "ClubSport Steering Wheel Formula V2.5";
            public const string WHEELRIMCSWRFORMV25X = "ClubSport Steering Wheel Formula V2.5 X";
            public const string WHEELRIMCSWRFORMV25PS5 = "ClubSport Steering Wheel F1® PS5™";
            public const string WHEELRIMCSWRFORMV2PS4 = "ClubSport Steering Wheel F1® PS4™";
            public const string WHEELRIMCSWRFORMV2F12018 = "ClubSport Steering Wheel F1® 2018™";
            public const string WHEELRIMCSWRFORMV2F12019 = "ClubSport Steering Wheel F1® 2019™";
            public const string WHEELRIMCSWRFORMV2LE2020 = "ClubSport Steering Wheel F1® 2020™";
            public const string WHEELRIMCSWRFORMV2LE2021 = "ClubSport Steering Wheel F1® 2021™";
            public const string WHEELRIMCSWRFORMV2LE2023 = "ClubSport Steering Wheel F1® 2023™";
            public const string WHEELRIMCSWRFORMV2LE2024 = "ClubSport Steering Wheel Formula Red Bull™ 2024";
            public const string WHEELRIMPHUB = "Podium Hub";
            public const string WHEELRIMPBME = "Podium Button Module Endurance";
            public const string WHEELRIMPBMR = "Podium Button Module Rally";
            public const string WHEELRIMPBMWM4GT3 = "Podium Steering Wheel BMW M4 GT3";
            public const string WHEELRIMBENTLEY = "Podium Steering Wheel Bentley GT3";
            public const string WHEELRIMGTDDPRO = "GT DD PRO Steering Wheel";
            public const string WHEELRIMGTSWX = "GT Steering Wheel Extreme";
            public const string WHEELRIMCSSWPVGT = "CSL Elite Steering Wheel Porsche Vision GT";
            public const string WHEELRIMCSLSWGT3 = "CSL Steering Wheel GT3";
            public const string WHEELRIMWHEELHUB = "Wheel Hub";
            public const string WHEELRIMCSSWFORMV3 = "ClubSport Steering Wheel Formula V3";
            public const string WHEELRIMARCEE = "Arcee";
            public const string WHEELRIMBLANK = "Not Available";
        }


        /// <summary>
        /// new enums scrapping values as reported by comms
        /// </summary>
        public enum ENUM_FS_WHEELBASE_TYPE
        {
            /// <summary>
            /// Codes start at 1, so the default value 0 has no name: a zeroed field prints as "0",
            /// and Enum.IsDefined returns false for it.
            /// </summary>
            FS_WHEEL_BASETYPE_CSWV2 = 1,
            FS_WHEEL_BASETYPE_CSWV25 = 2,
            FS_WHEEL_BASETYPE_CSLE_1_0 = 3,
            FS_WHEEL_BASETYPE_CSLE_1_1 = 4,
            FS_WHEEL_BASETYPE_CSLEPS4 = 5,
            FS_WHEEL_BASETYPE_PDD1 = 6,
            FS_WHEEL_BASETYPE_PDD1_PS4 = 7,
            FS_WHEEL_BASETYPE_PDD2 = 8,
            /// <summary>
            /// CSLDD is 10 while GTDDPRO, declared after it, is 9. Enum.GetValues therefore lists
            /// GTDDPRO first, and a new member needs its explicit number checked rather than the
            /// next number in line.
            /// </summary>
            FS_WHEEL_BASETYPE_CSLDD = 10,
            FS_WHEEL_BASETYPE_GTDDPRO = 9,
            FS_WHEEL_BASETYPE_CSDD = 11,
            FS_WHEEL_BASETYPE_CSDDPLUS = 12,
            FS_WHEEL_BASETYPE_PDD25 = 13,
            FS_WHEEL_BASETYPE_PDD25PLUS = 14,
            FS_WHEEL_BASETYPE_MIATA = 15,
            /// <summary>
            /// 16 is the highest code. There is no MAX member to bound loops or arrays, so the
            /// upper limit has to be taken from this value or from Enum.GetValues.
            /// </summary>
            FS_WHEEL_BASETYPE_MIATAPS = 16
        }


        /// <summary>
        /// As named in FS_WHEEL_RIMID header in JSON
        /// </summary>
        public enum ENUM_FS_WHEEL_SWTYPE
        {
            /// <summary>
            /// UNINITIALIZED is 0, the default value, so a new field or a zeroed byte reads as
            /// uninitialized rather than as a wheel type.
            /// </summary>
            FS_WHEEL_SWTYPE_UNINITIALIZED = 0x00,
            FS_WHEEL_SWTYPE_UNKNOWN = 0x01,
            FS_WHEEL_SWTYPE_CSSWBMW = 0x02,
            FS_WHEEL_SWTYPE_CSSWFORM = 0x03,
            FS_WHEEL_SWTYPE_CSSWPORSCHE = 0x04,
            FS_WHEEL_SWTYPE_CSSWUH = 0x05,
            FS_WHEEL_SWTYPE_CSSWUHX = 0x06,
            FS_WHEEL_SWTYPE_CSLESWP1X = 0x07,
            FS_WHEEL_SWTYPE_CSLESWP1PS4 = 0x08,
            FS_WHEEL_SWTYPE_CSLESWMCL = 0x09,
            FS_WHEEL_SWTYPE_CSSWFORMV2 = 0x0A,
            FS_WHEEL_SWTYPE_CSLESWMCLV2 = 0x0B,
            FS_WHEEL_SWTYPE_PHUB = 0x0C,
            FS_WHEEL_SWTYPE_GTSWPRO = 0x0D,
            FS_WHEEL_SWTYPE_CSLSWUH = 0x0E,
            FS_WHEEL_SWTYPE_CSLESWWRC = 0x0F,
            FS_WHEEL_SWTYPE_CSSWBMWV2 = 0x10,
            FS_WHEEL_SWTYPE_CSSWRS = 0x11,
            FS_WHEEL_SWTYPE_CSUHV2 = 0x12,
            FS_WHEEL_SWTYPE_CSSWF1ESV2 = 0x13,
            FS_WHEEL_SWTYPE_PSWBMW = 0x14,
            FS_WHEEL_SWTYPE_PSWBENT = 0x15,
            FS_WHEEL_SWTYPE_GTSWX = 0x16,
            FS_WHEEL_SWTYPE_CSSWPVGT = 0x17,
            FS_WHEEL_SWTYPE_CSSWFORMV3 = 0x18,
            FS_WHEEL_SWTYPE_CSLSWGT3 = 0x19,
            FS_WHEEL_SWTYPE_WHEELHUB = 0x1A,
            FS_WHEEL_SWTYPE_ARCEE = 0x1B,
            /// <summary>
            /// Codes 0x00 to 0x1B are used without gaps, so MAX, 0x1C (28), is one past the last
            /// and can size an array indexed by code. A new type goes before MAX, with MAX raised
            /// by one, and every value still fits in a byte.
            /// </summary>
            FS_WHEEL_SWTYPE_MAX = 0x1C
        }

        public enum ENUM_FS_WHEEL_SW_VARIANT
        {
            /// <summary>
            /// Codes 0 to 4 are written with eight hex digits but are ordinary int values.
            /// UNDEFINED at 0 is the default, and unlike the neighbouring enums there is no MAX
            /// member.
            /// </summary>
            FS_WHEEL_SW_VARIANT_UNDEFINED = 0x00000000,
            FS_WHEEL_SW_VARIANT_UNKNOWN = 0x00000001,
            /// <summary>
            /// This member and the two after it carry the CSSWFORMV3 name that ENUM_FS_WHEEL_SWTYPE
            /// gives code 0x18.
            /// </summary>
            FS_WHEEL_SW_VARIANT_CSSWFORMV3_ORIG = 0x00000002,
            FS_WHEEL_SW_VARIANT_CSSWFORMV3_REDBULL = 0x00000003,
            FS_WHEEL_SW_VARIANT_CSSWFORMV3_KOBAYASHI = 0x00000004,
        }

        /// <summary>
        /// As named in FWSwitch.csv
        /// </summary>
        public enum ENUM_FS_WHEEL_TYPE
        {
            /// <summary>
            /// These codes differ from ENUM_FS_WHEELBASE_TYPE, so casting one enum to the other by
            /// number gives the wrong member. For example, FS_WHEEL_BASETYPE_CSWV2 is 1, and
            /// (ENUM_FS_WHEEL_TYPE)1 is UNKNOWN, not CSWV2 at 10; convert by explicit mapping
            /// instead.
            /// </summary>
            UNINITIALIZED = 0,
            UNKNOWN = 1,
            PWC = 2,
            PWGT3RS = 3,
            PWTS = 4,
            PWGT2 = 5,
            PWGT3RSV2 = 6,
            CSRE = 7,
            CSR = 8,
            CSW = 9,
            CSWV2 = 10,
            CSLE = 11,
            CSLEPS4 = 12,
            /// <summary>
            /// CSWV25 is 13 while CSWV2 is 10, with CSLE and CSLEPS4 between them, so a range test
            /// such as value &gt;= CSWV2 &amp;&amp; value &lt;= CSWV25 also includes those two.
            /// </summary>
            CSWV25 = 13,
            DD10 = 14,
            DD20 = 15,
            DD10_PS4 = 16,
            DDCSL = 17,           //CSL DD
            DD_GT = 18,
            CSDD = 19,            //ClubSport DD
            CSDDPLUS = 20,        //ClubSport DD+
            PDD25 = 21,           //Podium DD
            PDD25PLUS = 22,       //Podium DD+
            MIATA = 23,
            MIATAPS = 24,
            /// <summary>
            /// Codes 0 to 24 are all used, so MAX, at 25, equals the number of members before it
            /// and can bound loops or size arrays.
            /// </summary>
            MAX = 25,
        }


    }

    /// <summary>
    /// NONE is -1, so the default value 0 is NORTH, not NONE. A field that is never set reads as a
    /// real direction, and "no direction" must be assigned explicitly.
    /// </summary>
    public enum ENUM_DIRECTION
    {
        NONE = -1,
        /// <summary>
        /// By name, 0 to 7 step clockwise through the eight compass points starting at NORTH, and 8
        /// to 11 add four further in-between names.
        /// </summary>
        NORTH = 0,
        NORTH_EAST = 1,
        EAST = 2,
        SOUTH_EAST = 3,
        SOUTH = 4,
        SOUTH_WEST = 5,
        WEST = 6,
        NORTH_WEST = 7,
        NORTH_EAST_EAST = 8,
        SOUTH_EAST_EAST = 9,
        SOUTH_WEST_WEST = 10,
        NORTH_WEST_WEST = 11,
        /// <summary>
        /// MAX is 12, the count of members 0 to 11. NONE lies outside that range, so an array
        /// indexed by direction needs a check for -1 before use.
        /// </summary>
        MAX = 12,
    }

    /// <summary>
    /// The members have no explicit numbers, so they take 0 to 3 in declaration order. Reordering
    /// or inserting one changes the number of every later member and of any value stored or cast as
    /// an int.
    /// </summary>
    public enum FullForceTestEnum
    {
        EngineVibration,
        RoadTexture,
        ShifterCLunks,
        BreakingVibrations
    }
    /// <summary>
    /// OnlyForce is 0, the default, and WithDampers is 1.
    /// </summary>
    public enum ForceFeedbackTestEnum
    {
        OnlyForce,
        WithDampers
    }
}
