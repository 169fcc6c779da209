/*
 * Turns a units-settings JSON message into a SettingUnitModel and passes it to
 * GameControlMain.UnitChanged when parsing yields a model. Any exception from parsing or applying
 * is caught and logged as an error, so a failure is logged rather than thrown to the caller.
 */
using GameControlService.Helpers;
using System;

namespace GameControlService.HandlerFactory
{
    public class UnitsChangeHandler : IMessageHandler
    {
        /// <summary>
        /// Overwritten on each successful parse and kept between calls.
        /// </summary>
        Model.SettingUnitModel _unitChangeModel = null;
        GameControlMain _gameControlMain = null;
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {

                _unitChangeModel = MqttPublisher.JSONHelper.DeSerializeDtoToJSON<Model.SettingUnitModel>(messageData);
                _gameControlMain = gameControlMain;
                if (_unitChangeModel != null && _unitChangeModel != null)
                {
                    _gameControlMain.UnitChanged(_unitChangeModel);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "UnitsChangeHandler Error " + ex.Message.ToString());
            }
        }
    }
}
