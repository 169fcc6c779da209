/*
 * Applies rev LED settings for the base. The payload is parsed into the same RevLedProfileModel
 * the wheel handler uses and passed to GameControlMain.SetRevLEDBase. Null models are skipped and
 * errors are logged at error level.
 */
using DalviDex;
using GameControlService.Model;
using LogHelper;
using MqttPublisher;

namespace GameControlService.HandlerFactory
{
    internal class RevLEDBaseHandler : IMessageHandler
    {
        private RevLedProfileModel? _receviedRevLEDBase;
        private GameControlMain _gameControlMain;

        public static event EventHandler<object>? RevEvent;

       
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                _receviedRevLEDBase = JSONHelper.DeSerializeDtoToJSON<RevLedProfileModel>(messageData);
                // The raw message and the model's ToString output are logged at info level before
                // the null check, so a payload that deserialises to null still leaves a trace.
                LOGGER.Trace(LOG_LEVEL.INFO,"GameControlService : RevLEDBaseHandler Handler:" +
                    "Message :" + messageData +
                    "Json Data :" + _receviedRevLEDBase?.ToString());
                _gameControlMain = gameControlMain;
                if (_receviedRevLEDBase != null && _receviedRevLEDBase != null)
                {
                    _gameControlMain.SetRevLEDBase(_receviedRevLEDBase);
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, $"RevLEDBaseHandler Error {ex.Message.ToString()}");
            }
        }
    }
}
