/*
 * For any non-null message, republishes the device list and the steering state. When the text is
 * exactly "Refresh", it republishes driver version info first; exceptions are logged.
 */
using DalviDex;
using LogHelper;

namespace DriverControlService.HandlerFactory
{
    public class DeviceListHandler : IMessageHandler
    {
        private JalnerioMain? _jalnerioMain;
        public void Handle(string messageData, JalnerioMain jalnerioMain)
        {
            try
            {
                _jalnerioMain = jalnerioMain;
                // A null message publishes nothing. Any other text, even an empty string, reaches
                // the device list and steering state publishes.
                if (messageData != null)
                {
                    if (messageData == "Refresh")
                    {
                        jalnerioMain.PublishDriverVersionInfo();
                    }
                    _jalnerioMain.PublishDeviceList();
                    _jalnerioMain.RepublishSteeringStateToUI();
                }
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Instance.LogAsync("DriverControlService : DeviceListHandler:Error Message: " + e.Message + e.InnerException?.ToString(), true);
            }
        }
    }
}
