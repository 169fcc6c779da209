/*
 * Holds the user's display and behaviour settings as bindable properties, each backed by a value
 * under the service's Settings key in the current user's registry. The constructor loads every
 * stored value into its backing field once, creating any missing entry, and then brings the
 * Windows Run entry in line with the autostart flag. After that, each setter writes its new value
 * straight back to the registry and raises PropertyChanged, and the four unit setters also raise
 * UnitChanged. One shared instance is built through the static Instance field, so the loading and
 * the Run key sync happen the first time the class is used.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using System.Windows;
using GameControlService;

namespace GameControlService.Features
{
    /// <summary>
    /// Derives from PCUiModelBase, whose OnPropertyChanged every setter calls as its last step,
    /// after the registry write.
    /// </summary>
    public class PCUiUserControlFlyoutSettings : PCUiModelBase
    {
        /// <summary>
        /// Raised by the four unit setters after the backing field changes but before the registry
        /// write, so a handler that reads the properties already sees the new value.
        /// </summary>
        public event DelegateEventUnitChanged UnitChanged;

        /// <summary>
        /// Reads straight into the backing fields instead of going through the setters, so loading
        /// never raises UnitChanged and only writes to the registry when an entry is missing.
        /// </summary>
        public PCUiUserControlFlyoutSettings()
        {
            PrivateRegistryPropertyGet("UnitSpeed", ref m_UnitSpeed);
            PrivateRegistryPropertyGet("UnitUnitTemperature", ref m_UnitTemperature);
            PrivateRegistryPropertyGet("UnitVolume", ref m_UnitVolume);
            PrivateRegistryPropertyGet("UnitRpm", ref m_UnitRpm);

            // The notification, tray and mismatch flags follow the same pattern: a missing entry
            // is created from the value the field holds before the read.
            PrivateRegistryPropertyGet("BalloonMessage", ref m_EnableBalloonMessageIsChecked);
            PrivateRegistryPropertyGet("UpdateMessage", ref m_EnableUpdateMessageIsChecked);
            PrivateRegistryPropertyGet("AudioNotification", ref m_AudioNotificationsIsChecked);
            PrivateRegistryPropertyGet("MinimizeToTray", ref m_MinimizeToTrayIsChecked);
            PrivateRegistryPropertyGet("MinimizeToTrayAtStart", ref m_MinimizeToTrayAtStartIsChecked);
            PrivateRegistryPropertyGet("MinimizeToTrayWhenClosed", ref m_MinimizeToTrayWhenClosedIsChecked);
            PrivateRegistryPropertyGet("DeviceMismatchRememberChoice", ref m_DeviceMismatchWarningIsChecked);
            // Language is only read here; the LangIdx setter never writes it back to the registry.
            PrivateRegistryPropertyGet("Language", ref m_LangIdx);

            // Autostart goes through a local and then the property setter, so the field is set
            // before PrivateLaunchAtWindowsStartUp reads it; the setter also writes the same value
            // back and raises PropertyChanged.
            bool ToggleButtonBool = false;
            PrivateRegistryPropertyGet("AutoLaunchAtWindowsStartUp", ref ToggleButtonBool);
            AutoLaunchAtWindowsStartupIsChecked = ToggleButtonBool;
            // Must run after the flag is loaded. When the flag is checked it adds a Run entry if
            // none exists, and when it is unchecked it deletes the Run entry.
            PrivateLaunchAtWindowsStartUp();

            // Shows the directory the application was loaded from.
            TextBlockFanalabDir = System.AppDomain.CurrentDomain.BaseDirectory;

            m_ButtonShowLiveLog = new PCUiCommandRelay(param => PrivateShowLiveLog());
            m_ButtonLogFileFolderOpen = new PCUiCommandRelay(param => PrivateLogFileFolderOpen());
            m_ToggleButtonLaunchAtWindowsStartUp = new PCUiCommandRelay(param => PrivateLaunchAtWindowsStartUp());
        }

        #region Property_Unit
        // ----------
        public int UnitSpeed
        {
            // Every assignment, even of an unchanged value, raises UnitChanged, rewrites the
            // registry value and raises PropertyChanged; the int is stored with no range check.
            set
            {
                m_UnitSpeed = value;
                UnitChanged?.Invoke();
                PCUtilRegistry.SetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Settings", "UnitSpeed", m_UnitSpeed);
                OnPropertyChanged("UnitSpeed");
            }
            get
            {
                return m_UnitSpeed;
            }
        }
        private int m_UnitSpeed;
        // ----------
        public int UnitTemperature
        {
            set
            {
                m_UnitTemperature = value;
                UnitChanged?.Invoke();
                // The registry name here is UnitUnitTemperature, the same name the constructor
                // reads, so the two must change together.
                PCUtilRegistry.SetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Settings", "UnitUnitTemperature", m_UnitTemperature);

                OnPropertyChanged("UnitTemperature");
            }
            get
            {
                return m_UnitTemperature;
            }
        }
        private int m_UnitTemperature;
        // ----------
        public int UnitVolume
        {
            set
            {
                m_UnitVolume = value;
                UnitChanged?.Invoke();
                PCUtilRegistry.SetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Settings", "UnitVolume", m_UnitVolume);

                OnPropertyChanged("UnitVolume");
            }
            get
            {
                return m_UnitVolume;
            }
        }
        private int m_UnitVolume;
        // ----------
        public int UnitRpm
        {
            set
            {
                m_UnitRpm = value;
                UnitChanged?.Invoke();
                PCUtilRegistry.SetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Settings", "UnitRpm", m_UnitRpm);

                OnPropertyChanged("UnitRpm");
            }
            get
            {
                return m_UnitRpm;
            }
        }
        private int m_UnitRpm;
        // ----------   
        #endregion

        public string TextBlockFanalabDir
        {
            set
            {
                m_TextBlockFanalabDir = value;
                // Display only: this value is never written to the registry.
                OnPropertyChanged("TextBlockFanalabDir");
            }
            get
            {
                return m_TextBlockFanalabDir;
            }
        }

        private string m_TextBlockFanalabDir;

        #region Property_EnableBalloonMessageIsChecked
        // ----------        
        public bool EnableBalloonMessageIsChecked
        {
            set
            {
                m_EnableBalloonMessageIsChecked = value;
                PCUtilRegistry.SetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Settings", "BalloonMessage", m_EnableBalloonMessageIsChecked);
                OnPropertyChanged("EnableBalloonMessageIsChecked");
            }
            get
            {
                return m_EnableBalloonMessageIsChecked;
            }
        }
        private bool m_EnableBalloonMessageIsChecked;

        // ----------        
        public bool EnableUpdateMessageIsChecked
        {
            set
            {
                m_EnableUpdateMessageIsChecked = value;
                PCUtilRegistry.SetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Settings", "UpdateMessage", m_EnableUpdateMessageIsChecked);
                OnPropertyChanged("EnableUpdateMessageIsChecked");
            }
            get
            {
                return m_EnableUpdateMessageIsChecked;
            }
        }
        /// <summary>
        /// The initial true is the value the constructor has for UpdateMessage before its read;
        /// every other flag starts false and every unit starts at 0.
        /// </summary>
        private bool m_EnableUpdateMessageIsChecked = true;
        // ----------
        #endregion

        #region Property_MinimizeToTrayIsChecked
        // ----------
        public bool MinimizeToTrayIsChecked
        {
            set
            {
                m_MinimizeToTrayIsChecked = value;
                PCUtilRegistry.SetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Settings", "MinimizeToTray", m_MinimizeToTrayIsChecked);
                OnPropertyChanged("MinimizeToTrayIsChecked");
            }
            get
            {
                return m_MinimizeToTrayIsChecked;
            }
        }
        private bool m_MinimizeToTrayIsChecked;
        // ----------
        public bool MinimizeToTrayAtStartIsChecked
        {
            set
            {
                m_MinimizeToTrayAtStartIsChecked = value;
                PCUtilRegistry.SetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Settings", "MinimizeToTrayAtStart", m_MinimizeToTrayAtStartIsChecked);
                OnPropertyChanged("MinimizeToTrayAtStartIsChecked");
            }
            get
            {
                return m_MinimizeToTrayAtStartIsChecked;
            }
        }
        private bool m_MinimizeToTrayAtStartIsChecked;
        // ----------
        public bool MinimizeToTrayWhenClosedIsChecked
        {
            // The constructor loads MinimizeToTrayWhenClosed, and setting it writes the registry.
            set
            {
                m_MinimizeToTrayWhenClosedIsChecked = value;
                PCUtilRegistry.SetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Settings", "MinimizeToTrayWhenClosed", m_MinimizeToTrayWhenClosedIsChecked);
                OnPropertyChanged("MinimizeToTrayWhenClosedIsChecked");
            }
            get
            {
                return m_MinimizeToTrayWhenClosedIsChecked;
            }
        }
        private bool m_MinimizeToTrayWhenClosedIsChecked;

        #endregion Property_MinimizeToTrayIsChecked

        // ----------
        public bool AutoLaunchAtWindowsStartupIsChecked
        {
            // Only stores the flag; the Run entry itself changes only through
            // PrivateLaunchAtWindowsStartUp, which the constructor and the toggle command call.
            set
            {
                m_AutoLaunchAtWindowsStartupIsChecked = value;
                PCUtilRegistry.SetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Settings", "AutoLaunchAtWindowsStartUp", m_AutoLaunchAtWindowsStartupIsChecked);
                OnPropertyChanged("AutoLaunchAtWindowsStartupIsChecked");
            }
            get
            {
                return m_AutoLaunchAtWindowsStartupIsChecked;
            }
        }
        private bool m_AutoLaunchAtWindowsStartupIsChecked;
        // ----------

        // ----------
        public bool DeviceMismatchWarningIsChecked
        {
            set
            {
                m_DeviceMismatchWarningIsChecked = value;
                PCUtilRegistry.SetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Settings", "DeviceMismatchRememberChoice", m_DeviceMismatchWarningIsChecked);
                OnPropertyChanged("DeviceMismatchWarningIsChecked");
            }
            get
            {
                return m_DeviceMismatchWarningIsChecked;
            }
        }
        private bool m_DeviceMismatchWarningIsChecked;

        #region About / log page
        public ICommand ButtonShowLiveLog
        {
            get
            {
                return m_ButtonShowLiveLog;
            }
        }
        /// <summary>
        /// Starts TailLog.bat from the log folder through the shell. A start failure is logged at
        /// error level and not rethrown.
        /// </summary>
        private void PrivateShowLiveLog()
        {
            Process pProcess = new System.Diagnostics.Process();
            pProcess.StartInfo.UseShellExecute = true;
            pProcess.StartInfo.FileName = LogHelper.DIR.LOGFOLDER + "\\TailLog.bat";
            try
            {
                pProcess.Start();
            }
            catch (Exception e)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCUiUserControlFlyoutSettings::PrivateShowLiveLog | Log.Start()() Failed! " + e.Message.ToString());
            }
            finally
            {
                pProcess.Dispose();
            }
        }

        private ICommand m_ButtonShowLiveLog;
        #endregion


        /// <summary>
        /// Unlike the other settings, setting this updates only the field and the bindings; the
        /// stored Language value is read once, in the constructor.
        /// </summary>
        public int LangIdx
        {
            set
            {
                m_LangIdx = value;
                OnPropertyChanged("LangIdx");
            }
            get
            {
                return m_LangIdx;
            }
        }
        private int m_LangIdx;

        public ICommand ButtonShowLiveLogSettings
        {
            get
            {
                return m_ButtonShowLiveLogSettings;
            }
        }
        private void PrivateShowLiveLogSettings()
        {
        }
        private ICommand m_ButtonShowLiveLogSettings;

        public ICommand ButtonBackgroundChange
        {
            get
            {
                return m_ButtonBackgroundChange;
            }
        }
        private void PrivateBackgroundChange()
        {
        }
        /// <summary>
        /// Removes the stored Background value from the Settings key.
        /// </summary>
        private void PrivateDefaultBackgroundSet()
        {

            PCUtilRegistry.DeleteRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Settings", "Background");
        }
        private ICommand m_ButtonBackgroundChange;

        #region ToggleButtons
        // ----------
        public bool AudioNotificationsIsChecked
        {
            set
            {
                m_AudioNotificationsIsChecked = value;
                PCUtilRegistry.SetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Settings", "AudioNotification", m_AudioNotificationsIsChecked);
                OnPropertyChanged("AudioNotificationsIsChecked");
            }
            get
            {
                return m_AudioNotificationsIsChecked;
            }
        }
        private bool m_AudioNotificationsIsChecked;
        // ----------
        public ICommand ButtonToggleAudioNotifications
        {
            get
            {
                return m_ButtonToggleAudioNotifications;
            }
        }
        private void PrivateToggleAudioNotifications()
        {
        }
        private ICommand m_ButtonToggleAudioNotifications;
        // ----------
        #endregion

        public ICommand ButtonShowTelemetryFeed
        {
            get
            {
                return m_ButtonShowTelemetryFeed;
            }
        }
        public void PrivateShowTelemetryFeed()
        {
        }
        private ICommand m_ButtonShowTelemetryFeed;

        public ICommand ButtonLogFileFolderOpen
        {
            get
            {
                return m_ButtonLogFileFolderOpen;
            }
        }
        /// <summary>
        /// Opens a logs folder under the directory named by the PUBLIC environment variable in the
        /// shell; with no catch here, a failed start propagates to the caller.
        /// </summary>
        public void PrivateLogFileFolderOpen()
        {
            string logDir = System.Environment.ExpandEnvironmentVariables("%PUBLIC%");
            Process.Start(new ProcessStartInfo(logDir + "\\Fanatec Logs") { UseShellExecute = true });
        }
        private ICommand m_ButtonLogFileFolderOpen;

        public ICommand ButtonLogFileCollect
        {
            get
            {
                return m_ButtonLogFileCollect;
            }
        }
        private ICommand m_ButtonLogFileCollect;

        #region ToggleButton_AutoStart
        public ICommand ToggleButtonLaunchAtWindowsStartUp
        {
            get
            {
                return m_ToggleButtonLaunchAtWindowsStartUp;
            }
        }

        private ICommand m_ToggleButtonLaunchAtWindowsStartUp;

        /// <summary>
        /// Returns true whenever the Run value exists at all, whatever path it holds.
        /// </summary>
        private bool PrivateIsLaunchAtWindowsStartUpSet()
        {
            string FanalabKey = string.Empty;
            if (PCUtilRegistry.GetRegistryValueCurrentUser(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", "OneFanatec", ref FanalabKey))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// When checked, an existing Run value is kept as it is; only a missing one is written.
        /// </summary>
        private void PrivateLaunchAtWindowsStartUp()
        {
            if (m_AutoLaunchAtWindowsStartupIsChecked)
            {
                if (PrivateIsLaunchAtWindowsStartUpSet())
                {
                    return;
                }

                // The path is built from the directory the application was loaded from.
                string path = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "OneFanatec.exe");
                PCUtilRegistry.SetRegistryValueCurrentUser(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", "OneFanatec", path);
            }
            else
            {
                // Clears the Run value whenever the flag is off, whether or not it was there.
                PCUtilRegistry.DeleteRegistryValueCurrentUser(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", "OneFanatec");
            }
        }
        #endregion

        #region SetGlobalSettingToDefault
        public ICommand ButtonGlobalDefaultSet
        {
            get
            {
                return m_ButtonGlobalDefaultSet;
            }
        }
        private ICommand m_ButtonGlobalDefaultSet;

        #endregion

        /// <summary>
        /// Reads a bool setting into Value. When the read reports failure, a new entry is created
        /// from whatever Value holds at that point, which for the constructor's calls starts as the
        /// field's initial value.
        /// </summary>
        private void PrivateRegistryPropertyGet(string Property, ref bool Value)
        {
            if (!PCUtilRegistry.GetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Settings", Property, ref Value))
            {
                PCUtilRegistry.CreateRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Settings", Property, Value);
            }
        }

        /// <summary>
        /// Int counterpart of the overload above, used for the units and the language index.
        /// </summary>
        private void PrivateRegistryPropertyGet(string Property, ref int Value)
        {
            if (!PCUtilRegistry.GetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Settings", Property, ref Value))
            {
                PCUtilRegistry.CreateRegistryValueCurrentUser("SOFTWARE\\Welmenia\\FanatecService\\Settings", Property, Value);
            }
        }

        /// <summary>
        /// The static initializer runs the constructor on first use of the class, so the registry
        /// reads and the Run key sync happen once for this shared instance.
        /// </summary>
        public static PCUiUserControlFlyoutSettings Instance = new PCUiUserControlFlyoutSettings();
    }
}
