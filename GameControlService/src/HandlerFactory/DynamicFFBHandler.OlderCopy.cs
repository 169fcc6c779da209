/*
 * Deserializes a DynamicFFBModel from the message body, raises the shared
 * Settings.IsDeviceStateChanged flag, and then passes the model to GameControlMain.SetFFBValues,
 * logging any exception.
 */
namespace GameControlService.HandlerFactory
{
    using GameControlService.Helpers;
    using GameControlService.Model;
    using LogHelper;
    using MqttPublisher;
    using System;

    /// <summary>
    /// Handles ffb values received from mqtt message.
    /// </summary>
    public class DynamicFFBHandler : IMessageHandler
    {
        private DynamicFFBModel _receviedDynamicFFBSettings;

        private GameControlMain _gameControlMain;

        /// <summary>
        /// Set Dynamic FFB Values.
        /// </summary>
        /// <param name="gameControlMain">GameControlMain object.</param>
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                // An exception during deserialization skips both the flag and the call and goes
                // straight to the log entry below.
                _receviedDynamicFFBSettings = JSONHelper.DeSerializeDtoToJSON<DynamicFFBModel>(messageData);
                _gameControlMain = gameControlMain;

                if (null != _receviedDynamicFFBSettings)
                {
                    if (null != _receviedDynamicFFBSettings)
                    {
                        // The flag is set before SetFFBValues runs, so it stays true even when
                        // that call throws. It is not set when the model is null.
                        Settings.IsDeviceStateChanged = true;
                        _gameControlMain.SetFFBValues(_receviedDynamicFFBSettings);
                    }
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "DynamicFFBHandler Error " + ex.Message.ToString());
            }
        }

    }
}
