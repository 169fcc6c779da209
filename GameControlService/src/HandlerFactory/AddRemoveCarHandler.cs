/*
 * Handles a car message. The JSON text is deserialized into a GameProfileCarModel and, when that
 * yields an object, passed to GameControlMain.AddRemoveCar. Any exception from parsing or from the
 * call is caught and logged, so it never leaves Handle.
 */
using GameControlService.Model;
using LogHelper;
using MqttPublisher;
using System;


namespace GameControlService.HandlerFactory
{
    class AddRemoveCarHandler : IMessageHandler
    {
        GameProfileCarModel gameProfileCarModel;
        private GameControlMain _gameControlMain;
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                gameProfileCarModel = JSONHelper.DeSerializeDtoToJSON<GameProfileCarModel>(messageData);
                _gameControlMain = gameControlMain;
                if (gameProfileCarModel != null)
                {
                    if (gameProfileCarModel != null)
                    {
                        _gameControlMain.AddRemoveCar(gameProfileCarModel);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "AddRemoveCarHandler Error " + ex.Message.ToString());
            }
        }
    }
}
