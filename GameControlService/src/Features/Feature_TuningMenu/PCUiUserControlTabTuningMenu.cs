/*
 * Holds the state a tuning-menu view binds to: a shared static table of tunable settings, each
 * registered with a label, a display type and a running order number, plus flags for hardware
 * capabilities, expander states, slider tick data and warning texts. Every public property setter
 * (except CommandButtonReset) stores its field and then calls OnPropertyChanged from
 * PCUiModelBase. It does this even when the new value equals the old one, so the view re-reads
 * after any write. The constructor fills the static ItemSettings table. The static Instance field
 * runs that constructor when the class is first used. PCViewModelTuningMenuModelConverter reads
 * and writes container entries by the same keys registered here.
 */
using DalviDex;
using LogHelper;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace GameControlService.Features.Feature_TuningMenu
{
    public class PCUiUserControlTabTuningMenu : PCUiModelBase
    {
        // PCUiModelTabTuningMenu normally contains PCViewModelFeatureBase, a classic MVC object
        // but for it also manages the display of reduced values for sliders and device reset
        // the user and system differences at the device level beyond what we do in PCUiModelTabFeature level are negligible
        // It is therefore reasonable to make it directly a part of the PCModel

        // For DalviDex Version
        private string m_FanalabVersion;


        // << Telemetry warning [2023-08-25]
        private bool m_IconTelemetryWarningVisibility = false;
        private bool m_TelemetryWarningVisibility = false;
        // >> Telemetry warning


        // Basetype for Tuning Menu view size
        private short m_BaseType;

        // Controls DeviceName textblock visibility on GUI
        private bool m_DeviceSupported;

        // Show PDD Base specific settings
        private bool m_IsPDDBase;

        // Show CSDD Base specific settings
        private bool m_IsCSDDBase;

        // Show GT SW specific settings
        private bool m_IsGTSWX;

        // Wheelbase
        private bool m_WheelBaseIsExpanded;

        // Steering Wheel
        private bool m_SteeringWheelIsExpanded;

        // Pedals
        private bool m_PedalIsExpanded;

        // Controls visibility for Standard mode controls
        private bool m_IsInStandardMode;

        /// <summary>
        /// Desklist items for Standard mode
        /// </summary>
        public static PCControlBindingValueContainer ItemSettings = new ("TuningMenu");


        /// <summary>
        /// Available Shock Motor strength based on TMData.SHO value
        /// Some steering wheels (e.g Peloton) does not support dynamic SHO Level Strenght;
        /// </summary>
        private bool m_SHOSettingEnabled;

        /// <summary>
        /// Extra Setttings
        /// </summary>
        private bool m_hasBIL;
        private bool m_hasROT;
        /// <summary>
        /// These two flags have separate backing fields and nothing in this class keeps them
        /// opposite; each changes only through its own setter.
        /// </summary>
        private bool m_HasRotaryApm;
        private bool m_HasNoRotaryApm;

        /// <summary>
        /// Hold Value for SteeringWheelRotation_Max_TickFrequency
        /// </summary>
        private short m_SteeringWheelRotationMax;

        /// <summary>
        /// Hold Value for SteeringWheelRotation_Min_TickFrequency
        /// </summary>
        private short m_SteeringWheelRotationMin;

        /// <summary>
        /// Hold Value for SENTickFeequency
        /// </summary>
        private short m_SENTickFrequency = 10;

        /// <summary>
        /// Has no initializer, so it starts at 0, while the SEN tick frequency starts at 10.
        /// </summary>
        private int m_SliderBRFTickFrequency;

        /// <summary>
        /// placeholder for shock motor bool
        /// true for WRC GT SW is 1 via SHO
        /// false for 70 GT SW is 2 via FGMA & ZERO via VIB 
        /// </summary>
        private bool m_hasMultiPositionSwitch;

        /// <summary>
        /// True for a rim with the old multi-position switch.
        /// </summary>
        private bool m_hasOldMultiPositionSwitch;


        /// <summary>
        /// Hold Bool value if PPC/ADM is available
        /// </summary>
        private bool m_hasAdvancePaddleModule;

        #region sensitivity ticks value definition

        /// <summary>
        /// Autosetup feature is available depending on newest CFE version and hardware connected
        /// </summary>
        private bool m_IsAutoSetupAvailable;

        /// <summary>
        /// True if a Pedalset in any form is directly connected (fe. ClubSport Pedal V3, CSL Pedal V2, HPEV1)
        /// </summary>
        private bool m_IsPedalSupported;


        private bool m_IsBLIAvailable;

        /// <summary>
        /// True if a Steeringwheel of any type is connected.
        /// </summary>
        private bool m_HasSteeringWheel;

        #endregion

        /// <summary>
        /// Command Decouling the default save and this button is for applying settings in runtime without saving it
        /// </summary>
        private ICommand m_ButtonReset;

        // Warning Textblocks
        private string m_TextblockWarning;

        private string m_TextLoadedDeviceWheelSetting;

        /// <summary>
        /// Static field initializers run in the order they appear, so ItemSettings already exists
        /// when this constructor call starts adding entries to it; placing this line above
        /// ItemSettings would leave the table null during that call.
        /// </summary>
        public static PCUiUserControlTabTuningMenu Instance = new();

        /// <summary>
        /// Registers every tuning setting in ItemSettings, keyed by the first argument, with a
        /// display label, a CBVDisplayType and an order number, then seeds the version text.
        /// </summary>
        public PCUiUserControlTabTuningMenu()
        {
            // Local counter, so it restarts at 0 on every constructor call; the pre-increment
            // gives the first entry 1, and the last entry, TPC, gets 27.
            int OrderIndex = 0;


            // Order 1; the converter reads this entry back through DoubleValue, while every other
            // numeric entry is read through IntValue.
            ItemSettings.TryAdd("MaxTorqueOutput", new ControlBindingValue(default(int), typeof(Double), "MaxTorqueOutput", "TuningMenu", "Max Torque Output:", CBVDisplayType.Nm, ++OrderIndex));
            // The bool entry; the converter reads and writes it through BoolValue.
            ItemSettings.TryAdd("InStandardMode", new ControlBindingValue(default(bool), typeof(bool), "InStandardMode", "TuningMenu", "Mode", CBVDisplayType.REGULAR, ++OrderIndex));
            ItemSettings.TryAdd("SETUPIDX", new ControlBindingValue(default(int), typeof(int), "SETUPIDX", "TuningMenu", "Setup Index", CBVDisplayType.SETUPIDX, ++OrderIndex));
            // The converter stores the device SEN value times ten here, e.g. 90 becomes 900, which
            // falls within the 180 to 1080 ticks built by SENStandardSliderTick.
            ItemSettings.TryAdd("SEN", new ControlBindingValue(default(int), typeof(int), "SEN", "TuningMenu", "[SEN] Sensitivity", CBVDisplayType.TM_SEN, ++OrderIndex));
            ItemSettings.TryAdd("FF", new ControlBindingValue(default(int), typeof(int), "FF", "TuningMenu", "[FFB] Force Feedback Strength", CBVDisplayType.TM_FF, ++OrderIndex));
            ItemSettings.TryAdd("FUL", new ControlBindingValue(default(int), typeof(int), "FUL", "TuningMenu", "[FUL] FullForce", CBVDisplayType.TM_FUL, ++OrderIndex));
            ItemSettings.TryAdd("DRI", new ControlBindingValue(default(int), typeof(int), "DRI", "TuningMenu", "[DRI] Drift Mode", CBVDisplayType.TM_DRI, ++OrderIndex));

            ItemSettings.TryAdd("FFS", new ControlBindingValue(default(int), typeof(int), "FFS", "TuningMenu", "[FFS] Force Feedback Scale", CBVDisplayType.TM_FFS, ++OrderIndex));
            // NDP, NFR and NIN share CBVDisplayType.TM_FF with the FF entry instead of using
            // display types of their own.
            ItemSettings.TryAdd("NDP", new ControlBindingValue(default(int), typeof(int), "NDP", "TuningMenu", "[NDP] Natural Damper", CBVDisplayType.TM_FF, ++OrderIndex));
            ItemSettings.TryAdd("NFR", new ControlBindingValue(default(int), typeof(int), "NFR", "TuningMenu", "[NFR] Natural Friction", CBVDisplayType.TM_FF, ++OrderIndex));
            ItemSettings.TryAdd("NIN", new ControlBindingValue(default(int), typeof(int), "NIN", "TuningMenu", "[NIN] Natural Inertia", CBVDisplayType.TM_FF, ++OrderIndex));

            ItemSettings.TryAdd("INT", new ControlBindingValue(default(int), typeof(int), "INT", "TuningMenu", "[INT] FFB Interpolation Filter", CBVDisplayType.TM_INT, ++OrderIndex));
            ItemSettings.TryAdd("FEI", new ControlBindingValue(default(int), typeof(int), "FEI", "TuningMenu", "[FEI] Force Effect Intensity", CBVDisplayType.REGULAR, ++OrderIndex));
            ItemSettings.TryAdd("FOR", new ControlBindingValue(default(int), typeof(int), "FOR", "TuningMenu", "[FOR] Game Force Effect Strength", CBVDisplayType.TM_FOR, ++OrderIndex));
            ItemSettings.TryAdd("SPR", new ControlBindingValue(default(int), typeof(int), "SPR", "TuningMenu", "[SPR] Game Spring Effect Strength", CBVDisplayType.TM_SPR, ++OrderIndex));
            ItemSettings.TryAdd("DPR", new ControlBindingValue(default(int), typeof(int), "DPR", "TuningMenu", "[DPR] Game Damper Effect Strength", CBVDisplayType.TM_DPR, ++OrderIndex));

            // The table key is BLI, which is what the converter looks up; the third argument
            // passed here is ABS.
            ItemSettings.TryAdd("BLI", new ControlBindingValue(default(int), typeof(int), "ABS", "TuningMenu", "[BLI] Brake Level Indicator", CBVDisplayType.TM_BLI, ++OrderIndex));
            // The converter only ever stores 0 or 100 in this entry.
            ItemSettings.TryAdd("SHO", new ControlBindingValue(default(int), typeof(int), "SHO", "TuningMenu", "[SHO] Wheel Vibration Motor", CBVDisplayType.TM_SHO, ++OrderIndex));
            ItemSettings.TryAdd("MPS", new ControlBindingValue(default(int), typeof(int), "MPS", "TuningMenu", "[MPS] Multi-Position Switches", CBVDisplayType.TM_MPS, ++OrderIndex));
            ItemSettings.TryAdd("APM", new ControlBindingValue(default(int), typeof(int), "APM", "TuningMenu", "[ACP] Analogue Clutch Paddles", CBVDisplayType.TM_AP, ++OrderIndex));
            ItemSettings.TryAdd("BRF", new ControlBindingValue(default(int), typeof(int), "BRF", "TuningMenu", "[BRF] Brake Force", CBVDisplayType.TM_BRF, ++OrderIndex));
            ItemSettings.TryAdd("CBP", new ControlBindingValue(default(int), typeof(int), "CBP", "TuningMenu", "[CBP] Clutch Bite Point", CBVDisplayType.REGULAR, ++OrderIndex));
            ItemSettings.TryAdd("BIL", new ControlBindingValue(default(int), typeof(int), "BIL", "TuningMenu", "[BIL] Button Illumination", CBVDisplayType.TM_BIL, ++OrderIndex));
            ItemSettings.TryAdd("ROT", new ControlBindingValue(default(int), typeof(int), "ROT", "TuningMenu", "[ROT] Display Rotation", CBVDisplayType.TM_ROT, ++OrderIndex));
          



            // Numbering carries on without a break after ROT (24), so BPC, CPC and TPC get 25, 26
            // and 27.
            ItemSettings.TryAdd("BPC", new ControlBindingValue(default(int), typeof(int), "BPC", "TuningMenu", "[BPC] Brake Pedal Characteristic", CBVDisplayType.TM_BPC, ++OrderIndex));
            ItemSettings.TryAdd("CPC", new ControlBindingValue(default(int), typeof(int), "CPC", "TuningMenu", "[CPC] Clutch Pedal Characteristic", CBVDisplayType.TM_CPC, ++OrderIndex));
            ItemSettings.TryAdd("TPC", new ControlBindingValue(default(int), typeof(int), "TPC", "TuningMenu", "[TPC] Throttle Pedal Characteristic", CBVDisplayType.TM_TPC, ++OrderIndex));

            // Assigns the backing field directly, so no property-change notification fires while
            // the object is being constructed.
            m_FanalabVersion = LogHelper.APP.APP_VERSION;

            // << Telemetry warning [2023-08-25]
            m_IconTelemetryWarningVisibility = false;
            // << Telemetry warning
        }


        // << Telemetry warning [2023-08-25]
        public string FanalabVersion
        {
            get => m_FanalabVersion;
            set
            {
                m_FanalabVersion = value;
                OnPropertyChanged(nameof(FanalabVersion));
            }
        }

        public bool IconTelemetryWarningVisibility
        {
            get => m_IconTelemetryWarningVisibility;
            set
            {
                m_IconTelemetryWarningVisibility = value;
                OnPropertyChanged(nameof(IconTelemetryWarningVisibility));
            }
        }
        public bool TelemetryWarningVisibility
        {
            get => m_TelemetryWarningVisibility;
            set
            {
                m_TelemetryWarningVisibility = value;
                OnPropertyChanged(nameof(TelemetryWarningVisibility));
            }
        }
        // >> Telemetry warning


        public short BaseType
        {
            get => m_BaseType;
            set
            {
                m_BaseType = value;
                OnPropertyChanged(nameof(BaseType));
            }
        }

        public bool DeviceSupported
        {
            get { return m_DeviceSupported; }
            set
            {
                m_DeviceSupported = value;
                OnPropertyChanged(nameof(DeviceSupported));
            }
        }

        public bool IsPDDBase
        {
            get { return m_IsPDDBase; }
            set
            {
                m_IsPDDBase = value;
                OnPropertyChanged(nameof(IsPDDBase));
            }
        }

        public bool IsCSDDBase
        {
            get { return m_IsCSDDBase; }
            set
            {
                m_IsCSDDBase = value;
                OnPropertyChanged(nameof(IsCSDDBase));
            }
        }

        public bool IsGTSWX
        {
            get { return m_IsGTSWX; }
            set
            {
                m_IsGTSWX = value;
                OnPropertyChanged(nameof(IsGTSWX));
            }
        }

        public bool WheelBaseIsExpanded
        {
            get => m_WheelBaseIsExpanded;
            set
            {
                m_WheelBaseIsExpanded = value;
                OnPropertyChanged(nameof(WheelBaseIsExpanded));
            }
        }

        public bool SteeringWheelIsExpanded
        {
            get => m_SteeringWheelIsExpanded;
            set
            {
                m_SteeringWheelIsExpanded = value;
                OnPropertyChanged(nameof(SteeringWheelIsExpanded));
            }
        }

        public bool PedalIsExpanded
        {
            get => m_PedalIsExpanded;
            set
            {
                m_PedalIsExpanded = value;
                OnPropertyChanged(nameof(PedalIsExpanded));
            }
        }

        /// <summary>
        /// Shown until a caller assigns a real device name.
        /// </summary>
        private string m_DeviceName = "Not Available";
        public string DeviceName
        {
            get => m_DeviceName;
            set
            {
                m_DeviceName = value;
                OnPropertyChanged(nameof(DeviceName));
            }
        }

        public bool IsInStandardMode
        {
            get { return m_IsInStandardMode; }
            set
            {
                m_IsInStandardMode = value;
                OnPropertyChanged(nameof(IsInStandardMode));
            }
        }

        public bool SHOSettingEnabled
        {
            get { return m_SHOSettingEnabled; }
            set
            {
                m_SHOSettingEnabled = value;
                OnPropertyChanged(nameof(SHOSettingEnabled));
            }
        }

        public bool hasBIL
        {
            get { return m_hasBIL; }
            set
            {
                m_hasBIL = value;
                OnPropertyChanged(nameof(hasBIL));
            }
        }

        public bool hasROT
        {
            get { return m_hasROT; }
            set
            {
                m_hasROT = value;
                OnPropertyChanged(nameof(hasROT));
            }
        }

        /// <summary>
        /// The setter also raises a change for HasNoRotaryApm so bindings to it re-read; that
        /// property still returns its own field, which this setter leaves untouched.
        /// </summary>
        public bool HasRotaryApm
        {
            get { return m_HasRotaryApm; }
            set
            {
                m_HasRotaryApm = value;
                OnPropertyChanged(nameof(HasRotaryApm));
                OnPropertyChanged(nameof(HasNoRotaryApm));
            }
        }

        public bool HasNoRotaryApm
        {
            get { return m_HasNoRotaryApm; }
            set
            {
                m_HasNoRotaryApm = value;
                OnPropertyChanged(nameof(HasNoRotaryApm));
            }
        }

        /// <summary>
        /// Starts true, unlike the other flags here, which start false.
        /// </summary>
        private bool m_IsOnHighTorqueMode = true;
        public bool IsOnHighTorqueMode
        {
            get { return m_IsOnHighTorqueMode; }
            set
            {
                m_IsOnHighTorqueMode = value;
                OnPropertyChanged(nameof(IsOnHighTorqueMode));
            }
        }

        public short SteeringWheelRotationMax
        {
            get { return m_SteeringWheelRotationMax; }
            set
            {
                m_SteeringWheelRotationMax = value;
                OnPropertyChanged(nameof(SteeringWheelRotationMax));
            }
        }

        public short SteeringWheelRotationMin
        {
            get { return m_SteeringWheelRotationMin; }
            set
            {
                m_SteeringWheelRotationMin = value;
                OnPropertyChanged(nameof(SteeringWheelRotationMin));
            }
        }


        /// <summary>
        /// Starts at 10, while the other numeric fields start at 0.
        /// </summary>
        public short SENTickFrequency
        {
            get { return m_SENTickFrequency; }
            set
            {
                m_SENTickFrequency = value;
                OnPropertyChanged(nameof(SENTickFrequency));
            }
        }

        public int SliderBRFTickFrequency
        {
            get { return m_SliderBRFTickFrequency; }
            set
            {
                m_SliderBRFTickFrequency = value;
                OnPropertyChanged(nameof(SliderBRFTickFrequency));
            }
        }


        /// <summary>
        /// Builds a new list on every read; nothing is cached between reads.
        /// </summary>
        public List<Double> SENStandardSliderTick
        {
            get
            {
                List<Double> values = new();
                // Steps of 10 from 180 to 1080 inclusive give 91 values: (1080 - 180) / 10 + 1.
                for (int i = 180; i <= 1080; i += 10)
                {
                    values.Add(i);
                }
                // Appended after 1080, so the final step is not 10 and the list ends with 92
                // values.
                values.Add(2530);

                return values;
            }
        }

        public bool hasMultiPositionSwitch
        {
            get { return m_hasMultiPositionSwitch; }
            set
            {
                m_hasMultiPositionSwitch = value;
                OnPropertyChanged(nameof(hasMultiPositionSwitch));
            }
        }

        public bool hasOldMultiPositionSwitch
        {
            get { return m_hasOldMultiPositionSwitch; }
            set
            {
                m_hasOldMultiPositionSwitch = value;
                OnPropertyChanged(nameof(hasOldMultiPositionSwitch));
            }
        }

        public bool hasAdvancePaddleModule
        {
            get { return m_hasAdvancePaddleModule; }
            set
            {
                m_hasAdvancePaddleModule = value;
                OnPropertyChanged(nameof(hasAdvancePaddleModule));
            }
        }

        public bool IsAutoSetupAvailable
        {
            get { return m_IsAutoSetupAvailable; }
            set
            {
                m_IsAutoSetupAvailable = value;
                OnPropertyChanged(nameof(IsAutoSetupAvailable));
            }
        }



        public bool IsPedalSupported
        {
            get { return m_IsPedalSupported; }
            set
            {
                m_IsPedalSupported = value;
                OnPropertyChanged(nameof(IsPedalSupported));
            }
        }

        public bool IsBLIAvailable
        {
            get { return m_IsBLIAvailable; }
            set
            {
                m_IsBLIAvailable = value;
                OnPropertyChanged(nameof(IsBLIAvailable));
            }
        }

        public bool HasSteeringWheel
        {
            get { return m_HasSteeringWheel; }
            set
            {
                m_HasSteeringWheel = value;
                OnPropertyChanged(nameof(HasSteeringWheel));
            }
        }

        /// <summary>
        /// Unlike the other properties, the setter raises no change notification, so assign the
        /// command before the view reads it.
        /// </summary>
        public ICommand CommandButtonReset
        {
            get { return m_ButtonReset; }
            set
            {
                m_ButtonReset = value;
            }
        }

        public string TextblockWarning
        {
            get { return m_TextblockWarning; }
            set
            {
                m_TextblockWarning = value;
                OnPropertyChanged(nameof(TextblockWarning));
            }
        }

        public string TextLoadedDeviceWheelSetting
        {
            get { return m_TextLoadedDeviceWheelSetting; }
            set
            {
                m_TextLoadedDeviceWheelSetting = value;
                OnPropertyChanged(nameof(TextLoadedDeviceWheelSetting));
            }
        }



    }
}
