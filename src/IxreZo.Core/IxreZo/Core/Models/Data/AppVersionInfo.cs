/*
 * Holds the running app version alongside a newer available version, an optional download link and
 * an optional minimum supported version, and compares them as System.Version values. One
 * constructor copies an UpdateVersionInfo response into the other. HasUpdate and ShouldForceUpdate
 * parse the strings on every read, so a malformed or null version string throws when read, not at
 * construction.
 */
using IxreZo.Core.Models.Response;

namespace IxreZo.Core.Models.Data
{
    public class AppVersionInfo
    {
        public AppVersionInfo(string currentVersion, UpdateVersionInfo info)
            : this(currentVersion, info.Version, info.DownloadUrl, info.LeastVersion)
        {
        }

        public AppVersionInfo(string currentVersion, string newVersion, string? downloadUrl = null, string? leastversion = null)
        {
            CurrentVersion = currentVersion;
            NewVersion = newVersion;
            DownloadUrl = downloadUrl;
            LeastVersion = leastversion;
        }

        public bool HasUpdate
        {
            get
            {
                var currentVersion = new Version(CurrentVersion);
                var newVersion = new Version(NewVersion);
                // Components compare numerically, so current "1.9" against new "1.10" reports an
                // update.
                return currentVersion.CompareTo(newVersion) < 0;
            }
        }

        public bool ShouldForceUpdate
        {
            get
            {
                // No minimum set means the update is never forced.
                if (string.IsNullOrWhiteSpace(LeastVersion))
                {
                    return false;
                }

                var currentVersion = new Version(CurrentVersion);
                var base_line_version = new Version(LeastVersion);
                // Current "2.0.0" with least "2.1.0" forces the update; an equal version does not.
                return currentVersion.CompareTo(base_line_version) < 0;
            }
        }

        public string CurrentVersion { get; set; }

        public string NewVersion { get; set; }

        public string? DownloadUrl { get; set; }

        public string? LeastVersion { get; set; }
    }
}
