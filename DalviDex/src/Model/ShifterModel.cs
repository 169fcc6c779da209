/*
 * Holds a gear shifter's identity, connection mode, calibration need and current GearPosition,
 * which starts at 0. It also defines a separate container for a single UpdationType code used for
 * settings updates.
 */
namespace DalviDex.Model
{
    public class ShifterModel
    {
        public string ShifterName { get; set; }
        public string ShifterSeries { get; set; }
        public bool IsShifterConnectedViaUsb { get; set; }
        public bool IsShifterModeHConnected { get; set; }
        public bool IsShifterModeHConnectedViaUSB { get; set; }
        public bool IsShifterViaUSBCalibrationRequired { get; set; }
        public bool IsShifterPaddlesAsShifterSQEnabled { get; set; }
        public int GearPosition { get; set; }
    }
    public class ShifterSettingsModel
    {
        public int UpdationType { get; set; }
    }
}
