/*
 * Groups one adapter per device feature into a single object that feature code can share. Every
 * property starts as the matching No adapter, so a property holds null only if a caller assigns
 * null. A feature whose hardware is absent still has an object to call.
 */
using GameControlService.Features.Feature_ButtonLed;
using GameControlService.Features.Feature_Led;
using GameControlService.Features.Feature_TuningMenu;
using Newtonsoft.Json.Bson;

namespace GameControlService.Features
{
    /// <summary>
    /// This class contains all device adapters a feature provider may need. This way we can spare additional object references.
    /// Note: Whenever a new device feature adapter is needed just add a member here and initialize it with the default feature adapter.
    /// </summary>
    public class DeviceAdapterAggregation
    {
        // Display Led feature
        public IDisplayLedAdapter DisplayLed { get; set; } = new NoDisplayLedDeviceAdapter();
        // Led feature
        public ILedAdapter FlagLed { get; set; } = new NoLedDeviceAdapter();
        /// <summary>
        /// Wheel and base rev LEDs use the same interface but separate slots, so each can be
        /// replaced independently.
        /// </summary>
        public ILedAdapter RevLedWheel { get; set; } = new NoLedDeviceAdapter();
        public ILedAdapter RevLedBase { get; set; } = new NoLedDeviceAdapter();

        // ITM feature
        public IDeviceITMAdapter ITM { get; set; } = new NoITMDeviceAdapter();

        // Tuning menu feature
        public IDeviceAdapterTuningMenu TuningMenu { get; set; } = new NoTuningMenuAdapter();

        // Vibration motor feature
        public IDeviceAdapterVibration VibrationWheel { get; set; } = new NoVibrationDeviceAdapter();
        /// <summary>
        /// Pedal vibration has two slots, one named for a USB connection; assigning one leaves the
        /// other at its default.
        /// </summary>
        public IDeviceAdapterVibration VibrationPedal { get; set; } = new NoVibrationDeviceAdapter();
        public IDeviceAdapterVibration VibrationPedalViaUsb { get; set; } = new NoVibrationDeviceAdapter();

        // Input Feature
        public IDeviceAdapterInput Input { get; set; } = new NoInputDeviceAdapter();

        // FFB Feature
        public IDeviceAdapterFFB FFB { get; set; } = new NoDeviceAdapterFFB();

        // Button Led feature
        public IDeviceAdapterButtonLed ButtonLed { get; set; } = new NoButtonLedDeviceAdapter();

    }
}
