/*
 * Parses the message JSON into a PedalsSettingsModel and passes it to
 * JalnerioMain.UpdatePedalsSettings. Nothing is sent when parsing returns null, and exceptions are
 * caught and logged.
 */
using DalviDex;
using DalviDex.Model;
using MqttPublisher;

namespace DriverControlService.HandlerFactory
{
    public class PedalsUSBAdaptorHandler : IMessageHandler
    {
        private PedalsSettingsModel? _receviedPedalsModels;
        private JalnerioMain? m_jalnerioMain;
        public void Handle(string messageData, JalnerioMain jalnerioMain)
        {
            try
            {
                // The model field is overwritten on each successful parse, including with null, so
                // it holds only the latest message's settings.
                _receviedPedalsModels = JSONHelper.DeSerializeDtoToJSON<PedalsSettingsModel>(messageData);
                m_jalnerioMain = jalnerioMain;
                if (_receviedPedalsModels is not null && _receviedPedalsModels is not null)
                {
                    m_jalnerioMain.UpdatePedalsSettings(_receviedPedalsModels);
                }
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Instance.LogAsync("DriverControlService : PedalsSettingsModel PedalsHandler:Error Message: " + e.Message + e.InnerException?.ToString(), true);
            }
        }
    }
}
