/*
 * Lists the display names of wheel bases, pedals, shifters, handbrakes and steering wheels as
 * string constants, grouped by device kind through their name prefixes. Because they are const,
 * the values are copied into any assembly compiled against them, so a changed name only reaches
 * those callers after they are rebuilt.
 */
namespace LogHelper
{
    public class DEVICENAME
    {
        /// <summary>
        /// This name is a prefix of WHEELBASECSLEPS4, so a StartsWith or Contains test against it
        /// also matches the PS4 base; only exact equality keeps the two apart.
        /// </summary>
        public const string WHEELBASECSLE = "CSL Elite Wheel Base";
        public const string WHEELBASECSLEPS4 = "CSL Elite Wheel Base + (PS4™)";
        public const string WHEELBASECSWV1 = "ClubSport Wheel Base V1";
        public const string WHEELBASECSWV2 = "ClubSport Wheel Base V2";
        public const string WHEELBASECSWV25 = "ClubSport Wheel Base V2.5";
        /// <summary>
        /// This name is a prefix of WHEELBASEDD10COMP, and the DD2 name is likewise a prefix of
        /// WHEELBASEDD20COMP, so the COMP variants also pass a prefix test on the plain names.
        /// </summary>
        public const string WHEELBASEDD10 = "Podium Wheel Base DD1";
        public const string WHEELBASEDD20 = "Podium Wheel Base DD2";
        /// <summary>
        /// CSL DD is the shortest base name and a prefix of WHEELBASEDDCSLCOMP.
        /// </summary>
        public const string WHEELBASEDDCSL = "CSL DD";
        public const string WHEELBASEDDGTPRO = "GT DD PRO Wheel Base"; // V2.5
        public const string WHEELBASEDD10COMP = "Podium Wheel Base DD1 (COMP V2.5)";
        public const string WHEELBASEDD20COMP = "Podium Wheel Base DD2 (COMP V2.5)";
        public const string WHEELBASEDDCSLCOMP = "CSL DD (COMP V2.5)";
        public const string WHEELBASEDDGTPROCOMP = "GT DD PRO Wheel Base (COMP V2.5)"; // V2.5
        public const string WHEELBASECSDD = "ClubSport DD Wheel Base";
        public const string WHEELBASECSDDPLUS = "ClubSport DD+ Wheel Base";
        /// <summary>
        /// Every blank entry for bases, pedals, shifters, handbrakes and rims holds the same text,
        /// so a value equal to it does not show which kind of device it stood for.
        /// </summary>
        public const string WHEELBASEBLANK = "Not Available"; // Empty or unknown base
        /// <summary>
        /// This name is a prefix of WHEELPEDALCSPV3I; the inverted pedal differs only by its
        /// suffix.
        /// </summary>
        public const string WHEELPEDALCSPV3 = "ClubSport Pedals V3";
        public const string WHEELPEDALCSPV3I = "ClubSport Pedals V3 inverted";
        /// <summary>
        /// This name is a prefix of both WHEELPEDALCSLEPV2 and WHEELPEDALCSLEPLCK.
        /// </summary>
        public const string WHEELPEDALCSLEP = "CSL Elite Pedals";
        public const string WHEELPEDALCSLEPV2 = "CSL Elite Pedals V2";
        public const string WHEELPEDALCSLEPLCK = "CSL Elite Pedals Load Cell Kit";
        public const string WHEELPEDALCSLPLCK = "CSL Pedals Load Cell Kit"; // V2.5
        public const string WHEELPEDALBLANK = "Not Available"; // Empty or unknown pedal
        /// <summary>
        /// Unlike the other entries this one is upper case, so a case-sensitive comparison with a
        /// mixed-case spelling will not match it.
        /// </summary>
        public const string WHEELPEDALAUTODETECT = "AUTO DETECT";
        /// <summary>
        /// This name is a prefix of WHEELSHIFTERSQ, whose value only adds the V 1.5 suffix.
        /// </summary>
        public const string WHEELSHIFTER = "ClubSport Shifter SQ";
        public const string WHEELSHIFTERSQ = "ClubSport Shifter SQ V 1.5";
        public const string WHEELSHIFTERBLANK = "Not Available";
        public const string WHEELHANDBRAKE = "ClubSport Handbrake V1.5";
        public const string WHEELHANDBRAKEBLANK = "Not Available";

        /// <summary>
        /// This name is a prefix of WHEELRIMCSLRP1V2, which is in turn a prefix of
        /// WHEELRIMCSLRP1V2BLACKFRIDAY.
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
        /// This generic name is a prefix of every other ClubSport Steering Wheel entry, so a
        /// StartsWith test on it matches all of them.
        /// </summary>
        public const string WHEELRIMCSWRFORMGENERIC = "ClubSport Steering Wheel";
        public const string WHEELRIMCSWRFORM = "ClubSport Steering Wheel Formula Carbon";
        public const string WHEELRIMCSWRFORMBLACK = "ClubSport Steering Wheel Formula Black";
        /// <summary>
        /// The registered and trademark signs in this and the other F1 and PS4 names are part of
        /// the exact value, so matching text must carry the same characters and the file's encoding
        /// must keep them intact.
        /// </summary>
        public const string WHEELRIMCSWRFORMESPORTS = "ClubSport Steering Wheel F1® Esports";
        public const string WHEELRIMCSWRFORMESPORTSV2 = "ClubSport Steering Wheel F1® Esports V2";
        public const string WHEELRIMCSWRFORMV2 = "ClubSport Steering Wheel Formula V2";
        public const string WHEELRIMCSWRPORSCHE = "ClubSport Steering Wheel Porsche 918 RSR";
        public const string WHEELRIMCSSWRS = "ClubSport Steering Wheel RS";
        /// <summary>
        /// This name is a prefix of WHEELRIMCSUHX and WHEELRIMCSUHUBV2, and through the latter also
        /// of WHEELRIMCSUHUBV2X.
        /// </summary>
        public const string WHEELRIMCSUH = "ClubSport Steering Wheel Universal Hub";
        public const string WHEELRIMCSUHX = "ClubSport Steering Wheel Universal Hub for XBOX ONE";
        public const string WHEELRIMCSLRMCLV1_0 = "CSL Elite Steering Wheel McLaren GT3 V1.0";
        public const string WHEELRIMCSLRMCLV2 = "CSL Elite Steering Wheel McLaren GT3 V2";
        public const string WHEELRIMCSLRWRC = "CSL Elite Steering Wheel WRC";
        /// <summary>
        /// This name is a prefix of WHEELRIMCSLUHUBV2.
        /// </summary>
        public const string WHEELRIMCSLUHUB = "CSL Universal Hub";
        public const string WHEELRIMCSLUHUBV2 = "CSL Universal Hub V2";
        public const string WHEELRIMCSUHUBV2 = "ClubSport Steering Wheel Universal Hub V2";
        public const string WHEELRIMCSUHUBV2X = "ClubSport Steering Wheel Universal Hub V2 for XBOX ONE";
        public const string WHEELRIMCSWRFORMV25 = "ClubSport Steering Wheel Formula V2.5";
        public const string WHEELRIMCSWRFORMV25X = "ClubSport Steering Wheel Formula V2.5 X";
        public const string WHEELRIMCSWRFORMV2PS4 = "ClubSport Steering Wheel F1® PS4™";
        public const string WHEELRIMCSWRFORMV2F12018 = "ClubSport Steering Wheel F1® 2018™";
        public const string WHEELRIMCSWRFORMV2F12019 = "ClubSport Steering Wheel F1® 2019™";
        public const string WHEELRIMCSWRFORMV2LE2020 = "ClubSport Steering Wheel F1® 2020™";
        public const string WHEELRIMCSWRFORMV2LE2021 = "ClubSport Steering Wheel F1® 2021™";
        public const string WHEELRIMPHUB = "Podium Hub";
        public const string WHEELRIMPBME = "Podium Button Module Endurance";
        public const string WHEELRIMPBMR = "Podium Button Module Rally";
        public const string WHEELRIMPBMWM4GT3 = "Podium Steering Wheel BMW M4 GT3";
        public const string WHEELRIMBENTLEY = "Podium Steering Wheel Bentley GT3";
        public const string WHEELRIMGTDDPRO = "GT DD PRO Steering Wheel"; // V2.5
        public const string WHEELRIMGTSWX = "GT Steering Wheel Extreme";
        public const string WHEELRIMBLANK = "Not Available"; // Empty or unknown Rim
    }
}
