/*
 * Converts a JSON message body into a FlagLedModel and hands it to GameControlMain.SetFlagLED,
 * writing any exception to the log instead of propagating it.
 */
namespace GameControlService.HandlerFactory
{
    using GameControlService.Model;
    using LogHelper;
    using MqttPublisher;
    using System;

    /// <summary>
    /// Handles flag LED values received from mqtt message.
    /// </summary>
    internal class FlagLedHandler : IMessageHandler
    {
        public static event EventHandler<object> flagEvent;

        /// <summary>
        /// Reassigned on every call, even when deserialization returns null.
        /// </summary>
        private FlagLedModel _receviedFlagLED;

        private GameControlMain _gameControlMain;

        /// <summary>
        /// Set Flag LED Values.
        /// </summary>
        /// <param name="gameControlMain">GameControlMain object.</param>
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                _receviedFlagLED = JSONHelper.DeSerializeDtoToJSON<FlagLedModel>(messageData);
                _gameControlMain = gameControlMain;

                // With a null model, nothing is sent to SetFlagLED and nothing is logged.
                if (null != _receviedFlagLED)
                {
                    if (null != _receviedFlagLED)
                    {
                        _gameControlMain.SetFlagLED(_receviedFlagLED);
                    }
                }
            }
            catch (Exception ex)
            {
                // Records only ex.Message at ERROR level; the caller sees a normal return either
                // way.
                LOGGER.Trace(LOG_LEVEL.ERROR, "FlagLEDHandler Error " + ex.Message.ToString());
            }
        }

    }
}
