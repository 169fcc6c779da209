/*
 * Asks GameControlDll to refresh the attached wheel's button module and returns whether the native
 * call succeeded.
 */
namespace GameControlService.Features
{
    public class ZalmevanWheelCommand
    {
        private ZalmevanDeviceWheel m_DeviceWheel;
        public void DeviceWheelSet(ZalmevanDeviceWheel DeviceWheel)
        {
            m_DeviceWheel = DeviceWheel;
        }
        public bool ButtonModuleRefresh()
        {
            Boolean Result = false;
            // With no wheel, or a wheel whose command interface is zero, it returns false without
            // calling into the library.
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.WheelCommandInterface)
            {
                return false;
            }
            if(m_DeviceWheel != null)
            Result = GameControlDll.InterfaceWheelCommandBmeRefresh(m_DeviceWheel.WheelCommandInterface);
            if (!Result)
            {
                return false;
            }
            return true;
        }
    }



}
