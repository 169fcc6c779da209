/*
 * Wraps common file and folder operations in static helpers that mostly turn exceptions into a
 * false return instead of throwing, and pass results back through ref or out parameters. The
 * line-oriented helpers build on ReadFileContentToString. ReadLineFromFileContent and
 * ReplaceLineFromFileContent load the whole file into a string first and then walk it line by
 * line. The version helpers read either the Version attribute of a Settings XML root or the
 * file-version resource of a binary. No state is shared between calls, so the methods can be used
 * in any order.
 */
using DalviDex;
using LogHelper;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;

namespace GameControlService.Features
{
    public static class PCUtilDirectoriesAndFiles
    {
        /// <summary>
        /// Sets or clears the read-only flag through FileInfo and always returns true. Nothing here
        /// catches errors, so a missing file or denied access reaches the caller as an exception.
        /// </summary>
        public static bool WriteProtection(bool set, string path)
        {
            var file = new FileInfo(path);

            if (set)
            {
                file.IsReadOnly = true;

                file.Attributes = file.Attributes;
            }
            else
            {
                file.IsReadOnly = false;

                file.Attributes = file.Attributes;
            }

            return true;
        }

        /// <summary>
        /// Any failure returns false, including Dest already existing while Overwrite is false, so
        /// callers cannot tell the causes apart.
        /// </summary>
        public static bool Copy(string Source, string Dest, bool Overwrite)
        {
            try
            {
                File.Copy(Source, Dest, Overwrite);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Resets every attribute (read-only, hidden, system and so on) to Normal. A path that is
        /// not an existing file, including a directory, yields false.
        /// </summary>
        public static bool ClearAttributes(string Path)
        {
            try
            {
                if (!File.Exists(Path))
                {
                    return false;
                }

                File.SetAttributes(Path, FileAttributes.Normal);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Attributes are cleared first because File.Delete refuses read-only files. If Source does
        /// not exist, SetAttributes throws and the method returns false.
        /// </summary>
        public static bool Delete(string Source)
        {
            try
            {
                File.SetAttributes(Source, FileAttributes.Normal);
                File.Delete(Source);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Also creates every missing parent folder, and an already existing directory counts as
        /// success.
        /// </summary>
        public static bool CreateDirectory(string Dir)
        {
            try
            {
                Directory.CreateDirectory(Dir);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes the folder recursively with all its contents. Any failure, such as a missing
        /// folder or a file still in use, ends in false.
        /// </summary>
        public static bool DeleteDirectory(string Dir)
        {
            try
            {
                Directory.Delete(Dir, true);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Close releases the handle at once so the new empty file can be opened elsewhere. An
        /// existing file at that path is truncated to zero length.
        /// </summary>
        public static bool CreateFile(string NewFile)
        {
            try
            {
                File.Create(NewFile).Close();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public static bool PathExists(string Path)
        {
            return Directory.Exists(Path);
        }

        /// <summary>
        /// Counts only files directly inside Path, so a folder holding just subfolders reports
        /// empty. A missing folder throws DirectoryNotFoundException to the caller.
        /// </summary>
        public static bool IsPathEmpty(string Path)
        {
            return Directory.GetFiles(Path).Length == 0;
        }

        public static bool FileExists(string Path)
        {
            return File.Exists(Path);
        }

        /// <summary>
        /// TargetFile is a search pattern with * and ? wildcards, e.g. "*.xml". Files stays
        /// unchanged when the folder is missing or the search fails.
        /// </summary>
        public static bool GetFiles(string Path, string TargetFile, ref string[] Files)
        {
            try
            {
                if (!Directory.Exists(Path))
                {
                    return false;
                }

                Files = Directory.GetFiles(Path, TargetFile).Concat(FilesBeside(Path, TargetFile)).ToArray();
            }
            catch (Exception)
            {
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Works like the overload above, but SearchOption.AllDirectories also walks every
        /// subfolder.
        /// </summary>
        public static bool GetFiles(string Path, string TargetFile, SearchOption searchOption, ref string[] Files)
        {
            try
            {
                if (!Directory.Exists(Path))
                {
                    return false;
                }

                Files = Directory.GetFiles(Path, TargetFile, searchOption).Concat(FilesBeside(Path, TargetFile)).ToArray();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// On Linux '\' separates no folders, so a file written as Dir + "\" + name lies beside
        /// Dir under that whole name: these are listed with Dir's own files (none on Windows).
        /// </summary>
        private static string[] FilesBeside(string Dir, string TargetFile)
        {
            string Parent = System.IO.Path.GetDirectoryName(Dir);
            return System.IO.Path.DirectorySeparatorChar == '\\' || string.IsNullOrEmpty(Parent) ? new string[0]
                : Directory.GetFiles(Parent, TargetFile).Where(f => f.StartsWith(Dir + "\\", StringComparison.Ordinal)).ToArray();
        }

        /// <summary>
        /// The file name after the last '/' or '\' (so also after the "\" joins that on Linux are
        /// part of a name, see FilesBeside), e.g. Dir/3_1\Race.pws gives Race.pws.
        /// </summary>
        public static string LeafName(string FilePath)
        {
            return System.IO.Path.GetFileName(FilePath).Split('\\').Last();
        }

        /// <summary>
        /// Strips the folder part, e.g. C:\Games\cfg\a.xml gives a.xml, but only for a file that
        /// exists.
        /// </summary>
        public static bool GetFileName(string FilePath, ref string Name)
        {
            try
            {
                if (!File.Exists(FilePath))
                {
                    return false;
                }

                Name = LeafName(FilePath);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Takes the last-write time in UTC, shifts it by the local offset and keeps only the date.
        /// For example, at UTC+2 a write at 23:30 UTC becomes 01:30 the next day, so Date is that
        /// next day at midnight.
        /// </summary>
        public static bool GetCreationTime(string Path, ref DateTime Date)
        {
            try
            {
                if (!File.Exists(Path))
                {
                    return false;
                }

                var currentTime = DateTime.Now;
                // The offset is taken from the current moment, not from the write time, so a write
                // from before a daylight-saving change is shifted by today's offset.
                var offset = currentTime - currentTime.ToUniversalTime();
                var localFileUpdateTime = File.GetLastWriteTimeUtc(Path) + offset;
                Date = localFileUpdateTime.Date;

            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Computes the same value as GetCreationTime: the local calendar date of the last write.
        /// </summary>
        public static bool GetUpdateTime(string Path, ref DateTime Date)
        {
            try
            {
                if (!File.Exists(Path))
                {
                    return false;
                }

                var currentTime = DateTime.Now;
                var offset = currentTime - currentTime.ToUniversalTime();
                var localFileUpdateTime = File.GetLastWriteTimeUtc(Path) + offset;
                Date = localFileUpdateTime.Date;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Formats the local last-write time with the current culture's default pattern, so the
        /// text differs between machines with different regional settings.
        /// </summary>
        public static bool GetLastWriteTime(string Path, ref string Date)
        {
            try
            {
                if (!File.Exists(Path))
                {
                    return false;
                }

                var currentTime = File.GetLastWriteTime(Path);
                Date = currentTime.ToString();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the whole file in one go. StreamReader detects the encoding from a byte-order mark
        /// and otherwise assumes UTF-8.
        /// </summary>
        public static bool ReadFileContentToString(string FilePath, ref string FileString)
        {
            try
            {
                if (!File.Exists(FilePath))
                {
                    return false;
                }

                using (var sr = new StreamReader(FilePath))
                {
                    FileString = sr.ReadToEnd();
                    sr.Close();
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Scans every line and keeps the last one that contains SearchString, using an ordinal,
        /// case-sensitive match. When nothing matches, FoundString is left unchanged and the method
        /// still returns true.
        /// </summary>
        public static bool ReadLineFromFileContent(string FilePath, string SearchString, ref string FoundString)
        {
            if (!File.Exists(FilePath))
            {
                return false;
            }

            var buffer = "";

            // If the read fails, buffer stays empty and the scan below sees no lines.
            ReadFileContentToString(FilePath, ref buffer);

            var reader = new StringReader(buffer);

            while (true)
            {
                var line = reader.ReadLine();

                if (line == null)
                {
                    break;
                }

                if (line.Contains(SearchString))
                {
                    FoundString = line;
                }
            }

            reader.Close();

            return true;
        }

        /// <summary>
        /// Loads the file as XML and reads the Version attribute of the root Settings element, e.g.
        /// &lt;Settings Version="3"&gt; gives "3". A missing file returns true with configVersion
        /// null. A parse error, or a missing element or attribute, is logged and gives "0" with
        /// false.
        /// </summary>
        public static bool ConfigVersionGet(string FilePath, out string configVersion)
        {
            string ver = null;

            try
            {
                if (File.Exists(FilePath))
                {
                    var xdoc = new XmlDocument();
                    xdoc.Load(FilePath);
                    ver = xdoc.SelectSingleNode("Settings").Attributes["Version"].Value;
                }
            }
            catch (Exception exe)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCUtilDirectories::ConfigVersionGet" + FilePath + " " + exe.Message);

                configVersion = "0";
                return false;
            }

            configVersion = ver;

            return true;
        }

        /// <summary>
        /// Rebuilds the file line by line and replaces any whole line containing OldString with
        /// NewString; e.g. OldString "Port=" turns the line "Port=80" into NewString in full. Every
        /// output line ends with Environment.NewLine, so the file always gains a trailing line
        /// break and mixed line endings become uniform.
        /// </summary>
        public static bool ReplaceLineFromFileContent(string FilePath, string OldString, string NewString)
        {
            var buffer = "";
            var newBuffer = "";

            if (!File.Exists(FilePath))
            {
                return false;
            }

            if (!ReadFileContentToString(FilePath, ref buffer))
            {
                return false;
            }

            var stringReade = new StringReader(buffer);

            while (true)
            {
                var lines = stringReade.ReadLine();

                if (lines == null)
                {
                    break;
                }

                if (lines.Contains(OldString))
                {
                    lines = NewString;
                }

                newBuffer += lines + Environment.NewLine;
            }

            stringReade.Close();

            try
            {
                File.WriteAllText(FilePath, string.Empty);
                File.WriteAllText(FilePath, newBuffer);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the version resource of a binary. A missing file gives "0" and false, while a file
        /// without a version resource returns true with version possibly null.
        /// </summary>
        public static bool FileVersionGet(string FilePath, out string version)
        {
            try
            {
                var myFileVersionInfo = FileVersionInfo.GetVersionInfo(FilePath);
                version = myFileVersionInfo.FileVersion;
            }
            catch (Exception)
            {
                version = "0";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a regex character class from the OS's invalid file-name characters, escaped so
        /// none of them acts as a regex token. For example, "log:1.txt" is rejected because of ':',
        /// and "" is rejected outright.
        /// </summary>
        public static bool FileNameValid(string FileName)
        {
            var invalidChars = new string(Path.GetInvalidFileNameChars());
            var containsABadCharacter = new Regex("[" + Regex.Escape(invalidChars) + "]");

            if (string.Empty == FileName || containsABadCharacter.IsMatch(FileName))
                return false;
            return true;
        }

        public static string GetVersion()
        {
            var myFileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

            return "V" + myFileVersionInfo.FileVersion;
        }
    }
}
