/*
 * Registers a window handle for Win32 device-change broadcasts and reads those broadcasts back.
 * FindDeviceFromGuid lists the interface paths of a device class through FSSetupApiDeviceInfoSet.
 * SubscribeDeviceInterface asks for arrival and removal messages for a whole class, while
 * SubscribeDeviceHandle asks for messages about one opened device. Each subscribe call returns a
 * notification handle that the caller must later pass to the matching unsubscribe call.
 * GetAttachedDeviceName turns a message's lParam back into a device path.
 */
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
namespace DalviDex;
public class FSDevNotification
{
    internal static bool FindDeviceFromGuid(Guid GuidSetupClass, ref string[] devicePathName)
    {
        var setupDi = new FSSetupApiDeviceInfoSet();
        // Only interfaces of devices that are currently present are listed, and the info set is
        // destroyed after enumeration whatever the result.
        setupDi.Initialize(GuidSetupClass, (int)(DeviceInterfaces.DeviceInterfaces | DeviceInterfaces.Present));
        var ret = setupDi.EnumInterfaces(ref devicePathName);
        setupDi.Destroy();
        return ret;
    }
    internal static bool SubscribeDeviceInterface(IntPtr formHandle, Guid classGuid, out IntPtr hDeviceInterface)
    {
        var pDevBroadcast = IntPtr.Zero;
        var recipientHandle = formHandle;
        var broadcastInterface = new Win32.DEV_BROADCAST_DEVICEINTERFACE();
        var result = true;
        hDeviceInterface = IntPtr.Zero;
        try
        {
            // dbcc_size must hold the marshalled size of the structure, so the size is measured
            // before the structure is copied to unmanaged memory for the Win32 call.
            var bufferSize = Marshal.SizeOf(broadcastInterface);
            broadcastInterface.dbcc_size = bufferSize;
            broadcastInterface.dbcc_devicetype = Win32.DBT_DEVTYP_DEVICEINTERFACE;
            broadcastInterface.dbcc_reserved = 0;
            broadcastInterface.dbcc_classguid = classGuid;
            pDevBroadcast = Marshal.AllocHGlobal(bufferSize);
            Marshal.StructureToPtr(broadcastInterface, pDevBroadcast, true);
            hDeviceInterface = Win32.RegisterDeviceNotification(recipientHandle, pDevBroadcast, Win32.DEVICE_NOTIFY_WINDOW_HANDLE);
            Marshal.PtrToStructure(pDevBroadcast, broadcastInterface);
            if (hDeviceInterface == IntPtr.Zero)
            {
                result = false;
            }
        }
        catch (Exception)
        {
        }
        finally
        {
            // The unmanaged copy is freed on every path once the registration call has returned,
            // including when registration failed or threw.
            if (pDevBroadcast != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(pDevBroadcast);
                pDevBroadcast = IntPtr.Zero;
            }
        }
        return result;
    }
    internal static bool UnsubscribeDeviceInterface(ref IntPtr hDeviceInterface)
    {
        try
        {
            // A zero handle means nothing is registered, so false is returned without a Win32
            // call; after unregistering, the ref argument is cleared, so a second call on the same
            // field returns false and does nothing.
            if (hDeviceInterface == IntPtr.Zero)
            {
                return false;
            }
            var ret = Win32.UnregisterDeviceNotification(hDeviceInterface);
            hDeviceInterface = IntPtr.Zero;
            return ret;
        }
        catch (Exception)
        {
            return false;
        }
    }
    internal static string GetAttachedDeviceName(IntPtr lParam)
    {
        int iDeviceNameSize;
        var devName = string.Empty;
        try
        {
            var devInterface = new Win32.DEV_BROADCAST_DEVICEINTERFACE_1();
            var devHeader = new Win32.DEV_BROADCAST_HDR();
            if (lParam == IntPtr.Zero)
            {
                return devName;
            }
            Marshal.PtrToStructure(lParam, devHeader);
            // Only device-interface broadcasts carry a path; every other device type gives an
            // empty string.
            if (devHeader.dbch_devicetype == Win32.DBT_DEVTYP_DEVICEINTERFACE)
            {
                // The name length in chars comes from the total size: a dbch_size of 100 gives
                // (100 - 32) / 2 = 34 characters, which are read into a 35-char buffer and cut
                // back to 34.
                iDeviceNameSize = Convert.ToInt32((devHeader.dbch_size - 32) / 2);
                devInterface.dbcc_name = new string('\0', iDeviceNameSize + 1).ToCharArray();
                Marshal.PtrToStructure(lParam, devInterface);
                devName = new string(devInterface.dbcc_name, 0, iDeviceNameSize);
            }
        }
        catch (Exception)
        {
            throw;
        }
        return devName;
    }
    internal static bool SubscribeDeviceHandle(IntPtr hMainForm, SafeFileHandle hDevice, out IntPtr hDevicehandle)
    {
        var devHandle = new Win32.DEV_BROADCAST_HANDLE();
        var pDevBroadcast = IntPtr.Zero;
        var result = true;
        hDevicehandle = IntPtr.Zero;
        try
        {
            devHandle.dbch_devicetype = Win32.DBT_DEVTYP_HANDLE;
            devHandle.dbch_reserved = 0;
            devHandle.dbch_nameoffset = 0;
            // The raw handle is passed without adding a reference, so the SafeFileHandle has to
            // stay open for as long as the registration exists.
            devHandle.dbch_handle = hDevice.DangerousGetHandle();
            devHandle.dbch_hdevnotify = hDevicehandle;
            var bufferSize = Marshal.SizeOf(devHandle);
            devHandle.dbch_size = bufferSize;
            pDevBroadcast = Marshal.AllocHGlobal(bufferSize);
            Marshal.StructureToPtr(devHandle, pDevBroadcast, true);
            hDevicehandle = Win32.RegisterDeviceNotification(hMainForm, pDevBroadcast, Win32.DEVICE_NOTIFY_WINDOW_HANDLE);
            if (hDevicehandle == IntPtr.Zero)
            {
                result = false;
            }
            else
            {
                result = true;
            }
        }
        catch (Exception)
        {
            result = false;
        }
        finally
        {
            if (pDevBroadcast != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(pDevBroadcast);
                pDevBroadcast = IntPtr.Zero;
            }
        }
        return result;
    }
    internal static bool UnsubscribeDeviceHandle(IntPtr hDevicehandle)
    {
        // For a zero handle this returns false; otherwise it returns the result of
        // UnregisterDeviceNotification.
        if (hDevicehandle == IntPtr.Zero)
        {
            return false;
        }
        var ret = Win32.UnregisterDeviceNotification(hDevicehandle);
        hDevicehandle = IntPtr.Zero;
        return ret;
    }
}
