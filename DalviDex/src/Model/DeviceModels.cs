/*
 * The device-layer models that no file of the project held: the device snapshot sent to the UI
 * (TorroroDeviceModel and its parts), tuning, torque, driver, force-feedback test, mouse emulation,
 * handbrake and firmware-action models. Members are the ones the callers use.
 */
using System.Collections.Generic;

namespace DalviDex.Model
{
    /// <summary>
    /// Snapshot of the attached devices. Every part starts filled with defaults, because the
    /// callers write into the parts without creating them.
    /// </summary>
    public class TorroroDeviceModel
    {
        /// <summary>
        /// Starts as null. The ForDevice method of the same object sets it on each connected-list
        /// entry it creates, but it never sets it on the snapshot itself.
        /// </summary>
        public string DevicePath { get; set; }
        /// <summary>
        /// DeviceData is the only part that ForDevice replaces with a copy. Every other part below
        /// stays a single object that the snapshot and all entries made from it hold in common.
        /// </summary>
        public DeviceModel DeviceData { get; set; } = new DeviceModel();
        public PedalsModel PedalsData { get; set; } = new PedalsModel();
        public PedalsTuningSetting PedalsTuningSetting { get; set; } = new PedalsTuningSetting();
        public ShifterModel ShifterData { get; set; } = new ShifterModel();
        public HandBrakeModel HandBrakeData { get; set; } = new HandBrakeModel();
        public SteeringWheelModel SteeringWheel { get; set; } = new SteeringWheelModel();
        public MouseEmulationModel MouseEmulation { get; set; } = new MouseEmulationModel();
        public MaxTorqueModel MaxTorqueData { get; set; } = new MaxTorqueModel();
        public BaseWheelModel BaseWheelData { get; set; } = new BaseWheelModel();
        /// <summary>
        /// There are eleven properties in all. Ten of them are model parts created here, so a new
        /// snapshot never has a null part unless a caller assigns one.
        /// </summary>
        public ForceFeedbackTestModel ForceFeedbackTestData { get; set; } = new ForceFeedbackTestModel();

        /// <summary>
        /// The connected-list entry of one USB device: the snapshot's parts, with the device's own
        /// path and its own device data (ID and name the path, as the arrival handler sets them).
        /// </summary>
        public TorroroDeviceModel ForDevice(string devicePath)
        {
            // MemberwiseClone is a shallow copy. The new entry holds the same PedalsData,
            // ShifterData, SteeringWheel and other part objects as this snapshot, so writing a
            // field through either one changes what the other sees. Only replacing a whole part
            // gives the entry its own object.
            var entry = (TorroroDeviceModel)MemberwiseClone();
            entry.DevicePath = devicePath;
            // If the snapshot's DeviceData was set to null, the ?. operator makes the entry's
            // DeviceData null as well. Otherwise the entry gets a separate DeviceModel, so setting
            // its ID and name leaves the snapshot's DeviceData as it was.
            entry.DeviceData = DeviceData?.ForDevice(devicePath);
            return entry;
        }
    }

    public class HandBrakeModel
    {
        public bool IsConnected { get; set; }
        public bool IsConnectedViaUSB { get; set; }
        /// <summary>
        /// This is an int, while the Minimum, Maximum and TickFrequency range values below are
        /// floats, so the range and the applied value are held in different number types.
        /// </summary>
        public int BrakePressureApplied { get; set; }
        public float Minimum { get; set; }
        public float Maximum { get; set; }
        public float TickFrequency { get; set; }
    }

    public class BaseWheelModel
    {
        public bool SimplifiedMode { get; set; }
        /// <summary>
        /// Both lists start empty rather than null, so callers can add to them or loop over them at
        /// once. CalibrationSettings has no initializer and stays null until it is assigned.
        /// </summary>
        public List<StandardTuningSettingsModel> StandardTuningSettings { get; set; } = new List<StandardTuningSettingsModel>();
        public List<AdvancedTuningSettingsModel> AdvancedTuningSettings { get; set; } = new List<AdvancedTuningSettingsModel>();
        public MeasurementModel CalibrationSettings { get; set; }
    }

    /// <summary>
    /// Holds the same two lists and SimplifiedMode as BaseWheelModel, plus BaseTypeID. Here the
    /// lists have no initializer and are null until set, so code that reads them must check for
    /// null.
    /// </summary>
    public class TuningSettingModel
    {
        public bool SimplifiedMode { get; set; }
        public string BaseTypeID { get; set; }
        public List<StandardTuningSettingsModel> StandardTuningSettings { get; set; }
        public List<AdvancedTuningSettingsModel> AdvancedTuningSettings { get; set; }
    }

    public class MaxTorqueModel
    {
        public float CurrentMaxTorque { get; set; }
        /// <summary>
        /// A plain value with no link to ForceFeedbackTestModel.CurrentMaxTorque. Nothing here
        /// copies one into the other.
        /// </summary>
        public bool IsHighTorqueMode { get; set; }
    }

    public class ForceFeedbackTestModel
    {
        public float CurrentMaxTorque { get; set; }
        public bool IsMaxTorqueVisible { get; set; }
        public bool IsPureForceEffects { get; set; }
        public bool IsEngineShiftingRevLimiter { get; set; }
        public bool IsRoadTextureAndCurbVibration { get; set; }
        public bool IsFullForceTestVisible { get; set; }
    }

    public class HandBrakeSettingsModel
    {
        public int UpdationType { get; set; }
        /// <summary>
        /// A single string with no fixed set of values in this class. Whatever a caller puts here
        /// is stored as given.
        /// </summary>
        public string MinorMax { get; set; }
    }

    public class FirmwareUpdateActionModel
    {
        /// <summary>
        /// Holds one of the four FirmwareUpdateActionEnum values. A new instance starts at 0, which
        /// is CheckUpdateStatus.
        /// </summary>
        public FirmwareUpdateActionEnum UpdateAction { get; set; }
    }

    public class MouseEmulationModel
    {
        public bool IsHotkeyEnabled { get; set; }
        public bool IsMouseEmulationEnabled { get; set; }
        public string Hotkey { get; set; }
        public string LeftKey { get; set; }
        public string RightKey { get; set; }
        public string MiddleKey { get; set; }
        public string XAxis { get; set; }
        public string YAxis { get; set; }
        public string WheelAxis { get; set; }
        public bool HasSteeringWheelVariant { get; set; }
        /// <summary>
        /// MouseSpeed is stored without any check against MinCursorSpeed or MaxCursorSpeed, so a
        /// value outside that range is kept.
        /// </summary>
        public int MouseSpeed { get; set; }
        public int MinCursorSpeed { get; set; }
        public int MaxCursorSpeed { get; set; }
        public int CursorSpeedDivisions { get; set; }
        public string SteeringWheelTypeId { get; set; }
        /// <summary>
        /// SteeringWheelModuleType and SteeringWheelType are uint, unlike the int fields above, so
        /// negative values cannot be stored in them.
        /// </summary>
        public uint SteeringWheelModuleType { get; set; }
        public uint SteeringWheelType { get; set; }
    }

    /// <summary>
    /// Shares Hotkey, XAxis, YAxis, WheelAxis and MouseSpeed with MouseEmulationModel, but the
    /// click keys have different names here (LeftClick where that class has LeftKey), and nothing
    /// in this class maps one onto the other.
    /// </summary>
    public class MouseEmulationInputModel
    {
        public string EventType { get; set; }
        public string WheelAxis { get; set; }
        public int Sen { get; set; }
        public int CBP { get; set; }
        public bool EmulatemouseToggle { get; set; }
        public string Hotkey { get; set; }
        public string LeftClick { get; set; }
        public string RightClick { get; set; }
        public string MiddleClick { get; set; }
        public string XAxis { get; set; }
        public string YAxis { get; set; }
        public int MouseSpeed { get; set; }
    }

    public class DriverInfoModel
    {
        /// <summary>
        /// These fields match the firmware fields of DeviceModel by name, but they are separate
        /// copies with no code in this class that keeps them the same.
        /// </summary>
        public string DriverVersion { get; set; }
        public bool IsFirmwareVersionUpdateAvailable { get; set; }
        public string FirmwareVersionWheelRimButtonModule { get; set; }
        public string FirmwareVersionSteeringWheelHub { get; set; }
        public string FirmwareVersionWheelBaseWQR { get; set; }
        public string FirmwareVersionUsbPedals { get; set; }
        public string FirmwareVersionUsbShifter { get; set; }
        public string FirmwareVersionUsbHandbrake { get; set; }
        public string AppVersion { get; set; }
    }

    public class StandardTuningSettingsModel
    {
        /// <summary>
        /// Most settings follow one pattern: a value, a Min, a Max, a TickerFrequency and IsEnabled
        /// and IsVisible flags. Not every setting has every part; for example, FFS has only its two
        /// flags here, and BRF has only a value. No value is clamped to its range.
        /// </summary>
        public bool IsFFSVisible { get; set; }
        public bool IsFULEnabled { get; set; }
        public bool IsFULVisible { get; set; }
        public int FFBTickerFrequency { get; set; }
        public bool IsFFBVisible { get; set; }
        public int NDPMax { get; set; }
        public int NDPTickerFrequency { get; set; }
        public int FULMin { get; set; }
        public int FULMax { get; set; }
        public int FULTickerFrequency { get; set; }
        public int DRITickerFrequency { get; set; }
        public int FFBMax { get; set; }
        public int DRIMin { get; set; }
        public int UserIndex { get; set; }
        public int SEN { get; set; }
        public int SenMax { get; set; }
        public int SenMin { get; set; }
        public int SENTickerFrequency { get; set; }
        public bool IsSENEnabled { get; set; }
        public bool IsSENVisible { get; set; }
        public int FFB { get; set; }
        public int FFBMin { get; set; }
        public bool IsFFBEnabled { get; set; }
        public int NDP { get; set; }
        public int NDPMin { get; set; }
        public bool IsNDPEnabled { get; set; }
        public bool IsNDPVisible { get; set; }
        public int FUL { get; set; }
        public int DRI { get; set; }
        public bool IsDRIEnabled { get; set; }
        public bool IsDRIVisible { get; set; }
        public int DRIMax { get; set; }
        public bool IsFFSEnabled { get; set; }
        public int BRF { get; set; }
    }

    /// <summary>
    /// The same settings pattern as the standard model, with more settings. Each value is an
    /// independent int, so a value such as DPR is never checked against DPRMin or DPRMax.
    /// </summary>
    public class AdvancedTuningSettingsModel
    {
        public int UserIndex { get; set; }
        public int SEN { get; set; }
        public int SenMax { get; set; }
        public int SenMin { get; set; }
        public int SENTickerFrequency { get; set; }
        public int ROT { get; set; }
        public int BIL { get; set; }
        public int FFB { get; set; }
        public int FFBMin { get; set; }
        public int FFBTickerFrequency { get; set; }
        public int FFBMax { get; set; }
        public int FUL { get; set; }
        public int FULMin { get; set; }
        public int FULMax { get; set; }
        public int FULTickerFrequency { get; set; }
        public bool IsFFBVisible { get; set; }
        public int DPRMin { get; set; }
        public int DPRMax { get; set; }
        public int DPRTickerFrequency { get; set; }
        public int FEIMin { get; set; }
        public int FEIMax { get; set; }
        public int FEITickerFrequency { get; set; }
        public int FORMin { get; set; }
        public int FORMax { get; set; }
        public int FORTickerFrequency { get; set; }
        public int INTMin { get; set; }
        public int INTMax { get; set; }
        public int INTTickerFrequency { get; set; }
        public int NINMin { get; set; }
        public int NINMax { get; set; }
        public int NINTickerFrequency { get; set; }
        public int NDPMax { get; set; }
        public int NDPTickerFrequency { get; set; }
        public int SPRMin { get; set; }
        public int SPRMax { get; set; }
        public int SPRTickerFrequency { get; set; }
        public int NFRMin { get; set; }
        public int NFRMax { get; set; }
        public int NFRTickerFrequency { get; set; }
        public int DRIMin { get; set; }
        public int DRITickerFrequency { get; set; }
        public int BRFMin { get; set; }
        public int BRFMax { get; set; }
        public int BRFTickerFrequency { get; set; }
        public int CPCMin { get; set; }
        public int CPCMax { get; set; }
        public int CPCTickerFrequency { get; set; }
        public int BPCMin { get; set; }
        public int BPCMax { get; set; }
        public int BPCTickerFrequency { get; set; }
        public int TPCMin { get; set; }
        public int TPCMax { get; set; }
        public int TPCTickerFrequency { get; set; }
        public int FEI { get; set; }
        public int NDP { get; set; }
        public int DPR { get; set; }
        public int FFS { get; set; }
        /// <summary>
        /// FFS and FFSUI are two separate ints. Nothing in this class derives one from the other or
        /// gives FFS a range.
        /// </summary>
        public int FFSUI { get; set; }
        public int FOR { get; set; }
        public int INT { get; set; }
        public int NIN { get; set; }
        public int NDPMin { get; set; }
        public int SPR { get; set; }
        public int NFR { get; set; }
        public int DRI { get; set; }
        public int DRIMax { get; set; }
        public bool HasWheelBaseTuningMenu { get; set; }
        public int BRF { get; set; }
        public int CPC { get; set; }
        public int BPC { get; set; }
        public int TPC { get; set; }
        public bool IsDRIEnabled { get; set; }
        public bool IsDRIVisible { get; set; }
        public bool IsSENEnabled { get; set; }
        public bool IsSENVisible { get; set; }
        public bool IsNFRVisible { get; set; }
        public bool IsFFBEnabled { get; set; }
        public bool IsFULEnabled { get; set; }
        public bool IsFULVisible { get; set; }
        public bool IsNDPEnabled { get; set; }
        public bool IsNDPVisible { get; set; }
        public bool IsNINVisible { get; set; }
        public bool IsNINEnabled { get; set; }
        public bool IsTestBaseRevLedVisible { get; set; }
        public bool IsCalMotorSensorVisible { get; set; }
        public bool IsMaxTorqueVisible { get; set; }
        public bool IsFFSVisible { get; set; }
        public bool IsFFSEnabled { get; set; }
        public bool IsNFREnabled { get; set; }
        public bool IsINTEnabled { get; set; }
        public bool IsINTVisible { get; set; }
        public bool IsFEIEnabled { get; set; }
        public bool IsFEIVisible { get; set; }
        public bool IsFOREnabled { get; set; }
        public bool IsFORVisible { get; set; }
        public bool IsSPREnabled { get; set; }
        public bool IsSPRVisible { get; set; }
        public bool IsDPREnabled { get; set; }
        public bool IsDPRVisible { get; set; }
    }

    public class DeviceModel
    {
        public string Mode { get; set; }
        public bool IsConnected { get; set; }
        public string DeviceID { get; set; }
        public string DeviceName { get; set; }
        public string Name { get; set; }
        public string Series { get; set; }
        /// <summary>
        /// BaseTypeID also appears in TuningSettingModel and MeasurementModel. The three are
        /// independent strings, and no code here keeps them equal.
        /// </summary>
        public string BaseTypeID { get; set; }
        public string BTID { get; set; }
        public string WTID { get; set; }
        public string WheelTypeID { get; set; }
        public int WheelBaseType { get; set; }
        public string WheelBaseFirmwareVersion { get; set; }
        public string WheelBaseVersion { get; set; }
        public string WheelMotorVersion { get; set; }
        public string PCDriverVersion { get; set; }
        public bool IsBoostKitConnected { get; set; }
        public bool IsCswV2CompatEnabled { get; set; }
        public bool IsPcCompMode { get; set; }
        public bool IsPcCompModeSupported { get; set; }
        public bool IsPedalsConnectedViaWB { get; set; }
        public bool IsWheelBaseCSWV2Compatible { get; set; }
        public bool IsFirmwareVersionUpdateAvailable { get; set; }
        public string FirmwareVersionWheelRimButtonModule { get; set; }
        public string FirmwareVersionSteeringWheelHub { get; set; }
        public string FirmwareVersionWheelBaseWQR { get; set; }
        public string FirmwareVersionUsbPedals { get; set; }
        public string FirmwareVersionUsbShifter { get; set; }
        public string FirmwareVersionUsbHandbrake { get; set; }

        /// <summary>
        /// This is internal, so only code in the same assembly can call it.
        /// TorroroDeviceModel.ForDevice uses it to give each connected-list entry its own device
        /// data.
        /// </summary>
        internal DeviceModel ForDevice(string devicePath)
        {
            // Every field of DeviceModel is a string, bool or int, so this shallow copy shares no
            // object whose contents could change under the other side.
            var data = (DeviceModel)MemberwiseClone();
            data.DeviceID = devicePath;
            // DeviceID and DeviceName both become the path itself. For a path P, both read P on
            // the copy, while Name and the other fields keep the snapshot's values.
            data.DeviceName = devicePath;
            return data;
        }
    }

    /// <summary>Software update requests from the UI (SoftwareUpdateActionModel.UpdateAction).</summary>
    public static class UpdateAction
    {
        public const int Check = 0;
        public const int Download = 1;
        public const int Cancel = 2;
        /// <summary>
        /// The values are plain ints, so any int can be passed where one is expected. Only 0 to 3
        /// are named here.
        /// </summary>
        public const int CheckUpdates = 3;
    }

    /// <summary>The start-up check asks whether a newer software version is available.</summary>
    public static class SoftwareUpdateAction
    {
        /// <summary>
        /// This resolves to 3, the same value as UpdateAction.CheckUpdates, and is fixed when the
        /// code is compiled.
        /// </summary>
        public const int CheckUpdate = UpdateAction.CheckUpdates;
    }

    /// <summary>Firmware update requests from the UI (FirmwareUpdateActionModel.UpdateAction).</summary>
    public enum FirmwareUpdateActionEnum
    {
        CheckUpdateStatus = 0,
        TriggerDownload = 1,
        StopDownloadProcess = 2,
        /// <summary>
        /// The numbers are given explicitly and match UpdateAction in order, with 0 to 3 for check,
        /// download, stop and check-available.
        /// </summary>
        CheckUpdateAvaialable = 3,
    }

    /// <summary>The start-up check asks whether a newer firmware is available.</summary>
    public static class FirmwareUpdateAction
    {
        /// <summary>
        /// This is CheckUpdateAvaialable, whose value is 3, so the firmware start-up check uses the
        /// same number as the software one.
        /// </summary>
        public const FirmwareUpdateActionEnum CheckUpdate = FirmwareUpdateActionEnum.CheckUpdateAvaialable;
    }
}

namespace DalviDex.Model
{
    /// <summary>
    /// A steering calibration measure, as the game layer's MeasurementModel holds it; Angle is the
    /// measured position in degrees.
    /// </summary>
    public class MeasurementModel
    {
        public string BaseTypeID { get; set; }
        /// <summary>
        /// A new measure starts with CalibrationType set to "SW" unless a caller sets something
        /// else.
        /// </summary>
        public string CalibrationType { get; set; } = "SW";
        /// <summary>
        /// Both calibration values are nullable, so null means no value was given, which is
        /// different from an angle of 0.
        /// </summary>
        public int? CalibrationAngleText { get; set; }
        public int? CalibrationAngle { get; set; }
        public int Angle { get; set; }
        public int MaxAngle { get; set; }
        public string MeasurementUnit { get; set; }
        public int SteeringSliderTickerFrequency { get; set; } = 10910;
        /// <summary>
        /// 65535 is the largest value of a 16-bit unsigned number. With a tick every 10910 units,
        /// the marks fall at 0, 10910, 21820, 32730, 43640, 54550 and 65460, which is six steps and
        /// stops just below the maximum.
        /// </summary>
        public int SteeringSliderMaximumValue { get; set; } = 65535;
        public int SteeringSliderSmallChange { get; set; } = 1;
        /// <summary>
        /// The slider starts at 2530, below the first tick at 10910. SmallChange 1 moves it one
        /// unit per small step.
        /// </summary>
        public int SteeringSliderValue { get; set; } = 2530;
    }
}
