/*
 * Tracks HID device interfaces whose symbolic link names contain "0eb7" and works out a console
 * mode from a link's PID. The constructor subscribes the given window to HID interface
 * notifications and fills the list from devices already present. Afterwards, OnDeviceChange takes
 * the wParam and lParam of a device-change message, adds or removes links, and reports the mode
 * through its ref parameters. FindProductId searches the list, and CleanUp empties it and ends the
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using JalnerioSdkDll;

namespace RalvaTia
{
    public class FSContainerDevice
    {
        /// <summary>
        /// Holds full symbolic link names, not bare product IDs, and every match against them
        /// ignores case.
        /// </summary>
        protected List<string> m_listProductId;
        protected IntPtr m_frmMainHandle;
        /// <summary>
        /// Notification handle returned by SubscribeDeviceInterface and released by CleanUp.
        /// </summary>
        protected IntPtr m_hDeviceInterface;

        public FSContainerDevice(IntPtr hFrmMainHandle)
        {
            m_listProductId = new List<string>();
            m_hDeviceInterface = IntPtr.Zero;
            m_frmMainHandle = hFrmMainHandle;
            // The list and window handle must be set before this call, because it subscribes with
            // the handle and adds to the list.
            AttachedDeviceGet();
        }

        /* Retrieve the latest Connected Jalnerio HID PIDs */
        public void OnDeviceChange(int msg, IntPtr wParam, IntPtr lParam, ref int DeviceMode, ref bool bJalnerioDeviceDetected, ref uint XboSwType)
        {
            string strInfo = string.Empty;
            int nDevType = 0;

            Win32.DEV_BROADCAST_HDR hdr = new Win32.DEV_BROADCAST_HDR();
            // Without an lParam the header is not read and nDevType stays 0, so the query-remove
            // and remove-complete branches do nothing.
            if (lParam != IntPtr.Zero)
            {
                hdr = (Win32.DEV_BROADCAST_HDR)Marshal.PtrToStructure(lParam, typeof(Win32.DEV_BROADCAST_HDR));
                nDevType = hdr.dbch_devicetype;
                UtilLogger.Log("OnDeviceChange: DevBoadcastHdr.dbch_devicetype = " + nDevType.ToString());
            }

            switch (wParam.ToInt32())
            {
                case Win32.DBT_DEVICEARRIVAL:
                    {
                        // The name is empty for broadcasts that are not device interfaces, and an
                        // empty name fails RegisterDevice.
                        strInfo = FSDevNotification.GetAttachedDeviceName(lParam);
                        UtilLogger.Log(">> OnDeviceChange::DBT_DEVICEARRIVAL: " + strInfo);
                        // DeviceMode and bJalnerioDeviceDetected change only when the link is
                        // accepted. A refused link leaves both as the caller set them.
                        if (RegisterDevice(strInfo))
                        {
                            bJalnerioDeviceDetected = true;
                            DeviceMode = DeviceModeGet(strInfo, ref XboSwType);
                        }
                        UtilLogger.Log("<< OnDeviceChange::DBT_DEVICEARRIVAL");
                    }
                    break;
                // Only logs; the list is not changed until removal completes.
                case 0x8001: /* DBT_DEVICEQUERYREMOVE */
                    {
                        if (Win32.DEVTYP_HANDLE == nDevType)
                        {
                            UtilLogger.Log(">> OnDeviceChange::DBT_DEVICEQUERYREMOVE" + strInfo);
                            var v = (Win32.DEV_BROADCAST_HANDLE)Marshal.PtrToStructure(lParam, typeof(Win32.DEV_BROADCAST_HANDLE));
                            UtilLogger.Log("<< OnDeviceChange::DBT_DEVICEQUERYREMOVE");
                        }
                    }
                    break;
                case Win32.DBT_DEVICEREMOVECOMPLETE:
                    {
                        if (nDevType == Win32.DEVTYP_DEVICEINTERFACE)
                        {
                            strInfo = FSDevNotification.GetAttachedDeviceName(lParam);
                            UtilLogger.Log(">> OnDeviceChange::DBT_DEVICEREMOVECOMPLETE: " + strInfo);
                            UnregisterDevice(strInfo);
                            // The mode is worked out from the removed link itself, so DeviceMode
                            // reflects the device that left, not one still in the list.
                            if (strInfo.ToLower().Contains("0eb7"))
                                DeviceMode = DeviceModeGet(strInfo, ref XboSwType);
                            UtilLogger.Log("<< OnDeviceChange::DBT_DEVICEREMOVECOMPLETE");
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Fills a 128-slot array with the present HID interface paths. EnumInterfaces writes them
        /// from index 0 without gaps, so the count of non-null entries gives the range to register.
        /// </summary>
        public void AttachedDeviceGet()
        {
            string[] strAttachedDeviceName = new string[128];
            int i = 0;
            Guid HidGuid = Guid.Empty;
            int nDevice = 0;

            Win32.HidD_GetHidGuid(ref HidGuid);
            FSDevNotification.SubscribeDeviceInterface(m_frmMainHandle, HidGuid, out m_hDeviceInterface);
            if (FSDevNotification.FindDeviceFromGuid(HidGuid, ref strAttachedDeviceName))
            {
                nDevice = strAttachedDeviceName.Count(x => x != null);
                for (i = 0; i < nDevice; i++)
                {
                    RegisterDevice(strAttachedDeviceName[i]);
                }
            }
        }

        /// <summary>
        /// Removes the first entry equal to the link, ignoring case; an unknown link is ignored.
        /// </summary>
        private void UnregisterDevice(string SymbolicLinkName)
        {
            int nIndex = 0;
            foreach (string item in m_listProductId)
            {
                if (String.Compare(SymbolicLinkName, item, true) == 0)
                {
                    // The break is required: continuing the foreach after RemoveAt would throw,
                    // because the list has changed.
                    m_listProductId.RemoveAt(nIndex);
                    break;
                }
                else
                    nIndex++;
            }

            return;
        }
        /// <summary>
        /// Accepts a link only if it contains "0eb7" and is not the col02 or col03 collection.
        /// Accepted links are appended even when already present.
        /// </summary>
        private bool RegisterDevice(string strSymbolicLinkName)
        {
            if (strSymbolicLinkName.ToLower().Contains("0eb7") == false)
                return false;

            if (strSymbolicLinkName.ToLower().Contains("col02")
                || strSymbolicLinkName.ToLower().Contains("col03"))
                return false; /* ignore col02 since HIDSDI does not work with it */

            m_listProductId.Add(strSymbolicLinkName);
            return true;
        }

        /// <summary>
        /// The four characters after "pid_" are read as hex. From
        /// "\\?\hid#vid_0eb7&amp;pid_0e05#..." strPid is "0e05", and 0xE05 lies in 0xE04 to 0xE9F,
        /// so the mode is PS. "0f03" gives XBO, with the type chosen by its last digit, '3'. The
        /// decimal PIDs 42752 and 42753 give PC_USB_SW, 42754 gives the other USB mode, and
        /// anything else gives PC.
        /// </summary>
        private int DeviceModeGet(string strSymbolicLinkName, ref uint XboSwType)
        {
            int nDeviceMode = FirmwareManager.MODE_PID.PC;
            // Reset first, so links that are not Xbox still return this type.
            XboSwType = JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRUHX;

            int nIndex = strSymbolicLinkName.ToLower().IndexOf("pid");
            string strPid = strSymbolicLinkName.Substring(nIndex + 4, 4);   //extract the 4 char and cast to int
            UtilLogger.Log("FWheelEnumerator::DeviceModeGet strPid: " + strPid);
            int nPid = int.Parse(strPid, System.Globalization.NumberStyles.HexNumber);
            if ((nPid >= 0xF00) && (nPid < 0xFA0))
            {
                //up to 0xF9F definitely belongs to xbox wheels
                if ('0' == strPid[3])
                    XboSwType = JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRUHX;
                else if ('1' == strPid[3])
                    XboSwType = JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRP1X;
                else if ('2' == strPid[3])
                    XboSwType = JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRUHX; /* Not yet defined a type so the XBO Stick type will be taken */
                else if ('3' == strPid[3])
                    XboSwType = JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLSWGT3;
                else if ('4' == strPid[3])
                    XboSwType = JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRFORMV2;
                else
                    XboSwType = JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRUHX;

                nDeviceMode = FirmwareManager.MODE_PID.XBO;
            }
            else if ((nPid >= 0xE04) && (nPid < 0xEA0))
            {
                //up to 0xE9F definitely belongs to ps wheels
                nDeviceMode = FirmwareManager.MODE_PID.PS;
            }
            else if (nPid == 42752 || nPid == 42753)
            {
                nDeviceMode = FirmwareManager.MODE_PID.PC_USB_SW;
            }
            else if (nPid == 42754)
            {
                nDeviceMode = FirmwareManager.MODE_PID.PC_USB_SW_BENTLEY;
            }
            else
                nDeviceMode = FirmwareManager.MODE_PID.PC; //all other PIDs seem to be default

            return nDeviceMode;
        }

        /// <summary>
        /// A substring test that ignores case, so "pid_0e05" matches any listed link containing it.
        /// An empty argument matches whenever the list has an entry.
        /// </summary>
        public bool FindProductId(string ProductId)
        {
            bool isPresent = false;
            string strProductIdInvariant = ProductId.ToLower();
            foreach (string item in m_listProductId)
            {
                if (item.ToLower().Contains(strProductIdInvariant))
                {
                    isPresent = true;
                    break;
                }
            }
            return isPresent;
        }

        /// <summary>
        /// Empties the list and releases the notification. The handle comes back zeroed, so a
        /// second call finds nothing to release.
        /// </summary>
        public void CleanUp()
        {
            m_listProductId.Clear();
            FSDevNotification.UnsubscribeDeviceInterface(ref m_hDeviceInterface);
            m_hDeviceInterface = IntPtr.Zero;
        }
    }
}
