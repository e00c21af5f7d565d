using System.Text.Json.Serialization;
using IxreZo.Core.Models.Abstractions;

namespace IxreZo.Core.Models.Config.Outbound;

/// <summary>
/// Direct connection; no settings.
/// </summary>
public class FreedomOutboundConfigSetting : OutboundConfigSetting
{
}

/// <summary>
/// Drops the traffic, answering with Response.
/// </summary>
public class BlackholeOutboundConfigSetting : OutboundConfigSetting
{
    [JsonPropertyName("response")]
    public ResponseConfig? Response { get; set; }
}

/// <summary>
/// The blackhole answer: "none" or "http".
/// </summary>
public class ResponseConfig
{
    [JsonPropertyName("type")]
    public string? Type { get; set; }
}

public class TrojanOutboundConfigSetting : OutboundConfigSetting
{
    [JsonPropertyName("servers")]
    public List<ServerConfig>? Servers { get; set; }
}

/// <summary>
/// A Shadowsocks or Trojan server; Method is Shadowsocks only and is left out when null.
/// </summary>
public class ServerConfig
{
    [JsonPropertyName("address")]
    public string? Address { get; set; }

    [JsonPropertyName("port")]
    public int Port { get; set; }

    [JsonPropertyName("method")]
    public string? Method { get; set; }

    [JsonPropertyName("password")]
    public string? Password { get; set; }

    [JsonPropertyName("level")]
    public int Level { get; set; }
}
