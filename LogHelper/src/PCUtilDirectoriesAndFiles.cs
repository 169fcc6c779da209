/*
 * Wraps common file, directory, version and text-file operations so that each returns a success
 * flag instead of throwing, and logs problems through LOGGER.Trace at the DIRECTORY level. Most
 * methods catch every exception, write its message and return false, and they hand results back
 * through ref or out parameters. IsPathEmpty and the line helpers break that pattern. GetVersion
 * also supplies APP.APP_VERSION when APP is first used.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;

namespace LogHelper
{
    public static class PCUtilDirectoriesAndFiles
    {
        /// <summary>
        /// This function will load or unload the write protection on a file
        /// </summary>
        /// <param name="set">set or unset</param>
        /// <param name="path">path to file</param>
        /// <returns>false if file not found, true otherwise</returns>
        public static bool WriteProtection(Boolean set, String path)
        {
            // The FileInfo is made before the existence check, so a null or malformed path throws
            // here rather than returning false.
            FileInfo AFile = new FileInfo(path);

            // FileExists logs a missing file before this method returns false.
            if (FileExists(path))
            {
                if (set == true)
                {
                    // Setting IsReadOnly writes the read-only attribute to disk at once and keeps
                    // other attributes, such as hidden.
                    AFile.IsReadOnly = true;
                    AFile.Attributes = AFile.Attributes;
                }
                else
                {
                    AFile.IsReadOnly = false;
                    AFile.Attributes = AFile.Attributes;
                }
                // An error while changing the attribute is not caught and reaches the caller.
                return true;
            }
            return false;
        }

        /// <summary>
        /// This function wraps the File.Copy operation. Error is logged and function returns false on error.
        /// </summary>
        /// <param name="Source">Source file</param>
        /// <param name="Dest">Destination file</param>
        /// <param name="Overwrite">Overwrite on or off</param>
        /// <returns>False on error</returns>
        public static bool Copy(String Source, String Dest, bool Overwrite)
        {
            try
            {
                // With Overwrite false an existing Dest raises IOException, and a read-only Dest
                // fails even with Overwrite true; both cases end as false.
                File.Copy(Source, Dest, Overwrite);
            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::Copy | File.Copy Failed! " + e.Message.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// This function wraps the File.Delete operation. Error is logged and function returns false on error.
        /// </summary>
        /// <param name="Source">File</param>
        /// <returns>False on error</returns>
        public static bool Delete(String Source)
        {
            try
            {
                // Clearing the attributes first lets read-only files be deleted, since File.Delete
                // refuses them. It also means a missing file fails here with FileNotFoundException
                // and returns false, although File.Delete alone ignores missing files.
                File.SetAttributes(Source, FileAttributes.Normal);
                File.Delete(Source);
            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::Delete | File.Delete Failed! " + e.Message.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Create a directory from given path
        /// </summary>
        /// <param name="Dir"></param>
        /// <returns>false on error</returns>
        public static bool CreateDirectory(string Dir)
        {
            try
            {
                // Creates any missing parent folders, and succeeds when the folder already exists.
                Directory.CreateDirectory(Dir);
            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::CreateDirectory | Directory.CreateDirectory Failed! " + Dir + " " + e.Message.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Delete a directory from given path
        /// </summary>
        /// <param name="Dir"></param>
        /// <returns>false on error</returns>
        public static bool DeleteDirectory(string Dir)
        {
            try
            {
                // The delete is recursive, so files and subfolders go too. A missing folder throws
                // DirectoryNotFoundException and returns false, and a read-only file inside can
                // make the delete fail after other entries are already gone.
                Directory.Delete(Dir, true);
            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::DeleteDirectory | Directory.Delete Failed! " + Dir + " " + e.Message.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Create a file from given path 
        /// </summary>
        /// <param name="NewFile"></param>
        /// <returns>False on error</returns>
        public static bool CreateFile(string NewFile)
        {
            try
            {
                // File.Create truncates an existing file to zero length; Close releases the handle
                // at once so others can open the file.
                File.Create(NewFile).Close();
            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::CreateFile | File.Create Failed! " + NewFile + " " + e.Message.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// This function checks if the a given path / directory exists, in case of an error, it is logged.
        /// </summary>
        /// <param name="Path">path to check</param>
        /// <returns>false on error</returns>
        public static bool PathExists(string Path)
        {
            // Directory.Exists is false for files and for null, empty or invalid paths, so each of
            // these is logged and returns false.
            if (!(Directory.Exists(Path)))
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::Exists | " + Path + " does not exist");
                return false;
            }
            return true;
        }

        /// <summary>
        /// This function checks if a directory is empty
        /// </summary>
        /// <param name="Path">directory</param>
        /// <returns>true if empty</returns>
        public static bool IsPathEmpty(string Path)
        {
            string[] Files = new string[0];

            // There is no try block here, so a missing or inaccessible folder throws to the
            // caller. Only files count, so a folder that holds just subfolders is reported empty.
            Files = Directory.GetFiles(Path);

            if (Files.Length == 0)
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::IsPathEmpty | " + Path + " is Empty");
                return true;
            }
            return false;
        }

        /// <summary>
        /// This function checks if a file exists.
        /// </summary>
        /// <param name="Path"></param>
        /// <returns>false if not, true otherwise</returns>
        public static bool FileExists(string Path)
        {
            // File.Exists is false for directories and for null or invalid paths, so those are
            // also logged and return false.
            Boolean value = File.Exists(Path);

            if (!value)
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::FileExists | " + Path + " does not exist");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Check every file against a given filefilter, can also be a directory
        /// </summary>
        /// <param name="Path"></param>
        /// <param name="TargetFile"></param>
        /// <param name="Files"></param>
        /// <returns>returns false if  path or folder are not present</returns>
        public static bool GetFiles(string Path, string TargetFile, ref string[] Files)
        {
            try
            {
                // TargetFile is a search pattern, such as *.xml, matched in Path only and not in
                // its subfolders. On failure, Files keeps its previous contents.
                Files = Directory.GetFiles(Path, TargetFile);
            }
            catch (Exception)
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::GetFiles | " + TargetFile + " not found in " + Path);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Get the Filename if FilePath is not null
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="Name"></param>
        /// <returns>returns true if FilePath is valid</returns>
        public static bool GetFileName(string FilePath, ref string Name)
        {
            try
            {
                // Takes the text after the last separator: C:\a\b.txt gives b.txt, and a path
                // ending in a separator gives an empty name.
                Name = Path.GetFileName(FilePath);
            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::GetFileName | " + FilePath + " not found " + e.Message.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Get CreationTime
        /// </summary>
        /// <param name="Path"></param>
        /// <param name="Date"></param>
        /// <returns>error bool</returns>
        public static bool GetCreationTime(string Path, ref DateTime Date)
        {
            try
            {
                // Converts to local time using the offset between local time and UTC right now. At
                // UTC+2, a file written at 23:30 UTC reads as 01:30 local, so Date becomes the
                // following day. Despite the method's name, the value is the day of the last
                // write, not of creation.
                DateTime now = DateTime.Now;
                TimeSpan diff = now - now.ToUniversalTime();
                // A missing file does not throw: File.GetLastWriteTimeUtc returns its fixed
                // earliest default, so the method returns true with that time. Only bad paths
                // reach the catch.
                var LocalWriteDate = File.GetLastWriteTimeUtc(Path) + diff;
                // .Date drops the time of day, leaving local midnight.
                Date = LocalWriteDate.Date;
            }
            catch (Exception)
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::GetCreationTime | " + Path + " not found");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Get UpdateTime
        /// </summary>
        /// <param name="Path"></param>
        /// <param name="Date"></param>
        /// <returns>error bool</returns>
        public static bool GetUpdateTime(string Path, ref DateTime Date)
        {
            try
            {
                DateTime now = DateTime.Now;
                TimeSpan diff = now - now.ToUniversalTime();
                var LocalWriteDate = File.GetLastWriteTimeUtc(Path) + diff;
                // Uses the same conversion as GetCreationTime but keeps the time of day.
                Date = LocalWriteDate;
            }
            catch (Exception)
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::GetCreationTime | " + Path + " not found");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Return last write time
        /// </summary>
        /// <param name="Path"></param>
        /// <param name="Date"></param>
        /// <returns></returns>
        public static bool GetLastWriteTime(string Path, ref string Date)
        {
            try
            {
                // This is already local time; ToString formats it in the current culture, so the
                // text layout varies with machine settings.
                DateTime lastWriteTime = File.GetLastWriteTime(Path);
                Date = lastWriteTime.ToString();
            }
            catch (Exception)
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::GetLastWriteTime | " + Path + " not found");
                return false;
            }
            return true;
        }

        /// <summary>
        /// reads the content of a file into a string object
        /// </summary>
        /// <param name="FilePath">the path of the file to read</param>
        /// <param name="FileString">the string to read the file into</param>
        /// <returns>true if file was read into the string, false otherwise</returns>
        public static bool ReadFileContentToString(string FilePath, ref string FileString)
        {
            try
            {
                // StreamReader detects a byte-order mark and otherwise reads UTF-8; the using
                // block closes the file even when reading fails.
                using (StreamReader sr = new StreamReader(FilePath))
                {
                    FileString = sr.ReadToEnd();
                }
            }
            catch (Exception exception)
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::ReadFileContentToString | " + exception.Message.ToString() + " " + FilePath);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Lets you Search for a line in a file like SearchLine is searching for a Keyword
        /// </summary>

        public static bool ReadLineFromFileContent(string FilePath, string SearchString, ref string FoundString)
        {
            var fileContent = "";
            // A failed read is logged inside ReadFileContentToString and returns false, and
            // FoundString stays as it was passed in.
            if (!ReadFileContentToString(FilePath, ref fileContent))
                return false;
            var sourceAsStringReader = new StringReader(fileContent);
            string line;
            while ((line = sourceAsStringReader.ReadLine()) != null)
            {
                // The loop has no break, so the last matching line wins: searching Version= in
                // lines Version=1 and Version=2 yields Version=2. Contains is case-sensitive.
                if (line.Contains(SearchString))
                    FoundString = line;
            }
            sourceAsStringReader.Close();

            // Returns true once the file was read, whether or not a line was found, so callers must
            // compare FoundString with its earlier value.
            return true;
        }

        public static bool ReplaceLineFromFileContent(string FilePath, string OldString, string NewString)
        {
            var fileContent = "";
            var newlineVersion = "";
            if (!ReadFileContentToString(FilePath, ref fileContent))
                return false;
            var sourceAsStringReader = new StringReader(fileContent);
            string line;
            while ((line = sourceAsStringReader.ReadLine()) != null)
            {
                // The whole line is replaced, not just the matched text: OldString b in a line abc
                // turns that line into NewString.
                if (line.Contains(OldString))
                    line = NewString;
                // Every line, the last one included, gets Environment.NewLine, so the rewritten
                // file ends with a line break and any original line endings become the platform's.
                newlineVersion = newlineVersion + line + Environment.NewLine;
            }
            sourceAsStringReader.Close();
            try
            {
                File.WriteAllText(FilePath, string.Empty);
                File.WriteAllText(FilePath, newlineVersion);
            }
            catch (Exception exception)
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::ReadFileContentToString | " + exception.Message.ToString() + " " + FilePath);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the File Version and stores it in a referenced variable.
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="version"></param>
        /// <returns>unsuccessful if error occurs</returns>
        public static bool FileVersionGet(string FilePath, out string version)
        {
            try
            {
                // A missing file throws FileNotFoundException, which is caught below. A file
                // without a version resource gives a null FileVersion and still returns true.
                var myFileVersionInfo = FileVersionInfo.GetVersionInfo(FilePath);
                version = myFileVersionInfo.FileVersion;
            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR | LOG_LEVEL.DIRECTORY, "PCUtilDirectories::FileVersionGet" + FilePath + " " + e.Message.ToString());
                // The out parameter must be assigned on every path, so a failure yields 0.
                version = "0";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the config version stored in the config and stores it in a referenced variable.
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="configVersion"></param>
        /// <returns>unsuccessful if error occurs</returns>
        public static bool ConfigVersionGet(string FilePath, out string configVersion)
        {
            try
            {
                var doc = new XmlDocument();
                doc.Load(FilePath);

                // Selects the root element named Settings, so for <Settings Version="3">
                // configVersion becomes 3. A missing element or attribute leaves settingsNode or versionAttribute null, and
                // the resulting NullReferenceException is caught below.
                var settingsNode = doc.SelectSingleNode("Settings");
                var versionAttribute = settingsNode.Attributes["Version"];
                configVersion = versionAttribute.Value;
            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR | LOG_LEVEL.DIRECTORY, "PCUtilDirectories::ConfigVersionGet" + FilePath + " " + e.Message.ToString());
                configVersion = "0";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Check the validity of a filename
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns>valid true/ invalid false</returns>
        public static bool FileNameValid(string FileName)
        {
            //Check for illegal characters
            string invalidChars = new string(Path.GetInvalidFileNameChars());
            // Builds a character class of every invalid file-name character. On Windows these
            // include \ / : * ? " < > | and control characters, so a:b.txt is rejected.
            Regex invalidCharRegex = new Regex("[" + Regex.Escape(invalidChars) + "]");

            //Check for empty Filename
            if ((string.Empty == FileName) || (invalidCharRegex.IsMatch(FileName)))
            {
                // Reached for an empty name or one with any invalid character. A null name never
                // gets here, because IsMatch throws ArgumentNullException on it, and names made
                // only of spaces or dots pass.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the version number of this application
        /// </summary>
        /// <returns>version number</returns>
        public static String GetVersion()
        {
            System.Diagnostics.FileVersionInfo versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            return "V" + versionInfo.FileVersion;
        }
    }
}
