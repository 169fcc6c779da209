/*
 * Drives a strip of flag LEDs on the wheel. Each call goes through the vendor SDK when WithFlagLed
 * reports that it ran the SDK call, and otherwise through GameControlDll with the stored interface
 * handle. The constructor reads the LED count once and disables the adapter, by zeroing the
 * handle, when no count can be read. SetLedColorStrip scales each colour by brightness, sets or
 * clears every LED one by one and then submits the whole strip, and SetOff clears every LED and
 * submits the same way. Every item call goes through PrivateLedCall, which chooses the SDK or the
 * fallback on each call.
 */
using System;
using System.Linq;

namespace GameControlService.Features.Feature_FlagLed
{
    public class FlagLedAdapterCPP : Feature_Led.ILedAdapter
    {
        /// <summary>
        /// A zero pointer leaves the adapter unavailable with a count of 0. A non-zero pointer is
        /// kept only if LedCount succeeds, so IsAvaiable returning true implies a non-zero count.
        /// </summary>
        public FlagLedAdapterCPP(IntPtr pFlagLedDevice)
        {
            _hInterface = pFlagLedDevice;
            if (_hInterface == IntPtr.Zero)
                return;

            if (!LedCount(ref _LedCount))
            {
                _hInterface = IntPtr.Zero;
                _LedCount = 0;
            }
        }

        /// <summary>
        /// The SDK path wins whenever WithFlagLed returns true, and a zero SDK count then fails
        /// without trying the plugin. GameControlDll.RevLedCount runs on the stored handle only
        /// when the SDK path is not taken. LedCount is set to 0 first, so it is 0 on any failure.
        /// </summary>
        public bool LedCount(ref int LedCount)
        {
            LedCount = 0;
            int CoreCount = 0;
            if (LogHelper.WheelOutputInterfaces.WithFlagLed(handle =>
            {
                JalnerioSdkDll.JalnerioSdkLibAdapter.FSItemCountGet(handle, ref CoreCount);
                return true;
            }))
            {
                if (CoreCount == 0)
                    return false;
                //Overwrite
                LedCount = CoreCount;
                return true;
            }

            int PluginCount = GameControlDll.RevLedCount(_hInterface);
            if (PluginCount == 0)
                return false;

            LedCount = PluginCount;
            return true;
        }

        private int _LedCount;

        private IntPtr _hInterface = IntPtr.Zero;

        public bool IsAvaiable()
        {
            return _hInterface != IntPtr.Zero;
        }

        /// <summary>
        /// Runs CoreCall when WithFlagLed returns true and counts only FS_ERROR.SUCCESS as success;
        /// otherwise FallbackCall receives the stored handle and its bool becomes the result. The
        /// SDK's own error code is not passed back to the caller.
        /// </summary>
        private bool PrivateLedCall(Func<IntPtr, int> CoreCall, Func<IntPtr, bool> FallbackCall)
        {
            bool Result = false;
            if (!LogHelper.WheelOutputInterfaces.WithFlagLed(handle =>
            {
                Result = JalnerioSdkDll.JalnerioSdkLibAdapter.FS_ERROR.SUCCESS == CoreCall(handle);
                return true;
            }))
            {
                Result = FallbackCall(_hInterface);
            }
            return Result;
        }

        private string RGBString = string.Empty;
        public string RgbToHex(int r, int g, int b)
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}", r, g, b);
        }

        /// <summary>
        /// The strip must have exactly _LedCount entries or nothing is sent. Each RGB channel is
        /// scaled by Brightness as a percentage with integer division, e.g. 200 at 50 gives 100 and
        /// 3 at 30 gives 0. An LED whose scaled colour is all zero is switched off rather than set
        /// to black. All items are written before a single SubmitToDevice, so the device receives
        /// the strip as a whole.
        /// </summary>
        public bool SetLedColorStrip(LedColorStrip ledColorStrip, bool IsRevLedFlash,int Brightness)
        {
            if (ledColorStrip.Colors.Count() != _LedCount)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Tried to set LedColor Strip of Wrong Dimension!");
                return false;
            }
            int[] Colors = LedColorAdapter.ColorStrip2RGBArray(ledColorStrip);
            
            for (int i = 0; i < _LedCount; i++)
            {
                Tuple<int, int, int> RGB = LedColorAdapter.RGBFromColor(Colors[i]);
                int R = (RGB.Item1 * Brightness) / 100;
                int G = (RGB.Item2 * Brightness) / 100;
                int B = (RGB.Item3 * Brightness) / 100;

                if (R != 0 || G != 0 || B != 0)
                {
                    ItemColorSet(i, R,G,B);
                }
                else
                {
                    ItemSetOff(i);
                }
            }
            SubmitToDevice();
            return true;
        }

        public bool SetOff()
        {
            bool Result = true;
            for (int i = 0; i < _LedCount; i++)
            {
                Result &= ItemSetOff(i);
            }
            Result &= SubmitToDevice();
            return Result;
        }

        private bool ItemSetOn(int ItemIndex)
        {
            if (_hInterface == IntPtr.Zero)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "[FlagLed Interface]: Error on ItemSetOn tried to work with unrefrenced interface");
                return false;
            }
            if (!PrivateLedCall(handle => JalnerioSdkDll.JalnerioSdkLibAdapter.FSItemSetOn(handle, ItemIndex), h => GameControlDll.RevLedSetOn(h, ItemIndex)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Both catch blocks log the same message and fall through to return false, so a thrown
        /// exception is reported the same way as a failed call.
        /// </summary>
        private bool ItemSetOff(int ItemIndex)
        {
            try
            {
                if (_hInterface == IntPtr.Zero)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "[FlagLed Interface]: Error on ItemSetOff tried to work with unrefrenced interface");
                    return false;
                }
                if (!PrivateLedCall(handle => JalnerioSdkDll.JalnerioSdkLibAdapter.FSItemSetOff(handle, ItemIndex), h => GameControlDll.RevLedSetOff(h, ItemIndex)))
                {
                    return false;
                }
                return true;
            }
            catch (AccessViolationException)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "[FlagLed Interface]: Error on ItemSetOff tried to work with unrefrenced interface");
            }
            catch (Exception)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "[FlagLed Interface]: Error on ItemSetOff tried to work with unrefrenced interface");
            }

            return false;
        }

        private bool SubmitToDevice()
        {
            if (_hInterface == IntPtr.Zero)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "[FlagLed Interface]: Error on SubmitToDevice tried to work with unrefrenced interface");
                return false;
            }
            bool Result = PrivateLedCall(handle => JalnerioSdkDll.JalnerioSdkLibAdapter.FSItemSubmitToDevice(handle), h => GameControlDll.RevLedSubmitToDevice(h));
            if (!Result)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "[FlagLed Interface]: Error " + Result.ToString() + " on SubmitToDevice");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Converts 0-255 channels to whole percentages before sending, e.g. 255 gives 100, 128
        /// gives 50, and 100 gives 39 because 10000 / 255 truncates to 39.
        /// </summary>
        private bool ItemColorSet(int LedIndex, int RedColor, int GreenColor, int BlueColor)
        {
            if (_hInterface == IntPtr.Zero)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "[FlagLed Interface]: Error on ItemColorSet tried to work with unrefrenced interface");
                return false;
            }
            int RedPercentage = RedColor * 100 / 255;
            int GreenPercentage = GreenColor * 100 / 255;
            int BluePercentage = BlueColor * 100 / 255;

            bool Result = PrivateLedCall(handle => JalnerioSdkDll.JalnerioSdkLibAdapter.FSLedItemColorSet1(handle, LedIndex, RedPercentage, GreenPercentage, BluePercentage), h => GameControlDll.FlagLedSetColor1(h, LedIndex, RedPercentage, GreenPercentage, BluePercentage));
            if (!Result)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "[FlagLed Interface]: Error " + Result.ToString() + " on ItemSetColor");
                return false;
            }

            return true;
        }

        private bool ItemColorSet(int LedIndex, int LedColor, int BrightnessPercentage = 100)
        {
            if (_hInterface == IntPtr.Zero)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "[FlagLed Interface]: Error on ItemColorSet tried to work with unrefrenced interface");
                return false;
            }

            bool Result = PrivateLedCall(handle => JalnerioSdkDll.JalnerioSdkLibAdapter.FSLedItemColorSet2(handle, LedIndex, LedColor, BrightnessPercentage), h => GameControlDll.FlagLedSetColor2(h, LedIndex, LedColor, BrightnessPercentage));
            if (!Result)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "[FlagLed Interface]: Error " + Result.ToString() + " on ItemColorSet");
                return false;
            }
            return true;
        }
    }
}
