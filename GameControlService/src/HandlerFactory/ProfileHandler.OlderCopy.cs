/*
 * Deserializes a ProfileModel from the message body and passes it to
 * GameControlMain.ProfileFunction, catching and logging any exception.
 */
namespace GameControlService.HandlerFactory
{
    using GameControlService.Model;
    using LogHelper;
    using MqttPublisher;
    using System;

    /// <summary>
    /// Contains the Profile value comes from mqtt integration.
    /// </summary>
    public class ProfileHandler : IMessageHandler
    {
        /// <summary>
        /// Overwritten on each call.
        /// </summary>
        private ProfileModel _profileModel;

        private GameControlMain _gameControlMain;

        /// <summary>
        /// Set Profile value.
        /// </summary>
        /// <param name="gameControlMain">GameControlMain object.</param>
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                _profileModel = JSONHelper.DeSerializeDtoToJSON<ProfileModel>(messageData);
                _gameControlMain = gameControlMain;

                // A null model skips ProfileFunction with no log entry.
                if (null != _profileModel)
                {
                    if (null != _profileModel)
                    {
                        _gameControlMain.ProfileFunction(_profileModel);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only ex.Message is kept, so the entry does not show whether parsing or
                // ProfileFunction threw.
                LOGGER.Trace(LOG_LEVEL.ERROR, "ProfileHandler Error " + ex.Message.ToString());
            }
        }
    }
}
