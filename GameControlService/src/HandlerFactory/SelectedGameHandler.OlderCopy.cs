/*
 * Deserializes a SelectedGameModel from the message body and hands it to
 * GameControlMain.UpdatedSelectedGame, logging any exception rather than rethrowing it.
 */
namespace GameControlService.HandlerFactory
{
    using GameControlService.Model;
    using LogHelper;
    using MqttPublisher;
    using System;

    /// <summary>
    /// Handles the selected game received from mqtt message.
    /// </summary>
    internal class SelectedGameHandler : IMessageHandler
    {
        /// <summary>
        /// Reassigned on every call.
        /// </summary>
        private SelectedGameModel selectedGameModel;

        private GameControlMain _gameControlMain;

        /// <summary>
        /// Updates the selected game.
        /// </summary>
        /// <param name="gameControlMain">GameControlMain object.</param>
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                selectedGameModel = JSONHelper.DeSerializeDtoToJSON<SelectedGameModel>(messageData);
                _gameControlMain = gameControlMain;

                // Only a non-null model reaches UpdatedSelectedGame; null ends the call without a
                // log entry.
                if (null != selectedGameModel)
                {
                    if (null != selectedGameModel)
                    {
                        _gameControlMain.UpdatedSelectedGame(selectedGameModel);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only ex.Message is recorded, and Handle returns normally.
                LOGGER.Trace(LOG_LEVEL.ERROR, "SelectedGameHandler Error " + ex.Message.ToString());
            }
        }
    }
}
