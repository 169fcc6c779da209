/*
 * Parses a Profile command into a ProfileModel and passes it to GameControlMain.ProfileFunction,
 * which acts on it; this class only parses and forwards. A model that deserialises to null is
 * skipped, and any exception is logged at error level rather than rethrown.
 */
using DalviDex;
using GameControlService.Model;
using LogHelper;
using MqttPublisher;

namespace GameControlService.HandlerFactory
{
    public class ProfileHandler : IMessageHandler
    {
        private ProfileModel? _profileModel;
        private GameControlMain _gameControlMain;
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                _profileModel = JSONHelper.DeSerializeDtoToJSON<ProfileModel>(messageData);
                _gameControlMain = gameControlMain;
                if (_profileModel != null && _profileModel != null)
                {
                    _gameControlMain.ProfileFunction(_profileModel);
                }

            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, $"ProfileHandler Error {ex.Message.ToString()}");
            }
        }
    }
}
