/*
 * Applies flag LED settings. The message JSON becomes a FlagLedModel, which is passed to
 * GameControlMain.SetFlagLED when deserialization returns an object. The model and main object sit
 * in fields that each call overwrites, and exceptions are logged, not rethrown.
 */
using System;
using GameControlService.Model;
using MqttPublisher;
using LogHelper;

namespace GameControlService.HandlerFactory
{
    class FlagLedHandler : IMessageHandler
    {
        public static event EventHandler<Object> flagEvent;

        private FlagLedModel _receviedFlagLED;
        private GameControlMain _gameControlMain;

        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                _receviedFlagLED = JSONHelper.DeSerializeDtoToJSON<FlagLedModel>(messageData);
                _gameControlMain = gameControlMain;
                if (_receviedFlagLED != null)
                {
                    if (_receviedFlagLED != null)
                    {
                        _gameControlMain.SetFlagLED(_receviedFlagLED);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "FlagLEDHandler Error " + ex.Message.ToString());
            }
        }
    }
}
