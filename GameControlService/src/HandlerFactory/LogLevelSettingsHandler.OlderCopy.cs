/*
 * Rebuilds the logger's category mask from a LogCategory message. The JSON body is deserialized
 * into one boolean per category, each true flag contributes its EnumLogCategory value through
 * MaskBit, and the OR of all of them goes to LOGGER.LevelReplace in one call. After the replace,
 * the handler blocks for one second before returning.
 */
namespace GameControlService.HandlerFactory
{
    using GameControlService.Model;
    using LogHelper;
    using MqttPublisher;
    using System;
    using System.Threading;

    public class LogLevelSettingsHandler : IMessageHandler
    {
        public void Handle(string messageData, GameControlMain jalnerioMain)
        {
            try
            {
                // Deserialize the JSON message to retrieve the log categories
                var logMessages = JSONHelper.DeSerializeDtoToJSON<LogCategory>(messageData);
                if (logMessages != null && logMessages != null)
                {
                    // Worked example: if only Info and ITM are true, every other MaskBit returns 0
                    // and the argument equals (uint)EnumLogCategory.Info |
                    // (uint)EnumLogCategory.ITM; if every flag is false, the argument is 0.
                    LOGGER.LevelReplace(0 |
                        MaskBit(logMessages.ThreadDeviceWheel, EnumLogCategory.ThreadDeviceWheel) |
                        MaskBit(logMessages.ThreadGameTelemetry, EnumLogCategory.ThreadGameTelemetry) |
                        MaskBit(logMessages.ThreadGameDetector, EnumLogCategory.ThreadGameDetector) |
                        MaskBit(logMessages.ThreadNetGameTelemetry, EnumLogCategory.ThreadNetGameTelemetry) |
                        MaskBit(logMessages.ThreadNetListener, EnumLogCategory.ThreadNetListener) |
                        MaskBit(logMessages.ThreadNetReceiver, EnumLogCategory.ThreadNetReceiver) |
                        MaskBit(logMessages.ThreadNetTransmitter, EnumLogCategory.ThreadNetTransmitter) |
                        MaskBit(logMessages.ClientConnectionManager, EnumLogCategory.ClientConnectionManager) |
                        MaskBit(logMessages.UIListBoxGames, EnumLogCategory.UIListBoxGames) |
                        MaskBit(logMessages.XML, EnumLogCategory.XML) |
                        MaskBit(logMessages.Registry, EnumLogCategory.Registry) |
                        MaskBit(logMessages.Directory, EnumLogCategory.Directory) |
                        MaskBit(logMessages.SteamFiles, EnumLogCategory.SteamFiles) |
                        MaskBit(logMessages.Info, EnumLogCategory.Info) |
                        MaskBit(logMessages.ThreadBehaviour, EnumLogCategory.ThreadBehaviour) |
                        MaskBit(logMessages.ITM, EnumLogCategory.ITM) |
                        MaskBit(logMessages.CDALP, EnumLogCategory.CDALP) |
                        MaskBit(logMessages.Message, EnumLogCategory.Message)
                        );

                    // Reached only when deserialization produced a non-null object, so a null
                    // result returns at once, while an applied update holds the calling thread for
                    // a full second.
                    Thread.Sleep(1000);
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "Error in LogSettingsHandler:Error Message: " + ex.Message + ex.InnerException?.ToString());

            }

        }
        /// <summary>
        /// Returns the category's raw value for a true flag and 0 for false, so OR-ing a false
        /// result leaves the mask unchanged.
        /// </summary>
        private static uint MaskBit(bool isChecked, EnumLogCategory category)
        {
            if (!isChecked)
                return 0;

            return (uint)category;
        }

        /// <summary>
        /// Update the setting according to received value
        /// </summary>
        /// <param name="isChecked"></param>
        /// <param name="Level"></param>
        private void UpdateLogSettings(bool isChecked, uint Level)
        {
            // Raises the level through LOGGER.LevelIncrease only for a true flag; false leaves the
            // logger as it is.
            if (isChecked)
                LOGGER.LevelIncrease(Level);
        }
    }
}
