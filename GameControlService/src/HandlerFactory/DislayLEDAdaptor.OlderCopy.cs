/*
 * Converts a JSON message body into an LEDModel and hands it to GameControlMain.SetDisplayLED,
 * logging any exception instead of letting it reach the caller.
 */
namespace GameControlService.HandlerFactory
{
    using GameControlService.Model;
    using LogHelper;
    using MqttPublisher;
    using System;

    /// <summary>
    /// Handles display LED values received from mqtt message.
    /// </summary>
    internal class DislayLEDAdaptor : IMessageHandler
    {
        public static event EventHandler<object> LEDEvent;

        /// <summary>
        /// Holds the LED settings parsed from the most recent message; it is reassigned on every
        /// call before any null check.
        /// </summary>
        private LEDModel _receviedDisplayLED;

        private GameControlMain _gameControlMain;

        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                _receviedDisplayLED = JSONHelper.DeSerializeDtoToJSON<LEDModel>(messageData);
                _gameControlMain = gameControlMain;

                // Only a non-null model reaches SetDisplayLED; a null result from deserialization
                // ends the call silently, with nothing logged.
                if (null != _receviedDisplayLED)
                {
                    if (null != _receviedDisplayLED)
                    {
                        _gameControlMain.SetDisplayLED(_receviedDisplayLED);
                    }
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "DynamicFFBHandler Error " + ex.Message.ToString());
            }
        }

    }
}
