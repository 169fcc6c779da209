/*
 * Always reports a rim angle of 0, the value DeviceAdapterCppInput returns for a calibration angle
 * of about 32768.
 */
using GameControlDll;

namespace GameControlService.Features
{
    /// <summary>
    /// Unit not connected adapter for the input feature.
    /// </summary>
    public class NoInputDeviceAdapter : IDeviceAdapterInput
    {
        #region IDeviceAdapterInput Members

        public int WheelRimAngleGet()
        {
            return 0;
        }
        #endregion

    }
}
