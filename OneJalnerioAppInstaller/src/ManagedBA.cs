/*
 * Runs the setup window under the Burn engine and keeps a second launch from opening another one.
 * A named mutex, held while the dialog is open, marks the running setup. When the mutex cannot be
 * taken, the code raises the visible window of either named process instead. Launches with
 * /uninstall skip the mutex and always show the window, and every path ends by quitting the engine
 * with code 0.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Diagnostics;
using System.Threading;
using WixSharp;

// Tells the Burn host which class is the bootstrapper application.
[assembly: BootstrapperApplicationAttribute(typeof(ManagedBA))]

public class ManagedBA : BootstrapperApplication
{
    protected override void Run()
    {
        Boolean uninstall = Win32Tools.IsParameterSet("/uninstall");
        MainView view = new MainView(this);

        if (uninstall)
        {
            // Display the install window
            view.ShowDialog();
        }
        else if (ManagedBA.RunMutex.WaitOne(TimeSpan.Zero, true))
        {
            // Display the install window
            view.ShowDialog();
            // The mutex is released only after the dialog closes, so a later launch can take it.
            ManagedBA.RunMutex.ReleaseMutex();
        }
        else
        {
            string installerProcessName = "JalnerioAppInstaller";
            string appProcessName = "JalnerioApp";

            // Another instance of the installer is running. Get the information and then move the app to the foreground.
            // Search the user's processes for either of these two applications. If found check that there's also a main window handle
            // so that we are sure it's visible, then only set it to foreground if it's there.
            var installerProcesses = Process.GetProcessesByName(installerProcessName);
            foreach (Process installerProcess in installerProcesses)
            {
                // A process without a main window handle has nothing to raise, so it is passed
                // over; break stops after the first window raised.
                if (installerProcess.MainWindowHandle != IntPtr.Zero)
                {
                    Win32Tools.WindowToForeground(installerProcess.MainWindowHandle);
                    break;
                }
            }
            var processes = Process.GetProcessesByName(appProcessName);
            foreach (Process process in processes)
            {
                if (process.MainWindowHandle != IntPtr.Zero)
                {
                    Win32Tools.WindowToForeground(process.MainWindowHandle);
                    break;
                }
            }
        }
        Engine.Quit(0);
    }

    private static readonly Mutex RunMutex = new Mutex(false, "03EE05F4-4D3D-4EA8-91DC-6BC592C1392C");
}
