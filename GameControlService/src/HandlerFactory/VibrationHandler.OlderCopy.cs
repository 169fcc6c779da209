/*
 * Parses a vibration-settings JSON message into a VibrationModel. When that yields a model, it
 * sets Settings.IsDeviceStateChanged and then passes the model to
 * GameControlMain.SetVibrationValues. The parsed model stays in a field until the next message.
 */
using GameControlService.Helpers;


namespace GameControlService.HandlerFactory
{
    public class VibrationHandler : IMessageHandler
    {
        Model.VibrationModel _receviedVibrationSettings=null;
        GameControlMain _gameControlMain = null;
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            _receviedVibrationSettings = MqttPublisher.JSONHelper.DeSerializeDtoToJSON<Model.VibrationModel>(messageData);
            _gameControlMain = gameControlMain;
            if (_receviedVibrationSettings != null && _receviedVibrationSettings != null)
            {

                Settings.IsDeviceStateChanged = true;
                _gameControlMain.SetVibrationValues(_receviedVibrationSettings);
            }
        }
    }
}
