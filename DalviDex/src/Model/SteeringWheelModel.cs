/*
 * Holds a steering wheel's capabilities and live state, and marks when that state changes.
 * SteeringWheelModel pairs SteeringWheelBaseData, which carries limits, rim capability flags and
 * two ACP setting sets, with StateData, which holds the live readings. Each StateData setter
 * compares the new value with the stored one and, only when they differ, calls OnPropertyChanged,
 * which sets the shared flag Settings.IsSteeringPropertyChanged. The base constructor clears that
 * flag whenever a StateData is built. SteeringInputsModel and SteeringButtonsModel are separate
 * carriers: one for analog readings under short JSON names, the other for a button list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace DalviDex.Model
{
    /// <summary>
    /// Every derived instance writes the same flag, Settings.IsSteeringPropertyChanged, reached
    /// through the type rather than through an instance. A change in any StateData therefore marks
    /// that one flag for every reader.
    /// </summary>
    public abstract class BaseSteeringModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Declared to satisfy INotifyPropertyChanged; the helpers below record changes through the
        /// shared flag.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected BaseSteeringModel()
        {
            // This runs before any derived constructor body, so the flag is cleared first. In
            // StateData, the later Buttons assignment sets it again: the flag goes false here,
            // then true when _buttons changes from null to a new list.
            Settings.IsSteeringPropertyChanged = false;
        }

        // Call this method when a property changes
        protected void OnPropertyChanged(string propertyName)
        {
            // Only the flag is written, and propertyName does not reach it, so a reader learns
            // that something in the steering state changed but not what. Setting true repeatedly
            // has no further effect.
            Settings.IsSteeringPropertyChanged = true;
        }

        // Call this method when a child property changes
        protected virtual void OnChildPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Uses the same flag as a direct property change, so a change inside a nested object
            // counts as a change of the parent; the sender and event arguments are not read.
            Settings.IsSteeringPropertyChanged = true;
        }
    }

    /// <summary>
    /// Both parts are created in the constructor, so a new instance never has a null stateData or
    /// steeringWheelBaseData. Because building one also builds a StateData, it leaves the shared
    /// change flag set to true.
    /// </summary>
    public class SteeringWheelModel
    {
        public SteeringWheelModel()
        {
            stateData = new StateData();
            steeringWheelBaseData = new SteeringWheelBaseData();
        }
        /// <summary>
        /// A plain class with no change marking, so edits to the capabilities and limits here never
        /// touch the shared flag.
        /// </summary>
        public SteeringWheelBaseData steeringWheelBaseData { get; set; }

        /// <summary>
        /// Assigning this property is a plain set; the flag moves only through StateData's own
        /// constructor and setters.
        /// </summary>
        public StateData stateData { get; set; }
    }
    public class SteeringButtonsModel
    {
        /// <summary>
        /// Starts as an empty list, so callers can add without a null check. That holds until the
        /// list is replaced with null, for example by JSON that holds null for it.
        /// </summary>
        public List<ButtonModel> Buttons { get; set; } = new List<ButtonModel>();

    }
    /// <summary>
    /// Eight analog readings, four per side. StateData excludes its own copies of these values from
    /// JSON, so among these models these short names are the only JSON form of the readings. Any
    /// name missing from the payload leaves its value at 0.
    /// </summary>
    public class SteeringInputsModel
    {
        /// <summary>
        /// Keys end in R or L to mark the side. Editing a key string changes the wire name and
        /// breaks any peer that still uses the old one, whereas renaming the C# property keeps the
        /// key.
        /// </summary>
        [JsonPropertyName("btR")]
        public double BrakeThrottleRight { get; set; }
        [JsonPropertyName("cbpR")]
        public double ClutchBytePointRight { get; set; }
        [JsonPropertyName("hbR")]
        public double HandbrakeRight { get; set; }
        [JsonPropertyName("apR")]
        public double AnalogPaddleRight { get; set; }
        [JsonPropertyName("btL")]
        public double BrakeThrottleLeft { get; set; }
        [JsonPropertyName("cbpL")]
        public double ClutchBytePointLeft { get; set; }
        [JsonPropertyName("hbL")]
        public double HandbrakeLeft { get; set; }
        [JsonPropertyName("apL")]
        public double AnalogPaddleLeft { get; set; }
    }
    /// <summary>
    /// Holds limits, rim capability flags and visibility switches for one base and rim. The Max and
    /// tick values have initializers, and System.Text.Json starts from the parameterless
    /// constructor, so they keep these defaults when JSON omits them. All other numbers start at 0
    /// and all flags at false.
    /// </summary>
    public class SteeringWheelBaseData
    {
        /// <summary>
        /// 255 equals byte.MaxValue and 65535 equals ushort.MaxValue; the handbrake and the two
        /// axes use the first, and throttle, brake and the left analog paddle use the second.
        /// </summary>
        public int HandBrakeMax { get; set; } = 255;
        public int ThrottleMax { get; set; } = 65535;
        public int BrakeMax { get; set; } = 65535;
        public int AxisXMax { get; set; } = 255;
        public int AxisYMax { get; set; } = 255;
        public int AnalogPaddleLeftMax { get; set; } = 65535;
        /// <summary>
        /// While SHOMin stays at its default of 0, the range runs from 0 to 100, and a step of 10
        /// gives 11 positions: 0, 10, 20 and so on up to 100.
        /// </summary>
        public int SHOMax { get; set; } = 100;
        public int SHOTickFrequency { get; set; } = 10;
        /// <summary>
        /// CBP follows the same scheme: with CBPMin at 0, the range 0 to 100 in steps of 1 gives
        /// 101 positions.
        /// </summary>
        public int CBPMax { get; set; } = 100;
        public int CBPTickFrequency { get; set; } = 1;

        public SteeringWheelBaseData()
        {
            // Both ACP sets are created here so they start non-null, and as separate instances, so
            // changing one never changes the other.
            StandardACP = new StandardACP();
            AdvancedACP = new AdvancedACP();
        }
        /// <summary>
        /// An independent copy of the flag on PedalsModel; nothing here keeps the two in step.
        /// </summary>
        public bool IsCombinedPedalsEnabled { get; set; }
        public bool IsSimplifiedMode { get; set; }
        /// <summary>
        /// These four also exist on StateData; the copies are independent, and only StateData's
        /// versions mark the change flag when set.
        /// </summary>
        public string SteeringWheelTypeId { get; set; }
        public string SteeringWheelHWVariant { get; set; }
        public uint SteeringWheelModuleType { get; set; }
        public uint SteeringWheelType { get; set; }
        public string DeviceFamilySteeringWheel { get; set; }
        public bool IsWheelRimXboxCompatible { get; set; }
        public bool HasWheelRimAdvancePaddleModule { get; set; }
        public bool IsWheelRimConnected { get; set; }
        public bool IsConnected { get; set; }
        public bool HasWheelRimAnalogJoystick { get; set; }
        /// <summary>
        /// HasWheelRim3Rotaries and HasWheelRim4Rotaries are separate flags, and nothing here stops
        /// both from being true.
        /// </summary>
        public bool HasWheelRim3Rotaries { get; set; }
        public bool HasWheelRim4Rotaries { get; set; }
        public bool HasWheelRimEncoderOnlyRotaries { get; set; }
        public bool IsWheelRimButtonModuleConnected { get; set; }
        /// <summary>
        /// These minimums have no initializers, so they are 0 until assigned; they pair with SHOMax
        /// and CBPMax above.
        /// </summary>
        public int SHOMin { get; set; }
        public int CBPMin { get; set; }
        public bool IsRotaryPositionBarVisible { get; set; }
        public bool IsRotary3PositionBarVisible { get; set; }
        public bool IsRotary4PositionBarVisible { get; set; }
        /// <summary>
        /// Three independent flags, indexed 0 to 2; no rule here limits how many are true at once.
        /// </summary>
        public bool MPSVisibility0 { get; set; }
        public bool MPSVisibility1 { get; set; }
        public bool MPSVisibility2 { get; set; }
        public bool HasWheelRimVideo { get; set; }
        public bool HasWheelRimRevStripe { get; set; }
        public bool IsSteeringWheelRevStripeEnabled { get; set; }
        /// <summary>
        /// An independent copy of the same flag on PedalsModel.
        /// </summary>
        public bool HasWbTestCommands { get; set; }
        public bool IsTestSevenSegmentDisplayVisible { get; set; }
        public bool IsTestOledDisplayVisible { get; set; }
        public bool IsTestRimRevLedVisible { get; set; }
        public bool IsTestRimButtonLedVisible { get; set; }
        public bool IsTestRimRumbleEnabled { get; set; }
        public bool IsTestRimRumbleVisible { get; set; }
        public bool HasWheelRimButtonLed { get; set; }
        public bool HasMetalQuickReleaseAdapter { get; set; }
        public bool HasPlasticQuickReleaseAdapter { get; set; }
        /// <summary>
        /// Non-null after construction, but JSON holding null for either one replaces the instance
        /// with null.
        /// </summary>
        public StandardACP StandardACP { get; set; }
        public AdvancedACP AdvancedACP { get; set; }
    }

    /// <summary>
    /// Live steering state with change marking. Every setter follows one pattern: compare, store,
    /// then call OnPropertyChanged, so writing the current value again changes nothing and leaves
    /// the flag alone. Only suv, sdv, elv, erv, ebrr, ebrl and swt take part in JSON; the rest
    /// carry JsonIgnore. Deserializing constructs a new instance, which by itself leaves the flag
    /// true.
    /// </summary>
    public class StateData: BaseSteeringModel
    {
        /// <summary>
        /// Writing a backing field like this one directly skips the flag, so changes meant to be
        /// noticed must go through the property.
        /// </summary>
        private bool _shifterUpVisibility;
        [JsonPropertyName("suv")]
        public bool ShifterUpVisibility
        {
            get => _shifterUpVisibility;
            set
            {
                // The guard stops repeated writes of an unchanged value from marking a change;
                // bool comparison is by value.
                if (_shifterUpVisibility != value)
                {
                    _shifterUpVisibility = value;
                    // The call comes after the store, so anything that reads the flag finds the
                    // new value already in place.
                    OnPropertyChanged(nameof(_shifterUpVisibility));
                }
            }
        }

        private bool _shifterDownVisibility;
        [JsonPropertyName("sdv")]
        public bool ShifterDownVisibility
        {
            get => _shifterDownVisibility;
            set
            {
                if (_shifterDownVisibility != value)
                {
                    _shifterDownVisibility = value;
                    OnPropertyChanged(nameof(_shifterDownVisibility));
                }
            }
        }

        private bool _encoderLeftVisibility;
        [JsonPropertyName("elv")]
        public bool EncoderLeftVisibility
        {
            get => _encoderLeftVisibility;
            set
            {
                if (_encoderLeftVisibility != value)
                {
                    _encoderLeftVisibility = value;
                    OnPropertyChanged(nameof(_encoderLeftVisibility));
                }
            }
        }

        private bool _encoderRightVisibility;
        [JsonPropertyName("erv")]
        public bool EncoderRightVisibility
        {
            get => _encoderRightVisibility;
            set
            {
                if (_encoderRightVisibility != value)
                {
                    _encoderRightVisibility = value;
                    OnPropertyChanged(nameof(_encoderRightVisibility));
                }
            }
        }

        private bool _encoderBtnRightRotationRight;
        /// <summary>
        /// JSON keys here are short codes. Renaming the C# property keeps the key, but editing the
        /// string breaks payloads that use the old key.
        /// </summary>
        [JsonPropertyName("ebrr")]
        public bool EncoderBtnRightRotationRight
        {
            get => _encoderBtnRightRotationRight;
            set
            {
                if (_encoderBtnRightRotationRight != value)
                {
                    _encoderBtnRightRotationRight = value;
                    OnPropertyChanged(nameof(_encoderBtnRightRotationRight));
                }
            }
        }

        private bool _encoderBtnRightRotationLeft;
        [JsonPropertyName("ebrl")]
        public bool EncoderBtnRightRotationLeft
        {
            get => _encoderBtnRightRotationLeft;
            set
            {
                if (_encoderBtnRightRotationLeft != value)
                {
                    _encoderBtnRightRotationLeft = value;
                    OnPropertyChanged(nameof(_encoderBtnRightRotationLeft));
                }
            }
        }

        private bool _isWheelRimConnected;
        /// <summary>
        /// Excluded from JSON, yet it still marks the flag when its value changes.
        /// SteeringWheelBaseData has its own, independent IsWheelRimConnected.
        /// </summary>
        [JsonIgnore]
        public bool IsWheelRimConnected
        {
            get => _isWheelRimConnected;
            set
            {
                if (_isWheelRimConnected != value)
                {
                    _isWheelRimConnected = value;
                    OnPropertyChanged(nameof(_isWheelRimConnected));
                }
            }
        }

        public StateData()
        {
            // This runs after the base constructor has cleared the flag. MpsAutoEnc and
            // JoyStickModel are auto-properties and leave the flag alone, but Buttons goes through
            // its setter: _buttons is null, the new list differs, so the flag ends true.
            MpsAutoEnc = new MpsAutoEnc();
            JoyStickModel = new JoyStickModel();
            Buttons = new List<ButtonModel>();
        }

        private uint _steeringWheelType;
        /// <summary>
        /// Unsigned, so a JSON value below 0 or above uint.MaxValue fails to deserialize; an equal
        /// value leaves the flag unchanged.
        /// </summary>
        [JsonPropertyName("swt")]
        public uint SteeringWheelType
        {
            get => _steeringWheelType;
            set
            {
                if (_steeringWheelType != value)
                {
                    _steeringWheelType = value;
                    OnPropertyChanged(nameof(_steeringWheelType));
                }
            }
        }

        private string _steeringWheelTypeId;
        [JsonIgnore]
        public string SteeringWheelTypeId
        {
            get => _steeringWheelTypeId;
            set
            {
                // String != compares contents, so assigning an equal but separate string does not
                // mark a change, while going from null to any text does.
                if (_steeringWheelTypeId != value)
                {
                    _steeringWheelTypeId = value;
                    OnPropertyChanged(nameof(_steeringWheelTypeId));
                }
            }
        }

        private string _steeringWheelHWVariant;
        [JsonIgnore]
        public string SteeringWheelHWVariant
        {
            get => _steeringWheelHWVariant;
            set
            {
                if (_steeringWheelHWVariant != value)
                {
                    _steeringWheelHWVariant = value;
                    OnPropertyChanged(nameof(_steeringWheelHWVariant));
                }
            }
        }

        private string _deviceFamilySteeringWheel;
        [JsonIgnore]
        public string DeviceFamilySteeringWheel
        {
            get => _deviceFamilySteeringWheel;
            set
            {
                if (_deviceFamilySteeringWheel != value)
                {
                    _deviceFamilySteeringWheel = value;
                    OnPropertyChanged(nameof(_deviceFamilySteeringWheel));
                }
            }
        }

        /// <summary>
        /// SteeringInputsModel has no counterpart for ThrottleRight or ThrottleLeft; its per-side
        /// readings are BrakeThrottle, ClutchBytePoint, Handbrake and AnalogPaddle.
        /// </summary>
        private double _throttleRight;
        [JsonIgnore]
        public double ThrottleRight
        {
            get => _throttleRight;
            set
            {
                // Doubles are compared with !=, so a difference of any size, even the smallest
                // rounding difference, marks the flag; NaN never equals itself, so assigning NaN
                // marks a change on every write.
                if (_throttleRight != value)
                {
                    _throttleRight = value;
                    OnPropertyChanged(nameof(_throttleRight));
                }
            }
        }

        private double _brakeThrottleRight;
        [JsonIgnore]
        public double BrakeThrottleRight
        {
            get => _brakeThrottleRight;
            set
            {
                if (_brakeThrottleRight != value)
                {
                    _brakeThrottleRight = value;
                    OnPropertyChanged(nameof(_brakeThrottleRight));
                }
            }
        }

        private double _clutchBytePointRight;
        [JsonIgnore]
        public double ClutchBytePointRight
        {
            get => _clutchBytePointRight;
            set
            {
                if (_clutchBytePointRight != value)
                {
                    _clutchBytePointRight = value;
                    OnPropertyChanged(nameof(_clutchBytePointRight));
                }
            }
        }

        private double _handbrakeRight;
        [JsonIgnore]
        public double HandbrakeRight
        {
            get => _handbrakeRight;
            set
            {
                if (_handbrakeRight != value)
                {
                    _handbrakeRight = value;
                    OnPropertyChanged(nameof(_handbrakeRight));
                }
            }
        }

        private double _analogPaddleRight;
        [JsonIgnore]
        public double AnalogPaddleRight
        {
            get => _analogPaddleRight;
            set
            {
                if (_analogPaddleRight != value)
                {
                    _analogPaddleRight = value;
                    OnPropertyChanged(nameof(_analogPaddleRight));
                }
            }
        }

        private double _throttleLeft;
        [JsonIgnore]
        public double ThrottleLeft
        {
            get => _throttleLeft;
            set
            {
                if (_throttleLeft != value)
                {
                    _throttleLeft = value;
                    OnPropertyChanged(nameof(_throttleLeft));
                }
            }
        }

        private double _brakeThrottleLeft;
        [JsonIgnore]
        public double BrakeThrottleLeft
        {
            get => _brakeThrottleLeft;
            set
            {
                if (_brakeThrottleLeft != value)
                {
                    _brakeThrottleLeft = value;
                    OnPropertyChanged(nameof(_brakeThrottleLeft));
                }
            }
        }

        private double _clutchBytePointLeft;
        [JsonIgnore]
        public double ClutchBytePointLeft
        {
            get => _clutchBytePointLeft;
            set
            {
                if (_clutchBytePointLeft != value)
                {
                    _clutchBytePointLeft = value;
                    OnPropertyChanged(nameof(_clutchBytePointLeft));
                }
            }
        }

        private double _handbrakeLeft;
        [JsonIgnore]
        public double HandbrakeLeft
        {
            get => _handbrakeLeft;
            set
            {
                if (_handbrakeLeft != value)
                {
                    _handbrakeLeft = value;
                    OnPropertyChanged(nameof(_handbrakeLeft));
                }
            }
        }

        private double _analogPaddleLeft;
        [JsonIgnore]
        public double AnalogPaddleLeft
        {
            get => _analogPaddleLeft;
            set
            {
                if (_analogPaddleLeft != value)
                {
                    _analogPaddleLeft = value;
                    OnPropertyChanged(nameof(_analogPaddleLeft));
                }
            }
        }

        /// <summary>
        /// Plain auto-properties, so replacing either object does not mark a change.
        /// </summary>
        [JsonIgnore]
        public MpsAutoEnc MpsAutoEnc { get; set; }
        [JsonIgnore]
        public JoyStickModel JoyStickModel { get; set; }

        private List<ButtonModel> _buttons;
        [JsonIgnore]
        public List<ButtonModel> Buttons
        {
            get => _buttons;
            set
            {
                // Compared by reference: assigning a new list with the same buttons marks a
                // change, while adding to or removing from the current list goes through no setter
                // and marks nothing.
                if (_buttons != value)
                {
                    _buttons = value;
                    OnPropertyChanged(nameof(_buttons));
                }
            }
        }
    }

    /// <summary>
    /// Plain settings with no change marking, so editing them never sets the shared flag. Its
    /// integer codes match CBP, BIL, ROT, MPS, SHO and ACP in SteeringWheelInputModel.
    /// </summary>
    public class StandardACP
    {
        public int UserIndex { get; set; }
        public int MPS { get; set; }
        public int ACP { get; set; }
        public int CBP { get; set; }
        public int SHO { get; set; }
        public int BIL { get; set; }
        public int ROT { get; set; }

        public bool HasWheelRimMultiPositionSwitch { get; set; }

        /// <summary>
        /// Visible and Enabled are separate flags, so a control can be shown yet disabled; nothing
        /// here makes Enabled depend on Visible.
        /// </summary>
        public bool IsMPSVisible { get; set; }
        public bool IsMPSEnabled { get; set; }
        public bool IsSHOVisible { get; set; }
        public bool IsSHOEnabled { get; set; }

        public bool IsSHOSliderVisible { get; set; }
        public bool IsSHOSliderEnabled { get; set; }

        public bool IsSHOToggleVisible { get; set; }
        public bool IsSHOToggleEnabled { get; set; }

        /// <summary>
        /// Independent of the SHO number; nothing here derives one from the other.
        /// </summary>
        public bool SHOChecked { get; set; }
        public bool IsCBPVisible { get; set; }
        public bool IsACPSteeringWheelVisible { get; set; }
        public bool IsACPSteeringWheelEnabled { get; set; }
    }

    /// <summary>
    /// Same members as StandardACP but a distinct type, so an instance of one cannot be assigned to
    /// the other, and copying values between them must go member by member.
    /// </summary>
    public class AdvancedACP
    {
        public int UserIndex { get; set; }
        public int MPS { get; set; }
        public int ACP { get; set; }
        public int CBP { get; set; }
        public int SHO { get; set; }
        public int BIL { get; set; }
        public int ROT { get; set; }

        public bool HasWheelRimMultiPositionSwitch { get; set; }

        public bool IsMPSVisible { get; set; }
        public bool IsMPSEnabled { get; set; }
        public bool IsSHOVisible { get; set; }
        public bool IsSHOEnabled { get; set; }

        public bool IsSHOSliderVisible { get; set; }
        public bool IsSHOSliderEnabled { get; set; }

        public bool IsSHOToggleVisible { get; set; }
        public bool IsSHOToggleEnabled { get; set; }

        public bool SHOChecked { get; set; }
        public bool IsCBPVisible { get; set; }
        public bool IsACPSteeringWheelVisible { get; set; }
        public bool IsACPSteeringWheelEnabled { get; set; }
    }
}
