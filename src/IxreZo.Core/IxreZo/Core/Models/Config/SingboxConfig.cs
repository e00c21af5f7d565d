using System.Text.Json.Serialization;
using IxreZo.Core.Models.Config.Dns;
using IxreZo.Core.Models.Config.Inbound;
using IxreZo.Core.Models.Config.Logging;
using IxreZo.Core.Models.Config.Outbound;
using IxreZo.Core.Models.Config.Routing;

namespace IxreZo.Core.Models.Config;

/// <summary>
/// Root of the sing-box config; sections left null are omitted.
/// </summary>
public class SingboxConfig
{
    [JsonPropertyName("log")]
    public SingBoxLoggingConfig? Log { get; set; }

    [JsonPropertyName("dns")]
    public SingBoxDnsConfig? Dns { get; set; }

    [JsonPropertyName("inbounds")]
    public List<SingBoxInboundConfig>? Inbounds { get; set; }

    [JsonPropertyName("outbounds")]
    public List<SingBoxOutboundConfig>? Outbounds { get; set; }

    [JsonPropertyName("route")]
    public SingBoxRoutingConfig? Route { get; set; }

    [JsonPropertyName("experimental")]
    public SingBoxExperimentalConfig? Experimental { get; set; }
}

/// <summary>
/// sing-box "experimental" section; only the Clash API is used.
/// </summary>
public class SingBoxExperimentalConfig
{
    [JsonPropertyName("clash_api")]
    public SingBoxClashApiConfig? ClashApi { get; set; }
}

/// <summary>
/// The Clash API the core polls for connections and proxy delays.
/// </summary>
public class SingBoxClashApiConfig
{
    [JsonPropertyName("external_controller")]
    public string? ExternalController { get; set; }

    [JsonPropertyName("secret")]
    public string? Secret { get; set; }

    [JsonPropertyName("default_mode")]
    public string? DefaultMode { get; set; }
}
