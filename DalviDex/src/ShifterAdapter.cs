/*
 * Finds the engaged gear by scanning a shifter device's button states, and detects changes in
 * gear, USB connection, H-pattern mode and calibration need. It does this by comparing each
 * freshly read value with a static last-seen field. Each change method overwrites its field and
 * sets the caller's ref flag to true only when the value differs. It never sets the flag back to
 * false on an unchanged value, so callers must reset it between polls. The static fields are
 * shared by every caller and device. UpdateShifterSettings acts only on message type 1, which
 * switches the USB adapter into bootloader mode.
 */
using DalviDex.Model;
using JalnerioSdkDll;
using LogHelper;

namespace DalviDex
{
    public class ShifterAdapter
    {
        /// <summary>
        /// Holds -1 when no gear has been seen; only GetUSBGearPositionChange writes it.
        /// </summary>
        public static int sldGearPosition = -1;
        public static bool sldIsShifterModeH = false;
        public static bool sldIsShifterViaUSBCalibrationRequired = false;
        public static bool sldIsShifterViaUSBConnected = false;

        public static int GetGearPosition(FSDevice m_device)
        {
            if (m_device == null)
            {
                return -1;
            }

            // The jumps limit the scan to indices 4–5, 12–19 and 28–29: at i = 6 it jumps to 12,
            // and when 19 increments to 20 it jumps to 28. The first pressed index in that order
            // is returned.
            for (int i = 4; i < 30; i++)
            {
                if (i == 6)
                    i = 12;
                if (i == 20)
                    i = 28;
                if (m_device.DeviceStateData.buttonState[i])
                {
                    // When paddles act as the sequential shifter and H mode is not connected, a
                    // pressed 4 or 5 also counts. Otherwise only 12–19 and 28–29 qualify, so a
                    // pressed 4 or 5 is skipped and the scan continues.
                    if (m_device.Sdk.IsShifterPaddlesAsShifterSQEnabled && !m_device.Sdk.IsShifterModeHConnected)
                    {
                        return i;
                    }
                    else if (i == 28 || i == 29 || i > 11)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        public static int GetUSBGearPosition(FSDevice m_deviceUsbShifter)
        {
            if (m_deviceUsbShifter == null)
            {
                return -1;
            }

            // Lowest pressed index among buttons 0–15 wins; -1 when none is pressed.
            for (int i = 0; i < 16; i++)
            {
                if (m_deviceUsbShifter.DeviceStateData.buttonState[i])
                {
                    return i;
                }
            }
            return -1;
        }

        public static int GetUSBGearPositionChange(FSDevice m_deviceUsbShifter, ref bool isGearPositionChanged)
        {
            if (m_deviceUsbShifter == null)
            {
                isGearPositionChanged = false;
                return sldGearPosition;
            }
            int value = GetUSBGearPosition(m_deviceUsbShifter);
            // Example: stored -1, button 3 pressed, so the field becomes 3 and the flag is set to
            // true. On the next poll the value is still 3, so the flag is left as it was.
            if (sldGearPosition != value)
            {
                sldGearPosition = value;
                isGearPositionChanged = true;
            }
            return sldGearPosition;
        }

        public static bool GetUSBConnectionChange(FSDevice m_deviceUsbShifter, ref bool isUSBConnectionChanged)
        {
            // A missing device or SDK leaves the stored connection state untouched and reports no
            // change.
            if (m_deviceUsbShifter == null || m_deviceUsbShifter.Sdk == null)
            {
                isUSBConnectionChanged = false;
                return sldIsShifterViaUSBConnected;
            }
            bool value = m_deviceUsbShifter.Sdk.IsShifterConnectedViaUsb;
            if (sldIsShifterViaUSBConnected != value)
            {
                sldIsShifterViaUSBConnected = value;
                isUSBConnectionChanged = true;
            }
            return sldIsShifterViaUSBConnected;
        }

        public static bool GetShifterModeHConnectedViaUSB(FSDevice m_deviceUsbShifter, ref bool isShifterModeHConnectedViaUSBChanged)
        {
            if (m_deviceUsbShifter == null)
            {
                isShifterModeHConnectedViaUSBChanged = false;
                return sldIsShifterModeH;
            }
            bool value = m_deviceUsbShifter.Sdk.IsShifterModeHConnectedViaUSB;
            if (sldIsShifterModeH != value)
            {
                sldIsShifterModeH = value;
                isShifterModeHConnectedViaUSBChanged = true;
            }
            return sldIsShifterModeH;
        }

        public static bool GetShifterViaUSBCalibrationRequired(FSDevice m_deviceUsbShifter, ref bool isShifterViaUSBCalibrationRequiredChanged)
        {
            if (m_deviceUsbShifter == null)
            {
                isShifterViaUSBCalibrationRequiredChanged = false;
                return sldIsShifterViaUSBCalibrationRequired;
            }
            bool value = m_deviceUsbShifter.Sdk.IsShifterViaUSBCalibrationRequired;
            if (sldIsShifterViaUSBCalibrationRequired != value)
            {
                sldIsShifterViaUSBCalibrationRequired = value;
                isShifterViaUSBCalibrationRequiredChanged = true;
            }
            return sldIsShifterViaUSBCalibrationRequired;
        }

        public static void UpdateShifterSettings(ShifterSettingsModel receivedMessage, FSDevice m_deviceUsbShifter)
        {
            try
            {
                // Any other UpdationType value does nothing.
                if (receivedMessage.UpdationType == 1)
                {
                    ChangeModeOfUSBAdapter(m_deviceUsbShifter);
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, never rethrown to the caller.
                LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: UpdateShifterSettings :" + ex.ToString() + ex.InnerException?.ToString(), true);
            }
        }

        private static void ChangeModeOfUSBAdapter(FSDevice m_deviceUsbShifter)
        {
            try
            {
                // A null device skips the SDK call, but the log line below still runs.
                m_deviceUsbShifter?.Sdk.UsbAdapterBootloaderModeSet(JalnerioSdkDll.JalnerioSdkLibAdapter.FS_DEVICE_TYPE.SHIFTER);
                LogHelper.LogHelper.Instance.LogAsync("DalviDex :  ChangeModeOfUSBAdapter Shifter", false);
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("ShifterAdapter: Shifter ChangeModeOfUSBAdapter :" + ex.ToString() + ex.InnerException?.ToString(), true);
            }
        }
    }
}
