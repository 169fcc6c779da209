/*
 * Deserializes a RenameProfileModel from the message body and forwards it to
 * GameControlMain.RenameProfile, logging any exception instead of rethrowing it.
 */
namespace GameControlService.HandlerFactory
{
    using GameControlService.Model;
    using LogHelper;
    using MqttPublisher;
    using System;

    /// <summary>
    /// Handles rename profile requests received from mqtt message.
    /// </summary>
    public class RenameProfileHandler : IMessageHandler
    {
        /// <summary>
        /// Reassigned on every call.
        /// </summary>
        private RenameProfileModel renameProfileModel;

        private GameControlMain _gameControlMain;

        /// <summary>
        /// Renames a profile.
        /// </summary>
        /// <param name="gameControlMain">GameControlMain object.</param>
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            // One try covers parsing and the rename call, so both kinds of failure produce the
            // same log entry.
            try
            {
                renameProfileModel = JSONHelper.DeSerializeDtoToJSON<RenameProfileModel>(messageData);
                _gameControlMain = gameControlMain;

                // Only a non-null model is forwarded; null ends the call without a log entry.
                if (null != renameProfileModel)
                {
                    if (null != renameProfileModel)
                    {
                        _gameControlMain.RenameProfile(renameProfileModel);
                    }
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "RenameProfileHandler Error " + ex.Message.ToString());
            }
        }

    }
}
