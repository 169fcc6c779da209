/*
 * Deserializes a DeviceModel from the message body and keeps it in a field, logging any exception;
 * no call on GameControlMain is made with the result.
 */
namespace GameControlService.HandlerFactory
{
    using GameControlService.Model;
    using LogHelper;
    using MqttPublisher;
    using System;

    /// <summary>
    /// Handles the device list received from mqtt message.
    /// </summary>
    internal class DeviceListHandler : IMessageHandler
    {
        /// <summary>
        /// Replaced on every call, so it holds only the list from the most recent message handled
        /// by this instance.
        /// </summary>
        private DeviceModel _deviceList;

        private GameControlMain _gameControlMain;

        /// <summary>
        /// Receives the device list.
        /// </summary>
        /// <param name="gameControlMain">GameControlMain object.</param>
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                _deviceList = JSONHelper.DeSerializeDtoToJSON<DeviceModel>(messageData);
                _gameControlMain = gameControlMain;

                // A null result and a non-null result both end the call here without further work;
                // only a thrown exception is logged.
                if (null != _deviceList)
                {
                    if (null != _deviceList)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "DeviceListHandler Error " + ex.Message.ToString());
            }
        }
    }
}
