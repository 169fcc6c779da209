/*
 * Turns the message JSON into a FirmwareUpdateActionModel and passes it to
 * JalnerioMain.UpdateFirmwareAction. A null parse result or a null JalnerioMain skips the call,
 * and exceptions from parsing or the update are logged instead of thrown.
 */
using DalviDex;
using DalviDex.Model;
using MqttPublisher;

namespace DriverControlService.HandlerFactory
{
    public class FirmwareUpdateHandler : IMessageHandler
    {
        private FirmwareUpdateActionModel? _receivedAction;
        private JalnerioMain? _jalnerioMain;
        public void Handle(string messageData, JalnerioMain jalnerioMain)
        {
            try
            {
                // The parsed model is stored in a field that each call replaces, even when parsing
                // yields null.
                _receivedAction = JSONHelper.DeSerializeDtoToJSON<FirmwareUpdateActionModel>(messageData);
                _jalnerioMain = jalnerioMain;
                if (_receivedAction is not null && _jalnerioMain is not null)
                {
                    _jalnerioMain.UpdateFirmwareAction(_receivedAction);
                }
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Instance.LogAsync("DriverControlService : FirmwareUpdateHandler:Error Message: " + e.Message + e.InnerException?.ToString(), true);
            }
        }
    }
}
