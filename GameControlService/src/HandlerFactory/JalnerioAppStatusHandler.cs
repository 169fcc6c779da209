/*
 * Treats the message body as a plain status string rather than JSON; when it is exactly "AppExit"
 * or "AppClosed", it tells GameControlMain to save its current settings.
 */
using GameControlService;
using LogHelper;
using MqttPublisher;
using System;

namespace GameControlService.HandlerFactory
{
    public class JalnerioAppStatusHandler : IMessageHandler
    {
        private GameControlMain _gameControlMain;
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                _gameControlMain = gameControlMain;
                // The == comparison is case-sensitive, so any other casing or any other text does
                // nothing.
                if(messageData == "AppExit" || messageData == "AppClosed")
                    _gameControlMain.SaveCurrentSettingsOnAppClose();
            }
            catch (Exception ex)
            {
                // Errors go through LogHelper.Instance.LogAsync rather than LOGGER.Trace, with the
                // inner exception text appended when present.
                LogHelper.LogHelper.Instance.LogAsync("GameControlService : JalnerioAppStatus:Error Message: " + ex.Message + ex.InnerException?.ToString() , true);
            }
        }
    }
}
