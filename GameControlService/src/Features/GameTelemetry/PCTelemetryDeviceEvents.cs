namespace GameControlService.Features.GameTelemetry
{
    /// <summary>
    /// Indices of PCThreadGameTelemetry's wait handles, in the order its constructor stores them.
    /// </summary>
    public enum PCTelemetryDeviceEvents
    {
        EventExit = 0,
        GameLaunchDetected = 1,
        GameStopDetected = 2,
        ResetGameDetection = 3,
        ExtractStart = 4,
        TelemetryReady = 5,
    }
}
