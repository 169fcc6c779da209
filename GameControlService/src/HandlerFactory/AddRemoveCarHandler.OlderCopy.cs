/*
 * Handles one add-or-remove-car message by deserializing the JSON payload into a
 * GameProfileCarModel and passing it to GameControlMain.AddRemoveCar. A null result is ignored,
 * and any exception from parsing or from the call is logged and not rethrown.
 */
using System;
using GameControlService.Model;
using LogHelper;

namespace GameControlService.HandlerFactory
{
	internal class AddRemoveCarHandler : IMessageHandler
	{
		private GameProfileCarModel gameProfileCarModel;

		private GameControlMain _gameControlMain;

		public void Handle(string messageData, GameControlMain gameControlMain)
		{
			try
			{
				// The fields are overwritten on every message, so the instance keeps only the last
				// payload.
				gameProfileCarModel = MqttPublisher.JSONHelper.DeSerializeDtoToJSON<GameProfileCarModel>(messageData);
				_gameControlMain = gameControlMain;
				if (gameProfileCarModel != null)
				{
					_gameControlMain.AddRemoveCar(gameProfileCarModel);
				}
			}
			catch (Exception ex)
			{
				LOGGER.Trace(LOG_LEVEL.ERROR, "AddRemoveCarHandler Error " + ex.Message.ToString());
			}
		}
	}
}
