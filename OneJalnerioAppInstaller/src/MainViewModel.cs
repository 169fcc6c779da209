/*
 * Drives a WPF setup screen for a Burn bundle by reacting to engine events. Construction starts
 * detection. OnDetectPackageComplete reads the Windows uninstall registry, picks an install,
 * uninstall or update screen and stores the matching uninstall command. User actions call Plan.
 * OnPlanComplete starts Apply, OnExecuteProgress reports progress, and OnApplyComplete shows the
 * result. A registry update flag, read through RegistryHelper, joins two runs into one update:
 * uninstall the old version, detect again, then install.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Microsoft.Win32; // RegistryKey, RegistryHive, RegistryView
using WixSharp;                    // Win32Tools.IsParameterSet
using WixSharp.Helpers;

public class MainViewModel : INotifyPropertyChanged
{
    /// <summary>
    /// Lower-case display-name prefixes, matched against lower-cased registry DisplayName values.
    /// "jalnerioappinstaller" itself begins with "jalnerioapp", so any check on JALNERIO_APP_DISPLAY_NAME
    /// already covers the old name.
    /// </summary>
    private const string JALNERIO_APP_OLD_DISPLAY_NAME = "jalnerioappinstaller";
    private const string JALNERIO_APP_DISPLAY_NAME = "jalnerioapp";
    private const string JALNERIO_DRV_DISPLAY_NAME = "jalnerio driver";
   

    /// <summary>
    /// Version this bundle carries. IsUpdateFlow compares installed versions against it, and
    /// Program.cs builds the bundle Version from the same value.
    /// </summary>
    private string JALNERIO_APP_VERSION = OneJalnerioAppInstaller.Program.AppVersion;

    /// <summary>
    /// Uninstall command string picked during detection; each detect branch overwrites it with the
    /// entry it matched.
    /// </summary>
    public string uninstallerCmd = "";

    /// <summary>
    /// Handlers are attached before Detect is called, so the detect events that Detect raises reach
    /// OnDetectPackageComplete.
    /// </summary>
    public MainViewModel(BootstrapperApplication bootstrapper)
    {
        IsInstallationRunning = false;
        IsUninstallationRunning = false;

        Bootstrapper = bootstrapper;

        // Subscribe to events
        Bootstrapper.Error += OnError;
        Bootstrapper.ApplyComplete += OnApplyComplete;
        Bootstrapper.DetectPackageComplete += OnDetectPackageComplete;
        Bootstrapper.PlanComplete += OnPlanComplete;
        Bootstrapper.ExecuteProgress += OnExecuteProgress;

        // Start detection
        Bootstrapper.Engine.Detect();
    }

    #region INotifyPropertyChanged

    /// <summary>
    /// Every property setter below raises this on each assignment, even when the value is
    /// unchanged, so bound WPF controls refresh every time.
    /// </summary>
    protected void OnPropertyChanged(string propertyName)
    {
        if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    public event PropertyChangedEventHandler PropertyChanged;

    private bool startPageVisible;
    public bool StartPageVisible
    {
        get { return startPageVisible; }
        set { startPageVisible = value; OnPropertyChanged("StartPageVisible"); }
    }

    private bool installVisible;
    public bool InstallVisible
    {
        get { return installVisible; }
        set { installVisible = value; OnPropertyChanged("InstallVisible"); }
    }

    private bool isInstallEnabled;
    public bool IsInstallEnabled
    {
        get { return isInstallEnabled; }
        set { isInstallEnabled = value; OnPropertyChanged("IsInstallEnabled"); }
    }

    private bool uninstallVisible;
    public bool UninstallVisible
    {
        get { return uninstallVisible; }
        set { uninstallVisible = value; OnPropertyChanged("UninstallVisible"); }
    }

    private bool restartVisible;
    public bool RestartVisible
    {
        get { return restartVisible; }
        set { restartVisible = value; OnPropertyChanged("RestartVisible"); }
    }

    private bool exitFlowVisible;
    public bool ExitFlowVisible
    {
        get { return exitFlowVisible; }
        set { exitFlowVisible = value; OnPropertyChanged("ExitFlowVisible"); }
    }

    private bool exitOptionVisible;
    public bool ExitOptionVisible
    {
        get { return exitOptionVisible; }
        set { exitOptionVisible = value; OnPropertyChanged("ExitOptionVisible"); }
    }

    private bool defaultVisible;
    public bool DefaultVisible
    {
        get { return defaultVisible; }
        set { defaultVisible = value; OnPropertyChanged("DefaultVisible"); }
    }

    /// <summary>
    /// OnApplyComplete and OnExecuteProgress read this to tell install from uninstall. It must be
    /// set before Plan, and it is cleared once apply completes.
    /// </summary>
    private bool isInstallationRunning;
    public bool IsInstallationRunning
    {
        get { return isInstallationRunning; }
        set { isInstallationRunning = value; OnPropertyChanged("IsInstallationRunning"); }
    }

    private bool isUninstallationRunning;
    public bool IsUninstallationRunning
    {
        get { return isUninstallationRunning; }
        set { isUninstallationRunning = value; OnPropertyChanged("IsUninstallationRunning"); }
    }

    private bool uninstallationMessageVisible;
    public bool UninstallationMessageVisible
    {
        get { return uninstallationMessageVisible; }
        set { uninstallationMessageVisible = value; OnPropertyChanged("UninstallationMessageVisible"); }
    }

    /// <summary>
    /// Default target folder. The automatic reinstall in the post-uninstall update path passes it
    /// to the engine without the user choosing a folder.
    /// </summary>
    private string installPath = @"C:\Program Files\Jalnerio";
    public string InstallPath
    {
        get { return installPath; }
        set { installPath = value; OnPropertyChanged("InstallPath"); }
    }

    private string uninstallationMessage;
    public string UninstallationMessage
    {
        get { return uninstallationMessage; }
        set { uninstallationMessage = value; OnPropertyChanged("UninstallationMessage"); }
    }

    private string userInput = "User input content...";
    public string UserInput
    {
        get { return userInput; }
        set { userInput = value; OnPropertyChanged("UserInput"); }
    }

    private int setupProgressValue;
    public int SetupProgressValue
    {
        get { return setupProgressValue; }
        set { setupProgressValue = value; OnPropertyChanged("SetupProgressValue"); }
    }

    private string setupProgressMessage;
    public string SetupProgressMessage
    {
        get { return setupProgressMessage; }
        set { setupProgressMessage = value; OnPropertyChanged("SetupProgressMessage"); }
    }

    private bool isSetupCompleted;
    public bool IsSetupCompleted
    {
        get { return isSetupCompleted; }
        set { isSetupCompleted = value; OnPropertyChanged("IsSetupCompleted"); }
    }

    private string setupCompletionMessage;
    public string SetupCompletionMessage
    {
        get { return setupCompletionMessage; }
        set { setupCompletionMessage = value; OnPropertyChanged("SetupCompletionMessage"); }
    }

    private bool isExitEnabled = true;
    public bool IsExitEnabled
    {
        get { return isExitEnabled; }
        set { isExitEnabled = value; OnPropertyChanged("IsExitEnabled"); }
    }

    private bool nextVisible;
    public bool NextVisible
    {
        get { return nextVisible; }
        set { nextVisible = value; OnPropertyChanged("NextVisible"); }
    }

    private bool startVisible;
    public bool StartVisible
    {
        get { return startVisible; }
        set { startVisible = value; OnPropertyChanged("StartVisible"); }
    }
    #endregion

    /// <summary>
    /// Process name checked before uninstall begins.
    /// </summary>
    private const string FIRMWARE_MANAGER_PROCESS_NAME = "RalvaTia";

    public BootstrapperApplication Bootstrapper { get; set; }

    /// <summary>
    /// Stores the chosen folder in the CustomInstallPath bundle variable. Program.cs passes that
    /// variable into the MSI as INSTALLFOLDER, so it must be set before InstallExecute plans.
    /// </summary>
    public void StartExecute(string InstallationPath)
    {
        // Update CustomInstallPath with the selected installation path
        Bootstrapper.Engine.StringVariables["CustomInstallPath"] = InstallationPath;

        StartPageVisible = false;
        InstallVisible = true;
        ExitFlowVisible = false;
        ExitOptionVisible = true;

    }

    /// <summary>
    /// Locks the UI (exit and install disabled, pages hidden) and then plans an install. Apply
    /// follows later from OnPlanComplete.
    /// </summary>
    public void InstallExecute()
    {
        SetupProgressMessage = "Preparing JALNERIO Application installation ...";
        StartVisible = false;

        IsInstallationRunning = true;
        IsInstallEnabled = false;

        StartPageVisible = false;
        InstallVisible = false;
        UninstallVisible = false;

        ExitFlowVisible = false;
        ExitOptionVisible = true;
        IsExitEnabled = false;

        // Cleanup runs before Plan, so planning sees the registration state after the cleanup.
        RemoveStaleDependents();

        Bootstrapper.Engine.Plan(LaunchAction.Install);
    }

    /// <summary>
    /// Same shape as InstallExecute, but it first refuses to start while the firmware manager
    /// process is running.
    /// </summary>
    public void UninstallExecute()
    {

        // When the process is found, nothing is planned. The message and Uninstall button stay
        // visible so the user can close it and click again.
        if (Win32Tools.IsProcessRunning(FIRMWARE_MANAGER_PROCESS_NAME))
        {
            UninstallationMessageVisible = true;
            UninstallationMessage = "The JALNERIO Firmware Manager is currently running.\n\nKindly close the JALNERIO Firmware Manager and click 'Uninstall' again.";

            UninstallVisible = true;
            ExitFlowVisible = false;
            ExitOptionVisible = true;

            return;
        }


        SetupProgressMessage = "Preparing JALNERIO Application uninstallation ...";

        // The flags must be set before Plan. OnApplyComplete sends every run with
        // IsInstallationRunning false into the uninstall branch.
        IsUninstallationRunning = true;
        IsInstallationRunning = false;

        IsInstallEnabled = false;
        IsExitEnabled = false;

        StartPageVisible = false;
        InstallVisible = false;

        ExitFlowVisible = false;
        ExitOptionVisible = true;
        UninstallVisible = false;
        UninstallationMessageVisible = false;

        RemoveStaleDependents();

        Bootstrapper.Engine.Plan(LaunchAction.Uninstall);

    }

    /// <summary>
    /// Passes the MSI product code to StaleDependentsCleaner and routes its messages into the Burn
    /// log at Standard level.
    /// </summary>
    public void RemoveStaleDependents()
    {
        WixSharp.Helpers.StaleDependentsCleaner
                             .Remove("{F6A28FA9-93DF-4507-B327-3BCDA7660D00}",
                                     message => Bootstrapper.Engine.Log(LogLevel.Standard, message));
    }


    /// <summary>
    /// Both methods restart detection. OnDetectPackageComplete then chooses the next screen, which
    /// in the update flow starts the install.
    /// </summary>
    public void UninstallFinished()
    {
        Bootstrapper.Engine.Detect();
    }

    public void UpdateFinished()
    {
        Bootstrapper.Engine.Detect();
    }

    public void ExitExecute()
    {
        
    }

    private void OnError(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs e)
    {
    }

    /// <summary>
    /// Runs when Burn finishes applying. e.Status is an HRESULT, so any value &gt;= 0 counts as
    /// success.
    /// </summary>
    private void OnApplyComplete(object sender, ApplyCompleteEventArgs e)
    {
        // Read once here for the install branch. The uninstall-failure path reads the flag again
        // further down.
        bool isPostUnistallUpdateFlow = PostUninstallUpdateFlow();

        if (IsInstallationRunning)
        {

            if (e.Status >= 0)
            {
                // Successful install while the update flag is set: the two-step update is done, so
                // the flag entry is removed.
                if (isPostUnistallUpdateFlow)
                {
                    RegistryHelper.RemoveUpdateRegistryEntry();
                    SetupCompletionMessage = "Update of the JALNERIO Application is completed.\n\nA Windows restart is required after the update.\n\nClick 'Restart' to restart now or 'Exit' to restart later.\n\n";
                    StartVisible = false;
                }
                else
                {
                    SetupCompletionMessage = "Installation of the JALNERIO Application is completed.\n\nA Windows restart is required after the installation.\n\nClick 'Restart' to restart now or 'Exit' to restart later.\n\n";
                }

                RestartVisible = true;

            }
            else
            {
                // Failed install during an update: AddStartupEntry is called, and the message
                // tells the user the install is retried after a restart.
                if (isPostUnistallUpdateFlow)
                {
                    SetupCompletionMessage = InstallerDecisions.ApplyFailureMessage(
                        "Installation", e.Status, "Kindly restart the PC. Installation will be re-attempted automatically.");
                    RegistryHelper.AddStartupEntry();
                }
                else
                {
                    SetupCompletionMessage = InstallerDecisions.ApplyFailureMessage(
                        "Installation", e.Status, "Kindly restart the PC and try again.");
                }

                RestartVisible = true;
            }

            ExitOptionVisible = true;
            ExitFlowVisible = false;

        }
        else
        {
            // Covers uninstall runs and any run started with IsInstallationRunning false.
            if (e.Status >= 0)
            {
                // Successful uninstall inside the update flow shows Next instead of Exit, so the
                // user moves on to the install step. That step reaches InstallExecute through
                // UpdateFinished, Detect and OnDetectPackageComplete.
                if (isPostUnistallUpdateFlow)
                {
                    SetupCompletionMessage = "Uninstallation of the JALNERIO Application is completed.\n\nClick 'Next' to Install the newer version.";
                    NextVisible = true;
                    ExitOptionVisible = false;
                    ExitFlowVisible = false;
                }
                else
                {
                    SetupCompletionMessage = "Uninstallation of the JALNERIO Application is completed.";
                }
            }
            else
            {
                // A failed uninstall clears the update flag, so the next detect does not start an
                // automatic install.
                SetupCompletionMessage = InstallerDecisions.ApplyFailureMessage(
                    "Uninstallation",
                    e.Status,
                    "Kindly restart the PC and try again.");

                if (PostUninstallUpdateFlow())
                {
                    RegistryHelper.RemoveUpdateRegistryEntry();
                }

                // even if apply fails it is better to ask user to restart PC again
                RestartVisible = true;
                ExitOptionVisible = false;
                ExitFlowVisible = true;
            }
        }

        // Common teardown for every outcome. Exit is re-enabled and both running flags are
        // cleared, so a later detect starts from a neutral state.
        IsSetupCompleted = true;
        IsExitEnabled = true;

        IsInstallationRunning = false;
        IsUninstallationRunning = false;

        IsInstallEnabled = false;
        StartPageVisible = false;
        InstallVisible = false;
        UninstallVisible = false;
        UninstallationMessageVisible = false;
    }


    /// <summary>
    /// Burn raises this once per chain package. The resets below run for every package, before the
    /// check that only JalnerioApplication passes.
    /// </summary>
    private void OnDetectPackageComplete(object sender, DetectPackageCompleteEventArgs e)
    {
        UninstallationMessageVisible = false;
        UninstallationMessage = "";
        UninstallVisible = false;

        ExitFlowVisible = false;
        ExitOptionVisible = false;

        if (e.PackageId == "JalnerioApplication")
        {

            // Maps lower-cased display name to uninstall command. It is filled from both hives, so
            // an entry found in HKLM and HKCU under the same name reaches the duplicate handling
            // in FindInstalls.
            Dictionary<string, string> installs = new Dictionary<string, string>();

            List<string> keys = new List<string>
            {
                @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall",
                @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall"
            };

            IsInstallEnabled = false;
            // Both hives are opened with the 64-bit view. The WOW6432Node path in keys covers
            // 32-bit registrations explicitly.
            FindInstalls(RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64), keys, installs);
            FindInstalls(RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64), keys, installs);

            // The package is absent and no related registry entry exists. This is a clean machine,
            // or the second half of an update, in which case install starts at once with
            // InstallPath.
            if (e.State == PackageState.Absent && installs.Count() == 0)
            {
                if(PostUninstallUpdateFlow())
                {
                    NextVisible = false;

                    // Pass the CustomInstallPath to the engine for installation
                    Bootstrapper.Engine.StringVariables["CustomInstallPath"] = InstallPath;

                    StartPageVisible = true;
                    ExitOptionVisible = false;

                    InstallExecute();

                }
                else
                {
                    StartPageVisible = true;
                    ExitOptionVisible = true;
                }
            }

            else if (e.State == PackageState.Absent && installs.Count() != 0)
            {

                // The package is absent but a registry entry matched. The uninstall command is
                // taken from the first driver entry; it stays unchanged if only app entries
                // matched.
                UninstallationMessageVisible = true;
                UninstallationMessage = "An older JALNERIO driver is already installed.\n\nClick 'Uninstall' to proceed with the uninstallation of the older driver.";

                UninstallVisible = true;
                ExitFlowVisible = true;
                ExitOptionVisible = false;

                foreach (var pair in installs)
                {
                    if (pair.Key.ToLower().Contains(JALNERIO_DRV_DISPLAY_NAME))
                    {
                        uninstallerCmd = pair.Value;
                        break;
                    }
                }
            }

            else if (e.State == PackageState.Present)
            {

                // True when an installed app version under either display name is reported older
                // than JALNERIO_APP_VERSION. The user is offered Start to remove the current version
                // before the update.
                if (IsUpdateFlow(keys))
                {
                    UninstallationMessageVisible = true;
                    UninstallationMessage = "A newer version of the JALNERIO Application is available.\n\nThe current version of the JALNERIO Application will be uninstalled if you click 'Start'.\n\nClick 'Start' to proceed with the uninstallation and update.";

                    foreach (var pair in installs)
                    {
                        if (pair.Key.ToLower().Contains(JALNERIO_APP_DISPLAY_NAME) ||
                            pair.Key.ToLower().Contains(JALNERIO_APP_OLD_DISPLAY_NAME))
                        {
                            uninstallerCmd = pair.Value;
                            break;
                        }
                    }

                    StartVisible = true;
                    ExitFlowVisible = false;
                    ExitOptionVisible = true;

                }
                else 
                {
                    // Installed and not older: only uninstall is offered.
                    UninstallationMessageVisible = true;

                    // Command-line flags of this process. FindInstalls appends " /auto" to app
                    // uninstall strings, which matches the /auto flag checked here.
                    bool isUninstall = Win32Tools.IsParameterSet("/uninstall");
                    bool isAuto = Win32Tools.IsParameterSet("/auto");

                    if (!isUninstall)
                    {
                        UninstallationMessage = "Another version of the JALNERIO Application is already installed.\n\n";

                        foreach (var pair in installs)
                        {
                            if (pair.Key.ToLower().Contains(JALNERIO_APP_DISPLAY_NAME) ||
                                pair.Key.ToLower().Contains(JALNERIO_APP_OLD_DISPLAY_NAME))
                            {
                                uninstallerCmd = pair.Value;
                                break;
                            }
                        }

                        // When InstallerDecisions reports an orphaned app MSI, the message is
                        // replaced and the command switches to the one built for the fixed product
                        // code, with a log file in the temp folder.
                        if (InstallerDecisions.IsOrphanedAppMsi(
                                isAppMsiInstalled: true,
                                installedDisplayNames: installs.Keys,
                                appDisplayNames: new[] { JALNERIO_APP_DISPLAY_NAME, JALNERIO_APP_OLD_DISPLAY_NAME }))
                        {
                            UninstallationMessage = "A previous installation of the JALNERIO Application was not removed completely.\n\n";
                            uninstallerCmd = InstallerDecisions.OrphanedMsiUninstallCommand(
                                "{F6A28FA9-93DF-4507-B327-3BCDA7660D00}",
                                System.IO.Path.Combine(System.IO.Path.GetTempPath(), "JalnerioApp_OrphanedMsiUninstall.log"));
                        }
                    }

                    // With both /uninstall and /auto, uninstall starts with no click. With
                    // /uninstall alone, only the Uninstall prompt is added to the message.
                    if (isUninstall && isAuto)
                    {
                        UninstallExecute();
                    }
                    else
                    {
                        UninstallationMessage += "Click 'Uninstall' to proceed with the uninstallation of the JALNERIO Application.";

                        UninstallVisible = true;

                        ExitFlowVisible = false;
                        ExitOptionVisible = true;
                    }
                } 

            }
            else if (e.State == PackageState.Superseded)
            {
                // Handled exactly like the Present branch above.
                if (IsUpdateFlow(keys))
                {
                    UninstallationMessageVisible = true;
                    UninstallationMessage = "A newer version of the JALNERIO Application is available.\n\nThe current version of the JALNERIO Application will be uninstalled if you click 'Start'.\n\nClick 'Start' to proceed with the uninstallation and update.";

                    foreach (var pair in installs)
                    {
                        if (pair.Key.ToLower().Contains(JALNERIO_APP_DISPLAY_NAME) ||
                            pair.Key.ToLower().Contains(JALNERIO_APP_OLD_DISPLAY_NAME))
                        {
                            uninstallerCmd = pair.Value;
                            break;
                        }
                    }

                    StartVisible = true;
                    ExitFlowVisible = false;
                    ExitOptionVisible = true;

                }
                else
                {
                    UninstallationMessageVisible = true;

                    bool isUninstall = Win32Tools.IsParameterSet("/uninstall");
                    bool isAuto = Win32Tools.IsParameterSet("/auto");

                    if (!isUninstall)
                    {
                        UninstallationMessage = "Another version of the JALNERIO Application is already installed.\n\n";

                        foreach (var pair in installs)
                        {
                            if (pair.Key.ToLower().Contains(JALNERIO_APP_DISPLAY_NAME) ||
                                pair.Key.ToLower().Contains(JALNERIO_APP_OLD_DISPLAY_NAME))
                            {
                                uninstallerCmd = pair.Value;
                                break;
                            }
                        }

                        if (InstallerDecisions.IsOrphanedAppMsi(
                                isAppMsiInstalled: true,
                                installedDisplayNames: installs.Keys,
                                appDisplayNames: new[] { JALNERIO_APP_DISPLAY_NAME, JALNERIO_APP_OLD_DISPLAY_NAME }))
                        {
                            UninstallationMessage = "A previous installation of the JALNERIO Application was not removed completely.\n\n";
                            uninstallerCmd = InstallerDecisions.OrphanedMsiUninstallCommand(
                                "{F6A28FA9-93DF-4507-B327-3BCDA7660D00}",
                                System.IO.Path.Combine(System.IO.Path.GetTempPath(), "JalnerioApp_OrphanedMsiUninstall.log"));
                        }
                    }

                    if (isUninstall && isAuto)
                    {
                        UninstallExecute();
                    }
                    else
                    {
                        UninstallationMessage += "Click 'Uninstall' to proceed with the uninstallation of the JALNERIO Application.";

                        UninstallVisible = true;

                        ExitFlowVisible = false;
                        ExitOptionVisible = true;
                    }

                    
                }
            }
            else
            {
                // Any other package state: no uninstall is offered and the user is pointed to
                // manual removal.
                UninstallationMessageVisible = true;
                UninstallationMessage = "Unknown previous installation state.\nPlease look into 'Apps and Features' if some JALNERIO software is already installed and uninstall it manually.";
                UninstallVisible = false;

                ExitFlowVisible = false;
                ExitOptionVisible = true;
            }

        }

    }

    /// <summary>
    /// Apply starts only when planning succeeded. A failed plan shows the failure message and
    /// unlocks exit.
    /// </summary>
    private void OnPlanComplete(object sender, PlanCompleteEventArgs e)
    {
        //If the planning was successful, begin the apply.
        if (e.Status >= 0)
        {
            // IntPtr.Zero passes no parent window handle to Apply.
            Bootstrapper.Engine.Apply(IntPtr.Zero);
        }
        else
        {
            SetupCompletionMessage = InstallerDecisions.ApplyFailureMessage(
                IsInstallationRunning ? "Installation" : "Uninstallation", e.Status, "Kindly restart the PC and try again.");
            IsSetupCompleted = true;
            IsExitEnabled = true;
            ExitOptionVisible = true;
            IsInstallationRunning = false;
            IsUninstallationRunning = false;
        }

    }

    /// <summary>
    /// Turns known package ids into readable names; any other id is shown as it is. The same
    /// handler serves install and uninstall, and IsInstallationRunning chooses the verb.
    /// </summary>
    private void OnExecuteProgress(object sender, ExecuteProgressEventArgs e)
    {


        string packageName = e.PackageId;

        if (e.PackageId == "dotnet_runtime_8.0.28_win_x86.exe")
            packageName = ".NET Runtime v8.0.28";
        else if (e.PackageId == "mosquitto_2.1.2_install_windows_x64.exe")
            packageName = "Mosquitto™ MQTT Broker v2.1.2";
        else if (e.PackageId == "JalnerioApplication")
            packageName = "JALNERIO Application";
        else if (e.PackageId == "VC_redist_14.51.36247.x64.exe")
            packageName = "Visual C++ Redistributable v14";

        if (IsInstallationRunning)
        {
            SetupProgressMessage = "Installing package: " + packageName + " ...";
        }
        else
        {
            SetupProgressMessage = "Uninstalling package: " + packageName + " ...";
        }

        // OverallPercentage is Burn's progress across the whole chain, not per package.
        SetupProgressValue = e.OverallPercentage;

    }

    private void FindInstalls(RegistryKey regKey, List<string> keys, Dictionary<string, string> installs)
    {
        foreach (string subkey_name in keys)
        {
            // A missing parent key, for example WOW6432Node on a 32-bit system, is skipped.
            using (RegistryKey key = regKey.OpenSubKey(subkey_name))
            {
                if (key == null)
                    continue;

                foreach (String sk_name in key.GetSubKeyNames())
                {

                    using (var sk = key.OpenSubKey(sk_name))
                    {
                        try
                        {
                            var display_name = Convert.ToString(sk.GetValue("DisplayName")).ToLower();
                            var uninstall_string = Convert.ToString(sk.GetValue("UninstallString"));

                            // The driver prefix is tested first; driver entries keep their
                            // uninstall string unchanged.
                            if (display_name.StartsWith(JALNERIO_DRV_DISPLAY_NAME))
                            {
                                installs[display_name] = uninstall_string;
                            }
                            else if (display_name.StartsWith(JALNERIO_APP_DISPLAY_NAME) ||
                                display_name.StartsWith(JALNERIO_APP_OLD_DISPLAY_NAME))
                            {
                                installs[display_name] = uninstall_string + " /auto";
                            }

                        }
                        catch (Exception ex)
                        {
                            // Any exception for one subkey shows a message box and the scan
                            // continues with the next subkey.
                            MessageBox.Show("Exception occured examinig the registry: " + ex.Message, "Error", MessageBoxButton.OK);
                        }
                    }

                }

            }
        }

    }

    /// <summary>
    /// Asks VersionChecker for the installed version under each display name and returns true if
    /// either one is reported older than the bundle version.
    /// </summary>
    private bool IsUpdateFlow(List<string> keys)
    {
        string newAppVersion = JALNERIO_APP_VERSION;

        string prevAppVersion_Old = WixSharp.Helpers.VersionChecker.GetInstalledVersion(JALNERIO_APP_OLD_DISPLAY_NAME, keys);
        string prevAppVersion = WixSharp.Helpers.VersionChecker.GetInstalledVersion(JALNERIO_APP_DISPLAY_NAME, keys);

        //Version comparaison : [Installed version < New version]
        bool oldAppChecked = WixSharp.Helpers.VersionChecker.IsNewerVersionAvailable(prevAppVersion_Old, newAppVersion);
        bool appChecked = WixSharp.Helpers.VersionChecker.IsNewerVersionAvailable(prevAppVersion, newAppVersion);

        if (oldAppChecked || appChecked)
        {
            return true;
        }

        return false;

    }

    /// <summary>
    /// Reads the update flag that links the uninstall run to the install run.
    /// </summary>
    bool PostUninstallUpdateFlow()
    {
        return WixSharp.Helpers.RegistryHelper.ReadUpdateRegistryEntry();
    }

}
