/*
 * Gathers the Xray sections into one root object with the keys log, api, inbounds, outbounds, dns
 * and routing. Each property's type is the result type of one Xray generator interface; for
 * example, Inbounds is the List of InboundConfig that IInboundConfigGenerator yields.
 */
using System.Text.Json.Serialization;
using IxreZo.Core.Models.Config.Api;
using IxreZo.Core.Models.Config.Dns;
using IxreZo.Core.Models.Config.Inbound;
using IxreZo.Core.Models.Config.Logging;
using IxreZo.Core.Models.Config.Outbound;
using IxreZo.Core.Models.Config.Routing;

namespace IxreZo.Core.Models.Config;

/// <summary>
/// Root of the Xray config; sections left null are omitted.
/// </summary>
public class XrayConfig
{
    [JsonPropertyName("log")]
    public LoggingConfig? Log { get; set; }

    [JsonPropertyName("api")]
    public ApiConfig? Api { get; set; }

    [JsonPropertyName("inbounds")]
    public List<InboundConfig>? Inbounds { get; set; }

    [JsonPropertyName("outbounds")]
    public List<OutboundConfig>? Outbounds { get; set; }

    [JsonPropertyName("dns")]
    public DnsConfig? Dns { get; set; }

    [JsonPropertyName("routing")]
    public RoutingConfig? Routing { get; set; }
}
