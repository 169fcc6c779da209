/*
 * Maps the numeric type codes a connected device reports, taken from the GameControlDll constant
 * tables, to display names and yes-or-no feature flags, all through stateless static methods with
 * no shared fields and no required call order. Name lookups walk if-else chains top to bottom, so
 * the first match wins and anything unmatched falls to a fixed fallback string. The two
 * alternative-type methods read a stored integer through the GetRegistryValueCurrentUser helper
 * and, when it is non-zero, return it in place of the reported rim or pedal code; hub rims instead
 * turn a reported button module into a STEERINGWHEEL_TYPE code that WheelRimNameGet accepts as a
 * rim version. The feature checks are plain membership tests on base, rim, pedal or module codes,
 * and several delegate to one another, so changing one list can change other answers too.
 */
using System;

namespace GameControlService.Features
{
    /// <summary>
    /// A utility class containing helper functions related to device information and capabilities.
    /// </summary>
    public static class PCUtilDevice
    {
        /// <summary>
        /// Gets the name of the wheel base based on its type.
        /// </summary>
        /// <param name="BaseType">Technical Base Type</param>
        /// <param name="WheelType">Unique ID of the Wheel Hub Type</param>
        /// <returns>The name of the wheel base</returns>
        public static string WheelBaseNameGet(short BaseType, short WheelType) // For "DeviceConnected"
        {
            // WheelType is tested first and drives most branches. BaseType only refines the CSWV25
            // case, or is tested directly further down once no earlier WheelType branch has
            // matched. The order matters because one pair can satisfy both a WheelType test and a
            // BaseType test, and the earlier test always wins.
            if (GameControlDll.WHEEL_TYPE.CSLE == WheelType)
            {
                // The CSLE and CSLEPS4 names depend on WheelType alone, so any BaseType paired
                // with these wheel types, even an unknown one, gives the same text.
                return "CSL Elite Wheel Base";
            }
            else if (GameControlDll.WHEEL_TYPE.CSLEPS4 == WheelType)
            {
                return "CSL Elite Wheel Base + (PS4™)";
            }
            else if (GameControlDll.WHEEL_TYPE.CSW == WheelType)
            {
                return "ClubSport Wheel Base V1";
            }
            else if (GameControlDll.WHEEL_TYPE.CSWV2 == WheelType)
            {
                return "ClubSport Wheel Base V2";
            }
            else if (GameControlDll.WHEEL_TYPE.CSWV25 == WheelType)
            {
                // A CSWV25 wheel type can sit on several bases, so the base code picks the name.
                // For example, WheelType CSWV25 with BaseType PDD2 returns the DD2 label with the
                // COMP V2.5 suffix, while a base not listed here falls to the plain ClubSport V2.5
                // name at the end of this inner chain.
                if (GameControlDll.BASE_TYPE.PDD1 == BaseType)
                {
                    return "Podium Wheel Base DD1 (COMP V2.5)";
                }
                else if (GameControlDll.BASE_TYPE.PDD2 == BaseType)
                {
                    return "Podium Wheel Base DD2 (COMP V2.5)";
                }
                else if (GameControlDll.BASE_TYPE.PDD25 == BaseType)
                {
                    return "Podium Wheel Base DD (COMP V2.5)";
                }
                else if (GameControlDll.BASE_TYPE.PDD25PLUS == BaseType)
                {
                    return "Podium Wheel Base DD+ (COMP V2.5)";
                }
                else if (GameControlDll.BASE_TYPE.CSLDD == BaseType)
                {
                    // CSL DD and GT DD PRO bases under a CSWV25 wheel type keep the COMP V2.5
                    // suffix. The same bases reached later through the DDCSL or DD_GT wheel types
                    // get the plain name instead.
                    return "CSL DD (COMP V2.5)";
                }
                else if (GameControlDll.BASE_TYPE.GTDDPRO == BaseType)
                {
                    return "GT DD PRO Wheel Base (COMP V2.5)";
                }
                else if (GameControlDll.BASE_TYPE.MIATA == BaseType)
                {
                    // Unlike the bases above, the Miata bases get no COMP V2.5 suffix, so this
                    // returns the same text as the outer Miata branches further down.
                    return "Miata Wheel Base";
                }
                else if (GameControlDll.BASE_TYPE.MIATAPS == BaseType)
                {
                    return "Miata PS Wheel Base";
                }
                else
                {
                    // This is the fallback for CSWV25 on any base not listed above, including zero
                    // or codes this class does not know.
                    return "ClubSport Wheel Base V2.5";
                }
            }
            else if (GameControlDll.WHEEL_TYPE.DD10 == WheelType)
            {
                // DD10 and DD20 are matched by WheelType only, so a pair whose WheelType is DD10
                // returns the DD1 name even when BaseType is PDD25 or any other base.
                return "Podium Wheel Base DD1";
            }
            else if (GameControlDll.WHEEL_TYPE.DD20 == WheelType)
            {
                return "Podium Wheel Base DD2";
            }
            else if (GameControlDll.BASE_TYPE.PDD25 == BaseType)
            {
                // From here the chain starts testing BaseType. The PDD25 and PDD25PLUS bases are
                // recognised by base code alone, but only once the WheelType branches above,
                // including CSWV25, DD10 and DD20, have failed.
                return "Podium Wheel Base DD";
            }
            else if (GameControlDll.BASE_TYPE.PDD25PLUS == BaseType)
            {
                return "Podium Wheel Base DD+";
            }
            else if (GameControlDll.WHEEL_TYPE.DDCSL == WheelType)
            {
                // CSL DD and GT DD PRO are matched by WheelType, while the CSDD and Miata branches
                // below go back to BaseType. A pair whose WheelType is DDCSL therefore returns CSL
                // DD whatever BaseType says, unless BaseType already matched PDD25 or PDD25PLUS
                // above.
                return "CSL DD";
            }
            else if (GameControlDll.WHEEL_TYPE.DD_GT == WheelType)
            {
                return "GT DD PRO Wheel Base";
            }
            else if (GameControlDll.BASE_TYPE.CSDD == BaseType)
            {
                // The ClubSport DD and DD+ bases have no WheelType branch of their own and are
                // identified purely by BaseType.
                return "ClubSport DD Wheel Base";
            }
            else if (GameControlDll.BASE_TYPE.CSDDPlus == BaseType)
            {
                return "ClubSport DD+ Wheel Base";
            }
            else if (GameControlDll.BASE_TYPE.MIATA == BaseType)
            {
                // This is reached only when WheelType was not CSWV25, which has its own Miata test
                // above. Both paths return the same text.
                return "Miata Wheel Base";
            }
            else if (GameControlDll.BASE_TYPE.MIATAPS == BaseType)
            {
                return "Miata PS Wheel Base";
            }
            else
            {
                // Any pair that matched nothing, such as two zero codes, yields this fixed label.
                // The rim, pedal and shifter lookups use the same fallback text.
                return "Not Available";
            }
        }

        /// <summary>
        /// Retrieves the name of a wheel rim based on its steering wheel type and rim version.
        /// </summary>
        /// <param name="SteeringWheelType">The type of the steering wheel.</param>
        /// <param name="RimVersion">The version of the rim.</param>
        /// <returns>The name of the wheel rim.</returns>
        public static string WheelRimNameGet(short SteeringWheelType, short RimVersion) // For "DeviceConnected"
        {
            // SteeringWheelType selects the rim family. RimVersion is read only inside the
            // branches that test it, so a rim without variants returns one name whatever version
            // is passed.
            if (GameControlDll.STEERINGWHEEL_TYPE.CSWRBMW == SteeringWheelType)
            {
                return "ClubSport Steering Wheel BMW M3 GT2";
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.CSSWBMWV2 == SteeringWheelType)
            {
                return "ClubSport Steering Wheel BMW M3 GT2 V2";
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.CSWRFORM == SteeringWheelType)
            {
                // Formula V1 variants are keyed by RIM_FORMV1_TYPE. Any version other than BLACK
                // or ESPORTS, including zero, is reported as the Carbon variant.
                if (GameControlDll.RIM_FORMV1_TYPE.BLACK == RimVersion)
                {
                    return "ClubSport Steering Wheel Formula Black";
                }
                else if (GameControlDll.RIM_FORMV1_TYPE.ESPORTS == RimVersion)
                {
                    return "ClubSport Steering Wheel F1® Esports";
                }
                else
                {
                    return "ClubSport Steering Wheel Formula Carbon";
                }
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.CSSWF1ESV2 == SteeringWheelType)
            {
                // The Esports V2 rim has its own steering wheel code, separate from the ESPORTS
                // variant of CSWRFORM above, and it has no version sub-checks.
                return "ClubSport Steering Wheel F1® Esports V2";
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.CSWRPORSCHE == SteeringWheelType)
            {
                return "ClubSport Steering Wheel Porsche 918 RSR";
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.CSLUHUB == SteeringWheelType)
            {
                // For this hub, RimVersion is compared with STEERINGWHEEL_TYPE constants rather
                // than a RIM_ table. PBME, PBMR and CSLUHUBV2 are all steering wheel codes, so a
                // stored alternative type from WheelRimAlternativeTypeGet equal to one of them
                // selects that name.
                if (GameControlDll.STEERINGWHEEL_TYPE.PBME == RimVersion)
                {
                    return "Podium Button Module Endurance";
                }
                else if (GameControlDll.STEERINGWHEEL_TYPE.PBMR == RimVersion)
                {
                    return "Podium Button Module Rally";
                }
                else if (GameControlDll.STEERINGWHEEL_TYPE.CSLUHUBV2 == RimVersion)
                {
                    return "CSL Universal Hub V2";
                }
                else
                {
                    // A CSLUHUB with any other version, including zero or its own code, is named
                    // as the plain hub.
                    return "CSL Universal Hub";
                }
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.CSUHV2 == SteeringWheelType)
            {
                // The PBME and PBMR codes checked here are the STEERINGWHEEL_TYPE values that
                // WheelRimAlternativeTypeGet returns for a CSUHV2, CSWRUHX or PRHUB hub when the
                // matching button module is reported. Passing that method's result as RimVersion
                // therefore names the module instead of the hub.
                if (GameControlDll.STEERINGWHEEL_TYPE.PBME == RimVersion)
                {
                    return "Podium Button Module Endurance";
                }
                else if (GameControlDll.STEERINGWHEEL_TYPE.PBMR == RimVersion)
                {
                    return "Podium Button Module Rally";
                }
                else if (GameControlDll.RIM_CSUHV2_TYPE.XBOX == RimVersion)
                {
                    return "ClubSport Steering Wheel Universal Hub V2 for XBOX ONE";
                }
                else
                {
                    // A CSUHV2 hub with neither module code nor the RIM_CSUHV2_TYPE.XBOX version
                    // is named as the hub itself.
                    return "ClubSport Steering Wheel Universal Hub V2";
                }
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.CSWRUH == SteeringWheelType)
            {
                // CSWRUH maps exactly like CSUHV2 above, including the RIM_CSUHV2_TYPE check, so
                // both codes produce identical names for every RimVersion.
                if (GameControlDll.STEERINGWHEEL_TYPE.PBME == RimVersion)
                {
                    return "Podium Button Module Endurance";
                }
                else if (GameControlDll.STEERINGWHEEL_TYPE.PBMR == RimVersion)
                {
                    return "Podium Button Module Rally";
                }
                else if (GameControlDll.RIM_CSUHV2_TYPE.XBOX == RimVersion)
                {
                    return "ClubSport Steering Wheel Universal Hub V2 for XBOX ONE";
                }
                else
                {
                    return "ClubSport Steering Wheel Universal Hub V2";
                }
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.CSWRUHX == SteeringWheelType)
            {
                // This hub has no third variant. Anything other than the two button module codes
                // returns the hub's own name.
                if (GameControlDll.STEERINGWHEEL_TYPE.PBME == RimVersion)
                {
                    return "Podium Button Module Endurance";
                }
                else if (GameControlDll.STEERINGWHEEL_TYPE.PBMR == RimVersion)
                {
                    return "Podium Button Module Rally";
                }
                else
                {
                    return "ClubSport Steering Wheel Universal Hub for XBOX ONE";
                }
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.PRHUB == SteeringWheelType)
            {
                if (GameControlDll.STEERINGWHEEL_TYPE.PBME == RimVersion)
                {
                    return "Podium Button Module Endurance";
                }
                else if (GameControlDll.STEERINGWHEEL_TYPE.PBMR == RimVersion)
                {
                    return "Podium Button Module Rally";
                }
                else
                {
                    // A PRHUB with no recognised module code is reported as the bare hub.
                    return "Podium Hub";
                }
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.CSLRP1X == SteeringWheelType)
            {
                // RimVersion ALCANTARA selects the Elite label. Every other value, including zero,
                // gives the standard P1 name.
                if (GameControlDll.RIM_CSLP1X_TYPE.ALCANTARA == RimVersion)
                {
                    return "CSL Elite Steering Wheel P1 for XBOX ONE";
                }
                else
                {
                    return "CSL Steering Wheel P1 for XBOX ONE";
                }
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.CSLRP1PS4 == SteeringWheelType)
            {
                // Variants are keyed by RIM_CSLP1PS4_TYPE. An unlisted version falls back to the
                // Elite P1 name, not to the V2 name.
                if (GameControlDll.RIM_CSLP1PS4_TYPE.BMW == RimVersion)
                {
                    return "CSL Steering Wheel BMW";
                }
                else if (GameControlDll.RIM_CSLP1PS4_TYPE.V2 == RimVersion)
                {
                    return "CSL Steering Wheel P1 V2";
                }
                else if (GameControlDll.RIM_CSLP1PS4_TYPE.BLACKFFRIDAY == RimVersion)
                {
                    return "CSL Steering Wheel P1 V2 B. F. Edition";
                }
                else
                {
                    return "CSL Elite Steering Wheel P1 for PlayStation 4";
                }
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.CSLRMCL == SteeringWheelType)
            {
                // CSLRMCL and CSLRMCLV1_1 are separate codes with one fixed name each. RimVersion
                // is never read for either of them.
                return "CSL Elite Steering Wheel McLaren GT3 V1.0";
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.CSLRMCLV1_1 == SteeringWheelType)
            {
                return "CSL Elite Steering Wheel McLaren GT3 V2";
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.CSWRFORMV2 == SteeringWheelType)
            {
                // The Formula V2 variants are keyed by RIM_FORMV2_TYPE and tested top to bottom. A
                // version that matches none of them falls to the base Formula V2 name, which is
                // also what WheelRimRFormV2NameGet returns for RIM_FORMV2_TYPE.ORIGINAL.
                if (GameControlDll.RIM_FORMV2_TYPE.F12018 == RimVersion)
                {
                    return "ClubSport Steering Wheel F1® 2018™";
                }
                else if (GameControlDll.RIM_FORMV2_TYPE.F12019 == RimVersion)
                {
                    return "ClubSport Steering Wheel F1® 2019™";
                }
                else if (GameControlDll.RIM_FORMV2_TYPE.LE2020 == RimVersion)
                {
                    return "ClubSport Steering Wheel F1® 2020™";
                }
                else if (GameControlDll.RIM_FORMV2_TYPE.LE2021 == RimVersion)
                {
                    return "ClubSport Steering Wheel F1® 2021™";
                }
                else if (GameControlDll.RIM_FORMV2_TYPE.LE2023 == RimVersion)
                {
                    return "ClubSport Steering Wheel F1® 2023™";
                }
                else if (GameControlDll.RIM_FORMV2_TYPE.LE2024 == RimVersion)
                {
                    return "ClubSport Steering Wheel Formula Red Bull™ 2024";
                }
                else if (GameControlDll.RIM_FORMV2_TYPE.PS4 == RimVersion)
                {
                    return "ClubSport Steering Wheel F1® PS4™";
                }
                else if (GameControlDll.RIM_FORMV2_TYPE.V25 == RimVersion)
                {
                    return "ClubSport Steering Wheel Formula V2.5";
                }
                else if (GameControlDll.RIM_FORMV2_TYPE.V25X == RimVersion)
                {
                    return "ClubSport Steering Wheel Formula V2.5 X";
                }
                else if (GameControlDll.RIM_FORMV2_TYPE.V25PS5 == RimVersion)
                {
                    return "ClubSport Steering Wheel F1® PS5™";
                }
                else
                {
                    // Fallback for CSWRFORMV2 when the version is zero, unknown or not among the
                    // editions listed above.
                    return "ClubSport Steering Wheel Formula V2";
                }
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.CSLRWRC == SteeringWheelType)
            {
                // From here on every rim code has a single name and RimVersion is not read.
                return "CSL Elite Steering Wheel WRC";
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.CSSWRS == SteeringWheelType)
            {
                return "ClubSport Steering Wheel RS";
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.PSWBMW == SteeringWheelType)
            {
                return "Podium Steering Wheel BMW M4 GT3";
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.BENTLEY == SteeringWheelType)
            {
                return "Podium Steering Wheel Bentley GT3";
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.DDRGT == SteeringWheelType)
            {
                return "GT DD PRO Steering Wheel";
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.GTSWX == SteeringWheelType)
            {
                return "GT Steering Wheel Extreme";
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.CSSWPVGT == SteeringWheelType)
            {
                return "CSL Elite Steering Wheel Porsche Vision GT";
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.CSLSWGT3 == SteeringWheelType)
            {
                return "CSL Steering Wheel GT3";
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.CSSWFORMV3 == SteeringWheelType)
            {
                return "ClubSport Steering Wheel Formula V3";
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.ARCEE == SteeringWheelType)
            {
                return "Arcee";
            }
            else
            {
                // Any steering wheel code not listed above reaches this label, the same fallback
                // text that WheelBaseNameGet uses.
                return "Not Available";
            }
        }

        /// <summary>
        /// Retrieves the name of the wheel rim RForm V2 based on the provided Id.
        /// </summary>
        /// <param name="Id">The Id of the wheel rim.</param>
        /// <returns>The name of the wheel rim.</returns>
        public static string WheelRimRFormV2NameGet(short Id)
        {
            //Version2
            if (Id == GameControlDll.RIM_FORMV2_TYPE.PS4)
            {
                // Only four RIM_FORMV2_TYPE codes are named here. That is a smaller set than the
                // CSWRFORMV2 branch of WheelRimNameGet, which also names the later editions and
                // the V2.5 variants.
                return "ClubSport Steering Wheel F1® PS4™";
            }
            else if (Id == GameControlDll.RIM_FORMV2_TYPE.F12018)
            {
                return "ClubSport Steering Wheel F1® 2018™";
            }
            else if (Id == GameControlDll.RIM_FORMV2_TYPE.F12019)
            {
                return "ClubSport Steering Wheel F1® 2019™";
            }
            else if (Id == GameControlDll.RIM_FORMV2_TYPE.ORIGINAL)
            {
                return "ClubSport Steering Wheel Formula V2";
            }
            // Unmatched ids return an empty string rather than the Not Available label used by the
            // other lookups, so callers must test for an empty result, not compare with that
            // label.
            return "";
        }

        /// <summary>
        /// Retrieves the name of the specified pedal based on its ID.
        /// </summary>
        /// <param name="Id">The ID of the pedal.</param>
        /// <returns>The name of the pedal.</returns>
        public static string PedalsNameGet(int Id)    // For "DeviceConnected"
        {
            // Each known pedal code maps to one fixed name and the first equal constant wins.
            // Unknown codes, including zero, return the shared fallback label.
            if (GameControlDll.PEDAL_TYPE.CSLEP == Id)
            {
                return "CSL Elite Pedals";
            }
            else if (GameControlDll.PEDAL_TYPE.CSLEPV2 == Id)
            {
                return "CSL Elite Pedals V2";
            }
            else if (GameControlDll.PEDAL_TYPE.CSPV3 == Id)
            {
                return "ClubSport Pedals V3";
            }
            else if (GameControlDll.PEDAL_TYPE.CSPV3I == Id)
            {
                return "ClubSport Pedals V3 inverted";
            }
            else if (GameControlDll.PEDAL_TYPE.CSLEPLCK == Id)
            {
                return "CSL Elite Pedals Load Cell Kit";
            }
            else if (GameControlDll.PEDAL_TYPE.CSLPLCK == Id)
            {
                return "CSL Pedals Load Cell Kit";
            }
            else if (GameControlDll.PEDAL_TYPE.PODIUMPEDALS == Id)
            {
                return "Podium Pedals";
            }
            else
            {
                // Reached by any pedal code outside the seven listed above.
                return "Not Available";
            }
        }

        /// <summary>
        /// Determines whether the pedals are visible based on the pedal type.
        /// </summary>
        /// <param name="Id">The ID of the pedal type.</param>
        /// <returns>True if the pedals are visible; otherwise, false.</returns>
        public static bool PedalsVisible(int Id)
        {
            // The set equals the named pedals in PedalsNameGet minus PODIUMPEDALS, so Podium
            // Pedals get a name but are reported as hidden. Unknown codes are hidden too.
            if (GameControlDll.PEDAL_TYPE.CSLEP == Id || GameControlDll.PEDAL_TYPE.CSLEPV2 == Id || GameControlDll.PEDAL_TYPE.CSPV3 == Id || GameControlDll.PEDAL_TYPE.CSPV3I == Id || GameControlDll.PEDAL_TYPE.CSLEPLCK == Id || GameControlDll.PEDAL_TYPE.CSLPLCK == Id)
            {
                //show
                return true;
            }
            else
            {
                //hide
                return false;
            }
        }

        /// <summary>
        /// Retrieves the name of the shifter based on its Id.
        /// </summary>
        /// <param name="Id">The Id of the shifter.</param>
        /// <returns>The name of the shifter.</returns>
        public static string ShifterNameGet(int Id)           // For "DeviceConnected"
        {
            // Id is widened to long only for the comparison, which cannot change the result
            // because every int fits in a long. Only the two SQ shifter codes are named.
            if (Id == (long)GameControlDll.SHIFTER_TYPE.CSSHIFTER)
            {
                return "ClubSport Shifter SQ";
            }
            else if (Id == (long)GameControlDll.SHIFTER_TYPE.CSSHIFTERSQ)
            {
                return "ClubSport Shifter SQ V 1.5";
            }
            else
            {
                // Any other shifter code, including zero, gets the shared fallback label.
                return "Not Available";
            }
        }

        /// <summary>
        /// Gets the alternative wheel rim type based on the steering wheel type and button module type.
        /// </summary>
        /// <param name="SteeringWheelType">The steering wheel type.</param>
        /// <param name="WheelModuleType">The button module type.</param>
        /// <returns>The alternative wheel rim type.</returns>
        public static short WheelRimAlternativeTypeGet(short SteeringWheelType, int WheelModuleType)
        {
            // Returns either a substitute code or the input unchanged, and each rim family has its
            // own source. The Formula V1, Formula V2, P1 and CSL hub rims read a stored choice
            // from the registry. The CSWRUHX, PRHUB and CSUHV2 hubs instead turn the reported
            // button module into the STEERINGWHEEL_TYPE.PBME or PBMR code.
            if (GameControlDll.STEERINGWHEEL_TYPE.CSWRFORM == SteeringWheelType)
            {
                // Starting at zero means a read that leaves the variable unchanged behaves the
                // same as having no stored choice.
                int RimAlternativeValue = 0;
                // In this branch the helper's bool result is not tested, so the non-zero check
                // below is the only thing that decides whether the stored value is used.
                PCUtilRegistry.GetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Device", "RimAltFormulaV1", ref RimAlternativeValue);
                // Zero means no alternative. Any other stored integer becomes the new steering
                // wheel code; for example, a stored 7 makes the method return 7 instead of the
                // CSWRFORM code.
                if (RimAlternativeValue != 0)
                {
                    // The cast narrows the stored int to short, so only values inside the short
                    // range come back exactly as stored.
                    return (short)RimAlternativeValue;
                }
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.CSWRUHX == SteeringWheelType)
            {
                // The module code is a BUTTON_MODULE_TYPE value, but the result is the
                // STEERINGWHEEL_TYPE constant of the same name, which WheelRimNameGet tests as
                // RimVersion. Any other module leaves the hub code unchanged.
                if (GameControlDll.BUTTON_MODULE_TYPE.PBME == WheelModuleType)
                {
                    return GameControlDll.STEERINGWHEEL_TYPE.PBME;
                }
                else if (GameControlDll.BUTTON_MODULE_TYPE.PBMR == WheelModuleType)
                {
                    return GameControlDll.STEERINGWHEEL_TYPE.PBMR;
                }
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.PRHUB == SteeringWheelType)
            {
                // This is the same translation as for CSWRUHX. A PRHUB with no recognised module
                // falls through to the final return of the original code.
                if (GameControlDll.BUTTON_MODULE_TYPE.PBME == WheelModuleType)
                {
                    return GameControlDll.STEERINGWHEEL_TYPE.PBME;
                }
                else if (GameControlDll.BUTTON_MODULE_TYPE.PBMR == WheelModuleType)
                {
                    return GameControlDll.STEERINGWHEEL_TYPE.PBMR;
                }
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.CSUHV2 == SteeringWheelType)
            {
                // The CSUHV2 hub follows the same PBME/PBMR translation as the other two hubs
                // above.
                if (GameControlDll.BUTTON_MODULE_TYPE.PBME == WheelModuleType)
                {
                    return GameControlDll.STEERINGWHEEL_TYPE.PBME;
                }
                else if (GameControlDll.BUTTON_MODULE_TYPE.PBMR == WheelModuleType)
                {
                    return GameControlDll.STEERINGWHEEL_TYPE.PBMR;
                }
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.CSLRP1X == SteeringWheelType)
            {
                // The P1 and later registry branches use the stored value only when the helper
                // reports success and the value is non-zero. Otherwise the reported code is kept.
                int RimAlternativeValue = 0;
                if (PCUtilRegistry.GetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Device", "RimAltP1X", ref RimAlternativeValue))
                {
                    if (RimAlternativeValue != 0)
                    {
                        return (short)RimAlternativeValue;
                    }
                }
            }
            else if (GameControlDll.STEERINGWHEEL_TYPE.CSLRP1PS4 == SteeringWheelType)
            {
                int RimAlternativeValue = 0;
                // Each P1 variant reads its own value name, so a stored choice for one never
                // affects the other.
                if (PCUtilRegistry.GetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Device", "RimAltP1PS4", ref RimAlternativeValue))
                {
                    if (RimAlternativeValue != 0)
                    {
                        return (short)RimAlternativeValue;
                    }
                }
            }
            else if (SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSWRFORMV2)
            {
                int RimAlternativeValue = 0;
                // A successful non-zero read for Formula V2 replaces the CSWRFORMV2 code outright
                // with the stored integer.
                if (PCUtilRegistry.GetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Device", "RimAltFormulaV2", ref RimAlternativeValue))
                {
                    if (RimAlternativeValue != 0)
                    {
                        return (short)RimAlternativeValue;
                    }
                }
            }
            else if (SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSLUHUB)
            {
                int RimAlternativeValue = 0;
                // In this branch WheelModuleType is not consulted, so only the stored
                // RimAltCSLUHUB choice can change the result for this hub.
                if (PCUtilRegistry.GetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Device", "RimAltCSLUHUB", ref RimAlternativeValue))
                {
                    if (RimAlternativeValue != 0)
                    {
                        return (short)RimAlternativeValue;
                    }
                }
            }
            // This is reached for every type with no branch and for every branch that found no
            // override, so without an override the caller's code comes back unchanged.
            return SteeringWheelType;
        }

        /// <summary>
        /// Gets the alternative wheel pedal type.
        /// </summary>
        /// <param name="WheelPedalType">The type of the wheel pedal.</param>
        /// <returns>The alternative wheel pedal type.</returns>
        public static short WheelPedalAlternativeTypeGet(short WheelPedalType)
        {
            // The variable starts at zero so that a pedal type outside the two V3 codes skips the
            // read and keeps its own code.
            int RimAlternativeValue = 0;
            // Only the CSPV3 and CSPV3I codes can be overridden. A successful non-zero read of the
            // Pedals value replaces either of them with the stored integer.
            if (GameControlDll.PEDAL_TYPE.CSPV3 == WheelPedalType || GameControlDll.PEDAL_TYPE.CSPV3I == WheelPedalType)
            {
                if (PCUtilRegistry.GetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Device", "Pedals", ref RimAlternativeValue))
                {
                    if (RimAlternativeValue != 0)
                    {
                        // The stored int is narrowed to short just as in the rim overrides.
                        return (short)RimAlternativeValue;
                    }
                }
            }
            // Every other pedal code, and V3 codes with no stored choice, are returned as given.
            return WheelPedalType;
        }

        /// <summary>
        /// Determines whether the LED flag is supported for the given steering wheel type and button module.
        /// </summary>
        /// <param name="SteeringWheelType">The type of the steering wheel.</param>
        /// <param name="ButtonModule">The button module.</param>
        /// <returns>True if the LED flag is supported, false otherwise.</returns>
        public static bool IsLedFlagSupported(short SteeringWheelType, int ButtonModule)
        {
            if ((SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSWRFORMV2) ||
                (SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSSWF1ESV2) ||
                (SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.BENTLEY) ||
                (SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.GTSWX) ||
                (SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSSWFORMV3) ||
                (SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSSWPVGT) ||
                (ButtonModule == GameControlDll.BUTTON_MODULE_TYPE.PBME))
            {
                // LED Flag is available
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether the revolution LED is supported for the given steering wheel type.
        /// </summary>
        /// <param name="SteeringWheelType">The type of the steering wheel.</param>
        /// <param name="ButtonModule">The button module.</param>
        /// <returns>True if the revolution LED is supported, false otherwise.</returns>
        public static bool IsRevLedSteeringWheelSupported(short SteeringWheelType, int ButtonModule)
        {
            // An explicit -1 is listed beside UNINITIALIZED and UNKNOWN, so a rim that has not
            // been set up is treated like the listed rims without rev LEDs.
            if ((SteeringWheelType == -1) ||
               (SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.UNINITIALIZED) ||
               (SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.UNKNOWN) ||
               (SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSWRUH) ||
               (SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSLRMCL) ||
               (SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSLRMCLV1_1) ||
               (SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSLSWGT3) ||
               (SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSSWPVGT) ||
               (SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSLUHUB))
            {
                // RevLED is NOT available
                return false;
            }
            else
            {
                // Every code not listed above, including ones this class does not recognise, is
                // reported as supporting rev LEDs.
                return true;
            }
        }

        /// <summary>
        /// Determines whether the base type is a CSL base.
        /// </summary>
        /// <param name="BaseType">The base type.</param>
        /// <returns>True if the base type is a CSL base, otherwise false.</returns>
        public static bool IsRevLedBaseSupported(short BaseType)
        {
            // Rev LED support on the base side is exactly CSL base membership, so any change to
            // IsCSLBase changes this result too.
            return IsCSLBase(BaseType);
        }

        /// <summary>
        /// Checks if the LED display is supported based on the steering wheel type and button module.
        /// </summary>
        /// <param name="SteeringWheelType">The type of the steering wheel.</param>
        /// <param name="ButtonModule">The button module.</param>
        /// <returns>True if the LED display is supported, otherwise false.</returns>
        public static bool IsLedDisplaySupported(short SteeringWheelType, int ButtonModule)
        {
            // Only an absent or unknown rim and the BENTLEY rim are excluded.
            if ((SteeringWheelType == -1) ||
                (SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.UNINITIALIZED) ||
                (SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.UNKNOWN) ||
                (SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.BENTLEY))
            {
                // no display available
                return false;
            }
            else
            {
                // Any other code, even one unknown to this class, is reported as having a display.
                return true;
            }
        }

        /// <summary>
        /// Determines whether vibration is supported for the throttle of a pedal.
        /// </summary>
        /// <param name="PedalType">The type of the pedal.</param>
        /// <returns>True if vibration is supported for the throttle; otherwise, false.</returns>
        public static bool IsVibrationPedalThrottleSupported(short PedalType)
        {
            // Only the non-inverted CSPV3 code qualifies. CSPV3I returns false here, although
            // WheelPedalAlternativeTypeGet treats both codes alike.
            if (PedalType == GameControlDll.PEDAL_TYPE.CSPV3)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether the pedal brake vibration is supported for the specified pedal type.
        /// </summary>
        /// <param name="PedalType">The type of the pedal.</param>
        /// <returns>True if the pedal brake vibration is supported; otherwise, false.</returns>
        public static bool IsVibrationPedalBrakeSupported(short PedalType)
        {
            // This is the same single-code test as the throttle check, so throttle and brake
            // vibration are always reported together.
            if (PedalType == GameControlDll.PEDAL_TYPE.CSPV3)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether the specified base type is a DD (Direct Drive) base.
        /// </summary>
        /// <param name="BaseType">The base type to check.</param>
        /// <returns>True if the base type is a DD base; otherwise, false.</returns>
        public static bool IsDDBase(short BaseType)
        {
            // These are the same five bases as in IsWheelBaseTransducerSupported. PDD25, PDD25PLUS
            // and the CSDD bases are not counted here; the CSDD pair is covered by IsCSDDBase.
            if (BaseType == GameControlDll.BASE_TYPE.PDD1 ||
                BaseType == GameControlDll.BASE_TYPE.PDD1_PS4 ||
                BaseType == GameControlDll.BASE_TYPE.PDD2 ||
                BaseType == GameControlDll.BASE_TYPE.CSLDD ||
                BaseType == GameControlDll.BASE_TYPE.GTDDPRO)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether the specified base type is a CSD base.
        /// </summary>
        /// <param name="BaseType">The base type to check.</param>
        /// <returns>True if the specified base type is a CSD base; otherwise, false.</returns>
        public static bool IsCSDDBase(short BaseType)
        {
            // Only the two ClubSport DD codes qualify. A base code is never both a DD base here
            // and in IsDDBase, since the two lists share no constant names.
            if (BaseType == GameControlDll.BASE_TYPE.CSDD ||
                BaseType == GameControlDll.BASE_TYPE.CSDDPlus)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether the specified base type is a CSL base.
        /// </summary>
        /// <param name="BaseType">The base type to check.</param>
        /// <returns>True if the specified base type is a CSL base; otherwise, false.</returns>
        public static bool IsCSLBase(short BaseType)
        {
            // Three CSL Elite base codes qualify. IsRevLedBaseSupported returns exactly this
            // result.
            if (BaseType == GameControlDll.BASE_TYPE.CSLE_1_0 ||
                BaseType == GameControlDll.BASE_TYPE.CSLE_1_1 ||
                BaseType == GameControlDll.BASE_TYPE.CSLEPS4)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether the specified base type is a CSW25 base.
        /// </summary>
        /// <param name="BaseType">The type of the base.</param>
        /// <returns>True if the specified base type is a CSW25 base; otherwise, false.</returns>
        public static bool IsCSW25Base(short BaseType)
        {
            // The only qualifying code is CSWV25. HasMultipleTopLevelCollection also includes it.
            if (BaseType == GameControlDll.BASE_TYPE.CSWV25)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Determines whether the given device has multiple top-level collections.
        /// </summary>
        /// <param name="BaseType">The base type of the device.</param>
        /// <param name="WheelType">The wheel type of the device.</param>
        /// <returns>True if the device has multiple top-level collections; otherwise, false.</returns>
        public static bool HasMultipleTopLevelCollection(short BaseType, short WheelType)
        {
            // Thirteen base codes are listed, and the answer depends on BaseType alone. CSLE_1_0,
            // CSLE_1_1 and unknown codes give false.
            if (BaseType == GameControlDll.BASE_TYPE.PDD1 ||
                BaseType == GameControlDll.BASE_TYPE.PDD1_PS4 ||
                BaseType == GameControlDll.BASE_TYPE.PDD2 ||
                BaseType == GameControlDll.BASE_TYPE.PDD25 ||
                BaseType == GameControlDll.BASE_TYPE.PDD25PLUS ||
                BaseType == GameControlDll.BASE_TYPE.CSLDD ||
                BaseType == GameControlDll.BASE_TYPE.CSLEPS4 ||
                BaseType == GameControlDll.BASE_TYPE.CSWV25 ||
                BaseType == GameControlDll.BASE_TYPE.GTDDPRO ||
                BaseType == GameControlDll.BASE_TYPE.CSDD ||
                BaseType == GameControlDll.BASE_TYPE.CSDDPlus ||
                BaseType == GameControlDll.BASE_TYPE.MIATA ||
                BaseType == GameControlDll.BASE_TYPE.MIATAPS)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether the tuning menu is supported for a specific base type and wheel type.
        /// </summary>
        /// <param name="BaseType">The base type of the device.</param>
        /// <param name="WheelType">The wheel type of the device.</param>
        /// <returns>True if the tuning menu is supported, false otherwise.</returns>
        public static bool IsTuningMenuSupported(short BaseType, short WheelType)
        {
            // Tuning menu support is defined as the multiple-top-level-collection test, so adding
            // a base to that list also enables the menu.
            if (HasMultipleTopLevelCollection(BaseType, WheelType))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Check whether the wheel base supports the Interactive Test Menu (ITM) feature.
        /// </summary>
        /// <param name="BaseType">The type of the wheel base.</param>
        /// <returns>True if the wheel base supports the ITM feature, otherwise false.</returns>
        public static bool IsItmWheelBaseSupported(short BaseType)
        {
            // Only the PDD1 variants and PDD2 qualify. PDD25, CSL DD and GT DD PRO are not
            // included, although IsDDBase counts the last two.
            if (BaseType == GameControlDll.BASE_TYPE.PDD1 ||   // Podium DD1
                BaseType == GameControlDll.BASE_TYPE.PDD1_PS4 ||   // Podium DD1 PS4™
                BaseType == GameControlDll.BASE_TYPE.PDD2)
            {          // Podium DD2
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether the ITM BME is supported.
        /// </summary>
        /// <param name="SteeringWheelType">The type of the steering wheel.</param>
        /// <param name="IsPBMEConnected">Indicates whether the PBME is connected.</param>
        /// <returns>True if the ITM BME is supported, false otherwise.</returns>
        public static bool IsItmBMESupported(short SteeringWheelType, bool IsPBMEConnected)
        {
            // The result depends only on whether a PBME is connected; the rim type does not change
            // it.
            if (IsPBMEConnected == true)
            {
                // "Alternate ITM" is visible 
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check whether the specified button module is supported.
        /// </summary>
        /// <param name="SteeringWheelType">The steering wheel type.</param>
        /// <param name="ButtonModuleType">The button module type.</param>
        /// <returns>True if the button module is supported, false otherwise.</returns>
        public static bool IsItmButtonModuleSupported(short SteeringWheelType, int ButtonModuleType)
        {
            // This works like IsItmBMESupported but keys on the reported module code instead of a
            // connected flag. PBMR does not qualify.
            if (ButtonModuleType == GameControlDll.BUTTON_MODULE_TYPE.PBME)
            {
                // "Alternate ITM" is visible 
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether ITM Bentley is supported based on the provided device type and steering wheel type.
        /// </summary>
        /// <param name="SteeringWheelType">The type of the steering wheel.</param>
        /// <param name="ButtonModuleType">The device type of ITM.</param>
        /// <returns>True if ITM Bentley is supported; otherwise, false.</returns>
        public static bool IsItmBentleySupported(short SteeringWheelType, int ButtonModuleType)
        {
            // The answer depends only on whether the rim code is BENTLEY.
            if (SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.BENTLEY)
            {
                // Bentley is visible 
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether the Gtswx wheel is supported based on the specified device type and steering wheel type.
        /// </summary>
        /// <param name="SteeringWheelType">The type of the steering wheel.</param>
        /// <param name="ButtonModuleType">The device type.</param>
        /// <returns>True if the Gtswx wheel is supported; otherwise, false.</returns>
        public static bool IsGtswxSupported(short SteeringWheelType,int ButtonModuleType)
        {
            // The answer depends only on whether the rim code is GTSWX.
            if (SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.GTSWX)
            {
                // Gtswx is visible 
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if the ClubSport Steering Wheel Formula V3 is supported.
        /// </summary>
        /// <param name="SteeringWheelType">The type of the steering wheel.</param>
        /// <param name="ButtonModuleType">The device type.</param>
        /// <returns>True if the ClubSport Steering Wheel Formula V3 is supported, false otherwise.</returns>
        public static bool IsFormV3Supported(short SteeringWheelType, int ButtonModuleType)
        {
            // The answer depends only on whether the rim code is CSSWFORMV3.
            if (SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSSWFORMV3)
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Checks if dynamic force feedback is supported based on the base type.
        /// </summary>
        /// <param name="BaseType">The base type of the device.</param>
        /// <returns>True if dynamic force feedback is supported, false otherwise.</returns>
        public static bool IsDynamicFfbSupported(short BaseType)
        {
            // Any base code other than UNINITIALIZED counts, including zero if it differs from
            // that constant, and codes this class does not otherwise recognise.
            return (BaseType != GameControlDll.BASE_TYPE.UNINITIALIZED);
        }

        /// <summary>
        /// Determines whether a specific pedal type is supported in the tuning menu.
        /// </summary>
        /// <param name="PedalType">The type of pedal to check.</param>
        /// <returns>True if the pedal type is supported in the tuning menu, false otherwise.</returns>
        public static bool IsPedalSupportedInTuningMenu(short PedalType)
        {
            // Four pedal codes qualify. CSLEP, CSPV3I and PODIUMPEDALS do not; PODIUMPEDALS is
            // handled by IsPodiumPedalSupportedInTuningMenu.
            if (PedalType == GameControlDll.PEDAL_TYPE.CSLEPLCK ||      // CSL Elite Pedals LC Kit
                PedalType == GameControlDll.PEDAL_TYPE.CSPV3 ||         // ClubSport Pedals V3
                PedalType == GameControlDll.PEDAL_TYPE.CSLPLCK ||       // CSL Pedals Loadcell Kit
                PedalType == GameControlDll.PEDAL_TYPE.CSLEPV2)         // CSL Elite Pedals V2
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether the specified pedal type is supported in the tuning menu.
        /// </summary>
        /// <param name="PedalType">The pedal type to check.</param>
        /// <returns>True if the pedal type is supported in the tuning menu, false otherwise.</returns>
        public static bool IsPodiumPedalSupportedInTuningMenu(short PedalType)
        {
            // Only PODIUMPEDALS qualifies, so the two tuning-menu pedal checks never both return
            // true for one code.
            if (PedalType == GameControlDll.PEDAL_TYPE.PODIUMPEDALS)      // Podium Pedals
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Determines if the steering wheel has an old multi-position switch.
        /// </summary>
        /// <param name="SteeringWheelType">The type of the steering wheel.</param>
        /// <returns>True if the steering wheel has an old multi-position switch, false otherwise.</returns>
        public static bool HasOldMultiPositionSwitch(short SteeringWheelType) {
            // The flag starts false and is set only for the two rims below. Both of them also pass
            // HasMultiPositionSwitch, so an old switch always implies a switch.
            bool multiSwitchVisible = false;
            if ((GameControlDll.STEERINGWHEEL_TYPE.CSLRMCL == SteeringWheelType) || // CSL Steering Wheel Mclaren GT3 V1.0
                (GameControlDll.STEERINGWHEEL_TYPE.CSLSWGT3 == SteeringWheelType))      // CSL Steering Wheel GT3
            {
                multiSwitchVisible = true;
            }
            return multiSwitchVisible;
        }

        /// <summary>
        /// Determines whether a multi-position switch is available for the given steering wheel type.
        /// </summary>
        /// <param name="SteeringWheelType">The type of the steering wheel.</param>
        /// <returns>True if a multi-position switch is available, otherwise false.</returns>
        public static bool HasMultiPositionSwitch(short SteeringWheelType, int ButtonModuleType)
        {
            // Either a listed rim or a PBME or PBMR module is enough, so a rim with a button
            // module qualifies even when its own code is not listed.
            if ((GameControlDll.STEERINGWHEEL_TYPE.CSWRFORMV2 == SteeringWheelType) || // ClubSport Steering Wheel Formula V2
                (GameControlDll.STEERINGWHEEL_TYPE.CSLRMCLV1_1 == SteeringWheelType) || // CSL Elite MCL GT3 V1.1
                (GameControlDll.STEERINGWHEEL_TYPE.CSLRMCL == SteeringWheelType) || // CSL Steering Wheel Mclaren GT3 V1.0
                (GameControlDll.STEERINGWHEEL_TYPE.CSLSWGT3 == SteeringWheelType) || // CSL Steering Wheel GT3
                (GameControlDll.STEERINGWHEEL_TYPE.PSWBMW == SteeringWheelType) ||   // Podium Steering Wheel BMW M4 GT3 has mux switch controlled 
                (GameControlDll.STEERINGWHEEL_TYPE.CSSWPVGT == SteeringWheelType) || // CSL Steering Wheel Porsche Vision GT
                (GameControlDll.BUTTON_MODULE_TYPE.PBME == ButtonModuleType) ||       // Podium Button Module Endurance
                (GameControlDll.BUTTON_MODULE_TYPE.PBMR == ButtonModuleType))         // Podium Button Module Rally
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether a paddle module is available for the given steering wheel type.
        /// </summary>
        /// <param name="SteeringWheelType">The type of the steering wheel.</param>
        /// <param name="IsWheelRimAdvancedPaddleConnected">Indicates whether an advanced paddle is connected.</param>
        /// <returns>True if an advanced paddle is available; otherwise, false.</returns>
        public static bool HasAdvancePaddleModule(short SteeringWheelType, bool IsWheelRimAdvancedPaddleConnected)
        {
            // The connected flag alone returns true for any rim. The four listed rims return true
            // even when the flag is false.
            if ((IsWheelRimAdvancedPaddleConnected == true) ||    // allow it to be disabled in the tuning menu
                (GameControlDll.STEERINGWHEEL_TYPE.CSLRMCL == SteeringWheelType) ||      // CSL Steering Wheel McLaren GT3 V1.0
                (GameControlDll.STEERINGWHEEL_TYPE.CSLRMCLV1_1 == SteeringWheelType) ||    // CSL Steering Wheel McLaren GT3 V2
                (GameControlDll.STEERINGWHEEL_TYPE.CSLSWGT3 == SteeringWheelType) ||      // CSL Steering Wheel GT3
                (GameControlDll.STEERINGWHEEL_TYPE.CSWRFORMV2 == SteeringWheelType))      // ClubSport Steering Wheel Formula V2
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether the BIL sensor is triggered by a tune and audio module on the steering wheel type.
        /// </summary>
        /// <param name="SteeringWheelType">The type of the steering wheel.</param>
        /// <returns>True if the BIL sensor is triggered; otherwise, false.</returns>
        public static bool HasBIL(short SteeringWheelType)
        {
            // True only for BENTLEY, the same single code that HasROT tests.
            if (GameControlDll.STEERINGWHEEL_TYPE.BENTLEY == SteeringWheelType)      // Bentley is triggered by a tune and audio module on the steering wheel 
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether the specified steering wheel type has a rotation sensor.
        /// </summary>
        /// <param name="SteeringWheelType">The steering wheel type.</param>
        /// <returns>True if the steering wheel type has a rotation sensor, otherwise false.</returns>
        public static bool HasROT(short SteeringWheelType)
        {
            // True only for BENTLEY, so HasBIL and HasROT always agree.
            if (GameControlDll.STEERINGWHEEL_TYPE.BENTLEY == SteeringWheelType)      // Bentley has Rotation Steering Wheel
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks if the specified steering wheel type has a settable advance paddle module.
        /// </summary>
        /// <param name="SteeringWheelType">The type of the steering wheel.</param>
        /// <param name="IsWheelRimAdvancedPaddleConnected">Indicates whether the wheel rim advanced paddle is connected.</param>
        /// <returns>True if the steering wheel type has a settable advance paddle module and the wheel rim advanced paddle is connected; otherwise, false.</returns>
        public static bool HasSettableAdvancePaddleModule(short SteeringWheelType, bool IsWheelRimAdvancedPaddleConnected) {
            // Unlike HasAdvancePaddleModule, both conditions must hold here: the rim must be one
            // of the five hub-style codes listed, and the paddle flag must be set. A set flag on
            // any other rim returns false.
            if ((GameControlDll.STEERINGWHEEL_TYPE.PRHUB == SteeringWheelType) ||
                (GameControlDll.STEERINGWHEEL_TYPE.CSWRUH == SteeringWheelType) ||
                (GameControlDll.STEERINGWHEEL_TYPE.PSWBMW == SteeringWheelType) ||
                (GameControlDll.STEERINGWHEEL_TYPE.CSWRUHX == SteeringWheelType) ||
                (GameControlDll.STEERINGWHEEL_TYPE.CSUHV2 == SteeringWheelType))
            {
                if (IsWheelRimAdvancedPaddleConnected == true)
                {
                    // This is reached only for the five listed rims.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Determines if the specified steering wheel type is a revolution LED single.
        /// </summary>
        /// <param name="SteeringWheelType">The type of the steering wheel.</param>
        /// <returns>True if the steering wheel type is a revolution LED single, false otherwise.</returns>
        public static bool IsSteeringWheelRevLedSingle(short SteeringWheelType)
        {
            // These four rim codes use a single rev LED. RevLedSingleGet returns -1 for every rim
            // outside this list.
            return (SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSLRP1X ||  //CSL Steering Wheel P1 for XBOX ONE
                    SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSLRP1PS4 ||// CSL Steering Wheel P1 for PlayStation® 4
                    SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSLRWRC ||  // CSL Steering Wheel WRC
                    SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.ARCEE);     // Arcee Steering Wheel
        }

        /// <summary>
        /// Retrieves the index of the single LED color for the revolution.
        /// </summary>
        /// <param name="SteeringWheelType">The type of the steering wheel.</param>
        /// <param name="LedColor0">The LED color at index 0.</param>
        /// <param name="LedColor3">The LED color at index 3.</param>
        /// <param name="LedColor6">The LED color at index 6.</param>
        /// <returns>The index of the single LED color for the revolution, or -1 if not found.</returns>
        public static int RevLedSingleGet(short SteeringWheelType, int LedColor0, int LedColor3, int LedColor6)
        {
            // -1 is the no-LED result. It is returned for rims outside the single-LED list and
            // when all three colours are OFF.
            int index = -1;

            if (IsSteeringWheelRevLedSingle(SteeringWheelType))
            {
                // The colours are checked in the order 0, 3, 6, and the first one that is not OFF
                // decides, with the index reversed: a lit LedColor0 gives 6, LedColor3 gives 3 and
                // LedColor6 gives 0. For example, colours OFF, lit, lit give 3, because LedColor3
                // is tested before LedColor6.
                if (LedColor0 != GameControlDll.FS_LED_COLOR.OFF)
                {
                    index = 6;
                }
                else if (LedColor3 != GameControlDll.FS_LED_COLOR.OFF)
                {
                    index = 3;
                }
                else if (LedColor6 != GameControlDll.FS_LED_COLOR.OFF)
                {
                    index = 0;
                }
                else
                {
                    index = -1;
                }
            }
            // For rims outside the single-LED list the colours are never examined and the initial
            // -1 comes back.
            return index;
        }

        /// <summary>
        /// Checks if steering rumble is supported for the given steering wheel type.
        /// </summary>
        /// <param name="SteeringWheelType">The type of steering wheel.</param>
        /// <returns>True if steering rumble is supported, false otherwise.</returns>
        public static bool IsSteeringRumbleSupported(short SteeringWheelType)
        {
            // Only these five rim codes support rumble. A button module cannot add rumble, since
            // the method takes no module argument.
            if ((GameControlDll.STEERINGWHEEL_TYPE.CSWRBMW == SteeringWheelType) ||     // ClubSport Steering Wheel BMW M3 GT2
                (GameControlDll.STEERINGWHEEL_TYPE.CSWRFORM == SteeringWheelType) ||    // ClubSport Steering Wheel Formula V1
                (GameControlDll.STEERINGWHEEL_TYPE.CSWRPORSCHE == SteeringWheelType) || // ClubSport Steering Wheel Porsche 918 RSR
                (GameControlDll.STEERINGWHEEL_TYPE.CSWRFORMV2 == SteeringWheelType) ||
                (GameControlDll.STEERINGWHEEL_TYPE.CSSWF1ESV2 == SteeringWheelType))      // ClubSport Steering Wheel F1® Esports V2
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Determines if the wheel rim RGB LED is supported for the given steering wheel type.
        /// </summary>
        /// <param name="SteeringWheelType">The type of the steering wheel.</param>
        /// <param name="ButtonModuleType">The button module type.</param>
        /// <returns>True if the wheel rim RGB LED is supported, false otherwise.</returns>
        public static bool IsWheelRimRGBLedSupported(short SteeringWheelType, int ButtonModuleType)
        {
            // Four rims qualify, or a PBME or PBMR module; either module makes any rim qualify.
            if ((GameControlDll.STEERINGWHEEL_TYPE.CSWRFORMV2 == SteeringWheelType) || // ClubSport Steering Wheel Formula V2
                (GameControlDll.STEERINGWHEEL_TYPE.CSSWF1ESV2 == SteeringWheelType) ||    // ClubSport Steering Wheel F1® Esports V2
                (GameControlDll.STEERINGWHEEL_TYPE.GTSWX == SteeringWheelType) ||      // GT Steering Wheel X
                (GameControlDll.STEERINGWHEEL_TYPE.BENTLEY == SteeringWheelType) ||   // Podium Steering Wheel Bentley GT3
                (GameControlDll.BUTTON_MODULE_TYPE.PBME == ButtonModuleType) ||      // Podium Button Module Endurance
                (GameControlDll.BUTTON_MODULE_TYPE.PBMR == ButtonModuleType))        // Podium Button Module Rally
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks if the wheel rim button LED is supported based on the steering wheel type and module type.
        /// </summary>
        /// <param name="SteeringWheelType">The type of the steering wheel.</param>
        /// <param name="ModuleType">The module type.</param>
        /// <returns>True if the wheel rim button LED is supported, false otherwise.</returns>
        public static bool IsWheelRimButtonLedSupported(short SteeringWheelType, int ModuleType)
        {
            // Only PSWBMW or a PBMR module qualifies. A PBME module alone does not, even though it
            // enables RGB LEDs in IsWheelRimRGBLedSupported.
            bool retval = false;
            if ((GameControlDll.STEERINGWHEEL_TYPE.PSWBMW == SteeringWheelType) ||// Podium Steering Wheel BMW M4 GT3, LED display sliders
                (GameControlDll.BUTTON_MODULE_TYPE.PBMR == ModuleType))         // Podium Button Module Rally
            {
                retval = true;
            }
            return retval;
        }

        /// <summary>
        /// Gets a value indicating whether the brightness is supported based on the steering wheel type and button module type.
        /// </summary>
        /// <param name="SteeringWheelType">The type of the steering wheel.</param>
        /// <param name="ButtonModuleType">The button module type.</param>
        /// <returns>True if the brightness is supported, false otherwise.</returns>
        public static bool GetIsBrightnessSupported(short SteeringWheelType, int ButtonModuleType)
        {
            // A PBME module overrides the rim check and always returns true.
            if (ButtonModuleType == GameControlDll.BUTTON_MODULE_TYPE.PBME) // Podium Button Module Endurance
            {
                return true;
            }
            else
            {
                // For any other module the default is true, and only the listed raw rim codes
                // switch it off. For example, 10 or 19 return true, 15 or 902 return false, and
                // codes outside every range, such as 0 or -1, return true.
                bool retval = true;

                if (((SteeringWheelType >= 1) && (SteeringWheelType <= 9)) ||
                    ((SteeringWheelType >= 11) && (SteeringWheelType <= 18)) ||
                    (SteeringWheelType == 20) ||
                    (SteeringWheelType == 23) ||
                    (SteeringWheelType == 24) ||
                    (SteeringWheelType == 902))
                {
                    retval = false;
                }
                return retval;
            }
        }

        /// <summary>
        /// Determines whether the specified wheel base type supports the wheel base transducer.
        /// </summary>
        /// <param name="BaseType">The type of the wheel base.</param>
        /// <param name="WheelType">The type of the wheel.</param>
        /// <returns>True if the wheel base transducer is supported; otherwise, false.</returns>
        public static bool IsWheelBaseTransducerSupported(short BaseType, short WheelType)
        {
            // The list is identical to IsDDBase, and WheelType does not affect the answer.
            if (GameControlDll.BASE_TYPE.PDD1 == BaseType ||        // Podium DD1
                GameControlDll.BASE_TYPE.PDD1_PS4 == BaseType ||    //  Podium DD1 Ps4™
                GameControlDll.BASE_TYPE.PDD2 == BaseType ||        // Podium DD2
                GameControlDll.BASE_TYPE.CSLDD == BaseType ||       // CSL DD
                GameControlDll.BASE_TYPE.GTDDPRO == BaseType)       // GT DD Pro
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Converts the given gear value to its corresponding number.
        /// </summary>
        /// <param name="Gear">The gear value to convert.</param>
        /// <returns>The number representing the gear.</returns>
        public static int Gear2Num(string Gear)
        {
            // The '0' default covers strings of length 0, 2 or more than 3. It reaches the digit
            // test below and returns 0.
            char gearValue = '0'; // default

            // A three-character gear string is read from its middle character. A null string
            // throws on the Length read before any check.
            if (Gear.Length == 3)
            {
                gearValue = Gear[1];
            }

            // A one-character string is read from its only character. The two length tests cannot
            // both match, so their order does not matter.
            if (Gear.Length == 1)
            {
                gearValue = Gear[0];
            }

            // Neutral maps to 0, upper or lower case.
            if ((gearValue == 'n') || (gearValue == 'N'))
            {
                return 0;
            }

            // Reverse maps to -1, upper or lower case, and is the only negative result.
            if ((gearValue == 'r') || (gearValue == 'R'))
            {
                return -1;
            }

            // Subtracting 48, the character code of '0', turns a digit character into its value:
            // '5' gives 53 - 48 = 5. So "x7y" gives 7, while "N" and "n" give 0 from the test
            // above.
            if (gearValue >= '0' && gearValue <= '9')
            {
                return gearValue - 48;
            }

            // Any other character, such as a letter other than N or R, also maps to 0. That is the
            // same value as neutral, so callers cannot tell the two apart.
            return 0;
        }

    }
}
