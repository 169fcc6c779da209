namespace GameControlService.Features
{
    /// <summary>
    /// Worker behind FeatureControllerITMMobile; its callers use it only as a type.
    /// </summary>
    public interface IITMMobileWorker
    {
    }
}
