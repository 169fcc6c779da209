/*
 * Parses a hardware-support command into an EnableHardwareSupportModel and passes it to
 * GameControlMain.HardwareSupportFunction, which does the work. A payload that deserialises to
 * null is ignored. Any exception from parsing or from the call is caught and logged at error
 * level, so it never reaches the resolver's caller.
 */
using GameControlService.Model;
using MqttPublisher;
using LogHelper;

namespace GameControlService.HandlerFactory
{
    public class HardwareSupportHandler : IMessageHandler
    {
        private EnableHardwareSupportModel enableHardwareSupportModel;
        private GameControlMain _gameControlMain;
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                enableHardwareSupportModel = JSONHelper.DeSerializeDtoToJSON<EnableHardwareSupportModel>(messageData);
                _gameControlMain = gameControlMain;
                if (enableHardwareSupportModel != null && enableHardwareSupportModel != null)
                {
                    _gameControlMain.HardwareSupportFunction(enableHardwareSupportModel);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, $"ProfileHandler Error {ex.Message.ToString()}");
            }
        }
    }
}
