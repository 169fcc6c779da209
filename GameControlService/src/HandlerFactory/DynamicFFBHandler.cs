/*
 * Applies force-feedback values. The JSON is deserialized into a DynamicFFBModel and passed to
 * GameControlMain.SetFFBValues, and exceptions are logged instead of thrown.
 */
using GameControlService.Helpers;
using GameControlService.Model;
using LogHelper;
using MqttPublisher;
using System;


namespace GameControlService.HandlerFactory
{
    public class DynamicFFBHandler : IMessageHandler
    {
        DynamicFFBModel _receviedDynamicFFBSettings;
        private GameControlMain _gameControlMain;
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {

                _receviedDynamicFFBSettings = JSONHelper.DeSerializeDtoToJSON<DynamicFFBModel>(messageData);
                _gameControlMain = gameControlMain;
                if (_receviedDynamicFFBSettings != null)
                {
                    if (_receviedDynamicFFBSettings != null)
                    {
                        // The static Settings.IsDeviceStateChanged flag is set before the values
                        // are applied, so it stays true even if SetFFBValues throws.
                        Settings.IsDeviceStateChanged = true;
                        _gameControlMain.SetFFBValues(_receviedDynamicFFBSettings);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "DynamicFFBHandler Error " + ex.Message.ToString());
            }
        }
    }
}
