/*
 * Parses the message JSON into a MouseEmulationInputModel and passes it to
 * JalnerioMain.MouseEmulationSettings. A null parse result sends nothing, and exceptions are
 * caught and logged.
 */
using DalviDex;
using DalviDex.Model;
using MqttPublisher;

namespace DriverControlService.HandlerFactory
{
    public class MouseEmulationHandler : IMessageHandler
    {
        private MouseEmulationInputModel? _receviedSettings;
        private JalnerioMain? m_jalnerioMain;

        public void Handle(string messageData, JalnerioMain jalnerioMain)
        {
            try
            {
                _receviedSettings = JSONHelper.DeSerializeDtoToJSON<MouseEmulationInputModel>(messageData);
                m_jalnerioMain = jalnerioMain;
                if (_receviedSettings is not null && _receviedSettings is not null)
                {
                    // The call goes through the jalnerioMain argument; the m_jalnerioMain field
                    // only records the instance last handed in.
                    jalnerioMain.MouseEmulationSettings(_receviedSettings);
                }
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Instance.LogAsync("DriverControlService : MouseEmulationHandler:Error Message: " + e.Message + e.InnerException?.ToString(), true);
            }
        }
    }
}
