/*
 * Deserializes the message body into this handler's environment path model and passes it to
 * GameControlMain to populate the stored path, logging any exception instead of rethrowing it.
 */
using GameControlService.Model;
using LogHelper;
using MqttPublisher;
using System;

namespace GameControlService.HandlerFactory
{
    /// <summary>
    /// Contains the Environment Path value comes from mqtt integration.
    /// </summary>
    internal class SteamEnvPathHandler : IMessageHandler
    {
        /// <summary>
        /// Reassigned on every call.
        /// </summary>
        private SteamEnvPathModel steamEnvPathModel;

        private GameControlMain _gameControlMain;

        /// <summary>
        /// Set datareceived value.
        /// </summary>
        /// <param name="gameControlMain">GameControlMain object.</param>
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                steamEnvPathModel = JSONHelper.DeSerializeDtoToJSON<SteamEnvPathModel>(messageData);
                _gameControlMain = gameControlMain;

                // A null model means the path is not updated and nothing is logged.
                if (null != steamEnvPathModel)
                {
                    if (null != steamEnvPathModel)
                    {
                        _gameControlMain.PopulateSteamPath(steamEnvPathModel);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only ex.Message is recorded, and Handle returns normally.
                LOGGER.Trace(LOG_LEVEL.ERROR, "SteamEnvPathHandler Error " + ex.Message.ToString());
            }
        }
    }
}
