/*
 * Maps wheel-base and pedal type codes to display names and series, finds the installed driver
 * package among the machine's uninstall entries to derive a numeric version or its entry key,
 * reads and writes machine-wide registry values, and copies structures to and from raw bytes. The
 * firmware readers first ask the device through the native target-version call. If that gives no
 * nonzero version field, they run the updater executable and parse the version it leaves in the
 * registry. WheelBaseSeriesGet and GetActualWheelBaseName both rebuild the name through
 * WheelBaseNameGet, so its exact strings are what the series table must match. All methods are
 * static and keep no state between calls.
 */
using JalnerioSdkDll;
using LogHelper;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using static JalnerioSdkDll.JalnerioSdkLibAdapter;

namespace DalviDex
{
    public static class Util
    {
        /// <summary>
        /// return just the series =  "ClubSport" from full name = "ClubSport Wheel Base V2"
        /// </summary>
        /// <param name="BaseType"></param>
        /// <param name="WheelType"></param>
        /// <returns></returns>
        public static string WheelBaseSeriesGet(short BaseType, short WheelType)
        {
            // The series is found by matching the full display name, not the raw codes, so any
            // change to a string in WheelBaseNameGet must be mirrored here or that base falls
            // through to an empty series.
            string name = WheelBaseNameGet(BaseType, WheelType);

            // Comparisons are exact and case-sensitive; for example the COMP V2.5 names such as
            // "Podium Wheel Base DD1 (COMP V2.5)" equal none of these and yield an empty series.
            if (name.Equals("ClubSport Wheel Base V1") || name.Equals("ClubSport Wheel Base V2") || name.Equals("ClubSport Wheel Base V2.5") || name.Equals("ClubSport DD Wheel Base") || name.Equals("ClubSport DD+ Wheel Base"))
            {
                return "ClubSport";
            }
            else if (name.Equals("CSL Elite Wheel Base") || name.Equals("CSL Elite Wheel Base + (PS4™)"))
            {
                return "CSL Elite";
            }
            else if (name.Equals("Podium Wheel Base DD1") || name.Equals("Podium Wheel Base DD2") || name.Equals("Podium Wheel Base DD") || name.Equals("Podium Wheel Base DD+"))
            {
                return "Podium";
            }
            else if (name.Equals("Miata Wheel Base") || name.Equals("Miata PS Wheel Base"))
            {
                return "TrackSport";
            }
            else if (name.Equals("GT DD PRO Wheel Base"))
            {
                return "GT";
            }
            else if (name.Equals("CSL DD"))
            {
                // PROD-1520
                return "CSL";
            }
            // Reached for "Not Available" and every other unmatched name; callers such as
            // GetActualWheelBaseName treat an empty series as "leave the name whole".
            return string.Empty;
        }

        /// <summary>
        /// Returns the model part of the pedal name and reports the series and a type label through
        /// the out parameters; every branch sets both outs, and an unrecognised code gives
        /// "Unknown" for all three.
        /// </summary>
        public static string PedalsNameGet(int PedalType, out string PedalSeriesName, out string PedalTypeString)
        {
            if (FS_PEDALSTYPE.PODIUMPEDALS == PedalType)
            {
                PedalSeriesName = "Podium";
                PedalTypeString = "FS_PEDALSTYPE_PDP";
                return "Pedals";
            }
            else if (FS_PEDALSTYPE.CSPV3 == PedalType)
            {
                PedalSeriesName = "ClubSport";
                PedalTypeString = "FS_PEDALSTYPE_CSPV3";
                return "Pedals V3";
            }
            else if (FS_PEDALSTYPE.CSLEPLC == PedalType)
            {
                // CSLEPLC and CSLEP share the same series and model name and differ only in the
                // type label, so the label is the only way to tell them apart after this call.
                PedalSeriesName = "CSL Elite";
                PedalTypeString = "FS_PEDALSTYPE_CSLEPLC";
                return "Pedals LC";
            }
            else if (FS_PEDALSTYPE.CSLEP == PedalType)
            {
                PedalSeriesName = "CSL Elite";
                PedalTypeString = "FS_PEDALSTYPE_CSLEP";
                return "Pedals LC";
            }
            else if (FS_PEDALSTYPE.CSLPLCK == PedalType)
            {
                PedalSeriesName = "CSL";
                PedalTypeString = "FS_PEDALSTYPE_CSLPLCK";
                return "Pedals LCK (Load Cell Kit)";
            }
            else if (FS_PEDALSTYPE.CSLEPV2 == PedalType)
            {
                PedalSeriesName = "CSL Elite";
                PedalTypeString = "FS_PEDALSTYPE_CSLEPV2";
                return "Pedals V2";
            }
            else if (FS_PEDALSTYPE.UNINITIALIZED == PedalType)
            {
                PedalSeriesName = "Uninitialized";
                PedalTypeString = "Uninitialized";
                return "Uninitialized";
            }
            else if (FS_PEDALSTYPE.ANALOG == PedalType)
            {
                PedalSeriesName = "ClubSport";
                PedalTypeString = "FS_PEDALSTYPE_ANALOG";
                return "Pedals V2";
            }
            PedalSeriesName = "Unknown";
            PedalTypeString = "Unknown";
            return "Unknown";
        }

        /// <summary>
        /// return full name (extended) = "ClubSport Wheel Base V2 [...]"
        /// CS/CSL/Podium V2.5 uses GetTargetFirmwareVersion value to setup custom BaseType values in case SW ver is QR
        /// </summary>
        /// <param name="BaseType"></param>
        /// <param name="WheelType"></param>
        /// <returns></returns>
        public static string WheelBaseNameGet(short BaseType, short WheelType)
        {
            // CSL Elite Base
            if (FS_WHEEL_TYPE.CSLE == WheelType)
            {
                return "CSL Elite Wheel Base";
            }
            // CSL Elite + (PS4) Base
            else if (FS_WHEEL_TYPE.CSLEPS4 == WheelType)
            {
                return "CSL Elite Wheel Base + (PS4™)";
            }
            // CS Base
            else if (FS_WHEEL_TYPE.CSW == WheelType)
            {
                return "ClubSport Wheel Base V1";
            }
            // CS Base V2
            else if (FS_WHEEL_TYPE.CSWV2 == WheelType)
            {
                return "ClubSport Wheel Base V2";
            }
            // CS Base V2.5
            else if (FS_WHEEL_TYPE.CSWV25 == WheelType)
            {
                // Only the CSWV25 wheel type consults BaseType before falling back to its own
                // name, so a V2.5 base carrying PDD1, PDD2, CSLDD or GTDDPRO gets a "(COMP V2.5)"
                // suffixed name.
                if (FS_WHEEL_BASETYPE.PDD1 == BaseType)
                {
                    return "Podium Wheel Base DD1 (COMP V2.5)";
                }
                else if (FS_WHEEL_BASETYPE.PDD2 == BaseType)
                {
                    return "Podium Wheel Base DD2 (COMP V2.5)";
                }
                else if (FS_WHEEL_BASETYPE.CSLDD == BaseType)
                {
                    return "CSL DD (COMP V2.5)";
                }
                else if (FS_WHEEL_BASETYPE.GTDDPRO == BaseType)
                {
                    return "GT DD PRO Wheel Base (COMP V2.5)";
                }

                return "ClubSport Wheel Base V2.5";
            }
            // Podium Base Original DD1
            else if (FS_WHEEL_TYPE.DD10 == WheelType)
            {
                return "Podium Wheel Base DD1";
            }
            // Podium Base Original DD2
            else if (FS_WHEEL_TYPE.DD20 == WheelType)
            {
                return "Podium Wheel Base DD2";
            }
            else if (FS_WHEEL_TYPE.DDCSL == WheelType)
            {
                return "CSL DD";
            }
            else if (FS_WHEEL_TYPE.GTDDPRO == WheelType)
            {
                return "GT DD PRO Wheel Base";
            }
            // Podium Base Original CSDD
            else if (FS_WHEEL_BASETYPE.CSDD == BaseType)
            {
                return "ClubSport DD Wheel Base";
            }
            // Podium Base Original CSDD+
            else if (FS_WHEEL_BASETYPE.CSDDPLUS == BaseType)
            {
                return "ClubSport DD+ Wheel Base";
            }
            // Podium Base Original PDD25 (Original V2)
            else if (FS_WHEEL_BASETYPE.PDD25 == BaseType)
            {
                return "Podium Wheel Base DD";
            }
            // Podium Base Original PDD25Plus (PDD24.plus)
            else if (FS_WHEEL_BASETYPE.PDD25PLUS == BaseType)
            {
                return "Podium Wheel Base DD+";
            }
            // Track/Miata Base
            else if (FS_WHEEL_BASETYPE.MIATA == BaseType)
            {
                return "Miata Wheel Base";
            }
            // Track/Miata Base PS
            else if (FS_WHEEL_BASETYPE.MIATAPS == BaseType)
            {
                return "Miata PS Wheel Base";
            }
            else
            {
                // Any pair matching neither table lands here; WheelBaseSeriesGet then returns an
                // empty series for it.
                return "Not Available";
            }
        }

        /// <summary>
        /// Strips the series text from the full name, e.g. "ClubSport Wheel Base V2" with series
        /// "ClubSport" gives "Wheel Base V2", and "CSL DD" with series "CSL" gives "DD".
        /// </summary>
        public static string GetActualWheelBaseName(short BaseType, short WheelType)
        {
            string name = WheelBaseNameGet(BaseType, WheelType);
            string series = WheelBaseSeriesGet(BaseType, WheelType);

            // remove the series prefix from name
            if (!string.IsNullOrWhiteSpace(series))
            {
                // Replace removes every occurrence of the series text, not only a leading one;
                // TrimStart then drops the space left where the prefix was.
                name = name.Replace(series, string.Empty).TrimStart();
            }
            return name;
        }

        /// <summary>
        /// Scans the uninstall entries for the driver package and joins the second and third
        /// dot-separated parts of its DisplayVersion into one integer before subtracting 10.
        /// </summary>
        public static int DriverVersionGet()
        {
            // Stays 0 when no entry matches or parsing fails, so those cases return -10.
            int driverVersion = 0;

            string registryKeyString = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
            try
            {
                // The 64-bit view is forced so a 32-bit process still sees entries written to the
                // 64-bit uninstall key.
                using (RegistryKey hklm_64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    using (RegistryKey regKey = hklm_64.OpenSubKey(registryKeyString))
                    {
                        foreach (string subKeyName in regKey.GetSubKeyNames())
                        {
                            using (RegistryKey subKey = regKey.OpenSubKey(subKeyName))
                            if (subKey.GetValue("DisplayName") != null && string.Equals(subKey.GetValue("DisplayName").ToString(), "JALNERIO driver package"))
                            {
                                string[] versions = subKey.GetValue("DisplayVersion").ToString().Split('.');
                                if (0 == versions.Length) break;

                                // Worked example: DisplayVersion "1.021.03" gives "021" + "03" =
                                // "02103", which parses to 2103, so the method returns 2093. A
                                // version with fewer than three parts throws here; the catch logs
                                // it and the result is -10.
                                int.TryParse(versions[1] + versions[2], out driverVersion);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("Util::DriverVersionGet failed! " + ex.ToString(), true);
            }
            return driverVersion - 10; // 1.021.03 - 10
        }

        /// <summary>
        /// Writes under HKEY_LOCAL_MACHINE through the process's default registry view, unlike the
        /// driver lookups that force the 64-bit view. It returns false on empty arguments or any
        /// exception, including a missing key, because OpenSubKey then returns null and SetValue
        /// throws.
        /// </summary>
        public static bool RegistryValueSet(string Subkey, string Name, object Value, RegistryValueKind valueKind = RegistryValueKind.DWord)
        {
            if (string.IsNullOrEmpty(Subkey) || string.IsNullOrEmpty(Name))
            {
                LogHelper.LogHelper.Instance.LogAsync("Util::RegistryValueSet [int] IsNullOrEmpty = true!", false);
                return false;
            }

            try
            {
                // Opening for write needs rights to the key; lacking them raises an exception that
                // is caught below and reported as false.
                RegistryKey regKey = Registry.LocalMachine.OpenSubKey(Subkey, true);   // writable
                regKey.SetValue(Name, Value, valueKind);
                regKey.Close();
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("Util::RegistryValueSet [int] | Subkey: " + Subkey + "Name: " + Name + " | " + ex.ToString(), false);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads a value from HKEY_LOCAL_MACHINE in the default view and returns null for empty
        /// arguments, a missing key (null from OpenSubKey makes GetValue throw, which is caught) or
        /// a missing value.
        /// </summary>
        public static object RegistryValueGet(string Subkey, string Name)
        {
            object ret = null;

            if (string.IsNullOrEmpty(Subkey) || string.IsNullOrEmpty(Name))
            {
                LogHelper.LogHelper.Instance.LogAsync("Util::RegistryValueGet [int] IsNullOrEmpty = true!", false);
                return null;
            }

            try
            {
                RegistryKey regKey = Registry.LocalMachine.OpenSubKey(Subkey);          // readonly
                ret = regKey.GetValue(Name);        // returns null on failure
                regKey.Close();
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("Util::RegistryValueGet [int] | Subkey: " + Subkey + "Name: " + Name + " | " + ex.ToString(), true);
                return null;
            }

            return ret;
        }

        /// <summary>
        /// Uses the same uninstall-key search as DriverVersionGet but returns the matching subkey's
        /// name instead of its version, or an empty string when nothing matches or the search
        /// throws.
        /// </summary>
        public static string DriverMsiProductGuidGet()
        {
            string driverMSIProductGUID = string.Empty;
            string registryKeyString = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
            try
            {
                using (RegistryKey hklm_64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    using (RegistryKey regKey = hklm_64.OpenSubKey(registryKeyString))
                    {
                        foreach (string subKeyName in regKey.GetSubKeyNames())
                        {
                            using (RegistryKey subKey = regKey.OpenSubKey(subKeyName))
                            if (subKey.GetValue("DisplayName") != null && string.Equals(subKey.GetValue("DisplayName").ToString(), "JALNERIO driver package"))
                            {
                                // For a package installed by Windows Installer the uninstall
                                // subkey is named by its product code, which is why the key name
                                // itself is the result.
                                driverMSIProductGUID = subKeyName;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("Util::DriverMsiProductGuidGet failed! " + ex.ToString(), true);
            }
            return driverMSIProductGUID;
        }

        /// <summary>
        /// Returns the unmanaged layout of obj as bytes; the length comes from Marshal.SizeOf, so
        /// it follows the marshalling attributes rather than the managed size.
        /// </summary>
        public static byte[] StructureToByteArray(object obj)
        {
            int len = Marshal.SizeOf(obj);

            byte[] arr = new byte[len];

            // The data passes through a temporary unmanaged buffer because StructureToPtr can only
            // write to unmanaged memory; the buffer is freed before returning.
            IntPtr ptr = Marshal.AllocHGlobal(len);

            Marshal.StructureToPtr(obj, ptr, false);

            Marshal.Copy(ptr, arr, 0, len);

            Marshal.FreeHGlobal(ptr);

            return arr;
        }

        /// <summary>
        /// Rebuilds a structure of obj's runtime type from the first SizeOf(obj) bytes of byteArray
        /// and replaces obj with the new boxed instance. obj must be non-null to supply that type,
        /// and a shorter array makes Marshal.Copy throw.
        /// </summary>
        public static void ByteArrayToStructure(byte[] byteArray, ref object obj)
        {
            // Bytes beyond this length are ignored, so a larger buffer is accepted.
            int len = Marshal.SizeOf(obj);

            IntPtr i = Marshal.AllocHGlobal(len);

            Marshal.Copy(byteArray, 0, i, len);

            obj = Marshal.PtrToStructure(i, obj.GetType());

            Marshal.FreeHGlobal(i);
        }

        /// <summary>
        /// Typed overload for FS_REG_MOUSE_SETTINGS so callers get the structure back without
        /// boxing it into an object and casting.
        /// </summary>
        public static void ByteArrayToStructure(byte[] byteArray, ref FS_REG_MOUSE_SETTINGS obj)
        {
            int len = Marshal.SizeOf(obj);

            IntPtr i = Marshal.AllocHGlobal(len);

            Marshal.Copy(byteArray, 0, i, len);

            obj = (FS_REG_MOUSE_SETTINGS)Marshal.PtrToStructure(i, typeof(FS_REG_MOUSE_SETTINGS));

            Marshal.FreeHGlobal(i);
        }

        ///////////////////////////////////////////////////////// EUFE ///////////////////////////////
        private static bool EufeTargetFirmwareVersionGet(IntPtr pCmdWheel, int nTarget, ref FS_FIRMWARE_VERSION fwVersion)
        {
            bool bReturn = false;

            if (pCmdWheel == IntPtr.Zero)
            {
                LogHelper.LogHelper.Instance.LogAsync("EufeTargetFirmwareVersionGet(): pCmdWheel == IntPtr.Zero!", false);
                return bReturn;
            }

            FS_FIRMWARE_VERSION tempFwVersion = new FS_FIRMWARE_VERSION();

            // The native call fills an unmanaged buffer, so a blank structure is copied in first,
            // the call writes into it, and the result is copied back out before the buffer is
            // freed.
            IntPtr firmwareVersionPtr = Marshal.AllocHGlobal(Marshal.SizeOf(tempFwVersion));

            if (firmwareVersionPtr != IntPtr.Zero)
            {
                Marshal.StructureToPtr(tempFwVersion, firmwareVersionPtr, true);

                if (FSWheelGetTargetFirmwareVersion(pCmdWheel, nTarget, firmwareVersionPtr) == 0)
                {
                    tempFwVersion = (FS_FIRMWARE_VERSION)Marshal.PtrToStructure(firmwareVersionPtr,
                                                                        typeof(FS_FIRMWARE_VERSION));
                    fwVersion = tempFwVersion;
                    bReturn = true;
                }
                else
                {
                    LogHelper.LogHelper.Instance.LogAsync("EufeTargetFirmwareVersionGet(): FSWheelGetTargetFirmwareVersion() failed!", false);

                }
                Marshal.FreeHGlobal(firmwareVersionPtr);
            }
            return bReturn;
        }

        /// <summary>
        /// Skipped entirely while a game is running, returning false without touching the device.
        /// Otherwise the device is asked first, and the updater fallback runs only when that answer
        /// holds no nonzero version field.
        /// </summary>
        public static bool EufeQrFirmwareVersionGet(IntPtr pCmdWheel, ref FS_FIRMWARE_VERSION qrFwVersion)
        {
            if (pCmdWheel == IntPtr.Zero)
            {
                return false;
            }
            if (GameRunState.IsGameRunning)
            {
                LogHelper.LogHelper.Instance.LogAsync("Util::EufeQrFirmwareVersionGet skipped, game is running", false);
                return false;
            }
            bool bReturn = false;

            FS_FIRMWARE_VERSION tempFwVersion = new FS_FIRMWARE_VERSION();

            // The boolean result is not used; a failed call leaves tempFwVersion as constructed,
            // and the field test below decides instead. Status is not part of that test.
            EufeTargetFirmwareVersionGet(pCmdWheel, (int)FS_PROTOCOL_TARGET.FS_PROTOCOL_TARGET_QR, ref tempFwVersion);
            if (0 != tempFwVersion.Major ||
                0 != tempFwVersion.Minor ||
                0 != tempFwVersion.Patch ||
                0 != tempFwVersion.Revision)
            {
                qrFwVersion = tempFwVersion;
                return true;
            }

            // Start the child process.
            ProcessStartInfo processStartInfo = new ProcessStartInfo();
            processStartInfo.UseShellExecute = false;
            processStartInfo.CreateNoWindow = true;
            // The path is resolved against the current working directory, two levels up, so the
            // fallback depends on where the process was started; a missing file makes
            // Process.Start throw, and the catch returns false.
            processStartInfo.FileName = Path.GetFullPath(@"..\..\Jalnerio Wheel\fw" + @"\FirmwareUpdaterEufe.exe");
            processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            processStartInfo.Arguments = "241";
            try
            {
                using (Process process = System.Diagnostics.Process.Start(processStartInfo))
                {
                    LogHelper.LogHelper.Instance.LogAsync("Util::EufeQrFirmwareVersionGet Process.Started!", false);
                    // After the two-second limit the code goes on to read the registry even if the
                    // updater is still running, so the value read may be one an earlier run left
                    // behind.
                    if (!process.WaitForExit(2000))
                    {
                        LogHelper.LogHelper.Instance.LogAsync("Util::EufeQrFirmwareVersionGet Process WaitForExit false!", false);
                    }

                    // Now retrieve the version from the registry
                    using (RegistryKey regHkey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default))
                    {
                        string runKey = @"SOFTWARE\Jalnerio Welmenia AG\JalnerioWheel";
                        using (RegistryKey regKey = regHkey.OpenSubKey(runKey))
                        {
                            if (null != regKey)
                            {
                                object value = regKey.GetValue("EufeFwVerQR");
                                if (null != value)
                                {
                                    // The value must hold at least five dot-separated numbers,
                                    // Major.Minor.Patch.Revision.Status; e.g. "1.2.3.4.0" gives 1,
                                    // 2, 3, 4 and 0. Trailing NUL characters are trimmed first so
                                    // the last part parses.
                                    string[] versions = value.ToString().Trim('\0').Split('.');
                                    if (5 <= versions.Length)
                                    {
                                        // A part that is not a number or exceeds 65535 makes
                                        // Convert.ToUInt16 throw; the catch returns false, while
                                        // fields assigned before that part keep their new values.
                                        qrFwVersion.Major = Convert.ToUInt16(versions[0]);
                                        qrFwVersion.Minor = Convert.ToUInt16(versions[1]);
                                        qrFwVersion.Patch = Convert.ToUInt16(versions[2]);
                                        qrFwVersion.Revision = Convert.ToUInt16(versions[3]);
                                        qrFwVersion.Status = Convert.ToUInt16(versions[4]);
                                        bReturn = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("Util::EufeQrFirmwareVersionGet Process.Start failed! " + ex.ToString(), true);
                return false;
            }
            return bReturn;
        }

        /// <summary>
        /// Same device-then-updater scheme as the QR reader. IsExtension picks the extension target
        /// over the main one, and IsSwVideo skips the device query and goes straight to the
        /// updater.
        /// </summary>
        public static bool EufeSwFirmwareVersionGet(IntPtr pCmdWheel, ref FS_FIRMWARE_VERSION swFwVersion, bool IsExtension, bool IsSwVideo = false)
        {
            if (pCmdWheel == IntPtr.Zero)
            {
                return false;
            }
            LogHelper.LogHelper.Instance.LogAsync("Util::EufeSwFirmwareVersionGet IsExtension: " + IsExtension.ToString(), false);
            if (GameRunState.IsGameRunning)
            {
                LogHelper.LogHelper.Instance.LogAsync("Util::EufeSwFirmwareVersionGet skipped, game is running", false);
                return false;
            }
            if (!IsSwVideo)
            {
                FS_FIRMWARE_VERSION tempFwVersion = new FS_FIRMWARE_VERSION();
                int nTarget = 0;
                if (IsExtension)
                {
                    nTarget = (int)FS_PROTOCOL_TARGET.FS_PROTOCOL_TARGET_SW_EXT;
                }
                else
                {
                    nTarget = (int)FS_PROTOCOL_TARGET.FS_PROTOCOL_TARGET_SW;
                }
                // The boolean result is ignored here too; only a nonzero Major, Minor, Patch or
                // Revision counts as a device answer.
                EufeTargetFirmwareVersionGet(pCmdWheel, nTarget, ref tempFwVersion);
                if (0 != tempFwVersion.Major ||
                    0 != tempFwVersion.Minor ||
                    0 != tempFwVersion.Patch ||
                    0 != tempFwVersion.Revision)
                {
                    swFwVersion = tempFwVersion;
                    return true;
                }
            }
            bool bReturn = false;

            // Start the child process.
            ProcessStartInfo processStartInfo = new ProcessStartInfo();
            processStartInfo.UseShellExecute = false;
            processStartInfo.CreateNoWindow = true;
            processStartInfo.FileName = Path.GetFullPath(@"..\..\Jalnerio Wheel\fw" + @"\FirmwareUpdaterEufe.exe");
            processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            // The updater argument and the registry value name read below are chosen by the same
            // two flags in the same order, so they must be kept in step when either changes.
            if (IsSwVideo)
            {
                //Param: (244 = FS_PROTOCOL_VERSION_SW_VIDEO, nTarget = 0 = main base )
                processStartInfo.Arguments = "244 0 1";
            }
            else if (IsExtension)
            {
                processStartInfo.Arguments = "243";
            }
            else
            {
                processStartInfo.Arguments = "242";
            }
            try
            {
                using (Process process = System.Diagnostics.Process.Start(processStartInfo))
                {
                    LogHelper.LogHelper.Instance.LogAsync("Util::EufeSwFirmwareVersionGet Process.Started!", false);
                    if (!process.WaitForExit(2000))
                    {
                        LogHelper.LogHelper.Instance.LogAsync("Util::EufeQrFirmwareVersionGet Process WaitForExit false!", false);

                    }

                    // Now retrieve the version from the registry
                    using (RegistryKey regHkey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default))
                    {
                        string runKey = @"SOFTWARE\Jalnerio Welmenia AG\JalnerioWheel";
                        using (RegistryKey regKey = regHkey.OpenSubKey(runKey))
                        {
                            if (null != regKey)
                            {
                                // read the registry value, because after the firmware upgrade the previous firmware version is still there!
                                object value = null;
                                if (IsSwVideo)
                                {
                                    value = regKey.GetValue("EufeFwVerVideo");
                                }
                                else if (IsExtension)
                                {
                                    value = regKey.GetValue("EufeFwVerSWEXT");
                                }
                                else
                                {
                                    value = regKey.GetValue("EufeFwVerSW");
                                }
                                if (null != value)
                                {
                                    string[] versions = value.ToString().Trim('\0').Split('.');
                                    if (5 <= versions.Length)
                                    {
                                        swFwVersion.Major = Convert.ToUInt16(versions[0]);
                                        swFwVersion.Minor = Convert.ToUInt16(versions[1]);
                                        swFwVersion.Patch = Convert.ToUInt16(versions[2]);
                                        swFwVersion.Revision = Convert.ToUInt16(versions[3]);
                                        swFwVersion.Status = Convert.ToUInt16(versions[4]);
                                        // Unlike the QR reader, an all-zero five-part value here
                                        // counts as failure, so the caller gets false while
                                        // swFwVersion already holds the zeros.
                                        if (swFwVersion.Major == 0 && swFwVersion.Minor == 0 && swFwVersion.Patch == 0 && swFwVersion.Revision == 0 && swFwVersion.Status == 0)
                                        {
                                            bReturn = false;
                                            LogHelper.LogHelper.Instance.LogAsync("Util::EufeSwFirmwareVersionGet bReturn = false!", false);
                                        }
                                        else
                                        {
                                            bReturn = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from starting the updater, opening the key or parsing the parts
                // ends up here and returns false, with swFwVersion possibly partly overwritten.
                LogHelper.LogHelper.Instance.LogAsync("Util::EufeSwFirmwareVersionGet Process.Start failed! " + ex.ToString(), true);
                return false;
            }
            return bReturn;
        }
    }
}
