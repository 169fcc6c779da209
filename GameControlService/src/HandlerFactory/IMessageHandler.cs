/*
 * Each handler receives the raw message text together with the GameControlMain instance.
 */
namespace GameControlService.HandlerFactory
{
	/// <summary>
	/// This interface defines the contract for message handlers that can process event messages from the game.
	/// </summary>
	public interface IMessageHandler
	{
		void Handle(string messageData, GameControlMain fanatecMain);
	}
}
