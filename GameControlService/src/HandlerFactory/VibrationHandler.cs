/*
 * Applies vibration settings. The payload becomes a VibrationModel, the shared device-state flag
 * is raised, and GameControlMain.SetVibrationValues applies the values. There is no try/catch
 * here, so a parsing or apply exception travels up through MessageHandlerResolver to its caller.
 */
using DalviDex;
using GameControlService.Model;
using MqttPublisher;

namespace GameControlService.HandlerFactory
{
    public class VibrationHandler : IMessageHandler
    {
        private VibrationModel _receviedVibrationSettings;
        private GameControlMain _gameControlMain;
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            _receviedVibrationSettings = JSONHelper.DeSerializeDtoToJSON<VibrationModel>(messageData);
            _gameControlMain = gameControlMain;
            if (_receviedVibrationSettings != null && _receviedVibrationSettings != null)
            {
                Helpers.Settings.IsDeviceStateChanged = true;
                _gameControlMain.SetVibrationValues(_receviedVibrationSettings);
            }
        }
    }
}
