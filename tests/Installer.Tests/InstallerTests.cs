/*
 * Tests for the installer project, in three groups. BundleBuildTests runs the installer's Main by
 * reflection in a temp folder and checks the bundle XML it writes. DecisionTests calls the
 * InstallerDecisions, VersionChecker and Win32Tools helpers directly. ViewModelTests joins
 * MainViewModel to RecordingEngine, a Burn engine that logs what the view model asks for and keeps
 * its string variables, then plays Burn's callbacks by hand. Two tests change process-wide state
 * (the current directory and the command-line arguments) and put it back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Linq;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using WixSharp;
using WixSharp.Helpers;

public class BundleBuildTests
{
    [Fact]
    public void MainWritesTheBundleWithItsChainInOrder()
    {
        // Main writes its output into the current directory. The test switches to a fresh temp
        // folder and restores the old directory in finally, even if Main throws.
        var dir = Directory.CreateTempSubdirectory("bundle").FullName;
        var cwd = Directory.GetCurrentDirectory();
        try
        {
            Directory.SetCurrentDirectory(dir);
            // Program.Main is static and non-public, so it is found by reflection through the
            // assembly that holds ManagedBA. It is invoked with no arguments.
            typeof(ManagedBA).Assembly.GetType("OneJalnerioAppInstaller.Program")
                .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
        }
        finally { Directory.SetCurrentDirectory(cwd); }

        XNamespace wix = "http://schemas.microsoft.com/wix/2006/wi";
        // The file Main writes under the bundle's exe name is parsed as XML, with the Bundle
        // element in the WiX namespace.
        var bundle = XDocument.Load(Path.Combine(dir, "JalnerioAppInstaller.exe")).Root.Element(wix + "Bundle");
        Assert.Equal("1.7.2.3", (string)bundle.Attribute("Version"));
        var chain = bundle.Element(wix + "Chain").Elements().ToList();
        // Burn runs chain packages in order, so the order is checked as well as the ids: the
        // runtime comes first and the application package last.
        Assert.Equal(new[] { "dotnet_runtime_8.0.28_win_x86.exe", "mosquitto_2.1.2_install_windows_x64.exe",
                             "VC_redist_14.51.36247.x64.exe", "JalnerioApplication" },
                     chain.Select(p => (string)p.Attribute("Id")));
        // The third package, the VC redist, counts as present only when both registry-search
        // variables agree: it is installed and its version is at least the bundled one.
        Assert.Equal("VcInstalled = 1 AND VcVersion >= v14.51.36247.00", (string)chain[2].Attribute("DetectCondition"));
        // The app package takes INSTALLFOLDER from the bundle variable CustomInstallPath, which
        // the view model sets (see InstallPlansAppliesReportsAndCompletes).
        Assert.Equal("[CustomInstallPath]", chain[3].Elements(wix + "MsiProperty").First(p => (string)p.Attribute("Name") == "INSTALLFOLDER").Attribute("Value").Value);
        Assert.Equal("CustomInstallPath", (string)bundle.Element(wix + "Variable").Attribute("Name"));
        Assert.Equal(4, bundle.Elements().Count(e => e.Name.LocalName == "RegistrySearch"));
        // Burn evaluates a detect condition over its own variables: those the searches fill and its built-in ones.
        var known = bundle.Elements().Where(e => e.Name.LocalName == "RegistrySearch").Select(e => (string)e.Attribute("Variable")).Append("WixBundleInstalled");
        foreach (var condition in chain.Select(p => (string)p.Attribute("DetectCondition")).Where(c => c != null))
            Assert.All(System.Text.RegularExpressions.Regex.Matches(condition, @"\b(?!AND\b|OR\b|NOT\b|v\d)[A-Za-z_]\w*").Select(m => m.Value), w => Assert.Contains(w, known));
    }
}

public class DecisionTests
{
    [Fact]
    public void AppMsiIsOrphanedOnlyWhenNoAppEntryIsRegistered()
    {
        // The app MSI is orphaned only when it is present (first argument true) and no listed
        // entry matches the names. The driver entry does not match, while "JalnerioApp 1.7" does
        // despite its capitals and version suffix. With no MSI present, nothing is orphaned.
        var names = new[] { "jalnerioapp", "jalnerioappinstaller" };
        Assert.True(InstallerDecisions.IsOrphanedAppMsi(true, new[] { "jalnerio driver 64" }, names));
        Assert.False(InstallerDecisions.IsOrphanedAppMsi(true, new[] { "jalnerio driver 64", "JalnerioApp 1.7" }, names));
        Assert.False(InstallerDecisions.IsOrphanedAppMsi(false, new string[0], names));
    }

    [Fact]
    public void OnlyUnregisteredBundleIdsWithTheBundleNameAreStale()
    {
        // Only the first dependent is stale. The second is in the registered list, the third has
        // another bundle name, and the fourth has no braces.
        var dependents = new Dictionary<string, string>
        {
            ["{11111111-1111-1111-1111-111111111111}"] = "JalnerioApp",   // stale
            ["{22222222-2222-2222-2222-222222222222}"] = "JalnerioApp",   // still registered
            ["{33333333-3333-3333-3333-333333333333}"] = "Other bundle",
            ["33333333-3333-3333-3333-333333333334"] = "JalnerioApp",    // not a braced id
        };
        var stale = InstallerDecisions.StaleDependents(dependents, new[] { "{22222222-2222-2222-2222-222222222222}".ToUpperInvariant() });
        Assert.Equal(new[] { "{11111111-1111-1111-1111-111111111111}" }, stale);
    }

    [Fact]
    public void FailureMessageNamesAPendingRestartAndTheCode()
    {
        // For the pending-restart code, the message swaps the default advice for the restart
        // notice and ends with "Error code: " and the code in hex.
        var text = InstallerDecisions.ApplyFailureMessage("Installation", InstallerDecisions.ErrorFailNoActionReboot, "default advice");
        Assert.Contains("Windows has to be restarted first", text);
        Assert.DoesNotContain("default advice", text);
        Assert.EndsWith("Error code: 0x8007015E", text);
    }

    [Theory]
    [InlineData("1.7.2.2", true)]
    [InlineData("1.7.2.3", false)]
    [InlineData("1.10", false)]
    [InlineData("8", false)]
    [InlineData("1.2a", false)]
    public void VersionIsNewerOnlyWhenItParsesAndIsGreater(string installed, bool expected)
    {
        Assert.Equal(expected, VersionChecker.IsNewerVersionAvailable(installed, "1.7.2.3"));
    }

    [Fact]
    public void ParameterIsFoundAsLowerCaseSubstringOfAnArgument()
    {
        // The installer's command line, put where the runtime keeps the process's arguments.
        var args = typeof(Environment).GetField("s_commandLineArgs", BindingFlags.Static | BindingFlags.NonPublic);
        // The runtime's own value is kept and restored in finally, so later tests see the real
        // arguments.
        var runner = args.GetValue(null);
        args.SetValue(null, new[] { "/opt/JalnerioAppInstaller.exe", "/UNINSTALL", "/automatic" });
        try
        {
            // "/UNINSTALL" matches "/uninstall", so case is ignored, and "/auto" matches as part
            // of "/automatic". "/silent" is in no argument.
            Assert.True(Win32Tools.IsParameterSet("/uninstall"));
            Assert.True(Win32Tools.IsParameterSet("/auto"));
            Assert.False(Win32Tools.IsParameterSet("/silent"));
        }
        finally { args.SetValue(null, runner); }
    }
}

/// <summary>Test engine: records what the view model asks of Burn.</summary>
class RecordingEngine : IBootstrapperEngine
{
    /// <summary>
    /// Calls gets one entry per engine request, in order, and Strings keeps each variable set as a
    /// string.
    /// </summary>
    public List<string> Calls = new List<string>();
    public Dictionary<string, string> Strings = new Dictionary<string, string>();

    public void Detect(IntPtr hwndParent) => Calls.Add("Detect");
    public void Plan(LaunchAction action) => Calls.Add("Plan " + action);
    public void Apply(IntPtr hwndParent) => Calls.Add("Apply");
    public void Quit(int exitCode) => Calls.Add("Quit " + exitCode);
    public void Log(LogLevel level, string message) => Calls.Add("Log " + message);
    /// <summary>
    /// Burn hands string variables over as native UTF-16 pointers, hence PtrToStringUni.
    /// </summary>
    public void SetVariableString(string name, IntPtr value) => Strings[name] = Marshal.PtrToStringUni(value);
    public int GetVariableString(string name, IntPtr value, ref int chars) => throw new NotSupportedException();

    /// <summary>
    /// Reports four packages, matching the four in the bundle chain. Every member that throws makes
    /// an unexpected engine call fail the test.
    /// </summary>
    public void GetPackageCount(out int count) => count = 4;
    public int GetVariableNumeric(string name, out long value) => throw new NotSupportedException();
    public int GetVariableVersion(string name, out long value) => throw new NotSupportedException();
    public int FormatString(string input, StringBuilder output, ref int chars) => throw new NotSupportedException();
    public int EscapeString(string input, StringBuilder output, ref int chars) => throw new NotSupportedException();
    public void EvaluateCondition(string condition, out bool value) => throw new NotSupportedException();
    public void SendEmbeddedError(int errorCode, string message, int uiHint, out int result) => throw new NotSupportedException();
    public void SendEmbeddedProgress(int progress, int overall, out int result) => throw new NotSupportedException();
    public void SetUpdate(string localSource, string downloadSource, long size, UpdateHashType hashType, byte[] hash, int hashSize) => throw new NotSupportedException();
    public void SetLocalSource(string packageOrContainerId, string payloadId, string path) => throw new NotSupportedException();
    public void SetDownloadSource(string packageOrContainerId, string payloadId, string url, string user, string password) => throw new NotSupportedException();
    public void SetVariableNumeric(string name, long value) => throw new NotSupportedException();
    public void SetVariableVersion(string name, long value) => throw new NotSupportedException();
    public void CloseSplashScreen() => throw new NotSupportedException();
    public int Elevate(IntPtr hwndParent) => throw new NotSupportedException();
    public void LaunchApprovedExe(IntPtr hwndParent, string approvedExeForElevationId, string arguments, int waitForInputIdleTimeout) => throw new NotSupportedException();
}

public class ViewModelTests
{
    /// <summary>Joins the view model to a test engine as Burn's host joins the application to Burn.</summary>
    static (MainViewModel, IBootstrapperApplication, RecordingEngine) Start()
    {
        var recording = new RecordingEngine();
        var ba = new ManagedBA();
        // Engine's constructor that wraps the engine interface is non-public, so it is created by
        // reflection and assigned to the application's Engine property, as the host would do.
        var engine = (Engine)Activator.CreateInstance(typeof(Engine), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { recording }, null);
        typeof(BootstrapperApplication).GetProperty("Engine").SetValue(ba, engine);
        return (new MainViewModel(ba), ba, recording);
    }

    [Fact]
    public void InstallPlansAppliesReportsAndCompletes()
    {
        var (vm, ba, engine) = Start();
        // StartExecute takes the install path. Between StartExecute and InstallExecute the view
        // model asks for Detect and Plan Install. The test then plays a successful plan result of
        // 0, which the view model answers with Apply.
        vm.StartExecute("/opt/jalnerio");
        vm.InstallExecute();
        ba.OnPlanComplete(0);
        // Progress for a package id is shown under the package's display name, and the third
        // argument, 50, becomes SetupProgressValue.
        ba.OnExecuteProgress("mosquitto_2.1.2_install_windows_x64.exe", 100, 50);
        Assert.Equal("Installing package: Mosquitto™ MQTT Broker v2.1.2 ...", vm.SetupProgressMessage);
        Assert.Equal(50, vm.SetupProgressValue);
        ba.OnApplyComplete(0, ApplyRestart.None);

        // The path given to StartExecute reaches Burn as the CustomInstallPath variable that the
        // bundle passes on as INSTALLFOLDER.
        Assert.Equal("/opt/jalnerio", engine.Strings["CustomInstallPath"]);
        // Log entries are left out; only the order of the engine requests is checked.
        Assert.Equal(new[] { "Detect", "Plan Install", "Apply" }, engine.Calls.Where(c => !c.StartsWith("Log")));
        Assert.StartsWith("Installation of the JALNERIO Application is completed.", vm.SetupCompletionMessage);
        Assert.True(vm.RestartVisible);
        Assert.False(vm.IsInstallationRunning);
    }

    [Fact]
    public void FailedPlanIsNotApplied()
    {
        var (vm, ba, engine) = Start();
        vm.InstallExecute();
        // A nonzero plan result, here the cancel code, must stop the setup before Apply.
        ba.OnPlanComplete(InstallerDecisions.ErrorCancelled);
        Assert.DoesNotContain("Apply", engine.Calls);
    }

    [Fact]
    public void UninstallIsRefusedWhileTheFirmwareManagerRuns()
    {
        var (vm, ba, engine) = Start();
        // A copy of the sleep program, under the firmware manager's process name, runs for 30
        // seconds, so a process with that name exists during the first uninstall. It is killed and
        // awaited in finally, so the second uninstall finds none and goes on to plan.
        var exe = Path.Combine(Directory.CreateTempSubdirectory("fw").FullName, "RalvaTia");
        File.Copy("/bin/sleep", exe);
        using (var manager = Process.Start(exe, "30"))
        {
            try
            {
                vm.UninstallExecute();
                Assert.StartsWith("The JALNERIO Firmware Manager is currently running.", vm.UninstallationMessage);
                Assert.DoesNotContain("Plan Uninstall", engine.Calls);
            }
            finally { manager.Kill(); manager.WaitForExit(); }
        }

        vm.UninstallExecute();
        Assert.Contains("Plan Uninstall", engine.Calls);
    }

    [Fact]
    public void FailedPlanUnlocksExitAndShowsTheFailure()
    {
        var (vm, ba, engine) = Start();
        vm.InstallExecute();
        // A failed plan ends the setup: exit becomes enabled, the setup counts as completed and no
        // longer running. The completion message carries the same restart notice as the
        // failure-message test.
        ba.OnPlanComplete(InstallerDecisions.ErrorFailNoActionReboot);
        Assert.True(vm.IsExitEnabled);
        Assert.True(vm.IsSetupCompleted);
        Assert.False(vm.IsInstallationRunning);
        Assert.Contains("Windows has to be restarted first", vm.SetupCompletionMessage);
    }
}
