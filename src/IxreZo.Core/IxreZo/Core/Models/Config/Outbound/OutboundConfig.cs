/*
 * Serialization model for one outbound. Protocol, settings and tag are required members that must
 * be set when the object is created. Stream and mux settings are optional, and the source address
 * defaults to 0.0.0.0.
 */
using System.Text.Json.Serialization;
using IxreZo.Core.Models.Abstractions;
using IxreZo.Core.Models.Config.Transport;

namespace IxreZo.Core.Models.Config.Outbound;

public class OutboundConfig
{
    [JsonPropertyName("protocol")]
    public required string Protocol { get; set; }

    [JsonPropertyName("settings")]
    public required OutboundConfigSetting Settings { get; set; }

    [JsonPropertyName("tag")]
    public required string Tag { get; set; }

    [JsonPropertyName("streamSettings")]
    public StreamConfigSetting? StreamSettings { get; set; }

    [JsonPropertyName("mux")]
    public MuxConfig? Mux { get; set; }

    [JsonPropertyName("sendThrough")]
    public string SendThrough { get; set; } = "0.0.0.0";
}
