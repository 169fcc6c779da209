/*
 * Parses the message JSON into a HandBrakeSettingsModel and passes it to
 * JalnerioMain.UpdateHandBrakeSettings. When parsing returns null nothing is sent, and exceptions
 * are logged instead of escaping Handle.
 */
using DalviDex;
using DalviDex.Model;
using MqttPublisher;

namespace DriverControlService.HandlerFactory
{
    public class HandBrakeHandler : IMessageHandler
    {
        private HandBrakeSettingsModel? _receviedHandBrakeSettings;
        private JalnerioMain? _jalnerioMain;
        public void Handle(string messageData, JalnerioMain jalnerioMain)
        {
            try
            {
                // If parsing throws, the assignment never completes, so the field keeps the
                // settings from the previous message.
                _receviedHandBrakeSettings = JSONHelper.DeSerializeDtoToJSON<HandBrakeSettingsModel>(messageData);
                _jalnerioMain = jalnerioMain;
                if (_receviedHandBrakeSettings is not null && _receviedHandBrakeSettings is not null)
                {
                    _jalnerioMain.UpdateHandBrakeSettings(_receviedHandBrakeSettings);
                }
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Instance.LogAsync("DriverControlService : HandBrakeHandler:Error Message: " + e.Message + e.InnerException?.ToString(), true);
            }
        }
    }
}
