/*
 * Applies button LED settings. The message JSON becomes a ButtonLedModel, which is passed to
 * GameControlMain.SetButtonLED when deserialization returns an object. The model and main object
 * sit in fields that each call overwrites, and exceptions are logged, not rethrown.
 */
using System;
using GameControlService.Model;
using LogHelper;
using MqttPublisher;

namespace GameControlService.HandlerFactory
{
    class ButtonLedHandler : IMessageHandler
    {
        public static event EventHandler<Object> btnEvent;

        private ButtonLedModel _receviedBtnLED;
        private GameControlMain _gameControlMain;

        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                _receviedBtnLED = JSONHelper.DeSerializeDtoToJSON<ButtonLedModel>(messageData);
                _gameControlMain = gameControlMain;
                if (_receviedBtnLED != null)
                {
                    if (_receviedBtnLED != null)
                    {
                        _gameControlMain.SetButtonLED(_receviedBtnLED);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "BtnLEDHandler Error " + ex.Message.ToString());
            }
        }
    }
}
