/*
 * Holds the bindable state of the device side panel and raises PropertyChanged from every public
 * setter, even when the value is unchanged. It reads the static device slots on JalnerioMain (wheel
 * base, USB pedals, USB shifter, USB handbrake), any of which may be null. SetVisibilities,
 * CopyProductPictures and the Copy...FirmwareInformation methods copy those device facts into the
 * properties here. Most of these methods end by calling UIDeviceData on the window given to the
 * constructor, so that window must be set before they run. ShowFWUpdateHintCheck reads
 * ShowDriverUpdateHint, so the driver hint has to be settled before the firmware hint is worked
 * out.
 */
using LogHelper;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DalviDex
{
    /// <summary>
    /// Each public property pairs a private backing field with a setter that stores the value and
    /// raises PropertyChanged with the property name written out in full. A property renamed
    /// without also changing its string will no longer notify its bindings.
    /// </summary>
    public class FSSidePanel : INotifyPropertyChanged
    {
        /// <summary>
        /// Set by the public constructor. SetVisibilities and the Copy...FirmwareInformation
        /// methods call UIDeviceData on it without a null check, so those methods need this field
        /// to be non-null. Only PublishFirmwareVersionInfo tolerates null.
        /// </summary>
        public JalnerioMain m_MainWindow;
        private bool m_TrayAppThreadRunning = false;
        private bool m_StopTrayAppThread = false;

        // device dependent visibilities
        private bool m_WheelBaseVisibility;
        /// <summary>
        /// Tab visibilities are rebuilt from scratch on every SetVisibilities call and are never
        /// set anywhere else in this class.
        /// </summary>
        private bool m_SteeringWheelVisibility;
        private bool m_WbPedalsVisibility;
        private bool m_WbShifterVisibility;
        private bool m_UsbPedalsVisibility;
        private bool m_UsbShifterVisibility;
        private bool m_UsbHandbrakeVisibility;
        private bool m_ForceFeedbackTestVisibility;
        private bool m_FullForceTestVisibility;
        private bool m_TuningMenuVisibility = false;
        private bool m_IsShownTabsVisible = false;

        /// <summary>
        /// Highlight flags all start false, and no method in this class sets them. They change only
        /// through their public setters.
        /// </summary>
        private bool m_IsWheelBaseHighlight = false;
        private bool m_IsSteeringWheelHighlight = false;
        private bool m_IsPedalsHighlight = false;
        private bool m_IsUsbPedalsHighlight = false;
        private bool m_IsShifterHighlight = false;
        private bool m_IsUsbShifterHighlight = false;
        private bool m_IsUsbHandbrakeHighlight = false;
        private bool m_IsForceFeedbackTestHighlight = false;
        private bool m_IsTuningMenuHighlight = false;
        private bool m_IsFirmwareUpdatHighlight = false;
        private bool m_IsLinksHighlight = false;
        private bool m_IsSettingsHighlight = false;
        private bool m_IsHelpHighlight = false;

        // device dependent pictures
        private string m_PicWheelBase;
        /// <summary>
        /// Picture strings are copied unchanged from the device objects by CopyProductPictures.
        /// PicShifter can be filled from either the wheel base or the USB shifter.
        /// </summary>
        private string m_PicWheelRim;
        private string m_PicPedals;
        private string m_PicShifter;
        private string m_PicHandbrake;
        private string m_PicPedalsUsb;
        private string m_PicShifterUsb;

        // wheelbasemode information
        private string m_WheelBaseMode;
        /// <summary>
        /// SetVisibilities sets this true whenever a wheel base object exists and false when the
        /// slot is null, whether or not the base reports itself connected.
        /// </summary>
        private bool m_WheelBaseModeVisible;

        // firmware / driver update notifications
        private bool m_ShowDriverUpdateHint = false;
        /// <summary>
        /// ShowFWUpdateHintCheck rebuilds this flag on every call. ShowDriverUpdateHint is only
        /// read in this class and suppresses the wheel-base part of the firmware hint.
        /// </summary>
        private bool m_ShowFWUpdateHint = false;

        // firmware version information
        private string m_FirmwareVersionWheelBase;
        /// <summary>
        /// Version strings are reset to "" at the start of each matching Copy...FirmwareInformation
        /// call and then refilled from the device SDK when that device exists.
        /// </summary>
        private string m_FirmwareVersionWheelBaseMotor;
        private string m_FirmwareVersionWheelBaseWQR;
        private string m_FirmwareVersionWheelRim;
        private string m_FirmwareVersionWheelRimButtonModule;
        private string m_FirmwareVersionPedals;
        private string m_FirmwareVersionUsbPedals;
        private string m_FirmwareVersionUsbShifter;
        private string m_FirmwareVersionUsbHandbrake;

        // firmware update information - fixing updated status within app
        private bool m_IsWheelBaseMotorFirmwareUpdateCapable = false;
        /// <summary>
        /// These four capability flags are always cleared together by
        /// WheelFirmwareUpdateCapabilitiesSetOff whenever the wheel base slot is found null.
        /// </summary>
        private bool m_IsWheelRimFirmwareUpdateCapable = false;
        private bool m_IsWheelRimButtonModuleConnected = false;
        private bool m_IsWheelBaseWQRFirmwareUpdateCapable = false;
        /// <summary>
        /// Written from two sources: the USB pedals SDK, or the wheel base SDK when no USB pedals
        /// object exists. Whichever copy method runs last decides the value.
        /// </summary>
        private bool m_IsPedalsConnectedViaUsb = false;

        // Jalnerio Tray app support
        private bool m_IsTrayAppInstalled = false;
        /// <summary>
        /// True only when the tray executable exists and no process of that name is running. It is
        /// recomputed at the end of SetVisibilities.
        /// </summary>
        private bool m_StartTrayAppEnabled = false;

        // device relevant information for UI - if UI tab items need to be hidden
        private bool m_IsPedalsToggleEnabled = false;
        /// <summary>
        /// IsShifterToggleEnabled is true only when no USB shifter object exists.
        /// IsPedalsToggleEnabled comes from the wheel base SDK and is forced off when USB pedals
        /// take over.
        /// </summary>
        private bool m_IsShifterToggleEnabled = false;

        /// <summary>
        /// Raised once per property assignment. Bindings and the empty-name broadcast in
        /// PrivateCopyWheelBaseFirmwareInformation both go through this event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        // constructor
        public FSSidePanel(JalnerioMain MainWindow) : this()
        {
            // Chains to the private constructor first, then stores the window that later receives
            // UIDeviceData and PublishDriverVersionInfo calls.
            m_MainWindow = MainWindow;
        }
        /// <summary>
        /// The parameterless constructor is private, so outside code can only build the panel with
        /// a window reference.
        /// </summary>
        private FSSidePanel()
        {
        }
        // UI updates
        private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            // Every caller in this class passes the name explicitly, so the CallerMemberName
            // default is never used by the shown code.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Starts true, so controls are enabled before any device is seen. EnableControls and
        /// DisableControls only change it while at least one device object exists.
        /// </summary>
        private bool m_IsControlsEnabled = true;
        /// <summary>
        /// False until SetVisibilities runs. It is then true only when a wheel base object exists
        /// and its SDK reports the base connected.
        /// </summary>
        public bool WheelBaseVisibility
        {
            get { return m_WheelBaseVisibility; }
            set { m_WheelBaseVisibility = value; NotifyPropertyChanged("WheelBaseVisibility"); }
        }

        /// <summary>
        /// SetVisibilities gives this the same value as WheelBaseVisibility: the wheel base SDK's
        /// connected flag, or false without a wheel base object.
        /// </summary>
        public bool SteeringWheelVisibility
        {
            get { return m_SteeringWheelVisibility; }
            set { m_SteeringWheelVisibility = value; NotifyPropertyChanged("SteeringWheelVisibility"); }
        }

        /// <summary>
        /// Starts from Settings.ShowPedals in SetVisibilities. It is turned off when USB pedals
        /// take over and whenever no wheel base object exists.
        /// </summary>
        public bool WbPedalsVisibility
        {
            get { return m_WbPedalsVisibility; }
            set { m_WbPedalsVisibility = value; NotifyPropertyChanged("WbPedalsVisibility"); }
        }

        /// <summary>
        /// Set several times within SetVisibilities. The last write wins: false with a USB shifter,
        /// otherwise Settings.ShowShifter, and false again when no wheel base object exists.
        /// </summary>
        public bool WbShifterVisibility
        {
            get { return m_WbShifterVisibility; }
            set { m_WbShifterVisibility = value; NotifyPropertyChanged("WbShifterVisibility"); }
        }

        /// <summary>
        /// False when no USB pedals object exists, otherwise the pedals SDK's own connected-via-USB
        /// flag.
        /// </summary>
        public bool UsbPedalsVisibility
        {
            get { return m_UsbPedalsVisibility; }
            set { m_UsbPedalsVisibility = value; NotifyPropertyChanged("UsbPedalsVisibility"); }
        }

        public bool UsbShifterVisibility
        {
            get { return m_UsbShifterVisibility; }
            set { m_UsbShifterVisibility = value; NotifyPropertyChanged("UsbShifterVisibility"); }
        }

        /// <summary>
        /// False when no USB handbrake object exists, otherwise the handbrake SDK's
        /// connected-via-USB flag.
        /// </summary>
        public bool UsbHandbrakeVisibility
        {
            get { return m_UsbHandbrakeVisibility; }
            set { m_UsbHandbrakeVisibility = value; NotifyPropertyChanged("UsbHandbrakeVisibility"); }
        }

        /*  check Steering Wheel visibility for appropriate Force Feedback Testcase
            a) USB streeing wheels
             - simple test, make set/rotate operation without erro (-1)
           b) QR1, QR2 DD wheel bases and CSL/CSW
             - simple test, make set/rotate operation without erro (-1)
           c) DD1, psDirect, E-Sport
             - uses full force stream interface
             - check if interface is initiallised (pInterfaceCmdWheelFullForce != 0)
         */
        public bool ForceFeedbackTestVisibility
        {
            // True only when a wheel base object reports connected and its full-force interface
            // pointer is IntPtr.Zero. It is forced false again when no wheel base object exists.
            get { return m_ForceFeedbackTestVisibility; }
            set { m_ForceFeedbackTestVisibility = value; NotifyPropertyChanged("ForceFeedbackTestVisibility"); }
        }
        /// <summary>
        /// Inside the wheel base branch, this flag is the complement of
        /// ForceFeedbackTestVisibility. It starts false on every SetVisibilities call, so it stays
        /// false when no wheel base object exists.
        /// </summary>
        public bool FullForceTestVisibility
        {
            get { return m_FullForceTestVisibility; }
            set { m_FullForceTestVisibility = value; NotifyPropertyChanged("FullForceTestVisibility"); }
        }


        /// <summary>
        /// Taken from the wheel base SDK's HasWheelBaseTuningMenu, and false when the wheel base
        /// slot is null.
        /// </summary>
        public bool TuningMenuVisibility
        {
            get { return m_TuningMenuVisibility; }
            set { m_TuningMenuVisibility = value; NotifyPropertyChanged("TuningMenuVisibility"); }
        }

        /// <summary>
        /// SetVisibilities computes this as: wheel base present and no USB shifter, or wheel base
        /// present with no USB pedals and the pedals toggle on. Example: wheel base plus USB
        /// shifter, no USB pedals, toggle on gives false || true = true. Without a wheel base it is
        /// always false.
        /// </summary>
        public bool IsShownTabsVisible
        {
            get { return m_IsShownTabsVisible; }
            set { m_IsShownTabsVisible = value; NotifyPropertyChanged("IsShownTabsVisible"); }
        }

        /// <summary>
        /// Driven by EnableControls and DisableControls. Both leave the value untouched when every
        /// device slot is null.
        /// </summary>
        public bool IsControlsEnabled
        {
            get { return m_IsControlsEnabled; }
            set { m_IsControlsEnabled = value; NotifyPropertyChanged("IsControlsEnabled"); }
        }
        /// <summary>
        /// Starts true. EnableControlsNoDevice and DisableControlsNoDevice set it unconditionally,
        /// independent of which devices exist.
        /// </summary>
        private bool m_IsControlsNoDeviceEnabled = true;
        public bool IsControlsNoDeviceEnabled
        {
            get { return m_IsControlsNoDeviceEnabled; }
            set { m_IsControlsNoDeviceEnabled = value; NotifyPropertyChanged("IsControlsNoDeviceEnabled"); }
        }
        /// <summary>
        /// No method here writes the highlight properties. They only reflect what outside code
        /// assigns.
        /// </summary>
        public bool IsWheelBaseHighlight
        {
            get { return m_IsWheelBaseHighlight; }
            set { m_IsWheelBaseHighlight = value; NotifyPropertyChanged("IsWheelBaseHighlight"); }
        }
        public bool IsSteeringWheelHighlight
        {
            get { return m_IsSteeringWheelHighlight; }
            set { m_IsSteeringWheelHighlight = value; NotifyPropertyChanged("IsSteeringWheelHighlight"); }
        }
        public bool IsPedalsHighlight
        {
            get { return m_IsPedalsHighlight; }
            set { m_IsPedalsHighlight = value; NotifyPropertyChanged("IsPedalsHighlight"); }
        }
        public bool IsUsbPedalsHighlight
        {
            get { return m_IsUsbPedalsHighlight; }
            set { m_IsUsbPedalsHighlight = value; NotifyPropertyChanged("IsUsbPedalsHighlight"); }
        }
        public bool IsShifterHighlight
        {
            get { return m_IsShifterHighlight; }
            set { m_IsShifterHighlight = value; NotifyPropertyChanged("IsShifterHighlight"); }
        }
        public bool IsUsbShifterHighlight
        {
            get { return m_IsUsbShifterHighlight; }
            set { m_IsUsbShifterHighlight = value; NotifyPropertyChanged("IsUsbShifterHighlight"); }
        }
        public bool IsUsbHandbrakeHighlight
        {
            get { return m_IsUsbHandbrakeHighlight; }
            set { m_IsUsbHandbrakeHighlight = value; NotifyPropertyChanged("IsUsbHandbrakeHighlight"); }
        }
        public bool IsForceFeedbackTestHighlight
        {
            get { return m_IsForceFeedbackTestHighlight; }
            set { m_IsForceFeedbackTestHighlight = value; NotifyPropertyChanged("IsForceFeedbackTestHighlight"); }
        }
        public bool IsTuningMenuHighlight
        {
            get { return m_IsTuningMenuHighlight; }
            set { m_IsTuningMenuHighlight = value; NotifyPropertyChanged("IsTuningMenuHighlight"); }
        }
        public bool IsFirmwareUpdatHighlight
        {
            get { return m_IsFirmwareUpdatHighlight; }
            set { m_IsFirmwareUpdatHighlight = value; NotifyPropertyChanged("IsFirmwareUpdatHighlight"); }
        }
        public bool IsLinksHighlight
        {
            get { return m_IsLinksHighlight; }
            set { m_IsLinksHighlight = value; NotifyPropertyChanged("IsLinksHighlight"); }
        }
        public bool IsSettingsHighlight
        {
            get { return m_IsSettingsHighlight; }
            set { m_IsSettingsHighlight = value; NotifyPropertyChanged("IsSettingsHighlight"); }
        }
        public bool IsHelpHighlight
        {
            get { return m_IsHelpHighlight; }
            set { m_IsHelpHighlight = value; NotifyPropertyChanged("IsHelpHighlight"); }
        }

        /// <summary>
        /// Wheel base pictures are refreshed only when a wheel base object exists. Otherwise they
        /// keep their last value.
        /// </summary>
        public string PicWheelBase
        {
            get { return m_PicWheelBase; }
            set { m_PicWheelBase = value; NotifyPropertyChanged("PicWheelBase"); }
        }
        public string PicWheelRim
        {
            get { return m_PicWheelRim; }
            set { m_PicWheelRim = value; NotifyPropertyChanged("PicWheelRim"); }
        }
        public string PicPedals
        {
            get { return m_PicPedals; }
            set { m_PicPedals = value; NotifyPropertyChanged("PicPedals"); }
        }
        /// <summary>
        /// CopyProductPictures writes this from the wheel base first and then from the USB shifter.
        /// When both exist, the USB shifter picture is the one left.
        /// </summary>
        public string PicShifter
        { 
            get { return m_PicShifter; }
            set { m_PicShifter = value; NotifyPropertyChanged("PicShifter"); }
        }
        public string PicHandbrake
        {
            get { return m_PicHandbrake; }
            set { m_PicHandbrake = value; NotifyPropertyChanged("PicHandbrake"); }
        }
        /// <summary>
        /// Refreshed only while a USB pedals object exists. No method here clears it.
        /// </summary>
        public string PicPedalsUsb
        {
            get { return m_PicPedalsUsb; }
            set { m_PicPedalsUsb = value; NotifyPropertyChanged("PicPedalsUsb"); }
        }
        public string PicShifterUsb
        {
            get { return m_PicShifterUsb; }
            set { m_PicShifterUsb = value; NotifyPropertyChanged("PicShifterUsb"); }
        }

        /// <summary>
        /// Filled only through WheelBaseModeStringSet, which passes the string through unchanged.
        /// </summary>
        public string WheelBaseMode
        {
            get { return m_WheelBaseMode; }
            set { m_WheelBaseMode = value; NotifyPropertyChanged("WheelBaseMode"); }
        }
        public bool WheelBaseModeVisible
        {
            get { return m_WheelBaseModeVisible; }
            set { m_WheelBaseModeVisible = value; NotifyPropertyChanged("WheelBaseModeVisible"); }
        }

        /// <summary>
        /// Read by ShowFWUpdateHintCheck to suppress the wheel-base firmware hint. No method in
        /// this class sets it.
        /// </summary>
        public bool ShowDriverUpdateHint
        {
            get { return m_ShowDriverUpdateHint; }
            set { m_ShowDriverUpdateHint = value; NotifyPropertyChanged("ShowDriverUpdateHint"); }
        }
        /// <summary>
        /// Recomputed by ShowFWUpdateHintCheck, which starts from false on each call and lets each
        /// present device raise it.
        /// </summary>
        public bool ShowFWUpdateHint
        {
            get { return m_ShowFWUpdateHint; }
            set { m_ShowFWUpdateHint = value; NotifyPropertyChanged("ShowFWUpdateHint"); }
        }
        /// <summary>
        /// Compared before and after each refresh in CopyWheelBaseFirmwareInformation, together
        /// with the motor, rim, button module and WQR versions.
        /// </summary>
        public string FirmwareVersionWheelBase
        {
            get { return m_FirmwareVersionWheelBase; }
            set { m_FirmwareVersionWheelBase = value; NotifyPropertyChanged("FirmwareVersionWheelBase"); }
        }
        public string FirmwareVersionWheelBaseMotor
        {
            get { return m_FirmwareVersionWheelBaseMotor; }
            set { m_FirmwareVersionWheelBaseMotor = value; NotifyPropertyChanged("FirmwareVersionWheelBaseMotor"); }
        }
        public string FirmwareVersionWheelBaseWQR
        {
            get { return m_FirmwareVersionWheelBaseWQR; }
            set { m_FirmwareVersionWheelBaseWQR = value; NotifyPropertyChanged("FirmwareVersionWheelBaseWQR"); }
        }
        public string FirmwareVersionWheelRim
        {
            get { return m_FirmwareVersionWheelRim; }
            set { m_FirmwareVersionWheelRim = value; NotifyPropertyChanged("FirmwareVersionWheelRim"); }
        }
        public string FirmwareVersionWheelRimButtonModule
        {
            get { return m_FirmwareVersionWheelRimButtonModule; }
            set { m_FirmwareVersionWheelRimButtonModule = value; NotifyPropertyChanged("FirmwareVersionWheelRimButtonModule"); }
        }
        public string FirmwareVersionPedals
        {
            get { return m_FirmwareVersionPedals; }
            set { m_FirmwareVersionPedals = value; NotifyPropertyChanged("FirmwareVersionPedals"); }
        }
        /// <summary>
        /// Cleared to "" at the start of every CopyUsbPedalsFirmwareInformation call and stays ""
        /// when no USB pedals object exists.
        /// </summary>
        public string FirmwareVersionUsbPedals
        {
            get { return m_FirmwareVersionUsbPedals; }
            set { m_FirmwareVersionUsbPedals = value; NotifyPropertyChanged("FirmwareVersionUsbPedals"); }
        }
        public string FirmwareVersionUsbShifter
        {
            get { return m_FirmwareVersionUsbShifter; }
            set { m_FirmwareVersionUsbShifter = value; NotifyPropertyChanged("FirmwareVersionUsbShifter"); }
        }
        public string FirmwareVersionUsbHandbrake
        {
            get { return m_FirmwareVersionUsbHandbrake; }
            set { m_FirmwareVersionUsbHandbrake = value; NotifyPropertyChanged("FirmwareVersionUsbHandbrake"); }
        }

        /// <summary>
        /// Copied from the wheel base SDK by PrivateCopyWheelBaseFirmwareInformation and cleared by
        /// WheelFirmwareUpdateCapabilitiesSetOff.
        /// </summary>
        public bool IsWheelBaseMotorFirmwareUpdateCapable
        {
            get { return m_IsWheelBaseMotorFirmwareUpdateCapable; }
            set { m_IsWheelBaseMotorFirmwareUpdateCapable = value; NotifyPropertyChanged("IsWheelBaseMotorFirmwareUpdateCapable"); }
        }

        public bool IsWheelRimFirmwareUpdateCapable
        {
            get { return m_IsWheelRimFirmwareUpdateCapable; }
            set { m_IsWheelRimFirmwareUpdateCapable = value; NotifyPropertyChanged("IsWheelRimFirmwareUpdateCapable"); }
        }
        public bool IsWheelRimButtonModuleConnected
        {
            get { return m_IsWheelRimButtonModuleConnected; }
            set { m_IsWheelRimButtonModuleConnected = value; NotifyPropertyChanged("IsWheelRimButtonModuleConnected"); }
        }
        public bool IsWheelBaseWQRFirmwareUpdateCapable
        {
            get { return m_IsWheelBaseWQRFirmwareUpdateCapable; }
            set { m_IsWheelBaseWQRFirmwareUpdateCapable = value; NotifyPropertyChanged("IsWheelBaseWQRFirmwareUpdateCapable"); }
        }
        /// <summary>
        /// Holds whichever value was copied last: from the USB pedals SDK, or from the wheel base
        /// SDK when the USB pedals slot is null.
        /// </summary>
        public bool IsPedalsConnectedViaUsb
        {
            get { return m_IsPedalsConnectedViaUsb; }
            set { m_IsPedalsConnectedViaUsb = value; NotifyPropertyChanged("IsPedalsConnectedViaUsb"); }
        }

        /// <summary>
        /// Refreshed by SetVisibilities from GetTrayAppInstalled. It also gates
        /// StartTrayAppEnabled.
        /// </summary>
        public bool IsTrayAppInstalled
        {
            get { return m_IsTrayAppInstalled; }
            set { m_IsTrayAppInstalled = value; NotifyPropertyChanged("IsTrayAppInstalled"); }
        }
        public bool StartTrayAppEnabled
        {
            get { return m_StartTrayAppEnabled; }
            set { m_StartTrayAppEnabled = value; NotifyPropertyChanged("StartTrayAppEnabled"); }
        }
        /// <summary>
        /// Copied from the wheel base SDK in SetVisibilities and forced false there when a USB
        /// pedals object exists. Without a wheel base object it keeps its previous value.
        /// </summary>
        public bool IsPedalsToggleEnabled
        {
            get { return m_IsPedalsToggleEnabled; }
            set { m_IsPedalsToggleEnabled = value; NotifyPropertyChanged("IsPedalsToggleEnabled"); }
        }
        public bool IsShifterToggleEnabled
        {
            get { return m_IsShifterToggleEnabled; }
            set { m_IsShifterToggleEnabled = value; NotifyPropertyChanged("IsShifterToggleEnabled"); }
        }

        // logfile collection functionality control
        private bool m_CollectLogsEnabled = true;
        /// <summary>
        /// Starts true. No method in this class changes it, so only outside code can turn log
        /// collection off.
        /// </summary>
        public bool CollectLogsEnabled
        {
            get { return m_CollectLogsEnabled; }
            set { m_CollectLogsEnabled = value; NotifyPropertyChanged("CollectLogsEnabled"); }
        }

        // trayapp installation directory
        private string PrivateGetTrayAppDirectory()
        {
            // The directory is derived from the process working directory, not from the executable
            // location. It cuts the path at the last backslash and appends "\app\". Example:
            // "C:\Tools\Panel\bin" gives pos 14 and "C:\Tools\Panel\app\". "C:\" gives "C:\app\".
            string curr = Directory.GetCurrentDirectory();
            int pos = curr.LastIndexOf('\\');
            if ((pos > 0) && (pos < curr.Length))
            {
                return curr.Substring(0, pos) + "\\app\\";
            }

            // Reached when the path has no backslash or only one at index 0. GetTrayAppInstalled
            // then checks the bare file name, which File.Exists resolves against the current
            // directory.
            return "";
        }

        // check installation of TrayApp
        public bool GetTrayAppInstalled()
        {
            // File.Exists returns false instead of throwing for missing, malformed or inaccessible
            // paths, so this check never raises an exception.
            String path = PrivateGetTrayAppDirectory() + "JalnerioApp.exe";
            return File.Exists(path);
        }

        // check running status of TrayApp
        public bool GetTrayAppRunning()
        {
            // GetProcessesByName matches the process name without the ".exe" extension. Any
            // running instance on the local machine counts as running.
            Process[] pname = Process.GetProcessesByName("JalnerioApp");
            return pname.Length != 0;
        }

        // Shifter visibility for QR2 base/hub
        public void SaveShifterVisibilityDefault(bool Value)
        {
            // set local variable
            WbShifterVisibility = Value;
            // set persistent storage of setting
            Settings.ShowShifter = WbShifterVisibility;
        }

        // Pedals visibility for QR2 base/hub
        public void SavePedalsVisibilityDefault(bool Value)
        {
            // set local variable
            WbPedalsVisibility = Value;
            // set persistent storage of setting
            Settings.ShowPedals = WbPedalsVisibility;
        }

        // visibility control of UI tabs depending on connected or disconnected wheel base
        public void SetVisibilities()
        {
            // evaluate Wheel Base (DD, CSL, CSW, etc.), in default mode configuration
            WheelBaseVisibility = false;
            // Every tab flag is first reset to a baseline, so no value from an earlier device set
            // survives a disconnect. The later sections then override this baseline in order.
            SteeringWheelVisibility = false;
            WbShifterVisibility = false;
            WbPedalsVisibility = Settings.ShowPedals;
            // Without a USB pedals object this is false. Otherwise the pedals SDK reports whether
            // they are connected via USB.
            UsbPedalsVisibility = JalnerioMain.m_deviceUsbPedals != null ? JalnerioMain.m_deviceUsbPedals.Sdk.IsPedalsConnectedViaUsb : false;
            ForceFeedbackTestVisibility = false;
            FullForceTestVisibility = false;
            // go on with evaluating wheel base details
            if (JalnerioMain.m_deviceWheelBase != null)
            {
                // disable Wheel Base Tab if no Wheel Base connected
                WheelBaseVisibility = JalnerioMain.m_deviceWheelBase.Sdk.IsWheelBaseConnected;
                // disable Steering Wheel Control Tab depending on wheel base capabilities
                SteeringWheelVisibility = JalnerioMain.m_deviceWheelBase.Sdk.IsWheelBaseConnected;
                // disable Shifter Control Configuration
                WbShifterVisibility = !JalnerioMain.m_deviceWheelBase.Sdk.IsShifterConnectedViaUsb;
                // disable/enable Force Feedback Test depending on interface initialisation
                // Check Steering Wheel visibility for appropriate Force Feedback Testcase
                /*  a) USB streeing wheels
                     - simple test, make set/rotate operation without erro (-1)
                   b) QR1, QR2 DD wheel bases and CSL/CSW
                     - simple test, make set/rotate operation without erro (-1)
                   c) DD1, psDirect, E-Sport
                     - uses full force stream interface
                     - check if interface is initiallised (pInterfaceCmdWheelFullForce != 0)
                 */
                // disable Tuning Menu Control Configuration
                TuningMenuVisibility = JalnerioMain.m_deviceWheelBase.Sdk.HasWheelBaseTuningMenu;
                // enable WheelBaseMode indication in ControlInfo
                WheelBaseModeVisible = true;

                // Two cases: a connected base whose full-force pointer is IntPtr.Zero gets the
                // simple set-force test. Every other state takes the else branch, including a base
                // object reporting not connected, and shows the full-force test.
                if ((JalnerioMain.m_deviceWheelBase.Sdk.IsWheelBaseConnected) && (JalnerioMain.m_deviceWheelBase.Sdk.InterfaceCmdWheelFullForce == IntPtr.Zero))
                {
                    // for all older wheel bases test FFB SetForce capability
                    ForceFeedbackTestVisibility = true;
                    FullForceTestVisibility = false;
                }
                else
                {
                    ForceFeedbackTestVisibility = false;
                    FullForceTestVisibility = true;
                }

                // disable Pedal Control Configuration
                IsPedalsToggleEnabled = JalnerioMain.m_deviceWheelBase.Sdk.IsPedalsToggleEnabled;
                // When the base disables the pedals toggle, Settings.ShowPedals is rewritten from
                // the base's USB-pedals flag. WbPedalsVisibility was already read from the setting
                // above, so the new value only shows on the next SetVisibilities call.
                if (!IsPedalsToggleEnabled)
                {
                    Settings.ShowPedals = !JalnerioMain.m_deviceWheelBase.Sdk.IsPedalsConnectedViaUsb;
                }
            }
            // USB pedals exist and would be utilised
            if ((JalnerioMain.m_deviceUsbPedals != null) && (IsPedalsToggleEnabled == true))
            {
                // A USB pedals object replaces the wheel-base pedals tab and locks the toggle off.
                // This also feeds the IsShownTabsVisible formula below through
                // IsPedalsToggleEnabled.
                WbPedalsVisibility = false;
                IsPedalsToggleEnabled = false;
            }

            // Evaluate USB shifter control
            if (JalnerioMain.m_deviceUsbShifter != null)
            {
                // USB shifter found
                UsbShifterVisibility = JalnerioMain.m_deviceUsbShifter.Sdk.IsShifterConnectedViaUsb;
                // A USB shifter object replaces the wheel-base shifter entry. The value set from
                // the wheel base SDK earlier is overwritten here.
                WbShifterVisibility = false;
                IsShifterToggleEnabled = false;
            }
            else
            {
                // assume WbShifter only
                UsbShifterVisibility = false;
                // Without a USB shifter, the stored Settings.ShowShifter choice decides
                // visibility, replacing the value taken from the wheel base SDK earlier.
                WbShifterVisibility = Settings.ShowShifter;
                IsShifterToggleEnabled = true;
            }

            // Evaluate USB handbrake control
            if (JalnerioMain.m_deviceUsbHandbrake != null)
            {
                // USB handbrake found
                UsbHandbrakeVisibility = JalnerioMain.m_deviceUsbHandbrake.Sdk.IsHandbrakeConnectedViaUsb;
            }
            else
            {
                // Without a USB handbrake object, the handbrake tab is always hidden.
                UsbHandbrakeVisibility = false;
            }

            // Not connected wheel base - setup default and clear version information fields
            if (JalnerioMain.m_deviceWheelBase == null)
            {
                // Runs after the USB sections, so without a wheel base object it also overrides
                // the shifter visibility taken from Settings just above.
                WbPedalsVisibility = false;
                WbShifterVisibility = false;
                ForceFeedbackTestVisibility = false;
                TuningMenuVisibility = false;
                WheelBaseModeVisible = false;
                // Clearing the capability flags here keeps firmware update options off while no
                // wheel base object exists.
                WheelFirmwareUpdateCapabilitiesSetOff();
            }
            else
            {
                // Gives the same value the wheel base branch above already set, taken again from
                // HasWheelBaseTuningMenu.
                TuningMenuVisibility = JalnerioMain.m_deviceWheelBase.Sdk.HasWheelBaseTuningMenu;
            }

            // make core tabs hh, calibration and control configuration disabled when none of the SRP or HUB is connected
            // to prevent running of commands to non-existent SRP
            IsShownTabsVisible = ((JalnerioMain.m_deviceWheelBase != null) && (JalnerioMain.m_deviceUsbShifter == null)) ||
                        ((JalnerioMain.m_deviceUsbPedals == null) && (IsPedalsToggleEnabled) && (JalnerioMain.m_deviceWheelBase != null));

            // The install check and the process check run on every SetVisibilities call, so the
            // start button follows the tray app's current state.
            IsTrayAppInstalled = GetTrayAppInstalled();
            StartTrayAppEnabled = IsTrayAppInstalled && !GetTrayAppRunning();

            // Called last, after every visibility flag is final, so the window sees one consistent
            // set of values.
            m_MainWindow.UIDeviceData();
        }

        // custom control enablign/disabling functions
        public void EnableControls()
        {
            // When every device slot is null, this call leaves IsControlsEnabled at its current
            // value instead of enabling it.
            if ((JalnerioMain.m_deviceWheelBase != null) ||
                (JalnerioMain.m_deviceUsbPedals != null) ||
                (JalnerioMain.m_deviceUsbShifter != null) ||
                (JalnerioMain.m_deviceUsbHandbrake != null))
            {
                IsControlsEnabled = true;
            }
        }

        public void DisableControls()
        {
            // Same guard as EnableControls. With no device objects, IsControlsEnabled keeps its
            // previous value.
            if ((JalnerioMain.m_deviceWheelBase != null) ||
                (JalnerioMain.m_deviceUsbPedals != null) ||
                (JalnerioMain.m_deviceUsbShifter != null) ||
                (JalnerioMain.m_deviceUsbHandbrake != null))
            {
                IsControlsEnabled = false;
            }
        }

        public void EnableControlsNoDevice()
        {
            // Unlike EnableControls, this needs no device object.
            IsControlsNoDeviceEnabled = true;
        }

        public void DisableControlsNoDevice()
        {
            IsControlsNoDeviceEnabled = false;
        }

        /// <summary>
        /// copy product pictures from device dependent classes to UI related property variables
        /// </summary>
        public void CopyProductPictures()
        {
            
            // wheel base product items
            if (JalnerioMain.m_deviceWheelBase != null)
            {
                // Fields are refreshed only for devices that exist, and nothing is cleared for
                // absent ones, so pictures from an earlier device stay in place.
                PicWheelBase = JalnerioMain.m_deviceWheelBase.PicWheelBase;
                PicWheelRim = JalnerioMain.m_deviceWheelBase.PicWheelRim;
                PicPedals = JalnerioMain.m_deviceWheelBase.PicPedals;
                PicShifter = JalnerioMain.m_deviceWheelBase.PicShifter;
            }
            if (JalnerioMain.m_deviceUsbPedals != null)
            {
                PicPedalsUsb = JalnerioMain.m_deviceUsbPedals.PicPedalsUsb;
            }
            if (JalnerioMain.m_deviceUsbShifter != null)
            {
                // Runs after the wheel base copy, so a USB shifter picture replaces the wheel base
                // shifter picture.
                PicShifter = JalnerioMain.m_deviceUsbShifter.PicShifter;
            }
            if (JalnerioMain.m_deviceUsbHandbrake != null)
            {
                PicHandbrake = JalnerioMain.m_deviceUsbHandbrake.PicHandbrake;
            }
        }

        public void WheelBaseModeStringSet(string wheelbasemode)
        {
            // Each call raises PropertyChanged for WheelBaseMode, even for a repeated string.
            WheelBaseMode = wheelbasemode;
        }

        private void WheelFirmwareUpdateCapabilitiesSetOff()
        {
            // Only the four wheel firmware capability flags are reset. IsPedalsConnectedViaUsb and
            // the version strings are left as they are.
            IsWheelBaseMotorFirmwareUpdateCapable = false;
            IsWheelRimFirmwareUpdateCapable = false;
            IsWheelRimButtonModuleConnected = false;
            IsWheelBaseWQRFirmwareUpdateCapable = false;
        }

        /// <summary>
        /// Copy firmware information from device dependent classes to UI related property variables
        /// update drive version after firmware update in case of updates for motor or rim within 1 wheelbase connection cycle
        /// </summary>
        public void CopyWheelBaseFirmwareInformation()
        {
            // remember current preupdate firmware version setting for comparison
            string prevFirmwareVersionWheelBase = FirmwareVersionWheelBase;
            // Snapshots are taken before the private copy resets the fields to "". Backing fields
            // start as null, so the very first call always sees a change (null differs from "").
            // Example: a motor version going from "1.2" to "1.3" also counts as a change and
            // triggers PublishFirmwareVersionInfo.
            string prevFirmwareVersionWheelBaseMotor = FirmwareVersionWheelBaseMotor;
            string prevFirmwareVersionWheelRim = FirmwareVersionWheelRim;
            string prevFirmwareVersionWheelRimButtonModule = FirmwareVersionWheelRimButtonModule;
            string prevFirmwareVersionWheelBaseWQR = FirmwareVersionWheelBaseWQR;

            // Refreshes all five version strings and the capability flags. The comparison below
            // only makes sense after this call.
            PrivateCopyWheelBaseFirmwareInformation();

            // changes from factory information shown
            if ((prevFirmwareVersionWheelBase != FirmwareVersionWheelBase) ||
                (prevFirmwareVersionWheelBaseMotor != FirmwareVersionWheelBaseMotor) ||
                (prevFirmwareVersionWheelRim != FirmwareVersionWheelRim) ||
                (prevFirmwareVersionWheelRimButtonModule != FirmwareVersionWheelRimButtonModule) ||
                (prevFirmwareVersionWheelBaseWQR != FirmwareVersionWheelBaseWQR))
            {
                // Publish driver version to clear FW_hint when updating from factory default settings
                // - Drivers are only install ones
                // - Clearing FW_hint is important to suppress them after driver installation during 1st time FW update
                // - Any following FW update will see FW_hint being shown properly
                PublishFirmwareVersionInfo();
            }
        }
        // Private function ust replace CopyWheelBaseFirmwareInformation
        private void PrivateCopyWheelBaseFirmwareInformation()
        {
                // always clear information text field variables
                FirmwareVersionWheelBase = "";
                // Each assignment raises its own PropertyChanged, so a refresh briefly shows empty
                // versions before the SDK values arrive.
                FirmwareVersionWheelBaseMotor = "";
                FirmwareVersionWheelRim = "";
                FirmwareVersionWheelRimButtonModule = "";
                FirmwareVersionWheelBaseWQR = "";

                // With no wheel base object the method stops here. The versions stay "",
                // capability flags go off, and neither UIDeviceData nor the broadcast event is
                // raised.
                if (JalnerioMain.m_deviceWheelBase == null)
            {
                WheelFirmwareUpdateCapabilitiesSetOff();
                return;
            }
            // Capability flags are copied fresh from the wheel base SDK on every refresh.
            IsWheelBaseMotorFirmwareUpdateCapable = JalnerioMain.m_deviceWheelBase.Sdk.IsWheelBaseMotorFirmwareUpdateCapable;
            IsWheelRimFirmwareUpdateCapable = JalnerioMain.m_deviceWheelBase.Sdk.IsWheelRimFirmwareUpdateCapable;
            IsWheelRimButtonModuleConnected = JalnerioMain.m_deviceWheelBase.Sdk.IsWheelRimButtonModuleConnected;
            IsWheelBaseWQRFirmwareUpdateCapable = JalnerioMain.m_deviceWheelBase.Sdk.IsWheelBaseWQRFirmwareUpdateCapable;
            // The wheel base value is used only when no USB pedals object exists, so it cannot
            // overwrite the flag copied from the USB pedals SDK.
            if (JalnerioMain.m_deviceUsbPedals == null)
            {
                IsPedalsConnectedViaUsb = JalnerioMain.m_deviceWheelBase.Sdk.IsPedalsConnectedViaUsb;
            }

            // The version strings come straight from the wheel base SDK, and
            // CopyWheelBaseFirmwareInformation compares them with the snapshots afterwards.
            FirmwareVersionWheelBase = JalnerioMain.m_deviceWheelBase.Sdk.FirmwareVersionWheelBase;
            FirmwareVersionWheelBaseMotor = JalnerioMain.m_deviceWheelBase.Sdk.FirmwareVersionWheelBaseMotor;
            FirmwareVersionWheelRim = JalnerioMain.m_deviceWheelBase.Sdk.FirmwareVersionWheelRim;
            FirmwareVersionWheelRimButtonModule = JalnerioMain.m_deviceWheelBase.Sdk.FirmwareVersionWheelRimButtonModule;
            FirmwareVersionWheelBaseWQR = JalnerioMain.m_deviceWheelBase.Sdk.FirmwareVersionWheelBaseWQR;

            // An empty property name tells INotifyPropertyChanged listeners that all properties
            // may have changed, so bindings refresh every value at once.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
            // The window is notified only when a wheel base object existed and its data was
            // copied.
            m_MainWindow.UIDeviceData();
        }

        /// <summary>
        /// Copy USB pedals firmware information from device dependent classes to UI related property variables
        /// </summary>
        public void CopyUsbPedalsFirmwareInformation()
        {
            // always clear information text field variables
            FirmwareVersionUsbPedals = "";

            // With no USB pedals object, FirmwareVersionUsbPedals stays "". FirmwareVersionPedals
            // and IsPedalsConnectedViaUsb keep their previous values.
            if (JalnerioMain.m_deviceUsbPedals == null)
            {
                return;
            }
            // Overwrites the flag that the wheel base copy may have set, and fills
            // FirmwareVersionPedals from the USB pedals SDK.
            IsPedalsConnectedViaUsb = JalnerioMain.m_deviceUsbPedals.Sdk.IsPedalsConnectedViaUsb;
            FirmwareVersionPedals = JalnerioMain.m_deviceUsbPedals.Sdk.FirmwareVersionPedals;
            FirmwareVersionUsbPedals = JalnerioMain.m_deviceUsbPedals.Sdk.FirmwareVersionUsbPedals;
            // disable wheelbase firmware update capabilities if no wheelbase present
            if (JalnerioMain.m_deviceWheelBase == null) {
                // Keeps wheel firmware update options off when pedals are present but no wheel
                // base object exists.
                WheelFirmwareUpdateCapabilitiesSetOff();
            }

            // UIDeviceData runs only on the path where USB pedals data was copied.
            m_MainWindow.UIDeviceData();
        }

        /// <summary>
        /// Copy USB shifter firmware information from device dependent classes to UI related property variables
        /// </summary>
        public void CopyUsbShifterFirmwareInformation()
        {
            // always clear information text field variables
            FirmwareVersionUsbShifter = "";

            // With no USB shifter object the version stays "" and the window is not notified.
            if (JalnerioMain.m_deviceUsbShifter == null)
            {
                return;
            }
            FirmwareVersionUsbShifter = JalnerioMain.m_deviceUsbShifter.Sdk.FirmwareVersionUsbShifter;

            // Called only after the shifter version has been filled in.
            m_MainWindow.UIDeviceData();
        }

        /// <summary>
        /// Copy USB handbrake firmware information from device dependent classes to UI related property variables
        /// </summary>
        public void CopyUsbHandbrakeFirmwareInformation()
        {
            // always clear information text field variables
            FirmwareVersionUsbHandbrake = "";

            // With no USB handbrake object the version stays "" and UIDeviceData is skipped.
            if (JalnerioMain.m_deviceUsbHandbrake == null)
            {
                return;
            }
            FirmwareVersionUsbHandbrake = JalnerioMain.m_deviceUsbHandbrake.Sdk.FirmwareVersionUsbHandbrake;

            // Called only after the handbrake version has been filled in.
            m_MainWindow.UIDeviceData();
        }

        /// <summary>
        /// In addition to driver update hints a common hint needs to be executed reminding the user to check and update 
        /// driver update status.
        /// </summary>
        public void ShowFWUpdateHintCheck()
        {
            // firmware updates will only
            ShowFWUpdateHint = false;
            // hidden when driver update hint is shown
            // wheel bases
            if (JalnerioMain.m_deviceWheelBase != null)
            {
                // The wheel base raises the hint when IsAnyFirmwareVersionUpdated is true, while
                // the USB checks below raise it when their Updated flag is false.
                if (JalnerioMain.m_deviceWheelBase.Sdk.IsAnyFirmwareVersionUpdated)
                {
                    // not show when driver update hint is active
                    if (!ShowDriverUpdateHint)
                    {
                        // The wheel base hint appears only while no driver update hint is shown.
                        ShowFWUpdateHint = true;
                    }
                    else
                    {
                        // Example: IsAnyFirmwareVersionUpdated true with ShowDriverUpdateHint true
                        // leaves the hint false here. A later USB check can still turn it on.
                        ShowFWUpdateHint = false;
                    }
                }
                // Logs the running result after the wheel base step. Each device section logs the
                // value as it stands at that point.
                LogHelper.LogHelper.Instance.LogAsync($"ShowFWUpdateHintCheck ShowFWUpdateHint: {ShowFWUpdateHint.ToString()}", false);
            }
            // usb pedals
            if (JalnerioMain.m_deviceUsbPedals != null)
            {
                // check for major != 0 as only then device is compatible to firmware update
                if (!JalnerioMain.m_deviceUsbPedals.Sdk.IsFirmwareVersionUsbPedalsUpdated && (JalnerioMain.m_deviceUsbPedals.Sdk.FirmwareVersionUsbPedalsMajor != 0))
                {
                    // Example: pedals not updated and major version 2 raise the hint. A major
                    // version of 0 never raises it. The USB checks only set true and ignore
                    // ShowDriverUpdateHint.
                    ShowFWUpdateHint = true;
                }
                LogHelper.LogHelper.Instance.LogAsync($"ShowFWUpdateHintCheck ShowFWUpdateHint: {ShowFWUpdateHint.ToString()}", false);
            }
            // usb handbrake
            if (JalnerioMain.m_deviceUsbHandbrake != null)
            {
                // A handbrake whose Updated flag is false raises the hint, whatever the earlier
                // steps decided.
                if (!JalnerioMain.m_deviceUsbHandbrake.Sdk.IsFirmwareVersionUsbHandbrakeUpdated)
                {
                    ShowFWUpdateHint = true;
                }
                LogHelper.LogHelper.Instance.LogAsync($"ShowFWUpdateHintCheck ShowFWUpdateHint: {ShowFWUpdateHint.ToString()}", false);
            }
        }
                /// <summary>
                /// Uses a null-conditional call, so it does nothing when m_MainWindow is null.
                /// CopyWheelBaseFirmwareInformation calls it after a version change.
                /// </summary>
                public void PublishFirmwareVersionInfo()
        {
            m_MainWindow?.PublishDriverVersionInfo();
        }
    }
}
