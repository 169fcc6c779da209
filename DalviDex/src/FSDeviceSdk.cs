/*
 * Wraps one connected device (wheel base, USB pedals, USB shifter or USB handbrake), chosen from
 * its symbolic link name, and drives it through the vendor SDK's native exports. The constructor
 * enumerates the device and queries its native command interfaces. PrivatePropertySet then turns
 * the returned FS_DEVICE_INFO into the many bindable properties. HasWheelSettingsChanged later
 * re-reads the info, compares it with the stored copy and refreshes only what changed. Firmware
 * strings and update flags are checked against the latest versions, and the WQR version also has a
 * session copy and a registry cache. DeviceRelease must run last: it stops FullForce playback,
 * destroys every interface and releases the device handles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using JalnerioSdkDll;
using static JalnerioSdkDll.JalnerioSdkLibAdapter;

namespace DalviDex
{
    /// <summary>
    /// Each instance wraps one device link. PrivatePropertySet raises PropertyChanged once with an
    /// empty name, so bound views re-read every property. The few static fields are shared by all
    /// instances: they carry a calibration snapshot from the instance that sent a mode switch to a
    /// later instance that parses the wheel base.
    /// </summary>
    public class FSDeviceSdk : System.ComponentModel.INotifyPropertyChanged
    {
        // Pending PS<->PC comp mode switch state.
        // IsWbPedalsManualModeEnabled is a per-device instance property, so the snapshot is static.
        private static bool? s_PedalsManualModeBeforeModeSwitch = null;
        /// <summary>
        /// Instance that sent the switch. PrivateWheelConfigPropertySet skips the restore on this
        /// same instance, so only another instance can consume the snapshot.
        /// </summary>
        private static FSDeviceSdk s_ModeSwitchSource = null;
        /// <summary>
        /// UTC time of the last switch, DateTime.MinValue until one is sent.
        /// PedalsManualModeToRestore compares it with the current time against
        /// ModeSwitchRestoreWindow.
        /// </summary>
        private static DateTime s_ModeSwitchTimeUtc = DateTime.MinValue;
        /// <summary>
        /// A snapshot older than this is dropped, not applied. For example, a switch at second 0
        /// parsed at second 31 returns null, while one parsed at second 30 exactly is still
        /// restored, because the test uses a strict greater-than.
        /// </summary>
        internal static readonly TimeSpan ModeSwitchRestoreWindow = TimeSpan.FromSeconds(30);
        /// <summary>
        /// Mode values sent by WheelBaseModeSet to FSWheelModeSet: PcComp false sends 1, PcComp
        /// true sends 2.
        /// </summary>
        const int WHEEL_BASE_MODE_PC = 1;
        const int WHEEL_BASE_MODE_PC_COMP = 2;

        #region Variables/Const
        /// <summary>
        /// Wheel-base info filled by DeviceInfoGet and replaced wholesale by
        /// HasWheelSettingsChanged when a difference is found. Most wheel properties below read its
        /// nested u.Wheel fields at call time.
        /// </summary>
        public JalnerioSdkDll.JalnerioSdkLibAdapter.FS_DEVICE_INFO m_DeviceWheelBaseInfo;
        /// <summary>
        /// Pedals, shifter and handbrake info are filled only when this instance enumerated that
        /// device type, and stay default-initialized otherwise.
        /// </summary>
        public JalnerioSdkDll.JalnerioSdkLibAdapter.FS_DEVICE_INFO m_DevicePedalsInfo;
        public JalnerioSdkDll.JalnerioSdkLibAdapter.FS_DEVICE_INFO m_DeviceShifterInfo;
        public JalnerioSdkDll.JalnerioSdkLibAdapter.FS_DEVICE_INFO m_DeviceHandbrakeInfo;

        /// <summary>
        /// Set in DeviceEnumerate from the matching *Enumerate result. DeviceEnumerate takes
        /// exactly one branch per instance, so at most one of these four becomes true.
        /// </summary>
        public bool m_IsDeviceWheelBaseFound = false;
        public bool m_IsDevicePedalsViaUsbFound = false;
        public bool m_IsDeviceShifterViaUsbFound = false;
        public bool m_IsDeviceHandbrakeViaUsbFound = false;

        /// <summary>
        /// Native device handles from FSEnumerateInstance2; IntPtr.Zero means none. DeviceRelease
        /// releases all four and resets them to zero after the interfaces have been destroyed.
        /// </summary>
        public nint m_hDeviceWheel = IntPtr.Zero;
        public nint m_hDevicePedals = IntPtr.Zero;
        public nint m_hDeviceShifter = IntPtr.Zero;
        public nint m_hDeviceHandbrake = IntPtr.Zero;

        /// <summary>
        /// Tick spacing for the BRF and BRG sliders. PrivatePropertySet replaces these from the
        /// pedal type; the defaults of 1 and 5 hold until then and for shifter or handbrake
        /// instances.
        /// </summary>
        public int BRFTickFrequency { get; private set; } = 1;
        public int BRGTickFrequency { get; private set; } = 5;

        /// <summary>
        /// Main wheel command interface from FSDeviceQueryInterface. Almost every wheel setting
        /// call checks it for IntPtr.Zero and returns early when it is zero.
        /// </summary>
        public nint m_pCmdWheel = IntPtr.Zero;
        // Guards the m_pCmdWheel lifetime boundary: every device-level getter/setter owns the lock across
        // its null-check and FS* call, and DeviceWheelBaseInterfaceDestroy nulls it under the same
        // lock, so a concurrent caller can never read a stale, already-destroyed handle.
        private readonly object m_CmdWheelLock = new object();
        /// <summary>
        /// Rim-side output interfaces (rim rev LEDs, flags, button LEDs, seven-segment display, rim
        /// motor) are queried only while a rim is connected, and are published through
        /// LogHelper.WheelOutputInterfaces. The base rev-LED interface belongs to the wheel-base
        /// set.
        /// </summary>
        public nint m_pCmdWheelLedRevsRim = IntPtr.Zero;
        public nint m_pCmdWheelLedRevsBase = IntPtr.Zero;
        public nint m_pCmdWheelLedFlags = IntPtr.Zero;
        public nint m_pCmdWheelLedButtons = IntPtr.Zero;
        public nint m_pCmdWheelSevenSegmentLedDisplay = IntPtr.Zero;
        public nint m_pCmdWheelMotor = IntPtr.Zero;
        /// <summary>
        /// Tuning menu, FFB and FullForce interfaces come from the wheel-base query. FullForce is
        /// released by ReleaseFullForceInterface during DeviceRelease, not by
        /// DeviceWheelBaseInterfaceDestroy.
        /// </summary>
        public nint m_pCmdWheelTuningMenu = IntPtr.Zero;
        public nint m_pCmdWheelFFB = IntPtr.Zero;
        public nint m_pCmdWheelFullForce = IntPtr.Zero;
        /// <summary>
        /// The pedal interfaces are filled either through the wheel base or from a USB pedals
        /// handle, depending on which device this instance wraps. Every PP* method uses
        /// m_pCmdPodiumPedals.
        /// </summary>
        public nint m_pCmdPedals = IntPtr.Zero;
        public nint m_pCmdPodiumPedals = IntPtr.Zero;
        public nint m_pCmdPedalsMotor = IntPtr.Zero;
        /// <summary>
        /// USB adapter interfaces. DeviceUsbAdapterInterfaceQuery fills each one once, only when
        /// its device handle is set and the interface is still zero.
        /// </summary>
        public nint m_pCmdUsbAdapterShifter = IntPtr.Zero;
        public nint m_pCmdUsbAdapterPedals = IntPtr.Zero;
        public nint m_pCmdUsbAdapterHandbrake = IntPtr.Zero;

        /// <summary>
        /// Registry key under which the last WQR firmware version read from a device is cached, one
        /// value per base type.
        /// </summary>
        private const string WqrCacheRegistryKey = @"SOFTWARE\Jalnerio Welmenia AG\JalnerioWheel";
        /// <summary>
        /// True while the WQR version in the wheel-base info came from the registry cache.
        /// WheelBaseWqrEufeFirmwareVersionGet then retries the device query even though the version
        /// is non-zero.
        /// </summary>
        private bool m_IsWqrFromCache = false;
        /// <summary>
        /// Session copy of a WQR version read from the device. DeviceInfoGet uses it ahead of a new
        /// query, so later re-reads that report zero still show the known version.
        /// </summary>
        private bool m_HasWqrThisSession = false;
        private JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION m_WqrThisSession = new JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION();
        // Last write-through record, so repeated saves of the same version are skipped.
        private uint m_WqrCacheBaseType = 0;
        private JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION m_WqrCacheVersion = new JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION();
        /// <summary>
        /// Together with m_WqrCacheBaseType and m_WqrCacheVersion this mirrors the last registry
        /// read or write. PrivateWqrCacheGet answers from it without touching the registry, and
        /// PrivateWqrCacheSave skips identical writes.
        /// </summary>
        private bool m_HasWqrCache = false;
        #endregion

        #region Public: Properties
        /// <summary>
        /// Helper objects built only in the wheel-base branch of DeviceEnumerate, so they stay null
        /// for pedals, shifter and handbrake instances. WheelTuningMenu also needs a tuning-menu
        /// interface, and WheelMouseEmulation needs a rim analog joystick.
        /// </summary>
        public FSUIElementsProperties UIElementsProperties { get; private set; } = null;
        public FSForceFeedbackTest ForceFeedbackTest { get; private set; } = null;
        public FSWheelTuningMenu WheelTuningMenu { get; private set; } = null;
        public FSWheelMouseEmulation WheelMouseEmulation { get; private set; } = null;
        #endregion

        #region Public: Property Change Notification
        /// <summary>
        /// Static, so subscribers hear hot-key changes from whichever instance polls.
        /// HasWheelSettingsChanged raises it on every poll once WheelMouseEmulation exists.
        /// </summary>
        public static event DelegateSdkEventDataArrival HotKeyChanged;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the caller's name when none is passed; the setters here pass
        /// their name explicitly.
        /// </summary>
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = "")
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Public: Properties Firmware Version
        /// <summary>
        /// Display strings set in PrivatePropertySet, either semantic version strings or only the
        /// major number, depending on IsFirmwareVersionWheelBaseSemantic and the rim and module
        /// EUFE checks.
        /// </summary>
        public string FirmwareVersionWheelBase { get; private set; }
        public string FirmwareVersionWheelBaseMotor { get; private set; }
        public string FirmwareVersionWheelBaseWQR { get; private set; }
        public string FirmwareVersionWheelRim { get; private set; }
        public string FirmwareVersionWheelRimButtonModule { get; private set; }
        /// <summary>
        /// True for BaseType CSDD and every base type numbered at or above it. It gates the
        /// EUFE-only paths such as the game-end recheck and SteeringWheelEufeFirmwareVersionsGet.
        /// </summary>
        public bool IsWheelBaseEufe => m_DeviceWheelBaseInfo.u.Wheel.BaseType >= (int)FS_WHEEL_BASETYPE.CSDD;
        /// <summary>
        /// Set in PrivatePropertySet from hardware flag bit value 8, or forced true for rim types
        /// from PSWBENT upward except CSLSWGT3.
        /// </summary>
        public bool IsWheelRimEufe { get; set; }

        /// <summary>
        /// Latest-release strings, formatted in PrivatePropertySet in the same style as the
        /// matching device version so the two can be shown side by side.
        /// </summary>
        public string LatestFirmwareVersionWheelBase { get; private set; }
        public string LatestFirmwareVersionWheelBaseMotor { get; private set; }
        public string LatestFirmwareVersionWheelBaseWQR { get; private set; }
        public string LatestFirmwareVersionWheelRim { get; private set; }
        public string LatestFirmwareVersionWheelRimButtonModule { get; private set; }
        public string LatestFirmwareVersionPedals { get; private set; }
        public string LatestFirmwareVersionUsbHandbrake { get; private set; }
        /// <summary>
        /// Evaluated on each read from WheelType and the device Type; PrivatePropertySet and the
        /// WQR update path use it to pick semantic or major-only formatting.
        /// </summary>
        public bool IsFirmwareVersionWheelBaseSemantic => FSUtilIsWheelBaseFirmwareVersionSemantic(m_DeviceWheelBaseInfo.u.Wheel.WheelType, (uint)m_DeviceWheelBaseInfo.Type);

        public string FirmwareVersionPedals { get; private set; }
        public string FirmwareVersionUsbPedals { get; private set; }
        public uint FirmwareVersionUsbPedalsMajor { get; private set; }
        public uint FirmwareVersionUsbPedalsMinor { get; private set; }
        public string FirmwareVersionUsbShifter { get; private set; }
        public string FirmwareVersionUsbHandbrake { get; private set; }
        /// <summary>
        /// Each flag compares a device version with the latest release through UtilFirmwareVersion.
        /// IsAnyFirmwareVersionUpdated holds IsFirmwareUpdateAvailableCheck, which is true when
        /// some component still needs an update.
        /// </summary>
        public bool IsFirmwareVersionWheelBaseUpdated { get; private set; }
        public bool IsFirmwareVersionWheelBaseMotorUpdated { get; private set; }
        public bool IsFirmwareVersionWheelBaseWQRUpdated { get; private set; }
        public bool IsFirmwareVersionWheelRimUpdated { get; private set; }
        public bool IsFirmwareVersionWheelRimButtonModuleUpdated { get; private set; }
        public bool IsFirmwareVersionUsbPedalsUpdated { get; private set; }
        public bool IsFirmwareVersionUsbHandbrakeUpdated { get; private set; }
        public bool IsAnyFirmwareVersionUpdated { get; private set; }
        #endregion

        #region Public: Properties Firmware
        /// <summary>
        /// Recomputed on every read from the current device info, so they follow any change written
        /// into m_DeviceWheelBaseInfo, including the Comp CSW V2.5 WheelType rewrite.
        /// </summary>
        public JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION FS_LatestFirmwareVersionWheelBase => UtilFirmwareVersion.LatestFirmwareVersionWheelBase(m_DeviceWheelBaseInfo.u.Wheel.WheelType, m_DeviceWheelBaseInfo.u.Wheel.BaseType);
        public JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION FS_LatestFirmwareVersionWheelBaseMotor => UtilFirmwareVersion.LatestFirmwareVersionWheelBaseMotor(m_DeviceWheelBaseInfo.u.Wheel.WheelType, m_DeviceWheelBaseInfo.u.Wheel.BaseType);
        public JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION FS_LatestFirmwareVersionWheelBaseWQR => UtilFirmwareVersion.LatestFirmwareVersionWheelBaseWQR(m_DeviceWheelBaseInfo.u.Wheel.WheelType, m_DeviceWheelBaseInfo.u.Wheel.BaseType);
        public JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION FS_LatestFirmwareVersionWheelRim => UtilFirmwareVersion.LatestFirmwareVersionWheelRim(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType, m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel, IsWheelRimEufe);
        public JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION FS_LatestFirmwareVersionWheelRimButtonModule => UtilFirmwareVersion.LatestFirmwareVersionWheelRimButtonModule(m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType);
        /// <summary>
        /// Uses the USB pedal type when pedals were found over USB, otherwise the pedal type
        /// reported by the wheel base.
        /// </summary>
        public JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION FS_LatestFirmwareVersionPedals => UtilFirmwareVersion.LatestFirmwareVersionPedals(m_IsDevicePedalsViaUsbFound, m_DeviceWheelBaseInfo.u.Wheel.WheelBasePedalsType, (uint)m_DevicePedalsInfo.u.Pedals.UsbPedalsType);
        /// <summary>
        /// Keyed by the handbrake adapter's ProductId, which is zero unless this instance
        /// enumerated a handbrake.
        /// </summary>
        public JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION FS_LatestFirmwareVersionUsbHandbrake => UtilFirmwareVersion.LatestFirmwareVersionUsbAdapter(m_DeviceHandbrakeInfo.ProductId);
        #endregion

        #region Public: Properties WheelBase
        /// <summary>
        /// Compares the WheelType after any Comp CSW V2.5 rewrite, so a base in that mode reports
        /// its rewritten type here.
        /// </summary>
        public bool IsWheelBaseCSWV1 => FS_WHEEL_TYPE.CSW == m_DeviceWheelBaseInfo.u.Wheel.WheelType;
        public bool IsWheelBaseCSWV2Compatible { get; private set; }
        public bool IsWheelBaseDD => FSUtilIsWheelBaseDirectDrive(m_DeviceWheelBaseInfo.u.Wheel.WheelType, m_DeviceWheelBaseInfo.u.Wheel.BaseType);
        public bool IsWheelBasePodiumDD { get; private set; }
        public bool IsWheelBaseCSDD { get; private set; }
        public bool IsWheelBaseButtonModuleUpdateCapable => FSUtilIsWheelBaseButtonModuleFirmwareUpdateCapable(m_DeviceWheelBaseInfo.u.Wheel.WheelType);
        public bool IsWheelBaseConnected => m_IsDeviceWheelBaseFound;
        public bool IsWheelBasePS4Compatible => FSUtilIsWheelBasePlayStationCompatible(m_DeviceWheelBaseInfo.u.Wheel.WheelType);
        public bool IsWheelBaseFirmwareUpdateCapable => FSUtilIsWheelBaseFirmwareUpdateCapable(m_DeviceWheelBaseInfo.u.Wheel.WheelType);
        /// <summary>
        /// Motor firmware updates are offered only for base types below CSDD (non-EUFE), and then
        /// only if the SDK accepts the wheel type together with the motor's major version.
        /// </summary>
        public bool IsWheelBaseMotorFirmwareUpdateCapable => m_DeviceWheelBaseInfo.u.Wheel.BaseType < (int)FS_WHEEL_BASETYPE.CSDD && FSUtilIsWheelBaseMotorFirmwareUpdateCapable(m_DeviceWheelBaseInfo.u.Wheel.WheelType, m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseMotor.Major);
        public bool IsWheelBaseWQRFirmwareUpdateCapable => FSUtilIsWheelBaseWQRFirmwareUpdateCapable(m_DeviceWheelBaseInfo.u.Wheel.WheelType);
        public bool HasWheelBaseMultipleTopLevelCollection => FSUtilHasWheelBaseMultipleTopLevelCollection(m_DeviceWheelBaseInfo.u.Wheel.WheelType);
        /// <summary>
        /// Exact complement of HasWheelBaseMultipleTopLevelCollection, kept as a separate property
        /// for binding.
        /// </summary>
        public bool IsWheelBaseSingleTopLevelCollection => !FSUtilHasWheelBaseMultipleTopLevelCollection(m_DeviceWheelBaseInfo.u.Wheel.WheelType);
        public int WheelBaseMaxRotation => FSUtilWheelBaseMaxRotationGet(m_DeviceWheelBaseInfo.u.Wheel.WheelType);
        /// <summary>
        /// The WheelType is cast to ushort before the SDK check.
        /// </summary>
        public bool IsWheelBaseInPlaystationMode => FSUtilIsWheelBaseModePlayStation((ushort)m_DeviceWheelBaseInfo.u.Wheel.WheelType);
        public bool IsWheelBaseCompCSWV25 { get; private set; } = false;
        public bool HasWheelBaseCompCSWV25 { get; private set; } = false;
        /// <summary>
        /// Switchable when the base either supports the Comp V2.5 mode or is currently in it; both
        /// flags are set in WheelBaseModeGet.
        /// </summary>
        public bool IsWheelBaseModeSwitchable => HasWheelBaseCompCSWV25 || IsWheelBaseCompCSWV25;
        public bool HasWheelBaseTuningMenu { get; private set; }
        public bool HasWheelBaseAdvancedTM { get; set; }
        /// <summary>
        /// Any non-zero bFullForceSupported byte counts as supported.
        /// </summary>
        public bool HasWheelBaseFullForce => m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.bFullForceSupported > 0;
        public bool HasMetalQuickReleaseAdapter { get; private set; }
        public bool HasPlasticQuickReleaseAdapter { get; private set; }
        #endregion

        #region Public: Properties SteeringWheel
        public bool IsWheelRimButtonModuleConnected { get; private set; }
        public bool IsWheelRimFirmwareUpdateCapable { get; private set; }
        public bool IsWheelRimConnected { get; private set; } = false;
        public bool IsWheelRimRumbleMotorsActive { get; private set; } = false;
        public bool IsWheelRimXboxCompatible { get; private set; } = false;
        public bool IsBoostKitConnected { get; private set; } = false;
        public bool IsSwitchPSModeToPCEnabled { get; set; } = false;
        public bool IsWheelRimTopLevelCollection2Used { get; private set; } = false;
        public bool IsWheelRimUHX { get; private set; } = false;
        public bool IsPedalsConnectedViaUsb { get; private set; } = false;
        public bool IsShifterConnectedViaUsb { get; set; } = false;
        public bool IsHandbrakeConnectedViaUsb { get; private set; } = false;
        public bool HasPedalThrottleRumbleMotors { get; private set; } = false;
        public bool HasPedalBrakeRumbleMotors { get; private set; } = false;
        public bool HasTuningMenuBrf { get; private set; } = false;
        public bool HasTuningMenuApmOrMps { get; private set; } = false;
        public bool IsPedalsConnected { get; private set; } = false;
        public bool HasWheelBaseRevLeds { get; private set; } = false;
        public bool HasWheelRimAnalogJoystick { get; private set; } = false;
        public bool HasWheelRimAdvancePaddleModule { get; set; } = false;
        public bool HasWheelRimBuiltInAnalogPaddle { get; set; } = false;
        public bool HasWheelRimMultiPositionSwitch { get; private set; } = false;
        public bool HasWheelRimToggleSwitch { get; private set; } = false;
        public bool HasWheelRimRotaryEncoder { get; private set; } = false;
        public bool HasWheelRimMultipleDPads { get; private set; } = false;
        public bool HasWheelRimLedFlag { get; private set; } = false;
        public bool HasWheelRimRevLeds { get; private set; } = false;
        public bool IsWheelRimRGBLedsSupported { get; private set; } = false;
        public bool HasWheelRimRevStripe { get; private set; } = false;
        public bool HasWheelRimRevLedsOrStripe { get; private set; } = false;
        public bool HasWheelRimButtonLed { get; private set; } = false;
        public bool HasWheelRimLedDisplay { get; private set; } = false;
        public bool HasWheelRimOLED { get; private set; } = false;
        public bool HasWheelRimVideo { get; private set; } = false;
        public bool HasWheelRimRumbleMotors { get; private set; } = false;
        public bool HasWheelRimThumbEncoders { get; private set; } = false;
        public bool HasWheelRim3Rotaries { get; private set; } = false;
        public bool HasWheelRim4Rotaries { get; private set; }
        public bool HasWheelRimEncoderOnlyRotaries { get; private set; }
        public bool IsWheelRimMPSEncMissing { get; private set; }
        public bool HasWheelRimClutchPaddles { get; private set; }
        public bool HasWbPedalThrottleRumbleMotors { get; private set; }
        public bool HasWbPedalBrakeRumbleMotors { get; private set; }
        public string PedalsViaWbProductNameGet { get; private set; }
        public bool HasPedalsManualCalibration { get; private set; }
        public bool HasUsbPedalsManualCalibration { get; private set; }
        /// <summary>
        /// Legacy and adapter USB pedals are recognized only by these exact product ids. The ids
        /// select the adapter interface path in DeviceEnumerate and the version handling in
        /// PrivatePropertySet.
        /// </summary>
        public bool IsUsbPedalsLegacy => 0x1891 == ProductId;
        public bool IsUsbPedalsViaAdapter => 0x1AB5 == ProductId;
        /// <summary>
        /// The pedal variant list is shown for legacy pedals, adapter pedals and CSPV3 pedals;
        /// PedalsType holds the USB or wheel-base pedal type, whichever was set last.
        /// </summary>
        public bool IsUsbPedalsVariantListVisible => IsUsbPedalsLegacy || IsUsbPedalsViaAdapter || FS_PEDALSTYPE.CSPV3 == PedalsType;
        public int DeviceType { get; private set; }
        public uint WheelBaseType { get; private set; }
        public uint BaseType { get; private set; }
        public string WheelBaseProductName { get; private set; }
        public uint SteeringWheelType { get; private set; }
        public uint SteeringWheelHWVariant { get; private set; }
        public uint SteeringWheelModuleType { get; private set; }
        public string SteeringWheelProductName { get; private set; }
        public string SteeringWheelModuleProductName { get; private set; }
        public bool HasSteeringWheelVariant { get; private set; }
        public string PedalsViaUsbProductNameGet { get; private set; }
        public uint PedalsType { get; private set; }
        public bool HasClutchPedal { get; private set; }
        public bool HasPedalsVariant { get; private set; }
        public bool HasPedalBrakeLoadCell { get; private set; }
        public bool IsBrakeMaxVisible { get; private set; } = false;
        public bool HandbrakeViaUsbPedalsVisibility { get; private set; }
        /// <summary>
        /// Raw flags from HardwareExtFlagsGet, read during PrivatePropertySet. It stays 0 when no
        /// wheel command interface exists.
        /// </summary>
        public uint HardwareExtFlags { get; private set; } = 0;
        public uint ProductId { get; private set; } = 0;
        public bool HasWbTestCommands { get; private set; }
        public bool HasPedalTestCommnds { get; private set; }
        public bool IsWheelDisplay7Segment { get; private set; }
        public bool IsWheelDisplayOLED { get; private set; }
        /// <summary>
        /// True only for CSPV3 and Podium pedal types; set in the shared wheel/pedals part of
        /// PrivatePropertySet.
        /// </summary>
        public bool IsBRFUsed { get; private set; }
        public bool IsWheelBaseHandbrakeConnected { get; private set; }
        public bool IsSteeringWheelRevStripeEnabled { get; set; } = false;
        public bool IsBaseRevStripeDisabled { get; set; } = false;
        public bool IsCswV2CompatEnabled { get; set; } = false;
        public bool IsPStoPCModeAutoModeSwitchEnabled { get; set; } = false;
        public bool IsShifterPaddlesAsShifterSQEnabled { get; set; } = false;
        public bool IsCombinedPedalsEnabled { get; set; } = false;
        public int ShifterViaUsbConfig { get; set; }
        /// <summary>
        /// Recomputed on every HasWheelSettingsChanged poll from bit 0x10 of WheelConfigExt.
        /// </summary>
        public bool IsWbPedalsBusy { get; set; } = false;
        /// <summary>
        /// Created only in the USB pedals branch of DeviceEnumerate and null for every other device
        /// type. PrivatePedalsManualMode and PrivateUsbGainChange call into it on the USB pedals
        /// path.
        /// </summary>
        public FSCplCommandUsbPedalsConfig CommandUsbPedalsConfig;
        private bool m_IsWbPedalsManualModeEnabled = false;
        private bool m_IsUsbPedalsManualModeEnabled = false;
        private int m_UsbBrf;
        /// <summary>
        /// Manual mode is the inverse of the SDK's auto-calibration mode: true goes with passing
        /// false to FSWheelPeripheralCalibrationModeSet. This value is what WheelBaseModeSet
        /// snapshots.
        /// </summary>
        public bool IsWbPedalsManualModeEnabled
        {
            get { return m_IsWbPedalsManualModeEnabled; }
            set { m_IsWbPedalsManualModeEnabled = value; NotifyPropertyChanged("IsWbPedalsManualModeEnabled"); }
        }
        public bool IsUsbPedalsManualModeEnabled
        {
            get { return m_IsUsbPedalsManualModeEnabled; }
            set { m_IsUsbPedalsManualModeEnabled = value; NotifyPropertyChanged("IsUsbPedalsManualModeEnabled"); }
        }
        public int UsbBrf
        {
            get { return m_UsbBrf; }
            set { m_UsbBrf = value; NotifyPropertyChanged("UsbBrf"); }
        }
        public bool IsPedalsToggleEnabled { get; private set; } = false;
        /// <summary>
        /// Null until TuningMenuSenInitialize fills it for a wheel device.
        /// </summary>
        public List<double> SENTickFrequency { get; private set; } = null;
        /// <summary>
        /// 1090 applies until TuningMenuSenInitialize derives both values from the base's maximum
        /// rotation or the live wheel angle.
        /// </summary>
        public int SteeringWheelSenAuto { get; set; } = 1090;
        public int SteeringWheelNoTmMaxWheelRotation { get; private set; } = 1090;
        public int SENMin { get; private set; } = 90;
        private int m_SEN;
        private int m_CBP;
        private int m_MPS;
        private int m_ACP;
        /// <summary>
        /// TuningMenuSenInitialize and PrivateSetSenNoTM write m_SEN directly, bypassing this
        /// setter and its change notification.
        /// </summary>
        public int SEN
        {
            get { return m_SEN; }
            set { m_SEN = value; NotifyPropertyChanged("SEN"); }
        }
        public int CBP
        {
            get { return m_CBP; }
            set { m_CBP = value; NotifyPropertyChanged("CBP"); }
        }
        public int MPS
        {
            get { return m_MPS; }
            set { m_MPS = value; NotifyPropertyChanged("MPS"); }
        }
        public int ACP
        {
            get { return m_ACP; }
            set { m_ACP = value; NotifyPropertyChanged("ACP"); }
        }
        private bool m_IsOnHighTorqueMode = false;
        /// <summary>
        /// Set from the wheel torque level in PrivatePropertySet and TorqueModeUpdate; the setter
        /// always raises PropertyChanged, even when the value is unchanged.
        /// </summary>
        public bool IsOnHighTorqueMode
        {
            get { return m_IsOnHighTorqueMode; }
            set { m_IsOnHighTorqueMode = value; NotifyPropertyChanged("IsOnHighTorqueMode"); }
        }
        private float m_CurrentMaxTorque = 0.0f;
        public float CurrentMaxTorque
        {
            get { return m_CurrentMaxTorque; }
            set { m_CurrentMaxTorque = value; NotifyPropertyChanged("CurrentMaxTorque"); }
        }
        private bool m_IsShifterModeHConnected = false;
        public bool IsShifterModeHConnected
        {
            get { return m_IsShifterModeHConnected; }
            set { m_IsShifterModeHConnected = value; NotifyPropertyChanged("IsShifterModeHConnected"); }
        }
        private bool m_IsShifterModeHConnectedViaUSB = false;
        public bool IsShifterModeHConnectedViaUSB
        {
            get { return m_IsShifterModeHConnectedViaUSB; }
            set { m_IsShifterModeHConnectedViaUSB = value; NotifyPropertyChanged("IsShifterModeHConnectedViaUSB"); }
        }

        private bool m_IsShifterViaUSBCalibrationRequired = false;
        public bool IsShifterViaUSBCalibrationRequired
        {
            get { return m_IsShifterViaUSBCalibrationRequired; }
            set { m_IsShifterViaUSBCalibrationRequired = value; NotifyPropertyChanged("IsShifterViaUSBCalibrationRequired"); }
        }

        private bool m_IsControlsEnabled;
        public bool IsControlsEnabled
        {
            get { return m_IsControlsEnabled; }
            set { m_IsControlsEnabled = value; NotifyPropertyChanged("IsControlsEnabled"); }
        }
        #endregion

        #region Public: Properties Direct Access
        /// <summary>
        /// Raw handles for other components, read at call time. After DeviceRelease or an interface
        /// destroy they return IntPtr.Zero, so callers must check before passing them on.
        /// </summary>
        public nint InterfaceCmdWheel => m_pCmdWheel;
        public nint InterfaceCmdWheelLedRevsRim => m_pCmdWheelLedRevsRim;
        public nint InterfaceCmdWheelLedRevsBase => m_pCmdWheelLedRevsBase;
        public nint InterfaceCmdWheelLedFlags => m_pCmdWheelLedFlags;
        public nint InterfaceCmdWheelLedButtons => m_pCmdWheelLedButtons;
        public nint InterfaceCmdWheelSevenSegmentLedDisplay => m_pCmdWheelSevenSegmentLedDisplay;
        public nint InterfaceCmdWheelMotor => m_pCmdWheelMotor;
        public nint InterfaceCmdWheelTuningMenu => m_pCmdWheelTuningMenu;
        public nint InterfaceCmdWheelForceFeedback => m_pCmdWheelFFB;
        public nint InterfaceCmdWheelFullForce => m_pCmdWheelFullForce;
        public nint InterfaceCmdPedals => m_pCmdPedals;
        public nint InterfaceCmdPedalsMotor => m_pCmdPedalsMotor;
        public nint InterfaceCmdUsbAdapterHandbrake => m_pCmdUsbAdapterHandbrake;
        #endregion

        #region Construction / Enumeration
        /// <summary>
        /// Enumeration runs synchronously here, so after construction the instance is either
        /// populated or has all found flags false. The GameEnded subscription made here is removed
        /// in DeviceRelease.
        /// </summary>
        public FSDeviceSdk(string SymbolicLinkName)
        {
            LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk SymbolicLinkName:" + SymbolicLinkName);
            DeviceEnumerate(SymbolicLinkName);
            // Recheck EUFE peripherals on any game exit.
            LogHelper.GameRunState.GameEnded += PrivateGameEndedHandler;
        }

        /// <summary>
        /// Only EUFE bases are rechecked. The WQR query runs only while that version is zero or
        /// came from the cache, and the rim query only while the rim version is zero. Exceptions
        /// are logged and swallowed, so a failing query never escapes into the event raiser.
        /// </summary>
        private void PrivateGameEndedHandler()
        {
            try
            {
                if (!IsWheelBaseEufe)
                {
                    return;
                }
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::PrivateGameEndedHandler catching up on EUFE FW versions");
                WheelBaseWqrEufeFirmwareVersionGet();
                if (IsWheelRimConnected)
                {
                    SteeringWheelEufeFirmwareVersionsGet();
                }
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::PrivateGameEndedHandler failed! " + e.ToString(), true);
            }
        }

        /// <summary>
        /// The product id in the link selects one of four branches, and anything that is not USB
        /// pedals, a USB shifter or a USB handbrake is treated as a wheel base. Each branch
        /// enumerates first and does nothing further if that fails.
        /// </summary>
        private void DeviceEnumerate(string SymbolicLinkName)
        {
            if (UtilDevice.IsProductIdUsbPedals(UtilDevice.ProductIdGet(SymbolicLinkName)))
            {
                m_IsDevicePedalsViaUsbFound = PedalsEnumerate(SymbolicLinkName);
                if (m_IsDevicePedalsViaUsbFound)
                {
                    PrivatePropertySet(m_DevicePedalsInfo);
                    // IsUsbPedalsViaAdapter reads ProductId, which PrivatePropertySet has just
                    // set, so that call must stay ahead of this choice.
                    if (IsUsbPedalsViaAdapter)
                    {
                        DeviceUsbAdapterInterfaceQuery();
                    }
                    else
                    {
                        DeviceUsbPedalsInterfaceQuery();
                    }
                    // Built after the interface query so it receives the current m_pCmdPedals.
                    // PrivateUsbPedalsConfigPropertySet then reads calibration mode and brake gain
                    // through it.
                    CommandUsbPedalsConfig = new(m_pCmdPedals, m_DevicePedalsInfo);
                    PrivateUsbPedalsConfigPropertySet();
                }
            }
            else
            if (UtilDevice.IsProductIdUsbShifter(UtilDevice.ProductIdGet(SymbolicLinkName)))
            {
                m_IsDeviceShifterViaUsbFound = ShifterEnumerate(SymbolicLinkName);
                if (m_IsDeviceShifterViaUsbFound)
                {
                    // DeviceUsbAdapterInterfaceQuery needs m_hDeviceShifter, which
                    // ShifterEnumerate has just set; the handbrake branch relies on
                    // HandbrakeEnumerate the same way.
                    DeviceUsbAdapterInterfaceQuery();
                    PrivatePropertySet(m_DeviceShifterInfo);
                }
            }
            else
            if (UtilDevice.IsProductIdUsbHandbrake(UtilDevice.ProductIdGet(SymbolicLinkName)))
            {
                m_IsDeviceHandbrakeViaUsbFound = HandbrakeEnumerate(SymbolicLinkName);
                if (m_IsDeviceHandbrakeViaUsbFound)
                {
                    DeviceUsbAdapterInterfaceQuery();
                    PrivatePropertySet(m_DeviceHandbrakeInfo);
                }
            }
            else
            {
                m_IsDeviceWheelBaseFound = WheelBaseEnumerate(SymbolicLinkName);
                if (m_IsDeviceWheelBaseFound)
                {
                    // WheelBaseModeGet reads the raw WheelType and sets the Comp V2.5 flags from
                    // it, so it must run before CompCSWV25RealHardwareCheckAndShow rewrites
                    // WheelType.
                    JalnerioMain.m_sidepanel.WheelBaseModeStringSet(WheelBaseModeGet());
                    CompCSWV25RealHardwareCheckAndShow();

                    // Must precede PrivatePropertySet, which calls HardwareExtFlagsGet through
                    // m_pCmdWheel and derives its properties from the info this query re-reads.
                    DeviceWheelBaseInterfaceQuery();
                    PrivatePropertySet(m_DeviceWheelBaseInfo);

                    // Needs m_pCmdWheel for FSWheelAngleGet, and the device info for the maximum
                    // rotation.
                    TuningMenuSenInitialize();

                    // and update UIElementHandler
                    UIElementsProperties = new(this);

                    ForceFeedbackTest = new(this);

                    // Created at most once per instance; DeviceRelease stops the event listener
                    // started here.
                    if (IntPtr.Zero != m_pCmdWheelTuningMenu && null == WheelTuningMenu)
                    {
                        WheelTuningMenu = new(m_pCmdWheelTuningMenu, m_DeviceWheelBaseInfo, UIElementsProperties);
                        WheelTuningMenu.TuningMenuEventListenerStart();
                    }

                    // Queries the rim interfaces only if PrivatePropertySet found a rim; otherwise
                    // it destroys any rim interfaces.
                    SteeringWheelInterfaceUpdate();

                    if (IntPtr.Zero != m_pCmdWheel)
                    {
                        // Enables and then triggers the operation-hours report;
                        // OperationHoursCounterReportTriggerDisable turns it off again.
                        FSWheelOperationHoursCounterReportEnable(m_pCmdWheel, true);
                        FSWheelOperationHoursCounterReportTrigger(m_pCmdWheel);

                        // Syncs persisted wheel settings and the WB pedals calibration mode with
                        // the device, and completes a pending mode-switch restore.
                        PrivateWheelConfigPropertySet();

                        FSWheelUsbReportTrigger(m_pCmdWheel, 0);

                        // The change flags are discarded here. These reads seed MPS, ACP and CBP,
                        // so later polls in HasWheelSettingsChanged compare against the current
                        // device values.
                        bool has4Positions = false;
                        bool hasAnalogueClutchPaddle = false;
                        PrivateGetMultiPositionSwitchMode(ref has4Positions);
                        PrivateGetAnalogueClutchPaddleMode(ref hasAnalogueClutchPaddle);
                        GetCBP();
                        CurrentMaxTorqueGet();
                    }

                    // and update UIElementHandler
                    UIElementsProperties.SetPropertiesWheelBase(m_DeviceWheelBaseInfo.u.Wheel.WheelType, m_DeviceWheelBaseInfo.u.Wheel.BaseType);
                }
                // Runs for every wheel-branch attempt, including one where enumeration failed.
                JalnerioMain.m_sidepanel.ShowFWUpdateHintCheck();
            }
        }
        #endregion

        #region Cleanup
        /// <summary>
        /// Releases the FullForce playback thread before the native interface is destroyed.
        /// The interface handle is detached only after playback has actually stopped; if the
        /// thread is still running (timeout) or the stop request fails, nothing is released and
        /// the handle is restored, so a later release attempt can still clean it up.
        /// </summary>
        /// <param name="fullForceInterface">Field holding the FullForce interface handle; set to IntPtr.Zero once released.</param>
        /// <param name="stopPlayback">Requests playback stop and waits up to the timeout; returns whether playback actually finished.</param>
        /// <param name="destroyInterface">Destroys the native FullForce interface.</param>
        /// <param name="timeout">Bound for the playback stop wait.</param>
        internal static void ReleaseFullForceInterface(
            ref nint fullForceInterface,
            Func<TimeSpan, bool> stopPlayback,
            Action<nint> destroyInterface,
            TimeSpan timeout)
        {
            if (stopPlayback == null)
            {
                throw new ArgumentNullException(nameof(stopPlayback));
            }

            if (destroyInterface == null)
            {
                throw new ArgumentNullException(nameof(destroyInterface));
            }

            // Exchange detaches the handle atomically, so a concurrent release reads zero and
            // cannot destroy the same handle twice.
            nint interfaceHandle = Interlocked.Exchange(ref fullForceInterface, IntPtr.Zero);
            if (!stopPlayback(timeout))
            {
                // The handle is put back only if the field is still zero, so a handle stored
                // meanwhile is not overwritten. The exception leaves the interface alive for a
                // later release attempt.
                Interlocked.CompareExchange(ref fullForceInterface, interfaceHandle, IntPtr.Zero);
                throw new TimeoutException("FullForce playback did not stop; the device and native FullForce interface were not released.");
            }

            // Destroy runs only after playback has confirmed it stopped.
            destroyInterface(interfaceHandle);
        }

        /// <summary>
        /// The order matters. FullForce is stopped first, and it throws TimeoutException if
        /// playback does not end, which leaves everything else unreleased. Then the event is
        /// unsubscribed, the tuning listener is stopped, the info structs are cleared and the
        /// interfaces destroyed. The device handles they were queried from are released last.
        /// </summary>
        public void DeviceRelease()
        {
            // Uses ForceFeedbackTest's stop when that object exists, and otherwise stops the
            // static FullForce worker directly.
            ReleaseFullForceInterface(
                ref m_pCmdWheelFullForce,
                timeout => ForceFeedbackTest != null
                    ? ForceFeedbackTest.StopEffectsForDeviceRelease(timeout)
                    : FSUtilCplFFBTests.StopPlayFullForceAndWait(timeout),
                handle => FSInterfaceDestroy(handle),
                FSUtilCplFFBTests.FullForceWorkerStopTimeout);

            LogHelper.GameRunState.GameEnded -= PrivateGameEndedHandler;

            if (null != WheelTuningMenu)
            {
                WheelTuningMenu.TuningMenuEventListenerEnd();
            }

            // Zeroed info makes the computed properties (IsWheelBaseEufe, the FS_Latest* values
            // and others) read as defaults after release.
            m_DeviceWheelBaseInfo = new JalnerioSdkDll.JalnerioSdkLibAdapter.FS_DEVICE_INFO();
            m_DevicePedalsInfo = new JalnerioSdkDll.JalnerioSdkLibAdapter.FS_DEVICE_INFO();
            m_DeviceShifterInfo = new JalnerioSdkDll.JalnerioSdkLibAdapter.FS_DEVICE_INFO();
            m_DeviceHandbrakeInfo = new JalnerioSdkDll.JalnerioSdkLibAdapter.FS_DEVICE_INFO();
            DeviceWheelBaseInterfaceDestroy();
            DeviceSteeringWheelInterfaceDestroy();
            DeviceUsbPedalsInterfaceDestroy();
            DeviceUsbAdapterInterfaceDestroy();
            FSDeviceRelease(m_hDeviceWheel);
            FSDeviceRelease(m_hDevicePedals);
            FSDeviceRelease(m_hDeviceShifter);
            FSDeviceRelease(m_hDeviceHandbrake);
            m_hDeviceWheel = IntPtr.Zero;
            m_hDevicePedals = IntPtr.Zero;
            m_hDeviceShifter = IntPtr.Zero;
            m_hDeviceHandbrake = IntPtr.Zero;
        }
        #endregion

        #region Private: Enumeration
        /// <summary>
        /// Success needs both a non-zero handle and a device type of WHEEL; nRes from
        /// FSEnumerateInstance2 is not consulted. On a type mismatch the handle is released and
        /// false is returned.
        /// </summary>
        private bool WheelBaseEnumerate(string SymbolicLinkName)
        {
            int nRes = 0;
            m_hDeviceWheel = FSEnumerateInstance2(SymbolicLinkName, ref nRes);

            if (IntPtr.Zero == m_hDeviceWheel)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::WheelBaseEnumerate FSEnumerateInstance2 failed! IntPtr.Zero == m_hDeviceWheel");
                return false;
            }

            // m_pCmdWheel is still zero at this point. DeviceWheelBaseInterfaceQuery repeats this
            // read once the interface exists.
            DeviceInfoGet(m_hDeviceWheel, ref m_DeviceWheelBaseInfo);

            if ((int)FS_DEVICE_TYPE.WHEEL != m_DeviceWheelBaseInfo.Type)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::WheelBaseEnumerate m_DeviceWheelBaseInfo.Type != FS_DEVICE_TYPE.WHEEL");

                FSDeviceRelease(m_hDeviceWheel);
                m_hDeviceWheel = IntPtr.Zero;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same pattern as WheelBaseEnumerate for USB pedals: a non-zero handle plus device type
        /// PEDAL counts as success.
        /// </summary>
        private bool PedalsEnumerate(string SymbolicLinkName)
        {
            int nRes = 0;
            m_hDevicePedals = FSEnumerateInstance2(SymbolicLinkName, ref nRes);

            if (IntPtr.Zero == m_hDevicePedals)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::PedalsEnumerate FSEnumerateInstance2 failed! IntPtr.Zero == m_hDevicePedals");
                return false;
            }

            DeviceInfoGet(m_hDevicePedals, ref m_DevicePedalsInfo);

            if ((int)FS_DEVICE_TYPE.PEDAL != m_DevicePedalsInfo.Type)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::PedalsEnumerate m_DevicePedalsInfo.Type != FS_DEVICE_TYPE.PEDAL");
                FSDeviceRelease(m_hDevicePedals);
                m_hDevicePedals = IntPtr.Zero;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same pattern for a USB shifter; the type must be SHIFTER, otherwise the handle is
        /// released.
        /// </summary>
        public bool ShifterEnumerate(string SymbolicLinkName)
        {
            int nRes = 0;
            m_hDeviceShifter = FSEnumerateInstance2(SymbolicLinkName, ref nRes);

            if (IntPtr.Zero == m_hDeviceShifter)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::ShifterEnumerate FSEnumerateInstance2 failed! IntPtr.Zero == m_hDeviceShifter");
                return false;
            }

            DeviceInfoGet(m_hDeviceShifter, ref m_DeviceShifterInfo);

            if ((int)FS_DEVICE_TYPE.SHIFTER != m_DeviceShifterInfo.Type)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::PedalsEnumerate ShifterEnumerate.Type != FS_DEVICE_TYPE.SHIFTER");
                FSDeviceRelease(m_hDeviceShifter);
                m_hDeviceShifter = IntPtr.Zero;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same pattern for a USB handbrake; the type must be HANDBRAKE, otherwise the handle is
        /// released.
        /// </summary>
        public bool HandbrakeEnumerate(string SymbolicLinkName)
        {
            int nRes = 0;
            m_hDeviceHandbrake = FSEnumerateInstance2(SymbolicLinkName, ref nRes);

            if (IntPtr.Zero == m_hDeviceHandbrake)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::HandbrakeEnumerate FSEnumerateInstance2 failed! IntPtr.Zero == m_hDeviceHandbrake");
                return false;
            }

            DeviceInfoGet(m_hDeviceHandbrake, ref m_DeviceHandbrakeInfo);
            if ((int)FS_DEVICE_TYPE.HANDBRAKE != m_DeviceHandbrakeInfo.Type)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::HandbrakeEnumerate ShifterEnumerate.Type != FS_DEVICE_TYPE.HANDBRAKE");
                FSDeviceRelease(m_hDeviceHandbrake);
                m_hDeviceHandbrake = IntPtr.Zero;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Queries each wheel-base interface on its own: a failure is logged and the next query
        /// still runs, so callers must check each field for zero before use.
        /// </summary>
        private void DeviceWheelBaseInterfaceQuery()
        {
            if (IntPtr.Zero == m_hDeviceWheel)
            {
                LogHelper.LogHelper.Instance.LogAsync("DeviceInterfaceQuery failed! IntPtr.Zero == hDevice");
                return;
            }

            int nRes = FSDeviceQueryInterface(m_hDeviceWheel, (int)FS_INTERFACETYPE.WHEEL, ref m_pCmdWheel);
            if (FS_ERROR.SUCCESS != nRes)
            {
                LogHelper.LogHelper.Instance.LogAsync("DeviceInterfaceQuery WHEEL failed! " + nRes.ToString());
            }

            nRes = FSDeviceQueryInterface(m_hDeviceWheel, (int)FS_INTERFACETYPE.LED_REVS_WHEEL_BASE, ref m_pCmdWheelLedRevsBase);
            if (FS_ERROR.SUCCESS != nRes)
            {
                LogHelper.LogHelper.Instance.LogAsync("DeviceInterfaceQuery LED_REVS_WHEEL_BASE failed! " + nRes.ToString());
            }

            nRes = FSDeviceQueryInterface(m_hDeviceWheel, (int)FS_INTERFACETYPE.RUMBLE_PEDALS, ref m_pCmdPedalsMotor);
            if (FS_ERROR.SUCCESS != nRes)
            {
                LogHelper.LogHelper.Instance.LogAsync("DeviceInterfaceQuery RUMBLE_PEDALS failed! " + nRes.ToString());
            }

            nRes = FSDeviceQueryInterface(m_hDeviceWheel, (int)FS_INTERFACETYPE.WHEEL_PERIPHERAL, ref m_pCmdPedals);
            if (FS_ERROR.SUCCESS != nRes)
            {
                LogHelper.LogHelper.Instance.LogAsync("DeviceInterfaceQuery PEDALS via WB failed! " + nRes.ToString());
            }

            nRes = FSDeviceQueryInterface(m_hDeviceWheel, (int)FS_INTERFACETYPE.PODIUM_PEDALS, ref m_pCmdPodiumPedals);
            if (FS_ERROR.SUCCESS != nRes)
            {
                LogHelper.LogHelper.Instance.LogAsync("DeviceInterfaceQuery Podium PEDALS via WB failed! " + nRes.ToString());
            }

            nRes = FSDeviceQueryInterface(m_hDeviceWheel, (int)FS_INTERFACETYPE.TUNING_MENU, ref m_pCmdWheelTuningMenu);
            if (FS_ERROR.SUCCESS != nRes)
            {
                LogHelper.LogHelper.Instance.LogAsync("DeviceInterfaceQuery TUNING_MENU failed! " + nRes.ToString());
            }

            nRes = FSDeviceQueryInterface(m_hDeviceWheel, (int)FS_INTERFACETYPE.FORCE_FEEDBACK, ref m_pCmdWheelFFB);
            if (FS_ERROR.SUCCESS != nRes)
            {
                LogHelper.LogHelper.Instance.LogAsync("DeviceInterfaceQuery FORCE_FEEDBACK failed! " + nRes.ToString());
            }

            nRes = FSDeviceQueryInterface(m_hDeviceWheel, (int)FS_INTERFACETYPE.FULL_FORCE, ref m_pCmdWheelFullForce);
            if (FS_ERROR.SUCCESS != nRes)
            {
                LogHelper.LogHelper.Instance.LogAsync("DeviceInterfaceQuery FULL_FORCE failed! " + nRes.ToString());
            }

            // Re-read after the queries, so the EUFE version lookups inside DeviceInfoGet can use
            // m_pCmdWheel.
            DeviceInfoGet(m_hDeviceWheel, ref m_DeviceWheelBaseInfo);

            // DeviceInfoGet has just overwritten WheelType, so the Comp CSW V2.5 rewrite has to be
            // applied again.
            CompCSWV25RealHardwareCheckAndShow();
        }

        /// <summary>
        /// The rim interfaces are queried from the wheel-base device handle. Each failure is logged
        /// and the rest still run, and the resulting set is published, zero entries included.
        /// </summary>
        private void DeviceSteeringWheelQuery()
        {
            if (IntPtr.Zero == m_hDeviceWheel)
            {
                LogHelper.LogHelper.Instance.LogAsync("DeviceInterfaceQuery failed! IntPtr.Zero == hDevice");
                return;
            }

            int nRes = FSDeviceQueryInterface(m_hDeviceWheel, (int)FS_INTERFACETYPE.LED_REVS_WHEEL_STEERING_WHEEL, ref m_pCmdWheelLedRevsRim);
            if (FS_ERROR.SUCCESS != nRes)
            {
                LogHelper.LogHelper.Instance.LogAsync("DeviceInterfaceQuery LED_REVS_WHEEL_RIM failed! " + nRes.ToString());
            }
            nRes = FSDeviceQueryInterface(m_hDeviceWheel, (int)FS_INTERFACETYPE.LED_FLAG_WHEEL_STEERING_WHEEL, ref m_pCmdWheelLedFlags);
            if (FS_ERROR.SUCCESS != nRes)
            {
                LogHelper.LogHelper.Instance.LogAsync("DeviceInterfaceQuery LED_FLAG_WHEEL_RIM failed! " + nRes.ToString());
            }
            nRes = FSDeviceQueryInterface(m_hDeviceWheel, (int)FS_INTERFACETYPE.LED_BUTTONS, ref m_pCmdWheelLedButtons);
            if (FS_ERROR.SUCCESS != nRes)
            {
                LogHelper.LogHelper.Instance.LogAsync("DeviceInterfaceQuery LED_BUTTONS failed! " + nRes.ToString());
            }
            nRes = FSDeviceQueryInterface(m_hDeviceWheel, (int)FS_INTERFACETYPE.LED_DISPLAY_SEVEN_SEGMENT, ref m_pCmdWheelSevenSegmentLedDisplay);
            if (FS_ERROR.SUCCESS != nRes)
            {
                LogHelper.LogHelper.Instance.LogAsync("DeviceInterfaceQuery LED_DISPLAY_SEVEN_SEGMENT failed! " + nRes.ToString());
            }
            nRes = FSDeviceQueryInterface(m_hDeviceWheel, (int)FS_INTERFACETYPE.RUMBLE_WHEEL, ref m_pCmdWheelMotor);
            if (FS_ERROR.SUCCESS != nRes)
            {
                LogHelper.LogHelper.Instance.LogAsync("DeviceInterfaceQuery RUMBLE_WHEEL failed! " + nRes.ToString());
            }

            PrivatePublishOutputInterfaces("DeviceSteeringWheelQuery");
        }

        // Publishes the resolved output-interface handles.
        private void PrivatePublishOutputInterfaces(string reason)
        {
            // Publishes the current values of the five output handles; the reason text only
            // appears in the log.
            LogHelper.WheelOutputInterfaces.Publish(
                m_pCmdWheelSevenSegmentLedDisplay,
                m_pCmdWheelLedRevsRim,
                m_pCmdWheelLedRevsBase,
                m_pCmdWheelLedFlags,
                m_pCmdWheelLedButtons);
            LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::PublishOutputInterfaces (" + reason + ") " + LogHelper.WheelOutputInterfaces.Describe());
        }

        /// <summary>
        /// Queries the pedal interfaces from the USB pedals handle into the same fields the
        /// wheel-base path uses; each failure is only logged.
        /// </summary>
        private void DeviceUsbPedalsInterfaceQuery()
        {
            if (IntPtr.Zero == m_hDevicePedals)
            {
                LogHelper.LogHelper.Instance.LogAsync("DeviceUsbPedalsInterfaceQuery failed! IntPtr.Zero == m_hDevicePedals");
                return;
            }

            int nRes = FSDeviceQueryInterface(m_hDevicePedals, (int)FS_INTERFACETYPE.WHEEL_PERIPHERAL, ref m_pCmdPedals);
            if (FS_ERROR.SUCCESS != nRes)
            {
                LogHelper.LogHelper.Instance.LogAsync("DeviceUsbPedalsInterfaceQuery PEDALS failed! " + nRes.ToString());
            }

            nRes = FSDeviceQueryInterface(m_hDevicePedals, (int)FS_INTERFACETYPE.PODIUM_PEDALS, ref m_pCmdPodiumPedals);
            if (FS_ERROR.SUCCESS != nRes)
            {
                LogHelper.LogHelper.Instance.LogAsync("DeviceUsbPedalsInterfaceQuery Podium USB PEDALS failed! " + nRes.ToString());
            }

            nRes = FSDeviceQueryInterface(m_hDevicePedals, (int)FS_INTERFACETYPE.RUMBLE_PEDALS, ref m_pCmdPedalsMotor);
            if (FS_ERROR.SUCCESS != nRes)
            {
                LogHelper.LogHelper.Instance.LogAsync("DeviceUsbPedalsInterfaceQuery RUMBLE_PEDALS failed! " + nRes.ToString());
            }
        }

        /// <summary>
        /// The guards require the device handle set and the interface still zero, so repeated calls
        /// leave existing interfaces alone. Pedals use an adapter interface only when
        /// IsUsbPedalsViaAdapter is true.
        /// </summary>
        private void DeviceUsbAdapterInterfaceQuery()
        {
            if (IntPtr.Zero != m_hDeviceShifter && IntPtr.Zero == m_pCmdUsbAdapterShifter)
            {
                LogHelper.LogHelper.Instance.LogAsync("DeviceUsbAdapterInterfaceQuery failed! IntPtr.Zero == m_hDeviceShifter");
                int nResult = FSDeviceQueryInterface(m_hDeviceShifter, (int)FS_INTERFACETYPE.WHEEL_PERIPHERAL, ref m_pCmdUsbAdapterShifter);
                if (FS_ERROR.SUCCESS != nResult)
                {
                    LogHelper.LogHelper.Instance.LogAsync("DeviceUsbAdapterInterfaceQuery m_hDeviceShifter failed! " + nResult.ToString());
                }
            }

            if (IntPtr.Zero != m_hDeviceHandbrake && IntPtr.Zero == m_pCmdUsbAdapterHandbrake)
            {
                LogHelper.LogHelper.Instance.LogAsync("DeviceUsbAdapterInterfaceQuery failed! IntPtr.Zero == m_hDeviceHandbrake");
                int nResult = FSDeviceQueryInterface(m_hDeviceHandbrake, (int)FS_INTERFACETYPE.WHEEL_PERIPHERAL, ref m_pCmdUsbAdapterHandbrake);
                if (FS_ERROR.SUCCESS != nResult)
                {
                    LogHelper.LogHelper.Instance.LogAsync("DeviceUsbAdapterInterfaceQuery m_hDeviceHandbrake failed! " + nResult.ToString());
                }
            }

            if (IsUsbPedalsViaAdapter && IntPtr.Zero != m_hDevicePedals && IntPtr.Zero == m_pCmdUsbAdapterPedals)
            {
                LogHelper.LogHelper.Instance.LogAsync("DeviceUsbAdapterInterfaceQuery failed! IntPtr.Zero == m_hDevicePedals");
                int nResult = FSDeviceQueryInterface(m_hDevicePedals, (int)FS_INTERFACETYPE.WHEEL_PERIPHERAL, ref m_pCmdUsbAdapterPedals);
                if (FS_ERROR.SUCCESS != nResult)
                {
                    LogHelper.LogHelper.Instance.LogAsync("DeviceUsbAdapterInterfaceQuery m_hDevicePedals failed! " + nResult.ToString());
                }
            }
        }

        /// <summary>
        /// Destroys the wheel-base-side interfaces, including pedal interfaces obtained through the
        /// wheel base, and resets each field to zero. FullForce is left to
        /// ReleaseFullForceInterface.
        /// </summary>
        private void DeviceWheelBaseInterfaceDestroy()
        {
            // m_pCmdWheel is nulled under the lock so a concurrent getter/setter cannot call
            // the FS* export with the destroyed handle.
            lock (m_CmdWheelLock)
            {
                FSInterfaceDestroy(m_pCmdWheel);
                m_pCmdWheel = IntPtr.Zero;
            }

            FSInterfaceDestroy(m_pCmdWheelLedRevsBase);
            FSInterfaceDestroy(m_pCmdPedalsMotor);
            FSInterfaceDestroy(m_pCmdWheelTuningMenu);
            FSInterfaceDestroy(m_pCmdWheelFFB);
            FSInterfaceDestroy(m_pCmdPedals);
            FSInterfaceDestroy(m_pCmdPodiumPedals);

            m_pCmdWheel = IntPtr.Zero;
            m_pCmdWheelLedRevsBase = IntPtr.Zero;
            m_pCmdPedalsMotor = IntPtr.Zero;
            m_pCmdWheelTuningMenu = IntPtr.Zero;
            m_pCmdWheelFFB = IntPtr.Zero;
            m_pCmdPedals = IntPtr.Zero;
            m_pCmdPodiumPedals = IntPtr.Zero;
        }

        private void DeviceSteeringWheelInterfaceDestroy()
        {
            // These are nulled unconditionally after destroy so a stale non-zero handle does not survive.
            LogHelper.WheelOutputInterfaces.Clear();

            FSInterfaceDestroy(m_pCmdWheelLedRevsRim);
            FSInterfaceDestroy(m_pCmdWheelLedFlags);
            FSInterfaceDestroy(m_pCmdWheelLedButtons);
            FSInterfaceDestroy(m_pCmdWheelSevenSegmentLedDisplay);
            FSInterfaceDestroy(m_pCmdWheelMotor);

            m_pCmdWheelLedRevsRim = IntPtr.Zero;
            m_pCmdWheelLedFlags = IntPtr.Zero;
            m_pCmdWheelLedButtons = IntPtr.Zero;
            m_pCmdWheelSevenSegmentLedDisplay = IntPtr.Zero;
            m_pCmdWheelMotor = IntPtr.Zero;

            LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::DeviceSteeringWheelInterfaceDestroy done " + LogHelper.WheelOutputInterfaces.Describe());
        }

        /// <summary>
        /// Destroys the pedal interfaces and zeroes them; after a wheel-base destroy these fields
        /// already hold zero.
        /// </summary>
        private void DeviceUsbPedalsInterfaceDestroy()
        {
            FSInterfaceDestroy(m_pCmdPedals);
            FSInterfaceDestroy(m_pCmdPedalsMotor);
            FSInterfaceDestroy(m_pCmdPodiumPedals);

            m_pCmdPedals = IntPtr.Zero;
            m_pCmdPedalsMotor = IntPtr.Zero;
            m_pCmdPodiumPedals = IntPtr.Zero;
        }

        /// <summary>
        /// Destroys the three adapter interfaces and zeroes them, so a later
        /// DeviceUsbAdapterInterfaceQuery can query them again.
        /// </summary>
        private void DeviceUsbAdapterInterfaceDestroy()
        {
            FSInterfaceDestroy(m_pCmdUsbAdapterShifter);
            FSInterfaceDestroy(m_pCmdUsbAdapterHandbrake);
            FSInterfaceDestroy(m_pCmdUsbAdapterPedals);

            m_pCmdUsbAdapterShifter = IntPtr.Zero;
            m_pCmdUsbAdapterHandbrake = IntPtr.Zero;
            m_pCmdUsbAdapterPedals = IntPtr.Zero;
        }

        /// <summary>
        /// Marshals the struct through unmanaged memory: it copies the struct in, lets
        /// FSDeviceInfoGet fill it, copies it back and frees the buffer. The SDK result is
        /// discarded, so the struct keeps its incoming contents on failure. For four DD base types
        /// it then fills zero firmware versions from other sources.
        /// </summary>
        private void DeviceInfoGet(nint hDevice, ref JalnerioSdkDll.JalnerioSdkLibAdapter.FS_DEVICE_INFO DeviceInfo)
        {
            LogHelper.LogHelper.Instance.LogAsync(">> JalnerioDevice::DeviceInfoGet");

            nint deviceInfoPointer = Marshal.AllocHGlobal(Marshal.SizeOf(DeviceInfo));
            if (deviceInfoPointer != IntPtr.Zero)
            {
                Marshal.StructureToPtr(DeviceInfo, deviceInfoPointer, true);
                _ = FSDeviceInfoGet(hDevice, deviceInfoPointer);
                DeviceInfo = (JalnerioSdkDll.JalnerioSdkLibAdapter.FS_DEVICE_INFO)Marshal.PtrToStructure(deviceInfoPointer, typeof(JalnerioSdkDll.JalnerioSdkLibAdapter.FS_DEVICE_INFO));
                Marshal.FreeHGlobal(deviceInfoPointer);
                deviceInfoPointer = IntPtr.Zero;
            }

            // Only CSDD, CSDDPLUS, PDD25 and PDD25PLUS base types get the WQR, rim and module
            // version fill-in.
            if (FS_WHEEL_BASETYPE.CSDD == DeviceInfo.u.Wheel.BaseType || FS_WHEEL_BASETYPE.CSDDPLUS == DeviceInfo.u.Wheel.BaseType
                || FS_WHEEL_BASETYPE.PDD25 == DeviceInfo.u.Wheel.BaseType || FS_WHEEL_BASETYPE.PDD25PLUS == DeviceInfo.u.Wheel.BaseType)
            {
                // An all-zero WQR version counts as unknown. Sources are tried in order: this
                // session's value, then a device query (also saved to session and registry), then
                // the registry cache, which is flagged so the device query is retried later. If
                // all three fail, it stays zero.
                if (DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Major == 0 && DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Minor == 0 && DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Patch == 0 && DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Revision == 0)
                {
                    FS_FIRMWARE_VERSION wqrVersion = new();
                    if (m_HasWqrThisSession)
                    {
                        DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR = m_WqrThisSession;
                    }
                    else if (Util.EufeQrFirmwareVersionGet(m_pCmdWheel, ref wqrVersion))
                    {
                        DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR = wqrVersion;
                        m_IsWqrFromCache = false;
                        PrivateWqrSessionSet(wqrVersion);
                        PrivateWqrCacheSave(DeviceInfo.u.Wheel.BaseType, wqrVersion);
                    }
                    else if (PrivateWqrCacheGet(DeviceInfo.u.Wheel.BaseType, ref wqrVersion))
                    {
                        DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR = wqrVersion;
                        m_IsWqrFromCache = true;
                    }
                }
                // A rim version is queried only for a known rim type, strictly between UNKNOWN and
                // MAX, whose reported version is all zero.
                if (DeviceInfo.u.Wheel.SteeringWheelType > (int)FS_WHEEL_SWTYPE.UNKNOWN && DeviceInfo.u.Wheel.SteeringWheelType < (int)FS_WHEEL_SWTYPE.MAX
                    && DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Major == 0 && DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Minor == 0 && DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Patch == 0 && DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Revision == 0)
                {
                    FS_FIRMWARE_VERSION fwv = new();
                    if (Util.EufeSwFirmwareVersionGet(m_pCmdWheel, ref fwv, false, false))
                    {
                        DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel = fwv;
                    }
                }
                // For PBME and PBMR modules the button-module version is always queried; the true
                // flag selects the module, as its storage into FirmwareVersionWheelButtonModule
                // shows.
                if ((int)FS_WHEEL_SW_MODULETYPE.PBME == DeviceInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType || (int)FS_WHEEL_SW_MODULETYPE.PBMR == DeviceInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType)
                {
                    FS_FIRMWARE_VERSION fwv = new();
                    if (Util.EufeSwFirmwareVersionGet(m_pCmdWheel, ref fwv, true, false))
                    {
                        DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule = fwv;
                    }
                }
            }
            // For CSSWPVGT rims the APM-connected byte is forced to 0 whatever the device
            // reported, so HasWheelSettingsChanged never sees an APM change on that rim.
            if (DeviceInfo.u.Wheel.SteeringWheelType == (int)FS_WHEEL_SWTYPE.CSSWPVGT)
            {
                DeviceInfo.u.Wheel.WheelExtInfo.bSwAdvancedPaddleConnected = 0;
            }

            // Everything from here only logs and changes nothing.
            LogHelper.LogHelper.Instance.LogAsync("Device Product ID: 0x" + DeviceInfo.ProductId.ToString("X4"));
            LogHelper.LogHelper.Instance.LogAsync("Device Type: " + DeviceInfo.Type.ToString());
            string msgWheelBase = System.String.Format(
                "{0}.{1}.{2}.{3} Status:{4}",
                DeviceInfo.FirmwareVersion.Major,
                DeviceInfo.FirmwareVersion.Minor,
                DeviceInfo.FirmwareVersion.Patch,
                DeviceInfo.FirmwareVersion.Revision,
                DeviceInfo.FirmwareVersion.Status);
            LogHelper.LogHelper.Instance.LogAsync("Firmware Version Wheel Base: " + msgWheelBase);
            if ((int)FS_DEVICE_TYPE.WHEEL == DeviceInfo.Type)
            {
                LogHelper.LogHelper.Instance.LogAsync("Wheel Type: " + LogHelper.StructFieldNameHelper.GetFieldName<FS_WHEEL_TYPE, UInt32>(DeviceInfo.u.Wheel.WheelType));
                LogHelper.LogHelper.Instance.LogAsync("Base Type:  " + LogHelper.StructFieldNameHelper.GetFieldName<FS_WHEEL_BASETYPE, UInt32>(DeviceInfo.u.Wheel.BaseType));
                LogHelper.LogHelper.Instance.LogAsync("SW Type:    " + LogHelper.StructFieldNameHelper.GetFieldName<FS_WHEEL_SWTYPE, UInt32>(DeviceInfo.u.Wheel.SteeringWheelType));
                LogHelper.LogHelper.Instance.LogAsync("SW HW Var:  " + DeviceInfo.u.Wheel.SteeringWheelVariant.ToString());
                LogHelper.LogHelper.Instance.LogAsync("Pedal Type: " + LogHelper.StructFieldNameHelper.GetFieldName<FS_PEDALSTYPE, UInt32>(DeviceInfo.u.Wheel.WheelBasePedalsType));
                string msgWheelRim = System.String.Format(
                    "{0}.{1}.{2}.{3} Status:{4}",
                    DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Major,
                    DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Minor,
                    DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Patch,
                    DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Revision,
                    DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Status);
                string msgWheelMotor = System.String.Format(
    "{0}.{1}.{2}.{3} Status:{4}",
    DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseMotor.Major,
    DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseMotor.Minor,
    DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseMotor.Patch,
    DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseMotor.Revision,
    DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseMotor.Status);
                string msgwqr = System.String.Format(
    "{0}.{1}.{2}.{3} Status:{4}",
    DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Major,
    DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Minor,
    DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Patch,
    DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Revision,
    DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Status);
                LogHelper.LogHelper.Instance.LogAsync("Firmware Version Rim: " + msgWheelRim);
                LogHelper.LogHelper.Instance.LogAsync("Firmware Version Motor Major: " + msgWheelMotor);
                LogHelper.LogHelper.Instance.LogAsync("Firmware Version WQR: " + msgwqr);
                LogHelper.LogHelper.Instance.LogAsync("IsAPMConnected: " + DeviceInfo.u.Wheel.WheelExtInfo.bSwAdvancedPaddleConnected.ToString());
                LogHelper.LogHelper.Instance.LogAsync("SteeringWheelModuleType: " + DeviceInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType.ToString());
                string msgSteeringWheelModuleType = System.String.Format(
                    "{0}.{1}.{2}.{3} Status:{4}",
                    DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule.Major,
                    DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule.Minor,
                    DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule.Patch,
                    DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule.Revision,
                    DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule.Status);
                LogHelper.LogHelper.Instance.LogAsync("FirmwareVersionRimModule: " + msgSteeringWheelModuleType);
            }

            LogHelper.LogHelper.Instance.LogAsync("<< JalnerioDevice::DeviceInfoGet");
        }

        /// <summary>
        /// Hands the caller's event handle to the SDK for the wheel-base device only; any non-zero
        /// result counts as failure.
        /// </summary>
        public bool DeviceSettingsChangedEventSubscribe(nint hEvent)
        {
            if (IntPtr.Zero == m_hDeviceWheel)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::DeviceSettingsChangedEventSubscribe IntPtr.Zero == m_hDeviceWheel!");
                return false;
            }

            int nRes = FSDeviceSettingsChangedSubscribe(m_hDeviceWheel, hEvent);
            if (nRes != 0)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::DeviceSettingsChangedEventSubscribe FSDeviceSettingsChangedSubscribe failed!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Poll entry point. It reads the device info into a local and compares selected fields
        /// with the stored copy. On any difference it adopts the new copy and refreshes only the
        /// affected parts. Whatever the result, it also updates hot keys, IsWbPedalsBusy, the UI
        /// wheel-base properties and the side panel.
        /// </summary>
        public bool HasWheelSettingsChanged()
        {
            if (IntPtr.Zero == m_hDeviceWheel)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::IsRimChangeDetected IntPtr.Zero == m_hDeviceWheel!");
                return false;
            }

            JalnerioSdkDll.JalnerioSdkLibAdapter.FS_DEVICE_INFO currentDeviceInfo = new();
            DeviceInfoGet(m_hDeviceWheel, ref currentDeviceInfo);

            bool HasRimChange = m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType != currentDeviceInfo.u.Wheel.SteeringWheelType;
            bool HasPedalsViaWbChange = m_DeviceWheelBaseInfo.u.Wheel.WheelBasePedalsType != currentDeviceInfo.u.Wheel.WheelBasePedalsType;
            bool HasShifterModeViaWbChange = m_DeviceWheelBaseInfo.u.Wheel.WheelBaseShifterState != currentDeviceInfo.u.Wheel.WheelBaseShifterState;
            // Compares the APM-connected byte; it is logged as HasApmChange and drives the module
            // refresh below.
            bool HasRimFirmwareVersionChange = m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.bSwAdvancedPaddleConnected != currentDeviceInfo.u.Wheel.WheelExtInfo.bSwAdvancedPaddleConnected;
            bool HasSteeringWheelModuleTypeChange = m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType != currentDeviceInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType;

            bool HasSteeringWheelFirmwareVersionChange = !UtilFirmwareVersion.IsVersionEqual(m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel, currentDeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel);
            bool HasSteeringWheelModuleTypeFirmwareVersionChange = !UtilFirmwareVersion.IsVersionEqual(m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule, currentDeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule);
            // Compares the WQR version; a session or cached WQR value filled in by DeviceInfoGet
            // counts as the current value.
            bool HasWheelBaseFirmwareVersionChange = !UtilFirmwareVersion.IsVersionEqual(m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR, currentDeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR);
            bool HasTorqueModeChange = m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.WheelBaseTorqueLevel != currentDeviceInfo.u.Wheel.WheelExtInfo.WheelBaseTorqueLevel;
            bool HasConfigFlagsChange = m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.WheelConfigExt != currentDeviceInfo.u.Wheel.WheelExtInfo.WheelConfigExt;

            // The MPS and ACP reads set their flag only when the value differs from the stored
            // one, and they store the new value, so each change is reported once. For example, MPS
            // 2 stored and 3 on the device gives true and MPS 3, and the next poll gives false.
            bool has4Positions = false;
            bool hasAnalogueClutchPaddle = false;
            PrivateGetMultiPositionSwitchMode(ref has4Positions);
            PrivateGetAnalogueClutchPaddleMode(ref hasAnalogueClutchPaddle);
            // CBP is refreshed on every poll but does not count as a change.
            GetCBP();

            bool HasWheelSettingsChanged = HasRimChange || HasSteeringWheelFirmwareVersionChange || HasSteeringWheelModuleTypeFirmwareVersionChange || HasWheelBaseFirmwareVersionChange
                || HasPedalsViaWbChange || HasShifterModeViaWbChange || HasRimFirmwareVersionChange || HasSteeringWheelModuleTypeChange || HasTorqueModeChange
                || HasConfigFlagsChange || has4Positions || hasAnalogueClutchPaddle;

            if (HasWheelSettingsChanged)
            {
                LogHelper.LogHelper.Instance.LogAsync("************************* FSDeviceSdk::HasWheelSettingsChanged *************************");
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::HasWheelSettingsChanged HasRimChange: " + HasRimChange.ToString());
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::HasWheelSettingsChanged HasPedalsViaWbChange: " + HasPedalsViaWbChange.ToString());
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::HasWheelSettingsChanged HasShifterModeViaWbChange: " + HasShifterModeViaWbChange.ToString());
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::HasWheelSettingsChanged HasRimFirmwareVersionChange: " + HasSteeringWheelFirmwareVersionChange.ToString());
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::HasWheelSettingsChanged HasButtonModuleFirmwareVersionChange: " + HasSteeringWheelModuleTypeFirmwareVersionChange.ToString());
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::HasWheelSettingsChanged HasWQRFirmwareVersionChange: " + HasWheelBaseFirmwareVersionChange.ToString());
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::HasWheelSettingsChanged HasApmChange: " + HasRimFirmwareVersionChange.ToString());

                // The new copy is adopted before the refresh calls below, which all read
                // m_DeviceWheelBaseInfo.
                m_DeviceWheelBaseInfo = currentDeviceInfo;

                // The fresh info carries the raw WheelType again, so the Comp CSW V2.5 rewrite is
                // reapplied before properties are derived.
                CompCSWV25RealHardwareCheckAndShow();
                PrivatePropertySet(m_DeviceWheelBaseInfo);

                // A different rim type needs its output interfaces re-queried, or destroyed if no
                // rim is connected now.
                if (HasRimChange)
                {
                    SteeringWheelInterfaceUpdate();
                }

                // An APM or module-type change refreshes the wheel-base device info view. A
                // module-type change also rebuilds mouse emulation and passes true to the
                // interface update when a module is present, which destroys the rim interfaces
                // before re-querying them.
                if (HasRimFirmwareVersionChange || HasSteeringWheelModuleTypeChange)
                {
                    if (HasSteeringWheelModuleTypeChange)
                    {
                        SteeringWheelMouseSettingsSet();
                        SteeringWheelInterfaceUpdate(m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType != 0);
                    }
                    JalnerioMain.m_deviceWheelBase?.DeviceInfoRefresh();
                }

                if (HasTorqueModeChange)
                {
                    // The torque level changed, so the Podium DD tuning menu state and the max
                    // torque value are reloaded.
                    TorqueModeUpdate(m_DeviceWheelBaseInfo);
                    CurrentMaxTorqueGet();
                }

                if (HasSteeringWheelFirmwareVersionChange || HasSteeringWheelModuleTypeFirmwareVersionChange || HasWheelBaseFirmwareVersionChange)
                {
                    // Only firmware version changes re-evaluate the update hint.
                    JalnerioMain.m_sidepanel.ShowFWUpdateHintCheck();
                }
            }

            if (null != WheelMouseEmulation)
            {
                // Runs on every poll, settings diff or not.
                WheelMouseEmulation.HotKeyStateUpdate();
                HotKeyChanged?.Invoke();
            }
            // Any WheelConfigExt change is detected above and adopted, so the stored copy is
            // current here; bit 0x10 sets IsWbPedalsBusy.
            IsWbPedalsBusy = ((m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.WheelConfigExt & 0x10) != 0) ? true : false;
            UIElementsProperties.SetPropertiesWheelBase(m_DeviceWheelBaseInfo.u.Wheel.WheelType, m_DeviceWheelBaseInfo.u.Wheel.BaseType);
            JalnerioMain.m_sidepanel.CopyWheelBaseFirmwareInformation();
            return HasWheelSettingsChanged;
        }

        /// <summary>
        /// Runs only for wheel devices. Auto SEN is the base's maximum rotation plus 10, e.g. a
        /// maximum of 1080 gives 1090. Bases without multiple top-level collections drop the extra
        /// 10 and take the live FSWheelAngleGet angle when the call reports 0, falling back to the
        /// 1080 otherwise. Bases with multiple collections take SEN from Settings.SenNoTM.
        /// </summary>
        private void TuningMenuSenInitialize()
        {
            if ((int)FS_DEVICE_TYPE.WHEEL == m_DeviceWheelBaseInfo.Type)
            {
                SteeringWheelSenAuto = FSUtilWheelBaseMaxRotationGet(m_DeviceWheelBaseInfo.u.Wheel.WheelType) + 10;
                if (!HasWheelBaseMultipleTopLevelCollection)
                {
                    SteeringWheelSenAuto -= 10;
                    int getSen = 0;
                    int resPc = 0;
                    if (IntPtr.Zero != m_pCmdWheel)
                    {
                        resPc = JalnerioSdkLibAdapter.FSWheelAngleGet(m_pCmdWheel, ref getSen);
                    }
                    SteeringWheelNoTmMaxWheelRotation = resPc == 0 ? getSen : SteeringWheelSenAuto;
                    m_SEN = SteeringWheelNoTmMaxWheelRotation;
                }
                else
                {
                    m_SEN = Settings.SenNoTM;
                }
                SENMin = 90;
                SENTickFrequency = UtilDevice.SENTickFrequencyGet();
            }
        }

        /// <summary>
        /// Always returns true. The tuning menu receives the current device info first; then the
        /// rim interfaces are re-queried when a rim is connected, or destroyed when not.
        /// </summary>
        private bool SteeringWheelInterfaceUpdate(bool HasButtonModuleChange = false)
        {
            // A button-module change destroys the old rim interfaces first, so the query below
            // starts from zero fields.
            if (HasButtonModuleChange)
            {
                DeviceSteeringWheelInterfaceDestroy();
            }

            if (null != WheelTuningMenu)
            {
                WheelTuningMenu.UpdateDeviceInfo(m_DeviceWheelBaseInfo);
            }

            if (IsWheelRimConnected)
            {
                DeviceSteeringWheelQuery();
                // true limits PrivateWheelConfigPropertySet to the rim rev stripe and the Xbox
                // flag.
                PrivateWheelConfigPropertySet(true);

                SteeringWheelMouseSettingsSet();
                // Fills rim and module versions that the EUFE queries can supply; it returns at
                // once for non-EUFE bases.
                SteeringWheelEufeFirmwareVersionsGet();
            }
            else
            {
                DeviceSteeringWheelInterfaceDestroy();
            }
            return true;
        }

        /// <summary>
        /// Each call replaces WheelMouseEmulation with a new object built from the current rim and
        /// module types. Without a command interface or an analog joystick, any earlier object is
        /// kept.
        /// </summary>
        public void SteeringWheelMouseSettingsSet()
        {
            if (IntPtr.Zero == m_pCmdWheel)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::SteeringWheelMouseSettingsSet IntPtr.Zero == m_pCmdWheel");
                return;
            }
            if (!HasWheelRimAnalogJoystick)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::SteeringWheelMouseSettingsSet false == HasWheelRimAnalogJoystick");
                return;
            }
            WheelMouseEmulation = new(m_pCmdWheel, m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType, m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType, HasWheelBaseMultipleTopLevelCollection);
        }
        #endregion

        #region Private: Update
        /// <summary>
        /// Returns early when a non-zero WQR version is known from the device. Otherwise (zero, or
        /// from the cache) it queries the device. On success it records the version for the session
        /// and the registry, stores it in the wheel info and republishes the string and the update
        /// flag. A failed query leaves the cached or zero value.
        /// </summary>
        private void WheelBaseWqrEufeFirmwareVersionGet()
        {
            JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION qrVersion = m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR;
            if (!m_IsWqrFromCache && (qrVersion.Major != 0 || qrVersion.Minor != 0 || qrVersion.Patch != 0 || qrVersion.Revision != 0))
            {
                return;
            }

            JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION ewQr = new();
            if (!Util.EufeQrFirmwareVersionGet(m_pCmdWheel, ref ewQr))
            {
                return;
            }
            m_IsWqrFromCache = false;
            PrivateWqrSessionSet(ewQr);
            PrivateWqrCacheSave(m_DeviceWheelBaseInfo.u.Wheel.BaseType, ewQr);
            m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR = ewQr;

            FirmwareVersionWheelBaseWQR = IsFirmwareVersionWheelBaseSemantic ? UtilFirmwareVersion.SemanticVerStringFormatGet(ewQr) : ewQr.Major.ToString("d");
            // Podium DD bases are compared with the semantic flag off, the same as in
            // PrivatePropertySet.
            IsFirmwareVersionWheelBaseWQRUpdated = UtilFirmwareVersion.IsFirmwareVersionWheelBaseWQRUpdated(m_DeviceWheelBaseInfo.u.Wheel.WheelType, m_DeviceWheelBaseInfo.u.Wheel.BaseType, ewQr, IsFirmwareVersionWheelBaseSemantic && !UtilDevice.IsWheelBasePodiumDD(m_DeviceWheelBaseInfo.u.Wheel.BaseType, 0u));
            JalnerioMain.m_sidepanel.CopyWheelBaseFirmwareInformation();
            JalnerioMain.m_sidepanel.PublishFirmwareVersionInfo();
        }

        /// <summary>
        /// Once set, DeviceInfoGet prefers this value over querying the device for the rest of the
        /// instance's life.
        /// </summary>
        private void PrivateWqrSessionSet(JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION Version)
        {
            m_WqrThisSession = Version;
            m_HasWqrThisSession = true;
        }

        /// <summary>
        /// Each base type gets its own value name, e.g. BaseType 7 gives LastQrFirmwareVersion_7.
        /// </summary>
        private static string PrivateWqrCacheValueName(uint BaseType)
        {
            return "LastQrFirmwareVersion_" + BaseType.ToString("d");
        }

        private void PrivateWqrCacheSave(uint BaseType, JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION Version)
        {
            if (Version.Major == 0 && Version.Minor == 0 && Version.Patch == 0 && Version.Revision == 0)
            {
                return;
            }
            if (m_HasWqrCache && m_WqrCacheBaseType == BaseType && UtilFirmwareVersion.IsVersionEqual(m_WqrCacheVersion, Version))
            {
                return;
            }
            m_WqrCacheBaseType = BaseType;
            m_WqrCacheVersion = Version;
            m_HasWqrCache = true;
            string value = Version.Major.ToString("d") + "." + Version.Minor.ToString("d") + "." + Version.Patch.ToString("d") + "." + Version.Revision.ToString("d");
            FSUtil.RegistryValueSet(WqrCacheRegistryKey, PrivateWqrCacheValueName(BaseType), value, Microsoft.Win32.RegistryValueKind.String);
        }

        private bool PrivateWqrCacheGet(uint BaseType, ref JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION Version)
        {
            if (m_HasWqrCache && m_WqrCacheBaseType == BaseType)
            {
                Version = m_WqrCacheVersion;
                return true;
            }
            // The type pattern also rejects a missing value or a non-string registry type.
            if (FSUtil.RegistryValueGet(WqrCacheRegistryKey, PrivateWqrCacheValueName(BaseType)) is not string value)
            {
                return false;
            }
            string[] tokens = value.Split('.');
            if (tokens.Length != 4 || !ushort.TryParse(tokens[0], out ushort major) || !ushort.TryParse(tokens[1], out ushort minor) || !ushort.TryParse(tokens[2], out ushort patch) || !ushort.TryParse(tokens[3], out ushort revision))
            {
                return false;
            }
            Version = new JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION { Major = major, Minor = minor, Patch = patch, Revision = revision };
            m_WqrCacheBaseType = BaseType;
            m_WqrCacheVersion = Version;
            m_HasWqrCache = true;
            return true;
        }

        private void SteeringWheelEufeFirmwareVersionsGet()
        {
            // Returns early on non-EUFE bases, so direct callers do not need their own check.
            if (!IsWheelBaseEufe) // self-containment for direct callers outside the IsWheelRimConnected-guarded paths
            {
                return;
            }

            // Carry the last published rim version forward when the live query comes back empty
            // instead of wiping it.
            if (m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Major == 0
                && m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Minor == 0
                && m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Patch == 0
                && m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Revision == 0)
            {
                JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION ws = new();
                if (Util.EufeSwFirmwareVersionGet(m_pCmdWheel, ref ws, false, false))
                {
                    LogHelper.LogHelper.Instance.LogAsync("EUFE::SteeringWheelEufeFirmwareVersionsGet: " + System.String.Format(
                    "{0}.{1}.{2}.{3} Status:{4}",
                    ws.Major,
                    ws.Minor,
                    ws.Patch,
                    ws.Revision,
                    ws.Status));
                    m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel = ws;
                    // EUFE rims always use the semantic format here, and the update check receives
                    // true as its EUFE flag.
                    FirmwareVersionWheelRim = UtilFirmwareVersion.SemanticVerStringFormatGet(ws);
                    IsFirmwareVersionWheelRimUpdated = UtilFirmwareVersion.IsFirmwareVersionWheelRimUpdated(m_DeviceWheelBaseInfo.u.Wheel.BaseType, m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType, ws, true);
                    JalnerioMain.m_sidepanel.CopyWheelBaseFirmwareInformation();
                    JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION latestVersion = UtilFirmwareVersion.LatestFirmwareVersionWheelRim(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType, ws, true);
                    LatestFirmwareVersionWheelRim = UtilFirmwareVersion.SemanticVerStringFormatGet(latestVersion);
                    JalnerioMain.m_sidepanel.PublishFirmwareVersionInfo();
                }
            }

            // For PBMR and PBME modules the version is re-queried on every call, and the combined
            // update flag is recomputed because a module version may have changed.
            if ((int)FS_WHEEL_SW_MODULETYPE.PBMR == m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType || (int)FS_WHEEL_SW_MODULETYPE.PBME == m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType)
            {
                JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION wbs = new();
                if (Util.EufeSwFirmwareVersionGet(m_pCmdWheel, ref wbs, true, false))
                {
                    m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule = wbs;
                    FirmwareVersionWheelRimButtonModule = UtilFirmwareVersion.SemanticVerStringFormatGet(wbs);
                    IsFirmwareVersionWheelRimButtonModuleUpdated = UtilFirmwareVersion.IsFirmwareVersionWheelRimButtonModuleUpdated(m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType, wbs);
                    IsAnyFirmwareVersionUpdated = IsFirmwareUpdateAvailableCheck();
                    JalnerioMain.m_sidepanel.CopyWheelBaseFirmwareInformation();
                    JalnerioMain.m_sidepanel.ShowFWUpdateHintCheck();
                    JalnerioMain.m_sidepanel.PublishFirmwareVersionInfo();
                }
            }
        }

        /// <summary>
        /// Toggles manual calibration and returns the new state. BRF-tuned wheel-base pedals take
        /// precedence over USB pedals; with neither, manual mode is forced off and false is
        /// returned. For example, manual off becomes true and sends calibration mode false. The
        /// wheel-base path writes the device before the property, the USB path the property first.
        /// </summary>
        public bool PrivatePedalsManualMode()
        {
            if (HasTuningMenuBrf)
            {
                bool PrivatePedalsManualMode = !IsWbPedalsManualModeEnabled;
                FSWheelPeripheralCalibrationModeSet(m_pCmdPedals, !PrivatePedalsManualMode);
                IsWbPedalsManualModeEnabled = PrivatePedalsManualMode;
                return PrivatePedalsManualMode;
            }
            else
            if (IsPedalsConnectedViaUsb)
            {
                bool PrivatePedalsManualMode = !IsUsbPedalsManualModeEnabled;
                IsUsbPedalsManualModeEnabled = PrivatePedalsManualMode;
                CommandUsbPedalsConfig.CalibrationModeSet(!IsUsbPedalsManualModeEnabled);
                return PrivatePedalsManualMode;
            }
            IsWbPedalsManualModeEnabled = false;
            return IsWbPedalsManualModeEnabled;
        }

        /// <summary>
        /// Flips COMBINED_PEDALS: it reads the device state, inverts it (1 gives false, 0 gives
        /// true), writes it back and saves it for PrivateWheelSettingRestore. Both SDK return codes
        /// are ignored, so a failed read leaves the state at 0 and switches the setting on.
        /// </summary>
        public void PrivatePedalsCombined()
        {
            LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::PrivatePedalsCombined");
            if (m_pCmdWheel == IntPtr.Zero)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::PrivatePedalsCombined failed! null");
                return;
            }

            int nStateIsPedalsCombined = 0;
            _ = FSWheelIsSettingEnabled(m_pCmdWheel, (int)FS_WHEEL_SETTING.COMBINED_PEDALS, ref nStateIsPedalsCombined);
            IsCombinedPedalsEnabled = (0 != nStateIsPedalsCombined) ? false : true;
            _ = FSWheelSettingEnable(m_pCmdWheel, (int)FS_WHEEL_SETTING.COMBINED_PEDALS, IsCombinedPedalsEnabled);
            WheelSettingsStore.Set("CombinedPedals", IsCombinedPedalsEnabled);
        }

        /// <summary>
        /// Same read-invert-write-save flip for SHIFTER_PADDLES_TO_SHIFTER_SQ, stored as
        /// ShifterPaddlesAsShifterSQ.
        /// </summary>
        public void PrivateSQShifterMapped()
        {
            LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::PrivateSQShifterMapped");
            if (m_pCmdWheel == IntPtr.Zero)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::PrivateSQShifterMapped failed! IntPtr.Zero");
                return;
            }

            int nStateShifterPaddlesMapped = 0;
            _ = FSWheelIsSettingEnabled(m_pCmdWheel, (int)FS_WHEEL_SETTING.SHIFTER_PADDLES_TO_SHIFTER_SQ, ref nStateShifterPaddlesMapped);

            IsShifterPaddlesAsShifterSQEnabled = (0 != nStateShifterPaddlesMapped) ? false : true;
            _ = FSWheelSettingEnable(m_pCmdWheel, (int)FS_WHEEL_SETTING.SHIFTER_PADDLES_TO_SHIFTER_SQ, IsShifterPaddlesAsShifterSQEnabled);
            WheelSettingsStore.Set("ShifterPaddlesAsShifterSQ", IsShifterPaddlesAsShifterSQEnabled);
        }

        /// <summary>
        /// With false it flips the rim rev stripe like the other toggles. With true it skips the
        /// read and writes the current IsSteeringWheelRevStripeEnabled, which
        /// PrivateWheelConfigPropertySet has taken from Settings. Either way Settings and the store
        /// receive the value written.
        /// </summary>
        private void PrivateEnableRevStripe(bool bSyncSettingOnNewDriverInstall = false)
        {
            LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::PrivateEnableRevStripe");
            if (m_pCmdWheel == IntPtr.Zero)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::PrivateEnableRevStripe failed! IntPtr.Zero");
                return;
            }

            if (!bSyncSettingOnNewDriverInstall)
            {
                int nStateRevStripeSW = 0;
                _ = FSWheelIsSettingEnabled(m_pCmdWheel, (int)FS_WHEEL_SETTING.LED_STRIPE_STEERING_WHEEL, ref nStateRevStripeSW);
                IsSteeringWheelRevStripeEnabled = (0 != nStateRevStripeSW) ? false : true;
            }
            _ = FSWheelSettingEnable(m_pCmdWheel, (int)FS_WHEEL_SETTING.LED_STRIPE_STEERING_WHEEL, IsSteeringWheelRevStripeEnabled);
            Settings.IsSteeringWheelRevStripeEnabled = IsSteeringWheelRevStripeEnabled;
            WheelSettingsStore.Set("SteeringWheelRevStripe", IsSteeringWheelRevStripeEnabled);
        }

        /// <summary>
        /// IsBaseRevStripeDisabled receives the inverted device state and is written back as the
        /// enable value, so it ends up holding the new enabled state of LED_REVS_WHEEL_BASE. The
        /// result is not persisted.
        /// </summary>
        private void PrivateDisableRevStripeBase()
        {
            LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::PrivateDisableRevStripeBase");
            if (m_pCmdWheel == IntPtr.Zero)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::PrivateDisableRevStripeBase failed! IntPtr.Zero");
                return;
            }

            int nStateRevStripeBase = 0;
            _ = FSWheelIsSettingEnabled(m_pCmdWheel, (int)FS_WHEEL_SETTING.LED_REVS_WHEEL_BASE, ref nStateRevStripeBase);

            IsBaseRevStripeDisabled = (0 != nStateRevStripeBase) ? false : true;
            _ = FSWheelSettingEnable(m_pCmdWheel, (int)FS_WHEEL_SETTING.LED_REVS_WHEEL_BASE, IsBaseRevStripeDisabled);
        }

        /// <summary>
        /// Flips CSWV2_COMPATIBILITY the same way; the new state lives only in the property and on
        /// the device, not in the store.
        /// </summary>
        private void PrivateCswV2CompatEnable()
        {
            LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::PrivateCswV2CompatEnable");
            if (m_pCmdWheel == IntPtr.Zero)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::PrivateCswV2CompatEnable failed! IntPtr.Zero");
                return;
            }

            int nStateCswV2Compat = 0;
            _ = FSWheelIsSettingEnabled(m_pCmdWheel, (int)FS_WHEEL_SETTING.CSWV2_COMPATIBILITY, ref nStateCswV2Compat);

            IsCswV2CompatEnabled = (0 != nStateCswV2Compat) ? false : true;
            _ = FSWheelSettingEnable(m_pCmdWheel, (int)FS_WHEEL_SETTING.CSWV2_COMPATIBILITY, IsCswV2CompatEnabled);
        }

        /// <summary>
        /// Flips PS_TO_PC_MODE_AUTO_SWITCH the same way; PrivateWheelConfigPropertySet later reads
        /// it back from the device without restoring anything.
        /// </summary>
        private void PrivateSwitchPSModeToPCEnabled()
        {
            LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::PrivateSwitchPSModeToPCEnabled");
            if (m_pCmdWheel == IntPtr.Zero)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::PrivateSwitchPSModeToPCEnabled failed! IntPtr.Zero");
                return;
            }

            int nStatePStoPCModeChange = 0;
            _ = FSWheelIsSettingEnabled(m_pCmdWheel, (int)FS_WHEEL_SETTING.PS_TO_PC_MODE_AUTO_SWITCH, ref nStatePStoPCModeChange);

            IsPStoPCModeAutoModeSwitchEnabled = (0 != nStatePStoPCModeChange) ? false : true;
            _ = FSWheelSettingEnable(m_pCmdWheel, (int)FS_WHEEL_SETTING.PS_TO_PC_MODE_AUTO_SWITCH, IsPStoPCModeAutoModeSwitchEnabled);
        }

        /// <summary>
        /// The gain is parsed from param.ToString(); an unparsable value becomes 0 and is still
        /// sent. CSPV3 pedals use their own gain command, and nothing is sent unless the USB pedals
        /// device object exists.
        /// </summary>
        public void PrivateUsbGainChange(object param)
        {
            int.TryParse(param.ToString(), out int BrakeGain);
            if (null != JalnerioMain.m_deviceUsbPedals)
            {
                if (m_DevicePedalsInfo.u.Pedals.UsbPedalsType == (int)FS_PEDALSTYPE.CSPV3)
                {
                    CommandUsbPedalsConfig.CSPv3BrakeGainSet(BrakeGain);
                }
                else
                {
                    CommandUsbPedalsConfig.BrakeGainSet(BrakeGain);
                }
            }
        }

        /// <summary>
        /// State changes only after FSWheelAngleSet succeeds. The value then goes to m_SEN (without
        /// notification), to the no-TM maximum rotation and to Settings.SenNoTM, which
        /// TuningMenuSenInitialize reads for multi-collection bases. Unparsable input is sent as 0.
        /// </summary>
        private void PrivateSetSenNoTM(object param)
        {
            if (IntPtr.Zero == InterfaceCmdWheel)
            {
                return;
            }
            _ = int.TryParse(param.ToString(), out int receivedSen);
            if (FS_ERROR.SUCCESS != FSWheelAngleSet(InterfaceCmdWheel, receivedSen))
            {
                return;
            }
            m_SEN = receivedSen;
            SteeringWheelNoTmMaxWheelRotation = receivedSen;
            Settings.SenNoTM = m_SEN;
        }
        #endregion

        #region Public
        /// <summary>
        /// Sets the rim rev stripe to a given state without reading the device first, and persists
        /// it to Settings and the store like the toggle does.
        /// </summary>
        public void EnableRevStripe(bool bEnable)
        {
            if (m_pCmdWheel == IntPtr.Zero)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::EnableRevStripe failed! IntPtr.Zero");
                return;
            }

            IsSteeringWheelRevStripeEnabled = bEnable;
            _ = FSWheelSettingEnable(m_pCmdWheel, (int)FS_WHEEL_SETTING.LED_STRIPE_STEERING_WHEEL, bEnable);
            Settings.IsSteeringWheelRevStripeEnabled = bEnable;
            WheelSettingsStore.Set("SteeringWheelRevStripe", bEnable);
        }

        /// <summary>
        /// The CBP property is updated before the device write, even when the check inside the lock
        /// then returns early. The unlocked zero check is only a fast exit; the check inside the
        /// lock is the one that counts.
        /// </summary>
        public void SetCBP(object param)
        {
            if (IntPtr.Zero == InterfaceCmdWheel || !HasWheelRimClutchPaddles)
            {
                return;
            }

            int.TryParse(param.ToString(), out int CBPFromParam);
            CBP = CBPFromParam;
            // The lock makes the IntPtr.Zero check + FS* call atomic against the device destroy.
            lock (m_CmdWheelLock)
            {
                if (m_pCmdWheel == IntPtr.Zero)
                {
                    return;
                }
                JalnerioSdkDll.JalnerioSdkLibAdapter.FSWheelClutchBitePointSet(m_pCmdWheel, CBPFromParam);
            }
            Settings.IsSteeringPropertyChanged = true; //notify device props have changed
        }

        /// <summary>
        /// The SDK return code is ignored, so a failed read leaves cbp at 0 and CBP becomes 0.
        /// </summary>
        public void GetCBP()
        {
            if (IntPtr.Zero == InterfaceCmdWheel || !HasWheelRimClutchPaddles)
            {
                return;
            }

            int cbp = 0;
            lock (m_CmdWheelLock)
            {
                if (m_pCmdWheel == IntPtr.Zero)
                {
                    return;
                }
                JalnerioSdkDll.JalnerioSdkLibAdapter.FSWheelClutchBitePointGet(m_pCmdWheel, ref cbp);
            }
            CBP = cbp;
        }

        /// <summary>
        /// Returns -1 without a command interface, without clutch paddles or on SDK failure. A
        /// reported 0 is ignored and the stored ACP returned. Otherwise a different value updates
        /// ACP and sets the ref flag, which the caller initializes to false; for example, ACP 1 and
        /// device 3 gives ACP 3, flag true, return 3.
        /// </summary>
        private int PrivateGetAnalogueClutchPaddleMode(ref bool hasAcpModeChanged)
        {
            if (IntPtr.Zero == InterfaceCmdWheel || !HasWheelRimClutchPaddles)
            {
                return -1;
            }

            int acp = 0;
            int responseAcp;
            lock (m_CmdWheelLock)
            {
                if (m_pCmdWheel == IntPtr.Zero)
                {
                    return -1;
                }
                responseAcp = JalnerioSdkDll.JalnerioSdkLibAdapter.FSWheelAnalogueClutchPaddleModeGet(m_pCmdWheel, ref acp);
            }
            if (FS_ERROR.SUCCESS != responseAcp)
            {
                return -1;
            }

            if (acp == 0)
            {
                return ACP;
            }

            if (ACP != acp)
            {
                ACP = acp;
                hasAcpModeChanged = true;
            }

            // Runs on every successful non-zero read, changed or not, for rims with a
            // four-position ACP switch and for PSWBENT.
            if (UtilDevice.Has4PosAcpSwitch(SteeringWheelType) || (int)FS_WHEEL_SWTYPE.PSWBENT == SteeringWheelType)
            {
                if (null != WheelTuningMenu)
                {
                    WheelTuningMenu.AcpCorrectionSet();
                }
            }

            return ACP;
        }

        /// <summary>
        /// Like the ACP read, but without the zero special case: any successful value is compared,
        /// stored and returned. It returns -1 when the rim has no MPS, which PrivatePropertySet
        /// forces for PSWBENT.
        /// </summary>
        private int PrivateGetMultiPositionSwitchMode(ref bool hasMpsChanged)
        {
            if (IntPtr.Zero == InterfaceCmdWheel || !HasWheelRimMultiPositionSwitch)
            {
                return -1;
            }

            int mps = 0;
            int responseMps;
            lock (m_CmdWheelLock)
            {
                if (m_pCmdWheel == IntPtr.Zero)
                {
                    return -1;
                }
                responseMps = JalnerioSdkDll.JalnerioSdkLibAdapter.FSWheelMpsFunctionGet(m_pCmdWheel, ref mps);
            }
            if (FS_ERROR.SUCCESS != responseMps)
            {
                return -1;
            }

            if (MPS != mps)
            {
                MPS = mps;
                hasMpsChanged = true;
            }
            return mps;
        }

        /// <summary>
        /// When the SDK reports Comp CSW V2.5 mode, WheelType is replaced with the type that
        /// UtilDevice.CompModeBaseTypeGet derives from BaseType. Every fresh DeviceInfoGet into
        /// m_DeviceWheelBaseInfo needs this applied again.
        /// </summary>
        private void CompCSWV25RealHardwareCheckAndShow()
        {
            // Comp CSW V2.5 is an extension of the base CSW V2 type and therefore we use the base PID and we can
            // easily check for compatibility
            if (JalnerioSdkLibAdapter.FSUtilIsWheelBaseCompCSWV25(m_DeviceWheelBaseInfo.u.Wheel.WheelType, m_DeviceWheelBaseInfo.u.Wheel.BaseType))
            {
                uint nRealBaseType = UtilDevice.CompModeBaseTypeGet(m_DeviceWheelBaseInfo.u.Wheel.BaseType);
                m_DeviceWheelBaseInfo.u.Wheel.WheelType = nRealBaseType;
            }
        }

        /// <summary>
        /// Reads the raw WheelType and returns one of three labels. IsWheelBaseCompCSWV25 is only
        /// ever set to true here and never reset within the instance.
        /// </summary>
        public string WheelBaseModeGet()
        {
            HasWheelBaseCompCSWV25 = JalnerioSdkLibAdapter.FSUtilHasWheelBaseModeCompV25(m_DeviceWheelBaseInfo.u.Wheel.WheelType);

            if (JalnerioSdkLibAdapter.FSUtilIsWheelBaseCompCSWV25(m_DeviceWheelBaseInfo.u.Wheel.WheelType, m_DeviceWheelBaseInfo.u.Wheel.BaseType))
            {
                IsWheelBaseCompCSWV25 = true;
                return "Comp CSW V2.5";
            }
            else if (JalnerioSdkLibAdapter.FSUtilIsWheelBaseCompCSLEPS4(m_DeviceWheelBaseInfo.u.Wheel.WheelType, m_DeviceWheelBaseInfo.u.Wheel.BaseType))
            {
                return "Comp CSLE PS4";
            }
            return "PC";
        }

        /// <summary>
        /// The calibration snapshot is taken before the mode is sent, and a failed send still
        /// leaves it pending. Only another instance's PrivateWheelConfigPropertySet clears it,
        /// within the 30-second window.
        /// </summary>
        public bool WheelBaseModeSet(bool PcComp)
        {
            if (IntPtr.Zero == m_pCmdWheel)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::WheelBaseModeSet failed! IntPtr.Zero == m_pCmdWheel", true);
                return false;
            }

            // Snapshot the manual-calibration state before the firmware reset sequence can clobber it.
            s_PedalsManualModeBeforeModeSwitch = HasTuningMenuBrf && IntPtr.Zero != m_pCmdPedals
                ? IsWbPedalsManualModeEnabled
                : (bool?)null;
            s_ModeSwitchTimeUtc = DateTime.UtcNow;
            s_ModeSwitchSource = this;

            int nTargetMode = PcComp ? WHEEL_BASE_MODE_PC_COMP : WHEEL_BASE_MODE_PC;
            int nRes = JalnerioSdkLibAdapter.FSWheelModeSet(m_pCmdWheel, nTargetMode);
            if (FS_ERROR.SUCCESS != nRes)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::WheelBaseModeSet FSWheelModeSet(" + nTargetMode.ToString() + ") failed! " + nRes.ToString(), true);
                return false;
            }

            LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::WheelBaseModeSet mode " + nTargetMode.ToString() + " sent");
            return true;
        }

        /// <summary>
        /// Pure gate for restoring a WB pedals manual-calibration snapshot taken before a PS&lt;-&gt;PC
        /// comp mode switch. Returns null when there is nothing pending, the window has expired,
        /// the clock is not monotonic (UTC jump), or the reported state already matches the
        /// snapshot (nothing to restore).
        /// </summary>
        internal static bool? PedalsManualModeToRestore(bool? beforeSwitch, DateTime switchTimeUtc, DateTime nowUtc, bool reported)
        {
            // Example: snapshot true, switch at second 0, now second 12, reported false gives
            // true. The same at second 31, or with now earlier than the switch, gives null.
            // Reported true also gives null, since nothing differs.
            if (!beforeSwitch.HasValue || nowUtc - switchTimeUtc > ModeSwitchRestoreWindow || nowUtc < switchTimeUtc)
            {
                return null;
            }
            return beforeSwitch.Value == reported ? (bool?)null : beforeSwitch;
        }
        #endregion

        #region Private
        /// <summary>
        /// Maps one FS_DEVICE_INFO onto the public properties, branching on device type. Wheel and
        /// pedal fields are read from the stored m_Device*Info structs as well as from the
        /// argument, so callers pass that same stored struct. The final empty-name PropertyChanged
        /// tells bindings that every property may have changed.
        /// </summary>
        private void PrivatePropertySet(JalnerioSdkDll.JalnerioSdkLibAdapter.FS_DEVICE_INFO DeviceInfo)
        {
            ProductId = DeviceInfo.ProductId;
            DeviceType = DeviceInfo.Type;
            if ((int)FS_DEVICE_TYPE.WHEEL == DeviceInfo.Type)
            {
                if (IsFirmwareVersionWheelBaseSemantic)
                {
                    FirmwareVersionWheelBase = UtilFirmwareVersion.SemanticVerStringFormatGet(m_DeviceWheelBaseInfo.FirmwareVersion);
                    if (m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseMotor.Revision == 0)
                    {
                        FirmwareVersionWheelBaseMotor = m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseMotor.Major.ToString("d");
                    }
                    else
                    {
                        FirmwareVersionWheelBaseMotor = UtilFirmwareVersion.SemanticVerStringFormatGet(m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseMotor);
                    }
                    FirmwareVersionWheelBaseWQR = UtilFirmwareVersion.SemanticVerStringFormatGet(m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR);

                    LatestFirmwareVersionWheelBase = UtilFirmwareVersion.SemanticVerStringFormatGet(FS_LatestFirmwareVersionWheelBase);
                    LatestFirmwareVersionWheelBaseMotor = UtilFirmwareVersion.SemanticVerStringFormatGet(FS_LatestFirmwareVersionWheelBaseMotor);
                    // Podium DD bases show only the major number of the latest WQR.
                    if (UtilDevice.IsWheelBasePodiumDD(DeviceInfo.u.Wheel.BaseType, 0u))
                    {
                        LatestFirmwareVersionWheelBaseWQR = FS_LatestFirmwareVersionWheelBaseWQR.Major.ToString();
                    }
                    else
                    {
                        LatestFirmwareVersionWheelBaseWQR = UtilFirmwareVersion.SemanticVerStringFormatGet(FS_LatestFirmwareVersionWheelBaseWQR);
                    }
                }
                else
                {
                    FirmwareVersionWheelBase = m_DeviceWheelBaseInfo.FirmwareVersion.Major.ToString("d");
                    FirmwareVersionWheelBaseMotor = m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseMotor.Major.ToString("d");
                    FirmwareVersionWheelBaseWQR = m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Major.ToString("d");

                    LatestFirmwareVersionWheelBase = FS_LatestFirmwareVersionWheelBase.Major.ToString("d");
                    LatestFirmwareVersionWheelBaseMotor = FS_LatestFirmwareVersionWheelBaseMotor.Major.ToString("d");
                    LatestFirmwareVersionWheelBaseWQR = FS_LatestFirmwareVersionWheelBaseWQR.Major.ToString("d");
                }

                // Wheel EUFE
                {
                    // HardwareExtFlagsGet needs m_pCmdWheel. Without it the flags are 0, and only
                    // the rim-type rule below can mark the rim as EUFE.
                    HardwareExtFlags = HardwareExtFlagsGet();
                    IsWheelRimEufe = (HardwareExtFlags & 8u) != 0;
                    if (m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType >= (int)FS_WHEEL_SWTYPE.PSWBENT && (int)FS_WHEEL_SWTYPE.CSLSWGT3 != m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType)
                    {
                        IsWheelRimEufe = true; // not detected by hardware extension flags
                    }
                    // Semantic rim strings need both an EUFE rim and a multi-collection base;
                    // otherwise only major numbers are shown.
                    if (IsWheelRimEufe && HasWheelBaseMultipleTopLevelCollection)
                    {
                        FirmwareVersionWheelRim = UtilFirmwareVersion.SemanticVerStringFormatGet(DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel);
                        LatestFirmwareVersionWheelRim = UtilFirmwareVersion.SemanticVerStringFormatGet(FS_LatestFirmwareVersionWheelRim);
                    }
                    else
                    {
                        FirmwareVersionWheelRim = DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Major.ToString("d");
                        LatestFirmwareVersionWheelRim = FS_LatestFirmwareVersionWheelRim.Major.ToString("d");
                    }

                    if (UtilDevice.IsWheelModuleEufe(DeviceInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType))
                    {
                        FirmwareVersionWheelRimButtonModule = UtilFirmwareVersion.SemanticVerStringFormatGet(m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule);
                        LatestFirmwareVersionWheelRimButtonModule = UtilFirmwareVersion.SemanticVerStringFormatGet(FS_LatestFirmwareVersionWheelRimButtonModule);
                    }
                    else
                    {
                        FirmwareVersionWheelRimButtonModule = m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule.Major.ToString("d");
                        LatestFirmwareVersionWheelRimButtonModule = FS_LatestFirmwareVersionWheelRimButtonModule.Major.ToString("d");
                    }

                    IsFirmwareVersionWheelBaseUpdated = UtilFirmwareVersion.IsFirmwareVersionWheelBaseUpdated(m_DeviceWheelBaseInfo.u.Wheel.WheelType, m_DeviceWheelBaseInfo.u.Wheel.BaseType, m_DeviceWheelBaseInfo.FirmwareVersion, IsFirmwareVersionWheelBaseSemantic);
                    IsFirmwareVersionWheelBaseMotorUpdated = UtilFirmwareVersion.IsFirmwareVersionWheelBaseMotorUpdated(m_DeviceWheelBaseInfo.u.Wheel.WheelType, m_DeviceWheelBaseInfo.u.Wheel.BaseType, m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseMotor, IsFirmwareVersionWheelBaseSemantic);
                    // Podium DD bases turn off the semantic comparison for the WQR version.
                    IsFirmwareVersionWheelBaseWQRUpdated = UtilFirmwareVersion.IsFirmwareVersionWheelBaseWQRUpdated(m_DeviceWheelBaseInfo.u.Wheel.WheelType, m_DeviceWheelBaseInfo.u.Wheel.BaseType, m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR, IsFirmwareVersionWheelBaseSemantic && !UtilDevice.IsWheelBasePodiumDD(DeviceInfo.u.Wheel.BaseType, 0u));
                    IsFirmwareVersionWheelRimUpdated = UtilFirmwareVersion.IsFirmwareVersionWheelRimUpdated(m_DeviceWheelBaseInfo.u.Wheel.BaseType, m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType, m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel, IsWheelRimEufe);
                    IsFirmwareVersionWheelRimButtonModuleUpdated = UtilFirmwareVersion.IsFirmwareVersionWheelRimButtonModuleUpdated(m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType, m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule);
                    // Any non-zero module type counts as a connected button module.
                    IsWheelRimButtonModuleConnected = m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType == 0 ? false : true;
                    IsWheelRimFirmwareUpdateCapable = FSUtilIsWheelRimFirmwareUpdateCapable(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType);
                }

                IsWheelRimConnected = UtilDevice.IsWheelRimConnected(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType);
                IsWheelRimRumbleMotorsActive = UtilDevice.IsWheelRimRumbleMotorsActive(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType);
                IsShifterModeHConnected = UtilDevice.IsShifterModeHConnected(m_DeviceWheelBaseInfo.u.Wheel.WheelBaseShifterState);
                IsBoostKitConnected = UtilDevice.IsBoostKitConnected(m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.bWheelBaseBoostKitConnected);

                IsWheelRimTopLevelCollection2Used = FSUtilIsWheelRimTopLevelCollection2Used(m_DeviceWheelBaseInfo.u.Wheel.WheelType);

                // UHX - Unified Hub
                if ((int)FS_WHEEL_SWTYPE.CSWRUHX == m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType)
                {
                    IsWheelRimUHX = true;
                }
                else
                {
                    IsWheelRimUHX = false;
                }

                HasWheelBaseRevLeds = FSUtilHasWheelBaseRevLeds(m_DeviceWheelBaseInfo.u.Wheel.WheelType);

                HasWheelRimAnalogJoystick = FSUtilHasWheelRimAnalogJoystick(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType, m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType);
                HasWheelRimMultiPositionSwitch = FSUtilHasWheelRimMultiPositionSwitch(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType, m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType);
                IsWheelRimMPSEncMissing = UtilDevice.IsMPSEncMissing(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType);
                // Overrides the SDK's answer for PSWBENT, which also makes
                // PrivateGetMultiPositionSwitchMode return -1 for that rim.
                if ((int)FS_WHEEL_SWTYPE.PSWBENT == m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType)
                {
                    HasWheelRimMultiPositionSwitch = false; // CSW Type v2 has a true Encoder 1
                }
                HasWheelRimToggleSwitch = FSUtilHasWheelRimToggleSwitch(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType, m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType);
                HasWheelRimRotaryEncoder = FSUtilHasWheelRimRotaryEncoder(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType, 0);
                HasWheelRimMultipleDPads = FSUtilHasWheelRimMultipleDPads(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType);
                HasWheelRimLedFlag = FSUtilHasWheelRimLedFlag(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType, m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType);
                HasWheelRimRevLeds = FSUtilHasWheelRimRevLeds(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType, m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType);
                IsWheelRimRGBLedsSupported = FSUtilIsWheelRimRGBLedsSupported(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType, m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType);
                HasWheelRimRevStripe = FSUtilHasWheelRimRevStripe(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType);
                HasWheelRimRevLedsOrStripe = HasWheelRimRevStripe || HasWheelRimRevLeds;
                HasWheelRimButtonLed = FSUtilHasWheelRimRGBLedButtons(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType, m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType);
                HasWheelRimLedDisplay = FSUtilHasWheelRimLedDisplay(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType, m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType);
                HasWheelRimOLED = FSUtilHasWheelRimOLED(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType, m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType);
                HasWheelRimVideo = (int)FS_WHEEL_SWTYPE.PSWBENT == m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType; // CSW Type v2
                // Both display checks read IsWheelRimButtonModuleConnected, HasWheelRimLedDisplay
                // and HasWheelRimOLED, so they must stay after those assignments.
                IsWheelDisplayOLED = IsWheelDisplayOLEDCheck();
                IsWheelDisplay7Segment = IsWheelDisplay7SegmentCheck();
                HasWheelRimRumbleMotors = FSUtilHasWheelRimRumbleMotors(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType);
                HasWheelRimBuiltInAnalogPaddle = FSUtilHasWheelRimBuiltInAnalogPaddle(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType);
                HasWheelRimAdvancePaddleModule = Convert.ToBoolean(m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.bSwAdvancedPaddleConnected);
                HasWheelBaseTuningMenu = HasWheelBaseMultipleTopLevelCollection;
                // An advanced paddle module means clutch paddles are present; otherwise the rim
                // type decides.
                if (HasWheelRimAdvancePaddleModule)
                {
                    HasWheelRimClutchPaddles = true;
                }
                else
                {
                    HasWheelRimClutchPaddles = UtilDevice.HasClutchPaddles(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType);
                }

                WheelBaseType = m_DeviceWheelBaseInfo.u.Wheel.WheelType;
                BaseType = m_DeviceWheelBaseInfo.u.Wheel.BaseType;
                // Only DD10_PS4 counts as CSW V2 compatible, and the comparison uses WheelType
                // after any Comp rewrite.
                if (FS_WHEEL_TYPE.DD10_PS4 == WheelBaseType)
                {
                    IsWheelBaseCSWV2Compatible = true;
                }
                else
                {
                    IsWheelBaseCSWV2Compatible = false;
                }

                SteeringWheelType = m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType;
                SteeringWheelHWVariant = m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelVariant;
                SteeringWheelModuleType = m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType;
                HasSteeringWheelVariant = UtilDevice.HasSteeringWheelVariant(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType, m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType);

                WheelBaseProductName = UtilDevice.WheelBaseProductNameGet(m_DeviceWheelBaseInfo.u.Wheel.WheelType);
                SteeringWheelProductName = UtilDevice.WheelRimProductNameGet(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType, m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType, false);
                SteeringWheelModuleProductName = UtilDevice.WheelRimProductNameGet(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType, m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType, true);
                HasWbPedalThrottleRumbleMotors = FSUtilHasPedalThrottleRumbleMotors(m_DeviceWheelBaseInfo.u.Wheel.WheelBasePedalsType);
                HasWbPedalBrakeRumbleMotors = FSUtilHasPedalBrakeRumbleMotors(m_DeviceWheelBaseInfo.u.Wheel.WheelBasePedalsType);
                PedalsViaWbProductNameGet = UtilDevice.PedalsProductNameGet((uint)m_DeviceWheelBaseInfo.u.Wheel.WheelBasePedalsType);
                PedalsType = (uint)m_DeviceWheelBaseInfo.u.Wheel.WheelBasePedalsType;
                HasClutchPedal = UtilDevice.HasClutchPedal(m_DeviceWheelBaseInfo.u.Wheel.WheelBasePedalsType);
                // Brake max is shown only for pedals without BRF tuning, the inverse of
                // HasTuningMenuBrf.
                IsBrakeMaxVisible = !UtilDevice.HasTuningMenuBRF(m_DeviceWheelBaseInfo.u.Wheel.WheelBasePedalsType);
                HasTuningMenuBrf = UtilDevice.HasTuningMenuBRF(m_DeviceWheelBaseInfo.u.Wheel.WheelBasePedalsType);
                HasTuningMenuApmOrMps = HasWheelRimMultiPositionSwitch || HasWheelRimAdvancePaddleModule;
                // Wheel-base test commands are offered when the base or rim has anything to drive:
                // a rim, base rev LEDs or pedal rumble motors.
                HasWbTestCommands = IsWheelRimConnected || HasWheelBaseRevLeds || HasWbPedalThrottleRumbleMotors || HasWbPedalBrakeRumbleMotors;
                HasWheelRimThumbEncoders = FSUtilHasWheelRimThumbEncoder(SteeringWheelType);
                HasWheelRim3Rotaries = UtilDevice.HasWheelRim3RotariesCheck(SteeringWheelType, SteeringWheelModuleType);
                HasWheelRim4Rotaries = UtilDevice.HasWheelRim4RotariesCheck(SteeringWheelType);
                HasWheelRimEncoderOnlyRotaries = UtilDevice.HasWheelRimEncoderOnlyRotariesCheck(SteeringWheelType);

                // Bit 0x01 of WheelConfigExt marks a metal QR adapter, and plastic is assumed
                // otherwise. A rim that is not plastic-QR compatible reports neither.
                HasMetalQuickReleaseAdapter = ((m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.WheelConfigExt & 0x01) != 0);
                HasPlasticQuickReleaseAdapter = !(HasMetalQuickReleaseAdapter);
                if (!UtilDevice.IsSteeringWheelPlasticQrCompatible(SteeringWheelType))
                {
                    HasPlasticQuickReleaseAdapter = false;
                }
            }
            else if ((int)FS_DEVICE_TYPE.PEDAL == DeviceInfo.Type)
            {
                // Sets the found and connected flags itself. Old-format versions show the major
                // number, or n/a for the legacy product id; newer ones use the USB peripheral
                // format.
                m_IsDevicePedalsViaUsbFound = true;
                IsPedalsConnectedViaUsb = true;
                PedalsType = (uint)DeviceInfo.u.Pedals.UsbPedalsType;
                if (UtilFirmwareVersion.IsOldVersioningFormat(DeviceInfo.FirmwareVersion))
                {
                    FirmwareVersionUsbPedals = IsUsbPedalsLegacy ? "n/a" : m_DevicePedalsInfo.FirmwareVersion.Major.ToString("d");
                }
                else
                {
                    FirmwareVersionUsbPedals = UtilFirmwareVersion.UsbPeripheralVerStringFormatGet(DeviceInfo.FirmwareVersion);
                }
                FirmwareVersionUsbPedalsMajor = m_DevicePedalsInfo.FirmwareVersion.Major;
                FirmwareVersionUsbPedalsMinor = m_DevicePedalsInfo.FirmwareVersion.Minor;
                LatestFirmwareVersionPedals = UtilFirmwareVersion.UsbPeripheralVerStringFormatGet(FS_LatestFirmwareVersionPedals);
                // Adapter pedals always count as updated, so they never raise an update hint.
                if (IsUsbPedalsViaAdapter)
                {
                    IsFirmwareVersionUsbPedalsUpdated = true;
                }
                else
                {
                    IsFirmwareVersionUsbPedalsUpdated = UtilFirmwareVersion.IsFirmwareVersionPedalsUpdated(m_IsDevicePedalsViaUsbFound, PedalsType, DeviceInfo.FirmwareVersion, true);
                }
                HasPedalThrottleRumbleMotors = FSUtilHasPedalThrottleRumbleMotors(PedalsType);
                HasPedalBrakeRumbleMotors = IsUsbPedalsLegacy || FSUtilHasPedalBrakeRumbleMotors(PedalsType); // v1 product id 0x1891 has no bit flag communication
                HasPedalTestCommnds = HasPedalThrottleRumbleMotors || HasPedalBrakeRumbleMotors;
                HasUsbPedalsManualCalibration = FSUtilIsPedalBrakeForceSupported(PedalsType);
                PedalsViaUsbProductNameGet = UtilDevice.PedalsProductNameGet((uint)m_DevicePedalsInfo.u.Pedals.UsbPedalsType);
                WheelBaseProductName = PedalsViaUsbProductNameGet;
                HasClutchPedal = UtilDevice.HasClutchPedal((uint)m_DevicePedalsInfo.u.Pedals.UsbPedalsType);
                IsBrakeMaxVisible = IsUsbPedalsBrakeMaxVisibleCheck(PedalsType);
                // The handbrake option is shown only for adapter and legacy USB pedals.
                HandbrakeViaUsbPedalsVisibility = (IsUsbPedalsViaAdapter || IsUsbPedalsLegacy);
            }
            else if ((int)FS_DEVICE_TYPE.SHIFTER == DeviceInfo.Type)
            {
                // A USB shifter gets only its connected flag and version string; no update check
                // is made for it.
                IsShifterConnectedViaUsb = true;
                FirmwareVersionUsbShifter = UtilFirmwareVersion.UsbPeripheralVerStringFormatGet(DeviceInfo.FirmwareVersion);
            }
            else if ((int)FS_DEVICE_TYPE.HANDBRAKE == DeviceInfo.Type)
            {
                IsHandbrakeConnectedViaUsb = true;
                FirmwareVersionUsbHandbrake = UtilFirmwareVersion.UsbPeripheralVerStringFormatGet(DeviceInfo.FirmwareVersion);
                // The handbrake update check and latest version both depend on the adapter's
                // ProductId and found flag.
                IsFirmwareVersionUsbHandbrakeUpdated = UtilFirmwareVersion.IsFirmwareVersionUsbAdapterUpdated(m_IsDeviceHandbrakeViaUsbFound, DeviceInfo);
                LatestFirmwareVersionUsbHandbrake = UtilFirmwareVersion.UsbPeripheralVerStringFormatGet(FS_LatestFirmwareVersionUsbHandbrake);
            }

            // PedalsType has been set in both of these branches, so the pedal checks below work
            // for wheel-base pedals and USB pedals alike.
            if ((int)FS_DEVICE_TYPE.WHEEL == DeviceInfo.Type ||
                (int)FS_DEVICE_TYPE.PEDAL == DeviceInfo.Type)
            {
                // Check for absolute pedal sensor
                HasPedalBrakeLoadCell = FSUtilIsPedalBrakeForceSupported(PedalsType);

                HasPedalsManualCalibration = FSUtilIsPedalBrakeForceSupported(PedalsType);

                IsPedalsConnected = UtilDevice.IsPedalsConnected(m_IsDevicePedalsViaUsbFound, m_DeviceWheelBaseInfo.u.Wheel.WheelBasePedalsType, (uint)m_DevicePedalsInfo.u.Pedals.UsbPedalsType);
                IsBRFUsed = ((PedalsType == (uint)FS_PEDALSTYPE.CSPV3) || (PedalsType == (uint)FS_PEDALSTYPE.PODIUMPEDALS)) ? true : false;
                IsAnyFirmwareVersionUpdated = IsFirmwareUpdateAvailableCheck();
                IsShifterModeHConnected = UtilDevice.IsShifterModeHConnected(m_DeviceWheelBaseInfo.u.Wheel.WheelBaseShifterState);
                IsWheelBaseHandbrakeConnected = true;
                HasWheelBaseAdvancedTM = FSUtilHasWheelBaseMultipleTopLevelCollection(m_DeviceWheelBaseInfo.u.Wheel.WheelType);
                IsOnHighTorqueMode = UtilDevice.IsHighTorqueMode(DeviceInfo.u.Wheel.WheelExtInfo.WheelBaseTorqueLevel);
                IsWheelBasePodiumDD = UtilDevice.IsWheelBasePodiumDD(DeviceInfo.u.Wheel.BaseType, 0u);
                IsWheelBaseCSDD = UtilDevice.IsWheelBaseCSDD(DeviceInfo.u.Wheel.BaseType);

                // Slider tick spacing follows the pedal type, replacing the field defaults.
                BRFTickFrequency = UtilDevice.BRFTickFrequencyGet(PedalsType);
                BRGTickFrequency = UtilDevice.BRGTickFrequencyGet(PedalsType);
            }

            // Runs for every device type; shifter and handbrake instances pass the default
            // PedalsType of 0.
            IsPedalsToggleEnabled = UtilDevice.IsPedalsToggleVisibleCheck(PedalsType);

            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(String.Empty));
        }

        /// <summary>
        /// WheelSettingsStore.Resolve picks the value from the stored intent and the device value.
        /// The device is written only when the result differs, and the result is always stored, so
        /// the store holds a value after the first sync. Returns the value now in effect.
        /// </summary>
        private bool PrivateWheelSettingRestore(int setting, string storeName, bool deviceValue)
        {
            bool desired = WheelSettingsStore.Resolve(WheelSettingsStore.Get(storeName), deviceValue);
            if (desired != deviceValue)
            {
                // Restore saved intent onto the device.
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::PrivateWheelSettingRestore " + storeName + " -> " + desired.ToString());
                _ = FSWheelSettingEnable(m_pCmdWheel, setting, desired);
            }
            WheelSettingsStore.Set(storeName, desired);
            return desired;
        }

        /// <summary>
        /// Syncs the rim rev stripe, then (unless rim-only) combined pedals, SQ shifter paddles,
        /// the PS-to-PC flag and the WB pedals calibration mode, in that order. The mode-switch
        /// restore comes last because it compares against the calibration mode just read.
        /// </summary>
        private void PrivateWheelConfigPropertySet(bool bSteeringWheelConfigOnly = false)
        {
            if (m_pCmdWheel == IntPtr.Zero)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::PrivateWheelConfigPropertySet failed! IntPtr.Zero == m_pCmdWheel");
                return;
            }

            int nStateRevStripeSW = 0;
            _ = FSWheelIsSettingEnabled(m_pCmdWheel, (int)FS_WHEEL_SETTING.LED_STRIPE_STEERING_WHEEL, ref nStateRevStripeSW);

            IsSteeringWheelRevStripeEnabled = (0 != nStateRevStripeSW);
            // When Settings has no value yet, it is seeded with WheelSettingsStore.Resolve of the
            // stored and device values, and that result is written back to the store.
            if (null == Settings.IsSteeringWheelRevStripeEnabled)
            {
                Settings.IsSteeringWheelRevStripeEnabled = WheelSettingsStore.Resolve(WheelSettingsStore.Get("SteeringWheelRevStripe"), IsSteeringWheelRevStripeEnabled);
                WheelSettingsStore.Set("SteeringWheelRevStripe", Settings.IsSteeringWheelRevStripeEnabled.Value);
            }
            // Settings takes precedence over the device: a mismatch is pushed through
            // PrivateEnableRevStripe(true), which skips its own read-and-toggle.
            if (Settings.IsSteeringWheelRevStripeEnabled != IsSteeringWheelRevStripeEnabled)
            {
                IsSteeringWheelRevStripeEnabled = (bool)Settings.IsSteeringWheelRevStripeEnabled;
                PrivateEnableRevStripe(true); // use new settings value
            }

            // Bit 0x02 of WheelConfigExt marks an Xbox-compatible rim.
            IsWheelRimXboxCompatible = ((m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.WheelConfigExt & 0x02) != 0);

            if (bSteeringWheelConfigOnly)
            {
                return;
            }

            int nStateCombinedPedals = 0;
            _ = FSWheelIsSettingEnabled(m_pCmdWheel, (int)FS_WHEEL_SETTING.COMBINED_PEDALS, ref nStateCombinedPedals);
            IsCombinedPedalsEnabled = PrivateWheelSettingRestore(FS_WHEEL_SETTING.COMBINED_PEDALS, "CombinedPedals", nStateCombinedPedals != 0);

            int nStateShifterPaddlesMapped = 0;
            _ = FSWheelIsSettingEnabled(m_pCmdWheel, (int)FS_WHEEL_SETTING.SHIFTER_PADDLES_TO_SHIFTER_SQ, ref nStateShifterPaddlesMapped);
            IsShifterPaddlesAsShifterSQEnabled = PrivateWheelSettingRestore(FS_WHEEL_SETTING.SHIFTER_PADDLES_TO_SHIFTER_SQ, "ShifterPaddlesAsShifterSQ", nStateShifterPaddlesMapped != 0);

            int nStatePStoPCModeChange = 0;
            _ = FSWheelIsSettingEnabled(m_pCmdWheel, (int)FS_WHEEL_SETTING.PS_TO_PC_MODE_AUTO_SWITCH, ref nStatePStoPCModeChange);
            // Read only: unlike the two settings above, this one is not restored from the store.
            IsPStoPCModeAutoModeSwitchEnabled = (0 != nStatePStoPCModeChange);

            // Without a pedals interface the calibration mode and any pending restore are skipped,
            // and the snapshot stays pending.
            if (m_pCmdPedals == IntPtr.Zero)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::PrivateWheelConfigPropertySet failed! IntPtr.Zero == m_pCmdPedalsViaWheelBase");
                return;
            }

            bool isPedalsManualModeEnabled = false;
            // The SDK reports auto-calibration, and manual mode is its inverse. If the call fails
            // the local stays false, so manual mode reads as true.
            _ = FSWheelPeripheralIsAutoCalibrationMode(m_pCmdPedals, ref isPedalsManualModeEnabled);

            IsWbPedalsManualModeEnabled = !isPedalsManualModeEnabled;

            // Complete a pending PS<->PC comp mode switch: a firmware reset may have re-engaged
            // auto-calibration. The snapshot is consumed on the first parse by another device instance.
            if (HasTuningMenuBrf && s_PedalsManualModeBeforeModeSwitch.HasValue && this != s_ModeSwitchSource)
            {
                // Snapshot and source are cleared before the device write, so the restore is tried
                // at most once even if the write fails or the gate returned null.
                bool? manualModeRestore = PedalsManualModeToRestore(s_PedalsManualModeBeforeModeSwitch, s_ModeSwitchTimeUtc, DateTime.UtcNow, IsWbPedalsManualModeEnabled);
                s_PedalsManualModeBeforeModeSwitch = null;
                s_ModeSwitchSource = null;
                if (manualModeRestore.HasValue)
                {
                    // Calibration mode false means manual, the same mapping
                    // PrivatePedalsManualMode uses.
                    FSWheelPeripheralCalibrationModeSet(m_pCmdPedals, !manualModeRestore.Value);
                    IsWbPedalsManualModeEnabled = manualModeRestore.Value;
                }
            }
        }

        /// <summary>
        /// Does nothing when the config object is null. Calibration mode is inverted into manual
        /// mode, and CSPV3 pedals read their gain with their own getter.
        /// </summary>
        private void PrivateUsbPedalsConfigPropertySet()
        {
            if (CommandUsbPedalsConfig != null)
            {
                IsUsbPedalsManualModeEnabled = !CommandUsbPedalsConfig.IsAutoCalibrationMode();
                if (m_DevicePedalsInfo.u.Pedals.UsbPedalsType == (int)FS_PEDALSTYPE.CSPV3)
                {
                    UsbBrf = CommandUsbPedalsConfig.CSPv3BrakeGainGet();
                }
                else
                {
                    UsbBrf = CommandUsbPedalsConfig.BrakeGainGet();
                }
            }
        }

        /// <summary>
        /// Only CSLPLCK and CSLEPV2 hide brake max; CSPV3, Podium and every other type show it. The
        /// parameter shadows the PedalsType property.
        /// </summary>
        public bool IsUsbPedalsBrakeMaxVisibleCheck(uint PedalsType)
        {
            if (FS_PEDALSTYPE.CSPV3 == PedalsType || FS_PEDALSTYPE.PODIUMPEDALS == PedalsType)
            {
                return true;
            }
            else if (FS_PEDALSTYPE.CSLPLCK == PedalsType || FS_PEDALSTYPE.CSLEPV2 == PedalsType)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Asks the base to re-detect the button module; it does nothing unless a wheel base was
        /// found and has a command interface.
        /// </summary>
        private void WheelButtonModuleDetectionRefresh()
        {
            if (!m_IsDeviceWheelBaseFound || m_pCmdWheel == IntPtr.Zero)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::WheelButtonModuleDetectionRefresh false == m_IsDeviceFound!");
                return;
            }
            FSWheelButtonModuleDetectionRefresh(m_pCmdWheel);
        }

        /// <summary>
        /// For non-EUFE bases, an all-zero WQR version on a WQR-capable base triggers a full
        /// HasWheelSettingsChanged poll and returns its result; the rim check is reached only when
        /// that first condition is false. The same applies to an all-zero rim version on an
        /// update-capable rim. In every other case the method returns false.
        /// </summary>
        public bool FirmwareVersionsRecheck()
        {
            if (m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Major == 0 && m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Minor == 0 && m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Patch == 0 && m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Revision == 0 && IsWheelBaseWQRFirmwareUpdateCapable)
            {
                if (!IsWheelBaseEufe)
                {
                    LogHelper.LogHelper.Instance.LogAsync("FirmwareVersionsRecheck 0 == m_Device.FirmwareVersionWheelBaseWQR && m_Device.IsWheelBaseWQRFirmwareUpdateCapable");
                    return HasWheelSettingsChanged();
                }
            }
            else if (m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Major == 0 && m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Minor == 0 && m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Patch == 0 && m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Revision == 0 && IsWheelRimFirmwareUpdateCapable)
            {
                if (!IsWheelBaseEufe)
                {
                    LogHelper.LogHelper.Instance.LogAsync("FirmwareVersionsRecheck 0 == m_deviceWheelBase.Sdk.FirmwareVersionWheelRimMajor && true == m_deviceWheelBase.Sdk.IsWheelRimFirmwareUpdateCapable");
                    return HasWheelSettingsChanged();
                }
            }
            return false;
        }

        public void BmeFirmwareVersionBugCheck()
        {
            // Each pass asks the base to re-detect the module and polls. The poll adopts a new
            // copy when the module version changed, and that copy is what the loop condition
            // reads.
            while (192 == m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule.Major)
            {
                /* Device Button Module FW is retrieved too early (Firmware bug), we need to refresh here. */
                LogHelper.LogHelper.Instance.LogAsync("BmeFirmwareVersionBugCheck 0xC0 == FirmwareVersionWheelRimButtonModule");
                WheelButtonModuleDetectionRefresh();
                if (HasWheelSettingsChanged())
                {
                    LogHelper.LogHelper.Instance.LogAsync("BmeFirmwareVersionBugCheck true == HasWheelSettingsChanged");
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Returns true at the first component that is not up to date and has a known version; a
        /// zero version counts as unknown and is skipped. WQR checks all four parts, the others
        /// only Major. A connected rim that is not updated always counts, whatever its version.
        /// </summary>
        public bool IsFirmwareUpdateAvailableCheck()
        {
            if (!IsFirmwareVersionWheelBaseUpdated && m_DeviceWheelBaseInfo.FirmwareVersion.Major != 0)
            {
                return true;
            }
            if (!IsFirmwareVersionWheelBaseMotorUpdated && m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseMotor.Major != 0)
            {
                return true;
            }
            if (!IsFirmwareVersionWheelBaseWQRUpdated)
            {
                if (m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Major != 0 || m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Minor != 0
                    || m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Patch != 0 || m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Revision != 0)
                {
                    return true;
                }
            }
            if (IsWheelRimConnected && !IsFirmwareVersionWheelRimUpdated)
            {
                return true;
            }
            if (IsWheelRimButtonModuleConnected && !IsFirmwareVersionWheelRimButtonModuleUpdated && m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule.Major != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Order matters: PSWBENT and any button module return true before the LED-display check.
        /// After that an OLED rim returns true, and so do three named rim types with an LED
        /// display.
        /// </summary>
        public bool IsWheelDisplayOLEDCheck()
        {
            if (m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType == (int)FS_WHEEL_SWTYPE.PSWBENT)
            {
                return true;
            }
            if (IsWheelRimButtonModuleConnected)
            {
                return true;
            }
            if (!HasWheelRimLedDisplay)
            {
                return false;
            }
            if (HasWheelRimOLED)
            {
                return true;
            }
            if (m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType == (int)FS_WHEEL_SWTYPE.CSLRMCL ||
                m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType == (int)FS_WHEEL_SWTYPE.CSLRMCLV1_1 ||
                m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType == (int)FS_WHEEL_SWTYPE.CSLSWGT3)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The three named rim types and any button module are excluded first, so they never count
        /// as seven-segment. Otherwise an LED display without OLED means seven-segment.
        /// </summary>
        public bool IsWheelDisplay7SegmentCheck()
        {
            if (m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType == (int)FS_WHEEL_SWTYPE.CSLRMCL ||
                m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType == (int)FS_WHEEL_SWTYPE.CSLRMCLV1_1 ||
                m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType == (int)FS_WHEEL_SWTYPE.CSLSWGT3)
            {
                return false;
            }
            if (IsWheelRimButtonModuleConnected)
            {
                return false;
            }
            if (HasWheelRimLedDisplay && !HasWheelRimOLED)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Re-applies the torque state from the stored wheel-base info rather than a fresh read.
        /// </summary>
        public void TorqueModePreUpdate()
        {
            TorqueModeUpdate(m_DeviceWheelBaseInfo);
        }

        /// <summary>
        /// Acts only on Podium DD bases, and WheelTuningMenu must exist whenever the base is Podium
        /// DD. Leaving high torque clears the menu flag and sets FFSUI to 0. Entering it while the
        /// menu is not yet in high-torque mode sets the flag and reloads the menu data with
        /// TMDataGet.
        /// </summary>
        public void TorqueModeUpdate(JalnerioSdkDll.JalnerioSdkLibAdapter.FS_DEVICE_INFO TempDeviceInfo)
        {
            if (IsWheelBasePodiumDD)
            {
                IsOnHighTorqueMode = UtilDevice.IsHighTorqueMode(TempDeviceInfo.u.Wheel.WheelExtInfo.WheelBaseTorqueLevel);
                if (!IsOnHighTorqueMode)
                {
                    WheelTuningMenu.IsOnHighTorqueMode = false;
                    WheelTuningMenu.FFSUI = 0;
                }
                else if (IsOnHighTorqueMode && !WheelTuningMenu.IsOnHighTorqueMode)
                {
                    WheelTuningMenu.IsOnHighTorqueMode = true;
                    WheelTuningMenu.TMDataGet();
                }
            }
        }

        /// <summary>
        /// On failure CurrentMaxTorque keeps its previous value; exceptions are logged and
        /// swallowed.
        /// </summary>
        public void CurrentMaxTorqueGet()
        {
            try
            {
                if (m_pCmdWheel == IntPtr.Zero)
                {
                    LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::CurrentMaxTorqueGet failed! m_pCmdWheel == IntPtr.Zero", true);
                    return;
                }
                float currentMaxTorque = 0.0f;
                if (FS_ERROR.SUCCESS != FSWheelMaxTorqueGet(m_pCmdWheel, ref currentMaxTorque))
                {
                    LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::CurrentMaxTorqueGet FSWheelMaxTorqueGet failed!", true);
                    return;
                }
                CurrentMaxTorque = currentMaxTorque;
                LogHelper.LogHelper.Instance.LogAsync("Current Max Torque: " + CurrentMaxTorque.ToString());
            }
            catch (Exception)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::CurrentMaxTorqueGet failed!");
            }
        }

        /// <summary>
        /// Places a paired usb adapter (handbrake, shifter or pedals) into bootloader
        /// mode before firmware is written to it.
        /// </summary>
        /// <param name="deviceType">FS_DEVICE_TYPE of the connected adapter (HANDBRAKE, SHIFTER or PEDAL)</param>
        public void UsbAdapterBootloaderModeSet(uint deviceType)
        {
            // Each branch needs the matching device type, a non-zero device handle and a non-zero
            // adapter interface; anything else does nothing without logging.
            if ((int)FS_DEVICE_TYPE.HANDBRAKE == deviceType && IntPtr.Zero != m_hDeviceHandbrake && IntPtr.Zero != m_pCmdUsbAdapterHandbrake)
            {
                FSWheelPeripheralBootloaderModeSet(m_pCmdUsbAdapterHandbrake);
            }

            if ((int)FS_DEVICE_TYPE.SHIFTER == deviceType && IntPtr.Zero != m_hDeviceShifter && IntPtr.Zero != m_pCmdUsbAdapterShifter)
            {
                FSWheelPeripheralBootloaderModeSet(m_pCmdUsbAdapterShifter);
            }

            if ((int)FS_DEVICE_TYPE.PEDAL == deviceType && IntPtr.Zero != m_hDevicePedals && IntPtr.Zero != m_pCmdUsbAdapterPedals)
            {
                FSWheelPeripheralBootloaderModeSet(m_pCmdUsbAdapterPedals);
            }
        }

        /// <summary>
        /// Directly disable the SDK device operation hours counter report function,
        /// e.g. for a firmware update.
        /// </summary>
        public void OperationHoursCounterReportTriggerDisable()
        {
            if (m_pCmdWheel == IntPtr.Zero)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::OperationHoursCounterReportTriggerDisable failed! IntPtr.Zero");
                return;
            }
            // Passes false to the same SDK call that DeviceEnumerate uses to enable the report.
            FSWheelOperationHoursCounterReportEnable(m_pCmdWheel, false);
        }

        /// <summary>
        /// Returns 0 when m_pCmdWheel is zero, so every flag then reads as clear. The SDK result is
        /// cast to uint.
        /// </summary>
        public UInt32 HardwareExtFlagsGet()
        {
            if (m_pCmdWheel == IntPtr.Zero)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::HardwareExtFlagsGet failed! IntPtr.Zero");
                return 0;
            }
            return (uint)JalnerioSdkDll.JalnerioSdkLibAdapter.FSWheelHardwareExtFlagsGet(m_pCmdWheel);
        }

        /// <summary>
        /// Needs both the wheel-base device object and a pedals interface; axis and position are
        /// passed to the SDK unchanged.
        /// </summary>
        public void PedalsViaWbSingleAxisCalibration(int axis, int position)
        {
            LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::PedalsViaWbSingleAxisCalibration");
            if (null == JalnerioMain.m_deviceWheelBase || m_pCmdPedals == IntPtr.Zero)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::PedalsViaWbSingleAxisCalibration failed! null");
                return;
            }

            FSWheelPeripheralAxisCalibrate(m_pCmdPedals, axis, position);
        }

        /// <summary>
        /// bStore true sends calibration mode false and bStore false sends true; it is the same
        /// flag PrivatePedalsManualMode toggles.
        /// </summary>
        public void CSPV3ViaWbCalibrationDataSet(bool bStore)
        {
            if (m_pCmdPedals == IntPtr.Zero)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSCplCommandWheelConfig::CSPV3CalibrationDataSet m_pCmdPedalsViaWheelBase == IntPtr.Zero!");
                return;
            }

            if (bStore)
            {
                FSWheelPeripheralCalibrationModeSet(m_pCmdPedals, false);
            }
            else
            {
                FSWheelPeripheralCalibrationModeSet(m_pCmdPedals, true);
            }
        }

        public void UsbShifterCalibrate(byte value)
        {
            if (IntPtr.Zero == m_hDeviceShifter || IntPtr.Zero == m_pCmdUsbAdapterShifter)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSCplCommandWheelConfig::UsbShifterCalibrate failed! IntPtr.Zero!");
                return;
            }
            // The byte value goes unchanged to FSWheelPeripheralGearCalibrate through the shifter
            // adapter interface.
            FSWheelPeripheralGearCalibrate(m_pCmdUsbAdapterShifter, value);
        }

        /// <summary>
        /// Returns false both on SDK failure and when the shifter is not in H mode, so callers
        /// cannot tell the two apart.
        /// </summary>
        public bool IsUsbShifterModeH()
        {
            if (IntPtr.Zero == m_hDeviceShifter || IntPtr.Zero == m_pCmdUsbAdapterShifter)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::IsUsbShifterModeH failed! IntPtr.Zero!");
                return false;
            }
            bool state = false;
            if (FS_ERROR.SUCCESS != FSWheelPeripheralIsShifterModeH(m_pCmdUsbAdapterShifter, ref state))
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::IsUsbShifterModeH FSWheelPeripheralIsShifterModeH failed!");
                return false;
            }
            return state;
        }

        /// <summary>
        /// As with the H-mode check, false covers both an SDK failure and no calibration required.
        /// </summary>
        public bool IsUsbShifterCalibrationRequired()
        {
            if (IntPtr.Zero == m_hDeviceShifter || IntPtr.Zero == m_pCmdUsbAdapterShifter)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::IsUsbShifterCalibrationRequired failed! IntPtr.Zero!");
                return false;
            }
            bool state = false;
            if (FS_ERROR.SUCCESS != FSWheelPeripheralIsShifterCalibrationRequired(m_pCmdUsbAdapterShifter, ref state))
            {
                LogHelper.LogHelper.Instance.LogAsync("FSDeviceSdk::IsUsbShifterCalibrationRequired FSWheelPeripheralIsShifterCalibrationRequired failed!");
                return false;
            }
            return state;
        }

        /// <summary>
        /// -1 signals SDK failure. The PP* methods pass m_pCmdPodiumPedals without a zero check, so
        /// only the SDK's return code decides success.
        /// </summary>
        public int PPGetBrakeForce()
        {
            int nBrakeForce = 0;
            int nRes = FSPPGetBrakeForce(m_pCmdPodiumPedals, ref nBrakeForce);
            if (nRes != FS_ERROR.SUCCESS)
            {
                LogHelper.LogHelper.Instance.LogAsync("JalnerioDevice::ERROR at call to PPGetBrakeForce()!! ", true);
                return -1;
            }
            return nBrakeForce;
        }

        /// <summary>
        /// A failure is only logged; the caller gets no status back.
        /// </summary>
        public void PPSetBrakeForce(int iBrakeForce)
        {
            int nRes = FSPPSetBrakeForce(m_pCmdPodiumPedals, iBrakeForce);
            if (nRes != FS_ERROR.SUCCESS)
            {
                LogHelper.LogHelper.Instance.LogAsync("JalnerioDevice::ERROR at call to PPSetBrakeForce()!! ", true);
            }
        }

        /// <summary>
        /// Returns the selected curve index for the given pedal, or -1 when the SDK call fails.
        /// </summary>
        public int PPGetSelectedCurve(JalnerioSdkLibAdapter.FS_PEDAL_TYPE nPedal)
        {
            int nSelectedCurveIdx = 0;
            int nRes = FSPPGetSelectedCurve(m_pCmdPodiumPedals, nPedal, ref nSelectedCurveIdx);
            if (nRes != FS_ERROR.SUCCESS)
            {
                LogHelper.LogHelper.Instance.LogAsync("JalnerioDevice::ERROR at call to PPGetPredefinedCurve()!! ", true);
                return -1;
            }
            return nSelectedCurveIdx;
        }

        public void PPSetSelectedCurve(JalnerioSdkLibAdapter.FS_PEDAL_TYPE Pedal, int curveIdx)
        {
            int nRes = FSPPSetSelectedCurve(m_pCmdPodiumPedals, Pedal, curveIdx);
            if (nRes != FS_ERROR.SUCCESS)
            {
                LogHelper.LogHelper.Instance.LogAsync("JalnerioDevice::ERROR at call to PPSetPredefinedCurve()!! ", true);
            }
        }

        /// <summary>
        /// Marshals an empty curve out, lets the SDK fill it and copies it back only on success. On
        /// allocation failure, SDK failure or an exception, the default struct is returned. The
        /// finally block frees the buffer on every path, early returns included.
        /// </summary>
        public JalnerioSdkLibAdapter.FS_PEDAL_CUSTOM_CURVE PPGetCurvePoints(JalnerioSdkLibAdapter.FS_PEDAL_TYPE nPedal, int curveIdx)
        {
            JalnerioSdkLibAdapter.FS_PEDAL_CUSTOM_CURVE curveInfo = new();
            nint curveInfoPointer = Marshal.AllocHGlobal(Marshal.SizeOf(curveInfo));
            try
            {
                if (curveInfoPointer == IntPtr.Zero)
                {
                    LogHelper.LogHelper.Instance.LogAsync($"JalnerioDevice::ERROR: Failed to allocate memory for curve data (pedal={nPedal}, curve={curveIdx})", true);
                    return curveInfo;
                }
                Marshal.StructureToPtr(curveInfo, curveInfoPointer, true);
                int nRes = FSPPGetCurvePoints(m_pCmdPodiumPedals, nPedal, curveIdx, curveInfoPointer);
                if (nRes != FS_ERROR.SUCCESS)
                {
                    LogHelper.LogHelper.Instance.LogAsync($"JalnerioDevice::ERROR at call to PPGetCurvePoints()! nRes={nRes}, pedal={nPedal}, curveIdx={curveIdx}", true);
                }
                else
                {
                    curveInfo = (JalnerioSdkLibAdapter.FS_PEDAL_CUSTOM_CURVE)Marshal.PtrToStructure(curveInfoPointer, typeof(JalnerioSdkLibAdapter.FS_PEDAL_CUSTOM_CURVE));
                    // Points can be null in a default struct; the null fallback keeps the log line
                    // from throwing.
                    LogHelper.LogHelper.Instance.LogAsync($"JalnerioDevice::PPGetCurvePoints SUCCESS: " +
                        $"pedal={nPedal}, curveIdx={curveIdx}, " +
                        $"nNumPoints={curveInfo.nNumPoints}, " +
                        $"Points=[{string.Join(",", curveInfo.Points?.Select(p => $"{p.x}:{p.y}") ?? new string[0])}]");
                }
                return curveInfo;
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync($"JalnerioDevice::EXCEPTION in PPGetCurvePoints(): {ex.Message}\n{ex.StackTrace}", true);
                return curveInfo;
            }
            finally
            {
                if (curveInfoPointer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(curveInfoPointer);
                    curveInfoPointer = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// bSavePermanent is passed straight to the SDK. If allocation fails the call is skipped
        /// silently, and SDK failures are only logged.
        /// </summary>
        public void PPSetCurvePoints(JalnerioSdkLibAdapter.FS_PEDAL_TYPE Pedal, int curveIdx, JalnerioSdkLibAdapter.FS_PEDAL_CUSTOM_CURVE curveInfo, bool bSavePermanent)
        {
            nint curveInfoPointer = Marshal.AllocHGlobal(Marshal.SizeOf(curveInfo));
            if (curveInfoPointer != IntPtr.Zero)
            {
                Marshal.StructureToPtr(curveInfo, curveInfoPointer, true);
                int nRes = FSPPSetCurvePoints(m_pCmdPodiumPedals, Pedal, curveIdx, curveInfoPointer, bSavePermanent);
                if (nRes != FS_ERROR.SUCCESS)
                {
                    LogHelper.LogHelper.Instance.LogAsync("JalnerioDevice::ERROR at call to PPSetCustomCurve()!! ", true);
                }
                Marshal.FreeHGlobal(curveInfoPointer);
                curveInfoPointer = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Returns a default-initialized statistic when allocation or the SDK call fails; only a
        /// successful call copies the native data back.
        /// </summary>
        public JalnerioSdkDll.JalnerioSdkLibAdapter.FS_PP_USAGE_STATISTIC PPGetUsageStatistic()
        {
            JalnerioSdkDll.JalnerioSdkLibAdapter.FS_PP_USAGE_STATISTIC pedalUsageStatistic = new JalnerioSdkDll.JalnerioSdkLibAdapter.FS_PP_USAGE_STATISTIC();
            nint usageStatisticPointer = Marshal.AllocHGlobal(Marshal.SizeOf(pedalUsageStatistic));
            if (usageStatisticPointer != IntPtr.Zero)
            {
                Marshal.StructureToPtr(pedalUsageStatistic, usageStatisticPointer, true);
                int nRes = FSPPGetUsageStatistic(m_pCmdPodiumPedals, usageStatisticPointer);
                if (nRes != FS_ERROR.SUCCESS)
                {
                    LogHelper.LogHelper.Instance.LogAsync("JalnerioDevice::ERROR at call to PPGetUsageStatistic()!! ", true);
                }
                else
                {
                    pedalUsageStatistic = (JalnerioSdkLibAdapter.FS_PP_USAGE_STATISTIC)Marshal.PtrToStructure(usageStatisticPointer, typeof(JalnerioSdkLibAdapter.FS_PP_USAGE_STATISTIC));
                }
                Marshal.FreeHGlobal(usageStatisticPointer);
                usageStatisticPointer = IntPtr.Zero;
            }
            return pedalUsageStatistic;
        }

        /// <summary>
        /// Starts end-stop adjustment for throttle, clutch and brake, in that order. It returns -1
        /// if the buffer could not be allocated, otherwise the SDK code. The callback delegate is
        /// handed to native code, so the caller must keep it referenced for the whole calibration
        /// or the garbage collector may collect it.
        /// </summary>
        public int PPCalibrationStart(JalnerioSdkDll.JalnerioSdkLibAdapter.CallbackOnPPCalibrationMessage m_CallbackOnCalibrationMsg)
        {
            int nRes = -1;
            JalnerioSdkLibAdapter.FS_PP_CALIBRATION_PEDAL_DATA pedalData = new();
            nint calibrationPointer = Marshal.AllocHGlobal(Marshal.SizeOf(pedalData));
            if (calibrationPointer != IntPtr.Zero)
            {
                // nNumPedals tells the SDK how many of the three entries are used.
                pedalData.PedalType = new JalnerioSdkLibAdapter.FS_PEDAL_TYPE[3];
                pedalData.nNumPedals = 3;
                pedalData.PedalType[0] = JalnerioSdkLibAdapter.FS_PEDAL_TYPE.FS_PEDAL_TYPE_THROTTLE;
                pedalData.PedalType[1] = JalnerioSdkLibAdapter.FS_PEDAL_TYPE.FS_PEDAL_TYPE_CLUTCH;
                pedalData.PedalType[2] = JalnerioSdkLibAdapter.FS_PEDAL_TYPE.FS_PEDAL_TYPE_BRAKE;
                Marshal.StructureToPtr(pedalData, calibrationPointer, true);
                nRes = FSPPCustomEndStopAdjustmentStart(m_pCmdPodiumPedals, calibrationPointer, m_CallbackOnCalibrationMsg);
                if (nRes != FS_ERROR.SUCCESS)
                {
                    LogHelper.LogHelper.Instance.LogAsync("JalnerioDevice::ERROR at call to FSPPFactoryCalibrationStart()!! ", true);
                }
                Marshal.FreeHGlobal(calibrationPointer);
            }
            return nRes;
        }

        /// <summary>
        /// Same buffer handling as PPCalibrationStart, but for factory calibration of a single
        /// pedal: nNumPedals is 1 and only entry 0 is set.
        /// </summary>
        public int PPFactoryCalibrationStart(JalnerioSdkDll.JalnerioSdkLibAdapter.CallbackOnPPCalibrationMessage m_CallbackOnCalibrationMsg, JalnerioSdkLibAdapter.FS_PEDAL_TYPE nPedal)
        {
            int nRes = -1;
            JalnerioSdkLibAdapter.FS_PP_CALIBRATION_PEDAL_DATA pedalData = new();
            nint calibrationPointer = Marshal.AllocHGlobal(Marshal.SizeOf(pedalData));
            if (calibrationPointer != IntPtr.Zero)
            {
                pedalData.PedalType = new JalnerioSdkLibAdapter.FS_PEDAL_TYPE[3];
                pedalData.nNumPedals = 1;
                pedalData.PedalType[0] = nPedal;
                Marshal.StructureToPtr(pedalData, calibrationPointer, true);
                nRes = FSPPFactoryCalibrationStart(m_pCmdPodiumPedals, calibrationPointer, m_CallbackOnCalibrationMsg);
                if (nRes != FS_ERROR.SUCCESS)
                {
                    LogHelper.LogHelper.Instance.LogAsync("JalnerioDevice::ERROR at call to FSPPFactoryCalibrationStart()!! ", true);
                }
                Marshal.FreeHGlobal(calibrationPointer);
            }
            return nRes;
        }

        /// <summary>
        /// Cancels any running podium calibration; failures are only logged.
        /// </summary>
        public void PPCancelCalibration()
        {
            int nRes = FSPPCancelCalibration(m_pCmdPodiumPedals);
            if (nRes != FS_ERROR.SUCCESS)
            {
                LogHelper.LogHelper.Instance.LogAsync("JalnerioDevice::ERROR at call to PPCancelCalibration()!! ", true);
            }
        }

        public int PPGetLastMessageType()
        {
            // Starts at FS_PP_MSG_UNDEFINED, and the value is returned even after a logged
            // failure.
            int nMsgType = FS_PODIUMPEDALS_MSG_TYPE.FS_PP_MSG_UNDEFINED;
            int nRes = FSPPGetLastMessageType(m_pCmdPodiumPedals, ref nMsgType);
            if (nRes != FS_ERROR.SUCCESS)
            {
                LogHelper.LogHelper.Instance.LogAsync("JalnerioDevice::FSPPGetLastMessageType failed! ", true);
            }
            return nMsgType;
        }

        public string PPGetLastCalibrationMessage()
        {
            byte[] messageBuffer = new byte[32];
            string message = "";

            for (int i = 0; i < 10; i++)
            {
                // Clearing stops bytes left over from a longer previous line from showing after a
                // shorter one.
                Array.Clear(messageBuffer, 0, 32);

                int result = FSPPGetLastCalibrationMessage(m_pCmdPodiumPedals, i, messageBuffer, 32);
                if (result != 0)
                {
                    break;
                }

                int nullPos = Array.IndexOf(messageBuffer, (byte)0);
                string currentMessage = Encoding.ASCII.GetString(messageBuffer, 0, nullPos >= 0 ? nullPos : messageBuffer.Length);

                message = message + currentMessage + "\n";
            }

            return message;
        }

        /// <summary>
        /// Returns the default result when allocation or the SDK call fails; nMsgType is not passed
        /// to the SDK.
        /// </summary>
        public JalnerioSdkDll.JalnerioSdkLibAdapter.FS_PP_CALIBRATION_RESULT PPGetLastCalibrationResult(int nMsgType)
        {
            JalnerioSdkLibAdapter.FS_PP_CALIBRATION_RESULT calibrationResult = new();
            nint calibrationResultPointer = Marshal.AllocHGlobal(Marshal.SizeOf(calibrationResult));
            if (calibrationResultPointer != IntPtr.Zero)
            {
                Marshal.StructureToPtr(calibrationResult, calibrationResultPointer, true);
                int nRes = FSPPGetLastCalibrationResult(m_pCmdPodiumPedals, calibrationResultPointer);
                if (nRes != FS_ERROR.SUCCESS)
                {
                    LogHelper.LogHelper.Instance.LogAsync("JalnerioDevice::PPGetLastCalibrationResult failed! ", true);
                }
                else
                {
                    calibrationResult = (JalnerioSdkLibAdapter.FS_PP_CALIBRATION_RESULT)Marshal.PtrToStructure(calibrationResultPointer, typeof(JalnerioSdkLibAdapter.FS_PP_CALIBRATION_RESULT));
                }
                Marshal.FreeHGlobal(calibrationResultPointer);
                calibrationResultPointer = IntPtr.Zero;
            }
            return calibrationResult;
        }

        /// <summary>
        /// Requests throttle and clutch (two pedals) and pre-sizes PedalData to three entries for
        /// marshalling. On SDK failure nNumPedals is set to 0 so callers can detect it; if an
        /// allocation fails, the prepared result is returned untouched. Each buffer is freed on its
        /// own.
        /// </summary>
        public JalnerioSdkDll.JalnerioSdkLibAdapter.FS_PP_CALIBRATION_RESULT PPGetEndpointData()
        {
            JalnerioSdkLibAdapter.FS_PP_CALIBRATION_PEDAL_DATA pedalData = new();
            pedalData.PedalType = new JalnerioSdkLibAdapter.FS_PEDAL_TYPE[3];
            pedalData.nNumPedals = 2;
            pedalData.PedalType[0] = JalnerioSdkLibAdapter.FS_PEDAL_TYPE.FS_PEDAL_TYPE_THROTTLE;
            pedalData.PedalType[1] = JalnerioSdkLibAdapter.FS_PEDAL_TYPE.FS_PEDAL_TYPE_CLUTCH;

            JalnerioSdkLibAdapter.FS_PP_CALIBRATION_RESULT calibrationResult = new();
            calibrationResult.PedalData = new JalnerioSdkLibAdapter.FS_PP_PEDAL_CALIBRATION_RESULT[3];
            nint pedalDataPointer = Marshal.AllocHGlobal(Marshal.SizeOf(pedalData));
            nint calibrationResultPointer = Marshal.AllocHGlobal(Marshal.SizeOf(calibrationResult));
            if (pedalDataPointer != IntPtr.Zero && calibrationResultPointer != IntPtr.Zero)
            {
                Marshal.StructureToPtr(pedalData, pedalDataPointer, true);
                Marshal.StructureToPtr(calibrationResult, calibrationResultPointer, true);
                int nRes = FSPPGetEndpointData(m_pCmdPodiumPedals, pedalDataPointer, calibrationResultPointer);
                if (nRes != FS_ERROR.SUCCESS)
                {
                    LogHelper.LogHelper.Instance.LogAsync("JalnerioDevice::FSPPGetEndpointData failed! ", true);
                    calibrationResult.nNumPedals = 0;
                }
                else
                {
                    calibrationResult = (JalnerioSdkLibAdapter.FS_PP_CALIBRATION_RESULT)Marshal.PtrToStructure(calibrationResultPointer, typeof(JalnerioSdkLibAdapter.FS_PP_CALIBRATION_RESULT));
                }
            }
            if (pedalDataPointer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(pedalDataPointer);
            }
            if (calibrationResultPointer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(calibrationResultPointer);
            }
            return calibrationResult;
        }

        /// <summary>
        /// Resets the podium pedals to factory defaults; failures are only logged.
        /// </summary>
        public void PPResetToFactoryDefaults()
        {
            int nRetCode = FSPPResetToFactoryDefaults(m_pCmdPodiumPedals);
            if (nRetCode != FS_ERROR.SUCCESS)
            {
                LogHelper.LogHelper.Instance.LogAsync("JalnerioDevice::PPResetToFactoryDefaults failed! ", true);
            }
        }

        /// <summary>
        /// Returns a default-initialized version when allocation or the SDK call fails, which
        /// callers can recognize as all zeros.
        /// </summary>
        public JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION PPGetFirmwareVersion()
        {
            JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION FirmwareVersion = new JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION();
            nint FirmwareVersionPointer = Marshal.AllocHGlobal(Marshal.SizeOf(FirmwareVersion));
            if (FirmwareVersionPointer != IntPtr.Zero)
            {
                Marshal.StructureToPtr(FirmwareVersion, FirmwareVersionPointer, true);
                int nRetCode = FSPPGetFirmwareVersion(m_pCmdPodiumPedals, FirmwareVersionPointer);
                if (nRetCode != FS_ERROR.SUCCESS)
                {
                    LogHelper.LogHelper.Instance.LogAsync("JalnerioDevice::PPGetFirmwareVersion failed! ", true);
                }
                else
                {
                    FirmwareVersion = (JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION)Marshal.PtrToStructure(FirmwareVersionPointer, typeof(JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION));
                }
                Marshal.FreeHGlobal(FirmwareVersionPointer);
                FirmwareVersionPointer = IntPtr.Zero;
            }
            return FirmwareVersion;
        }
        #endregion
    }
}
