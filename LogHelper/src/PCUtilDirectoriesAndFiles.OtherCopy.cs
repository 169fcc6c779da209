/*
 * Wraps file, folder, text-line, timestamp and version operations so that most failures come back
 * as a false result instead of an exception, with the reason traced under the DIRECTORY level.
 * Results are handed back through ref or out parameters, and a ref parameter keeps its incoming
 * value when the call fails. FileExists and PathExists trace only when the item is missing, and
 * WriteProtection relies on FileExists. ReadLineFromFileContent and ReplaceLineFromFileContent
 * both load the whole file through ReadFileContentToString before scanning it line by line.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;


namespace LogHelper
{
    public static class PCUtilDirectoriesAndFiles
    {
        //redefine own ReadOnly procedure because IsReadOnly atttribute get toggled randomly 
        // therefore the IsReadOnly flag should never set
        public static bool WriteProtection(bool set, string path)
        {

            // Create a new FileInfo object.
            FileInfo fInfo = new FileInfo(path);

            // Check if file exists
            if (FileExists(path) == true)
            {
                // Set to ReadOnly True or False
                if (set)
                {
                    // Set to ReadOnly
                    fInfo.IsReadOnly = true;
                    fInfo.Attributes = fInfo.Attributes;
                }
                else
                {
                    // Unset ReadOnly
                    fInfo.IsReadOnly = false;
                    fInfo.Attributes = fInfo.Attributes;
                }
                // True means the flag was written as asked; an error while writing it, such as
                // denied access, is not caught here and reaches the caller. A missing file returns
                // false below, after FileExists has traced it.
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false when Dest already exists and Overwrite is false, and also when Source is
        /// missing or either path is invalid.
        /// </summary>
        public static bool Copy(string Source, string Dest, bool Overwrite)
        {
            try
            {
                File.Copy(Source, Dest, Overwrite);
            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::Copy | File.Copy Failed! " + e.Message.ToString());
                return false;
            }
            return true;
        }


        public static bool Delete(string Source)
        {
            try
            {
                // Attributes are cleared first so that a read-only file can be deleted.
                // SetAttributes throws for a missing file, so deleting a file that is not there
                // returns false.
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

        public static bool CreateDirectory(string Dir)
        {
            try
            {
                // Creates any missing parent folders as well, and succeeds without change when the
                // folder already exists.
                Directory.CreateDirectory(Dir);
            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::CreateDirectory | Directory.CreateDirectory Failed! " + Dir + " " + e.Message.ToString());
                return false;
            }
            return true;
        }


        public static bool DeleteDirectory(string Dir)
        {
            try
            {
                // Deletes recursively with all contents; a missing folder throws, so the method
                // returns false.
                Directory.Delete(Dir, true);
            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::DeleteDirectory | Directory.Delete Failed! " + Dir + " " + e.Message.ToString());
                return false;
            }
            return true;
        }


        public static bool CreateFile(string NewFile)
        {
            try
            {
                // An existing file is truncated to zero length. Closing right away releases the
                // handle, so the file can be opened again at once.
                File.Create(NewFile).Close(); 
            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::CreateFile | File.Create Failed! " + NewFile + " " + e.Message.ToString());
                return false;
            }
            return true;
        }

        public static bool PathExists(string Path)
        {
            if(Directory.Exists(Path) == false)
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::Exists | " + Path + " does not exist");
                return false;
            }
            else
            {
                return true;
            }
        }

        public static bool IsPathEmpty(string Path)
        {
            // Counts files only, so a folder holding only subfolders is reported empty. A missing
            // folder throws out of this method, because nothing here catches the exception.
            if(Directory.GetFiles(Path).Length == 0)
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::IsPathEmpty | " + Path + " is Empty");
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool FileExists(string Path)
        {
            if (File.Exists(Path) == false)
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::FileExists | " + Path + " does not exist");
                return false;
            }
            else
            {
                return true;
            }   
        }

        public static bool GetFiles(string Path, string TargetFile, ref string[] Files)
        {
            try
            {
                // TargetFile is a search pattern such as *.xml, matched in Path only and not in
                // subfolders. No match gives an empty array and still returns true, while Files
                // keeps its old value when the call throws.
                Files = Directory.GetFiles(Path, TargetFile);
            }
            catch (Exception)
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::GetFiles | " + TargetFile + " not found in " + Path);
                return false;
            }

            return true;
        }

        public static bool GetFileName(string FilePath, ref string Name)
        {
            try
            {
                // Keeps the part after the last separator, so C:\a\b.txt gives b.txt, and a path
                // ending in a separator gives an empty string.
                Name = Path.GetFileName(FilePath);
            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::GetFileName | " + FilePath + " not found " + e.Message.ToString());
                return false;
            }

            return true;
        }

        public static bool GetCreationTime(string Path, ref DateTime Date)
        {
            try
            {
                DateTime nowLocal = System.DateTime.Now;
                // The local offset is taken from the current time (now minus its UTC form) and
                // added to the UTC last-write time. At UTC+2, a file last written at 22:30 UTC
                // becomes 00:30 local, and Date then keeps only the next day's date.
                TimeSpan nowLocalOffsetUTC = nowLocal - nowLocal.ToUniversalTime();
                DateTime lastModifiedDateTime = File.GetLastWriteTimeUtc(Path) + nowLocalOffsetUTC;

                Date = lastModifiedDateTime.Date;

            }
            catch (Exception)
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::GetCreationTime | " + Path + " not found");
                return false;
            }

            return true;
        }

        public static bool GetUpdateTime(string Path, ref DateTime Date)
        {
            try
            {
                DateTime nowLocal = System.DateTime.Now;
                TimeSpan nowLocalOffsetUTC = nowLocal - nowLocal.ToUniversalTime();
                DateTime lastModifiedDateTime = File.GetLastWriteTimeUtc(Path) + nowLocalOffsetUTC;

                // Uses the same local conversion as GetCreationTime, but keeps the time of day.
                Date = lastModifiedDateTime;

            }
            catch (Exception)
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::GetCreationTime | " + Path + " not found");
                return false;
            }

            return true;
        }
        public static bool GetLastWriteTime(string Path, ref string Date)
        {
            try
            {
                DateTime lastModifiedDateTime = File.GetLastWriteTime(Path);

                // GetLastWriteTime already gives local time, and the text uses the current
                // culture's default date and time format.
                Date = lastModifiedDateTime.ToString();
            }
            catch (Exception)
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::GetLastWriteTime | " + Path + " not found");
                return false;
            }

            return true;
        }

        public static bool ReadFileContentToString(string FilePath,ref string FileString)
        {
            try
            {
                // StreamReader detects the encoding from a byte order mark and otherwise reads
                // UTF-8. FileString is left unchanged when reading fails.
                using (StreamReader sr = new StreamReader(FilePath))
                {
                    FileString = sr.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::ReadFileContentToString | " + e.Message.ToString() + " " + FilePath);
                return false;
            }
            return true;
        }

        public static bool ReadLineFromFileContent(string FilePath, string SearchString, ref string FoundString)
        {

            string FileString = "";
            // When the read fails, the method returns false and FoundString keeps the value it
            // came in with.
            if (!ReadFileContentToString(FilePath, ref FileString))
            {
                return false;
            }

            StringReader reader = new StringReader(FileString);

            while (true)
            {
                String line = reader.ReadLine();
                if (line == null)
                {
                    break;
                }

                if (line.Contains(SearchString))
                {
                    // Every matching line overwrites the previous one, so the last line containing
                    // SearchString wins; the match is case-sensitive.
                    FoundString = line;
                }

            }


            reader.Close();
            return true;
        }

        public static bool ReplaceLineFromFileContent(string FilePath, string OldString, string NewString)
        {

            string FileString = "";
            string NewFileString = "";
            if (!ReadFileContentToString(FilePath, ref FileString))
            {
                return false;
            }

            StringReader reader = new StringReader(FileString);

            while (true)
            {
                String line = reader.ReadLine();
                if (line == null)
                {
                    break;
                }

                // A line that merely contains OldString is replaced whole by NewString, and every
                // matching line is replaced, not just the first.
                if (line.Contains(OldString))
                {
                    line = NewString;
                }

                // Each line is rebuilt with Environment.NewLine, so the written file ends in a
                // line break and its line endings become uniform.
                NewFileString += line + Environment.NewLine;

            }
            reader.Close();

            try
            {
                File.WriteAllText(FilePath, string.Empty);
                File.WriteAllText(FilePath, NewFileString);

            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.DIRECTORY, "PCUtilDirectories::ReadFileContentToString | " + e.Message.ToString() + " " + FilePath);
                return false;
            }
            return true;

        }
        public static bool FileVersionGet(string FilePath, out string version)
        {
            try
            {
                FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(FilePath);
                version = myFileVersionInfo.FileVersion;
            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR | LOG_LEVEL.DIRECTORY, "PCUtilDirectories::FileVersionGet" + FilePath + " " + e.Message.ToString());
                // On failure, version is set to "0" rather than left null.
                version = "0";
                return false;
            }
            return true;
        }

        public static bool ConfigVersionGet(string FilePath, out string configVersion)
        {
            try
            {                
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched while loading.
                doc.XmlResolver = null;
                doc.Load(FilePath);
                // Reads the Version attribute of the top-level Settings element. A missing element
                // or attribute throws a NullReferenceException, which the catch turns into "0" and
                // false.
                XmlAttribute attribute = doc.SelectSingleNode("Settings").Attributes["Version"];
                configVersion = attribute.Value;
            }
            catch (Exception e)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR | LOG_LEVEL.DIRECTORY, "PCUtilDirectories::ConfigVersionGet" + FilePath + " " + e.Message.ToString());
                configVersion = "0";
                return false;
            }

            return true;
        }




        public static bool FileNameValid(string FileName)
        {

            string invalidChars = new string(Path.GetInvalidFileNameChars());
            // The invalid characters are escaped and placed in one character class, so a single
            // match anywhere rejects the name. The empty string is also rejected, and a null name
            // makes IsMatch throw.
            Regex containsABadCharacter = new Regex("[" + Regex.Escape(invalidChars) + "]");
            if (String.Empty == FileName || containsABadCharacter.IsMatch(FileName))
            {
                return false;
            }
            else
            {
                return true;
            }

        }
        public static string GetVersion()
        {
            FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
            string productVersion = "V" + myFileVersionInfo.FileVersion;

            return productVersion;

        }
    }
}
