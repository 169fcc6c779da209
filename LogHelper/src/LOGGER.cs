/*
 * Defines the bit values that select log categories, plus a static front, LOGGER, that forwards
 * every call to the PCUtilLogger singleton. The level-changing methods rewrite that singleton's
 * LogLevel mask and then call LevelSet each time.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections.Concurrent;


namespace LogHelper
{
    /// <summary>
    /// Each category is one bit, so categories combine with |: ERROR | DIRECTORY is 1 + 4096 =
    /// 4097, and ALWAYS has every bit set.
    /// </summary>
    public struct LOG_LEVEL
    {
        public static uint ERROR = (1 << 0);
        public static uint THREAD_DEVICE_WHEEL = (1 << 1);
        public static uint THREAD_GAME_TELEMETRY = (1 << 2);
        public static uint THREAD_GAME_DETECTOR = (1 << 3);
        public static uint THREAD_NET_GAME_TELEMETRY = (1 << 4);
        public static uint THREAD_NET_LISTENER = (1 << 5);
        public static uint THREAD_NET_RECEIVER = (1 << 6);
        public static uint THREAD_NET_TRANSMITTER = (1 << 7);
        public static uint CLIENT_CONNECTION_MANAGER = (1 << 8);
        public static uint UI_LISTBOX_GAMES = (1 << 9);
        public static uint XML = (1 << 10);
        public static uint REGISTRY = (1 << 11);
        public static uint DIRECTORY = (1 << 12);
        public static uint STEAM_GAMES = (1 << 13);
        public static uint INFO = (1 << 14);
        public static uint THREAD_BEHAVIOR = (1 << 15);
        public static uint ITM = (1 << 16);
        public static uint CDALP = (1 << 17);
        public static uint MESSAGES = (1 << 18);
        public static uint THREAD_GAME_TELEMETRY_DATA = (1 << 19);
        public static uint ALWAYS = unchecked((uint)-1); // 0xFFFFFFFF
    }
    public static class LOGGER
    {
        public static List<uint> AlreadyEnabledLogs = new List<uint>();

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

        /// <summary>
        /// A newline is appended to every message before it is passed on.
        /// </summary>
        public static void Trace(uint Level, string String)
        {
            // trace to console and log file
            PCUtilLogger.Instance.Trace(Level, String + "\n");
        }

        /// <summary>
        /// Adds bits to the current mask; with LogLevel 1 (ERROR), LevelIncrease(LOG_LEVEL.XML)
        /// leaves 1 | 1024 = 1025.
        /// </summary>
        public static void LevelIncrease(uint Level)
        {
            // Add the Level 
            PCUtilLogger.Instance.LogLevel = PCUtilLogger.Instance.LogLevel | Level;
            PCUtilLogger.Instance.LevelSet();
        }

        /// <summary>
        /// ERROR is always put back, so LevelReplace(0) gives 1 and errors stay enabled.
        /// </summary>
        public static void LevelReplace(uint Level)
        {
            // Replace the Level, keeping errors
            PCUtilLogger.Instance.LogLevel = Level | LOG_LEVEL.ERROR;
            PCUtilLogger.Instance.LevelSet();
        }

        /// <summary>
        /// Unlike LevelReplace, this can clear ERROR too; LevelDecrease(LOG_LEVEL.ALWAYS) leaves 0.
        /// </summary>
        public static void LevelDecrease(uint Level)
        {
            // Remove the Level
            PCUtilLogger.Instance.LogLevel = PCUtilLogger.Instance.LogLevel & ~Level;
            PCUtilLogger.Instance.LevelSet();
        }

        public static uint LevelGet()
        {
            return PCUtilLogger.Instance.LogLevel;
        }
        public static void LogsCollect()
        {
            PCUtilLogger.Instance.LogsCollect();
            // After collecting, opens the same folder as DIR.LOGFOLDER through the shell, which
            // needs UseShellExecute for a folder path. If PUBLIC is unset, the variable stays
            // unexpanded, and the start throws an exception to the caller.
            System.Diagnostics.Process.Start(new ProcessStartInfo(Environment.ExpandEnvironmentVariables("%PUBLIC%") + @"\Jalnerio Logs") { UseShellExecute = true });
        }

    }
}
