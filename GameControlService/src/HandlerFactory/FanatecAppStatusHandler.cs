/*
 * Saves the current settings when the companion app reports that it is closing. The message is
 * compared as raw text, not JSON, and only the exact strings "AppExit" and "AppClosed" trigger
 * SaveCurrentSettingsOnAppClose. Errors are logged through LogHelper.Instance.LogAsync rather than
 * LOGGER.Trace.
 */
using LogHelper;
using System;

namespace GameControlService.HandlerFactory
{
    public class FanatecAppStatusHandler : IMessageHandler
    {
        private GameControlMain _gameControlMain;
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                _gameControlMain = gameControlMain;
                if ((messageData == "AppExit") || (messageData == "AppClosed"))
                {
                    _gameControlMain.SaveCurrentSettingsOnAppClose();
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("GameControlService : FanatecAppStatus:Error Message: " + ex.Message + ex.InnerException, true);
            }
        }
    }
}
