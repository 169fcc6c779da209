/*
 * Drives the three-digit seven-segment display on a wheel. DeviceWheelSet must come first: it
 * stores the wheel and initializes the native display with that wheel's interface. Every other
 * method returns early when no wheel or display interface is set. The output calls to
 * GameControlDll take no handle of their own and rely on that initialization, and each write is
 * followed by Led7SegmentDisplayStart to show it.
 */
using System;
using System.Timers;

using static GameControlService.GameControlDll;
using static System.Runtime.InteropServices.JavaScript.JSType;

namespace GameControlService.Features
{
    public class ZalmevanLedThreeDigit
    {
        private ZalmevanDeviceWheel m_DeviceWheel = null;

        //!------------------------------------------------------------------------------------
        //! \brief	생성함수
        //! \param  없음
        //! \return 없음
        //!------------------------------------------------------------------------------------
        public ZalmevanLedThreeDigit()
        {}

        //!------------------------------------------------------------------------------------
        //! \brief	핸들 설정
        //! \param  핸들 장치
        //! \return 없음
        //!------------------------------------------------------------------------------------
        public void DeviceWheelSet(ZalmevanDeviceWheel DeviceWheel)
        {
            // Passing null clears the stored wheel without any native call, after which the other
            // methods return false or do nothing.
            m_DeviceWheel = DeviceWheel;

            if( DeviceWheel != null)
            {
                GameControlDll.Led7SegmentInitialize(DeviceWheel.Led7SegmentInterface);
            }
        }



        //!------------------------------------------------------------------------------------
        //! \brief	숫자 출력
        //! \param  숫자, 출력 시간, 레벨
        //! \return 성공/실패
        //!------------------------------------------------------------------------------------
        public bool NumberSet(int Number, uint Duration, int Level)
        {
            // Check connection
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.Led7SegmentInterface)
            {
                return false;
            }

            // Setting
            var rtn = GameControlDll.Led7SegmentNumberSet(Number);
            // The number is written first and shown only once Led7SegmentDisplayStart runs, with
            // Duration and Level passed through unchanged. The start call's result is not
            // captured, so only a failed Led7SegmentNumberSet makes this method return false.
            if (false == rtn)
            {
                return false;
            }

            // Output
            GameControlDll.Led7SegmentDisplayStart(Duration, Level );
            if (false == rtn)
            {
                return false;
            }

            return true;
        }

        //!------------------------------------------------------------------------------------
        //! \brief	문자 출력
        //! \param  문자 3개, 점 표시, 출력 시간, 레벨
        //! \return 성공/실패
        //!------------------------------------------------------------------------------------
        public bool AlphaSet(char Value0, char Value1, char Value2, bool showDot, uint Duration, int Level)
        {
            // Check Conn.
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.Led7SegmentInterface)
            {
                // Wheel 연결 상태
                return false;
            }

            // Convert Alpha to Raw data and Set.
            var str = Value0.ToString() + Value1.ToString().ToUpper() + Value2.ToString();

            // Only the middle character is upper-cased before the three are joined. For example,
            // 'a', 'b', 'c' becomes "aBc", which is then handed to the native string call.
            var rtn = GameControlDll.Led7SegmentStringSet(str);
            if (false == rtn)
            {
                return false;
            }

            // Output
            GameControlDll.Led7SegmentDisplayStart(Duration, Level);

            // Returns true once the string was accepted, whatever the display start call does.
            return true;
        }

        //!------------------------------------------------------------------------------------
        //! \brief	출력내용 초기화
        //! \param  자리 인덱스 (음수면 전체)
        //! \return 성공/실패
        //!------------------------------------------------------------------------------------
        public bool Clear(int Index = -1)
        {
            // 연결 상태 체크
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.Led7SegmentInterface)
            {
                return false;
            }

            // Clr.
            if (Index < 0)
            {
                // A negative Index clears digit positions 0, 1 and 2 in turn and stops at the
                // first failure, leaving the later digits as they were. A non-negative Index
                // clears only that position and is passed on without a range check.
                var rtn = GameControlDll.Led7SegmentSetOffAt(0);
                if (false == rtn)
                {
                    return false;
                }
                rtn = GameControlDll.Led7SegmentSetOffAt(1);
                if (false == rtn)
                {
                    return false;
                }
                rtn = GameControlDll.Led7SegmentSetOffAt(2);
                if (false == rtn)
                {
                    return false;
                }
            }
            else
            {

                var rtn = GameControlDll.Led7SegmentSetOffAt(Index);
                if (false == rtn)
                {
                    return false;
                }
            }

            // The cleared state is shown by calling the start function with fixed values 0 for
            // Duration and 3 for Level.
            GameControlDll.Led7SegmentDisplayStart(0, 3);

            return true;
        }

        //!------------------------------------------------------------------------------------
        //! \brief	출력 중지
        //! \param  없음
        //! \return 없음
        //!------------------------------------------------------------------------------------
        public void Stop()
        {
            // 연결 상태 체크
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.Led7SegmentInterface)
            {
                return;
            }

            GameControlDll.Led7SegmentStop();
        }
    }
}
