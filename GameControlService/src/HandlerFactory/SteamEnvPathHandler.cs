/*
 * Parses the environment-path command into its path model and passes it to
 * GameControlMain.PopulateSteamPath, which fills in the path. A model that deserialises to null is
 * skipped. Any exception is caught and logged at error level.
 */
using GameControlService.Model;
using LogHelper;
using MqttPublisher;

namespace GameControlService.HandlerFactory
{
    internal class SteamEnvPathHandler : IMessageHandler
    {
        private SteamEnvPathModel steamEnvPathModel;
        private GameControlMain _gameControlMain;
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                steamEnvPathModel = JSONHelper.DeSerializeDtoToJSON<SteamEnvPathModel>(messageData);
                _gameControlMain = gameControlMain;
                if (steamEnvPathModel != null && steamEnvPathModel != null)
                {
                    _gameControlMain.PopulateSteamPath(steamEnvPathModel);
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, $"SteamEnvPathHandler Error {ex.Message.ToString()}");
            }
        }
    }
}
