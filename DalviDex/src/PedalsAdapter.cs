/*
 * Handles pedal settings messages. The only action is for UpdationType 1, which asks the USB pedal
 * adapter's SDK to enter bootloader mode; any other value does nothing.
 */
namespace DalviDex
{
    using System;
    using DalviDex.Model;
    using JalnerioSdkDll;
    using LogHelper;

    public class PedalsAdapter
    {
        public static void UpdatePedalsSettings(PedalsSettingsModel receivedMessage, FSDevice? m_deviceUsbPedals)
        {
            try
            {
                // Change mode
                if (receivedMessage.UpdationType == 1)
                {
                    ChangeModeOfUSBAdapter(m_deviceUsbPedals);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.LogAsync("JalnerioMain: UpdatePedalsSettings :" + ex.ToString() + ex.InnerException?.ToString(), true);
            }
        }

        // Change Bootloader mode 
        private static void ChangeModeOfUSBAdapter(FSDevice? m_deviceUsbPedals)
        {
            // With a null device no SDK call is made, but the success line is still logged.
            // Exceptions are logged together with any inner exception and are not rethrown.
            try
            {
                m_deviceUsbPedals?.Sdk.UsbAdapterBootloaderModeSet(JalnerioSdkLibAdapter.FS_DEVICE_TYPE.PEDAL);
                LogHelper.Instance.LogAsync("DalviDex :  ChangeModeOfUSBAdapter PEDAL", false);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.LogAsync("PedalsAdapter: PEDAL ChangeModeOfUSBAdapter :" + ex.ToString() + ex.InnerException?.ToString(), true);
            }
        }
    }
}
