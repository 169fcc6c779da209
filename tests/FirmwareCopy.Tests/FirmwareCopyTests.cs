/*
 * Runs FirmwareCopy.dll as its own dotnet process, in a new temporary working folder with PUBLIC
 * set, and then checks its exit code and the files it leaves behind. At() places each fixed
 * Windows path under that working folder. The tests cover a full copy, which must exit 0, and a
 * missing Temp or fw folder, which must exit 2 and leave the files as they were. Dispose clears
 * file attributes before deleting the working folder, because the copy makes some files read-only.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace FirmwareCopyTests
{
    // FirmwareCopy works on fixed C:\ paths and on the Temp folder of %PUBLIC%\Jalnerio\Firmware; on
    // Linux each is one directory literally named so, under the working folder it is started in.
    public class FirmwareCopyTests : IDisposable
    {
        /// <summary>
        /// Built from the same text as the PUBLIC value that Run passes, plus \Jalnerio\Firmware,
        /// so it points at the folder the program reads.
        /// </summary>
        private static readonly string TempDir = Path.Combine(@"C:\Users\Public\Jalnerio\Firmware", "Temp");
        private const string FwDir = @"C:\Program Files\Jalnerio\Jalnerio Wheel\fw";
        /// <summary>
        /// The run is expected to create this PreviousFirmwares subfolder for the files it
        /// replaces.
        /// </summary>
        private const string PrevDir = @"C:\Program Files\Jalnerio\Jalnerio Wheel\fw\PreviousFirmwares\4";

        private readonly string m_Work = Directory.CreateTempSubdirectory("fwcopy").FullName;

        public void Dispose()
        {
            // versions.xml ends up read-only, so every file is reset to Normal before the
            // recursive delete.
            foreach (var f in Directory.GetFiles(m_Work, "*", SearchOption.AllDirectories))
                File.SetAttributes(f, FileAttributes.Normal);
            Directory.Delete(m_Work, true);
        }

        /// <summary>
        /// On Linux, a "C:\..." string is not a rooted path, so Path.Combine appends it to m_Work.
        /// For example, FwDir becomes m_Work/"C:\Program Files\...\fw".
        /// </summary>
        private string At(string dir, string rel = "") => Path.Combine(m_Work, dir, rel);

        private void Write(string dir, string rel, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(At(dir, rel)));
            File.WriteAllText(At(dir, rel), text);
        }

        private int Run()
        {
            var dll = Path.Combine(AppContext.BaseDirectory, "FirmwareCopy.dll");
            var psi = new ProcessStartInfo("dotnet", "\"" + dll + "\"") { WorkingDirectory = m_Work };
            psi.Environment["PUBLIC"] = @"C:\Users\Public";
            using var p = Process.Start(psi);
            // Waits at most 60 s for the process, so a hung copy fails the test instead of
            // stalling the run.
            Assert.True(p.WaitForExit(60000));
            return p.ExitCode;
        }

        [Fact]
        public void ReplacedFilesMoveToPrevious_TempFilesCopiedIn_VersionsXmlReadOnly()
        {
            Write(TempDir, "wheel.bin", "new wheel");
            Write(TempDir, "versions.xml", "<v>2</v>");
            Write(TempDir, Path.Combine("rim", "rim.bin"), "new rim");
            Write(FwDir, "wheel.bin", "old wheel");
            Write(FwDir, "base.bin", "untouched");
            // The old file is made read-only to check that it is still replaced and that the new
            // copy is left writable.
            File.SetAttributes(At(FwDir, "wheel.bin"), FileAttributes.ReadOnly);

            Assert.Equal(0, Run());

            Assert.Equal("old wheel", File.ReadAllText(At(PrevDir, "wheel.bin")));
            // Only files that Temp replaces are moved to PreviousFirmwares; base.bin, which Temp
            // does not contain, stays in fw untouched.
            Assert.False(File.Exists(At(PrevDir, "base.bin")));
            Assert.Equal("new wheel", File.ReadAllText(At(FwDir, "wheel.bin")));
            Assert.Equal("new rim", File.ReadAllText(At(FwDir, Path.Combine("rim", "rim.bin"))));
            Assert.Equal("untouched", File.ReadAllText(At(FwDir, "base.bin")));
            Assert.True(File.GetAttributes(At(FwDir, "versions.xml")).HasFlag(FileAttributes.ReadOnly));
            Assert.False(File.GetAttributes(At(FwDir, "wheel.bin")).HasFlag(FileAttributes.ReadOnly));
        }

        [Fact]
        public void MissingTempFolder_ExitsTwo()
        {
            Write(FwDir, "wheel.bin", "old wheel");

            Assert.Equal(2, Run());
            // With no Temp folder, the existing firmware must not change.
            Assert.Equal("old wheel", File.ReadAllText(At(FwDir, "wheel.bin")));
        }

        [Fact]
        public void MissingFwFolder_ExitsTwo()
        {
            Write(TempDir, "wheel.bin", "new wheel");

            Assert.Equal(2, Run());
            // With no fw folder, nothing may be moved into PreviousFirmwares.
            Assert.False(Directory.Exists(At(PrevDir)));
        }
    }
}
