/*
 * Runs game function test commands. The message JSON is deserialized into a CommandModel and, when
 * an object results, passed to GameControlMain.GameFunctionCommands. Exceptions are caught, and
 * their message and inner exception are written to the error log, so nothing leaves Handle.
 */
using System;
using GameControlService.Model;
using MqttPublisher;
using LogHelper;

namespace GameControlService.HandlerFactory
{
    public class GameFunctionTestsHandler : IMessageHandler
    {

        CommandModel _receviedCommand;
        private GameControlMain _gameControlMain;
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                _receviedCommand = JSONHelper.DeSerializeDtoToJSON<CommandModel>(messageData);
                _gameControlMain = gameControlMain;
                if (_receviedCommand != null)
                {
                    if (_receviedCommand != null)
                    {
                        _gameControlMain.GameFunctionCommands(_receviedCommand);

                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR, "GameControlService : FunctionTestsHandler:Error Message: " + ex.Message + ex.InnerException);
            }
        }
    }
}
