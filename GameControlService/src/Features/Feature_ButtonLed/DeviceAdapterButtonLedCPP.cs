/*
 * Wraps one button LED interface handle and sends every LED operation either through the SDK core
 * handle from LogHelper.WheelOutputInterfaces.WithButtonLed or, when WithButtonLed returns false,
 * through GameControlDll on the stored handle. The constructor caches the LED count, and that
 * count bounds the loops that set colours or switch LEDs off. Colour writes turn channel values,
 * where 15 maps to 100, into percentages and write each LED. The device shows them only after one
 * SubmitToDevice call, and SaveValues also submits after saving. Public calls return false at the
 * first failure, and most failures are logged.
 */
using JalnerioSdkDll;
using GameControlService.Features.Feature_RevLed;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using static JalnerioSdkDll.JalnerioSdkLibAdapter;
 
namespace GameControlService.Features.Feature_ButtonLed
{
    public class DeviceAdapterButtonLedCPP : IDeviceAdapterButtonLed 
    {  
        #region Public Methods

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ButtonLedInterface">DLL handle of the button LED interface</param>
        public DeviceAdapterButtonLedCPP (IntPtr ButtonLedInterface)
        {
            // The handle is stored before LedCount runs because the fallback path of LedCount
            // reads it.
            _ButtonLedInterface = ButtonLedInterface;
            // Caches the count in _LedCount; when reading fails the value is negative, so
            // SetLedColorStrip and SetOff then write no LEDs.
            LedCount(ref _LedCount);
        }

        /// <summary>
        /// Check is this interface useable.
        /// </summary>
        /// <returns>True if _ButtonLedInterface is Not Null</returns>
        public bool IsAvailable()
        {
            // Only the stored fallback handle is tested; the core handle offered through
            // WithButtonLed plays no part here.
            return ( _ButtonLedInterface == IntPtr.Zero ? false : true ) ;
        }

        /// <summary>
        /// Internal PrivateLedCall helper method to generalize calls.
        /// Uses the core call if a core handle is available, otherwise the fallback call.
        /// </summary>
        /// <param name="CoreCall">Core Method to call returning int compared to FS_ERROR::SUCCESS</param>
        /// <param name="FallbackCall">Fallback Method to call given from GameControlDll</param>
        /// <returns>true if core success or fallback success</returns>
        private bool PrivateLedCall(Func<IntPtr,int> CoreCall, Func<IntPtr, bool> FallbackCall)
        {
            // Result stays false if WithButtonLed returns true without running the lambda, so a
            // skipped core call counts as failure.
            bool Result = false;
            if (false == LogHelper.WheelOutputInterfaces.WithButtonLed((IntPtr handle)
                =>
                {
                    // The core call counts as success only when it returns FS_ERROR.SUCCESS; the
                    // lambda returns true in every case, so a failed core call does not lead to
                    // the fallback.
                    Result = FS_ERROR.SUCCESS == CoreCall(handle);
                    return true;
                }))
            {
                // Runs only when WithButtonLed returned false; the fallback's bool becomes the
                // result as is.
                Result = FallbackCall(_ButtonLedInterface);
            }
            return Result;
        }

        /// <summary>
        /// Checks whether the rev LED mode is enabled
        /// </summary>
        /// <returns>True if enabled, false otherwise</returns>
        public bool IsRevLedModeEnabled()
        {
            bool Enabled = false;
            if (false == LogHelper.WheelOutputInterfaces.WithButtonLed((IntPtr handle)
                =>
                {
                    // Any non-zero value from the SDK counts as enabled.
                    Enabled = 0 != JalnerioSdkLibAdapter.FSLedButtonsIsRevLedModeEnabled(handle);
                    return true;
                }))
            {
                // The fallback answer is returned directly, so Enabled is used only on the core
                // path.
                return GameControlDll.LedButtonIsRevLedModeEnabled(_ButtonLedInterface);
            }

            return Enabled;
        }

        /// <summary>
        /// Get the LED count for our interface. Is required for index calculation.
        /// </summary>
        /// <param name="LedCount">integer ref to be set with the LED count. Declare as ref in user</param>
        /// <returns>True on Success false otherwise</returns>
        public bool LedCount(ref int LedCount)
        {
            // Starts at -1 so that, if the SDK call leaves it unset, the negative check below
            // reports the failure.
            int CoreCount = -1;
            if ( true == LogHelper.WheelOutputInterfaces.WithButtonLed((IntPtr handle)
                =>
                {
                    JalnerioSdkLibAdapter.FSItemCountGet(handle, ref CoreCount);
                    return true;
                }))
            {
                LedCount = CoreCount;
            }
            else
            {
                LedCount = GameControlDll.LedButtonGetCount(_ButtonLedInterface);
            }

            // Both paths end here, so a negative count from either source is logged and returns
            // false, and it has still been written to the caller's variable.
            if (LedCount < 0)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "DeviceAdapterButtonLedCPP::LedCount Failed to get LedCount");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Save Values for all Leds Colors and Brigthness
        /// </summary>
        /// <returns>true on Success</returns>
        public bool SaveValues()
        {    
            // On a successful save the state is also submitted, and a failed submit makes the
            // whole call return false.
            if (PrivateLedCall((IntPtr handle)
                => {
                    return JalnerioSdkLibAdapter.FSLedColorsSave(handle);
                 },
                (IntPtr h) => {
                    // With && the colour save is skipped when the brightness save fails, and both
                    // must succeed.
                    return GameControlDll.LedButtonBrightnessSave(h) 
                        && GameControlDll.LedButtonColorSave(h);
                 }))
            {
                return SubmitToDevice();
            }

            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "DeviceAdapterButtonLedCPP::SaveDefaultValues Failed!");
            return false;
        }

        /// <summary>
        /// Set the Leds Color
        /// </summary>
        /// <param name="Color">List of Colors by index</param>
        /// <returns>true on Success. Otherwise some Leds are set some are not</returns>
        public bool SetLedColorStrip(List<FPButtonLedColor> Color)
        {
            // Writes min(Color.Count, _LedCount) LEDs: with 12 LEDs and 15 colours the last 3
            // colours are ignored; with 5 colours, LEDs 5 to 11 keep their previous values.
            for (int i = 0; i < Color.Count && i < _LedCount; i++)
            {
                if (PrivateSetColor(Color[i], i) == false)
                {
                    return false;
                }
            }

            // A single submit for the whole strip after every LED is written; an early return
            // above skips it.
            return SubmitToDevice();
        }

        /// <summary>
        /// Only toggles the mode; unlike the colour setters, no SubmitToDevice call follows.
        /// </summary>
        public bool SetRevLedMode(bool Enable)
        {
            if (PrivateLedCall((IntPtr handle)
                => {  return JalnerioSdkLibAdapter.FSLedButtonsRevLedModeEnable( handle, Enable); },
                ( IntPtr h) => { return GameControlDll.LedButtonRevLedModeEnable(h, Enable); } ))
            {
                return true;
            }
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "DeviceAdapterButtonLedCPP::SetRevLedMode Failed");

            return false;
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Sets a single LED Color
        /// </summary>
        /// <param name="Color">Color of the LED to set</param>
        /// <param name="LedIndex">the LED index on the device</param>
        /// <returns>true on Success</returns>
        private bool PrivateSetColor(FPButtonLedColor Color, int LedIndex)
        {
            // Each channel is multiplied by 6.67 and capped at 100: 15 gives (int)100.05 = 100,
            // and 5 gives 33.
            int Red = Color2Percentage(Color.Red);
            int Green = Color2Percentage(Color.Green);
            int Blue = Color2Percentage(Color.Blue);
            // Brightness uses 8.34, so 12 maps to (int)100.08 = 100 and 6 maps to 50.
            int Brigthness = Color2Percentage(Color.Brigthness, 8.34f);

            // For PBMR or GTSWX rims green uses factor 3.33, so full green 15 becomes 49 instead
            // of 100; both checks assign the same value, so a rim matching both gets the same
            // result.
            if (PCUiUserControlTabLed.Instance.DeviceWheelRimHasPBMR)
            {
                Green = Color2Percentage(Color.Green, 3.33f);
                LedIndex = ReIndexPbmr(LedIndex);
            }
            if (PCUiUserControlTabLed.Instance.DeviceWheelRimIsGTSWX)
            {
                Green = Color2Percentage(Color.Green, 3.33f);
                LedIndex = ReIndexGtswx(LedIndex);
            }

            // The core path folds brightness into each channel with integer division: red 100 at
            // brightness 50 gives 50, and red 33 gives 16. The fallback passes unscaled channels
            // and sets brightness separately, and it skips brightness if the colour write fails.
            if (PrivateLedCall((IntPtr handle)
                => { return JalnerioSdkLibAdapter.FSLedItemColorSet1(handle, LedIndex, Red * Brigthness / 100, Green * Brigthness / 100, Blue * Brigthness / 100); },
                (IntPtr h) => { return GameControlDll.LedButtonSetColor1(h, LedIndex, Red, Green, Blue)
                             && GameControlDll.LedButtonSetBrightness(h, LedIndex, Brigthness); }))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Since the PBMR is a little unosorted we need a indexing helper
        /// </summary>
        /// <param name="LedIndex">LedIndex to Check</param>
        /// <returns>new LED index</returns>
        private int ReIndexPbmr(int LedIndex)
        {
            // Maps a logical index to a device position as a permutation of 0–11 (0→9, 8→0, 11→1
            // and so on); any other index is returned unchanged.
            if (0 == LedIndex) { LedIndex = 9;  }
            else if (1 == LedIndex) { LedIndex = 5; }
            else if (2 == LedIndex) { LedIndex = 7; }
            else if (3 == LedIndex) { LedIndex = 6;}
            else if (4 == LedIndex) { LedIndex = 10; }
            else if (5 == LedIndex) { LedIndex = 4; }
            else if (6 == LedIndex) { LedIndex = 2; }
            else if (7 == LedIndex) { LedIndex = 3; }
            else if (8 == LedIndex) { LedIndex = 0; }
            else if (9 == LedIndex) { LedIndex = 8; }
            else if (10 == LedIndex) { LedIndex = 11; }
            else if (11 == LedIndex) { LedIndex = 1; }

            return LedIndex;
        }

        /// <summary>
        /// Since the GTSWX is a little unosorted we need a indexing helper
        /// </summary>
        /// <param name="LedIndex">LedIndex to Check</param>
        /// <returns>new LED index</returns>
        private int ReIndexGtswx(int LedIndex)
        {
            // Swaps the indices in pairs, 0↔1 and 2↔3; every other index passes through.
            if (0 == LedIndex) { LedIndex = 1; }
            else if (1 == LedIndex) { LedIndex = 0; }
            else if (2 == LedIndex) { LedIndex = 3; }
            else if (3 == LedIndex) { LedIndex = 2; }

            return LedIndex;
        }

        /// <summary>
        /// All changes have to be submited to device
        /// </summary>
        /// <returns>True a success</returns>
        private bool SubmitToDevice()
        {
            // This guard checks only the fallback handle, so a zero handle stops the submit even
            // when a core handle would be used.
            if (_ButtonLedInterface == IntPtr.Zero)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "[RevLed Interface]: Error on SubmitToDevice tried to work with unrefrenced interface");
                return false;
            }

            // The core path uses FSItemSubmitToDevice; the fallback uses the RevLed submit
            // function on the button handle. The variable is true on success.
            var SubmitError = PrivateLedCall((IntPtr handle)
                => { return JalnerioSdkLibAdapter.FSItemSubmitToDevice(handle); },
                (IntPtr h) => { return GameControlDll.RevLedSubmitToDevice(h); });

            if (false == SubmitError)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "[RevLed Interface]: Error " + SubmitError.ToString() + " on SubmitToDevice");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Truncates toward zero before capping, so results lie between 0 and 100; for example 16 ×
        /// 6.67 = 106.72 gives 106 and then 100.
        /// </summary>
        private int Color2Percentage(uint Color, float Factor = 6.67f)
        {
            int Percentage = (int)(Color * Factor);
            return ( Math.Min(100, Percentage) ) ;
        }
        #endregion Private Methods

        /// <summary>
        /// Turn all LEDs of
        /// </summary>
        public bool SetOff()
        {
            bool Result = true;
            for (int i = 0; i < _LedCount; i++)
            {
                // A copy for each pass that both lambdas capture.
                int Index = i;
                // Together with the check below, this stops at the first LED that fails, and the
                // earlier LEDs stay off; the submit follows only after every LED is off.
                Result &= PrivateLedCall((IntPtr handle)
                    => { return JalnerioSdkLibAdapter.FSItemSetOff(handle, Index); },
                    (IntPtr h) => { return GameControlDll.LedButtonSetOff(h, Index); });

                if (false == Result)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Failed to Set Off ButtonLed");
                    return false;
                }
            }

            return Result && SubmitToDevice();
        }

        #region Private memebers

        /// <summary>
        /// Set once by the constructor; IntPtr.Zero makes IsAvailable false and SubmitToDevice
        /// fail.
        /// </summary>
        private IntPtr _ButtonLedInterface = IntPtr.Zero;
        /// <summary>
        /// Filled only by the constructor, so a later change in the device's count is not seen.
        /// </summary>
        private int _LedCount;
        #endregion Private memebers
    }
}
