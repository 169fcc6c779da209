/*
 * Parses the message JSON into a SoftwareUpdateActionModel and passes it to
 * JalnerioMain.UpdateSoftwareAction. A null JalnerioMain or a null parse result ends the call
 * without action, and exceptions are logged.
 */
using DalviDex;
using DalviDex.Model;
using MqttPublisher;
namespace DriverControlService.HandlerFactory
{
    public class SoftwareUpdateHandler : IMessageHandler
    {
        private SoftwareUpdateActionModel? _receviedAction;
        private JalnerioMain? _jalnerioMain;
        public void Handle(string messageData, JalnerioMain jalnerioMain)
        {
            try
            {
                // Parsing runs before the JalnerioMain null check, so malformed JSON is logged
                // even when there is no JalnerioMain to act on.
                _receviedAction = JSONHelper.DeSerializeDtoToJSON<SoftwareUpdateActionModel>(messageData);
                if (jalnerioMain is null)
                {
                    return;
                }
                _jalnerioMain = jalnerioMain;
                if (_receviedAction is not null && _receviedAction is not null)
                {
                    _jalnerioMain.UpdateSoftwareAction(_receviedAction);
                }
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Instance.LogAsync("DriverControlService : BaseWheelTuningIndexChangeHandler:Error Message: " + e.Message + e.InnerException?.ToString(), true);
            }
        }
    }
}
