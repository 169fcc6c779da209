/*
 * Input adapter whose rim angle reading is always 0.
 */
using DalviDex;

namespace GameControlService.Features;
public class NoInputDeviceAdapter : IDeviceAdapterInput
{
    public int WheelRimAngleGet()
    {
        return 0;
    }
}
