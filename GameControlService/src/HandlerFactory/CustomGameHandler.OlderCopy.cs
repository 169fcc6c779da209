/*
 * Handles a custom-game message by deserializing the JSON payload into a CustomGameModel and
 * routing it on ActionType to GameControlMain's add, edit or delete method. A null model does
 * nothing, and any exception from parsing or from the routed call is logged and not rethrown.
 */
using System;
using GameControlService.Model;
using LogHelper;

namespace GameControlService.HandlerFactory
{
	public class CustomGameHandler : IMessageHandler
	{
		private CustomGameModel _customGameModel;
		private GameControlMain _gameControlMain;

		public void Handle(string messageData, GameControlMain gameControlMain)
		{
			try
			{
				_customGameModel = MqttPublisher.JSONHelper.DeSerializeDtoToJSON<CustomGameModel>(messageData);
				_gameControlMain = gameControlMain;
				if (_customGameModel != null && _customGameModel != null)
				{
					// The ActionType match is exact and case-sensitive, so any other value,
					// including null or "add", is silently ignored.
					if (_customGameModel.ActionType == "Add")
					{
						_gameControlMain.AddCustomGame(_customGameModel);
					}
					else if (_customGameModel.ActionType == "Edit")
					{
						_gameControlMain.EditCustomGame(_customGameModel);
					}
					else if (_customGameModel.ActionType == "Delete")
					{
						_gameControlMain.DeleteCustomGame(_customGameModel);
					}
				}
			}
			catch (Exception ex)
			{
				LOGGER.Trace(LOG_LEVEL.ERROR, "CustomGameHandler Error " + ex.Message.ToString());
			}
		}
	}
}
