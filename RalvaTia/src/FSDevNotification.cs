/*
 * Static wrappers over SetupAPI enumeration and RegisterDeviceNotification. FindDeviceFromGuid
 * lists the present interfaces of one class through FSSetupApiDeviceInfoSet. The Subscribe methods
 * register a window for interface-class or per-handle notifications and return a handle that the
 * matching Unsubscribe method releases. GetAttachedDeviceName reads the device path out of a
 * broadcast structure. The class keeps no state, and callers own the handles it returns.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace RalvaTia
{
    class FSDevNotification
    {
        /* Get The List of Connected JalnerioDevices */
        internal static bool FindDeviceFromGuid(Guid GuidSetupClass, ref string[] devicePathName)
        {
            // The result of Initialize is not checked; with a zero list handle, EnumInterfaces and
            // Destroy both return false. The method returns true only when at least one path was
            // written, and Destroy runs whether or not anything was found.
            FSSetupApiDeviceInfoSet deviceInfoSet = new FSSetupApiDeviceInfoSet();
            bool bResult = false;

            /* Create a new deviceInfoSet */
            deviceInfoSet.Initialize(GuidSetupClass, Win32.DIGCF_DEVICEINTERFACE | Win32.DIGCF_PRESENT);

            /* Enumerate All connected device in the system and return if it finds a match */
            bResult = deviceInfoSet.EnumInterfaces(ref devicePathName);

            /* Destroy the device information set and free all associated memory */
            deviceInfoSet.Destroy();

            return bResult;
        }

        /* Initializes the functions of the class... Must be called first */
        internal static bool SubscribeDeviceInterface(IntPtr formHandle, Guid classGuid, out IntPtr hDeviceInterface )
        {
            // Builds the interface filter in unmanaged memory and passes it with flag 0, the
            // window-handle form, so notifications arrive at formHandle as messages. The buffer is
            // freed in finally once the call has returned. The result is false when the returned
            // notification handle is zero.
            IntPtr pDeviceInterfaceData = IntPtr.Zero;
            Win32.DEV_BROADCAST_DEVICEINTERFACE devHid = new Win32.DEV_BROADCAST_DEVICEINTERFACE();
            int nSize = 0;
            bool bResult = true;

            hDeviceInterface = IntPtr.Zero;

            /* get the size, in bytes of the required structure */
            try
            {
                /* get the size, in bytes of the required structure */
                nSize = Marshal.SizeOf(devHid);
                /* configure the structure */
                devHid.dbcc_size = nSize;
                // Device-interface type together with the class GUID limits notifications to
                // interfaces of that class.
                devHid.dbcc_devicetype = Win32.DEVTYP_DEVICEINTERFACE;
                devHid.dbcc_reserved = 0;
                devHid.dbcc_classguid = classGuid;

                pDeviceInterfaceData = Marshal.AllocHGlobal(nSize);
                Marshal.StructureToPtr(devHid, pDeviceInterfaceData, true);
				// Code from MSDN states for WM_DEVICECHANGE messages
				//   "You can also register handles to other device types, such as file handles."
				// 
				//   https://docs.microsoft.com/en-us/windows/win32/devio/registering-for-device-notification
				//                     
				hDeviceInterface = Win32.RegisterDeviceNotification(formHandle, pDeviceInterfaceData, 0);

                Marshal.PtrToStructure(pDeviceInterfaceData, devHid);

                if (hDeviceInterface == IntPtr.Zero)
                {
                    bResult = false;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (pDeviceInterfaceData != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pDeviceInterfaceData);
                    pDeviceInterfaceData = IntPtr.Zero;
                }
            }

            return bResult;
        }

        /* Terminate the RegisterDeviceNotification() function */
        internal static bool UnsubscribeDeviceInterface(ref IntPtr hDeviceInterface)
        {
            // A zero handle returns false without calling Windows. Otherwise the caller's handle
            // is zeroed whether or not unregistering succeeds, so a repeated call returns false.
            try
            {
                /* Unsubscribe from the events */
                if (IntPtr.Zero == hDeviceInterface)
                    return false;
                else
                {
                    var bResult = Win32.UnregisterDeviceNotification(hDeviceInterface);
                    hDeviceInterface = IntPtr.Zero;
                    if (bResult)
                        return true;
                    else
                        return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /* Retrieve the device name from the received buffer */
        internal static string GetAttachedDeviceName(IntPtr lParam)
        {
            // Returns an empty string for a zero lParam, or for a broadcast that is not a device
            // interface. Any exception is rethrown to the caller.
            int nStringSize;
            string strDevicePath = string.Empty;

            try
            {
                Win32.DEV_BROADCAST_DEVICEINTERFACE_1 deviceInterface = new Win32.DEV_BROADCAST_DEVICEINTERFACE_1();
                Win32.DEV_BROADCAST_HDR hdr = new Win32.DEV_BROADCAST_HDR();

                if (lParam == IntPtr.Zero)
                    return strDevicePath;

                Marshal.PtrToStructure(lParam, hdr);
                if (hdr.dbch_devicetype == Win32.DEVTYP_DEVICEINTERFACE)
                {
                    /* it returns \\?\hid#vid_0eb7&pid_0e05#8&23277159&0&0000#{5c3b6b97-ef45-4f70-a42a- 0f05658db3f0} */
                    nStringSize = Convert.ToInt32((hdr.dbch_size - 32) / 2); /* (total size - 32(size of uint32 + guid)) */
                    // With dbch_size 160 the count is (160 - 32) / 2 = 64 characters. The array
                    // gets 65 slots so the marshaller has room, and the string is built from the
                    // first 64.
                    deviceInterface.dbcc_name = new char[nStringSize + 1];
                    Marshal.PtrToStructure(lParam, deviceInterface);
                    strDevicePath = new string(deviceInterface.dbcc_name, 0, nStringSize);
                }
            }
            catch (Exception)
            {
                throw;
            }
            return strDevicePath;
        }

        /// <summary>
        /// Registers the window for notifications about one open device handle. The raw handle is
        /// taken without adding a reference, so hDevice has to stay open while the registration is
        /// in use. Errors are logged and give false, and the filter buffer is freed in every case.
        /// </summary>
        internal static bool SubscribeDeviceHandle(IntPtr hMainForm, SafeFileHandle hDevice, out IntPtr hDevicehandle)
        {
            Win32.DEV_BROADCAST_HANDLE devHandle = new Win32.DEV_BROADCAST_HANDLE();
            IntPtr pDeviceInterfaceData = IntPtr.Zero;
            bool bResult = true;
            int nSize = 0;

            hDevicehandle = IntPtr.Zero;

            /* get the size, in bytes of the required structure */
            try
            {
                devHandle.dbch_devicetype = Win32.DEVTYP_HANDLE; /* DBT_DEVTYP_HANDLE */
                devHandle.dbch_reserved = 0;                    /* Reserved */
                devHandle.dbch_nameoffset = 0;                  /* Name offset from beginning */
                devHandle.dbch_handle = hDevice.DangerousGetHandle();        /* Handle to the device */
                // hDevicehandle was zeroed above, so this field is written as zero.
                devHandle.dbch_hdevnotify = hDevicehandle;      /* Points to future notification handle (reserved in winuser.h)*/

                /* get the size, in bytes of the required structure */
                nSize = Marshal.SizeOf(devHandle);
                // The size has to be stored in the structure after measuring it and before copying
                // it out.
                devHandle.dbch_size = nSize;

                pDeviceInterfaceData = Marshal.AllocHGlobal(nSize);
                Marshal.StructureToPtr(devHandle, pDeviceInterfaceData, true);


                hDevicehandle = Win32.RegisterDeviceNotification(hMainForm, pDeviceInterfaceData, 0);

                if (hDevicehandle == IntPtr.Zero)
                {
                    bResult = false;
                }
                else
                {
                    bResult = true;
                }
            }
            catch (Exception Ex)
            {
                bResult = false;
                UtilLogger.Log(Ex.Message);
            }
            finally
            {
                if (pDeviceInterfaceData != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pDeviceInterfaceData);
                    pDeviceInterfaceData = IntPtr.Zero;
                }
            }

            return bResult;
        }

        /// <summary>
        /// A zero handle returns false at once. The handle arrives by value, so zeroing it here
        /// does not touch the caller's copy, and the caller has to drop it.
        /// </summary>
        internal static bool UnsubscribeDeviceHandle(IntPtr hDevicehandle)
        {
            if (IntPtr.Zero == hDevicehandle)
                return false;

            /* Unsubscribe from the events */
            bool bResult = Win32.UnregisterDeviceNotification(hDevicehandle);
            /* Last seen error = 6 (ERROR_INVALID_HANDLE) */
            hDevicehandle = IntPtr.Zero;
            if (bResult)
                return true;
            else
                return false;
        }

    }
}
