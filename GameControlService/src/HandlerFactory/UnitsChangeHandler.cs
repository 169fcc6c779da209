/*
 * Parses a UnitsChanged command into a SettingUnitModel and passes it to
 * GameControlMain.UnitChanged, which switches the display units. A null model is skipped, and any
 * failure is logged at error level instead of being rethrown.
 */
using GameControlService.Model;
using LogHelper;
using MqttPublisher;

namespace GameControlService.HandlerFactory
{
    public class UnitsChangeHandler : IMessageHandler
    {
        private SettingUnitModel? _unitChangeModel;
        private GameControlMain _gameControlMain;
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                _unitChangeModel = JSONHelper.DeSerializeDtoToJSON<SettingUnitModel>(messageData);
                _gameControlMain = gameControlMain;
                if (_unitChangeModel != null && _unitChangeModel != null)
                {
                    _gameControlMain.UnitChanged(_unitChangeModel);
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, $"UnitsChangeHandler Error {ex.Message.ToString()}");
            }
        }
    }
}
