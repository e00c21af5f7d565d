namespace IxreZo.Core.Services.DeveloperMode;

/// <summary>
/// A single rule-set download performed during this session, kept in
/// developer mode so the log can show whether a manual download succeeded.
/// </summary>
public sealed record RuleSetDownloadRecord
{
    /// <summary>When the download finished, local time.</summary>
    public DateTime Timestamp { get; init; } = DateTime.Now;

    /// <summary>Rule-set name the download targeted.</summary>
    public string Name { get; init; } = string.Empty;

    /// <summary>Source URL fetched from.</summary>
    public string Url { get; init; } = string.Empty;

    /// <summary>Local file the body was written to.</summary>
    public string Path { get; init; } = string.Empty;

    /// <summary>Response body size in bytes.</summary>
    public long Bytes { get; init; }

    /// <summary>Round-trip time in milliseconds.</summary>
    public long DurationMs { get; init; }

    /// <summary>Whether the file was saved.</summary>
    public bool Success { get; init; }

    /// <summary>Failure reason when <see cref="Success"/> is false.</summary>
    public string Error { get; init; }

    /// <summary>Value shown in the monitoring Result column.</summary>
    public string ResultText => Success
        ? $"OK  {ConnectionLogEntry.FormatBytes(Bytes)} in {DurationMs} ms"
        : $"FAILED  {Error}";
}
