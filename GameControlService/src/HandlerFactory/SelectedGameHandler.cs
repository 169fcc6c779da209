/*
 * Parses a SelectedGame command into a SelectedGameModel and hands it to
 * GameControlMain.UpdatedSelectedGame, which records the game the user picked. A null model is
 * ignored, and exceptions are logged at error level rather than rethrown.
 */
using GameControlService.Model;
using LogHelper;
using MqttPublisher;

namespace GameControlService.HandlerFactory
{
    internal class SelectedGameHandler : IMessageHandler
    {
        private SelectedGameModel selectedGameModel;
        private GameControlMain _gameControlMain;
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                selectedGameModel = JSONHelper.DeSerializeDtoToJSON<SelectedGameModel>(messageData);
                _gameControlMain = gameControlMain;
                if (selectedGameModel != null && selectedGameModel != null)
                {
                    _gameControlMain.UpdatedSelectedGame(selectedGameModel);
                } 
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, $"SelectedGameHandler Error {ex.Message.ToString()}");
            }
        }
    }
}
