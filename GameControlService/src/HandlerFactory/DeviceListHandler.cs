/*
 * Deserializes a device-list message into a DeviceModel and hands it to
 * GameControlMain.DeviceListChanged, as a device change from the wheel thread does. Parse
 * exceptions are logged instead of thrown.
 */
using GameControlService.Model;
using LogHelper;
using MqttPublisher;
using System;


namespace GameControlService.HandlerFactory
{
    class DeviceListHandler : IMessageHandler
    {
        private DeviceModel _deviceList;
        private GameControlMain _gameControlMain;

        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                _deviceList = JSONHelper.DeSerializeDtoToJSON<DeviceModel>(messageData);
                _gameControlMain = gameControlMain;
                _gameControlMain.DeviceListChanged(_deviceList);
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "DeviceListHandler Error " + ex.Message.ToString());
            }
        }
    }
}
