/*
 * Deserializes a ResetModel from the message body and hands it to GameControlMain.ResetFunction,
 * logging any exception; the resolver reaches it through the "Reset" key.
 */
namespace GameControlService.HandlerFactory
{
    using GameControlService.Model;
    using LogHelper;
    using MqttPublisher;
    using System;

    /// <summary>
    /// Reset the value to default when action is reset
    /// </summary>
    public class ResetHandler : IMessageHandler
    {
        /// <summary>
        /// Holds the model from the latest call.
        /// </summary>
        private ResetModel _resetModel;

        private GameControlMain _gameControlMain;

        /// <summary>
        /// Resets the values to default.
        /// </summary>
        /// <param name="gameControlMain">GameControlMain object.</param>
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                _resetModel = JSONHelper.DeSerializeDtoToJSON<ResetModel>(messageData);
                _gameControlMain = gameControlMain;

                // A null model means ResetFunction is not called.
                if (null != _resetModel)
                {
                    if (null != _resetModel)
                    {
                        _gameControlMain.ResetFunction(_resetModel);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception message is logged and Handle returns normally.
                LOGGER.Trace(LOG_LEVEL.ERROR, "ResetHandler Error " + ex.Message.ToString());
            }
        }
    }
}
