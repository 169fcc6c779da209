/*
 * Tracks an update check and download: versions, progress, installer path and any error, plus a
 * separate integer action code. Progress starts at 0, and nothing here bounds it.
 */
using System;

namespace DalviDex.Model
{
    public class SoftwareUpdateInfoModel
    {
        public bool IsUpdateAvailable { get; set; }
        public string LatestVersion { get; set; }
        public string InstalledVersion { get; set; }
        public Status IsDownloading { get; set; }
        public int Progress { get; set; }
        public string ExePath { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
    public class SoftwareUpdateActionModel
    {
        public int UpdateAction { get; set; }
    }
}
