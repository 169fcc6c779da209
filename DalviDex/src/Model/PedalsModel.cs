/*
 * Holds a pedal set's identity, feature flags, setting ranges and live readings. Properties
 * without JsonIgnore form the JSON shape: type and names, rumble-motor and calibration
 * capabilities, and the BRF, BRG and BLI visibility, enable and range values. Everything marked
 * JsonIgnore, including the whole region of units, pressure strings and float ranges, is kept in
 * memory only. On a freshly deserialized instance those members keep their defaults: 0, false,
 * null, or the fixed "%" units.
 */
using System.Text.Json.Serialization;

namespace DalviDex.Model
{
    public class PedalsModel
    {
        public int PedalsType { get; set; }
        public string PedalName { get; set; }
        [JsonIgnore]
        public string PedalSeries { get; set; }
        public string PedalTypeName { get; set; }
        public bool HasPedalBrakeRumbleMotors { get; set; }
        public bool HasWbPedalBrakeRumbleMotors { get; set; }
        public bool IsManualModeEnabled { get; set; }
        [JsonIgnore]
        public bool IsPedalsToggleEnabled { get; set; }                //Toggle pedals
        public bool IsPedalsConnectedViaUsb { get; set; }
        public bool IsCombinedPedalsEnabled { get; set; }
        public bool IsBRFVisibleWB { get; set; }
        public bool IsBRFEnabledWB { get; set; }
        public bool IsBRFVisibleUSB { get; set; }
        /// <summary>
        /// The USB-side enable flag and tick frequency stay out of JSON, while the USB visibility
        /// flag and the shared BRFTickFrequency are written and read.
        /// </summary>
        [JsonIgnore]
        public bool IsBRFEnabledUSB { get; set; }
        [JsonIgnore]
        public int BRFTickFrequencyUSB { get; set; }
        public int BRFTickFrequency { get; set; }
        public bool IsBRGVisibleWB { get; set; }
        public bool IsBRGEnabledWB { get; set; }
        public int BRGMinimum { get; set; }
        public int BRGMaximum { get; set; }
        /// <summary>
        /// Unlike BLIFrequency below, this frequency is not part of the JSON form.
        /// </summary>
        [JsonIgnore]
        public int BRGFrequency { get; set; }
        public int BLIMinimum { get; set; }
        public int BLIMaximum { get; set; }
        public int BLIFrequency { get; set; }
        public bool IsBLIVisibleWB { get; set; }
        public bool IsBLIEnabledWB { get; set; }
        public bool HasPedalsManualCalibration { get; set; }
        public bool HasPedalsUsbManualCalibration { get; set; }
        public bool HasWbTestCommands { get; set; }
        /// <summary>
        /// Only the wheel-base throttle rumble flag below is written; the brake rumble flags above
        /// are written in both forms.
        /// </summary>
        [JsonIgnore]
        public bool HasPedalThrottleRumbleMotors { get; set; }
        public bool HasWbPedalThrottleRumbleMotors { get; set; }
        public bool IsUsbPedalsManualModeEnabled { get; set; }
        #region
        [JsonIgnore]
        public bool IsWheelBaseHandbrakeConnected { get; set; }

        [JsonIgnore]
        public bool IsBrakeMaxVisible{ get; set; }
        [JsonIgnore]
        public bool WbPedalsVisibility { get; set; }
        /// <summary>
        /// Get-only with a fixed "%" and no setter, so these unit strings never change at run time.
        /// </summary>
        [JsonIgnore]
        public string  ClutchUnit { get; } = "%";
        [JsonIgnore]
        public string ThrottleUnit { get; } = "%";
        [JsonIgnore]
        public string BrakeUnit { get; } = "%";
        [JsonIgnore]
        public string CombinedPedalsUnit { get; } = "%";
        [JsonIgnore]
        public string ClutchCombinedUnit { get; } = "%";
        [JsonIgnore]
        public string HandBrakeCombinedUnit { get; } = "%";
        /// <summary>
        /// These six pressure strings share their names with PedalsPressureModel, where they carry
        /// two-letter JSON keys; here they are never serialized.
        /// </summary>
        [JsonIgnore]
        public string HandBrakePressureApplied { get; set; }
        [JsonIgnore]
        public string ClutchPressureApplied { get; set; }
        [JsonIgnore]
        public string ThrottlePressureApplied { get; set; }
        [JsonIgnore]
        public string BrakePressureApplied { get; set; }
        [JsonIgnore]
        public string CombinedPedalsPressureApplied { get; set; }
        [JsonIgnore]
        public string ClutchCombinedPressureApplied { get; set; }
        /// <summary>
        /// The float ranges default to 0, so minimum, maximum and tick frequency are all 0 until
        /// something assigns them.
        /// </summary>
        [JsonIgnore]
        public float CombinedPedalsMinimum { get; set; }
        [JsonIgnore]
        public float CombinedPedalsMaximum { get; set; }
        [JsonIgnore]
        public float CombinedPedalsTickFrequency { get; set; }
        [JsonIgnore]
        public float ClutchMaximum { get; set; }
        [JsonIgnore]
        public float ClutchTickFrequency { get; set; }
        [JsonIgnore]
        public float ClutchMinimum { get; set; }
        [JsonIgnore]
        public float ThrottleMaximum { get; set; }
        [JsonIgnore]
        public float ThrottleMinimum { get; set; }
        [JsonIgnore]
        public float ThrottleTickFrequency { get; set; }
        [JsonIgnore]
        public float BrakeMaximum { get; set; }
        [JsonIgnore]
        public float BrakeTickFrequency { get; set; }
        [JsonIgnore]
        public float BrakeMinimum { get; set; }
        [JsonIgnore]
        public float ClutchCombinedMaximum { get; set; }
        [JsonIgnore]
        public float ClutchCombinedTickFrequency { get; set; }
        [JsonIgnore]
        public float ClutchCombinedMinimum { get; set; }
        /// <summary>
        /// Unlike its neighbours in this region, this property has no JsonIgnore, so it is both
        /// written and read.
        /// </summary>
        public bool IsUsbPedalsViaAdapter { get; set; }
        #endregion
    }
}
