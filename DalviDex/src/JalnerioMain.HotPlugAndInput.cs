/*
 * Handles hot-plug and live input for a wheel base, USB pedals, a USB shifter and a USB handbrake.
 * PrivateDeviceArrivalHandler walks the HID container and skips console-mode devices and excluded
 * product IDs. It hands each recognised device to a Create method, which wraps it in an FSDevice,
 * replaces its record in m_ConnectedDevices, publishes a detection event and hooks its Col01 state
 * changes to UIDeviceData. The wheel base also starts a settings-watch thread, whose events
 * refresh torque, pedal and steering data. UIDeviceData is the shared input callback: it reads
 * whichever devices are held and publishes what the current page needs. Each Release method undoes
 * its Create in reverse order and nulls the field, so the slot reads as empty again.
 */
using System.Text.Json;
using DalviDex.Model;
using JalnerioSdkDll;
using LogHelper;
using AutoMapper;
using static JalnerioSdkDll.FSWheelSettings;

namespace DalviDex
{
    public partial class JalnerioMain : IDisposable
    {
        #region usb-pedals
        /// <summary>
        /// Makes one HID the single USB pedals device. Any pedals already held are released first,
        /// so the old subscription and highlight are torn down before the field is overwritten;
        /// otherwise the old FSDevice would stay subscribed and keep raising UIDeviceData alongside
        /// the new one.
        /// </summary>
        private void PrivateDeviceUsbPedalsCreate(FSHid hid)
        {
            if (null != m_deviceUsbPedals)
            {
                LogHelper.LogHelper.Instance.LogAsync("DalviDex: MainWindow::PrivateDeviceUsbPedalsCreate null != m_deviceUsbPedals", false);
                PrivateDeviceUsbPedalsRelease();
            }
            m_deviceUsbPedals = new FSDevice(hid);
            if (null != m_ConnectedDevices && null != m_deviceUsbPedals)
            {
                // Looks for a record with the same device path, so a reconnect of the same pedals
                // replaces its record instead of adding a second one. The match here is an exact
                // string comparison, unlike the case-insensitive comparison in the arrival
                // handler.
                var obj = m_ConnectedDevices.FirstOrDefault(x =>
                   x.DevicePath == m_deviceUsbPedals.Hid.SymbolicLinkName);
                // Built after m_deviceUsbPedals has been assigned, then added and published; the
                // old record is removed before the add, so this path leaves exactly one record for
                // the device.
                var jalnerioDeviceInfo = ConstructJalnerioDeviceInfo().ForDevice(m_deviceUsbPedals.Hid.SymbolicLinkName);
                if (obj != null)
                    m_ConnectedDevices.Remove(obj);
                m_ConnectedDevices.Add(jalnerioDeviceInfo);

                PublishDeviceDetectionEvent(jalnerioDeviceInfo);

                // From here on, every state change on the pedals' first collection runs
                // UIDeviceData; the Release method removes the same handler, and Create calls
                // Release first, so the handler is not attached twice.
                m_deviceUsbPedals.Hid.Col01.DeviceStateChanged += UIDeviceData;
            }
        }

        /// <summary>
        /// Mirror of the Create method. It returns early when nothing is held, so a second call
        /// only logs; otherwise it detaches UIDeviceData before Release and clears the field, which
        /// lets the arrival handler create a new pedals device later.
        /// </summary>
        private void PrivateDeviceUsbPedalsRelease()
        {
            if (null == m_deviceUsbPedals)
            {
                LogHelper.LogHelper.Instance.LogAsync("DalviDex: MainWindow::PrivateDeviceUsbPedalsRelease null == m_deviceUsbPedals", false);
                return;
            }
            // Passes the pedal device type to the highlight logic while the device is still held,
            // before the handler and the device are torn down.
            TopAvailableDeviceHighlightSet(JalnerioSdkDll.JalnerioSdkLibAdapter.FS_DEVICE_TYPE.PEDAL);
            m_deviceUsbPedals.Hid.Col01.DeviceStateChanged -= UIDeviceData;
            m_deviceUsbPedals.Release();
            m_deviceUsbPedals = null;
        }
        #endregion

        /// <summary>
        /// Scans every HID in the container on each arrival and reports the results through the ref
        /// flags, so the caller sees console-mode, created and duplicate results for all device
        /// kinds from one pass. It returns true after a full scan and false if any step throws;
        /// flags set before the exception stay set. Example: with two wheel bases A and B listed, A
        /// fills the empty m_deviceWheelBase and sets IsDeviceWheelCreated, while B has a different
        /// path, so it only sets IsDeviceWheelDuplicate and is not opened.
        /// </summary>
        private bool PrivateDeviceArrivalHandler(ref FS_FLAGS_DEVICE_ARRIVAL flags)
        {
            try
            {
                // Reset on every scan, so PC mode holds unless some HID listed in this pass
                // reports PlayStation or Xbox mode; a console-mode device that has since been
                // unplugged no longer clears it.
                IsPCMode = true;
                foreach (FSHid hidItem in m_HidContainer.ListDevice)
                {
                    // Console mode is checked before any product-ID test, so a wheel in
                    // PlayStation or Xbox mode is only flagged here and never created.
                    if (hidItem.IsModePlayStation || hidItem.IsModeXbox)
                    {
                        if (hidItem.IsModePlayStation)
                        {
                            IsPCMode = false;
                            flags.IsDeviceWheelModePlayStation = true;
                        }
                        else if (hidItem.IsModeXbox)
                        {
                            IsPCMode = false;
                            flags.IsDeviceWheelModeXbox = true;
                        }
                        LogHelper.LogHelper.Instance.LogAsync("DalviDex: *** ListDevice_CollectionChanged IsModePlayStation OR IsModeXbox skipped!", false);
                    }
                    else if (UtilDevice.ProductIdSkip(hidItem.ProductId))
                    {
                        // Logs the product ID as PID_ followed by four lowercase hex digits, so
                        // 0x1a2 becomes PID_01a2; the device is otherwise ignored.
                        string productIdLog = "PID_" + hidItem.ProductId.ToString("x4");
                        LogHelper.LogHelper.Instance.LogAsync("DalviDex: *** ListDevice_CollectionChanged ProductIdSkip " + productIdLog, false);
                    }
                    else if (UtilDevice.IsProductIdUsbPedals(hidItem.ProductId))
                    {
                        LogHelper.LogHelper.Instance.LogAsync("DalviDex: ++++++++++++++++++ PrivateDeviceArrivalHandler DeviceUsbPedals hid:" + hidItem.SymbolicLinkName, false);
                        // Only the first pedals seen fill the slot. A later HID whose path
                        // differs, ignoring case, is flagged as a duplicate and left unopened. The
                        // held path seen again does nothing, so rescanning an unchanged list
                        // creates nothing new.
                        if (null == m_deviceUsbPedals)
                        {
                            PrivateDeviceUsbPedalsCreate(hidItem);
                            flags.IsDeviceUsbPedalsCreated = true;
                        }
                        else if (!string.Equals(m_deviceUsbPedals.Hid.SymbolicLinkName, hidItem.SymbolicLinkName, StringComparison.OrdinalIgnoreCase))
                        {
                            LogHelper.LogHelper.Instance.LogAsync("DalviDex: ++++++++++++++++++ PrivateDeviceArrivalHandler DeviceUsbPedals duplicate!", false);
                            flags.IsDeviceUsbPedalsDuplicate = true;
                        }
                    }
                    else if (UtilDevice.IsProductIdUsbShifter(hidItem.ProductId))
                    {
                        LogHelper.LogHelper.Instance.LogAsync("DalviDex: ++++++++++++++++++ PrivateDeviceArrivalHandler m_deviceUsbShifter hid:" + hidItem.SymbolicLinkName, false);
                        // Same one-device rule as for the pedals: create when the slot is empty,
                        // flag a different path as a duplicate, ignore the path already held.
                        if (null == m_deviceUsbShifter)
                        {
                            PrivateDeviceUsbShifterCreate(hidItem);
                            flags.IsDeviceUsbShifterCreated = true;
                        }
                        else if (!string.Equals(m_deviceUsbShifter.Hid.SymbolicLinkName, hidItem.SymbolicLinkName, StringComparison.OrdinalIgnoreCase))
                        {
                            LogHelper.LogHelper.Instance.LogAsync("DalviDex: ++++++++++++++++++ PrivateDeviceArrivalHandler m_deviceUsbShifter duplicate!", false);
                            flags.IsDeviceUsbShifterDuplicate = true;
                        }
                    }
                    else if (UtilDevice.IsProductIdUsbHandbrake(hidItem.ProductId))
                    {
                        LogHelper.LogHelper.Instance.LogAsync("DalviDex: ++++++++++++++++++ PrivateDeviceArrivalHandler m_deviceUsbHanbrake hid:" + hidItem.SymbolicLinkName, false);
                        // Same one-device rule for the USB handbrake, with its own created and
                        // duplicate flags.
                        if (null == m_deviceUsbHandbrake)
                        {
                            PrivateDeviceUsbHandbrakeCreate(hidItem);
                            flags.IsDeviceUsbHandbrakeCreated = true;
                        }
                        else if (!string.Equals(m_deviceUsbHandbrake.Hid.SymbolicLinkName, hidItem.SymbolicLinkName, StringComparison.OrdinalIgnoreCase))
                        {
                            LogHelper.LogHelper.Instance.LogAsync("DalviDex: ++++++++++++++++++ PrivateDeviceArrivalHandler m_deviceUsbHanbrake duplicate!", false);
                            flags.IsDeviceUsbHandbrakeDuplicate = true;
                        }
                    }
                    else if (UtilDevice.IsProductIdWheel(hidItem.ProductId))
                    {
                        LogHelper.LogHelper.Instance.LogAsync("DalviDex: ++++++++++++++++++ PrivateDeviceArrivalHandler DeviceWheel hid:" + hidItem.SymbolicLinkName, false);
                        // Same one-device rule for the wheel base; creating it also starts the
                        // settings thread through PrivateDeviceWheelBaseCreate.
                        if (null == m_deviceWheelBase)
                        {
                            PrivateDeviceWheelBaseCreate(hidItem);
                            flags.IsDeviceWheelCreated = true;
                        }
                        else if (!string.Equals(m_deviceWheelBase.Hid.SymbolicLinkName, hidItem.SymbolicLinkName, StringComparison.OrdinalIgnoreCase))
                        {
                            LogHelper.LogHelper.Instance.LogAsync("DalviDex: ++++++++++++++++++ PrivateDeviceArrivalHandler m_deviceWheel duplicate!", false);
                            flags.IsDeviceWheelDuplicate = true;
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: PrivateDeviceArrivalHandler : " + ex.Message + ex.InnerException?.ToString(), true);
                return false;
            }

        }
        #region WheelBase-PS4-XB1

        /// <summary>
        /// Opens the wheel base and wires up its extra services. The order matters: the FFB test
        /// values and the settings thread both read m_deviceWheelBase, so it must be assigned
        /// first. Any previous wheel is released before that, which stops its settings thread and
        /// detaches its handler.
        /// </summary>
        private void PrivateDeviceWheelBaseCreate(FSHid hid)
        {
            if (null != m_deviceWheelBase)
            {
                LogHelper.LogHelper.Instance.LogAsync("DalviDex: MainWindow::PrivateDeviceWheelCreate null != m_deviceWheelBase", false);
                PrivateDeviceWheelBaseRelease();
            }
            m_deviceWheelBase = new FSDevice(hid);
            if (null != m_deviceWheelBase?.Sdk?.ForceFeedbackTest)
            {
                // Carries the values held in the m_FfbTest fields (pure force, engine vibration,
                // road texture) over to the new device, so a reconnected wheel starts with the
                // same test settings. This is skipped when the SDK or its test object is absent.
                m_deviceWheelBase.Sdk.ForceFeedbackTest.FFBOnlyForce = m_FfbTestPureForce;
                m_deviceWheelBase.Sdk.ForceFeedbackTest.FFEngineVibration = m_FfbTestEngine;
                m_deviceWheelBase.Sdk.ForceFeedbackTest.FFRoadTexture = m_FfbTestRoad;
            }
            // Started for every wheel base before the device is registered, so settings events can
            // arrive from this point on; the matching exit is the first step of
            // PrivateDeviceWheelBaseRelease.
            PrivateThreadDeviceSettingsEventBegin();
            if (null != m_ConnectedDevices)
            {
                // Same replace-by-path bookkeeping as for the USB pedals, but here the
                // UIDeviceData hook is attached only when m_ConnectedDevices exists.
                var obj = m_ConnectedDevices.FirstOrDefault(x =>
                   x.DevicePath == m_deviceWheelBase.Hid.SymbolicLinkName);
                var jalnerioDeviceInfo = ConstructJalnerioDeviceInfo();
                if (obj != null)
                {
                    m_ConnectedDevices.Remove(obj);
                }
                m_ConnectedDevices.Add(jalnerioDeviceInfo);

                PublishDeviceDetectionEvent(jalnerioDeviceInfo);
                if (null != m_deviceWheelBase)
                {
                    m_deviceWheelBase.Hid.Col01.DeviceStateChanged += UIDeviceData;
                }
            }
        }

        /// <summary>
        /// Stops the settings thread before anything else, because that thread was given the wheel
        /// reference. It then sets the highlight for the wheel type, detaches UIDeviceData,
        /// releases the device and clears the field. A second call only logs and returns.
        /// </summary>
        private void PrivateDeviceWheelBaseRelease()
        {
            if (null == m_deviceWheelBase)
            {
                LogHelper.LogHelper.Instance.LogAsync("DalviDex: MainWindow::PrivateDeviceWheelRelease null == m_deviceWheelBase", false);
                return;
            }
            PrivateThreadDeviceSettingsEventExit();
            TopAvailableDeviceHighlightSet(JalnerioSdkDll.JalnerioSdkLibAdapter.FS_DEVICE_TYPE.WHEEL);
            m_deviceWheelBase.Hid.Col01.DeviceStateChanged -= UIDeviceData;
            m_deviceWheelBase.Release();
            m_deviceWheelBase = null;
        }

        #endregion

        /// <summary>
        /// Runs when the settings thread raises DeviceSettingsChanged. It asks the SDK to re-check
        /// wheel settings and refreshes device info, and only then reads and republishes the
        /// maximum torque and high-torque state, so those values come from the refreshed device.
        /// Errors are logged and not rethrown, so a failed read does not escape into the code
        /// raising the event.
        /// </summary>
        private void PrivateDeviceSettingsChangedEventHandler()
        {
            try
            {
                if (null != m_deviceWheelBase && null != m_deviceWheelBase.Sdk)
                {
                    LogHelper.LogHelper.Instance.LogAsync("DalviDex: PrivateDeviceSettingsChangedEventhandler >> ", false);
                    m_deviceWheelBase.Sdk.HasWheelSettingsChanged();
                    m_deviceWheelBase.DeviceInfoRefresh();

                    var maxTorqueModel = new MaxTorqueModel();
                    maxTorqueModel.CurrentMaxTorque = m_deviceWheelBase.Sdk.CurrentMaxTorque;
                    maxTorqueModel.IsHighTorqueMode = IsHighTorqueMode();
                    // The same model is published twice, once with false and once with true as the
                    // second argument.
                    PublishMaxTorqueModel(maxTorqueModel, false);
                    PublishMaxTorqueModel(maxTorqueModel, true);

                    // When no USB pedals are held, pedal data comes from the shared
                    // JalnerioDeviceInstanceCreator instance and is republished; when USB pedals are
                    // present, their block in UIDeviceData reports pedal values instead. The ?.
                    // passes null when that instance is absent.
                    if (null == m_deviceUsbPedals)
                    {
                        PublishPedalsChangeEvent(JalnerioDeviceInstanceCreator.Instance?.PedalsData);
                    }
                }
                else
                {
                    LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: PrivateDeviceSettingsChangedEventHandler : m_deviceWheelBase is null exception", true);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: PrivateDeviceSettingsChangedEventHandler : " + ex.Message + ex.InnerException?.ToString(), true);
            }
        }

        /// <summary>
        /// Second settings subscriber, attached only when the wheel exposes a tuning menu. It
        /// rebuilds the whole steering model from the device, then republishes the base data, state
        /// data and mouse-emulation data.
        /// </summary>
        public void SteeringDeviceSettingsChangedEventhandler()
        {
            try
            {
                if (null != m_deviceWheelBase)
                {
                    // Captured before the model is rebuilt, because the next step replaces
                    // SteeringWheel and the old value would be lost; comparing it with the SDK's
                    // current value detects a module-type change.
                    var oldSteeringModuleTypeValue = jalnerioDeviceModel.SteeringWheel.steeringWheelBaseData.SteeringWheelModuleType;
                    jalnerioDeviceModel.SteeringWheel = SteeringWheelAdapter.PopulateSteeringWheelData(m_deviceWheelBase);
                    if (oldSteeringModuleTypeValue != m_deviceWheelBase.Sdk.SteeringWheelModuleType)
                    {
                        //Driver Version update triggered, when SSWM value changed
                        PublishDriverVersionInfo();
                    }

                    // Mouse-emulation data is derived from the type ID in the newly built steering
                    // data, so it must come after the rebuild.
                    jalnerioDeviceModel.MouseEmulation = PopulateMouseEmulationData(m_deviceWheelBase, jalnerioDeviceModel.SteeringWheel.steeringWheelBaseData.SteeringWheelTypeId);
                    //publish here
                    if (null != jalnerioDeviceModel && null != jalnerioDeviceModel.SteeringWheel)
                    {
                        PublishSteeringWheelBaseData(jalnerioDeviceModel.SteeringWheel.steeringWheelBaseData);
                        PublishSteeringChangeEvent(jalnerioDeviceModel.SteeringWheel.stateData);
                    }
                    PublishSteeringMouseData(jalnerioDeviceModel.MouseEmulation);
                }
                else
                {
                    LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: SteeringDeviceSettingsChangedEventhandler: m_deviceWheelBase is null exception", true);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: SteeringDeviceSettingsChangedEventhandler: " + ex.Message + ex.InnerException?.ToString(), true);
            }
        }

        /// <summary>
        /// A lighter refresh than the settings-event handler: it rebuilds the steering model and
        /// publishes only the base data, with no driver-version or mouse-emulation update. It does
        /// nothing when the wheel or its SDK is missing.
        /// </summary>
        public void SteeringSettingsChanged()
        {
            try
            {
                if (null != m_deviceWheelBase && null != m_deviceWheelBase.Sdk)
                {
                    jalnerioDeviceModel.SteeringWheel = SteeringWheelAdapter.PopulateSteeringWheelData(m_deviceWheelBase);
                    //publish here
                    if (null != jalnerioDeviceModel && null != jalnerioDeviceModel.SteeringWheel)
                    {
                        PublishSteeringWheelBaseData(jalnerioDeviceModel.SteeringWheel.steeringWheelBaseData);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: SteeringSettingsChanged: " + ex.Message + ex.InnerException?.ToString(), true);
            }
        }

        /// <summary>
        /// Creates a fresh settings-thread object bound to the current wheel base, so
        /// m_deviceWheelBase must already be set. PrivateDeviceSettingsChangedEventHandler is
        /// always attached; the steering handler is attached only when WheelTuningMenu exists.
        /// </summary>
        private void PrivateThreadDeviceSettingsEventBegin()
        {
            m_ThreadDeviceSettingsChangedEvent = new FSThreadDeviceSettingsChangedEvent();
            m_ThreadDeviceSettingsChangedEvent.DeviceWheelSet(m_deviceWheelBase);
            m_ThreadDeviceSettingsChangedEvent.DeviceSettingsChanged += PrivateDeviceSettingsChangedEventHandler;
            if (null != m_deviceWheelBase?.Sdk?.WheelTuningMenu)
            {
                m_ThreadDeviceSettingsChangedEvent.DeviceSettingsChanged += SteeringDeviceSettingsChangedEventhandler;
            }
        }
        private void PrivateThreadDeviceSettingsEventExit()
        {
            // Returns at once when no thread object exists, for example on a second release.
            if (null == m_ThreadDeviceSettingsChangedEvent) { return; }
            // Handlers come off before the exit request. Removing the steering handler is harmless
            // when it was never added, because removing an absent delegate leaves a C# event
            // unchanged.
            m_ThreadDeviceSettingsChangedEvent.DeviceSettingsChanged -= PrivateDeviceSettingsChangedEventHandler;
            m_ThreadDeviceSettingsChangedEvent.DeviceSettingsChanged -= SteeringDeviceSettingsChangedEventhandler;
            // ExitNow, then Wait(-1), then DeviceWheelSet(null), so the wheel reference is handed
            // back only after the wait returns. Nulling the field makes a repeat call take the
            // early return.
            m_ThreadDeviceSettingsChangedEvent.ExitNow();
            m_ThreadDeviceSettingsChangedEvent.Wait(-1);
            m_ThreadDeviceSettingsChangedEvent.DeviceWheelSet(null);
            m_ThreadDeviceSettingsChangedEvent = null;
        }

        #region Shifter

        /// <summary>
        /// Clears every side-panel highlight first, so only the shifter stays highlighted.
        /// </summary>
        public void MainContentShifterSet()
        {
            ReSetHighlights();
            m_sidepanel.IsShifterHighlight = true;
        }
        #endregion

        #region UI-DeviceData
        /// <summary>
        /// This will update whenever there is any change in the input device
        /// Pedal values, Handbrake values, Shifter values will be updated
        /// </summary>
        public void UIDeviceData()
        {
            // Shared handler for the state changes of every hooked device. Each device block has
            // its own try, so an exception while reading one device is logged and the blocks after
            // it still run; the outer catch only sees failures outside them, such as in the flush.
            // The early returns inside the USB pedals and USB shifter blocks end the whole call.
            try
            {
                // Runs on every call, before any device is read.
                FlushPendingHighFrequencyEvents();

                if (null != m_deviceWheelBase)
                {
                    try
                    {
                        // Turns on the pedals or shifter panel by default the first time the wheel
                        // base reports input from it, using the device's heuristic checks; once a
                        // panel is visible, its check is no longer run.
                        if (!m_sidepanel.WbPedalsVisibility && m_deviceWheelBase.IsPedalPressedHeurisitic())
                        {
                            m_sidepanel.SavePedalsVisibilityDefault(true);
                        }
                        if (!m_sidepanel.WbShifterVisibility && m_deviceWheelBase.IsShifterInputSet())
                        {
                            m_sidepanel.SaveShifterVisibilityDefault(true);
                        }
                        // Drops a highlight whose panel is hidden, so the side panel never
                        // highlights a section it does not show.
                        if (m_sidepanel.IsShifterHighlight && !m_sidepanel.WbShifterVisibility)
                        {
                            m_sidepanel.IsShifterHighlight = false;
                        }
                        if (m_sidepanel.IsPedalsHighlight && !m_sidepanel.WbPedalsVisibility)
                        {
                            m_sidepanel.IsPedalsHighlight = false;
                        }

                        // Built lazily on the first input event if no model exists yet; everything
                        // below writes into this model.
                        if (null == jalnerioDeviceModel)
                        {
                            jalnerioDeviceModel = ConstructJalnerioDeviceInfo();
                        }

                        // Wheel data is refreshed on every call, whatever page is shown;
                        // hasDeviceError is passed by ref so UpdateWheelData can change it.
                        UpdateWheelData(ref hasDeviceError, false);
                        // The rim angle that the game layer's dynamic FFB reads (GLOBAL.CalibrationAngle).
                        PushSteeringWheelCalibrationTOGCS();

                        #region Connect-page Data
                        // Pages are matched against the lowercased enum name, so CurrentPage.Home
                        // gives "home". The Home check is a separate if, not part of the chain
                        // below, so on the home page this block runs and the chain then also
                        // reaches its Pedals-or-Home branch.
                        if (Settings.CurrentPage == CurrentPage.Home.ToString().ToLower())
                        {
                            PushSteeringWheelCalibration(false);

                            jalnerioDeviceModel.ShifterData = PopulateShifterData();
                            if (null != jalnerioDeviceModel.ShifterData)
                            {
                                // Publishes only when the gear or H-mode differs from the last
                                // published values, which are stored before publishing. Example:
                                // with gear 3 cached and readings of 4 and then 4 again, the first
                                // reading publishes and caches 4, and the second publishes
                                // nothing.
                                if ((ShifterGearPosition != jalnerioDeviceModel.ShifterData.GearPosition)
                                    || (IsShifterModeChanged != jalnerioDeviceModel.ShifterData.IsShifterModeHConnected))
                                {
                                    IsShifterModeChanged = jalnerioDeviceModel.ShifterData.IsShifterModeHConnected;
                                    ShifterGearPosition = jalnerioDeviceModel.ShifterData.GearPosition;
                                    PublishShifterChangeEvent(jalnerioDeviceModel.ShifterData);
                                }
                            }
                            // On the home page the steering-wheel update is pushed after the
                            // shifter check; the SteeringWheel page below pushes the same update
                            // alone.
                            PublishSteeringWheelUpdateToUI();
                        }
                        #endregion
                        #region SteeringWheel-Data
                        // Head of the page chain: at most one of the following branches runs per
                        // call, chosen by the current page.
                        if (Settings.CurrentPage == CurrentPage.SteeringWheel.ToString().ToLower())
                        {
                            PublishSteeringWheelUpdateToUI();
                        }
                        #endregion

                        #region FFB-Data
                        else if (Settings.CurrentPage == CurrentPage.FFBTest.ToString().ToLower() && m_deviceWheelBase != null && m_deviceWheelBase.Sdk != null && m_deviceWheelBase.Sdk.IsWheelRimConnected)
                        {
                            // On the FFB test page, with a rim connected, reads the left pedal's
                            // state for the full-force test; a result without a value is ignored.
                            // The indicator is published only when the state flips, with
                            // ffbTestButtonState holding the last value sent.
                            var leftPedalUpdate = SteeringWheelAdapter.GetFullForceTestPedalUpdate(m_deviceWheelBase);
                            if (leftPedalUpdate.HasValue && leftPedalUpdate.Value != ffbTestButtonState)
                            {
                                ffbTestButtonState = leftPedalUpdate.Value;
                                PublishFullForceTestPedalIndicatorEvent(new FullForceTestPedalIndicatorModel { IsLeftPedalVisible = leftPedalUpdate.Value });
                            }
                        }
                        #endregion

                        #region Wheelbase-Data
                        else if (Settings.CurrentPage == CurrentPage.WheelBase.ToString().ToLower())
                        {
                            // The wheel-base page only refreshes calibration; no other input is
                            // published from this branch.
                            PushSteeringWheelCalibration(false);
                        }
                        #endregion

                        #region HandBrake-Data
                        else if (Settings.CurrentPage == CurrentPage.HandBrake.ToString().ToLower())
                        {
                            // For a handbrake attached to the wheel base, data is published only
                            // when the getter reports an update and returns a value; the value is
                            // not compared with the stored one first.
                            var handbrakeUpdated = false;
                            var handbrakeApplied = GetHandBrakePressureApplied(m_deviceWheelBase, ref handbrakeUpdated);
                            if (handbrakeUpdated && handbrakeApplied != null)
                            {
                                jalnerioDeviceModel.HandBrakeData.BrakePressureApplied = handbrakeApplied.Value;
                                PublishHandbrakeChangeEvent(jalnerioDeviceModel.HandBrakeData);
                            }
                        }
                        #endregion

                        #region Pedals-Data
                        else if ((Settings.CurrentPage == CurrentPage.Pedals.ToString().ToLower())
                            || (Settings.CurrentPage == CurrentPage.Home.ToString().ToLower()))
                        {
                            // Pedals attached to the wheel base are read only when no USB pedals
                            // are held, so readings from the wheel base are not written while USB
                            // pedals are present; the USB pedals block further down handles that
                            // case.
                            if (null == m_deviceUsbPedals)
                            {
                                // Populated once; later calls keep the existing object and only
                                // update its pressure strings.
                                if (jalnerioDeviceModel.PedalsData == null)
                                {
                                    jalnerioDeviceModel.PedalsData = PopulatePedalsData();
                                }

                                // Each axis follows the same pattern: read, compare with the
                                // stored string, then store it and publish the full pressure model
                                // when they differ. Because each axis publishes on its own,
                                // several changes in one call give several events. For example,
                                // clutch going from 40 to 45 and throttle from 10 to 12 gives two
                                // publishes, and the second carries both new values.
                                var clutchUpdated = false;
                                var clutchPressureApplied = GetClutchPressureApplied(m_deviceWheelBase, ref clutchUpdated);
                                if (clutchUpdated && !string.IsNullOrWhiteSpace(clutchPressureApplied)
                                    && jalnerioDeviceModel.PedalsData != null && jalnerioDeviceModel.PedalsData.ClutchPressureApplied != clutchPressureApplied)
                                {
                                    jalnerioDeviceModel.PedalsData.ClutchPressureApplied = clutchPressureApplied;
                                    PublishPedalsPressureChangeEvent(BuildPedalsPressureModel());
                                }

                                var combinedClutchUpdated = false;
                                // The combined clutch, combined pedals and throttle values are
                                // gated only on being non-blank and differing from the stored
                                // string.
                                var clutchCombinedPressureApplied = GetClutchCombinedPressureApplied(m_deviceWheelBase, ref combinedClutchUpdated);
                                if (!string.IsNullOrWhiteSpace(clutchCombinedPressureApplied)
                                    && jalnerioDeviceModel.PedalsData != null
                                    && jalnerioDeviceModel.PedalsData.ClutchCombinedPressureApplied != clutchCombinedPressureApplied)
                                {
                                    jalnerioDeviceModel.PedalsData.ClutchCombinedPressureApplied = clutchCombinedPressureApplied;
                                    PublishPedalsPressureChangeEvent(BuildPedalsPressureModel());
                                }

                                var combinedPressureApplied = GetCombinedPedalsPressureApplied(m_deviceWheelBase);
                                if (!string.IsNullOrWhiteSpace(combinedPressureApplied) && jalnerioDeviceModel.PedalsData != null
                                    && jalnerioDeviceModel.PedalsData.CombinedPedalsPressureApplied != combinedPressureApplied)
                                {
                                    jalnerioDeviceModel.PedalsData.CombinedPedalsPressureApplied = combinedPressureApplied;
                                    PublishPedalsPressureChangeEvent(BuildPedalsPressureModel());
                                }

                                var throttleUpdated = false;
                                var throttlePressureApplied = GetThrottlePressureApplied(m_deviceWheelBase, ref throttleUpdated);
                                if (!string.IsNullOrWhiteSpace(throttlePressureApplied) && jalnerioDeviceModel.PedalsData != null && jalnerioDeviceModel.PedalsData.ThrottlePressureApplied != throttlePressureApplied)
                                {
                                    jalnerioDeviceModel.PedalsData.ThrottlePressureApplied = throttlePressureApplied;
                                    PublishPedalsPressureChangeEvent(BuildPedalsPressureModel());
                                }

                                var handbrakeUpdated = false;
                                // The handbrake getter returns a nullable value. It is compared
                                // with the stored string through ToString and stored as its string
                                // form through interpolation, so both use the same text.
                                var handbrakePressureApplied = GetHandBrakePressureApplied(m_deviceWheelBase, ref handbrakeUpdated);
                                if (handbrakeUpdated && null != handbrakePressureApplied && jalnerioDeviceModel.PedalsData != null)
                                {
                                    if (jalnerioDeviceModel.PedalsData.HandBrakePressureApplied != handbrakePressureApplied.ToString())
                                    {
                                        if (jalnerioDeviceModel.PedalsData.IsCombinedPedalsEnabled)
                                        {
                                            jalnerioDeviceModel.PedalsData.HandBrakePressureApplied = $"{handbrakePressureApplied}";
                                        }
                                        else
                                        {
                                            jalnerioDeviceModel.PedalsData.HandBrakePressureApplied = $"{handbrakePressureApplied}";
                                        }

                                        PublishPedalsPressureChangeEvent(BuildPedalsPressureModel());
                                    }
                                }

                                var braketUpdated = false;
                                // Brake is read without a device argument, unlike the other axes.
                                var brakePressureApplied = GetBrakePressureApplied(ref braketUpdated);
                                if (braketUpdated && !string.IsNullOrWhiteSpace(brakePressureApplied)
                                    && jalnerioDeviceModel.PedalsData != null && jalnerioDeviceModel.PedalsData.BrakePressureApplied != brakePressureApplied)
                                {
                                    jalnerioDeviceModel.PedalsData.BrakePressureApplied = brakePressureApplied;
                                    PublishPedalsPressureChangeEvent(BuildPedalsPressureModel());
                                }
                            }
                        }
                        #endregion

                        #region Shifter-DATA
                        else if (Settings.CurrentPage == CurrentPage.Shifter.ToString().ToLower())
                        {
                            // Same change-only publishing as on the home page, sharing the
                            // ShifterGearPosition and IsShifterModeChanged cache, so moving
                            // between the two pages does not republish an unchanged gear.
                            jalnerioDeviceModel.ShifterData = PopulateShifterData();
                            if (null != jalnerioDeviceModel.ShifterData)
                            {
                                if ((ShifterGearPosition != jalnerioDeviceModel.ShifterData.GearPosition)
                                    || (IsShifterModeChanged != jalnerioDeviceModel.ShifterData.IsShifterModeHConnected))
                                {
                                    IsShifterModeChanged = jalnerioDeviceModel.ShifterData.IsShifterModeHConnected;
                                    ShifterGearPosition = jalnerioDeviceModel.ShifterData.GearPosition;
                                    PublishShifterChangeEvent(jalnerioDeviceModel.ShifterData);
                                }
                            }
                        }
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: UIDeviceData: m_deviceWheelBase != null: " + ex.Message, false);
                    }
                }
                // The USB handbrake is read and published while usbHandBrakeObj is held, so other
                // code locking that object cannot run in between. Whenever the getter reports an
                // update with a value, the handbrake data is stored and published, whatever page
                // is shown.
                if (m_deviceUsbHandbrake != null)
                {
                    try
                    {
                        lock (usbHandBrakeObj)
                        {
                            var handBrakePressureUpdated = false;
                            var handBrakePressureApplied = GetHandBrakePressureApplied(m_deviceUsbHandbrake, ref handBrakePressureUpdated);
                            if (handBrakePressureUpdated && null != handBrakePressureApplied)
                            {
                                LogHelper.LogHelper.Instance.LogAsync("USB Handbrake Value Changed to" + handBrakePressureApplied.Value, false);
                                jalnerioDeviceModel.HandBrakeData.BrakePressureApplied = handBrakePressureApplied.Value;
                                PublishHandbrakeChangeEvent(jalnerioDeviceModel.HandBrakeData);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: UIDeviceData: m_deviceUsbHandbrake != null: " + ex.Message, false);
                    }
                }

                if (m_deviceUsbPedals != null)
                {
                    try
                    {
                        // Work on the USB pedals holds usbPedalsObj. If no model exists yet, the
                        // method returns here, which also skips the USB shifter block for this
                        // call.
                        lock (usbPedalsObj)
                        {
                            if (null == jalnerioDeviceModel) return;
                            if (jalnerioDeviceModel.PedalsData == null)
                            {
                                jalnerioDeviceModel.PedalsData = PopulateUSBPedalsData();
                            }

                            // The model is replaced by one built from the USB pedals device, and
                            // the USB-connection flag is then set on the new model; the flag falls
                            // back to false when the SDK is absent.
                            jalnerioDeviceModel = ConstructUSBPedalsHandBrakeInfo(m_deviceUsbPedals);
                            jalnerioDeviceModel.PedalsData.IsPedalsConnectedViaUsb = m_deviceUsbPedals != null && m_deviceUsbPedals.Sdk != null
                                                                                    ? m_deviceUsbPedals.Sdk.IsPedalsConnectedViaUsb
                                                                                    : false;

                            // There are three reading paths by pedal family: legacy, via adapter,
                            // and the rest. The adapter path reads throttle, brake and clutch
                            // only, with no handbrake. In all three paths any non-blank reading is
                            // stored and published, so one call can send up to four publishes.
                            if (m_deviceUsbPedals.Sdk.IsUsbPedalsLegacy)
                            {
                                var throttleUpdated = false;
                                var throttleValue = USBPedalsThrottleAppliedLegacy(ref throttleUpdated);
                                if (!string.IsNullOrWhiteSpace(throttleValue))
                                {
                                    jalnerioDeviceModel.PedalsData.ThrottlePressureApplied = throttleValue;
                                    PublishPedalsPressureChangeEvent(BuildPedalsPressureModel());
                                }

                                var brakeUpdated = false;
                                var brakeValue = USBPedalsBrakeAppliedLegacy(ref brakeUpdated);
                                if (!string.IsNullOrWhiteSpace(brakeValue))
                                {
                                    jalnerioDeviceModel.PedalsData.BrakePressureApplied = brakeValue;
                                    PublishPedalsPressureChangeEvent(BuildPedalsPressureModel());
                                }

                                var clutchUpdated = false;
                                var clutchValue = USBPedalsClutchAppliedLegacy(ref clutchUpdated);
                                if (!string.IsNullOrWhiteSpace(clutchValue))
                                {
                                    jalnerioDeviceModel.PedalsData.ClutchPressureApplied = clutchValue;
                                    PublishPedalsPressureChangeEvent(BuildPedalsPressureModel());
                                }

                                var handBrakeUpdated = false;
                                var handBrakeValue = USBPedalsHandBrakeAppliedLegacy(ref handBrakeUpdated);
                                if (!string.IsNullOrWhiteSpace(handBrakeValue))
                                {
                                    jalnerioDeviceModel.PedalsData.HandBrakePressureApplied = handBrakeValue;
                                    PublishPedalsPressureChangeEvent(BuildPedalsPressureModel());
                                }
                            }
                            else if (m_deviceUsbPedals.Sdk.IsUsbPedalsViaAdapter)
                            {
                                var throttleUpdated = false;
                                var throttleValue = USBPedalsThrottleAppliedAdapter(ref throttleUpdated);
                                if (!string.IsNullOrWhiteSpace(throttleValue))
                                {
                                    jalnerioDeviceModel.PedalsData.ThrottlePressureApplied = throttleValue;
                                    PublishPedalsPressureChangeEvent(BuildPedalsPressureModel());
                                }

                                var brakeUpdated = false;
                                var brakeValue = USBPedalsBrakeAppliedAdapter(ref brakeUpdated);
                                if (!string.IsNullOrWhiteSpace(brakeValue))
                                {
                                    jalnerioDeviceModel.PedalsData.BrakePressureApplied = brakeValue;
                                    PublishPedalsPressureChangeEvent(BuildPedalsPressureModel());
                                }

                                var clutchUpdated = false;
                                var clutchValue = USBPedalsClutchAppliedAdapter(ref clutchUpdated);
                                if (!string.IsNullOrWhiteSpace(clutchValue))
                                {
                                    jalnerioDeviceModel.PedalsData.ClutchPressureApplied = clutchValue;
                                    PublishPedalsPressureChangeEvent(BuildPedalsPressureModel());
                                }
                            }
                            else
                            {
                                // Default path for USB pedals that are neither legacy nor
                                // connected via an adapter; it uses the same store-and-publish
                                // rule for each axis.
                                var pedalsUSBThrottleUpdated = false;
                                var throttlePressureApplied = PedalsUSBThrottlePressureApplied(ref pedalsUSBThrottleUpdated);
                                if (!string.IsNullOrWhiteSpace(throttlePressureApplied))
                                {
                                    jalnerioDeviceModel.PedalsData.ThrottlePressureApplied = throttlePressureApplied;
                                    PublishPedalsPressureChangeEvent(BuildPedalsPressureModel());
                                }

                                var pedalsUSBBrakeUpdated = false;
                                var brakePressureApplied = PedalsUSBBrakePressureApplied(ref pedalsUSBBrakeUpdated);
                                if (!string.IsNullOrWhiteSpace(brakePressureApplied))
                                {
                                    jalnerioDeviceModel.PedalsData.BrakePressureApplied = brakePressureApplied;
                                    PublishPedalsPressureChangeEvent(BuildPedalsPressureModel());
                                }

                                var pedalsUSBClutchUpdated = false;
                                var clutchPressureApplied = PedalsUSBClutchPressureApplied(ref pedalsUSBClutchUpdated);
                                if (!string.IsNullOrWhiteSpace(clutchPressureApplied))
                                {
                                    jalnerioDeviceModel.PedalsData.ClutchPressureApplied = clutchPressureApplied;
                                    PublishPedalsPressureChangeEvent(BuildPedalsPressureModel());
                                }

                                var pedalsUSBHandbrakeUpdated = false;
                                var handbrakePressureApplied = PedalsUSBHandbrakePressureApplied(ref pedalsUSBHandbrakeUpdated);
                                if (!string.IsNullOrWhiteSpace(handbrakePressureApplied))
                                {
                                    jalnerioDeviceModel.PedalsData.HandBrakePressureApplied = handbrakePressureApplied;
                                    PublishPedalsPressureChangeEvent(BuildPedalsPressureModel());
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogHelper.Instance.LogAsync("JalnerioMain :  UIDeviceData :  m_deviceUsbPedals != null : " + ex.Message, false);
                    }
                }

                if (null != m_deviceUsbShifter)
                {
                    try
                    {
                        // All four shifter getters are called before any flag is checked, so each
                        // one runs on every call. The flags are then tested in a fixed order
                        // (connection, gear, H-mode, recalibration). The first true flag rebuilds
                        // the model from the USB shifter, publishes once and returns, which ends
                        // the call.
                        bool shifterModeHUpdated = false;
                        bool isShifterRecalibrationRequired = false;
                        bool isShifterGearPositionUpdated = false;
                        bool isConnnectionChanged = false;
                        var isShifterModeConnected = ShifterAdapter.GetShifterModeHConnectedViaUSB(m_deviceUsbShifter, ref shifterModeHUpdated);
                        var isShifterCalibrationRequired = ShifterAdapter.GetShifterViaUSBCalibrationRequired(m_deviceUsbShifter, ref isShifterRecalibrationRequired);
                        var shifterGearPosition = ShifterAdapter.GetUSBGearPositionChange(m_deviceUsbShifter, ref isShifterGearPositionUpdated);
                        var isUSBShifterConnected = ShifterAdapter.GetUSBConnectionChange(m_deviceUsbShifter, ref isConnnectionChanged);
                        if (isConnnectionChanged)
                        {
                            // Replaces the whole model with the USB shifter data before publishing
                            // its shifter part.
                            jalnerioDeviceModel = PopulateUSBShifterData();
                            PublishShifterChangeEvent(jalnerioDeviceModel.ShifterData);
                            return;
                        }
                        if (isShifterGearPositionUpdated)
                        {
                            jalnerioDeviceModel = PopulateUSBShifterData();
                            PublishShifterChangeEvent(jalnerioDeviceModel.ShifterData);
                            return;
                        }
                        if (shifterModeHUpdated)
                        {
                            jalnerioDeviceModel = PopulateUSBShifterData();
                            PublishShifterChangeEvent(jalnerioDeviceModel.ShifterData);
                            return;
                        }
                        if (isShifterRecalibrationRequired)
                        {
                            jalnerioDeviceModel = PopulateUSBShifterData();
                            PublishShifterChangeEvent(jalnerioDeviceModel.ShifterData);
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: UIDeviceData: m_deviceUsbShifter != null: " + ex.Message, false);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("DalviDex: Exception in UIDeviceData: " + ex.Message + ex.InnerException?.ToString(), true);
            }
        }
        #endregion
    }
}
