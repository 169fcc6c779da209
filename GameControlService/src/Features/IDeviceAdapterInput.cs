/*
 * Input device contract with one call that returns the wheel rim angle as an int.
 */
namespace GameControlService.Features
{
    public interface IDeviceAdapterInput
    {
        int WheelRimAngleGet();
    }
}
