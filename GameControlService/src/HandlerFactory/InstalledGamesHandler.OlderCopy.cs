/*
 * Deserializes an InstalledGameModel from the message body and passes it to
 * GameControlMain.UpdateInstallGamesExePath, logging any exception instead of rethrowing it.
 */
namespace GameControlService.HandlerFactory
{
    using GameControlService.Model;
    using LogHelper;
    using MqttPublisher;
    using System;

    /// <summary>
    /// Handles installed games received from mqtt message.
    /// </summary>
    internal class InstalledGamesHandler : IMessageHandler
    {
        /// <summary>
        /// Holds the last parsed model and is overwritten on every call.
        /// </summary>
        private InstalledGameModel installedGameModel;

        private GameControlMain _gameControlMain;

        /// <summary>
        /// Updates the executable paths of the installed games.
        /// </summary>
        /// <param name="gameControlMain">GameControlMain object.</param>
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                installedGameModel = JSONHelper.DeSerializeDtoToJSON<InstalledGameModel>(messageData);
                _gameControlMain = gameControlMain;

                // Only a non-null model is passed on; null ends the call with no log entry.
                if (null != installedGameModel)
                {
                    if (null != installedGameModel)
                    {
                        _gameControlMain.UpdateInstallGamesExePath(installedGameModel);
                    }
                }
            }
            catch (Exception ex)
            {
                // Records only ex.Message, and the caller sees a normal return.
                LOGGER.Trace(LOG_LEVEL.ERROR, "InstalledGamesHandler Error " + ex.Message.ToString());
            }
        }
    }
}
