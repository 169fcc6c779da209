/*
 * Handles a game-favourite message. The JSON is deserialized through MqttPublisher.JSONHelper into
 * a GameFavouriteModel and, when an object results, passed to GameControlMain.FavouriteChanged.
 * Any exception from parsing or applying is caught and logged, so it never leaves Handle.
 */
using GameControlService.Model;
using LogHelper;
using System;


namespace GameControlService.HandlerFactory
{
    class FavouriteHandler : IMessageHandler
    {
        GameFavouriteModel gameFavouriteModel;
        private GameControlMain _gameControlMain;
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                gameFavouriteModel = MqttPublisher.JSONHelper.DeSerializeDtoToJSON<GameFavouriteModel>(messageData);
                _gameControlMain = gameControlMain;
                if (gameFavouriteModel != null)
                {
                    if (gameFavouriteModel != null)
                    {
                        _gameControlMain.FavouriteChanged(gameFavouriteModel);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "FavouriteHandler Error " + ex.Message.ToString());
            }
        }
    }
}
