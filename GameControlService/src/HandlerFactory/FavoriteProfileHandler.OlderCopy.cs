/*
 * Reads a FavoriteProfileModel from the JSON message body and hands it to
 * GameControlMain.SetFavouriteProfile; errors are logged at ERROR level and swallowed.
 */
namespace GameControlService.HandlerFactory
{
    using GameControlService.Model;
    using LogHelper;
    using MqttPublisher;
    using System;

    /// <summary>
    /// Handles favorite profile requests received from mqtt message.
    /// </summary>
    internal class FavoriteProfileHandler : IMessageHandler
    {
        private FavoriteProfileModel favoriteProfileModel;

        private GameControlMain _gameControlMain;

        /// <summary>
        /// Sets the favourite profile.
        /// </summary>
        /// <param name="gameControlMain">GameControlMain object.</param>
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                favoriteProfileModel = JSONHelper.DeSerializeDtoToJSON<FavoriteProfileModel>(messageData);
                _gameControlMain = gameControlMain;

                // A null model skips the call without any log entry, so a message that
                // deserializes to null leaves no trace.
                if (null != favoriteProfileModel)
                {
                    if (null != favoriteProfileModel)
                    {
                        _gameControlMain.SetFavouriteProfile(favoriteProfileModel);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only ex.Message is recorded; the stack trace and any inner exception are
                // dropped.
                LOGGER.Trace(LOG_LEVEL.ERROR, "FavoriteProfileHandler Error " + ex.Message.ToString());
            }
        }

    }
}
