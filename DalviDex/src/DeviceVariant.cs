/*
 * One entry of the picture/name lists that FSDevice offers for device and steering wheel variants.
 */
namespace DalviDex
{
    public class DeviceVariant
    {
        public int IdDeviceVariant { get; set; }
        public string NameDeviceVariant { get; set; }
        public string PicDeviceVariant { get; set; }
    }

    public class SteeringWheelVariant
    {
        public uint IdRimVariant { get; set; }
        public string NameWheelRimVariant { get; set; }
        public string PicWheelRimVariant { get; set; }
    }
}
