/*
 * Plain record of a wheel setup's firmware versions, hardware type codes and capability flags, all
 * held in public fields. Only FWVersionBaseString and the two rim firmware numbers have explicit
 * initial values. Every other field starts at zero or false, so a flag that is never set reads as
 * unsupported.
 */
using System;

using GameControlDll;

namespace GameControlService.Features
{
    public class ZalmevanDeviceWheelProperties
    {


        /// <summary>
        /// Starts empty rather than null, so it can be concatenated or compared without a null
        /// check.
        /// </summary>
        public string FWVersionBaseString = "";
        public FIRMWARE_VERSION FWVersionBase;
        public FIRMWARE_VERSION FWVersionMotor;
        public FIRMWARE_VERSION FWVersionWQR;
        public FIRMWARE_VERSION FWVersionSteeringWheel;
        public FIRMWARE_VERSION FWVersionWheelButtonModule;

        public Int16 BaseType;
        public Int16 WheelType;
        public Int16 WheelPedalType;
        public Int16 WheelShifterType;
        public Int16 SteeringWheelType;
        public Int16 ButtonLedType;
        public int WheelModuleType;
        public Int16 WheelRimFirmwareVersion = 0;
        public Int16 WheelRimModuleFirmwareVersion = 0;


        public bool IsWheelRimAdvancedPaddleConnected;
        public bool IsWheelRimButtonModuleEnduranceConnected;
        public bool IsWheelRimButtonModuleRallyConnected;
        public bool IsWheelRimButtonModuleConnected;
        public bool IsTuningMenuSupported;
        public bool IsWheelRumbleSupported;
        /// <summary>
        /// The same two pedal rumble flags appear in ZalmevanDevicePedalProperties, and ZalmevanDevice can
        /// derive both from a pedal type code.
        /// </summary>
        public bool IsPedalRumbleThrottleSupported;
        public bool IsPedalRumbleBrakeSupported;
        public bool IsLedFlagSupported;
        public bool IsRevLedSupported;
        public bool IsRevLedBaseSupported;
        public bool IsRevLedRgbCapable;
        public bool IsLedButtonCapable;
        public bool IsBaseRGBCapable;

        public bool IsLedDisplaySupported;
        public bool IsItmDisplaySupported;
        public bool IsBaseDDCompV25Enabled;


        public bool IsFullForceSupported;
        public bool IsBentleySteeringWheel;
        public bool IsGTSWX;
        public bool IsFormV3;

    }
}
