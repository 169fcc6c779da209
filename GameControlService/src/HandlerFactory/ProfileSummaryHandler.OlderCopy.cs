/*
 * Parses the message body as a DeleteProfileModel and passes it to
 * GameControlMain.PopulateProfileSummary, so a summary request carries the same type as a delete
 * request.
 */
namespace GameControlService.HandlerFactory
{
    using GameControlService.Model;
    using LogHelper;
    using MqttPublisher;
    using System;

    /// <summary>
    /// Gets and updates the profile summary
    /// </summary>
    internal class ProfileSummaryHandler : IMessageHandler
    {
        /// <summary>
        /// Typed as DeleteProfileModel, so changing that type's properties also changes what this
        /// handler accepts.
        /// </summary>
        private DeleteProfileModel _loadProfileSummaryModel;

        private GameControlMain _gameControlMain;

        /// <summary>
        /// Loads Profile Summary Handler.
        /// </summary>
        /// <param name="gameControlMain">GameControlMain object.</param>
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                _loadProfileSummaryModel = JSONHelper.DeSerializeDtoToJSON<DeleteProfileModel>(messageData);
                _gameControlMain = gameControlMain;

                // On null, PopulateProfileSummary is not called and nothing is logged.
                if (null != _loadProfileSummaryModel)
                {
                    if (null != _loadProfileSummaryModel)
                    {
                        _gameControlMain.PopulateProfileSummary(_loadProfileSummaryModel);
                    }
                }
            }
            catch (Exception ex)
            {
                // Handle returns normally after logging the exception message.
                LOGGER.Trace(LOG_LEVEL.ERROR, "ProfileSummaryHandler Error " + ex.Message.ToString());
            }
        }
    }
}
