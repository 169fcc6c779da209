/*
 * Turns a JSON message body into a DeleteProfileModel and passes it to
 * GameControlMain.DeleteProfile, logging any exception raised along the way instead of rethrowing
 * it.
 */
namespace GameControlService.HandlerFactory
{
    using GameControlService.Model;
    using LogHelper;
    using MqttPublisher;
    using System;

    /// <summary>
    /// Handles delete profile requests received from mqtt message.
    /// </summary>
    internal class DeleteProfileHandler : IMessageHandler
    {
        /// <summary>
        /// Holds the model from the latest call only; each Handle call overwrites it before any
        /// check.
        /// </summary>
        private DeleteProfileModel deleteProfileModel;

        private GameControlMain _gameControlMain;

        /// <summary>
        /// Deletes a profile.
        /// </summary>
        /// <param name="gameControlMain">GameControlMain object.</param>
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                deleteProfileModel = JSONHelper.DeSerializeDtoToJSON<DeleteProfileModel>(messageData);
                _gameControlMain = gameControlMain;

                // A null model means nothing is forwarded. A null gameControlMain with a non-null
                // model throws NullReferenceException, which the catch below logs.
                if (null != deleteProfileModel)
                {
                    if (null != deleteProfileModel)
                    {
                        _gameControlMain.DeleteProfile(deleteProfileModel);
                    }
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "DeleteProfileHandler Error " + ex.Message.ToString());
            }
        }

    }
}
