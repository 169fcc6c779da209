/*
 * The HID notification listener: a message-only window on its own thread whose window procedure
 * turns WM_DEVICECHANGE broadcasts into DeviceArrived, DeviceRemovedComplete and
 * DeviceNodesChanged. Start waits until the window exists (its handle is then in m_hNotifyWindow)
 * and rethrows a failure from the thread; Stop closes the window and waits for the thread to end.
 */
using System;
using System.Threading;
using System.ComponentModel;
using System.Runtime.InteropServices;
using static DalviDex.Win32;

namespace DalviDex
{
    public partial class JalnerioMain
    {
        private void StartHidNotificationListener()
        {
            m_evStarted.Reset();
            m_evStopped.Reset();
            m_StartupException = null;
            // A fresh GUID in "N" form gives each start its own class name, so a new registration
            // never clashes with a class still registered under an earlier name.
            m_sWindowClassName = "HidNotificationWindow_" + Guid.NewGuid().ToString("N");
            // The delegate is held in a field because native code keeps only the function pointer
            // taken from it when the class is registered. If nothing managed kept the delegate
            // alive, the garbage collector could free it while Windows still calls the window
            // procedure.
            m_WndProcDelegate = HidNotificationWndProc;
            m_MessageThread = new Thread(HidNotificationMessageLoop) { IsBackground = true, Name = "HidNotificationListener" };
            m_MessageThread.Start();
            // This wait has no timeout. It relies on the thread setting m_evStarted on both the
            // success path and the failure path.
            m_evStarted.Wait();
            if (m_StartupException != null)
            {
                // Clearing the thread reference makes a later Stop return at once, since the
                // failed thread has already ended.
                m_MessageThread = null;
                throw new InvalidOperationException("HID notification listener failed to start", m_StartupException);
            }
        }

        private void StopHidNotificationListener()
        {
            if (m_MessageThread == null)
            {
                return;
            }
            if (m_hNotifyWindow != nint.Zero)
            {
                // The window is closed by posting WM_CLOSE rather than being destroyed here,
                // because DestroyWindow works only on the thread that created the window. WM_CLOSE
                // then leads to WM_DESTROY, which posts the quit message that ends the loop.
                PostMessage(m_hNotifyWindow, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
            }
            // Waiting on the message thread itself would block the loop that has to handle
            // WM_CLOSE. The wait from other threads is capped at five seconds, and the fields
            // below are cleared whether or not the thread has finished.
            if (Thread.CurrentThread != m_MessageThread)
            {
                m_evStopped.Wait(TimeSpan.FromSeconds(5));
            }
            m_MessageThread = null;
            m_hNotifyWindow = nint.Zero;
        }

        private void HidNotificationMessageLoop()
        {
            try
            {
                var windowClass = new WNDCLASSEX
                {
                    cbSize = (uint)Marshal.SizeOf<WNDCLASSEX>(),
                    lpfnWndProc = m_WndProcDelegate,
                    lpszClassName = m_sWindowClassName
                };
                if (RegisterClassEx(ref windowClass) == 0)
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error(), "RegisterClassEx failed");
                }
                // HWND_MESSAGE as the parent creates a message-only window that is never shown, so
                // its style, position and size are all zero.
                var hWnd = CreateWindowEx(0, m_sWindowClassName, string.Empty, 0, 0, 0, 0, 0, HWND_MESSAGE, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                if (hWnd == IntPtr.Zero)
                {
                    // The error code is read before UnregisterClass, which could overwrite it.
                    var error = Marshal.GetLastWin32Error();
                    UnregisterClass(m_sWindowClassName, IntPtr.Zero);
                    throw new Win32Exception(error, "CreateWindowEx failed");
                }
                m_hNotifyWindow = hWnd;
            }
            catch (Exception ex)
            {
                m_StartupException = ex;
                // m_evStopped is set before m_evStarted, so the thread counts as ended by the time
                // the starter wakes and reads the exception.
                m_evStopped.Set();
                m_evStarted.Set();
                return;
            }
            m_evStarted.Set();

            // GetMessage returns 0 for WM_QUIT and -1 on error, so this test ends the loop in both
            // cases.
            while (GetMessage(out MSG msg, IntPtr.Zero, 0, 0) > 0)
            {
                TranslateMessage(ref msg);
                DispatchMessage(ref msg);
            }
            // The class is unregistered only after the loop ends, once its window has been
            // destroyed.
            UnregisterClass(m_sWindowClassName, IntPtr.Zero);
            m_evStopped.Set();
        }

        private IntPtr HidNotificationWndProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            switch (msg)
            {
                case WM_DEVICECHANGE:
                    try
                    {
                        switch (wParam.ToInt32())
                        {
                            case DBT_DEVICEARRIVAL:
                                {
                                    // Handle broadcasts carry no path and are not forwarded.
                                    var devicePath = FSDevNotification.GetAttachedDeviceName(lParam);
                                    if (!string.IsNullOrEmpty(devicePath))
                                    {
                                        DeviceArrived?.Invoke(devicePath);
                                    }
                                }
                                break;
                            case DBT_DEVICEREMOVECOMPLETE:
                                {
                                    var devicePath = FSDevNotification.GetAttachedDeviceName(lParam);
                                    if (!string.IsNullOrEmpty(devicePath))
                                    {
                                        DeviceRemovedComplete?.Invoke(devicePath);
                                    }
                                }
                                break;
                            case DBT_DEVNODES_CHANGED:
                                // This event carries no device data, so subscribers receive an
                                // empty string instead of a path.
                                DeviceNodesChanged?.Invoke(string.Empty);
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Subscriber exceptions are logged here so they do not unwind into the
                        // native message dispatch.
                        LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: HidNotificationWndProc: " + ex.ToString(), true);
                    }
                    // Every WM_DEVICECHANGE returns 1, including event codes without a case above.
                    // None of them reaches DefWindowProc.
                    return new IntPtr(1);
                case WM_CLOSE:
                    DestroyWindow(hWnd);
                    return IntPtr.Zero;
                case WM_DESTROY:
                    PostQuitMessage(0);
                    return IntPtr.Zero;
            }
            // All other messages get default processing, including those sent while CreateWindowEx
            // builds the window.
            return DefWindowProc(hWnd, msg, wParam, lParam);
        }
    }
}
