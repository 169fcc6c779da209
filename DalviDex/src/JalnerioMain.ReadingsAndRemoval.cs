/*
 * Turns raw HID readings from a wheel base, its steering wheel and USB pedals into values for
 * listeners, and tracks which devices are still attached. The steering path copies the device
 * state into the shared model under lockSteeringWheelChange. It then compares a signature of each
 * part (buttons, inputs, MpsAutoEnc, joystick, whole state) with the last one kept in a field, and
 * publishes only the parts that differ. Each pedal reader compares one raw axis with a cached last
 * value, turns a change into a percentage string and sets a ref flag for the caller. Calibration
 * methods measure the angle under the same lock, and the setup helpers release unplugged devices,
 * detect an unready filter driver, refuse old bases and switch the base mode.
 */
#nullable disable
using System;
using System.Linq;
using DalviDex.Model;
using Microsoft.Win32;
using System.Text.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Diagnostics.Contracts;
using LogHelper;
using System.IO.Compression;
using System.Collections.Concurrent;
using System.Reflection.Metadata;
using AutoMapper;

namespace DalviDex
{
    public partial class JalnerioMain : IDisposable
    {
        #region SteeringWheel Input Control READ
        /// <summary>
        /// Desc:PublishSteeringWheelUpdateToUI
        /// </summary>
        private void PublishSteeringWheelUpdateToUI()
        {
            // The same lock is taken by the calibration methods, which measure the same
            // m_deviceWheelBase, so a measurement never runs in the middle of this model copy and
            // signature update.
            lock (lockSteeringWheelChange)
            {
                // Copies this poll's wheel base state into jalnerioDeviceModel.SteeringWheel, so
                // every comparison below works on the same snapshot.
                SteeringWheelAdapter.SteeringWheelDeviceChange(m_deviceWheelBase, jalnerioDeviceModel.SteeringWheel);

                // Publish the button state only when it actually changes.
                var buttonsSig = BuildSteeringButtonsSig(jalnerioDeviceModel.SteeringWheel.stateData);
                // Unlike the checks below, this one runs on every call, not only when a property
                // change was flagged. A button change also requests a base data republish.
                if (buttonsSig != _lastSteeringButtonsSig)
                {
                    _lastSteeringButtonsSig = buttonsSig;
                    PublishSteeringButtonsChangeEvent(BuildSteeringButtonsModel());
                    RequestSteeringBaseDataRepublish();
                }

                // The remaining checks run only after Settings.IsSteeringPropertyChanged was set.
                // The flag is cleared at the end of the block, so later calls skip these checks
                // until something sets it again.
                if (Settings.IsSteeringPropertyChanged)
                {
                    var state = jalnerioDeviceModel.SteeringWheel.stateData;

                    // Publish the inputs only when they change.
                    var inputsSig = BuildSteeringInputsSig(state);
                    if (inputsSig != _lastSteeringInputsSig)
                    {
                        _lastSteeringInputsSig = inputsSig;
                        PublishSteeringInputsChangeEvent(BuildSteeringInputsModel());
                    }

                    // While any analogue paddle is held, and once when it is released, republish the base data.
                    var analoguePaddleHeld =
                        state.ClutchBytePointLeft > 0 || state.ClutchBytePointRight > 0 ||
                        state.HandbrakeLeft > 0 || state.HandbrakeRight > 0 ||
                        state.AnalogPaddleLeft > 0 || state.AnalogPaddleRight > 0;
                    // Republishes on every flagged poll while any of the six paddle, clutch or
                    // handbrake fields is above zero, and once more on the first poll where all
                    // are zero. For example, with HandbrakeLeft at 40 and then 0: the first poll
                    // republishes because a value is held, the second because _analoguePaddleHeld
                    // is still true from the first.
                    if (analoguePaddleHeld)
                    {
                        RequestSteeringBaseDataRepublish();
                    }
                    else if (_analoguePaddleHeld)
                    {
                        RequestSteeringBaseDataRepublish();
                    }
                    // Stored after the decision, so the next poll can tell a release from a paddle
                    // that was never held.
                    _analoguePaddleHeld = analoguePaddleHeld;

                    // The JSON text serves as a value signature: a change in any serialized field
                    // of MpsAutoEnc gives a different string, which is kept for the next
                    // comparison.
                    var mpsSerialized = System.Text.Json.JsonSerializer.Serialize(state.MpsAutoEnc);
                    if (mpsSerialized != _lastSteeringMpsSig)
                    {
                        _lastSteeringMpsSig = mpsSerialized;
                        PublishSteeringMpsChangeEvent(state.MpsAutoEnc);
                    }

                    var joystickSerialized = System.Text.Json.JsonSerializer.Serialize(state.JoyStickModel);
                    if (joystickSerialized != _lastSteeringJoystickSig)
                    {
                        _lastSteeringJoystickSig = joystickSerialized;
                        PublishSteeringJoystickChangeEvent(state.JoyStickModel);
                    }

                    // The whole stateData is compared last, so a change already published above
                    // through a narrower event is published here again as part of the full state,
                    // with another base data republish request.
                    var changeSerialized = System.Text.Json.JsonSerializer.Serialize(jalnerioDeviceModel.SteeringWheel.stateData);
                    if (changeSerialized != _lastSteeringChangeSig)
                    {
                        _lastSteeringChangeSig = changeSerialized;
                        PublishSteeringChangeEvent(jalnerioDeviceModel.SteeringWheel.stateData);
                        RequestSteeringBaseDataRepublish();
                    }

                    Settings.IsSteeringPropertyChanged = false;
                }
            }

            // Runs after the lock is released, on every call, whether or not anything was
            // published.
            EnsureHighlightOffFlushScheduled();
        }
        #endregion

        #region Delegate Read-Write USB Pedals
        /// <summary>
        /// Legacy pedals report throttle on lAxisRx, flipped as 1024 minus the raw value: a raw
        /// 1024 becomes 0 and a raw 0 becomes 1024. Only when the flipped value differs from
        /// sldThrottle is it turned into a percentage of usbPedalsLegacySliderMax with one decimal.
        /// A missing device or an unchanged reading returns an empty string, and the method only
        /// ever sets the ref flag to true, never back to false.
        /// </summary>
        private string USBPedalsThrottleAppliedLegacy(ref bool isUSBPedalsThrottleAppliedLegacy)
        {
            string dThrottle = string.Empty;

            if (m_deviceUsbPedals == null)
                return dThrottle;

            var state = m_deviceUsbPedals.DeviceStateData.lAxisRx;
            state = 1024 - state;

            // sldThrottle is also used by the adapter and 12-bit throttle readers, so whichever
            // reader runs compares against the value the last one stored.
            if (sldThrottle != state)
            {
                sldThrottle = state;
                var calculation = ((double)state / usbPedalsLegacySliderMax * 100);
                // Every changed reading is logged with its computed percentage before formatting.
                writeLog($"dThrottle3573 {calculation}");
                dThrottle = DoubleExtensions.ToDecimalString(calculation, 1);

                isUSBPedalsThrottleAppliedLegacy = true;
            }

            return dThrottle;
        }

        /// <summary>
        /// Same scheme as the legacy throttle, on lAxisRy with the sldBrake cache.
        /// </summary>
        private string USBPedalsBrakeAppliedLegacy(ref bool isUSBPedalsBrakeAppliedLegacy)
        {
            string dBrake = string.Empty;

            if (m_deviceUsbPedals == null)
                return dBrake;

            var state = m_deviceUsbPedals.DeviceStateData.lAxisRy;
            state = 1024 - state;

            if (sldBrake != state)
            {
                sldBrake = state;
                var calculation = ((double)state / usbPedalsLegacySliderMax * 100);
                writeLog($"dBrake3595 {calculation}");
                dBrake = DoubleExtensions.ToDecimalString(calculation, 1);

                isUSBPedalsBrakeAppliedLegacy = true;
            }

            return dBrake;
        }

        /// <summary>
        /// Same scheme as the legacy throttle, on lAxisRz with the sldClutch cache.
        /// </summary>
        private string USBPedalsClutchAppliedLegacy(ref bool isUSBPedalsClutchAppliedLegacy)
        {
            string sClutch = string.Empty;

            if (m_deviceUsbPedals == null)
                return sClutch;

            var state = m_deviceUsbPedals.DeviceStateData.lAxisRz;
            state = 1024 - state;

            if (sldClutch != state)
            {
                sldClutch = state;
                var calculation = ((double)state / usbPedalsLegacySliderMax * 100);
                writeLog($"sClutch3617 {calculation}");
                sClutch = DoubleExtensions.ToDecimalString(calculation, 1);

                isUSBPedalsClutchAppliedLegacy = true;
            }

            return sClutch;
        }

        /// <summary>
        /// The legacy handbrake reads Slider, flipped against 255 instead of 1024, and its
        /// percentage is truncated to a whole number instead of one decimal. Example: a raw Slider
        /// of 127 flips to 128, and 128 / 255 * 100 is about 50.2, returned as "50".
        /// </summary>
        private string USBPedalsHandBrakeAppliedLegacy(ref bool isUSBPedalsHandBrakeAppliedLegacy)
        {
            string sHandBrake = string.Empty;

            if (m_deviceUsbPedals == null)
                return sHandBrake;

            var state = m_deviceUsbPedals.DeviceStateData.Slider;
            state = 255 - state;

            if (sldHandbrakePedalsUSB != state)
            {
                sldHandbrakePedalsUSB = state;

                sHandBrake = ((int)((double)state / 255 * 100)).ToString();
                isUSBPedalsHandBrakeAppliedLegacy = true;
            }

            return sHandBrake;
        }
        #endregion

        #region Delegate Read-Write USB PedalAdapter
        /// <summary>
        /// Pedals on an adapter report throttle on lAxisX with no flip, scaled against
        /// usbPedalsViaAdapterSliderMax. Change detection, formatting and the ref flag work as in
        /// the legacy readers.
        /// </summary>
        private string USBPedalsThrottleAppliedAdapter(ref bool isUSBPedalsThrottleAppliedAdapter)
        {
            string dThrottle = string.Empty;

            if (m_deviceUsbPedals == null)
                return dThrottle;

            var state = m_deviceUsbPedals.DeviceStateData.lAxisX;

            if (sldThrottle != state)
            {
                sldThrottle = state;
                var calculation = ((double)state / usbPedalsViaAdapterSliderMax * 100);
                writeLog($"dThrottle3662 {calculation}");
                dThrottle = DoubleExtensions.ToDecimalString(calculation, 1);

                isUSBPedalsThrottleAppliedAdapter = true;
            }

            return dThrottle;
        }

        /// <summary>
        /// Brake on lAxisY, cached in sldBrake and scaled like the adapter throttle.
        /// </summary>
        private string USBPedalsBrakeAppliedAdapter(ref bool isUSBPedalsBrakeAppliedAdapter)
        {
            string dBrake = string.Empty;

            if (m_deviceUsbPedals == null)
                return dBrake;

            var state = m_deviceUsbPedals.DeviceStateData.lAxisY;

            if (sldBrake != state)
            {
                sldBrake = state;
                var calculation = ((double)state / usbPedalsViaAdapterSliderMax * 100);
                writeLog($"dBrake3684 {calculation}");
                dBrake = DoubleExtensions.ToDecimalString(calculation, 1);

                isUSBPedalsBrakeAppliedAdapter = true;
            }

            return dBrake;
        }

        /// <summary>
        /// Clutch on lAxisZ, cached in sldClutch and scaled like the adapter throttle.
        /// </summary>
        private string USBPedalsClutchAppliedAdapter(ref bool isUSBPedalsClutchAppliedAdapter)
        {
            string sClutch = string.Empty;

            if (m_deviceUsbPedals == null)
                return sClutch;

            var state = m_deviceUsbPedals.DeviceStateData.lAxisZ;

            if (sldClutch != state)
            {
                sldClutch = state;
                var calculation = ((double)state / usbPedalsViaAdapterSliderMax * 100);
                writeLog($"dClutch3706 {calculation}");
                sClutch = DoubleExtensions.ToDecimalString(calculation, 1);

                isUSBPedalsClutchAppliedAdapter = true;
            }

            return sClutch;
        }

        #endregion

        #region SteeringWheel Calibration Check

        /// <summary>
        /// Measures the calibration angle and stores it globally when it changed.
        /// </summary>
        public void PushSteeringWheelCalibrationTOGCS(bool alwaysExecute = false)
        {
            // GetCalibrationAngle sets fMeasureCompleted. The stored angle changes only when the
            // measure completed, returned a calibration angle different from
            // CurrentCalibrationAngle, and the base data has calibration settings. The new value
            // goes into both CurrentCalibrationAngle and GLOBAL.CalibrationAngle, and no event is
            // published. The other two calibration methods also write CurrentCalibrationAngle, so
            // an angle one of them stored first does not count as a change here. Exceptions are
            // logged and swallowed.
            try
            {
                bool fMeasureCompleted = false;

                lock (lockSteeringWheelChange)
                {
                    var measurement = GetCalibrationAngle(m_deviceWheelBase, ref fMeasureCompleted,
                                                         alwaysExecute: alwaysExecute);

                    if (fMeasureCompleted && measurement.CalibrationAngle.HasValue
                        && CurrentCalibrationAngle != measurement.CalibrationAngle.Value
                        && jalnerioDeviceModel.BaseWheelData.CalibrationSettings != null)
                    {
                        CurrentCalibrationAngle = measurement.CalibrationAngle.Value;
                        GLOBAL.CalibrationAngle = CurrentCalibrationAngle;
                    }
                }
            }
            catch (Exception Ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("DalviDex: Exception in PushSteeringWheelCalibrationTOGCS: " + Ex.Message + Ex.InnerException?.ToString(), true);
            }
        }

        /// <summary>
        /// Measures the calibration angle and publishes the calibration settings when the measured angle changed.
        /// </summary>
        public void PushSteeringWheelCalibration(bool alwaysExecute = false)
        {
            // Here the change test compares measurement.Angle with currentAngle, not the
            // calibration angle. currentAngle is updated only after the event is published, so
            // measuring the same angle again publishes nothing. When the test passes,
            // CurrentCalibrationAngle is still overwritten with the calibration angle.
            try
            {
                bool fMeasureCompleted = false;

                lock (lockSteeringWheelChange)
                {
                    var measurement = GetCalibrationAngle(m_deviceWheelBase, ref fMeasureCompleted,
                                                        alwaysExecute: alwaysExecute);

                    if (fMeasureCompleted && measurement.CalibrationAngle.HasValue && currentAngle != measurement.Angle
                        && jalnerioDeviceModel.BaseWheelData.CalibrationSettings != null)
                    {
                        CurrentCalibrationAngle = measurement.CalibrationAngle.Value;

                        PublishCalibrationChangeEvent(jalnerioDeviceModel.BaseWheelData.CalibrationSettings);

                        currentAngle = measurement.Angle;
                    }
                }
            }
            catch (Exception Ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("DalviDex: Exception in PushSteeringWheelCalibration: " + Ex.Message + Ex.InnerException?.ToString(), true);
            }
        }

        /// <summary>
        /// One-shot: forces a measure and publishes the calibration settings whenever an angle was measured.
        /// </summary>
        public void PublishSteeringWheelCalibrationUpdate()
        {
            // alwaysExecute is fixed to true, and the settings are published whenever a
            // calibration angle came back. Unlike the two methods above, this one does not consult
            // fMeasureCompleted, currentAngle or the CalibrationSettings null test.
            try
            {
                bool fMeasureCompleted = false;

                lock (lockSteeringWheelChange)
                {
                    var measurement = GetCalibrationAngle(m_deviceWheelBase, ref fMeasureCompleted,
                                                         alwaysExecute: true);

                    if (measurement.CalibrationAngle.HasValue)
                    {
                        CurrentCalibrationAngle = measurement.CalibrationAngle.Value;
                        PublishCalibrationChangeEvent(jalnerioDeviceModel.BaseWheelData.CalibrationSettings);
                    }
                }
            }
            catch (Exception Ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("DalviDex: Exception in PushSteeringWheelCalibration: " + Ex.Message + Ex.InnerException?.ToString(), true);
            }
        }
        #endregion

        #region Delegate Read-Write USB Pedals

        /// <summary>
        /// 12-bit pedals use 4095 as full travel, and Podium pedals use 65535. Example: a raw
        /// lAxisX of 2048 on 12-bit pedals gives 2048 / 4095 * 100, about 50.01, passed to
        /// ToDecimalString with one decimal.
        /// </summary>
        private string PedalsUSBThrottlePressureApplied(ref bool isPedalsUSBThrottlePressureApplied)
        {
            string dThrottlePressureApplied = string.Empty;

            if (m_deviceUsbPedals == null)
                return dThrottlePressureApplied;

            // 12 bit pedals (Podium pedals use 16 bit)
            var state = m_deviceUsbPedals.DeviceStateData.lAxisX;

            if (sldThrottle != state)
            {
                // The full-scale value is chosen only when the reading changed; an unchanged
                // reading skips this block and returns an empty string.
                var readMaxLimit = 4095d;

                if (m_deviceUsbPedals.Sdk.PedalsType ==
                  JalnerioSdkDll.JalnerioSdkLibAdapter.FS_PEDALSTYPE.PODIUMPEDALS)
                {
                    readMaxLimit = 65535;
                }

                sldThrottle = state;

                var calculation = ((double)state / readMaxLimit * 100);
                writeLog($"dThrottle3811 {calculation}");

                dThrottlePressureApplied = DoubleExtensions.ToDecimalString(calculation, 1);

                isPedalsUSBThrottlePressureApplied = true;
            }

            return dThrottlePressureApplied;
        }

        private string PedalsUSBBrakePressureApplied(ref bool isPedalsUSBBrakePressureApplied)
        {
            string dbrakePressureApplied = string.Empty;

            if (m_deviceUsbPedals == null)
                return dbrakePressureApplied;

            var state = m_deviceUsbPedals.DeviceStateData.lAxisY;

            if (sldBrake != state)
            {
                // The brake uses 65535 only when the pedals report a brake load cell and the type
                // is CSLPLCK, CSLEPV2, CSLEPLC or PODIUMPEDALS; every other case uses 4095.
                // Example: a raw 32768 on such a load-cell set gives 32768 / 65535 * 100, about
                // 50.0.
                var readMaxLimit = 4095d;

                if (m_deviceUsbPedals.Sdk.HasPedalBrakeLoadCell)
                {
                    if (m_deviceUsbPedals.Sdk.PedalsType ==
                    JalnerioSdkDll.JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSLPLCK ||
                    m_deviceUsbPedals.Sdk.PedalsType ==
                    JalnerioSdkDll.JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSLEPV2 ||
                    m_deviceUsbPedals.Sdk.PedalsType ==
                    JalnerioSdkDll.JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSLEPLC ||
                    m_deviceUsbPedals.Sdk.PedalsType ==
                    JalnerioSdkDll.JalnerioSdkLibAdapter.FS_PEDALSTYPE.PODIUMPEDALS)
                    {
                        readMaxLimit = 65535;
                    }
                }

                sldBrake = state;

                var calculation = ((double)state / readMaxLimit * 100);
                writeLog($"dBrake3848 {calculation}");
                dbrakePressureApplied = DoubleExtensions.ToDecimalString(calculation, 1);

                isPedalsUSBBrakePressureApplied = true;
            }

            return dbrakePressureApplied;
        }

        private string PedalsUSBClutchPressureApplied(ref bool isPedalsUSBClutchPressureApplied)
        {
            string sclutchPressureApplied = string.Empty;

            if (m_deviceUsbPedals == null)
                return sclutchPressureApplied;

            var state = m_deviceUsbPedals.DeviceStateData.lAxisZ;

            if (sldClutch != state)
            {
                // Clutch scaling follows the throttle rule: 65535 for Podium pedals, 4095 for
                // everything else.
                var readMaxLimit = 4095d;

                if (m_deviceUsbPedals.Sdk.PedalsType ==
                   JalnerioSdkDll.JalnerioSdkLibAdapter.FS_PEDALSTYPE.PODIUMPEDALS)
                {
                    readMaxLimit = 65535;
                }

                sldClutch = state;

                var calculation = ((double)state / readMaxLimit * 100);
                writeLog($"dClutch3881 {calculation}");
                sclutchPressureApplied = DoubleExtensions.ToDecimalString(calculation, 1);

                isPedalsUSBClutchPressureApplied = true;
            }

            return sclutchPressureApplied;
        }

        /// <summary>
        /// The handbrake reads lAxisRx, scaled against 4090 and truncated to a whole percent. It
        /// shares the sldHandbrakePedalsUSB cache with the legacy handbrake reader. Example: a raw
        /// 2045 gives exactly "50".
        /// </summary>
        private string PedalsUSBHandbrakePressureApplied(ref bool isPedalsUSBHandbrakePressureApplied)
        {
            string sHandbrakePressureApplied = string.Empty;

            if (m_deviceUsbPedals == null)
                return sHandbrakePressureApplied;

            var state = m_deviceUsbPedals.DeviceStateData.lAxisRx;


            if (sldHandbrakePedalsUSB != state)
            {
                sldHandbrakePedalsUSB = state;

                sHandbrakePressureApplied = ((int)((double)state / 4090 * 100)).ToString();
                isPedalsUSBHandbrakePressureApplied = true;
            }

            return sHandbrakePressureApplied;
        }

        #endregion

        #region Setup and Repair

        /// <summary>
        /// Compares each held device's SymbolicLinkName with every HID in
        /// m_HidContainer.ListDevice, ignoring case; a device counts as present if any entry
        /// matches. A null device field is skipped and never released. Releases happen only after
        /// the whole list is scanned, and each device is handled on its own, so one missing device
        /// does not free the others. The method returns false only when an exception was caught and
        /// logged, and true otherwise, even when nothing was removed.
        /// </summary>
        private bool PrivateDeviceRemovalHandler()
        {
            try
            {
                bool fWheelBaseDetected = false;
                bool fUsbPedalDetected = false;
                bool fUsbShifterDetected = false;
                bool fUsbHandbrakeDetected = false;

                foreach (FSHid hid in m_HidContainer.ListDevice)
                {

                    if (m_deviceWheelBase != null)
                    {
                        if (String.Equals(hid.SymbolicLinkName, m_deviceWheelBase.Hid.SymbolicLinkName, StringComparison.OrdinalIgnoreCase))
                        {
     
                            fWheelBaseDetected = true;
                        }
                    }

                    if (m_deviceUsbPedals != null)
                    {
                        if (String.Equals(hid.SymbolicLinkName, m_deviceUsbPedals.Hid.SymbolicLinkName, StringComparison.OrdinalIgnoreCase))
                        {

                            fUsbPedalDetected = true;
                        }
                    }

                    if (m_deviceUsbShifter != null)
                    {
                        if (String.Equals(hid.SymbolicLinkName, m_deviceUsbShifter.Hid.SymbolicLinkName, StringComparison.OrdinalIgnoreCase))
                        {

                            fUsbShifterDetected = true;
                        }
                    }

                    if (m_deviceUsbHandbrake != null)
                    {
                        if (String.Equals(hid.SymbolicLinkName, m_deviceUsbHandbrake.Hid.SymbolicLinkName, StringComparison.OrdinalIgnoreCase))
                        {

                            fUsbHandbrakeDetected = true;
                        }
                    }
                }

                //If wheel is not present free it [Stop using HID]
                if (m_deviceWheelBase != null && fWheelBaseDetected == false)
                {

                    // The link name is logged before the release call.
                    LogHelper.LogHelper.Instance.LogAsync("---------------------- PrivateDeviceRemovalHandler DeviceWheel hid:" + m_deviceWheelBase.Hid.SymbolicLinkName, false);

                    PrivateDeviceWheelBaseRelease();
                }


                //If USB pedals is not present free it [Stop using HID]
                if (m_deviceUsbPedals != null && fUsbPedalDetected == false)
                {
                    LogHelper.LogHelper.Instance.LogAsync("---------------------- PrivateDeviceRemovalHandler DeviceUsbPedals hid:" + m_deviceUsbPedals.Hid.SymbolicLinkName, false);

                    PrivateDeviceUsbPedalsRelease();
                }


                if (m_deviceUsbShifter != null && fUsbShifterDetected == false)
                {
                    LogHelper.LogHelper.Instance.LogAsync("---------------------- PrivateDeviceRemovalHandler DeviceUsbShifter hid:" + m_deviceUsbShifter.Hid.SymbolicLinkName, false);

                    PrivateDeviceUsbShifterRelease();
                }


                if (m_deviceUsbHandbrake != null && fUsbHandbrakeDetected == false)
                {
                    LogHelper.LogHelper.Instance.LogAsync("---------------------- PrivateDeviceRemovalHandler DeviceUsbHandbrake hid:" + m_deviceUsbHandbrake.Hid.SymbolicLinkName, false);

                    PrivateDeviceUsbHandbrakeRelease();
                }
            }

            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: PrivateDeviceRemovalHandler: " + ex.Message + ex.InnerException?.ToString(), true);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true when the wheel base type is UNINITIALIZED or UNKNOWN, which the log treats
        /// as no connection to the filter driver. In that case it runs
        /// FSHid.SoftwareFirstInstallExecute with the base's product id and calls
        /// SetupRepairSuggest if that returns false. The result is true whether or not the install
        /// call succeeded, and false when no base is held or its type is known.
        /// </summary>
        private bool FilterDriverSanityCheck()
        {
            if (m_deviceWheelBase == null)
                return false;

            //Filter Driver Sanity check
            if (m_deviceWheelBase.Sdk.WheelBaseType == JalnerioSdkDll.JalnerioSdkLibAdapter.FS_WHEEL_TYPE.UNINITIALIZED || 
                m_deviceWheelBase.Sdk.WheelBaseType == JalnerioSdkDll.JalnerioSdkLibAdapter.FS_WHEEL_TYPE.UNKNOWN)
            {

                LogHelper.LogHelper.Instance.LogAsync("MainWindow::FilterDriverSanityCheck cannot connect to filter driver...SoftwareFirstInstallExecute...", false);

                if (!FSHid.SoftwareFirstInstallExecute((int)m_deviceWheelBase.Sdk.ProductId))
                {

                    SetupRepairSuggest();
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Relies on the order of FS_WHEEL_TYPE: any type from PWC through CSR inclusive, or any
        /// value above MAX, counts as old. Such a base is released before the log line is written,
        /// and true is returned. False means no base is held or its type is outside both ranges.
        /// </summary>
        private bool OldWheelsCheck()
        {
            if (m_deviceWheelBase == null)
                return false;

            //Check if Old Wheel CSR and Below
            if ((m_deviceWheelBase.Sdk.WheelBaseType >= JalnerioSdkDll.JalnerioSdkLibAdapter.FS_WHEEL_TYPE.PWC &&
                m_deviceWheelBase.Sdk.WheelBaseType <= JalnerioSdkDll.JalnerioSdkLibAdapter.FS_WHEEL_TYPE.CSR) ||
                (m_deviceWheelBase.Sdk.WheelBaseType > JalnerioSdkDll.JalnerioSdkLibAdapter.FS_WHEEL_TYPE.MAX))
            {

                PrivateDeviceWheelBaseRelease();

                LogHelper.LogHelper.Instance.LogAsync("MainWindow::Window_Activated old Wheel Base connected", false);

                return true;
            }

            return false;
        }

        private void SetupRepairSuggest()
        {
            string strMsg = "An error has been encountered which prevents the Wheel Base from working properly. When clicking \"OK\" the driver will attempt to repair itself and solve the problem." +
                "\n\n" +
                "Please close now OneJalnerio or any game which is using the Jalnerio Wheel before clicking \"OK\".";
        }
        #endregion

        /// <summary>
        /// Sets the Wheel Base mode when the base supports switching between PC and PC COMP mode.
        /// </summary>
        /// <param name="model">Mode is 'PC' or 'PCComp'</param>
        public void WheelBaseModeSet(DalviDex.Model.WheelBaseModeModel model)
        {
            // A null model, or a missing base or Sdk, is logged and the method returns without
            // writing anything to the device.
            if (model == null || m_deviceWheelBase?.Sdk == null)
            {
                LogHelper.LogHelper.Instance.LogAsync($"JalnerioMain::WheelBaseModeSet ignored: no wheel base", true);
                return;
            }

            FSDeviceSdk sdk = m_deviceWheelBase.Sdk;
            // Only a base whose Sdk reports IsWheelBaseModeSwitchable accepts a mode change.
            if (!sdk.IsWheelBaseModeSwitchable)
            {
                LogHelper.LogHelper.Instance.LogAsync($"JalnerioMain::WheelBaseModeSet ignored: base does not support PC COMP mode", true);
                return;
            }

            // Mode strings are compared exactly, so case matters. "PCComp" selects comp mode, "PC"
            // selects the other mode, and any other text, including null, is logged and ignored.
            bool comp = model.Mode == "PCComp";
            if (!comp && model.Mode != "PC")
            {
                LogHelper.LogHelper.Instance.LogAsync($"JalnerioMain::WheelBaseModeSet ignored: unknown mode " + model.Mode, true);
                return;
            }

            // Nothing to do when the base is already in the requested mode.
            if (comp == sdk.IsWheelBaseCompCSWV25)
            {
                return;
            }

            // Passes true for PCComp and false for PC. This line is reached only when the
            // requested mode differs from the one IsWheelBaseCompCSWV25 reports.
            sdk.WheelBaseModeSet(comp);
        }
    }
}
