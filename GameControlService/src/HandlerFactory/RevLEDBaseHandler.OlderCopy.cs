/*
 * Deserializes a RevLedProfileModel from the message body, logs the raw text and the parsed object
 * at INFO level, and then passes the model to GameControlMain.SetRevLEDBase, logging any exception
 * at ERROR level.
 */
namespace GameControlService.HandlerFactory
{
    using GameControlService.Model;
    using LogHelper;
    using MqttPublisher;
    using System;

    /// <summary>
    /// Handles base rev LED values received from mqtt message.
    /// </summary>
    internal class RevLEDBaseHandler : IMessageHandler
    {
        public static event EventHandler<object> RevEvent;

        /// <summary>
        /// Uses the same model type as RevLEDHandler; the only difference is which GameControlMain
        /// method receives it.
        /// </summary>
        private RevLedProfileModel _receviedRevLEDBase;

        private GameControlMain _gameControlMain;

        /// <summary>
        /// Set Base Rev LED Values.
        /// </summary>
        /// <param name="gameControlMain">GameControlMain object.</param>
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                _receviedRevLEDBase = JSONHelper.DeSerializeDtoToJSON<RevLedProfileModel>(messageData);
                // This INFO entry is written before the null check, and ?. turns a null model into
                // an empty string, so even a body that yields no model is logged.
                LOGGER.Trace(LOG_LEVEL.INFO, "GameControlService : RevLEDBaseHandler Handler:Message :" + messageData + "Json Data :" + _receviedRevLEDBase?.ToString());
                _gameControlMain = gameControlMain;

                // A null model skips SetRevLEDBase, leaving only the INFO entry above.
                if (null != _receviedRevLEDBase)
                {
                    if (null != _receviedRevLEDBase)
                    {
                        _gameControlMain.SetRevLEDBase(_receviedRevLEDBase);
                    }
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "RevLEDBaseHandler Error " + ex.Message.ToString());
            }
        }

    }
}
