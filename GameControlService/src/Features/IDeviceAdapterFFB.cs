/*
 * Force feedback (FFB) device contract: set damping by an integer strength, stop it, and check
 * availability, each returning bool.
 */
namespace GameControlService.Features
{
    public interface IDeviceAdapterFFB
    {
        bool SetDampingEffect(int DampingStrength);
        bool StopDampingEffect();

        bool IsAvailable();
    }
}
