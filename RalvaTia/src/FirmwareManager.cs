/*
 * Launches and waits for the external firmware updater and control panel programs, shows the modal
 * prompts around an update, and reads and writes update settings under one registry key. The
 * updater path keeps state: EufeUpdaterStart stores the started process and its start time in
 * fields and suspends version queries in Util. A later call to UpdaterWait("FirmwareUpdaterEufe")
 * then hands over to EufeUpdaterWait, which judges whether the updater really ran and always lifts
 * the suspension. Every dialog helper drops its countdown when the registry flag read by
 * IsMessageBoxDelayDisabled is 1, plays the exclamation sound and blocks until the dialog closes.
 * IsCurrentInstanceRunning uses a machine-wide named mutex to detect a second copy.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Media;
using System.Threading;
using System.Windows;

namespace RalvaTia
{
    public class FirmwareManager
    {
        /// <summary>
        /// Step numbers run from 0 to 16 as START plus an offset, so MAX is 16 while START is 0.
        /// They are static ints rather than constants, so they cannot serve as switch case labels.
        /// </summary>
        public struct FIRMWARE_UPDATE_STEP
        {
            public static int START = 0;
            public static int WHEEL_BASE_MOTOR_UPDATE = 1;
            public static int WHEEL_BASE_UPDATE = START + 2;
            public static int CONSOLE_COMPATIBILITY_CHECK = START + 3;
            public static int WHEEL_BASE_MOTOR_CALIBRATION = START + 4;
            public static int CENTER_CALIBRATION = START + 5;
            public static int TUNING_MENU_RELOAD = START + 6;
            public static int SHIFTER_CALIBRATION = START + 7;
            public static int WHEEL_BASE_WQR = START + 8;
            public static int WHEEL_RIM_UPDATE = START + 9;
            public static int WHEEL_RIM_MODULE_UPDATE = START + 10;
            public static int USB_WHEEL_RIM_UPDATE = START + 11;
            public static int USB_WHEEL_RIM_VIDEO_UPDATE = START + 12;
            public static int USB_PEDALS = START + 13;
            public static int USB_SHIFTER = START + 14;
            public static int USB_ADAPTER = START + 15;
            public static int MAX = START + 16;
        }

        /// <summary>
        /// No value 2 is defined here, and MAX is one above the highest value, 6.
        /// </summary>
        public struct DISPLAY_INSTRUCTION
        {
            public static int NONE = 0;
            public static int SCREEN_WHITE = 1;
            public static int SCREEN_WAIT = 3;
            public static int MODE_SWITCH_PS = 4;
            public static int MODE_SWITCH_XB = 5;
            public static int CALIBRATE_SHIFTER = 6;
            public static int MAX = 7;
        }

        /// <summary>
        /// These are the modes that DeviceModeGet in FSContainerDevice returns. PC is also its
        /// fallback for any PID outside the ranges it knows.
        /// </summary>
        public struct MODE_PID
        {
            public static int UNINITIALIZED = 0;
            public static int PC = 1;
            public static int PS = 2;
            public static int XBO = 3;
            public static int PC_USB_SW = 4;
            public static int PC_USB_SW_BENTLEY = 5;
            public static int MAX = 5;
        }

        /// <summary>
        /// Values 5 to 7 are reserved, and MAX is one above the highest target.
        /// </summary>
        public struct EUFE_TARGET
        {
            public static int UNINITIALIZED = 0;
            public static int WB = 1;
            public static int QR = 2;
            public static int SW = 3;
            public static int SW_EXT = 4;
            public static int RESERVED1 = 5;
            public static int RESERVED2 = 6;
            public static int RESERVED3 = 7;
            public static int PEDALS = 8;
            public static int USB_SW = 9;
            public static int USB_VIDEO = 10;
            public static int SHIFTER = 11;
            public static int MAX = 12;
        }

        /// <summary>
        /// Holds the mutex created in IsCurrentInstanceRunning so that it stays referenced, and its
        /// handle open, for as long as this manager lives.
        /// </summary>
        private Mutex m_SingleInstanceMutex;
        /// <summary>
        /// Updater process started by EufeUpdaterStart. It is null when no start is pending, or
        /// once EufeUpdaterWait has taken the process over.
        /// </summary>
        private Process m_EufeUpdater;
        /// <summary>
        /// UTC time taken just before Process.Start. EufeUpdaterWait measures the run time from it
        /// and compares the updater log's write time against it.
        /// </summary>
        private DateTime m_EufeUpdaterStartUtc;
        public FirmwareManager() { }

        /// <summary>
        /// For the tracked updater this defers to EufeUpdaterWait. Otherwise it polls by name once
        /// a second, sleeping before each check, for up to MaxWaitInSeconds checks. Once the
        /// process is found, it waits for that process to exit with no limit and returns true. With
        /// the default of 60 and no process, the loop runs 60 times, counter ends at 60 and the
        /// result is false. A zero or negative limit skips the loop and returns false at once.
        /// </summary>
        public bool UpdaterWait(string ProcessName, int MaxWaitInSeconds = 60)
        {
            // Only the process started by EufeUpdaterStart takes this path. After EufeUpdaterWait
            // clears the field, a second call with the same name falls through to polling by name.
            if ("FirmwareUpdaterEufe" == ProcessName && m_EufeUpdater != null)
            {
                return EufeUpdaterWait();
            }
            Process newProcess = new Process();
            UtilLogger.Log("FirmwareManager::UpdaterWait Checking for " + ProcessName + " in " + MaxWaitInSeconds.ToString() + " seconds...");

            int counter;
            bool isProcessFound = false;
            for (counter = 0; counter < MaxWaitInSeconds; counter++)
            {
                Thread.Sleep(1000); /* wait 1 second every iteration */
                isProcessFound = Util.UtilProcessFind(ProcessName, ref newProcess);
                if (isProcessFound == true)
                {
                    UtilLogger.Log("waiting for " + ProcessName + " exit...");
                    newProcess.WaitForExit();
                    UtilLogger.Log(ProcessName + " exited....");
                    break;
                }
            }
            // Only a loop that ran out of checks reaches the limit. A break on the last pass
            // leaves counter at MaxWaitInSeconds - 1, so a process found on the final check still
            // gives true.
            if (counter >= MaxWaitInSeconds)
            {
                UtilLogger.Log("FirmwareManager::UpdaterWait Max waiting time for " + ProcessName + " has been reached....");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks once without waiting; the result is exactly that of Util.UtilProcessFind.
        /// </summary>
        public bool IsUpdaterRunning(string ProcessName)
        {
            Process newProcess = new Process();
            bool isProcessFound = Util.UtilProcessFind(ProcessName, ref newProcess);
            if (!isProcessFound)
            {
                UtilLogger.Log(ProcessName + " is NOT running....");
                return isProcessFound;
            }
            UtilLogger.Log(ProcessName + " is now running....");
            return isProcessFound;
        }

        /// <summary>
        /// Starts the helper that matches the OS bitness, with joy.cpl as its argument, and returns
        /// at once. Disposing the Process object only frees its handle; the started program keeps
        /// running. A start failure is logged and not reported to the caller.
        /// </summary>
        public void CplLaunch()
        {
            bool bIsAmd64 = Environment.Is64BitOperatingSystem;
            ProcessStartInfo cplLaunchProcess = new ProcessStartInfo();
            cplLaunchProcess.CreateNoWindow = false;
            cplLaunchProcess.UseShellExecute = false;
            cplLaunchProcess.FileName = bIsAmd64 == true ? "..\\controlXp64.exe" : "..\\controlXp32.exe";
            cplLaunchProcess.WindowStyle = ProcessWindowStyle.Hidden;
            cplLaunchProcess.Arguments = "joy.cpl";

            try
            {
                using (Process _process = Process.Start(cplLaunchProcess))
                {
                    UtilLogger.Log("FirmwareManager::CplLaunch UtilCommandLineAppLaunch Process.Started!");
                }
            }
            catch (Exception ex)
            {
                UtilLogger.Log("FirmwareManager::CplLaunch UtilCommandLineAppLaunch Process.Start failed! " + ex.ToString());
            }
        }

        /// <summary>
        /// Checks two relative paths in order. If the older panel under ui exists, nothing is
        /// started at all, even when the newer UI is present. The newer UI executable is started
        /// only when the older panel is absent and the newer file exists.
        /// </summary>
        public void CplV2Launch()
        {
            ProcessStartInfo cplLaunchProcess = new ProcessStartInfo();
            cplLaunchProcess.CreateNoWindow = false;
            cplLaunchProcess.UseShellExecute = false;
            cplLaunchProcess.WindowStyle = ProcessWindowStyle.Hidden;
            string strCplControlPath = "..\\ui\\JalnerioControlPanel.exe";
            if (File.Exists(strCplControlPath))
            {
                /* the old control panel is outdated and is not started */
                UtilLogger.Log("FirmwareManager::CplV2Launch(): CPL is outdated and will not be started!");
                return;
            }
            strCplControlPath = "..\\..\\JalnerioUI\\UI\\Jalnerio.exe";
            if (File.Exists(strCplControlPath))
            {
                cplLaunchProcess.FileName = strCplControlPath;
            }
            else
            {
                UtilLogger.Log("FirmwareManager::CplV2Launch(): cannot find UI EXE!");
                return;
            }

            try
            {
                using (Process _process = Process.Start(cplLaunchProcess))
                {
                    UtilLogger.Log("FirmwareManager::CplV2Launch UtilCommandLineAppLaunch Process.Started!");
                }
            }
            catch (Exception ex)
            {
                UtilLogger.Log("FirmwareManager::CplV2Launch UtilCommandLineAppLaunch Process.Start failed! " + ex.ToString());
            }
        }

        /// <summary>
        /// Starts FirmwareUpdaterEufe.exe with the target and a 1 or 0 auto flag; for example,
        /// target 3 in auto mode gives the arguments "3 1". On success, version queries stay
        /// suspended and the process stays in m_EufeUpdater until
        /// UpdaterWait("FirmwareUpdaterEufe") lifts the suspension through EufeUpdaterWait. On any
        /// failure the flag is cleared again and false is returned.
        /// </summary>
        public bool EufeUpdaterStart(int target, bool IsAutoMode)
        {
            ProcessStartInfo eufeLaunchProcess = new ProcessStartInfo();
            eufeLaunchProcess.CreateNoWindow = false;
            eufeLaunchProcess.UseShellExecute = false;
            eufeLaunchProcess.FileName = "FirmwareUpdaterEufe.exe";
            eufeLaunchProcess.WindowStyle = ProcessWindowStyle.Hidden;
            eufeLaunchProcess.Arguments = target.ToString() + (IsAutoMode == true ? " 1" : " 0");

            // A previous updater that was never waited on is only released here; it is neither
            // awaited nor stopped.
            m_EufeUpdater?.Dispose();
            m_EufeUpdater = null;
            // The suspension is set before EufeVersionQueriesStop runs. A false result from that
            // call is taken to mean another updater is running, and the flag is cleared again.
            Util.EufeVersionQueriesSuspended = true;
            if (!Util.EufeVersionQueriesStop())
            {
                UtilLogger.Log("FirmwareManager::EufeUpdaterStart another FirmwareUpdaterEufe is running, not starting target "
                               + target.ToString());
                Util.EufeVersionQueriesSuspended = false;
                return false;
            }

            try
            {
                // Taken before Process.Start, so a log line written by the new process immediately
                // cannot appear older than this stamp.
                m_EufeUpdaterStartUtc = DateTime.UtcNow;
                m_EufeUpdater = Process.Start(eufeLaunchProcess);
                UtilLogger.Log("FirmwareManager::EufeUpdaterStart Process.Started! PID " + m_EufeUpdater.Id.ToString()
                               + ", arguments " + eufeLaunchProcess.Arguments);
            }
            catch (Exception ex)
            {
                UtilLogger.Log("FirmwareManager::EufeUpdaterStart Process.Start failed! " + ex.ToString());
                m_EufeUpdater = null;
                Util.EufeVersionQueriesSuspended = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Takes the tracked process out of m_EufeUpdater, waits for it with no limit, and counts
        /// the run as failed when it ended within 3 seconds and its log file was not written since
        /// the start. For example, an exit after 1200 ms with the log last written before the start
        /// gives false, while the same exit with a fresh log write gives true. Any run of 3 seconds
        /// or more gives true whatever the exit code, which is only logged.
        /// </summary>
        private bool EufeUpdaterWait()
        {
            Process eufeUpdater = m_EufeUpdater;
            // Cleared first, so the field never points at a process that is disposed in finally.
            m_EufeUpdater = null;
            try
            {
                UtilLogger.Log("waiting for FirmwareUpdaterEufe PID " + eufeUpdater.Id.ToString() + " exit...");
                eufeUpdater.WaitForExit();

                TimeSpan elapsed = DateTime.UtcNow - m_EufeUpdaterStartUtc;
                UtilLogger.Log("FirmwareUpdaterEufe exited after " + ((int)elapsed.TotalMilliseconds).ToString()
                               + " ms, exit code " + eufeUpdater.ExitCode.ToString());

                // if another FirmwareUpdaterEufe was already running our process exits immediately
                // and we cannot tell if the target is updating - detect a quick exit condition
                string logPath = Environment.ExpandEnvironmentVariables("%PUBLIC%\\Jalnerio Logs\\FwUpdaterEufe.log");
                // A missing log file counts as not updated.
                bool logUpdated = File.Exists(logPath)
                                  && File.GetLastWriteTimeUtc(logPath) >= m_EufeUpdaterStartUtc;
                if (elapsed < TimeSpan.FromSeconds(3) && !logUpdated)
                {
                    UtilLogger.Log("FirmwareManager::EufeUpdaterWait FirmwareUpdaterEufe exited without starting"
                                   + " (another instance running?)");
                    return false;
                }
            }
            catch (Exception ex)
            {
                UtilLogger.Log("FirmwareManager::EufeUpdaterWait failed! " + ex.ToString());
                return false;
            }
            finally
            {
                // Runs on every path, whether success, quick exit or exception, so the suspension
                // set by EufeUpdaterStart is always lifted and the query retry state is reset.
                eufeUpdater.Dispose();
                Util.EufeVersionQueryRetryReset();
                Util.EufeVersionQueriesSuspended = false;
            }
            return true;
        }

        /// <summary>
        /// Creates or opens the named mutex with initial ownership requested. Ownership is granted
        /// only when the mutex is new, so false means this process now holds it and true means
        /// another process created it first. The Global prefix puts the name in the namespace
        /// shared across sessions.
        /// </summary>
        public bool IsCurrentInstanceRunning()
        {
            bool CreatedNew;
            m_SingleInstanceMutex = new Mutex(true, "Global\\_JALNERIOFWUPDATER_", out CreatedNew);

            if (CreatedNew)
            {
                UtilLogger.Log("FirmwareManager::IsCurrentInstanceRunning(): No instance found, this is now the running instance.");
                return false;
            }
            else
            {
                UtilLogger.Log("FirmwareManager::IsCurrentInstanceRunning Instance found, already running");
                return true;
            }
        }

        /// <summary>
        /// Returns true only when the dialog result is true; false and a null result both give
        /// false. Whether the X button closed the dialog comes back separately through
        /// IsXCancelButtonPressed, read from the dialog after it closes.
        /// </summary>
        public bool CustomMessageBoxShow(Window winOwner, string Header, string Content, int iMessageBoxButton, int iDelayToProceed, int MessageLevel, ref bool IsXCancelButtonPressed)
        {
            if (IsMessageBoxDelayDisabled())
                iDelayToProceed = 0;

            DlgCustom dlgCustom = null;
            dlgCustom = new DlgCustom(Header, Content, iMessageBoxButton, iDelayToProceed, MessageLevel);

            dlgCustom.Owner = winOwner;
            dlgCustom.WindowStartupLocation = WindowStartupLocation.CenterOwner; /* dlg at center of parent */

            SystemSounds.Exclamation.Play();
            bool? result = dlgCustom.ShowDialog();
            IsXCancelButtonPressed = dlgCustom.IsXCancelButtonPressed;
            if (result == true)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Works like CustomMessageBoxShow, but on DlgUpdatePrompt. bSaveTuningMenu is copied from
        /// the dialog's bReloadTuningMenu after it closes, whichever button was used.
        /// </summary>
        public bool UpdatePromptShow(Window winOwner, string Header, string Content, int iMessageBoxButton, int iDelayToProceed, out bool bSaveTuningMenu, bool hasMultiTLC, bool bFanWarningShow, int MessageLevel, bool bShowTuningMenuReload = true)
        {
            if (IsMessageBoxDelayDisabled())
                iDelayToProceed = 0;

            DlgUpdatePrompt dlgUpdatePrompt = null;
            dlgUpdatePrompt = new DlgUpdatePrompt(Header, Content, iMessageBoxButton, iDelayToProceed, MessageLevel, hasMultiTLC, bFanWarningShow, bShowTuningMenuReload);

            dlgUpdatePrompt.Owner = winOwner;
            dlgUpdatePrompt.WindowStartupLocation = WindowStartupLocation.CenterOwner; /* dlg at center of parent */

            SystemSounds.Exclamation.Play();
            bool? result = dlgUpdatePrompt.ShowDialog();
            bSaveTuningMenu = dlgUpdatePrompt.bReloadTuningMenu;
            if (result == true)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Unlike CustomMessageBoxShow, the dialog result is ignored here. The method returns false
        /// only when the X button was pressed, and true for every other way of closing.
        /// </summary>
        public bool TopChangelogMessageBoxShow(Window winOwner, string Header, string Content, int iMessageBoxButton, int iDelayToProceed, int MessageLevel = 0)
        {
            if (IsMessageBoxDelayDisabled())
                iDelayToProceed = 0;

            DlgCustom dlgCustom = new DlgCustom(Header, Content, iMessageBoxButton, iDelayToProceed, MessageLevel);
            dlgCustom.Owner = winOwner;
            dlgCustom.WindowStartupLocation = WindowStartupLocation.CenterOwner; /* dlg at center of parent */

            SystemSounds.Exclamation.Play();
            dlgCustom.ShowDialog();
            if (dlgCustom.IsXCancelButtonPressed == true)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Writes DWORD 1 or 0 under the same key that all the setters and getters here use.
        /// </summary>
        public void ManualFirmwareUpdateFlagSet(bool bEnable)
        {
            int flag = bEnable == true ? 1 : 0;
            Util.RegistryValueSet("SOFTWARE\\Jalnerio Welmenia AG\\JalnerioWheel", "ManualFirmwareUpdate", flag, Microsoft.Win32.RegistryValueKind.DWord);
            UtilLogger.Log("FirmwareManager::ManualFirmwareUpdateFlagSet bEnable=" + bEnable.ToString());
        }

        public void FirmwareDowngradeLevelSet(int level)
        {
            Util.RegistryValueSet("SOFTWARE\\Jalnerio Welmenia AG\\JalnerioWheel", "DowngradeLevel", level, Microsoft.Win32.RegistryValueKind.DWord);
            UtilLogger.Log("FirmwareManager::FirmwareDowngradeLevelSet FirmwareDowngradeLevelSet=" + level.ToString());
        }

        /// <summary>
        /// Stores the given PID unchanged as a DWORD.
        /// </summary>
        public void UsbAdapterModeSet(int PID)
        {
            Util.RegistryValueSet("SOFTWARE\\Jalnerio Welmenia AG\\JalnerioWheel", "UsbAdapterMode", PID, Microsoft.Win32.RegistryValueKind.DWord);
            UtilLogger.Log("FirmwareManager::UsbAdapterModeSet UsbAdapterMode=" + PID.ToString());
        }

        /// <summary>
        /// Stores the path as a string value, and the full path also goes to the log.
        /// </summary>
        public void BentleyVideoFilePathSet(string path)
        {
            Util.RegistryValueSet("SOFTWARE\\Jalnerio Welmenia AG\\JalnerioWheel", "VideoFile", path, Microsoft.Win32.RegistryValueKind.String);
            UtilLogger.Log("FirmwareManager::BentleyVideoFilePathSet path=" + path);
        }

        /// <summary>
        /// Only a stored value of exactly 1 disables the countdown; a missing value or any other
        /// number leaves it on. The cast unboxes, so Util.RegistryValueGet has to return the value
        /// as an int.
        /// </summary>
        public bool IsMessageBoxDelayDisabled()
        {
            var objValue = Util.RegistryValueGet("SOFTWARE\\Jalnerio Welmenia AG\\JalnerioWheel", "DelayDisabled");
            UtilLogger.Log("FirmwareManager::IsMessageBoxDelayDisabled disabled=" + (objValue?.ToString() ?? null));
            if (objValue == null)
                return false;
            else if ((int)objValue == 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Same rule as IsMessageBoxDelayDisabled, for a different value name.
        /// ManualUpdateDisableOnStartup writes 0 here, so later calls return false.
        /// </summary>
        public bool IsManualUpdateEnableOnStartup()
        {
            var objValue = Util.RegistryValueGet("SOFTWARE\\Jalnerio Welmenia AG\\JalnerioWheel", "IsManualUpdateEnableOnStartup");
            UtilLogger.Log("FirmwareManager::IsManualUpdateEnableOnStartup objValue=" + (objValue?.ToString() ?? null));
            if (objValue == null)
                return false;
            else if ((int)objValue == 1)
                return true;
            else
                return false;
        }

        public void ManualUpdateDisableOnStartup()
        {
            Util.RegistryValueSet("SOFTWARE\\Jalnerio Welmenia AG\\JalnerioWheel", "IsManualUpdateEnableOnStartup", 0, Microsoft.Win32.RegistryValueKind.DWord);
        }

        /// <summary>
        /// Shows the tuning menu notice with only an OK button and no delay. The dialog result and
        /// the X flag are both discarded.
        /// </summary>
        public void MessageTMV2Show(Window winOwner)
        {
            bool IsXCancelButtonPressed = false;
            string strMsg = "■ After this firmware update the tuning menu will be in a new \"Standard Mode\" which limits the functionality to only the most essential settings." + Environment.NewLine + Environment.NewLine;
            strMsg += "■ With the following button combination you will be able to switch to \"Advanced Mode\" which will give you access to all settings like usual." + Environment.NewLine + Environment.NewLine;
            strMsg += "1. Go into the tuning menu by pressing the tuning menu button." + Environment.NewLine + Environment.NewLine;
            strMsg += "2. While in the tuning menu: Press and hold the tuning menu button for 3 seconds (Info on wheel display is blinking during the change)." + Environment.NewLine + Environment.NewLine;
            strMsg += "3. Release the tuning menu button after the display indicates the mode was changed (Info on wheel display stopped blinking)." + Environment.NewLine + Environment.NewLine;
            strMsg += "4. Now you've switched the mode. The same process also switches back to standard mode if you prefer it simplified." + Environment.NewLine + Environment.NewLine;
            CustomMessageBoxShow(winOwner, "Note:", strMsg, DlgCustom.CUSTOM_MESSAGEBOX_BUTTON.OK, 0, 0, ref IsXCancelButtonPressed);
        }

        /// <summary>
        /// Modal and blocking; nothing is returned, so the caller cannot tell how the warning was
        /// closed.
        /// </summary>
        public void DowngradeWarningShow(Window winOwner)
        {
            DlgDowngradeWarning downgradeWarn = new DlgDowngradeWarning();
            downgradeWarn.Owner = winOwner;
            downgradeWarn.WindowStartupLocation = WindowStartupLocation.CenterOwner; /* dlg at center of parent */

            SystemSounds.Exclamation.Play();
            downgradeWarn.ShowDialog();
        }
    }
}
