/*
 * Reads and writes a wheel's tuning menu settings through GameControlDll, plus a few wheel
 * commands: clutch bite point, torque mode, rev LED mode and maximum torque. The constructor
 * allocates one unmanaged buffer that the read methods reuse for every native call, and Release
 * frees it. DeviceWheelSet stores the wheel and caches its steering wheel type, which DataGet
 * turns into a flag for the native read. Every method that talks to the device first checks that a
 * wheel is set and that the interface it needs is non-zero, and returns a failure value otherwise.
 */
using System;
using System.Runtime.InteropServices;

namespace GameControlService.Features
{
    /// <summary>
    /// 각 장치를 제어하는 클래스( 핸들, 페달 등 )
    /// </summary>
    public class ZalmevanTuningMenu
    {
        private ZalmevanDeviceWheel m_DeviceWheel = null;

        /// <summary>
        /// Cached copy of the wheel's SteeringWheelType. It is UNKNOWN when no wheel is set and
        /// after Release.
        /// </summary>
        private short m_SteeringWheelType;

        /// <summary>
        /// Buffer sized for one WHEEL_TUNING_MENU_DATA and owned by this object. It is created in
        /// the constructor, reused by every read method, and freed by Release.
        /// </summary>
        private IntPtr m_pTuningMenuData = IntPtr.Zero;

        //!------------------------------------------------------------------------------------
        //! \brief	생성함수
        //! \param  없음
        //! \return 없음
        //!------------------------------------------------------------------------------------
        public ZalmevanTuningMenu()
        {
            // A default-constructed record is copied in right after allocation, so the buffer
            // starts from the record's default values rather than whatever AllocHGlobal left
            // there.
            m_pTuningMenuData = Marshal.AllocHGlobal(
                Marshal.SizeOf(typeof(GameControlDll.WHEEL_TUNING_MENU_DATA)));
            Marshal.StructureToPtr(new GameControlDll.WHEEL_TUNING_MENU_DATA(), m_pTuningMenuData, true);

            // Stays UNKNOWN until DeviceWheelSet supplies a wheel.
            m_SteeringWheelType = GameControlDll.STEERINGWHEEL_TYPE.UNKNOWN;
        }

        //!------------------------------------------------------------------------------------
        //! \brief	사용 중인 정보 해제
        //! \param  없음
        //! \return 없음
        //!------------------------------------------------------------------------------------
        public void Release()
        {
            // The pointer is zeroed after freeing, so a second Release finds it zero and skips the
            // free.
            if (IntPtr.Zero != m_pTuningMenuData)
            {
                Marshal.FreeHGlobal(m_pTuningMenuData);
                m_pTuningMenuData = IntPtr.Zero;
            }

            m_SteeringWheelType = GameControlDll.STEERINGWHEEL_TYPE.UNKNOWN;
        }

        //!------------------------------------------------------------------------------------
        //! \brief	Wheel Control 설정
        //! \param  장치 이름
        //! \return 없음
        //!------------------------------------------------------------------------------------
        public void DeviceWheelSet(ZalmevanDeviceWheel DeviceWheel)
        {
            m_DeviceWheel = DeviceWheel;

            // The type is read once here, so a later change to the wheel's Properties is not seen
            // until DeviceWheelSet is called again.
            m_SteeringWheelType = (null == m_DeviceWheel) ?
                GameControlDll.STEERINGWHEEL_TYPE.UNKNOWN : m_DeviceWheel.Properties.SteeringWheelType;
        }

        //!------------------------------------------------------------------------------------
        //! \brief	튜닝메뉴 데이터 설정
        //! \param  
        //! \return 성공/실패
        //!------------------------------------------------------------------------------------
        public bool DataSet(int SetupIndex, int SEN, int FF, int FUL, int SHO, int BLI, int LIN, int DRI,
                            int FOR, int SPR, int DPR, int NDP, int NFR, int BRF, int BRG, int FEI,
                            int MPS, int APM, int INT, int NIN, int CBP)
        {
            // 연결 상태 체크
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.TuningMenuInterface)
            {
                return false;
            }

            // Builds the whole menu record from the arguments and sends it through a temporary
            // unmanaged buffer. It then writes the clutch bite point separately through the wheel
            // command interface. The return value reflects only the tuning data write;
            // ClutchBitePointSet reports nothing.
            var bRtn = true;
            var tMenuData = new GameControlDll.WHEEL_TUNING_MENU_DATA();

            // Convert.ToByte throws OverflowException for values outside 0 to 255, and
            // Convert.ToSByte does the same for DRI outside -128 to 127, so out-of-range input
            // throws before anything is sent. Example: FF = 300 throws, while DRI = -5 is stored
            // as -5.
            tMenuData.UserSetupIndex = Convert.ToByte(SetupIndex);
            tMenuData.SEN = Convert.ToByte(SEN);
            tMenuData.FF = Convert.ToByte(FF);
            tMenuData.FUL = Convert.ToByte(FUL);
            tMenuData.SHO = Convert.ToByte(SHO);
            tMenuData.BLI = Convert.ToByte(BLI);
            tMenuData.LIN = Convert.ToByte(LIN);
            // DEA has no parameter in this method and is always sent as 0.
            tMenuData.DEA = Convert.ToByte(0);
            tMenuData.DRI = Convert.ToSByte(DRI);
            tMenuData.FOR = Convert.ToByte(FOR);
            tMenuData.SPR = Convert.ToByte(SPR);
            tMenuData.DPR = Convert.ToByte(DPR);
            tMenuData.NDP = Convert.ToByte(NDP);
            tMenuData.NFR = Convert.ToByte(NFR);
            tMenuData.BRF = Convert.ToByte(BRF);
            tMenuData.BRG = Convert.ToByte(BRG);
            tMenuData.FEI = Convert.ToByte(FEI);
            tMenuData.MPS = Convert.ToByte(MPS);
            tMenuData.APM = Convert.ToByte(APM);
            tMenuData.INT = Convert.ToByte(INT);
            tMenuData.NIN = Convert.ToByte(NIN);

            // Unmanaged memory setting
            IntPtr dataBuff = IntPtr.Zero;
            // This buffer exists only for this call and is freed right after TuningMenuDataSet
            // returns, whatever that call's result.
            dataBuff = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(GameControlDll.WHEEL_TUNING_MENU_DATA)));
            Marshal.StructureToPtr(tMenuData, dataBuff, true);

            // Setting
            var rtn = GameControlDll.TuningMenuDataSet(m_DeviceWheel.TuningMenuInterface, dataBuff);
            if (GameControlDll.ERROR.SUCCESS != rtn)
            {
                bRtn = false;
            }

            // Memory release
            if (dataBuff != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(dataBuff);
                dataBuff = IntPtr.Zero;
            }

            // Clutch data
            ClutchBitePointSet(CBP);

            return bRtn;
        }

        //!------------------------------------------------------------------------------------
        //! \brief	튜닝메뉴 데이터 가져오기
        //! \param  
        //! \return 성공/실패
        //!------------------------------------------------------------------------------------
        public bool DataGet(ref int SEN, ref int FF, ref int SHO, ref int BLI, ref int LIN, ref int DEA,
                            ref int DRI, ref int FOR, ref int SPR, ref int DPR, ref int NDP, ref int NFR,
                            ref int BRF, ref int BRG, ref int FEI,
                            ref int MPS, ref int APM, ref int INT, ref int NIN)
        {
            //연결 상태 체크
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.TuningMenuInterface)
            {
                return false;
            }

            // Four steering wheel types set model_new, which is passed to the native read. All
            // other types, and the single-value reads below, pass false.
            bool model_new = false;
            if (GameControlDll.STEERINGWHEEL_TYPE.CSLRMCL == m_SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.CSLSWGT3 == m_SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.CSLRMCLV1_1 == m_SteeringWheelType ||
                GameControlDll.STEERINGWHEEL_TYPE.CSWRFORMV2 == m_SteeringWheelType)
            {
                model_new = true;
            }

            // The native call fills the shared buffer, which is then copied into a new record.
            // PtrToStructure(IntPtr, object) fills the given instance in place rather than
            // returning a new one.
            var rtn = GameControlDll.TuningMenuDataGet(m_DeviceWheel.TuningMenuInterface, m_pTuningMenuData, model_new);
            if (GameControlDll.ERROR.SUCCESS != rtn)
            {
                return false;
            }

            var tMenuData = new GameControlDll.WHEEL_TUNING_MENU_DATA();
            Marshal.PtrToStructure(m_pTuningMenuData, tMenuData);

            // FUL and UserSetupIndex are in the record but are not returned here; the setup index
            // comes from the DataGet(ref int) overload.
            SEN = tMenuData.SEN;
            FF = tMenuData.FF;
            SHO = tMenuData.SHO;
            BLI = tMenuData.BLI;
            LIN = tMenuData.LIN;
            DEA = tMenuData.DEA;
            // DRI was written as a signed byte, so a negative drift value comes back negative in
            // the int.
            DRI = tMenuData.DRI;
            FOR = tMenuData.FOR;
            SPR = tMenuData.SPR;
            DPR = tMenuData.DPR;
            NDP = tMenuData.NDP;
            NFR = tMenuData.NFR;
            BRF = tMenuData.BRF;
            BRG = tMenuData.BRG;
            FEI = tMenuData.FEI;
            MPS = tMenuData.MPS;
            APM = tMenuData.APM;
            INT = tMenuData.INT;
            NIN = tMenuData.NIN;

            return true;
        }

        //!------------------------------------------------------------------------------------
        //! \brief	Get FFS from device
        //! \param  
        //! \return 성공/실패
        //!------------------------------------------------------------------------------------
        public bool DataGetFFS(ref int FFS)
        {
            // 연결 상태 체크
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.TuningMenuInterface)
            {
                return false;
            }

            // Reads the whole record with false as the model flag and returns only its LIN field
            // as FFS.
            var rtn = GameControlDll.TuningMenuDataGet(
                m_DeviceWheel.TuningMenuInterface, m_pTuningMenuData, false);
            if (GameControlDll.ERROR.SUCCESS != rtn)
            {
                return false;
            }

            var tMenuData = new GameControlDll.WHEEL_TUNING_MENU_DATA();
            Marshal.PtrToStructure(m_pTuningMenuData, tMenuData);

            FFS = tMenuData.LIN;

            return true;
        }

        //!------------------------------------------------------------------------------------
        //! \brief	Get setup index from device
        //! \param  
        //! \return 성공/실패
        //!------------------------------------------------------------------------------------
        public bool DataGet(ref int SetupIndex)
        {
            // 연결 상태 체크
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.TuningMenuInterface)
            {
                return false;
            }

            var rtn = GameControlDll.TuningMenuDataGet(
                m_DeviceWheel.TuningMenuInterface, m_pTuningMenuData, false);
            if (GameControlDll.ERROR.SUCCESS != rtn)
            {
                return false;
            }

            var tMenuData = new GameControlDll.WHEEL_TUNING_MENU_DATA();
            Marshal.PtrToStructure(m_pTuningMenuData, tMenuData);

            // Returns only the user setup index of the newly read record; the other fields are
            // discarded.
            SetupIndex = tMenuData.UserSetupIndex;

            return true;
        }

        //!------------------------------------------------------------------------------------
        //! \brief	튜닝메뉴 리셋
        //! \param  
        //! \return 성공/실패
        //!------------------------------------------------------------------------------------
        public bool DataReset()
        {
            // 연결상태 체크
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.TuningMenuInterface)
            {
                return false;
            }

            var rtn = GameControlDll.TuningMenuDataReset(m_DeviceWheel.TuningMenuInterface);
            if (false == rtn)
            {
                return false;
            }

            return true;
        }

        #region only Advance, premium Base

        //!------------------------------------------------------------------------------------
        //! \brief	Changing the Index of the selected Setting
        //! \param  Setting Index
        //! \return Success/Fail
        //!------------------------------------------------------------------------------------
        public bool SetupIndexSet(int Index)
        {
            // Connection status check
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.TuningMenuInterface)
            {
                return false;
            }

            // Index is passed to the native call unchanged, with no range check here.
            var rtn = GameControlDll.TuningMenuUserSetupSet(
                m_DeviceWheel.TuningMenuInterface, Index);
            if (false == rtn)
            {
                return false;
            }

            return true;
        }

        #endregion

        //!------------------------------------------------------------------------------------
        //! \brief	check the tuning mode
        //! \param  
        //! \return 
        //!------------------------------------------------------------------------------------
        public bool TuningMenuIsSimplified()
        {
            // Connection status check
            if ( (null == m_DeviceWheel) || (IntPtr.Zero == m_DeviceWheel.TuningMenuInterface))
            {
                return false;
            }

            // Returns false both when no wheel is connected and when the native call returns
            // false, so the result alone cannot tell these apart.
            return GameControlDll.TuningMenuIsSimplified(m_DeviceWheel.TuningMenuInterface);
        }
        
        //!------------------------------------------------------------------------------------
        //! \brief	튜닝 mode 변경 
        //! \param  
        //! \return 
        //!------------------------------------------------------------------------------------
        public bool TuningMenuModeToggle()
        {
            // 연결 상태 체크
            if ((null == m_DeviceWheel) || (IntPtr.Zero == m_DeviceWheel.TuningMenuInterface))
            {
                return false;
            }

            return GameControlDll.TuningMenuModeToggle(m_DeviceWheel.TuningMenuInterface);
        }

        //!------------------------------------------------------------------------------------
        //! \brief	자동 세팅 가능 여부
        //! \param  
        //! \return 
        //!------------------------------------------------------------------------------------
        public bool TuningMenuIsAutoSetupAvailable()
        {
            // 연결 상태 체크
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.TuningMenuInterface)
            {
                return false;
            }

            // Answers from the connection check alone, with no device query, so any wheel with a
            // non-zero tuning menu interface reports true.
            return true;
        }

        //!------------------------------------------------------------------------------------
        //! \brief	튜닝 데이터 변경시 이벤트 핸들러
        //! \param  
        //! \return 
        //!------------------------------------------------------------------------------------
        public bool DataEventSubscribe(GameControlDll.CallbackTmDataChanged cfnTmDataChanged)
        {
            var rtn = false;

            // 연결 상태 체크
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.TuningMenuInterface)
            {
                return false;
            }

            // This class keeps no reference to the callback delegate; it only passes it to the
            // native subscribe call.
            rtn = GameControlDll.TuningMenuDataEventSubscribe(
                m_DeviceWheel.TuningMenuInterface, cfnTmDataChanged);
            if (false == rtn)
            {
                return false;
            }

            return true;
        }

        //!------------------------------------------------------------------------------------
        //! \brief	Clutch Bite Point
        //! \param  없음
        //! \return Clutch Bite Point 값 (실패시 -1)
        //!------------------------------------------------------------------------------------
        public int ClutchBitePointGet()
        {
            // 연결 상태 체크
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.WheelCommandInterface)
            {
                // The clutch and torque calls go through WheelCommandInterface instead of
                // TuningMenuInterface, so that is the only interface they check. -1 stands for no
                // connection.
                return -1;
            }

            return GameControlDll.ClutchBitePointGet(m_DeviceWheel.WheelCommandInterface);
        }

        //!------------------------------------------------------------------------------------
        //! \brief	Clutch Bite Point
        //! \param  설정할 값
        //! \return 
        //!------------------------------------------------------------------------------------
        public void ClutchBitePointSet(int Value)
        {
            // 연결 상태 체크
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.WheelCommandInterface)
            {
                return;
            }

            // Returns nothing, so a failed write is invisible to callers, including DataSet.
            GameControlDll.ClutchBitePointSet(m_DeviceWheel.WheelCommandInterface, Value);
        }

        //!------------------------------------------------------------------------------------
        //! \brief	Paddle control
        //! \param  
        //! \return Torque mode (실패시 -1)
        //!------------------------------------------------------------------------------------
        public int TorqueModeGet()
        {
            // 연결 상태 체크
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.WheelCommandInterface)
            {
                return -1;
            }

            // Delegates to the wheel object itself after the same connection check.
            return m_DeviceWheel.TorqueModeGet();
        }

        //!------------------------------------------------------------------------------------
        //! \brief	Get RPM Led mode
        //! \return true means RPM Led mode with buttons
        //!------------------------------------------------------------------------------------
        public bool LedButtonsRevLedModeGet()
        {
            // Check conn. status
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.LedRevsInterface)
            {
                return false;
            }

            // Connection is judged by LedRevsInterface, while the query itself goes through
            // WheelCommandInterface. False covers both a missing interface and the native call
            // returning false.
            return GameControlDll.LedButtonIsRevLedModeEnabled(m_DeviceWheel.WheelCommandInterface);
        }

        public float MaxTorqueGet()
        {
            // Returns 0 when no wheel command interface is available, unlike the -1 that the other
            // int getters in this class use.
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.WheelCommandInterface)
            {
                return 0;
            }
            return GameControlDll.DeviceWheelMaxTorqueGet(
                m_DeviceWheel.WheelCommandInterface);
        }
    }
}
