/*
 * Parses an ExportProfileModel from the JSON message body and forwards it to
 * GameControlMain.ExportProfile, catching and logging any exception so the caller never sees it.
 */
namespace GameControlService.HandlerFactory
{
    using GameControlService.Model;
    using LogHelper;
    using MqttPublisher;
    using System;

    /// <summary>
    /// Handles export profile requests received from mqtt message.
    /// </summary>
    public class ExportProfileHandler : IMessageHandler
    {
        /// <summary>
        /// Reassigned on every call, even when deserialization yields null.
        /// </summary>
        private ExportProfileModel exportProfileModel;

        private GameControlMain _gameControlMain;

        /// <summary>
        /// Exports a profile.
        /// </summary>
        /// <param name="gameControlMain">GameControlMain object.</param>
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            // The whole body sits in one try, so failures in parsing and in ExportProfile produce
            // the same error entry, carrying only the exception message and no stack trace.
            try
            {
                exportProfileModel = JSONHelper.DeSerializeDtoToJSON<ExportProfileModel>(messageData);
                _gameControlMain = gameControlMain;

                if (null != exportProfileModel)
                {
                    if (null != exportProfileModel)
                    {
                        _gameControlMain.ExportProfile(exportProfileModel);
                    }
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "ExportProfileHandler Error " + ex.Message.ToString());
            }
        }

    }
}
