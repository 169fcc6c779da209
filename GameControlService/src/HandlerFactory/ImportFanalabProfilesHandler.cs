/*
 * Handles the ImportAllProfiles action by deserialising the payload into its import model and
 * handing it to GameControlMain, which performs the bulk import. When the model comes back null,
 * nothing is called. Exceptions from either step are caught and logged at error level instead of
 * reaching the resolver's caller.
 */
using GameControlService.Model;
using LogHelper;
using MqttPublisher;

namespace GameControlService.HandlerFactory
{
    internal class ImportFanalabProfilesHandler : IMessageHandler
    {
        private ImportAllProfilesModel importFanalabProfileModel;
        private GameControlMain _gameControlMain;
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                importFanalabProfileModel = JSONHelper.DeSerializeDtoToJSON<ImportAllProfilesModel>(messageData);
                _gameControlMain = gameControlMain;
                if (importFanalabProfileModel != null && importFanalabProfileModel != null)
                {
                    _gameControlMain.ImportFanalabProfiles(importFanalabProfileModel);
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, $"ImportFanalabProfilesHandler Error {ex.Message.ToString()}");
            }
        }
    }
}
