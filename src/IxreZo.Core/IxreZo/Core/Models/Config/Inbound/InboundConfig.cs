/*
 * Models one Xray inbound and its sniffing block as serializable classes, using Xray's camelCase
 * keys. Settings holds an InboundConfigSetting, the base type of the per-protocol subtypes such as
 * the Socks and Http settings.
 */
using System.Text.Json.Serialization;
using IxreZo.Core.Models.Config.Inbound.Abstractions;

namespace IxreZo.Core.Models.Config.Inbound;

/// <summary>
/// One Xray inbound listener.
/// </summary>
public class InboundConfig
{
    [JsonPropertyName("protocol")]
    public string? Protocol { get; set; }

    /// <summary>
    /// Port is a plain int, so an inbound built without setting it holds port 0.
    /// </summary>
    [JsonPropertyName("port")]
    public int Port { get; set; }

    [JsonPropertyName("listen")]
    public string? Listen { get; set; }

    [JsonPropertyName("tag")]
    public string? Tag { get; set; }

    [JsonPropertyName("settings")]
    public InboundConfigSetting? Settings { get; set; }

    [JsonPropertyName("sniffing")]
    public SniffingConfig? Sniffing { get; set; }
}

/// <summary>
/// Xray inbound sniffing settings.
/// </summary>
public class SniffingConfig
{
    /// <summary>
    /// Enabled and RouteOnly are plain bools and default to false, while the nullable DestOverride
    /// can be left unset.
    /// </summary>
    [JsonPropertyName("enabled")]
    public bool Enabled { get; set; }

    [JsonPropertyName("destOverride")]
    public List<string>? DestOverride { get; set; }

    [JsonPropertyName("routeOnly")]
    public bool RouteOnly { get; set; }
}
