/*
 * JSON model of an update check: the required latest version string, plus an optional download URL
 * and a least_version value.
 */
using System.Text.Json.Serialization;

namespace IxreZo.Core.Models.Response
{
    public class UpdateVersionInfo
    {
        [JsonPropertyName("version")]
        public required string Version { get; set; }
        [JsonPropertyName("download_url")]
        public string? DownloadUrl { get; set; }
        [JsonPropertyName("least_version")]
        public string? LeastVersion { get; set; }
    }

    
}
