/*
 * Deserializes a GameFavouriteModel from the message body and passes it to
 * GameControlMain.FavouriteChanged, logging any exception rather than rethrowing it.
 */
namespace GameControlService.HandlerFactory
{
    using GameControlService.Model;
    using LogHelper;
    using MqttPublisher;
    using System;

    /// <summary>
    /// Handles favourite game changes received from mqtt message.
    /// </summary>
    internal class FavouriteHandler : IMessageHandler
    {
        /// <summary>
        /// Overwritten on each call; it keeps the last parsed model until the next message reaches
        /// this instance.
        /// </summary>
        private GameFavouriteModel gameFavouriteModel;

        private GameControlMain _gameControlMain;

        /// <summary>
        /// Updates the favourite game.
        /// </summary>
        /// <param name="gameControlMain">GameControlMain object.</param>
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                gameFavouriteModel = JSONHelper.DeSerializeDtoToJSON<GameFavouriteModel>(messageData);
                // The GameControlMain reference is stored only after deserialization succeeds, and
                // the call below goes through this stored field rather than the parameter.
                _gameControlMain = gameControlMain;

                if (null != gameFavouriteModel)
                {
                    if (null != gameFavouriteModel)
                    {
                        _gameControlMain.FavouriteChanged(gameFavouriteModel);
                    }
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "FavouriteHandler Error " + ex.Message.ToString());
            }
        }
    }
}
