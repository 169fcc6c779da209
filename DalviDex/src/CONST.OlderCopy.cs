/*
 * Groups the display strings and numeric codes that describe a racing wheel setup. These cover
 * pedal names, pedal type keys, series labels, and wheel base, pedal, shifter, handbrake and rim
 * names, plus enums for base type, steering wheel type, steering wheel variant and overall wheel
 * type. Everything is a compile-time constant, so the nested classes hold no state and are read
 * only through their const fields and enum members. Several string sets share values such as
 * "Unknown", "Uninitialized" and "Not Available", so a string alone cannot show which set it came
 * from. Each enum numbers its members on its own, so the same integer means different devices in
 * different enums.
 */
namespace DalviDex
{
    /// <summary>
    /// Because these strings are const, their values are copied into each assembly that reads them
    /// at compile time, so a changed value only reaches callers in other assemblies once those are
    /// rebuilt.
    /// </summary>
    public static class CONST
    {
        // FS_PEDALS
        public class PEDALSNAME
        {
            public const string CLUBSPORTV1 = "Pedals V1";
            public const string CLUBSPORTV2 = "Pedals V2";
            public const string CLUBSPORTV3 = "Pedals V3";
            public const string PODIUMPEDAL = "Pedals";
            public const string CSLELITE = "Pedals LC";
            public const string CSLLCK = "Pedals LCK (Load Cell Kit)";
            /// <summary>
            /// Same text as CLUBSPORTV2, so a lookup from the string "Pedals V2" back to a constant
            /// cannot tell these two apart.
            /// </summary>
            public const string CSLELITEV2 = "Pedals V2";
            /// <summary>
            /// UNINITIALIZED and UNKNOWN carry the same text as the matching members of PEDALTYPE
            /// and PEDALSERIES, so a string equal to "Unknown" matches a member in all three
            /// classes.
            /// </summary>
            public const string UNINITIALIZED = "Uninitialized";
            public const string UNKNOWN = "Unknown";
            public const string ANALOG = "Analog";
        }
        // FS_PEDAL_TYPE
        public class PEDALTYPE
        {
            /// <summary>
            /// Keys follow the pattern "FS_PEDALSTYPE_" plus a model code, so PEDALTYPECSPV3 is
            /// that prefix followed by "CSPV3". The two fallback members below use plain words
            /// instead, so a test for the prefix returns false for them.
            /// </summary>
            public const string PEDALTYPEANALOG = "FS_PEDALSTYPE_ANALOG";
            public const string PEDALTYPECSPV3 = "FS_PEDALSTYPE_CSPV3";
            public const string PEDALTYPEPDP = "FS_PEDALSTYPE_PDP";
            public const string PEDALTYPECSLEP = "FS_PEDALSTYPE_CSLEP";
            public const string PEDALTYPECSLEPLC = "FS_PEDALSTYPE_CSLEPLC";
            public const string PEDALTYPECSLPLCK = "FS_PEDALSTYPE_CSLPLCK";
            public const string PEDALTYPECSLEPV2 = "FS_PEDALSTYPE_CSLEPV2";
            public const string PEDALTYPEUNKNOWN = "Unknown";
            public const string PEDALTYPEUNINITIALIZED = "Uninitialized";
        }
        // FS_PEDAL_SERIES
        public class PEDALSERIES
        {
            /// <summary>
            /// The first five values equal DEVICESERIES one for one, so SERIESCSLELITE is "CSL
            /// Elite" in both. Only this class adds the Unknown and Uninitialized fallbacks.
            /// </summary>
            public const string SERIESCSL = "CSL";
            public const string SERIESCLUBSPORT = "ClubSport";
            public const string SERIESPODIUM = "Podium";
            public const string SERIESCSLELITE = "CSL Elite";
            public const string SERIESGT = "GT";
            public const string SERIESUNKNOWN = "Unknown";
            public const string SERIESUNINITIALIZED = "Uninitialized";
        }
        // FS_WHEEL_BASE_TYPE
        public enum ENUM_FS_WHEELBASE_TYPE
        {
            /// <summary>
            /// Members carry explicit values from 1 to 14 with none at 0. A default of this type,
            /// an unset field or a cast from 0 therefore gives a value that matches no name, and
            /// Enum.IsDefined returns false for it.
            /// </summary>
            FS_WHEEL_BASETYPE_CSWV2 = 1,     // CSW V1 or V2
            FS_WHEEL_BASETYPE_CSWV25 = 2,    // CSW V2.5
            FS_WHEEL_BASETYPE_CSLE_1_0 = 3,  // CSL Elite different versions
            FS_WHEEL_BASETYPE_CSLE_1_1 = 4,  // CSL Elite different versions
            FS_WHEEL_BASETYPE_CSLEPS4 = 5,   // CSL Elite PS4
            FS_WHEEL_BASETYPE_PDD1 = 6,
            FS_WHEEL_BASETYPE_PDD1_PS4 = 7,
            FS_WHEEL_BASETYPE_PDD2 = 8,
            /// <summary>
            /// Declared before GTDDPRO yet numbered above it (10 versus 9), so source order is not
            /// numeric order. Enum.GetValues returns values sorted by number, so GTDDPRO comes
            /// first there.
            /// </summary>
            FS_WHEEL_BASETYPE_CSLDD = 10,
            FS_WHEEL_BASETYPE_GTDDPRO = 9,
            /// <summary>
            /// CSDD is 11 here, but ENUM_FS_WHEEL_TYPE.CSDD is 19. Casting an integer from one of
            /// these enums to the other therefore does not keep the device.
            /// </summary>
            FS_WHEEL_BASETYPE_CSDD = 11,
            FS_WHEEL_BASETYPE_CSDDPLUS = 12,
            FS_WHEEL_BASETYPE_PDD25 = 13,
            FS_WHEEL_BASETYPE_PDD25PLUS = 14,
        }
        // FS_WHEEL_NAMES
        public class DEVICENAME
        {
            // Wheel Base names
            public const string WHEELBASECSLE = "CSL Elite Wheel Base";
            /// <summary>
            /// Contains the non-ASCII ™ sign, as do several rim names below. Any storage, file or
            /// protocol these strings pass through must keep Unicode text, or comparisons with
            /// these constants stop matching.
            /// </summary>
            public const string WHEELBASECSLEPS4 = "CSL Elite Wheel Base + (PS4™)";
            public const string WHEELBASECSWV1 = "ClubSport Wheel Base V1";
            public const string WHEELBASECSWV2 = "ClubSport Wheel Base V2";
            public const string WHEELBASECSWV25 = "ClubSport Wheel Base V2.5";
            public const string WHEELBASEDD10 = "Podium Wheel Base DD1";
            public const string WHEELBASEDD20 = "Podium Wheel Base DD2";
            public const string WHEELBASEPDD25 = "Podium Wheel Base DD";
            public const string WHEELBASEPDD25PLUS = "Podium Wheel Base DD+";
            public const string WHEELBASEDDCSL = "CSL DD";
            public const string WHEELBASEDDGTPRO = "GT DD PRO Wheel Base";
            /// <summary>
            /// Each COMP name is its base name with " (COMP V2.5)" appended, so "Podium Wheel Base
            /// DD1" becomes "Podium Wheel Base DD1 (COMP V2.5)". Only the six bases from DD10 to
            /// DDGTPRO have such a form; CSDD and CSDDPLUS do not.
            /// </summary>
            public const string WHEELBASEDD10COMP = "Podium Wheel Base DD1 (COMP V2.5)";
            public const string WHEELBASEDD20COMP = "Podium Wheel Base DD2 (COMP V2.5)";
            public const string WHEELBASEPDD25COMP = "Podium Wheel Base DD (COMP V2.5)";
            public const string WHEELBASEPDD25PLUSCOMP = "Podium Wheel Base DD+ (COMP V2.5)";
            public const string WHEELBASEDDCSLCOMP = "CSL DD (COMP V2.5)";
            public const string WHEELBASEDDGTPROCOMP = "GT DD PRO Wheel Base (COMP V2.5)";
            public const string WHEELBASECSDD = "ClubSport DD Wheel Base";
            public const string WHEELBASECSDDPLUS = "ClubSport DD+ Wheel Base";

            /// <summary>
            /// "Not Available" is shared by all five BLANK members in this class (base, pedal,
            /// shifter, handbrake and rim), so the text alone does not say which slot was empty.
            /// </summary>
            public const string WHEELBASEBLANK = "Not Available";

            // Wheel Pedal Names
            public const string WHEELPEDALCSPV3 = "ClubSport Pedals V3";
            /// <summary>
            /// Differs from WHEELPEDALCSPV3 only by the trailing " inverted", so a StartsWith or
            /// Contains match on the plain V3 name also hits this one.
            /// </summary>
            public const string WHEELPEDALCSPV3I = "ClubSport Pedals V3 inverted";
            public const string WHEELPEDALCSLEP = "CSL Elite Pedals";
            public const string WHEELPEDALCSLEPV2 = "CSL Elite Pedals V2";
            public const string WHEELPEDALCSLEPLCK = "CSL Elite Pedals Load Cell Kit";
            public const string WHEELPEDALCSLPLCK = "CSL Pedals Load Cell Kit";
            public const string WHEELPEDALPODIUM = "Podium Pedals";

            public const string WHEELPEDALBLANK = "Not Available";
            public const string WHEELPEDALAUTODETECT = "AUTO DETECT";

            // Wheel Shifter
            public const string WHEELSHIFTER = "ClubSport Shifter SQ";
            /// <summary>
            /// WHEELSHIFTER's text "ClubSport Shifter SQ" is a prefix of this value, so prefix
            /// matching on the plain shifter name also selects this shifter.
            /// </summary>
            public const string WHEELSHIFTERSQ = "ClubSport Shifter SQ V 1.5";
            public const string WHEELSHIFTERBLANK = "Not Available";

            // Wheel Handbrake
            public const string WHEELHANDBRAKE = "ClubSport Handbrake V1.5";
            public const string WHEELHANDBRAKEBLANK = "Not Available";

            // Wheel Rim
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
            /// "ClubSport Steering Wheel" is a prefix of nearly every ClubSport rim name below, so
            /// only an exact comparison keeps this generic entry apart from the specific rims.
            /// </summary>
            public const string WHEELRIMCSWRFORMGENERIC = "ClubSport Steering Wheel";
            public const string WHEELRIMCSWRFORM = "ClubSport Steering Wheel Formula Carbon";
            public const string WHEELRIMCSWRFORMBLACK = "ClubSport Steering Wheel Formula Black";
            public const string WHEELRIMCSWRFORMESPORTS = "ClubSport Steering Wheel F1® Esports";
            public const string WHEELRIMCSWRFORMESPORTSV2 = "ClubSport Steering Wheel F1® Esports V2";
            public const string WHEELRIMCSWRFORMV2 = "ClubSport Steering Wheel Formula V2";
            public const string WHEELRIMCSWRPORSCHE = "ClubSport Steering Wheel Porsche 918 RSR";
            public const string WHEELRIMCSSWRS = "ClubSport Steering Wheel RS";

            /// <summary>
            /// A prefix of the XBOX ONE, V2 and V2 XBOX ONE hub names, so StartsWith on this text
            /// selects four rims rather than one.
            /// </summary>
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

            public const string WHEELRIMBLANK = "Not Available";
        }
        // FS_WHEEL_SERIES
        public class DEVICESERIES
        {
            public const string SERIESCSL = "CSL";
            public const string SERIESCLUBSPORT = "ClubSport";
            public const string SERIESPODIUM = "Podium";
            public const string SERIESCSLELITE = "CSL Elite";
            public const string SERIESGT = "GT";
        }
        // FS_WHEEL_SW_TYPE
        public enum ENUM_FS_WHEEL_SWTYPE
        {
            /// <summary>
            /// Numbering is implicit from 0. UNINITIALIZED is 0 and so the default, UNKNOWN is 1,
            /// and WHEELHUB is 26. Inserting a member anywhere except just before MAX shifts every
            /// later value, which changes the meaning of numbers already stored or exchanged.
            /// </summary>
            FS_WHEEL_SWTYPE_UNINITIALIZED,
            FS_WHEEL_SWTYPE_UNKNOWN,
            FS_WHEEL_SWTYPE_CSSWBMW,
            FS_WHEEL_SWTYPE_CSSWFORM,
            FS_WHEEL_SWTYPE_CSSWPORSCHE,
            FS_WHEEL_SWTYPE_CSSWUH,
            FS_WHEEL_SWTYPE_CSSWUHX,
            FS_WHEEL_SWTYPE_CSLESWP1X,
            FS_WHEEL_SWTYPE_CSLESWP1PS4,
            FS_WHEEL_SWTYPE_CSLESWMCL,
            FS_WHEEL_SWTYPE_CSSWFORMV2,
            FS_WHEEL_SWTYPE_CSLESWMCLV2,
            FS_WHEEL_SWTYPE_PHUB,
            FS_WHEEL_SWTYPE_GTSWPRO,
            FS_WHEEL_SWTYPE_CSLSWUH,
            FS_WHEEL_SWTYPE_CSLESWWRC,
            FS_WHEEL_SWTYPE_CSSWBMWV2,
            FS_WHEEL_SWTYPE_CSSWRS,
            FS_WHEEL_SWTYPE_CSUHV2,
            FS_WHEEL_SWTYPE_CSSWF1ESV2,
            FS_WHEEL_SWTYPE_PSWBMW,
            FS_WHEEL_SWTYPE_PSWBENT,
            FS_WHEEL_SWTYPE_GTSWX,
            FS_WHEEL_SWTYPE_CSSWPVGT,
            FS_WHEEL_SWTYPE_CSSWFORMV3,
            FS_WHEEL_SWTYPE_CSLSWGT3,
            FS_WHEEL_SWTYPE_WHEELHUB,
            /// <summary>
            /// MAX is 27, equal to the count of members before it. It can size an array indexed by
            /// this enum or serve as an exclusive loop bound, and it names no wheel.
            /// </summary>
            FS_WHEEL_SWTYPE_MAX
        };
        // FS_WHEEL_SW_VARIANT
        public enum ENUM_FS_WHEEL_SW_VARIANT
        {
            /// <summary>
            /// UNDEFINED is 0 and so the default. The three CSSWFORMV3 variants are 2 to 4 and
            /// relate to FS_WHEEL_SWTYPE_CSSWFORMV3 (24) only by name; nothing in the types links
            /// them.
            /// </summary>
            FS_WHEEL_SW_VARIANT_UNDEFINED,
            FS_WHEEL_SW_VARIANT_UNKNOWN,
            FS_WHEEL_SW_VARIANT_CSSWFORMV3_ORIG,
            FS_WHEEL_SW_VARIANT_CSSWFORMV3_REDBULL,
            FS_WHEEL_SW_VARIANT_CSSWFORMV3_KOBAYASHI,
        }
        /// <summary>
        /// Numbering is implicit here as well: UNINITIALIZED is 0, PWC is 2, CSLE is 11, PDD25PLUS
        /// is 22, and MAX is 23, the count of members before it.
        /// </summary>
        public enum ENUM_FS_WHEEL_TYPE
        {
            UNINITIALIZED = 0,
            UNKNOWN,
            PWC,
            PWGT3RS,
            PWTS,
            PWGT2,
            PWGT3RSV2,
            CSRE,
            CSR,
            CSW,
            CSWV2,
            CSLE,
            CSLEPS4,
            CSWV25,
            DD10,
            DD20,
            DD10_PS4,
            DDCSL,
            DD_GT,
            CSDD,
            CSDDPLUS,
            PDD25,
            PDD25PLUS,
            MAX
        }
    }
}
