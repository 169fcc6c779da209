/*
 * Applies display LED settings. The message JSON is deserialized into an LEDModel and, when an
 * object results, handed to GameControlMain.SetDisplayLED. The model and main object stay in
 * fields until the next message overwrites them, and any exception is caught and written to the
 * error log.
 */
using System;
using GameControlService.Model;
using LogHelper;
using MqttPublisher;

namespace GameControlService.HandlerFactory
{
    class DislayLEDAdaptor : IMessageHandler
    {
        public static event EventHandler<Object> LEDEvent;

        private LEDModel _receviedDisplayLED;
        private GameControlMain _gameControlMain;

        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                _receviedDisplayLED = JSONHelper.DeSerializeDtoToJSON<LEDModel>(messageData);
                _gameControlMain = gameControlMain;
                if (_receviedDisplayLED != null)
                {
                    if (_receviedDisplayLED != null)
                    {
                        _gameControlMain.SetDisplayLED(_receviedDisplayLED);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "DynamicFFBHandler Error " + ex.Message.ToString());
            }
        }
    }
}
