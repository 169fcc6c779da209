namespace GameControlService.HandlerFactory
{
    using LogHelper;
    using System;

    /// <summary>
    /// Handles DisplayLEDSyncWithRevLED.
    /// </summary>
    internal class DisplayLEDSyncHandler : IMessageHandler
    {

        /// <summary>
        /// Syncs DisplayLED and RevLED values(Brightness and Color).
        /// </summary>
        /// <param name="gameControlMain">GameControlMain object.</param>
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                if (gameControlMain != null)
                {
                    gameControlMain.SyncDisplayLEDWithRevLED();
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "DisplayLEDSyncHandler Error " + ex.Message.ToString());
            }
        }

    }
}
