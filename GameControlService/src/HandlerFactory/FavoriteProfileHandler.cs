/*
 * Handles a favourite-profile message. The JSON is deserialized into a FavoriteProfileModel and,
 * when an object results, passed to GameControlMain.SetFavouriteProfile. The model and main object
 * are kept in fields that each call overwrites, and exceptions are logged, not rethrown.
 */
using System;
using GameControlService.Model;
using MqttPublisher;
using LogHelper;

namespace GameControlService.HandlerFactory
{
    class FavoriteProfileHandler : IMessageHandler
    {
        FavoriteProfileModel favoriteProfileModel;
        private GameControlMain _gameControlMain;
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                favoriteProfileModel = JSONHelper.DeSerializeDtoToJSON<FavoriteProfileModel>(messageData);
                _gameControlMain = gameControlMain;
                if (favoriteProfileModel != null)
                {
                    if (favoriteProfileModel != null)
                    {
                        _gameControlMain.SetFavouriteProfile(favoriteProfileModel);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "FavoriteProfileHandler Error " + ex.Message.ToString());
            }
        }
    }
}
