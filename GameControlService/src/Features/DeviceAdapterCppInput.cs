/*
 * Converts the global calibration angle into a wheel rim angle in whole degrees, centred on zero.
 */
using DalviDex;

namespace GameControlService.Features
{
    public class DeviceAdapterCppInput : IDeviceAdapterInput
    {
        string _DeviceWheelName = "";

        public DeviceAdapterCppInput(string deviceName)
        {
            _DeviceWheelName = deviceName;
        }

        /// <summary>
        /// Get Wheel Rim Angle.
        /// 65535 = 900 deg
        /// </summary>
        public int WheelRimAngleGet()
        {
            int CalibrationAngle = GLOBAL.CalibrationAngle;

            // 1. Remapping to -450 ... 450;
            // 2. Round to int.
            return (int)(((900 * CalibrationAngle / 65535d) + 0.5)) - 450;
        }
    }
}
