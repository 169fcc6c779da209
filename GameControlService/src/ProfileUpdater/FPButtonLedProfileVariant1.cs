/*
 * A button-LED profile holding a raw rev-LED range that defaults to 1000 to 20000, the on/off
 * flags and the list of button LEDs, along with a DeepCopy that builds a separate instance.
 */
using System.Collections.Generic;
using System.Reflection.Metadata;
using GameControlService;
using GameControlService.Features;

namespace ProfileUpdater {
    public class FPButtonLedProfileVariant1 : ProfileBase, IDeepCopy<FPButtonLedProfileVariant1>
    {
        public uint MinRawRevLed = 1000;
        public uint MaxRawRevLed = 20000;
        public bool RawModeEnabled;
        public bool Enabled;
        public List<Feature_ButtonLed.FPButtonLed> ButtonLeds = new List<Feature_ButtonLed.FPButtonLed>();
        /// <summary>
        /// The scalar fields are copied directly, while ButtonLeds goes through BCUtility.DeepCopy
        /// rather than being assigned.
        /// </summary>
        public FPButtonLedProfileVariant1 DeepCopy()
        {
            return new FPButtonLedProfileVariant1
            {
                MinRawRevLed = MinRawRevLed,
                MaxRawRevLed = MaxRawRevLed,
                RawModeEnabled = RawModeEnabled,
                Enabled = Enabled,
                ButtonLeds = BCUtility.DeepCopy(ButtonLeds)
            };
        }
    }

}
