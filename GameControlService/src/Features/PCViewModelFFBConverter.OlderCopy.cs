/*
 * Copies the eight dynamic force-feedback values between a FeaturePropertyDynamicFFB profile and a
 * string-keyed binding container, one method for each direction. Both methods use the same key
 * strings, so renaming a key in one method without the other breaks the pairing.
 */
using GameControlService.Features;
using GameControlService.Features.Model.Converter;

namespace GameControlService.Features
{
    internal class PCViewModelFFBConverter
    {
        /// <summary>
        /// Writes eight container entries through the indexer and touches no other entries. The two
        /// enable flags go out as bools and the thresholds, angle range and strengths as ints.
        /// </summary>
        public static void FFBViewModelGet(FeaturePropertyDynamicFFB Profile, ref PCControlBindingValueContainer Container)
        {
            Container["D_OVERLAY_ENABLED"].BoolValue = Profile.SpeedDamping.SpeedDampingEnabled;
            Container["D_OVERLAY_SPEEDTHRESHOLD"].IntValue = Profile.SpeedDamping.SpeedThreshhold;
            Container["D_OVERLAY_SPEEDTHRESHOLD_MAX"].IntValue = Profile.SpeedDamping.SpeedThreshholdMax;
            Container["D_OVERLAY_WHEELANGLERANGE"].IntValue = Profile.SpeedDamping.WheelAngleRange;
            Container["D_OVERLAY_DAMPERSTRENGTH"].IntValue = Profile.SpeedDamping.DamperStrength;

            Container["REV_DRIVING_ENABLED"].BoolValue = Profile.ReverseDamping.ReverseDampingEnabled;
            Container["REV_DRIVING_DAMPERSTRENGTH"].IntValue = Profile.ReverseDamping.DamperStrength;
            Container["REV_DRIVING_FADEININTENSITY"].IntValue = Profile.ReverseDamping.FadeIntesity;
        }


        /// <summary>
        /// The nested initializers have no new, so they set members on the SpeedDamping and
        /// ReverseDamping objects the profile already holds. Those objects must be non-null after
        /// construction, or this throws.
        /// </summary>
        public static FeaturePropertyDynamicFFB FFBProfileFromContainer(PCControlBindingValueContainer Container)
        {
            return new FeaturePropertyDynamicFFB
            {
                SpeedDamping =
                {
                    SpeedDampingEnabled = Container["D_OVERLAY_ENABLED"].BoolValue,
                    SpeedThreshhold = Container["D_OVERLAY_SPEEDTHRESHOLD"].IntValue,
                    SpeedThreshholdMax = Container["D_OVERLAY_SPEEDTHRESHOLD_MAX"].IntValue,
                    WheelAngleRange = Container["D_OVERLAY_WHEELANGLERANGE"].IntValue,
                    DamperStrength = Container["D_OVERLAY_DAMPERSTRENGTH"].IntValue
                },
                ReverseDamping =
                {
                    ReverseDampingEnabled = Container["REV_DRIVING_ENABLED"].BoolValue,
                    DamperStrength = Container["REV_DRIVING_DAMPERSTRENGTH"].IntValue,
                    FadeIntesity = Container["REV_DRIVING_FADEININTENSITY"].IntValue
                }
            };

        }
    }
}
