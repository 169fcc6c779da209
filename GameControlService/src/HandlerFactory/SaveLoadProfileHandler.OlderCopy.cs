/*
 * Deserializes a SaveLoadProfileModel from the message body and passes it unchanged to
 * GameControlMain.SaveLoadProfile, logging any exception.
 */
namespace GameControlService.HandlerFactory
{
    using GameControlService.Model;
    using LogHelper;
    using MqttPublisher;
    using System;

    /// <summary>
    /// Handles save and load profile requests received from mqtt message.
    /// </summary>
    internal class SaveLoadProfileHandler : IMessageHandler
    {
        /// <summary>
        /// Reassigned on every call.
        /// </summary>
        private SaveLoadProfileModel saveLoadProfileModel;

        private GameControlMain _gameControlMain;

        /// <summary>
        /// Saves or loads a profile.
        /// </summary>
        /// <param name="gameControlMain">GameControlMain object.</param>
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                saveLoadProfileModel = JSONHelper.DeSerializeDtoToJSON<SaveLoadProfileModel>(messageData);
                _gameControlMain = gameControlMain;

                // A null model skips the call with no log entry.
                if (null != saveLoadProfileModel)
                {
                    if (null != saveLoadProfileModel)
                    {
                        // NewProfileHandler also reaches this method, with a model it builds whose
                        // Action is "NEW", so changes to SaveLoadProfile affect both handlers.
                        _gameControlMain.SaveLoadProfile(saveLoadProfileModel);
                    }
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "SaveLoadProfileHandler Error " + ex.Message.ToString());
            }
        }

    }
}
