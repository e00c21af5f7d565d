/*
 * One log line with a level, a message and a timestamp that defaults to local creation time; the
 * level maps to a numeric severity so entries can be compared.
 */
using System;

namespace IxreZo.Core.Services.DeveloperMode;

public class SingBoxLogEntry
{
    public DateTime Timestamp { get; init; } = DateTime.Now;
    public string Level { get; init; } = string.Empty;
    public string Message { get; init; } = string.Empty;

    /// <summary>
    /// Case-insensitive, so "warn" gives 3; FATAL and PANIC share 5, and unknown or empty levels
    /// give -1.
    /// </summary>
    public int Severity => Level.ToUpperInvariant() switch
    {
        "TRACE" => 0,
        "DEBUG" => 1,
        "INFO"  => 2,
        "WARN"  => 3,
        "ERROR" => 4,
        "FATAL" => 5,
        "PANIC" => 5,
        _ => -1
    };
}
