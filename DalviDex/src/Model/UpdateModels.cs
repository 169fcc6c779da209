/*
 * State and manifest models of the software and firmware updaters: the download trackers kept as
 * JSON beside the downloads, the release manifests read from the update server, and the firmware
 * update state sent to the UI.
 */
namespace DalviDex.Model
{
    /// <summary>Software release manifest (release.json).</summary>
    public class ReleaseModel
    {
        public string Version { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string RegionName { get; set; }
        public string SHA256Checksum { get; set; }
    }

    /// <summary>Software download state, saved between runs so a download can resume.</summary>
    public class Tracker
    {
        public ReleaseModel ReleaseInfo { get; set; }
        public string LatestVersion { get; set; }
        public string InstalledVersion { get; set; }
        public bool isUpdateAvailable { get; set; }
        public Status IsDownloading { get; set; }
        public Status IsZipping { get; set; }
        public bool IsFailed { get; set; }
        public bool isRetry { get; set; }
        public int RetryCount { get; set; }
        public int ProgressPercentage { get; set; }
        public long TotalSize { get; set; }
        public long DownloadedSize { get; set; }
        public HashSet<int> CompletedChunks { get; set; } = new HashSet<int>();
        public DateTime ExpiryDate { get; set; }
    }

    /// <summary>One firmware file of the firmware manifest.</summary>
    public class FirmwareFileEntry
    {
        public string name { get; set; }
        public string path { get; set; }
        public string checksum { get; set; }
    }

    /// <summary>Firmware release manifest (release-fw.json).</summary>
    public class FirmwareUpdateJsonModel
    {
        public string version { get; set; }
        public List<FirmwareFileEntry> files { get; set; } = new List<FirmwareFileEntry>();
    }

    /// <summary>Firmware download state, saved between runs.</summary>
    public class FirwareTracker
    {
        public FirmwareUpdateJsonModel ReleaseInfo { get; set; }
        public string LatestVersion { get; set; }
        public string InstalledVersion { get; set; }
        public bool isUpdateAvailable { get; set; }
        public bool isCopyComplete { get; set; }
        public Status IsDownloading { get; set; }
        public bool IsFailed { get; set; }
        public bool isRetry { get; set; }
        public int RetryCount { get; set; }
        public int ProgressPercentage { get; set; }
        public HashSet<int> CompletedChunks { get; set; } = new HashSet<int>();
        public DateTime ExpiryDate { get; set; }
    }

    /// <summary>Firmware update state published to the UI.</summary>
    public class FirwareUpdateInfoModel
    {
        public bool IsUpdateAvailable { get; set; }
        public bool IsCopyComplete { get; set; }
        public Status IsDownloading { get; set; }
        public bool IsFailed { get; set; }
        public int Progress { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public bool StartFirmWareManagerExe { get; set; }
        public bool KillFirmWareManagerExe { get; set; }
    }
}
