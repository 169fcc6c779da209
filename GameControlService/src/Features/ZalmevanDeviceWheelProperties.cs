/*
 * Holds firmware versions, hardware type codes and capability flags for a wheel base and its
 * attached rim, pedals, shifter and modules. It has no behaviour: all fields are public and are
 * read and written directly.
 */
using System;

namespace GameControlService.Features
{
    public class ZalmevanDeviceWheelProperties
    {
        public GameControlDll.FIRMWARE_VERSION FWVersionBase;
        public GameControlDll.FIRMWARE_VERSION FWVersionMotor;
        public GameControlDll.FIRMWARE_VERSION FWVersionWQR;
        public GameControlDll.FIRMWARE_VERSION FWVersionSteeringWheel;
        public GameControlDll.FIRMWARE_VERSION FWVersionWheelButtonModule;

        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        public string FWVersionBaseString = "";
        /// <summary>
        /// The type fields hold raw numeric codes as the native structures report them.
        /// </summary>
        public Int16 BaseType;
        public Int16 WheelType;
        public Int16 WheelPedalType;
        public Int16 WheelShifterType;
        public Int16 SteeringWheelType;
        public Int16 ButtonLedType;
        /// <summary>
        /// Int32, unlike the other Int16 type codes.
        /// </summary>
        public Int32 WheelModuleType;


        public Int16 WheelRimFirmwareVersion;
        public Int16 WheelRimModuleFirmwareVersion;
        public bool IsWheelRimAdvancedPaddleConnected;
        public bool IsWheelRimButtonModuleEnduranceConnected;
        public bool IsWheelRimButtonModuleRallyConnected;
        public bool IsWheelRimButtonModuleConnected;

        public bool IsTuningMenuSupported;

        public bool IsWheelRumbleSupported;
        public bool IsPedalRumbleThrottleSupported;
        public bool IsPedalRumbleBrakeSupported;

        public bool IsLedFlagSupported;
        public bool IsRevLedSupported;
        public bool IsRevLedBaseSupported;
        public bool IsRevLedRgbCapable;
        public bool IsLedButtonCapable;

        /// <summary>
        /// Explicit false, which is the same as the default for the unset bool fields.
        /// </summary>
        public bool IsBaseRGBCapable = false;

        public bool IsLedDisplaySupported;
        public bool IsItmDisplaySupported;
        public bool IsBaseDDCompV25Enabled;
        public bool IsFullForceSupported;

        public bool IsBentleySteeringWheel = false;

        public bool IsGTSWX = false;

        public bool IsFormV3 = false;
    }
}
