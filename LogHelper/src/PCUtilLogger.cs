/*
 * Wraps a native logging library through P/Invoke and drives its life cycle. Initialisation reads
 * the log level from the current user's registry, writing a default when it is missing, and passes
 * it to the native init call together with the log folder. The index that call returns is kept and
 * passed to every later native call, and Trace forwards messages only after init has succeeded.
 * LogsCollect runs an event-scraping batch file, gathers event, log and compressed files from the
 * log folder into a timestamped folder, then zips that folder and removes it.
 */
using System;
using System.Runtime.InteropServices;

namespace LogHelper
{
    public class PCUtilLogger
    {
        /// <summary>
        /// Every import uses the C calling convention and marshals strings as UTF-16 wide pointers;
        /// the library is looked up under a relative dll folder.
        /// </summary>
        [DllImport("dll\\WelmeniaJalnerioLogger.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int EFLInit([MarshalAs(UnmanagedType.LPWStr)] String LogFilePath, [MarshalAs(UnmanagedType.LPWStr)] String LogFileName, [MarshalAs(UnmanagedType.LPWStr)] String AppName, [MarshalAs(UnmanagedType.LPWStr)] String AppVersion, [MarshalAs(UnmanagedType.LPWStr)] String RegistryKey, [MarshalAs(UnmanagedType.LPWStr)] String RegistryName, UInt32 LogLevel, Int32 MaximumLogFileSize = 200000);

        [DllImport("dll\\WelmeniaJalnerioLogger.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Boolean EFLUninit(Int32 Idx);

        [DllImport("dll\\WelmeniaJalnerioLogger.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void EFLTraceB(Int32 Idx, UInt32 Level, [MarshalAs(UnmanagedType.LPWStr)] String String);

        [DllImport("dll\\WelmeniaJalnerioLogger.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void EFLLogCopy(Int32 Idx, [MarshalAs(UnmanagedType.LPWStr)] String Dest);

        [DllImport("dll\\WelmeniaJalnerioLogger.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void EFLLevelSet(Int32 Idx, UInt32 Level);
        /// <summary>
        /// Shared instance. The constructor does no work, so nothing is logged through it until one
        /// of the initialise methods has succeeded.
        /// </summary>
        public static PCUtilLogger Instance = new PCUtilLogger();

        private Boolean m_Initialized;
        /// <summary>
        /// Index returned by EFLInit, which selects this logger in every later native call; a
        /// negative value marks a failed init.
        /// </summary>
        private Int32 m_Idx;

        /// <summary>
        /// Filled from the registry at init; LevelSet pushes the current value to the native
        /// logger, so assign this before calling it.
        /// </summary>
        public UInt32 LogLevel { get; set; }
        public PCUtilLogger()
		{
		}

        /// <summary>
        /// Same steps as Initialize, but passes a different file name argument to EFLInit;
        /// whichever of the two runs last owns m_Idx.
        /// </summary>
        public Boolean CPInitialize()
        {
            
            Int32 l_LogLevelValue = 0;
            // On a first run the value is missing, so the helper writes 1 to the registry and
            // returns false, leaving this local at 0. This run therefore starts at level 0 and the
            // next run at 1.
            PrivateRegistryLogLevelValueGet(ref l_LogLevelValue);
            LogLevel = (UInt32)l_LogLevelValue;

            Int32 l_Idx = EFLInit(DIR.LOGFOLDER, "OneJalnerioLog-", "OneJalnerio",
                                  APP.APP_VERSION, "SOFTWARE\\Welmenia\\PodiumSuite", "LogLevel", LogLevel);
            m_Idx = l_Idx;

            // Success means a non-negative index; after a failure, Trace returns without calling
            // the library.
            m_Initialized = l_Idx >= 0;

            return m_Initialized;
        }
        public Boolean Initialize()
        {
            
            Int32 l_LogLevelValue = 0;
            PrivateRegistryLogLevelValueGet(ref l_LogLevelValue);
            LogLevel = (UInt32)l_LogLevelValue;

            Int32 l_Idx = EFLInit(DIR.LOGFOLDER, "FLControl.log", "OneJalnerio", APP.APP_VERSION,
                                  "SOFTWARE\\Welmenia\\PodiumSuite", "LogLevel", LogLevel);
            m_Idx = l_Idx;

            m_Initialized = l_Idx >= 0;

            return m_Initialized;
        }
        public void Uninitialize()
        {
            EFLUninit(m_Idx);
            m_Initialized = false;
        }

        /// <summary>
        /// Messages are dropped until one of the initialise methods has succeeded.
        /// </summary>
        public void Trace(UInt32 Level, String String)
        {
            try
            {
                if (!m_Initialized) { return; }
                EFLTraceB(m_Idx, Level, String);
            }
            catch (OutOfMemoryException Exception) 
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCUtilLogger : Trace" + Exception.Message.ToString());
            }
        }
        public void LevelSet()
        {
            EFLLevelSet(m_Idx, LogLevel);
        }

        /// <summary>
        /// Runs synchronously: it waits for the scraper script to finish before copying any files,
        /// then zips the result.
        /// </summary>
        public void LogsCollect()
        {
            String l_Date;
            {
                DateTime l_DT = DateTime.Now;
                // Invariant culture with hyphens and an underscore keeps the stamp free of colons
                // and slashes, which are invalid in folder names, and gives one folder per second.
                l_Date = l_DT.ToString("dd-MM-yyyy_HH-mm-ss", System.Globalization.CultureInfo.InvariantCulture);
            }
            String l_DestinationFolder = DIR.LOGFOLDER + "\\FanalabDiag_" + l_Date;

            PCUtilDirectoriesAndFiles.CreateDirectory(l_DestinationFolder);

            // Runs before the files are gathered, so .events files the script writes to the log
            // folder are picked up in this same pass.
            PrivateScrapeEventViewer();

            {
                String[] l_EventsFiles = new String[0];
                PCUtilDirectoriesAndFiles.GetFiles(DIR.LOGFOLDER, "*.events", ref l_EventsFiles);

                // Event files are moved: each is copied into the diagnostic folder and then
                // deleted from the log folder, so it is bundled only once.
                foreach (String l_Item in l_EventsFiles)
                {
                    String l_FileName = null;
                    PCUtilDirectoriesAndFiles.GetFileName(l_Item, ref l_FileName);
                    PCUtilDirectoriesAndFiles.Copy(l_Item, l_DestinationFolder + "\\" + l_FileName, true);
                    PCUtilDirectoriesAndFiles.Delete(DIR.LOGFOLDER + "\\" + l_FileName);
                }

                String[] l_LogFiles = new String[0];
                PCUtilDirectoriesAndFiles.GetFiles(DIR.LOGFOLDER, "*.log", ref l_LogFiles);

                String[] l_LogCompressedFiles = new String[0];
                PCUtilDirectoriesAndFiles.GetFiles(DIR.LOGFOLDER, "*.compressed", ref l_LogCompressedFiles);

                // Log files are copied but left in place, so the native logger keeps its current
                // files.
                foreach (String l_Item in l_LogFiles)
                {
                    String l_FileName = null;
                    PCUtilDirectoriesAndFiles.GetFileName(l_Item, ref l_FileName);
                    PCUtilDirectoriesAndFiles.Copy(l_Item, l_DestinationFolder + "\\" + l_FileName, true);
                }

                foreach (String l_Item in l_LogCompressedFiles)
                {
                    String l_FileName = null;
                    PCUtilDirectoriesAndFiles.GetFileName(l_Item, ref l_FileName);
                    PCUtilDirectoriesAndFiles.Copy(l_Item, l_DestinationFolder + "\\" + l_FileName, true);
                    PCUtilDirectoriesAndFiles.Delete(DIR.LOGFOLDER + "\\" + l_FileName);
                }
            }

            // Nothing was gathered, so the empty folder is removed and no zip is produced.
            if (PCUtilDirectoriesAndFiles.IsPathEmpty(l_DestinationFolder))
            {
                PCUtilDirectoriesAndFiles.DeleteDirectory(l_DestinationFolder);
                return;
            }

            // The zip sits beside the folder, with the same name plus .zip; deleting the folder
            // afterwards leaves only the archive.
            System.IO.Compression.ZipFile.CreateFromDirectory(l_DestinationFolder, l_DestinationFolder + ".zip");
            PCUtilDirectoriesAndFiles.DeleteDirectory(l_DestinationFolder);
        }

        //------------------------------------------------------------------------------------------------------------------
        // P R I V A T E
        //------------------------------------------------------------------------------------------------------------------

        private Boolean PrivateRegistryLogLevelValueGet(ref Int32 Value)
        {

            //Get Log level from registry
            if (!PCUtilRegistry.GetRegistryValueCurrentUser("SOFTWARE\\Welmenia\\PodiumSuite", "LogLevel", ref Value))
            {
                //Reg Key do not exist, add it if not defined
                PCUtilRegistry.CreateRegistryValueCurrentUser("SOFTWARE\\Welmenia\\PodiumSuite", "LogLevel", 1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the batch file through the shell with a hidden window and blocks until it exits. A
        /// start failure, such as a missing script, is logged and collection goes on without event
        /// files.
        /// </summary>
        private void PrivateScrapeEventViewer()
        {
            System.Diagnostics.Process l_Process = new System.Diagnostics.Process();
            l_Process.StartInfo.UseShellExecute = true;
            l_Process.StartInfo.FileName = "tools\\EventViewerScraper\\CollectFanalabEvents.bat";
            l_Process.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            try
            {
                l_Process.Start();
                l_Process.WaitForExit();
                l_Process.Close();
            }
            catch (Exception Exception)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCUiUserControlFlyoutSettings::PrivateShowLiveLog | Log.Start()() Failed! " + Exception.Message.ToString());
            }
        }
    }
}
