/*
 * Creates a profile by copying a NewProfile command into the SaveLoadProfileModel that save and
 * load requests use, then sending it through GameControlMain.SaveLoadProfile. Only the game name,
 * the profile name and the five settings groups are copied; any other field of the save model
 * keeps its default. A null payload is skipped and exceptions are logged.
 */
using GameControlService.Model;
using LogHelper;
using MqttPublisher;

namespace GameControlService.HandlerFactory
{
    internal class NewProfileHandler : IMessageHandler
    {
        private NewProfileModel newProfileModel;
        private GameControlMain _gameControlMain;
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                newProfileModel = JSONHelper.DeSerializeDtoToJSON<NewProfileModel>(messageData);
                _gameControlMain = gameControlMain;
                if (newProfileModel != null && newProfileModel != null)
                {
                    SaveLoadProfileModel saveProfileModel = new SaveLoadProfileModel();
                    // Action is fixed to "NEW" here, whereas requests from the SaveLoadProfile
                    // action carry whatever Action the control app sent. This string is the only
                    // thing that marks the request as a new profile.
                    saveProfileModel.Action = "NEW";
                    saveProfileModel.GameName = newProfileModel.GameName;
                    saveProfileModel.ProfileName = newProfileModel.ProfileName;
                    saveProfileModel.DynamicFFB = newProfileModel.DynamicFFB;
                    saveProfileModel.ITM = newProfileModel.ITM;
                    saveProfileModel.LED = newProfileModel.LED;
                    saveProfileModel.TuningMenu = newProfileModel.TuningMenu;
                    saveProfileModel.Vibration = newProfileModel.Vibration;

                    _gameControlMain.SaveLoadProfile(saveProfileModel);
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, $"NewProfileHandler Error {ex.Message.ToString()}");
            }
        }
    }
}
