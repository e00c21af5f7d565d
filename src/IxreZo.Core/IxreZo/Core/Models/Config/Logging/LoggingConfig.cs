using System.Text.Json.Serialization;

namespace IxreZo.Core.Models.Config.Logging;

/// <summary>
/// Xray "log" section.
/// </summary>
public class LoggingConfig
{
    [JsonPropertyName("loglevel")]
    public string? LogLevel { get; set; }
}

/// <summary>
/// sing-box "log" section.
/// </summary>
public class SingBoxLoggingConfig
{
    [JsonPropertyName("level")]
    public string? Level { get; set; }
}
