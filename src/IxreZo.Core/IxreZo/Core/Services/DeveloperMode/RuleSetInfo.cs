namespace IxreZo.Core.Services.DeveloperMode;

/// <summary>
/// A rule set shown in the Developer > Rule Sets browser: its presence on
/// disk, where it comes from, whether the engine config references it, and
/// the most recent download attempt for it.
/// </summary>
public sealed record RuleSetInfo
{
    /// <summary>Display name, e.g. geosite-facebook.</summary>
    public string Name { get; init; } = string.Empty;

    /// <summary>The rule_set tag.</summary>
    public string Tag { get; init; } = string.Empty;

    /// <summary>Local file path the rule set is read from.</summary>
    public string Path { get; init; } = string.Empty;

    /// <summary>Whether the file exists on disk.</summary>
    public bool Exists { get; init; }

    /// <summary>File size on disk; 0 when missing.</summary>
    public long SizeBytes { get; init; }

    /// <summary>File timestamp, or null when unavailable.</summary>
    public DateTime? ModifiedAt { get; init; }

    /// <summary>Format version, or null when unavailable.</summary>
    public int? FormatVersion { get; init; }

    /// <summary>Local path or remote URL the rule set comes from.</summary>
    public string Source { get; init; } = string.Empty;

    /// <summary>True when the downloader manages the file.</summary>
    public bool IsDownloadManaged { get; init; }

    /// <summary>True while the current engine config references this tag.</summary>
    public bool InUse { get; init; }

    /// <summary>Routing rules that use this rule set.</summary>
    public IReadOnlyList<string> UsedByRules { get; init; } = Array.Empty<string>();

    /// <summary>Summary of the file's content, or empty when not read.</summary>
    public string ContentSummary { get; init; } = string.Empty;

    /// <summary>Most recent download attempt, or null.</summary>
    public RuleSetDownloadRecord? LastDownload { get; init; }

    /// <summary>Value shown in the STATUS column.</summary>
    public string StatusText => !Exists ? "MISSING" : InUse ? "In use" : "Not in use";

    /// <summary>True when the file is absent from disk.</summary>
    public bool IsMissing => !Exists;

    /// <summary>Value shown in the SIZE column.</summary>
    public string SizeText => Exists ? ConnectionLogEntry.FormatBytes(SizeBytes) : "-";

    /// <summary>Value shown in the MODIFIED column.</summary>
    public string ModifiedText => ModifiedAt?.ToString("yyyy-MM-dd HH:mm") ?? "-";

    /// <summary>Value shown in the VERSION column.</summary>
    public string VersionText => FormatVersion?.ToString() ?? "-";

    /// <summary>Value shown in the SOURCE column.</summary>
    public string SourceKindText => IsDownloadManaged ? "Downloaded" : Exists ? "Bundled" : "-";

    /// <summary>Value shown in the USED BY column.</summary>
    public string UsedByText => UsedByRules.Count == 0 ? "-" : string.Join(Environment.NewLine, UsedByRules);

    /// <summary>Value shown in the LAST DOWNLOAD column.</summary>
    public string LastDownloadText => LastDownload is null
        ? "none this session"
        : $"{LastDownload.Timestamp:HH:mm:ss}  {LastDownload.ResultText}";
}
