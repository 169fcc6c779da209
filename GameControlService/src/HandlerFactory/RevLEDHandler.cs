/*
 * Applies rev LED settings for the wheel. The payload is parsed into a RevLedProfileModel and
 * passed to GameControlMain.SetRevLED. RevLEDBaseHandler parses the same model type but sends it
 * to the base instead. Null models are skipped and errors are logged.
 */
using DalviDex;
using GameControlService.Model;
using LogHelper;
using MqttPublisher;

namespace GameControlService.HandlerFactory
{
    internal class RevLEDHandler : IMessageHandler
    {
        private RevLedProfileModel? _receviedRevLED;
        private GameControlMain? _gameControlMain;

        public static event EventHandler<object>? RevEvent;

       
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                _receviedRevLED = JSONHelper.DeSerializeDtoToJSON<RevLedProfileModel>(messageData);
                _gameControlMain = gameControlMain;
                if (_receviedRevLED != null && _receviedRevLED != null)
                {
                    _gameControlMain.SetRevLED(_receviedRevLED);
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, $"RevLEDHandler Error {ex.Message.ToString()}");
            }
        }
    }
}
