/*
 * Receives the InstalledGames command, deserialises it into an InstalledGameModel and asks
 * GameControlMain.UpdateInstallGamesExePath to update the executable paths of installed games.
 * Nothing happens when the model is null. Failures are logged at error level and not rethrown.
 */
using GameControlService.Model;
using LogHelper;
using MqttPublisher;
using static System.Net.Mime.MediaTypeNames;

namespace GameControlService.HandlerFactory
{
    internal class InstalledGamesHandler : IMessageHandler
    {
        private InstalledGameModel installedGameModel;
        private GameControlMain _gameControlMain;
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                installedGameModel = JSONHelper.DeSerializeDtoToJSON<InstalledGameModel>(messageData);
                _gameControlMain = gameControlMain;
                if (installedGameModel != null && installedGameModel != null)
                {
                    _gameControlMain.UpdateInstallGamesExePath(installedGameModel);
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR,$"InstalledGamesHandler Error {ex.Message.ToString()}");
            }
        }
    }
}
