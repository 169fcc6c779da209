/*
 * Groups the service's device adapters into one object, one settable property per feature. Each
 * property starts with its No-prefixed adapter rather than null, so callers can use any feature
 * without null checks. Setup code installs a working adapter by assigning the matching property.
 */
using GameControlService.Features.Feature_ButtonLed;
using GameControlService.Features.Feature_Led;
using GameControlService.Features.Feature_TuningMenu;

namespace GameControlService.Features
{
    public class DeviceAdapterAggregation
    {
        public IDisplayLedAdapter DisplayLed { get; set; } = new NoDisplayLedDeviceAdapter();
        public ILedAdapter FlagLed { get; set; } = new NoLedDeviceAdapter();
        public ILedAdapter RevLedWheel { get; set; } = new NoLedDeviceAdapter();
        public ILedAdapter RevLedBase { get; set; } = new NoLedDeviceAdapter();
        public IDeviceITMAdapter ITM { get; set; } = new NoITMDeviceAdapter();
        public IDeviceAdapterTuningMenu TuningMenu { get; set; } = new NoTuningMenuAdapter();
        /// <summary>
        /// Wheel, pedal and pedal-over-USB vibration are separate slots that share one interface,
        /// so each can be replaced on its own.
        /// </summary>
        public IDeviceAdapterVibration VibrationWheel { get; set; } = new NoVibrationDeviceAdapter();
        public IDeviceAdapterVibration VibrationPedal { get; set; } = new NoVibrationDeviceAdapter();
        public IDeviceAdapterVibration VibrationPedalViaUsb { get; set; } = new NoVibrationDeviceAdapter();

        public IDeviceAdapterInput Input { get; set; } = new NoInputDeviceAdapter();
        public IDeviceAdapterFFB FFB { get; set; } = new NoDeviceAdapterFFB();

        public IDeviceAdapterButtonLed ButtonLed { get; set; } = new NoButtonLedDeviceAdapter();
    }
}
