/*
 * Represents one attached wheel by its HID device path, and keeps a list of such wheels for a
 * notification window. FSHidContainer's constructor first runs two registry-driven repairs through
 * an external setup helper, then subscribes the window to HID interface arrivals and creates an
 * FSHid for each matching path. RegisterDevice and UnregisterDevice add and remove wheels by path
 * after that. Each FSHid opens its main top-level collection, opens a second one on
 * multi-collection devices, and may start the filter install first. Release and CleanUp close the
 * collections and registrations.
 */
using Microsoft.Win32.SafeHandles;
using Microsoft.Win32;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace DalviDex;

public class FSHid
{
    public FSHidTopLevelCollection Col01 { get; private set; }
    public FSHidTopLevelCollection ColFF { get; private set; }
    /// <summary>
    /// Holds the notification handle from SubscribeDeviceHandle for Col01; it stays zero when the
    /// subscription did not happen or failed.
    /// </summary>
    nint m_DeviceNotificationHandle = IntPtr.Zero;

    /// <summary>
    /// Create instance of class
    /// </summary>
    /// <param name="strSymbolicLinkName">Symbolik link name from windows device tree creation event</param>
    public FSHid(string strSymbolicLinkName)
    {
        try
        {
            Col01 = null;
            ColFF = null;
            SymbolicLinkName = strSymbolicLinkName;
            // The filter install runs when IsLowerFilterDriverInstalled returns false, which
            // happens when the PID value is nonzero or the key cannot be read, and only when the
            // wheel is in neither PlayStation nor Xbox mode.
            if (!IsLowerFilterDriverInstalled(ProductId) && !IsModePlayStation && !IsModeXbox)
            {
                SoftwareFirstInstallExecute(ProductId);
            }
            HasMultiTopLevelCollection = FSUtil.HasTopLevelCollection2(strSymbolicLinkName);
            Col01 = new FSHidTopLevelCollection(strSymbolicLinkName);
            if (HasMultiTopLevelCollection)
            {
                // The second collection's path is derived from the main one: the path is
                // lowercased, col01 becomes col03 and 0000# becomes 0002#, so
                // ...&col01#...#0000#{guid} turns into ...&col03#...#0002#{guid}.
                var ffbName = strSymbolicLinkName.ToLower().Replace("col01", "col03").ToLower().Replace("0000#", "0002#");
                ColFF = new FSHidTopLevelCollection(ffbName);
            }
        }
        catch (Exception ex)
        {
            // On failure the object is still created, keeping whatever collections were opened
            // before the exception; both stay null if the exception came before Col01 was created.
            FSUtil.Log("FSHid FSHid failed! " + ex.ToString());
        }
    }
    /// <summary>
    /// Release FSHid
    /// This must be called when unplug wheel 
    /// </summary>
    public void Release()
    {
        try
        {
            if (Col01 != null)
            {
                Col01.Release();
            }
            if (ColFF != null)
            {
                ColFF.Release();
            }
        }
        catch (Exception ex)
        {
            FSUtil.Log("FSHid Release failed! " + ex.ToString());
        }
    }
    internal void EvtDeviceNotificationSubscribe(nint hMainForm)
    {
        try
        {
            if (Col01 != null)
            {
                // Handle notifications are tied to the open Col01 handle, so Col01 has to stay
                // open until EvtDeviceNotificationUnsubscribe has run.
                FSDevNotification.SubscribeDeviceHandle(hMainForm, Col01.DeviceHandle, out m_DeviceNotificationHandle);
            }
        }
        catch (Exception ex)
        {
            FSUtil.Log("FSHid EvtDeviceNotificationSubscribe failed! " + ex.ToString());
        }
    }
    internal void EvtDeviceNotificationUnsubscribe()
    {
        FSDevNotification.UnsubscribeDeviceHandle(m_DeviceNotificationHandle);
    }
    /// <summary>
    /// SymbolicLinkName
    /// </summary>
    public string SymbolicLinkName { get; private set; }
    /// <summary>
    /// to determine if device has multiple top level collections
    /// all Jalnerio base stations have since 2023
    /// </summary>
    public bool HasMultiTopLevelCollection { get; private set; }
    public static bool IsLowerFilterDriverInstalled(int pid)
    {
        try{
            // The value name is the product id as four lowercase hex digits; for example, pid
            // 0x0005 gives PID_0005.
            var txt = "PID_" + pid.ToString("x4");
            object? regTemp = null;
            try
            {
                // OpenSubKey gives null for a missing key, so the following GetValue throws, which
                // lands in this catch and returns false.
                RegistryKey regKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Jalnerio Endor AG\\JalnerioWheel");
                regTemp = regKey.GetValue(txt);
                regKey.Close();
            }
            catch (Exception ex)
            {
                FSUtil.Log("IsLowerFilterDriverInstalled failed! " + ex.ToString());
                return false;
            }
            // A missing value and a value of 0 both give true; any other number gives false, and a
            // non-integer value throws in the cast and gives false through the outer catch.
            if (regTemp == null)
            {
                return true;
            }
            return ((int)regTemp == 0);
        }
        catch (Exception ex)
        {
            FSUtil.Log("FSHid IsLowerFilterDriverInstalled failed! "+ex.ToString());
            return false;
        }
    }
    public static bool SoftwareFirstInstallFlagDisable(int pid)
    {
        string txtRegName = "PID_" + pid.ToString("x4");
        // Writing 0 makes IsLowerFilterDriverInstalled return true for this product id afterwards,
        // so the FSHid constructor does not start the install again.
        return FSUtil.RegistryValueSet("SOFTWARE\\Jalnerio Endor AG\\JalnerioWheel", txtRegName, 0, RegistryValueKind.DWord);
    }
    public static bool SoftwareFirstInstallExecute(int ProductId)
    {
        try{
        FSUtil.Log("SoftwareFirstInstallExecute " + ProductId.ToString());
        var ret = false;
        if (ProductId == 0)
        {
            return false;
        }
        // Nothing is launched unless the filter service's Start value exists in the registry.
        var regTemp = FSUtil.RegistryValueGet("SYSTEM\\CurrentControlSet\\Services\\JalnerioWheelFilterUsb", "Start");
        if (regTemp == null)
        {
            return false;
        }
        // For product id 0x0005 the attach target in the arguments becomes USB\vid_0eb7&pid_0005.
        var AddFilter = "pid_" + ProductId.ToString("x4");
        //Concat filter attach commandline 
        var Commands = "-LowerFiltersAttach,USB" + "\\" + "vid_0eb7" + "&" + AddFilter + "," + "JalnerioWheelFilterUsb";
        // FileName is resolved against the process's current directory, not against the library's
        // location. The runas verb asks for elevation and needs UseShellExecute; if the prompt is
        // declined, Process.Start throws, so false is returned and the registry flag stays set.
        var startInfo = new ProcessStartInfo
        {
            CreateNoWindow = false,
            FileName = Path.GetFullPath(@"..\..\Jalnerio Wheel\FWSetupCustomAction.exe"),
            WindowStyle = ProcessWindowStyle.Hidden,
            Arguments = Commands,
            UseShellExecute = true,
            Verb = "runas"
        };
        try
        {
            using (var exeProcess = Process.Start(startInfo))
            {
                // The flag is cleared as soon as the helper starts, without waiting for it to
                // finish, so the helper's own outcome does not affect the flag or the return
                // value.
                SoftwareFirstInstallFlagDisable(ProductId);
                ret = true;
            }
        }
        catch (Exception ex)
        {
            FSUtil.Log("SoftwareFirstInstallExecute Process.Start failed! " + ex.ToString());
        }
        return ret;
        }
        catch (Exception ex)
        {
            FSUtil.Log("FSHid SoftwareFirstInstallExecute " + ex.ToString());
            return false;
        }
    }
    public static bool YellowMarkErrorCheck()
    {
        try{
        var strInput = "-YellowMarkUsbDevicesCheck";
        // This launch has no runas verb, so the helper runs without asking for elevation.
        var startInfo = new ProcessStartInfo
        {
            CreateNoWindow = false,
            FileName = Path.GetFullPath(@"..\..\Jalnerio Wheel\FWSetupCustomAction.exe"),
            WindowStyle = ProcessWindowStyle.Hidden,
            Arguments = strInput,
            UseShellExecute = true
        };
        try
        {
            using (var exeProcess = Process.Start(startInfo))
            {
                // Waits at most 500 ms; true is returned whether or not the helper has exited by
                // then.
                exeProcess.WaitForExit(500);
            }
        }
        catch (Exception ex)
        {
            FSUtil.Log("YellowMarkErrorCheck failed! " + ex.ToString());
            return false;
        }
        return true;
        }
        catch (Exception ex)
        {
            FSUtil.Log("FSHid YellowMarkErrorCheck failed! "+ex.ToString());
            return false;
        }
    }
    public static bool DevMngrEnableDevice(int ProductId)
    {
        try{
        FSUtil.Log("DevMngrEnableDevice " + ProductId.ToString());
        if (ProductId == 0)
        {
            return false;
        }
        var pidtemp = "pid_" + ProductId.ToString("x4");
        var strInput = "-DevMngrEnableDevice" + "," + "USB" + "\\" + "vid_0eb7" + "&" + pidtemp;
        // Unlike the yellow-mark check, this launch asks for elevation and has the same 500 ms
        // bounded wait.
        var startInfo = new ProcessStartInfo
        {
            CreateNoWindow = false,
            FileName = Path.GetFullPath(@"..\..\Jalnerio Wheel\FWSetupCustomAction.exe"),
            WindowStyle = ProcessWindowStyle.Hidden,
            Arguments = strInput,
            UseShellExecute = true,
            Verb = "runas"
        };
        try
        {
            using (var exeProcess = Process.Start(startInfo))
            {
                exeProcess.WaitForExit(500);
            }
        }
        catch (Exception ex)
        {
            FSUtil.Log("DevMngrEnableDevice failed! " + ex.ToString());
            return false;
        }
        return true;
        }
        catch (Exception ex)
        {
            FSUtil.Log("FSHid DevMngrEnableDevice failed! " + ex.ToString());
            return false;
        }
    }

    /// <summary>
    /// Interface handler returned by windows
    /// </summary>
    public SafeFileHandle DeviceHandle { get { return Col01.DeviceHandle; } }
    /// <summary>
    /// Returns Jalnerio ProductID
    /// </summary>
    public int ProductId { get { return FSUtil.ProductIdGet(SymbolicLinkName); } }
    /// <summary>
    /// is Wheel on PlayStation
    /// </summary>
    public bool IsModePlayStation { get { return FSUtil.IsModePlayStation(SymbolicLinkName); } }
    /// <summary>
    /// is Wheel on Xbox
    /// </summary>
    public bool IsModeXbox { get { return FSUtil.IsModeXbox(SymbolicLinkName); } }
    /// <summary>
    /// is device in update mode
    /// </summary>
    public bool IsUpdateMode { get { return FSUtil.IsModeUpdate(SymbolicLinkName); } }
}
/// <summary>
/// Collection of "FSHid" objects
///  FSHidContainer Class keeps a list of all FSHid objects
/// </summary>
public class FSHidContainer
{
    protected ObservableCollection<FSHid> m_ListHid;
    protected nint m_hNotifyWnd = IntPtr.Zero;
    protected nint m_hDeviceInterface = IntPtr.Zero;
    public void AttachedDeviceGet()
    {
        string[] attachedDevicesPath = new string[512];
        int Count;
        int i = 0;
        Guid hidGuid = Guid.Empty;

        Win32.HidD_GetHidGuid(ref hidGuid);

        // The window is subscribed to HID interface arrivals before the present devices are
        // listed, so a device plugged in during enumeration still produces a message.
        FSDevNotification.SubscribeDeviceInterface(m_hNotifyWnd, hidGuid, out m_hDeviceInterface);

        if (!FSDevNotification.FindDeviceFromGuid(hidGuid, ref attachedDevicesPath))
        {
            return;
        }

        // Only the first Count slots are visited, so the filled entries must be packed at the
        // start of the array.
        Count = attachedDevicesPath.Count(x => x != null);
        for (i = 0; i < Count; i++)
        {
            RegisterDevice(attachedDevicesPath[i]);
        }
    }
    /// <summary>
    /// Create instance of FSHidContainer class
    /// </summary>
    /// <param name="hNotifyWnd">window handler for messages</param>
    public FSHidContainer(nint hNotifyWnd, ref bool hasDeviceError)
    {
        m_ListHid = new ObservableCollection<FSHid>();
        m_hNotifyWnd = hNotifyWnd;
        // The order is the yellow-mark repair, then re-enabling, then subscription and
        // enumeration; hasDeviceError is set only by the first step.
        AttachedDeviceYellowMarkCheckAndFix(ref hasDeviceError);
        DisabledDeviceCheckAndFix();
        AttachedDeviceGet();
    }
    /// <summary>
    /// Detroys isinstance of class "FSHid" by given symbolic link name
    /// and subtract object representing device from list
    /// </summary>
    public void UnregisterDevice(string SymbolicLinkName)
    {
        try
        {
            var i = 0;
            foreach (var o in m_ListHid)
            {
                // Paths are compared case-insensitively, so a path that differs only in letter
                // case still matches.
                if (string.Compare(SymbolicLinkName, m_ListHid[i].SymbolicLinkName, true) == 0)
                {
                    m_ListHid[i].Release();
                    // Returning right after RemoveAt matters, because continuing the foreach over
                    // the modified ObservableCollection would throw InvalidOperationException.
                    m_ListHid.RemoveAt(i);
                    return;
                }
                i++;
            }
        }
        catch (IndexOutOfRangeException ex)
        {
            return;
        }
    }
    /// <summary>
    /// Create instance of class "FSHid" by given symbolic link name
    /// and add in to list
    /// returns false if HidCreate fails or not Jalnerio VID
    /// </summary>
    public bool RegisterDevice(string strSymbolicLinkName)
    {
        // Only paths containing 0eb7, in any letter case, are accepted.
        if (strSymbolicLinkName.ToLower().Contains("0eb7") == false)
        {
            return false;
        }
        // Paths of the second and third collections are rejected because FSHid derives and opens
        // col03 from the col01 path itself; only col01 or single-collection paths create an entry.
        if ((strSymbolicLinkName.ToLower().Contains("col02")) || (strSymbolicLinkName.ToLower().Contains("col03")))
        {
            return false;
        }
        FSHid hid = new FSHid(strSymbolicLinkName);
        hid.EvtDeviceNotificationSubscribe(m_hNotifyWnd);
        // The list is not checked for an existing entry with the same path before adding.
        m_ListHid.Add(hid);
        return true;
    }
    /// <summary>
    /// CleanUp for FSHidContainer class
    /// </summary>
    public void CleanUp()
    {
        try
        {
            var Count = m_ListHid.Count;
            for (var i = 0; i < Count; i++)
            {
                // Each UnregisterDevice call removes the first entry, so index 0 is used every
                // time and the loop runs the original number of times.
                UnregisterDevice(m_ListHid[0].SymbolicLinkName);
            }
            m_ListHid.Clear();
            FSDevNotification.UnsubscribeDeviceInterface(ref m_hDeviceInterface);
            m_hDeviceInterface = IntPtr.Zero;
            m_hNotifyWnd = IntPtr.Zero;
        }
        catch (Exception ex)
        {
        }
    }
    /// <summary>
    /// Returns list of attached devices
    /// </summary>
    public ObservableCollection<FSHid> ListDevice { get { return m_ListHid; } }
    /// <summary>
    /// check for a yellow devide icon that indicates anormal system state
    /// after correct installation the fix for that problem could be applied
    /// this check must only done if a wheel is not connected for a detected
    /// system problem fact.
    /// </summary>
    public void AttachedDeviceYellowMarkCheckAndFix(ref bool SetupRepairRequired)
    {
        // This is reset first, so the caller sees true only when this call finds the filter
        // service's Start value missing.
        SetupRepairRequired = false;
        FSHid.YellowMarkErrorCheck();
        var regTemp = FSUtil.RegistryValueGet("SOFTWARE\\Jalnerio Endor AG\\JalnerioWheel", "YellowMark");
        if (regTemp == null)
        {
            FSUtil.Log("AttachedDeviceYellowMarkCheckAndFix null == regValue");
            return;
        }
        // A nonzero YellowMark value is used as a product id: it is checked with IsModePC and
        // passed to SoftwareFirstInstallExecute.
        if (((int)regTemp) == 0)
        {
            FSUtil.Log("AttachedDeviceYellowMarkCheckAndFix 0 == regValue");
            return;
        }
        if (FSUtil.IsModePC((int)regTemp) == false)
        {
            FSUtil.Log("AttachedDeviceYellowMarkCheckAndFix false == FSUtil.IsModePC");
            return;
        }
        // The flag is cleared before the repair is attempted, so each value written to it leads to
        // at most one repair attempt here.
        FSUtil.RegistryValueSet("SOFTWARE\\Jalnerio Endor AG\\JalnerioWheel", "YellowMark", 0, RegistryValueKind.DWord);

        var driverTemp = FSUtil.RegistryValueGet("SYSTEM\\CurrentControlSet\\Services\\JalnerioWheelFilterUsb", "Start");
        // Without the filter service's Start value no install is launched; SetupRepairRequired
        // reports this case to the caller instead.
        if (driverTemp == null)
        {
            FSUtil.Log("AttachedDeviceYellowMarkCheckAndFix null == regTemp! requires repair via installer...");
            SetupRepairRequired = true;
            return;
        }
        FSHid.SoftwareFirstInstallExecute((int)regTemp);
    }
    public void DisabledDeviceCheckAndFix()
    {
        var regTemp = FSUtil.RegistryValueGet("SOFTWARE\\Jalnerio Endor AG\\JalnerioWheel", "Disabled");
        if (regTemp == null)
        {
            return;
        }
        // As with YellowMark, a nonzero Disabled value is a product id; it is cleared before
        // DevMngrEnableDevice runs, and the launch result is not used.
        if (((int)regTemp) == 0)
        {
            return;
        }
        FSUtil.RegistryValueSet("SOFTWARE\\Jalnerio Endor AG\\JalnerioWheel", "Disabled", 0, RegistryValueKind.DWord);
        FSHid.DevMngrEnableDevice((int)regTemp);
    }
}
