/*
 * Hands a TelemetryDemo command (JSON with Command = Play, Pause, Stop or Seek and Progress) to the
 * telemetry demo player, which publishes its status on BackendPublisherTelemetryDemoQueueName.
 */
using GameControlService.Features.TelemetryDemo;

namespace GameControlService.HandlerFactory
{
    public class TelemetryDemoHandler : IMessageHandler
    {
        public void Handle(string messageData, GameControlMain gameControlMain)
        {
            TelemetryDemoPlayer.Instance.Handle(messageData);
        }
    }
}
