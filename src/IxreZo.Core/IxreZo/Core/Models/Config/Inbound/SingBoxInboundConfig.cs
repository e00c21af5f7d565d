/*
 * Declares the serializable shape of one sing-box inbound, used both for local proxy listeners and
 * for a tun interface. Several C# names differ from the keys they write: Protocol becomes type,
 * Port becomes listen_port, Domain_strategy becomes domain_strategy and EndpointIndependent
 * becomes endpoint_independent_nat.
 */
using System.Text.Json.Serialization;

namespace IxreZo.Core.Models.Config.Inbound;

/// <summary>
/// One sing-box inbound. Everything but the type and tag is nullable, so that the tun-only fields
/// are left out of the socks and http inbounds.
/// </summary>
public class SingBoxInboundConfig
{
    [JsonPropertyName("type")]
    public string? Protocol { get; set; }

    [JsonPropertyName("tag")]
    public string? Tag { get; set; }

    [JsonPropertyName("listen")]
    public string? Listen { get; set; }

    [JsonPropertyName("listen_port")]
    public int? Port { get; set; }

    [JsonPropertyName("sniff")]
    public bool? Sniff { get; set; }

    [JsonPropertyName("sniff_override_destination")]
    public bool? SniffOverrideDestination { get; set; }

    [JsonPropertyName("domain_strategy")]
    public string? Domain_strategy { get; set; }

    /// <summary>
    /// Address, auto_route, interface_name, mtu, stack, strict_route and route_exclude_address are
    /// the tun fields. A socks or http inbound leaves them null.
    /// </summary>
    [JsonPropertyName("address")]
    public List<string>? Address { get; set; }

    [JsonPropertyName("auto_route")]
    public bool? AutoRoute { get; set; }

    [JsonPropertyName("interface_name")]
    public string? InterfaceName { get; set; }

    [JsonPropertyName("mtu")]
    public int? Mtu { get; set; }

    [JsonPropertyName("stack")]
    public string? Stack { get; set; }

    [JsonPropertyName("strict_route")]
    public bool? StrictRoute { get; set; }

    [JsonPropertyName("endpoint_independent_nat")]
    public bool? EndpointIndependent { get; set; }

    /// <summary>
    /// Each entry is one address string, matching the list form used by Address.
    /// </summary>
    [JsonPropertyName("route_exclude_address")]
    public List<string>? RouteExcludeAddress { get; set; }
}
