/*
 * Records a device arrival as independent bools: the wheel's mode, and for the wheel, pedals,
 * shifter and handbrake whether each was created or duplicated. A new instance has every flag
 * false.
 */
namespace DalviDex
{
    public struct FS_FLAGS_DEVICE_ARRIVAL
    {
        public bool IsDeviceWheelModePlayStation;
        public bool IsDeviceWheelModeXbox;
        public bool IsDeviceWheelModeUpdate;
        public bool IsDeviceWheelCreated;
        public bool IsDeviceWheelDuplicate;
        public bool IsDeviceUsbPedalsCreated;
        public bool IsDeviceUsbPedalsDuplicate;
        public bool IsDeviceUsbShifterCreated;
        public bool IsDeviceUsbShifterDuplicate;
        public bool IsDeviceUsbHandbrakeCreated;
        public bool IsDeviceUsbHandbrakeDuplicate;
        public bool IsUsbSteeringWheelConnected;
    }
}
