using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FirmwareUnzipHelper
{
    internal class Program
    {
        static int Main(string[] args)
        {
            string tempDir = Path.Combine(Environment.GetEnvironmentVariable("PUBLIC") + @"\Jalnerio\Firmware", "Temp"); // where DalviDex downloads the firmware files
            string fwDir = @"C:\Program Files\Jalnerio\Jalnerio Wheel\fw";
            string prevDir = @"C:\Program Files\Jalnerio\Jalnerio Wheel\fw\PreviousFirmwares\4";

            try
            {
                if (!Directory.Exists(tempDir))
                {
                    return 2; // temp folder missing
                }

                if (!Directory.Exists(fwDir))
                {
                    return 2; // target fw folder missing
                }

                // Ensure previous firmwares directory exists
                if (!Directory.Exists(prevDir))
                {
                    Directory.CreateDirectory(prevDir);
                }

                // Build list of all files in temp (relative paths)
                List<string> tempFiles = Directory.GetFiles(tempDir, "*", SearchOption.AllDirectories)
                    .Select(f => Path.GetRelativePath(tempDir, f)).ToList();

                // Move existing matching files from fw to previous
                foreach (var rel in tempFiles)
                {
                    var pathInFw = Path.Combine(fwDir, rel);
                    var destInPrev = Path.Combine(prevDir, rel);
                    if (File.Exists(pathInFw))
                    {
                        // Ensure parent directories in dest exist
                        Directory.CreateDirectory(Path.GetDirectoryName(destInPrev)!);

                        // Remove ReadOnly attribute if set, so we can move
                        var attributes = File.GetAttributes(pathInFw);
                        if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                        {
                            File.SetAttributes(pathInFw, attributes & ~FileAttributes.ReadOnly);
                        }
                        // Move file to previous folder (overwrite if exists)
                        File.Move(pathInFw, destInPrev, true);
                    }
                }

                // Copy all temp files into fw recursively (overwrite)
                foreach (var rel in tempFiles)
                {
                    var src = Path.Combine(tempDir, rel);
                    var dest = Path.Combine(fwDir, rel);
                    if (File.Exists(src))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(dest)!);

                        // If dest exists and is ReadOnly, remove attribute before copying
                        if (File.Exists(dest))
                        {
                            var attrs = File.GetAttributes(dest);
                            if ((attrs & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                            {
                                File.SetAttributes(dest, attrs & ~FileAttributes.ReadOnly);
                            }
                        }

                        File.Copy(src, dest, true);

                        // Special-case versions.xml: copy and mark read-only in the target
                        if (string.Equals(Path.GetFileName(dest), "versions.xml", StringComparison.OrdinalIgnoreCase))
                        {
                            File.SetAttributes(dest, File.GetAttributes(dest) | FileAttributes.ReadOnly);
                        }
                        else
                        {
                            // Ensure other copied files are not left read-only
                            var newAttrs = File.GetAttributes(dest);
                            if ((newAttrs & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                            {
                                File.SetAttributes(dest, newAttrs & ~FileAttributes.ReadOnly);
                            }
                        }
                    }
                }

                return 0;
            }
            catch (Exception)
            {
                return 2;
            }
        }
    }
}
