/*
 * Parses an ImportProfile command into an ImportProfileModel and passes it to
 * GameControlMain.ImportProfile, which carries out the import; this class only parses and
 * forwards. A null model means nothing is done. Any exception from parsing or importing is caught
 * and logged at error level, so the caller never sees it.
 */
using System.Security.AccessControl;
using GameControlService.Model;
using LogHelper;
using MqttPublisher;

namespace GameControlService.HandlerFactory
{
    public class ImportProfileHandler : IMessageHandler
    {
        private ImportProfileModel importProfileModel;
        private GameControlMain _gameControlMain;
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                importProfileModel = JSONHelper.DeSerializeDtoToJSON<ImportProfileModel>(messageData);
                _gameControlMain = gameControlMain;
                if (importProfileModel != null && importProfileModel != null)                   
                {
                    _gameControlMain.ImportProfile(importProfileModel);                   
                } 
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, $"ImportProfileHandler Error {ex.Message.ToString()}");
            }            
        }
    }
}
