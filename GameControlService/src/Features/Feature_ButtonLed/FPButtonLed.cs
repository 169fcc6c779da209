/*
 * Plain data classes describe one button's LED settings: a colour, telemetry items at three
 * priorities and an RPM rule. Each DeepCopy also copies the nested objects, so a copy shares no
 * mutable state with its source.
 */
using System.Text.Json.Serialization;

namespace GameControlService.Features.Feature_ButtonLed
{
    public class FPButtonLedColor : IDeepCopy<FPButtonLedColor>
    {
        /// <summary>
        /// When written, channel values are multiplied by 6.67 and capped at 100, so 15 is full
        /// intensity.
        /// </summary>
        public uint Red = 0;
        public uint Green= 0;
        public uint Blue= 0;
        /// <summary>
        /// Multiplied by 8.34 and capped at 100 when written, so 12 is full brightness.
        /// </summary>
        public uint Brigthness = 0;

        public FPButtonLedColor DeepCopy() { return new FPButtonLedColor { Red = this.Red, Green = this.Green, Blue = this.Blue, Brigthness = this.Brigthness }; }
        public static FPButtonLedColor CreateWhiteColor() { return new FPButtonLedColor { Red = 15, Green = 15, Blue = 15, Brigthness = 12 }; }
        public static FPButtonLedColor CreateRedColor() { return new FPButtonLedColor { Red = 15, Green = 00, Blue = 00, Brigthness = 12 }; }
        public static FPButtonLedColor CreateGreenColor() { return new FPButtonLedColor { Red = 0, Green = 15, Blue = 00, Brigthness = 12 }; }
        public static FPButtonLedColor CreateYellowColor() { return new FPButtonLedColor { Red = 15, Green = 15, Blue = 00, Brigthness = 12 }; }
        public static FPButtonLedColor CreateBlueColor() { return new FPButtonLedColor { Red = 00, Green = 00, Blue = 15, Brigthness = 12 }; }
        /// <summary>
        /// Green 5 becomes 5 × 6.67 = 33 percent, next to full red.
        /// </summary>
        public static FPButtonLedColor CreateOrangeColor() { return new FPButtonLedColor { Red = 15, Green = 05, Blue = 00, Brigthness = 12 }; }
    }


    public class FPBButtonTelemetryItem : IDeepCopy<FPBButtonTelemetryItem>
    {
        public FPBButtonTelemetryItem DeepCopy() { return new FPBButtonTelemetryItem { Channel = this.Channel, LedColor = this.LedColor.DeepCopy() }; }
        /// <summary>
        /// With UNINITIALIZED the item never changes the colour.
        /// </summary>
        public TelmetryChannel Channel = TelmetryChannel.UNINITIALIZED;
        public FPButtonLedColor LedColor = new();
    }

    public class FPButtonTelemetry : IDeepCopy<FPButtonTelemetry>
    {
        public FPButtonTelemetry DeepCopy() { return new FPButtonTelemetry { LowPrio = this.LowPrio.DeepCopy(), MedPrio = this.MedPrio.DeepCopy(), HighPrio = this.HighPrio.DeepCopy() }; }
        /// <summary>
        /// Applied low, then medium, then high, so a matching higher item overrides a lower one.
        /// </summary>
        public FPBButtonTelemetryItem LowPrio = new();
        public FPBButtonTelemetryItem MedPrio = new();
        public FPBButtonTelemetryItem HighPrio = new();
    }

    public class FPButtonLedRPM : IDeepCopy<FPButtonLedRPM>
    {
        /// <summary>
        /// Compared with a strict greater-than, so the default 0 lets any positive RPM trigger once
        /// the mode is enabled.
        /// </summary>
        public uint RawThreshhold = 0;
        /// <summary>
        /// A percentage of the game's MaxRPM; 99 means the rule fires above 99 percent.
        /// </summary>
        public uint PrecentageThreshhold = 99;
        /// <summary>
        /// Gates both the raw and the percentage RPM rule.
        /// </summary>
        public bool RevLedModeEnabled = false;
        public FPButtonLedColor Color = new();

        public FPButtonLedRPM DeepCopy()
        {
            return new FPButtonLedRPM { RawThreshhold = this.RawThreshhold, PrecentageThreshhold = this.PrecentageThreshhold, RevLedModeEnabled = this.RevLedModeEnabled, Color = this.Color.DeepCopy() };
        }
    }

    public class FPButtonLed : IDeepCopy<FPButtonLed>
    {
        public FPButtonLed DeepCopy() { return new FPButtonLed { ConstantColor = this.ConstantColor.DeepCopy(), Telemetry = this.Telemetry.DeepCopy(), RPM = this.RPM.DeepCopy() }; }
        public FPButtonLedColor ConstantColor = new();
        public FPButtonTelemetry Telemetry = new FPButtonTelemetry();
        public FPButtonLedRPM RPM = new();
    }
}
