/*
 * Parses a Reset command into a ResetModel and passes it to GameControlMain.ResetFunction, which
 * decides what gets reset. A model that deserialises to null is ignored, and any exception is
 * logged at error level rather than rethrown.
 */
using GameControlService.Features;
using GameControlService.Model;
using LogHelper;
using MqttPublisher;

namespace GameControlService.HandlerFactory
{
    public class ResetHandler : IMessageHandler
    {
        private ResetModel _resetModel;
        private GameControlMain _gameControlMain;

        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                _resetModel = JSONHelper.DeSerializeDtoToJSON<ResetModel>(messageData);
                _gameControlMain = gameControlMain;
                if (_resetModel != null && _resetModel != null)
                {
                    _gameControlMain.ResetFunction(_resetModel);
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, $"ResetHandler Error {ex.Message.ToString()}");
            }
        }
    }
}
