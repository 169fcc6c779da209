/*
 * Copies a dynamic force-feedback profile to and from a binding container keyed by fixed names:
 * the speed-damping overlay settings under the D_OVERLAY_ keys and the reverse-damping settings
 * under the REV_DRIVING_ keys. FFBViewModelGet fills existing container entries from a profile,
 * and FFBProfileFromContainer builds a fresh profile from the same eight entries, so a round trip
 * keeps those eight fields.
 */

namespace GameControlService.Features
{
    internal class PCViewModelFFBConverter
    {
        /// <summary>
        /// Writes only into entries already in the container; the ref parameter itself is never
        /// reassigned.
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

        public static FeaturePropertyDynamicFFB FFBProfileFromContainer(PCControlBindingValueContainer Container)
        {
            // The nested initializers have no new, so they set members on the SpeedDamping and
            // ReverseDamping objects the profile's constructor already created. If either object
            // were null, this would throw NullReferenceException.
            FeaturePropertyDynamicFFB Profile = new FeaturePropertyDynamicFFB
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

            return Profile;
        }
    }

}
