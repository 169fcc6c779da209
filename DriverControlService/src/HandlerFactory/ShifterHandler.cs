using DalviDex;
using DalviDex.Model;
using MqttPublisher;

namespace DriverControlService.HandlerFactory
{
    public class ShifterHandler : IMessageHandler
    {
        private ShifterSettingsModel? _receviedTuningSettings;
        private JalnerioMain? _jalnerioMain;
        public void Handle(string messageData, JalnerioMain jalnerioMain)
        {
            try
            {
                _receviedTuningSettings = JSONHelper.DeSerializeDtoToJSON<ShifterSettingsModel>(messageData);
                _jalnerioMain = jalnerioMain;
                if (_receviedTuningSettings is not null && _receviedTuningSettings is not null)
                {
                    _jalnerioMain.UpdateShifterSettings(_receviedTuningSettings);
                }
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Instance.LogAsync("DriverControlService : ShifterHandler:Error Message: " + e.Message + e.InnerException?.ToString(), true);
            }
        }
    }
}
