/*
 * Holds, as plain auto-properties with no logic, what is known about a wheel base, its motor and
 * WQR part, wheel rim, rim video, button modules, pedals and three indexed USB adapters. This
 * covers connection and capability flags, display names, image paths, installed firmware versions
 * and latest firmware versions. Installed versions are stored both as whole strings and as
 * separate major, minor, patch and revision parts. Nothing here keeps those forms consistent or
 * computes the Updated flags; whoever fills the model must set every value.
 * FirmwareVersionAdapter.GetDetails reads only IsAllFirmwaresUpdated.
 */
namespace DalviDex.Model
{
    public class FirmwareVersionDevicesModel
    {
        /// <summary>
        /// This flag is independent of IsWheelBaseConnected further down; setting one leaves the
        /// other unchanged.
        /// </summary>
        public bool IsDeviceWheelBaseConnected { set; get; }
        public bool IsFirmwareVersionWheelBaseUpdated { set; get; }
        public bool IsFirmwareVersionWheelBaseMotorUpdated { set; get; }
        public bool IsFirmwareVersionWheelBaseWQRUpdated { set; get; }
        public bool IsFirmwareVersionWheelRimUpdated { set; get; }
        public bool IsWheelBaseMotorFirmwareUpdateCapable { get; set; }
        /// <summary>
        /// These are raw uint codes with no enumeration attached here, and they default to 0 until
        /// assigned.
        /// </summary>
        public uint WheelType { get; set; }
        public uint BaseType { get; set; }
        public uint SteeringWheelType { get; set; }
        public uint SteeringWheelModuleType { get; set; }
        public bool IsWheelRimButtonModuleCompatible { get; set; }
        public bool IsWheelRimVideoConnected { get; set; }
        public bool IsDevicePedalsViaUsbFound { get; set; }
        public bool IsBentleyVideoVersionAcquired { set; get; }

        public uint WheelBasePedalsType { get; set; }
        public uint UsbPedalsType { get; set; }

        public bool IsWheelRimButtonModuleConnected { set; get; }
        public string WheelBaseImagePath { get; set; }
        public string WheelBaseMotorImagePath { get; set; }
        public string WheelBaseWQRImagePath { get; set; }
        public string WheelRimImagePath { get; set; }
        public string WheelRimVideoImagePath { get; set; }
        public string WheelRimModuleImagePath { get; set; }
        public string PedalsImagePath { get; set; }
        public string UsbAdapterImagePath { get; set; }
        public string UsbAdapter2ImagePath { get; set; }
        public string UsbAdapter3ImagePath { get; set; }
        public bool IsWheelBasePodiumDD { set; get; }
        /// <summary>
        /// This flag is separate from IsDeviceWheelBaseConnected; code that checks the wheel base
        /// must pick one or set both.
        /// </summary>
        public bool IsWheelBaseConnected { set; get; }
        public bool IsWheelRimConnected { set; get; }
        public bool IsWheelBaseEufe { set; get; }
        public bool IsWheelRimFirmwareUpdateCapable { get; set; }
        public bool IsWheelBaseButtonModuleUpdateCapable { get; set; }
        /// <summary>
        /// GetDetails branches on this flag, not on IsAllFirmwareUpdated. Because a bool defaults
        /// to false, a freshly created model makes GetDetails report that an update is available.
        /// </summary>
        public bool IsAllFirmwaresUpdated { set; get; }
        public bool IsPedalsConnectedViaUsb { get; set; }
        /// <summary>
        /// The connection flags are indexed 0 to 2, like the adapter names and versions. The image
        /// paths instead use UsbAdapter, UsbAdapter2 and UsbAdapter3, so index 0 pairs with the
        /// unsuffixed path.
        /// </summary>
        public bool IsUsbAdapterConnected0 { get; set; }
        public bool IsUsbAdapterConnected1 { get; set; }
        public bool IsUsbAdapterConnected2 { get; set; }
        public bool HasSemanticVersioning { get; set; }
        public bool IsWheelBaseQRFirmwareUpdateAllowed { get; set; }
        public bool IShowButtonWQR { get; set; }
        /// <summary>
        /// The base and motor revisions are numeric ushort values that default to 0. The WQR,
        /// steering wheel and button module revisions are strings that stay null until set.
        /// </summary>
        public ushort FirmwareVersionWheelBase_Revision { get; set; }
        public ushort FirmwareVersionWheelBaseMotor_Revision { get; set; }
        public bool IsWheelBaseWQRFirmwareUpdateCapable { get; set; }
        public string DriverName { get; set; }
        public string DriverVersion { get; set; }
        public string WheelBaseName { get; set; }
        public string WheelBaseMotorName { get; set; }
        public string WheelRimName { get; set; }
        public string WheelRimVideoName { get; set; }
        public string WheelRimModuleName { get; set; }
        public string PedalsName { get; set; }
        public string UsbAdapter0Name { get; set; }
        public string UsbAdapter1Name { get; set; }
        public string UsbAdapter2Name { get; set; }
        /// <summary>
        /// The split version parts are strings, so they are not validated or compared numerically
        /// here. Each part is null until assigned.
        /// </summary>
        public string FirmwareVersionWheelBase_Major { get; set; }
        public string FirmwareVersionWheelBaseMotor_Major { get; set; }
        public string FirmwareVersionWheelBaseWQR_Major { set; get; }
        public string FirmwareVersionWheelSteeringWheel_Major { get; set; }
        public string FirmwareVersionWheelButtonModule_Major { set; get; }
        public string FirmwareVersionWheelBase_Minor { get; set; }
        public string FirmwareVersionWheelBase_Patch { get; set; }
        public string FirmwareVersionWheelBaseMotor_Minor { get; set; }
        public string FirmwareVersionWheelBaseMotor_Patch { get; set; }
        public string FirmwareVersionWheelBaseWQR_Minor { set; get; }
        public string FirmwareVersionWheelBaseWQR_Patch { set; get; }
        public string FirmwareVersionWheelBaseWQR_Revision { set; get; }
        public string FirmwareVersionWheelSteeringWheel_Minor { get; set; }
        public string FirmwareVersionWheelSteeringWheel_Patch { get; set; }
        public string FirmwareVersionWheelSteeringWheel_Revision { get; set; }
        public string FirmwareVersionWheelButtonModule_Minor { set; get; }
        public string FirmwareVersionWheelButtonModule_Patch { set; get; }
        public string FirmwareVersionWheelButtonModule_Revision { set; get; }

        /// <summary>
        /// The combined version strings are set independently of their split parts, and nothing
        /// here joins or parses them.
        /// </summary>
        public string FirmwareVersionWheelBase { set; get; }
        public string FirmwareVersionWheelBaseMotor { get; set; }
        public string FirmwareVersionWheelBaseWQR { get; set; }
        public string FirmwareVersionWheelRim { get; set; }
        public string FirmwareVersionWheelRimButtonModule { get; set; }
        public string FirmwareVersionWheelSteeringWheel { get; set; }
        public string FirmwareVersionWheelButtonModule { get; set; }
        public string FirmwareVersionWheelSwVideo_Major { get; set; }
        public string FirmwareVersionWheelSwVideo_Minor { get; set; }
        public string FirmwareVersionWheelSwVideo_Patch { get; set; }
        public string FirmwareVersionWheelSwVideo_Revision { get; set; }
        public string FirmwareVersionWheelRimVideo { get; set; }

        public string FirmwareVersionWheelSteeringWheelUsb { get; set; }
        public string FirmwareVersionWheelSteeringWheelUsb_Major { get; set; }
        public string FirmwareVersionWheelSteeringWheelUsb_Minor { get; set; }
        public string FirmwareVersionWheelSteeringWheelUsb_Patch { get; set; }
        public string FirmwareVersionWheelSteeringWheelUsb_Revision { get; set; }
        public string FirmwareVersionPedals { get; set; }
        public string FirmwareVersionUsbAdapter0 { get; set; }
        public string FirmwareVersionUsbAdapter1 { get; set; }
        public string FirmwareVersionUsbAdapter2 { get; set; }

        /// <summary>
        /// Only a major part is kept for these five latest versions. There are no latest minor,
        /// patch or revision fields, so finer comparisons must use the whole strings below.
        /// </summary>
        public string LatestFirmwareVersionWheelBase_Major { get; set; }
        public string LatestFirmwareVersionWheelBaseMotor_Major { get; set; }
        public string LatestFirmwareVersionWheelBaseWQR_Major { get; set; }
        public string LatestFirmwareVersionWheelRim_Major { get; set; }
        public string LatestFirmwareVersionWheelRimButtonModule_Major { get; set; }

        public string LatestFirmwareVersionWheelBase { set; get; }
        public string LatestFirmwareVersionWheelBaseMotor { set; get; }
        public string LatestFirmwareVersionWheelBaseWQR { set; get; }
        public string LatestFirmwareVersionWheelRim { set; get; }
        public string LatestFirmwareVersionWheelRimButtonModule { set; get; }
        public string LatestFirmwareVersionWheelRimVideo { set; get; }
        public string LatestFirmwareVersionPedals { set; get; }
        public string LatestFirmwareVersionUsbAdapter0 { get; set; }
        public string LatestFirmwareVersionUsbAdapter1 { get; set; }
        public string LatestFirmwareVersionUsbAdapter2 { get; set; }

        public bool IsFirmwareVersionWheelRimVideoUpdated { get; set; }
        public bool IsFirmwareVersionUsbAdapter0Updated { get; set; }
        public bool IsFirmwareVersionUsbAdapter1Updated { get; set; }
        public bool IsFirmwareVersionUsbAdapter2Updated { get; set; }
        /// <summary>
        /// This flag is distinct from IsAllFirmwaresUpdated above, and GetDetails does not read it.
        /// </summary>
        public bool IsAllFirmwareUpdated { get; set; }
        public bool IsBrokenBMRFw { get; set; }
        public bool IsShifterModeHConnected { set; get; }
        public bool IsSteeringWheelEufe { get; set; }
        public bool IsWheelModuleEufe { get; set; }
        public bool IsDevicePedalsFound { get; set; }
        /// <summary>
        /// These Found flags are separate properties from the IsUsbAdapterConnected flags and the
        /// IsDevicePedalsViaUsbFound flag, and each one is set on its own.
        /// </summary>
        public bool IsDeviceUsbAdapter0Found { get; set; }
        public bool IsDeviceUsbAdapter1Found { get; set; }
        public bool IsDeviceUsbAdapter2Found { get; set; }
        public bool IsWheelRimVideoUpdateCapable { get; set; }
        /// <summary>
        /// Like every other Updated flag, this one starts false and is never derived from the
        /// version strings in this class.
        /// </summary>
        public bool IsFirmwareVersionWheelRimButtonModuleUpdated { get; set; }
        public bool IsFirmwareVersionPedalsUpdated { get; set; }
    }
}
