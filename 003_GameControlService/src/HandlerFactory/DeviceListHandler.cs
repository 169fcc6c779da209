/*
 * Deserializes a device-list message into a DeviceModel and stores it, together with the
 * GameControlMain reference, in instance fields. No GameControlMain method is called, and parse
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
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "DeviceListHandler Error " + ex.Message.ToString());
            }
        }
    }
}
