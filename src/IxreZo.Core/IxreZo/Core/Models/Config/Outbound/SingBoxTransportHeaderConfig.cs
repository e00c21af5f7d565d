/*
 * Serialization models for a transport header whose only key is a capitalized Host, and for
 * snake_case TLS settings that are enabled by default and offer ALPN h2 before http/1.1.
 */
using System.Text.Json.Serialization;

namespace IxreZo.Core.Models.Config.Outbound;

public class SingBoxTransportHeaderConfig
{
    [JsonPropertyName("Host")]
    public string? Host { get; set; }
}

public class SingBoxTlsConfig
{
    [JsonPropertyName("enabled")]
    public bool Enabled { get; set; } = true;

    [JsonPropertyName("alpn")]
    public string[] Alpn { get; set; } = new string[] { "h2", "http/1.1" };

    /// <summary>
    /// ServerName, Reality and Utls have no initializer, so they stay null until assigned.
    /// </summary>
    [JsonPropertyName("server_name")]
    public string ServerName { get; set; }

    [JsonPropertyName("insecure")]
    public bool Insecure { get; set; }

    [JsonPropertyName("reality")]
    public SingBoxRealityConfig Reality { get; set; }

    [JsonPropertyName("utls")]
    public SingBoxUtlsConfig Utls { get; set; }
}
