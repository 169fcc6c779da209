/*
 * Tests three pieces of shared static logging state: the category mask held by LOGGER, the daily
 * log file written through NLog, and the wheel output handles kept by WheelOutputInterfaces. The
 * static constructor runs before any test touches DIR, so every log folder it derives from PUBLIC
 * sits in a new temporary folder. The tests share static state (LOGGER's level, Log.Instance
 * settings, published handles), so the handle test clears its state at both ends.
 */
using System;
using System.IO;
using System.Linq;
using LogHelper;
using Log = LogHelper.LogHelper;

namespace LogHelperTests
{
    public class LogHelperTests
    {
        // DIR builds its folders from PUBLIC once, at first use: point it at a scratch folder first.
        static LogHelperTests()
        {
            Environment.SetEnvironmentVariable("PUBLIC", Directory.CreateTempSubdirectory("loghelper").FullName);
        }

        /// <summary>
        /// Flushes NLog first so that buffered lines are on disk, then joins the text of every
        /// matching file in DIR.LOGFOLDER; the file order is not fixed, so callers only check what
        /// the text contains.
        /// </summary>
        private static string LogText()
        {
            NLog.LogManager.Flush();
            return string.Concat(Directory.GetFiles(DIR.LOGFOLDER, "OneJalnerioLog-*.log").Select(File.ReadAllText));
        }

        [Fact]
        public void CategoryMask_ReplacesLevel_KeepingErrors()
        {
            // The mask is built from EnumLogCategory bits, yet the result also holds ERROR, which
            // LevelReplace keeps although the mask never named it.
            LOGGER.LevelReplace((uint)EnumLogCategory.XML | (uint)EnumLogCategory.Message);

            Assert.Equal(LOG_LEVEL.ERROR | LOG_LEVEL.XML | LOG_LEVEL.MESSAGES, LOGGER.LevelGet());

            // LevelIncrease ORs bits in: XML was already set and stays, ThreadDeviceWheel is
            // added, and ERROR and MESSAGES survive.
            LOGGER.LevelIncrease((uint)EnumLogCategory.XML | (uint)EnumLogCategory.ThreadDeviceWheel);

            Assert.Equal(LOG_LEVEL.ERROR | LOG_LEVEL.XML | LOG_LEVEL.MESSAGES | LOG_LEVEL.THREAD_DEVICE_WHEEL, LOGGER.LevelGet());
        }

        [Fact]
        public void LogLines_ReachTheDailyFile_InfoOnlyWhenEnabled()
        {
            LoggingService.InitializeNLog();

            // With Info off, a line passed with true as the error flag is still written and a
            // plain line is dropped; each Wait lets the call finish before the file is read.
            Log.Instance.LogSettings.Info = false;
            Log.Instance.LogAsync("error line 1", true).Wait();
            Log.Instance.LogAsync("info line 1").Wait();
            Log.Instance.LogSettings.Info = true;
            Log.Instance.LogAsync("info line 2").Wait();

            var text = LogText();
            Assert.Contains("| ERROR | error line 1", text);
            Assert.DoesNotContain("info line 1", text);
            Assert.Contains("| INFO | info line 2", text);
        }

        [Fact]
        public void WheelOutputs_FallBackWithoutHandle_SkipWhileDeviceTest()
        {
            IntPtr seen = IntPtr.Zero;
            Func<IntPtr, bool> call = h => { seen = h; return true; };

            // With nothing published, WithFlagLed returns false and never calls the delegate.
            WheelOutputInterfaces.Clear();
            Assert.False(WheelOutputInterfaces.WithFlagLed(call));

            // Of the five handles, the fourth goes to the flag LED and the third to the rev LED
            // base, as the checks on seen show.
            WheelOutputInterfaces.Publish(1, 2, 3, 4, 5);
            Assert.True(WheelOutputInterfaces.WithFlagLed(call));
            Assert.Equal(4, seen);

            seen = IntPtr.Zero;
            // While the returned object is alive, WithRevLedBase reports true without calling the
            // delegate, so seen stays zero; disposing it restores normal calls.
            using (WheelOutputInterfaces.SuspendForDeviceTest())
            {
                Assert.True(WheelOutputInterfaces.WithRevLedBase(call));
                Assert.Equal(IntPtr.Zero, seen);
            }
            Assert.True(WheelOutputInterfaces.WithRevLedBase(call));
            Assert.Equal(3, seen);
            WheelOutputInterfaces.Clear();
        }
    }
}
