/*
 * Parses the message JSON into a ShifterSettingsModel and passes it to
 * JalnerioMain.UpdateShifterSettings. A null parse result sends nothing, and exceptions are caught
 * and logged.
 */
using DalviDex;
using DalviDex.Model;
using MqttPublisher;

namespace DriverControlService.HandlerFactory
{
    public class ShifterHandler : IMessageHandler
    {
        private ShifterSettingsModel? _receviedShifterSettings;
        private JalnerioMain? _jalnerioMain;
        public void Handle(string messageData, JalnerioMain jalnerioMain)
        {
            try
            {
                // If the parser throws, the field keeps the settings from the previous message and
                // no update is made.
                _receviedShifterSettings = JSONHelper.DeSerializeDtoToJSON<ShifterSettingsModel>(messageData);
                _jalnerioMain = jalnerioMain;
                if (_receviedShifterSettings is not null && _receviedShifterSettings is not null)
                {
                    _jalnerioMain.UpdateShifterSettings(_receviedShifterSettings);
                }
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Instance.LogAsync("DriverControlService : ShifterHandler:Error Message: " + e.Message + e.InnerException?.ToString(), true);
            }
        }
    }
}
