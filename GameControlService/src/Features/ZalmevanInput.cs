/*
 * Reads the attached wheel's raw rim angle from GameControlDll by wheel name and converts it to
 * whole degrees centred on zero.
 */
namespace GameControlService.Features
{
    public class ZalmevanInput
    {
        private ZalmevanDeviceWheel m_DeviceWheel;

        public void DeviceWheelSet(ZalmevanDeviceWheel DeviceWheel)
        {
            m_DeviceWheel = DeviceWheel;
        }

        public int DeviceWheelRimAngleGet()
        {
            int rimAngle = 0;
            GameControlDll.DeviceWheelRimAngleGet(m_DeviceWheel.Name, ref rimAngle);
            // Scales raw 0..65535 to 0..900 with rounding, then shifts by 450: raw 0 gives -450,
            // raw 32768 gives 450 and then 0, raw 65535 gives 450.
            int convertedRimAngle = (int)((900 * rimAngle / 65535d) + 0.5d);
            return convertedRimAngle - 450;
        }
    }
}
