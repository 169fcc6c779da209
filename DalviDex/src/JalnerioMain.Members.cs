/*
 * The JalnerioMain fields and methods that no other part file held: the USB shifter/handbrake
 * devices and the connected-device list, the page names, the pedal readings through the wheel
 * base, the steering calibration measurement and the update, change-log and function-test
 * requests that DriverControlService forwards.
 */
using DalviDex.Model;

namespace DalviDex
{
    public partial class JalnerioMain
    {
        /// <summary>
        /// Page names: the first set is the one this class compares with Settings.CurrentPage, the
        /// second the one the service's context handler compares with the UI's page string.
        /// </summary>
        public enum CurrentPage
        {
            Home,
            WheelBase,
            SteeringWheel,
            Pedals,
            Shifter,
            HandBrake,
            FFBTest,
            wheelbase,
            shifter,
            pedals,
            steeringwheel,
            handbrake,
            devicelist,
            forcefeedback,
        }

        public static FSDevice m_deviceUsbShifter;
        public static FSDevice m_deviceUsbHandbrake;
        private List<TorroroDeviceModel> m_ConnectedDevices = new List<TorroroDeviceModel>();
        private FSThreadDeviceSettingsChangedEvent m_ThreadDeviceSettingsChangedEvent;

        /// <summary>Last raw axis values read; a reading is published only when it differs.</summary>
        private double sldThrottle;
        private double sldBrake;
        private double sldClutch;
        private double sldHandbrake;
        private double sldHandbrakeUsb;
        private double sldHandbrakePedalsUSB;
        private double sldCombinedPedals;
        private double sldClutchCombined;

        /// <summary>Set to 2530 after a removal; nothing reads it and the calibration measure does not update it.</summary>
        public int CurrentCalibrationValue = 2530;

        /// <summary>True while the message being handled came from the mobile connection.</summary>
        public static bool IsUpdateFromMobile;
        public bool IsPCMode;
        /// <summary>"AppOpened", "AppMinimized" or "AppClosed", as the app last reported.</summary>
        public static string AppWindowState = string.Empty;

        private const double WbAxisMax = 65535d;
        private const double WbSliderMax = 255d;

        private void writeLog(string message)
        {
            LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: " + message, false);
        }

        /// <summary>
        /// Stops the one-shot publish timers (deferred steering input and pedal pressure, base
        /// data, highlight off) so none fires after the device layer is disposed.
        /// </summary>
        private void TimerCalibrationStop()
        {
            _highFreqFlushTimer?.Dispose();
            _highFreqFlushTimer = null;
            _baseDataFlushTimer?.Dispose();
            _baseDataFlushTimer = null;
            _highlightOffFlushTimer?.Dispose();
            _highlightOffFlushTimer = null;
        }

        #region Pedals through the wheel base
        /// <summary>
        /// Pedal axes through the wheel base read 65535 when released and 0 when fully pressed.
        /// Returns the pressure in percent with one decimal, or an empty string when the axis did
        /// not change since the last reading.
        /// </summary>
        private string PrivateAxisPressure(int raw, ref double last, double max, ref bool updated)
        {
            if (last == raw)
            {
                return string.Empty;
            }
            last = raw;
            updated = true;
            return DoubleExtensions.ToDecimalString((max - raw) / max * 100, 1);
        }

        private string GetThrottlePressureApplied(FSDevice device, ref bool updated)
        {
            if (device == null) return string.Empty;
            return PrivateAxisPressure(device.DeviceStateData.lAxisZ, ref sldThrottle, WbAxisMax, ref updated);
        }

        private string GetBrakePressureApplied(ref bool updated)
        {
            if (m_deviceWheelBase == null) return string.Empty;
            return PrivateAxisPressure(m_deviceWheelBase.DeviceStateData.lAxisY, ref sldBrake, WbAxisMax, ref updated);
        }

        private string GetClutchPressureApplied(FSDevice device, ref bool updated)
        {
            if (device == null) return string.Empty;
            return PrivateAxisPressure(device.DeviceStateData.lAxisRz, ref sldClutch, WbAxisMax, ref updated);
        }

        /// <summary>
        /// With combined pedals the brake axis carries throttle and clutch around its middle:
        /// above 32767 is clutch, below it throttle. Empty unless combined pedals are on.
        /// </summary>
        private string GetClutchCombinedPressureApplied(FSDevice device, ref bool updated)
        {
            if (device?.Sdk == null || !device.Sdk.IsCombinedPedalsEnabled) return string.Empty;
            int raw = Math.Max(device.DeviceStateData.lAxisY - 32767, 0);
            if (sldClutchCombined == raw) return string.Empty;
            sldClutchCombined = raw;
            updated = true;
            return DoubleExtensions.ToDecimalString(raw / 32768d * 100, 1);
        }

        private string GetCombinedPedalsPressureApplied(FSDevice device)
        {
            if (device?.Sdk == null || !device.Sdk.IsCombinedPedalsEnabled) return string.Empty;
            int raw = Math.Max(32767 - device.DeviceStateData.lAxisY, 0);
            if (sldCombinedPedals == raw) return string.Empty;
            sldCombinedPedals = raw;
            return DoubleExtensions.ToDecimalString(raw / 32767d * 100, 1);
        }

        /// <summary>
        /// The handbrake is the slider axis (255 released, 0 pulled), given as a whole percent;
        /// null when there is no device or the axis did not change. The USB handbrake keeps its
        /// own last value apart from the wheel base's.
        /// </summary>
        private int? GetHandBrakePressureApplied(FSDevice device, ref bool updated)
        {
            if (device == null) return null;
            int raw = device.DeviceStateData.Slider;
            ref double last = ref (device == m_deviceUsbHandbrake ? ref sldHandbrakeUsb : ref sldHandbrake);
            if (last == raw) return null;
            last = raw;
            updated = true;
            return (int)Math.Round((WbSliderMax - raw) / WbSliderMax * 100);
        }
        #endregion

        #region Steering calibration
        /// <summary>
        /// Measures the steering position: CalibrationAngle is the raw position (0..65535, centre
        /// 32767) that the game layer turns into degrees, Angle the position in degrees within the
        /// wheel's rotation (SEN); the measure is left in the wheel base data's CalibrationSettings,
        /// which the calibration publishers send. fMeasureCompleted tells whether a wheel base was there to measure;
        /// alwaysExecute is kept for the callers and changes nothing.
        /// </summary>
        public MeasurementModel GetCalibrationAngle(FSDevice device, ref bool fMeasureCompleted, bool alwaysExecute)
        {
            MeasurementModel measurement = new MeasurementModel
            {
                BaseTypeID = jalnerioDeviceModel?.DeviceData?.BaseTypeID,
                MeasurementUnit = "°",
            };
            fMeasureCompleted = false;
            if (device?.Sdk == null)
            {
                return measurement;
            }
            int rotation = device.Sdk.WheelTuningMenu?.SEN ?? JalnerioSdkDll.JalnerioSdkLibAdapter.FSUtilWheelBaseMaxRotationGet(device.Sdk.WheelBaseType);
            int raw = device.DeviceStateData.lAxisX;
            measurement.MaxAngle = rotation;
            measurement.SteeringSliderValue = raw;
            measurement.CalibrationAngle = raw;
            measurement.Angle = (int)Math.Round((raw - 32767) / WbAxisMax * rotation);
            measurement.CalibrationAngleText = measurement.Angle;
            if (jalnerioDeviceModel?.BaseWheelData != null)
            {
                jalnerioDeviceModel.BaseWheelData.CalibrationSettings = measurement;
            }
            fMeasureCompleted = true;
            return measurement;
        }

        /// <summary>Attaches a fresh steering calibration measure to the wheel base data.</summary>
        private void PopulateDeviceCalibrations()
        {
            if (jalnerioDeviceModel?.BaseWheelData == null)
            {
                return;
            }
            bool completed = false;
            MeasurementModel measurement = GetCalibrationAngle(m_deviceWheelBase, ref completed, false);
            if (completed)
            {
                jalnerioDeviceModel.BaseWheelData.CalibrationSettings = measurement;
            }
        }
        #endregion

        #region Requests forwarded by the service
        public void UpdateFirmwareAction(FirmwareUpdateActionModel receivedMessage)
        {
            if (receivedMessage == null) return;
            firmwareUpdaterAdapter?.convertAction(receivedMessage);
        }

        public void UpdateSoftwareAction(SoftwareUpdateActionModel receivedMessage)
        {
            if (receivedMessage == null) return;
            softwareUpdaterAdapter?.convertAction(receivedMessage);
        }

        public void UpdateFirmwareVersionAction(FirmwareVersionDevicesModel receivedMessage)
        {
            if (receivedMessage == null) return;
            firmwareVersionAdapter?.GetDetails(receivedMessage);
        }

        public void ChangeLogAction(string action)
        {
            if (action == "GetChangelog")
            {
                changeLogAdapter?.GetChangeLog();
            }
        }

        /// <summary>The app's function tests are the steering wheel tests by name.</summary>
        public void OneJalnerioFunctionTests(OneJalnerioFunctionTestsModel receivedMessage)
        {
            if (string.IsNullOrWhiteSpace(receivedMessage?.TestFunctionName)) return;
            SteeringWheelFunctionTest(receivedMessage.TestFunctionName);
        }
        #endregion
    }
}
