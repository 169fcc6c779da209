// Stand-in for the vendor device SDK wrapper: the constant groups, structs and callback delegates that
// the callers use (values of the groups that GameControlService also holds are taken from its GameControlDll copy).
// The functions and the simulated device set are in JalnerioSdkLibAdapter.cs.
using System;
using System.Runtime.InteropServices;

namespace JalnerioSdkDll
{
    public static partial class JalnerioSdkLibAdapter
    {
        public const int FS_PP_MAX_PEDALS = 3;
        public const int FS_PP_MAX_CURVE_POINTS = 7;

        public struct FS_ERROR
        {
            public const int SUCCESS = 0;
            public const int INVALID_PARAMETER = -1;
            public const int INTERFACE_NOT_SUPPORTED = -3;
            public const int DEVICE_NOT_CONNECTED = -4;
        }

        public struct FS_DEVICE_TYPE
        {
            public const uint WHEEL = 1;
            public const uint PEDAL = 2;
            public const uint SHIFTER = 3;
            public const uint HANDBRAKE = 4;
        }

        public struct FS_INTERFACETYPE
        {
            public const uint FORCE_FEEDBACK = 1;
            public const uint FULL_FORCE = 2;
            public const uint RUMBLE_WHEEL = 3;
            public const uint RUMBLE_PEDALS = 4;
            public const uint LED_DISPLAY_SEVEN_SEGMENT = 5;
            public const uint LED_REVS_WHEEL_STEERING_WHEEL = 6;
            public const uint LED_FLAG_WHEEL_STEERING_WHEEL = 7;
            public const uint LED_REVS_WHEEL_BASE = 8;
            public const uint LED_BUTTONS = 9;
            public const uint TUNING_MENU = 11;
            public const uint WHEEL = 13;
            public const uint WHEEL_PERIPHERAL = 14;
            public const uint PODIUM_PEDALS = 20;
        }

        public struct FS_WHEEL_TYPE
        {
            public const uint UNINITIALIZED = 0;
            public const uint UNKNOWN = 1;
            public const uint PWC = 2;
            public const uint CSR = 8;
            public const uint CSW = 9;
            public const uint CSWV2 = 10;
            public const uint CSLE = 11;
            public const uint CSLEPS4 = 12;
            public const uint CSWV25 = 13;
            public const uint DD10 = 14;
            public const uint DD20 = 15;
            public const uint DD10_PS4 = 16;
            public const uint DDCSL = 17;
            public const uint GTDDPRO = 18;
            public const uint GENERIC = 19;
            public const uint MAX = 25;
        }

        public struct FS_WHEEL_BASETYPE
        {
            public const uint UNINITIALIZED = 0;
            public const uint CSWV2 = 1;
            public const uint CSWV25 = 2;
            public const uint CSLE_1_0 = 3;
            public const uint CSLE_1_1 = 4;
            public const uint CSLEPS4 = 5;
            public const uint PDD1 = 6;
            public const uint PDD1_PS4 = 7;
            public const uint PDD2 = 8;
            public const uint GTDDPRO = 9;
            public const uint CSLDD = 10;
            public const uint CSDD = 11;
            public const uint CSDDPLUS = 12;
            public const uint PDD25 = 13;
            public const uint PDD25PLUS = 14;
            public const uint MIATA = 15;
            public const uint MIATAPS = 16;
        }

        public struct FS_WHEEL_SWTYPE
        {
            public const uint UNINITIALIZED = 0;
            public const uint UNKNOWN = 1;
            public const uint CSWRBMW = 2;
            public const uint CSWRFORM = 3;
            public const uint CSWRPORSCHE = 4;
            public const uint CSWRUH = 5;
            public const uint CSWRUHX = 6;
            public const uint CSLRP1X = 7;
            public const uint CSLRP1PS4 = 8;
            public const uint CSLRMCL = 9;
            public const uint CSWRFORMV2 = 10;
            public const uint CSLRMCLV1_1 = 11;
            public const uint PHUB = 12;
            public const uint DDRGT = 13;
            public const uint CSLRUH = 14;
            public const uint CSLRWRC = 15;
            public const uint CSSWBMWV2 = 16;
            public const uint CSSWRS = 17;
            public const uint CSUHV2 = 18;
            public const uint CSSWF1ESV2 = 19;
            public const uint PSWBMW = 20;
            public const uint PSWBENT = 21;
            public const uint GTSWX = 22;
            public const uint CSSWPVGT = 23;
            public const uint CSSWFORMV3 = 24;
            public const uint CSLSWGT3 = 25;
            public const uint WHEELHUB = 26;
            public const uint ARCEE = 27;
            public const uint MAX = 28;
        }

        public struct FS_WHEEL_SW_MODULETYPE
        {
            public const uint UNINITIALIZED = 0;
            public const uint PBME = 1;
            public const uint PBMR = 2;
        }

        public struct FS_WHEEL_SW_VARIANT
        {
            public const uint UNDEFINED = 0;
            public const uint CSSWFORMV3_ORIG = 2;
            public const uint CSSWFORMV3_REDBULL = 3;
            public const uint CSSWFORMV3_KOBAYASHI = 4;
        }

        public struct SW_P1X_TYPE
        {
            public const uint ORIGINAL = FS_WHEEL_SWTYPE.CSLRP1X;
            public const uint ALCANTARA = 301;
        }

        public struct SW_P1PS4_TYPE
        {
            public const uint ORIGINAL = FS_WHEEL_SWTYPE.CSLRP1PS4;
            public const uint P1V2 = 401;
            public const uint BMW = 402;
            public const uint P1V2BFE = 403;
        }

        public struct FS_PEDALSTYPE
        {
            public const uint UNINITIALIZED = 0;
            public const uint ANALOG = 2;
            public const uint CSPV3 = 3;
            public const uint CSLEPLC = 4;
            public const uint CSLPLCK = 5;
            public const uint CSLEP = 6;
            public const uint CSLEPV2 = 7;
            public const uint PODIUMPEDALS = 8;
        }

        public enum FS_PEDALS_TYPE : uint
        {
            FS_PEDALSTYPE_PDP = FS_PEDALSTYPE.PODIUMPEDALS,
        }

        public struct FS_SHIFTERSTATE
        {
            public const uint UNAVAILABLE = 0;
            public const uint MODE_HPATTERN = 1;
        }

        public struct FS_WHEEL_SETTING
        {
            public const int COMBINED_PEDALS = 2;
            public const int SHIFTER_PADDLES_TO_SHIFTER_SQ = 3;
            public const int LED_STRIPE_STEERING_WHEEL = 4;
            public const int LED_REVS_WHEEL_BASE = 5;
            public const int PS_TO_PC_MODE_AUTO_SWITCH = 6;
            public const int CSWV2_COMPATIBILITY = 7;
        }

        public struct FS_LED_COLOR
        {
            public const uint OFF = 0x000000;
            public const uint RED = 0xFF0000;
            public const uint GREEN = 0x00FF00;
            public const uint BLUE = 0x0000FF;
            public const uint YELLOW = 0xFFFF00;
            public const uint CYAN = 0x00FFFF;
            public const uint MAGENTA = 0xFF00FF;
            public const uint WHITE = 0xFFFFFF;
        }

        public struct FS_MPS_FUNCTION
        {
            public const uint MODE_ENCODER = 0;
            public const uint MODE_PULSE = 1;
            public const uint MODE_CONSTANT = 2;
            public const uint MODE_AUTO = 3;
        }

        public struct FS_DL_EFFECT_FLAG
        {
            public const uint ALLPARAMS = 0x000003FF;
            public const uint START = 0x10000000;
        }

        public struct FS_FFB_EFFECT_ID
        {
            public const uint SQUARE = 2;
            public const uint SINE = 3;
            public const uint SPRING = 7;
            public const uint DAMPER = 8;
        }

        public struct PEDAL_AXIS_POSITION
        {
            public const int MIN = 0;
            public const int MAX = 1;
        }

        public struct FS_PROTOCOL_TARGET
        {
            public const int FS_PROTOCOL_TARGET_QR = 1;
            public const int FS_PROTOCOL_TARGET_SW = 2;
            public const int FS_PROTOCOL_TARGET_SW_EXT = 3;
        }

        public struct FS_PODIUMPEDALS_MSG_TYPE
        {
            public const int FS_PP_MSG_UNDEFINED = 0;
            public const int FS_PP_MSG_DONE = 2;
        }

        public enum FS_PEDAL_TYPE
        {
            FS_PEDAL_TYPE_THROTTLE = 0,
            FS_PEDAL_TYPE_BRAKE = 1,
            FS_PEDAL_TYPE_CLUTCH = 2,
        }

        /// <summary>Hat switch values, clockwise from north (the code's ENUM_DIRECTION uses the same numbers).</summary>
        public struct DIRECTION
        {
            public const int NORTH = 0;
            public const int NORTH_EAST = 1;
            public const int EAST = 2;
            public const int SOUTH_EAST = 3;
            public const int SOUTH = 4;
            public const int SOUTH_WEST = 5;
            public const int WEST = 6;
            public const int NORTH_WEST = 7;
            public const int NORTH_EAST_EAST = 8;
            public const int SOUTH_EAST_EAST = 9;
            public const int SOUTH_WEST_WEST = 10;
            public const int NORTH_WEST_WEST = 11;
        }

        /// <summary>Joystick zones by radius (joystick coordinates run from -127 to 127 around the centre).</summary>
        public struct CIRCLES
        {
            public const double CENTER = 30;
            public const double CIRCLE1 = 90;
        }

        /// <summary>Inner ring: eight 45-degree segments [upper, lower], clockwise from north; SEGMENT03 (east) wraps 0.</summary>
        public struct SEGMENTS_CIRCLE1
        {
            public static readonly double[] SEGMENT01 = { 112.5, 67.5 };
            public static readonly double[] SEGMENT02 = { 67.5, 22.5 };
            public static readonly double[] SEGMENT03 = { 22.5, 337.5 };
            public static readonly double[] SEGMENT04 = { 337.5, 292.5 };
            public static readonly double[] SEGMENT05 = { 292.5, 247.5 };
            public static readonly double[] SEGMENT06 = { 247.5, 202.5 };
            public static readonly double[] SEGMENT07 = { 202.5, 157.5 };
            public static readonly double[] SEGMENT08 = { 157.5, 112.5 };
        }

        /// <summary>Outer ring: sixteen 22.5-degree segments [upper, lower], clockwise from north; SEGMENT05 (east) wraps 0.</summary>
        public struct SEGMENTS_CIRCLE2
        {
            public static readonly double[] SEGMENT01 = { 101.25, 78.75 };
            public static readonly double[] SEGMENT02 = { 78.75, 56.25 };
            public static readonly double[] SEGMENT03 = { 56.25, 33.75 };
            public static readonly double[] SEGMENT04 = { 33.75, 11.25 };
            public static readonly double[] SEGMENT05 = { 11.25, 348.75 };
            public static readonly double[] SEGMENT06 = { 348.75, 326.25 };
            public static readonly double[] SEGMENT07 = { 326.25, 303.75 };
            public static readonly double[] SEGMENT08 = { 303.75, 281.25 };
            public static readonly double[] SEGMENT09 = { 281.25, 258.75 };
            public static readonly double[] SEGMENT10 = { 258.75, 236.25 };
            public static readonly double[] SEGMENT11 = { 236.25, 213.75 };
            public static readonly double[] SEGMENT12 = { 213.75, 191.25 };
            public static readonly double[] SEGMENT13 = { 191.25, 168.75 };
            public static readonly double[] SEGMENT14 = { 168.75, 146.25 };
            public static readonly double[] SEGMENT15 = { 146.25, 123.75 };
            public static readonly double[] SEGMENT16 = { 123.75, 101.25 };
        }

        public struct FS_FIRMWARE_VERSION
        {
            public ushort Major;
            public ushort Minor;
            public ushort Patch;
            public ushort Revision;
            public uint Status;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct FS_DEVICE_INFO
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
            public char[] Name;
            public ushort ProductId;
            public int Type;
            public FS_FIRMWARE_VERSION FirmwareVersion;
            public DEVICE_INFO_UNION u;
        }

        [StructLayout(LayoutKind.Explicit)]
        public struct DEVICE_INFO_UNION
        {
            [FieldOffset(0)]
            public DEVICE_INFO_UNION_WHEEL Wheel;
            [FieldOffset(0)]
            public DEVICE_INFO_UNION_PEDALS Pedals;
            [FieldOffset(0)]
            public DEVICE_INFO_UNION_SHIFTER Shifter;
        }

        public struct DEVICE_INFO_UNION_PEDALS
        {
            public int UsbPedalsType;
        }

        public struct DEVICE_INFO_UNION_SHIFTER
        {
            public int UsbShifterState;
        }

        public struct DEVICE_INFO_UNION_WHEEL
        {
            public uint WheelType;
            public uint BaseType;
            public uint SteeringWheelType;
            public uint SteeringWheelVariant;
            public uint WheelBasePedalsType;
            public uint WheelBaseShifterState;
            public byte IsWheelBaseHandbrakeConnected;
            public DEVICE_INFO_WHEEL_EXT_INFO WheelExtInfo;
        }

        public struct DEVICE_INFO_WHEEL_EXT_INFO
        {
            public FS_FIRMWARE_VERSION FirmwareVersionWheelBaseMotor;
            public FS_FIRMWARE_VERSION FirmwareVersionWheelBaseWQR;
            public FS_FIRMWARE_VERSION FirmwareVersionWheelSteeringWheel;
            public FS_FIRMWARE_VERSION FirmwareVersionWheelButtonModule;
            public uint SteeringWheelModuleType;
            public ushort WheelBaseTorqueLevel;
            public byte bWheelBaseBoostKitConnected;
            public byte bSwAdvancedPaddleConnected;
            public byte bSwLedRGB;
            public byte bFullForceSupported;
            public ushort WheelConfigExt;
        }

        /// <summary>64 bytes; BPC/CPC/TPC follow ROT as in the code's own WHEEL_TUNING_MENU_DATA.</summary>
        [StructLayout(LayoutKind.Sequential)]
        public class FS_WHEEL_TUNING_MENU_DATA
        {
            public byte UserSetupIndex;
            public byte SEN;
            public byte FF;
            public byte SHO;
            public byte BLI;
            public byte FFS;
            public byte DEA;
            public sbyte DRI;
            public byte FOR;
            public byte SPR;
            public byte DPR;
            public byte NDP;
            public byte NFR;
            public byte BRF;
            public byte BRG;
            public byte FEI;
            public byte MPS;
            public byte ACP;
            public byte INT;
            public byte NIN;
            public byte FUL;
            public byte BIL;
            public byte ROT;
            public byte BPC;
            public byte CPC;
            public byte TPC;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
            public byte[] RES = new byte[38];
        }

        public struct FS_FFB_EFFECT
        {
            public uint dwDuration;
            public uint dwStartDelay;
            public uint dwGain;
            public IntPtr pEnvelope;
            public uint dwDirType;
            public int lDirection0;
            public int lDirection1;
            public uint TypeSpecificParamsSize;
            public IntPtr pTypeSpecificParams;
        }

        public struct FS_FFB_ENVELOPE
        {
            public uint dwAttackLevel;
            public uint dwAttackTime;
            public uint dwFadeLevel;
            public uint dwFadeTime;
        }

        public struct FS_FFB_PERIODIC
        {
            public uint dwMagnitude;
            public int lOffset;
            public uint dwPhase;
            public uint dwPeriod;
        }

        public struct FS_FFB_CONDITIONAL
        {
            public int lOffset;
            public int lPositiveCoefficient;
            public int lNegativeCoefficient;
            public uint dwPositiveSaturation;
            public uint dwNegativeSaturation;
            public int lDeadBand;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct FS_PEDAL_CURVE_POINT
        {
            public float x { get; set; }
            public float y { get; set; }
        }

        /// <summary>
        /// A pedal force curve; a class with properties so the UI's JSON maps onto it. The point
        /// array has the fixed native length: a shorter one (nNumPoints tells how many count) is
        /// padded, as the fixed-size native array would be.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class FS_PEDAL_CUSTOM_CURVE
        {
            public int nNumPoints { get; set; }
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = FS_PP_MAX_CURVE_POINTS)]
            private FS_PEDAL_CURVE_POINT[] _points;
            public FS_PEDAL_CURVE_POINT[] Points
            {
                get => _points;
                set
                {
                    if (value != null && value.Length < FS_PP_MAX_CURVE_POINTS)
                    {
                        Array.Resize(ref value, FS_PP_MAX_CURVE_POINTS);
                    }
                    _points = value;
                }
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct FS_PP_CALIBRATION_PEDAL_DATA
        {
            public int nNumPedals;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = FS_PP_MAX_PEDALS)]
            public FS_PEDAL_TYPE[] PedalType;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct FS_PP_PEDAL_CALIBRATION_RESULT
        {
            public FS_PEDAL_TYPE Pedal;
            public int nMinValue;
            public int nMaxValue;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct FS_PP_CALIBRATION_RESULT
        {
            public int nNumPedals;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = FS_PP_MAX_PEDALS)]
            public FS_PP_PEDAL_CALIBRATION_RESULT[] PedalData;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct FS_PP_USAGE_STATISTIC
        {
            public uint OperatingHours;
            public uint ThrottleCycles;
            public uint BrakeCycles;
            public uint ClutchCycles;
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CallbackTmDataChanged();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CallbackOnPPCalibrationMessage();
    }

    /// <summary>Wheel settings group named by a `using static` line in DalviDex; no member is read.</summary>
    public static class FSWheelSettings
    {
    }
}
