/*
 * Applies log-level settings received as a JSON message: the payload is deserialized into a
 * LogCategory, made the live logging configuration, saved to the configuration file, and then
 * logged.
 */
using DalviDex;
using LogHelper;
using MqttPublisher;

namespace DriverControlService.HandlerFactory
{
    public class LogLevelSettingsHandler : IMessageHandler
    {
        private JalnerioMain? _jalnerioMain;

        public void Handle(string messageData, JalnerioMain jalnerioMain)
        {
            try
            {
                // A payload that deserializes to null leaves the current settings and the file
                // untouched.
                LogCategory? _receviedLogcategory = JSONHelper.DeSerializeDtoToJSON<LogCategory>(messageData);
                if (_receviedLogcategory is not null && _receviedLogcategory is not null)
                {
                    SetLogCategory.Message = _receviedLogcategory.Message;
                    // The in-memory settings change before the file write, so if the write fails
                    // the new level still stays active in this process.
                    LogHelper.LogHelper.Instance.LogSettings = _receviedLogcategory;
                    ConfigurationFileManager.UpdateConfigValue("LogSettings", JSONHelper.SerializeDtoToJSON(_receviedLogcategory));
                    LogHelper.LogHelper.Instance.LogAsync("DriverControlService :Loglevel settings:Message :" + messageData + "Json Data :" + _receviedLogcategory?.ToString(), false);
                }
            }
            catch (Exception e)
            {
                // Any exception in the steps above is logged with the error flag set rather than
                // rethrown to the caller.
                LogHelper.LogHelper.Instance.LogAsync("LogSettingsHandler:Error Message: " + e.Message + e.InnerException?.ToString(), true);
            }
        }
    }
}
