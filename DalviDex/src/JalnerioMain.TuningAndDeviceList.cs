/*
 * Applies settings from the companion app to the connected wheel base and republishes device,
 * firmware, calibration and console-mode state whenever the HID device list changes. Tuning and
 * force-feedback test messages are written into the wheel base SDK objects, then mirrored into the
 * shared jalnerioDeviceModel before the matching Publish methods send them out. The
 * collection-change handler runs under listChangedLock: it creates and releases devices through
 * the arrival and removal handlers, then copies firmware data, sets the console mode, moves the
 * side-panel highlight and refreshes USB accessory data. USB shifter and handbrake objects follow
 * a create/release pair that keeps m_ConnectedDevices and the UIDeviceData subscription in step.
 */
using DalviDex;
using DalviDex.Model;
using JalnerioSdkDll;
using LogHelper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using System.Text.Json;
using System.Threading;
using static LogHelper.LogHelper;

namespace DalviDex
{
    public partial class JalnerioMain : IDisposable
    {
        /// <summary>
        /// Maps one named force-feedback test toggle onto the wheel base SDK, stores it in a field
        /// and in ForceFeedbackTestData so later publishes show it, and ignores any other setting
        /// name. A missing wheel base makes the SDK access throw, and the catch below logs the
        /// error.
        /// </summary>
        public void UpdateForceFeedBackTest(ForceFeedbackTestSettingsModel receivedMessage)
        {
            try
            {
                // Turning an effect on only sets its SDK flag, while turning it off also calls
                // StopEffects. For example, SettingName "PureForceEffects" with SettingValue false
                // sets FFBOnlyForce false, calls StopEffects, and stores false in
                // m_FfbTestPureForce and IsPureForceEffects.
                if (receivedMessage.SettingName == "PureForceEffects")
                {
                    if (receivedMessage.SettingValue)
                    {
                        m_deviceWheelBase.Sdk.ForceFeedbackTest.FFBOnlyForce = true;
                    }
                    else if (receivedMessage.SettingValue == false)
                    {
                        m_deviceWheelBase.Sdk.ForceFeedbackTest.FFBOnlyForce = false;
                        m_deviceWheelBase.Sdk.ForceFeedbackTest.StopEffects();
                    }
                    // The field and the model are written whichever way the toggle went, so both
                    // always hold the last received value.
                    m_FfbTestPureForce = receivedMessage.SettingValue;
                    jalnerioDeviceModel.ForceFeedbackTestData.IsPureForceEffects = receivedMessage.SettingValue;
                }
                else if (receivedMessage.SettingName == "EngineShiftingRevLimiter")
                {
                    if (receivedMessage.SettingValue)
                    {
                        m_deviceWheelBase.Sdk.ForceFeedbackTest.FFEngineVibration = true;
                    }
                    else if (receivedMessage.SettingValue == false)
                    {
                        m_deviceWheelBase.Sdk.ForceFeedbackTest.FFEngineVibration = false;
                        m_deviceWheelBase.Sdk.ForceFeedbackTest.StopEffects();
                    }
                    m_FfbTestEngine = receivedMessage.SettingValue;
                    jalnerioDeviceModel.ForceFeedbackTestData.IsEngineShiftingRevLimiter = receivedMessage.SettingValue;
                }
                else if (receivedMessage.SettingName == "RoadTextureAndCurbVibration")
                {
                    if (receivedMessage.SettingValue)
                    {
                        m_deviceWheelBase.Sdk.ForceFeedbackTest.FFRoadTexture = true;
                    }
                    else if (receivedMessage.SettingValue == false)
                    {
                        m_deviceWheelBase.Sdk.ForceFeedbackTest.FFRoadTexture = false;
                        m_deviceWheelBase.Sdk.ForceFeedbackTest.StopEffects();
                    }
                    m_FfbTestRoad = receivedMessage.SettingValue;
                    jalnerioDeviceModel.ForceFeedbackTestData.IsRoadTextureAndCurbVibration = receivedMessage.SettingValue;
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: UpdatePedals :" + ex.ToString() + ex.InnerException?.ToString(), true);
            }
        }
        /// <summary>
        /// Writes a tuning message from the mobile app into the wheel base tuning menu, sends it to
        /// the device, rebuilds the wheel-base model and publishes the result. It returns quietly
        /// when there is no wheel base or when either SDK object is null.
        /// </summary>
        public void UpdateDeviceSettings(TuningSettingsModel receivedMessage)
        {
            try
            {
                FSWheelTuningMenu settings = m_deviceWheelBase?.Sdk?.WheelTuningMenu;
                FSUIElementsProperties uiProp = m_deviceWheelBase?.Sdk?.UIElementsProperties;

                if (settings is null || uiProp is null)
                    return;

                Instance.LogAsync("DalviDex: Received Update Tunings Settings", false);
                // These flags are computed before anything is written, because afterwards the SDK
                // values already equal the message. They compare against the incoming values
                // before any visibility check, so they are set even when the matching field is
                // hidden and not written below.
                bool MaxTorqueChange = false;
                bool IsSen = false;
                // FOR, FFB or FFS feed the max torque value. For example, current FOR 900 and
                // received FOR 1080 set MaxTorqueChange, and the torque model is republished
                // further down.
                if (settings.FOR != receivedMessage.FOR || settings.FFB != receivedMessage.FFB || settings.FFS != receivedMessage.FFS)
                {
                    MaxTorqueChange = true;
                    Instance.LogAsync("DalviDex: FOR, FFB or FFS is changes for Max Torque update", false);
                }

                if (settings.SEN != receivedMessage.SEN)
                {
                    IsSen = true;
                }

                // Each field is written only when its UI property marks it visible or enabled.
                // Fields that fail the check keep their device value even if the message carries a
                // different one.
                if (uiProp.IsNDPVisible) { settings.NDP = receivedMessage.NDP; }
                if (uiProp.IsSENEnabled) { settings.SEN = receivedMessage.SEN; }
                if (uiProp.IsFFBEnabled) { settings.FFB = receivedMessage.FFB; }
                if (uiProp.IsDPRVisible) { settings.DPR = receivedMessage.DPR; }
                if (uiProp.IsDRIVisible) { settings.DRI = receivedMessage.DRI; }
                if (uiProp.IsFEIVisible) { settings.FEI = receivedMessage.FEI; }
                if (uiProp.IsFFSVisible)
                {
                    // FFSUI receives the same received FFS value, so both properties hold one
                    // value after the update.
                    settings.FFS = receivedMessage.FFS;
                    settings.FFSUI = receivedMessage.FFS;
                }
                if (uiProp.IsFORVisible) { settings.FOR = receivedMessage.FOR; }
                if (uiProp.IsINTVisible) { settings.INT = receivedMessage.INT; }
                if (uiProp.IsNFRVisible) { settings.NFR = receivedMessage.NFR; }
                if (uiProp.IsNINVisible) { settings.NIN = receivedMessage.NIN; }
                if (uiProp.IsSPRVisible) { settings.SPR = receivedMessage.SPR; }
                if (uiProp.IsFULVisible) { settings.FUL = receivedMessage.FUL; }

                // TuningSettingsChanged sends the edited menu to the device. Then a 100 ms pause
                // runs before the wheel-base data is read back and the cached tuning settings are
                // cleared.
                m_deviceWheelBase?.Sdk.WheelTuningMenu.TuningSettingsChanged();
                Thread.Sleep(100);
                currentTunningSettings = null;
                jalnerioDeviceModel.BaseWheelData = PopulateWheelBaseData();
                Settings.IsDeviceStateChanged = false;
                // CurrentMaxTorque is read after the write and the pause, so the published value
                // reflects the new FOR, FFB and FFS. MaxTorqueData is created on first use.
                if (MaxTorqueChange && m_deviceWheelBase != null && m_deviceWheelBase.Sdk != null)
                {
                    if (jalnerioDeviceModel.MaxTorqueData == null)
                    {
                        jalnerioDeviceModel.MaxTorqueData = new();
                    }
                    jalnerioDeviceModel.MaxTorqueData.CurrentMaxTorque = m_deviceWheelBase.Sdk.CurrentMaxTorque;
                    jalnerioDeviceModel.MaxTorqueData.IsHighTorqueMode = IsHighTorqueMode();
                    PublishMaxTorqueModel(jalnerioDeviceModel.MaxTorqueData, false);
                }
                // For SEN parameter when changed move to same page
                if (IsSen)
                {
                    // A changed SEN value also pushes the steering wheel calibration, flagged as
                    // coming from a tuning write.
                    PushSteeringWheelCalibration(alwaysExecute: true);
                }

                if (TuningSettingUpdatedEvent != null)
                {
                    TuningSettingUpdatedEvent(this, true);
                    Instance.LogAsync("DalviDex: Tuning Settings Updated Event Published..", false);
                }

                // Both publishes pass true only when the update did not come from the mobile app.
                // The max torque model is published again here even when it was already sent
                // above.
                PublishUpdatedTuningSettings(IsUpdateFromMobile == false);

                PublishMaxTorqueModel(jalnerioDeviceModel.MaxTorqueData, IsUpdateFromMobile == false);
            }
            catch (Exception ex)
            {
                Instance.LogAsync("DalviDex: UpdateDeviceSettings: " + ex.Message + ex.InnerException?.ToString(), true);
            }
        }
        /// <summary>
        /// Runs whenever the HID device list changes. The lock serialises passes, so arrival,
        /// removal and the flag-driven follow-up steps of one pass never interleave with another
        /// pass.
        /// </summary>
        private void ListDevice_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            try
            {
                lock (listChangedLock)
                {
                    // The arrival handler fills these flags by ref: which device kinds were
                    // created, whether the wheel is in PlayStation or Xbox mode, and whether it is
                    // a duplicate. Everything below branches on them.
                    FS_FLAGS_DEVICE_ARRIVAL flags = new();
                    PrivateDeviceArrivalHandler(ref flags);
                    PrivateDeviceRemovalHandler();
                    if (flags.IsDeviceWheelCreated)
                    {
                        // When the filter-driver check returns true, the wheel-created flag is
                        // cleared and arrival runs again, so that pass alone decides whether the
                        // wheel counts as created.
                        if (FilterDriverSanityCheck())
                        {
                            flags.IsDeviceWheelCreated = false;
                            PrivateDeviceArrivalHandler(ref flags);
                        }
                        // A true OldWheelsCheck cancels the wheel-created flag, so no firmware
                        // copy or variant update runs and the console-mode branches below become
                        // reachable.
                        if (OldWheelsCheck())
                            flags.IsDeviceWheelCreated = false;
                        else if (flags.IsDeviceWheelCreated)
                        {
                            // The removal pass can release the wheel base while the flag is still
                            // set. Clearing the flag here avoids calling variant updates on a null
                            // object.
                            if (m_deviceWheelBase == null)
                            {
                                flags.IsDeviceWheelCreated = false;
                                Instance.LogAsync("DalviDex: ListDevice_CollectionChanged wheel base released during this pass, skipping variant update", false);
                            }
                            else
                            {
                                m_sidepanel.CopyWheelBaseFirmwareInformation();
                                m_deviceWheelBase.SteeringWheelVariantUpdate();
                                m_deviceWheelBase.PedalsVariantUpdate(false, false);
                            }
                        }
                    }
                    if (flags.IsDeviceUsbPedalsCreated)
                    {
                        // USB pedals are told they are USB-connected (first argument true) and
                        // whether they go through an adapter; pedals on the wheel base above pass
                        // false, false.
                        m_deviceUsbPedals.PedalsVariantUpdate(true, m_deviceUsbPedals.Sdk.IsUsbPedalsViaAdapter);
                        m_sidepanel.CopyUsbPedalsFirmwareInformation();
                    }
                    if (flags.IsDeviceUsbShifterCreated)
                    {
                        m_sidepanel.CopyUsbShifterFirmwareInformation();
                    }
                    if (flags.IsDeviceUsbHandbrakeCreated)
                    {
                        m_sidepanel.CopyUsbHandbrakeFirmwareInformation();
                    }
                    TorroroDeviceModel controllerInfo = null;
                    // The controllers list entry for the wheel base is found by comparing device
                    // paths without regard to case. It stays null when there is no wheel base or
                    // no entry matches.
                    if (m_deviceWheelBase != null)
                        controllerInfo = m_ConnectedDevices.FirstOrDefault(x => x.DevicePath != null && x.DevicePath.ToLower() == m_deviceWheelBase.Hid.SymbolicLinkName.ToLower());
                    // Console mode is applied only when no wheel was created in this pass and the
                    // wheel is not a duplicate. PlayStation is tested first, so it wins if both
                    // mode flags are set.
                    if (flags.IsDeviceWheelModePlayStation && flags.IsDeviceWheelCreated == false && flags.IsDeviceWheelDuplicate == false)
                    {
                        // Three cases: a matched entry only changes its mode; otherwise every
                        // listed device is set to PlayStation and marked disconnected, including
                        // handbrake and pedals-via-wheel-base; with an empty list one placeholder
                        // entry carrying only the mode is added.
                        if (controllerInfo != null)
                            controllerInfo.DeviceData.Mode = "PlayStation";
                        else if (m_ConnectedDevices.Any())
                        {
                            m_ConnectedDevices.ForEach(x =>
                            {
                                x.DeviceData.Mode = "PlayStation";
                                x.DeviceData.IsConnected = false;
                                if (x.HandBrakeData != null)
                                {
                                    x.HandBrakeData.IsConnected = false;
                                }
                                x.DeviceData.IsPedalsConnectedViaWB = false;
                            });
                        }
                        else
                        {
                            m_ConnectedDevices.Clear();
                            controllerInfo = new TorroroDeviceModel() { DeviceData = new DeviceModel { Mode = "PlayStation" } };
                            m_ConnectedDevices.Add(controllerInfo);
                        }
                        if (flags.IsDeviceWheelModePlayStation)
                        {
                            PublishDeviceList();
                            // After publishing, the wheel base HID entry is taken out of the
                            // container's device list, matching symbolic links exactly. Nothing is
                            // removed when the list is empty or no entry matches.
                            if (m_deviceWheelBase != null && m_deviceWheelBase.Hid != null && m_HidContainer.ListDevice.Any())
                            {
                                if (m_HidContainer.ListDevice.Any(x => x.SymbolicLinkName == m_deviceWheelBase.Hid.SymbolicLinkName))
                                {
                                    m_HidContainer.ListDevice.Remove(m_HidContainer.ListDevice.FirstOrDefault(x => x.SymbolicLinkName == m_deviceWheelBase.Hid.SymbolicLinkName));
                                }
                            }
                        }
                        // In console mode the side panel is reset so that only the wheel base
                        // entry is highlighted.
                        ReSetHighlights();
                        m_sidepanel.IsWheelBaseHighlight = true;
                    }
                    else if (flags.IsDeviceWheelModeXbox && flags.IsDeviceWheelCreated == false && flags.IsDeviceWheelDuplicate == false)
                    {
                        if (controllerInfo != null)
                            controllerInfo.DeviceData.Mode = "XBox";
                        else if (m_ConnectedDevices.Any())
                        {
                            m_ConnectedDevices.ForEach(x =>
                            {
                                x.DeviceData.Mode = "XBox";
                                x.DeviceData.IsConnected = false;
                                if (x.HandBrakeData != null)
                                {
                                    x.HandBrakeData.IsConnected = false;
                                }
                                x.DeviceData.IsPedalsConnectedViaWB = false;
                            });
                        }
                        else
                        {
                            m_ConnectedDevices.Clear();
                            controllerInfo = new TorroroDeviceModel() { DeviceData = new DeviceModel { Mode = "XBox" } };
                            m_ConnectedDevices.Add(controllerInfo);
                        }
                        if (flags.IsDeviceWheelModeXbox)
                        {
                            PublishDeviceList();
                            if (m_deviceWheelBase != null && m_deviceWheelBase.Hid != null && m_HidContainer.ListDevice.Any())
                            {
                                if (m_HidContainer.ListDevice.Any(x => x.SymbolicLinkName == m_deviceWheelBase.Hid.SymbolicLinkName))
                                {
                                    m_HidContainer.ListDevice.Remove(m_HidContainer.ListDevice.FirstOrDefault(x => x.SymbolicLinkName == m_deviceWheelBase.Hid.SymbolicLinkName));
                                }
                            }
                        }
                        ReSetHighlights();
                        m_sidepanel.IsWheelBaseHighlight = true;
                    }
                    // Runs on every pass, whether or not any flag was set, to refresh side-panel
                    // visibility and any USB accessory data.
                    DeviceDisplayCheckAndSet();
                }
            }
            catch (Exception ex)
            {
                Instance.LogAsync("JalnerioMain :  ListDevice_CollectionChanged : " + ex.Message + ex.InnerException?.ToString(), true);

            }
        }
        /// <summary>
        /// Updates side-panel visibility and the firmware-update hint, then refreshes and
        /// republishes one USB accessory. Only the first matching branch runs, in the order
        /// handbrake, pedals, shifter, so a pass with both USB pedals and a USB shifter refreshes
        /// only the pedals.
        /// </summary>
        private void DeviceDisplayCheckAndSet()
        {
            try
            {
                m_sidepanel.SetVisibilities();
                m_sidepanel.ShowFWUpdateHintCheck();


                if (jalnerioDeviceModel == null)
                    return;

                if (jalnerioDeviceModel.HandBrakeData != null && jalnerioDeviceModel.HandBrakeData.IsConnectedViaUSB)
                {
                    // The USB flag is read again from the SDK and becomes false when the handbrake
                    // object or its SDK is gone. The model is published either way, so a removal
                    // is reported too.
                    jalnerioDeviceModel.HandBrakeData.IsConnectedViaUSB = (m_deviceUsbHandbrake != null && m_deviceUsbHandbrake.Sdk != null) ? m_deviceUsbHandbrake.Sdk.IsHandbrakeConnectedViaUsb : false;
                    PublishHandbrakeChangeEvent(jalnerioDeviceModel.HandBrakeData);
                }
                else if (jalnerioDeviceModel.PedalsData != null && jalnerioDeviceModel.PedalsData.IsPedalsConnectedViaUsb)
                {
                    // The pedals model is rebuilt and its USB flag is then overwritten from the
                    // live SDK, false when the USB pedals object is null.
                    jalnerioDeviceModel.PedalsData = PopulateUSBPedalsData();
                    jalnerioDeviceModel.PedalsData.IsPedalsConnectedViaUsb = (m_deviceUsbPedals != null && m_deviceUsbPedals.Sdk != null) ? m_deviceUsbPedals.Sdk.IsPedalsConnectedViaUsb : false;
                    PublishPedalsChangeEvent(jalnerioDeviceModel.PedalsData);
                }
                else if (jalnerioDeviceModel.ShifterData != null && jalnerioDeviceModel.ShifterData.IsShifterConnectedViaUsb)
                {
                    // The shifter data is taken from a freshly built device model, and the rest of
                    // that model is discarded.
                    TorroroDeviceModel deviceModel = PopulateUSBShifterData();
                    jalnerioDeviceModel.ShifterData = deviceModel.ShifterData;
                    PublishShifterChangeEvent(jalnerioDeviceModel.ShifterData);
                }
            }
            catch (Exception ex)
            {
                Instance.LogAsync("JalnerioMain :  DeviceDisplayCheckAndSet : " + ex.Message + ex.InnerException?.ToString(), true);

            }
        }
        /// <summary>
        /// Republishes steering wheel data only when the attached wheel's type name, hardware
        /// variant name or module type differs from the stored model. For example, a stored module
        /// type 2 against an SDK value of 3 triggers a full repopulate and four publishes. With no
        /// wheel base or no stored steering wheel, the access throws and the catch logs it.
        /// </summary>
        private void UpdateWheelData(ref bool hasDeviceError, bool isAlwaysReload = false)
        {
            try
            {
                string currentSteeringWheelType = jalnerioDeviceModel.SteeringWheel.steeringWheelBaseData.SteeringWheelTypeId;
                string currentSteeringWheelHWVariant = jalnerioDeviceModel.SteeringWheel.steeringWheelBaseData.SteeringWheelHWVariant;
                uint currentSteeringWheelModuleType = jalnerioDeviceModel.SteeringWheel.steeringWheelBaseData.SteeringWheelModuleType;

                if (currentSteeringWheelType != SteeringWheelAdapter.GetSteeringWheelTypeName(m_deviceWheelBase.Sdk.SteeringWheelType)
                        || currentSteeringWheelHWVariant != SteeringWheelAdapter.GetSteeringWheelHWVariantName(m_deviceWheelBase.Sdk.SteeringWheelType, m_deviceWheelBase.Sdk.SteeringWheelHWVariant)
                        || currentSteeringWheelModuleType != m_deviceWheelBase.Sdk.SteeringWheelModuleType)
                {
                    // publish required driver info to mobile apps
                    PublishDriverVersionInfo();

                    // Steering Wheel
                    jalnerioDeviceModel.SteeringWheel = PopulateSteeringWheelData(m_deviceWheelBase);
                    PublishSteeringWheelBaseData(jalnerioDeviceModel.SteeringWheel.steeringWheelBaseData);
                    PublishSteeringChangeEvent(jalnerioDeviceModel.SteeringWheel.stateData);
                    PublishSteeringMouseData(jalnerioDeviceModel.MouseEmulation);
                }
            }
            catch (Exception ex)
            {
                Instance.LogAsync("JalnerioMain :  UpdateWheelData : " + ex.Message + ex.InnerException?.ToString(), true);

            }
        }
        /// <summary>
        /// Remove Console-mode devices with empty paths and reset lagging Console-mode devices back to PC.
        /// </summary>
        internal static bool ClearConsoleModeOnRemove(List<TorroroDeviceModel> devices, string removedDevicePath)
        {
            if (devices == null || string.IsNullOrEmpty(removedDevicePath))
                return false;
            if (!FSUtil.IsModePlayStation(removedDevicePath) && !FSUtil.IsModeXbox(removedDevicePath))
                return false;
            // Console-mode placeholder entries have no device path, so they are dropped. For
            // example, with [PlayStation, no path] and [XBox, path set], the first is removed, the
            // second becomes "PC", and the method returns true.
            bool hasChanges = devices.RemoveAll(x => (x.DeviceData.Mode == "PlayStation" || x.DeviceData.Mode == "XBox") && string.IsNullOrEmpty(x.DevicePath)) > 0;
            // After RemoveAll, every console-mode entry left has a path; each is reset to "PC".
            // Only the mode is changed, so the list is not modified while it is enumerated.
            foreach (TorroroDeviceModel device in devices.Where(x => x.DeviceData.Mode == "PlayStation" || x.DeviceData.Mode == "XBox"))
            {
                device.DeviceData.Mode = "PC";
                hasChanges = true;
            }
            return hasChanges;
        }
        public void PublishDeviceList()
        {
            // With no devices, one placeholder entry marked disconnected in "PC" mode is
            // published, so subscribers still receive a detection event.
            if (m_ConnectedDevices == null || !m_ConnectedDevices.Any())
            {
                PublishDeviceDetectionEvent(new TorroroDeviceModel { DeviceData = new DeviceModel() { IsConnected = false, Mode = "PC" } });
            }
            else
            {
                // to access a copy of m_ConnectedDevices due to collection may not modified if i publish non struct data even in foreach 
                foreach (TorroroDeviceModel info in m_ConnectedDevices.ToList())
                {
                    // event for Device detection
                    PublishDeviceDetectionEvent(info);
                }
            }

            // publish driver info to mobile apps after device conncted
            PublishDriverVersionInfo();
        }

        public void PublishDriverVersionInfo()
        {
            // Firmware versions come from the side panel. When it is null they stay unset, as does
            // AppVersion, which is only filled inside that check.
            DriverInfoModel info = new DriverInfoModel();
            info.DriverVersion = Util.DriverVersionGet().ToString();
            // The firmware update flag is false when there is no wheel base or SDK; otherwise the
            // SDK check is called on every publish.
            info.IsFirmwareVersionUpdateAvailable = (m_deviceWheelBase != null && m_deviceWheelBase.Sdk != null) ? m_deviceWheelBase.Sdk.IsFirmwareUpdateAvailableCheck() : false;
            if (m_sidepanel != null)
            {
                info.FirmwareVersionWheelRimButtonModule = m_sidepanel.FirmwareVersionWheelRimButtonModule;
                info.FirmwareVersionSteeringWheelHub = m_sidepanel.FirmwareVersionWheelRim;
                info.FirmwareVersionWheelBaseWQR = m_sidepanel.FirmwareVersionWheelBaseWQR;
                info.FirmwareVersionUsbPedals = m_sidepanel.FirmwareVersionUsbPedals;
                info.FirmwareVersionUsbShifter = m_sidepanel.FirmwareVersionUsbShifter;
                info.FirmwareVersionUsbHandbrake = m_sidepanel.FirmwareVersionUsbHandbrake;
                info.AppVersion = DalviDex.Settings.AppVersion;
            }
            PublishDriverVersionDisplayEvent(info);
        }


        /// <summary>
        /// Returns the wheel base SDK handle, or nint.Zero when no wheel base is attached.
        /// </summary>
        public nint GetDeviceID()
        {
            if (m_deviceWheelBase == null || m_deviceWheelBase.Sdk == null)
                return nint.Zero;
            else
                return m_deviceWheelBase.Sdk.m_hDeviceWheel;
        }
        /// <summary>
        /// Records the window state and stops running test effects when the app is minimized or
        /// closed. A null state is ignored and keeps the previous value; other states are stored
        /// but stop nothing.
        /// </summary>
        public void UpdateFFBTestState(String appState)
        {
            if (appState != null)
            {
                AppWindowState = appState;
                if (m_deviceWheelBase != null && m_deviceWheelBase.Sdk != null && m_deviceWheelBase.Sdk.ForceFeedbackTest != null)
                {
                    if (AppWindowState == "AppMinimized" || AppWindowState == "AppClosed")
                    {
                        m_deviceWheelBase.Sdk.ForceFeedbackTest.StopEffects();
                    }
                }
            }
        }
        /// <summary>
        /// Sets every pressure string on the given instance to "0" and returns that same instance,
        /// so the caller's model is changed in place.
        /// </summary>
        private PedalsModel ResetPedalsValueOnDeviceRemove(PedalsModel PedalsData)
        {
            PedalsData.ClutchPressureApplied = "0";
            PedalsData.ThrottlePressureApplied = "0";
            PedalsData.BrakePressureApplied = "0";
            PedalsData.CombinedPedalsPressureApplied = "0";
            PedalsData.ClutchCombinedPressureApplied = "0";
            PedalsData.HandBrakePressureApplied = "0";
            return PedalsData;
        }

        private void ResetCombinedPedalsValuesOnDeviceRemove()
        {
            sldCombinedPedals = 0;
        }

        public void RestartService(string serviceName)
        {
            try
            {
                // The page is captured before the restart so it can be put back after the devices
                // reload.
                var LastPageInfo = Settings.CurrentPage;

                using (ServiceController controller = new ServiceController(serviceName))
                {
                    // Stop is only called on a running service. Each wait allows 15 seconds, and a
                    // timeout or any other failure drops into the catch, which logs it and skips
                    // the device reload and the publish.
                    if (controller.Status == ServiceControllerStatus.Running)
                    {
                        controller.Stop();
                        controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(15));
                    }

                    controller.Start();
                    controller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(15));

                    // Devices are reloaded into the same container field passed by ref, then the
                    // list is published.
                    LoadAttachedDevices(ref hasDeviceError, ref m_HidContainer);

                    PublishDeviceList();

                    // To endure last screen after restart of service
                    Settings.CurrentPage = string.IsNullOrWhiteSpace(LastPageInfo) ? CurrentPage.WheelBase.ToString() : LastPageInfo;
                }
            }
            catch (Exception ex)
            {
                Instance.LogAsync("JalnerioMain: RestartService: " + ex.Message + ex.InnerException?.ToString(), true);
            }
        }

        /// <summary>
        /// Rebuilds the mouse emulation model for the current steering wheel type and publishes it.
        /// Returns false when there is no wheel base or when building or publishing throws.
        /// </summary>
        private bool FSDeviceSdk_HotKeyChanged()
        {
            if (m_deviceWheelBase == null)
                return false;

            try
            {
                // This will republish new mouse mode and mouse settings whenever hotkey is chagned.
                MouseEmulationModel model = PopulateMouseEmulationData(m_deviceWheelBase, jalnerioDeviceModel.SteeringWheel.steeringWheelBaseData.SteeringWheelTypeId);
                PublishSteeringMouseData(model);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void PublishCalibrationData()
        {
            try
            {
                // BaseWheelData is dereferenced without a null check; if it is null the exception
                // is caught and logged, and the handbrake and steering publishes below are
                // skipped.
                if (jalnerioDeviceModel != null && jalnerioDeviceModel.BaseWheelData.CalibrationSettings != null)
                {
                    PublishCalibrationChangeEvent(jalnerioDeviceModel.BaseWheelData.CalibrationSettings);
                }

                if (jalnerioDeviceModel != null && jalnerioDeviceModel.HandBrakeData != null)
                {
                    // The handbrake pressure is read from the wheel base with the USB flag
                    // starting as true and passed by ref, then the stored handbrake model is
                    // published.
                    bool connectedViaUsb = true;
                    GetHandBrakePressureApplied(m_deviceWheelBase, ref connectedViaUsb);
                    PublishHandbrakeChangeEvent(jalnerioDeviceModel.HandBrakeData);
                }

                if (jalnerioDeviceModel != null && jalnerioDeviceModel.SteeringWheel != null)
                {
                    PublishSteeringChangeEvent(jalnerioDeviceModel.SteeringWheel.stateData);
                }
            }
            catch (Exception ex)
            {
                Instance.LogAsync("DalviDex: PublishCalibrationData: " + ex.Message + ex.InnerException?.ToString(), true);
            }
        }

        /// <summary>
        /// Clears every side-panel highlight so that callers can then set exactly one.
        /// </summary>
        private void ReSetHighlights()
        {
            m_sidepanel.IsWheelBaseHighlight = false;
            m_sidepanel.IsSteeringWheelHighlight = false;
            m_sidepanel.IsPedalsHighlight = false;
            m_sidepanel.IsShifterHighlight = false;
            m_sidepanel.IsUsbPedalsHighlight = false;
            m_sidepanel.IsUsbShifterHighlight = false;
            m_sidepanel.IsUsbHandbrakeHighlight = false;
            m_sidepanel.IsTuningMenuHighlight = false;
            m_sidepanel.IsFirmwareUpdatHighlight = false;
            m_sidepanel.IsLinksHighlight = false;
            m_sidepanel.IsSettingsHighlight = false;
            m_sidepanel.IsHelpHighlight = false;
        }

        /// <summary>
        /// Chooses which side-panel entry to highlight after a device goes away, in the order wheel
        /// base, USB pedals, USB shifter, USB handbrake. Shifter, handbrake and pedal removals
        /// return at once and leave the highlight as it was.
        /// </summary>
        private void TopAvailableDeviceHighlightSet(uint DeviceTypeRemoved)
        {
            try
            {
                if (DeviceTypeRemoved == JalnerioSdkLibAdapter.FS_DEVICE_TYPE.SHIFTER)
                    return;
                if (DeviceTypeRemoved == JalnerioSdkLibAdapter.FS_DEVICE_TYPE.HANDBRAKE)
                    return;
                if (DeviceTypeRemoved == JalnerioSdkLibAdapter.FS_DEVICE_TYPE.PEDAL)
                    return;
                // On wheel removal this first branch is skipped, so the highlight moves to the
                // first USB accessory still present; if none is present, nothing changes.
                if (m_deviceWheelBase != null && DeviceTypeRemoved != JalnerioSdkLibAdapter.FS_DEVICE_TYPE.WHEEL)
                {
                    ReSetHighlights();
                    m_sidepanel.IsWheelBaseHighlight = true;
                }
                else if (m_deviceUsbPedals != null && DeviceTypeRemoved != JalnerioSdkLibAdapter.FS_DEVICE_TYPE.PEDAL)
                {
                    ReSetHighlights();
                    m_sidepanel.IsUsbPedalsHighlight = true;
                }
                else if (m_deviceUsbShifter != null && DeviceTypeRemoved != JalnerioSdkLibAdapter.FS_DEVICE_TYPE.SHIFTER)
                {
                    ReSetHighlights();
                    m_sidepanel.IsUsbShifterHighlight = true;
                }
                else if (m_deviceUsbHandbrake != null && DeviceTypeRemoved != JalnerioSdkLibAdapter.FS_DEVICE_TYPE.HANDBRAKE)
                {
                    ReSetHighlights();
                    m_sidepanel.IsUsbHandbrakeHighlight = true;
                }
            }
            catch (Exception ex)
            {
                Instance.LogAsync("JalnerioMain: TopAvailableDeviceHighlightSet: " + ex.Message + ex.InnerException?.ToString(), true);
            }
        }

        /// <summary>
        /// Creates the USB handbrake device, first releasing any existing one so only one object
        /// and one event subscription exist at a time.
        /// </summary>
        private void PrivateDeviceUsbHandbrakeCreate(FSHid hid)
        {
            if (null != m_deviceUsbHandbrake)
            {
                Instance.LogAsync("DalviDex: MainWindow::PrivateDeviceUsbHandbrakeCreate null != m_deviceUsbHandbrake", false);
                PrivateDeviceUsbHandbrakeRelease();
            }
            m_deviceUsbHandbrake = new FSDevice(hid);

            if (m_ConnectedDevices != null && m_deviceUsbHandbrake != null)
            {
                // An entry with the same symbolic link is replaced rather than duplicated. The new
                // entry is added and published even when no old one existed.
                TorroroDeviceModel existingInfo = m_ConnectedDevices.FirstOrDefault(x => x.DevicePath == m_deviceUsbHandbrake.Hid.SymbolicLinkName);

                TorroroDeviceModel controllerInfo = ConstructJalnerioDeviceInfo().ForDevice(m_deviceUsbHandbrake.Hid.SymbolicLinkName);
                if (existingInfo != null)
                {
                    m_ConnectedDevices.Remove(existingInfo);
                }
                m_ConnectedDevices.Add(controllerInfo);
                // event for Device detection
                PublishDeviceDetectionEvent(controllerInfo);

                // Device state changes from the first HID collection are routed to UIDeviceData;
                // the matching release method detaches this handler.
                m_deviceUsbHandbrake.Hid.Col01.DeviceStateChanged += new DelegateDeviceStateChanged(UIDeviceData);
            }
        }
        /// <summary>
        /// Releases the USB handbrake: adjusts the highlight, detaches the state handler, releases
        /// the device and clears the field. Calling it with no device only logs.
        /// </summary>
        private void PrivateDeviceUsbHandbrakeRelease()
        {
            if (null == m_deviceUsbHandbrake)
            {
                Instance.LogAsync("DalviDex: MainWindow::PrivateDeviceUsbHandbrakeRelease null == m_deviceUsbHandbrake", false);
                return;
            }
            TopAvailableDeviceHighlightSet(JalnerioSdkLibAdapter.FS_DEVICE_TYPE.HANDBRAKE);

            // A new delegate for the same method and target compares equal, so this removes the
            // subscription added at creation. It runs before Release and before the field is
            // nulled, while the HID object is still reachable.
            m_deviceUsbHandbrake.Hid.Col01.DeviceStateChanged -= new DelegateDeviceStateChanged(UIDeviceData);
            m_deviceUsbHandbrake.Release();
            m_deviceUsbHandbrake = null;
        }
        /// <summary>
        /// Same create sequence as the handbrake: release any existing shifter, create it, replace
        /// its controllers list entry by symbolic link, publish detection and subscribe to state
        /// changes.
        /// </summary>
        private void PrivateDeviceUsbShifterCreate(FSHid hid)
        {
            if (null != m_deviceUsbShifter)
            {
                Instance.LogAsync("DalviDex: MainWindow::PrivateDeviceUsbShifterCreate null != m_deviceUsbShifter", false);
                PrivateDeviceUsbShifterRelease();
            }
            m_deviceUsbShifter = new FSDevice(hid);

            if (m_ConnectedDevices != null && m_deviceUsbShifter != null)
            {
                TorroroDeviceModel existingInfo = m_ConnectedDevices.FirstOrDefault(x => x.DevicePath == m_deviceUsbShifter.Hid.SymbolicLinkName);

                TorroroDeviceModel controllerInfo = ConstructJalnerioDeviceInfo().ForDevice(m_deviceUsbShifter.Hid.SymbolicLinkName);
                if (existingInfo != null)
                {
                    m_ConnectedDevices.Remove(existingInfo);
                }
                m_ConnectedDevices.Add(controllerInfo);
                // event for Device detection
                PublishDeviceDetectionEvent(controllerInfo);

                m_deviceUsbShifter.Hid.Col01.DeviceStateChanged += new DelegateDeviceStateChanged(UIDeviceData);
            }
        }
        /// <summary>
        /// Same release sequence as the handbrake. The highlight call returns at once for a
        /// shifter, so the current highlight stays as it was.
        /// </summary>
        private void PrivateDeviceUsbShifterRelease()
        {
            if (null == m_deviceUsbShifter)
            {
                Instance.LogAsync("DalviDex: MainWindow::PrivateDeviceUsbShifterRelease null == m_deviceUsbShifter", false);
                return;
            }
            TopAvailableDeviceHighlightSet(JalnerioSdkLibAdapter.FS_DEVICE_TYPE.SHIFTER);

            m_deviceUsbShifter.Hid.Col01.DeviceStateChanged -= new DelegateDeviceStateChanged(UIDeviceData);
            m_deviceUsbShifter.Release();
            m_deviceUsbShifter = null;
        }
    }
}
