/*
 * Drives one rumble motor through GameControlDll. DeviceRumbleMotorSet stores the interface and
 * the steering-wheel flag and initializes the motor. Later vibration calls pass only that flag to
 * the native side, never the handle, and they return without a native call while the stored
 * interface is zero.
 */
namespace GameControlService.Features
{
    public class ZalmevanRumbleMotor
    {
        private IntPtr m_RumbleMotorInterface;
        private Boolean m_IsSteeringWheel = false;
        public void DeviceRumbleMotorSet(IntPtr RumbleMotorInterface, bool IsSteeringWheel)
        {
            m_RumbleMotorInterface = RumbleMotorInterface;
            m_IsSteeringWheel = IsSteeringWheel;
            // Initialization runs even for a zero interface; only the later calls check for zero
            // and skip.
            GameControlDll.RumbleMotorInitialize(m_RumbleMotorInterface, m_IsSteeringWheel);
        }

        /// <summary>
        /// Strength0, Strength1 and Duration are passed through unchanged; their ranges are set by
        /// the native library.
        /// </summary>
        public void VibrationSetOn(int Strength0, int Strength1, int Duration)
        {
            if (m_RumbleMotorInterface == IntPtr.Zero)
            {
                return;
            }
            GameControlDll.RumbleMotorSetOn(Strength0, Strength1, Duration, m_IsSteeringWheel);
        }

        public void VibrationSetOff()
        {
            if (m_RumbleMotorInterface == IntPtr.Zero)
            {
                return;
            }
            GameControlDll.RumbleMotorSetOff(m_IsSteeringWheel);
        }

        public void Stop()
        {
            if (m_RumbleMotorInterface == IntPtr.Zero)
            {
                return;
            }
            GameControlDll.RumbleMotorStop(m_IsSteeringWheel);
        }
    }
}
