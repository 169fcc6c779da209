/*
 * Parses the message JSON into force feedback test settings and hands them to
 * JalnerioMain.UpdateForceFeedBackTest. A null parse result sends nothing, and exceptions from
 * parsing or the update are caught and logged.
 */
using DalviDex;
using DalviDex.Model;
using MqttPublisher;

namespace DriverControlService.HandlerFactory
{
    public class ForceFeedbackTestHandler : IMessageHandler
    {
        private ForceFeedbackTestSettingsModel? _receviedforceFeedbackTestModels;
        private JalnerioMain? _jalnerioMain;

        public void Handle(string messageData, JalnerioMain jalnerioMain)
        {
            try
            {
                // Deserialization happens before the assignment, so malformed JSON that throws
                // leaves the field holding the previous message's model.
                _receviedforceFeedbackTestModels = JSONHelper.DeSerializeDtoToJSON<ForceFeedbackTestSettingsModel>(messageData);
                _jalnerioMain = jalnerioMain;
                if (_receviedforceFeedbackTestModels is not null && _receviedforceFeedbackTestModels is not null)
                {
                    _jalnerioMain.UpdateForceFeedBackTest(_receviedforceFeedbackTestModels);
                }
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Instance.LogAsync("DriverControlService : ForceFeedBackTestHandler:Error Message: " + e.Message + e.InnerException?.ToString(), true);
            }
        }
    }
}
