/*
 * Provides two display adapters for the three-digit LED display. NoDisplayLedDeviceAdapter reports
 * no display and fails every call. DisplayLedAdapterCPP routes each call through
 * WheelOutputInterfaces.WithDisplay when that handles it, and otherwise through GameControlDll on
 * its own handle. A zero handle or a zero digit count at construction leaves the adapter
 * unavailable, and its calls then return false.
 */
namespace GameControlService.Features
{

    /// <summary>
    /// Used where no display exists: it reports unavailable, zero digits, and false from every
    /// call.
    /// </summary>
    public class NoDisplayLedDeviceAdapter : IDisplayLedAdapter
    {
        public bool IsAvaiable()
        {
            return false;
        }

        public bool LedCount(ref int LedCount)
        {
            LedCount = 0;
            return false;
        }

        public bool SetThreeDigitLed(String ThreeDigitState)
        {
            return false;
        }
        public bool SetOff()
        {
            return false;
        }
     }

    public class DisplayLedAdapterCPP : IDisplayLedAdapter
    {
        /// <summary>
        /// Execute a display operation through the display interface when it handles the display,
        /// otherwise through the fallback call on the own interface handle.
        /// </summary>
        private bool PrivateDisplayCall(Func<IntPtr, int> CoreCall, Func<IntPtr, bool> FallbackCall)
        {
            bool Result = false;

            // Result comes from the SDK call compared with SUCCESS when WithDisplay reports that
            // it handled the call; otherwise the legacy call runs on _hInterface.
            bool HandledByInterface = LogHelper.WheelOutputInterfaces.WithDisplay(handle =>
            {
                Result = JalnerioSdkDll.JalnerioSdkLibAdapter.FS_ERROR.SUCCESS == CoreCall(handle);
                return true;
            });

            if (!HandledByInterface)
            {
                Result = FallbackCall(_hInterface);
            }
            return Result;
        }
        /// <summary>
        /// A zero handle leaves the adapter unavailable at once. A handle whose digit count cannot
        /// be read is also reset to zero, so IsAvaiable turns false and SetOff loops zero times.
        /// </summary>
        public DisplayLedAdapterCPP(IntPtr pLedDisplay)
        {
            _hInterface = pLedDisplay;
            if (_hInterface == IntPtr.Zero)
            {
                return;
            }
            if (!LedCount(ref _LedCount))
            {
                _hInterface = IntPtr.Zero;
                _LedCount = 0;
            }
        }


        public bool SetThreeDigitLed(String LedCommando)
        {
            if (_hInterface == IntPtr.Zero)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "ERROR, [Display Interface]: Error on ItemSetOff tried to work with unrefrenced interface");
                return false;
            }
            // The non-short-circuit & makes the submit run even when setting the characters
            // failed; the result is true only if both calls succeed.
            return ((PrivateDisplayCall(
                handle => JalnerioSdkDll.JalnerioSdkLibAdapter.FSLedSetChar1(handle, LedCommando),
                h => GameControlDll.Led7SegmentSetChar1(h, LedCommando)))
                & PrivateDisplayCall(
                        handle => JalnerioSdkDll.JalnerioSdkLibAdapter.FSItemSubmitToDevice(handle),
                        h => GameControlDll.RevLedSubmitToDevice(h)));
        }


        public bool LedCount(ref int LedCount)
        {
            LedCount = 0;

            // Log which path will serve the count: interface first, legacy fallback otherwise.
            int CoreCount = 0;
            bool HandledByInterface = LogHelper.WheelOutputInterfaces.WithDisplay(handle =>
            {
                // An SDK error is mapped to a count of 0, which below makes the method return
                // false.
                if (JalnerioSdkDll.JalnerioSdkLibAdapter.FS_ERROR.SUCCESS !=
                    JalnerioSdkDll.JalnerioSdkLibAdapter.FSLedDigitCountGet(handle, ref CoreCount))
                {
                    CoreCount = 0;
                }
                return true;
            });
            LogHelper.LOGGER.Trace(
                HandledByInterface ? LogHelper.LOG_LEVEL.INFO : LogHelper.LOG_LEVEL.ERROR,
                "DisplayLedAdapterCPP::LedCount display via "
                + (HandledByInterface ? "DalviDex" : "GameControlService")
                + " | " + LogHelper.WheelOutputInterfaces.Describe());
            // Whichever path answers, a count of zero returns false and leaves LedCount at 0.
            int InterfaceCount = HandledByInterface ? CoreCount : GameControlDll.Led7SegmentGetDigitCount(_hInterface);
            if (InterfaceCount == 0)
                return false;
            LedCount = InterfaceCount;
            return true;
        }

        public bool IsAvaiable()
        {
            return !(_hInterface == IntPtr.Zero);
        }

        public bool SetOff()
        {
            bool Re = true;
            // Clears digits 0 to _LedCount-1 one at a time, then submits once after the loop.
            for (int i = 0; i < _LedCount; i++)
            {
                Re &= ItemSetOff(i);
            }
            Re &= SubmitToDevice();
            return Re;
        }
        private bool ItemSetOff(int ItemIndex)
        {
            // Exceptions thrown from the native calls are caught and written to the console, and
            // the method then returns false.
            try
            {
                if (_hInterface == IntPtr.Zero)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "ERROR, [Display Interface]: Error on ItemSetOff tried to work with unrefrenced interface");
                    return false;
                }
                bool Re = PrivateDisplayCall(
                    handle => JalnerioSdkDll.JalnerioSdkLibAdapter.FSLedDigitSetOff(handle, ItemIndex),
                    h => GameControlDll.Led7SegmentDigitSetOff(h, ItemIndex));
                if (!Re)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "ERROR, [Display Interface]: Error " + Re.ToString() + " on ItemSetOff");
                    return false;
                }
                return true;
            }
            catch (AccessViolationException e)
            {
                Console.WriteLine("AccessViolationException caught: " + e.Message);
            }
            catch (Exception e)
            {
                Console.WriteLine("An unexpected exception occurred: " + e.Message);
            }

            return false;
        }

        private bool SubmitToDevice()
        {
            if (_hInterface == IntPtr.Zero)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "ERROR, [Display Interface]: Error on SubmitToDevice tried to work with unrefrenced interface");
                return false;
            }
            bool Re = PrivateDisplayCall(
                handle => JalnerioSdkDll.JalnerioSdkLibAdapter.FSItemSubmitToDevice(handle),
                h => GameControlDll.RevLedSubmitToDevice(h));
            if (!Re)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "ERROR, [Display Interface]: Error " + Re.ToString() + " on SubmitToDevice");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Zero means no usable display. It is set only in the constructor, together with
        /// _LedCount.
        /// </summary>
        private IntPtr _hInterface = IntPtr.Zero;
        private int _LedCount = 0;
    }
}
