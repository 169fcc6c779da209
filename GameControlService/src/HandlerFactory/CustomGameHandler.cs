/*
 * Routes custom-game messages. The JSON is deserialized into a CustomGameModel, and its ActionType
 * chooses AddCustomGame, EditCustomGame or DeleteCustomGame on GameControlMain. Failures while
 * parsing or applying are logged rather than thrown.
 */
using System;
using GameControlService.Model;
using MqttPublisher;
using LogHelper;

namespace GameControlService.HandlerFactory
{
    public class CustomGameHandler : IMessageHandler
    {
        CustomGameModel _customGameModel;
        private GameControlMain _gameControlMain;
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                _customGameModel = JSONHelper.DeSerializeDtoToJSON<CustomGameModel>(messageData);
                _gameControlMain = gameControlMain;
                if (_customGameModel != null)
                {
                    if (_customGameModel != null)
                    {
                        // Matching is exact and case-sensitive. An ActionType such as "add", any
                        // other word, or null matches no case, and the message is dropped without
                        // logging.
                        switch (_customGameModel.ActionType)
                        {
                            case "Add":
                                _gameControlMain.AddCustomGame(_customGameModel);
                                break;
                            case "Edit":
                                _gameControlMain.EditCustomGame(_customGameModel);
                                break;
                            case "Delete":
                                _gameControlMain.DeleteCustomGame(_customGameModel);
                                break;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "CustomGameHandler Error " + ex.Message.ToString());
            }
        }
    }
}
