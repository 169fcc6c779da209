/*
 * Dispatches refresh requests on the raw message text instead of JSON: each recognised keyword
 * triggers one publish or populate call on GameControlMain. A null GameControlMain or a null
 * message skips everything, and text that matches no case is ignored.
 */
namespace GameControlService.HandlerFactory
{
    using GameControlService.Model;
    using LogHelper;
    using System;

    /// <summary>
    /// Contains the Refresh game value comes from mqtt integration.
    /// </summary>
    public class RefreshList : IMessageHandler
    {
        private BaseMessageModel _loadGameModel;

        private GameControlMain _gameControlMain;

        /// <summary>
        /// Refresh game.
        /// </summary>
        /// <param name="gameControlMain">GameControlMain object.</param>
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                _gameControlMain = gameControlMain;
                if (_gameControlMain != null && messageData != null)
                {
                    // Matching is exact and case-sensitive, so "loadgame" does nothing, while
                    // "LoadGame" publishes the game list.
                    switch (messageData)
                    {
                        case "LoadGame":
                            _gameControlMain.PublishGameList();
                            break;
                        
                        case "DynamicFFB":
                            _gameControlMain.PopulateFFBValues();
                            break;

                        case "Vibration":
                            _gameControlMain.PopulateVibrationValues();
                            break;

                        case "ITM":
                             // ITM is the only refresh that passes an argument, and it passes
                             // null.
                             _gameControlMain.PopulateITMValues(null);
                            break;

                        case "DisplayAllLED":
                            _gameControlMain.PopulateAllLEDValues();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from any of the publish or populate calls end here, with only ex.Message
                // recorded.
                LOGGER.Trace(LOG_LEVEL.ERROR, "RefreshGameList Error " + ex.Message.ToString());
            }
        }
    }
}
