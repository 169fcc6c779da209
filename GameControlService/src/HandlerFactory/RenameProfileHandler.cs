/*
 * Parses a RenameProfile command into a RenameProfileModel and hands it to
 * GameControlMain.RenameProfile, which performs the rename. A null model is skipped. Exceptions
 * from parsing or renaming are caught and logged at error level.
 */
using DalviDex;
using GameControlService.Model;
using LogHelper;
using MqttPublisher;

namespace GameControlService.HandlerFactory
{
    public class RenameProfileHandler : IMessageHandler
    {
        private RenameProfileModel renameProfileModel;
        private GameControlMain _gameControlMain;
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                renameProfileModel = JSONHelper.DeSerializeDtoToJSON<RenameProfileModel>(messageData);
                _gameControlMain = gameControlMain;
                if (renameProfileModel != null && renameProfileModel != null)
                {
                    _gameControlMain.RenameProfile(renameProfileModel);
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, $"RenameProfileHandler Error {ex.Message.ToString()}");
            }
        }
    }
}
