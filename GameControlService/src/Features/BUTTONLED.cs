/*
 * Stores compile-time default button LED settings as nested constant tables. Each path, such as
 * DEFAULT.PBMR.CONSTANTCOLOR.BUTTON_03, names one entry with RED, GREEN, BLUE and BRIGHTNESS
 * integers. Two top-level sets, DEFAULT and MOMO, each hold the same three groups: GTSWX, PBMR and
 * PBMW. Every group has the same shape: twelve CONSTANTCOLOR buttons, one RPM entry and three
 * TELEMETRY priority entries. Every color value in the tables lies between 0 and 15, and every
 * BRIGHTNESS is either 12 or 0. Readers pick an entry by walking the nested names, so there is no
 * shared state and no call order.
 */
namespace GameControlService.Features
{
    /// <summary>
    /// The nested structs have no instance fields and act only as name scopes. Because the members
    /// are const, C# copies their values into each referencing assembly at compile time, so a
    /// changed value reaches other assemblies only after those assemblies are rebuilt.
    /// </summary>
    public struct BUTTONLED
    {

        /// <summary>
        /// DEFAULT and MOMO mirror each other member for member, so code that picks a set by name
        /// reaches the same button or priority path in either. Adding an entry to one set without
        /// the other breaks that symmetry.
        /// </summary>
        public struct DEFAULT
        {
            /// <summary>
            /// In this group only BUTTON_01 to BUTTON_04 are lit; BUTTON_05 to BUTTON_12 are zero
            /// on every channel and at brightness 0.
            /// </summary>
            public struct GTSWX
            {
                /// <summary>
                /// Twelve entries, BUTTON_01 through BUTTON_12, each with the same four constant
                /// names, so a caller can change the button struct name and keep the member name.
                /// </summary>
                public struct CONSTANTCOLOR
                {
                    /// <summary>
                    /// All three channels sit at 15, the top value used anywhere in these tables,
                    /// giving an equal mix, which in RGB terms is white.
                    /// </summary>
                    public struct BUTTON_01
                    {
                        public const int RED = 15;
                        public const int GREEN = 15;
                        public const int BLUE = 15;
                        /// <summary>
                        /// BRIGHTNESS is separate from the channels: every lit entry in these
                        /// tables uses 12 and every dark entry uses 0.
                        /// </summary>
                        public const int BRIGHTNESS = 12;
                    }
                    /// <summary>
                    /// Same values as BUTTON_01; BUTTON_03 and BUTTON_04 repeat them too, so the
                    /// first four buttons of this group share one color.
                    /// </summary>
                    public struct BUTTON_02
                    {
                        public const int RED = 15;
                        public const int GREEN = 15;
                        public const int BLUE = 15;
                        public const int BRIGHTNESS = 12;
                    }
                    public struct BUTTON_03
                    {
                        public const int RED = 15;
                        public const int GREEN = 15;
                        public const int BLUE = 15;
                        public const int BRIGHTNESS = 12;
                    }
                    public struct BUTTON_04
                    {
                        public const int RED = 15;
                        public const int GREEN = 15;
                        public const int BLUE = 15;
                        public const int BRIGHTNESS = 12;
                    }
                    /// <summary>
                    /// Zero on every channel with brightness 0; BUTTON_06 to BUTTON_12 below repeat
                    /// this all-zero entry, leaving those buttons dark by default.
                    /// </summary>
                    public struct BUTTON_05
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                    public struct BUTTON_06
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                    public struct BUTTON_07
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                    public struct BUTTON_08
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                    public struct BUTTON_09
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                    public struct BUTTON_10
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                    public struct BUTTON_11
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                    public struct BUTTON_12
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                }
                /// <summary>
                /// RPM holds zeros on every channel and on brightness in all six groups of both
                /// sets, so it gives no lit default color.
                /// </summary>
                public struct RPM
                {
                    public const int RED = 0;
                    public const int GREEN = 0;
                    public const int BLUE = 0;
                    public const int BRIGHTNESS = 0;
                }
                /// <summary>
                /// Three priority entries, LOWPRIO, MEDPRIO and HIGHPRIO, kept as separate structs
                /// so each level can take its own color; all are zero in every group shown.
                /// </summary>
                public struct TELEMETRY
                {
                    public struct LOWPRIO
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                    public struct MEDPRIO
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                    public struct HIGHPRIO
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                }
            }

            /// <summary>
            /// Unlike GTSWX, all twelve buttons here are lit at brightness 12, and every channel is
            /// either 0 or 15. That gives single-channel or two-channel mixes, apart from
            /// BUTTON_11, which sets all three.
            /// </summary>
            public struct PBMR
            {
                public struct CONSTANTCOLOR
                {
                    /// <summary>
                    /// Green and blue at 15 with red at 0; BUTTON_02 and BUTTON_10 use the same
                    /// values, so those three buttons match.
                    /// </summary>
                    public struct BUTTON_01
                    {
                        public const int RED = 0;
                        public const int GREEN = 15;
                        public const int BLUE = 15;
                        public const int BRIGHTNESS = 12;
                    }
                    public struct BUTTON_02
                    {
                        public const int RED = 0;
                        public const int GREEN = 15;
                        public const int BLUE = 15;
                        public const int BRIGHTNESS = 12;
                    }
                    /// <summary>
                    /// Red only, at 15; BUTTON_06 and BUTTON_09 repeat it.
                    /// </summary>
                    public struct BUTTON_03
                    {
                        public const int RED = 15;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 12;
                    }
                    /// <summary>
                    /// Red and green at 15 with blue at 0; BUTTON_12 repeats it.
                    /// </summary>
                    public struct BUTTON_04
                    {
                        public const int RED = 15;
                        public const int GREEN = 15;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 12;
                    }
                    /// <summary>
                    /// Green only, at 15; BUTTON_07 repeats it.
                    /// </summary>
                    public struct BUTTON_05
                    {
                        public const int RED = 0;
                        public const int GREEN = 15;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 12;
                    }
                    public struct BUTTON_06
                    {
                        public const int RED = 15;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 12;
                    }
                    public struct BUTTON_07
                    {
                        public const int RED = 0;
                        public const int GREEN = 15;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 12;
                    }
                    /// <summary>
                    /// Red and blue at 15 with green at 0, the only such entry in this group.
                    /// </summary>
                    public struct BUTTON_08
                    {
                        public const int RED = 15;
                        public const int GREEN = 0;
                        public const int BLUE = 15;
                        public const int BRIGHTNESS = 12;
                    }
                    public struct BUTTON_09
                    {
                        public const int RED = 15;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 12;
                    }
                    public struct BUTTON_10
                    {
                        public const int RED = 0;
                        public const int GREEN = 15;
                        public const int BLUE = 15;
                        public const int BRIGHTNESS = 12;
                    }
                    /// <summary>
                    /// The single entry in this group with all three channels at 15.
                    /// </summary>
                    public struct BUTTON_11
                    {
                        public const int RED = 15;
                        public const int GREEN = 15;
                        public const int BLUE = 15;
                        public const int BRIGHTNESS = 12;
                    }
                    public struct BUTTON_12
                    {
                        public const int RED = 15;
                        public const int GREEN = 15;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 12;
                    }
                }
                /// <summary>
                /// As in GTSWX, this RPM entry and the TELEMETRY entries below are all zero.
                /// </summary>
                public struct RPM
                {
                    public const int RED = 0;
                    public const int GREEN = 0;
                    public const int BLUE = 0;
                    public const int BRIGHTNESS = 0;
                }
                public struct TELEMETRY
                {
                    public struct LOWPRIO
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                    public struct MEDPRIO
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                    public struct HIGHPRIO
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                }
            }

            /// <summary>
            /// All twelve buttons are lit at brightness 12. Besides 0 and 15, this group also uses
            /// the in-between channel values 11 and 4, so channels are not limited to fully on or
            /// off.
            /// </summary>
            public struct PBMW
            {
                public struct CONSTANTCOLOR
                {
                    /// <summary>
                    /// All channels at 15; BUTTON_08 and BUTTON_12 repeat it.
                    /// </summary>
                    public struct BUTTON_01
                    {
                        public const int RED = 15;
                        public const int GREEN = 15;
                        public const int BLUE = 15;
                        public const int BRIGHTNESS = 12;
                    }
                    /// <summary>
                    /// Red at 11 against green at 15, with blue at 0: at a ratio of 11 to 15 the
                    /// mix leans toward green. BUTTON_05 swaps the two values (15 and 11) and leans
                    /// toward red.
                    /// </summary>
                    public struct BUTTON_02
                    {
                        public const int RED = 11;
                        public const int GREEN = 15;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 12;
                    }
                    /// <summary>
                    /// Red only; BUTTON_04 and BUTTON_09 are green only and BUTTON_07 is blue only.
                    /// </summary>
                    public struct BUTTON_03
                    {
                        public const int RED = 15;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 12;
                    }
                    public struct BUTTON_04
                    {
                        public const int RED = 0;
                        public const int GREEN = 15;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 12;
                    }
                    public struct BUTTON_05
                    {
                        public const int RED = 15;
                        public const int GREEN = 11;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 12;
                    }
                    /// <summary>
                    /// Green and blue at 15 with red at 0.
                    /// </summary>
                    public struct BUTTON_06
                    {
                        public const int RED = 0;
                        public const int GREEN = 15;
                        public const int BLUE = 15;
                        public const int BRIGHTNESS = 12;
                    }
                    public struct BUTTON_07
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 15;
                        public const int BRIGHTNESS = 12;
                    }
                    public struct BUTTON_08
                    {
                        public const int RED = 15;
                        public const int GREEN = 15;
                        public const int BLUE = 15;
                        public const int BRIGHTNESS = 12;
                    }
                    public struct BUTTON_09
                    {
                        public const int RED = 0;
                        public const int GREEN = 15;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 12;
                    }
                    /// <summary>
                    /// Equal channels at 4 while brightness stays at 12: the channel values are set
                    /// independently of BRIGHTNESS, giving an even mix at about a quarter of the
                    /// channel range (4 of 15).
                    /// </summary>
                    public struct BUTTON_10
                    {
                        public const int RED = 4;
                        public const int GREEN = 4;
                        public const int BLUE = 4;
                        public const int BRIGHTNESS = 12;
                    }
                    /// <summary>
                    /// Red and blue at 15 with green at 0.
                    /// </summary>
                    public struct BUTTON_11
                    {
                        public const int RED = 15;
                        public const int GREEN = 0;
                        public const int BLUE = 15;
                        public const int BRIGHTNESS = 12;
                    }
                    public struct BUTTON_12
                    {
                        public const int RED = 15;
                        public const int GREEN = 15;
                        public const int BLUE = 15;
                        public const int BRIGHTNESS = 12;
                    }
                }
                /// <summary>
                /// RPM and the TELEMETRY priorities below are all zero, as in the other groups.
                /// </summary>
                public struct RPM
                {
                    public const int RED = 0;
                    public const int GREEN = 0;
                    public const int BLUE = 0;
                    public const int BRIGHTNESS = 0;
                }
                public struct TELEMETRY
                {
                    public struct LOWPRIO
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                    public struct MEDPRIO
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                    public struct HIGHPRIO
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                }
            }
        }

        /// <summary>
        /// MOMO repeats the DEFAULT layout with its own values, so the same path can differ between
        /// the sets. For example, GTSWX.CONSTANTCOLOR.BUTTON_01 is 15, 15, 15 under DEFAULT and 15,
        /// 5, 0 here.
        /// </summary>
        public struct MOMO
        {
            /// <summary>
            /// As in DEFAULT.GTSWX, only the first four buttons are lit, but each has its own mix
            /// instead of one shared color.
            /// </summary>
            public struct GTSWX
            {
                public struct CONSTANTCOLOR
                {
                    /// <summary>
                    /// Red 15, green 5, blue 0; this entry is identical to MOMO.PBMR.BUTTON_11.
                    /// </summary>
                    public struct BUTTON_01
                    {
                        public const int RED = 15;
                        public const int GREEN = 5;
                        /// <summary>
                        /// C# reads 00 as plain decimal zero, since C# has no octal literals; the
                        /// same holds for every 00 in these tables.
                        /// </summary>
                        public const int BLUE = 00;
                        public const int BRIGHTNESS = 12;
                    }

                    /// <summary>
                    /// Red only, at 15.
                    /// </summary>
                    public struct BUTTON_02
                    {
                        public const int RED = 15;
                        public const int GREEN = 00;
                        public const int BLUE = 00;
                        public const int BRIGHTNESS = 12;
                    }
                    /// <summary>
                    /// Red 5, blue 15, green 0, the same values as MOMO.PBMR.BUTTON_03.
                    /// </summary>
                    public struct BUTTON_03
                    {
                        public const int RED = 5;
                        public const int GREEN = 00;
                        public const int BLUE = 15;
                        public const int BRIGHTNESS = 12;
                    }

                    /// <summary>
                    /// Green 15 with blue 5 and red 0.
                    /// </summary>
                    public struct BUTTON_04
                    {
                        public const int RED = 00;
                        public const int GREEN = 15;
                        public const int BLUE = 5;
                        public const int BRIGHTNESS = 12;
                    }

                    /// <summary>
                    /// All-zero entry; BUTTON_06 to BUTTON_12 repeat it, as in DEFAULT.GTSWX.
                    /// </summary>
                    public struct BUTTON_05
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                    public struct BUTTON_06
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                    public struct BUTTON_07
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                    public struct BUTTON_08
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                    public struct BUTTON_09
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                    public struct BUTTON_10
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                    public struct BUTTON_11
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                    public struct BUTTON_12
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                }
                /// <summary>
                /// RPM and the three TELEMETRY entries below are all zero, as in DEFAULT.
                /// </summary>
                public struct RPM
                {
                    public const int RED = 0;
                    public const int GREEN = 0;
                    public const int BLUE = 0;
                    public const int BRIGHTNESS = 0;
                }
                public struct TELEMETRY
                {
                    public struct LOWPRIO
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                    public struct MEDPRIO
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                    public struct HIGHPRIO
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                }
            }

            /// <summary>
            /// All twelve buttons are lit at brightness 12. Eight of them pair one channel at 15
            /// with a second channel at a partial value between 3 and 9.
            /// </summary>
            public struct PBMR
            {
                public struct CONSTANTCOLOR
                {
                    /// <summary>
                    /// Blue only, at 15.
                    /// </summary>
                    public struct BUTTON_01
                    {
                        public const int RED = 00;
                        public const int GREEN = 00;
                        public const int BLUE = 15;
                        public const int BRIGHTNESS = 12;
                    }
                    /// <summary>
                    /// Blue 15 with green 7: green at about half of blue (7 of 15) shifts the mix
                    /// away from pure blue toward green.
                    /// </summary>
                    public struct BUTTON_02
                    {
                        public const int RED = 00;
                        public const int GREEN = 7;
                        public const int BLUE = 15;
                        public const int BRIGHTNESS = 12;
                    }
                    public struct BUTTON_03
                    {
                        public const int RED = 5;
                        public const int GREEN = 00;
                        public const int BLUE = 15;
                        public const int BRIGHTNESS = 12;
                    }
                    public struct BUTTON_04
                    {
                        public const int RED = 00;
                        public const int GREEN = 15;
                        public const int BLUE = 9;
                        public const int BRIGHTNESS = 12;
                    }
                    /// <summary>
                    /// Red and blue both at 15 with green at 0.
                    /// </summary>
                    public struct BUTTON_05
                    {
                        public const int RED = 15;
                        public const int GREEN = 00;
                        public const int BLUE = 15;
                        public const int BRIGHTNESS = 12;
                    }
                    /// <summary>
                    /// Green 15 with red 9 and blue 0.
                    /// </summary>
                    public struct BUTTON_06
                    {
                        public const int RED = 9;
                        public const int GREEN = 15;
                        public const int BLUE = 00;
                        public const int BRIGHTNESS = 12;
                    }
                    /// <summary>
                    /// Red 15 with green 4. BUTTON_08 lowers green to 3, while BUTTON_11 raises it
                    /// to 5 and BUTTON_12 to 7, giving a graded set of red-leaning mixes.
                    /// </summary>
                    public struct BUTTON_07
                    {
                        public const int RED = 15;
                        public const int GREEN = 4;
                        public const int BLUE = 00;
                        public const int BRIGHTNESS = 12;
                    }
                    public struct BUTTON_08
                    {
                        public const int RED = 15;
                        public const int GREEN = 3;
                        public const int BLUE = 00;
                        public const int BRIGHTNESS = 12;
                    }
                    /// <summary>
                    /// Red only, at 15.
                    /// </summary>
                    public struct BUTTON_09
                    {
                        public const int RED = 15;
                        public const int GREEN = 00;
                        public const int BLUE = 00;
                        public const int BRIGHTNESS = 12;
                    }
                    /// <summary>
                    /// Green only, at 15.
                    /// </summary>
                    public struct BUTTON_10
                    {
                        public const int RED = 00;
                        public const int GREEN = 15;
                        public const int BLUE = 00;
                        public const int BRIGHTNESS = 12;
                    }
                    public struct BUTTON_11
                    {
                        public const int RED = 15;
                        public const int GREEN = 5;
                        public const int BLUE = 00;
                        public const int BRIGHTNESS = 12;
                    }
                    public struct BUTTON_12
                    {
                        public const int RED = 15;
                        public const int GREEN = 7;
                        public const int BLUE = 00;
                        public const int BRIGHTNESS = 12;
                    }
                }
                /// <summary>
                /// RPM and the TELEMETRY priorities below are all zero.
                /// </summary>
                public struct RPM
                {
                    public const int RED = 0;
                    public const int GREEN = 0;
                    public const int BLUE = 0;
                    public const int BRIGHTNESS = 0;
                }
                public struct TELEMETRY
                {
                    public struct LOWPRIO
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                    public struct MEDPRIO
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                    public struct HIGHPRIO
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                }
            }

            /// <summary>
            /// All twelve buttons are lit at brightness 12 in two graded runs. BUTTON_01 to
            /// BUTTON_06 go from green only to red only as red rises and green falls. BUTTON_07 to
            /// BUTTON_09 add green to blue. BUTTON_10 to BUTTON_12 drop green and raise red from 5
            /// to 15, while blue ends at 5.
            /// </summary>
            public struct PBMW
            {
                public struct CONSTANTCOLOR
                {
                    /// <summary>
                    /// Green only, at 15, the start of the first run.
                    /// </summary>
                    public struct BUTTON_01
                    {
                        public const int RED = 0;
                        public const int GREEN = 15;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 12;
                    }
                    /// <summary>
                    /// Red 8 against green 15: red at about half of green (8 of 15) is the first
                    /// step away from pure green.
                    /// </summary>
                    public struct BUTTON_02
                    {
                        public const int RED = 8;
                        public const int GREEN = 15;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 12;
                    }
                    /// <summary>
                    /// Red reaches 15 here while green falls to 11, then to 4 and 2 in the next two
                    /// buttons.
                    /// </summary>
                    public struct BUTTON_03
                    {
                        public const int RED = 15;
                        public const int GREEN = 11;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 12;
                    }
                    public struct BUTTON_04
                    {
                        public const int RED = 15;
                        public const int GREEN = 4;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 12;
                    }
                    public struct BUTTON_05
                    {
                        public const int RED = 15;
                        public const int GREEN = 2;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 12;
                    }
                    /// <summary>
                    /// Red only, at 15, the end of the first run.
                    /// </summary>
                    public struct BUTTON_06
                    {
                        public const int RED = 15;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 12;
                    }
                    /// <summary>
                    /// Blue only, at 15, the start of the second run.
                    /// </summary>
                    public struct BUTTON_07
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 15;
                        public const int BRIGHTNESS = 12;
                    }
                    /// <summary>
                    /// Green 8 added to blue 15; BUTTON_09 raises green to 15.
                    /// </summary>
                    public struct BUTTON_08
                    {
                        public const int RED = 0;
                        public const int GREEN = 8;
                        public const int BLUE = 15;
                        public const int BRIGHTNESS = 12;
                    }
                    public struct BUTTON_09
                    {
                        public const int RED = 0;
                        public const int GREEN = 15;
                        public const int BLUE = 15;
                        public const int BRIGHTNESS = 12;
                    }
                    /// <summary>
                    /// Red 5 with blue 15 and no green; BUTTON_11 raises red to 13.
                    /// </summary>
                    public struct BUTTON_10
                    {
                        public const int RED = 5;
                        public const int GREEN = 0;
                        public const int BLUE = 15;
                        public const int BRIGHTNESS = 12;
                    }
                    public struct BUTTON_11
                    {
                        public const int RED = 13;
                        public const int GREEN = 0;
                        public const int BLUE = 15;
                        public const int BRIGHTNESS = 12;
                    }
                    /// <summary>
                    /// Red 15 with blue 5, the reverse of BUTTON_10's red 5 with blue 15.
                    /// </summary>
                    public struct BUTTON_12
                    {
                        public const int RED = 15;
                        public const int GREEN = 0;
                        public const int BLUE = 5;
                        public const int BRIGHTNESS = 12;
                    }
                }
                /// <summary>
                /// RPM and the TELEMETRY priorities below are all zero, matching every other group.
                /// </summary>
                public struct RPM
                {
                    public const int RED = 0;
                    public const int GREEN = 0;
                    public const int BLUE = 0;
                    public const int BRIGHTNESS = 0;
                }
                public struct TELEMETRY
                {
                    public struct LOWPRIO
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                    public struct MEDPRIO
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }
                    public struct HIGHPRIO
                    {
                        public const int RED = 0;
                        public const int GREEN = 0;
                        public const int BLUE = 0;
                        public const int BRIGHTNESS = 0;
                    }

                }
            }
        }

    }
}
