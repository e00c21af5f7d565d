/*
 * Keeps three bounded in-memory logs: gRPC entries, app log lines and sing-box process output.
 * Each log has its own lock, drops its oldest entries past a cap, and raises its event after the
 * lock is released. The store also holds the latest sing-box config and the gRPC URL override and
 * active URL, raising a change event when they are set. Getters return copies, so callers can
 * enumerate them while other threads keep adding.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Google.Protobuf;

namespace IxreZo.Core.Services.DeveloperMode;

/// <summary>
/// In-memory log of gRPC requests/responses for developer mode.
/// Only populated while developer mode is enabled (the entry points check this).
/// </summary>
public static class DeveloperModeStore
{
    private const int MaxEntries = 300;
    private const int MaxAppLogEntries = 1000;
    private const int MaxSingBoxLogEntries = 2000;
    /// <summary>
    /// A character count of 512,000, not 512 KiB; FormatMessage cuts any longer text to this
    /// length.
    /// </summary>
    private const int MaxJsonLength = 512 * 1000;

    private static readonly object Lock = new();
    private static readonly List<GrpcLogEntry> Entries = new();

    /// <summary>
    /// Separate locks per log mean a burst of sing-box lines never makes gRPC or app logging wait.
    /// </summary>
    private static readonly object AppLogLock = new();
    private static readonly List<AppLogEntry> AppLogs = new();

    private static readonly object SingBoxLogLock = new();
    private static readonly List<SingBoxLogEntry> SingBoxLogs = new();

    /// <summary>
    /// WithFormatDefaultValues(true) writes zero, empty and false fields into the JSON instead of
    /// omitting them, so every field is visible.
    /// </summary>
    private static readonly JsonFormatter ProtoFormatter = new(
        JsonFormatter.Settings.Default.WithIndentation("  ").WithFormatDefaultValues(true));

    /// <summary>
    /// Matches terminal colour sequences such as ESC[31m so they are removed before the level is
    /// parsed and the line is stored.
    /// </summary>
    private static readonly Regex AnsiEscapePattern = new(@"\x1B\[[0-9;]*[a-zA-Z]", RegexOptions.Compiled);
    private static readonly Regex SingBoxLevelPattern = new(@"\b(TRACE|DEBUG|INFO|WARNING|WARN|ERROR|FATAL|PANIC)\b", RegexOptions.Compiled | RegexOptions.IgnoreCase);

    public static event Action<GrpcLogEntry>? GrpcEntryAdded;
    public static event Action<AppLogEntry>? AppLogAdded;
    public static event Action<SingBoxLogEntry>? SingBoxLogAdded;
    public static event Action? SingBoxConfigChanged;
    public static event Action? GrpcUrlOverrideChanged;
    public static event Action? ActiveGrpcUrlChanged;

    /// <summary>
    /// User-overridden gRPC url (null = use the built-in default). Used for testing only.
    /// </summary>
    public static string? GrpcUrlOverride { get; private set; }

    /// <summary>
    /// The gRPC url the sing-box service is currently connected to (null before first connect).
    /// </summary>
    public static string? ActiveGrpcUrl { get; private set; }

    public static void SetGrpcUrlOverride(string? url)
    {
        // Setting the value it already holds raises no event.
        if (GrpcUrlOverride == url)
            return;
        GrpcUrlOverride = url;
        GrpcUrlOverrideChanged?.Invoke();
    }

    public static void SetActiveGrpcUrl(string? url)
    {
        if (ActiveGrpcUrl == url)
            return;
        ActiveGrpcUrl = url;
        ActiveGrpcUrlChanged?.Invoke();
    }

    /// <summary>
    /// The sing-box config JSON for the most recent connection (developer mode only).
    /// </summary>
    public static string? SingBoxConfigJson { get; private set; }

    public static string SingBoxConfigMode { get; private set; } = string.Empty;

    public static DateTime? SingBoxConfigGeneratedAt { get; private set; }

    public static void SetSingBoxConfig(string json, string mode)
    {
        SingBoxConfigJson = json;
        SingBoxConfigMode = mode;
        SingBoxConfigGeneratedAt = DateTime.Now;
        SingBoxConfigChanged?.Invoke();
    }

    public static void AddGrpcEntry(GrpcLogEntry entry)
    {
        lock (Lock)
        {
            Entries.Add(entry);
            // Drops from the front, so the oldest go first; with 301 entries, one is removed.
            if (Entries.Count > MaxEntries)
                Entries.RemoveRange(0, Entries.Count - MaxEntries);
        }

        // Handlers run on the adding thread after the lock is released.
        GrpcEntryAdded?.Invoke(entry);
    }

    public static IReadOnlyList<GrpcLogEntry> GetGrpcEntries()
    {
        // Returns a copy, so later adds or clears do not change a list a caller is reading.
        lock (Lock)
            return Entries.ToList();
    }

    public static void ClearGrpcEntries()
    {
        lock (Lock)
            Entries.Clear();
    }

    public static void AddAppLog(string level, string message)
    {
        var entry = new AppLogEntry { Level = level, Message = message };
        lock (AppLogLock)
        {
            AppLogs.Add(entry);
            if (AppLogs.Count > MaxAppLogEntries)
                AppLogs.RemoveRange(0, AppLogs.Count - MaxAppLogEntries);
        }

        AppLogAdded?.Invoke(entry);
    }

    public static IReadOnlyList<AppLogEntry> GetAppLogs()
    {
        lock (AppLogLock)
            return AppLogs.ToList();
    }

    public static void ClearAppLogs()
    {
        lock (AppLogLock)
            AppLogs.Clear();
    }

    public static void AddSingBoxLog(string line, string fallbackLevel = "OUT")
    {
        // The stripped text is both parsed for a level and kept as the message.
        var stripped = AnsiEscapePattern.Replace(line, string.Empty);
        var entry = new SingBoxLogEntry
        {
            Level = ParseSingBoxLevel(stripped) ?? fallbackLevel,
            Message = stripped,
        };
        lock (SingBoxLogLock)
        {
            SingBoxLogs.Add(entry);
            if (SingBoxLogs.Count > MaxSingBoxLogEntries)
                SingBoxLogs.RemoveRange(0, SingBoxLogs.Count - MaxSingBoxLogEntries);
        }

        SingBoxLogAdded?.Invoke(entry);
    }

    public static IReadOnlyList<SingBoxLogEntry> GetSingBoxLogs()
    {
        lock (SingBoxLogLock)
            return SingBoxLogs.ToList();
    }

    public static void ClearSingBoxLogs()
    {
        lock (SingBoxLogLock)
            SingBoxLogs.Clear();
    }

    private static string? ParseSingBoxLevel(string line)
    {
        // Only the first 60 characters are searched, so a level word near the line's start is used
        // rather than one deep in the message body.
        var prefix = line.Length > 60 ? line[..60] : line;
        var match = SingBoxLevelPattern.Match(prefix);
        if (!match.Success)
            return null;

        var level = match.Value.ToUpperInvariant();
        // Matching ignores case, so "warning" becomes "WARN" and "error" becomes "ERROR"; with no
        // match, null makes AddSingBoxLog use fallbackLevel, "OUT" by default.
        return level == "WARNING" ? "WARN" : level;
    }

    public static string FormatMessage(object? message)
    {
        try
        {
            // Protobuf messages become indented JSON; other objects use ToString, and null gives
            // an empty string.
            var json = message is IMessage proto ? ProtoFormatter.Format(proto) : message?.ToString() ?? string.Empty;
            // A 600,000-character result keeps its first 512,000 characters plus a line reading
            // "... (truncated)".
            return json.Length > MaxJsonLength
                ? json[..MaxJsonLength] + Environment.NewLine + "... (truncated)"
                : json;
        }
        catch (Exception ex)
        {
            // Formatting errors come back as text instead of being thrown to the logging caller.
            return "<failed to serialize message: " + ex.Message + ">";
        }
    }
}
