/*
 * Deserializes the message body into this handler's import model and forwards it to
 * GameControlMain to import profiles; this is the handler registered under the "ImportAllProfiles"
 * key.
 */
using GameControlService.Model;
using LogHelper;
using MqttPublisher;
using System;

namespace GameControlService.HandlerFactory
{
    /// <summary>
    /// Contains the profile list names comes from mqtt integration.
    /// </summary>
    internal class ImportFanalabProfilesHandler : IMessageHandler
    {
        private ImportFanalabProfileModel importFanalabProfileModel;

        private GameControlMain _gameControlMain;

        /// <summary>
        /// Imports the profiles.
        /// </summary>
        /// <param name="gameControlMain">GameControlMain object.</param>
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                // If this throws or returns null, no import is attempted; only a thrown exception
                // is logged.
                importFanalabProfileModel = JSONHelper.DeSerializeDtoToJSON<ImportFanalabProfileModel>(messageData);
                _gameControlMain = gameControlMain;

                if (null != importFanalabProfileModel)
                {
                    if (null != importFanalabProfileModel)
                    {
                        _gameControlMain.ImportFanalabProfiles(importFanalabProfileModel);
                    }
                }
            }
            catch (Exception ex)
            {
                // The level is written fully qualified, but it is the same LOG_LEVEL.ERROR that
                // the other handlers use.
                LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "ImportFanalabProfilesHandler Error " + ex.Message.ToString());
            }
        }
    }
}
