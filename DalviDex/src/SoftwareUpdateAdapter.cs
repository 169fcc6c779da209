/*
 * Runs a software update: it fetches a release manifest, compares its version with what the
 * Windows uninstall registry keys report, downloads the package by HTTP byte ranges into one local
 * file, checks its SHA-256 hash, extracts the installer and tells listeners through a static
 * event. All state that must survive a restart lives in a JSON tracker in the public
 * Jalnerio\Installer folder. Nearly every step loads the tracker, changes a few flags and saves it
 * again, so the last writer wins. convertAction is the entry point, and CheckUpdateStatus reads
 * the tracker to pick the next step. Failure paths clean up files and loop back into
 * CheckUpdateStatus, and a lock file keeps a second process out of the download step.
 */
using WixSharp.Helpers;
using DalviDex.Model;
using LogHelper;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace DalviDex
{
    /// <summary>
    /// Holds per-instance paths and release data, while the cancellation source, the event and the
    /// unzip lock are static and so shared by every instance.
    /// </summary>
    public class SoftwareUpdateAdapter
    {
        private readonly HttpClient httpClient;
        private static object progressLock = new object();
        private static ManualResetEventSlim pauseEvent = new ManualResetEventSlim(true);
        /// <summary>
        /// Static, so a Cancel through any instance stops the work of all of them; convertAction
        /// swaps in a fresh source before Check, Download and CheckUpdates, and the download code
        /// polls its token between steps and passes it to the HTTP reads and file writes.
        /// </summary>
        private static CancellationTokenSource cts = new CancellationTokenSource();
        private static ConcurrentDictionary<int, bool> completedParts = new ConcurrentDictionary<int, bool>();
        /// <summary>
        /// Set true at the start of DownloadFileAsync and set false only when a chunk fails for
        /// good or the download throws; TriggerDownload reads it right after the download to choose
        /// between extraction and the error report.
        /// </summary>
        private bool IsDownloaded;

        /// <summary>
        /// Static, so subscribers receive status models raised by any instance; the sender is the
        /// raising instance and the payload is a SoftwareUpdateInfoModel.
        /// </summary>
        public static event EventHandler<object> SoftwareUpdateEvent;

        /// <summary>
        /// Used by CheckUpdateAvaialable unless IsPreprodFilePresent finds the marker file.
        /// </summary>
        string ReleaseVersionUrl = System.Configuration.ConfigurationManager.AppSettings["SoftwareReleaseUrl"] ?? "https://updates.example/release.json";//production

        /// <summary>
        /// Used instead of the release manifest only while preprod.json exists in the installer
        /// folder.
        /// </summary>
        string PreReleaseVersionUrl = System.Configuration.ConfigurationManager.AppSettings["SoftwarePreReleaseUrl"] ?? "https://preview-updates.example/release.json";//Preproduction

        /// <summary>
        /// Built from the PUBLIC environment variable; it holds the tracker, the lock file, the
        /// downloaded package and the extracted installer, and CleanUpAsync empties it of .zip,
        /// .lock and .exe files.
        /// </summary>
        string folderFilePath = $"{Environment.GetEnvironmentVariable("PUBLIC")}\\Jalnerio\\Installer";

        /// <summary>
        /// Set from the manifest's FilePath in TriggerDownload; both the HEAD request and every
        /// ranged GET use it.
        /// </summary>
        string SoftwareUpdateUrl = string.Empty;
        string installedVersion = string.Empty;
        string latestVersion = string.Empty;
        /// <summary>
        /// Survives restarts; once it is deleted, CheckUpdateStatus finds no release info and
        /// fetches the manifest again.
        /// </summary>
        string trackerJsonPath = $"{Environment.GetEnvironmentVariable("PUBLIC")}\\Jalnerio\\Installer\\download_tracker.json";
        string FileName = string.Empty;
        /// <summary>
        /// Full path of the package in the installer folder, built from the manifest's FileName;
        /// chunks are written into it, then it is hashed, extracted and deleted.
        /// </summary>
        string localFilePath = String.Empty;
        string exePath = String.Empty;
        string awsRegion = string.Empty;
        private static readonly object unzipLock = new object();
        /// <summary>
        /// 26214400 bytes is 25 × 1024 × 1024; the package is split into ranges of this size, and
        /// the index of each finished range goes into the tracker's CompletedChunks.
        /// </summary>
        private readonly int chunkSize = 26214400; // 25MB
        /// <summary>
        /// Taken from the manifest in TriggerDownload; IsFileValid rejects the package whenever
        /// this is blank.
        /// </summary>
        private string ExpectedFileHash = string.Empty;
        /// <summary>
        /// Bounds both the attempts per chunk in DownloadFileAsync and the whole-pass retries
        /// counted in the tracker, which CheckUpdateStatus stops once RetryCount reaches this
        /// value.
        /// </summary>
        private readonly int MaxRetryAttempts = 3;
        /// <summary>
        /// The 32-bit-view and native Uninstall registry paths; GetInstalledVersion hands both to
        /// VersionChecker so an install under either view is found.
        /// </summary>
        private List<string> keys = new List<string>
        {
         "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall",
         "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall"
        };

        public SoftwareUpdateAdapter()
        {

        }

        /// <summary>
        /// Dispatches a UI request. exePath is set first on every call because UnzipExe moves the
        /// installer there and ReportInstallAvailable sends it to listeners. The async methods are
        /// started without awaiting, so this returns once each reaches its first await, and the
        /// catch here only sees exceptions thrown before that point.
        /// </summary>
        public void convertAction(SoftwareUpdateActionModel updateActionType)
        {
            exePath = Path.Combine(folderFilePath, "JalnerioAppInstaller.exe");
            try
            {
                switch (updateActionType.UpdateAction)
                {
                    case UpdateAction.Check:
                        cts = new CancellationTokenSource();
                        CheckUpdateStatus();
                        break;
                    case UpdateAction.Download:
                        cts = new CancellationTokenSource();
                        TriggerDownload();
                        break;
                    case UpdateAction.Cancel:
                        // Cancel is signalled before the reset so a download still running sees
                        // the token and stops, while CleanUpAndReset removes files and rechecks;
                        // the cancelled source stays in place until the next Check, Download or
                        // CheckUpdates replaces it.
                        cts.Cancel();
                        CleanUpAndReset();
                        break;
                    case UpdateAction.CheckUpdates:
                        cts = new CancellationTokenSource();
                        CheckUpdateAvaialable();
                        break;
                    default:
                        break;
                }

            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync($"JalnerioMain: UpdateSoftwareAction: {ex.ToString()}{ex.InnerException?.ToString()}", true);
            }
        }

        /// <summary>
        /// Reads the tracker and picks the next step in a fixed order: expired state, exhausted
        /// retries, a pending retry, a failed flag, an unfinished download, a finished and
        /// extracted package, then a plain available or not-available answer. With no tracker or no
        /// release info it fetches the manifest instead.
        /// </summary>
        private async Task CheckUpdateStatus()
        {
            try
            {
                Tracker tracker = new Tracker();
                tracker = LoadTracker();
                // ExpiryDate is set one day after the manifest fetch, and default means no fetch
                // has been saved. Expired but extracted state is kept, and the branches below offer
                // the install after their version check, while any other expired state is wiped so
                // the code below sees an empty tracker and fetches again.
                if (tracker.ExpiryDate != default && tracker.ExpiryDate < DateTime.Now)
                {
                    // in this scenario zip file will be already unzipped past 24hrs and installation setup could be done.
                    if (tracker.IsZipping != Status.Success)
                    {
                        DeleteTrackerFile();
                        await CleanUpAsync();
                        // A fresh Tracker has no ReleaseInfo, which sends control to the manifest
                        // fetch in the else branch below.
                        tracker = new Tracker();
                    }
                }
                if (tracker != null && tracker.ReleaseInfo != null)
                {
                    // RetryCount is raised only by the retry branch of TriggerDownload after
                    // another failed pass, so reaching the limit ends in a full reset instead of
                    // another try.
                    if (tracker.isRetry && (tracker.RetryCount >= MaxRetryAttempts))
                    {
                        await CleanUpAndReset();
                    }
                    else if (tracker.isRetry)
                    {
                        // isResume stays false, so TriggerDownload takes its tracker.isRetry
                        // branch, which shows the saved progress and counts a failure.
                        await TriggerDownload(true);
                    }
                    else if (tracker.IsFailed)
                    {
                        await CleanUpAndReset();
                    }
                    else if (tracker.IsDownloading == Status.InProgress)
                    {
                        // Progress below 10 is shown as 5, the value a fresh download starts with;
                        // for example, a saved 3 shows 5 and a saved 40 shows 40. The resume then
                        // skips chunks already listed in CompletedChunks.
                        ReportDownloadProgress(tracker.ProgressPercentage < 10 ? 5 : tracker.ProgressPercentage);
                        await TriggerDownload(true, isResume: true);

                    }
                    else if (tracker.IsDownloading == Status.Success && tracker.IsZipping == Status.Success)
                    {
                        // A local that hides the field of the same name. The install is offered
                        // only while IsUpdate still reports the stored release version as newer
                        // than what is installed; otherwise the tracker is dropped and the
                        // manifest fetched again for the answer.
                        var installedVersion = GetInstalledVersion();
                        if (IsUpdate(tracker.ReleaseInfo.Version, installedVersion))
                        {
                            ReportInstallAvailable();
                        }
                        else
                        {
                            DeleteTrackerFile();
                            tracker = new Tracker();
                            await CheckUpdateAvaialable();
                        }
                    }
                    else if (tracker.isUpdateAvailable)
                    {
                        ReportDownloadAvailable();
                    }
                    else if (!tracker.isUpdateAvailable)
                    {
                        ReportNotAvailableUpdate();
                    }
                }
                else
                {
                    await CheckUpdateAvaialable(); // scenario for unexpect pause of the system ... api calling scenario happenes. 
                }
            }
            catch (Exception ex)
            {
                // Resetting here would call back into this method through CleanUpAndReset and
                // fetch again. The fetch failure and the invalid manifest raised by
                // CheckUpdateAvaialable are therefore matched by their messages and left without a
                // reset, the invalid manifest answered once with the error report, while any other
                // error wipes state and rechecks.
                if (ex.Message == "Invalid release.json")
                {
                    await ReportDownloadError();
                }
                else if (ex.Message != "Failed to fetch release.json")
                {
                    await CleanUpAndReset();
                }

            }
        }

        /// <summary>
        /// Fetches the manifest, compares versions and replaces the tracker with a new one that
        /// holds only the release info, the two versions, the availability flag and an expiry one
        /// day ahead, so any earlier download progress on disk is discarded.
        /// </summary>
        public async Task CheckUpdateAvaialable()
        {
            HttpResponseMessage response = new();
            Tracker tracker = new();
            using var httpClient = new HttpClient();
            try
            {
                if (IsPreprodFilePresent())
                {
                    response = await httpClient.GetAsync(PreReleaseVersionUrl);
                }
                else
                {
                    response = await httpClient.GetAsync(ReleaseVersionUrl);
                }
            }
            catch (Exception)
            {
                // Network errors and non-success status codes both surface with this exact
                // message, which CheckUpdateStatus relies on to skip its reset.
                throw new Exception("Failed to fetch release.json");
            }

            if (!response.IsSuccessStatusCode)
                throw new Exception("Failed to fetch release.json");

            // No serializer options are passed, so System.Text.Json's default case-sensitive name
            // matching applies here, while the tracker is read and written with Newtonsoft.Json.
            // A manifest that is not JSON counts as invalid, like one without a Version.
            ReleaseModel articles = null;
            try { articles = System.Text.Json.JsonSerializer.Deserialize<ReleaseModel>(await response.Content.ReadAsStringAsync()); } catch (System.Text.Json.JsonException) { }
            if (string.IsNullOrEmpty(articles?.Version))
                throw new Exception("Invalid release.json");

            // Kept in fields because the not-available, download-available, install and error
            // reports read them later.
            latestVersion = articles.Version;
            installedVersion = GetInstalledVersion();
            var isUpdateAvailable = IsUpdate(latestVersion, installedVersion);

            tracker.ReleaseInfo = articles;
            tracker.isUpdateAvailable = isUpdateAvailable;
            tracker.ExpiryDate = DateTime.Now.AddDays(1);
            tracker.LatestVersion = latestVersion;
            tracker.InstalledVersion = installedVersion;
            SaveTracker(tracker);
            if (isUpdateAvailable)
            {
                ReportUpdateAvailable();
            }
            else
            {
                ReportNotAvailableUpdate();
            }
        }

        /// <summary>
        /// Runs one download pass under an exclusive lock file, then extracts or reports an error.
        /// The flags pick the path: no flags means a fresh download, isResume continues one that
        /// was in progress, and isRetry alone acts on the tracker's own isRetry or
        /// failed-extraction state; anything else resets.
        /// </summary>
        public async Task TriggerDownload(bool isRetry = false, bool isResume = false)
        {

            string lockFilePath = Path.Combine(folderFilePath, "jalnerio_software_update.lock");

            try
            {
                // FileShare.None makes a second open of the lock file fail with IOException, which
                // the outer catch turns into a silent return, so only one caller downloads at a
                // time.
                using (var lockFileStream = new FileStream(lockFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
                {
                    try
                    {
                        // Lock the file for exclusive access
                        lockFileStream.Lock(0, 1);
                    }
                    catch (IOException)
                    {
                        // File is already locked by another process
                        return;
                    }


                    try
                    {
                        // A Cancel issued before the lock was taken stops the pass here.
                        if (cts.Token.IsCancellationRequested)
                            return;
                        // Download file from s3
                        Tracker tracker = LoadTracker();
                        // Saving the tracker that was just loaded creates the installer folder
                        // when it is missing, before any package path under it is used.
                        SaveTracker(tracker);
                        // The release fields are copied into instance fields because
                        // DownloadChunkAsync, IsFileValid and UnzipExe read them from there; a
                        // tracker with no ReleaseInfo throws here and ends in the outer catch's
                        // error report.
                        FileName = tracker.ReleaseInfo.FileName;
                        SoftwareUpdateUrl = tracker.ReleaseInfo.FilePath;
                        localFilePath = Path.Combine(folderFilePath, tracker.ReleaseInfo.FileName);
                        awsRegion = tracker.ReleaseInfo.RegionName;
                        ExpectedFileHash = tracker.ReleaseInfo.SHA256Checksum;
                        if (!isRetry)
                        {
                            // Marked in progress and saved so that, if the process stops
                            // mid-download, CheckUpdateStatus later takes its resume branch.
                            tracker.IsDownloading = Status.InProgress;
                            ReportDownloadProgress(5);
                            SaveTracker(tracker);
                            await DownloadFileAsync(tracker);
                            if (IsDownloaded)
                            {
                                await UnzipAndReportInstallAvailable();
                            }
                            else
                            {
                                await ReportDownloadError();
                            }
                        }
                        else if (isResume)
                        {
                            // Set only in memory here; DownloadFileAsync saves it along with the
                            // first finished chunk.
                            tracker.IsDownloading = Status.InProgress;
                            await DownloadFileAsync(tracker);
                            if (IsDownloaded)
                            {
                                await UnzipAndReportInstallAvailable();
                            }
                            else
                            {
                                await ReportDownloadError();
                            }
                        }
                        else if (tracker.isRetry)
                        {
                            // Shows the saved progress at once instead of starting from zero.
                            ReportDownloadProgress(tracker.ProgressPercentage);
                            await DownloadFileAsync(tracker);
                            if (IsDownloaded)
                            {
                                await UnzipAndReportInstallAvailable();
                            }
                            else
                            {
                                // Reloaded because DownloadFileAsync and ReportDownloadProgress
                                // saved newer state; the raised RetryCount is what
                                // CheckUpdateStatus compares with MaxRetryAttempts.
                                tracker = LoadTracker();
                                tracker.RetryCount++;
                                SaveTracker(tracker);
                                await ReportDownloadError();
                            }
                        }
                        else if (tracker.IsZipping == Status.Failed)
                        {
                            // A package whose extraction failed earlier is checked and extracted
                            // again without downloading.
                            await UnzipAndReportInstallAvailable();
                        }
                        else
                        {
                            await CleanUpAndReset();
                        }
                    }
                    finally
                    {
                        // Unlock and close the file after operation
                        try
                        {
                            lockFileStream.Unlock(0, 1);
                        }
                        catch (IOException)
                        {
                            // Ignore unlock errors
                        }

                        // Close the file stream
                        try
                        {
                            // The stream is closed before the delete, since the file cannot be
                            // removed while this FileShare.None handle holds it; errors are
                            // ignored so cleanup never hides the result of the pass.
                            lockFileStream.Close();
                            if (File.Exists(lockFilePath))
                            {
                                File.Delete(lockFilePath);
                            }
                        }
                        catch (IOException)
                        {
                            // Ignore file closing or deletion errors
                        }
                    }
                }
            }
            catch (IOException)
            {
                // Locking failed as the file is already in use, don't log anything
                return;
            }
            catch (Exception ex)
            {
                // Catch any other unexpected errors
                await LogHelper.LogHelper.Instance.LogAsync($"[TriggerDownload] Unexpected error: {ex.Message}", false);
                await ReportDownloadError();
            }
        }
        /// <summary>
        /// Fetches the inclusive byte range start..end with a Range header and writes it at the
        /// same offset in the local package, so chunks can land in any order and earlier chunks
        /// stay untouched. Any failure is logged and rethrown for the retry loop in
        /// DownloadFileAsync; cancellation is rethrown without logging.
        /// </summary>
        private async Task DownloadChunkAsync(long start, long end, int chunkIndex)
        {
            if (cts.Token.IsCancellationRequested)
                return;
            var httpClient = new HttpClient();
            // Open a connection to the server to request only the specific byte range (chunk) from the file.
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, SoftwareUpdateUrl);
                // Specify that we want only the bytes from 'start' to 'end' (the chunk).
                request.Headers.Range = new RangeHeaderValue(start, end);
                try
                {
                    // ResponseHeadersRead returns as soon as the headers arrive, so the body is
                    // streamed to disk instead of being buffered in memory.
                    using (var response = await httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cts.Token))
                    {
                        // A non-success status is logged and then turned into an
                        // HttpRequestException by EnsureSuccessStatusCode, which the caller's
                        // retry loop catches.
                        if (!response.IsSuccessStatusCode)
                        {
                            await LogHelper.LogHelper.Instance.LogAsync($"Error: {response.StatusCode} during chunk download.", false);
                            response.EnsureSuccessStatusCode(); // Ensure that an exception is thrown if the status is not successful.
                        }

                        // The server has returned the chunk (a slice of the file) that we requested.
                        using (var responseStream = await response.Content.ReadAsStreamAsync(cts.Token))
                        {
                            // OpenOrCreate keeps the bytes written by earlier chunks and earlier
                            // runs; Seek then places this range, so chunk 2, for example, starts
                            // at 2 × 26214400 = 52428800.
                            using (var fileStream = new FileStream(localFilePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None))
                            {
                                // Seek to the correct position in the local file where this chunk should be written.
                                fileStream.Seek(start, SeekOrigin.Begin);
                                // Reads take at most 10 MiB at a time, so one full 25 MiB chunk
                                // needs at least three reads.
                                int bufferSize = 10485760; // 10MB
                                byte[] buffer = new byte[bufferSize];
                                int bytesRead;
                                while ((bytesRead = await responseStream.ReadAsync(buffer, 0, buffer.Length, cts.Token)) > 0)
                                {
                                    cts.Token.ThrowIfCancellationRequested();
                                    await fileStream.WriteAsync(buffer, 0, bytesRead, cts.Token);
                                }

                            }
                        }

                    }
                }
                catch (OperationCanceledException)
                {
                    // Handle cancellation disposed, ensure resources are properly cleaned up, but no need to log this as it's expected behavior.
                    throw;
                }
                catch (Exception ex)
                {
                    await LogHelper.LogHelper.Instance.LogAsync($"Error during chunk download: {ex.Message}", false);
                    throw;
                }
            }
            finally
            {
                // Dispose the client to release resources
                httpClient?.Dispose();
            }
        }
        /// <summary>
        /// Downloads every chunk not yet listed in tracker.CompletedChunks and saves the tracker
        /// after each one, so a later run resumes where this one stopped. Each chunk gets up to
        /// MaxRetryAttempts tries with waits in between. The first chunk that still fails marks the
        /// tracker for retry, clears IsDownloaded and ends the pass.
        /// </summary>
        public async Task DownloadFileAsync(Tracker tracker)
        {
            try
            {
                // If Cancel initaited we dont want to trigger this part.
                IsDownloaded = true;
                if (cts.Token.IsCancellationRequested)
                {
                    return;
                }
                //First Create a Head request to get The totalSize of the file with content length.
                // We create a "HEAD" request that only retrieves metadata (headers), not the actual file content. We Just want to know the total file size before downloading.s
                using (var httpClient = new HttpClient())
                {
                    HttpResponseMessage response = await httpClient.SendAsync(new HttpRequestMessage(HttpMethod.Head, SoftwareUpdateUrl));
                    response.EnsureSuccessStatusCode();

                    // From the headers, we grab the content-length (file size) so we can later divide the file into chunks.
                    long TotalSize = response.Content.Headers.ContentLength ?? 0;
                    // The HEAD request reports the package size. Without a Content-Length the size
                    // is 0, so no chunk is requested and IsDownloaded stays true, leaving the hash
                    // check to judge the file.
                    tracker.TotalSize = TotalSize;


                    // Calculate the number of chunks based on the file size.
                    // First, convert TotalSize (a long) to double for division, then divide by chunkSize (also converted to double).
                    // This gives us the total number of chunks we need to download (in double format to handle division properly).
                    int totalChunks = (int)Math.Ceiling((double)TotalSize / (double)chunkSize);

                    // Start a loop to process each chunk one-by-one.
                    for (int chunkIndex = 0; chunkIndex < totalChunks; chunkIndex++)
                    {
                        // Check if the chunk has already been downloaded in previous runs (to avoid re-downloading).
                        if (!tracker.CompletedChunks.Contains(chunkIndex))
                        {
                            // Calculate the start position of this chunk in the file by multiplying the chunk index by the chunk size.
                            long start = (long)chunkIndex * chunkSize;

                            // Calculate the end position of this chunk. This is either 'start + chunkSize - 1' or the end of the file (whichever is smaller).
                            // This ensures we don't try to go past the file's end, which could happen on the last chunk.
                            long end = Math.Min(start + chunkSize - 1, tracker.TotalSize - 1);
                            // For a 62914560-byte package, totalChunks is Ceiling(2.4) = 3, and
                            // the ranges are 0..26214399, 26214400..52428799 and
                            // 52428800..62914559, the last one cut short by TotalSize - 1.
                            int retryCount = 0;
                            bool downloadSuccessful = false;
                            // The loop ends on success or after the third failed attempt.
                            while (retryCount < MaxRetryAttempts && !downloadSuccessful)
                            {
                                try
                                {

                                    // Returning here leaves IsDownloaded true, but
                                    // UnzipAndReportInstallAvailable checks the same token first
                                    // and stops, so a cancelled pass neither extracts nor reports
                                    // an error.
                                    if (cts.Token.IsCancellationRequested)
                                    {
                                        return;
                                    }

                                    LogHelper.LogHelper.Instance.LogAsync($"Downloading chunk {chunkIndex + 1}/{totalChunks} (Attempt {retryCount + 1})...", false);

                                    // Call the method to download the specific chunk. This downloads just the bytes between 'start' and 'end'.
                                    await DownloadChunkAsync(start, end, chunkIndex);

                                    // Mark the chunk as completed in the tracker back to safe side
                                    tracker.isRetry = false;
                                    // Any finished chunk resets RetryCount to 0 on disk, so the
                                    // limit in CheckUpdateStatus is reached only by consecutive
                                    // retry passes that finish no chunk.
                                    tracker.RetryCount = 0;
                                    tracker.IsDownloading = Status.InProgress;
                                    // Adding the index lets a later pass skip this range.
                                    // DownloadedSize grows by the range length, and the percentage
                                    // is truncated: for example, 52428800 of 62914560 bytes gives
                                    // 83.
                                    tracker.CompletedChunks.Add(chunkIndex);

                                    // Update the downloaded size by adding the size of the downloaded chunk.
                                    tracker.DownloadedSize += (end - start + 1);

                                    // Calculate and update the current download progress percentage.
                                    tracker.ProgressPercentage = (int)(((double)tracker.DownloadedSize / TotalSize) * 100);

                                    // Call a method to report the progress (could be sent to a status update API or displayed in GUI).
                                    ReportDownloadProgress(tracker.ProgressPercentage);

                                    // Save the current state of the tracker so we can resume the download later if interrupted and update
                                    SaveTracker(tracker);

                                    // ReportDownloadProgress has already saved its own copy loaded
                                    // from disk, and the save just above overwrote it with this
                                    // tracker, which holds the chunk set; this order is what keeps
                                    // CompletedChunks on disk.
                                    downloadSuccessful = true;
                                }
                                catch (Exception ex)
                                {
                                    // Every exception counts, a cancellation included. Waits grow
                                    // as 2^retryCount seconds: 2 s after the first failure, 4 s
                                    // after the second, and none after the third, which ends the
                                    // loop. A Cancel ends the wait and the pass at once, before a
                                    // later Check or Download can swap in a source not cancelled.
                                    retryCount++;
                                    LogHelper.LogHelper.Instance.LogAsync($"Error downloading chunk {chunkIndex + 1}: {ex.Message}", true);

                                    // If we have reached the max retry attempts, exit the loop
                                    if (retryCount >= MaxRetryAttempts)
                                    {
                                        LogHelper.LogHelper.Instance.LogAsync($"Failed to download chunk {chunkIndex + 1} after {MaxRetryAttempts} attempts", true);

                                    }
                                    else
                                    {
                                        // Wait before retrying
                                        try { await Task.Delay(TimeSpan.FromSeconds(Math.Pow(2, retryCount)), cts.Token); } catch (OperationCanceledException) { return; } // Exponential backoff
                                    }
                                }
                            }
                            if (!downloadSuccessful)
                            {
                                // Saved as a pending retry, which CheckUpdateStatus later hands to
                                // TriggerDownload(true).
                                tracker.IsDownloading = Status.Failed;
                                tracker.isRetry = true;
                                SaveTracker(tracker);
                                IsDownloaded = false;
                                LogHelper.LogHelper.Instance.LogAsync($"Chunk {chunkIndex + 1} could not be downloaded after {MaxRetryAttempts} attempts", true);
                                return;
                            }
                        }

                    }
                }
            }
            catch (Exception)
            {
                // Any other failure, such as a failed HEAD request, leaves the same retry state as
                // an exhausted chunk.
                tracker.IsDownloading = Status.Failed;
                tracker.isRetry = true;
                SaveTracker(tracker);
                IsDownloaded = false;
            }
        }

        /// <summary>
        /// Reports 98 %, verifies the package hash and extracts the installer. A bad hash or a
        /// failed extraction wipes progress through ReportZippingFailedAndRestartDownload, so the
        /// next pass downloads from the start.
        /// </summary>
        public async Task UnzipAndReportInstallAvailable()
        {
            LoadTracker();
            // IF any cleaup request has initiated, it will be cancelled by the thread safe way.
            if (cts.Token.IsCancellationRequested)
                return;
            // We are assuming zipping percentage is just 0%
            ReportDownloadProgress(98);
            if (await IsFileValid(localFilePath))
            {


                if (UnzipExe())
                {
                    ReportInstallAvailable();
                    return;
                }
                else
                {
                    //Iniatiate an fresh install.
                    await ReportZippingFailedAndRestartDownload();

                }


            }
            else
            {
                //Iniatiate an fresh install.
                await ReportZippingFailedAndRestartDownload();
            }

        }

        #region Utilities
        /// <summary>
        /// Compares provided version.eXe with the Jalnerio SoftwareUpdate x64 and x86 versions and return the results
        /// </summary>
        /// <returns> returns the version installed </returns>
        private string GetInstalledVersion()
        {
            // The installer's registered version wins, and the app's version is used only when the
            // installer has none; an exception yields an empty string.
            try
            {
                string installerVersion = VersionChecker.GetInstalledVersion("JalnerioAppInstaller", keys);
                string appVersion = VersionChecker.GetInstalledVersion("JalnerioApp", keys);
                return String.IsNullOrEmpty(installerVersion) ? appVersion : installerVersion;

            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("Failed to get version info: " + ex.Message, true);
                return string.Empty;
            }
        }

        /// <summary>
        /// Extracts the .exe from the downloaded zip to a specified destination
        /// </summary>
        private bool UnzipExe()
        {
            // A static lock, so extractions from different instances never overlap in the shared
            // folder.
            lock (unzipLock)
            {
                try
                {
                    LogHelper.LogHelper.Instance.LogAsync("Starting UnzipExe process...", false);
                    // Validate the zip file exists
                    if (!File.Exists(localFilePath))
                    {
                        var zipError = $"Zip file not found: {localFilePath}";
                        LogHelper.LogHelper.Instance.LogAsync(zipError, true);
                        return false;
                    }
                    LogHelper.LogHelper.Instance.LogAsync($"Located zip file: {localFilePath}", false);
                    // Clean up existing .zip and .exe files
                    CleanUpForInstall();
                    // Other .zip files and every .exe, including an installer left from an earlier
                    // run, were removed just before, so extraction with overwrite starts from a
                    // folder holding only this package.
                    LogHelper.LogHelper.Instance.LogAsync($"Extracting zip file: {localFilePath} to folder: {folderFilePath}", false);

                    // Extract the zip file
                    ZipFile.ExtractToDirectory(localFilePath, folderFilePath, true);

                    // The package is expected to hold an .exe named like the .zip; for example,
                    // Package.zip yields Package.exe in the same folder, which is then renamed to
                    // the installer name in exePath, replacing any file there.
                    string extractedExe = localFilePath.Replace(".zip", ".exe");
                    LogHelper.LogHelper.Instance.LogAsync($"Moving extracted exe from {extractedExe} to {exePath}", false);

                    // Move the extracted .exe to the desired location, overwriting if necessary
                    File.Move(extractedExe, exePath, true);
                    // The zip is removed only after the move succeeds; any earlier exception
                    // returns false with the zip left in place.
                    LogHelper.LogHelper.Instance.LogAsync($"Deleting zip file: {localFilePath}", false);

                    // Delete the .zip file after extraction
                    File.Delete(localFilePath);
                    LogHelper.LogHelper.Instance.LogAsync("UnzipExe process completed successfully.", false);

                    return true;
                }
                catch (Exception ex)
                {
                    // Log the specific exception message
                    string unzipErrorMessage = $"Failed to unzip the executable: {ex.Message}";
                    LogHelper.LogHelper.Instance.LogAsync(unzipErrorMessage, true);
                    return false;
                }
            }
        }

        /// <summary>
        /// Removes the lock file, the tracker and all packages, then rechecks. With no tracker
        /// left, the recheck fetches the manifest and sends a fresh status.
        /// </summary>
        private async Task CleanUpAndReset()
        {
            string lockFilePath = Path.Combine(folderFilePath, "jalnerio_software_update.lock");

            // Delete Lock file (if exists)
            await DeleteLockFileWithRetryAsync(lockFilePath);
            // Delete Download Tracker files if still exists
            DeleteTrackerFile();
            // Cleanup Extarcated and Zip files if still exists
            await CleanUpAsync();
            //Recall Check update service to provide status.
            await CheckUpdateStatus();
        }
        /// <summary>
        /// Hashes the file with SHA-256, formats the result as lowercase hex without dashes, and
        /// compares it with the trimmed, lowercased manifest checksum, so case and surrounding
        /// spaces in the manifest don't matter. A missing file or a blank checksum both give false.
        /// </summary>
        private async Task<bool> IsFileValid(string filePath)
        {

            try
            {
                using (var stream = File.OpenRead(filePath))
                {
                    byte[] hashBytes = await SHA256.Create().ComputeHashAsync(stream);
                    string fileHash = BitConverter.ToString(hashBytes).Replace("-", "").ToLowerInvariant();
                    if (string.IsNullOrWhiteSpace(ExpectedFileHash))
                    {
                        LogHelper.LogHelper.Instance.LogAsync("IsFileValid: No SHA-256 checksum available for the downloaded package.", true);
                        return false;
                    }
                    return fileHash == ExpectedFileHash.Trim().ToLowerInvariant();
                }
            }
            catch (Exception ex)
            {

                LogHelper.LogHelper.Instance.LogAsync($"IsFileValid: Error validating file: {ex.Message}", true);
                return false;
            }
        }
        /// <summary>
        /// Passes the installed version first and the candidate version second to VersionChecker.
        /// </summary>
        private bool IsUpdate(string newerVersion, string availableVersion)
        {
            return VersionChecker.IsNewerVersionAvailable(availableVersion, newerVersion);
        }

        /// <summary>
        /// Deletes the .zip, .lock, and .exe files from the specified folder.
        /// </summary>
        private async Task CleanUpAsync()
        {
            // Matches only .zip, .lock and .exe files, so the JSON tracker and preprod.json
            // survive; a missing folder throws on GetFiles, and that error is only logged.
            var directoryInfo = new DirectoryInfo(folderFilePath);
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
                    // Windows cannot delete a lock file a running download holds open; Linux can, so a held one is skipped here.
                    try { using (new FileStream(file.FullName, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { } } catch (IOException) { continue; }
                    await DeleteFileWithRetryAsync(file);
                }

                // Delete .exe files
                foreach (var file in directoryInfo.GetFiles("*.exe"))
                {
                    await DeleteFileWithRetryAsync(file);
                }
            }
            catch (Exception ex)
            {
                await LogHelper.LogHelper.Instance.LogAsync("Cleanup encountered an error: " + ex.Message, false);
            }
        }
        /// <summary>
        /// Deletes a single file with retry mechanism.
        /// </summary>
        private async Task DeleteFileWithRetryAsync(FileInfo file, int retryCount = 3, int delayMilliseconds = 1000)
        {
            // An IOException on an attempt before the last waits and retries. On the last attempt,
            // or for any other exception, the failure is logged and the loop stops; with the
            // defaults that means at most three tries, one second apart.
            int attempt = 1;
            while (attempt <= retryCount)
            {
                try
                {
                    file.Delete();
                    await LogHelper.LogHelper.Instance.LogAsync($"Successfully deleted file: {file.FullName}", false);
                    break; // Exit loop on success
                }
                catch (IOException ioEx) when (attempt < retryCount)
                {
                    // Log and retry if file deletion fails
                    await LogHelper.LogHelper.Instance.LogAsync($"File deletion failed (Attempt {attempt}): {file.FullName}. Retrying... {ioEx.Message}", true);
                    await Task.Delay(delayMilliseconds);
                }
                catch (Exception ex)
                {
                    // Log final failure after retries
                    await LogHelper.LogHelper.Instance.LogAsync($"Failed to delete file: {file.FullName}. Error: {ex.Message}", true);
                    break;
                }
                attempt++;
            }
        }

        /// <summary>
        /// Deletes the lock file with retry mechanism to ensure it is properly removed.
        /// </summary>
        private async Task DeleteLockFileWithRetryAsync(string lockFilePath, int retryCount = 3, int delayMilliseconds = 1000)
        {
            // Follows the same retry pattern as DeleteFileWithRetryAsync, and a missing lock file
            // counts as success.
            int attempt = 1;
            while (attempt <= retryCount)
            {
                try
                {
                    if (File.Exists(lockFilePath))
                    {
                        File.Delete(lockFilePath);

                    }
                    break; // Exit loop on success
                }
                catch (IOException ioEx) when (attempt < retryCount)
                {
                    // Log and retry if lock file deletion fails
                    await LogHelper.LogHelper.Instance.LogAsync($"Lock file deletion failed (Attempt {attempt}): {lockFilePath}. Retrying... {ioEx.Message}", true);
                    await Task.Delay(delayMilliseconds);
                }
                catch (Exception ex)
                {
                    // Log final failure after retries
                    await LogHelper.LogHelper.Instance.LogAsync($"Failed to delete lock file: {lockFilePath}. Error: {ex.Message}", true);
                    break;
                }
                attempt++;
            }
        }

        /// <summary>
        /// Deletes the .zip, and .exe files from the specified folder.
        /// </summary>
        private void CleanUpForInstall()
        {
            // Unlike CleanUpAsync, this keeps the package being extracted, compared by full path
            // ignoring case, and leaves .lock files alone; the first failed delete skips the rest
            // and is only logged.
            var directoryInfo = new DirectoryInfo(folderFilePath);
            LogHelper.LogHelper.Instance.LogAsync("Cleaning up existing .zip and .exe files...", false);

            try
            {
                // Delete .zip files except the one to be extracted
                foreach (var file in directoryInfo.GetFiles("*.zip"))
                {
                    if (file.FullName.Equals(localFilePath, StringComparison.OrdinalIgnoreCase))
                    {
                        LogHelper.LogHelper.Instance.LogAsync($"Skipping current zip file: {file.FullName}", false);
                        continue; // Skip the current .zip file
                    }

                    LogHelper.LogHelper.Instance.LogAsync($"Deleting zip file: {file.FullName}", false);
                    file.Delete();
                }

                // Delete .exe files
                foreach (var file in directoryInfo.GetFiles("*.exe"))
                {
                    LogHelper.LogHelper.Instance.LogAsync($"Deleting exe file: {file.FullName}", false);
                    file.Delete();
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("Cleanup not done." + ex.Message, true);
            }

            LogHelper.LogHelper.Instance.LogAsync("Cleanup complete.", false);
        }



        /// <summary>
        /// Loads the tracker object from the JSON file.
        /// </summary>
        /// <returns>The loaded Tracker object.</returns>
        public Tracker LoadTracker()
        {
            // A missing file gives a fresh Tracker, so callers can read its fields without a prior
            // save.
            if (File.Exists(trackerJsonPath))
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<Tracker>(File.ReadAllText(trackerJsonPath));
            }
            else
            {
                // Return a new tracker if file doesn't exist
                return new Tracker();
            }
        }

        /// <summary>
        /// Saves the current state of the tracker object to a JSON file.
        /// </summary>
        public void SaveTracker(Tracker tracker)
        {

            // The folder is created first because File.WriteAllText does not create directories;
            // each save rewrites the whole file.
            EnsureFolderExists();
            string json = JsonConvert.SerializeObject(tracker, Newtonsoft.Json.Formatting.Indented);
            File.WriteAllText(trackerJsonPath, json);
        }
        /// <summary>
        /// Deletes the download tracker file if it exists.
        /// </summary>
        public void DeleteTrackerFile()
        {
            try
            {
                if (File.Exists(trackerJsonPath))
                {
                    File.Delete(trackerJsonPath);
                }
            }
            catch (Exception)
            {
                //eat error
            }

        }

        /// <summary>
        /// Creates object with the required values and call event helper.
        /// </summary>
        public void ReportDownloadProgress(int progress)
        {
            // Loads the tracker from disk, marks the download in progress with extraction and
            // failure cleared, saves, then raises the event. A caller holding an older in-memory
            // copy overwrites these fields when it saves after this call.
            var tracker = LoadTracker();
            tracker.ProgressPercentage = progress;
            tracker.IsDownloading = Status.InProgress;
            tracker.IsZipping = Status.None;
            tracker.IsFailed = false;
            SaveTracker(tracker);
            SoftwareUpdateInfoModel softwareUpdateInfoModel = new SoftwareUpdateInfoModel()
            {
                IsUpdateAvailable = true,
                IsDownloading = Status.InProgress,
                Progress = progress,
            };
            PublishSoftwareUpdateEvent(softwareUpdateInfoModel);
        }

        public void ReportUpdateAvailable()
        {
            SoftwareUpdateInfoModel softwareUpdateInfoModel = new SoftwareUpdateInfoModel()
            {
                IsUpdateAvailable = true,
                LatestVersion = latestVersion,

            };
            PublishSoftwareUpdateEvent(softwareUpdateInfoModel);
        }
        private async Task ReportZippingFailedAndRestartDownload()
        {
            // Resets progress to 10 % with no completed chunks and IsDownloading set to
            // InProgress, then deletes the package and reports the error. It runs inside
            // TriggerDownload, which still holds the lock file, so the restart comes with the next
            // Download (retry) or Check, whose in-progress branch resumes from chunk 0 because
            // CompletedChunks is empty.
            var tracker = LoadTracker();
            tracker.ProgressPercentage = 10;
            tracker.DownloadedSize = 0;
            tracker.IsDownloading = Status.InProgress;
            tracker.CompletedChunks = new HashSet<int>();
            SaveTracker(tracker);
            await CleanUpAsync();
            await ReportDownloadError();
        }

        public void ReportNotAvailableUpdate()
        {
            SoftwareUpdateInfoModel softwareUpdateInfoModel = new SoftwareUpdateInfoModel()
            {
                IsUpdateAvailable = false,
                InstalledVersion = installedVersion,
                LatestVersion = latestVersion
            };
            PublishSoftwareUpdateEvent(softwareUpdateInfoModel);
        }
        public void ReportInstallAvailable()
        {
            // Persists the finished state that CheckUpdateStatus later reads to offer the install
            // again; the event carries exePath and sets IsUpdateAvailable to false.
            var tracker = LoadTracker();
            tracker.ProgressPercentage = 100;
            tracker.IsZipping = Status.Success;
            tracker.IsDownloading = Status.Success;
            SaveTracker(tracker);
            SoftwareUpdateInfoModel softwareUpdateInfoModel = new SoftwareUpdateInfoModel()
            {
                InstalledVersion = installedVersion,
                LatestVersion = latestVersion,
                IsUpdateAvailable = false,
                IsDownloading = Status.Success,
                Progress = 100,
                ExePath = exePath
            };
            PublishSoftwareUpdateEvent(softwareUpdateInfoModel);
        }

        public void ReportDownloadAvailable()
        {
            SoftwareUpdateInfoModel softwareUpdateInfoModel = new SoftwareUpdateInfoModel()
            {
                InstalledVersion = installedVersion,
                LatestVersion = latestVersion,
                IsUpdateAvailable = true,
                IsDownloading = Status.None
            };
            PublishSoftwareUpdateEvent(softwareUpdateInfoModel);
        }
        public async Task ReportDownloadError()
        {
            // The event sends Progress -1 with the error code ERR-DOWNLOAD, which the UI pairs
            // with its retry button.
            Tracker tracker = LoadTracker();
            tracker.IsFailed = true;
            SoftwareUpdateInfoModel softwareUpdateInfoModel = new SoftwareUpdateInfoModel()
            {
                InstalledVersion = installedVersion,
                LatestVersion = latestVersion,
                Progress = -1,
                ErrorCode = "ERR-DOWNLOAD",
                ErrorMessage = "Download Failed ,Kindly click on retry button",
                IsUpdateAvailable = true
            };
            PublishSoftwareUpdateEvent(softwareUpdateInfoModel);


        }

        public void PublishSoftwareUpdateEvent(object args)
        {
            // Handlers run on the caller's thread, so an exception from a handler propagates into
            // the reporting method that raised the event.
            SoftwareUpdateEvent?.Invoke(this, args);
        }

        public void EnsureFolderExists()
        {
            if (!Directory.Exists(folderFilePath))
            {
                // Create the directory
                Directory.CreateDirectory(folderFilePath);
                LogHelper.LogHelper.Instance.LogAsync("Directory created: " + folderFilePath, false);
            }
            else
            {
                LogHelper.LogHelper.Instance.LogAsync("Directory already exists: " + folderFilePath, false);
            }
        }

        /// <summary>
        /// Only the presence of preprod.json selects the preview manifest; its content is never
        /// read.
        /// </summary>
        public bool IsPreprodFilePresent()
        {
            try
            {
                return File.Exists(Path.Combine(folderFilePath, "preprod.json"));
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion Utilities


    }
}
