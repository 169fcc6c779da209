/*
 * Wraps one SetupAPI device information list. Initialize creates it for a class GUID,
 * EnumInterfaces reads every interface path in it into the caller's array, and Destroy frees it.
 * Calls must come in that order, and a zero list handle makes the other two return false without
 * calling Windows.
 */
using System;
using System.Runtime.InteropServices;

namespace RalvaTia
{
    class FSSetupApiDeviceInfoSet
    {
        private Guid m_DeviceGuid;
        /// <summary>
        /// Zero when no list exists; set by Initialize and cleared by Destroy.
        /// </summary>
        private IntPtr m_hDeviceInfoSet;

        /* Creates the device information set for the given setup class */
        public bool Initialize(Guid GuidSetupClass, int flags)
        {
            // On a zero or invalid handle, the stored GUID is left as it was and false is returned.
            m_hDeviceInfoSet = Win32.SetupDiGetClassDevs(ref GuidSetupClass, IntPtr.Zero, IntPtr.Zero, flags);
            if (IntPtr.Zero == m_hDeviceInfoSet || new IntPtr(-1) == m_hDeviceInfoSet)
            {
                m_hDeviceInfoSet = IntPtr.Zero;
                return false;
            }

            m_DeviceGuid = GuidSetupClass;
            return true;
        }

        /* Destroys the device information set */
        public bool Destroy()
        {
            if (IntPtr.Zero == m_hDeviceInfoSet)
                return false;

            Win32.SetupDiDestroyDeviceInfoList(m_hDeviceInfoSet);
            m_hDeviceInfoSet = IntPtr.Zero;
            return true;
        }

        /* Gets All the Connected Device Names */
        public bool EnumInterfaces(ref string[] devicePathName)
        {
            // Walks member indexes from 0 until SetupDiEnumDeviceInterfaces fails, writing each
            // path to the same index of devicePathName. The entries are therefore packed from 0,
            // and the array needs a slot for every interface. Returns true once any path has been
            // read.
            IntPtr pDeviceInterfaceDetailData = IntPtr.Zero;
            int nMemberIndex = 0;
            int nBufferSize = 0;
            bool bLastDevice = false;
            bool bEnumInterfaces = false; /* result set to true if an interface was successfully enumerated */
            Win32.SP_DEVICE_INTERFACE_DATA deviceInterfaceData = new Win32.SP_DEVICE_INTERFACE_DATA(); /* Setup API Device Interface Data structure. */

            if (IntPtr.Zero == m_hDeviceInfoSet)
                return false;

            /* Store the structure's size */
            deviceInterfaceData.cbSize = Marshal.SizeOf(typeof(Win32.SP_DEVICE_INTERFACE_DATA));

            // Each pass first asks for the detail size with no buffer, allocates that much, then
            // fills the buffer with a second call.
            do
            {
                /* The function retrieves a SP_DEVICE_INTERFACE_DATA structure */
                if (Win32.SetupDiEnumDeviceInterfaces(m_hDeviceInfoSet, /* SP_DEVINFO_DATA structure. If NULL, doesn't restrict the enum to a specific device information list */
                                                    IntPtr.Zero,
                                                    ref m_DeviceGuid, /* Return device interface information for a specific class of device only. */
                                                    nMemberIndex,
                                                    ref deviceInterfaceData))
                {
                    /* Call the function to get the size of the array */
                    Win32.SetupDiGetDeviceInterfaceDetail(m_hDeviceInfoSet, ref deviceInterfaceData, IntPtr.Zero, 0, ref nBufferSize, IntPtr.Zero);
                    /* Allocate Memory for the Structure and initialize .*/
                    pDeviceInterfaceDetailData = Marshal.AllocHGlobal(nBufferSize);
                    // cbSize of the detail structure has to match the native layout: 8 on 64-bit,
                    // and on 32-bit 4 plus one character, which is 6 with Unicode. The path itself
                    // starts right after this 4-byte field.
                    Marshal.WriteInt32(pDeviceInterfaceDetailData, (IntPtr.Size == 4) ? (4 + Marshal.SystemDefaultCharSize) : 8);

                    /* Call again the function besides this one returns the required buffer size. */
                    Win32.SetupDiGetDeviceInterfaceDetail(m_hDeviceInfoSet, ref deviceInterfaceData, pDeviceInterfaceDetailData, nBufferSize, ref nBufferSize, IntPtr.Zero);

                    try
                    {
                        /* Convert the IntPrt to a physical class name. */
                        IntPtr pdevicePathName = new IntPtr(pDeviceInterfaceDetailData.ToInt64() + 4); //add 4 bytes to pointer
                        // PtrToStringAuto reads up to the terminating null, in the platform's
                        // default character set.
                        devicePathName[nMemberIndex] = Marshal.PtrToStringAuto(pdevicePathName);
                        bEnumInterfaces = true;
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        if (pDeviceInterfaceDetailData != IntPtr.Zero)
                        {
                            Marshal.FreeHGlobal(pDeviceInterfaceDetailData);
                        }
                    }
                }
                else
                    bLastDevice = true; /* if it is already the last connected device */

                nMemberIndex++;
            } while (!bLastDevice); /* no more devices */
            return bEnumInterfaces;
        }
    }
}
