/*
 * Turns the global calibration angle, read as 0 to 65535, into a rim angle in degrees from -450 to
 * +450.
 */
namespace GameControlService.Features
{
    public class DeviceAdapterCppInput : IDeviceAdapterInput
    {
        private string _DeviceWheelName = "";
        public DeviceAdapterCppInput(string deviceName)
        {
            _DeviceWheelName = deviceName;
        }

        #region IDeviceAdapterInput Members
        public int WheelRimAngleGet()
        {
            int Angle = DalviDex.GLOBAL.CalibrationAngle;
            // Adding 0.5 before the int cast rounds to the nearest degree: 65535 gives 900.5,
            // truncated to 900, minus 450 is +450; 0 gives -450.
            return ((int)((double)((Angle * 900) / 65535.0) + 0.5)) - 450;
        }
        #endregion
    }
}
