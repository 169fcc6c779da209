/*
 * Parses a SaveLoadProfile command into a SaveLoadProfileModel and passes it unchanged, including
 * its Action, to GameControlMain.SaveLoadProfile. NewProfileHandler uses the same entry point with
 * Action fixed to "NEW". Null models are skipped and errors are logged.
 */
using System.Text.Json;
using GameControlService.Model;
using LogHelper;
using MqttPublisher;

namespace GameControlService.HandlerFactory
{
    internal class SaveLoadProfileHandler : IMessageHandler
    {
        private SaveLoadProfileModel saveLoadProfileModel;
        private GameControlMain _gameControlMain;
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                saveLoadProfileModel = JSONHelper.DeSerializeDtoToJSON<SaveLoadProfileModel>(messageData);
                _gameControlMain = gameControlMain;
                if (saveLoadProfileModel != null && saveLoadProfileModel != null)
                {
                    _gameControlMain.SaveLoadProfile(saveLoadProfileModel);
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, $"SaveLoadProfileHandler Error {ex.Message.ToString()}");
            }
        }
    }
}
