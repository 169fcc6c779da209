/*
 * Copies button LED settings between a flat, string-keyed binding container and typed LED objects,
 * in both directions. Each button's values live under keys built from a one-based button number
 * plus a suffix: "Normal" for the constant color, "RevLed" for RPM, and "Telemetry1" to
 * "Telemetry3" for three prioritized telemetry slots. The per-part Get and Set methods are
 * combined per button, and the profile methods loop over twelve buttons and add three profile-wide
 * RPM entries. Getters build new objects from the entries' values, and setters write object fields
 * back into the same entries.
 */
using LogHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameControlService.Features.Feature_ButtonLed
{
    /// <summary>
    /// Holds no state; every member is static, so callers pass the container on each call.
    /// </summary>
    public class PCViewModelButtonLedConverter
    {
        /// <summary>
        /// Reads the three telemetry slots for the button at zero-based index i. A slot is filled
        /// only when its red entry's XmlAttribute contains that slot's name; otherwise it keeps
        /// whatever a new FPButtonTelemetry starts with.
        /// </summary>
        private static FPButtonTelemetry GetTelemetryFromContainer(PCLedControlBindingValueContainer Container, int i)
        {
            // Container keys are one-based: i = 0 becomes "Button1_", so the first key below reads
            // "Button1_RedTelemetry1".
            i++;
            var fPButtonTelemetry = new FPButtonTelemetry();
            string RedSendKey1 = "Button" + i.ToString() + "_RedTelemetry1";
            string GreenSendKey1 = "Button" + i.ToString() + "_GreenTelemetry1";
            string BlueSendKey1 = "Button" + i.ToString() + "_BlueTelemetry1";
            string BrightnessSendKey1 = "Button" + i.ToString() + "_BrightnessTelemetry1";

            string RedSendKey2 = "Button" + i.ToString() + "_RedTelemetry2";
            string GreenSendKey2 = "Button" + i.ToString() + "_GreenTelemetry2";
            string BlueSendKey2 = "Button" + i.ToString() + "_BlueTelemetry2";
            string BrightnessSendKey2 = "Button" + i.ToString() + "_BrightnessTelemetry2";

            string RedSendKey3 = "Button" + i.ToString() + "_RedTelemetry3";
            string GreenSendKey3 = "Button" + i.ToString() + "_GreenTelemetry3";
            string BlueSendKey3 = "Button" + i.ToString() + "_BlueTelemetry3";
            string BrightnessSendKey3 = "Button" + i.ToString() + "_BrightnessTelemetry3";

            // Each slot's red entry also carries the slot's channel in XmlAttributeValue, so both
            // the guard and the channel come from it.
            if (Container[RedSendKey1].XmlAttribute.Contains("Telemetry1"))
            {
                var colorTelemetry1 = new FPButtonLedColor()
                {
                    Red = (uint)Container[RedSendKey1].IntValue,
                    Green = (uint)Container[GreenSendKey1].IntValue,
                    Blue = (uint)Container[BlueSendKey1].IntValue,
                    Brigthness = (uint)Container[BrightnessSendKey1].IntValue
                };
                fPButtonTelemetry.HighPrio.LedColor = colorTelemetry1;
                // The integer in XmlAttributeValue is taken as the TelmetryChannel value, matching
                // the cast back to int in SetTelemetryToContainer.
                fPButtonTelemetry.HighPrio.Channel = (TelmetryChannel)Container[RedSendKey1].XmlAttributeValue;
            }

            // Slot 2 maps to MedPrio and slot 3 to LowPrio. The three checks are independent, so
            // any mix of slots can be filled.
            if (Container[RedSendKey2].XmlAttribute.Contains("Telemetry2"))
            {
                var colorTelemetry2 = new FPButtonLedColor()
                {
                    Red = (uint)Container[RedSendKey2].IntValue,
                    Green = (uint)Container[GreenSendKey2].IntValue,
                    Blue = (uint)Container[BlueSendKey2].IntValue,
                    Brigthness = (uint)Container[BrightnessSendKey2].IntValue
                };
                fPButtonTelemetry.MedPrio.LedColor = colorTelemetry2;
                fPButtonTelemetry.MedPrio.Channel = (TelmetryChannel)Container[RedSendKey2].XmlAttributeValue;
            }


            if (Container[RedSendKey3].XmlAttribute.Contains("Telemetry3"))
            {
                var colorTelemetry3 = new FPButtonLedColor()
                {
                    Red = (uint)Container[RedSendKey3].IntValue,
                    Green = (uint)Container[GreenSendKey3].IntValue,
                    Blue = (uint)Container[BlueSendKey3].IntValue,
                    Brigthness = (uint)Container[BrightnessSendKey3].IntValue
                };
                fPButtonTelemetry.LowPrio.LedColor = colorTelemetry3;
                fPButtonTelemetry.LowPrio.Channel = (TelmetryChannel)Container[RedSendKey3].XmlAttributeValue;
            }


            return fPButtonTelemetry;
        }

        /// <summary>
        /// Mirrors GetTelemetryFromContainer with the same zero-based index. Each slot is written
        /// only when the container's red entry passes the same XmlAttribute check, so slots that
        /// fail it are skipped.
        /// </summary>
        public static void SetTelemetryToContainer(PCLedControlBindingValueContainer Container, int i, FPButtonTelemetry telemetry)
        {
            i++;
            string RedSendKey1 = "Button" + i.ToString() + "_RedTelemetry1";
            string GreenSendKey1 = "Button" + i.ToString() + "_GreenTelemetry1";
            string BlueSendKey1 = "Button" + i.ToString() + "_BlueTelemetry1";
            string BrightnessSendKey1 = "Button" + i.ToString() + "_BrightnessTelemetry1";

            string RedSendKey2 = "Button" + i.ToString() + "_RedTelemetry2";
            string GreenSendKey2 = "Button" + i.ToString() + "_GreenTelemetry2";
            string BlueSendKey2 = "Button" + i.ToString() + "_BlueTelemetry2";
            string BrightnessSendKey2 = "Button" + i.ToString() + "_BrightnessTelemetry2";

            string RedSendKey3 = "Button" + i.ToString() + "_RedTelemetry3";
            string GreenSendKey3 = "Button" + i.ToString() + "_GreenTelemetry3";
            string BlueSendKey3 = "Button" + i.ToString() + "_BlueTelemetry3";
            string BrightnessSendKey3 = "Button" + i.ToString() + "_BrightnessTelemetry3";

            if (Container[RedSendKey1].XmlAttribute.Contains("Telemetry1"))
            {
                Container[RedSendKey1].IntValue = (int)telemetry.HighPrio.LedColor.Red;
                Container[GreenSendKey1].IntValue = (int)telemetry.HighPrio.LedColor.Green;
                Container[BlueSendKey1].IntValue = (int)telemetry.HighPrio.LedColor.Blue;
                Container[BrightnessSendKey1].IntValue = (int)telemetry.HighPrio.LedColor.Brigthness;
                // The channel goes into the red entry, the same place the getter reads it from.
                Container[RedSendKey1].XmlAttributeValue = (int)telemetry.HighPrio.Channel;
            }

            if (Container[RedSendKey2].XmlAttribute.Contains("Telemetry2"))
            {
                Container[RedSendKey2].IntValue = (int)telemetry.MedPrio.LedColor.Red;
                Container[GreenSendKey2].IntValue = (int)telemetry.MedPrio.LedColor.Green;
                Container[BlueSendKey2].IntValue = (int)telemetry.MedPrio.LedColor.Blue;
                Container[BrightnessSendKey2].IntValue = (int)telemetry.MedPrio.LedColor.Brigthness;
                Container[RedSendKey2].XmlAttributeValue = (int)telemetry.MedPrio.Channel;
            }


            if (Container[RedSendKey3].XmlAttribute.Contains("Telemetry3"))
            {
                Container[RedSendKey3].IntValue = (int)telemetry.LowPrio.LedColor.Red;
                Container[GreenSendKey3].IntValue = (int)telemetry.LowPrio.LedColor.Green;
                Container[BlueSendKey3].IntValue = (int)telemetry.LowPrio.LedColor.Blue;
                Container[BrightnessSendKey3].IntValue = (int)telemetry.LowPrio.LedColor.Brigthness;
                Container[RedSendKey3].XmlAttributeValue = (int)telemetry.LowPrio.Channel;
            }
        }

        /// <summary>
        /// Builds the RPM settings for one button. The raw, percentage and mode keys resolve to the
        /// same strings as the red, green and blue RevLed keys. One entry therefore holds both a
        /// color component in IntValue and a threshold or flag; for example, i = 2 uses
        /// "Button3_RedRevLed" for red and the raw threshold.
        /// </summary>
        public static FPButtonLedRPM GetRPMFromContainer(PCLedControlBindingValueContainer Container, int i)
        {
            i++;
            string pre = "Button" + i.ToString() + "_";
            string RedRevLed = pre + "RedRevLed";
            string GreenRevLed = pre + "GreenRevLed";
            string BlueRevLed = pre + "BlueRevLed";
            string BrightnessRevLed = pre + "BrightnessRevLed";
            string RawRevLed = "Button" + i.ToString() + "_RedRevLed";
            string PercentageRevLed = "Button" + i.ToString() + "_GreenRevLed";
            string ModeRevLed = pre + "BlueRevLed";


            var fPButtonLedRPM = new FPButtonLedRPM();
            var color = new FPButtonLedColor()
            {
                Red = (uint)Container[RedRevLed].IntValue,
                Green = (uint)Container[GreenRevLed].IntValue,
                Blue = (uint)Container[BlueRevLed].IntValue,
                Brigthness = (uint)Container[BrightnessRevLed].IntValue,
            };

            fPButtonLedRPM.RawThreshhold = (uint)Container[RawRevLed].RevLedValue;
            fPButtonLedRPM.PrecentageThreshhold = (uint)Container[PercentageRevLed].RevLedValue;
            // The mode counts as enabled only when the value is exactly 1; 0 or any other value
            // reads as disabled.
            fPButtonLedRPM.RevLedModeEnabled = Container[ModeRevLed].XmlAttributeValue == 1;
            fPButtonLedRPM.Color = color;

            return fPButtonLedRPM;
        }

        /// <summary>
        /// Despite its name, this writes into the container, reversing GetRPMFromContainer over the
        /// same shared entries. IntValue and RevLedValue of one entry are set separately, so the
        /// color and threshold don't overwrite each other.
        /// </summary>
        public static void SetRPMFromContainer(PCLedControlBindingValueContainer Container, int i, FPButtonLedRPM RPMButton)
        {
            i++;
            string pre = "Button" + i.ToString() + "_";
            string RedRevLed = pre + "RedRevLed";
            string GreenRevLed = pre + "GreenRevLed";
            string BlueRevLed = pre + "BlueRevLed";
            string BrightnessRevLed = pre + "BrightnessRevLed";
            string RawRevLed = "Button" + i.ToString() + "_RedRevLed";
            string PercentageRevLed = "Button" + i.ToString() + "_GreenRevLed";
            string ModeRevLed = pre + "BlueRevLed";

            Container[RedRevLed].IntValue = (int)RPMButton.Color.Red;
            Container[GreenRevLed].IntValue = (int)RPMButton.Color.Green;
            Container[BlueRevLed].IntValue = (int)RPMButton.Color.Blue;
            Container[BrightnessRevLed].IntValue = (int)RPMButton.Color.Brigthness;

            // The raw threshold is cast to float for RevLedValue, and the getter casts RevLedValue
            // back to uint.
            Container[RawRevLed].RevLedValue = (float)RPMButton.RawThreshhold;
            Container[PercentageRevLed].RevLedValue = RPMButton.PrecentageThreshhold;
            // Storing exactly 1 or 0 lets the getter's == 1 test read the flag back unchanged.
            Container[ModeRevLed].XmlAttributeValue = RPMButton.RevLedModeEnabled ? 1 : 0;
        }

        /// <summary>
        /// Reads the steady color of button index i from its four "Normal" entries; i = 11 reads
        /// "Button12_RedNormal" through "Button12_BrightnessNormal".
        /// </summary>
        public static FPButtonLedColor GetConstantColorFromContainer(PCLedControlBindingValueContainer Container, int i)
        {
            i++;
            string pre = "Button" + i.ToString() + "_";
            string RedNormal = pre + "RedNormal";
            string GreenNormal = pre + "GreenNormal";
            string BlueNormal = pre + "BlueNormal";
            string BrightnessNormal = pre + "BrightnessNormal";

            var fPButtonLedColor = new FPButtonLedColor()
            {
                Red = (uint)Container[RedNormal].IntValue,
                Green = (uint)Container[GreenNormal].IntValue,
                Blue = (uint)Container[BlueNormal].IntValue,
                Brigthness = (uint)Container[BrightnessNormal].IntValue,
            };

            return fPButtonLedColor;
        }

        public static void SetConstantColorToContainer(PCLedControlBindingValueContainer Container, int j, FPButtonLedColor Color)
        {
            // Same zero-to-one-based shift as the other methods, kept in a new variable instead of
            // incrementing the parameter.
            var i = j + 1;
            string pre = "Button" + i.ToString() + "_";
            string RedNormal = pre + "RedNormal";
            string GreenNormal = pre + "GreenNormal";
            string BlueNormal = pre + "BlueNormal";
            string BrightnessNormal = pre + "BrightnessNormal";

            Container[RedNormal].IntValue = (int)Color.Red;
            Container[GreenNormal].IntValue = (int)Color.Green;
            Container[BlueNormal].IntValue = (int)Color.Blue;
            Container[BrightnessNormal].IntValue = (int)Color.Brigthness;

        }

        /// <summary>
        /// Assembles one button from its three key groups. The order of the reads doesn't matter
        /// because none of them changes the container.
        /// </summary>
        public static FPButtonLed GetButtonLedFromContainer(PCLedControlBindingValueContainer Container, int i)
        {
            return new FPButtonLed
            {
                ConstantColor = GetConstantColorFromContainer(Container, i),
                RPM = GetRPMFromContainer(Container, i),
                Telemetry = GetTelemetryFromContainer(Container, i)
            };
        }

        /// <summary>
        /// Writes a button back. The "Normal", "RevLed" and "Telemetry" keys don't overlap, so no
        /// step overwrites values written by another.
        /// </summary>
        public static void SetButtonLedToContainer(PCLedControlBindingValueContainer Container, int i, FPButtonLed Button)
        {
            SetConstantColorToContainer(Container, i, Button.ConstantColor);
            SetRPMFromContainer(Container, i, Button.RPM);
            SetTelemetryToContainer(Container, i, Button.Telemetry);
        }



        /// <summary>
        /// Fills the caller's profile in place through ref and also returns that same instance.
        /// Indices 0 to 11 become container buttons 1 to 12; then the raw RPM range and the
        /// raw-mode flag are read from fixed keys shared by all buttons.
        /// </summary>
        public static FPButtonLedProfile GetButtonLedProfileFromContainer(PCLedControlBindingValueContainer Container, ref FPButtonLedProfile Profile)
        {
            var buttons = new List<FPButtonLed>();
            foreach (int i in Enumerable.Range(0, 12))
            {
                buttons.Add(GetButtonLedFromContainer(Container, i));
            }

            // The twelve-entry list is handed over in one call, after every button has been read.
            Profile.SetCurrentButtonLeds(buttons);

            Profile.MaxRawRevLed = (uint)Container["RPM_SLIDER_RAW_RPM_MAX"].IntValue;
            Profile.MinRawRevLed = (uint)Container["RPM_SLIDER_RAW_RPM_MIN"].IntValue;
            Profile.RawModeEnabled = Container["RPM_RAW_ENABLED"].BoolValue;
            return Profile;
        }

        /// <summary>
        /// Writes the profile into the container; entry i of GetCurrentButtonLeds goes to button i
        /// + 1.
        /// </summary>
        public static void SetButtonLedProfileToContainer(PCLedControlBindingValueContainer Container, FPButtonLedProfile Profile)
        {
            try
            {
                foreach (int i in Enumerable.Range(0, 12))
                {
                    // Indexing up to 11 requires the list from GetCurrentButtonLeds to hold at
                    // least twelve entries.
                    SetButtonLedToContainer(Container, i, Profile.GetCurrentButtonLeds()[i]);
                }

                // The three profile-wide values are written only after all twelve buttons have
                // been written without an exception.
                Container["RPM_SLIDER_RAW_RPM_MAX"].IntValue = (int)Profile.MaxRawRevLed;
                Container["RPM_SLIDER_RAW_RPM_MIN"].IntValue = (int)Profile.MinRawRevLed;
                Container["RPM_RAW_ENABLED"].BoolValue = Profile.RawModeEnabled;
            }
            catch (IndexOutOfRangeException e)
            {
                // Only IndexOutOfRangeException is caught; other exceptions propagate to the
                // caller. After a failure, earlier buttons stay written, while later buttons and
                // the three profile-wide entries keep their old values. The error is logged and
                // not rethrown.
                LOGGER.Trace(LOG_LEVEL.ERROR, $"PCViewModelButtonLedConverter: | SetButtonLedProfileToContainer Failedin Ctach Block! {e.Message.ToString()}");
            }
        }
    }
}
