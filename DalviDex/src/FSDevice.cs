/*
 * Wraps one connected device handle and its SDK session. The constructor opens the session, hooks
 * input-report handlers on the HID collections and starts reading. DeviceInfoRefresh then fills
 * family strings, picture names and the clutch flag from the types the session reports. Report
 * callbacks keep DeviceStateData current, forward one wheel button, watch a one-shot ColFF report
 * and track shifter configuration bits, which can trigger another refresh. Callers read the stored
 * state for pedal and shifter checks, turn family strings into boolean flags with the
 * SetDeviceFamily methods, and load or save picture variants in Settings. Nearly every method
 * dereferences Sdk, so most calls need a live session.
 */
using JalnerioSdkDll;
using LogHelper;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DalviDex;

public class FSDevice : INotifyPropertyChanged, IDisposable
{
    #region Variables INotifyPropertyChanged

    /// <summary>
    /// Raised by every notifying setter below, and once with an empty name at the end of
    /// DeviceInfoRefresh.
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// CallerMemberName fills the name when none is passed, but the setters below pass nameof
    /// explicitly, so the raised name is always the property's own.
    /// </summary>
    private void NotifyPropertyChanged([CallerMemberName] string propertyName = "") =>
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    #endregion

    #region access

    /// <summary>
    /// Assigned only by the constructor when it receives a non-null handle; Dispose releases it
    /// before the session is released.
    /// </summary>
    public FSHid Hid { get; set; }

    /// <summary>
    /// Null when the constructor got a null handle, and again after Release. Release,
    /// DeviceInfoRefresh and IsPedalPressedHeurisitic check for null; the other methods dereference
    /// it directly and throw NullReferenceException without a session.
    /// </summary>
    public FSDeviceSdk? Sdk { get; set; }

    /// <summary>
    /// Replaced wholesale by GetDeviceState on every parsed Col01 report, so IsShifterInputSet and
    /// IsPedalPressedHeurisitic always see the most recent report.
    /// </summary>
    public Win32.DEVICE_STATE DeviceStateData;

    /// <summary>
    /// Allocated alongside DeviceStateData when the handlers are attached.
    /// </summary>
    public Win32.DEVICE_STATE DeviceStateDataPrev;

    /// <summary>
    /// Rebuilt by SteeringWheelVariantUpdate; as an ObservableCollection it lets bound views see
    /// the Clear and each Add.
    /// </summary>
    public ObservableCollection<SteeringWheelVariant> ListSteeringWheelVariant = [];

    /// <summary>
    /// Rebuilt by PedalsVariantUpdate, always with entries whose IdDeviceVariant equals their
    /// position.
    /// </summary>
    public ObservableCollection<DeviceVariant> ListPedalsVariant = [];

    #endregion


    /// <summary>
    /// With a null handle nothing is set up and Hid and Sdk stay null, so Release later does
    /// nothing. Otherwise the session is opened from the handle's SymbolicLinkName before
    /// subscribing, because the subscribe step branches on Sdk.DeviceType and allocates the state
    /// buffers the readers rely on. The refresh runs last so the session's reported types are
    /// available.
    /// </summary>
    public FSDevice(FSHid device)
    {
        if (device != null)
        {
            Hid = device;
            Sdk = new FSDeviceSdk(device.SymbolicLinkName);

            InputReportEventSubscribe();
            DeviceInfoRefresh();
        }
    }

    public void Release()
    {
        // Makes repeated calls, and calls on an object built from a null handle, return at once.
        if (null == Sdk)
        {
            return;
        }

        InputReportEventUnsubscribe();

        LogHelper.LogHelper.Instance.LogAsync("FSDevice::Release SDK", false);

        Sdk.DeviceRelease();
        // Nulling Sdk is what marks the object as released for the null checks in the other
        // methods.
        Sdk = null;

        // Each cleared picture setter raises its own change notification.
        PrivateImagesRemove();
    }

    /// <summary>
    /// Each connected part found by the session refreshes its own family strings and picture names.
    /// The wheel-base branch covers base, rim, shifter and wheel-base pedals, while USB pedals,
    /// shifter and handbrake are handled separately. A USB shifter on a wheel base therefore runs
    /// the shifter step twice with the same result.
    /// </summary>
    public void DeviceInfoRefresh()
    {
        if (null == Sdk)
        {
            LogHelper.LogHelper.Instance.LogAsync("FSDevice::DeviceInfoRefresh null == Sdk", false);
            return;
        }

        // The steps in this branch are independent of one another apart from HasClutchPedal, which
        // the USB pedal step below may overwrite.
        if (Sdk.IsWheelBaseConnected)
        {
            PrivateWheelBaseImageSet();
            PrivateSteeringWheelImageSet();
            PrivateShifterImageSet();
            PrivatePedalsImageSet();
            PedalsDeviceFamilySet();
        }

        // Runs after the wheel-base branch, so its clutch flag wins when both run.
        if (Sdk.IsPedalsConnectedViaUsb)
        {
            PrivateUsbPedalsImageSet();
        }

        if (Sdk.IsShifterConnectedViaUsb)
        {
            PrivateShifterImageSet();
        }

        if (Sdk.IsHandbrakeConnectedViaUsb)
        {
            PrivateHandbrakeImageSet();
        }

        // The side panel copies picture names only after every setter above has run.
        JalnerioMain.m_sidepanel.CopyProductPictures();

        // An empty property name is the INotifyPropertyChanged convention for all properties
        // changed. This also covers the auto-properties, such as the family strings and IconName,
        // that raise nothing on their own.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
    }

    /// <summary>
    /// Wheels get an extra raw handler on ColFF when that collection exists, and shifters get a raw
    /// handler on Col01. Every device type gets the parsed handler on Col01.
    /// </summary>
    private void InputReportEventSubscribe()
    {
        // Both buffers exist before any reading starts, so readers get an allocated state even
        // before the first report arrives.
        DeviceStateData = new Win32.DEVICE_STATE(128);
        DeviceStateDataPrev = new Win32.DEVICE_STATE(128);

        if (Sdk.DeviceType == (long)JalnerioSdkLibAdapter.FS_DEVICE_TYPE.WHEEL)
        {
            if (Hid.ColFF != null)
            {
                Hid.ColFF.ReceiveDataRaw += new DelegateGetDeviceStateRaw(GetDeviceStateColFFRaw);
                // Reading starts only after the handler is attached, so no early report arrives
                // with nothing subscribed.
                Hid.ColFF.InputReportGetBegin();
            }
        }
        else if (Sdk.DeviceType == (long)JalnerioSdkLibAdapter.FS_DEVICE_TYPE.SHIFTER)
        {
            Hid.Col01.ReceiveDataRaw += new DelegateGetDeviceStateRaw(this.UsbShifterDeviceStateGetRaw);
        }

        // The parsed handler goes on for every device type, after any type-specific raw handler.
        Hid.Col01.ReceiveData += new DelegateGetDeviceState(GetDeviceState);
        Hid.Col01.InputReportGetBegin();
    }

    /// <summary>
    /// Mirrors the subscribe method. Removing a freshly created delegate works because delegates
    /// compare equal when they wrap the same method on the same instance. The reading started by
    /// InputReportGetBegin is not stopped here.
    /// </summary>
    private void InputReportEventUnsubscribe()
    {
        if (Sdk.DeviceType == (long)JalnerioSdkLibAdapter.FS_DEVICE_TYPE.WHEEL)
        {
            if (Hid.ColFF != null)
            {
                // If the one-shot handler has already removed itself, this removal finds no match
                // and leaves the event unchanged.
                Hid.ColFF.ReceiveDataRaw -= new DelegateGetDeviceStateRaw(GetDeviceStateColFFRaw);
            }
        }
        else if (Sdk.DeviceType == (long)JalnerioSdkLibAdapter.FS_DEVICE_TYPE.SHIFTER)
        {
            Hid.Col01.ReceiveDataRaw -= new DelegateGetDeviceStateRaw(this.UsbShifterDeviceStateGetRaw);
        }

        Hid.Col01.ReceiveData -= new DelegateGetDeviceState(GetDeviceState);
    }

    /// <summary>
    /// Runs for each parsed Col01 report. It stores the latest state and, for wheels only, forwards
    /// button 27 to TuningMenuButton.
    /// </summary>
    private void GetDeviceState(Win32.DEVICE_STATE deviceStateNew)
    {
        DeviceStateData = deviceStateNew;

        if (Sdk.DeviceType == (long)JalnerioSdkLibAdapter.FS_DEVICE_TYPE.WHEEL)
        {
            // The length check keeps index 27 in range: reports with a null button array or 27 or
            // fewer buttons are stored but not forwarded.
            if (deviceStateNew.buttonState != null && 27 < deviceStateNew.buttonState.Length)
            {
                TuningMenuButton.Report(deviceStateNew.buttonState[27]);
            }
        }
    }


    /// <summary>
    /// Handles raw ColFF reports for wheels. When the byte at index 1 equals 7, the handler
    /// detaches itself, tells the session to stop that report and passes the whole report to the
    /// logger. The log entry is therefore written at most once per subscription.
    /// </summary>
    private void GetDeviceStateColFFRaw(ref byte[] InputReport)
    {
        if (Sdk.DeviceType == (long)JalnerioSdkLibAdapter.FS_DEVICE_TYPE.WHEEL)
        {
            // Index 1 is read without a length check, so every report must hold at least two
            // bytes.
            if (7 == InputReport[1])
            {
                Hid.ColFF.ReceiveDataRaw -= new DelegateGetDeviceStateRaw(GetDeviceStateColFFRaw);

                Sdk.OperationHoursCounterReportTriggerDisable();

                UtilLogger.OperationHoursCounterLog(InputReport);
            }
        }
    }

    /// <summary>
    /// Raw Col01 handler for USB shifters. Byte 5 is cached in Sdk.ShifterViaUsbConfig and decoded
    /// only when it changes, so repeated identical reports cost one comparison.
    /// </summary>
    private void UsbShifterDeviceStateGetRaw(ref byte[] deviceStateRaw)
    {
        if (deviceStateRaw[5] == Sdk.ShifterViaUsbConfig)
        {
            //nothing to do
            return;
        }
        else
        {
            // The cache is updated before decoding, so a refresh started below already sees the
            // new byte.
            Sdk.ShifterViaUsbConfig = deviceStateRaw[5];

            // A clear 32 bit means H mode. Example: 0x10 has bit 32 clear and bit 16 set, giving H
            // mode true and calibration-required false; 0x30 gives both false; 0x00 gives both
            // true.
            bool current_config = ((Sdk.ShifterViaUsbConfig & 32) == 0x00);
            if (current_config != Sdk.IsShifterModeHConnectedViaUSB)
            {
                Sdk.IsShifterModeHConnectedViaUSB = current_config;
                // Only a mode change triggers a refresh, since the mode can change pictures and
                // families. A calibration change just updates the flag.
                DeviceInfoRefresh();
            }

            // A clear 16 bit means calibration is required.
            bool current_calibration = ((Sdk.ShifterViaUsbConfig & 16) == 0x00);
            if (current_calibration != Sdk.IsShifterViaUSBCalibrationRequired)
            {
                Sdk.IsShifterViaUSBCalibrationRequired = current_calibration;
            }

        }
    }

    public bool IsShifterInputSet()
    {
        // Passes the paddle setting and the buttons of the last stored report to FSUtilCpl; Sdk
        // must be set.
        return FSUtilCpl.IsShifterInputSet(Sdk.IsShifterPaddlesAsShifterSQEnabled, this.DeviceStateData.buttonState);
    }

    /// <summary>
    /// An axis counts as pressed when it is off its rest value: 65535 for throttle, clutch and
    /// brake, and 255 for the slider. The slider is consulted only when a wheel-base handbrake is
    /// present.
    /// </summary>
    public bool IsPedalPressedHeurisitic()
    {
        if (null == Sdk)
        {
            return false;
        }

        bool throttle = (DeviceStateData.lAxisZ != 65535);
        bool clutch = (DeviceStateData.lAxisRz != 65535);
        bool brake = (DeviceStateData.lAxisY != 65535);
        bool handbrake = false;
        // Read before the combined-pedal check, but only used for the masking below.
        bool rimClutchPaddles_available = Sdk.HasWheelRimClutchPaddles;

        if (Sdk.IsWheelBaseHandbrakeConnected)
        {
            handbrake = (DeviceStateData.Slider != 255);
        }

        // Checked after the axis reads, yet it overrides them all: with combined pedals the result
        // is always false.
        if (Sdk.IsCombinedPedalsEnabled)
        {
            return false;
        }

        // Masking applies only when the tuning menu exists and the rim has clutch paddles;
        // otherwise every axis counts as read.
        if (Sdk.WheelTuningMenu != null)
        {
            int theACP = Sdk.WheelTuningMenu.ACP;
            if (rimClutchPaddles_available)
            {
                switch (theACP)
                {
                    case 1:
                        brake = false;
                        break;
                    case 2:
                        brake = false;
                        handbrake = false;
                        break;
                    // Example: ACP 3 with throttle at 30000, clutch and brake at 65535 and no
                    // handbrake. The throttle press is masked, nothing else is off rest, and the
                    // result is false.
                    case 3:
                        clutch = false;
                        throttle = false;
                        break;
                    case 4:
                    default:
                        break;
                }
            }
        }
        // True when any unmasked axis is off its rest value; all four at rest gives false.
        return throttle || clutch || brake || handbrake;
    }

    /// <summary>
    /// Chooses the wheel-base family and icon from Sdk.WheelBaseType. GENERIC bases are split
    /// further by Sdk.BaseType. Unknown wheel types and unknown GENERIC base types fall back to the
    /// same family as the first branch.
    /// </summary>
    private void PrivateWheelBaseImageSet()
    {
        string productPicWheelBase = string.Empty;

        if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.CSW == Sdk.WheelBaseType)
        {
            // Every branch first compares the candidate name with the current picture. On a match
            // it returns before IconName and the family string are assigned, so both keep their
            // earlier values.
            if (productPicWheelBase.Equals(PicWheelBase))
            {
                return;
            }

            PicWheelBase = productPicWheelBase;
            IconName = productPicWheelBase;
            DeviceFamilyWheelBase = "ClubSport";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.CSWV2 == Sdk.WheelBaseType)
        {
            if (productPicWheelBase.Equals(PicWheelBase))
            {
                return;
            }

            PicWheelBase = productPicWheelBase;
            IconName = productPicWheelBase;
            DeviceFamilyWheelBase = "ClubSport";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.CSWV25 == Sdk.WheelBaseType)
        {
            if (productPicWheelBase.Equals(PicWheelBase))
            {
                return;
            }

            PicWheelBase = productPicWheelBase;
            IconName = productPicWheelBase;
            DeviceFamilyWheelBase = "ClubSport";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.CSLE == Sdk.WheelBaseType)
        {
            if (productPicWheelBase.Equals(PicWheelBase))
            {
                return;
            }

            PicWheelBase = productPicWheelBase;
            IconName = productPicWheelBase;
            DeviceFamilyWheelBase = "CSL";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.CSLEPS4 == Sdk.WheelBaseType)
        {
            if (productPicWheelBase.Equals(PicWheelBase))
            {
                return;
            }

            PicWheelBase = productPicWheelBase;
            IconName = productPicWheelBase;
            DeviceFamilyWheelBase = "CSL";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.DD10 == Sdk.WheelBaseType)
        {
            if (productPicWheelBase.Equals(PicWheelBase))
            {
                return;
            }

            PicWheelBase = productPicWheelBase;
            IconName = productPicWheelBase;
            DeviceFamilyWheelBase = "Podium";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.DD20 == Sdk.WheelBaseType)
        {
            if (productPicWheelBase.Equals(PicWheelBase))
            {
                return;
            }

            PicWheelBase = productPicWheelBase;
            IconName = productPicWheelBase;
            DeviceFamilyWheelBase = "Podium";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.DDCSL == Sdk.WheelBaseType)
        {
            if (productPicWheelBase.Equals(PicWheelBase))
            {
                return;
            }

            PicWheelBase = productPicWheelBase;
            IconName = productPicWheelBase;
            DeviceFamilyWheelBase = "CSL";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.GTDDPRO == Sdk.WheelBaseType)
        {
            if (productPicWheelBase.Equals(PicWheelBase))
            {
                return;
            }

            PicWheelBase = productPicWheelBase;
            IconName = productPicWheelBase;
            DeviceFamilyWheelBase = "CSL";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.GENERIC == Sdk.WheelBaseType)
        {
            // GENERIC carries no family of its own; pairs of BaseType values decide it.
            if (JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.CSDD == Sdk.BaseType ||
                JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.CSDDPLUS == Sdk.BaseType)
            {
                if (productPicWheelBase.Equals(PicWheelBase))
                {
                    return;
                }

                PicWheelBase = productPicWheelBase;
                IconName = productPicWheelBase;
                DeviceFamilyWheelBase = "ClubSport";
            }
            else if (JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.PDD25 == Sdk.BaseType ||
                     JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.PDD25PLUS == Sdk.BaseType)
            {
                if (productPicWheelBase.Equals(PicWheelBase))
                {
                    return;
                }

                PicWheelBase = productPicWheelBase;
                IconName = productPicWheelBase;
                DeviceFamilyWheelBase = "Podium";
            }
            else if (JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.MIATA == Sdk.BaseType ||
                     JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.MIATAPS == Sdk.BaseType)
            {
                if (productPicWheelBase.Equals(PicWheelBase))
                {
                    return;
                }

                PicWheelBase = productPicWheelBase;
                IconName = productPicWheelBase;
                DeviceFamilyWheelBase = "TrackSport";
            }
            else
            {
                if (productPicWheelBase.Equals(PicWheelBase))
                {
                    return;
                }

                PicWheelBase = productPicWheelBase;
                IconName = productPicWheelBase;
                DeviceFamilyWheelBase = "ClubSport";
            }
        }
        else
        {
            if (productPicWheelBase.Equals(PicWheelBase))
            {
                return;
            }

            PicWheelBase = productPicWheelBase;
            IconName = productPicWheelBase;
            DeviceFamilyWheelBase = "ClubSport";
        }
    }

    /// <summary>
    /// Picks the rim family and picture from the session. Module types are tested before
    /// steering-wheel types, so a PBME or PBMR module wins over any rim type. The CSWRUHX, CSUHV2,
    /// WHEELHUB and ARCEE branches leave PicWheelRimRot untouched. With no recognised rim, the
    /// no-rim base picture is set without the early-return check and DeviceFamilySteeringWheel
    /// keeps its previous value.
    /// </summary>
    private void PrivateSteeringWheelImageSet()
    {
        string productPicWheelRim = string.Empty;

        if (JalnerioSdkLibAdapter.FS_WHEEL_SW_MODULETYPE.PBME == Sdk.SteeringWheelModuleType)
        {
            // As in the base method, a matching picture returns before DeviceFamilySteeringWheel
            // is assigned.
            if (productPicWheelRim.Equals(PicWheelRim))
            {
                return;
            }

            PicWheelRim = productPicWheelRim;
            PicWheelRimRot = productPicWheelRim;
            DeviceFamilySteeringWheel = "Podium";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SW_MODULETYPE.PBMR == Sdk.SteeringWheelModuleType)
        {
            if (productPicWheelRim.Equals(PicWheelRim))
            {
                return;
            }

            PicWheelRim = productPicWheelRim;
            PicWheelRimRot = productPicWheelRim;
            DeviceFamilySteeringWheel = "Podium";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRBMW == Sdk.SteeringWheelType)
        {
            if (productPicWheelRim.Equals(PicWheelRim))
            {
                return;
            }

            PicWheelRim = productPicWheelRim;
            PicWheelRimRot = productPicWheelRim;
            DeviceFamilySteeringWheel = "ClubSport";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSSWBMWV2 == Sdk.SteeringWheelType)
        {
            if (productPicWheelRim.Equals(PicWheelRim))
            {
                return;
            }

            PicWheelRim = productPicWheelRim;
            PicWheelRimRot = productPicWheelRim;
            DeviceFamilySteeringWheel = "ClubSport";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRFORM == Sdk.SteeringWheelType)
        {
            if (productPicWheelRim.Equals(PicWheelRim))
            {
                return;
            }

            PicWheelRim = productPicWheelRim;
            PicWheelRimRot = productPicWheelRim;
            DeviceFamilySteeringWheel = "ClubSport";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSSWF1ESV2 == Sdk.SteeringWheelType)
        {
            if (productPicWheelRim.Equals(PicWheelRim))
            {
                return;
            }

            PicWheelRim = productPicWheelRim;
            PicWheelRimRot = productPicWheelRim;
            DeviceFamilySteeringWheel = "ClubSport";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRPORSCHE == Sdk.SteeringWheelType)
        {
            if (productPicWheelRim.Equals(PicWheelRim))
            {
                return;
            }

            PicWheelRim = productPicWheelRim;
            PicWheelRimRot = productPicWheelRim;
            DeviceFamilySteeringWheel = "ClubSport";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSSWRS == Sdk.SteeringWheelType)
        {
            if (productPicWheelRim.Equals(PicWheelRim))
            {
                return;
            }

            PicWheelRim = productPicWheelRim;
            PicWheelRimRot = productPicWheelRim;
            DeviceFamilySteeringWheel = "ClubSport";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRUH == Sdk.SteeringWheelType)
        {
            if (productPicWheelRim.Equals(PicWheelRim))
            {
                return;
            }

            PicWheelRim = productPicWheelRim;
            PicWheelRimRot = productPicWheelRim;
            DeviceFamilySteeringWheel = "ClubSport";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRUHX == Sdk.SteeringWheelType)
        {
            if (productPicWheelRim.Equals(PicWheelRim))
            {
                return;
            }

            PicWheelRim = productPicWheelRim;
            DeviceFamilySteeringWheel = "ClubSport";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSUHV2 == Sdk.SteeringWheelType)
        {
            if (productPicWheelRim.Equals(PicWheelRim))
            {
                return;
            }

            PicWheelRim = productPicWheelRim;
            DeviceFamilySteeringWheel = "ClubSport";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRP1X == Sdk.SteeringWheelType)
        {
            if (productPicWheelRim.Equals(PicWheelRim))
            {
                return;
            }

            PicWheelRim = productPicWheelRim;
            PicWheelRimRot = productPicWheelRim;
            DeviceFamilySteeringWheel = "CSL";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRP1PS4 == Sdk.SteeringWheelType)
        {
            if (productPicWheelRim.Equals(PicWheelRim))
            {
                return;
            }

            PicWheelRim = productPicWheelRim;
            PicWheelRimRot = productPicWheelRim;
            DeviceFamilySteeringWheel = "CSL";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRMCL == Sdk.SteeringWheelType)
        {
            if (productPicWheelRim.Equals(PicWheelRim))
            {
                return;
            }

            PicWheelRim = productPicWheelRim;
            PicWheelRimRot = productPicWheelRim;
            DeviceFamilySteeringWheel = "CSL";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRFORMV2 == Sdk.SteeringWheelType ||
                 JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSSWFORMV3 == Sdk.SteeringWheelType)
        {
            if (productPicWheelRim.Equals(PicWheelRim))
            {
                return;
            }

            PicWheelRim = productPicWheelRim;
            PicWheelRimRot = productPicWheelRim;
            DeviceFamilySteeringWheel = "ClubSport";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRMCLV1_1 == Sdk.SteeringWheelType)
        {
            if (productPicWheelRim.Equals(PicWheelRim))
            {
                return;
            }

            PicWheelRim = productPicWheelRim;
            PicWheelRimRot = productPicWheelRim;
            DeviceFamilySteeringWheel = "CSL";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.PHUB == Sdk.SteeringWheelType)
        {
            if (productPicWheelRim.Equals(PicWheelRim))
            {
                return;
            }

            PicWheelRim = productPicWheelRim;
            PicWheelRimRot = productPicWheelRim;
            DeviceFamilySteeringWheel = "Podium";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRUH == Sdk.SteeringWheelType)
        {
            if (productPicWheelRim.Equals(PicWheelRim))
            {
                return;
            }

            PicWheelRim = productPicWheelRim;
            PicWheelRimRot = productPicWheelRim;
            DeviceFamilySteeringWheel = "CSL";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRWRC == Sdk.SteeringWheelType)
        {
            if (productPicWheelRim.Equals(PicWheelRim))
            {
                return;
            }

            PicWheelRim = productPicWheelRim;
            PicWheelRimRot = productPicWheelRim;
            DeviceFamilySteeringWheel = "CSL";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.DDRGT == Sdk.SteeringWheelType)
        {
            if (productPicWheelRim.Equals(PicWheelRim))
            {
                return;
            }

            PicWheelRim = productPicWheelRim;
            PicWheelRimRot = productPicWheelRim;
            DeviceFamilySteeringWheel = "CSL";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.PSWBENT == Sdk.SteeringWheelType)
        {
            if (productPicWheelRim.Equals(PicWheelRim))
            {
                return;
            }

            PicWheelRim = productPicWheelRim;
            PicWheelRimRot = productPicWheelRim;
            DeviceFamilySteeringWheel = "Podium";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.PSWBMW == Sdk.SteeringWheelType)
        {
            if (productPicWheelRim.Equals(PicWheelRim))
            {
                return;
            }

            PicWheelRim = productPicWheelRim;
            PicWheelRimRot = productPicWheelRim;
            DeviceFamilySteeringWheel = "Podium";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.GTSWX == Sdk.SteeringWheelType)
        {
            if (productPicWheelRim.Equals(PicWheelRim))
            {
                return;
            }

            PicWheelRim = productPicWheelRim;
            PicWheelRimRot = productPicWheelRim;
            DeviceFamilySteeringWheel = "ClubSport";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSSWPVGT == Sdk.SteeringWheelType)
        {
            if (productPicWheelRim.Equals(PicWheelRim))
            {
                return;
            }

            PicWheelRim = productPicWheelRim;
            PicWheelRimRot = productPicWheelRim;
            DeviceFamilySteeringWheel = "CSL";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLSWGT3 == Sdk.SteeringWheelType)
        {
            if (productPicWheelRim.Equals(PicWheelRim))
            {
                return;
            }

            PicWheelRim = productPicWheelRim;
            PicWheelRimRot = productPicWheelRim;
            DeviceFamilySteeringWheel = "CSL";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.WHEELHUB == Sdk.SteeringWheelType)
        {
            if (productPicWheelRim.Equals(PicWheelRim))
            {
                return;
            }

            PicWheelRim = productPicWheelRim;
            DeviceFamilySteeringWheel = "CSL";
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.ARCEE == Sdk.SteeringWheelType)
        {
            if (productPicWheelRim.Equals(PicWheelRim))
            {
                return;
            }

            PicWheelRim = productPicWheelRim;
            DeviceFamilySteeringWheel = "TrackSport";
        }
        else
        {
            //no Rim detected
            //do not show rims
            PicWheelRim = PicWheelBaseNoRim;
        }
    }

    /// <summary>
    /// Writes the pedal type name into the shared PedalsData of
    /// JalnerioDeviceInstanceCreator.Instance and sets HasClutchPedal. The clutch flag here agrees
    /// with the one the USB pedal method sets for the same type.
    /// </summary>
    private void PrivatePedalsImageSet()
    {
        // Without the shared instance or its PedalsData, the method returns before HasClutchPedal
        // is touched, so the flag keeps its previous value.
        if ((null == JalnerioDeviceInstanceCreator.Instance) ||
            (null == JalnerioDeviceInstanceCreator.Instance.PedalsData))
        {
            return;
        }

        if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.ANALOG == Sdk.PedalsType)
        {
            JalnerioDeviceInstanceCreator.Instance.PedalsData.PedalTypeName = "FS_PEDALSTYPE_ANALOG";
            this.HasClutchPedal = false;
        }
        else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSPV3 == Sdk.PedalsType)
        {
            JalnerioDeviceInstanceCreator.Instance.PedalsData.PedalTypeName = "FS_PEDALSTYPE_CSPV3";
            this.HasClutchPedal = true;
        }
        else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSLEPLC == Sdk.PedalsType)
        {
            JalnerioDeviceInstanceCreator.Instance.PedalsData.PedalTypeName = "FS_PEDALSTYPE_CSLEPLC";
            this.HasClutchPedal = true;
        }
        else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSLPLCK == Sdk.PedalsType)
        {
            JalnerioDeviceInstanceCreator.Instance.PedalsData.PedalTypeName = "FS_PEDALSTYPE_CSLPLCK";
            this.HasClutchPedal = false;
        }
        else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSLEP == Sdk.PedalsType)
        {
            JalnerioDeviceInstanceCreator.Instance.PedalsData.PedalTypeName = "FS_PEDALSTYPE_CSLEP";
            this.HasClutchPedal = false;
        }
        else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSLEPV2 == Sdk.PedalsType)
        {
            JalnerioDeviceInstanceCreator.Instance.PedalsData.PedalTypeName = "FS_PEDALSTYPE_CSLEPV2";
            this.HasClutchPedal = true;
        }
        else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.PODIUMPEDALS == Sdk.PedalsType)
        {
            JalnerioDeviceInstanceCreator.Instance.PedalsData.PedalTypeName = "FS_PEDALSTYPE_PDP";
            this.HasClutchPedal = true;
        }
        else
        {
            // Unrecognised pedal types still overwrite the shared name and clear the clutch flag.
            JalnerioDeviceInstanceCreator.Instance.PedalsData.PedalTypeName = "Unknown";
            this.HasClutchPedal = false;
        }
    }

    /// <summary>
    /// Sets the wheel-base pedal family from Sdk.PedalsType; unrecognised types leave
    /// DeviceFamilyPedals unchanged. For ANALOG pedals the saved Variant_AnalogPedals decides: 3 or
    /// 4 selects one family string and any other value the other. These values are the last two
    /// entries of the five-entry list PedalsVariantUpdate builds for pedals not on USB, and
    /// SavePedalsVariant writes that key.
    /// </summary>
    public void PedalsDeviceFamilySet()
    {
        if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.ANALOG == Sdk.PedalsType)
        {
            if (Settings.Variant_AnalogPedals == 3 ||
                Settings.Variant_AnalogPedals == 4)
            {
                DeviceFamilyPedals = "ClubSport";
            }
            else
            {
                DeviceFamilyPedals = "CSL";
            }
        }
        else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSPV3 == Sdk.PedalsType)
        {
            DeviceFamilyPedals = "ClubSport";
        }
        else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSLEPLC == Sdk.PedalsType)
        {
            DeviceFamilyPedals = "CSL";
        }
        else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSLPLCK == Sdk.PedalsType)
        {
            DeviceFamilyPedals = "CSL";
        }
        else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSLEP == Sdk.PedalsType)
        {
            DeviceFamilyPedals = "CSL";
        }
        else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSLEPV2 == Sdk.PedalsType)
        {
            DeviceFamilyPedals = "CSL";
        }
        else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.PODIUMPEDALS == Sdk.PedalsType)
        {
            // This value is in capitals, but SetDeviceFamilyPedals compares ignoring case, so it
            // still sets isPodiumPedals.
            DeviceFamilyPedals = "PODIUM";
        }
    }

    /// <summary>
    /// Same scheme as the wheel-base pedal method, but for pedals on their own USB link: it sets
    /// PicPedalsUsb, DeviceFamilyUsbPedals and HasClutchPedal. ANALOG pedals are split by
    /// Sdk.IsUsbPedalsLegacy, and unrecognised types change nothing.
    /// </summary>
    private void PrivateUsbPedalsImageSet()
    {
        string productPicPedalsUsb = string.Empty;

        if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.ANALOG == Sdk.PedalsType)
        {
            if (Sdk.IsUsbPedalsLegacy)
            {
                // A matching picture returns before the family and clutch flag are set, so
                // HasClutchPedal can keep the value PrivatePedalsImageSet gave it.
                if (productPicPedalsUsb.Equals(PicPedalsUsb))
                {
                    return;
                }

                this.PicPedalsUsb = productPicPedalsUsb;
                DeviceFamilyUsbPedals = "ClubSport";
                this.HasClutchPedal = false;
            }
            else
            {
                if (productPicPedalsUsb.Equals(PicPedalsUsb))
                {
                    return;
                }

                this.PicPedalsUsb = productPicPedalsUsb;
                DeviceFamilyUsbPedals = "CSL";
                this.HasClutchPedal = false;
            }
        }
        else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSPV3 == Sdk.PedalsType)
        {
            if (productPicPedalsUsb.Equals(PicPedalsUsb))
            {
                return;
            }

            this.PicPedalsUsb = productPicPedalsUsb;
            DeviceFamilyUsbPedals = "ClubSport";
            this.HasClutchPedal = true;
        }
        else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSLEPLC == Sdk.PedalsType)
        {
            if (productPicPedalsUsb.Equals(PicPedalsUsb))
            {
                return;
            }

            this.PicPedalsUsb = productPicPedalsUsb;
            DeviceFamilyUsbPedals = "CSL";
            this.HasClutchPedal = true;
        }
        else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSLPLCK == Sdk.PedalsType)
        {
            if (productPicPedalsUsb.Equals(PicPedalsUsb))
            {
                return;
            }

            this.PicPedalsUsb = productPicPedalsUsb;
            DeviceFamilyUsbPedals = "CSL";
            this.HasClutchPedal = false;
        }
        else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSLEP == Sdk.PedalsType)
        {
            if (productPicPedalsUsb.Equals(PicPedalsUsb))
            {
                return;
            }

            this.PicPedalsUsb = productPicPedalsUsb;
            DeviceFamilyUsbPedals = "CSL";
            this.HasClutchPedal = false;
        }
        else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSLEPV2 == Sdk.PedalsType)
        {
            if (productPicPedalsUsb.Equals(PicPedalsUsb))
            {
                return;
            }

            this.PicPedalsUsb = productPicPedalsUsb;
            DeviceFamilyUsbPedals = "CSL";
            this.HasClutchPedal = true;
        }
        else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.PODIUMPEDALS == Sdk.PedalsType)
        {
            if (productPicPedalsUsb.Equals(PicPedalsUsb))
            {
                return;
            }

            this.PicPedalsUsb = productPicPedalsUsb;
            DeviceFamilyUsbPedals = "PODIUM";
            this.HasClutchPedal = true;
        }
    }

    /// <summary>
    /// Sets the shifter family string to one fixed value, whichever connection path the shifter
    /// uses.
    /// </summary>
    private void PrivateShifterImageSet()
    {
        if (!Sdk.IsShifterConnectedViaUsb)
        {
            _ = Sdk.IsShifterModeHConnected;
        }
        else
        {
            _ = Sdk.IsShifterModeHConnectedViaUSB;
        }

        DeviceFamilyShifter = "ClubSport";
    }

    private void PrivateHandbrakeImageSet()
    {
        // One fixed family string for any USB handbrake.
        DeviceFamilyHandbrake = "ClubSport";
    }

    /// <summary>
    /// Clears the base, rim, shifter and pedal pictures; PicWheelRimRot, PicPedalsUsb and
    /// PicHandbrake are not reset here.
    /// </summary>
    private void PrivateImagesRemove()
    {
        PicWheelBase = null;
        PicWheelRim = null;
        PicShifter = null;
        PicPedals = null;
    }


    #region Variables Device Family

    /// <summary>
    /// Private setter with no change notification; only the blanket notification at the end of
    /// DeviceInfoRefresh tells bindings it changed.
    /// </summary>
    public string IconName
    {
        get;
        private set;
    }

    public string LogoWheelBase
    {
        get;
        private set;
    }

    public string LogoWheelBaseWhite
    {
        get;
        private set;
    }

    /// <summary>
    /// Used as the rim picture when no rim type matches.
    /// </summary>
    public string PicWheelBaseNoRim
    {
        get;
        private set;
    }

    private string m_LogoWheelRim;
    /// <summary>
    /// This and the notifying properties below raise PropertyChanged on every assignment, even when
    /// the value is unchanged.
    /// </summary>
    public string LogoWheelRim
    {
        get
        {
            return m_LogoWheelRim;
        }
        set
        {
            m_LogoWheelRim = value;
            NotifyPropertyChanged(nameof(LogoWheelRim));
        }
    }

    private string m_PicWheelBase;
    public string PicWheelBase
    {
        get
        {
            return this.m_PicWheelBase;
        }
        set
        {
            this.m_PicWheelBase = value;
            NotifyPropertyChanged(nameof(PicWheelBase));
        }
    }

    private string m_PicWheelRim;
    public string PicWheelRim
    {
        get
        {
            return m_PicWheelRim;
        }
        set
        {
            m_PicWheelRim = value;
            NotifyPropertyChanged(nameof(PicWheelRim));
        }
    }

    private string m_PicWheelRimRot;
    public string PicWheelRimRot
    {
        get
        {
            return m_PicWheelRimRot;
        }
        set
        {
            m_PicWheelRimRot = value;
            NotifyPropertyChanged(nameof(PicWheelRimRot));
        }
    }

    private string m_LogoPedals;
    public string LogoPedals
    {
        get
        {
            return m_LogoPedals;
        }
        set
        {
            m_LogoPedals = value;
            NotifyPropertyChanged(nameof(LogoPedals));
        }
    }

    private string m_PicPedals;
    public string PicPedals
    {
        get
        {
            return this.m_PicPedals;
        }
        set
        {
            this.m_PicPedals = value;
            NotifyPropertyChanged(nameof(PicPedals));
        }
    }

    private string m_LogoShifter;
    public string LogoShifter
    {
        get
        {
            return this.m_LogoShifter;
        }
        set
        {
            this.m_LogoShifter = value;
            NotifyPropertyChanged(nameof(LogoShifter));
        }
    }

    private string m_PicShifter;
    public string PicShifter
    {
        get
        {
            return this.m_PicShifter;
        }
        set
        {
            this.m_PicShifter = value;
            NotifyPropertyChanged(nameof(PicShifter));
        }
    }

    private string m_PicHandbrake;
    public string PicHandbrake
    {
        get
        {
            return this.m_PicHandbrake;
        }
        set
        {
            this.m_PicHandbrake = value;
            NotifyPropertyChanged(nameof(PicHandbrake));
        }
    }

    private string m_PicPedalsUsb;
    public string PicPedalsUsb
    {
        get
        {
            return this.m_PicPedalsUsb;
        }
        set
        {
            this.m_PicPedalsUsb = value;
            NotifyPropertyChanged(nameof(PicPedalsUsb));
        }
    }

    /// <summary>
    /// The family strings are written by the image-set methods and turned into boolean flags only
    /// by the SetDeviceFamily methods. The flags do not follow a string change until the matching
    /// method is called.
    /// </summary>
    public string DeviceFamilySteeringWheel
    {
        get;
        private set;
    }

    public string DeviceFamilyWheelBase
    {
        get;
        private set;
    }

    public string DeviceFamilyPedals
    {
        get;
        private set;
    }

    public string DeviceFamilyUsbPedals
    {
        get;
        private set;
    }

    public string DeviceFamilyShifter
    {
        get;
        private set;
    }

    public string DeviceFamilyHandbrake
    {
        get;
        private set;
    }

    /// <summary>
    /// Set only by the matching SetDeviceFamily method; they keep their last values until that
    /// method runs with a non-null string.
    /// </summary>
    public bool isPodiumWheelBase
    {
        get;
        private set;
    }

    public bool isClubSportWheelBase
    {
        get;
        private set;
    }

    public bool isCSLWheelBase
    {
        get;
        private set;
    }

    public bool isPodiumSteeringWheel
    {
        get;
        private set;
    }

    public bool isClubSportSteeringWheel
    {
        get;
        private set;
    }

    public bool isCSLSteeringWheel
    {
        get;
        private set;
    }

    public bool isPodiumPedals
    {
        get;
        private set;
    }

    public bool isClubSportPedals
    {
        get;
        private set;
    }

    public bool isCSLPedals
    {
        get;
        private set;
    }

    public bool isPodiumPedalsUsb
    {
        get;
        private set;
    }

    public bool isClubSportPedalsUsb
    {
        get;
        private set;
    }

    public bool isCSLPedalsUsb
    {
        get;
        private set;
    }

    public bool isPodiumShifter
    {
        get;
        private set;
    }

    public bool isClubSportShifter
    {
        get;
        private set;
    }

    public bool isCSLShifter
    {
        get;
        private set;
    }

    private bool m_HasClutchPedal;

    /// <summary>
    /// Set by both pedal image methods. The USB method runs later in DeviceInfoRefresh, so its
    /// value stands whenever its early return does not fire.
    /// </summary>
    public bool HasClutchPedal
    {
        get
        {
            return m_HasClutchPedal;
        }
        set
        {
            m_HasClutchPedal = value;
            NotifyPropertyChanged(nameof(HasClutchPedal));
        }
    }

    /// <summary>
    /// Clears all three flags, then sets at most one by a case-insensitive substring match tested
    /// in order. The first match wins, so a string holding two names sets only the flag tested
    /// earlier. A null string returns before the reset, so the old flags stay.
    /// </summary>
    public void SetDeviceFamilyWheelBase()
    {
        if (DeviceFamilyWheelBase == null)
        {
            return;
        }

        isPodiumWheelBase = false;
        isClubSportWheelBase = false;
        isCSLWheelBase = false;

        try
        {
            // Contains with a StringComparison runs on the non-null string checked above; the
            // catch only logs and leaves the flags cleared.
            if (DeviceFamilyWheelBase.Contains("Podium", System.StringComparison.OrdinalIgnoreCase))
            {
                isPodiumWheelBase = true;
            }
            else if (DeviceFamilyWheelBase.Contains("ClubSport", System.StringComparison.OrdinalIgnoreCase))
            {
                isClubSportWheelBase = true;
            }
            else if (DeviceFamilyWheelBase.Contains("CSL", System.StringComparison.OrdinalIgnoreCase))
            {
                isCSLWheelBase = true;
            }
        }
        catch (Exception e)
        {
            LogHelper.LogHelper.Instance.LogAsync("FSDevice::SetDeviceFamilyWheelBase failed! " + e.ToString(), true);
        }
    }

    /// <summary>
    /// Same rule as SetDeviceFamilyWheelBase, applied to DeviceFamilySteeringWheel; a null string
    /// keeps the old flags.
    /// </summary>
    public void SetDeviceFamilySteeringWheel()
    {
        if (DeviceFamilySteeringWheel == null)
        {
            return;
        }

        isPodiumSteeringWheel = false;
        isClubSportSteeringWheel = false;
        isCSLSteeringWheel = false;

        try
        {
            if (DeviceFamilySteeringWheel.Contains("Podium", System.StringComparison.OrdinalIgnoreCase))
            {
                isPodiumSteeringWheel = true;
            }
            else if (DeviceFamilySteeringWheel.Contains("ClubSport", System.StringComparison.OrdinalIgnoreCase))
            {
                isClubSportSteeringWheel = true;
            }
            else if (DeviceFamilySteeringWheel.Contains("CSL", System.StringComparison.OrdinalIgnoreCase))
            {
                isCSLSteeringWheel = true;
            }
        }
        catch (Exception e)
        {
            LogHelper.LogHelper.Instance.LogAsync("FSDevice::SetDeviceFamilySteeringWheel failed! " + e.ToString(), true);
        }
    }

    /// <summary>
    /// Same rule applied to DeviceFamilyPedals. Because the match ignores case, the capitalised
    /// value PedalsDeviceFamilySet writes still sets isPodiumPedals.
    /// </summary>
    public void SetDeviceFamilyPedals()
    {
        if (DeviceFamilyPedals == null)
        {
            return;
        }

        isPodiumPedals = false;
        isClubSportPedals = false;
        isCSLPedals = false;

        try
        {
            if (DeviceFamilyPedals.Contains("Podium", System.StringComparison.OrdinalIgnoreCase))
            {
                isPodiumPedals = true;
            }
            else if (DeviceFamilyPedals.Contains("ClubSport", System.StringComparison.OrdinalIgnoreCase))
            {
                isClubSportPedals = true;
            }
            else if (DeviceFamilyPedals.Contains("CSL", System.StringComparison.OrdinalIgnoreCase))
            {
                isCSLPedals = true;
            }
        }
        catch (Exception e)
        {
            LogHelper.LogHelper.Instance.LogAsync("FSDevice::SetDeviceFamilyPedals failed! " + e.ToString(), true);
        }
    }

    /// <summary>
    /// Same rule applied to DeviceFamilyUsbPedals, which PrivateUsbPedalsImageSet writes.
    /// </summary>
    public void SetDeviceFamilyUsbPedals()
    {
        if (DeviceFamilyUsbPedals == null)
        {
            return;
        }

        isPodiumPedalsUsb = false;
        isClubSportPedalsUsb = false;
        isCSLPedalsUsb = false;

        try
        {
            if (DeviceFamilyUsbPedals.Contains("Podium", System.StringComparison.OrdinalIgnoreCase))
            {
                isPodiumPedalsUsb = true;
            }
            else if (DeviceFamilyUsbPedals.Contains("ClubSport", System.StringComparison.OrdinalIgnoreCase))
            {
                isClubSportPedalsUsb = true;
            }
            else if (DeviceFamilyUsbPedals.Contains("CSL", System.StringComparison.OrdinalIgnoreCase))
            {
                isCSLPedalsUsb = true;
            }
        }
        catch (Exception e)
        {
            LogHelper.LogHelper.Instance.LogAsync("FSDevice::SetDeviceFamilyUsbPedals failed! " + e.ToString(), true);
        }
    }

    /// <summary>
    /// Same rule applied to DeviceFamilyShifter.
    /// </summary>
    public void SetDeviceFamilyShifter()
    {
        if (DeviceFamilyShifter == null)
        {
            return;
        }

        isPodiumShifter = false;
        isClubSportShifter = false;
        isCSLShifter = false;

        try
        {
            if (DeviceFamilyShifter.Contains("Podium", System.StringComparison.OrdinalIgnoreCase))
            {
                isPodiumShifter = true;
            }
            else if (DeviceFamilyShifter.Contains("ClubSport", System.StringComparison.OrdinalIgnoreCase))
            {
                isClubSportShifter = true;
            }
            else if (DeviceFamilyShifter.Contains("CSL", System.StringComparison.OrdinalIgnoreCase))
            {
                isCSLShifter = true;
            }
        }
        catch (Exception e)
        {
            LogHelper.LogHelper.Instance.LogAsync("FSDevice::SetDeviceFamilyShifter failed! " + e.ToString(), true);
        }
    }

    #endregion

    #region Variables Base/Steering Wheel

    /// <summary>
    /// Rebuilds the rim variant list for the five rim types that have picture variants, then
    /// applies the saved choice. When the session reports no rim variant, the method returns before
    /// clearing, so the old list and pictures stay.
    /// </summary>
    public void SteeringWheelVariantUpdate()
    {
        if (!Sdk.HasSteeringWheelVariant)
        {
            return;
        }

        ListSteeringWheelVariant.Clear();

        if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRMCL == Sdk.SteeringWheelType)
        {
            ListSteeringWheelVariant.Add(new SteeringWheelVariant() { IdRimVariant = 0, PicWheelRimVariant = "imgRim_CSLRMCL", NameWheelRimVariant = "Product picture with racing style button caps" });
            ListSteeringWheelVariant.Add(new SteeringWheelVariant() { IdRimVariant = 1, PicWheelRimVariant = "imgRim_CSLRMCL_ALT", NameWheelRimVariant = "Product picture with original style button caps" });
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRMCLV1_1 == Sdk.SteeringWheelType)
        {
            ListSteeringWheelVariant.Add(new SteeringWheelVariant() { IdRimVariant = 0, PicWheelRimVariant = "imgRim_CSLRMCL_V2_ALT", NameWheelRimVariant = "Product picture with racing style button caps" });
            ListSteeringWheelVariant.Add(new SteeringWheelVariant() { IdRimVariant = 1, PicWheelRimVariant = "imgRim_CSLRMCL_V2", NameWheelRimVariant = "Product picture with original style button caps" });
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRP1X == Sdk.SteeringWheelType)
        {
            // Here IdRimVariant takes SW_P1X_TYPE values instead of positions, and UtilDevice
            // supplies the base of each display name.
            ListSteeringWheelVariant.Add(new SteeringWheelVariant() { IdRimVariant = JalnerioSdkLibAdapter.SW_P1X_TYPE.ORIGINAL, PicWheelRimVariant = "imgRim_CSL_RP1X_original", NameWheelRimVariant = UtilDevice.WheelRimP1TypeProductNameGet(JalnerioSdkLibAdapter.SW_P1X_TYPE.ORIGINAL) + " (Original)" });
            ListSteeringWheelVariant.Add(new SteeringWheelVariant() { IdRimVariant = JalnerioSdkLibAdapter.SW_P1X_TYPE.ALCANTARA, PicWheelRimVariant = "imgRim_CSL_RP1X", NameWheelRimVariant = UtilDevice.WheelRimP1TypeProductNameGet(JalnerioSdkLibAdapter.SW_P1X_TYPE.ALCANTARA) + " (Alcantara)" });
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRP1PS4 == Sdk.SteeringWheelType)
        {
            // These four entries take their ids from SW_P1PS4_TYPE values, so IdRimVariant need
            // not match the entry's position.
            ListSteeringWheelVariant.Add(new SteeringWheelVariant() { IdRimVariant = JalnerioSdkLibAdapter.SW_P1PS4_TYPE.P1V2, PicWheelRimVariant = "imgRim_CSLP1V2", NameWheelRimVariant = "CSL Steering Wheel P1 V2" });
            ListSteeringWheelVariant.Add(new SteeringWheelVariant() { IdRimVariant = JalnerioSdkLibAdapter.SW_P1PS4_TYPE.P1V2BFE, PicWheelRimVariant = "imgRim_CSLP1V2BlackFridayEdition", NameWheelRimVariant = "CSL Steering Wheel P1 V2 Black Friday Edition" });
            ListSteeringWheelVariant.Add(new SteeringWheelVariant() { IdRimVariant = JalnerioSdkLibAdapter.SW_P1PS4_TYPE.BMW, PicWheelRimVariant = "imgRim_CSLBMW", NameWheelRimVariant = "CSL Steering Wheel BMW" });
            ListSteeringWheelVariant.Add(new SteeringWheelVariant() { IdRimVariant = JalnerioSdkLibAdapter.SW_P1PS4_TYPE.ORIGINAL, PicWheelRimVariant = "imgRim_CSL_E_RP1_PS4", NameWheelRimVariant = "CSL Elite Steering Wheel P1 for PS4" });
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRUH == Sdk.SteeringWheelType)
        {
            ListSteeringWheelVariant.Add(new SteeringWheelVariant() { IdRimVariant = 0, PicWheelRimVariant = "imgRim_CSLRUHV2", NameWheelRimVariant = UtilDevice.WheelRimProductNameGet(JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRUH, 0, false) + " V2" });
            ListSteeringWheelVariant.Add(new SteeringWheelVariant() { IdRimVariant = 1, PicWheelRimVariant = "imgRim_CSLRUH", NameWheelRimVariant = UtilDevice.WheelRimProductNameGet(JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRUH, 0, false) });
        }

        // Rim types that LoadRimVariant knows but that add no entries here, such as CSWRFORM,
        // leave the list empty and skip this block.
        if (ListSteeringWheelVariant.Count > 0)
        {
            // The saved value indexes the list by position, so it must lie between 0 and Count -
            // 1: 0 or 1 for the two-entry lists, 0 to 3 for the four-entry list. Otherwise the
            // indexer throws ArgumentOutOfRangeException.
            SteeringWheelVariant theSteeringWheel = ListSteeringWheelVariant[LoadRimVariant()];
            PicWheelRim = theSteeringWheel.PicWheelRimVariant;
            PicWheelRimRot = theSteeringWheel.PicWheelRimVariant;
            // The chosen picture also goes to the side panel, which the rim setters do not update
            // on their own.
            JalnerioMain.m_sidepanel.PicWheelRim = theSteeringWheel.PicWheelRimVariant;
        }
    }

    /// <summary>
    /// Maps the current rim type to its saved-variant setting. Types without one return 0, the
    /// first list entry. CSLRP1PS4 reads Variant_CSLRP1, not a key named after its own type.
    /// </summary>
    public int LoadRimVariant()
    {
        if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRFORM == Sdk.SteeringWheelType)
        {
            return Settings.Variant_CSWRFORM;
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRFORMV2 == Sdk.SteeringWheelType)
        {
            return Settings.Variant_CSWRFORMV2;
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRMCL == Sdk.SteeringWheelType)
        {
            return Settings.Variant_CSLRMCL;
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRMCLV1_1 == Sdk.SteeringWheelType)
        {
            return Settings.Variant_CSLRMCLV1_1;
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRP1X == Sdk.SteeringWheelType)
        {
            return Settings.Variant_CSLRP1X;
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRUHX == Sdk.SteeringWheelType)
        {
            return Settings.Variant_CSWRUHX;
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRWRC == Sdk.SteeringWheelType)
        {
            return Settings.Variant_CSLRWRC;
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRP1PS4 == Sdk.SteeringWheelType)
        {
            return Settings.Variant_CSLRP1;
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRUH == Sdk.SteeringWheelType)
        {
            return Settings.Variant_CSLRUH;
        }

        return 0;
    }

    /// <summary>
    /// Writes the setting LoadRimVariant reads for the current rim type; for other types the value
    /// is dropped. Nothing is rebuilt here, so SteeringWheelVariantUpdate must run again to show
    /// the choice.
    /// </summary>
    public void SaveRimVariant(int variant)
    {
        if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRFORM == Sdk.SteeringWheelType)
        {
            Settings.Variant_CSWRFORM = variant;
            return;
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRFORMV2 == Sdk.SteeringWheelType)
        {
            Settings.Variant_CSWRFORMV2 = variant;
            return;
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRMCL == Sdk.SteeringWheelType)
        {
            Settings.Variant_CSLRMCL = variant;
            return;
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRMCLV1_1 == Sdk.SteeringWheelType)
        {
            Settings.Variant_CSLRMCLV1_1 = variant;
            return;
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRP1X == Sdk.SteeringWheelType)
        {
            Settings.Variant_CSLRP1X = variant;
            return;
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRUHX == Sdk.SteeringWheelType)
        {
            Settings.Variant_CSWRUHX = variant;
            return;
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRWRC == Sdk.SteeringWheelType)
        {
            Settings.Variant_CSLRWRC = variant;
            return;
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRP1PS4 == Sdk.SteeringWheelType)
        {
            Settings.Variant_CSLRP1 = variant;
            return;
        }
        else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRUH == Sdk.SteeringWheelType)
        {
            Settings.Variant_CSLRUH = variant;
            return;
        }
    }

    #endregion

    #region Variables Pedals

    /// <summary>
    /// IsViaUsb selects pedals on their own USB link, and IsUsingUsbAdapter selects the adapter
    /// list among those. The guard returns without clearing unless the pedals are CSPV3 or, via
    /// USB, legacy or on the adapter, or, not via USB, ANALOG. Example: via USB, not legacy, no
    /// adapter, ANALOG returns and leaves the list as it was.
    /// </summary>
    public void PedalsVariantUpdate(bool IsViaUsb = true, bool IsUsingUsbAdapter = false)
    {
        if (IsViaUsb && !Sdk.IsUsbPedalsLegacy && !IsUsingUsbAdapter && (Sdk.PedalsType != JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSPV3))
        {
            return;
        }
        else if (!IsViaUsb && ((Sdk.PedalsType != JalnerioSdkLibAdapter.FS_PEDALSTYPE.ANALOG) && Sdk.PedalsType != JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSPV3))
        {
            return;
        }

        ListPedalsVariant.Clear();

        // CSPV3 always gets the same two entries, whatever the flags.
        if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSPV3 == Sdk.PedalsType)
        {
            ListPedalsVariant.Add(new DeviceVariant() { IdDeviceVariant = 0, PicDeviceVariant = "pedals_CSPV3", NameDeviceVariant = "ClubSport Pedals V3" });
            ListPedalsVariant.Add(new DeviceVariant() { IdDeviceVariant = 1, PicDeviceVariant = "pedals_CSPV3I", NameDeviceVariant = "ClubSport Pedals V3 inverted" });
        }
        else
        {
            if (IsViaUsb && !IsUsingUsbAdapter)
            {
                ListPedalsVariant.Add(new DeviceVariant() { IdDeviceVariant = 0, PicDeviceVariant = "pedals_CSPV2", NameDeviceVariant = "CSP V2" });
                ListPedalsVariant.Add(new DeviceVariant() { IdDeviceVariant = 1, PicDeviceVariant = "pedals_CSPV1V2", NameDeviceVariant = "CSP V1" });
            }
            else if (IsViaUsb && IsUsingUsbAdapter)
            {
                ListPedalsVariant.Add(new DeviceVariant() { IdDeviceVariant = 0, PicDeviceVariant = "pedals_CSLEP", NameDeviceVariant = "CSL Elite Pedals" });
                ListPedalsVariant.Add(new DeviceVariant() { IdDeviceVariant = 1, PicDeviceVariant = "pedals_CSLP", NameDeviceVariant = "CSL P (no clutch)" });
                ListPedalsVariant.Add(new DeviceVariant() { IdDeviceVariant = 2, PicDeviceVariant = "pedals_CSLPCK", NameDeviceVariant = "CSL P (with clutch)" });
            }
            else
            {
                // This five-entry list backs Variant_AnalogPedals; its values 3 and 4 are the ones
                // PedalsDeviceFamilySet maps to a separate family.
                ListPedalsVariant.Add(new DeviceVariant() { IdDeviceVariant = 0, PicDeviceVariant = "pedals_CSLPCK", NameDeviceVariant = "CSL P with Clutch Kit" });
                ListPedalsVariant.Add(new DeviceVariant() { IdDeviceVariant = 1, PicDeviceVariant = "pedals_CSLP", NameDeviceVariant = "CSL P" });
                ListPedalsVariant.Add(new DeviceVariant() { IdDeviceVariant = 2, PicDeviceVariant = "pedals_CSLEP", NameDeviceVariant = "CSL Elite P" });
                ListPedalsVariant.Add(new DeviceVariant() { IdDeviceVariant = 3, PicDeviceVariant = "pedals_CSPV2", NameDeviceVariant = "CSP V2" });
                ListPedalsVariant.Add(new DeviceVariant() { IdDeviceVariant = 4, PicDeviceVariant = "pedals_CSPV1V2", NameDeviceVariant = "CSP V1" });
            }
        }
    }

    /// <summary>
    /// Picks the setting key with the same precedence as PedalsVariantUpdate and SavePedalsVariant:
    /// CSPV3 first whatever the flags, then direct USB, then the adapter, and otherwise
    /// Variant_AnalogPedals.
    /// </summary>
    public int LoadPedalsVariant(bool IsViaUsb, bool IsUsingUsbAdapter)
    {
        if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSPV3 == Sdk.PedalsType)
        {
            return Settings.Variant_CSPV3;
        }
        else
        {
            if (IsViaUsb && !IsUsingUsbAdapter)
            {
                return Settings.Variant_AnalogPedalsUsb;
            }
            else if (IsViaUsb && IsUsingUsbAdapter)
            {
                return Settings.Variant_PedalsUsbAdapter;
            }
        }

        // Reached whenever IsViaUsb is false, including when IsUsingUsbAdapter is true.
        return Settings.Variant_AnalogPedals;
    }

    /// <summary>
    /// Writes the key LoadPedalsVariant reads for the same arguments. Example: ANALOG pedals with
    /// IsViaUsb false and variant 3 store Variant_AnalogPedals = 3. The next PedalsDeviceFamilySet
    /// then selects the family reserved for 3 and 4.
    /// </summary>
    public void SavePedalsVariant(int variant, bool IsViaUsb, bool IsUsingUsbAdapter)
    {
        if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSPV3 == Sdk.PedalsType)
        {
            Settings.Variant_CSPV3 = variant;
            return;
        }
        else
        {
            if (IsViaUsb && !IsUsingUsbAdapter)
            {
                Settings.Variant_AnalogPedalsUsb = variant;
                return;
            }
            else if (IsViaUsb && IsUsingUsbAdapter)
            {
                Settings.Variant_PedalsUsbAdapter = variant;
                return;
            }
        }

        Settings.Variant_AnalogPedals = variant;
    }

    #endregion

    /// <summary>
    /// Releases the HID handle first and then the session. Release returns at its null check when
    /// the object was already released or was built from a null handle.
    /// </summary>
    public void Dispose()
    {
        Hid?.Release();
        Release();
    }

}
