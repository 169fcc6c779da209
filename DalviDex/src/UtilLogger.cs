/*
 * Writes a process-wide trace log through one shared writer that Initialize opens and Exit closes,
 * framed by header and footer markers; Log calls are dropped while no writer is open. A second log
 * gets one hex-dumped input report per call and opens and closes its own stream each time.
 * LogsCollect runs the system diagnostic tool and an event-collection script, then copies
 * log-folder files into a timestamped folder. It zips that folder and opens the logs folder in the
 * shell. The file helpers catch and log their own failures and return false instead of throwing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Globalization;
using LogHelper;

namespace DalviDex
{
	public static class UtilLogger
	{
		public static void Initialize()
		{
			// The log sits in a folder under the PUBLIC environment folder; if that folder does
			// not exist, File.Create throws and the catch leaves logging off.
			string logPath = Environment.ExpandEnvironmentVariables("%PUBLIC%") + @"\Jalnerio Logs\FwControlPanelV2.log";
			
			try
			{
				if (!File.Exists(logPath))
				{
					// An empty file is created and its handle released at once, so the append open
					// below starts from an existing file.
					using (File.Create(logPath))
					{
					}
				}
				// FileShare.ReadWrite lets other processes read and write the log while this
				// handle stays open until Exit.
				m_FileStream = File.Open(logPath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
				if (m_FileStream != null)
				{
					m_LogFileWriter = new StreamWriter(m_FileStream);
				}
			}
			catch (Exception)
			{
				// Exit releases whatever was opened; the header is skipped, and later Log calls do
				// nothing while the writer is null.
				Exit();
				return;
			}

			HeaderSet();
		}

		public static void Exit()
		{
			// The footer goes first while the writer is still open; each field is nulled after
			// closing, so a second Exit call finds nothing to close.
			FooterSet();

			if (m_LogFileWriter != null)
			{
				// The writer does not auto-flush, so text from Log reaches the file only when the
				// buffer fills or here.
				m_LogFileWriter.Flush();
				m_LogFileWriter.Close();
				m_LogFileWriter.Dispose();
				m_LogFileWriter = null;
			}

			if (null != m_FileStream)
			{
				m_FileStream.Close();
				m_FileStream.Dispose();
				m_FileStream = null;
			}
		}

		public static void Log(string message)
		{
			if (m_LogFileWriter == null)
				return;
				m_LogFileWriter.Write("OneJalnerioService: " + message + Environment.NewLine);
		}

		public static void Log(string message, string type)
		{
			if (m_LogFileWriter == null)
				return;
				// Example: message "x" with type "ERR" writes the service tag, then "[ERR] x" and
				// a newline.
				m_LogFileWriter.Write("OneJalnerioService: [" + type + "] " + message + Environment.NewLine);
		}

		static private void HeaderSet()
		{
			if (m_LogFileWriter == null)
				return;
			m_LogFileWriter.Write("----------------------------------------------------" + Environment.NewLine);
			m_LogFileWriter.Write("JALNERIO Control Panel" + Environment.NewLine);
			// The driver version and local call time let separate runs in this appended file be
			// told apart.
			m_LogFileWriter.Write("Driver Package V" + Util.DriverVersionGet().ToString() + Environment.NewLine);
			m_LogFileWriter.Write("Call Date: " + DateTime.Now.ToString() + Environment.NewLine);
			m_LogFileWriter.Write("----------------------------------------------------" + Environment.NewLine);
			m_LogFileWriter.Write("[START TRACE]" + Environment.NewLine);
		}

		static private void FooterSet()
		{
			if (m_LogFileWriter == null)
				return;
			m_LogFileWriter.Write("[END TRACE]" + Environment.NewLine + Environment.NewLine + Environment.NewLine);
		}

		public static void OperationHoursCounterLog(byte[] InputReport)
		{
			// This log has its own stream per call, so it does not need Initialize to have run.
			string logPath = Environment.ExpandEnvironmentVariables("%PUBLIC%") + @"\Jalnerio Logs\FwOperationHoursCounter.log";
			StreamWriter FwOperationHoursCounterLog = null;
			FileStream fileStream = null;

			try
			{
				if (!File.Exists(logPath))
				{
					using (File.Create(logPath))
					{
					}
				}
				fileStream = File.Open(logPath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
				if (fileStream != null)
				{
					FwOperationHoursCounterLog = new StreamWriter(fileStream);
				}

				if (FwOperationHoursCounterLog != null)
				{
					FwOperationHoursCounterLog.Write("----------------------------------------------------" + Environment.NewLine);
					FwOperationHoursCounterLog.Write("Operation Hours Counter" + Environment.NewLine);
					FwOperationHoursCounterLog.Write("Driver Package V" + Util.DriverVersionGet().ToString() + Environment.NewLine);
					FwOperationHoursCounterLog.Write("Call Date: " + DateTime.Now.ToString() + Environment.NewLine);
					FwOperationHoursCounterLog.Write("Call Time: " + DateTime.Now.ToString("hh:mm:ss.fff") + Environment.NewLine);
					FwOperationHoursCounterLog.Write("----------------------------------------------------" + Environment.NewLine);
					FwOperationHoursCounterLog.Write("[START LOG]" + Environment.NewLine);

					string text = string.Empty;
					// Each byte becomes two uppercase hex digits and a space, so bytes 0x0A and
					// 0xFF give "0A FF "; a null report throws here and lands in the catch.
					for (int i = 0; i < InputReport.Length; i++)
					{
						text += string.Format("{0:X2} ", InputReport[i]);
					}
					FwOperationHoursCounterLog.Write(text + Environment.NewLine);
					FwOperationHoursCounterLog.Write("[END LOG]" + Environment.NewLine + Environment.NewLine + Environment.NewLine);
				}
			}
			catch (Exception ex)
			{
				// A failure here is recorded in the shared trace log; the finally block
				// still releases this method's own writer and stream.
				Log("UtilLogger::OperationHoursCounterLog | Write Failed! " + ex.Message.ToString());
			}
			finally
			{
				if (FwOperationHoursCounterLog != null)
				{
					FwOperationHoursCounterLog.Flush();
					FwOperationHoursCounterLog.Close();
					FwOperationHoursCounterLog.Dispose();
					FwOperationHoursCounterLog = null;
				}

				if (fileStream != null)
				{
					fileStream.Close();
					fileStream.Dispose();
					fileStream = null;
				}
			}
		}

		public static bool LogsCollect(bool DeviceFound)
		{
			System.DateTime now = DateTime.Now;
			// Invariant culture with day-month-year and 24-hour time joined by hyphens and an
			// underscore keeps the name free of colons and the same on every locale.
			string fileNameDate = now.ToString("dd-MM-yyyy_HH-mm-ss", CultureInfo.InvariantCulture);
			string sourceFolder = DIR.LOGFOLDER + "\\" + "JalnerioDiag" + "_" + fileNameDate;
			// The zip path gets its .zip extension only when the archive is created.
			string destinationZip = DIR.COMPRESSEDFOLDER + "\\" + "JalnerioDiag" + "_" + fileNameDate;

			CreateDirectory(DIR.COMPRESSEDFOLDER);
			CreateDirectory(sourceFolder);
			// Both external collectors run to completion before the folder scan, so any output
			// they leave in the log folder is picked up by the copies below.
			PrivateCollectDxDiag();
			PrivateScrapeEventViewer();
			string[] files = new string[] { };

			// If the scan fails, files stays empty and the loop does nothing.
			GetFiles(DIR.LOGFOLDER, "*.events", ref files);
			foreach (string file in files)
			{
				string fileName = null;

				GetFileName(file, ref fileName);
				Copy(file, sourceFolder + "\\" + fileName, true);
				// Event files are moved: after copying, the original in the log folder is deleted.
				Delete(DIR.LOGFOLDER + "\\" + fileName);
			}

			string[] logfiles = new string[] { };
			GetFiles(DIR.LOGFOLDER, "*.log", ref logfiles);
			string[] txtfiles = new string[] { };
			GetFiles(DIR.LOGFOLDER, "*.txt", ref txtfiles);
			string[] compressedfiles = new string[] { };
			GetFiles(DIR.LOGFOLDER, "*.compressed", ref compressedfiles);
			// Log and text files are copied and the originals are left in place.
			foreach (string file in logfiles)
			{
				string fileName = null;
				GetFileName(file, ref fileName);
				Copy(file, sourceFolder + "\\" + fileName, true);
			}

			foreach (string file in txtfiles)
			{
				string fileName = null;
				GetFileName(file, ref fileName);
				Copy(file, sourceFolder + "\\" + fileName, true);
			}

			foreach (string file in compressedfiles)
			{
				string fileName = null;

				GetFileName(file, ref fileName);
				Copy(file, sourceFolder + "\\" + fileName, true);
				Delete(file);
			}

			// The staging folder is removed in both branches; only a folder holding files produces
			// a zip.
			if (IsPathEmpty(sourceFolder))
			{
				DeleteDirectory(sourceFolder);
			}
			else
			{
				// CreateFromDirectory throws if the target zip exists, so the seconds in the name
				// keep repeated collections apart.
				ZipFile.CreateFromDirectory(sourceFolder, destinationZip + ".zip");
				DeleteDirectory(sourceFolder);
			}
			// The logs folder is opened for the user, and the method returns true whatever the
			// helper calls reported.
			Process.Start(Environment.ExpandEnvironmentVariables("%PUBLIC%") + @"\Jalnerio Logs");
			

			return true;
		}

        /// <summary>
        /// Directory.CreateDirectory does nothing for an existing folder, so this returns true then
        /// as well.
        /// </summary>
        public static bool CreateDirectory(string Dir)
		{
			try
			{
				Directory.CreateDirectory(Dir);
			}
			catch (Exception ex)
			{
				Log("UtilLogger::CreateDirectory | Directory.CreateDirectory Failed! " + Dir + " " + ex.Message.ToString());
				return false;
			}

			return true;
		}

		/// <summary>
		/// On failure Files keeps the array it was passed, which callers supply as empty.
		/// </summary>
		public static bool GetFiles(string Path, string TargetFile, ref string[] Files)
		{
			try
			{
				Files = Directory.GetFiles(Path, TargetFile);
			}
			catch (Exception)
			{
				Log("UtilLogger::GetFiles | " + TargetFile + " not found in " + Path);
				return false;
			}

			return true;
		}

		public static bool GetFileName(string FilePath, ref string Name)
		{
			try
			{
				Name = System.IO.Path.GetFileName(FilePath);
			}
			catch (Exception ex)
			{
				Log("UtilLogger::GetFileName | " + FilePath + " not found " + ex.Message.ToString());
				return false;
			}

			return true;
		}

		public static bool Copy(string Source, string Dest, bool Overwrite)
		{
			try
			{
				File.Copy(Source, Dest, Overwrite);
			}
			catch (Exception ex)
			{
				Log("UtilLogger::Copy | File.Copy Failed! " + ex.Message.ToString());
				return false;
			}

			return true;
		}

		public static bool Delete(string Source)
		{
			try
			{
				// The attributes are reset first so that a read-only file can also be deleted.
				File.SetAttributes(Source, System.IO.FileAttributes.Normal);
				File.Delete(Source);
			}
			catch (Exception ex)
			{
				Log("UtilLogger::Delete | File.Delete Failed! " + ex.Message.ToString());
				return false;
			}

			return true;
		}

		/// <summary>
		/// Only files count, so a folder that holds only subfolders is reported empty; a missing
		/// folder makes Directory.GetFiles throw out of this method.
		/// </summary>
		public static bool IsPathEmpty(string Path)
		{
			if (Directory.GetFiles(Path).Length == 0)
			{
				Log("UtilLogger::IsPathEmpty | " + Path + " is Empty");
				return true;
			}

			return false;
		}

		public static bool DeleteDirectory(string Dir)
		{
			try
			{
				Directory.Delete(Dir, true);
			}
			catch (Exception ex)
			{
				Log("UtilLogger::DeleteDirectory | Directory.Delete Failed! " + Dir + " " + ex.Message.ToString());
				return false;
			}

			return true;
		}

		/// <summary>
		/// Shared trace-log state: Initialize sets it, Exit clears it, and every write checks the
		/// writer.
		/// </summary>
		private static StreamWriter m_LogFileWriter = null;
		private static FileStream m_FileStream = null;
		static int PrivateCollectDxDiag()
		{
			ProcessStartInfo psi = new ProcessStartInfo();
			// A 32-bit process on a 64-bit OS is redirected away from System32, so the sysnative
			// alias reaches the native tool.
			if (IntPtr.Size == 4 && Environment.Is64BitOperatingSystem) // 32-bit app on 64-bit OS
				psi.FileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "sysnative", "dxdiag.exe");
			else
				psi.FileName = Path.Combine(Environment.SystemDirectory, "dxdiag.exe");
			try
			{
				// The /t option makes the tool write a plain-text report to the quoted path;
				// WaitForExit keeps the report complete before files are collected.
				psi.Arguments = @"/dontskip /whql:off /64bit /t ""C:\Users\Public\Jalnerio Logs\dxdiag.txt""";
				using (Process dxdiagPorcess = Process.Start(psi))
				{
					dxdiagPorcess.WaitForExit();

					// Any non-zero exit code is treated as a failure.
					if (dxdiagPorcess.ExitCode != 0)
						throw new Exception("DXDIAG failed with exit code " + dxdiagPorcess.ExitCode);
				}
				// Returns 1 on success and 0 on any failure, including a non-zero exit code;
				// LogsCollect ignores the result.
				return 1;
			}
			catch (Exception ex)
			{
				Log("UtilLogger::PrivateCollectDxDiag | Log.Start()() Failed! " + ex.Message.ToString());
				return 0;
			}
        }

		static void PrivateScrapeEventViewer()
		{
			Process process = new Process();
			process.StartInfo.UseShellExecute = true;
			// The relative path resolves against the current working directory, so the script is
			// found only when that directory contains the tools folder.
			process.StartInfo.FileName = @"tools\EventViewerScraper\CollectFanalabEvents.bat";
			process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

			try
			{
				// Start the process
				process.Start();

				// Wait for the process to exit
				process.WaitForExit();

				// Close the process
				process.Close();
			}
			catch (Exception ex)
			{
				// A failure is only logged, so collection goes on without the event records.
				Log("UtilLogger::PrivateScrapeEventViewer | Log.Start()() Failed! " + ex.Message.ToString());
			}
		}
	}
}
