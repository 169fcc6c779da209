/*
 * The three states a telemetry demo playback can be in.
 */
namespace GameControlService.Features.TelemetryDemo;

public enum TelemetryDemoState
{
    Stopped,
    Playing,
    Paused
}
