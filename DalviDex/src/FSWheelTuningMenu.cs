/*
 * Mirrors a wheel base's tuning-menu settings in m_TuningMenuData, reading them from and writing
 * them to the SDK through the command handle passed to the constructor. Every read runs in the
 * same order: PrivateCurrentTuningMenuModeGet sets SimplifiedMode and the slider limits, then
 * PrivateCurrentTuningMenuDataGet marshals the SDK report into the struct. The constructor,
 * TMDataGet and the background data-changed handler all follow that order. The int properties
 * expose single struct fields to the UI. TuningSettingsChanged normalizes the struct and pushes
 * all of it back in one FSTmDataSet call. The FFB-related setters raise m_hasFFBSettingsChanged,
 * and ModeChanged lets one push after a mode toggle skip the FFSUI copy.
 */
namespace DalviDex
{
    using JalnerioSdkDll;
    using LogHelper;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    public class FSWheelTuningMenu
    {
        /// <summary>
        /// Set by TuningMenuModeChange and cleared by the next PrivateNormalizeValues whose
        /// rim/base check passes, so that push leaves FFS as the SDK reported it instead of
        /// overwriting it from FFSUI.
        /// </summary>
        public bool ModeChanged;
        private FSThreadSdkEventHandler? m_ThreadSdkEventHandler = null;
        /// <summary>
        /// Keeps the delegate handed to FSTmDataChangeEventSubscribe reachable from this object,
        /// because native code calling a delegate that has been garbage-collected fails.
        /// </summary>
        private JalnerioSdkLibAdapter.CallbackTmDataChanged? m_CallbackTmDataChanged = null;
        private FSUIElementsProperties m_UIElementsProperty;
        private JalnerioSdkLibAdapter.FS_DEVICE_INFO m_DeviceInfo;
        public JalnerioSdkLibAdapter.FS_WHEEL_TUNING_MENU_DATA m_TuningMenuData = new JalnerioSdkLibAdapter.FS_WHEEL_TUNING_MENU_DATA();
        private IntPtr m_pCmdWheelTuningMenu = IntPtr.Zero;
        /// <summary>
        /// Defaults to true, so each data read refreshes FFSUI from the reported FFS until a caller
        /// turns this off.
        /// </summary>
        private bool m_IsOnHighTorqueMode = true;
        private bool m_hasFFBSettingsChanged = false;
        /// <summary>
        /// UI-side FFS value. The FFSUI setter truncates it to a byte, and PrivateNormalizeValues
        /// copies it into the struct's FFS in standard mode.
        /// </summary>
        private int m_FFSUI;

        /// <summary>
        /// Rotation upper bound for the wheel, recomputed from the wheel type after every read;
        /// 1090 holds only until the constructor's first computation.
        /// </summary>
        public int SteeringWheelSenAuto { get; private set; } = 1090;

        /// <summary>
        /// These limits are defaults until PrivateCurrentTuningMenuModeGet overwrites them from the
        /// current mode.
        /// </summary>
        public int SENMin { get; private set; } = 90;
        public int FFBMin { get; private set; } = 5;

        public int NDPMin { get; private set; } = 25;

        public FSWheelTuningMenu(IntPtr InterfaceCmdWheelTuningMenu, JalnerioSdkLibAdapter.FS_DEVICE_INFO DeviceInfo, FSUIElementsProperties UIElementsProperty)
        {
            this.m_DeviceInfo = DeviceInfo;
            this.m_pCmdWheelTuningMenu = InterfaceCmdWheelTuningMenu;

            int errorCode = 0;
            // The SDK reports availability as nonzero; errorCode is only logged.
            this.IsAutoSetupAvailable = JalnerioSdkLibAdapter.FSTmIsAutoSetupAvailable(this.m_pCmdWheelTuningMenu, ref errorCode) != 0;

            LogHelper.Instance.LogAsync("FSWheelTuningMenu::FSWheelTuningMenu IsAutoSetupAvailable: " + this.IsAutoSetupAvailable.ToString() + " errorCode:" + errorCode.ToString(), false);
            // Sets SimplifiedMode and loads m_TuningMenuData before the rotation bound below is
            // computed, since PrivateSteeringWheelSenAutoGet branches on SimplifiedMode.
            this.TMDataGet();
            this.SENTickFrequency = UtilDevice.SENTickFrequencyGet();
            this.SteeringWheelSenAuto = this.PrivateSteeringWheelSenAutoGet(this.m_DeviceInfo.u.Wheel.WheelType);
            // Assigned after TMDataGet, so that first read finds it null and skips
            // SetPropertiesWheelBase.
            this.m_UIElementsProperty = UIElementsProperty;
        }

        /// <summary>
        /// A second call returns early while a handler exists. The UI handler is attached to
        /// UpdateUiTuningMenu and the thread is started before the SDK subscription is made.
        /// </summary>
        public void TuningMenuEventListenerStart()
        {
            if (this.m_ThreadSdkEventHandler != null)
            {
                return;
            }
            this.m_ThreadSdkEventHandler = new FSThreadSdkEventHandler();
            this.m_ThreadSdkEventHandler.UpdateUiTuningMenu += this.PrivateTuningMenuDataArrivalHandler;

            if (!this.m_ThreadSdkEventHandler.IsRunning())
            {
                this.m_ThreadSdkEventHandler.Start();
            }

            this.m_CallbackTmDataChanged = m_ThreadSdkEventHandler.SdkEventTuningMenuDataChanged;
            JalnerioSdkLibAdapter.FSTmDataChangeEventSubscribe(this.m_pCmdWheelTuningMenu, this.m_CallbackTmDataChanged);
        }

        /// <summary>
        /// Detaches the UI handler, stops the thread and clears the field, so a later
        /// TuningMenuEventListenerStart builds a fresh handler.
        /// </summary>
        public void TuningMenuEventListenerEnd()
        {
            if (this.m_ThreadSdkEventHandler != null)
            {
                this.m_ThreadSdkEventHandler.UpdateUiTuningMenu -= this.PrivateTuningMenuDataArrivalHandler;
                this.m_ThreadSdkEventHandler.ExitNow();
                this.m_ThreadSdkEventHandler = null;
            }
        }

        /// <summary>
        /// Only replaces the cached info. A new wheel type takes effect on the next read, which
        /// recomputes SteeringWheelSenAuto and the UI wheel-base properties from it.
        /// </summary>
        public void UpdateDeviceInfo(JalnerioSdkLibAdapter.FS_DEVICE_INFO DeviceInfo)
        {
            this.m_DeviceInfo = DeviceInfo;
        }

        /// <summary>
        /// Calls FSTmDataSave on the handle, and does nothing without a handle.
        /// </summary>
        public void SaveToMemory()
        {
            if (IntPtr.Zero == this.m_pCmdWheelTuningMenu)
            {
                return;
            }

            JalnerioSdkLibAdapter.FSTmDataSave(this.m_pCmdWheelTuningMenu);
        }

        /// <summary>
        /// Does not re-read the settings, so m_TuningMenuData keeps its old values until the next
        /// TMDataGet or data-changed event.
        /// </summary>
        public void FactoryDefaultReset()
        {
            if (IntPtr.Zero == this.m_pCmdWheelTuningMenu)
            {
                return;
            }

            int errorCode = JalnerioSdkLibAdapter.FSTmDataReset(this.m_pCmdWheelTuningMenu);
            if (JalnerioSdkLibAdapter.FS_ERROR.SUCCESS != errorCode)
            {
                LogHelper.Instance.LogAsync("FSWheelTuningMenu::FactoryDefaultReset FSTmDataReset failed!", false);
                return;
            }
        }

        /// <summary>
        /// When the SDK query fails this returns false and leaves SimplifiedMode and the limits
        /// unchanged. A true SDK flag maps to SimplifiedMode 1. The logged setup indexes come from
        /// the previous data read, because this runs before PrivateCurrentTuningMenuDataGet.
        /// </summary>
        private bool PrivateCurrentTuningMenuModeGet()
        {
            bool isSimplifiedMode = true;

            if (JalnerioSdkLibAdapter.FS_ERROR.SUCCESS != JalnerioSdkLibAdapter.FSTmIsSetupModeStandard(this.m_pCmdWheelTuningMenu, ref isSimplifiedMode))
            {
                LogHelper.Instance.LogAsync("FSWheelTuningMenu::CurrentTuningMenuModeGet FSTmIsSimplifiedMode failed!", isError: true);
                return false;
            }

            this.SimplifiedMode = isSimplifiedMode != false ? 1 : 0;

            LogHelper.Instance.LogAsync("TM Mode: SimplifiedMode:         " + this.SimplifiedMode.ToString(), false);
            LogHelper.Instance.LogAsync("TM Mode: StandardUserSetupIndex: " + this.StandardUserSetupIndex.ToString(), false);
            LogHelper.Instance.LogAsync("TM Mode: AdvancedUserSetupIndex: " + this.AdvancedUserSetupIndex.ToString(), false);

            // Standard mode (0) gives SENMin 90, FFBMin 0, NDPMin 0 and DRIMax 3; simplified mode
            // (1) gives 180, 5, 25 and 0.
            this.SENMin = this.SimplifiedMode == 0 ? 90 : 180;
            this.FFBMin = this.SimplifiedMode == 0 ? 0 : 5;
            this.NDPMin = this.SimplifiedMode == 0 ? 0 : 25;
            this.DRIMax = this.SimplifiedMode == 0 ? 3 : 0;

            return true;
        }

        /// <summary>
        /// Only requests the toggle. The new mode and limits appear after the next mode read, and
        /// ModeChanged keeps FFS from being overwritten on the next push.
        /// </summary>
        public void TuningMenuModeChange()
        {
            this.ModeChanged = true;
            JalnerioSdkLibAdapter.FSTmSetupModeToggle(this.m_pCmdWheelTuningMenu);
        }

        /// <summary>
        /// Reads the mode, then the data; both return values are discarded.
        /// </summary>
        public void TMDataGet()
        {
            this.PrivateCurrentTuningMenuModeGet();
            this.PrivateCurrentTuningMenuDataGet("TMDataGet(): ");
        }

        /// <summary>
        /// Runs when the event handler raises UpdateUiTuningMenu. It re-reads mode and data in the
        /// same order as TMDataGet, then recomputes SteeringWheelSenAuto, which depends on the
        /// fresh SimplifiedMode. Any exception is logged and reported as false.
        /// </summary>
        private bool PrivateTuningMenuDataArrivalHandler()
        {
            try
            {
                if (!this.PrivateCurrentTuningMenuModeGet())
                {
                    LogHelper.Instance.LogAsync("FSWheelTuningMenu::CurrentTuningMenuDataShow PrivateCurrentModeGet failed!", isError: true);
                    return false;
                }

                // Snapshots FF, FOR and FFS before the read overwrites them, so a change in them
                // can be detected afterwards.
                int previousFF = this.m_TuningMenuData.FF;
                int previousFOR = this.m_TuningMenuData.FOR;
                int previousFFS = this.m_TuningMenuData.FFS;

                if (!PrivateCurrentTuningMenuDataGet("PrivateTuningMenuDataArrivalHandler(): "))
                {
                    LogHelper.Instance.LogAsync("FSWheelTuningMenu::CurrentTuningMenuDataShow CurrentTuningMenuDataGet failed!", isError: true);
                    return false;
                }

                int steeringWheelSenAutoValue = this.PrivateSteeringWheelSenAutoGet(this.m_DeviceInfo.u.Wheel.WheelType);

                if (this.SteeringWheelSenAuto != steeringWheelSenAutoValue)
                {
                    this.SteeringWheelSenAuto = steeringWheelSenAutoValue;
                }

                if (JalnerioMain.m_deviceWheelBase != null)
                {

                    // Clears the pending FFB flag once a read follows a change. Example: FF was 50
                    // before and is 60 after, or an FFB setter had set the flag.
                    if (previousFF != this.m_TuningMenuData.FF || previousFOR != this.m_TuningMenuData.FOR || previousFFS != this.m_TuningMenuData.FFS || this.m_hasFFBSettingsChanged)
                    {
                        this.m_hasFFBSettingsChanged = false;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.LogAsync(" FSWheelTuningMenu: PrivateTuningMenuDataArrivalHandler" + ex.Message.ToString(), isError: true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Allocates an unmanaged buffer the size of the struct and initialises it from a default
        /// instance. FSTmDataReportRead fills the buffer, which is then copied into
        /// m_TuningMenuData. The copy happens even when the read fails, and the result is then
        /// false. Afterwards it syncs FFSUI and ACP, logs the struct, asks the SDK for the current
        /// max torque and refreshes the UI wheel-base properties.
        /// </summary>
        private bool PrivateCurrentTuningMenuDataGet(string logPrefix)
        {
            bool ret = true;

            IntPtr pViewModelTmStruct = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(JalnerioSdkLibAdapter.FS_WHEEL_TUNING_MENU_DATA)));
            Marshal.StructureToPtr(new JalnerioSdkLibAdapter.FS_WHEEL_TUNING_MENU_DATA(), pViewModelTmStruct, true);

            if (IntPtr.Zero == this.m_pCmdWheelTuningMenu || IntPtr.Zero == pViewModelTmStruct)
            {
                LogHelper.Instance.LogAsync("FSWheelTuningMenu::CurrentTuningMenuDataLoad failed! IntPtr.Zero", false);
                Marshal.FreeHGlobal(pViewModelTmStruct);
                return false;
            }

            int errorCode = JalnerioSdkLibAdapter.FSTmDataReportRead(this.m_pCmdWheelTuningMenu, pViewModelTmStruct);

            if (JalnerioSdkLibAdapter.FS_ERROR.SUCCESS != errorCode)
            {
                LogHelper.Instance.LogAsync("FSWheelTuningMenu::CurrentTuningMenuDataLoad FSTmDataReportRead failed!", false);
                ret = false;
            }

            if (IntPtr.Zero != pViewModelTmStruct)
            {
                Marshal.PtrToStructure(pViewModelTmStruct, this.m_TuningMenuData);
                Marshal.FreeHGlobal(pViewModelTmStruct);
                pViewModelTmStruct = IntPtr.Zero;
            }

            // With high torque mode on, the UI FFS follows the reported FFS. With it off, FFSUI
            // keeps the UI's value, which PrivateNormalizeValues writes back in standard mode.
            if (JalnerioMain.m_deviceWheelBase != null && this.IsOnHighTorqueMode)
            {
                this.FFSUI = this.m_TuningMenuData.FFS;
            }

            this.AcpCorrectionSet();
            LogHelper.Instance.LogStructAsync(logPrefix, this.m_TuningMenuData);

            if (JalnerioMain.m_deviceWheelBase != null)
            {
                if (JalnerioMain.m_deviceWheelBase.Sdk != null)
                {
                    JalnerioMain.m_deviceWheelBase.Sdk.CurrentMaxTorqueGet();
                }
            }

            if (this.m_UIElementsProperty != null)
            {
                this.m_UIElementsProperty.SetPropertiesWheelBase(this.m_DeviceInfo.u.Wheel.WheelType, this.m_DeviceInfo.u.Wheel.BaseType);
            }

            return ret;
        }

        /// <summary>
        /// Acts only when the rim has clutch paddles. On a rim with a 4-position ACP switch, the
        /// local ACP takes the SDK value; on any other rim, the local ACP is pushed to the SDK.
        /// </summary>
        public void AcpCorrectionSet()
        {

            if (JalnerioMain.m_deviceWheelBase != null)
            {
                if (JalnerioMain.m_deviceWheelBase.Sdk.HasWheelRimClutchPaddles)
                {
                    if (UtilDevice.Has4PosAcpSwitch(this.m_DeviceInfo.u.Wheel.SteeringWheelType))
                    {
                        this.ACP = (byte)JalnerioMain.m_deviceWheelBase.Sdk.ACP;
                    }
                    else
                    {
                        JalnerioMain.m_deviceWheelBase.Sdk.ACP = this.ACP;
                    }
                }
            }
        }

        /// <summary>
        /// When auto setup is available, SHO 1 becomes 100. Any other SHO value, or no auto setup,
        /// leaves it as it is. The settings are pushed in every case.
        /// </summary>
        public void ToggleSHOValue()
        {
            if (this.IsAutoSetupAvailable)
            {
                if (this.m_TuningMenuData.SHO == 1)
                {
                    this.m_TuningMenuData.SHO = 100;
                }
            }

            this.TuningSettingsChanged();
        }

        /// <summary>
        /// Returns false for a null Index or a missing handle. Convert.ToInt32 accepts any
        /// convertible value, such as the string "3".
        /// </summary>
        public bool UserSetupIndexChange(object Index)
        {
            if (IntPtr.Zero == this.m_pCmdWheelTuningMenu || Index == null)
            {
                return false;
            }

            int indexValue = Convert.ToInt32(Index);

            // In simplified mode the UI index is remapped: 1 to 6 become 0 and 7 becomes 1, which
            // matches StandardUserSetupIndex reporting the stored index plus 6 for stored 0 and 1.
            // Example: selecting 7 stores and sends 1. In standard mode the index passes through
            // unchanged.
            if ((this.SimplifiedMode == 1) && ((indexValue >= 1) && (this.SimplifiedMode == 1) && (indexValue <= 5)))
            {
                indexValue = 0;
            }

            if ((this.SimplifiedMode == 1) && (indexValue == 6))
            {
                indexValue = 0;
            }

            if ((this.SimplifiedMode == 1) && (indexValue == 7))
            {
                indexValue = 1;
            }

            // The local copy is updated before the SDK call, so it keeps the new index even if
            // FSTmUserSetupSet fails.
            this.m_TuningMenuData.UserSetupIndex = (byte)indexValue;

            int errorCode = JalnerioSdkLibAdapter.FSTmUserSetupSet(this.m_pCmdWheelTuningMenu, indexValue);

            if (JalnerioSdkLibAdapter.FS_ERROR.SUCCESS != errorCode)
            {
                LogHelper.Instance.LogAsync("FSWheelTuningMenu::PrivateUserSetupIndexChanged FSTmDataReportRead failed!", false);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false only when there is no wheel base. The FFS copy from FFSUI runs when a rim
        /// is connected or IsWheelBasePodiumDD is false. Example: in standard mode, FFSUI 80
        /// replaces a reported FFS of 60. The first such push after TuningMenuModeChange skips the
        /// copy and clears ModeChanged.
        /// </summary>
        private bool PrivateNormalizeValues()
        {
            if (JalnerioMain.m_deviceWheelBase == null)
            {
                return false;
            }

            if ((JalnerioMain.m_deviceWheelBase.Sdk.IsWheelRimConnected) || (!JalnerioMain.m_deviceWheelBase.Sdk.IsWheelBasePodiumDD))
            {
                if ((this.SimplifiedMode == 0) && (!this.ModeChanged))
                {
                    this.m_TuningMenuData.FFS = (byte)this.FFSUI;
                }
                else
                {
                    this.ModeChanged = false;
                }
            }

            // In simplified mode, SEN values 117 and 109 are both replaced by 253 before the
            // struct is sent.
            if (this.m_TuningMenuData.SEN == 117 && SimplifiedMode == 1)
            {
                this.m_TuningMenuData.SEN = 253;

                LogHelper.Instance.LogAsync("FSWheelTuningMenu::SEN Value Normalized to :" + this.m_TuningMenuData.SEN.ToString(), false);
            }
            else if (this.m_TuningMenuData.SEN == 109 && SimplifiedMode == 1)
            {
                this.m_TuningMenuData.SEN = 253;
                LogHelper.Instance.LogAsync("FSWheelTuningMenu::SEN Value Normalized to :" + this.m_TuningMenuData.SEN.ToString(), false);
            }

            return true;
        }

        /// <summary>
        /// Normalizes first so the FFS and SEN adjustments reach the device, then marshals the
        /// whole struct into a temporary unmanaged buffer for FSTmDataSet. The buffer is freed
        /// whether the call succeeds or not. False means no wheel base, no handle, or an SDK error.
        /// </summary>
        public bool TuningSettingsChanged()
        {
            if (JalnerioMain.m_deviceWheelBase == null || IntPtr.Zero == this.m_pCmdWheelTuningMenu)
            {
                LogHelper.Instance.LogAsync("FSWheelTuningMenu::PrivateParamSliderValueChanged m_deviceWheelBase == null || IntPtr.Zero == m_pCmdWheelTuningMenu", false);
                return false;
            }

            this.PrivateNormalizeValues();

            bool ret = true;

            IntPtr MarshalTmAllocHGlobalOut = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(JalnerioSdkLibAdapter.FS_WHEEL_TUNING_MENU_DATA)));
            Marshal.StructureToPtr(this.m_TuningMenuData, MarshalTmAllocHGlobalOut, true);
            int errorCode = JalnerioSdkLibAdapter.FSTmDataSet(this.m_pCmdWheelTuningMenu, MarshalTmAllocHGlobalOut);

            if (JalnerioSdkLibAdapter.FS_ERROR.SUCCESS != errorCode)
            {
                LogHelper.Instance.LogAsync("FSWheelTuningMenu::PrivateParamSliderValueChanged FSTmDataSet failed!", false);
                ret = false;
            }

            if (MarshalTmAllocHGlobalOut != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(MarshalTmAllocHGlobalOut);
                MarshalTmAllocHGlobalOut = IntPtr.Zero;
            }

            return ret;
        }

        /// <summary>
        /// In simplified mode, CSLEPS4 and the types from DD10 up to but not including MAX get
        /// 1090. CSWV25 gets 910 in any mode. Every other type gets the SDK's maximum rotation plus
        /// 10; for example, 900 gives 910.
        /// </summary>
        private int PrivateSteeringWheelSenAutoGet(uint WheelType)
        {
            if (this.SimplifiedMode == 1)
            {
                if ((uint)JalnerioSdkLibAdapter.FS_WHEEL_TYPE.CSLEPS4 == WheelType || (WheelType >= (uint)JalnerioSdkLibAdapter.FS_WHEEL_TYPE.DD10 && WheelType < (uint)JalnerioSdkLibAdapter.FS_WHEEL_TYPE.MAX))
                {
                    return 1090;
                }
            }

            if ((uint)JalnerioSdkLibAdapter.FS_WHEEL_TYPE.CSWV25 == WheelType)
            {
                return 910;
            }

            return JalnerioSdkLibAdapter.FSUtilWheelBaseMaxRotationGet(WheelType) + 10;
        }

        public int UserSetupIndex { get => this.m_TuningMenuData.UserSetupIndex; set => this.m_TuningMenuData.UserSetupIndex = (byte)value; }

        /// <summary>
        /// Offsets the stored index by 6 for the UI: a stored 0 reads as 6, and setting 7 stores 1.
        /// </summary>
        public int StandardUserSetupIndex
        {
            get
            {
                return (int)this.m_TuningMenuData.UserSetupIndex + 6;
            }
            set
            {
                this.m_TuningMenuData.UserSetupIndex = (byte)(value - 6);
            }
        }

        public int AdvancedUserSetupIndex { get => this.m_TuningMenuData.UserSetupIndex; set => this.m_TuningMenuData.UserSetupIndex = (byte)value; }

        /// <summary>
        /// Stored in tenths: a stored 90 reads as 900, and setting 1085 stores 108, so the last
        /// digit is dropped.
        /// </summary>
        public int SEN { get => this.m_TuningMenuData.SEN * 10; set => this.m_TuningMenuData.SEN = (byte)(value / 10); }

        /// <summary>
        /// The FFB, FFS, FOR and FFSUI setters also set m_hasFFBSettingsChanged; the other setters
        /// only write the struct. All the byte casts wrap, so setting 300 stores 44.
        /// </summary>
        public int FFB { get => this.m_TuningMenuData.FF; set { this.m_TuningMenuData.FF = (byte)value; this.m_hasFFBSettingsChanged = true; } }

        public int SHO { get => this.m_TuningMenuData.SHO; set => this.m_TuningMenuData.SHO = (byte)value; }

        public int BLI { get => this.m_TuningMenuData.BLI; set => this.m_TuningMenuData.BLI = (byte)value; }

        public int FFS { get => this.m_TuningMenuData.FFS; set { this.m_TuningMenuData.FFS = (byte)value; this.m_hasFFBSettingsChanged = true; } }

        /// <summary>
        /// Stores the value truncated to a byte in an int field, so setting 256 reads back as 0.
        /// </summary>
        public int FFSUI { get => this.m_FFSUI; set { this.m_FFSUI = (byte)value; this.m_hasFFBSettingsChanged = true; } }

        public int DEA { get => this.m_TuningMenuData.DEA; set => this.m_TuningMenuData.DEA = (byte)value; }

        /// <summary>
        /// A signed byte, so DRI can hold values from -128 to 127.
        /// </summary>
        public int DRI { get => this.m_TuningMenuData.DRI; set => this.m_TuningMenuData.DRI = (sbyte)value; }

        public int FOR { get => this.m_TuningMenuData.FOR; set { this.m_TuningMenuData.FOR = (byte)value; this.m_hasFFBSettingsChanged = true; } }

        public int SPR { get => this.m_TuningMenuData.SPR; set => this.m_TuningMenuData.SPR = (byte)value; }

        public int DPR { get => this.m_TuningMenuData.DPR; set => this.m_TuningMenuData.DPR = (byte)value; }

        public int NDP { get => this.m_TuningMenuData.NDP; set => this.m_TuningMenuData.NDP = (byte)value; }

        public int NFR { get => this.m_TuningMenuData.NFR; set => this.m_TuningMenuData.NFR = (byte)value; }

        public int BRF { get => this.m_TuningMenuData.BRF; set => this.m_TuningMenuData.BRF = (byte)value; }

        public int BRG { get => this.m_TuningMenuData.BRG; set => this.m_TuningMenuData.BRG = (byte)value; }

        //----Management Setup----//
        public int FEI { get => this.m_TuningMenuData.FEI; set => this.m_TuningMenuData.FEI = (byte)value; }
        public int MPS { get => this.m_TuningMenuData.MPS; set => this.m_TuningMenuData.MPS = (byte)value; }
        public int ACP { get => this.m_TuningMenuData.ACP; set => this.m_TuningMenuData.ACP = (byte)value; }
        public int INT { get => this.m_TuningMenuData.INT; set => this.m_TuningMenuData.INT = (byte)value; }
        public int NIN { get => this.m_TuningMenuData.NIN; set => this.m_TuningMenuData.NIN = (byte)value; }
        public int FUL { get => this.m_TuningMenuData.FUL; set => this.m_TuningMenuData.FUL = (byte)value; }
        public int BIL { get => this.m_TuningMenuData.BIL; set => this.m_TuningMenuData.BIL = (byte)value; }
        //----Management Setup----//

        public int ROT { get => this.m_TuningMenuData.ROT; set => this.m_TuningMenuData.ROT = (byte)value; }

        //----Paddle Calibration----//
        public int BPC { get => this.m_TuningMenuData.BPC; set => this.m_TuningMenuData.BPC = (byte)value; }
        public int CPC { get => this.m_TuningMenuData.CPC; set => this.m_TuningMenuData.CPC = (byte)value; }
        public int TPC { get => this.m_TuningMenuData.TPC; set => this.m_TuningMenuData.TPC = (byte)value; }

        public bool IsOnHighTorqueMode { get => this.m_IsOnHighTorqueMode; set => this.m_IsOnHighTorqueMode = value; }

        /// <summary>
        /// Set once in the constructor from FSTmIsAutoSetupAvailable.
        /// </summary>
        public bool IsAutoSetupAvailable { get; private set; }

        /// <summary>
        /// 1 for simplified and 0 for standard, as set by the mode read. IsSimplifiedMode treats
        /// any nonzero value as true.
        /// </summary>
        public int SimplifiedMode { get; set; }

        public bool IsSimplifiedMode { get => Convert.ToBoolean(this.SimplifiedMode); }

        /// <summary>
        /// Set once in the constructor from UtilDevice.
        /// </summary>
        public List<double> SENTickFrequency { get; private set; }

        /// <summary>
        /// 3 in standard mode and 0 in simplified mode; it stays 0 until the first successful mode
        /// read.
        /// </summary>
        public int DRIMax { get; private set; }
    }
}
