/*
 * Handles one button-light message by deserializing the JSON payload into a ButtonLedModel and
 * passing it to GameControlMain.SetButtonLED. A null result is skipped, and any exception from
 * parsing or from the call is logged and not rethrown.
 */
using System;
using GameControlService.Model;
using LogHelper;

namespace GameControlService.HandlerFactory
{
	internal class ButtonLedHandler : IMessageHandler
	{
		private ButtonLedModel _receviedBtnLED;

		private GameControlMain _gameControlMain;

		public static event EventHandler<object> btnEvent;

		public void Handle(string messageData, GameControlMain gameControlMain)
		{
			try
			{
				// The fields are overwritten on every message, so the instance holds only the most
				// recent payload.
				_receviedBtnLED = MqttPublisher.JSONHelper.DeSerializeDtoToJSON<ButtonLedModel>(messageData);
				_gameControlMain = gameControlMain;
				if (_receviedBtnLED != null)
				{
					_gameControlMain.SetButtonLED(_receviedBtnLED);
				}
			}
			catch (Exception ex)
			{
				LOGGER.Trace(LOG_LEVEL.ERROR, "BtnLEDHandler Error " + ex.Message.ToString());
			}
		}
	}
}
