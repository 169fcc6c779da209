/*
 * Keeps the registry of connected input devices. Add wraps each device in a wheel, pedal or plain
 * device object, stores it in one observable list, counts it per type, and makes it the active
 * device of its type when none is active yet. Initialize registers the arrival and removal
 * callbacks with GameControlDll. Uninitialize shuts down the native controllers, then destroys and
 * releases every stored device and resets all counters and active slots. The Active*Set and
 * Active*Get methods replace or read the active slot per type. Add, Remove, the name lookups and
 * Count take m_Lock.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GameControlService.Features
{
    public class ZalmevanDeviceCollection
    {
        /// <summary>
        /// Per-type totals. Add raises one only when the device is actually stored, Remove lowers
        /// it, and Uninitialize resets all four to zero. The Count* methods at the end return them
        /// without taking m_Lock.
        /// </summary>
        int m_CountWheel = 0;
        int m_CountPedal = 0;
        int m_CountShifter = 0;
        int m_CountHandbrake = 0;

        /// <summary>
        /// The active device per type. The first device of a type that is added becomes active, and
        /// Active*Set can point the slot at any listed device. Remove moves the slot to the next
        /// device of the same type in list order, or to null when none is left. The wheel and pedal
        /// slots hold the derived classes so callers get their extra members, while the shifter and
        /// handbrake slots hold plain devices.
        /// </summary>
        ZalmevanDeviceWheel m_ActiveDeviceWheel = null;
        ZalmevanDevicePedal m_ActiveDevicePedal = null;
        ZalmevanDevice m_ActiveDeviceShifter = null;
        ZalmevanDevice m_ActiveDeviceHandbrake = null;

        /// <summary>
        /// Holds the stored devices of all four types in insertion order. Remove picks the
        /// replacement active device from this order.
        /// </summary>
        ObservableCollection<ZalmevanDevice> m_DeviceControlList = new ObservableCollection<ZalmevanDevice>(); // Device List
        /// <summary>
        /// Guards the list and the active slots. A C# lock is re-entrant, so Destroy can hold it
        /// while calling Remove, which takes it again on the same thread without blocking.
        /// </summary>
        object m_Lock = new object();

        // Constructor
        public ZalmevanDeviceCollection()
        {
        }

        //!------------------------------------------------------------------------------------
        //! \brief	Notification 초기화
        //! \param  장치 연결/해제 콜백
        //! \return 
        //!------------------------------------------------------------------------------------
        public bool Initialize(GameControlDll.CallbackDeviceArrived CbDeviceArrived, GameControlDll.CallbackDeviceRemoved CbDeviceRemoved )
        {
            // Both a false return from the native init and any exception it throws are logged and
            // turned into false, so callers only need to test the result.
            try
            {

                // 장치 Notification 시작( HOOK )
                if (false == GameControlDll.Init(CbDeviceArrived, CbDeviceRemoved ) )
                {
                    LogHelper.LOGGER.Trace( LogHelper.LOG_LEVEL.ERROR, "Initialize: Wheel CallBack Failed ");
                    return false;
                }
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.INFO, "Initialize: Wheel CallBack Success ");

            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Initialize: Wheel CallBack Failed " + ex.Message);
                return false;
            }

            return true;
        }

        //!------------------------------------------------------------------------------------
        //! \brief	Notification 해제
        //! \param  
        //! \return 
        //!------------------------------------------------------------------------------------
        public void Uninitialize()
        {
            // The native controllers are shut down before the device loop. Each wheel and pedal is
            // then destroyed before its native handle is released and zeroed. Exceptions are
            // swallowed, so a failure partway through skips the clearing and resets below and
            // leaves the list and counters as they were at that point.
            try
            {

                GameControlDll.UninitDeviceNotification();
                GameControlDll.UninitRevController();
                GameControlDll.UninitFlagController();
                GameControlDll.UninitThreeDigitController();
                GameControlDll.UninitVibrationController();
                GameControlDll.UninitITMController();
                foreach (ZalmevanDevice dev in m_DeviceControlList)
                {
                    if (ZalmevanDevice.TYPE.WHEEL == dev.Type)
                    {
                        var wheel = (ZalmevanDeviceWheel)dev;
                        // Wheels are destroyed with false, the same flag Add passes to Create.
                        wheel.Destroy(false);
                    }
                    else if (ZalmevanDevice.TYPE.PEDAL == dev.Type)
                    {
                        var pedal = (ZalmevanDevicePedal)dev;
                        pedal.Destroy();
                    }

                    // Shifters and handbrakes have no Destroy step, but every device of any type
                    // has its handle released and zeroed here.
                    GameControlDll.DeviceRelease(dev.DeviceObject);
                    dev.DeviceObject = IntPtr.Zero;
                }

                // Clearing and resetting after the loop leaves the collection in the same state as
                // a newly constructed one.
                m_DeviceControlList.Clear();
                m_CountWheel = 0;
                m_CountPedal = 0;
                m_CountShifter = 0;
                m_CountHandbrake = 0;
                m_ActiveDeviceWheel = null;
                m_ActiveDevicePedal = null;
                m_ActiveDeviceShifter = null;
                m_ActiveDeviceHandbrake = null;
            }
            catch (Exception)
            {
                // Empty
            }
        }

        //!------------------------------------------------------------------------------------
        //! \brief	장치 추가
        //! \param  장치 인터페이스 포인터
        //! \return 성공/실패
        //!------------------------------------------------------------------------------------
        public bool Add( IntPtr DeviceObject, string Name, ZalmevanDevice.TYPE Type)
        {
            // Stays false for any type other than the four handled below, so such a device is
            // never stored and no count changes.
            bool rtn = false;
            if (ZalmevanDevice.TYPE.WHEEL == Type)
            {
                // Create(false) runs before anything is stored. If it fails, the wheel is dropped
                // and neither the count nor the list changes. The count is raised outside m_Lock,
                // while the list and the active slot are updated inside it.
                var wheel = new ZalmevanDeviceWheel();

                wheel.DeviceObject = DeviceObject;
                wheel.Name = Name;
                wheel.Type = Type;
                rtn = wheel.Create(false);
                if (rtn)
                {
                    // Example: adding wheels A then B gives m_CountWheel 2 with A active. B
                    // becomes active only through ActiveWheelSet or when A is removed.
                    ++m_CountWheel;

                    lock (m_Lock)
                    {
                        m_DeviceControlList.Add(wheel);
                        if (null == m_ActiveDeviceWheel)
                        {
                            m_ActiveDeviceWheel = wheel;
                        }
                    }
                }
            }
            else if (ZalmevanDevice.TYPE.PEDAL == Type)
            {
                // Same pattern as the wheel branch. pedal.Create enumerates the devices itself and
                // writes the handle it finds into DeviceObject, so the handle assigned here can be
                // replaced.
                var pedal = new ZalmevanDevicePedal();

                pedal.DeviceObject = DeviceObject;
                pedal.Name = Name;
                pedal.Type = Type;
                rtn = pedal.Create();
                if (rtn)
                {
                    ++m_CountPedal;

                    lock (m_Lock)
                    {
                        m_DeviceControlList.Add(pedal);

                        if (null == m_ActiveDevicePedal)
                        {
                            m_ActiveDevicePedal = pedal;
                        }
                    }
                }
            }
            else if (ZalmevanDevice.TYPE.SHIFTER == Type)
            {
                // Shifters and handbrakes need no native setup, so they are always stored and Add
                // returns true for them.
                var shifter = new ZalmevanDevice();

                shifter.DeviceObject = DeviceObject;
                shifter.Name = Name;
                shifter.Type = Type;
                ++m_CountShifter;
                rtn = true;

                lock (m_Lock)
                {
                    m_DeviceControlList.Add(shifter);
                    if (null == m_ActiveDeviceShifter)
                    {
                        m_ActiveDeviceShifter = shifter;
                    }
                }
            }
            else if (ZalmevanDevice.TYPE.HANDBRAKE == Type)
            {
                var handbrake = new ZalmevanDevice();

                handbrake.DeviceObject = DeviceObject;
                handbrake.Name = Name;
                handbrake.Type = Type;
                ++m_CountHandbrake;
                rtn = true;

                lock (m_Lock)
                {
                    m_DeviceControlList.Add(handbrake);
                    if (null == m_ActiveDeviceHandbrake)
                    {
                        m_ActiveDeviceHandbrake = handbrake;
                    }
                }
            }

            return rtn;
        }

        //!------------------------------------------------------------------------------------
        //! \brief	장치 제거
        //! \param  장치 이름
        //! \return 성공/실패
        //!------------------------------------------------------------------------------------
        public bool Remove(string Name)
        {
            // Finds the first device whose name equals Name exactly (case-sensitive), removes it,
            // lowers its type's count, and, if it was the active device of that type, promotes the
            // first remaining device of the same type. Returns false when no name matches, and
            // then nothing changes.
            var active = false;

            //Remove from collection
            ZalmevanDevice.TYPE type = 0;
            // The lock covers the whole foreach. Removing from the list inside the loop works
            // because the loop breaks right after handling the match, so the enumerator is never
            // advanced after the change.
            lock (m_Lock)
            foreach (ZalmevanDevice dev in m_DeviceControlList)
            {
                if (Name == dev.Name)
                {
                    active = true;
                    type = dev.Type;

                    m_DeviceControlList.Remove(dev);

                    if (ZalmevanDevice.TYPE.WHEEL == type)
                    {
                        --m_CountWheel;

                        // Example: with wheels A, B and C listed and A active, removing A leaves
                        // [B, C] and this scan makes B active. Removing B instead keeps A active
                        // and the scan is skipped.
                        if (Name == m_ActiveDeviceWheel.Name)
                        {
                            m_ActiveDeviceWheel = null;

                            for (var j = 0; j < m_DeviceControlList.Count; ++j)
                            {
                                if (ZalmevanDevice.TYPE.WHEEL == m_DeviceControlList[j].Type)
                                {
                                    m_ActiveDeviceWheel = (ZalmevanDeviceWheel)m_DeviceControlList[j];
                                    break;
                                }
                            }
                        }
                    }
                    if (ZalmevanDevice.TYPE.PEDAL == type)
                    {
                        --m_CountPedal;

                        if (Name == m_ActiveDevicePedal.Name)
                        {
                            m_ActiveDevicePedal = null;
                            for (var j = 0; j < m_DeviceControlList.Count; ++j)
                            {
                                if (ZalmevanDevice.TYPE.PEDAL == m_DeviceControlList[j].Type)
                                {
                                    m_ActiveDevicePedal = (ZalmevanDevicePedal)m_DeviceControlList[j];
                                    break;
                                }
                            }
                        }
                    }
                    if (ZalmevanDevice.TYPE.SHIFTER == type)
                    {
                        --m_CountShifter;

                        if (Name == m_ActiveDeviceShifter.Name)
                        {
                            m_ActiveDeviceShifter = null;
                            for (var j = 0; j < m_DeviceControlList.Count; ++j)
                            {
                                if (ZalmevanDevice.TYPE.SHIFTER == m_DeviceControlList[j].Type)
                                {
                                    m_ActiveDeviceShifter = m_DeviceControlList[j];
                                    break;
                                }
                            }
                        }
                    }
                    if (ZalmevanDevice.TYPE.HANDBRAKE == type)
                    {
                        --m_CountHandbrake;

                        if (Name == m_ActiveDeviceHandbrake.Name)
                        {
                            m_ActiveDeviceHandbrake = null;
                            for (var j = 0; j < m_DeviceControlList.Count; ++j)
                            {
                                if (ZalmevanDevice.TYPE.HANDBRAKE == m_DeviceControlList[j].Type)
                                {
                                    m_ActiveDeviceHandbrake = m_DeviceControlList[j];
                                    break;
                                }
                            }
                        }
                    }
                    // Only the first device with the given name is removed; any later device with
                    // the same name stays listed.
                    break;
                }
            }

            // 삭제 대상 없음
            if (false == active)
            {
                return false;
            }

            return true;
        }

        //!------------------------------------------------------------------------------------
        //! \brief	기기 장치 해제
        //! \param  제거할 장치 인터페이스
        //! \return 
        //!------------------------------------------------------------------------------------
        public void Release(ZalmevanDevice Device)
        {
            // Only clears the handle field. No native release call is made, and the device stays
            // in the list with its counts unchanged.
            try
            {
                if (null != Device)
                {
                    Device.DeviceObject = IntPtr.Zero;
                }
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "ERROR: " + ex.Message.ToString());
            }
        }

        //!------------------------------------------------------------------------------------
        //! \brief	장치 리스트 가져오기
        //! \param  
        //! \return ZalmevanDevice의 리스트
        //!------------------------------------------------------------------------------------
        public List<ZalmevanDevice> GetDeviceList()
        {
            // Returns a copy of the list, so later Add or Remove calls do not change what the
            // caller holds. An empty collection yields null rather than an empty list.
            if (m_DeviceControlList.Any())
            {
                return m_DeviceControlList.ToList();
            }
            else
            {
                return null;
            }

        }

        //!------------------------------------------------------------------------------------
        //! \brief	이름으로 Wheel Control 가져오기
        //! \param  장치명
        //! \return 成功/失敗
        //!------------------------------------------------------------------------------------
        public bool ActiveWheelSet(string Name)
        {
            // Matches by name alone and casts the match to the wheel class, so the named device
            // has to be a wheel object. When no name matches, it returns false and the current
            // active wheel is kept.
            var rtn = false;
            lock (m_Lock)
            {
                foreach (var device in m_DeviceControlList)
                {
                    if (Name == device.Name)
                    {
                        rtn = true;
                        m_ActiveDeviceWheel = (ZalmevanDeviceWheel)device;
                        break;
                    }
                }
            }

            return rtn;
        }

        //!------------------------------------------------------------------------------------
        //! \brief	 이름으로 Pedal Control을 설정
        //! \param  
        //! \return 成功/失敗
        //!------------------------------------------------------------------------------------
        public bool ActivePedalSet(string Name)
        {
            // Same name lookup as ActiveWheelSet, with the match cast to the pedal class.
            var rtn = false;
            lock (m_Lock)
            {
                foreach (var device in m_DeviceControlList)
                {
                    if (Name == device.Name)
                    {
                        rtn = true;
                        m_ActiveDevicePedal = (ZalmevanDevicePedal)device;
                        break;
                    }
                }
            }

            return rtn;
        }

        //!------------------------------------------------------------------------------------
        //! \brief	Set the control with the name.
        //! \param  
        //! \return 成功/失敗
        //!------------------------------------------------------------------------------------
        public bool ActiveShifterSet(string Name)
        {
            // The shifter slot takes the matched device as is, so no cast is involved, and the
            // match is not checked against Type.
            var rtn = false;
            lock (m_Lock)
            {
                foreach (var device in m_DeviceControlList)
                {
                    if (Name == device.Name)
                    {
                        rtn = true;
                        m_ActiveDeviceShifter = device;
                        break;
                    }
                }
            }

            return rtn;
        }

        //!------------------------------------------------------------------------------------
        //! \brief	 이름으로 핸드브레이크 컨트롤 설정
        //! \param  
        //! \return 
        //!------------------------------------------------------------------------------------
        public bool ActiveHandbrakeSet(string Name)
        {
            // Same lookup as ActiveShifterSet, storing the match in the handbrake slot.
            var rtn = false;
            lock (m_Lock)
            {
                foreach (var device in m_DeviceControlList)
                {
                    if (Name == device.Name)
                    {
                        rtn = true;
                        m_ActiveDeviceHandbrake = device;
                        break;
                    }
                }
            }

            return rtn;
        }

        //!------------------------------------------------------------------------------------
        //! \brief	활성화된 Wheel Control 검색
        //! \param  없음
        //! \return 성공/실패
        //!------------------------------------------------------------------------------------
        public ZalmevanDeviceWheel ActiveBaseGet()
        {
            // Returns the same active wheel as ActiveWheelGet, under the same lock.
            lock (m_Lock)
            {
                return m_ActiveDeviceWheel;
            }
        }

        //!------------------------------------------------------------------------------------
        //! \brief	활성화된 Wheel Control 검색
        //! \param  없음
        //! \return 성공/실패
        //!------------------------------------------------------------------------------------
        public ZalmevanDeviceWheel ActiveWheelGet()
        {
            // These getters return null when no device of their type is stored or after
            // Uninitialize.
            lock (m_Lock)
            {
                return m_ActiveDeviceWheel;
            }
        }

        //!------------------------------------------------------------------------------------
        //! \brief	활성화된 Pedal Control 검색
        //! \param  없음
        //! \return 성공/실패
        //!------------------------------------------------------------------------------------
        public ZalmevanDevicePedal ActivePedalGet()
        {
            lock (m_Lock)
            {
                return m_ActiveDevicePedal;
            }
        }

        //!------------------------------------------------------------------------------------
        //! \brief	활성화된 Shifter Control 검색
        //! \param  없음
        //! \return 성공/실패
        //!------------------------------------------------------------------------------------
        public ZalmevanDevice ActiveShifterGet()
        {
            lock (m_Lock)
            {
                return m_ActiveDeviceShifter;
            }
        }

        //!------------------------------------------------------------------------------------
        //! \brief	활성화된 핸드브레이크 컨트롤 검색
        //! \param  없음
        //! \return 성공/실패
        //!------------------------------------------------------------------------------------
        public ZalmevanDevice ActiveHandbrakeGet()
        {
            lock (m_Lock)
            {
                return m_ActiveDeviceHandbrake;
            }
        }

        //!------------------------------------------------------------------------------------
        //! \brief	이름에 해당하는 장치 가져오기
        //! \param  장치명
        //! \return 장치 포인터
        //!------------------------------------------------------------------------------------
        public ZalmevanDevice DeviceGet(string Name)
        {
            // Exact, case-sensitive name match across all types. Returns the first device found,
            // or null.
            lock (m_Lock)
            {
                foreach (var device in m_DeviceControlList)
                {
                    if (Name == device.Name)
                    {
                        return device;
                    }
                }
            }

            return null;
        }

        //!------------------------------------------------------------------------------------
        //! \brief	Notification 색인에 해당하는 장치를 제거합니다.
        //! \param  장치 인덱스
        //! \return 
        //!------------------------------------------------------------------------------------
        public void Destroy(int Idx)
        {
            // Idx is a position in the current list, and an index outside 0 to Count-1 makes the
            // indexer throw ArgumentOutOfRangeException. The device is removed by name, so if an
            // earlier device shares that name, the earlier one is removed.
            lock (m_Lock)
            {
                Remove(m_DeviceControlList[Idx].Name);
            }
        }

        //!------------------------------------------------------------------------------------
        //! \brief	등록된 장치 개수
        //! \param  
        //! \return 장치 개수
        //!------------------------------------------------------------------------------------
        public int Count
        {
            get
            {
                // Counts stored devices of every type. After Add and Remove complete, this equals
                // the sum of the four per-type counts.
                lock (m_Lock)
                {
                    return m_DeviceControlList.Count;
                }
            }
        }

        //! 핸들 gan수
        public int CountWheel()
        {
            // The per-type counts are read without m_Lock, so a call racing with Add or Remove may
            // see the value from just before the change.
            return m_CountWheel;
        }

        //! 페달 gan수
        public int CountPedal()
        {
            return m_CountPedal;
        }

        //! 시프터 gan수
        public int CountShifter()
        {
            return m_CountShifter;
        }

        //! 핸드브레이크 gan수
        public int CountHandbrake()
        {
            return m_CountHandbrake;
        }
    }
}
