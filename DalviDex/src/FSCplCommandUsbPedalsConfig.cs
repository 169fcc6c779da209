/*
 * Wraps a native USB pedals command handle and forwards brake gain, calibration and report
 * requests to the adapter's peripheral functions. The constructor stores the handle and device
 * info, then reads the starting brake gain, choosing the CSPV3 path by pedals type. Getters
 * refresh the shared cached gain field, and setters never touch it. Adapter failures are logged
 * asynchronously and swallowed, so callers get no exception or error code.
 */
using JalnerioSdkDll;
using LogHelper;
using System;

namespace DalviDex
{
    public class FSCplCommandUsbPedalsConfig
    {
        /// <summary>
        /// Read only during startup, to choose which gain getter runs.
        /// </summary>
        private JalnerioSdkLibAdapter.FS_DEVICE_INFO m_DevicePedalsInfo;

        private IntPtr m_pCmdUsbPedals = IntPtr.Zero;

        /// <summary>
        /// Makes StartUpSettingsInitialize run its reads once per instance.
        /// </summary>
        private bool m_IsInitialized = false;

        /// <summary>
        /// Last gain read from the device, overwritten by either getter and returned as is.
        /// </summary>
        private int m_CurrentBrakeGain = 0;

        public FSCplCommandUsbPedalsConfig(IntPtr pCmdUsbPedals, JalnerioSdkLibAdapter.FS_DEVICE_INFO DevicePedalsInfo)
        {
            m_pCmdUsbPedals = pCmdUsbPedals;
            m_DevicePedalsInfo = DevicePedalsInfo;
            // Runs after both fields are assigned, since the initial read uses the handle and the
            // pedals type.
            StartUpSettingsInitialize();
        }

        private void StartUpSettingsInitialize()
        {
            if (m_IsInitialized)
                return;

            if (m_pCmdUsbPedals != IntPtr.Zero)
            {
                if (m_DevicePedalsInfo.u.Pedals.UsbPedalsType == (long)JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSPV3)
                {
                    // For CSPV3 the cached gain is the inverted value, e.g. raw 30 is stored as
                    // 70.
                    m_CurrentBrakeGain = CSPv3BrakeGainGet();
                }
                else
                {
                    m_CurrentBrakeGain = BrakeGainGet();
                }
            }

            m_IsInitialized = true;
        }

        public void BrakeGainSet(int gain)
        {
            if (m_pCmdUsbPedals != IntPtr.Zero)
            {
                // The int is cast to UInt32 unchecked, so a negative gain such as -1 reaches the
                // device as 4294967295.
                if (JalnerioSdkLibAdapter.FS_ERROR.SUCCESS != JalnerioSdkLibAdapter.FSWheelPeripheralBrakeGainSet(m_pCmdUsbPedals, (UInt32)gain))
                {
                    // Failure is only logged, and the cached gain is not updated either way.
                    LogHelper.LogHelper.Instance.LogAsync("FSCplCommandUsbPedalsConfig::BrakeGainSet FSWheelPeripheralBrakeGainSet failed!", false);

                    return;
                }
            }
        }

        public int BrakeGainGet()
        {
            if (m_pCmdUsbPedals != IntPtr.Zero)
            {
                m_CurrentBrakeGain = JalnerioSdkLibAdapter.FSWheelPeripheralBrakeGainGet(m_pCmdUsbPedals);
            }
            return m_CurrentBrakeGain;
        }

        public void CSPv3BrakeGainSet(int gain)
        {
            if (m_pCmdUsbPedals != IntPtr.Zero)
            {
                // Sends the gain with the same 100-minus inversion that CSPv3BrakeGainGet
                // applies.
                if (JalnerioSdkLibAdapter.FS_ERROR.SUCCESS != JalnerioSdkLibAdapter.FSWheelPeripheralBrakeGainSet(m_pCmdUsbPedals, (UInt32)(100 - gain)))
                {
                    LogHelper.LogHelper.Instance.LogAsync("FSCplCommandUsbPedalsConfig::BrakeGainSet FSWheelPeripheralBrakeGainSet failed!", false);

                    return;
                }
            }
        }

        public int CSPv3BrakeGainGet()
        {
            if (m_pCmdUsbPedals != IntPtr.Zero)
            {
                // Raw 25 yields 75, and a raw value above 100 would yield a negative gain.
                m_CurrentBrakeGain = 100 - JalnerioSdkLibAdapter.FSWheelPeripheralBrakeGainGet(m_pCmdUsbPedals);
            }
            return m_CurrentBrakeGain;
        }

        public void CalibrationModeSet(bool IsAutoCalibration)
        {
            if (m_pCmdUsbPedals != IntPtr.Zero)
            {
                if (JalnerioSdkLibAdapter.FS_ERROR.SUCCESS != JalnerioSdkLibAdapter.FSWheelPeripheralCalibrationModeSet(m_pCmdUsbPedals, IsAutoCalibration))
                {
                    LogHelper.LogHelper.Instance.LogAsync("FSCplCommandUsbPedalsConfig::ManualCalibrationSet FSWheelPeripheralCalibrationModeSet failed!", false);

                    return;
                }
            }
        }

        public bool IsAutoCalibrationMode()
        {
            bool IsAutoCalibration = false;

            if (m_pCmdUsbPedals != IntPtr.Zero)
            {
                // A failed query returns false, which callers cannot tell apart from manual mode.
                if (JalnerioSdkLibAdapter.FS_ERROR.SUCCESS != JalnerioSdkLibAdapter.FSWheelPeripheralIsAutoCalibrationMode(m_pCmdUsbPedals, ref IsAutoCalibration))
                {
                    LogHelper.LogHelper.Instance.LogAsync("FSCplCommandUsbPedalsConfig::IsAutoCalibrationMode FSWheelPeripheralIsAutoCalibrationMode failed!", false);

                    return false;
                }
            }

            return IsAutoCalibration;
        }

        public void AxisCalibrate(int axis, int position)
        {
            if (m_pCmdUsbPedals != IntPtr.Zero)
            {
                // Axis and position go to the adapter unchanged, with no range check here.
                if (JalnerioSdkLibAdapter.FS_ERROR.SUCCESS != JalnerioSdkLibAdapter.FSWheelPeripheralAxisCalibrate(m_pCmdUsbPedals, axis, position))
                {
                    LogHelper.LogHelper.Instance.LogAsync("FSCplCommandUsbPedalsConfig::AxisCalibrate FSWheelPeripheralCalibrationModeSet failed!", false);

                    return;
                }
            }
        }

        public void PedalsUsbReportTrigger(IntPtr hinterface)
        {
            if (m_pCmdUsbPedals != null)
            {
                // Tries once, like the other calls here, and logs a failure. It uses the hinterface
                // argument, not the stored command handle.
                if (JalnerioSdkLibAdapter.FS_ERROR.SUCCESS != JalnerioSdkLibAdapter.FSWheelPeripheralUsbReportTrigger(hinterface))
                {
                    LogHelper.LogHelper.Instance.LogAsync("FSCplCommandUsbPedalsConfig::PedalsUsbReportTrigger FSWheelPeripheralUsbReportTrigger failed!", false);
                }
            }
        }

    }
}
