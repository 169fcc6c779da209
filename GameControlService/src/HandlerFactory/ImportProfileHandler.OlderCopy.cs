/*
 * Reads an ImportProfileModel from the JSON message body and passes it to
 * GameControlMain.ImportProfile; errors are logged and not rethrown.
 */
namespace GameControlService.HandlerFactory
{
    using GameControlService.Model;
    using LogHelper;
    using MqttPublisher;
    using System;

    /// <summary>
    /// Handles import profile requests received from mqtt message.
    /// </summary>
    public class ImportProfileHandler : IMessageHandler
    {
        /// <summary>
        /// Reassigned on every call.
        /// </summary>
        private ImportProfileModel importProfileModel;

        private GameControlMain _gameControlMain;

        /// <summary>
        /// Imports a profile.
        /// </summary>
        /// <param name="gameControlMain">GameControlMain object.</param>
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                // Deserialization happens first, so a body that makes it throw never reaches
                // ImportProfile, and only the exception message is logged below.
                importProfileModel = JSONHelper.DeSerializeDtoToJSON<ImportProfileModel>(messageData);
                _gameControlMain = gameControlMain;

                // A null model skips ImportProfile silently.
                if (null != importProfileModel)
                {
                    if (null != importProfileModel)
                    {
                        _gameControlMain.ImportProfile(importProfileModel);
                    }
                }
            }
            catch (Exception ex)
            {
                // Handle returns normally after this entry, so callers cannot tell a failed import
                // from a successful one.
                LOGGER.Trace(LOG_LEVEL.ERROR, "ImportProfileHandler Error " + ex.Message.ToString());
            }
        }

    }
}
