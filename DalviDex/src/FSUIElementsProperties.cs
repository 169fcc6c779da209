/*
 * Which wheel-base and rim controls the UI shows and enables, worked out from the attached wheel
 * base and rim (their capabilities as the device SDK object reports them). SetPropertiesWheelBase
 * recomputes every flag; it runs whenever the wheel settings are read.
 */
using static JalnerioSdkDll.JalnerioSdkLibAdapter;

namespace DalviDex
{
    public class FSUIElementsProperties
    {
        private readonly FSDeviceSdk m_Sdk;

        public bool IsACPSteeringWheelEnabled { get; private set; }
        public bool IsACPSteeringWheelVisible { get; private set; }
        public bool IsBLIEnabledWB { get; private set; }
        public bool IsBLIVisibleWB { get; private set; }
        public bool IsBRFEnabledWB { get; private set; }
        public bool IsBRFVisibleWB { get; private set; }
        public bool IsBRGEnabledWB { get; private set; }
        public bool IsBRGVisibleWB { get; private set; }
        public bool IsCBPVisible { get; private set; }
        public bool IsCalMotorSensorVisible { get; private set; }
        public bool IsDPREnabled { get; private set; }
        public bool IsDPRVisible { get; private set; }
        public bool IsDRIEnabled { get; private set; }
        public bool IsDRIVisible { get; private set; }
        public bool IsFEIEnabled { get; private set; }
        public bool IsFEIVisible { get; private set; }
        public bool IsFFBEnabled { get; private set; }
        public bool IsFFSEnabled { get; private set; }
        public bool IsFFSVisible { get; private set; }
        public bool IsFOREnabled { get; private set; }
        public bool IsFORVisible { get; private set; }
        public bool IsFULEnabled { get; private set; }
        public bool IsFULVisible { get; private set; }
        public bool IsINTEnabled { get; private set; }
        public bool IsINTVisible { get; private set; }
        public bool IsMPSEnabled { get; private set; }
        public bool IsMPSVisible { get; private set; }
        public bool IsMaxTorqueVisible { get; private set; }
        public bool IsNDPEnabled { get; private set; }
        public bool IsNDPVisible { get; private set; }
        public bool IsNFREnabled { get; private set; }
        public bool IsNFRVisible { get; private set; }
        public bool IsNINEnabled { get; private set; }
        public bool IsNINVisible { get; private set; }
        public bool IsRotary3PositionBarVisible { get; private set; }
        public bool IsRotary4PositionBarVisible { get; private set; }
        public bool IsRotaryPositionBarVisible { get; private set; }
        public bool IsSENEnabled { get; private set; }
        public bool IsSHOEnabled { get; private set; }
        public bool IsSHOSliderEnabled { get; private set; }
        public bool IsSHOSliderVisible { get; private set; }
        public bool IsSHOToggleEnabled { get; private set; }
        public bool IsSHOToggleVisible { get; private set; }
        public bool IsSHOVisible { get; private set; }
        public bool IsSPREnabled { get; private set; }
        public bool IsSPRVisible { get; private set; }
        public bool IsTestBaseRevLedVisible { get; private set; }
        public bool IsTestOledDisplayVisible { get; private set; }
        public bool IsTestRimButtonLedVisible { get; private set; }
        public bool IsTestRimRevLedVisible { get; private set; }
        public bool IsTestRimRumbleEnabled { get; private set; }
        public bool IsTestRimRumbleVisible { get; private set; }
        public bool IsTestSevenSegmentDisplayVisible { get; private set; }
        public bool MPSVisibility0 { get; private set; }
        public bool MPSVisibility1 { get; private set; }
        public bool MPSVisibility2 { get; private set; }
        /// <summary>Position of the joystick picture: 1 with an analog joystick on the rim, else 0.</summary>
        public int JoystickGUIPosition { get; private set; }

        public FSUIElementsProperties(FSDeviceSdk sdk)
        {
            m_Sdk = sdk;
        }

        public void SetPropertiesWheelBase(uint wheelType, uint baseType)
        {
            FSDeviceSdk sdk = m_Sdk;
            if (sdk == null)
            {
                return;
            }
            bool tm = sdk.HasWheelBaseTuningMenu;
            bool advanced = tm && sdk.HasWheelBaseAdvancedTM;
            bool dd = FSUtilIsWheelBaseDirectDrive(wheelType, baseType);
            bool rim = sdk.IsWheelRimConnected;

            IsSENEnabled = tm;
            IsFFBEnabled = tm;
            IsFFSVisible = IsFFSEnabled = tm;
            IsNDPVisible = IsNDPEnabled = tm;
            IsDRIVisible = IsDRIEnabled = tm;
            IsFULVisible = IsFULEnabled = tm && sdk.HasWheelBaseFullForce;
            IsSPRVisible = IsSPREnabled = advanced;
            IsDPRVisible = IsDPREnabled = advanced;
            IsFORVisible = IsFOREnabled = advanced;
            IsFEIVisible = IsFEIEnabled = advanced;
            IsNFRVisible = IsNFREnabled = advanced;
            IsNINVisible = IsNINEnabled = advanced && dd;
            IsINTVisible = IsINTEnabled = advanced;
            IsMaxTorqueVisible = dd;
            IsCalMotorSensorVisible = dd;

            IsSHOVisible = IsSHOEnabled = tm && rim && sdk.HasWheelRimRumbleMotors;
            IsSHOSliderVisible = IsSHOSliderEnabled = IsSHOVisible && dd;
            IsSHOToggleVisible = IsSHOToggleEnabled = IsSHOVisible && !dd;
            IsACPSteeringWheelVisible = IsACPSteeringWheelEnabled = rim && (sdk.HasWheelRimBuiltInAnalogPaddle || sdk.HasWheelRimClutchPaddles);
            IsCBPVisible = IsACPSteeringWheelVisible;
            IsMPSVisible = IsMPSEnabled = rim && sdk.HasWheelRimMultiPositionSwitch;
            MPSVisibility0 = IsMPSVisible;
            MPSVisibility1 = IsMPSVisible && !sdk.IsWheelRimMPSEncMissing;
            MPSVisibility2 = IsMPSVisible && sdk.HasTuningMenuApmOrMps;

            IsBRFVisibleWB = IsBRFEnabledWB = tm && sdk.HasTuningMenuBrf;
            IsBRGVisibleWB = IsBRGEnabledWB = tm && sdk.HasTuningMenuBrf;
            IsBLIVisibleWB = IsBLIEnabledWB = tm && sdk.HasWbPedalBrakeRumbleMotors;

            IsRotaryPositionBarVisible = rim && sdk.HasWheelRimRotaryEncoder;
            IsRotary3PositionBarVisible = IsRotaryPositionBarVisible && sdk.HasWheelRim3Rotaries;
            IsRotary4PositionBarVisible = IsRotaryPositionBarVisible && sdk.HasWheelRim4Rotaries;

            IsTestBaseRevLedVisible = sdk.HasWheelBaseRevLeds;
            IsTestRimRevLedVisible = rim && sdk.HasWheelRimRevLeds;
            IsTestRimButtonLedVisible = rim && sdk.HasWheelRimButtonLed;
            IsTestSevenSegmentDisplayVisible = rim && sdk.HasWheelRimLedDisplay;
            IsTestOledDisplayVisible = rim && sdk.HasWheelRimOLED;
            IsTestRimRumbleVisible = IsTestRimRumbleEnabled = rim && sdk.HasWheelRimRumbleMotors;
            JoystickGUIPosition = rim && sdk.HasWheelRimAnalogJoystick ? 1 : 0;
        }
    }
}
