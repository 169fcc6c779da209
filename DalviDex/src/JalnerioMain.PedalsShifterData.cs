/*
 * Reads the connected wheel base, USB pedals and shifter through their SDK objects and copies
 * flags, setting ranges and tuning values into display models, mostly the shared device model from
 * JalnerioDeviceInstanceCreator.Instance held in jalnerioDeviceModel. Pedal reading takes one of two
 * paths: when m_deviceUsbPedals exists, PopulatePedalsData hands off to PopulateUSBPedalsData,
 * otherwise it reads the wheel base. Both paths reuse the existing PedalsData object, so fields
 * they leave alone keep earlier values. Podium pedal data is read under a lock into a fresh model,
 * with each response curve falling back to built-in points when the device's points fail a
 * per-index check. A missing firmware version starts at most one background task that rereads
 * every three seconds and publishes the first good result.
 */
using System.Text.Json;
using LogHelper;
using static JalnerioSdkDll.JalnerioSdkLibAdapter;
using DalviDex.Model;

namespace DalviDex
{
    /// <summary>
    /// Central class for the entire Jalnerio SDK example
    /// 
    /// In this file all information contained in the library JalnerioSdkLib comes together.
    /// </summary>
    public partial class JalnerioMain: IDisposable
    {        
        
        #region Methods

        /// <summary>
        /// This function updates the data of the USB pedals.
        /// </summary>
        private PedalsModel PopulateUSBPedalsData()
        {
            FSDevice device = m_deviceUsbPedals;
            // Reuses the existing PedalsData object when there is one, so fields this method does
            // not assign, such as pressures written elsewhere, keep their last values; only a
            // missing model yields a fresh PedalsModel.
            PedalsModel pedalsModel = jalnerioDeviceModel.PedalsData == null ? new PedalsModel() : jalnerioDeviceModel.PedalsData;
            // With no USB pedals device the model is returned as it is, without reading any SDK
            // values.
            if (device == null)
            {
                return pedalsModel;
            }

            // Pedals on USB take over brake force, brake limit and brake gain, so the wheel-base
            // versions of those controls are hidden and disabled; when the pedals are not on USB
            // these six flags are left as they were.
            if (device.Sdk != null && device.Sdk.IsPedalsConnectedViaUsb)
            {               
                pedalsModel.IsBRFVisibleWB = false;
                pedalsModel.IsBRFEnabledWB = false;
                pedalsModel.IsBLIVisibleWB = false;
                pedalsModel.IsBLIEnabledWB = false;
                pedalsModel.IsBRGVisibleWB = false;
                pedalsModel.IsBRGEnabledWB = false;
            }

            pedalsModel.IsUsbPedalsViaAdapter = m_deviceUsbPedals.Sdk.IsUsbPedalsViaAdapter;
            pedalsModel.BRFTickFrequency = device.Sdk.BRFTickFrequency;
            // Visibility of wheel-base-only pedals comes from the side panel, not from the SDK.
            pedalsModel.WbPedalsVisibility = m_sidepanel.WbPedalsVisibility; //Check for Wheel Base only Pedals is Present or Not

            pedalsModel.HasPedalBrakeRumbleMotors = device.Sdk.HasPedalBrakeRumbleMotors;
            pedalsModel.HasWbPedalBrakeRumbleMotors = device.Sdk.HasWbPedalBrakeRumbleMotors;
            pedalsModel.IsPedalsToggleEnabled = device.Sdk.IsPedalsToggleEnabled;
            pedalsModel.IsPedalsConnectedViaUsb = device.Sdk.IsPedalsConnectedViaUsb;
            pedalsModel.IsCombinedPedalsEnabled = device.Sdk.IsCombinedPedalsEnabled;
            pedalsModel.HasPedalsManualCalibration = device.Sdk.HasPedalsManualCalibration;
            pedalsModel.HasPedalsUsbManualCalibration = device.Sdk.HasUsbPedalsManualCalibration;

            pedalsModel.HasWbTestCommands = device.Sdk.HasWbTestCommands;
			pedalsModel.HasWbPedalThrottleRumbleMotors =  device.Sdk.HasWbPedalThrottleRumbleMotors;
			pedalsModel.HasPedalThrottleRumbleMotors = device.Sdk.HasPedalThrottleRumbleMotors;
            pedalsModel.IsUsbPedalsManualModeEnabled = device.Sdk.IsUsbPedalsManualModeEnabled;
            pedalsModel.IsWheelBaseHandbrakeConnected = m_deviceUsbPedals != null ? m_deviceUsbPedals.Sdk.IsWheelBaseHandbrakeConnected : false;
            pedalsModel.IsBrakeMaxVisible = m_deviceUsbPedals != null ? m_deviceUsbPedals.Sdk.IsBrakeMaxVisible : false;
            pedalsModel.PedalsType = (int)device.Sdk.PedalsType;
            // Slider ranges and tick steps for every pedal come from Settings, with the same
            // values as the wheel-base path, so changing a range there changes both displays.
            pedalsModel.ThrottleMaximum = Settings.ThrottleMaximum;
            pedalsModel.ThrottleMinimum = Settings.ThrottleMinimum;
            pedalsModel.ThrottleTickFrequency = Settings.ThrottleTickFrequency;
            pedalsModel.ClutchMaximum = Settings.ClutchMaximum;
            pedalsModel.ClutchMinimum = Settings.ClutchMinimum;
            pedalsModel.ClutchTickFrequency = Settings.ClutchTickFrequency;
            pedalsModel.BrakeMaximum = Settings.BrakeMaximum;
            pedalsModel.BrakeMinimum = Settings.BrakeMinimum;
            pedalsModel.BrakeTickFrequency = Settings.BrakeTickFrequency;
            pedalsModel.CombinedPedalsMaximum = Settings.CombinedPedalsMaximum;
            pedalsModel.CombinedPedalsMinimum = Settings.CombinedPedalsMinimum;
            pedalsModel.CombinedPedalsTickFrequency = Settings.CombinedPedalsTickFrequency;
            pedalsModel.ClutchCombinedMaximum = Settings.ClutchCombinedMaximum;
            pedalsModel.ClutchCombinedMinimum = Settings.ClutchCombinedMinimum;
            pedalsModel.ClutchCombinedTickFrequency = Settings.ClutchCombinedTickFrequency;

            string vPedalSeries = string.Empty;
            string vPedalType = string.Empty;
            // Util.PedalsNameGet maps the numeric pedal type to a display name and returns series
            // and type names through the out parameters; the empty initial values are overwritten
            // by the call.
            pedalsModel.PedalName = Util.PedalsNameGet((int)device.Sdk.PedalsType, out vPedalSeries, out vPedalType);
            pedalsModel.PedalSeries = vPedalSeries;
            pedalsModel.PedalTypeName = vPedalType;
            if (jalnerioDeviceModel != null && jalnerioDeviceModel.PedalsData != null)
            {
                pedalsModel.BrakePressureApplied = jalnerioDeviceModel.PedalsData.BrakePressureApplied;
            }

            // The handbrake pressure display is reset to "0" on every refresh rather than carried
            // over.
            pedalsModel.HandBrakePressureApplied = "0";

            // PDP pedals show the USB brake force control only while BRF is in use and manual mode
            // is off; when PedalsData was reused, that manual-mode flag is the SDK value assigned
            // above, because pedalsModel and PedalsData are then the same object.
            if (m_deviceUsbPedals != null && m_deviceUsbPedals.Sdk != null
                && m_deviceUsbPedals.Sdk.PedalsType == (uint)FS_PEDALS_TYPE.FS_PEDALSTYPE_PDP
                && m_deviceUsbPedals.Sdk.IsBRFUsed
                && jalnerioDeviceModel != null
                && jalnerioDeviceModel.PedalsData != null
                && !jalnerioDeviceModel.PedalsData.IsUsbPedalsManualModeEnabled)
            {
                pedalsModel.IsBRFVisibleUSB = true;
                pedalsModel.IsBRFEnabledUSB = true;
                pedalsModel.BRFTickFrequencyUSB = 1;
            }
            else if (m_deviceUsbPedals != null && m_deviceUsbPedals.Sdk != null
                && m_deviceUsbPedals.Sdk.PedalsType != (uint)FS_PEDALS_TYPE.FS_PEDALSTYPE_PDP)
            {
                // For other pedal types the control is shown when BRF is not in use and any one
                // source offers it: a tuning menu with SimplifiedMode 0, a tuning-menu BRF entry,
                // or USB pedals with a brake load cell. Nothing in this method sets these flags
                // back to false, so on a reused model a true value from an earlier call stays.
                if ((m_deviceUsbPedals.Sdk.WheelTuningMenu != null && m_deviceUsbPedals.Sdk.WheelTuningMenu.SimplifiedMode == 0 && !m_deviceUsbPedals.Sdk.IsBRFUsed)
                    || (m_deviceUsbPedals.Sdk.HasTuningMenuBrf && !m_deviceUsbPedals.Sdk.IsBRFUsed)
                    || (!m_deviceUsbPedals.Sdk.IsBRFUsed && m_deviceUsbPedals.Sdk.IsPedalsConnectedViaUsb && m_deviceUsbPedals.Sdk.HasPedalBrakeLoadCell))
                {
                    pedalsModel.IsBRFVisibleUSB = true;
                    pedalsModel.IsBRFEnabledUSB = true;
                    pedalsModel.BRFTickFrequencyUSB = 1;
                }
            }

            return pedalsModel;
        }

        /// <summary>
        /// This function updates the Pedals tuning settings of the wheelbase.
        /// </summary>
        public PedalsTuningSetting PopulatePedalsTuningSettings()
        {
            FSDevice device = m_deviceWheelBase;
            // Returns null, not an empty setting, when there is no wheel base or its SDK object is
            // missing, so callers must check the result.
            if (device == null || device.Sdk == null)
            {
                return null;
            }
            // Works on the shared PedalsTuningSetting instance in place; the caller gets that same
            // object back.
            PedalsTuningSetting pedalsTuningSettingModel = jalnerioDeviceModel.PedalsTuningSetting;
            if (device.Sdk.WheelTuningMenu != null)
            {
                // BRF, BRG, BLI and the three PC values are copied from the wheel-base tuning menu
                // only when no USB pedals are attached; with USB pedals the model is returned
                // untouched.
                if (m_deviceUsbPedals == null)
                {
                    pedalsTuningSettingModel.BRF = device.Sdk.WheelTuningMenu.BRF;
                    pedalsTuningSettingModel.BRG = device.Sdk.WheelTuningMenu.BRG;
                    pedalsTuningSettingModel.BLI = device.Sdk.WheelTuningMenu.BLI;
                    pedalsTuningSettingModel.BPC = device.Sdk.WheelTuningMenu.BPC;
                    pedalsTuningSettingModel.CPC = device.Sdk.WheelTuningMenu.CPC;
                    pedalsTuningSettingModel.TPC = device.Sdk.WheelTuningMenu.TPC;
                }
            }
            //Pedal Settings
            if (m_deviceUsbPedals == null)
            {
                // The change event goes out only in the wheel-base case, and it fires even when
                // WheelTuningMenu was null and nothing was copied.
                PublishPedalsTuningSettingsChangeEvent(pedalsTuningSettingModel);
            }

            return pedalsTuningSettingModel;
        }

        /// <summary>
        /// This function updates the Pedals data of the wheelbase.
        /// </summary>
        private PedalsModel PopulatePedalsData()
        {
            // USB pedals take priority: their presence sends the whole refresh to
            // PopulateUSBPedalsData, and nothing here reads the wheel base.
            if (m_deviceUsbPedals != null)
            {
                return PopulateUSBPedalsData();
            }
            FSDevice device = m_deviceWheelBase;
            PedalsModel pedalsModel = jalnerioDeviceModel.PedalsData == null ? new PedalsModel() : jalnerioDeviceModel.PedalsData;
            if (device == null)
            {
                return pedalsModel;
            }

            pedalsModel.BRFTickFrequency = device.Sdk.BRFTickFrequency;
            pedalsModel.WbPedalsVisibility = m_sidepanel.WbPedalsVisibility; //Check for Wheel Base only Pedals is Present or Not

            pedalsModel.HasPedalBrakeRumbleMotors = device.Sdk.HasPedalBrakeRumbleMotors;
            pedalsModel.HasWbPedalBrakeRumbleMotors = device.Sdk.HasWbPedalBrakeRumbleMotors;
            pedalsModel.IsManualModeEnabled = device.Sdk.IsWbPedalsManualModeEnabled;
            pedalsModel.IsPedalsToggleEnabled = device.Sdk.IsPedalsToggleEnabled;
            pedalsModel.IsCombinedPedalsEnabled = device.Sdk.IsCombinedPedalsEnabled;
            // Without UIElementsProperties the six wheel-base visibility and enable flags keep
            // whatever the reused model held.
            if (device.Sdk.UIElementsProperties != null)
            {
                pedalsModel.IsBRFVisibleWB = device.Sdk.UIElementsProperties.IsBRFVisibleWB;
                pedalsModel.IsBRFEnabledWB = device.Sdk.UIElementsProperties.IsBRFEnabledWB;
                pedalsModel.IsBRGVisibleWB = device.Sdk.UIElementsProperties.IsBRGVisibleWB;
                pedalsModel.IsBRGEnabledWB = device.Sdk.UIElementsProperties.IsBRGEnabledWB;
                pedalsModel.IsBLIVisibleWB = device.Sdk.UIElementsProperties.IsBLIVisibleWB;
                pedalsModel.IsBLIEnabledWB = device.Sdk.UIElementsProperties.IsBLIEnabledWB;
            }
            // BRG and BLI ranges are filled only on this wheel-base path; the USB path leaves them
            // as they were.
            pedalsModel.BRGMaximum = Settings.BRGMaximum;
            pedalsModel.BRGMinimum = Settings.BRGMinimum;
            pedalsModel.BRGFrequency = device.Sdk.BRGTickFrequency;
            pedalsModel.HasPedalsManualCalibration = device.Sdk.HasPedalsManualCalibration; //For Calibration Scope
            pedalsModel.HasPedalsUsbManualCalibration = device.Sdk.HasUsbPedalsManualCalibration; //For Calibration Scope
            pedalsModel.HasWbTestCommands = device.Sdk.HasWbTestCommands;
			pedalsModel.HasWbPedalThrottleRumbleMotors = device.Sdk.HasWbPedalThrottleRumbleMotors;
			pedalsModel.HasPedalThrottleRumbleMotors = device.Sdk.HasPedalThrottleRumbleMotors;
            // This path runs only when m_deviceUsbPedals is null, so both flags are always set to
            // false here.
            pedalsModel.IsWheelBaseHandbrakeConnected = m_deviceUsbPedals != null ? m_deviceUsbPedals.Sdk.IsWheelBaseHandbrakeConnected : false;
            pedalsModel.IsBrakeMaxVisible = m_deviceUsbPedals != null ? m_deviceUsbPedals.Sdk.IsBrakeMaxVisible : false;
            pedalsModel.PedalsType = (int)device.Sdk.PedalsType;
            pedalsModel.ThrottleMaximum = Settings.ThrottleMaximum;
            pedalsModel.ThrottleMinimum = Settings.ThrottleMinimum;
            pedalsModel.ThrottleTickFrequency = Settings.ThrottleTickFrequency;
            pedalsModel.ClutchMaximum = Settings.ClutchMaximum;
            pedalsModel.ClutchMinimum = Settings.ClutchMinimum;
            pedalsModel.ClutchTickFrequency = Settings.ClutchTickFrequency;
            pedalsModel.BrakeMaximum = Settings.BrakeMaximum;
            pedalsModel.BrakeMinimum = Settings.BrakeMinimum;
            pedalsModel.BrakeTickFrequency = Settings.BrakeTickFrequency;
            pedalsModel.CombinedPedalsMaximum = Settings.CombinedPedalsMaximum;
            pedalsModel.CombinedPedalsMinimum = Settings.CombinedPedalsMinimum;
            pedalsModel.CombinedPedalsTickFrequency = Settings.CombinedPedalsTickFrequency;
            pedalsModel.ClutchCombinedMaximum = Settings.ClutchCombinedMaximum;
            pedalsModel.ClutchCombinedMinimum = Settings.ClutchCombinedMinimum;
            pedalsModel.ClutchCombinedTickFrequency = Settings.ClutchCombinedTickFrequency;

            string vPedalSeries = string.Empty;
            string vPedalType = string.Empty;
            pedalsModel.PedalName = Util.PedalsNameGet((int)device.Sdk.PedalsType, out vPedalSeries, out vPedalType);
            pedalsModel.PedalSeries = vPedalSeries;
            pedalsModel.PedalTypeName = vPedalType;
            pedalsModel.BLIFrequency = Settings.BLITickFrequency;
            pedalsModel.BLIMaximum = Settings.BLIMaximum;
            pedalsModel.BLIMinimum = Settings.BLIMinimum;
            if (jalnerioDeviceModel.PedalsData != null)
            {
                pedalsModel.BrakePressureApplied = jalnerioDeviceModel.PedalsData.BrakePressureApplied;
            }

            return pedalsModel;
        }

        // Called when the first read returned firmware "0.0.0.0" or nothing.
        // Retries the read in the background a few times until a firmware version is available.
        private void PodiumPedalsFirmwareRetryIfMissing(PodiumPedalsOutputModel podiumPedal)
        {
            if (!IsPodiumPedalsFirmwareMissing(podiumPedal))
            {
                return;
            }

            // Allow only one retry task per service instance
            if (System.Threading.Interlocked.Exchange(ref _podiumPedalsRetryRunning, 1) == 1)
            {
                // Reached when Interlocked.Exchange found the flag already at 1, meaning another
                // retry task holds it; that task clears it in its finally block.
                return;
            }

            // The task is started and discarded, so the caller never waits for it; exceptions are
            // caught inside the task and logged.
            _ = Task.Run(async () =>
            {
                try
                {
                    // Ten attempts three seconds apart, each delay coming before its read: the
                    // first read happens 3 s after the call and the last at about 30 s. After that
                    // the task ends without publishing if the version is still missing.
                    const int maxRetries = 10;
                    const int retryIntervalMs = 3000;
                    for (int attempt = 1; attempt <= maxRetries; attempt++)
                    {
                        await Task.Delay(retryIntervalMs);

                        // Stop retrying if pedals type has changed (device disconnected or switched)
                        if (jalnerioDeviceModel?.PedalsData?.PedalTypeName != "FS_PEDALSTYPE_PDP")
                        {
                            // A null jalnerioDeviceModel or PedalsData gives a null name, which also
                            // fails the comparison and ends the task.
                            return;
                        }

                        // Each retry rereads everything through PopulatePodiumPedalsData, which
                        // takes the podium lock, so the task's reads never interleave with another
                        // call to that method.
                        PodiumPedalsOutputModel retry = PopulatePodiumPedalsData();
                        if (!IsPodiumPedalsFirmwareMissing(retry))
                        {
                            LogHelper.LogHelper.Instance.LogAsync(
                                "JalnerioMain: Podium Pedals FW read on retry " + attempt + ": " + retry.PodiumPedalsFirmwareVersion, false);
                            // Only a good result is published; attempts that still lack a version
                            // publish nothing.
                            PublishPodiumPedalsEvent(retry);
                            return;
                        }
                    }
                }
                catch (Exception e)
                {
                    LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: PodiumPedalsFirmwareRetryIfMissing " + e.Message, true);
                }
                finally
                {
                    // Clearing the flag in finally, whether the task succeeded, stopped early or
                    // failed, lets a later missing read start a new task.
                    System.Threading.Interlocked.Exchange(ref _podiumPedalsRetryRunning, 0);
                }
            });
        }

        private static bool IsPodiumPedalsFirmwareMissing(PodiumPedalsOutputModel podiumPedal)
        {
            return podiumPedal == null
                || string.IsNullOrEmpty(podiumPedal.PodiumPedalsFirmwareVersion)
                || podiumPedal.PodiumPedalsFirmwareVersion == "0.0.0.0";
        }

        /// <summary>
        /// This function updates the data of the Podium Pedals
        /// It is called when the Podium Pedals are detected
        /// </summary>
        private PodiumPedalsOutputModel PopulatePodiumPedalsData()
        {
            // A fresh model is built on every call, so nothing carries over from earlier reads.
            PodiumPedalsOutputModel podiumPedalsModel = new PodiumPedalsOutputModel();
            try
            {
                // The lock on _podiumPedalsObj keeps the retry task and other callers from
                // interleaving this series of SDK reads.
                lock (_podiumPedalsObj)
                {
                    // Use USB pedals device if available, otherwise fall back to the wheelbase device.
                    FSDevice device = m_deviceUsbPedals ?? m_deviceWheelBase;
                    // The three pedal parts are created before the device check, so every return
                    // hands back non-null Throttle, Brake and Clutch objects.
                    podiumPedalsModel.Throttle = new PodiumPedalsOutputCharacteristics();
                    podiumPedalsModel.Brake = new PodiumPedalsOutputCharacteristics();
                    podiumPedalsModel.Clutch = new PodiumPedalsOutputCharacteristics();

                    if (device == null || device.Sdk == null)
                    {
                        // Without a usable device the empty model is returned with no firmware
                        // version, which IsPodiumPedalsFirmwareMissing treats as missing.
                        return podiumPedalsModel;
                    }

                    FS_PP_CALIBRATION_RESULT pp_calibration = new FS_PP_CALIBRATION_RESULT();

                    podiumPedalsModel.BRF = device.Sdk.PPGetBrakeForce();
                    podiumPedalsModel.Throttle.CurveIndex = device.Sdk.PPGetSelectedCurve(FS_PEDAL_TYPE.FS_PEDAL_TYPE_THROTTLE);
                    podiumPedalsModel.Brake.CurveIndex = device.Sdk.PPGetSelectedCurve(FS_PEDAL_TYPE.FS_PEDAL_TYPE_BRAKE);
                    podiumPedalsModel.Clutch.CurveIndex = device.Sdk.PPGetSelectedCurve(FS_PEDAL_TYPE.FS_PEDAL_TYPE_CLUTCH);

                    pp_calibration = device.Sdk.PPGetEndpointData();

                    FS_FIRMWARE_VERSION fw_pedals = device.Sdk.PPGetFirmwareVersion();

                    podiumPedalsModel.PodiumPedalsFirmwareVersion = $"{fw_pedals.Major}.{fw_pedals.Minor}.{fw_pedals.Patch}.{fw_pedals.Revision}";

                    // Only the first nNumPedals entries of PedalData are read; each is matched by
                    // its Pedal value, and entries of any other type are skipped, leaving those
                    // limits at their initial values.
                    for (int i = 0; i < pp_calibration.nNumPedals; i++)
                    {
                        if((int)pp_calibration.PedalData[i].Pedal == 0)
                        {
                            podiumPedalsModel.Throttle.MechanicalLimitMin = pp_calibration.PedalData[i].nMinValue;
                            // Example: nMinValue 5 with nMaxValue 0 gives limits 5 and 100, while
                            // nMaxValue 80 is kept as 80.
                            podiumPedalsModel.Throttle.MechanicalLimitMax = pp_calibration.PedalData[i].nMaxValue == 0 ? 100 : pp_calibration.PedalData[i].nMaxValue; //a Max Endpoint of 0 is handled as the default value of 100
                        }
                        else if (pp_calibration.PedalData[i].Pedal == FS_PEDAL_TYPE.FS_PEDAL_TYPE_BRAKE)
                        {
                            podiumPedalsModel.Brake.MechanicalLimitMin = pp_calibration.PedalData[i].nMinValue;
                            podiumPedalsModel.Brake.MechanicalLimitMax = pp_calibration.PedalData[i].nMaxValue == 0 ? 100 : pp_calibration.PedalData[i].nMaxValue; //a Max Endpoint of 0 is handled as the default value of 100
                        }
                        else if (pp_calibration.PedalData[i].Pedal == FS_PEDAL_TYPE.FS_PEDAL_TYPE_CLUTCH)
                        {
                            podiumPedalsModel.Clutch.MechanicalLimitMin = pp_calibration.PedalData[i].nMinValue;
                            podiumPedalsModel.Clutch.MechanicalLimitMax = pp_calibration.PedalData[i].nMaxValue == 0 ? 100 : pp_calibration.PedalData[i].nMaxValue; //a Max Endpoint of 0 is handled as the default value of 100
                        }
                    }

                    // Each pedal gets six curves, indexes 0 to 5, read from the SDK and passed
                    // with their index, so PopulatePodiumCustomCurveModel can check them and
                    // supply defaults.
                    podiumPedalsModel.Throttle.Curve0 = PopulatePodiumCustomCurveModel(device.Sdk.PPGetCurvePoints(FS_PEDAL_TYPE.FS_PEDAL_TYPE_THROTTLE, 0), 0);
                    podiumPedalsModel.Throttle.Curve1 = PopulatePodiumCustomCurveModel(device.Sdk.PPGetCurvePoints(FS_PEDAL_TYPE.FS_PEDAL_TYPE_THROTTLE, 1), 1);
                    podiumPedalsModel.Throttle.Curve2 = PopulatePodiumCustomCurveModel(device.Sdk.PPGetCurvePoints(FS_PEDAL_TYPE.FS_PEDAL_TYPE_THROTTLE, 2), 2);
                    podiumPedalsModel.Throttle.Curve3 = PopulatePodiumCustomCurveModel(device.Sdk.PPGetCurvePoints(FS_PEDAL_TYPE.FS_PEDAL_TYPE_THROTTLE, 3), 3);
                    podiumPedalsModel.Throttle.Curve4 = PopulatePodiumCustomCurveModel(device.Sdk.PPGetCurvePoints(FS_PEDAL_TYPE.FS_PEDAL_TYPE_THROTTLE, 4), 4);
                    podiumPedalsModel.Throttle.Curve5 = PopulatePodiumCustomCurveModel(device.Sdk.PPGetCurvePoints(FS_PEDAL_TYPE.FS_PEDAL_TYPE_THROTTLE, 5), 5);

                    podiumPedalsModel.Brake.Curve0 = PopulatePodiumCustomCurveModel(device.Sdk.PPGetCurvePoints(FS_PEDAL_TYPE.FS_PEDAL_TYPE_BRAKE, 0), 0);
                    podiumPedalsModel.Brake.Curve1 = PopulatePodiumCustomCurveModel(device.Sdk.PPGetCurvePoints(FS_PEDAL_TYPE.FS_PEDAL_TYPE_BRAKE, 1), 1);
                    podiumPedalsModel.Brake.Curve2 = PopulatePodiumCustomCurveModel(device.Sdk.PPGetCurvePoints(FS_PEDAL_TYPE.FS_PEDAL_TYPE_BRAKE, 2), 2);
                    podiumPedalsModel.Brake.Curve3 = PopulatePodiumCustomCurveModel(device.Sdk.PPGetCurvePoints(FS_PEDAL_TYPE.FS_PEDAL_TYPE_BRAKE, 3), 3);
                    podiumPedalsModel.Brake.Curve4 = PopulatePodiumCustomCurveModel(device.Sdk.PPGetCurvePoints(FS_PEDAL_TYPE.FS_PEDAL_TYPE_BRAKE, 4), 4);
                    podiumPedalsModel.Brake.Curve5 = PopulatePodiumCustomCurveModel(device.Sdk.PPGetCurvePoints(FS_PEDAL_TYPE.FS_PEDAL_TYPE_BRAKE, 5), 5);

                    podiumPedalsModel.Clutch.Curve0 = PopulatePodiumCustomCurveModel(device.Sdk.PPGetCurvePoints(FS_PEDAL_TYPE.FS_PEDAL_TYPE_CLUTCH, 0), 0);
                    podiumPedalsModel.Clutch.Curve1 = PopulatePodiumCustomCurveModel(device.Sdk.PPGetCurvePoints(FS_PEDAL_TYPE.FS_PEDAL_TYPE_CLUTCH, 1), 1);
                    podiumPedalsModel.Clutch.Curve2 = PopulatePodiumCustomCurveModel(device.Sdk.PPGetCurvePoints(FS_PEDAL_TYPE.FS_PEDAL_TYPE_CLUTCH, 2), 2);
                    podiumPedalsModel.Clutch.Curve3 = PopulatePodiumCustomCurveModel(device.Sdk.PPGetCurvePoints(FS_PEDAL_TYPE.FS_PEDAL_TYPE_CLUTCH, 3), 3);
                    podiumPedalsModel.Clutch.Curve4 = PopulatePodiumCustomCurveModel(device.Sdk.PPGetCurvePoints(FS_PEDAL_TYPE.FS_PEDAL_TYPE_CLUTCH, 4), 4);
                    podiumPedalsModel.Clutch.Curve5 = PopulatePodiumCustomCurveModel(device.Sdk.PPGetCurvePoints(FS_PEDAL_TYPE.FS_PEDAL_TYPE_CLUTCH, 5), 5);

                    return podiumPedalsModel;
                }
            }
            catch (Exception e)
            {
                // Any SDK error is logged with its inner exception and the partly filled model is
                // returned; a failure before the firmware read leaves the version null, which
                // counts as missing.
                LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: PopulatePodiumPedalsData :" + e.ToString() + e.InnerException?.ToString(), true);
            }

            return podiumPedalsModel;
        }

        private PodiumPedalsCustomCurve PopulatePodiumCustomCurveModel(FS_PEDAL_CUSTOM_CURVE curve, int curveIdx)
        {
            PodiumPedalsCustomCurve podiumPedalsCustomCurve = new PodiumPedalsCustomCurve();

            int nNumPoints = curve.nNumPoints;
            // Validity depends on the index: curve 3 must report exactly one point and every other
            // index more than one. Example: curve 0 with 6 points is copied, while curve 0 with 1
            // point, or curve 3 with 6, falls back to the defaults, which replace this array.
            podiumPedalsCustomCurve.Points = new PodiumPedalsPoint[nNumPoints];

            // if curve is custom and points returned from DLL are valid
            // else return default curve points
            if ((curveIdx == 3 && nNumPoints == 1) || (curveIdx != 3 && nNumPoints > 1))
            {
                //correct points
                podiumPedalsCustomCurve.nNumPoints = nNumPoints;
                for (int i = 0; i < nNumPoints; i++)
                {
                    PodiumPedalsPoint point = new PodiumPedalsPoint();
                    // Device coordinates are converted to int for the display model.
                    point.x = (int)curve.Points[i].x;
                    point.y = (int)curve.Points[i].y;
                    podiumPedalsCustomCurve.Points[i] = point;
                }
            }
            else
            {
                //default points
                if(curveIdx == 0)
                { 
                    // Default curve 0 places each point at y equal to x, from 17 up to 100 in six
                    // steps.
                    podiumPedalsCustomCurve.Points = new PodiumPedalsPoint[]
                    { 
                        new PodiumPedalsPoint() { x=17, y=17 }, 
                        new PodiumPedalsPoint() { x=33, y=33 }, 
                        new PodiumPedalsPoint() { x=50, y=50 }, 
                        new PodiumPedalsPoint() { x=67, y=67 }, 
                        new PodiumPedalsPoint() { x=83, y=83 }, 
                        new PodiumPedalsPoint() { x=100, y=100 } 
                    };
                    podiumPedalsCustomCurve.nNumPoints = 6;
                }
                else if (curveIdx == 1)
                {
                    // Default curve 1 keeps y below x until both reach 100; curve 4 uses the same
                    // six points.
                    podiumPedalsCustomCurve.Points = new PodiumPedalsPoint[]
                    { 
                        new PodiumPedalsPoint() { x=17, y=7 }, 
                        new PodiumPedalsPoint() { x=33, y=18 }, 
                        new PodiumPedalsPoint() { x=50, y=33 }, 
                        new PodiumPedalsPoint() { x=67, y=52 }, 
                        new PodiumPedalsPoint() { x=83, y=73 }, 
                        new PodiumPedalsPoint() { x=100, y=100 } 
                    };
                    podiumPedalsCustomCurve.nNumPoints = 6;
                }
                else if (curveIdx == 2)
                {
                    // Default curve 2 keeps y above x until both reach 100; curve 5 uses the same
                    // six points.
                    podiumPedalsCustomCurve.Points = new PodiumPedalsPoint[]
                    { 
                        new PodiumPedalsPoint() { x=17, y=30 }, 
                        new PodiumPedalsPoint() { x=33, y=50 }, 
                        new PodiumPedalsPoint() { x=50, y=67 }, 
                        new PodiumPedalsPoint() { x=67, y=80 }, 
                        new PodiumPedalsPoint() { x=83, y=90 }, 
                        new PodiumPedalsPoint() { x=100, y=100 } 
                    };
                    podiumPedalsCustomCurve.nNumPoints = 6;
                }
                else if(curveIdx == 3)
                {
                    // Curve 3's default is a single point at (100, 100), the one-point shape that
                    // its check requires.
                    podiumPedalsCustomCurve.Points = new PodiumPedalsPoint[]
                    { 
                        new PodiumPedalsPoint() { x=100, y=100 } 
                    };
                    podiumPedalsCustomCurve.nNumPoints = 1;
                }
                else if(curveIdx == 4)
                {
                    podiumPedalsCustomCurve.Points = new PodiumPedalsPoint[]
                    { 
                        new PodiumPedalsPoint() { x=17, y=7 }, 
                        new PodiumPedalsPoint() { x=33, y=18 }, 
                        new PodiumPedalsPoint() { x=50, y=33 }, 
                        new PodiumPedalsPoint() { x=67, y=52 }, 
                        new PodiumPedalsPoint() { x=83, y=73 }, 
                        new PodiumPedalsPoint() { x=100, y=100 } 
                    };
                    podiumPedalsCustomCurve.nNumPoints = 6;
                }
                else if(curveIdx == 5)
                {
                    podiumPedalsCustomCurve.Points = new PodiumPedalsPoint[]
                    { 
                        new PodiumPedalsPoint() { x=17, y=30 }, 
                        new PodiumPedalsPoint() { x=33, y=50 }, 
                        new PodiumPedalsPoint() { x=50, y=67 }, 
                        new PodiumPedalsPoint() { x=67, y=80 }, 
                        new PodiumPedalsPoint() { x=83, y=90 }, 
                        new PodiumPedalsPoint() { x=100, y=100 }
                    };
                    podiumPedalsCustomCurve.nNumPoints = 6;
                }
            }

            // For an index outside 0 to 5 that fails the check, no default applies and the curve
            // keeps the array allocated from nNumPoints.
            return podiumPedalsCustomCurve;
        }

        /// <summary>
        /// This function updates the USB shifter data
        /// </summary>
        private TorroroDeviceModel PopulateUSBShifterData()
        {
            // Reassigns the jalnerioDeviceModel field to the shared instance and edits that
            // instance's ShifterData in place, so the returned model is the same object other
            // callers see.
            jalnerioDeviceModel = JalnerioDeviceInstanceCreator.Instance;
            TorroroDeviceModel fDeviceModel = jalnerioDeviceModel;
            // Name and series are fixed strings, written on every refresh regardless of what is
            // connected.
            fDeviceModel.ShifterData.ShifterName = "ClubSport Shifter SQ V 1.5";
            fDeviceModel.ShifterData.ShifterSeries = "ClubSport";
            // Each flag falls back to false when its source device is absent; the USB flags come
            // from the USB shifter, and the H-mode and paddle flags come from the wheel base.
            fDeviceModel.ShifterData.IsShifterConnectedViaUsb = m_deviceUsbShifter != null ? m_deviceUsbShifter.Sdk.IsShifterConnectedViaUsb : false;
            fDeviceModel.ShifterData.IsShifterModeHConnected = m_deviceWheelBase != null ? m_deviceWheelBase.Sdk.IsShifterModeHConnected : false;
            fDeviceModel.ShifterData.IsShifterModeHConnectedViaUSB = m_deviceUsbShifter != null ? m_deviceUsbShifter.Sdk.IsShifterModeHConnectedViaUSB : false;
            fDeviceModel.ShifterData.IsShifterViaUSBCalibrationRequired = m_deviceUsbShifter != null ? m_deviceUsbShifter.Sdk.IsShifterViaUSBCalibrationRequired : false;
            fDeviceModel.ShifterData.IsShifterPaddlesAsShifterSQEnabled = m_deviceWheelBase != null ? m_deviceWheelBase.Sdk.IsShifterPaddlesAsShifterSQEnabled : false;
            // The gear is read through ShifterAdapter only for a USB-connected shifter; otherwise
            // -1 marks that no reading was taken.
            fDeviceModel.ShifterData.GearPosition = fDeviceModel.ShifterData.IsShifterConnectedViaUsb && m_deviceUsbShifter != null ? ShifterAdapter.GetUSBGearPosition(m_deviceUsbShifter) : -1;

            return fDeviceModel;
        }

        /// <summary>
        /// This function updates the Shifters data of the wheelbase
        /// </summary>
        public ShifterModel PopulateShifterData()
        {
            // Unlike the USB variant, this builds a new ShifterModel on each call and does not
            // touch the shared device model.
            ShifterModel shifterModel = new ShifterModel();
            shifterModel.ShifterName = "ClubSport Shifter SQ V 1.5";
            shifterModel.ShifterSeries = "ClubSport";
            shifterModel.IsShifterConnectedViaUsb = m_deviceUsbShifter != null ? m_deviceUsbShifter.Sdk.IsShifterConnectedViaUsb : false;
            shifterModel.IsShifterModeHConnected = m_deviceWheelBase != null ? m_deviceWheelBase.Sdk.IsShifterModeHConnected : false;
            shifterModel.IsShifterModeHConnectedViaUSB = m_deviceUsbShifter != null ? m_deviceUsbShifter.Sdk.IsShifterModeHConnectedViaUSB : false;
            shifterModel.IsShifterViaUSBCalibrationRequired = m_deviceUsbShifter != null ? m_deviceUsbShifter.Sdk.IsShifterViaUSBCalibrationRequired : false;
            shifterModel.IsShifterPaddlesAsShifterSQEnabled = m_deviceWheelBase != null ? m_deviceWheelBase.Sdk.IsShifterPaddlesAsShifterSQEnabled : false;
            // This is the inverse of the USB rule: the wheel base supplies the gear only when the
            // shifter is not on USB. So, for the same connection state, at most one of the two
            // methods yields a real gear and the other gives -1.
            shifterModel.GearPosition = !shifterModel.IsShifterConnectedViaUsb && m_deviceWheelBase != null ? ShifterAdapter.GetGearPosition(m_deviceWheelBase) : -1;

            return shifterModel;
        }

        /// <summary>
        /// This function updates USB pedals data of the wheelbase
        /// </summary>
        private TorroroDeviceModel ConstructUSBPedalsHandBrakeInfo(FSDevice mdevice)
        {
            try
            {
                // Points jalnerioDeviceModel at the shared instance before the USB pedal refresh,
                // which reads PedalsData and PedalsTuningSetting from it.
                jalnerioDeviceModel = JalnerioDeviceInstanceCreator.Instance;
                TorroroDeviceModel fDeviceModel = jalnerioDeviceModel;
                // PopulateUSBPedalsData returns the existing PedalsData object when there is one,
                // so this assignment keeps the same reference with its refreshed flags.
                fDeviceModel.PedalsData = PopulateUSBPedalsData();
                fDeviceModel.PedalsData.ClutchPressureApplied = jalnerioDeviceModel.PedalsData.ClutchPressureApplied;
                fDeviceModel.PedalsData.ThrottlePressureApplied = jalnerioDeviceModel.PedalsData.ThrottlePressureApplied;
                fDeviceModel.PedalsData.BrakePressureApplied = jalnerioDeviceModel.PedalsData.BrakePressureApplied;
                fDeviceModel.PedalsData.CombinedPedalsPressureApplied = jalnerioDeviceModel.PedalsData.CombinedPedalsPressureApplied;
                fDeviceModel.PedalsData.ClutchCombinedPressureApplied = jalnerioDeviceModel.PedalsData.ClutchCombinedPressureApplied;
                fDeviceModel.PedalsTuningSetting.BLI = jalnerioDeviceModel.PedalsTuningSetting.BLI;
                fDeviceModel.PedalsData.IsBLIEnabledWB = jalnerioDeviceModel.PedalsData.IsBLIEnabledWB;
                fDeviceModel.PedalsData.IsBLIVisibleWB = jalnerioDeviceModel.PedalsData.IsBLIVisibleWB;

                return fDeviceModel;
            }
            catch(Exception e)
            {
                // On any error the failure is logged and the shared instance is returned as it
                // stands, possibly only partly updated.
                LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: ConstructUSBPedalsHandBrakeInfo :" + e.ToString() + e.InnerException?.ToString(), true);
                return JalnerioDeviceInstanceCreator.Instance;
            }
        }

        #endregion
    }
}
