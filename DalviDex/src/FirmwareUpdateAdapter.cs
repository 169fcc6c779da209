/*
 * Keeps a firmware update pipeline on disk. It fetches a release manifest, versions.xml and
 * changelog.xml from a release or pre-release URL, downloads each listed firmware file into a
 * public folder, checks SHA-256 checksums, and then runs an elevated FirmwareCopy.exe helper.
 * Progress lives in a JSON tracker file that most steps reload and rewrite, so a later
 * CheckUpdateStatus call can pick up where a run stopped: copy, resume, retry, reset or report.
 * Callers drive it through convertAction, which uses a static CancellationTokenSource shared by
 * all instances, and they learn results through the static FirmwareUpdateEvent.
 */
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using DalviDex.Model;
using LogHelper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

namespace DalviDex
{
    /// <summary>
    /// The tracker file, the lock file, the static token and the static event are what separate
    /// instances share; everything else comes from field initializers.
    /// </summary>
    public class FirmwareUpdateAdapter
    {
        private bool IsDownloaded = false;
        /// <summary>
        /// Base URL for the release bucket. File names are appended by plain concatenation, so a
        /// configured value needs its trailing slash.
        /// </summary>
        private string ReleaseBucketUrl = System.Configuration.ConfigurationManager.AppSettings["FirmwareReleaseUrl"] ?? "https://fw-release.example/";
        /// <summary>
        /// Same for the pre-release bucket, chosen whenever preprod.json exists in the firmware
        /// folder.
        /// </summary>
        private string PreReleaseBucketUrl = System.Configuration.ConfigurationManager.AppSettings["FirmwarePreReleaseUrl"] ?? "https://fw-prerelease.example/";
        /// <summary>
        /// Static, so a subscriber receives events from every instance, including the short-lived
        /// ones FirmwareVersionAdapter creates; the payload is a FirwareUpdateInfoModel.
        /// </summary>
        public static event EventHandler<object>? FirmwareUpdateEvent;
        /// <summary>
        /// Working folder for downloaded files, the manifest XML files, the tracker, the lock file
        /// and the preprod.json switch.
        /// </summary>
        private string folderFilePath = Environment.GetEnvironmentVariable("PUBLIC") + @"\Jalnerio\Firmware";
        /// <summary>
        /// Holds all persisted update state; once it is deleted, the next status check starts again
        /// with a new manifest fetch.
        /// </summary>
        private string FirwareTrackerJsonPath = Environment.GetEnvironmentVariable("PUBLIC") + @"\Jalnerio\Firmware\fw_download_FirwareTracker.json";
        private string FileName = string.Empty;
        private string exePath = string.Empty;
        /// <summary>
        /// Number of retries allowed after a failed download before CheckUpdateStatus resets
        /// everything.
        /// </summary>
        private readonly int MaxRetryAttempts = 3;
        private Dictionary<string, string> FirmWearFilesList = new Dictionary<string, string>();
        private static object progressLock = new object();
        private static ManualResetEventSlim pauseEvent = new ManualResetEventSlim(true);
        /// <summary>
        /// Static token shared by all instances. convertAction replaces it for every action except
        /// StopDownloadProcess, which cancels whichever token is in the field at that moment.
        /// </summary>
        private static CancellationTokenSource cts = new CancellationTokenSource();
        private const string FirmwareDir = "C:\\Program Files\\Jalnerio\\Jalnerio Wheel\\fw\\";
        private string VersionFileName = "versions.xml";
        private string ChangeLogFileName = "changelog.xml";
        private string VersionFileUrl = string.Empty;
        private string ChangeLogUrl = string.Empty;
        public FirmwareUpdateAdapter(int? singlePartDownloadThreshold = null)
        {
        }
        public FirmwareUpdateAdapter(bool fromFirmwareVersion)
        {
        }
        public void convertAction(FirmwareUpdateActionModel updateActionType)
        {
            try
            {
                switch (updateActionType.UpdateAction)
                {
                    case FirmwareUpdateActionEnum.CheckUpdateStatus:
                        {
                            // A fresh token keeps a check that follows an earlier Stop from
                            // starting out already cancelled.
                            cts = new CancellationTokenSource();
                            CheckUpdateStatus();
                            break;
                        }
                    case FirmwareUpdateActionEnum.TriggerDownload:
                        cts = new CancellationTokenSource();
                        _ = TriggerDownload();
                        break;
                    case FirmwareUpdateActionEnum.StopDownloadProcess:
                        // Cancelling stops DownloadFileAsync at its next awaited read or write.
                        // CleanUpAndReset then deletes the tracker and the downloaded files and
                        // starts again with a status check.
                        cts.Cancel();
                        CleanUpAndReset();
                        break;
                    case FirmwareUpdateActionEnum.CheckUpdateAvaialable:
                        cts = new CancellationTokenSource();
                        CheckUpdateAvaialable();
                        break;
                    default:
                        break;
                }
            }

            catch (Exception ex)
            {

                _ = LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: UpdateFirwareAction :" + ex.ToString() + ex.InnerException, true);
            }
        }

        /// <summary>
        /// Chooses the next step from the persisted tracker. The checks run in a fixed order and
        /// the first match wins: expiry, copy done, downloaded but not copied, retries used up,
        /// retry pending, failed, download in progress, update available, and otherwise nothing
        /// available. A tracker without ReleaseInfo, either missing or just reset, leads to a new
        /// manifest fetch.
        /// </summary>
        private async Task CheckUpdateStatus()
        {
            try
            {
                FirwareTracker FirwareTracker = new FirwareTracker();
                FirwareTracker = LoadFirwareTracker();
                // ExpiryDate is set one day ahead when a manifest is stored, so an older tracker
                // is discarded and the folder cleaned. MinValue means no manifest was ever stored,
                // and that tracker is left alone.
                if (FirwareTracker.ExpiryDate != DateTime.MinValue && FirwareTracker.ExpiryDate < DateTime.Now)
                {
                    DeleteFirwareTrackerFile();
                    await CleanUpAsync();
                    FirwareTracker = new FirwareTracker();
                }
                // A fresh tracker after expiry has no ReleaseInfo, so it falls through to the
                // manifest fetch in the else branch.
                if (FirwareTracker != null && FirwareTracker?.ReleaseInfo != null)
                {
                    if (FirwareTracker.isCopyComplete)
                    {
                        ReportCopyComplete();
                        return;
                    }

                    // If previous update is successful but files were not copied, copy files now
                    if (FirwareTracker.IsDownloading == Status.Success && !FirwareTracker.isCopyComplete)
                    {
                        var copyResult = RunFirmwareCopy();
                        if (copyResult)
                        {
                            ReportCopyComplete();
                        }
                        return;
                    }

                    // Example: the first failure saves RetryCount 0, and each later check adds one
                    // through TriggerDownload. At 1, 2 and 3 a retry has already run three times,
                    // so the check that sees 3 resets instead.
                    if (FirwareTracker.isRetry && FirwareTracker.RetryCount >= MaxRetryAttempts)
                    {
                        await CleanUpAndReset();
                        return;
                    }

                    // If the download is in retry mode but hasn't started yet, start the download
                    else if (FirwareTracker.isRetry)
                    {
                        await TriggerDownload(isRetry: true);
                    }

                    //If the download has failed, clean up and restart the download
                    else if (FirwareTracker.IsFailed)
                    {
                        await CleanUpAndReset();
                        return;
                    }

                    // Normal flow: Resume download if necessary
                    else if (FirwareTracker.IsDownloading == Status.InProgress)
                    {
                      

                        // Example: a stored 3 is shown as 5 and a stored 45 stays 45, so a resumed
                        // bar never shows less than the 5 a new download starts at.
                        var prevProgress = FirwareTracker.ProgressPercentage < 10 ? 5 : FirwareTracker.ProgressPercentage; // adaptive progress
                        ReportAndSaveDownloadProgress(prevProgress);

                        // isRetry together with isResume selects the resume branch of
                        // TriggerDownload, which downloads the whole file list again from its
                        // first entry.
                        await TriggerDownload(isRetry: true, isResume: true);
                    }

                    else if (FirwareTracker.isUpdateAvailable)
                    {
                        ReportUpdateAvailable();
                    }

                    else
                    {
                        ReportNotAvailableUpdate();
                    }
                }
                // If no retry or download state found, proceed to check for updates
                else
                {
                    await CheckUpdateAvaialable();

                }
            }
            catch (Exception ex)
            {
                // A reset would fetch the manifest again, so a bad manifest, or versions.xml or changelog.xml
                // that cannot be fetched, gets the error report instead.
                if (ex.Message == "Invalid release.json" || ex is HttpRequestException)
                {
                    ReportDownloadError();
                }
                else if (ex.Message != "Failed to fetch release.json")
                {
                    await CleanUpAndReset();
                }
            }
        }
        /// <summary>
        /// Fetches the manifest and both XML files, then saves a freshly constructed tracker that
        /// holds the new ReleaseInfo and a one-day expiry. Failures become exceptions with fixed
        /// messages that CheckUpdateStatus matches by text, so changing those strings changes how
        /// they are handled.
        /// </summary>
        public async Task CheckUpdateAvaialable()
        {
            HttpResponseMessage jsonResponse = new HttpResponseMessage();
            FirwareTracker FirwareTracker = new FirwareTracker();
            using var httpClient = new HttpClient();
            FirmwareUpdateJsonModel releaseModel;
            try
            {
                // Fetch and parse the release.json file
                if (IsPreprodFilePresent())
                {
                    jsonResponse = await httpClient.GetAsync(PreReleaseBucketUrl + "release-fw.json");
                }
                else
                {
                    jsonResponse = await httpClient.GetAsync(ReleaseBucketUrl + "release-fw.json");
                }
            }
            catch (Exception)
            {
                // Network failures and non-success statuses both become the same message, which
                // CheckUpdateStatus handles silently.
                throw new Exception("Failed to fetch release.json");
            }
            if (!jsonResponse.IsSuccessStatusCode)
            {
                throw new Exception("Failed to fetch release.json");
            }

            string jsonContent = await jsonResponse.Content.ReadAsStringAsync();
            try { releaseModel = JsonConvert.DeserializeObject<FirmwareUpdateJsonModel>(jsonContent); }
            catch (JsonException) { releaseModel = null; } // not JSON: invalid, like an empty manifest

            if (releaseModel == null)
            {
                throw new Exception("Invalid release.json");
            }

            // Download versions.xml
            EnsureFolderExists(); // the files below are written into it before the tracker save creates it
            string localVersionPath = Path.Combine(folderFilePath, "versions.xml");
            if (IsPreprodFilePresent())
            {
                this.VersionFileUrl = this.PreReleaseBucketUrl + VersionFileName;
            }
            else
            {

                this.VersionFileUrl = this.ReleaseBucketUrl + VersionFileName;
            }
            var response = await httpClient.GetAsync(VersionFileUrl);
            // EnsureSuccessStatusCode throws HttpRequestException, which CheckUpdateStatus turns
            // into a download error report.
            response.EnsureSuccessStatusCode();

            using (var stream = await response.Content.ReadAsStreamAsync())
            using (var fileStream = new FileStream(localVersionPath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                // FileMode.Create overwrites the copy saved by any earlier check.
                await stream.CopyToAsync(fileStream);
            }

            string localChangeLogPath = Path.Combine(folderFilePath, "changelog.xml");
            if (IsPreprodFilePresent())
            {
                this.ChangeLogUrl = this.PreReleaseBucketUrl + ChangeLogFileName;
            }
            else
            {

                this.ChangeLogUrl = this.ReleaseBucketUrl + ChangeLogFileName;
            }
            var changeLogResponse = await httpClient.GetAsync(ChangeLogUrl);
            changeLogResponse.EnsureSuccessStatusCode();
            using (var stream = await changeLogResponse.Content.ReadAsStreamAsync())
            using (var fileStream = new FileStream(localChangeLogPath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                await stream.CopyToAsync(fileStream);
            }



            FirwareTracker.ReleaseInfo = releaseModel;
            // The flag starts false here; ReportUpdateAvailable or ReportAndSaveDownloadProgress
            // set it true later.
            FirwareTracker.isUpdateAvailable = false;
            FirwareTracker.ExpiryDate = DateTime.Now.AddDays(1);
            FirwareTracker.LatestVersion = string.Empty;
            FirwareTracker.InstalledVersion = string.Empty;
            SaveFirwareTracker(FirwareTracker);
            // Runs the elevated copy helper, which may show an elevation prompt, and then signals
            // listeners to start the firmware manager executable.
            RunFirmwareCopy();
            ReportStartFirmwaremanagerExe();

        }




        /// <summary>
        /// Triggers and manages the download process for the firmware files of the tracked release,
        /// guarded by a lock file and handling resume and retry.
        /// </summary>
        public async Task TriggerDownload(bool isRetry = false, bool isResume = false)

        {
            // The lock file allows one download at a time across instances and processes. Because
            // of FileShare.None, a second open throws IOException, and the outer catch returns
            // quietly.
            string lockFilePath = Path.Combine(folderFilePath, "jalnerio_Firware_update.lock");
            try
            {
                using (FileStream lockFileStream = new FileStream(lockFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
                {
                    try
                    {
                        // A byte-range lock on the first byte acts as a second guard. If it fails,
                        // another holder has the lock, so this call does nothing.
                        lockFileStream.Lock(0, 1);
                    }
                    catch (IOException)
                    {
                        return;
                    }

                    try
                    {

                        // A Stop that arrives before this point ends the call here; the finally
                        // still removes the lock file.
                        if (cts.Token.IsCancellationRequested)
                        {
                            return;
                        }
                        // Loading and then saving at once writes the tracker file, with default
                        // values if none existed, before any branch runs.
                        FirwareTracker FirwareTracker = LoadFirwareTracker();
                        SaveFirwareTracker(FirwareTracker);
                        // Start the download process
                        if (!isRetry)
                        {
                            FirwareTracker.IsDownloading = Status.InProgress; // Mark download as in progress
                            // ReportAndSaveDownloadProgress loads and saves its own copy of the
                            // tracker, so the save after it writes this in-memory object over that
                            // file.
                            ReportAndSaveDownloadProgress(5);


                            SaveFirwareTracker(FirwareTracker); // Save state

                            await DownloadFileAsync(FirwareTracker);
                        }
                        else if (isResume)
                        {

                            FirwareTracker.IsDownloading = Status.InProgress; // Mark download as in progress
                            await DownloadFileAsync(FirwareTracker);

                        }
                        else if (FirwareTracker.isRetry)
                        {
                            // RetryCount grows only on this in-memory object. It reaches disk when
                            // DownloadFileAsync saves the tracker after success or failure.
                            ReportAndSaveDownloadProgress(FirwareTracker.ProgressPercentage);
                            FirwareTracker.RetryCount++; // saved with the tracker; CheckUpdateStatus stops at MaxRetryAttempts
                            await DownloadFileAsync(FirwareTracker);
                        }
                        else
                        {
                            // A retry request when no retry is recorded leads to a full reset and
                            // a new status check.
                            await CleanUpAndReset();
                        }
                    }
                    finally
                    {
                        // Unlock and remove the lock file in a finally block to ensure it's always released
                        try
                        {
                            lockFileStream.Unlock(0, 1);
                        }
                        catch (IOException)
                        {
                            // Ignore exceptions during unlock
                        }

                        try
                        {
                            // The stream is closed before File.Delete because an open handle with
                            // FileShare.None blocks deletion on Windows.
                            lockFileStream.Close();
                            if (File.Exists(lockFilePath))
                            {
                                File.Delete(lockFilePath);
                            }
                        }
                        catch (IOException)
                        {
                            // Ignore file locking issues in finally block
                        }
                    }
                }
            }

            catch (IOException)
            {
                return;
            }
            catch (Exception ex)
            {
                await LogHelper.LogHelper.Instance.LogAsync($"[TriggerDownload] Unexpected error: {ex.Message}", false);
                // Publishes an error event; the tracker keeps whatever was last saved before the
                // exception.
                ReportDownloadError();
            }
        }





        /// <summary>
        /// Downloads every manifest entry in order, scaling progress to 90%, marks the tracker
        /// Success, then verifies checksums and runs the copy helper. Any exception ends in the
        /// catch: cancellation, an HTTP error status, a rejected file name or a checksum mismatch.
        /// The catch saves the tracker as failed with isRetry set, so the next CheckUpdateStatus
        /// retries.
        /// </summary>
        public async Task DownloadFileAsync(FirwareTracker FirwareTracker)
        {
         

            IsDownloaded = true;

            // If the token is already cancelled, the method returns without touching the tracker.
            if (!cts.Token.IsCancellationRequested)
            {
                using var httpClient = new HttpClient();
                try
                {
                    // A manifest without files gives an empty list. The loop is skipped, so
                    // totalFiles is never used as a divisor, and the run goes straight to 90% and
                    // Success.
                    var filesToDownload = FirwareTracker.ReleaseInfo?.files?.ToList() ?? new List<FirmwareFileEntry>();
                    int totalFiles = filesToDownload.Count;
                    int completedFiles = 0;
                    var downloadedFiles = new List<(FirmwareFileEntry, string)>();

                    foreach (var fileEntry in filesToDownload)
                    {
                        // Throws for names that resolve outside the folder, which sends the run to
                        // the failure path.
                        string localFilePath = GetPathInFirmwareFolder(fileEntry.name);
                        Directory.CreateDirectory(Path.GetDirectoryName(localFilePath)); // names may hold a folder, e.g. Temp/
                        // ResponseHeadersRead lets the body stream into the file instead of being
                        // buffered in memory first.
                        using var response = await httpClient.GetAsync(fileEntry.path, HttpCompletionOption.ResponseHeadersRead, cts.Token);
                        response.EnsureSuccessStatusCode();
                        await using var stream = await response.Content.ReadAsStreamAsync(cts.Token);
                        await using var fileStream = new FileStream(localFilePath, FileMode.Create, FileAccess.Write, FileShare.None);
                        await stream.CopyToAsync(fileStream, cts.Token);
                        completedFiles++;
                        // Example: with 3 files, progress after the second is (int)(2/3*90) = 60.
                        // The last file gives 90, which leaves 90 to 100 for the copy step.
                        FirwareTracker.ProgressPercentage = (int)(((double)completedFiles / totalFiles) * 90); // 90% for download
                        this.ReportAndSaveDownloadProgress(FirwareTracker.ProgressPercentage);
                        downloadedFiles.Add((fileEntry, localFilePath));
                    }



                    ReportAndSaveDownloadProgress(90);
                    // Mark download as complete
                    FirwareTracker.IsDownloading = Status.Success;
                    FirwareTracker.CompletedChunks.Clear();
                    SaveFirwareTracker(FirwareTracker);
                    IsDownloaded = true;
                    // After download, verify integrity for each file
                    bool allFilesValid = true;
                    foreach (var (fileEntry, localFilePath) in downloadedFiles)
                    {
                        // Entries without a checksum are accepted without verification.
                        if (!string.IsNullOrEmpty(fileEntry.checksum))
                        {
                            using var fs = File.OpenRead(localFilePath);
                            var hash = await SHA256.Create().ComputeHashAsync(fs);
                            // Produces lowercase hex without dashes. Both sides are lowercased, so
                            // the comparison ignores case.
                            var hashString = BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
                            if (hashString != fileEntry.checksum.ToLowerInvariant())
                            {
                                allFilesValid = false;
                                break;
                            }

                        }

                    }

                    if (allFilesValid)
                    {
                        // ReportCopyComplete follows only a zero exit code. Otherwise the tracker
                        // stays at Success without isCopyComplete, and the next CheckUpdateStatus
                        // runs the copy again.
                        if (RunFirmwareCopy())
                        {
                            ReportCopyComplete();
                        }

                    }
                    else
                    {
                        // Refused files leave the folder, so no later RunFirmwareCopy copies them; the catch marks the download failed.
                        foreach (var (_, refusedPath) in downloadedFiles) File.Delete(refusedPath);
                        throw new InvalidDataException("Firmware checksum mismatch");
                    }
                }
                catch (Exception)
                {
                    FirwareTracker.IsDownloading = Status.Failed; // Mark as failed
                    // The next CheckUpdateStatus reaches the isRetry checks before the IsFailed
                    // one, so this leads to a retry rather than a reset until the retry limit.
                    FirwareTracker.isRetry = true; // Trigger retry
                    SaveFirwareTracker(FirwareTracker);
                    IsDownloaded = false;

                    ReportDownloadError();
                }
            }
        }


        /// <summary>
        /// Resolves a manifest file name inside the firmware folder and rejects names that resolve
        /// to the folder itself or outside it. Example: "Temp/a.hex" gives the relative path
        /// "Temp\a.hex" and is accepted, while "../a.hex" gives "..\a.hex" and throws. A name on
        /// another drive gives a rooted relative path and also throws.
        /// </summary>
        private string GetPathInFirmwareFolder(string fileName)
        {
            string baseFullPath = Path.GetFullPath(folderFilePath);
            string fullPath = Path.GetFullPath(Path.Combine(baseFullPath, fileName));
            string relativePath = Path.GetRelativePath(baseFullPath, fullPath);
            if (relativePath == "." || relativePath == ".." ||
                relativePath.StartsWith(".." + Path.DirectorySeparatorChar) ||
                relativePath.StartsWith(".." + Path.AltDirectorySeparatorChar) ||
                Path.IsPathRooted(relativePath))
            {
                throw new InvalidDataException($"Invalid firmware file name: {fileName}");
            }
            return fullPath;
        }

        /// <summary>
        /// Starts FirmwareCopy.exe from the running executable's folder through the shell, using
        /// the runas verb on Windows, and waits for it to exit. Only exit code 0 counts as success.
        /// If the helper is missing, it returns false without any prompt.
        /// </summary>
        private bool RunFirmwareCopy()
        {
            var helperPath = Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), "FirmwareCopy.exe");
            if (!File.Exists(helperPath))
            {
                _ = LogHelper.LogHelper.Instance.LogAsync($"FirmwareCopy.exe not found at {helperPath}", false);
                return false;
            }

            var psi = new ProcessStartInfo
            {
                FileName = helperPath,
                UseShellExecute = true,
                Verb = OperatingSystem.IsWindows() ? "runas" : string.Empty, // elevation is Windows-only; elsewhere it throws
                WindowStyle = ProcessWindowStyle.Normal
            };

            _ = LogHelper.LogHelper.Instance.LogAsync("Firmware update requires administrator privileges to backup and update protected files. If prompted, please approve to continue.", false);

            // Retry logic for UAC denial
            bool shouldRetry = false;
            // With two attempts, the user can decline the elevation prompt once and is asked
            // again; a second decline returns false.
            int maxRetries = 2; // Don't loop forever
            int attempt = 0;
            do
            {
                attempt++;
                try
                {
                    var helperProcess = Process.Start(psi);
                    helperProcess.WaitForExit();
                    if (helperProcess.ExitCode == 0)
                    {
                        _ = LogHelper.LogHelper.Instance.LogAsync("file move completed successfully (admin).\n", false);
                        return true;
                    }
                    else
                    {
                        _ = LogHelper.LogHelper.Instance.LogAsync($"FirmwareUnzipHelper failed with exit code {helperProcess.ExitCode}", false);
                        return false;
                    }
                }
                catch (System.ComponentModel.Win32Exception uacEx) when (uacEx.NativeErrorCode == 1223)
                {
                    // Only error 1223, which this code logs as a declined elevation prompt, is
                    // caught here. Other start failures propagate to the caller.
                    _ = LogHelper.LogHelper.Instance.LogAsync("User denied UAC elevation for firmware update.", false);
                    shouldRetry = attempt < maxRetries;
                    if (!shouldRetry)
                        return false; // Exit without throwing
                }
            } while (shouldRetry);

            return false;
        }
        /// <summary>
        /// Removes the lock file, the tracker and the downloaded files, then runs CheckUpdateStatus
        /// again. With no tracker left, that check fetches a new manifest.
        /// </summary>
        private async Task CleanUpAndReset()
        {
            string lockFilePath = Path.Combine(folderFilePath, "jalnerio_Firware_update.lock");
            await DeleteLockFileWithRetryAsync(lockFilePath);
            DeleteFirwareTrackerFile();
            await CleanUpAsync();
            await CheckUpdateStatus(); // Restart the download process


        }


        /// <summary>
        /// Deletes .zip, .lock, .hex and .eff files at the top of the firmware folder, plus the
        /// whole Temp subfolder. The tracker JSON, preprod.json and the XML files stay. The first
        /// exception, such as a missing folder, ends the sweep and is only logged.
        /// </summary>
        private async Task CleanUpAsync()
        {
           

            // Clean up other files like .zip, .lock, etc.
            DirectoryInfo directoryInfo = new DirectoryInfo(folderFilePath);

            try
            {
                // Delete .zip files
                foreach (var file in directoryInfo.GetFiles("*.zip"))
                {
                    await DeleteFileWithRetryAsync(file);
                }

                // Delete .lock files
                foreach (var file in directoryInfo.GetFiles("*.lock"))
                {
                    await DeleteFileWithRetryAsync(file);
                }

                // Delete .hex files
                foreach (var file in directoryInfo.GetFiles("*.hex"))
                {
                    await DeleteFileWithRetryAsync(file);
                }

                // Delete .eff files
                foreach (var file in directoryInfo.GetFiles("*.eff"))
                {
                    await DeleteFileWithRetryAsync(file);
                }

                string ProgramDataTempFolder = Path.Combine(folderFilePath, "Temp");
                if (Directory.Exists(ProgramDataTempFolder))
                {
                    Directory.Delete(ProgramDataTempFolder, true);
                    await LogHelper.LogHelper.Instance.LogAsync("Deleted Temp folder: " + ProgramDataTempFolder, false);
                }
            }
            catch (Exception ex)
            {
                // Log any errors that occur during cleanup, but do not re-throw to avoid interrupting the cleanup process
                await LogHelper.LogHelper.Instance.LogAsync("Cleanup encountered an error: " + ex.Message, false);

            }
        }

        /// <summary>
        /// Tries up to retryCount times, waiting delayMilliseconds between tries; only an
        /// IOException on an attempt before the last one triggers a retry. Example with the
        /// defaults: three tries over about two seconds. An IOException on the third try goes to
        /// the general catch, is logged as a failure and ends the loop, so this method does not
        /// throw for delete errors.
        /// </summary>
        private async Task DeleteFileWithRetryAsync(FileInfo file, int retryCount = 3, int delayMilliseconds = 1000)
        {
            int attempt = 1;

            while (attempt <= retryCount)
            {
                try
                {
                    // Try to delete the file
                    file.Delete();
                    await LogHelper.LogHelper.Instance.LogAsync("Successfully deleted file: " + file.FullName, false);

                    break; // Exit the loop if the file is successfully deleted
                }
                catch (IOException ioEx) when (attempt < retryCount)
                {
                    await LogHelper.LogHelper.Instance.LogAsync($"File deletion failed (Attempt {attempt}): {file.FullName}. Retrying... {ioEx.Message}", false);

                    await Task.Delay(delayMilliseconds); // Wait before retrying
                }
                catch (Exception ex)
                {
                    // Log the error and continue with the next file
                    await LogHelper.LogHelper.Instance.LogAsync("Failed to delete file: " + file.FullName + ". Error: " + ex.Message, false);

                    break; // Exit the loop if deleting fails for other reasons
                }

                attempt++;
            }
        }
        /// <summary>
        /// Same retry pattern for a path, without logging; a missing file counts as deleted.
        /// </summary>
        private async Task DeleteLockFileWithRetryAsync(string lockFilePath, int retryCount = 3, int delayMilliseconds = 1000)
        {
            int attempt = 1;

            while (attempt <= retryCount)
            {
                try
                {
                    if (File.Exists(lockFilePath))
                    {
                        File.Delete(lockFilePath);
                    }

                    break; // Exit the loop if the file is successfully deleted
                }
                catch (IOException) when (attempt < retryCount)
                {
                    await Task.Delay(delayMilliseconds); // Wait before retrying
                }
                catch (Exception)
                {
                    break; // Exit the loop if deleting fails for other reasons
                }

                attempt++;
            }
        }


        /// <summary>
        /// Returns a new default tracker when the file is missing. Read and JSON errors are not
        /// caught here and reach the caller.
        /// </summary>
        public FirwareTracker LoadFirwareTracker()
        {

            if (File.Exists(FirwareTrackerJsonPath))
            {
                string json = File.ReadAllText(FirwareTrackerJsonPath);
                return JsonConvert.DeserializeObject<FirwareTracker>(json);
            }
            return new FirwareTracker();
        }


        /// <summary>
        /// Creates the folder first and overwrites the whole file, so the last writer wins. Each
        /// Report method loads, changes and saves its own copy.
        /// </summary>
        public void SaveFirwareTracker(FirwareTracker FirwareTracker)
        {
            EnsureFolderExists();
            string json = JsonConvert.SerializeObject(FirwareTracker, Formatting.Indented);
            File.WriteAllText(FirwareTrackerJsonPath, json);
        }
        /// <summary>
        /// Swallows every error, so a tracker that cannot be deleted stays in place.
        /// </summary>
        public void DeleteFirwareTrackerFile()
        {
            try
            {
                if (File.Exists(FirwareTrackerJsonPath))
                {
                    // Delete the file
                    File.Delete(FirwareTrackerJsonPath);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Asks listeners to start the firmware manager executable and does not touch the tracker.
        /// </summary>
        public void ReportStartFirmwaremanagerExe()
        {
            FirwareUpdateInfoModel firwareUpdateInfo = new FirwareUpdateInfoModel
            {
                IsUpdateAvailable = false,
                StartFirmWareManagerExe = true,
                KillFirmWareManagerExe = false
            };
            PublishFirwareUpdateEvent(firwareUpdateInfo);
        }


        public void ReportUpdateAvailable()
        {
            // Saves the flag before publishing, with KillFirmWareManagerExe set in the event.
            var model = LoadFirwareTracker();
            model.isUpdateAvailable = true;
            SaveFirwareTracker(model);
            FirwareUpdateInfoModel firwareUpdateInfo = new FirwareUpdateInfoModel
            {
                IsUpdateAvailable = true,
                StartFirmWareManagerExe = false,
                KillFirmWareManagerExe = true
            };
            PublishFirwareUpdateEvent(firwareUpdateInfo);
        }
        public void ReportNotAvailableUpdate()
        {
            // Same as ReportUpdateAvailable, but stores and publishes false.
            var model = LoadFirwareTracker();
            model.isUpdateAvailable = false;
            SaveFirwareTracker(model);
            FirwareUpdateInfoModel firwareUpdateInfo = new FirwareUpdateInfoModel
            {
                IsUpdateAvailable = false,
                StartFirmWareManagerExe = false,
                KillFirmWareManagerExe = true
            };

            PublishFirwareUpdateEvent(firwareUpdateInfo);
        }

        /// <summary>
        /// Saves the given progress with InProgress and IsFailed cleared, then publishes the same
        /// value. It serves both for live progress and for showing stored progress again on resume.
        /// </summary>
        public void ReportAndSaveDownloadProgress(int progress)
        {
            var model= LoadFirwareTracker();
            model.isUpdateAvailable = true;
            model.ProgressPercentage = progress;
            model.IsDownloading = Status.InProgress;
            model.IsFailed = false;
            SaveFirwareTracker(model);
            FirwareUpdateInfoModel firwareUpdateInfo = new FirwareUpdateInfoModel
            {
                IsUpdateAvailable = true,
                IsDownloading = Status.InProgress,
                Progress = progress,
                StartFirmWareManagerExe = false,
                KillFirmWareManagerExe = false,

            };

            PublishFirwareUpdateEvent(firwareUpdateInfo);
        }

        /// <summary>
        /// Final state: 100%, Success and copy done. The next CheckUpdateStatus stops at its
        /// isCopyComplete check and publishes this again.
        /// </summary>
        public void ReportCopyComplete()
        {
            var firwareTrackerItem = LoadFirwareTracker();
            firwareTrackerItem.ProgressPercentage = 100;
            firwareTrackerItem.IsDownloading = Status.Success;
            firwareTrackerItem.isUpdateAvailable = false;
            firwareTrackerItem.isCopyComplete = true;
            SaveFirwareTracker(firwareTrackerItem);



            FirwareUpdateInfoModel firwareUpdateInfo = new FirwareUpdateInfoModel
            {
                IsUpdateAvailable = false,
                IsDownloading = Status.Success,
                IsCopyComplete = true,
                Progress = 100,
                StartFirmWareManagerExe = false,
                KillFirmWareManagerExe = false

            };

            PublishFirwareUpdateEvent(firwareUpdateInfo);
        }

        public void ReportDownloadError()
        {
            var model = LoadFirwareTracker();
            model.IsFailed = true;
            FirwareUpdateInfoModel firwareUpdateInfo = new FirwareUpdateInfoModel();
            // Progress -1 together with ERR-DOWNLOAD marks the error event, and IsUpdateAvailable
            // stays true.
            firwareUpdateInfo.Progress = -1;
            firwareUpdateInfo.ErrorCode = "ERR-DOWNLOAD";
            firwareUpdateInfo.ErrorMessage = "Download Failed ,Kindly click on retry button";
            firwareUpdateInfo.IsUpdateAvailable = true;
            PublishFirwareUpdateEvent(firwareUpdateInfo);
        }
        public void PublishFirwareUpdateEvent(object args)
        {
            // The sender is this instance; with no subscribers, nothing happens.
            FirmwareUpdateEvent?.Invoke(this, args);
        }

        public void EnsureFolderExists()
        {
            // Beyond creating the folder, this only writes to the console.
            if (!Directory.Exists(folderFilePath))
            {
                Directory.CreateDirectory(folderFilePath);
                Console.WriteLine($"Directory created: {folderFilePath}");
            }
            else
            {
                Console.WriteLine($"Directory already exists: {folderFilePath}");
            }
        }

        /// <summary>
        /// Whether preprod.json exists, not what it contains, selects the pre-release bucket. Each
        /// fetch checks again, so adding or deleting the file takes effect on the next call.
        /// </summary>
        public bool IsPreprodFilePresent()
        {
            try
            {
                string path = Path.Combine(folderFilePath, "preprod.json");
                return File.Exists(path);
            }
            catch (Exception)
            {
                return false;
            }
        }

    }


    public class FirmwareVersionAdapter
    {
        public FirmwareVersionAdapter() { }
        /// <summary>
        /// Turns the device model's IsAllFirmwaresUpdated into an update-available or not-available
        /// report, which also writes isUpdateAvailable into the shared tracker file. Exceptions,
        /// such as a null model or tracker I/O errors, are only logged.
        /// </summary>
        public void GetDetails(FirmwareVersionDevicesModel model)
        {
            try {
                if (!model.IsAllFirmwaresUpdated)
                {
                    FirmwareUpdateAdapter firmwareUpdateAdapter = new FirmwareUpdateAdapter(true);
                    firmwareUpdateAdapter.ReportUpdateAvailable();
                }
                else
                {
                    FirmwareUpdateAdapter firmwareUpdateAdapter = new FirmwareUpdateAdapter(true);
                    firmwareUpdateAdapter.ReportNotAvailableUpdate();
                }
            }
            catch (Exception ex) {
                _ = LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: UpdateFirwareAction :" + ex.ToString() + ex.InnerException, true);

            }
        }
    }
}
