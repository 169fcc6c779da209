/*
 * Wraps a few user32, kernel32 and advapi32 calls: a command-line flag check, bringing a window to
 * the front, a process-running check, a forced reboot and changing a privilege in the current
 * process token. EnablePrivilege resolves a privilege name to a LUID, opens the process token,
 * copies a TOKEN_PRIVILEGES block into unmanaged memory for AdjustTokenPrivileges and closes the
 * token again. ExitWindowsEx in RestartWindows needs the shutdown privilege enabled in the token,
 * so EnablePrivilege is the call to make first.
 */
using System.Runtime.InteropServices;
using System;
using System.Diagnostics;
using System.Security;
using System.Windows.Interop;


namespace WixSharp
{
    public static class Win32Tools
    {     
        /// <summary>
        /// ExitWindowsEx flags: reboot, and force running applications closed without waiting for
        /// them; the reason bits below mark the restart as planned and caused by an application
        /// installation.
        /// </summary>
        const UInt32 EWX_REBOOT = 0x00000002;
        const UInt32 EWX_FORCE = 0x00000004;
        const UInt32 SHTDN_REASON_MAJOR_APPLICATION = 0x00040000;
        const UInt32 SHTDN_REASON_MINOR_INSTALLATION = 0x00000002;
        const UInt32 SHTDN_REASON_FLAG_PLANNED = 0x80000000;

        /// <summary>
        /// SE_PRIVILEGE_ENABLED is the attribute that switches a privilege on;
        /// TOKEN_ADJUST_PRIVILEGES and TOKEN_QUERY are the token rights EnablePrivilege requests.
        /// </summary>
        const int SE_PRIVILEGE_ENABLED = 0x00000002;
        const int TOKEN_ADJUST_PRIVILEGES = 0x00000020;
        const int TOKEN_QUERY = 0x00000008;
        const int TOKEN_ALL_ACCESS = 0x001F01FF;
        const int PROCESS_QUERY_INFORMATION = 0x00000400;

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "LoadImage")]
        public static extern IntPtr LoadImage(IntPtr hinst, string lpszName, uint uType, int cxDesired, int cyDesired, uint fuLoad);

        [DllImport("user32.dll", EntryPoint = "ExitWindowsEx")]
        static extern bool ExitWindowsEx(uint uFlags, uint dwReason); 

        [DllImportAttribute("advapi32", SetLastError = true)]
        [SuppressUnmanagedCodeSecurityAttribute]
        private static extern int OpenProcessToken(IntPtr ProcessHandle, int DesiredAccess, ref IntPtr TokenHandle);

        [DllImportAttribute("kernel32", SetLastError = true)]
        [SuppressUnmanagedCodeSecurityAttribute]
        private static extern bool CloseHandle(IntPtr handle);
        
        [StructLayoutAttribute(LayoutKind.Sequential)]
        internal struct LUID
        {
            internal int LowPart;
            internal int HighPart;
        }
        
        [StructLayout(LayoutKind.Sequential)]
        private struct LUID_AND_ATTRIBUTES {
            private LUID Luid;
            private int Attributes;
        } 
        
        private struct _PRIVILEGE_SET {
            private int PrivilegeCount;
            private int Control;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=1)]
            private LUID_AND_ATTRIBUTES[] Privileges;
        } 

        /// <summary>
        /// One privilege entry flattened into ints: Privileges[0] and [1] hold the LUID low and
        /// high parts and [2] the attributes, so after PrivilegeCount the memory reads as a single
        /// LUID_AND_ATTRIBUTES.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct TOKEN_PRIVILEGES {
            internal int PrivilegeCount;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=3)]
            internal int[] Privileges;
        } 
        
        [DllImport("advapi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
        static extern int AdjustTokenPrivileges(IntPtr TokenHandle, int DisableAllPrivileges, IntPtr NewState, int BufferLength, IntPtr PreviousState, ref int ReturnLength); 

        [DllImport("advapi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
        static extern bool LookupPrivilegeValue(string lpSystemName, string lpName, ref LUID lpLuid); 

       

        /// <summary>
        /// Each argument is lower-cased but strParam is not, so strParam must be lower case to
        /// match. The test is a substring one, so "/silent" matches both "/SILENT" and
        /// "/silentmode", and args[0], the program path, is searched too.
        /// </summary>
        public static bool IsParameterSet(string strParam)
        {
            var flag = false;
            string[] args = Environment.GetCommandLineArgs();
            if (args != null && args.Length > 0)
            {
                foreach (var arg in args)
                {
                    if (arg.ToLower().Contains(strParam))
                    {
                        flag = true;
                        break;
                    }
                }
            }

            return flag;
        }

        public static void WindowToForeground(System.IntPtr hWnd)
        {
            if (hWnd != System.IntPtr.Zero)
            {
                SetForegroundWindow(hWnd);
            }

        }

        public static bool IsProcessRunning(string processName)
        {
            try
            {
                // processName goes without the .exe extension, as GetProcessesByName expects; any
                // failure while listing processes reads as not running.
                var processes = System.Diagnostics.Process.GetProcessesByName(processName);
                return processes.Length > 0;
            }
            catch
            {
                return false;
            }
        }

        public static void RestartWindows()
        {
            ExitWindowsEx(EWX_REBOOT | EWX_FORCE, SHTDN_REASON_FLAG_PLANNED | SHTDN_REASON_MINOR_INSTALLATION | SHTDN_REASON_MAJOR_APPLICATION);
        }

        /// <summary>
        /// Returns true only when the name resolves, the token opens, AdjustTokenPrivileges
        /// succeeds and the last Win32 error is 0.
        /// </summary>
        public static bool EnablePrivilege(string lpszPrivilege, bool bEnablePrivilege) {
             bool retval = false; 
            int ltkpOld = 0;
            IntPtr hToken = System.IntPtr.Zero; 
            TOKEN_PRIVILEGES tkp; 
            tkp = new TOKEN_PRIVILEGES();
            tkp.Privileges = new int[3]; 
            TOKEN_PRIVILEGES tkpNewButIsIgnored = new TOKEN_PRIVILEGES();
            tkpNewButIsIgnored.Privileges = new int[3]; 
            LUID tLUID;
            tLUID = new LUID(); 
            tkp.PrivilegeCount = 1; 
            if(bEnablePrivilege)
                tkp.Privileges[2] = SE_PRIVILEGE_ENABLED; 
            else
                tkp.Privileges[2] = 0; 
            if(LookupPrivilegeValue(null, lpszPrivilege, ref tLUID)) 
            {
                System.Diagnostics.Process proc = Process.GetCurrentProcess();
                if(proc.Handle != System.IntPtr.Zero)
                {
                    if(OpenProcessToken(proc.Handle, TOKEN_ADJUST_PRIVILEGES|TOKEN_QUERY, ref hToken) != 0) 
                    {
                        tkp.PrivilegeCount = 1; 
                        tkp.Privileges[2] = bEnablePrivilege ? SE_PRIVILEGE_ENABLED : 0; 
                        tkp.Privileges[1] = tLUID.HighPart; 
                        tkp.Privileges[0] = tLUID.LowPart; 
                        // The 16-byte structure is copied into a 256-byte unmanaged buffer, and
                        // 256 is passed as BufferLength.
                        IntPtr ptrTokenPriv = System.Runtime.InteropServices.Marshal.AllocHGlobal(256); 
                       System.Runtime.InteropServices.Marshal.StructureToPtr(tkp, ptrTokenPriv, true);
                        if(AdjustTokenPrivileges(hToken, 0, ptrTokenPriv, 256, System.IntPtr.Zero, ref ltkpOld) != 0) 
                        {
                            // AdjustTokenPrivileges also returns nonzero when the token lacks the
                            // privilege and then sets ERROR_NOT_ALL_ASSIGNED, so only a last error
                            // of 0 means the privilege was actually changed.
                            if((System.Runtime.InteropServices.Marshal.GetLastWin32Error() == 0)) 
                            {
                             retval = true;      
                            } 
                        }
                        tkpNewButIsIgnored = (TOKEN_PRIVILEGES)System.Runtime.InteropServices.Marshal.PtrToStructure(ptrTokenPriv, typeof(TOKEN_PRIVILEGES));
                        System.Runtime.InteropServices.Marshal.FreeHGlobal(ptrTokenPriv);

                    }
                } 
            } 
            // Reached on every path; hToken stays zero unless OpenProcessToken succeeded, so only
            // an opened token is closed.
            if(hToken != System.IntPtr.Zero)
            {
              CloseHandle(hToken) ;
            }
            return retval; 
        }
    }
}
