/*
 * Tracks wheel-system HID devices as they are plugged in and out and turns their state into events
 * for subscribers. The constructor attaches handlers for arrival, removal and node-change
 * notifications, then calls LoadAttachedDevices, which restarts the notification listener, builds
 * the HID container and starts a fresh m_ConnectedDevices list. An arrival adds a device model and
 * publishes its full state. A removal publishes reset, disconnected values and then drops the
 * entry. Most publishes go through RaiseSampled, which stamps each event with a microsecond sample
 * time. Steering input and pedal pressure events are held to one per 16 ms, and wheel base data
 * republishes to one per 250 ms; in both cases a one-shot timer later delivers the value that was
 * deferred.
 */
using DalviDex;
using DalviDex.Model;
using JalnerioSdkDll;
using LogHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Security.Principal;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

using static LogHelper.LogHelper;
using static DalviDex.Win32;
using static JalnerioSdkDll.JalnerioSdkLibAdapter;

namespace DalviDex
{
    public partial class JalnerioMain : IDisposable
    {
        public static int? brakePressure;

        /// <summary>
        /// Passed by ref to the FSHidContainer constructor and to
        /// AttachedDeviceYellowMarkCheckAndFix, so those calls can set it.
        /// </summary>
        private bool hasDeviceError;
        /// <summary>
        /// Assigned in LoadAttachedDevices through its ref parameter. Every device notification
        /// handler returns at once while this is null, so notifications that arrive before the
        /// container exists are ignored.
        /// </summary>
        private FSHidContainer m_HidContainer;

        private double Throttle;
        private double Brake;
        private double Clutch;
        private double Handbrake;

        // DMX-500: Make the user interface responsive (and device interaction to occur in parallel) 
        private PeriodicTimer m_DispatcherTimer;

        // Cancellation token for the CalibrationUIUpdate pull loop.
        private CancellationTokenSource _cts;

        // Handle to the running pull loop.
        private Task _loopTask;

        // Current Calibration Angle (Degree) for WPF.
        public static volatile int CurrentCalibrationAngle;

        // Current Shifter Gear Position.
        public static volatile int ShifterGearPosition;
        public static bool IsShifterModeChanged = false;

        // Instance Variables: DMX-553: Ability to switch between USB & COM mode, without UI freeze
        public static TorroroDeviceModel jalnerioDeviceModel;

        // DMX-553: Rather than switching device, simply persist it at JalnerioMain instance level.
        public static FSSidePanel m_sidepanel;

        // QAT-826: Pro 1 - WPF App Crash on switching back and forth between modes
        private JalnerioSdkLibAdapter.CallbackOnPPCalibrationMessage m_CallbackOnCalibrationMsg;

        /// <summary>
        /// All four adapters are created in the constructor. CheckForUpdates uses only the software
        /// and firmware update adapters.
        /// </summary>
        private SoftwareUpdateAdapter softwareUpdaterAdapter;
        private FirmwareUpdateAdapter firmwareUpdaterAdapter;
        private FirmwareVersionAdapter firmwareVersionAdapter;
        private ChangeLogAdapter changeLogAdapter;

        // Angle sensor values...
        public int? currentAngle = null;

        /// <summary>
        /// A single one-shot timer, created on first need. It is shared by the deferred steering
        /// input and pedal pressure publishes.
        /// </summary>
        private System.Threading.Timer _highFreqFlushTimer;
        /// <summary>
        /// Set from 0 to 1 with Interlocked.CompareExchange, so at most one timer shot is pending
        /// at a time. HighFreqFlushTick sets it back to 0 before it flushes.
        /// </summary>
        private int _highFreqFlushArmed;

        // DMX-1195: Change-detection signatures for the steering topics.
        private string _lastSteeringButtonsSig;
        /// <summary>
        /// RepublishSteeringStateToUI rebuilds all five signatures from the current state before
        /// its forced publish, so they match what was last sent out.
        /// </summary>
        private string _lastSteeringChangeSig;
        private string _lastSteeringInputsSig;
        private string _lastSteeringMpsSig;
        private string _lastSteeringJoystickSig;

        // High-frequency topics publish at most once per interval. The timer-driven flush
        // drains any deferred event so the final state of a value change always reaches the UI.
        private const int HighFreqPublishIntervalMs = 16;
        /// <summary>
        /// Holds the most recent deferred value. Each throttled call overwrites it, so only the
        /// last value inside a window survives. Null means nothing is waiting, and
        /// EnsureHighFreqFlushScheduled stops re-arming once both are null.
        /// </summary>
        private object _pendingSteeringInputs;
        private object _pendingPedalsPressure;
        /// <summary>
        /// Compared with Environment.TickCount64, which counts milliseconds since boot. Because
        /// these start at 0, the first call is always far more than 16 ms past them and publishes
        /// immediately.
        /// </summary>
        private long _lastSteeringInputsPublishMs;
        private long _lastPedalsPressurePublishMs;
        /// <summary>
        /// The microsecond time at which the deferred value was sampled, kept so a later flush can
        /// stamp it. It is 0 whenever nothing is pending.
        /// </summary>
        private long _pendingSteeringInputsSrcUs;
        private long _pendingPedalsPressureSrcUs;

        // Wheel base data (steering wheel + steering mouse) re-publish window.
        private const int BaseDataRepublishIntervalMs = 250;
        /// <summary>
        /// Last time a base data republish was started, in TickCount64 milliseconds. The pending
        /// flag below marks a request that arrived inside the 250 ms window.
        /// </summary>
        private long _lastBaseDataRepublishMs;
        private bool _baseDataRepublishPending;

        // Reentrancy guard for the base data republish.
        private int _baseDataRepublishRunning;
        private long _baseDataRepublishStartedMs;

        // DMX-1407 (Issue 1): D-PM41 / D-P51 analog paddle hybrid handbrake.
        private bool _analoguePaddleHeld;

        /// <summary>
        /// RequestSteeringBaseDataRepublish writes this only while it is 0. It therefore holds the
        /// time of the first request since it was last zero, not the time of the latest one.
        /// </summary>
        private long _baseDataSrcUs;
        private const int BaseDataSrcUnchangedPollLimit = 40;
        private int _baseDataUnchangedPolls;
        /// <summary>
        /// Works like the high-frequency timer and flag, but for base data. It is armed once, for
        /// 260 ms, while a republish is pending.
        /// </summary>
        private System.Threading.Timer _baseDataFlushTimer;
        private int _baseDataFlushArmed;
        /// <summary>
        /// Pipe-joined signatures such as the one produced by BuildTuningSignature, used to compare
        /// tuning and base data states as plain strings.
        /// </summary>
        private string _lastTuningSig;
        private string _lastBaseDataSig;
        private System.Threading.Timer _highlightOffFlushTimer;
        private int _highlightOffFlushArmed;
        private int _podiumPedalsRetryRunning;

        // QAT-1305: Force Feedback Test Code On = 1, Code Off = 0
        public bool ffbTestButtonState = false;
        private bool m_FfbTestPureForce = false;
        private bool m_FfbTestEngine = false;
        private bool m_FfbTestRoad = false;

        // Message Thread for PNP device notification
        private Thread m_MessageThread;
        private string m_sWindowClassName;
        private Exception m_StartupException;
        private WndProcDelegate m_WndProcDelegate;

        private double CombinedPedals = 255;

        public object usbHandBrakeObj = new object();

        // DMX-500: Make the user interface responsive (and device interaction to occur in parallel) 
        public object usbPedalsObj = new object();

        /// <summary>
        /// QAT-855: SDK 1.8.32 - WPF app freezes if you plug and unplug mouse multiple times.
        /// </summary>
        public object lockSteeringWheelChange = new object();

        /// <summary>
        /// ISSUE DMX-409: System freezes when clicking on steering wheel buttons while the device is being recovered.
        /// </summary>
        public object lockSteeringPublish = new object();

        /// <summary>
        /// DMX-1195: Serialize the SDK event handler chain.
        /// </summary>
        public object listChangedLock = new object();

        private double usbPedalsViaAdapterSliderMax = 255;
        private double usbPedalsLegacySliderMax = 1024;

        private object _podiumPedalsObj = new object();

        /// <summary>
        /// Handed to the FSHidContainer constructor in LoadAttachedDevices, after the listener
        /// restart, so the container receives whatever handle the field holds at that point.
        /// </summary>
        private nint m_hNotifyWindow = nint.Zero;
        private readonly System.Threading.ManualResetEventSlim m_evStarted = new(false);
        private readonly System.Threading.ManualResetEventSlim m_evStopped = new(false);

        /// <summary>
        /// The order of steps matters. The three notification handlers are attached before
        /// LoadAttachedDevices runs, and m_HidContainer is assigned directly through the ref
        /// argument. The handlers therefore start working as soon as the container is constructed.
        /// </summary>
        public JalnerioMain()
        {
            softwareUpdaterAdapter = new SoftwareUpdateAdapter();
            firmwareUpdaterAdapter = new FirmwareUpdateAdapter();
            firmwareVersionAdapter = new FirmwareVersionAdapter();
            changeLogAdapter = new ChangeLogAdapter();
            // m_sidepanel is static, so every new JalnerioMain replaces the side panel that all
            // instances share.
            m_sidepanel = new FSSidePanel(this);
            FSDeviceSdk.HotKeyChanged += FSDeviceSdk_HotKeyChanged;
            UtilFirmwareVersion.LatestFirmwareVersionRead();

            // Registers the new path with the container and builds a device model. The model is
            // added to m_ConnectedDevices only when no entry has the same DevicePath; for a known
            // path, the USB pedals data is refreshed and the device is published again.
            DeviceArrived += (devicePath) =>
            {
                if (m_HidContainer != null)
                {
                    LogHelper.LogHelper.Instance.LogAsync($@"WatcherLog: DBT_DEVICEARRIVAL DevicePath = {devicePath}", true);
                    // Nothing further happens unless the container accepts the path.
                    if (m_HidContainer.RegisterDevice(devicePath))
                    {
                        TorroroDeviceModel deviceDetected = this.ConstructJalnerioDeviceInfo();
                        // Models that have no DeviceData, or whose Name is "Not Available", are
                        // neither added nor published.
                        if (deviceDetected.DeviceData != null && deviceDetected.DeviceData.Name != "Not Available")
                        {
                            // An exact, case-sensitive match on the model's DevicePath. The
                            // removal handler instead lowercases both sides before comparing.
                            var findMatch = m_ConnectedDevices.Where(s => s.DevicePath == deviceDetected.DevicePath).FirstOrDefault();

                            if (findMatch == null)
                            {
                                // Both DeviceID and DeviceName are overwritten with the raw
                                // notification path, whatever ConstructJalnerioDeviceInfo put
                                // there.
                                deviceDetected.DeviceData.DeviceID = devicePath;
                                deviceDetected.DeviceData.DeviceName = devicePath;
                                if (m_deviceWheelBase != null && m_deviceWheelBase.Sdk != null)
                                {
                                    // Filled in only when the wheel base and its Sdk exist;
                                    // otherwise the type stays as constructed.
                                    deviceDetected.DeviceData.WheelBaseType = m_deviceWheelBase.Sdk.m_DeviceWheelBaseInfo.Type;
                                }
                                m_ConnectedDevices.Add(deviceDetected);

                                if (deviceDetected.DeviceData.Mode != "PlayStation" || deviceDetected.DeviceData.Mode != "XBox")
                                {
                                    PublishDeviceDetectionEvent(deviceDetected);
                                }
                            }
                            else
                            {
                                //USB pedals devices has more than 1 PID. Note that every time that user plugs and unplugs the pedals via USB, pedals related info updates
                                //in the m_ConnectedDevices list, but it doesn't raise USB Pedals plug event. Reason for this is if there is a PortCOM adapter connected,
                                //it is possible that the same INstanceNode would be related to the pedals connected via PortCOM adapter. Therefore, we need to explicitly
                                //update pedals information and send it to WPF.
                                if (m_deviceUsbPedals != null && jalnerioDeviceModel != null && jalnerioDeviceModel.PedalsData != null && jalnerioDeviceModel.PedalsData.IsPedalsConnectedViaUsb == true)
                                {
                                    // The USB flag is reassigned after the data is rebuilt: from
                                    // the SDK when a USB pedal device with an Sdk exists,
                                    // otherwise false. This way the published model shows the
                                    // current connection.
                                    jalnerioDeviceModel.PedalsData = PopulateUSBPedalsData();
                                    jalnerioDeviceModel.PedalsData.IsPedalsConnectedViaUsb = m_deviceUsbPedals != null && m_deviceUsbPedals.Sdk != null ? m_deviceUsbPedals.Sdk.IsPedalsConnectedViaUsb : false;
                                    PublishPedalsChangeEvent(jalnerioDeviceModel.PedalsData);

                                    // The pedal type is compared by the enum member's name string.
                                    // Pedals of that type get the podium data published, followed
                                    // by a firmware retry when the firmware data is missing.
                                    if (jalnerioDeviceModel.PedalsData.PedalTypeName == FS_PEDALS_TYPE.FS_PEDALSTYPE_PDP.ToString())
                                    {
                                        var podiumData = PopulatePodiumPedalsData();
                                        PublishPodiumPedalsEvent(podiumData);
                                        PodiumPedalsFirmwareRetryIfMissing(podiumData);
                                    }
                                }

                                // A device that is already known is published again, so
                                // subscribers receive its current full state.
                                PublishDeviceDetectionEvent(deviceDetected);
                            }
                        }
                    }
                }
            };

            // Clears the combined pedal values and unregisters the path. It then either resets and
            // publishes the matching entry or, when no entry matches, updates the first entry's
            // USB sections. Instance removal and a forced GC run in both cases.
            DeviceRemovedComplete += (devicePath) =>
            {
                if (m_HidContainer != null)
                {
                    ResetCombinedPedalsValuesOnDeviceRemove();
                    LogHelper.LogHelper.Instance.LogAsync($@"WatcherLog: DBT_DEVICEREMOVECOMPLETE DevicePath = {devicePath}", true);

                    m_HidContainer.UnregisterDevice(devicePath);
                    // Returns whether entries for a console-mode device were cleared. When it
                    // returns true, the device list is published again at the end of this handler.
                    var consolePrune = ClearConsoleModeOnRemove(m_ConnectedDevices, devicePath);
                    if (consolePrune)
                    {
                        LogHelper.LogHelper.Instance.LogAsync($@"WatcherLog: console mode device removed -> its entries cleared", true);
                    }

                    // Matches case-insensitively by lowercasing both paths, and skips entries
                    // whose DevicePath is null.
                    var removedDevice = m_ConnectedDevices.FirstOrDefault(x => x.DevicePath != null && x.DevicePath.ToLower() == devicePath.ToLower());
                    if (removedDevice != null)
                    {
                        LogHelper.LogHelper.Instance.LogAsync($@"WatcherLog: removedDevice found -> ConnectedDevices Any()", true);

                        if (removedDevice.DeviceData != null)
                        {
                            removedDevice.DeviceData.DeviceID = devicePath;
                            removedDevice.DeviceData.DeviceName = devicePath;
                        }
                        if (removedDevice.HandBrakeData != null)
                        {
                            // The handbrake, shifter and pedals sections are each reset to a
                            // disconnected, zero state and published before the unplug event is
                            // raised.
                            removedDevice.HandBrakeData.IsConnected = false;
                            removedDevice.HandBrakeData.BrakePressureApplied = 0;
                            PublishHandbrakeChangeEvent(removedDevice.HandBrakeData);
                        }
                        if (removedDevice.ShifterData != null)
                        {
                            removedDevice.ShifterData.GearPosition = 0;
                            removedDevice.ShifterData.IsShifterModeHConnected = false;
                            PublishShifterChangeEvent(removedDevice.ShifterData);
                        }
                        if (removedDevice.PedalsData != null)
                        {
                            PublishPedalsChangeEvent(ResetPedalsValueOnDeviceRemove(removedDevice.PedalsData));
                        }
                        // The unplug event is raised while the entry is still in
                        // m_ConnectedDevices; the entry is removed right after.
                        PublishDeviceUnPluggedEvent(removedDevice);
                        m_ConnectedDevices.Remove(removedDevice);

                        // Reset Calibration Variables...
                        CurrentCalibrationValue = 2530;
                        sldHandbrake = 0;
                    }
                    else
                    {
                        // DMX-742: Fix Crash - when device is removed, removedDevice becomes null for anything below.
                        if (m_ConnectedDevices.Any())
                        {
                            LogHelper.LogHelper.Instance.LogAsync($@"WatcherLog: removedDevice NOT found -> ConnectedDevices Any()", true);
                            // No entry matched the removed path, so the first remaining entry is
                            // used instead. Its USB pedals, handbrake and shifter sections are
                            // republished from the current device fields and then cleared.
                            removedDevice = m_ConnectedDevices.FirstOrDefault();
                            if (removedDevice != null)
                            {
                                if (jalnerioDeviceModel != null && jalnerioDeviceModel.PedalsData != null)
                                {
                                    // The entry now shares the cached PedalsData object; it is not
                                    // a copy.
                                    removedDevice.PedalsData = jalnerioDeviceModel.PedalsData;
                                }
                                if (removedDevice.PedalsData != null)
                                {
                                    // The USB flag reflects only whether m_deviceUsbPedals still
                                    // exists, and the adapter flag is always cleared.
                                    removedDevice.PedalsData.IsPedalsConnectedViaUsb = (m_deviceUsbPedals == null ? false : true);
                                    removedDevice.PedalsData.IsUsbPedalsViaAdapter = false;

                                    PublishPedalsChangeEvent(removedDevice.PedalsData);
                                    Boolean isAnyMatch = m_ConnectedDevices.Any(x => x.PedalsData != null && x.PedalsData.PedalName == removedDevice.PedalsData.PedalName);
                                    if (isAnyMatch)
                                    {
                                        var findList = m_ConnectedDevices.Where(x => x.PedalsData != null && x.PedalsData.PedalName == removedDevice.PedalsData.PedalName).ToList();
                                        // The pedals section is cleared after the publish above,
                                        // so subscribers have already received the data.
                                        removedDevice.PedalsData = null;
                                    }
                                }
                                if (removedDevice.HandBrakeData != null)
                                {
                                    if (removedDevice.HandBrakeData.IsConnectedViaUSB == true)
                                    {
                                        // Still counts as connected when a wheel base or USB
                                        // handbrake exists or the side panel mode allows it. "PC"
                                        // must match exactly, while any mode starting with "comp"
                                        // in any letter case also counts, because the mode is
                                        // lowercased before the StartsWith check.
                                        removedDevice.HandBrakeData.IsConnected = (m_deviceWheelBase != null || m_deviceUsbHandbrake != null || (((m_sidepanel != null && m_sidepanel.WheelBaseMode != null && (m_sidepanel.WheelBaseMode == "PC" || m_sidepanel.WheelBaseMode.ToLower().StartsWith("comp"))))));
                                        removedDevice.HandBrakeData.IsConnectedViaUSB = (m_deviceUsbHandbrake == null ? false : true);
                                        PublishHandbrakeChangeEvent(removedDevice.HandBrakeData);
                                        removedDevice.HandBrakeData = null;
                                    }
                                }
                                if (removedDevice.ShifterData != null && removedDevice.ShifterData.IsShifterConnectedViaUsb == true)
                                {
                                    // Handled only when the shifter was marked as USB-connected.
                                    // The flag is recomputed from m_deviceUsbShifter, published,
                                    // and then the section is cleared.
                                    removedDevice.ShifterData.IsShifterConnectedViaUsb = (m_deviceUsbShifter == null ? false : true);
                                    PublishShifterChangeEvent(removedDevice.ShifterData);
                                    removedDevice.ShifterData = null;
                                }
                            }
                            // Reset Calibration Variable from JalnerioMain.
                            CurrentCalibrationValue = 2530;

                            // Reset the handbrake slider to zero
                            sldHandbrake = 0;
                        }
                    }
                    // Runs for every removal, whether or not an entry matched the path.
                    JalnerioDeviceInstanceCreator.RemoveInstance();
                    if (consolePrune)
                    {
                        PublishDeviceList();
                    }

                    // The collection runs on the thread pool, so the notification handler returns
                    // without waiting for finalizers.
                    _ = Task.Run(() =>
                    {
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        GC.Collect();
                    });
                }
            };

            // Node changes only trigger the two repair checks; no device list changes or events
            // come from here.
            DeviceNodesChanged += (devicePath) =>
            {
                if (m_HidContainer != null)
                {
                    LogHelper.LogHelper.Instance.LogAsync($@"WatcherLog: DBT_DEVNODES_CHANGED start", false);

                    // Check for Yellow Mark Device Node and Fix it
                    m_HidContainer.AttachedDeviceYellowMarkCheckAndFix(ref hasDeviceError);

                    // Check for Disabled Device Node and Fix it.
                    m_HidContainer.DisabledDeviceCheckAndFix();

                    LogHelper.LogHelper.Instance.LogAsync($@"WatcherLog: DBT_DEVNODES_CHANGED end", false);
                }
            };

            LoadAttachedDevices(ref hasDeviceError, ref m_HidContainer);
        }

        /// <summary>
        /// Restarts the HID notification listener and loads the attached devices.
        /// </summary>        
        private void LoadAttachedDevices(ref bool hasDeviceError, ref FSHidContainer hidContainer)
        {
            // The container is created after the listener restart, so it receives the window
            // handle that exists at that point.
            StopHidNotificationListener();
            StartHidNotificationListener();
            hidContainer = new FSHidContainer(m_hNotifyWindow, ref hasDeviceError);
            // The handler is subscribed before the list is reset. Devices the container already
            // found raise no CollectionChanged, so the handler is called directly with null sender
            // and null arguments, and it must accept both.
            hidContainer.ListDevice.CollectionChanged += ListDevice_CollectionChanged;
            m_ConnectedDevices = new List<TorroroDeviceModel>();
            if (hidContainer.ListDevice.Count > 0)
            {
                // If the caller app, instanciated before the device has been added.
                // Trigger initialisation...
                ListDevice_CollectionChanged(null, null);
            }
        }

        public void Dispose()
        {
            // Stops the calibration timer first, then the notification listener.
            TimerCalibrationStop();
            StopHidNotificationListener();
            FSDeviceSdk.HotKeyChanged -= FSDeviceSdk_HotKeyChanged;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Check Latest Software Version
        /// </summary>
        public void CheckForUpdates()
        {
            // The check request goes to the software update adapter first and then to the firmware
            // update adapter.
            SoftwareUpdateActionModel obj = new SoftwareUpdateActionModel() { UpdateAction = SoftwareUpdateAction.CheckUpdate };
            softwareUpdaterAdapter.convertAction(obj);
            FirmwareUpdateActionModel newObj = new FirmwareUpdateActionModel() { UpdateAction = FirmwareUpdateAction.CheckUpdate };
            firmwareUpdaterAdapter.convertAction(newObj);
        }

        /// <summary>
        /// Does nothing but log when DeviceDetectionEvent has no subscriber. Otherwise it raises
        /// the detection event only when DeviceData and its Mode are set, then publishes
        /// calibration, tuning, wheel, mouse, torque, pedals, shifter and force feedback data in
        /// sequence. Any exception ends the sequence and is only logged.
        /// </summary>
        public void PublishDeviceDetectionEvent(TorroroDeviceModel args)
        {
            try
            {
                EventHandler<object> temp = DeviceDetectionEvent;
                if (temp != null)
                {
                    if (args.DeviceData != null && args.DeviceData.Mode != null)
                    {
                        LogHelper.LogHelper.Instance.LogAsync($@"DalviDex: PublishDeviceDetectionEvent succesfully..{args.DeviceData}", false);

                        RaiseSampled(temp, this, args.DeviceData, LatencySource.NowMicroseconds());
                    }

                    // Calibration path
                    PublishCalibrationData();

                    // Tuning settings
                    PublishTuningSettingModel(args.BaseWheelData, args.DeviceData.BaseTypeID, false);
                    // Tuning settings are published twice, first with the flag false and then with
                    // it true.
                    PublishTuningSettingModel(args.BaseWheelData, args.DeviceData.BaseTypeID, true);

                    PublishSteeringWheelBaseData(args.SteeringWheel.steeringWheelBaseData);
                    PublishSteeringMouseData(args.MouseEmulation);

                    // The guard checks the cached jalnerioDeviceModel, but the torque data sent
                    // comes from args. The shifter branch below works the same way.
                    if (jalnerioDeviceModel != null && jalnerioDeviceModel.MaxTorqueData != null)
                    {
                        PublishMaxTorqueModel(args.MaxTorqueData, false);
                    }
                    if (jalnerioDeviceModel != null && jalnerioDeviceModel.PedalsData != null)
                    {
                        PublishPedalsChangeEvent(jalnerioDeviceModel.PedalsData);

                        // Pedals of the PDP type get podium data and a firmware retry; other
                        // pedals get their tuning settings, when present.
                        if (jalnerioDeviceModel.PedalsData.PedalTypeName == FS_PEDALS_TYPE.FS_PEDALSTYPE_PDP.ToString())
                        {
                            var podiumData = PopulatePodiumPedalsData();
                            PublishPodiumPedalsEvent(podiumData);
                            PodiumPedalsFirmwareRetryIfMissing(podiumData);
                        }
                        else if (jalnerioDeviceModel.PedalsTuningSetting != null)
                        {
                            PublishPedalsTuningSettingsChangeEvent(jalnerioDeviceModel.PedalsTuningSetting);
                        }
                    }

                    if (jalnerioDeviceModel != null && jalnerioDeviceModel.ShifterData != null)
                    {
                        PublishShifterChangeEvent(args.ShifterData);
                    }

                    PublishForceFeedbackTestEvent(args.ForceFeedbackTestData); // QAT-956

                    // Populate USB Pedals settings data from SDK so that we get real values rather than null.
                    PopulateUSBPedalsTuningSettingsData();
                }
                else
                {
                    LogHelper.LogHelper.Instance.LogAsync($@"DalviDex: MQTT Event Handler not intialized..", false);
                }
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Instance.LogAsync("PublishDeviceDetectionEvent:" + e.ToString() + e.InnerException?.ToString(), true);
            }
        }

        #region publish MQTT wrapper function 
        public event EventHandler<object> CalibrationToGCSEvent;

        public void PublishCalibrationGCSChangeEvent(object args)
        {
            EventHandler<object> temp = CalibrationToGCSEvent;
            // Invoked directly, without a RaiseSampled sample time.
            temp?.Invoke(this, args);
        }

        public event System.EventHandler<object> CalibrationEvent;

        public void PublishCalibrationChangeEvent(object args)
        {
            RaiseSampled(CalibrationEvent, this, args, LatencySource.NowMicroseconds());
        }

        public event EventHandler<object> TuningsSettingsEvent;

        public void PublishTuningChangeEvent(object args)
        {
            RaiseSampled(TuningsSettingsEvent, this, args, LatencySource.NowMicroseconds());
        }

        public event EventHandler<object> MaxTorqueEvent;

        public event EventHandler<object> MobileMaxTorqueEvent;

        public event EventHandler<object> HandBrakeChangeEvent;

        public event EventHandler<object> ShifterChangeEvent;

        public event EventHandler<object> ClutchChangeEvent;

        public event System.EventHandler<object> ThrottleChangeEvent;

        public event EventHandler<object> PedalsChangeEvent;

        public event EventHandler<object> PedalsPressureChangeEvent;

        public event EventHandler<object> PodiumPedalsEvent;

        public event System.EventHandler<object> PodiumPedalsCalibrationEvent;

        public event System.EventHandler<object> PedalsTuningSettingsChangeEvent;

        /// <summary>
        /// The argument is first reset when the cached model says the pedals are not on USB and the
        /// device is disconnected. If a subscriber exists but no USB pedal device does, the
        /// argument is then replaced with PopulatePedalsData output, so the reset reaches
        /// subscribers only when a USB pedal device is present.
        /// </summary>
        public void PublishPedalsChangeEvent(object args)
        {
            if (args != null && args is PedalsModel && jalnerioDeviceModel != null && jalnerioDeviceModel.DeviceData != null && jalnerioDeviceModel.PedalsData != null && jalnerioDeviceModel.PedalsData.IsPedalsConnectedViaUsb == false && jalnerioDeviceModel.DeviceData.IsConnected == false)
            {
                args = ResetPedalsValueOnDeviceRemove((PedalsModel)args);
            }

            EventHandler<object> temp = PedalsChangeEvent;
            if (temp != null)
            {
                if (m_deviceUsbPedals == null)
                {
                    args = PopulatePedalsData();
                }
                temp(this, args);
            }
        }

        /// <summary>
        /// DMX-1407: Build the pedal/hand-brake pressure model from the already-cached
        /// jalnerioDeviceModel.PedalsData.
        /// </summary>
        private PedalsPressureModel BuildPedalsPressureModel()
        {
            // Returns an empty model when no pedals data is cached. Otherwise it copies the six
            // current pressure values into a new model.
            var p = jalnerioDeviceModel?.PedalsData;
            if (p == null)
            {
                return new PedalsPressureModel();
            }
            return new PedalsPressureModel
            {
                HandBrakePressureApplied = p.HandBrakePressureApplied,
                ClutchPressureApplied = p.ClutchPressureApplied,
                ThrottlePressureApplied = p.ThrottlePressureApplied,
                BrakePressureApplied = p.BrakePressureApplied,
                CombinedPedalsPressureApplied = p.CombinedPedalsPressureApplied,
                ClutchCombinedPressureApplied = p.ClutchCombinedPressureApplied
            };
        }

        /// <summary>
        /// Publishes at once if at least 16 ms have passed since the last publish. Otherwise it
        /// keeps only this value and arms the flush. Example: last publish at 1000 ms; a call at
        /// 1010 is deferred; a call at 1020 overwrites it; the tick about 20 ms after arming hands
        /// the 1020 value to the flush.
        /// </summary>
        public void PublishPedalsPressureChangeEvent(object args)
        {
            long nowMs = Environment.TickCount64;
            long nowUs = LogHelper.LatencySource.NowMicroseconds();
            if (nowMs - _lastPedalsPressurePublishMs >= HighFreqPublishIntervalMs)
            {
                _lastPedalsPressurePublishMs = nowMs;
                // The pending value is cleared on an immediate publish, so an older deferred value
                // cannot be flushed after a newer one.
                _pendingPedalsPressure = null;
                _pendingPedalsPressureSrcUs = 0;
                RaiseSampled(PedalsPressureChangeEvent, this, args, nowUs);
                return;
            }
            _pendingPedalsPressure = args;
            _pendingPedalsPressureSrcUs = nowUs;
            EnsureHighFreqFlushScheduled();
        }

        /// <summary>
        /// Returns when nothing is pending or a shot is already armed. The due time is 20 ms,
        /// longer than the 16 ms interval, so the throttle window has passed by the time the tick
        /// runs.
        /// </summary>
        private void EnsureHighFreqFlushScheduled()
        {
            if (_pendingSteeringInputs == null && _pendingPedalsPressure == null)
            {
                return;
            }
            if (System.Threading.Interlocked.CompareExchange(ref _highFreqFlushArmed, 1, 0) != 0)
            {
                return;
            }
            // The timer is created with due time and period both Infinite. It fires only when
            // Change arms it, and only once per arming.
            _highFreqFlushTimer ??= new System.Threading.Timer(_ => HighFreqFlushTick(), null, Timeout.Infinite, Timeout.Infinite);
            _highFreqFlushTimer.Change(HighFreqPublishIntervalMs + 4, Timeout.Infinite);
        }

        /// <summary>
        /// The armed flag is cleared before the flush, so publishes made during the flush can arm a
        /// new shot. Flush exceptions are logged, so the re-check below still runs and reschedules
        /// if anything is still pending.
        /// </summary>
        private void HighFreqFlushTick()
        {
            System.Threading.Interlocked.Exchange(ref _highFreqFlushArmed, 0);
            try { FlushPendingHighFrequencyEvents(); }
            catch (Exception ex) { LogHelper.LogHelper.Instance.LogAsync($@"JalnerioMain: HighFreqFlushTick: {ex.Message}", false); }
            EnsureHighFreqFlushScheduled();
        }

        public void PublishPodiumPedalsEvent(object args)
        {
            // Anything other than a PodiumPedalsOutputModel is dropped silently. The calibration
            // publisher below applies the same rule to PodiumPedalsCalibrationModel.
            if (args == null || !(args is PodiumPedalsOutputModel))
            {
                return;
            }
            EventHandler<object> temp = PodiumPedalsEvent;
            temp?.Invoke(this, args);
        }

        public void PublishPodiumPedalsCalibrationEvent(object args)
        {
            if (args == null || !(args is PodiumPedalsCalibrationModel))
            {
                return;
            }
            EventHandler<object> temp = PodiumPedalsCalibrationEvent;
            temp?.Invoke(this, args);
        }

        public void PublishForceFeedbackTestEvent(object args)
        {
            RaiseSampled(ForceFeedbackTestEvent, this, args, LatencySource.NowMicroseconds());
        }

        public void PublishDriverVersionDisplayEvent(object args)
        {
            EventHandler<object> temp = DriverVersionDisplayEvent;
            temp?.Invoke(this, args);
        }

        public void PublishPedalsTuningSettingsChangeEvent(object args)
        {
            EventHandler<object> temp = PedalsTuningSettingsChangeEvent;
            temp?.Invoke(this, args);
        }

        public event EventHandler<object> SteeringChangeEvent;

        public void PublishSteeringChangeEvent(object args)
        {
            // Serializes steering publishes. Events are dropped while there is no wheel base or
            // its Sdk is null.
            lock (lockSteeringPublish)
            {
                if (m_deviceWheelBase != null && m_deviceWheelBase.Sdk != null)
                {
                    RaiseSampled(SteeringChangeEvent, this, args, LatencySource.NowMicroseconds());
                }
            }
        }

        private static string BuildSteeringButtonsSig(StateData sd)
        {
            // Comma-joined button indexes in list order; for example, buttons 3 and 7 give "3,7".
            return string.Join(",", sd.Buttons.Select(b => b.buttonIndex));
        }

        private static string BuildSteeringInputsSig(StateData sd)
        {
            // Eight analog values in a fixed order, right side then left, joined by commas with
            // each double formatted by its ToString.
            return string.Join(",", new double[]
            {
                sd.BrakeThrottleRight, sd.ClutchBytePointRight, sd.HandbrakeRight, sd.AnalogPaddleRight,
                sd.BrakeThrottleLeft,  sd.ClutchBytePointLeft,  sd.HandbrakeLeft,  sd.AnalogPaddleLeft
            });
        }

        /// <summary>
        /// Forces all five steering topics out. Each signature is updated from the current state
        /// before its publish. It holds lockSteeringWheelChange while PublishSteeringChangeEvent
        /// takes lockSteeringPublish, so the two locks are always taken in that order. The inputs
        /// topic still goes through the 16 ms throttle and may be deferred.
        /// </summary>
        public void RepublishSteeringStateToUI()
        {
            try
            {
                lock (lockSteeringWheelChange)
                {
                    StateData sd = jalnerioDeviceModel?.SteeringWheel?.stateData;
                    if (sd == null)
                    {
                        return;
                    }

                    _lastSteeringButtonsSig = BuildSteeringButtonsSig(sd);
                    PublishSteeringButtonsChangeEvent(BuildSteeringButtonsModel());

                    _lastSteeringInputsSig = BuildSteeringInputsSig(sd);
                    PublishSteeringInputsChangeEvent(BuildSteeringInputsModel());

                    // The MPS, joystick and full state signatures are the JSON serialization of
                    // the published object.
                    _lastSteeringMpsSig = System.Text.Json.JsonSerializer.Serialize(sd.MpsAutoEnc);
                    PublishSteeringMpsChangeEvent(sd.MpsAutoEnc);

                    _lastSteeringJoystickSig = System.Text.Json.JsonSerializer.Serialize(sd.JoyStickModel);
                    PublishSteeringJoystickChangeEvent(sd.JoyStickModel);

                    _lastSteeringChangeSig = System.Text.Json.JsonSerializer.Serialize(sd);
                    PublishSteeringChangeEvent(sd);
                }
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Instance.LogAsync($@"JalnerioMain: RepublishSteeringStateToUI: {e.Message}", true);
            }
        }

        public event EventHandler<object> SteeringButtonsChangeEvent;

        public void PublishSteeringButtonsChangeEvent(object args)
        {
            RaiseSampled(SteeringButtonsChangeEvent, this, args, LatencySource.NowMicroseconds());
        }

        private SteeringButtonsModel BuildSteeringButtonsModel()
        {
            // An empty list is used when any link in the chain is null, so the model never carries
            // null buttons.
            var buttons = jalnerioDeviceModel?.SteeringWheel?.stateData?.Buttons ?? new List<ButtonModel>();
            return new SteeringButtonsModel { Buttons = buttons };
        }

        /// <summary>
        /// Does nothing when there is no handler. The sample time is set only for the synchronous
        /// call and cleared in finally, even when a handler throws. The handler's exception still
        /// propagates to the caller.
        /// </summary>
        private static void RaiseSampled(EventHandler<object> handler, object sender, object args, long sampleMicros)
        {
            if (handler == null)
            {
                return;
            }
            LatencySource.Set(sampleMicros);
            try
            {
                handler(sender, args);
            }
            finally
            {
                LatencySource.Clear();
            }
        }

        public event EventHandler<object> SteeringInputsChangeEvent;

        /// <summary>
        /// Same throttle as pedal pressure, with separate timestamps and pending state, but it
        /// shares the flush timer.
        /// </summary>
        public void PublishSteeringInputsChangeEvent(object args)
        {
            long nowMs = Environment.TickCount64;
            long nowUs = LatencySource.NowMicroseconds();
            if (nowMs - _lastSteeringInputsPublishMs >= HighFreqPublishIntervalMs)
            {
                _lastSteeringInputsPublishMs = nowMs;
                _pendingSteeringInputs = null;
                _pendingSteeringInputsSrcUs = 0;
                RaiseSampled(SteeringInputsChangeEvent, this, args, nowUs);
                return;
            }
            _pendingSteeringInputs = args;
            _pendingSteeringInputsSrcUs = nowUs;
            EnsureHighFreqFlushScheduled();
        }

        /// <summary>
        /// Starts a republish at once if 250 ms have passed since the last one; otherwise it marks
        /// one as pending and arms the base data timer. Example: last republish at 5000; a request
        /// at 5100 is marked pending; the tick 260 ms later, at about 5360, is 360 ms past and
        /// starts it.
        /// </summary>
        private void RequestSteeringBaseDataRepublish()
        {
            long nowMs = Environment.TickCount64;
            if (_baseDataSrcUs == 0)
            {
                _baseDataSrcUs = LatencySource.NowMicroseconds();
            }
            if (nowMs - _lastBaseDataRepublishMs >= BaseDataRepublishIntervalMs)
            {
                _lastBaseDataRepublishMs = nowMs;
                _baseDataRepublishPending = false;
                StartBaseDataRepublishAsync();
                return;
            }
            _baseDataRepublishPending = true;
            EnsureBaseDataFlushScheduled();
        }

        /// <summary>
        /// Uses the standard set in simplified mode and the advanced set otherwise. Six fields are
        /// joined with pipes, so values 1 to 6 give "1|2|3|4|5|6". It returns an empty string when
        /// the data or the chosen set is null.
        /// </summary>
        private static string BuildTuningSignature(SteeringWheelBaseData baseData)
        {
            if (baseData == null)
            {
                return string.Empty;
            }
            if (baseData.IsSimplifiedMode)
            {
                var standard = baseData.StandardACP;
                if (standard != null)
                {
                    return $"{standard.CBP}|{standard.ACP}|{standard.MPS}|{standard.SHO}|{standard.BIL}|{standard.ROT}";
                }
                return string.Empty;
            }
            var advanced = baseData.AdvancedACP;
            if (advanced != null)
            {
                return $"{advanced.CBP}|{advanced.ACP}|{advanced.MPS}|{advanced.SHO}|{advanced.BIL}|{advanced.ROT}";
            }
            return string.Empty;
        }

        private void EnsureBaseDataFlushScheduled()
        {
            if (!_baseDataRepublishPending)
            {
                return;
            }
            if (System.Threading.Interlocked.CompareExchange(ref _baseDataFlushArmed, 1, 0) != 0)
            {
                return;
            }
            _baseDataFlushTimer ??= new System.Threading.Timer(_ => BaseDataFlushTick(), null, Timeout.Infinite, Timeout.Infinite);
            // A due time of 260 ms, 10 ms over the window, so the interval check in the tick
            // passes.
            _baseDataFlushTimer.Change(BaseDataRepublishIntervalMs + 10, Timeout.Infinite);
        }

        private void BaseDataFlushTick()
        {
            System.Threading.Interlocked.Exchange(ref _baseDataFlushArmed, 0);
            try
            {
                long nowMs = Environment.TickCount64;
                // Checked again because a direct request may have started a republish meanwhile
                // and cleared the pending flag.
                if (_baseDataRepublishPending && nowMs - _lastBaseDataRepublishMs >= BaseDataRepublishIntervalMs)
                {
                    _lastBaseDataRepublishMs = nowMs;
                    _baseDataRepublishPending = false;
                    StartBaseDataRepublishAsync();
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync($@"JalnerioMain: BaseDataFlushTick: {ex.Message}", false);
            }
            // Runs after the try block, so a republish that is still pending is rescheduled even
            // if an exception was logged.
            EnsureBaseDataFlushScheduled();
        }

        public event EventHandler<object> SteeringMpsChangeEvent;

        public event EventHandler<object> SteeringJoystickChangeEvent;

        public event EventHandler<object> SteeringDetectedEvent;

        public event EventHandler<object> SteeringMouseDetectedEvent;

        public event EventHandler<object> VibrationChangeEvent;

        public event EventHandler<object> ErrorEvent;

        public event EventHandler<object> DriverVersionDisplayEvent;

        public event EventHandler<object> DeviceDetectionEvent;

        public event EventHandler<object> DeviceUnPluggedEvent;

        public event EventHandler<object> ForceFeedbackTestEvent;

        public event EventHandler<object> FullForceTestPedalIndicatorEvent;

        public event EventHandler<object> MobileTuningsSettingsChangedEvent;

        /// <summary>
        /// A static event, so its subscribers are shared by every JalnerioMain instance.
        /// </summary>
        public static event EventHandler<object> TuningSettingUpdatedEvent;

        /// <summary>
        /// Each of these carries the device path; the handlers that act on them are attached in the
        /// constructor.
        /// </summary>
        public event System.Action<string> DeviceArrived;
        public event System.Action<string> DeviceRemovedComplete;
        public event System.Action<string> DeviceNodesChanged;
        #endregion
    }
}
