/*
 * Carries running upload and download totals together with the current connection entries, giving
 * readers one object per poll; the connection list starts empty rather than null.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json.Serialization;
using IxreZo.Core.Services.DeveloperMode;

namespace IxreZo.Core.Helpers;

public class SingBoxConnectionsSnapshot
{
    public long UploadTotal { get; init; }
    public long DownloadTotal { get; init; }
    public List<ConnectionLogEntry> Connections { get; init; } = new();
}
