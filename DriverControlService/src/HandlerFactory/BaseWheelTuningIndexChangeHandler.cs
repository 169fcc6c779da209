/*
 * Handles a tuning-index message by deserializing its JSON text into a TuningIndexModel and
 * passing it to JalnerioMain.UpdateTuningIndexValue. Errors are logged and swallowed in the same
 * way as the settings handler.
 */
using DalviDex;
using DalviDex.Model;
using MqttPublisher;
using System;

namespace DriverControlService.HandlerFactory
{
    public class BaseWheelTuningIndexChangeHandler : IMessageHandler
    {
        private TuningIndexModel _receviedTuningIndexSetting;
        private JalnerioMain _jalnerioMain;
        public void Handle(string messageData, JalnerioMain jalnerioMain)
        {
            try
            {
                _receviedTuningIndexSetting = JSONHelper.DeSerializeDtoToJSON<TuningIndexModel>(messageData);
                // Parsing runs before this check, so the field holds the new model even when no
                // JalnerioMain is given and nothing is updated.
                if (jalnerioMain == null)
                {
                    return;
                }
                _jalnerioMain = jalnerioMain;
                // A null deserialization result skips the update without logging anything.
                if (_receviedTuningIndexSetting != null && _receviedTuningIndexSetting is not null)
                {
                    _jalnerioMain.UpdateTuningIndexValue(_receviedTuningIndexSetting);
                }
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Instance.LogAsync("DriverControlService : BaseWheelTuningIndexChangeHandler:Error Message: " + e.Message + e.InnerException?.ToString(), true);
            }
        } 
    }
}
