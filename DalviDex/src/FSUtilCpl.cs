/*
 * Runs blocking self-test sequences and calibration requests against wheel, base and pedal
 * hardware through command handles (IntPtr) from the JalnerioSdkLibAdapter functions, which are
 * imported with using static. Nearly every method first rejects a zero handle, writing a log entry
 * and returning false or nothing. For a non-zero handle it stages LED, rumble or display state
 * with FS*Set calls and then commits it with FSItemSubmitToDevice, so staged changes stay
 * invisible until that submit. Thread.Sleep paces the steps, so each test blocks its calling
 * thread for its whole run. The rim and base LED tests turn base mirroring off before they run and
 * back on afterwards. The vibration test changes and then restores the BLI value in the global
 * JalnerioMain.m_deviceWheelBase tuning menu.
 */
using System;
using System.Runtime.InteropServices;
using static JalnerioSdkDll.JalnerioSdkLibAdapter;

namespace DalviDex
{
    /// <summary>
    /// Stateless static helpers: no fields, and every call works only on the handles and values
    /// passed in, plus the global wheel-base tuning menu in the motor tests.
    /// </summary>
    public sealed class FSUtilCpl
    {
        #region  ..
        public static bool WheelBaseFirmWareAdvanced(JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION firmwareVersion)
        {
            // The fields are compared one by one and in full, so neither branch treats a newer or
            // older version as a range.
            if ((firmwareVersion.Major == 1) && (firmwareVersion.Minor == 0) && (firmwareVersion.Patch == 0) && (firmwareVersion.Revision == 5))
            {
                return false;
            }
            else if ((firmwareVersion.Major == 0x2AD) && (firmwareVersion.Minor == 0) && (firmwareVersion.Patch == 0) && (firmwareVersion.Revision == 0))
            {
                // This is the only path that returns true.
                return true;
            }
            // Reached for any version that matches neither explicit combination.
            return false;
        }
        
        /// <summary>
        /// Maps a steering wheel type, plus a module type for some wheels, to the number of button
        /// indexes the tool should handle. Example: CSLRP1PS4 gives 28, CSLSWGT3 gives 32, PHUB
        /// gives 64 with any module, or 128 when ModuleType is PBMR, and a type not listed gives
        /// 128.
        /// </summary>
        public static int MaxButtonIndexGet(uint SteeringWheel, uint ModuleType = 0)
        {
            int nMaxButtonIndex = 60;

            // The checks run in order and the first match wins, so a type must sit in exactly one
            // group for its count to be predictable.
            if (JalnerioSdkDll.JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRP1X == SteeringWheel || JalnerioSdkDll.JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRP1PS4 == SteeringWheel)
            {
                // The two CSLRP1 variants report the smallest button range.
                nMaxButtonIndex = 28;
            }
            else if ((JalnerioSdkDll.JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRMCL == SteeringWheel) || (JalnerioSdkDll.JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRMCLV1_1 == SteeringWheel)
                || (JalnerioSdkDll.JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLSWGT3 == SteeringWheel))
            {
                // Matches three types: CSLRMCL, its V1_1 variant and CSLSWGT3.
                nMaxButtonIndex = 32;
            }
            else if ((JalnerioSdkDll.JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRFORMV2 == SteeringWheel) ||
                (JalnerioSdkDll.JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRFORM == SteeringWheel) ||
                (JalnerioSdkDll.JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRUH == SteeringWheel) ||
                (JalnerioSdkDll.JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRUHX == SteeringWheel) ||
                (JalnerioSdkDll.JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSUHV2 == SteeringWheel) ||
                (JalnerioSdkDll.JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.PHUB == SteeringWheel))
            {
                // Only this group of wheels looks at ModuleType. The default ModuleType of 0
                // selects 64 unless PBMR happens to equal 0.
                if (JalnerioSdkDll.JalnerioSdkLibAdapter.FS_WHEEL_SW_MODULETYPE.PBMR == ModuleType)
                {
                    // A PBMR module doubles the range from 64 to 128.
                    nMaxButtonIndex = 64 * 2;
                }
                else
                {
                    nMaxButtonIndex = 64;
                }
            }
            else
            {
                // Any wheel type not named above gets the widest range, 128.
                nMaxButtonIndex = 64 * 2;
            }

            return nMaxButtonIndex;
        }


        /// <summary>
        /// Returns true for every index from 36 through 59 inclusive and false otherwise. Example:
        /// 35 gives false, 36 and 47 give true, 59 gives true, 60 gives false.
        /// </summary>
        public static bool IsButtonIndexMps(int index)
        {
            // Taken together, the two ranges 36..47 and 48..59 form one continuous span, so the
            // result is a single inclusive bound check on 36..59.
            if (36 == index || 37 == index || 48 == index || 49 == index ||
                (index >= 36 && index <= 47) ||
                (index >= 48 && index <= 59)
                )
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Reports whether any gear button is currently pressed by checking a fixed set of indexes
        /// in buttonState. The array must be longer than the largest index checked: 30 elements
        /// when paddle mode is off, 20 when it is on. A shorter array throws
        /// IndexOutOfRangeException, and a null array throws NullReferenceException.
        /// </summary>
        public static bool IsShifterInputSet(bool IsShifterPaddlesAsShifterSQEnabled, bool[] buttonState)
        {
            // The result stays false unless one of the listed indexes is set, so an all-false
            // array reports no gear.
            bool isGearPressed = false;
            // By default, gears 8 and 9 are read from button indexes 28 and 29.
            int nGear8On = 28;
            int nGear9On = 29;

            // When the shifter paddles stand in for the shifter, gears 8 and 9 move to indexes 4
            // and 5. Indexes 12..19 are checked in both modes.
            if (IsShifterPaddlesAsShifterSQEnabled)
            {
                nGear8On = 4;
                nGear9On = 5;
            }

            // Ten indexes in all: eight fixed ones plus the two chosen above. Example with paddles
            // off: {12..19, 28, 29}.
            int[] arIndexes = { 12, 13, 14, 15, 16, 17, 18, 19,
                nGear8On,
                nGear9On
            };
            // The loop stops at the first pressed index, because one pressed gear is enough to
            // return true.
            foreach (var tempIndex in arIndexes)
            {
                if (buttonState[tempIndex])
                {
                    isGearPressed = true;
                    break;
                }
            }

            return isGearPressed;
        }
        #endregion ..

        #region  ..
        /// <summary>
        /// Steps the flag LEDs inward in pairs, (2,5), then (1,4), then (0,3). Each pair lights red
        /// while the pair before it turns green. Then every flag LED turns blue, and finally all
        /// are switched off. The test makes five submits, each followed by iDelay ms, so the
        /// default 300 blocks for about 1.5 s.
        /// </summary>
        public static void TestRGBLedFlag(IntPtr InterfaceCmdWheelLedFlags, int iDelay = 300)
        {
            // With a zero handle the method only logs and returns, so none of the SDK calls below
            // receive a zero handle.
            if (IntPtr.Zero == InterfaceCmdWheelLedFlags)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCpl::RGBLedFlagTest failed! IntPtr.Zero == InterfaceCmdWheelLedFlags", true);
                return;
            }

            // Colors are staged per LED index at level 100 and sent only by the
            // FSItemSubmitToDevice that follows, so each group of Set calls shows up as one frame.
            FSLedItemColorSet2(InterfaceCmdWheelLedFlags, 2, (int)FS_LED_COLOR.RED, 100);
            FSLedItemColorSet2(InterfaceCmdWheelLedFlags, 5, (int)FS_LED_COLOR.RED, 100);
            FSItemSubmitToDevice(InterfaceCmdWheelLedFlags);
            System.Threading.Thread.Sleep(iDelay);
            // The previous pair turns green in the same frame as the next pair turns red, which
            // gives the walking effect.
            FSLedItemColorSet2(InterfaceCmdWheelLedFlags, 2, (int)FS_LED_COLOR.GREEN, 100);
            FSLedItemColorSet2(InterfaceCmdWheelLedFlags, 5, (int)FS_LED_COLOR.GREEN, 100);
            FSLedItemColorSet2(InterfaceCmdWheelLedFlags, 1, (int)FS_LED_COLOR.RED, 100);
            FSLedItemColorSet2(InterfaceCmdWheelLedFlags, 4, (int)FS_LED_COLOR.RED, 100);
            FSItemSubmitToDevice(InterfaceCmdWheelLedFlags);
            System.Threading.Thread.Sleep(iDelay);
            FSLedItemColorSet2(InterfaceCmdWheelLedFlags, 1, (int)FS_LED_COLOR.GREEN, 100);
            FSLedItemColorSet2(InterfaceCmdWheelLedFlags, 4, (int)FS_LED_COLOR.GREEN, 100);
            FSLedItemColorSet2(InterfaceCmdWheelLedFlags, 0, (int)FS_LED_COLOR.RED, 100);
            FSLedItemColorSet2(InterfaceCmdWheelLedFlags, 3, (int)FS_LED_COLOR.RED, 100);
            FSItemSubmitToDevice(InterfaceCmdWheelLedFlags);
            System.Threading.Thread.Sleep(iDelay);
            // The last pair turns green, leaving all six hard-coded indexes green before the blue
            // frame.
            FSLedItemColorSet2(InterfaceCmdWheelLedFlags, 0, (int)FS_LED_COLOR.GREEN, 100);
            FSLedItemColorSet2(InterfaceCmdWheelLedFlags, 3, (int)FS_LED_COLOR.GREEN, 100);
            FSItemSubmitToDevice(InterfaceCmdWheelLedFlags);
            System.Threading.Thread.Sleep(iDelay);

            // The hard-coded steps above assume indexes 0..5. The blue frame instead uses whatever
            // count the device reports, so it covers all flag LEDs.
            int iFlagsCount = 0;
            FSItemCountGet(InterfaceCmdWheelLedFlags, ref iFlagsCount);
            // If the reported count is 0, no LED is staged and the submit sends an unchanged
            // frame.
            for (int i = 0; i < iFlagsCount; i++)
            {
                FSLedItemColorSet2(InterfaceCmdWheelLedFlags, i, (int)FS_LED_COLOR.BLUE, 100);
            }
            FSItemSubmitToDevice(InterfaceCmdWheelLedFlags);
            System.Threading.Thread.Sleep(iDelay);

            // The same -1 index is passed by every test here when it ends by clearing a whole LED
            // group, and the clear only takes effect after the submit.
            FSItemSetOff(InterfaceCmdWheelLedFlags, -1);
            FSItemSubmitToDevice(InterfaceCmdWheelLedFlags);
        }


        /// <summary>
        /// Runs a chase along the rim rev LEDs. At step i, LED i lights red and LED i-1 turns
        /// green, then every LED turns blue, then all switch off. Example with 3 LEDs: step 0 makes
        /// LED0 red; step 1 makes LED1 red and LED0 green; step 2 makes LED2 red and LED1 green;
        /// step 3 makes LED2 green. The run takes count+2 pauses of iDelay ms.
        /// </summary>
        public static void TestRGBLedRev(IntPtr InterfaceCmdWheelLedRevsRim, int iDelay = 300)
        {
            if (IntPtr.Zero == InterfaceCmdWheelLedRevsRim)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCpl::TestRGBLedRev failed! IntPtr.Zero == InterfaceCmdWheelLedRevsRim", true);
                return;
            }

            int iRevLedsCount = 0;
            FSItemCountGet(InterfaceCmdWheelLedRevsRim, ref iRevLedsCount);
            // The loop runs count+1 times. The extra pass, where i equals the count, only turns
            // the last LED green.
            for (int i = 0; i <= iRevLedsCount; i++)
            {
                // This guard keeps the extra final pass from addressing index count, which is one
                // past the last LED.
                if (i < iRevLedsCount)
                {
                    FSLedItemColorSet2(InterfaceCmdWheelLedRevsRim, i, (int)FS_LED_COLOR.RED, 100);
                }
                // On the first pass there is no earlier LED to turn green.
                if (i > 0)
                {
                    FSLedItemColorSet2(InterfaceCmdWheelLedRevsRim, i - 1, (int)FS_LED_COLOR.GREEN, 100);
                }
                FSItemSubmitToDevice(InterfaceCmdWheelLedRevsRim);
                System.Threading.Thread.Sleep(iDelay);
            }

            // All rim LEDs are set blue at once for one frame, confirming every LED takes the
            // third color.
            for (int i = 0; i < iRevLedsCount; i++)
            {
                FSLedItemColorSet2(InterfaceCmdWheelLedRevsRim, i, (int)FS_LED_COLOR.BLUE, 100);
            }
            FSItemSubmitToDevice(InterfaceCmdWheelLedRevsRim);
            System.Threading.Thread.Sleep(iDelay);

            // Clears the rim so the test leaves no colors lit.
            FSItemSetOff(InterfaceCmdWheelLedRevsRim, -1);
            FSItemSubmitToDevice(InterfaceCmdWheelLedRevsRim);
        }


        /// <summary>
        /// Lights the rim rev LEDs one at a time in white-LED mode, 70 ms apart, holds them for 600
        /// ms, then switches them off again from the far end back to index 0. The base LEDs are
        /// cleared and unmirrored for the run so that only the rim shows the pattern. It returns
        /// true whenever the rim handle is non-zero; SDK result codes are not checked.
        /// </summary>
        public static bool TestCmdLedRevSend(IntPtr InterfaceCmdWheelLedRevsRim, IntPtr InterfaceCmdWheelLedRevsBase)
        {
            if (IntPtr.Zero == InterfaceCmdWheelLedRevsRim)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCpl::TestCmdLedRevSend failed! IntPtr.Zero == InterfaceCmdWheelLedRevsRim", true);
                return false;
            }

            // The base handle is optional. When it is present, the base is blanked and mirroring
            // is turned off, so the base does not copy the rim while the test runs.
            if (IntPtr.Zero != InterfaceCmdWheelLedRevsBase)
            {
                FSItemSetOff(InterfaceCmdWheelLedRevsBase, -1);
                FSItemSubmitToDevice(InterfaceCmdWheelLedRevsBase);
                FSLedRevsMirrorEnable(InterfaceCmdWheelLedRevsBase, false);
            }

            // White-LED mode is switched on and submitted before any LED is switched on, so the
            // chase shows in that mode.
            FSLedRimWhiteLEDSet(InterfaceCmdWheelLedRevsRim, true);
            FSItemSubmitToDevice(InterfaceCmdWheelLedRevsRim);

            // The count comes from the device, so the chase length follows the connected rim.
            int iRevLedsCount = 0;
            FSItemCountGet(InterfaceCmdWheelLedRevsRim, ref iRevLedsCount);
            for (int i = 0; i <= iRevLedsCount - 1; i++)
            {
                FSItemSetOn(InterfaceCmdWheelLedRevsRim, i);
                FSItemSubmitToDevice(InterfaceCmdWheelLedRevsRim);
                System.Threading.Thread.Sleep(70);
            }

            // A hold so every lit LED can be seen together before the switch-off sweep.
            System.Threading.Thread.Sleep(600);

            for (int i = iRevLedsCount; i >= 0; i--)
            {
                FSItemSetOff(InterfaceCmdWheelLedRevsRim, i);
                FSItemSubmitToDevice(InterfaceCmdWheelLedRevsRim);
                System.Threading.Thread.Sleep(70);
            }

            // White-LED mode is switched off again before mirroring is restored.
            FSLedRimWhiteLEDSet(InterfaceCmdWheelLedRevsRim, false);
            FSItemSubmitToDevice(InterfaceCmdWheelLedRevsRim);

            // Mirroring is restored only for a base handle that was present, matching the disable
            // step at the start.
            if (IntPtr.Zero != InterfaceCmdWheelLedRevsBase)
            {
                FSLedRevsMirrorEnable(InterfaceCmdWheelLedRevsBase, true);
            }

            return true;
        }
        


        /// <summary>
        /// Runs a combined rim test: white-LED mode on, the flag test and the rev chase at 250 ms
        /// steps, then every flag and rim LED white for 1.5 s, then everything off and base
        /// mirroring restored. Only the rim handle is checked here; a zero flag handle is caught
        /// inside TestRGBLedFlag, which logs and skips its part.
        /// </summary>
        public static bool TestCmdLedFlagLedRevSend(uint SteeringWheelType, IntPtr InterfaceCmdWheelLedRevsRim,
            IntPtr InterfaceCmdWheelLedRevsBase, IntPtr InterfaceCmdWheelLedFlags)
        {
            if (IntPtr.Zero == InterfaceCmdWheelLedRevsRim)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCpl::TestCmdLed7SegmentSend failed! IntPtr.Zero == InterfaceCmdWheelLedRevsRim", true);
                return false;
            }

            // As in the rev test, the optional base is blanked and unmirrored so it does not echo
            // the rim pattern.
            if (IntPtr.Zero != InterfaceCmdWheelLedRevsBase)
            {
                FSItemSetOff(InterfaceCmdWheelLedRevsBase, -1);
                FSItemSubmitToDevice(InterfaceCmdWheelLedRevsBase);
                FSLedRevsMirrorEnable(InterfaceCmdWheelLedRevsBase, false);
            }

            FSLedRimWhiteLEDSet(InterfaceCmdWheelLedRevsRim, true);
            FSItemSubmitToDevice(InterfaceCmdWheelLedRevsRim);
            // The two sub-tests run one after the other on this thread, together taking about 1.25
            // s plus (rim count + 2) × 250 ms before the white frame.
            TestRGBLedFlag(InterfaceCmdWheelLedFlags, 250);
            TestRGBLedRev(InterfaceCmdWheelLedRevsRim, 250);

            // One color value is used for both LED groups in the final all-on frame.
            uint dwColor = FS_LED_COLOR.WHITE;
            int iLedFlagsCount = 0;
            // Flag and rim counts are read separately because the two groups can hold different
            // numbers of LEDs.
            if (IntPtr.Zero != InterfaceCmdWheelLedFlags)
            {
                FSItemCountGet(InterfaceCmdWheelLedFlags, ref iLedFlagsCount);
                for (int i = 0; i <= iLedFlagsCount - 1; i++)
                {
                    FSLedItemColorSet2(InterfaceCmdWheelLedFlags, i, (int)dwColor, 100);
                }
                FSItemSubmitToDevice(InterfaceCmdWheelLedFlags);
            }

            int iRevLedsCount = 0;
            FSItemCountGet(InterfaceCmdWheelLedRevsRim, ref iRevLedsCount);
            for (int i = 0; i <= iRevLedsCount - 1; i++)
            {
                FSLedItemColorSet2(InterfaceCmdWheelLedRevsRim, i, (int)dwColor, 100);
            }
            FSItemSubmitToDevice(InterfaceCmdWheelLedRevsRim);

            // The all-white frame stays on the device for 1.5 s before everything is cleared.
            System.Threading.Thread.Sleep(1500);

            // Both groups are cleared and submitted before white-LED mode is dropped, so no white
            // frame stays on screen.
            if (IntPtr.Zero != InterfaceCmdWheelLedFlags)
            {
                FSItemSetOff(InterfaceCmdWheelLedFlags, -1);
                FSItemSubmitToDevice(InterfaceCmdWheelLedFlags);
            }
            FSItemSetOff(InterfaceCmdWheelLedRevsRim, -1);
            FSItemSubmitToDevice(InterfaceCmdWheelLedRevsRim);
            FSLedRimWhiteLEDSet(InterfaceCmdWheelLedRevsRim, false);
            FSItemSubmitToDevice(InterfaceCmdWheelLedRevsRim);
            // Mirroring is restored last, once the rim is dark.
            if (IntPtr.Zero != InterfaceCmdWheelLedRevsBase)
            {
                FSLedRevsMirrorEnable(InterfaceCmdWheelLedRevsBase, true);
            }
            
            return true;
        }

        /// <summary>
        /// Cycles rim LED index 0 through seven colors, 430 ms each, and ends on OFF without a
        /// pause, so the run blocks for about 3 s. Only index 0 is addressed, and the base is kept
        /// unmirrored for the duration.
        /// </summary>
        public static bool TestCmdLedStripeSend(IntPtr InterfaceCmdWheelLedRevsRim, IntPtr InterfaceCmdWheelLedRevsBase)
        {
            if (IntPtr.Zero == InterfaceCmdWheelLedRevsRim)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCpl::TestCmdLedStripeSend failed! IntPtr.Zero == InterfaceCmdWheelLedRevsRim", true);
                return false;
            }

            // The optional base is blanked and unmirrored for the same reason as in the rev tests.
            if (IntPtr.Zero != InterfaceCmdWheelLedRevsBase)
            {
                FSItemSetOff(InterfaceCmdWheelLedRevsBase, -1);
                FSItemSubmitToDevice(InterfaceCmdWheelLedRevsBase);
                FSLedRevsMirrorEnable(InterfaceCmdWheelLedRevsBase, false);
            }

            // The colors play in this order; the final OFF entry leaves the LED dark when the loop
            // ends.
            uint[] arColors = { FS_LED_COLOR.GREEN, FS_LED_COLOR.YELLOW, FS_LED_COLOR.RED, FS_LED_COLOR.MAGENTA,
                FS_LED_COLOR.BLUE, FS_LED_COLOR.CYAN, FS_LED_COLOR.WHITE, FS_LED_COLOR.OFF
            };

            // Each color is staged and submitted as its own frame.
            for (int i = 0; i < arColors.Length; i++)
            {
                FSLedItemColorSet2(InterfaceCmdWheelLedRevsRim, 0, (int)arColors[i], 100);
                FSItemSubmitToDevice(InterfaceCmdWheelLedRevsRim);
                // The wait is skipped for OFF because nothing follows it that needs to stay
                // visible.
                if (FS_LED_COLOR.OFF != arColors[i])
                {
                    System.Threading.Thread.Sleep(430);
                }
            }

            // Mirroring comes back only when a base handle was supplied.
            if (IntPtr.Zero != InterfaceCmdWheelLedRevsBase)
            {
                FSLedRevsMirrorEnable(InterfaceCmdWheelLedRevsBase, true);
            }

            return true;
        }


        /// <summary>
        /// Runs the flag test and then the rim rev chase with their default 300 ms steps. Unlike
        /// the combined test, both handles must be non-zero or nothing runs.
        /// </summary>
        public static void TestBMELeds(IntPtr InterfaceCmdWheelLedRevsRim, IntPtr InterfaceCmdWheelLedFlags)
        {
            // Both handles are checked together, so a wheel missing either group skips the whole
            // test.
            if (IntPtr.Zero == InterfaceCmdWheelLedFlags || IntPtr.Zero == InterfaceCmdWheelLedRevsRim)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCpl::TestCmdLed7SegmentSend failed! IntPtr.Zero == InterfaceCmdWheelLedFlags / InterfaceCmdWheelLedRevsRim", true);
                return;
            }

            // The flag test runs before the rev chase, each blocking until it finishes.
            TestRGBLedFlag(InterfaceCmdWheelLedFlags);
            TestRGBLedRev(InterfaceCmdWheelLedRevsRim);
        }
        #endregion  ..

        #region ..
        /// <summary>
        /// Runs FSWheelOledPixelTest with modes 3, 2, 1 and 0 in that order, holding each for 1.5
        /// s. The two wheel types named below skip mode 3, so the run takes 4.5 s on them and 6 s
        /// on other wheels.
        /// </summary>
        public static void TestOled(IntPtr InterfaceCmdWheel, uint SteeringWheelType)
        {
            if (InterfaceCmdWheel == IntPtr.Zero)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCpl::TestOled InterfaceCmdWheel == IntPtr.Zero!", true);
                return;
            }

            // Both conditions must hold, so CSLRMCL or CSLSWGT3 alone is enough to skip mode 3.
            if ((FS_WHEEL_SWTYPE.CSLRMCL != SteeringWheelType) && (FS_WHEEL_SWTYPE.CSLSWGT3 != SteeringWheelType))
            {
                // CSL Elite wheel dont have a second color
                FSWheelOledPixelTest(InterfaceCmdWheel, 3);
                System.Threading.Thread.Sleep(1500);
            }

            // These three modes run on every wheel type.
            FSWheelOledPixelTest(InterfaceCmdWheel, 2);
            System.Threading.Thread.Sleep(1500);

            FSWheelOledPixelTest(InterfaceCmdWheel, 1);
            System.Threading.Thread.Sleep(1500);

            FSWheelOledPixelTest(InterfaceCmdWheel, 0);
            System.Threading.Thread.Sleep(1500);
        }
        #endregion ..


        #region LED SevenSegmentDisplay
        /// <summary>
        /// Animates all three seven-segment digits identically. Segments are added from the top
        /// down until all eight, including the dot, are lit; that full frame is held for 700 ms.
        /// Segments are then removed from the top down until only the bottom and the dot remain,
        /// and the display is cleared. Nine frames are shown: eight for 170 ms and one for 700 ms,
        /// about 2.06 s in all. The method returns true whenever the handle is non-zero.
        /// </summary>
        public static bool TestCmdLed7SegmentSend(IntPtr InterfaceCmdWheelSevenSegmentLedDisplay)
        {
            if (IntPtr.Zero == InterfaceCmdWheelSevenSegmentLedDisplay)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCpl::TestCmdLed7SegmentSend failed! IntPtr.Zero == InterfaceCmdWheelSevenSegmentLedDisplay", true);
                return false;
            }

            // Each frame sets digits 0, 1 and 2 to the same segment flags before a single submit,
            // so the three digits change together.
            FSLedDigitSetOn2(InterfaceCmdWheelSevenSegmentLedDisplay,
                0,
                true, // Top
                false, // Top_Right
                false, // Bottom_Right
                false, // Bottom
                false, // Bottom_Left
                false, // Top_Left
                false, // Middle
                false); // Dot
            FSLedDigitSetOn2(InterfaceCmdWheelSevenSegmentLedDisplay,
                1,
                true, // Top
                false, // Top_Right
                false, // Bottom_Right
                false, // Bottom
                false, // Bottom_Left
                false, // Top_Left
                false, // Middle
                false); // Dot
            FSLedDigitSetOn2(InterfaceCmdWheelSevenSegmentLedDisplay,
                2,
                true, // Top
                false, // Top_Right
                false, // Bottom_Right
                false, // Bottom
                false, // Bottom_Left
                false, // Top_Left
                false, // Middle
                false); // Dot
            // Frame 1 shows only the top segment.
            FSItemSubmitToDevice(InterfaceCmdWheelSevenSegmentLedDisplay);
            System.Threading.Thread.Sleep(170);
            // Frame 2 adds the upper left and right segments.
            FSLedDigitSetOn2(InterfaceCmdWheelSevenSegmentLedDisplay,
                0,
                true, // Top
                true, // Top_Right
                false, // Bottom_Right
                false, // Bottom
                false, // Bottom_Left
                true, // Top_Left
                false, // Middle
                false); // Dot
            FSLedDigitSetOn2(InterfaceCmdWheelSevenSegmentLedDisplay,
                1,
                true, // Top
                true, // Top_Right
                false, // Bottom_Right
                false, // Bottom
                false, // Bottom_Left
                true, // Top_Left
                false, // Middle
                false); // Dot
            FSLedDigitSetOn2(InterfaceCmdWheelSevenSegmentLedDisplay,
                2,
                true, // Top
                true, // Top_Right
                false, // Bottom_Right
                false, // Bottom
                false, // Bottom_Left
                true, // Top_Left
                false, // Middle
                false); // Dot
            FSItemSubmitToDevice(InterfaceCmdWheelSevenSegmentLedDisplay);
            System.Threading.Thread.Sleep(170);
            // Frame 3 adds the middle segment.
            FSLedDigitSetOn2(InterfaceCmdWheelSevenSegmentLedDisplay,
                0,
                true, // Top
                true, // Top_Right
                false, // Bottom_Right
                false, // Bottom
                false, // Bottom_Left
                true, // Top_Left
                true, // Middle
                false); // Dot
            FSLedDigitSetOn2(InterfaceCmdWheelSevenSegmentLedDisplay,
                1,
                true, // Top
                true, // Top_Right
                false, // Bottom_Right
                false, // Bottom
                false, // Bottom_Left
                true, // Top_Left
                true, // Middle
                false); // Dot
            FSLedDigitSetOn2(InterfaceCmdWheelSevenSegmentLedDisplay,
                2,
                true, // Top
                true, // Top_Right
                false, // Bottom_Right
                false, // Bottom
                false, // Bottom_Left
                true, // Top_Left
                true, // Middle
                false); // Dot
            FSItemSubmitToDevice(InterfaceCmdWheelSevenSegmentLedDisplay);
            System.Threading.Thread.Sleep(170);
            // Frame 4 adds the lower left and right segments; only the bottom and dot are still
            // off.
            FSLedDigitSetOn2(InterfaceCmdWheelSevenSegmentLedDisplay,
                0,
                true, // Top
                true, // Top_Right
                true, // Bottom_Right
                false, // Bottom
                true, // Bottom_Left
                true, // Top_Left
                true, // Middle
                false); // Dot
            FSLedDigitSetOn2(InterfaceCmdWheelSevenSegmentLedDisplay,
                1,
                true, // Top
                true, // Top_Right
                true, // Bottom_Right
                false, // Bottom
                true, // Bottom_Left
                true, // Top_Left
                true, // Middle
                false); // Dot
            FSLedDigitSetOn2(InterfaceCmdWheelSevenSegmentLedDisplay,
                2,
                true, // Top
                true, // Top_Right
                true, // Bottom_Right
                false, // Bottom
                true, // Bottom_Left
                true, // Top_Left
                true, // Middle
                false); // Dot
            FSItemSubmitToDevice(InterfaceCmdWheelSevenSegmentLedDisplay);
            System.Threading.Thread.Sleep(170);
            // Frame 5 turns on every segment and the dot. This is the only frame held for 700 ms.
            FSLedDigitSetOn2(InterfaceCmdWheelSevenSegmentLedDisplay,
                0,
                true, // Top
                true, // Top_Right
                true, // Bottom_Right
                true, // Bottom
                true, // Bottom_Left
                true, // Top_Left
                true, // Middle
                true); // Dot
            FSLedDigitSetOn2(InterfaceCmdWheelSevenSegmentLedDisplay,
                1,
                true, // Top
                true, // Top_Right
                true, // Bottom_Right
                true, // Bottom
                true, // Bottom_Left
                true, // Top_Left
                true, // Middle
                true); // Dot
            FSLedDigitSetOn2(InterfaceCmdWheelSevenSegmentLedDisplay,
                2,
                true, // Top
                true, // Top_Right
                true, // Bottom_Right
                true, // Bottom
                true, // Bottom_Left
                true, // Top_Left
                true, // Middle
                true); // Dot
            FSItemSubmitToDevice(InterfaceCmdWheelSevenSegmentLedDisplay);
            System.Threading.Thread.Sleep(700);
            // The removal half starts here: the top segment goes first, and the dot stays on to
            // the end.
            FSLedDigitSetOn2(InterfaceCmdWheelSevenSegmentLedDisplay,
                0,
                false, // Top
                true, // Top_Right
                true, // Bottom_Right
                true, // Bottom
                true, // Bottom_Left
                true, // Top_Left
                true, // Middle
                true); // Dot
            FSLedDigitSetOn2(InterfaceCmdWheelSevenSegmentLedDisplay,
                1,
                false, // Top
                true, // Top_Right
                true, // Bottom_Right
                true, // Bottom
                true, // Bottom_Left
                true, // Top_Left
                true, // Middle
                true); // Dot
            FSLedDigitSetOn2(InterfaceCmdWheelSevenSegmentLedDisplay,
                2,
                false, // Top
                true, // Top_Right
                true, // Bottom_Right
                true, // Bottom
                true, // Bottom_Left
                true, // Top_Left
                true, // Middle
                true); // Dot
            FSItemSubmitToDevice(InterfaceCmdWheelSevenSegmentLedDisplay);
            System.Threading.Thread.Sleep(170);
            // The upper left and right segments are removed.
            FSLedDigitSetOn2(InterfaceCmdWheelSevenSegmentLedDisplay,
                0,
                false, // Top
                false, // Top_Right
                true, // Bottom_Right
                true, // Bottom
                true, // Bottom_Left
                false, // Top_Left
                true, // Middle
                true); // Dot
            FSLedDigitSetOn2(InterfaceCmdWheelSevenSegmentLedDisplay,
                1,
                false, // Top
                false, // Top_Right
                true, // Bottom_Right
                true, // Bottom
                true, // Bottom_Left
                false, // Top_Left
                true, // Middle
                true); // Dot
            FSLedDigitSetOn2(InterfaceCmdWheelSevenSegmentLedDisplay,
                2,
                false, // Top
                false, // Top_Right
                true, // Bottom_Right
                true, // Bottom
                true, // Bottom_Left
                false, // Top_Left
                true, // Middle
                true); // Dot
            FSItemSubmitToDevice(InterfaceCmdWheelSevenSegmentLedDisplay);
            System.Threading.Thread.Sleep(170);
            // The middle segment is removed.
            FSLedDigitSetOn2(InterfaceCmdWheelSevenSegmentLedDisplay,
                0,
                false, // Top
                false, // Top_Right
                true, // Bottom_Right
                true, // Bottom
                true, // Bottom_Left
                false, // Top_Left
                false, // Middle
                true); // Dot
            FSLedDigitSetOn2(InterfaceCmdWheelSevenSegmentLedDisplay,
                1,
                false, // Top
                false, // Top_Right
                true, // Bottom_Right
                true, // Bottom
                true, // Bottom_Left
                false, // Top_Left
                false, // Middle
                true); // Dot
            FSLedDigitSetOn2(InterfaceCmdWheelSevenSegmentLedDisplay,
                2,
                false, // Top
                false, // Top_Right
                true, // Bottom_Right
                true, // Bottom
                true, // Bottom_Left
                false, // Top_Left
                false, // Middle
                true); // Dot
            FSItemSubmitToDevice(InterfaceCmdWheelSevenSegmentLedDisplay);
            System.Threading.Thread.Sleep(170);
            // Last frame: only the bottom segment and the dot remain.
            FSLedDigitSetOn2(InterfaceCmdWheelSevenSegmentLedDisplay,
                0,
                false, // Top
                false, // Top_Right
                false, // Bottom_Right
                true, // Bottom
                false, // Bottom_Left
                false, // Top_Left
                false, // Middle
                true); // Dot
            FSLedDigitSetOn2(InterfaceCmdWheelSevenSegmentLedDisplay,
                1,
                false, // Top
                false, // Top_Right
                false, // Bottom_Right
                true, // Bottom
                false, // Bottom_Left
                false, // Top_Left
                false, // Middle
                true); // Dot
            FSLedDigitSetOn2(InterfaceCmdWheelSevenSegmentLedDisplay,
                2,
                false, // Top
                false, // Top_Right
                false, // Bottom_Right
                true, // Bottom
                false, // Bottom_Left
                false, // Top_Left
                false, // Middle
                true); // Dot
            FSItemSubmitToDevice(InterfaceCmdWheelSevenSegmentLedDisplay);
            System.Threading.Thread.Sleep(170);
            // Clears all digits once the animation ends.
            FSItemSetOff(InterfaceCmdWheelSevenSegmentLedDisplay, -1);
            FSItemSubmitToDevice(InterfaceCmdWheelSevenSegmentLedDisplay);

            return true;
        }
        #endregion LED SevenSegmentDisplay
        

        #region ButtonLeds

        /// <summary>
        /// Sets every button LED to (100,0,0), then (0,100,0), then (0,0,100), then (100,100,100),
        /// each frame held 500 ms. It then calls FSLedColorsDefaultSet with (true, false). If
        /// rev-LED mode was on for the buttons, it is switched off for the test and switched back
        /// on at the end.
        /// </summary>
        public static void TestButtonLeds(uint SteeringWheelType, IntPtr InterfaceCmdWheelLedButtons)
        {
            if (IntPtr.Zero == InterfaceCmdWheelLedButtons)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCpl::TestButtonLeds failed! IntPtr.Zero == InterfaceCmdWheelLedButtons", true);
                return;
            }

            // The same 500 ms pause separates every color frame.
            int iWaitMilliSeconds = 500;
            // 12 survives only if the count call below leaves the variable unchanged; otherwise
            // the device's count replaces it.
            int iLedButtonCount = 12;

            // The SDK reports this mode as an integer, and any non-zero value counts as enabled.
            // The flag is saved so the mode can be restored later.
            bool isRevLedModeEnabled = (0 != FSLedButtonsIsRevLedModeEnabled(InterfaceCmdWheelLedButtons));
            if (isRevLedModeEnabled) 
            {
                // The mode is turned off and given 500 ms before the color frames, so the test
                // colors are not mixed with rev-LED output.
                FSLedButtonsRevLedModeEnable(InterfaceCmdWheelLedButtons, false);
                System.Threading.Thread.Sleep(500);
            }

            // The count is read after the mode switch, and it bounds all four color loops.
            FSItemCountGet(InterfaceCmdWheelLedButtons, ref iLedButtonCount);

            // Each FSLedItemColorSet1 call passes three levels from 0 to 100. Here the first is at
            // 100, and the next loops move 100 to the second level, then the third, then all
            // three.
            for (int iLedButton = 0; iLedButton < iLedButtonCount; iLedButton++)
            {
                FSLedItemColorSet1(InterfaceCmdWheelLedButtons, iLedButton, 100, 0, 0);
            }
            FSItemSubmitToDevice(InterfaceCmdWheelLedButtons);
            System.Threading.Thread.Sleep(iWaitMilliSeconds);

            for (int iLedButton = 0; iLedButton < iLedButtonCount; iLedButton++)
            {
                FSLedItemColorSet1(InterfaceCmdWheelLedButtons, iLedButton, 0, 100, 0);
            }
            FSItemSubmitToDevice(InterfaceCmdWheelLedButtons);
            System.Threading.Thread.Sleep(iWaitMilliSeconds);

            for (int iLedButton = 0; iLedButton < iLedButtonCount; iLedButton++)
            {
                FSLedItemColorSet1(InterfaceCmdWheelLedButtons, iLedButton, 0, 0, 100);
            }
            FSItemSubmitToDevice(InterfaceCmdWheelLedButtons);
            System.Threading.Thread.Sleep(iWaitMilliSeconds);

            for (int iLedButton = 0; iLedButton < iLedButtonCount; iLedButton++)
            {
                FSLedItemColorSet1(InterfaceCmdWheelLedButtons, iLedButton, 100, 100, 100);
            }
            FSItemSubmitToDevice(InterfaceCmdWheelLedButtons);
            System.Threading.Thread.Sleep(iWaitMilliSeconds);

            // Passes (true, false), while the factory reset below passes (false, true). These are
            // the only two combinations used.
            FSLedColorsDefaultSet(InterfaceCmdWheelLedButtons, true, false);

            // The mode is re-enabled only if it was on at the start, so a wheel that had it off
            // stays off.
            if (isRevLedModeEnabled)
            {
                FSLedButtonsRevLedModeEnable(InterfaceCmdWheelLedButtons, true);
            }
        }

        /// <summary>
        /// Sends one FSLedColorsDefaultSet call with (false, true) for the button LEDs. It does not
        /// pause or submit afterwards, and a zero handle only produces a log entry.
        /// </summary>
        public static void ButtonLedsFactoryDefaultSet(IntPtr InterfaceCmdWheelLedButtons)
        {
            if (IntPtr.Zero == InterfaceCmdWheelLedButtons)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCpl::ButtonLedsFactoryDefaultSet failed! IntPtr.Zero == InterfaceCmdWheelLedButtons", true);
                return;
            }

            FSLedColorsDefaultSet(InterfaceCmdWheelLedButtons, false, true);
        }
        #endregion ButtonLeds

        #region BaseLeds
        /// <summary>
        /// Runs the base rev LEDs through the same sequence as the rim test: mirroring off, LEDs on
        /// one by one 70 ms apart, a 600 ms hold, switch-off from the far end, mirroring back on.
        /// Without mirroring, the base shows only this test's pattern. It returns true whenever the
        /// handle is non-zero.
        /// </summary>
        public static bool TestCmdBaseLedRevSend(IntPtr InterfaceCmdWheelLedRevsBase)
        {
            if (IntPtr.Zero == InterfaceCmdWheelLedRevsBase)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCpl::TestCmdBaseLedRevSend failed! IntPtr.Zero == InterfaceCmdWheelLedRevsBase", true);
                return false;
            }

            // This handle is required here, so mirroring is turned off unconditionally, without
            // the optional check the rim tests use.
            FSLedRevsMirrorEnable(InterfaceCmdWheelLedRevsBase, false);

            int iRevBaseLedsCount = 0;
            FSItemCountGet(InterfaceCmdWheelLedRevsBase, ref iRevBaseLedsCount);
            // Runs for indexes 0..count-1; a count of 0 skips the switch-on sweep entirely.
            for (int i = 0; i <= iRevBaseLedsCount - 1; i++)
            {
                FSItemSetOn(InterfaceCmdWheelLedRevsBase, i);
                FSItemSubmitToDevice(InterfaceCmdWheelLedRevsBase);
                System.Threading.Thread.Sleep(70);
            }

            // Holds the full bar for 600 ms, matching the rim test's timing.
            System.Threading.Thread.Sleep(600);

            for (int i = iRevBaseLedsCount; i >= 0; i--)
            {
                FSItemSetOff(InterfaceCmdWheelLedRevsBase, i);
                FSItemSubmitToDevice(InterfaceCmdWheelLedRevsBase);
                System.Threading.Thread.Sleep(70);
            }

            // Mirroring is turned back on after the sweep, leaving the base to follow the rim
            // again.
            FSLedRevsMirrorEnable(InterfaceCmdWheelLedRevsBase, true);

            return true;
        }
        #endregion BaseLeds

        #region Motor
        /// <summary>
        /// Runs both rumble channels, 0 and 1, at level 100 for 1.5 s, then sets them to 0. While
        /// the rumble runs, the global tuning menu's BLI value is set to 101 and is restored
        /// afterwards. Every change is pushed with TuningSettingsChanged and followed by a 50 ms
        /// pause. The method returns true whenever the motor handle is non-zero.
        /// </summary>
        public static bool TestCmdVibrationSend(IntPtr InterfaceCmdWheelMotor)
        {
            if (IntPtr.Zero == InterfaceCmdWheelMotor)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCpl::TestCmdVibrationSend failed! IntPtr.Zero == InterfaceCmdWheelMotor", true);
                return false;
            }

            // Holds the BLI value seen before the test so it can be written back. It stays 0 when
            // there is no tuning menu.
            int iOldBLI = 0;
            // With no tuning menu the BLI step is skipped and only the rumble runs.
            if (null != JalnerioMain.m_deviceWheelBase.Sdk.WheelTuningMenu)
            {
                iOldBLI = JalnerioMain.m_deviceWheelBase.Sdk.WheelTuningMenu.BLI;
                // Writing and pushing is skipped when BLI is already 101, which avoids an extra
                // settings update and pause.
                if (101 != iOldBLI)
                {
                    JalnerioMain.m_deviceWheelBase.Sdk.WheelTuningMenu.BLI = 101;
                    JalnerioMain.m_deviceWheelBase.Sdk.WheelTuningMenu.TuningSettingsChanged();
                    System.Threading.Thread.Sleep(50);
                }
            }

            // Both channels are staged at 100 and then sent in one submit, so they start together.
            FSRumbleSetOn(InterfaceCmdWheelMotor, 0, 100);
            FSRumbleSetOn(InterfaceCmdWheelMotor, 1, 100);
            FSItemSubmitToDevice(InterfaceCmdWheelMotor);
            System.Threading.Thread.Sleep(1500);
            FSRumbleSetOn(InterfaceCmdWheelMotor, 0, 0);
            FSRumbleSetOn(InterfaceCmdWheelMotor, 1, 0);
            FSItemSubmitToDevice(InterfaceCmdWheelMotor);

            // The menu is checked again, because the restore reads the global menu afresh.
            if (null != JalnerioMain.m_deviceWheelBase.Sdk.WheelTuningMenu)
            {
                // The old value is written back only when the current value differs. Example: an
                // old value of 60 changed to 101 is restored to 60; an old value of 101 causes no
                // write.
                if (iOldBLI != JalnerioMain.m_deviceWheelBase.Sdk.WheelTuningMenu.BLI)
                {
                    JalnerioMain.m_deviceWheelBase.Sdk.WheelTuningMenu.BLI = iOldBLI;
                    JalnerioMain.m_deviceWheelBase.Sdk.WheelTuningMenu.TuningSettingsChanged();
                    System.Threading.Thread.Sleep(50);
                }
            }

            return true;
        }


        /// <summary>
        /// Requires both handles but passes only the force-feedback handle on, to TestFFBRumble. It
        /// returns true as soon as that call returns, without waiting for the effect to finish.
        /// </summary>
        public static bool TestCmdForceFeedbackSend(IntPtr InterfaceCmdWheel, IntPtr InterfaceCmdWheelForceFeedback)
        {
            if (IntPtr.Zero == InterfaceCmdWheel || IntPtr.Zero == InterfaceCmdWheelForceFeedback)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCpl::TestCmdForceFeedbackSend failed! IntPtr.Zero == InterfaceCmdWheelMotor/InterfaceCmdWheelForceFeedback", true);
                return false;
            }

            // Runs the square-wave rumble effect on the force-feedback handle.
            TestFFBRumble(InterfaceCmdWheelForceFeedback);

            return true;
        }


        /// <summary>
        /// Builds a square periodic effect with an envelope and downloads it to the device with
        /// ALLPARAMS and START. The effect, envelope and periodic parameters are each copied into
        /// unmanaged memory, and the effect holds pointers to the other two. The call returns once
        /// the download is issued; it does not wait for the effect to play.
        /// </summary>
        public static void TestFFBRumble(IntPtr pCmdFFB)
        {
			// dwDirType 1 is used together with zero directions; the sine, spring and damper
			// effects use dwDirType 0 with lDirection0 9000.
			var lpEffectRumble = new JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FFB_EFFECT {
				dwDuration = 2000000,
				dwGain = 10000,
				dwStartDelay = 0,

				lDirection0 = 0,
				lDirection1 = 0,
				dwDirType = 1
			};

			// Attack and fade levels of 0 with non-zero times make the rumble ramp up from zero
			// and fade back to zero around the main magnitude.
			var lpEnvelopeRumble = new JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FFB_ENVELOPE {
				dwAttackLevel = 0,
				dwAttackTime = 500000,
				dwFadeLevel = 0,
				dwFadeTime = 1000000
			};
			// The envelope is copied to unmanaged memory because the effect struct carries it only
			// as a pointer.
			IntPtr pEnvRumble = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FFB_ENVELOPE)));
            Marshal.StructureToPtr(lpEnvelopeRumble, pEnvRumble, true);

			var lpPeriodicRumble = new JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FFB_PERIODIC {
				dwMagnitude = 5000,
				dwPeriod = 50000
			};
			// The size is kept as a uint because the effect struct records it in
			// TypeSpecificParamsSize next to the pointer.
			uint dwPeriodicRumbleSize = (uint)Marshal.SizeOf(typeof(JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FFB_PERIODIC));
            IntPtr pPerRumble = Marshal.AllocHGlobal((int)dwPeriodicRumbleSize);
            Marshal.StructureToPtr(lpPeriodicRumble, pPerRumble, true);

            // The pointers and size must be set on the managed struct before StructureToPtr copies
            // it below, because the copy takes the values as they are at that moment.
            lpEffectRumble.pEnvelope = pEnvRumble;
            lpEffectRumble.TypeSpecificParamsSize = dwPeriodicRumbleSize;
            lpEffectRumble.pTypeSpecificParams = pPerRumble;
            // The effect itself is copied last, after it holds the envelope and parameter
            // pointers, and this pointer is what the download call receives.
            IntPtr pFFBEffectRumble = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FFB_EFFECT)));
            Marshal.StructureToPtr(lpEffectRumble, pFFBEffectRumble, true);

            uint FFBId = 0;
            if (0 == FFBId)
            {
                // FFBId is passed by ref, so the SDK can write back the id of the downloaded
                // effect.
                FSFfbDownloadEffect(pCmdFFB, FS_FFB_EFFECT_ID.SQUARE, ref FFBId, pFFBEffectRumble, FS_DL_EFFECT_FLAG.ALLPARAMS | FS_DL_EFFECT_FLAG.START);
            }
            else
            {
                FSFfbStartEffect(pCmdFFB, FFBId, 0, 1);
            }
            Marshal.FreeHGlobal(pFFBEffectRumble);
            Marshal.FreeHGlobal(pPerRumble);
            Marshal.FreeHGlobal(pEnvRumble);
        }

        /// <summary>
        /// Builds a sine periodic effect at full magnitude 10000 and period 1000000, downloads it
        /// with ALLPARAMS and START, and returns without waiting. Unlike the rumble effect it sets
        /// no envelope, so only the periodic parameters are attached.
        /// </summary>
        public static void TestFFBSine(IntPtr pCmdFFB)
        {
            uint FFBId = 0;
			// Direction 9000 with dwDirType 0 is shared by the sine, spring and damper effects,
			// along with duration 4400000 and gain 10000.
			var lpEffectSine = new JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FFB_EFFECT {
				dwDuration = 4400000,
				dwGain = 10000,
				dwStartDelay = 0,

				lDirection0 = 9000,
				lDirection1 = 0,
				dwDirType = 0
            };

            // Magnitude 10000 matches the gain scale and is twice the rumble's 5000.
            var lpPeriodicSine = new JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FFB_PERIODIC {
				dwMagnitude = 10000,
				dwPeriod = 1000000
			};
			uint dwPeriodicSineSize = (uint)Marshal.SizeOf(typeof(JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FFB_PERIODIC));
            IntPtr pPerSine = Marshal.AllocHGlobal((int)dwPeriodicSineSize);
            Marshal.StructureToPtr(lpPeriodicSine, pPerSine, true);

            // As in the rumble effect, the parameter pointer and size are set before the effect
            // struct is copied to unmanaged memory.
            lpEffectSine.TypeSpecificParamsSize = dwPeriodicSineSize;
            lpEffectSine.pTypeSpecificParams = pPerSine;
            IntPtr pFFBEffectSine = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FFB_EFFECT)));
            Marshal.StructureToPtr(lpEffectSine, pFFBEffectSine, true);

            if (0 == FFBId)
            {
                FSFfbDownloadEffect(pCmdFFB, FS_FFB_EFFECT_ID.SINE, ref FFBId, pFFBEffectSine, FS_DL_EFFECT_FLAG.ALLPARAMS | FS_DL_EFFECT_FLAG.START);
            }
            else
            {
                FSFfbStartEffect(pCmdFFB, FFBId, 0, 1);
            }
            Marshal.FreeHGlobal(pFFBEffectSine);
            Marshal.FreeHGlobal(pPerSine);
        }

        /// <summary>
        /// Builds a spring condition effect with full coefficients and saturation on both sides,
        /// zero offset and zero dead band. It downloads the effect with ALLPARAMS and START and
        /// returns right away.
        /// </summary>
        public static void TestFFBSpring(IntPtr pCmdFFB)
        {
            uint FFBId = 0;
			var lpEffectSpring = new JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FFB_EFFECT {
				dwDuration = 4400000,
				dwGain = 10000,
				dwStartDelay = 0,

				lDirection0 = 9000,
				lDirection1 = 0,
				dwDirType = 0
            };

            // Both sides use the same coefficient and saturation, so the effect is symmetric about
            // lOffset 0.
            var lpConditionalSpring = new JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FFB_CONDITIONAL
			{
				lNegativeCoefficient = 10000,
				lPositiveCoefficient = 10000,
				lOffset = 0,
				dwNegativeSaturation = 10000,
				dwPositiveSaturation = 10000,
				lDeadBand = 0
			};
			uint dwConditionalSpringSize = (uint)Marshal.SizeOf(typeof(JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FFB_CONDITIONAL));
            IntPtr pConSpring = Marshal.AllocHGlobal((int)dwConditionalSpringSize);
            Marshal.StructureToPtr(lpConditionalSpring, pConSpring, true);

            // Attaches the condition block by pointer and size before the effect is marshalled, in
            // the same order as the periodic effects.
            lpEffectSpring.TypeSpecificParamsSize = dwConditionalSpringSize;
            lpEffectSpring.pTypeSpecificParams = pConSpring;
            IntPtr pFFBEffectSpring = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FFB_EFFECT)));
            Marshal.StructureToPtr(lpEffectSpring, pFFBEffectSpring, true);

            if (0 == FFBId)
            {
                FSFfbDownloadEffect(pCmdFFB, FS_FFB_EFFECT_ID.SPRING, ref FFBId, pFFBEffectSpring, FS_DL_EFFECT_FLAG.ALLPARAMS | FS_DL_EFFECT_FLAG.START);
            }
            else
            {
                FSFfbStartEffect(pCmdFFB, FFBId, 0, 1);
            }
            Marshal.FreeHGlobal(pFFBEffectSpring);
            Marshal.FreeHGlobal(pConSpring);
        }


        /// <summary>
        /// Builds a damper condition effect with the spring's coefficients and saturations and
        /// downloads it with ALLPARAMS and START. Offset and dead band are not set here, so they
        /// keep their default values.
        /// </summary>
        public static void TestFFBDamper(IntPtr pCmdFFB)
        {
            uint FFBId = 0;
			var lpEffectDamper = new JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FFB_EFFECT {
				dwDuration = 4400000,
				dwGain = 10000,
				dwStartDelay = 0,

				lDirection0 = 9000,
				lDirection1 = 0,
				dwDirType = 0
            };

            // lOffset and lDeadBand are left out of the initializer, so they keep the struct's
            // default values.
            var lpConditionalDamper = new JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FFB_CONDITIONAL
			{
				lNegativeCoefficient = 10000,
				lPositiveCoefficient = 10000,
				dwNegativeSaturation = 10000,
				dwPositiveSaturation = 10000,
			};
			uint dwConditionalDamperSize = (uint)Marshal.SizeOf(typeof(JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FFB_CONDITIONAL));
            IntPtr pConSpring = Marshal.AllocHGlobal((int)dwConditionalDamperSize);
            Marshal.StructureToPtr(lpConditionalDamper, pConSpring, true);

            lpEffectDamper.TypeSpecificParamsSize = dwConditionalDamperSize;
            lpEffectDamper.pTypeSpecificParams = pConSpring;
            IntPtr pFFBEffectDamper = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(JalnerioSdkDll.JalnerioSdkLibAdapter.FS_FFB_EFFECT)));
            Marshal.StructureToPtr(lpEffectDamper, pFFBEffectDamper, true);

            if (0 == FFBId)
            {
                FSFfbDownloadEffect(pCmdFFB, FS_FFB_EFFECT_ID.DAMPER, ref FFBId, pFFBEffectDamper, FS_DL_EFFECT_FLAG.ALLPARAMS | FS_DL_EFFECT_FLAG.START);
            }
            else
            {
                FSFfbStartEffect(pCmdFFB, FFBId, 0, 1);
            }
            Marshal.FreeHGlobal(pFFBEffectDamper);
            Marshal.FreeHGlobal(pConSpring);
        }


        /// <summary>
        /// Runs rumble channel 1 of the pedal motor handle at 100 for 1.5 s, then sets it to 0,
        /// with one submit for each state. The brake test uses channel 0 on the same handle. The
        /// method returns true whenever the handle is non-zero.
        /// </summary>
        public static bool TestCmdMotorPedalGasSend(IntPtr InterfaceCmdWheelCspMotor)
        {
            if (IntPtr.Zero == InterfaceCmdWheelCspMotor)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCpl::TestCmdMotorPedalGasSend failed! IntPtr.Zero == InterfaceCmdWheelCspMotor", true);
                return false;
            }

            if ((null != JalnerioMain.m_deviceWheelBase) && (null != JalnerioMain.m_deviceWheelBase.Sdk.WheelTuningMenu))
            {
                // Channel 1 is the only channel addressed in this test, at full level 100.
                FSRumbleSetOn(InterfaceCmdWheelCspMotor, 1, 100);
                FSRumbleSetOn(InterfaceCmdWheelCspMotor, 1, 100);
                FSItemSubmitToDevice(InterfaceCmdWheelCspMotor);
                System.Threading.Thread.Sleep(1500);
                FSRumbleSetOn(InterfaceCmdWheelCspMotor, 1, 0);
                FSRumbleSetOn(InterfaceCmdWheelCspMotor, 1, 0);
                FSItemSubmitToDevice(InterfaceCmdWheelCspMotor);
            }
            else
            {
                FSRumbleSetOn(InterfaceCmdWheelCspMotor, 1, 100);
                FSRumbleSetOn(InterfaceCmdWheelCspMotor, 1, 100);
                FSItemSubmitToDevice(InterfaceCmdWheelCspMotor);
                System.Threading.Thread.Sleep(1500);
                FSRumbleSetOn(InterfaceCmdWheelCspMotor, 1, 0);
                FSRumbleSetOn(InterfaceCmdWheelCspMotor, 1, 0);
                FSItemSubmitToDevice(InterfaceCmdWheelCspMotor);
            }

            return true;
        }


        /// <summary>
        /// Runs rumble channel 0 of the pedal motor handle at 100 for 1.5 s, then sets it to 0. It
        /// mirrors the gas test, which uses channel 1, and returns true whenever the handle is
        /// non-zero.
        /// </summary>
        public static bool TestCmdMotorPedalBrakeSend(IntPtr InterfaceCmdWheelCspMotor)
        {
            if (IntPtr.Zero == InterfaceCmdWheelCspMotor)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCpl::TestCmdMotorPedalBrakeSend failed! IntPtr.Zero == InterfaceCmdWheelCspMotor", true);
                return false;
            }

            if ((null != JalnerioMain.m_deviceWheelBase) && (null != JalnerioMain.m_deviceWheelBase.Sdk.WheelTuningMenu))
            {
                // Channel 0 is the only channel addressed here, with the same level and timing as
                // the gas test.
                FSRumbleSetOn(InterfaceCmdWheelCspMotor, 0, 100);
                FSRumbleSetOn(InterfaceCmdWheelCspMotor, 0, 100);
                FSItemSubmitToDevice(InterfaceCmdWheelCspMotor);
                System.Threading.Thread.Sleep(1500);
                FSRumbleSetOn(InterfaceCmdWheelCspMotor, 0, 0);
                FSRumbleSetOn(InterfaceCmdWheelCspMotor, 0, 0);
                FSItemSubmitToDevice(InterfaceCmdWheelCspMotor);
            }
            else
            {
                FSRumbleSetOn(InterfaceCmdWheelCspMotor, 0, 100);
                FSRumbleSetOn(InterfaceCmdWheelCspMotor, 0, 100);
                FSItemSubmitToDevice(InterfaceCmdWheelCspMotor);
                System.Threading.Thread.Sleep(1500);
                FSRumbleSetOn(InterfaceCmdWheelCspMotor, 0, 0);
                FSRumbleSetOn(InterfaceCmdWheelCspMotor, 0, 0);
                FSItemSubmitToDevice(InterfaceCmdWheelCspMotor);
            }

            return true;
        }

        /// <summary>
        /// Starts the wheel center calibration with one SDK call. It returns true only when the
        /// call returns FS_ERROR.SUCCESS; any other code is written to the log and gives false.
        /// </summary>
        public static bool WheelCenterCalibration(IntPtr InterfaceCmdWheel)
        {
            if (IntPtr.Zero == InterfaceCmdWheel)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCpl::WheelCenterCalibration failed! IntPtr.Zero == InterfaceCmdWheel", true);
                return false;
            }

            // The numeric result code is kept so the log entry can include it on failure.
            int iResult = FSWheelCenterCalibrate(InterfaceCmdWheel);
            if (FS_ERROR.SUCCESS != iResult)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCpl::WheelCenterCalibration FSWheelCenterCalibrate failed! " + iResult.ToString(), true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Starts motor sensor calibration, returning true only on FS_ERROR.SUCCESS and logging the
        /// numeric code otherwise.
        /// </summary>
        public static bool MotorSensorCalibration(IntPtr InterfaceCmdWheel)
        {
            if (IntPtr.Zero == InterfaceCmdWheel)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCpl::MotorSensorCalibration failed! IntPtr.Zero == InterfaceCmdWheel", true);
                return false;
            }

            // The SDK call's result is the only thing that decides the return value.
            int iResult = FSWheelMotorSensorCalibrate(InterfaceCmdWheel);
            if (FS_ERROR.SUCCESS != iResult)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCpl::MotorSensorCalibration FSWheelMotorSensorCalibrate failed! " + iResult.ToString(), true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Erases the stored motor sensor calibration, with the same zero-handle check and the same
        /// success or log-and-false handling as the calibration call.
        /// </summary>
        public static bool EraseMotorSensorCalibration(IntPtr InterfaceCmdWheel)
        {
            if (IntPtr.Zero == InterfaceCmdWheel)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCpl::ErsaeMotorSensorCalibration failed! IntPtr.Zero == InterfaceCmdWheel", true);
                return false;
            }

            // Any result other than FS_ERROR.SUCCESS is logged with its code and returns false.
            int iResult = FSWheelMotorSensorCalibrationErase(InterfaceCmdWheel);
            if (FS_ERROR.SUCCESS != iResult)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCpl::EraseMotorSensorCalibration FSWheelMotorSensorCalibrationErase failed! " + iResult.ToString(), true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Passes NextGear straight to FSWheelShifterCalibrate and returns true only when the call
        /// returns FS_ERROR.SUCCESS. Other codes are written to the log and give false.
        /// </summary>
        public static bool ShifterCalibration(IntPtr InterfaceCmdWheel, bool NextGear)
        {
            if (IntPtr.Zero == InterfaceCmdWheel)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCpl::ShifterCalibration failed! IntPtr.Zero == InterfaceCmdWheel", true);
                return false;
            }

            // NextGear is not interpreted here; the SDK receives it unchanged.
            int iResult = FSWheelShifterCalibrate(InterfaceCmdWheel, NextGear);
            if (FS_ERROR.SUCCESS != iResult)
            {
                LogHelper.LogHelper.Instance.LogAsync("ShifterCalibration failed! " + iResult.ToString(), true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Calibrates axis 0 of the handbrake peripheral at the given position and returns true
        /// only when the call returns FS_ERROR.SUCCESS. The position value is passed on without any
        /// range check.
        /// </summary>
        public static bool HandbrakeCalibration(IntPtr InterfaceCmdUsbAdapterHandbrake, int position)
        {
            if (IntPtr.Zero == InterfaceCmdUsbAdapterHandbrake)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCpl::HandbrakeCalibration failed! IntPtr.Zero == InterfaceCmdUsbAdapterHandbrake", true);
                return false;
            }

            // The axis index is fixed at 0, so only the first peripheral axis on this handle is
            // calibrated.
            int iResult = FSWheelPeripheralAxisCalibrate(InterfaceCmdUsbAdapterHandbrake, 0, position);
            if (FS_ERROR.SUCCESS != iResult)
            {
                LogHelper.LogHelper.Instance.LogAsync("FSUtilCpl::HandbrakeCalibration FSWheelPeripheralCalibrationModeSet failed! " + iResult.ToString(), true);
                return false;
            }

            return true;
        }
        #endregion Motor
    }

}
