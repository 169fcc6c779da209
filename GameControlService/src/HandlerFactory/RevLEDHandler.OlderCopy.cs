/*
 * Deserializes a RevLedProfileModel from the message body and passes it to
 * GameControlMain.SetRevLED, logging any exception; it is registered under the "RevLEDWheel" key.
 */
namespace GameControlService.HandlerFactory
{
    using GameControlService.Model;
    using LogHelper;
    using MqttPublisher;
    using System;

    /// <summary>
    /// Handles wheel rev LED values received from mqtt message.
    /// </summary>
    internal class RevLEDHandler : IMessageHandler
    {
        public static event EventHandler<object> RevEvent;

        /// <summary>
        /// Reassigned on every call.
        /// </summary>
        private RevLedProfileModel _receviedRevLED;

        private GameControlMain _gameControlMain;

        /// <summary>
        /// Set Rev LED Values.
        /// </summary>
        /// <param name="gameControlMain">GameControlMain object.</param>
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                // Unlike RevLEDBaseHandler, nothing is logged on success, so only failures leave a
                // trace here.
                _receviedRevLED = JSONHelper.DeSerializeDtoToJSON<RevLedProfileModel>(messageData);
                _gameControlMain = gameControlMain;

                // A null model skips SetRevLED without logging.
                if (null != _receviedRevLED)
                {
                    if (null != _receviedRevLED)
                    {
                        _gameControlMain.SetRevLED(_receviedRevLED);
                    }
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "RevLEDHandler Error " + ex.Message.ToString());
            }
        }

    }
}
