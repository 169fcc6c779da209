/*
 * Loads a profile summary: the payload is parsed with the same DeleteProfileModel type that
 * profile deletion uses and passed to GameControlMain.PopulateProfileSummary. A summary request
 * must therefore carry the fields that model defines. Null results are skipped and errors are
 * logged at error level.
 */
using GameControlService;
using LogHelper;
using System.Security.AccessControl;
using GameControlService.Model;
using MqttPublisher;

namespace GameControlService.HandlerFactory
{
    internal class ProfileSummaryHandler : IMessageHandler
    {
        private DeleteProfileModel _loadProfileSummaryModel;
        private GameControlMain _gameControlMain;
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                _loadProfileSummaryModel = JSONHelper.DeSerializeDtoToJSON<DeleteProfileModel>(messageData);
                _gameControlMain = gameControlMain;
                if (_loadProfileSummaryModel != null && _loadProfileSummaryModel != null)
                {
                    _gameControlMain.PopulateProfileSummary(_loadProfileSummaryModel);
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, $"ProfileSummaryHandler Error {ex.Message.ToString()}");
            }
        }
    }
}
