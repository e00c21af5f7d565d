namespace IxreZo.Core.Services.DeveloperMode;

/// <summary>
/// One live connection as reported by sing-box's Clash-compat API (the `/connections` endpoint).
/// <para>
/// sing-box does NOT keep a historical connection database — entries exist only while a
/// connection is in flight. The Developer Mode Connections tab keeps its own log on top of
/// this (see <see cref="ConnectionLogTracker"/>).
/// </para>
/// </summary>
public sealed record ConnectionLogEntry
{
    public string Id { get; init; } = string.Empty;

    public string Host { get; init; } = string.Empty;

    public string DestinationIp { get; init; } = string.Empty;

    public string DestinationPort { get; init; } = string.Empty;

    public string SourceIp { get; init; } = string.Empty;

    public string SourcePort { get; init; } = string.Empty;

    public string Network { get; init; } = string.Empty;

    public string Inbound { get; init; } = string.Empty;

    public string ProcessPath { get; init; } = string.Empty;

    /// <summary>
    /// Rule chain as reported by sing-box: element 0 is the outbound that ultimately carried the
    /// connection, later elements are enclosing groups (e.g. url-test / selector).
    /// </summary>
    public IReadOnlyList<string> Chains { get; init; } = Array.Empty<string>();

    public string Rule { get; init; } = string.Empty;

    public long Upload { get; init; }

    public long Download { get; init; }

    /// <summary>Current upload rate (bytes/sec), computed by diffing totals between polls.</summary>
    public double UploadSpeed { get; init; }

    /// <summary>Current download rate (bytes/sec), computed by diffing totals between polls.</summary>
    public double DownloadSpeed { get; init; }

    /// <summary>Local time when the connection was first observed.</summary>
    public DateTime StartedAt { get; init; }

    /// <summary>
    /// Local time when the connection disappeared from the API, or null while still in flight.
    /// sing-box provides no close timestamp and no close reason, so this is derived locally.
    /// </summary>
    public DateTime? ClosedAt { get; init; }

    public bool IsActive => !ClosedAt.HasValue;

    /// <summary>
    /// Whether the destination actually answered, derived from traffic.
    /// <para>
    /// sing-box's Clash-compat API exposes no error/reason field — a blocked, timed-out or
    /// refused connection looks identical to a healthy one (the entry is simply removed once
    /// closed). A connection that moved ANY bytes back (Download &gt; 0) provably reached its
    /// destination. Download is the signal instead of Upload because many hosts answer before
    /// sing-box tallies our request upload — an Upload-based rule quietly shows "No" for
    /// hosts that plainly responded. The one residual ambiguity: a destination that accepts
    /// the connection and sends nothing (e.g. IMAP port 993) also reads as "No response".
    /// </para>
    /// </summary>
    public ConnectionReachability Reachability => Download > 0
        ? ConnectionReachability.Reachable
        : IsActive ? ConnectionReachability.Pending : ConnectionReachability.NoResponse;

    public bool IsReachable => Reachability == ConnectionReachability.Reachable;

    public bool IsUnreachable => Reachability == ConnectionReachability.NoResponse;

    /// <summary>
    /// Active records measure against the current clock, so the value keeps growing on each read.
    /// </summary>
    public TimeSpan Duration => (ClosedAt ?? DateTime.Now) - StartedAt;

    /// <summary>The outbound that ultimately handled the connection (chain element 0), or empty if unknown.</summary>
    public string Outbound => Chains.Count > 0 ? Chains[0] : string.Empty;

    public string HostText => !string.IsNullOrEmpty(Host) ? Host : DestinationIp;

    /// <summary>
    /// Shows ip:port, only the ip when the port is empty, or only the port when the ip is empty.
    /// </summary>
    public string DestinationText => !string.IsNullOrEmpty(DestinationIp)
        ? string.IsNullOrEmpty(DestinationPort)
            ? DestinationIp
            : DestinationIp + ":" + DestinationPort
        : DestinationPort;

    public string NetworkText => Network.ToUpperInvariant();

    public string ProcessText => !string.IsNullOrEmpty(ProcessPath) ? ProcessPath : "-";

    public string ChainText => Chains.Count > 0
        ? string.Join(" > ", Chains.Reverse())
        : "-";

    public string UploadText => FormatBytes(Upload);

    public string DownloadText => FormatBytes(Download);

    public string SpeedText => $"↑{FormatBytes(UploadSpeed)}/s ↓{FormatBytes(DownloadSpeed)}/s";

    public string ReachabilityText => Reachability switch
    {
        ConnectionReachability.Reachable => "Yes",
        ConnectionReachability.NoResponse => "No",
        _ => "...",
    };

    public string StatusText => IsActive ? "Active" : "Closed";

    public string DurationText
    {
        get
        {
            var duration = Duration;
            // Under a minute shows tenths of seconds; under an hour shows minutes and seconds;
            // otherwise hours and minutes. Example: 3725 s gives "1h 02m".
            if (duration.TotalSeconds < 60)
                return $"{duration.TotalSeconds:0.0}s";
            if (duration.TotalHours < 1)
                return $"{(int)duration.TotalMinutes}m {duration.Seconds:00}s";
            return $"{(int)duration.TotalHours}h {duration.Minutes:00}m";
        }
    }

    /// <summary>Rough humanized byte count (e.g. "1.2 MB").</summary>
    public static string FormatBytes(double bytes)
    {
        // Binary units. Example: 1536 gives "1.5 KB".
        if (bytes < 1024)
            return $"{bytes:0} B";
        if (bytes < 1024 * 1024)
            return $"{bytes / 1024:0.0} KB";
        if (bytes < 1024 * 1024 * 1024)
            return $"{bytes / (1024 * 1024):0.0} MB";
        return $"{bytes / (1024 * 1024 * 1024):0.00} GB";
    }
}
