/*
 * Rebuilds the logger's category mask from a JSON object of per-category booleans sent by the
 * control app. MaskBit turns each boolean into its category bit and the bits are OR-ed into one
 * value. LOGGER.LevelReplace then swaps in that value, so a category sent as false is switched off
 * rather than left as it was. A bad payload is logged at error level with the inner exception
 * appended.
 */
using MqttPublisher;
using System;
using System.Threading;
using LogHelper;

namespace GameControlService.HandlerFactory
{
    public class LogLevelSettingsHandler : IMessageHandler
    {
        public void Handle(string messageData, GameControlMain jalnerioMain)
        {
            try
            {
                var logCategory = JSONHelper.DeSerializeDtoToJSON<LogHelper.LogCategory>(messageData);
                if (logCategory != null && logCategory != null)
                {
                    // The value passed is the OR of all eighteen flags. If only Info and ITM are
                    // true, it is the Info bit OR the ITM bit, and every other bit is zero. If
                    // every flag is false it is 0. A category not listed here can never be
                    // switched on by this handler.
                    LOGGER.LevelReplace(MaskBit(logCategory.ThreadDeviceWheel, LogHelper.EnumLogCategory.ThreadDeviceWheel) |
                                    MaskBit(logCategory.ThreadGameTelemetry, LogHelper.EnumLogCategory.ThreadGameTelemetry) |
                                    MaskBit(logCategory.ThreadGameDetector, LogHelper.EnumLogCategory.ThreadGameDetector) |
                                    MaskBit(logCategory.ThreadNetGameTelemetry, LogHelper.EnumLogCategory.ThreadNetGameTelemetry) |
                                    MaskBit(logCategory.ThreadNetListener, LogHelper.EnumLogCategory.ThreadNetListener) |
                                    MaskBit(logCategory.ThreadNetReceiver, LogHelper.EnumLogCategory.ThreadNetReceiver) |
                                    MaskBit(logCategory.ThreadNetTransmitter, LogHelper.EnumLogCategory.ThreadNetTransmitter) |
                                    MaskBit(logCategory.ClientConnectionManager, LogHelper.EnumLogCategory.ClientConnectionManager) |
                                    MaskBit(logCategory.UIListBoxGames, LogHelper.EnumLogCategory.UIListBoxGames) |
                                    MaskBit(logCategory.XML, LogHelper.EnumLogCategory.XML) |
                                    MaskBit(logCategory.Registry, LogHelper.EnumLogCategory.Registry) |
                                    MaskBit(logCategory.Directory, LogHelper.EnumLogCategory.Directory) |
                                    MaskBit(logCategory.SteamFiles, LogHelper.EnumLogCategory.SteamFiles) |
                                    MaskBit(logCategory.Info, LogHelper.EnumLogCategory.Info) |
                                    MaskBit(logCategory.ThreadBehaviour, LogHelper.EnumLogCategory.ThreadBehaviour) |
                                    MaskBit(logCategory.ITM, LogHelper.EnumLogCategory.ITM) |
                                    MaskBit(logCategory.CDALP, LogHelper.EnumLogCategory.CDALP) |
                                    MaskBit(logCategory.Message, LogHelper.EnumLogCategory.Message)
                    );
                    // Blocks the calling thread for one second after the mask has been replaced,
                    // so the resolver's caller returns only after this pause.
                    Thread.Sleep(1000);
                    }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "Error in LogSettingsHandler:Error Message: " + ex.Message + ex.InnerException);
            }
        }

        /// <summary>
        /// Gives the category's enum value as an unsigned bit when the box is checked and 0
        /// otherwise, so an unchecked category adds nothing to the OR.
        /// </summary>
        private static uint MaskBit(bool isChecked, LogHelper.EnumLogCategory category)
        {
            return isChecked ? (uint)category : 0;
        }
        /// <summary>
        /// Calls LevelIncrease with the given level only when isChecked is true; a false flag
        /// leaves the logger untouched.
        /// </summary>
        private void UpdateLogSettings(bool isChecked, UInt32 Level)
        {
            if (isChecked == true)
            {
                LOGGER.LevelIncrease(Level);
            }
        }
    }
}
