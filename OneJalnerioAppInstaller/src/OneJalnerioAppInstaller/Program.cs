/*
 * Builds the Burn bundle executable. The chain holds three prerequisite installers and the product
 * MSI, and the bundle uses this same assembly as its managed UI. Four registry searches fill the
 * variables that the prerequisites' detect conditions test, so an installed prerequisite is
 * skipped. The MSI's install folder comes from the CustomInstallPath variable that MainViewModel
 * sets at run time.
 */
using System;
using System.Xml.Linq;
using WixSharp;
using WixSharp.Bootstrapper;

using File = System.IO.File;

namespace OneJalnerioAppInstaller
{
    class Program
    {
        static void Main()
        {

            // Package files are read relative to the working directory when Build runs and are
            // embedded because each package sets Compressed.
            string dotNetPkg = @".\Resources\dotnet-runtime-8.0.28-win-x86.exe";

            string mosquittoPkg = @".\Resources\mosquitto-2.1.2-install-windows-x64.exe";

            string vcRedistPkg = @".\Resources\VC_redist_14.51.36247.x64.exe";

            string jalnerioDrv = @".\Resources\Jalnerio_64_driver.msi";

            string jalnerioApp = "JalnerioApp";


            // Chain order is install order: the .NET runtime, the MQTT broker, the VC++ runtime,
            // then the product MSI. Uninstall runs in reverse.
            var chain = new ChainItem[] {


                new ExePackage(dotNetPkg)
                {
                    // Permanent packages stay behind when the bundle is uninstalled. Detection is
                    // skipped when both the 8.0.28 runtime entry exists and the version is at least v8.0.28.
                    InstallCommand = "/install /quiet /norestart",
                    RepairCommand = "/repair /quiet /norestart",
                    UninstallCommand = "/uninstall /quiet /norestart",
                    DetectCondition = "DotNetRuntime8X86Exists AND DotNetRuntime8X86Version >= v8.0.28",
                    Compressed = true,
                    Permanent = true
                },

                // Counts as present once the bundle is installed, so it is removed with the bundle.
                new ExePackage(mosquittoPkg)
                {
                    InstallCommand = "/S",
                    RepairCommand = "/S",
                    UninstallCommand = "/S",
                    DetectCondition = "WixBundleInstalled",
                    Compressed = true
                },

                new ExePackage(vcRedistPkg)
                {
                    InstallCommand = "/install /quiet /norestart",
                    RepairCommand = "/repair /quiet /norestart",
                    UninstallCommand = "/uninstall /quiet /norestart",
                    DetectCondition = @"VcInstalled = 1 AND VcVersion >= v14.51.36247.00",

                    Compressed = true,
                    Permanent = true
                },

                new MsiPackage(jalnerioDrv)
                {
                    Id = "JalnerioApplication",
                    AttributesDefinition = "InstallCondition=1",

                    MsiProperties = "INSTALLFOLDER=[CustomInstallPath];WIXUI_INSTALLDIR=[CustomInstallPath]",

                    DisplayInternalUI = false,
                    Compressed = true,
                    Permanent = false,
                    Vital = true
                },
            };


            // Version comes from AppVersion, the same value MainViewModel compares installed
            // versions against. DisableModify hides the Change option in Apps and Features.
            var bootstrapper =
                    new Bundle(jalnerioApp, chain)
                    {
                        Version = new Version(AppVersion),
                        UpgradeCode = new Guid("D53872BE-1F3E-4387-813D-043C9B342A21"),
                        Manufacturer = "Example Peripherals",
                        IconFile = @".\Images\Jalnerio.ico",
                        DisableModify = "yes",
                        Application = new ManagedBootstrapperApplication("%this%"),
                        Variables = Variables.ToStringVariables("CustomInstallPath=todo")
                    };

            // Util is required for the util:RegistrySearch elements added below.
            bootstrapper.Include(WixExtension.Util);

            //Create fragments
            bootstrapper.AddWixFragment("Wix/Bundle", XElement.Parse(@"
                                <util:RegistrySearch
                                    xmlns:util='http://schemas.microsoft.com/wix/UtilExtension'
                                    Id='SearchDotNetRuntime8X86Exists'
                                    Root='HKLM'
                                    Key='SOFTWARE\WOW6432Node\dotnet\Setup\InstalledVersions\x86\sharedfx\Microsoft.NETCore.App'
                                    Value='8.0.28'
                                    Variable='DotNetRuntime8X86Exists'
                                    Result='exists'
                                    Win64='yes' />"));

            // Fills DotNetRuntime8X86Version from the Version value. The detect condition compares
            // it as a version, e.g. 8.0.30 passes and 8.0.20 does not.
            bootstrapper.AddWixFragment("Wix/Bundle", XElement.Parse(@"
                                <util:RegistrySearch
                                    xmlns:util='http://schemas.microsoft.com/wix/UtilExtension'
                                    Id='SearchDotNetRuntime8X86Version'
                                    Root='HKLM'
                                    Key='SOFTWARE\WOW6432Node\dotnet\Setup\InstalledVersions\x86\sharedhost'
                                    Value='Version'
                                    Variable='DotNetRuntime8X86Version'
                                    Result='value'
                                    Win64='yes' />"));

            // Fills VcInstalled; the VC++ detect condition needs it to equal 1.
            bootstrapper.AddWixFragment("Wix/Bundle", XElement.Parse(@"
                                <util:RegistrySearch
                                    xmlns:util='http://schemas.microsoft.com/wix/UtilExtension'
                                    Id='SearchVcInstalled'
                                    Root='HKLM'
                                    Key='SOFTWARE\Microsoft\VisualStudio\14.0\VC\Runtimes\x64'
                                    Value='Installed'
                                    Variable='VcInstalled'
                                    Result='value'
                                    Win64='yes' />"));

            // Fills VcVersion, which must be at least v14.51.36247.00 for the VC++ package to
            // count as present.
            bootstrapper.AddWixFragment("Wix/Bundle", XElement.Parse(@"
                                <util:RegistrySearch
                                    xmlns:util='http://schemas.microsoft.com/wix/UtilExtension'
                                    Id='SearchVcVersion'
                                    Root='HKLM'
                                    Key='SOFTWARE\Microsoft\VisualStudio\14.0\VC\Runtimes\x64'
                                    Value='Version'
                                    Variable='VcVersion'
                                    Result='value'
                                    Win64='yes' />"));

            // Compiles the bundle into the named executable.
            bootstrapper.Build("JalnerioAppInstaller.exe");

        }

        /// <summary>
        /// Public and static so MainViewModel can read it at run time.
        /// </summary>
        public static string AppVersion = "1.7.2.3";

    }
}
