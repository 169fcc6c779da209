/*
 * Ignores the message text and only asks GameControlMain to sync the display LEDs with the rev
 * LEDs, skipping the call when no main object is given. Errors are logged, not thrown.
 */
namespace GameControlService.HandlerFactory
{
    class DisplayLEDSyncHandler : IMessageHandler
    {
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                if (gameControlMain != null)
                {                
                     gameControlMain.SyncDisplayLEDWithRevLED();
                }
            }
            catch (System.Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "DisplayLEDSyncHandler Error " + ex.Message.ToString());
            }
        }
    }
}
