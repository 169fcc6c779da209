/*
 * Deserializes an ITMModel from the message body, sets Settings.IsDeviceStateChanged, and then
 * hands the model to GameControlMain.SetITMValues, logging any exception.
 */
namespace GameControlService.HandlerFactory
{
    using GameControlService.Helpers;
    using GameControlService.Model;
    using LogHelper;
    using MqttPublisher;
    using System;

    /// <summary>
    /// Handles ITM Values.
    /// </summary>
    public class ITMHandler : IMessageHandler
    {
        private ITMModel _receviedITMSettings;

        private GameControlMain _gameControlMain;

        /// <summary>
        /// Set ITM Values.
        /// </summary>
        /// <param name="gameControlMain">GameControlMain object.</param>
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                // An exception during deserialization skips both the flag and the call.
                _receviedITMSettings = JSONHelper.DeSerializeDtoToJSON<ITMModel>(messageData);
                _gameControlMain = gameControlMain;

                if (null != _receviedITMSettings)
                {
                    if (null != _receviedITMSettings)
                    {
                        // The flag is raised before SetITMValues, so it remains true if that call
                        // throws; a null model leaves it unchanged.
                        Settings.IsDeviceStateChanged = true;
                        _gameControlMain.SetITMValues(_receviedITMSettings);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only ex.Message is written, and Handle returns normally after logging.
                LOGGER.Trace(LOG_LEVEL.ERROR, "ITMHandler Error " + ex.Message.ToString());
            }
        }
    }
}
