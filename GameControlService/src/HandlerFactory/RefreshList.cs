/*
 * Answers refresh requests by choosing a publish or populate call on GameControlMain from the raw
 * message text. Unlike the other handlers it parses no JSON, so the Message field itself must be
 * one of the five exact names. Any other text does nothing.
 */
using DalviDex;
using GameControlService.Model;
using LogHelper;
using MqttPublisher;
using System;

namespace GameControlService.HandlerFactory
{
    public class RefreshList : IMessageHandler
    {        
        private BaseMessageModel _loadGameModel;
        private GameControlMain _gameControlMain;

        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                _gameControlMain = gameControlMain;
                // A null GameControlMain or payload skips the switch instead of throwing.
                if (_gameControlMain != null && messageData != null)
                {
                    // get message data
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
                            _gameControlMain.PopulateITMValues(null, true);
                            break;
                        case "DisplayAllLED":
                            {
                                _gameControlMain.PopulateAllLEDValues();
                                break;
                            }
                    } 
                }
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, $"RefreshGameList Error {ex.Message.ToString()}");
            }
        }
    }
}
