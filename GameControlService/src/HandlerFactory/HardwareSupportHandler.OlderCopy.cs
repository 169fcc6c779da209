/*
 * Parses an EnableHardwareSupportModel from the JSON message body and passes it to
 * GameControlMain.HardwareSupportFunction, catching and logging any exception.
 */
using GameControlService.Model;
using LogHelper;
using MqttPublisher;
using System;

namespace GameControlService.HandlerFactory
{
    /// <summary>
    /// Handles hardware support requests received from mqtt message.
    /// </summary>
    public class HardwareSupportHandler : IMessageHandler
    {
        /// <summary>
        /// Reassigned on every call before the null check.
        /// </summary>
        private EnableHardwareSupportModel enableHardwareSupportModel;

        private GameControlMain _gameControlMain;

        /// <summary>
        /// Enables or disables hardware support.
        /// </summary>
        /// <param name="gameControlMain">GameControlMain object.</param>
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            // Everything, including the call into GameControlMain, is inside this try, so an
            // exception from HardwareSupportFunction is logged and Handle still returns normally.
            try
            {
                enableHardwareSupportModel = JSONHelper.DeSerializeDtoToJSON<EnableHardwareSupportModel>(messageData);
                _gameControlMain = gameControlMain;

                // A null model means HardwareSupportFunction is not called and no entry is logged.
                if (null != enableHardwareSupportModel)
                {
                    if (null != enableHardwareSupportModel)
                    {
                        _gameControlMain.HardwareSupportFunction(enableHardwareSupportModel);
                    }
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "ProfileHandler Error " + ex.Message.ToString());
            }
        }
    }
}
