/*
 * Applies ITM settings sent by the control app. The payload is parsed into an ITMModel, the shared
 * Settings.IsDeviceStateChanged flag is raised, and GameControlMain.SetITMValues applies the
 * values.
 */
using GameControlService.Helpers;
using GameControlService.Model;
using LogHelper;
using MqttPublisher;

namespace GameControlService.HandlerFactory
{
    public class ITMHandler : IMessageHandler
    {
        private ITMModel? _receviedITMSettings;
        private GameControlMain? _gameControlMain;

        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                _receviedITMSettings = JSONHelper.DeSerializeDtoToJSON<ITMModel>(messageData);
                _gameControlMain = gameControlMain;
                if (_receviedITMSettings != null && _receviedITMSettings != null)
                {
                    // The flag is raised before the values are applied, so it stays set even when
                    // SetITMValues throws; that exception is only logged.
                    Settings.IsDeviceStateChanged = true;
                    _gameControlMain.SetITMValues(_receviedITMSettings);
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, $"ITMHandler Error {ex.Message.ToString()}");
            }
        }
    }
}
