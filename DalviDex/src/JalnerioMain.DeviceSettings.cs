/*
 * Gathers the live state of the wheel base, USB pedals, shifter and handbrake into one
 * TorroroDeviceModel snapshot, and applies settings messages from the UI back to those devices.
 * ConstructJalnerioDeviceInfo starts from the shared jalnerioDeviceModel and the m_sidepanel cache,
 * fills only the sections whose device is present, and falls back to an empty model on any
 * exception. The setter methods send each message to the USB-attached device when there is one,
 * and otherwise to the wheel base SDK. They also write accepted values into jalnerioDeviceModel so
 * the next snapshot shows them. Most public entry points log exceptions instead of rethrowing, and
 * handbrake, shifter and pedal updates finish by unregistering the device's HID path from
 * m_HidContainer.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading;
using System.Collections.Concurrent;
using static JalnerioSdkDll.JalnerioSdkLibAdapter;
using static System.Net.Mime.MediaTypeNames;
using static DalviDex.CONST;
using System.Security.Principal;
using DalviDex.Model;
using LogHelper;

namespace DalviDex
{
    public partial class JalnerioMain : IDisposable
    {
        /// <summary>
        /// Builds the snapshot sent to the UI, starting from the model held in jalnerioDeviceModel.
        /// Sections are filled only when their device or mode condition holds, so absent hardware
        /// leaves its defaults in place.
        /// </summary>
        private TorroroDeviceModel ConstructJalnerioDeviceInfo()
        {
            // Any exception while reading the devices discards the partly filled snapshot; the
            // catch logs it and returns a default model.
            try
            {
                //Get device structure with the default value
                jalnerioDeviceModel = JalnerioDeviceInstanceCreator.Instance;

                //Create a structure object to carry data
                TorroroDeviceModel transferDeviceInfo = jalnerioDeviceModel;

                // USB pedal tuning data is loaded before and apart from the wheel base branch, so
                // it is filled even when no wheel base is attached.
                if (m_deviceUsbPedals != null)
                {
                    PopulateUSBPedalsTuningSettingsData();
                }
                transferDeviceInfo.HandBrakeData.IsConnectedViaUSB = m_deviceUsbHandbrake?.Sdk != null && m_deviceUsbHandbrake.Sdk.IsHandbrakeConnectedViaUsb;

                // Everything else needs a wheel base. Without one, the returned model holds only
                // defaults plus whatever the USB pedal step filled.
                if (m_deviceWheelBase != null)
                {
                    // This must run first, because the following lines read WheelBaseMode and the
                    // FirmwareVersion* properties from m_sidepanel.
                    m_sidepanel.CopyWheelBaseFirmwareInformation();
                    // Runs on every snapshot that has a wheel base, before PedalsData is rebuilt
                    // further down.
                    ResetCombinedPedalsValuesOnDeviceRemove();
                    // Series and display name are both derived from the pair of base type and
                    // wheel type, each narrowed to Int16 for the Util lookups.
                    transferDeviceInfo.DeviceData.Series = Util.WheelBaseSeriesGet((Int16)m_deviceWheelBase.Sdk.BaseType, (Int16)m_deviceWheelBase.Sdk.WheelBaseType);
                    transferDeviceInfo.DeviceData.Name = Util.GetActualWheelBaseName((Int16)m_deviceWheelBase.Sdk.BaseType, (Int16)m_deviceWheelBase.Sdk.WheelBaseType);
                    transferDeviceInfo.DevicePath = m_deviceWheelBase.Hid.SymbolicLinkName;
                    // Enum.GetName returns null when the integer matches no ENUM_FS_WHEEL_TYPE
                    // member. String concatenation treats null as empty, so WheelTypeID then holds
                    // only the "FS_WHEEL_TYPE_" prefix.
                    var wheelBaseType = System.Enum.GetName(typeof(ENUM_FS_WHEEL_TYPE), (int)m_deviceWheelBase.Sdk.WheelBaseType);
                    transferDeviceInfo.DeviceData.WheelTypeID = "FS_WHEEL_TYPE_" + wheelBaseType;
                    // Unlike WheelTypeID, BaseTypeID is the bare enum member name with no prefix,
                    // and it stays null when no member matches.
                    transferDeviceInfo.DeviceData.BaseTypeID = System.Enum.GetName(typeof(ENUM_FS_WHEELBASE_TYPE), (int)m_deviceWheelBase.Sdk.BaseType);
                    // WTID and BTID carry the ToString form of the raw SDK values next to the
                    // name-based IDs above.
                    transferDeviceInfo.DeviceData.WTID = m_deviceWheelBase.Sdk.WheelBaseType.ToString();
                    transferDeviceInfo.DeviceData.BTID = m_deviceWheelBase.Sdk.BaseType.ToString();
                    transferDeviceInfo.DeviceData.PCDriverVersion = Util.DriverVersionGet().ToString();
                    
                    // The two console-mode flags from the HID layer take precedence over the side
                    // panel's mode string. The first flag is tested first, so if both are set its
                    // label wins.
                    transferDeviceInfo.DeviceData.Mode = m_deviceWheelBase.Hid.IsModePlayStation ? "PlayStation" : m_deviceWheelBase.Hid.IsModeXbox ? "XBox" : m_sidepanel.WheelBaseMode;
                    transferDeviceInfo.DeviceData.WheelBaseFirmwareVersion = m_sidepanel.FirmwareVersionWheelBase;
                    // True only when the mode is exactly "PC" (case-sensitive) or its lowercase
                    // form starts with "comp". For example, a mode "Comp 2" lowercases to "comp 2"
                    // and counts, while "pc" does not. A null mode short-circuits to false.
                    transferDeviceInfo.DeviceData.IsConnected = m_sidepanel.WheelBaseMode != null && (m_sidepanel.WheelBaseMode == "PC" || m_sidepanel.WheelBaseMode.ToLower().StartsWith("comp"));
                    // The remaining wheel base data is filled only after the side panel reports a
                    // mode. With a null mode, the snapshot has identity fields but keeps default
                    // pedal, torque, steering and shifter sections.
                    if (m_sidepanel.WheelBaseMode != null)
                    {
                        // Uses the same "PC" or "comp" test as IsConnected. No null check is
                        // needed here because the enclosing block has already excluded a null
                        // mode.
                        transferDeviceInfo.DeviceData.IsPedalsConnectedViaWB = m_sidepanel.WheelBaseMode == "PC" || m_sidepanel.WheelBaseMode.ToLower().StartsWith("comp");
                        transferDeviceInfo.DeviceData.WheelBaseVersion = m_sidepanel.FirmwareVersionWheelBase;
                        // When the motor cannot take firmware updates, WheelMotorVersion is left
                        // as it was in the model.
                        if (m_sidepanel.IsWheelBaseMotorFirmwareUpdateCapable)
                        {
                            transferDeviceInfo.DeviceData.WheelMotorVersion = m_sidepanel.FirmwareVersionWheelBaseMotor;
                        }
                        // These capability flags are read directly from the SDK object every time
                        // a snapshot is built.
                        transferDeviceInfo.DeviceData.IsBoostKitConnected = m_deviceWheelBase.Sdk.IsBoostKitConnected;
                        transferDeviceInfo.DeviceData.IsWheelBaseCSWV2Compatible = m_deviceWheelBase.Sdk.IsWheelBaseCSWV2Compatible;
                        transferDeviceInfo.DeviceData.IsCswV2CompatEnabled = m_deviceWheelBase.Sdk.IsCswV2CompatEnabled;
                        transferDeviceInfo.DeviceData.IsPcCompModeSupported = m_deviceWheelBase.Sdk.IsWheelBaseModeSwitchable;
                        transferDeviceInfo.DeviceData.IsPcCompMode = m_deviceWheelBase.Sdk.IsWheelBaseCompCSWV25;
                        transferDeviceInfo.DeviceData.IsFirmwareVersionUpdateAvailable = m_deviceWheelBase.Sdk.IsAnyFirmwareVersionUpdated;
                        // The firmware versions of rim, hub and USB devices all come from
                        // m_sidepanel, which CopyWheelBaseFirmwareInformation refreshed above.
                        transferDeviceInfo.DeviceData.FirmwareVersionWheelRimButtonModule = m_sidepanel.FirmwareVersionWheelRimButtonModule;
                        transferDeviceInfo.DeviceData.FirmwareVersionSteeringWheelHub = m_sidepanel.FirmwareVersionWheelRim;
                        transferDeviceInfo.DeviceData.FirmwareVersionWheelBaseWQR = m_sidepanel.FirmwareVersionWheelBaseWQR;
                        transferDeviceInfo.DeviceData.FirmwareVersionUsbPedals = m_sidepanel.FirmwareVersionUsbPedals;
                        transferDeviceInfo.DeviceData.FirmwareVersionUsbShifter = m_sidepanel.FirmwareVersionUsbShifter;
                        transferDeviceInfo.DeviceData.FirmwareVersionUsbHandbrake = m_sidepanel.FirmwareVersionUsbHandbrake;

                        // The handbrake is marked connected with the same mode test used for the
                        // wheel base.
                        transferDeviceInfo.HandBrakeData.IsConnected = m_sidepanel.WheelBaseMode == "PC" || m_sidepanel.WheelBaseMode.ToLower().StartsWith("comp");
                        // The handbrake slider range and tick step come from Settings, not from
                        // the device.
                        transferDeviceInfo.HandBrakeData.Minimum = Settings.HandbrakeMinimum;
                        transferDeviceInfo.HandBrakeData.Maximum = Settings.HandbrakeMaximum;
                        transferDeviceInfo.HandBrakeData.TickFrequency = Settings.HandbrakeTickFrequency;

                        // The wheel base section is replaced wholesale by PopulateWheelBaseData on
                        // each call.
                        transferDeviceInfo.BaseWheelData = PopulateWheelBaseData();

                        transferDeviceInfo.MaxTorqueData.CurrentMaxTorque = m_deviceWheelBase.Sdk.CurrentMaxTorque;
                        // Current torque is read from the SDK, while the high-torque flag comes
                        // from IsHighTorqueMode.
                        transferDeviceInfo.MaxTorqueData.IsHighTorqueMode = IsHighTorqueMode();

                        // Convert.ToInt32 normalises the stored handbrake pressure. A value it
                        // cannot convert throws and sends the whole snapshot to the catch.
                        transferDeviceInfo.HandBrakeData.BrakePressureApplied = Convert.ToInt32(jalnerioDeviceModel.HandBrakeData.BrakePressureApplied);

                        // PedalsData is assigned a freshly populated object here, which is why the
                        // live pressure values are copied in again further down.
                        transferDeviceInfo.PedalsData = PopulatePedalsData();
                        transferDeviceInfo.PedalsTuningSetting = PopulatePedalsTuningSettings();

                        // Steering wheel data must be populated before mouse emulation, because
                        // the mouse section takes SteeringWheelTypeId from the steering wheel
                        // result.
                        if (m_deviceWheelBase?.Sdk.BaseType != null)
                        {
                            transferDeviceInfo.SteeringWheel = PopulateSteeringWheelData(m_deviceWheelBase);
                            transferDeviceInfo.MouseEmulation = PopulateMouseEmulationData(m_deviceWheelBase, transferDeviceInfo.SteeringWheel.steeringWheelBaseData.SteeringWheelTypeId);
                        }

                        if (m_deviceWheelBase != null && m_deviceWheelBase.Sdk != null)
                        {
                            // Force-feedback test data needs the SDK, because it reads torque and
                            // a command pointer from it.
                            transferDeviceInfo.ForceFeedbackTestData = PopulateForceFeedBackTestData(m_deviceWheelBase);
                        }
                        // Live pressure readings are copied from jalnerioDeviceModel.PedalsData into
                        // the PedalsData just built by PopulatePedalsData, so the snapshot carries
                        // the latest values.
                        transferDeviceInfo.PedalsData.ClutchPressureApplied = jalnerioDeviceModel.PedalsData.ClutchPressureApplied;
                        transferDeviceInfo.PedalsData.ThrottlePressureApplied = jalnerioDeviceModel.PedalsData.ThrottlePressureApplied;
                        transferDeviceInfo.PedalsData.BrakePressureApplied = jalnerioDeviceModel.PedalsData.BrakePressureApplied;
                        transferDeviceInfo.PedalsData.CombinedPedalsPressureApplied = jalnerioDeviceModel.PedalsData.CombinedPedalsPressureApplied;
                        transferDeviceInfo.PedalsData.ClutchCombinedPressureApplied = jalnerioDeviceModel.PedalsData.ClutchCombinedPressureApplied;
                        transferDeviceInfo.PedalsData.BrakePressureApplied = jalnerioDeviceModel.PedalsData.BrakePressureApplied;
                        // The two BLI flags for pedals connected through the wheel base are
                        // carried over the same way.
                        transferDeviceInfo.PedalsData.IsBLIEnabledWB = jalnerioDeviceModel.PedalsData.IsBLIEnabledWB;
                        transferDeviceInfo.PedalsData.IsBLIVisibleWB = jalnerioDeviceModel.PedalsData.IsBLIVisibleWB;
                        // Shifter data is filled last, and only inside the branch where the wheel
                        // base mode is known.
                        transferDeviceInfo.ShifterData = PopulateShifterData();
                    }
                }

                return transferDeviceInfo;
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: ConstructJalnerioDeviceInfo :" + ex.ToString() + ex.InnerException, true);
                // On failure the caller receives a new default model, never null.
                return new TorroroDeviceModel();
            }
        }

        /// <summary>
        /// Fills the force-feedback test section, starting from
        /// jalnerioDeviceModel.ForceFeedbackTestData. The parameter has the same name as the
        /// m_deviceWheelBase field, so inside this method that name refers to the argument.
        /// </summary>
        private ForceFeedbackTestModel PopulateForceFeedBackTestData(FSDevice m_deviceWheelBase)
        {
            var result = jalnerioDeviceModel.ForceFeedbackTestData;
            result.CurrentMaxTorque = m_deviceWheelBase.Sdk.CurrentMaxTorque;
            // IsMaxTorqueVisible is updated only when the SDK exposes UI element properties;
            // otherwise the previous value is kept.
            if (m_deviceWheelBase.Sdk.UIElementsProperties != null)
            {
                result.IsMaxTorqueVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsMaxTorqueVisible;
            }
            // The three test toggles reflect the last selections stored in this class's m_FfbTest*
            // fields, not anything read from the device.
            result.IsPureForceEffects = m_FfbTestPureForce;
            result.IsEngineShiftingRevLimiter = m_FfbTestEngine;
            result.IsRoadTextureAndCurbVibration = m_FfbTestRoad;
            // The full-force test is offered only when the SDK holds a non-zero command pointer
            // for it.
            result.IsFullForceTestVisible = (m_deviceWheelBase.Sdk.m_pCmdWheelFullForce != IntPtr.Zero);
            return result;
        }

        /// <summary>
        /// Puts the USB adapter into bootloader mode through the handbrake device's SDK. This is
        /// called from UpdateHandBrakeSettings when UpdationType is 1.
        /// </summary>
        public void ChangeModeOfUSBAdapter()
        {
            try
            {
                // The null-conditional operator skips the call when no USB handbrake is attached,
                // and the log line below is still written in that case.
                m_deviceUsbHandbrake?.Sdk.UsbAdapterBootloaderModeSet(FS_DEVICE_TYPE.HANDBRAKE);
                LogHelper.LogHelper.Instance.LogAsync("DalviDex:  "+ ("ChangeModeOfUSBAdapter"), false);
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: ChangeModeOfUSBAdapter: " + ex.ToString() + ex.InnerException, true);
            }
        }

        /// <summary>
        /// Dispatches on UpdationType: 1 switches the adapter mode and unregisters the handbrake,
        /// while 0 or any value above 1 runs a MIN or MAX calibration. Negative values do nothing.
        /// </summary>
        public void UpdateHandBrakeSettings(HandBrakeSettingsModel receivedMessage)
        {
            try
            {
                if (receivedMessage.UpdationType == 1)
                {
                    ChangeModeOfUSBAdapter();
                    if (m_deviceUsbHandbrake != null && m_deviceUsbHandbrake.Hid != null)
                    {
                        // After the mode switch, the handbrake's HID path is removed from
                        // m_HidContainer.
                        m_HidContainer.UnregisterDevice(m_deviceUsbHandbrake.Hid.SymbolicLinkName);
                    }
                }
                else if (receivedMessage.UpdationType == 0 || receivedMessage.UpdationType > 1)
                {
                    // MinorMax is lowercased before the comparison, so "Max" or "MAX" selects MAX.
                    // A null or any other value selects MIN, because String.Compare with null
                    // returns non-zero.
                    Int32 pedalAxisPosition = String.Compare(receivedMessage?.MinorMax?.ToLower(), "max") == 0 ? PEDAL_AXIS_POSITION.MAX : PEDAL_AXIS_POSITION.MIN;

                    // A handbrake connected through USB is calibrated directly; this branch is
                    // preferred over the wheel base route.
                    if (m_deviceUsbHandbrake != null && m_deviceUsbHandbrake.Sdk != null && m_deviceUsbHandbrake.Sdk.IsHandbrakeConnectedViaUsb)
                    {
                        FSUtilCpl.HandbrakeCalibration(m_deviceUsbHandbrake.Sdk.InterfaceCmdUsbAdapterHandbrake, pedalAxisPosition);
                    }
                    else if (m_deviceWheelBase !=null && m_deviceWheelBase.Sdk != null)
                    {
                        // Falls back to single-axis calibration through the wheel base, passing
                        // the same MIN or MAX position.
                        m_deviceWheelBase.Sdk.PedalsViaWbSingleAxisCalibration(3, pedalAxisPosition);
                    }
                    else
                    {
                        // Logged as an error when neither a USB handbrake nor a wheel base SDK is
                        // available.
                        LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: UpdateHandBrakeSettings: no handbrake to calibrate!", true);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: UpdateHandBrakeSettings :" + ex.ToString() + ex.InnerException, true);
            }
        }

        /// <summary>
        /// Delegates to ShifterAdapter and then unregisters the shifter's HID path. There is no
        /// try/catch here, so exceptions reach the caller.
        /// </summary>
        public void UpdateShifterSettings(ShifterSettingsModel receivedMessage)
        {
            ShifterAdapter.UpdateShifterSettings(receivedMessage, m_deviceUsbShifter);
            if (m_deviceUsbShifter != null && m_deviceUsbShifter.Hid != null)
            {
                m_HidContainer.UnregisterDevice(m_deviceUsbShifter.Hid.SymbolicLinkName);
            }
        }
        /// <summary>
        /// Same pattern for the USB pedals: PedalsAdapter applies the settings, then the HID path
        /// is unregistered, and exceptions propagate.
        /// </summary>
        public void UpdatePedalsSettings(PedalsSettingsModel receivedMessage)
        {
            PedalsAdapter.UpdatePedalsSettings(receivedMessage, m_deviceUsbPedals);
            if (m_deviceUsbPedals != null && m_deviceUsbPedals.Hid != null)
            {
                m_HidContainer.UnregisterDevice(m_deviceUsbPedals.Hid.SymbolicLinkName);
            }
        }

        /// <summary>
        /// Matches EventType against exact, case-sensitive strings in a chain of independent ifs,
        /// so one string triggers at most one block. An unknown type changes nothing but still
        /// leads to the delayed republish at the end.
        /// </summary>
        public void MouseEmulationSettings(MouseEmulationInputModel input)
        {
            try
            {
                if (input.EventType == "STEERINGMOUSECLICK")
                {
                    // Both highlight events clear every highlight first, then set or clear only
                    // the steering wheel highlight.
                    ReSetHighlights();
                    m_sidepanel.IsSteeringWheelHighlight = true;
                }
                if (input.EventType == "MOUSECLICKOFF")
                {
                    ReSetHighlights();
                    m_sidepanel.IsSteeringWheelHighlight = false;
                }
                // The axis list is rebuilt by FillWheel before the lookup. This lookup compares
                // Button exactly, without lowercasing, and a miss sets SelectedWheelAxis to null.
                if (input.EventType == "WHEELAXIS")
                {
                    //Fill the wheel axis
                    m_deviceWheelBase.Sdk.WheelMouseEmulation.WheelAxis = m_deviceWheelBase.Sdk.WheelMouseEmulation.FillWheel();
                    var wheel = m_deviceWheelBase.Sdk.WheelMouseEmulation.WheelAxis.FirstOrDefault(T => T.Button == input.WheelAxis);
                    m_deviceWheelBase.Sdk.WheelMouseEmulation.SelectedWheelAxis = wheel;
                    m_deviceWheelBase.Sdk.WheelMouseEmulation.PrivateMiddleAxisChanged();
                }
                // SEN is written first, and TuningSettingsChanged then applies it to the device.
                if (input.EventType == "SENMOUSEUP" || input.EventType == "SENMOUSEDOWN")
                {
                    m_deviceWheelBase.Sdk.WheelTuningMenu.SEN = input.Sen;
                    m_deviceWheelBase.Sdk.WheelTuningMenu.TuningSettingsChanged();
                }
                // CBP is applied on both mouse-up and key-up, so slider drags and keyboard changes
                // both take effect.
                if (input.EventType == "CBPMOUSEUP" || input.EventType == "CBPKEYUP")
                {
                    m_deviceWheelBase.Sdk.SetCBP(input.CBP);
                }
                if (input.EventType == "EMULATEMOUSETOGGLE")
                {
                    // The enabled flag must be set before PrivateEmulateMouseToggle runs, since
                    // the toggle is applied after it.
                    m_deviceWheelBase.Sdk.WheelMouseEmulation.IsMouseEmulationEnabled = input.EmulatemouseToggle;
                    m_deviceWheelBase.Sdk.WheelMouseEmulation.PrivateEmulateMouseToggle();
                }
                if (input.EventType == "HOTKEY")
                {
                    // Both sides are lowercased, so the match ignores case. A null input.Hotkey
                    // equals a null Button, so it would select the first entry whose Button is
                    // null.
                    var hotKey = m_deviceWheelBase.Sdk.WheelMouseEmulation.Hotkey.FirstOrDefault(T => T.Button?.ToLower() == input.Hotkey?.ToLower());
                    if (hotKey != null && m_deviceWheelBase.Sdk.WheelMouseEmulation != null)
                    {
                        // The selection is stored first, then the change handler and the hotkey
                        // state update run in that order.
                        m_deviceWheelBase.Sdk.WheelMouseEmulation.SelectedHotkey = hotKey;
                        m_deviceWheelBase.Sdk.WheelMouseEmulation.PrivateHotkeyChanged();
                        m_deviceWheelBase.Sdk.WheelMouseEmulation.HotKeyStateUpdate();
                    }
                }
                if (input.EventType == "LEFTCLICK")
                {
                    // When no entry matches the requested name, the current left-click selection
                    // is kept.
                    var leftClick = m_deviceWheelBase.Sdk.WheelMouseEmulation.LeftClick.FirstOrDefault(T => T.Button?.ToLower() == input.LeftClick?.ToLower());
                    if (leftClick != null)
                    {
                        m_deviceWheelBase.Sdk.WheelMouseEmulation.SelectedLeftClick = leftClick;
                        m_deviceWheelBase.Sdk.WheelMouseEmulation.PrivateLeftCLickChanged();
                    }
                }
                if (input.EventType == "RIGHTCLICK")
                {
                    var rightClick = m_deviceWheelBase.Sdk.WheelMouseEmulation.RightClick.FirstOrDefault(T => T.Button?.ToLower() == input.RightClick?.ToLower());
                    if (rightClick != null)
                    {
                        m_deviceWheelBase.Sdk.WheelMouseEmulation.SelectedRightClick = rightClick;
                        m_deviceWheelBase.Sdk.WheelMouseEmulation.PrivateRightClickChanged();
                    }
                }
                if (input.EventType == "MIDDLECLICK")
                {
                    // The middle-click, X-axis and Y-axis events follow the same case-insensitive
                    // lookup, and a miss keeps the current selection.
                    var middleClick = m_deviceWheelBase.Sdk.WheelMouseEmulation.MiddleClick.FirstOrDefault(T => T.Button?.ToLower() == input.MiddleClick?.ToLower());
                    if (middleClick != null)
                    {
                        m_deviceWheelBase.Sdk.WheelMouseEmulation.SelectedMiddleClick = middleClick;
                        m_deviceWheelBase.Sdk.WheelMouseEmulation.PrivateMiddleClickChanged();
                    }
                }
                if (input.EventType == "XAXIS")
                {
                    var xAxis = m_deviceWheelBase.Sdk.WheelMouseEmulation.XAxis.FirstOrDefault(T => T.Button?.ToLower() == input.XAxis?.ToLower());
                    if (xAxis != null)
                    {
                        m_deviceWheelBase.Sdk.WheelMouseEmulation.SelectedXAxis = xAxis;
                        m_deviceWheelBase.Sdk.WheelMouseEmulation.PrivateXAxisChanged();
                    }
                }
                if (input.EventType == "YAXIS")
                {
                    var yAxis = m_deviceWheelBase.Sdk.WheelMouseEmulation.YAxis.FirstOrDefault(T => T.Button?.ToLower() == input.YAxis?.ToLower());
                    if (yAxis != null)
                    {
                        m_deviceWheelBase.Sdk.WheelMouseEmulation.SelectedYAxis = yAxis;
                        m_deviceWheelBase.Sdk.WheelMouseEmulation.PrivateYAxisChanged();
                    }
                }
                // Mouse speed is written and applied, and it is the one event type that skips the
                // delayed republish below.
                if (input.EventType == "MOUSESPEED")
                {
                    m_deviceWheelBase.Sdk.WheelMouseEmulation.MouseSpeed = input.MouseSpeed;
                    m_deviceWheelBase.Sdk.WheelMouseEmulation.PrivateSetMouseSpeed();
                }
                // Resets mouse emulation to defaults, but only when the emulation object exists.
                if (input.EventType == "DEFAULT" && m_deviceWheelBase.Sdk.WheelMouseEmulation != null)
                {
                    m_deviceWheelBase.Sdk.WheelMouseEmulation.SetDefault();
                }
                // Blocks the calling thread for one second before reading the state back, then
                // rebuilds and publishes the mouse emulation data to the UI.
                if (input.EventType != "MOUSESPEED")
                {
                    Thread.Sleep(1000);
                    if (m_deviceWheelBase != null)
                    {
                        // The steering wheel type id comes from the snapshot cached in
                        // jalnerioDeviceModel, not from a fresh read.
                        MouseEmulationModel mouseEmulationModel = PopulateMouseEmulationData(m_deviceWheelBase, jalnerioDeviceModel.SteeringWheel.steeringWheelBaseData.SteeringWheelTypeId);
                        PublishSteeringMouseData(mouseEmulationModel);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: MouseEmulationSettings :" + ex.ToString() + ex.InnerException, true);
            }
        }

        /// <summary>
        /// Applies one tuning-menu change per event. Most events write a WheelTuningMenu property
        /// and call TuningSettingsChanged. Listed events then republish steering data, and every
        /// call ends with a 100 ms pause and a read-back of tuning data and CBP.
        /// </summary>
        public void ACPSettings(SteeringWheelInputModel input)
        {
            try
            {
                // CBP is applied through SetCBP on the SDK instead of the tuning menu.
                if (input.EventType == "CBP")
                {
                    m_deviceWheelBase.Sdk.SetCBP(input.CBP);
                }
                if (input.EventType == "BIL")
                {
                    m_deviceWheelBase.Sdk.WheelTuningMenu.BIL = input.BIL;
                    m_deviceWheelBase.Sdk.WheelTuningMenu.TuningSettingsChanged();
                }
                if (input.EventType == "ROT")
                {
                    m_deviceWheelBase.Sdk.WheelTuningMenu.ROT = input.ROT;
                    m_deviceWheelBase.Sdk.WheelTuningMenu.TuningSettingsChanged();
                }
                if (input.EventType == "SHO")
                {
                    m_deviceWheelBase.Sdk.WheelTuningMenu.SHO = input.SHO;
                    m_deviceWheelBase.Sdk.WheelTuningMenu.TuningSettingsChanged();
                }
                // The toggle event writes SHO and then calls ToggleSHOValue instead of
                // TuningSettingsChanged.
                if (input.EventType == "SHOToggle")
                {
                    m_deviceWheelBase.Sdk.WheelTuningMenu.SHO = input.SHO;
                    m_deviceWheelBase.Sdk.WheelTuningMenu.ToggleSHOValue();
                }
                if (input.EventType == "FFS")
                {
                    m_deviceWheelBase.Sdk.WheelTuningMenu.FFS = input.FFS;
                    m_deviceWheelBase.Sdk.WheelTuningMenu.TuningSettingsChanged();
                }
                if (input.EventType == "MPS")
                {
                    m_deviceWheelBase.Sdk.WheelTuningMenu.MPS = input.MPS;
                    m_deviceWheelBase.Sdk.WheelTuningMenu.TuningSettingsChanged();
                }
                // APM events write input.APM into the same ACP property that ACP events use.
                if (input.EventType == "APM")
                {
                    m_deviceWheelBase.Sdk.WheelTuningMenu.ACP = input.APM;
                    m_deviceWheelBase.Sdk.WheelTuningMenu.TuningSettingsChanged();
                }
                // Enabling the rev stripe republishes steering data right away. This event is not
                // in ShouldRefreshWheelCacheAfterAcpSettings, so it is published only once.
                if (input.EventType == "EnableRevStripe")
                {
                    m_deviceWheelBase.Sdk.EnableRevStripe(input.EnableRevStripe);
                    if (jalnerioDeviceModel != null)
                    {
                        jalnerioDeviceModel.SteeringWheel = PopulateSteeringWheelData(m_deviceWheelBase);
                        PublishSteeringWheelBaseData(jalnerioDeviceModel.SteeringWheel.steeringWheelBaseData);
                    }
                }
                if (input.EventType == "ACP")
                {
                    m_deviceWheelBase.Sdk.WheelTuningMenu.ACP = input.ACP;
                    m_deviceWheelBase.Sdk.WheelTuningMenu.TuningSettingsChanged();
                }
                // For the listed events, steering data is rebuilt and published before the 100 ms
                // pause and the TMDataGet and GetCBP reads that follow.
                if (ShouldRefreshWheelCacheAfterAcpSettings(input.EventType) && jalnerioDeviceModel != null)
                {
                    jalnerioDeviceModel.SteeringWheel = PopulateSteeringWheelData(m_deviceWheelBase);
                    PublishSteeringWheelBaseData(jalnerioDeviceModel.SteeringWheel.steeringWheelBaseData);
                }
                // Runs for every event type, including unknown ones: after a short pause, the
                // tuning menu data and CBP are read back from the device.
                Thread.Sleep(100);
                m_deviceWheelBase.Sdk.WheelTuningMenu.TMDataGet();
                m_deviceWheelBase.Sdk.GetCBP();
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: ACPSettings :" + ex.ToString() + ex.InnerException, true);
            }
        }

        /// <summary>
        /// Decides which ACP events refresh the cached steering wheel data. The match is
        /// case-sensitive, so "sho" returns false. Null and unknown strings fall to the discard arm
        /// and also return false.
        /// </summary>
        internal static bool ShouldRefreshWheelCacheAfterAcpSettings(string eventType)
        {
            return eventType switch
            {
                "CBP" or
                "BIL" or
                "ROT" or
                "SHO" or
                "FFS" or
                "MPS" or
                "APM" or
                "ACP" or
                "SHOToggle" => true,
                _ => false
            };
        }

        /// <summary>
        /// Passes the test type straight to SteeringWheelAdapter along with the current wheel base,
        /// and logs any exception.
        /// </summary>
        public void SteeringWheelFunctionTest(string testType)
        {
            try
            {
                SteeringWheelAdapter.SteeringWheelFunctionTest(testType, m_deviceWheelBase);
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: SteeringWheelFunctionTest :" + ex.ToString() + ex.InnerException, true);
            }
        }

        /// <summary>
        /// Applies each tuning entry in order, routed by PropertyName. BRF and the PP_* names
        /// prefer the USB pedals and fall back to the wheel base, while BRG and BLI go only to the
        /// wheel base. Unknown names are ignored. The loop sits inside the try, so an exception
        /// skips the remaining entries.
        /// </summary>
        public void UpdatePedals(PedalsTunningSettingsModel receivedMessage)
        {
            try
            {
                foreach (var model in receivedMessage.PedalsTuningSettings)
                {
                    if (model.PropertyName == "BRF")
                    {
                        if (m_deviceUsbPedals != null)
                        {
                            // On the USB path, the value is sent as a gain change and also
                            // recorded in the snapshot model and in UsbBrf.
                            m_deviceUsbPedals.Sdk.PrivateUsbGainChange(model.PropertyValue);
                            jalnerioDeviceModel.PedalsTuningSetting.BRF = model.PropertyValue;
                            m_deviceUsbPedals.Sdk.UsbBrf = model.PropertyValue;
                        }
                        else if (m_deviceWheelBase != null)
                        {
                            // Without USB pedals, BRF goes through the wheel base tuning menu and
                            // is applied by TuningSettingsChanged.
                            m_deviceWheelBase.Sdk.WheelTuningMenu.BRF = model.PropertyValue;
                            m_deviceWheelBase?.Sdk.WheelTuningMenu.TuningSettingsChanged();
                            jalnerioDeviceModel.PedalsTuningSetting.BRF = model.PropertyValue;
                        }
                    }
                    else if (model.PropertyName == "BRG")
                    {
                        // When no wheel base is attached, BRG is dropped and the model is not
                        // updated.
                        if (m_deviceWheelBase != null)
                        {
                            m_deviceWheelBase.Sdk.WheelTuningMenu.BRG = model.PropertyValue;
                            m_deviceWheelBase?.Sdk.WheelTuningMenu.TuningSettingsChanged();
                            jalnerioDeviceModel.PedalsTuningSetting.BRG = model.PropertyValue;
                        }
                    }
                    else if (model.PropertyName == "BLI")
                    {
                        if (m_deviceWheelBase != null)
                        {
                            m_deviceWheelBase.Sdk.WheelTuningMenu.BLI = model.PropertyValue;
                            m_deviceWheelBase?.Sdk.WheelTuningMenu.TuningSettingsChanged();
                            jalnerioDeviceModel.PedalsTuningSetting.BLI = model.PropertyValue;
                        }
                    }
                    else if (model.PropertyName == "PP_BRF")
                    {
                        if (m_deviceUsbPedals != null)
                        {
                            // PP_BRF stores the same BRF fields as BRF, but sends the value
                            // through PPSetBrakeForce instead of a gain change.
                            m_deviceUsbPedals.Sdk.PPSetBrakeForce(model.PropertyValue);
                            jalnerioDeviceModel.PedalsTuningSetting.BRF = model.PropertyValue;
                            m_deviceUsbPedals.Sdk.UsbBrf = model.PropertyValue;
                        }
                        else if (m_deviceWheelBase != null)
                        {
                            m_deviceWheelBase.Sdk.WheelTuningMenu.BRF = model.PropertyValue;
                            m_deviceWheelBase?.Sdk.WheelTuningMenu.TuningSettingsChanged();
                            jalnerioDeviceModel.PedalsTuningSetting.BRF = model.PropertyValue;
                        }
                    }
                    else if (model.PropertyName == "PP_TI")
                    {
                        if (m_deviceUsbPedals != null)
                        {
                            m_deviceUsbPedals.Sdk.PPSetSelectedCurve(FS_PEDAL_TYPE.FS_PEDAL_TYPE_THROTTLE, model.PropertyValue);
                            jalnerioDeviceModel.PedalsTuningSetting.TPC = model.PropertyValue;
                        }
                        else if (m_deviceWheelBase != null)
                        {
                            m_deviceWheelBase.Sdk.WheelTuningMenu.TPC = model.PropertyValue;
                            m_deviceWheelBase?.Sdk.WheelTuningMenu.TuningSettingsChanged();
                            jalnerioDeviceModel.PedalsTuningSetting.TPC = model.PropertyValue;
                        }
                    }
                    else if (model.PropertyName == "PP_BI")
                    {
                        if (m_deviceUsbPedals != null)
                        {
                            m_deviceUsbPedals.Sdk.PPSetSelectedCurve(FS_PEDAL_TYPE.FS_PEDAL_TYPE_BRAKE, model.PropertyValue);
                            jalnerioDeviceModel.PedalsTuningSetting.BPC = model.PropertyValue;
                        }
                        else if (m_deviceWheelBase != null)
                        {
                            m_deviceWheelBase.Sdk.WheelTuningMenu.BPC = model.PropertyValue;
                            m_deviceWheelBase?.Sdk.WheelTuningMenu.TuningSettingsChanged();
                            jalnerioDeviceModel.PedalsTuningSetting.BPC = model.PropertyValue;
                        }
                    }
                    else if (model.PropertyName == "PP_CI")
                    {
                        if (m_deviceUsbPedals != null)
                        {
                            m_deviceUsbPedals.Sdk.PPSetSelectedCurve(FS_PEDAL_TYPE.FS_PEDAL_TYPE_CLUTCH, model.PropertyValue);
                            jalnerioDeviceModel.PedalsTuningSetting.CPC = model.PropertyValue;
                        }
                        else if (m_deviceWheelBase != null)
                        {
                            m_deviceWheelBase.Sdk.WheelTuningMenu.CPC = model.PropertyValue;
                            m_deviceWheelBase?.Sdk.WheelTuningMenu.TuningSettingsChanged();
                            jalnerioDeviceModel.PedalsTuningSetting.CPC = model.PropertyValue;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("UpdatePedals: " + ex.ToString() + ex.InnerException, true);
            }
        }
        /// <summary>
        /// Sets the curve points for one pedal curve. USB pedals are preferred over the wheel base,
        /// and bSavePermanent is passed through unchanged.
        /// </summary>
        public void SetPodiumPedalsCurve(PodiumPedalSetCurveModel receivedMessage)
        {
            try
            {
                // Pedal, CurveIdx and CurveInfo must all be present, or the message is ignored
                // without logging.
                if (receivedMessage?.Pedal != null
                    && receivedMessage?.CurveIdx != null
                    && receivedMessage?.CurveInfo != null)
                {
                    // Only curve indices 0 to 2 inclusive are accepted. For example, CurveIdx 3 or
                    // -1 is dropped without any error.
                    if (receivedMessage.CurveIdx >= 0 && receivedMessage.CurveIdx <= 2)
                    {
                        if (m_deviceUsbPedals != null && m_deviceUsbPedals != null && m_deviceUsbPedals.Sdk != null)
                        {
                            // The pedal, curve index, points and save flag are passed through as
                            // received to the USB pedals SDK.
                            m_deviceUsbPedals.Sdk.PPSetCurvePoints(receivedMessage.Pedal, receivedMessage.CurveIdx, receivedMessage.CurveInfo, receivedMessage.bSavePermanent);
                        }
                        else if (m_deviceWheelBase != null && m_deviceWheelBase != null && m_deviceWheelBase.Sdk != null)
                        {
                            // Without USB pedals, the same arguments go to the wheel base SDK.
                            // With neither device, the call does nothing.
                            m_deviceWheelBase.Sdk.PPSetCurvePoints(receivedMessage.Pedal, receivedMessage.CurveIdx, receivedMessage.CurveInfo, receivedMessage.bSavePermanent);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("SetPodiumPedalsCurve: " + ex.ToString() + ex.InnerException, true);
            }
        }
    }

}
