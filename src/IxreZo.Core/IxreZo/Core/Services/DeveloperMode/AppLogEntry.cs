using System;

namespace IxreZo.Core.Services.DeveloperMode;

/// <summary>
/// One line of the app log as the developer-mode window shows it.
/// </summary>
public class AppLogEntry
{
    public DateTime Timestamp { get; init; } = DateTime.Now;
    public string Level { get; init; } = string.Empty;
    public string Message { get; init; } = string.Empty;
}
