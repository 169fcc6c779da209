/*
 * Deserializes a CommandModel from the message body and forwards it to
 * GameControlMain.GameFunctionCommands, logging failures with both the message and any inner
 * exception.
 */
namespace GameControlService.HandlerFactory
{
    using GameControlService.Model;
    using LogHelper;
    using MqttPublisher;
    using System;

    /// <summary>
    /// Handles game function commands received from mqtt message.
    /// </summary>
    public class GameFunctionTestsHandler : IMessageHandler
    {
        private CommandModel _receviedCommand;

        private GameControlMain _gameControlMain;

        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            try
            {
                _receviedCommand = JSONHelper.DeSerializeDtoToJSON<CommandModel>(messageData);
                _gameControlMain = gameControlMain;

                // Only a non-null command is forwarded; a null one ends the call without logging.
                if (null != _receviedCommand)
                {
                    if(null != _receviedCommand)
                    {
                        _gameControlMain.GameFunctionCommands(_receviedCommand);
                    }
                }
            }
            catch (Exception ex)
            {
                // When InnerException is null, the ?. yields null and string concatenation treats
                // it as empty, so the entry then holds only ex.Message.
                LOGGER.Trace(LOG_LEVEL.ERROR,"GameControlService : FunctionTestsHandler:Error Message: " + ex.Message + ex.InnerException?.ToString());
            }
        }
    }
}
