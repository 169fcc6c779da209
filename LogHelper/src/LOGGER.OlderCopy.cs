/*
 * Defines bit-flag log categories and a static LOGGER facade that forwards every call to the
 * PCUtilLogger singleton, whose LogLevel holds the enabled mask. LevelIncrease and LevelDecrease
 * change that mask and then call LevelSet to apply it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace LogHelper
{
    /// <summary>
    /// Each category is a single bit, so several combine with |, as in ERROR | DIRECTORY = 0x1001.
    /// These are static fields rather than const, so they can be reassigned at run time.
    /// </summary>
    public struct LOG_LEVEL
    {
        public static UInt32 ERROR = 0x0001;
        public static UInt32 THREAD_DEVICE_WHEEL = 0x0002;
        public static UInt32 THREAD_GAME_TELEMETRY = 0x0004;
        public static UInt32 THREAD_GAME_DETECTOR = 0x0008;
        public static UInt32 THREAD_NET_GAME_TELEMETRY = 0x0010;
        public static UInt32 THREAD_NET_LISTENER = 0x0020;
        public static UInt32 THREAD_NET_RECEIVER = 0x0040;
        public static UInt32 THREAD_NET_TRANSMITTER = 0x0080;
        public static UInt32 CLIENT_CONNECTION_MANAGER = 0x0100;
        public static UInt32 UI_LISTBOX_GAMES = 0x0200;
        public static UInt32 XML = 0x0400;
        public static UInt32 REGISTRY = 0x0800;
        public static UInt32 DIRECTORY = 0x1000;
        public static UInt32 STEAM_GAMES = 0x2000;
        public static UInt32 INFO = 0x4000;
        public static UInt32 THREAD_BEHAVIOR = 0x8000;
        public static UInt32 ITM = 0x10000;
        public static UInt32 CDALP = 0x20000;


        public static UInt32 ALWAYS = 0xFFFFFFFF;
    }


    public static class SetLogCategory
    {
        public static bool Message { get; set; } = true;
    }


    public static class LOGGER
    {
        public static List<UInt32> AlreadyEnabledLogs = new List<UInt32>();

        public static void Initialize()
        {
            PCUtilLogger.Instance.Initialize();
        }

        public static void CPInitialize()
        {
            PCUtilLogger.Instance.CPInitialize();
        }

        public static void Uninitialize()
        {
            PCUtilLogger.Instance.Uninitialize();
        }

        public static void Trace(UInt32 Level, String String)
        {
            // Appends a newline to each message, so callers pass text without one.
            PCUtilLogger.Instance.Trace(Level, String + "\n");
        }

        public static void LevelIncrease(UInt32 Level)
        {
            // ORs Level into the mask, so bits that are already set stay set and no others change.
            PCUtilLogger.Instance.LogLevel = PCUtilLogger.Instance.LogLevel | Level;
            PCUtilLogger.Instance.LevelSet();
        }

        public static void LevelDecrease(UInt32 Level)
        {

            // Clears the bits of Level from the mask; bits of Level that are not set stay clear.
            PCUtilLogger.Instance.LogLevel = PCUtilLogger.Instance.LogLevel & ~Level;
            PCUtilLogger.Instance.LevelSet();
        }

        public static UInt32 LevelGet()
        {
            return PCUtilLogger.Instance.LogLevel;
        }

        public static void LogsCollect()
        {
            PCUtilLogger.Instance.LogsCollect();
            // UseShellExecute makes the shell open the log folder in a file browser; the path is
            // built here from %PUBLIC% and matches DIR.LOGFOLDER.
            Process.Start(new ProcessStartInfo(Environment.ExpandEnvironmentVariables("%PUBLIC%") + @"\Jalnerio Logs") { UseShellExecute = true });
        }
    }
}
