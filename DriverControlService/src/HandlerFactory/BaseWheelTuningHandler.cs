/*
 * Handles a tuning-settings message by deserializing its JSON text into a TuningSettingsModel.
 * When a model is produced, it flags a device-state change and passes the model to the supplied
 * JalnerioMain. Any exception from parsing or from the update is logged rather than thrown to the
 * caller.
 */
using DalviDex;
using DalviDex.Model;
using MqttPublisher;
using System;

namespace DriverControlService.HandlerFactory
{
    /// <summary>
    /// client side subscriber - TuningSettings
    /// </summary>
    public class BaseWheelTuningHandler : IMessageHandler
    {
        private TuningSettingsModel? _receviedTuningSettings;
        private JalnerioMain _jalnerioMain;
        public void Handle(string messageData, JalnerioMain jalnerioMain)
        {
            try
            {
                _receviedTuningSettings = JSONHelper.DeSerializeDtoToJSON<TuningSettingsModel>(messageData);
                _jalnerioMain = jalnerioMain;
                if (_receviedTuningSettings != null && _receviedTuningSettings is not null)
                {
                    // The flag is set before UpdateDeviceSettings runs, so it stays set even if
                    // the update throws.
                    Settings.IsDeviceStateChanged = true;
                    _jalnerioMain.UpdateDeviceSettings(_receviedTuningSettings);
                }
            }
            catch (Exception e)
            {
                // The second argument true is passed the same way for every error log in these
                // handlers.
                LogHelper.LogHelper.Instance.LogAsync("DriverControlService : BaseWheelTuningHandler:Error Message: " + e.Message + e.InnerException?.ToString(), true);
            }
        }
    }
}
