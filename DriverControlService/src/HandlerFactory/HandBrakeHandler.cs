using DalviDex;
using DalviDex.Model;
using MqttPublisher;

namespace DriverControlService.HandlerFactory
{
    public class HandBrakeHandler : IMessageHandler
    {
        private HandBrakeSettingsModel? _receviedTuningSettings;
        private JalnerioMain? _jalnerioMain;
        public void Handle(string messageData, JalnerioMain jalnerioMain)
        {
            try
            {
                _receviedTuningSettings = JSONHelper.DeSerializeDtoToJSON<HandBrakeSettingsModel>(messageData);
                _jalnerioMain = jalnerioMain;
                if (_receviedTuningSettings is not null && _receviedTuningSettings is not null)
                {
                    _jalnerioMain.UpdateHandBrakeSettings(_receviedTuningSettings);
                }
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Instance.LogAsync("DriverControlService : HandBrakeHandler:Error Message: " + e.Message + e.InnerException?.ToString(), true);
            }
        }
    }
}
