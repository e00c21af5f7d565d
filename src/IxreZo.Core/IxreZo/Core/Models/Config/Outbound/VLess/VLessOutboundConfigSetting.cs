/*
 * Models the settings of an Xray VLESS outbound as a vnext list of servers. Each server has an
 * address, a port and users, and each user has an id, an optional flow and an encryption value.
 */
using System.Text.Json.Serialization;
using IxreZo.Core.Models.Abstractions;

namespace IxreZo.Core.Models.Config.Outbound.VLess;

public class VLessOutboundConfigSetting : OutboundConfigSetting
{
    [JsonPropertyName("vnext")]
    public List<VLessOutboundServerConfig>? Vnext { get; set; }
}

public class VLessOutboundServerConfig
{
    [JsonPropertyName("address")]
    public string? Address { get; set; }

    [JsonPropertyName("port")]
    public int Port { get; set; }

    [JsonPropertyName("users")]
    public List<VLessOutboundUserConfig>? Users { get; set; }
}

public class VLessOutboundUserConfig
{
    [JsonPropertyName("id")]
    public string? Id { get; set; }

    [JsonPropertyName("flow")]
    public string? Flow { get; set; }

    /// <summary>
    /// Xray requires "none" for every VLESS user.
    /// </summary>
    [JsonPropertyName("encryption")]
    public string Encryption { get; set; } = "none";
}
