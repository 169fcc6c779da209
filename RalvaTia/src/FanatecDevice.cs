/*
 * Discovers one wheel base, one pair of USB pedals, one USB shifter and up to three USB adapters,
 * keeping their SDK handles, command interfaces and device-info structures. It answers firmware,
 * capability, picture and product-name questions from those stored structures. Enumerate must run
 * first: it collects the handles, then queries the interfaces, then reads the info again so that
 * DeviceInfoGet can fill in versions that need an interface, caching them in the Eufe fields. The
 * command methods (bootloader, CDC mode, calibration, tuning menu) need their interface pointer
 * and just log and return when it is zero. WheelTuningMenuDataSave captures five setups that
 * WheelTuningMenuDataReload writes back once, and Release destroys the interfaces before releasing
 * the handles.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using FanatecSdkDll;
using static FanatecSdkDll.FanatecSdkLibAdapter;
using System.Windows;

namespace RalvaTia
{
    /// <summary>
    /// One instance owns every handle and interface it opens. Its public queries read the stored
    /// structures rather than the device, so their results change only after Enumerate,
    /// HasWheelSettingsChanged, EufeUsbSwVersionGet or another DeviceInfoGet call refreshes those
    /// structures.
    /// </summary>
    public class FanatecDevice
    {
        #region fields

        /// <summary>
        /// Sizes the four parallel adapter arrays: slot i of the info, handle, interface and found
        /// arrays always describes the same adapter. Every public index argument must lie in 0..2,
        /// or the array access throws IndexOutOfRangeException.
        /// </summary>
        private const int m_MaxUsbAdapter = 3;
        /// <summary>
        /// Passed as the second argument of every UtilLogger.Log call in this class.
        /// </summary>
        private const bool m_bLogging = true;

        /// <summary>
        /// Filled by DeviceInfoGet. Its u.Wheel view is the source for nearly every base, rim,
        /// button-module, pedal-via-base and shifter-state property below.
        /// </summary>
        private FanatecSdkDll.FanatecSdkLibAdapter.FS_DEVICE_INFO m_DeviceWheelBaseInfo;
        /// <summary>
        /// Filled by PedalsEnumerate and DevicePedalsInterfaceQuery; only meaningful while
        /// m_IsDevicePedalsViaUsbFound is true.
        /// </summary>
        private FanatecSdkDll.FanatecSdkLibAdapter.FS_DEVICE_INFO m_DevicePedalsInfo;
        private FanatecSdkDll.FanatecSdkLibAdapter.FS_DEVICE_INFO m_DeviceShifterInfo;
        /// <summary>
        /// Indexed in step with m_hDeviceUsbAdapter; UsbAdaptersEnumerate fills the slots in the
        /// order the adapters are enumerated.
        /// </summary>
        private FanatecSdkDll.FanatecSdkLibAdapter.FS_DEVICE_INFO[] m_DeviceUsbAdapterInfo = new FanatecSdkDll.FanatecSdkLibAdapter.FS_DEVICE_INFO[m_MaxUsbAdapter];

        /// <summary>
        /// Device handles returned by FSEnumerateInstance. A zero handle means that no device of
        /// that kind is held, and Release releases all of them.
        /// </summary>
        private IntPtr m_hDeviceWheel = IntPtr.Zero;
        private IntPtr m_hDevicePedals = IntPtr.Zero;
        private IntPtr m_hDeviceShifter = IntPtr.Zero;
        /// <summary>
        /// A slot can end up holding the zero handle that ended the adapter walk;
        /// DeviceUsbAdapterInterfaceQuery skips zero slots.
        /// </summary>
        private IntPtr[] m_hDeviceUsbAdapter = new IntPtr[m_MaxUsbAdapter];

        /// <summary>
        /// Command interfaces that FSDeviceQueryInterface obtains from the handles. Every device
        /// command goes through one of them, and each command method checks its pointer against
        /// zero first.
        /// </summary>
        private IntPtr m_pCmdWheel = IntPtr.Zero;
        private IntPtr m_pCmdPedals = IntPtr.Zero;
        private IntPtr m_pCmdSmartShifter = IntPtr.Zero;
        private IntPtr[] m_pCmdUsbAdapter = new IntPtr[m_MaxUsbAdapter];
        /// <summary>
        /// Queried from the wheel handle together with m_pCmdWheel and needed by all three
        /// WheelTuningMenu methods.
        /// </summary>
        private IntPtr m_pCmdTuningMenu = IntPtr.Zero;

        /// <summary>
        /// Results of the last Enumerate, returned unchanged by the IsWheelBaseConnected,
        /// IsPedalsConnectedViaUsb, IsShifterConnectedViaUsb and IsUsbAdapterConnected members.
        /// </summary>
        private bool m_IsDeviceWheelBaseFound = false;
        private bool m_IsDevicePedalsViaUsbFound = false;
        private bool m_IsDeviceShifterViaUsbFound = false;
        private bool[] m_IsDeviceUsbAdapterFound = new bool[m_MaxUsbAdapter];

        /// <summary>
        /// Auto-setup availability latched by WheelTuningMenuDataSave. WheelTuningMenuDataReload
        /// compares it with the current availability to decide whether the FFS and MPS values must
        /// be remapped.
        /// </summary>
        private bool m_IsPrevAutoSetupAvailable = false;

        /// <summary>
        /// Set by the save and cleared by the reload, so each save allows exactly one reload.
        /// </summary>
        private bool m_IsTuningMenuSaved = false;
        /// <summary>
        /// One record per user setup: slot i-1 holds setup i, for i = 1..5.
        /// </summary>
        private FS_WHEEL_TUNING_MENU_DATA[] m_TmData = new FS_WHEEL_TUNING_MENU_DATA[5];
        /// <summary>
        /// Holds 1 when FSTmIsSetupModeStandard reported true at save time; 0 makes the reload call
        /// FSTmSetupModeToggle. It starts at 1, so without a save no toggle happens.
        /// </summary>
        private int m_IsSimplifiedMode = 1;
        
        /// <summary>
        /// Caches for versions read through the Util Eufe helpers. An all-zero Major, Minor, Patch
        /// and Revision marks a cache as empty, which makes DeviceInfoGet query again. The three
        /// Recheck methods reset the caches to that state.
        /// </summary>
        private FanatecSdkDll.FanatecSdkLibAdapter.FS_FIRMWARE_VERSION m_FSFirmwareVersionEufeSteeringWheel;
        private FanatecSdkDll.FanatecSdkLibAdapter.FS_FIRMWARE_VERSION m_FSFirmwareVersionEufeSWModule;
        private FanatecSdkDll.FanatecSdkLibAdapter.FS_FIRMWARE_VERSION m_FSFirmwareVersionEufeQR;
        /// <summary>
        /// Filled only by EufeUsbSwVersionGet; read by FirmwareVersionWheelSwVideo and
        /// IsFirmwareVersionWheelRimVideoUpdated.
        /// </summary>
        private FanatecSdkDll.FanatecSdkLibAdapter.FS_FIRMWARE_VERSION m_FSFirmwareVersionEufeSWVideo;


        /// <summary>
        /// Last button-module and rim types that DeviceInfoGet saw. Both start UNINITIALIZED, so
        /// the first real type reported always counts as a change and empties the matching version
        /// cache.
        /// </summary>
        private uint m_EufeSWModuleTypeCached = FanatecSdkDll.FanatecSdkLibAdapter.FS_WHEEL_SW_MODULETYPE.UNINITIALIZED;
        private uint m_EufeSwTypeCached = FanatecSdkDll.FanatecSdkLibAdapter.FS_WHEEL_SWTYPE.UNINITIALIZED;

        #endregion fields

        /// <summary>
        /// Mode values passed to CDCModeSet. They are static byte fields rather than constants, so
        /// they cannot serve as case labels and can be reassigned at run time.
        /// </summary>
        public struct CDC_MODE
        {
            public static byte MOTOR = 0;
            public static byte WQR = 1;
            public static byte STEERING_WHEEL = 2;
            public static byte BUTTON_MODULE = 3;
            public static byte STEERING_WHEEL_USB = 4;
            public static byte STEERING_WHEEL_VIDEO_USB = 5;
            public static byte PEDALS = 6;
        }

        /// <summary>
        /// The MarshalAs attribute makes Value marshal as an inline block of 64 bytes inside the
        /// structure rather than as a pointer to an array.
        /// </summary>
        public struct FW_HID_COMMAND
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] Value;
        }

        #region public

        /// <summary>
        /// Does nothing; all state comes from Enumerate.
        /// </summary>
        public FanatecDevice()
        {
        }

        /// <summary>
        /// Refreshes discovery in a fixed order: wheel base, pedals, shifter, USB adapters. The
        /// pedal, shifter and adapter steps each sit in their own try block, so an exception there
        /// is logged and the remaining steps still run. An exception in the wheel-base step reaches
        /// the caller. The method always returns true. Results arrive through the ref arguments,
        /// and IsDeviceUsbAdapterFound is replaced by a reference to the internal array itself, so
        /// the caller sees later changes to it.
        /// </summary>
        public bool Enumerate(ref bool IsDeviceWheelBaseFound, ref bool IsDevicePedalsFound, ref bool IsDeviceShifterFound, ref bool[] IsDeviceUsbAdapterFound)
        {
            UtilLogger.Log("FanatecDevice::Enumerate ", m_bLogging);
            Release();
            // WheelBaseEnumerate leaves m_hDeviceWheel non-zero only when a wheel was found, and
            // DeviceInterfaceQuery needs that handle.
            m_IsDeviceWheelBaseFound = WheelBaseEnumerate();
            if (m_IsDeviceWheelBaseFound)
            {
                // The wheel interface must exist before HardwareExtFlagsGet runs, because that
                // method returns 0 without m_pCmdWheel.
                DeviceInterfaceQuery();

                uint HardwareExtFlags = HardwareExtFlagsGet();
                // A set bit of value 8 in the extension flags marks the rim as Eufe; a rim type at
                // or above PSWBENT, other than CSLSWGT3, also counts. Example: flags 0x0C give
                // true, while flags 0x04 with a rim below PSWBENT give false. Each later
                // DeviceInfoGet call reassigns the property from the rim version, so the last such
                // call decides its final value.
                IsSteeringWheelEufe = (HardwareExtFlags & 8u) != 0u;
                if ((m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType >= FS_WHEEL_SWTYPE.PSWBENT) &&
                    (m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType != FS_WHEEL_SWTYPE.CSLSWGT3))
                {
                    IsSteeringWheelEufe = true;
                }
            }

            try
            {
                // Pedals are looked up after the base, so the pedal branch in DeviceInfoGet can
                // also use the pedal type stored in m_DeviceWheelBaseInfo.
                m_IsDevicePedalsViaUsbFound = PedalsEnumerate();
                if (m_IsDevicePedalsViaUsbFound)
                {
                    DevicePedalsInterfaceQuery();
                }
            }
            catch (Exception ex)
            {
                UtilLogger.Log("FanatecDevice::Enumerate PedalsEnumerate failed! " + ex.ToString(), m_bLogging);
            }
            
            try
            {
                m_IsDeviceShifterViaUsbFound = ShifterEnumerate();
                if (m_IsDeviceShifterViaUsbFound)
                {
                    DeviceShifterInterfaceQuery();
                }
            }
            catch (Exception ex)
            {
                UtilLogger.Log("FanatecDevice::Enumerate ShifterEnumerate failed! " + ex.ToString(), m_bLogging);
            }

            try
            {
                // The field is passed by ref, so found flags are written straight into
                // m_IsDeviceUsbAdapterFound. This step only sets entries to true and never clears
                // flags left by an earlier Enumerate.
                UsbAdaptersEnumerate(ref m_IsDeviceUsbAdapterFound);
                // Runs even when no adapter was found; zero slots are skipped there.
                DeviceUsbAdapterInterfaceQuery();
            }
            catch (Exception ex)
            {
                UtilLogger.Log("FanatecDevice::Enumerate PedalsEnumerate failed! " + ex.ToString(), m_bLogging);
            }


            // When a step above threw, its device flag keeps the value it had before this call,
            // and that value is what the caller receives.
            IsDeviceWheelBaseFound = m_IsDeviceWheelBaseFound;
            IsDevicePedalsFound = m_IsDevicePedalsViaUsbFound;
            IsDeviceShifterFound = m_IsDeviceShifterViaUsbFound;
            IsDeviceUsbAdapterFound = m_IsDeviceUsbAdapterFound;

            return true;
        }

        /// <summary>
        /// Walks SDK instances from 0 until FSEnumerateInstance returns a zero handle, keeping the
        /// first handle whose type is WHEEL and releasing every other one. If none matches, the
        /// loop's own assignment leaves m_hDeviceWheel at zero, and m_DeviceWheelBaseInfo holds the
        /// info of the last non-wheel device read. Device is passed by ref on every call but is not
        /// read here.
        /// </summary>
        private bool WheelBaseEnumerate()
        {
            int Device = 0;
            int Instance = 0;
            bool bDeviceFound = false;
            while (IntPtr.Zero != (m_hDeviceWheel = FanatecSdkLibAdapter.FSEnumerateInstance(Instance, ref Device)))
            {
                // The info goes straight into the member structure, so the matching device's info
                // is already stored when the loop breaks.
                DeviceInfoGet(m_hDeviceWheel, ref m_DeviceWheelBaseInfo);
                if (FanatecSdkLibAdapter.FS_DEVICE_TYPE.WHEEL == m_DeviceWheelBaseInfo.Type)
                {
                    bDeviceFound = true;
                    break;
                }
                // A non-matching handle is released before the next instance is requested, so only
                // the kept handle stays open.
                FanatecSdkLibAdapter.FSDeviceRelease(m_hDeviceWheel);
                Instance++;
            }
            UtilLogger.Log("FanatecDevice::WheelBaseEnumerate bDeviceFound=" + bDeviceFound.ToString(), m_bLogging);
            return bDeviceFound;
        }

        /// <summary>
        /// Uses the same walk as WheelBaseEnumerate for PEDAL devices, except that a PEDAL with
        /// ProductId 6805 is released and skipped, because that ID is one UsbAdaptersEnumerate
        /// collects as an adapter. Example: instance 0 is a wheel, instance 1 a PEDAL with 6805 and
        /// instance 2 a PEDAL with another ID, so handle 2 is kept.
        /// </summary>
        private bool PedalsEnumerate()
        {
            int Device = 0;
            int Instance = 0;
            bool bDeviceFound = false;
            while (IntPtr.Zero != (m_hDevicePedals = FanatecSdkLibAdapter.FSEnumerateInstance(Instance, ref Device)))
            {
                // While m_pCmdPedals is still zero, as Release has left it, DeviceInfoGet cannot
                // query a missing pedal version. DevicePedalsInterfaceQuery reads the info again
                // once the interface exists.
                DeviceInfoGet(m_hDevicePedals, ref m_DevicePedalsInfo);
                if (FanatecSdkLibAdapter.FS_DEVICE_TYPE.PEDAL == m_DevicePedalsInfo.Type)
                {
                    if (6805 == m_DevicePedalsInfo.ProductId)
                    {
                        UtilLogger.Log("FanatecDevice::PedalsEnumerate USB Adapter skipped.", m_bLogging);
                        FanatecSdkLibAdapter.FSDeviceRelease(m_hDevicePedals);
                        Instance++;
                        // The instance counter is already advanced, so continue moves on to the
                        // next device instead of reading this one again.
                        continue;
                    }
                    bDeviceFound = true;
                    break;
                }
                FanatecSdkLibAdapter.FSDeviceRelease(m_hDevicePedals);
                Instance++;
            }
            UtilLogger.Log("FanatecDevice::PedalsEnumerate bDeviceFound=" + bDeviceFound.ToString(), m_bLogging);
            return bDeviceFound;
        }

        /// <summary>
        /// Uses the same walk for SHIFTER devices. A SHIFTER with ProductId 6802 is released and
        /// skipped, because UsbAdaptersEnumerate takes that ID as an adapter.
        /// </summary>
        private bool ShifterEnumerate()
        {
            int Device = 0;
            int Instance = 0;
            bool bDeviceFound = false;
            while (IntPtr.Zero != (m_hDeviceShifter = FanatecSdkLibAdapter.FSEnumerateInstance(Instance, ref Device)))
            {
                DeviceInfoGet(m_hDeviceShifter, ref m_DeviceShifterInfo);
                if (FanatecSdkLibAdapter.FS_DEVICE_TYPE.SHIFTER == m_DeviceShifterInfo.Type)
                {
                    if (6802 == m_DeviceShifterInfo.ProductId)
                    {
                        UtilLogger.Log("FanatecDevice::ShifterEnumerate USB Adapter skipped.", m_bLogging);
                        FanatecSdkLibAdapter.FSDeviceRelease(m_hDeviceShifter);
                        Instance++;
                        continue;
                    }
                    bDeviceFound = true;
                    break;
                }
                FanatecSdkLibAdapter.FSDeviceRelease(m_hDeviceShifter);
                Instance++;
            }
            UtilLogger.Log("FanatecDevice::ShifterEnumerate bDeviceFound=" + bDeviceFound.ToString(), m_bLogging);
            return bDeviceFound;
        }

        /// <summary>
        /// Walks all instances and keeps, in consecutive slots, every device whose ProductId is
        /// 6802, 6803 or 6805, whatever its type. A non-matching handle is released and its slot is
        /// reused for the next instance. The walk stops at the first zero handle, which is stored
        /// in the current slot, or once three adapters are kept. Example: instance 0 is a wheel, 1
        /// has 6803 and 2 has 6805, so slots 0 and 1 are filled and slot 2 receives the zero handle
        /// that ended the loop.
        /// </summary>
        private void UsbAdaptersEnumerate(ref bool[] IsDeviceUsbAdapterFound)
        {
            int Device = 0;
            int Instance = 0;
            int Index = 0;

            // The handle is stored directly in the current slot before its product ID is known,
            // which is why a rejected handle must be released from that same slot.
            while (IntPtr.Zero != (m_hDeviceUsbAdapter[Index] = FanatecSdkLibAdapter.FSEnumerateInstance(Instance, ref Device)))
            {
                DeviceInfoGet(m_hDeviceUsbAdapter[Index], ref m_DeviceUsbAdapterInfo[Index]);
                if (6802 == m_DeviceUsbAdapterInfo[Index].ProductId ||
                    6803 == m_DeviceUsbAdapterInfo[Index].ProductId ||
                    6805 == m_DeviceUsbAdapterInfo[Index].ProductId)
                {
                    IsDeviceUsbAdapterFound[Index] = true;
                    Index++;
                    Instance++;
                    // With three slots used, the loop ends without another enumeration call, so
                    // any further adapter is ignored.
                    if(Index >= m_MaxUsbAdapter)
                    {
                        break;
                    }
                    continue;
                }
                FanatecSdkLibAdapter.FSDeviceRelease(m_hDeviceUsbAdapter[Index]);
                Instance++;
            }
            UtilLogger.Log("FanatecDevice::UsbAdaptersEnumerate >>", m_bLogging);
        }

        /// <summary>
        /// Clears the wheel, pedal and adapter info structures, destroys every command interface,
        /// releases every handle and then zeroes all pointers, so the zero checks in the command
        /// methods see no device. The interfaces were obtained from the handles, so they are
        /// destroyed before the handles are released. Found flags and the Eufe version caches keep
        /// their values; the Recheck methods are what empty the caches.
        /// </summary>
        public void Release()
        {
            m_DeviceWheelBaseInfo = new FanatecSdkDll.FanatecSdkLibAdapter.FS_DEVICE_INFO();
            m_DevicePedalsInfo = new FanatecSdkDll.FanatecSdkLibAdapter.FS_DEVICE_INFO();
            m_DeviceUsbAdapterInfo[0] = new FanatecSdkDll.FanatecSdkLibAdapter.FS_DEVICE_INFO();
            m_DeviceUsbAdapterInfo[1] = new FanatecSdkDll.FanatecSdkLibAdapter.FS_DEVICE_INFO();
            m_DeviceUsbAdapterInfo[2] = new FanatecSdkDll.FanatecSdkLibAdapter.FS_DEVICE_INFO();

            FanatecSdkLibAdapter.FSInterfaceDestroy(m_pCmdWheel);
            FanatecSdkLibAdapter.FSInterfaceDestroy(m_pCmdTuningMenu);
            FanatecSdkLibAdapter.FSInterfaceDestroy(m_pCmdPedals);
            FanatecSdkLibAdapter.FSInterfaceDestroy(m_pCmdSmartShifter);
            for (int i = 0; i < m_MaxUsbAdapter; i++)
            {
                FanatecSdkLibAdapter.FSInterfaceDestroy(m_pCmdUsbAdapter[i]);
            }

            FanatecSdkLibAdapter.FSDeviceRelease(m_hDeviceWheel);
            FanatecSdkLibAdapter.FSDeviceRelease(m_hDevicePedals);
            FanatecSdkLibAdapter.FSDeviceRelease(m_hDeviceShifter);
            for (int i = 0; i < m_MaxUsbAdapter; i++)
            {
                FanatecSdkLibAdapter.FSDeviceRelease(m_hDeviceUsbAdapter[i]);
            }

            for (int i = 0; i < m_MaxUsbAdapter; i++)
            {
                m_pCmdUsbAdapter[i] = IntPtr.Zero;
            }

            m_pCmdPedals = IntPtr.Zero;
            m_pCmdSmartShifter = IntPtr.Zero;

            m_pCmdWheel = IntPtr.Zero;
            m_pCmdTuningMenu = IntPtr.Zero;
            m_hDeviceWheel = IntPtr.Zero;
            m_hDevicePedals = IntPtr.Zero;
            m_hDeviceShifter = IntPtr.Zero;
            for (int i = 0; i < m_MaxUsbAdapter; i++)
            {
                m_hDeviceUsbAdapter[i] = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Obtains the wheel and tuning-menu interfaces from the wheel handle. A failure is only
        /// logged and leaves that pointer as it was. The info is read again at the end because the
        /// first read, in WheelBaseEnumerate, ran before m_pCmdWheel existed, so DeviceInfoGet
        /// could not yet query the Eufe QR and button-module versions through it.
        /// </summary>
        private void DeviceInterfaceQuery()
        {
            if (IntPtr.Zero == m_hDeviceWheel)
            {
                UtilLogger.Log("DeviceInterfaceQuery WHEEL failed! IntPtr.Zero == m_hDeviceWheel", m_bLogging);
                return;
            }

            int Error = FanatecSdkLibAdapter.FSDeviceQueryInterface(
                                    m_hDeviceWheel,
                                    (int)(FanatecSdkLibAdapter.FS_INTERFACETYPE.WHEEL),
                                    ref m_pCmdWheel);
            if (FanatecSdkLibAdapter.FS_ERROR.SUCCESS != Error)
            {
                UtilLogger.Log("DeviceInterfaceQuery WHEEL failed! " + Error.ToString(), m_bLogging);
            }

            Error = FanatecSdkLibAdapter.FSDeviceQueryInterface(
                                   m_hDeviceWheel,
                                   (int)(FanatecSdkLibAdapter.FS_INTERFACETYPE.TUNING_MENU),
                                   ref m_pCmdTuningMenu);
            if (FanatecSdkLibAdapter.FS_ERROR.SUCCESS != Error)
            {
                UtilLogger.Log("DeviceInterfaceQuery TUNING_MENU failed! " + Error.ToString(), m_bLogging);
            }            
            
            DeviceInfoGet(m_hDeviceWheel, ref m_DeviceWheelBaseInfo);
        }

        /// <summary>
        /// Picks the interface type from the USB pedal type: PODIUM_PEDALS for PODIUMPEDALS,
        /// SMART_PEDALS for CSPV4 and WHEEL_PERIPHERAL for any other type. The final DeviceInfoGet
        /// lets the pedal branch there fetch the version through the new m_pCmdPedals when the
        /// reported version is all zero.
        /// </summary>
        private void DevicePedalsInterfaceQuery()
        {
            if (IntPtr.Zero == m_hDevicePedals)
            {
                UtilLogger.Log("DevicePedalsInterfaceQuery WHEEL failed! IntPtr.Zero == m_hDevicePedals", m_bLogging);
                return;
            }

            int Error = FanatecSdkLibAdapter.FS_ERROR.DEVICE_NOT_CONNECTED;
            if(m_DevicePedalsInfo.u.Pedals.UsbPedalsType == FanatecSdkLibAdapter.FS_PEDALSTYPE.PODIUMPEDALS)
            {
                Error = FanatecSdkLibAdapter.FSDeviceQueryInterface(
                                   m_hDevicePedals,
                                   (int)(FanatecSdkLibAdapter.FS_INTERFACETYPE.PODIUM_PEDALS),
                                   ref m_pCmdPedals);
            }
            else if(m_DevicePedalsInfo.u.Pedals.UsbPedalsType == FanatecSdkLibAdapter.FS_PEDALSTYPE.CSPV4)
            {
                Error = FanatecSdkLibAdapter.FSDeviceQueryInterface(
                                   m_hDevicePedals,
                                   (int)(FanatecSdkLibAdapter.FS_INTERFACETYPE.SMART_PEDALS),
                                   ref m_pCmdPedals);
            }
            else
            {
                Error = FanatecSdkLibAdapter.FSDeviceQueryInterface(
                                   m_hDevicePedals,
                                   (int)(FanatecSdkLibAdapter.FS_INTERFACETYPE.WHEEL_PERIPHERAL),
                                   ref m_pCmdPedals);
            }
            if (FanatecSdkLibAdapter.FS_ERROR.SUCCESS != Error)
            {
                UtilLogger.Log("DevicePedalsInterfaceQuery PEDALS failed! " + Error.ToString(), m_bLogging);
            }

            DeviceInfoGet(m_hDevicePedals, ref m_DevicePedalsInfo);
        }

        /// <summary>
        /// Only a TRACKSPORT shifter gets an interface, of type SMART_SHIFTER. For any other type
        /// Error keeps DEVICE_NOT_CONNECTED, so the failure line is logged and m_pCmdSmartShifter
        /// stays as it was. The final DeviceInfoGet lets the shifter branch fetch a missing version
        /// through the new interface.
        /// </summary>
        private void DeviceShifterInterfaceQuery()
        {
            if (IntPtr.Zero == m_hDeviceShifter)
            {
                UtilLogger.Log("DeviceShifterInterfaceQuery WHEEL failed! IntPtr.Zero == m_hDeviceShifter", m_bLogging);
                return;
            }

            int Error = FanatecSdkLibAdapter.FS_ERROR.DEVICE_NOT_CONNECTED;
            if(m_DeviceShifterInfo.u.Shifter.UsbShifterType == FanatecSdkLibAdapter.FS_SHIFTERTYPE.FS_SHIFTERTYPE_TRACKSPORT)
            {
                Error = FanatecSdkLibAdapter.FSDeviceQueryInterface(
                                   m_hDeviceShifter,
                                   (int)(FanatecSdkLibAdapter.FS_INTERFACETYPE.SMART_SHIFTER),
                                   ref m_pCmdSmartShifter);
            }
            if (FanatecSdkLibAdapter.FS_ERROR.SUCCESS != Error)
            {
                UtilLogger.Log("DeviceShifterInterfaceQuery SHIFTER failed! " + Error.ToString(), m_bLogging);
            }

            DeviceInfoGet(m_hDeviceShifter, ref m_DeviceShifterInfo);
        }
        
        /// <summary>
        /// Queries a WHEEL_PERIPHERAL interface for each non-zero adapter handle and stores it in
        /// the slot with the same index, which keeps the parallel arrays aligned. Zero slots are
        /// logged and skipped. The adapter info is not read again here.
        /// </summary>
        private void DeviceUsbAdapterInterfaceQuery()
        {
            for (int i = 0; i < m_MaxUsbAdapter; i++)
            {
                if (IntPtr.Zero == m_hDeviceUsbAdapter[i])
                {
                    UtilLogger.Log("DeviceUsbAdapterInterfaceQuery WHEEL failed! IntPtr.Zero == m_hDeviceUsbAdapter[" + i.ToString() + "]", m_bLogging);
                    continue;
                }

                int Error = FanatecSdkLibAdapter.FSDeviceQueryInterface(
                                                   m_hDeviceUsbAdapter[i],
                                                   (int)(FanatecSdkLibAdapter.FS_INTERFACETYPE.WHEEL_PERIPHERAL),
                                                   ref m_pCmdUsbAdapter[i]);
                if (FanatecSdkLibAdapter.FS_ERROR.SUCCESS != Error)
                {
                    UtilLogger.Log("DeviceUsbAdapterInterfaceQuery PEDALS failed! " + Error.ToString(), m_bLogging);
                }
            }
        }

        /// <summary>
        /// Reads a device's info structure through an unmanaged buffer and then corrects it. Wheel
        /// types reported as CSWV25 on another base are remapped, and Eufe bases get QR, rim and
        /// button-module versions from the caches or from Util queries. IsSteeringWheelEufe is
        /// reassigned, and Podium or CSPV4 pedals and TRACKSPORT shifters get a missing version
        /// queried through their interface. DeviceInfo is updated in place through ref, and callers
        /// usually pass one of the member info fields.
        /// </summary>
        private void DeviceInfoGet(IntPtr hDevice, ref FanatecSdkDll.FanatecSdkLibAdapter.FS_DEVICE_INFO DeviceInfo)
        {
            // The buffer is seeded with the current structure before the SDK call, and the whole
            // structure is read back afterwards. If the call or the marshalling throws, the
            // exception is logged and DeviceInfo keeps its previous contents; the buffer is freed
            // in either case.
            IntPtr buffer = Marshal.AllocHGlobal(Marshal.SizeOf(DeviceInfo));
            if (IntPtr.Zero != buffer)
            {
                Marshal.StructureToPtr(DeviceInfo, buffer, true);
                try
                {
                    FanatecSdkLibAdapter.FSDeviceInfoGet(hDevice, buffer);
                    DeviceInfo = (FanatecSdkDll.FanatecSdkLibAdapter.FS_DEVICE_INFO)Marshal.PtrToStructure(buffer, typeof(FanatecSdkDll.FanatecSdkLibAdapter.FS_DEVICE_INFO));
                }
                catch (Exception ex)
                {
                    UtilLogger.Log("FanatecDevice::DeviceInfoGet failed! " + ex.ToString(), m_bLogging);
                }
                Marshal.FreeHGlobal(buffer);
                buffer = IntPtr.Zero;
            }

            // Basic identity is logged for every device read; the wheel-specific versions below
            // are logged only for WHEEL devices.
            UtilLogger.Log("FanatecDevice::DeviceInfoGet", m_bLogging);
            UtilLogger.Log("Device Product ID: " + DeviceInfo.ProductId.ToString(), m_bLogging);
            UtilLogger.Log("Device Name: " + DeviceInfo.Name?.ToString(), m_bLogging);
            UtilLogger.Log("Device Type: " + DeviceInfo.Type.ToString(), m_bLogging);

            if (FanatecSdkLibAdapter.FS_DEVICE_TYPE.WHEEL == DeviceInfo.Type)
            {
                string strMcVersion = String.Format("{0}.{1}.{2}.{3} Status:{4}", DeviceInfo.FirmwareVersion.Major,
                                                                                  DeviceInfo.FirmwareVersion.Minor,
                                                                                  DeviceInfo.FirmwareVersion.Patch,
                                                                                  DeviceInfo.FirmwareVersion.Revision,
                                                                                  DeviceInfo.FirmwareVersion.Status);
                UtilLogger.Log("Firmware Version Wheel Base: " + strMcVersion, m_bLogging);
                UtilLogger.Log("Wheel Type: " + DeviceInfo.u.Wheel.WheelType.ToString(), m_bLogging);
                UtilLogger.Log("Base Type: " + DeviceInfo.u.Wheel.BaseType.ToString(), m_bLogging);
                UtilLogger.Log("Steering Wheel Type: " + DeviceInfo.u.Wheel.SteeringWheelType.ToString(), m_bLogging);

                UtilLogger.Log("Pedal Type: " + DeviceInfo.u.Wheel.WheelBasePedalsType.ToString(), m_bLogging);
                UtilLogger.Log("Shifter State: " + DeviceInfo.u.Wheel.WheelBaseShifterState.ToString(), m_bLogging);

                string strSwVersion = String.Format("{0}.{1}.{2}.{3} Status:{4}", DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Major,
                                                                                  DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Minor,
                                                                                  DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Patch,
                                                                                  DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Revision,
                                                                                  DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Status);
                string strMotorVersion = String.Format("{0}.{1}.{2}.{3} Status:{4}", DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseMotor.Major,
                                                                                  DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseMotor.Minor,
                                                                                  DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseMotor.Patch,
                                                                                  DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseMotor.Revision,
                                                                                  DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseMotor.Status);

                string strQRVersion = String.Format("{0}.{1}.{2}.{3} Status:{4}", DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Major,
                                                                                  DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Minor,
                                                                                  DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Patch,
                                                                                  DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Revision,
                                                                                  DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Status);

                string strPedalsVersion = String.Format("{0}.{1}.{2}.{3} Status:{4}", DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionPedals.Major,
                                                                                  DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionPedals.Minor,
                                                                                  DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionPedals.Patch,
                                                                                  DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionPedals.Revision,
                                                                                  DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionPedals.Status);
                UtilLogger.Log("Firmware Version Rim: " + strSwVersion, m_bLogging);
                UtilLogger.Log("Firmware Version Motor Major: " + strMotorVersion, m_bLogging);
                UtilLogger.Log("Firmware Version WQR: " + strQRVersion, m_bLogging);
                UtilLogger.Log("Firmware Version Pedals: " + strPedalsVersion, m_bLogging);
                UtilLogger.Log("IsAPMConnected: " + DeviceInfo.u.Wheel.WheelExtInfo.bSwAdvancedPaddleConnected.ToString(), m_bLogging);
                UtilLogger.Log("ModuleType: " + DeviceInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType.ToString(), m_bLogging);
            
                string strButtonModuleVersion = String.Format("{0}.{1}.{2}.{3} Status:{4}", DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule.Major,
                                                                                  DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule.Minor,
                                                                                  DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule.Patch,
                                                                                  DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule.Revision,
                                                                                  DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule.Status);
                UtilLogger.Log("FirmwareVersionRimModule: " + strButtonModuleVersion, m_bLogging);
            }

            // This remap reads the u.Wheel view without testing DeviceInfo.Type, so it runs for
            // whatever info was passed. A wheel type of CSWV25 on a base that is not CSWV25 is
            // replaced according to the base type: PDD1 gives DD10, PDD2 gives DD20, GTDDPRO gives
            // GTDDPRO, CSLDD gives DDCSL and any other base gives GENERIC. The DD10-based range
            // checks in IsWheelBasePodiumDD, HasSemanticVersioning and
            // IsWheelBaseMotorCalibrationRequired work on the result.
            if (FanatecSdkLibAdapter.FS_WHEEL_TYPE.CSWV25 == DeviceInfo.u.Wheel.WheelType &&
               FanatecSdkLibAdapter.FS_WHEEL_BASETYPE.CSWV25 != DeviceInfo.u.Wheel.BaseType)
            {
                if (FanatecSdkLibAdapter.FS_WHEEL_BASETYPE.PDD1 == DeviceInfo.u.Wheel.BaseType)
                {
                    DeviceInfo.u.Wheel.WheelType = FanatecSdkLibAdapter.FS_WHEEL_TYPE.DD10;
                }
                else if (FanatecSdkLibAdapter.FS_WHEEL_BASETYPE.PDD2 == DeviceInfo.u.Wheel.BaseType)
                {
                    DeviceInfo.u.Wheel.WheelType = FanatecSdkLibAdapter.FS_WHEEL_TYPE.DD20;
                }
                else if (FanatecSdkLibAdapter.FS_WHEEL_BASETYPE.GTDDPRO == DeviceInfo.u.Wheel.BaseType)
                {
                    DeviceInfo.u.Wheel.WheelType = FanatecSdkLibAdapter.FS_WHEEL_TYPE.GTDDPRO;
                }
                else if (FanatecSdkLibAdapter.FS_WHEEL_BASETYPE.CSLDD == DeviceInfo.u.Wheel.BaseType)
                {
                    DeviceInfo.u.Wheel.WheelType = FanatecSdkLibAdapter.FS_WHEEL_TYPE.DDCSL;
                }
                else
                {
                    DeviceInfo.u.Wheel.WheelType = FanatecSdkLibAdapter.FS_WHEEL_TYPE.GENERIC;
                }
            }

            // Bases at CSDD or above, the same test IsWheelBaseEufe uses, get the cached-version
            // handling below.
            if ((FanatecSdkLibAdapter.FS_WHEEL_BASETYPE.CSDD <= DeviceInfo.u.Wheel.BaseType))
            {
                // Query wheel base QR FW version
                if ((DeviceInfo.u.Wheel.BaseType != FanatecSdkLibAdapter.FS_WHEEL_BASETYPE.MIATA) &&
                    (DeviceInfo.u.Wheel.BaseType != FanatecSdkLibAdapter.FS_WHEEL_BASETYPE.MIATAPS))
                {
                    // MIATA and MIATAPS bases skip this QR step. An empty cache triggers
                    // Util.EufeQrFirmwareVersionGet, but only while m_pCmdWheel exists, and on
                    // success the result is both cached and written into the info. A filled cache
                    // is copied into the info instead, replacing whatever the device reported,
                    // until EufeQrVersionRecheck empties it.
                    if ((m_FSFirmwareVersionEufeQR.Major == 0) &&
                        (m_FSFirmwareVersionEufeQR.Minor == 0) &&
                        (m_FSFirmwareVersionEufeQR.Patch == 0) &&
                        (m_FSFirmwareVersionEufeQR.Revision == 0))
                    {
                        FanatecSdkLibAdapter.FS_FIRMWARE_VERSION fsFirmwareVersion = new FS_FIRMWARE_VERSION();
                        if ((IntPtr.Zero != m_pCmdWheel) &&
                            (true == Util.EufeQrFirmwareVersionGet(m_pCmdWheel, ref fsFirmwareVersion)))
                        {
                            m_FSFirmwareVersionEufeQR = fsFirmwareVersion;
                            DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR = m_FSFirmwareVersionEufeQR;
                            string strQRVersion = String.Format("{0}.{1}.{2}.{3} Status:{4}", fsFirmwareVersion.Major,
                                                                                       fsFirmwareVersion.Minor,
                                                                                       fsFirmwareVersion.Patch,
                                                                                       fsFirmwareVersion.Revision,
                                                                                       fsFirmwareVersion.Status);
                            UtilLogger.Log("Firmware Version Eufe WQR > " + strQRVersion, m_bLogging);
                        }
                    }
                    else
                    {
                        DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR = m_FSFirmwareVersionEufeQR;
                        string strVer = String.Format("{0}.{1}.{2}.{3} Status:{4}", m_FSFirmwareVersionEufeQR.Major,
                                                                                   m_FSFirmwareVersionEufeQR.Minor,
                                                                                   m_FSFirmwareVersionEufeQR.Patch,
                                                                                   m_FSFirmwareVersionEufeQR.Revision,
                                                                                   m_FSFirmwareVersionEufeQR.Status);
                        UtilLogger.Log("Firmware Version Eufe WQR >> " + strVer, m_bLogging);
                    }
                }

                // Query wheel rim FW version
                bool bGetBasicVersion = false;
                if ((FS_WHEEL_SWTYPE.UNKNOWN < DeviceInfo.u.Wheel.SteeringWheelType) &&
                    (0 < DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Major) &&
                    (0 == DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Minor) &&
                    (0 == DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Patch) &&
                    (0 == DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Revision))
                {
                    bGetBasicVersion = true;
                }
                if (false == bGetBasicVersion)
                {
                    // When rim type is switched, re-get the firmware version
                    if ((DeviceInfo.u.Wheel.SteeringWheelType != m_EufeSwTypeCached))
                    {
                        UtilLogger.Log("Steering wheel changed: "
                                       + m_EufeSwTypeCached.ToString()
                                       + " -> "
                                       + DeviceInfo.u.Wheel.SteeringWheelType.ToString()
                                       + ", its firmware version is read again", m_bLogging);
                        // Emptying the rim cache forces the version query below for the new rim.
                        // Util.EufeVersionQueryRetryReset is called before the new type is cached,
                        // so this runs once per rim change.
                        EufeSwVersionRecheck();
                        Util.EufeVersionQueryRetryReset();
                        m_EufeSwTypeCached = DeviceInfo.u.Wheel.SteeringWheelType;
                    }

                    // When the reported rim version is all zero, the version is queried through
                    // Util.EufeSwFirmwareVersionGet if the rim type is known and the cache is
                    // empty; otherwise the cache is copied in. For an unknown rim with an empty
                    // cache, that copy writes zeros. Example: after a rim swap the type test has
                    // emptied the cache, so a zero report triggers a fresh query.
                    if ((DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Major == 0) &&
                        (DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Minor == 0) &&
                        (DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Patch == 0) &&
                        (DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Revision == 0))
                    {
                        if ((FS_WHEEL_SWTYPE.UNKNOWN < DeviceInfo.u.Wheel.SteeringWheelType) &&
                            (m_FSFirmwareVersionEufeSteeringWheel.Major == 0) &&
                            (m_FSFirmwareVersionEufeSteeringWheel.Minor == 0) &&
                            (m_FSFirmwareVersionEufeSteeringWheel.Patch == 0) &&
                            (m_FSFirmwareVersionEufeSteeringWheel.Revision == 0))
                        {
                            FanatecSdkLibAdapter.FS_FIRMWARE_VERSION fsFirmwareVersion = new FS_FIRMWARE_VERSION();
                            if (Util.EufeSwFirmwareVersionGet(m_pCmdWheel, ref fsFirmwareVersion))
                            {
                                m_FSFirmwareVersionEufeSteeringWheel = fsFirmwareVersion;
                                DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel = m_FSFirmwareVersionEufeSteeringWheel;
                                string strSwVersion = String.Format("{0}.{1}.{2}.{3} Status:{4}", fsFirmwareVersion.Major,
                                                                                           fsFirmwareVersion.Minor,
                                                                                           fsFirmwareVersion.Patch,
                                                                                           fsFirmwareVersion.Revision,
                                                                                           fsFirmwareVersion.Status);
                                UtilLogger.Log("Firmware Version Eufe SW > " + strSwVersion, m_bLogging);
                            }
                        }
                        else
                        {
                            DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel = m_FSFirmwareVersionEufeSteeringWheel;
                            string strVer = String.Format("{0}.{1}.{2}.{3} Status:{4}", m_FSFirmwareVersionEufeSteeringWheel.Major,
                                                                                       m_FSFirmwareVersionEufeSteeringWheel.Minor,
                                                                                       m_FSFirmwareVersionEufeSteeringWheel.Patch,
                                                                                       m_FSFirmwareVersionEufeSteeringWheel.Revision,
                                                                                       m_FSFirmwareVersionEufeSteeringWheel.Status);
                            UtilLogger.Log("Firmware Version Eufe SW >> " + strVer, m_bLogging);
                        }
                    }
                    else
                    {
                        // A version the device reported itself replaces the cache, so a later zero
                        // report for the same rim falls back to it.
                        m_FSFirmwareVersionEufeSteeringWheel = DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel;
                    }
                }


                // Query wheel rim button module FW version
                // When button module type is switched, re-get the firmware version
                if ((DeviceInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType != m_EufeSWModuleTypeCached))
                {
                    UtilLogger.Log("Button module changed: "
                                   + m_EufeSWModuleTypeCached.ToString()
                                   + " -> "
                                   + DeviceInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType.ToString()
                                   + ", its firmware version is read again", m_bLogging);

                    // A new module type empties the module cache so that the next block queries
                    // its version. The type is cached afterwards, so this happens once per change;
                    // a module being removed (type 0) also counts as a change.
                    EufeSwExtVersionRecheck();
                    m_EufeSWModuleTypeCached = DeviceInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType;
                }

                // Only PBMR and PBME modules get their version from the Eufe query (third argument
                // true) or from the cache. A fresh query result is written into
                // m_DeviceWheelBaseInfo, while the cached branch writes into DeviceInfo; when
                // DeviceInfo is m_DeviceWheelBaseInfo passed by ref, both are the same storage.
                if ((FanatecSdkLibAdapter.FS_WHEEL_SW_MODULETYPE.PBMR == DeviceInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType) ||
                    (FanatecSdkLibAdapter.FS_WHEEL_SW_MODULETYPE.PBME == DeviceInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType))
                {
                    if ((m_FSFirmwareVersionEufeSWModule.Major == 0) &&
                       (m_FSFirmwareVersionEufeSWModule.Minor == 0) &&
                       (m_FSFirmwareVersionEufeSWModule.Patch == 0) &&
                       (m_FSFirmwareVersionEufeSWModule.Revision == 0))
                    {
                        FanatecSdkLibAdapter.FS_FIRMWARE_VERSION fsFirmwareVersion = new FS_FIRMWARE_VERSION();
                        if ((IntPtr.Zero != m_pCmdWheel) && 
                            (true == Util.EufeSwFirmwareVersionGet(m_pCmdWheel, ref fsFirmwareVersion, true)))
                        {
                            m_FSFirmwareVersionEufeSWModule = fsFirmwareVersion;
                            m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule = m_FSFirmwareVersionEufeSWModule;
                            string strButtonModuleVersion = String.Format("{0}.{1}.{2}.{3} Status:{4}", fsFirmwareVersion.Major,
                                                                                      fsFirmwareVersion.Minor,
                                                                                      fsFirmwareVersion.Patch,
                                                                                      fsFirmwareVersion.Revision,
                                                                                      fsFirmwareVersion.Status);
                            UtilLogger.Log("Firmware Version Eufe SW EXT > " + strButtonModuleVersion, m_bLogging);
                        }
                    }
                    else
                    {
                        DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule = m_FSFirmwareVersionEufeSWModule;
                        string strVer = String.Format("{0}.{1}.{2}.{3} Status:{4}", m_FSFirmwareVersionEufeSWModule.Major,
                                                                                   m_FSFirmwareVersionEufeSWModule.Minor,
                                                                                   m_FSFirmwareVersionEufeSWModule.Patch,
                                                                                   m_FSFirmwareVersionEufeSWModule.Revision,
                                                                                   m_FSFirmwareVersionEufeSWModule.Status);
                        UtilLogger.Log("Firmware Version Eufe SW EXT >> " + strVer, m_bLogging);
                    }

                }
            }

            if ((DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Major >= 0) &&
                (DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Minor == 0) &&
                (DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Patch == 0) &&
                (DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Revision == 0))
            {
                IsSteeringWheelEufe = false;
            }
            else
            {
                IsSteeringWheelEufe = true;
            }    
            
            // For Podium or CSPV4 pedals, found either over USB or through the base's pedal type,
            // a zero version is replaced by Util.EufePedalsFirmwareVersionGet through
            // m_pCmdPedals, but only when that interface exists. A non-zero version is also
            // written into the u.Wheel.WheelExtInfo.FirmwareVersionPedals view of the same
            // structure.
            if (FanatecSdkLibAdapter.FS_DEVICE_TYPE.PEDAL == DeviceInfo.Type)
            {
                if ((m_DevicePedalsInfo.u.Pedals.UsbPedalsType == FanatecSdkLibAdapter.FS_PEDALSTYPE.PODIUMPEDALS) ||
                    (m_DeviceWheelBaseInfo.u.Wheel.WheelBasePedalsType == FanatecSdkLibAdapter.FS_PEDALSTYPE.PODIUMPEDALS) ||
                    (m_DevicePedalsInfo.u.Pedals.UsbPedalsType == FanatecSdkLibAdapter.FS_PEDALSTYPE.CSPV4) ||
                    (m_DeviceWheelBaseInfo.u.Wheel.WheelBasePedalsType == FanatecSdkLibAdapter.FS_PEDALSTYPE.CSPV4))
                {
                    if ((DeviceInfo.FirmwareVersion.Major == 0) &&
                        (DeviceInfo.FirmwareVersion.Minor == 0) &&
                        (DeviceInfo.FirmwareVersion.Patch == 0) &&
                        (DeviceInfo.FirmwareVersion.Revision == 0))
                    {
                        FanatecSdkLibAdapter.FS_FIRMWARE_VERSION fsFirmwareVersion = new FS_FIRMWARE_VERSION();
                        if ((IntPtr.Zero != m_pCmdPedals) && 
                            (true == Util.EufePedalsFirmwareVersionGet(m_pCmdPedals, ref fsFirmwareVersion)))
                        {
                            DeviceInfo.FirmwareVersion = fsFirmwareVersion;
                            string strPedalsVersion = String.Format("{0}.{1}.{2}.{3} Status:{4}", fsFirmwareVersion.Major,
                                                                                           fsFirmwareVersion.Minor,
                                                                                           fsFirmwareVersion.Patch,
                                                                                           fsFirmwareVersion.Revision,
                                                                                           fsFirmwareVersion.Status);
                            UtilLogger.Log("Firmware Version Eufe Pedals > " + strPedalsVersion, m_bLogging);
                        }
                    }
                    else
                    {
                        DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionPedals = DeviceInfo.FirmwareVersion;
                        string strPedalsVersion = String.Format("{0}.{1}.{2}.{3} Status:{4}", DeviceInfo.FirmwareVersion.Major,
                                                                                       DeviceInfo.FirmwareVersion.Minor,
                                                                                       DeviceInfo.FirmwareVersion.Patch,
                                                                                       DeviceInfo.FirmwareVersion.Revision,
                                                                                       DeviceInfo.FirmwareVersion.Status);
                        UtilLogger.Log("Firmware Version Eufe Pedals >> " + strPedalsVersion, m_bLogging);
                    }
                }
            }
            if ((FanatecSdkLibAdapter.FS_DEVICE_TYPE.SHIFTER == DeviceInfo.Type) &&
                (m_DeviceShifterInfo.u.Shifter.UsbShifterType == FanatecSdkLibAdapter.FS_SHIFTERTYPE.FS_SHIFTERTYPE_TRACKSPORT) &&
                (DeviceInfo.FirmwareVersion.Major == 0) &&
                (DeviceInfo.FirmwareVersion.Minor == 0) &&
                (DeviceInfo.FirmwareVersion.Patch == 0) &&
                (DeviceInfo.FirmwareVersion.Revision == 0))
            {
                FanatecSdkLibAdapter.FS_FIRMWARE_VERSION fsFirmwareVersion = new FS_FIRMWARE_VERSION();
                if ((IntPtr.Zero != m_pCmdSmartShifter) &&
                    (true == Util.EufeShifterFirmwareVersionGet(m_pCmdSmartShifter, ref fsFirmwareVersion)))
                {
                    DeviceInfo.FirmwareVersion = fsFirmwareVersion;
                    string strVer = String.Format("{0}.{1}.{2}.{3} Status:{4}", fsFirmwareVersion.Major,
                                                                                   fsFirmwareVersion.Minor,
                                                                                   fsFirmwareVersion.Patch,
                                                                                   fsFirmwareVersion.Revision,
                                                                                   fsFirmwareVersion.Status);
                    UtilLogger.Log("Firmware Version Eufe Shifter > " + strVer, m_bLogging);
                }
            }
        }
        
        // return if parameter changed or not.
        public bool HasWheelSettingsChanged()
        {
            // Without a wheel base nothing is compared, and the method returns false.
            if (false == m_IsDeviceWheelBaseFound)
            {
                return false;
            }

            if (IntPtr.Zero != m_pCmdWheel)
            {
                // The report trigger with argument 0 is sent before the raw read below.
                FanatecSdkDll.FanatecSdkLibAdapter.FSWheelUsbReportTrigger(m_pCmdWheel, 0);
            }

            // The info is read directly rather than through DeviceInfoGet, so this copy gets no
            // cache patching, no wheel-type remap and no logging.
            FanatecSdkDll.FanatecSdkLibAdapter.FS_DEVICE_INFO DeviceInfo = new FanatecSdkDll.FanatecSdkLibAdapter.FS_DEVICE_INFO();
            IntPtr buffer = Marshal.AllocHGlobal(Marshal.SizeOf(DeviceInfo));
            Marshal.StructureToPtr(DeviceInfo, buffer, true);
            FanatecSdkLibAdapter.FSDeviceInfoGet(m_hDeviceWheel, buffer);
            DeviceInfo = (FanatecSdkDll.FanatecSdkLibAdapter.FS_DEVICE_INFO)Marshal.PtrToStructure(buffer, typeof(FanatecSdkDll.FanatecSdkLibAdapter.FS_DEVICE_INFO));

            // A rim type change counts for every base. Rim, button-module and WQR versions are
            // compared only for non-Eufe bases: on Eufe bases the stored versions may have come
            // from the caches, which this raw read does not apply. The rim version is compared
            // only when the new rim type is above UNINITIALIZED.
            bool IsRimChanged = (m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType != DeviceInfo.u.Wheel.SteeringWheelType);
            bool IsRimFirmwareUpdated = false;
            bool IsButtonModuleFirmwareVersionChanged = false;
            bool IsQRModuleFirmwareVersionChanged = false;
            if (false == IsWheelBaseEufe)
            {
                if (DeviceInfo.u.Wheel.SteeringWheelType > FS_WHEEL_SWTYPE.UNINITIALIZED)
                {
                    if ((m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Major != DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Major) ||
                        (m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Minor != DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Minor) ||
                        (m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Patch != DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Patch) ||
                        (m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Revision != DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel.Revision))
                    {
                        IsRimFirmwareUpdated = true;
                    }
                }

                if ((m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule.Major != DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule.Major) ||
                    (m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule.Minor != DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule.Minor) ||
                    (m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule.Patch != DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule.Patch) ||
                    (m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule.Revision != DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule.Revision))
                {
                    IsButtonModuleFirmwareVersionChanged = true;
                }

                if ((m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Major != DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Major) ||
                    (m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Minor != DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Minor) ||
                    (m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Patch != DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Patch) ||
                    (m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Revision != DeviceInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR.Revision))
                {
                    IsQRModuleFirmwareVersionChanged = true;
                }
            }

            bool IsShifterIndicatorChanged = false;
            // The shifter state is compared for every base type.
            if (m_DeviceWheelBaseInfo.u.Wheel.WheelBaseShifterState != DeviceInfo.u.Wheel.WheelBaseShifterState)
            {
                UtilLogger.Log("Shifter State changed!", m_bLogging); 
                IsShifterIndicatorChanged = true;
            }

            // The buffer is freed only after all comparisons, because the raw info has already
            // been copied out into DeviceInfo.
            if (IntPtr.Zero != buffer)
            {
                Marshal.FreeHGlobal(buffer);
                buffer = IntPtr.Zero;
            }

            // Any single difference makes the result true. Example: same rim and versions but a
            // changed shifter state gives true. On true the stored info is read again through
            // DeviceInfoGet, so the next call compares against the new state.
            bool bRetVal = (IsRimChanged || IsRimFirmwareUpdated || IsButtonModuleFirmwareVersionChanged || IsQRModuleFirmwareVersionChanged || IsShifterIndicatorChanged);

            if (true == bRetVal)
            {
                UtilLogger.Log("FanatecDevice::HasRimSettingsChanged HasRimChange:" + IsRimChanged.ToString() + ", HasRimFirmwareVersionChange:" + IsRimFirmwareUpdated.ToString()
                    + ", HasButtonModuleFirmwareVersionChange:" + IsButtonModuleFirmwareVersionChanged.ToString(), m_bLogging);
                DeviceInfoGet(m_hDeviceWheel, ref m_DeviceWheelBaseInfo);
            }

            return bRetVal;
        }

        /// <summary>
        /// Sends the button-module detection refresh only when a base was found and its wheel
        /// interface exists; otherwise it logs and returns.
        /// </summary>
        public void WheelButtonModuleDetectionRefresh()
        {
            if ((m_IsDeviceWheelBaseFound == false) ||
                (m_pCmdWheel == IntPtr.Zero))
            {
                UtilLogger.Log("FanatecDevice::WheelButtonModuleDetectionRefresh false == m_IsDeviceFound!", m_bLogging);
                return;
            }

            FanatecSdkDll.FanatecSdkLibAdapter.FSWheelButtonModuleDetectionRefresh(m_pCmdWheel);
        }

        /// <summary>
        /// Uses the same guard as above; the SDK result is not checked, so the caller gets no
        /// status back.
        /// </summary>
        public void WheelBaseBootloaderModeSet()
        {
            if ((m_IsDeviceWheelBaseFound == false) ||
                (m_pCmdWheel == IntPtr.Zero))
            {
                UtilLogger.Log("FanatecDevice::WheelBaseBootloaderModeSet false == m_IsDeviceFound!", m_bLogging);
                return;
            }

            FanatecSdkDll.FanatecSdkLibAdapter.FSWheelBootloaderModeSet(m_pCmdWheel);
        }

        /// <summary>
        /// Mode is passed to the SDK unchecked; the CDC_MODE values are the ones defined for it
        /// here.
        /// </summary>
        public void CDCModeSet(byte Mode)
        {
            if ((m_IsDeviceWheelBaseFound == false) ||
                (m_pCmdWheel == IntPtr.Zero))
            {
                UtilLogger.Log("FanatecDevice::CDCModeSet false == m_IsDeviceFound || m_pCmdWheel == IntPtr.Zero!", m_bLogging);
                return;
            }

            FanatecSdkDll.FanatecSdkLibAdapter.FSWheelCDCModeSet(m_pCmdWheel, Mode);
        }

        /// <summary>
        /// Needs the USB pedal flag, handle and interface. A non-SUCCESS return is only logged, and
        /// no status reaches the caller.
        /// </summary>
        public void PedalsUsbBootloaderModeSet()
        {
            if ((m_IsDevicePedalsViaUsbFound == false) ||
                (m_hDevicePedals == IntPtr.Zero) ||
                (m_pCmdPedals == IntPtr.Zero))
            {
                UtilLogger.Log("FanatecDevice::PedalsUsbBootloaderModeSet false == m_IsDeviceFound || m_hDevicePedals == IntPtr.Zero!", m_bLogging);
                return;
            }

            int Ret = FanatecSdkDll.FanatecSdkLibAdapter.FSWheelPeripheralBootloaderModeSet(m_pCmdPedals);
            if(FanatecSdkLibAdapter.FS_ERROR.SUCCESS != Ret)
            {
                UtilLogger.Log("FanatecDevice::PedalsUsbBootloaderModeSet failed!", m_bLogging);
            }
        }

        /// <summary>
        /// The index must be 0..2, and the flag, handle and interface in that slot must all be set.
        /// The SDK result is not checked.
        /// </summary>
        public void UsbAdapterBootloaderModeSet(int index)
        {
            if ((m_IsDeviceUsbAdapterFound[index] == false) ||
                (m_hDeviceUsbAdapter[index] == IntPtr.Zero) ||
                (m_pCmdUsbAdapter[index] == IntPtr.Zero))
            {
                UtilLogger.Log("FanatecDevice::UsbAdapterBootloaderModeSet false == m_IsDeviceUsbAdapterFound || m_hDeviceUsbAdapter == IntPtr.Zero! || m_pCmdUsbAdapter == IntPtr.Zero [" + index.ToString() + "]", m_bLogging);
                return;
            }

            FanatecSdkDll.FanatecSdkLibAdapter.FSWheelPeripheralBootloaderModeSet(m_pCmdUsbAdapter[index]);
        }

        /// <summary>
        /// Checks only the interface pointer, not m_IsDeviceWheelBaseFound. After Release the
        /// pointer is zero, so the call is skipped.
        /// </summary>
        public void WheelBaseMotorCalibrationStart()
        {
            if (m_pCmdWheel == IntPtr.Zero)
            {
                UtilLogger.Log("FanatecDevice::WheelBaseMotorCalibrationStart m_pCmdWheel == IntPtr.Zero!", m_bLogging);
                return;
            }

            FanatecSdkLibAdapter.FSWheelMotorSensorCalibrate(m_pCmdWheel);
        }

        /// <summary>
        /// Uses the same single interface check as the motor calibration.
        /// </summary>
        public void WheelBaseCenterCalibrate()
        {
            if (m_pCmdWheel == IntPtr.Zero)
            {
                UtilLogger.Log("FanatecDevice::WheelBaseCenterCalibration m_pCmdWheel == IntPtr.Zero!", m_bLogging);
                return;
            }

            FanatecSdkLibAdapter.FSWheelCenterCalibrate(m_pCmdWheel);
        }

        /// <summary>
        /// Any gear above 8 is refused. Exactly -1 calls FSWheelShifterCalibrate with false, and
        /// every other allowed value, including other negatives, calls it with true; the gear
        /// number itself is only logged. Example: gear 3 gives true, -1 gives false, and 9 logs and
        /// returns.
        /// </summary>
        public void WheelBaseShifterCalibrate(int gear)
        {
            if ((gear > 8) ||
                (m_pCmdWheel == IntPtr.Zero))
            {
                UtilLogger.Log("FanatecDevice::WheelBaseShifterCalibrate gear > 8 || m_pCmdWheel == IntPtr.Zero!", m_bLogging);
                return;
            }

            if (gear == -1)
            {
                FanatecSdkLibAdapter.FSWheelShifterCalibrate(m_pCmdWheel, false);
            }
            else
            {
                FanatecSdkLibAdapter.FSWheelShifterCalibrate(m_pCmdWheel, true);
            }

            UtilLogger.Log("WheelBaseShifterCalibrate gear=" + gear.ToString(), m_bLogging);
        }

        /// <summary>
        /// Triggers a system report on the wheel interface; nothing is read back here.
        /// </summary>
        public void WheelDebugDataReportTrigger()
        {
            if (m_pCmdWheel == IntPtr.Zero)
            {
                UtilLogger.Log("FanatecDevice::WheelDebugDataReportTrigger m_pCmdWheel == IntPtr.Zero!", m_bLogging);
                return;
            }

            FanatecSdkLibAdapter.FSWheelSystemReportTrigger(m_pCmdWheel);
        }

        /// <summary>
        /// Returns false only when there is no wheel interface; otherwise it returns true once the
        /// erase command has been issued, whatever the SDK returned.
        /// </summary>
        public bool WheelMotorSensorCalibrationErase()
        {
            if (m_pCmdWheel == IntPtr.Zero)
            {
                UtilLogger.Log("FSCplCommandWheelConfig::MotorCalibrationErase m_pCmdWheel == IntPtr.Zero!", m_bLogging);
                return false;
            }

            FanatecSdkLibAdapter.FSWheelMotorSensorCalibrationErase(m_pCmdWheel);
            return true;
        }

        // This function must be called after update process only once
        public void WheelTuningMenuDataSave()
        {
            // Records the setup mode, the auto-setup availability and the data of all five user
            // setups so that WheelTuningMenuDataReload can write them back. It needs the
            // tuning-menu interface and sets m_IsTuningMenuSaved even when some reads failed.
            UtilLogger.Log("FanatecDevice::WheelTuningSave >>", m_bLogging);
            if (m_pCmdTuningMenu == IntPtr.Zero)
            {
                UtilLogger.Log("FanatecDevice::WheelTuningSave m_pCmdTuningMenu == IntPtr.Zero!", m_bLogging);
                return;
            }

            // check data report mode is simlified
            int IsMotorReady = 0;
            bool IsSetupModeStandard = true;
            // IsSetupModeStandard starts as true, so if the query fails m_IsSimplifiedMode becomes
            // 1 and the reload will not toggle the setup mode.
            if (FanatecSdkLibAdapter.FS_ERROR.SUCCESS != FanatecSdkLibAdapter.FSTmIsSetupModeStandard(m_pCmdTuningMenu, ref IsSetupModeStandard))
            {
                UtilLogger.Log("FanatecDevice::WheelTuningSave FSTmIsSetupModeStandard failed!", m_bLogging);
            }
            // A non-zero return from FSTmIsAutoSetupAvailable counts as available; IsMotorReady is
            // filled by that call but not consulted.
            m_IsSimplifiedMode = (true == IsSetupModeStandard) ? 1 : 0;

            // latch previous AA valid state
            m_IsPrevAutoSetupAvailable = (FanatecSdkLibAdapter.FSTmIsAutoSetupAvailable(m_pCmdTuningMenu, ref IsMotorReady) != 0);
            UtilLogger.Log("FanatecDevice::WheelTuningSave prev AutoSetupAvailable:" + m_IsPrevAutoSetupAvailable.ToString(), m_bLogging);


            IntPtr buffer = IntPtr.Zero;
            // One unmanaged buffer of the tuning-data size is reused for all five reads and freed
            // after the loop.
            buffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(FS_WHEEL_TUNING_MENU_DATA)));
            // Each setup is selected in turn with 10 ms pauses around the switch before its report
            // is read. The last FSTmUserSetupSet call passes 5.
            for (int i = 1; i <= 5; i++)
            {
                System.Threading.Thread.Sleep(10);
                FanatecSdkLibAdapter.FSTmUserSetupSet(m_pCmdTuningMenu, i);
                System.Threading.Thread.Sleep(10);

                // The buffer is reset to a blank record before each read. A failed read is only
                // logged and leaves slot i-1 unchanged from whatever it held before.
                Marshal.StructureToPtr(new FanatecSdkDll.FanatecSdkLibAdapter.FS_WHEEL_TUNING_MENU_DATA(), buffer, true);
                FanatecSdkDll.FanatecSdkLibAdapter.FS_WHEEL_TUNING_MENU_DATA fsTmData = new FanatecSdkDll.FanatecSdkLibAdapter.FS_WHEEL_TUNING_MENU_DATA();
                int Error = FanatecSdkLibAdapter.FSTmDataReportRead(m_pCmdTuningMenu, buffer);
                if (FanatecSdkLibAdapter.FS_ERROR.SUCCESS != Error)
                {
                    UtilLogger.Log("FanatecDevice::WheelTuningMenuDataSave FSTmDataReportRead failed! " + Error.ToString(), m_bLogging);
                }
                else
                {
                    Marshal.PtrToStructure(buffer, fsTmData);
                    m_TmData[i - 1] = fsTmData;
                }
            }
            if (IntPtr.Zero != buffer)
            {
                Marshal.FreeHGlobal(buffer);
                buffer = IntPtr.Zero;
            }
            
            m_IsTuningMenuSaved = true;
            UtilLogger.Log("FanatecDevice::WheelTuningSave <<", m_bLogging);
        }

        public void WheelTuningMenuDataReload()
        {
            // Writes the saved setups back once. It needs the tuning-menu interface and a prior
            // save, and it clears m_IsTuningMenuSaved at the end, so a second call does nothing
            // until the next save.
            UtilLogger.Log("FanatecDevice::WheelTuningMenuDataReload >>", m_bLogging);
            if (m_pCmdTuningMenu == IntPtr.Zero)
            {
                UtilLogger.Log("FanatecDevice::WheelTuningMenuDataReload m_pCmdTuningMenu == IntPtr.Zero!", m_bLogging);
                return;
            }

            if (false == m_IsTuningMenuSaved)
            {
                UtilLogger.Log("FanatecDevice::WheelTuningMenuDataReload false == m_IsTuningMenuSaved!", m_bLogging);
                return;
            }

            int IsMotorReady = 0;

            // latch current AA valid state
            bool IsCurrAutoSetupAvailable = (FanatecSdkLibAdapter.FSTmIsAutoSetupAvailable(m_pCmdTuningMenu, ref IsMotorReady) != 0);
            UtilLogger.Log("FanatecDevice::WheelTuningSave curr AutoSetupAvailable:" + IsCurrAutoSetupAvailable.ToString(), m_bLogging);

            IntPtr buffer = IntPtr.Zero;
            buffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(FS_WHEEL_TUNING_MENU_DATA)));
            // Records are written from slot 4 down to slot 0 through one reused buffer, with a 10
            // ms pause after each write.
            for (int i = 5; i >= 1; i--)
            {
                FanatecSdkDll.FanatecSdkLibAdapter.FS_WHEEL_TUNING_MENU_DATA fsTmData = m_TmData[i- 1];
                // When auto-setup availability differs between save and reload, FFS is flipped
                // between 0 and 1 and MPS is remapped 0 to 3, 1 to 0 and 3 to 1; other values pass
                // through unchanged. Example: a saved FFS 1, MPS 3 is written as FFS 0, MPS 1.
                // With equal availability the record is written exactly as saved.
                if (m_IsPrevAutoSetupAvailable != IsCurrAutoSetupAvailable)
                {
                    //  flip
                    if (1 == fsTmData.FFS)
                    {
                        fsTmData.FFS = 0;
                    }
                    else if(fsTmData.FFS == 0)
                    {
                        fsTmData.FFS = 1;
                    }

                    if (0 == fsTmData.MPS)
                    {
                        fsTmData.MPS = 3;
                    }
                    else if (1 == fsTmData.MPS)
                    {
                        fsTmData.MPS = 0;
                    }
                    else if (3 == fsTmData.MPS)
                    {
                        fsTmData.MPS = 1;
                    }
                }

                Marshal.StructureToPtr(fsTmData, buffer, true);
                // A failed write is only logged; the remaining records are still written.
                int Error = FanatecSdkLibAdapter.FSTmDataSet(m_pCmdTuningMenu, buffer);
                if (FanatecSdkLibAdapter.FS_ERROR.SUCCESS != Error)
                {
                    UtilLogger.Log("FanatecDevice::WheelTuningMenuDataReload FSTmDataSet failed! " + Error.ToString(), m_bLogging);
                }
                System.Threading.Thread.Sleep(10);
            }
            if (IntPtr.Zero != buffer)
            {
                Marshal.FreeHGlobal(buffer);
                buffer = IntPtr.Zero;
            }

            // A value of 0 means the setup mode was not standard at save time, so the mode is
            // toggled once, after all records are written.
            if(m_IsSimplifiedMode == 0)
            {
                FanatecSdkLibAdapter.FSTmSetupModeToggle(m_pCmdTuningMenu);
            }

            // Cleared even when writes failed, so the same saved data cannot be applied twice.
            m_IsTuningMenuSaved = false;
            UtilLogger.Log("FanatecDevice::WheelTuningMenuDataReload <<", m_bLogging);
        }

        public void WheelTuningMenuSettingStore()
        {
            UtilLogger.Log("FanatecDevice::WheelTuningMenuSettingStore", m_bLogging);
            // Issues FSTmDataSave on the tuning-menu interface. Failures are logged and are not
            // returned.
            if (m_pCmdTuningMenu == IntPtr.Zero)
            {
                UtilLogger.Log("FanatecDevice::WheelTuningMenuSettingStore m_pCmdTuningMenu == IntPtr.Zero!", m_bLogging);
                return;
            }

            int Error = FanatecSdkLibAdapter.FSTmDataSave(m_pCmdTuningMenu);
            if (FanatecSdkLibAdapter.FS_ERROR.SUCCESS != Error)
            {
                UtilLogger.Log("FanatecDevice::WheelTuningMenuSettingStore FSTmDataSave failed! " + Error.ToString(), m_bLogging);
            }
        }


        public bool AllFirmwareVersionsAcquired()
        {
            bool bRetVal = true;
            if (IsWheelBaseConnected && (0 == FirmwareVersionWheelBase.Major))
            {
                bRetVal = false;
                UtilLogger.Log("FanatecDevice::AllFirmwareVersionsAcquired failed! 0 == FirmwareVersionWheelBase", m_bLogging);
            }
            // The motor check applies only where IsWheelBaseMotorFirmwareUpdateCapable holds,
            // which needs a base below CSDD. A CSLE wheel with motor Major 0 is still accepted.
            if (IsWheelBaseMotorFirmwareUpdateCapable && (0 == FirmwareVersionWheelBaseMotor.Major))
            {
                if (FS_WHEEL_TYPE.CSLE != m_DeviceWheelBaseInfo.u.Wheel.WheelType)
                {
                    bRetVal = false;
                    UtilLogger.Log("FanatecDevice::AllFirmwareVersionsAcquired failed! 0 == FirmwareVersionWheelBaseMotor", m_bLogging);
                }
            }
            if (IsWheelBaseWQRFirmwareUpdateCapable && ((0 == FirmwareVersionWheelBaseWQR.Major) && (0 == FirmwareVersionWheelBaseWQR.Minor) && (0 == FirmwareVersionWheelBaseWQR.Patch) && (0 == FirmwareVersionWheelBaseWQR.Revision)))
            {
                bRetVal = false;
                UtilLogger.Log("FanatecDevice::AllFirmwareVersionsAcquired failed! 0 == FirmwareVersionWheelBaseWQR", m_bLogging);
            }
            if (IsWheelRimFirmwareUpdateCapable && ((0 == FirmwareVersionWheelSteeringWheel.Major) && (0 == FirmwareVersionWheelSteeringWheel.Minor) && (0 == FirmwareVersionWheelSteeringWheel.Patch) && (0 == FirmwareVersionWheelSteeringWheel.Revision)))
            {
                bRetVal = false;
                UtilLogger.Log("FanatecDevice::AllFirmwareVersionsAcquired failed! 0 == FirmwareVersionWheelSteeringWheel", m_bLogging);
            }

            if (IsWheelBaseButtonModuleUpdateCapable && IsWheelRimButtonModuleConnected)
            {
                // A module Major of 0xC0 fails the check just as 0 does.
                if ((0 == FirmwareVersionWheelButtonModule.Major) || (0xC0 == FirmwareVersionWheelButtonModule.Major))
                {
                    bRetVal = false;
                    UtilLogger.Log("FanatecDevice::AllFirmwareVersionsAcquired failed! 0 == FirmwareVersionWheelButtonModule", m_bLogging);
                }
            }
            if (IsPedalsConnectedViaUsb)
            {
                if (("0.0" == FirmwareVersionPedals) ||
                    ("0.0.0.0" == FirmwareVersionPedals))
                {
                    bRetVal = false;
                    UtilLogger.Log("FanatecDevice::AllFirmwareVersionsAcquired failed! TryParse FirmwareVersionPedals", m_bLogging);
                }
            }
            if (IsShifterConnectedViaUsb)
            {
                if (("0.0" == FirmwareVersionShifter) ||
                    ("0.0.0.0" == FirmwareVersionShifter))
                {
                    bRetVal = false;
                    UtilLogger.Log("FanatecDevice::AllFirmwareVersionsAcquired failed! TryParse FirmwareVersionShifter", m_bLogging);
                }
            }

            return bRetVal;
        }


        /// <summary>
        /// True only when every present, update-capable component is at the version
        /// UtilFirmwareVersion reports as current, including each connected USB adapter. A single
        /// stale component makes it false.
        /// </summary>
        public bool AllFirmwaresUpdated()
        {
            bool bRetVal = true;
            if (IsWheelBaseConnected && !IsFirmwareVersionWheelBaseUpdated)
            {
                bRetVal = false;
            }
            if (IsWheelBaseMotorFirmwareUpdateCapable && !IsFirmwareVersionWheelBaseMotorUpdated)
            {
                bRetVal = false;
            }
            if (IsWheelBaseWQRFirmwareUpdateCapable && !IsFirmwareVersionWheelBaseWQRUpdated)
            {
                bRetVal = false;
            }
            if (IsWheelRimFirmwareUpdateCapable && !IsFirmwareVersionWheelRimUpdated)
            {
                bRetVal = false;
            }
            // With the video rim marked as connected, the rim version is checked as a PSWBENT rim
            // on an UNINITIALIZED base with the Eufe flag set, regardless of the stored base and
            // rim types. The video version must also be current.
            if(IsWheelRimVideoConnected)
            {
                // Recheck wheel rim firmware update for safety
                if(!UtilFirmwareVersion.IsFirmwareVersionWheelRimUpdated(FS_WHEEL_BASETYPE.UNINITIALIZED,
                                                                         FS_WHEEL_SWTYPE.PSWBENT,
                                                                         FirmwareVersionWheelSteeringWheel,
                                                                         true))
                {
                    bRetVal = false;
                }
                if (!IsFirmwareVersionWheelRimVideoUpdated)
                {
                    bRetVal = false;
                }
            }
            if (IsWheelBaseButtonModuleUpdateCapable && IsWheelRimButtonModuleConnected && !IsFirmwareVersionWheelRimButtonModuleUpdated)
            {
                bRetVal = false;
            }
            if (IsPedalsConnectedViaUsb && !IsFirmwareVersionPedalsUpdated)
            {
                bRetVal = false;
            }
            if (IsShifterConnectedViaUsb && !IsFirmwareVersionShifterUpdated)
            {
                bRetVal = false;
            }
            // Stops at the first connected adapter that is not current, since one is enough for
            // false.
            for (int i = 0; i < m_IsDeviceUsbAdapterFound.Length; i++)
            {
                if (IsUsbAdapterConnected(i) &&
                    !IsFirmwareVersionUsbAdapterUpdated(i))
                {
                    bRetVal = false;
                    break;
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// True when a connected base still needs a base or motor update and
        /// FSUtilIsWheelBaseAutoSetupSupported returns false for its current wheel type, base type
        /// and base firmware. Otherwise it returns false.
        /// </summary>
        public bool IsUpgradingFirmwareWithTMV2()
        {
            if (IsWheelBaseConnected)
            {
                if (!IsFirmwareVersionWheelBaseUpdated || !IsFirmwareVersionWheelBaseMotorUpdated)
                {
                    return !FanatecSdkLibAdapter.FSUtilIsWheelBaseAutoSetupSupported(m_DeviceWheelBaseInfo.u.Wheel.WheelType, m_DeviceWheelBaseInfo.u.Wheel.BaseType, m_DeviceWheelBaseInfo.FirmwareVersion);
                }
            }

            return false;
        }
        
        public bool IsPddUpgradingToSemanticVersioning()
        {
            if (IsWheelBaseConnected && IsWheelBasePodiumDD)
            {
                if (!IsFirmwareVersionWheelBaseUpdated || !IsFirmwareVersionWheelBaseMotorUpdated)
                {
                    if ((0 == FirmwareVersionWheelBase.Revision) || (0 == FirmwareVersionWheelBaseMotor.Revision))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public uint HardwareExtFlagsGet()
        {
            UtilLogger.Log("FSDeviceSdk::HardwareExtFlagsGet", m_bLogging);
            // Returns 0 when no wheel interface exists, so the flag test in Enumerate then finds
            // no bit set.
            if (IntPtr.Zero == m_pCmdWheel)
            {
                UtilLogger.Log("FSDeviceSdk::HardwareExtFlagsGet failed! IntPtr.Zero", m_bLogging);
                return 0u;
            }

            return (uint)FanatecSdkLibAdapter.FSWheelHardwareExtFlagsGet(m_pCmdWheel);
        }
        
        /// <summary>
        /// If EUFE Rim, SW and Video are active, use this function to get fw ver
        /// </summary>
        public void EufeUsbSwVersionGet(int target = 0)
        {
            // Target 0 reads both the rim and video versions; USB_WHEEL_RIM_UPDATE or
            // USB_WHEEL_RIM_VIDEO_UPDATE reads only that one, and any other value reads nothing. A
            // failed read leaves the previous values in place.
            if ((0 == target) ||
               (FirmwareManager.FIRMWARE_UPDATE_STEP.USB_WHEEL_RIM_UPDATE == target))
            {
                FanatecSdkLibAdapter.FS_FIRMWARE_VERSION fsFirmwareVersion = new FS_FIRMWARE_VERSION();
                fsFirmwareVersion.Major = 0;
                fsFirmwareVersion.Minor = 0;
                fsFirmwareVersion.Patch = 0;
                fsFirmwareVersion.Revision = 0;
                // The rim result goes into both the rim cache and the stored base info, so a later
                // all-zero report in DeviceInfoGet is replaced by it.
                if (true == Util.EufeSwFirmwareVersionGet(m_pCmdWheel, ref fsFirmwareVersion, false, false, true))
                {
                    m_FSFirmwareVersionEufeSteeringWheel = fsFirmwareVersion;
                    m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel = fsFirmwareVersion;
                    string strVer = String.Format("{0}.{1}.{2}.{3} Status:{4}", fsFirmwareVersion.Major,
                                                                                fsFirmwareVersion.Minor,
                                                                                fsFirmwareVersion.Patch,
                                                                                fsFirmwareVersion.Revision,
                                                                                fsFirmwareVersion.Status);
                    UtilLogger.Log("Firmware Version Eufe SW > " + strVer, m_bLogging);
                }
            }
            
            if ((0 == target) ||
              (FirmwareManager.FIRMWARE_UPDATE_STEP.USB_WHEEL_RIM_VIDEO_UPDATE == target))
            {
                FanatecSdkLibAdapter.FS_FIRMWARE_VERSION fsFirmwareVersion = new FS_FIRMWARE_VERSION();
                fsFirmwareVersion.Major = 0;
                fsFirmwareVersion.Minor = 0;
                fsFirmwareVersion.Patch = 0;
                fsFirmwareVersion.Revision = 0;
                // The video result is stored only in m_FSFirmwareVersionEufeSWVideo.
                if (true == Util.EufeSwFirmwareVersionGet(m_pCmdWheel, ref fsFirmwareVersion, false, true))
                {
                    m_FSFirmwareVersionEufeSWVideo = fsFirmwareVersion;
                    string strVer = String.Format("{0}.{1}.{2}.{3} Status:{4}", fsFirmwareVersion.Major,
                                                                                fsFirmwareVersion.Minor,
                                                                                fsFirmwareVersion.Patch,
                                                                                fsFirmwareVersion.Revision,
                                                                                fsFirmwareVersion.Status);
                    UtilLogger.Log("Firmware Version Eufe SW Video > " + strVer, m_bLogging);
                }
            }
        }

        /// <summary>
        /// True only for a PBMR module on a CSLDD or GTDDPRO base whose module version is exactly
        /// 1.0.0.6. Any other version or combination gives false.
        /// </summary>
        public bool IsBrokenBMRFw()
        {
            if (IsWheelBaseConnected && (FanatecSdkLibAdapter.FS_DEVICE_TYPE.WHEEL == m_DeviceWheelBaseInfo.Type))
            {
                if ((FS_WHEEL_BASETYPE.CSLDD == m_DeviceWheelBaseInfo.u.Wheel.BaseType) ||
                    (FS_WHEEL_BASETYPE.GTDDPRO == m_DeviceWheelBaseInfo.u.Wheel.BaseType))
                {
                    if (FS_WHEEL_SW_MODULETYPE.PBMR == m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType)
                    {
                        FS_FIRMWARE_VERSION fsVersion = FirmwareVersionWheelButtonModule;
                        if ((1 == fsVersion.Major) &&
                            (0 == fsVersion.Minor) &&
                            (0 == fsVersion.Patch) &&
                            (6 == fsVersion.Revision))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Resets the QR cache to all zero, which DeviceInfoGet treats as empty, so its next run on
        /// an Eufe base queries the QR version again.
        /// </summary>
        public void EufeQrVersionRecheck()
        {
            m_FSFirmwareVersionEufeQR = new FS_FIRMWARE_VERSION();
        }
        /// <summary>
        /// Empties the rim cache the same way. DeviceInfoGet does this itself when the rim type
        /// changes.
        /// </summary>
        public void EufeSwVersionRecheck()
        {
            m_FSFirmwareVersionEufeSteeringWheel = new FS_FIRMWARE_VERSION();
        }
        /// <summary>
        /// Empties the button-module cache the same way. DeviceInfoGet does this itself when the
        /// module type changes.
        /// </summary>
        public void EufeSwExtVersionRecheck()
        {
            m_FSFirmwareVersionEufeSWModule = new FS_FIRMWARE_VERSION();
        }
        #endregion public

        //////////////////////////////
        #region public properties

        public uint SteeringWheelType
        {
            get { return m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType; }
        }

        /// <summary>
        /// Returns the USB pedal type when pedals were found over USB, otherwise the pedal type the
        /// base reports. The UNINITIALIZED start value is always overwritten.
        /// </summary>
        public uint PedalsTypeGet()
        {
            uint PedalsType = FanatecSdkLibAdapter.FS_PEDALSTYPE.UNINITIALIZED;
            if (m_IsDevicePedalsViaUsbFound)
            {
                PedalsType = (uint)m_DevicePedalsInfo.u.Pedals.UsbPedalsType;
            }
            else
            {
                PedalsType = m_DeviceWheelBaseInfo.u.Wheel.WheelBasePedalsType;
            }

            return PedalsType;
        }
        public string FirmwareVersionPedals
        {
            get 
            {
                if ((PedalsTypeGet() == FanatecSdkLibAdapter.FS_PEDALSTYPE.PODIUMPEDALS) ||
                    (PedalsTypeGet() == FanatecSdkLibAdapter.FS_PEDALSTYPE.CSPV4))
                { 
                    if (m_IsDevicePedalsViaUsbFound)
                    {
                        return m_DevicePedalsInfo.FirmwareVersion.Major.ToString() + "." + m_DevicePedalsInfo.FirmwareVersion.Minor.ToString() + "." + m_DevicePedalsInfo.FirmwareVersion.Patch.ToString() + "." + m_DevicePedalsInfo.FirmwareVersion.Revision.ToString();
                    }
                    else
                    {
                        return m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionPedals.Major.ToString() + "." + m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionPedals.Minor.ToString() + "." + m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionPedals.Patch.ToString() + "." + m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionPedals.Revision.ToString();
                    }
                }
                else
                {
                    if (false == m_IsDevicePedalsViaUsbFound)
                    {
                        return "0.0";
                    }

                    return m_DevicePedalsInfo.FirmwareVersion.Major.ToString() + "." + m_DevicePedalsInfo.FirmwareVersion.Minor.ToString();
                }
            }
        }

        /// <summary>
        /// LEGACY unless a USB shifter was found.
        /// </summary>
        public uint ShifterTypeGet()
        {
            uint ShifterType = FanatecSdkLibAdapter.FS_SHIFTERTYPE.FS_SHIFTERTYPE_LEGACY;
            if (m_IsDeviceShifterViaUsbFound)
            {
                ShifterType = (uint)m_DeviceShifterInfo.u.Shifter.UsbShifterType;
            }

            return ShifterType;
        }
        /// <summary>
        /// Gives a four-part version only for a USB TRACKSPORT shifter; every other case returns
        /// "0.0".
        /// </summary>
        public string FirmwareVersionShifter
        {
            get 
            {
                if ((ShifterTypeGet() == FanatecSdkLibAdapter.FS_SHIFTERTYPE.FS_SHIFTERTYPE_TRACKSPORT) &&
                   (true == m_IsDeviceShifterViaUsbFound))
                {
                    return m_DeviceShifterInfo.FirmwareVersion.Major.ToString() + "." + m_DeviceShifterInfo.FirmwareVersion.Minor.ToString() + "." + m_DeviceShifterInfo.FirmwareVersion.Patch.ToString() + "." + m_DeviceShifterInfo.FirmwareVersion.Revision.ToString();
                }

                return "0.0";
            }
        }

        public FanatecSdkLibAdapter.FS_FIRMWARE_VERSION FirmwareVersionWheelBase
        {
            get { return m_DeviceWheelBaseInfo.FirmwareVersion; }
        }

        public FanatecSdkLibAdapter.FS_FIRMWARE_VERSION FirmwareVersionWheelBaseMotor
        {
            get { return m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseMotor; }
        }

        public FanatecSdkLibAdapter.FS_FIRMWARE_VERSION FirmwareVersionWheelBaseWQR
        {
            get { return m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR; }
        }

        public FanatecSdkLibAdapter.FS_FIRMWARE_VERSION FirmwareVersionWheelSteeringWheel
        {
            get { return m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel; }
        }

        /// <summary>
        /// Returns the rim cache, which can differ from FirmwareVersionWheelSteeringWheel until
        /// DeviceInfoGet or EufeUsbSwVersionGet copies it into the base info.
        /// </summary>
        public FanatecSdkLibAdapter.FS_FIRMWARE_VERSION FirmwareVersionWheelSteeringWheelUsb
        {
            get { return m_FSFirmwareVersionEufeSteeringWheel; }
        }

        public FanatecSdkLibAdapter.FS_FIRMWARE_VERSION FirmwareVersionWheelSwVideo
        {
            get { return m_FSFirmwareVersionEufeSWVideo; }
        }

        public FanatecSdkLibAdapter.FS_FIRMWARE_VERSION FirmwareVersionWheelButtonModule
        {
            get { return m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule; }
        }

        /// <summary>
        /// Gives a two-part Major.Minor for a found adapter and "0.0" otherwise; the index must be
        /// 0..2.
        /// </summary>
        public string FirmwareVersionUsbAdapter(int index)
        {
            if(m_IsDeviceUsbAdapterFound[index])
            {
                return m_DeviceUsbAdapterInfo[index].FirmwareVersion.Major.ToString() + "." + m_DeviceUsbAdapterInfo[index].FirmwareVersion.Minor.ToString();
            }

            return "0.0";
        }

        /// <summary>
        /// Each Latest property looks up the target version from the currently stored types every
        /// time it is read, so it changes after any refresh of m_DeviceWheelBaseInfo.
        /// </summary>
        public FanatecSdkLibAdapter.FS_FIRMWARE_VERSION LatestFirmwareVersionWheelBase
        {
            get { return UtilFirmwareVersion.LatestFirmwareVersionWheelBase(m_DeviceWheelBaseInfo.u.Wheel.WheelType, m_DeviceWheelBaseInfo.u.Wheel.BaseType); }
        }

        public FanatecSdkLibAdapter.FS_FIRMWARE_VERSION LatestFirmwareVersionWheelBaseMotor
        {
            get { return UtilFirmwareVersion.LatestFirmwareVersionWheelBaseMotor(m_DeviceWheelBaseInfo.u.Wheel.WheelType); }
        }

        public FanatecSdkLibAdapter.FS_FIRMWARE_VERSION LatestFirmwareVersionWheelBaseWQR
        {
            get { return UtilFirmwareVersion.LatestFirmwareVersionWheelBaseWQR(m_DeviceWheelBaseInfo.u.Wheel.WheelType, m_DeviceWheelBaseInfo.u.Wheel.BaseType); }
        }

        public FanatecSdkLibAdapter.FS_FIRMWARE_VERSION LatestFirmwareVersionWheelRim
        {
            // Also passes IsSteeringWheelEufe, whose value was set by the last DeviceInfoGet call.
            get { return UtilFirmwareVersion.LatestFirmwareVersionWheelRim(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType, m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel, IsSteeringWheelEufe); }
        }

        /// <summary>
        /// Not derived from the device; it is set from outside and otherwise holds a
        /// default-constructed version.
        /// </summary>
        public FanatecSdkLibAdapter.FS_FIRMWARE_VERSION LatestFirmwareVersionWheelRimVideo { get; set; }

        public FanatecSdkLibAdapter.FS_FIRMWARE_VERSION LatestFirmwareVersionWheelRimButtonModule
        {
            get { return UtilFirmwareVersion.LatestFirmwareVersionWheelRimButtonModule(m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType); }
        }

        public string LatestFirmwareVersionPedals
        {
            get { return UtilFirmwareVersion.LatestFirmwareVersionPedals(m_IsDevicePedalsViaUsbFound, m_DeviceWheelBaseInfo.u.Wheel.WheelBasePedalsType, (uint)m_DevicePedalsInfo.u.Pedals.UsbPedalsType); }
        }
        
        public string LatestFirmwareVersionShifter
        {
            get { return UtilFirmwareVersion.LatestFirmwareVersionShifter((uint)m_DeviceShifterInfo.u.Shifter.UsbShifterType); }
        }

        public string LatestFirmwareVersionUsbAdapter(int index)
        {
            return UtilFirmwareVersion.LatestFirmwareVersionUsbAdapter(m_DeviceUsbAdapterInfo[index].ProductId);
        }

        public bool IsFirmwareVersionWheelBaseUpdated
        {
            // HasSemanticVersioning is passed as the comparison mode, so the wheel type range
            // DD10..GENERIC affects how this comparison is done.
            get { return UtilFirmwareVersion.IsFirmwareVersionWheelBaseUpdated(m_DeviceWheelBaseInfo.u.Wheel.WheelType, m_DeviceWheelBaseInfo.u.Wheel.BaseType, m_DeviceWheelBaseInfo.FirmwareVersion, HasSemanticVersioning); }
        }

        public bool IsFirmwareVersionWheelBaseMotorUpdated
        {
            get { return UtilFirmwareVersion.IsFirmwareVersionWheelBaseMotorUpdated(m_DeviceWheelBaseInfo.u.Wheel.WheelType, m_DeviceWheelBaseInfo.u.Wheel.BaseType, m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseMotor, m_DeviceWheelBaseInfo.FirmwareVersion, HasSemanticVersioning); }
        }

        public bool IsFirmwareVersionWheelBaseWQRUpdated
        {
            // Semantic comparison is requested only for bases in the semantic range that are not
            // Podium DD.
            get { return UtilFirmwareVersion.IsFirmwareVersionWheelBaseWQRUpdated(m_DeviceWheelBaseInfo.u.Wheel.WheelType, m_DeviceWheelBaseInfo.u.Wheel.BaseType, m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseWQR, (HasSemanticVersioning && !IsWheelBasePodiumDD)); }
        }

        public bool IsFirmwareVersionWheelRimUpdated
        {
            get { return UtilFirmwareVersion.IsFirmwareVersionWheelRimUpdated(m_DeviceWheelBaseInfo.u.Wheel.BaseType, m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType, m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelSteeringWheel, IsSteeringWheelEufe); }
        }

        public bool IsFirmwareVersionWheelRimVideoUpdated
        {
            // Compares the cached video version with LatestFirmwareVersionWheelRimVideo using
            // fixed flags.
            get { return UtilFirmwareVersion.IsLatestFirmwareVersion(m_FSFirmwareVersionEufeSWVideo,
                                                                     LatestFirmwareVersionWheelRimVideo,
                                                                     true,
                                                                     false); }
        }

        public bool IsFirmwareVersionWheelRimButtonModuleUpdated
        {
            get { return UtilFirmwareVersion.IsFirmwareVersionWheelRimButtonModuleUpdated(m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType, m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelButtonModule); }
        }
        
        public bool IsFirmwareVersionPedalsUpdated
        {
            // Passes the raw USB pedal version together with the type-dependent latest string.
            get { return UtilFirmwareVersion.IsFirmwareVersionPedalsUpdated(PedalsTypeGet(), m_IsDevicePedalsViaUsbFound, LatestFirmwareVersionPedals, m_DevicePedalsInfo.FirmwareVersion); }
        }

        public bool IsFirmwareVersionShifterUpdated
        {
            get { return UtilFirmwareVersion.IsFirmwareVersionUsbShifterUpdated(ShifterTypeGet(), m_IsDeviceShifterViaUsbFound, LatestFirmwareVersionShifter, m_DeviceShifterInfo.FirmwareVersion); }
        }

        public bool IsFirmwareVersionUsbAdapterUpdated(int index)
        {
            // The index must be 0..2; the comparison uses the adapter's ProductId and full stored
            // info.
            return UtilFirmwareVersion.IsFirmwareVersionUsbAdapterUpdated(m_DeviceUsbAdapterInfo[index].ProductId, LatestFirmwareVersionUsbAdapter(index), m_DeviceUsbAdapterInfo[index]);
        }

        /// <summary>
        /// Uses the same CSDD threshold that DeviceInfoGet uses to apply the Eufe caches. It
        /// depends on the base-type constants being ordered.
        /// </summary>
        public bool IsWheelBaseEufe
        {
            get { return m_DeviceWheelBaseInfo.u.Wheel.BaseType >= FS_WHEEL_BASETYPE.CSDD; }
        }

        public bool IsWheelBaseCSWV1
        { get { return FS_WHEEL_TYPE.CSW == m_DeviceWheelBaseInfo.u.Wheel.WheelType; } }


        public bool IsWheelBasePodiumDD
        {
            get
            {
                // Wheel types DD10 through DD10_PS4 inclusive count as Podium DD. The CSWV25 remap
                // in DeviceInfoGet can move a wheel into this range.
                if ((m_DeviceWheelBaseInfo.u.Wheel.WheelType < FS_WHEEL_TYPE.DD10) ||
                    (m_DeviceWheelBaseInfo.u.Wheel.WheelType > FS_WHEEL_TYPE.DD10_PS4))
                {
                    return false;
                }

                return true;
            }
        }

        public bool IsWheelBaseDD
        {
            // UInt32.MinValue, which is 0, is passed as the second argument.
            get { return FanatecSdkLibAdapter.FSUtilIsWheelBaseDirectDrive(m_DeviceWheelBaseInfo.u.Wheel.WheelType, UInt32.MinValue); }
        }

        public bool IsWheelBaseButtonModuleUpdateCapable
        {
            get { return FanatecSdkLibAdapter.FSUtilIsWheelBaseButtonModuleFirmwareUpdateCapable(m_DeviceWheelBaseInfo.u.Wheel.WheelType); }
        }

        public bool IsWheelBaseConnected
        {
            get { return m_IsDeviceWheelBaseFound; }
        }

        public bool IsWheelBasePS4Compatible
        {
            get { return FanatecSdkLibAdapter.FSUtilIsWheelBasePlayStationCompatible(m_DeviceWheelBaseInfo.u.Wheel.WheelType); }
        }

        public bool IsWheelBaseFirmwareUpdateCapable
        {
            get { return FanatecSdkLibAdapter.FSUtilIsWheelBaseFirmwareUpdateCapable(m_DeviceWheelBaseInfo.u.Wheel.WheelType); }
        }

        public bool IsWheelBaseMotorFirmwareUpdateCapable
        {
            get 
            { 
                // Only bases below CSDD can qualify; the SDK check also receives the current motor
                // Major.
                return ((m_DeviceWheelBaseInfo.u.Wheel.BaseType < FS_WHEEL_BASETYPE.CSDD) &&
                        FanatecSdkLibAdapter.FSUtilIsWheelBaseMotorFirmwareUpdateCapable(m_DeviceWheelBaseInfo.u.Wheel.WheelType, m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.FirmwareVersionWheelBaseMotor.Major)); 
            }
        }

        public bool IsWheelBaseWQRFirmwareUpdateCapable
        {
            get 
            {
                // MIATA and MIATAPS bases never qualify, matching the QR skip in DeviceInfoGet.
                return ((m_DeviceWheelBaseInfo.u.Wheel.BaseType != FS_WHEEL_BASETYPE.MIATA) && 
                        (m_DeviceWheelBaseInfo.u.Wheel.BaseType != FS_WHEEL_BASETYPE.MIATAPS) &&
                        FanatecSdkLibAdapter.FSUtilIsWheelBaseWQRFirmwareUpdateCapable(m_DeviceWheelBaseInfo.u.Wheel.WheelType));
            }
        }

        public bool IsWheelBaseQRFirmwareUpdateAllowed
        {
            get { return UtilFirmwareVersion.IsQRUpdateAllowed(m_DeviceWheelBaseInfo.u.Wheel.WheelType, m_DeviceWheelBaseInfo.u.Wheel.BaseType, m_DeviceWheelBaseInfo.FirmwareVersion); }
        }

        public bool IsWheelRimButtonModuleConnected
        {
            // Any non-zero module type counts as a connected module.
            get { return (0u != m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType); }
        }

        public bool IsWheelRimButtonModuleCompatible
        {
            get { return FanatecSdkLibAdapter.FSUtilIsWheelRimButtonModuleCompatible(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType); }
        }

        public bool IsWheelRimFirmwareUpdateCapable
        {
            get { return FanatecSdkLibAdapter.FSUtilIsWheelRimFirmwareUpdateCapable(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType); }
        }

        public bool IsWheelRimConnected
        {
            get { return UtilDevice.IsWheelRimConnected(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType); }
        }

        public bool IsWheelRimVideoUpdateCapable
        {
            // Only PSWBENT rims qualify.
            get { return (FS_WHEEL_SWTYPE.PSWBENT == m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType); }
        }

        /// <summary>
        /// Set from outside; read by AllFirmwaresUpdated and PicWheelRimVideoGet.
        /// </summary>
        public bool IsWheelRimVideoConnected { get; set; }

        public bool IsWheelRimRumbleMotorsActive
        {
            get { return UtilDevice.IsWheelRimRumbleMotorsActive(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType); }
        }

        public bool IsWheelRimXboxOneCompatible
        {
            get { return FanatecSdkLibAdapter.FSUtilIsWheelRimXboxCompatible(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType); }
        }

        public bool IsWheelRimViaUsbUpdate
        {
            get { return UtilDevice.IsSteeringWheelUpdateViaUsb(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType); }
        }

        /// <summary>
        /// Written by Enumerate from the hardware flags and by every DeviceInfoGet call from the
        /// rim version.
        /// </summary>
        public bool IsSteeringWheelEufe { get; private set; }

        public bool IsWheelModuleEufe
        {
            // Module types at or above PBMR count as Eufe.
            get { return m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType >= FS_WHEEL_SW_MODULETYPE.PBMR; }
        }

        public bool IsShifterModeHConnected
        {
            get { return UtilDevice.IsShifterModeHConnected(m_DeviceWheelBaseInfo.u.Wheel.WheelBaseShifterState); }
        }

        public bool IsPedalsConnected
        {
            get { return UtilDevice.IsPedalsConnected(m_IsDevicePedalsViaUsbFound, m_DeviceWheelBaseInfo.u.Wheel.WheelBasePedalsType, (uint)m_DevicePedalsInfo.u.Pedals.UsbPedalsType); }
        }

        public bool IsPedalsConnectedViaUsb
        {
            get { return m_IsDevicePedalsViaUsbFound; }
        }


        public bool IsShifterConnectedViaUsb
        {
            get { return m_IsDeviceShifterViaUsbFound; }
        }
        /// <summary>
        /// The index must be 0..2.
        /// </summary>
        public bool IsUsbAdapterConnected(int index)
        {
            return m_IsDeviceUsbAdapterFound[index];
        }

        public bool HasWheelBaseMultipleTopLevelCollection
        {
            get { return FanatecSdkLibAdapter.FSUtilHasWheelBaseMultipleTopLevelCollection(m_DeviceWheelBaseInfo.u.Wheel.WheelType); }
        }

        public bool HasSemanticVersioning
        {
            get
            {
                // Wheel types DD10 through GENERIC inclusive count as semantically versioned. This
                // relies on the wheel-type constants being ordered.
                if ((m_DeviceWheelBaseInfo.u.Wheel.WheelType < FS_WHEEL_TYPE.DD10) || 
                    (m_DeviceWheelBaseInfo.u.Wheel.WheelType > FS_WHEEL_TYPE.GENERIC))
                {
                    return false;
                }

                return true;
            }
        }

        public bool IsFirstUpdateToSemanticVersioning
        {
            // Decided from the latest base version for this base, not from the installed one.
            get { return UtilFirmwareVersion.IsFirstSemanticVersionedFirmware(LatestFirmwareVersionWheelBase); }
        }

        public bool IsWheelBaseMotorCalibrationRequired
        {
            get
            {
                // Uses the same DD10..DD10_PS4 range as IsWheelBasePodiumDD.
                if ((m_DeviceWheelBaseInfo.u.Wheel.WheelType < FS_WHEEL_TYPE.DD10) ||
                    (m_DeviceWheelBaseInfo.u.Wheel.WheelType > FS_WHEEL_TYPE.DD10_PS4))
                {
                    return false;
                }

                return true;
            }
        }

        public string WheelBaseProductNameGet()
        {
            return UtilDevice.WheelBaseProductNameGet(m_DeviceWheelBaseInfo.u.Wheel.WheelType);
        }

        public string WheelRimProductNameGet(bool bModuleOnly = false, bool bSteeringWheelOnly = false)
        {
            return UtilDevice.WheelRimProductNameGet(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType, m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType, bModuleOnly, bSteeringWheelOnly);
        }

        public string PedalsProductNameGet()
        {
            return UtilDevice.PedalsProductNameGet(m_IsDevicePedalsViaUsbFound, m_DeviceWheelBaseInfo.u.Wheel.WheelBasePedalsType, m_DevicePedalsInfo.u.Pedals.UsbPedalsType);
        }

        public string ShifterProductNameGet()
        {
            return UtilDevice.ShifterProductNameGet(m_DeviceShifterInfo.ProductId);
        }

        /// <summary>
        /// The index must be 0..2; the name is looked up from the stored ProductId.
        /// </summary>
        public string UsbAdapterProductNameGet(int index)
        {
            return UtilDevice.UsbAdapterProductNameGet(m_DeviceUsbAdapterInfo[index].ProductId);
        }
        /// <summary>
        /// Returns 0 for a slot whose info was never filled or was cleared by Release.
        /// </summary>
        public int UsbAdapterProductIdGet(int index)
        {
            return m_DeviceUsbAdapterInfo[index].ProductId;
        }

        public string PicWheelBaseGet()
        {
            return UtilDevice.PicWheelBaseGet(m_DeviceWheelBaseInfo.u.Wheel.WheelType, m_DeviceWheelBaseInfo.u.Wheel.BaseType);
        }

        public string PicWheelBaseMotorGet()
        {
            return UtilDevice.PicWheelBaseMotorGet(IsWheelBaseMotorFirmwareUpdateCapable, m_DeviceWheelBaseInfo.u.Wheel.WheelType);
        }

        public string PicWheelRimGet(bool bButtonModuleIgnore = false)
        {
            return UtilDevice.PicWheelRimGet(m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelType, m_DeviceWheelBaseInfo.u.Wheel.SteeringWheelVariant, m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType, IsWheelRimButtonModuleCompatible, bButtonModuleIgnore);
        }

        public string PicWheelRimModuleGet()
        {
            return UtilDevice.PicWheelRimModuleGet(m_DeviceWheelBaseInfo.u.Wheel.WheelExtInfo.SteeringWheelModuleType);
        }

        public string PicPedalsGet()
        {
            return UtilDevice.PicPedalsGet(m_IsDevicePedalsViaUsbFound, m_DeviceWheelBaseInfo.u.Wheel.WheelBasePedalsType, (uint)m_DevicePedalsInfo.u.Pedals.UsbPedalsType);
        }

        public string PicShifterGet()
        {
            return UtilDevice.PicShifterGet((uint)m_DeviceShifterInfo.u.Shifter.UsbShifterType); 
        }

        public string PicUsbAdapterGet()
        {
            // Always passes 0, so the picture does not depend on any adapter's stored data.
            return UtilDevice.PicUsbAdapterGet(0);
        }


        public string PicWQRGet()
        {
            return UtilDevice.PicWQRGet(m_DeviceWheelBaseInfo.u.Wheel.WheelType);
        }

        public string PicPs4ToPcWheelRimGet()
        {
            return UtilDevice.PicPs4ToPcWheelRimGet(m_DeviceWheelBaseInfo.u.Wheel.WheelType, m_DeviceWheelBaseInfo.u.Wheel.BaseType);
        }

        public string PicShifterCalGet(int gear)
        {
            // Passes the gear number through unchecked, unlike WheelBaseShifterCalibrate, which
            // refuses values above 8.
            return UtilDevice.PicShifterCalGet(gear);
        }

        public string PicWheelRimVideoGet()
        {
            return UtilDevice.PicWheelRimVideoGet(IsWheelRimVideoConnected);
        }
        #endregion public properties
    }
}
