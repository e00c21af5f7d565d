/*
 * Outbound settings subtype for Shadowsocks that holds a list of ServerConfig entries under
 * servers.
 */
using System.Text.Json.Serialization;
using IxreZo.Core.Models.Abstractions;

namespace IxreZo.Core.Models.Config.Outbound.ShadowSocks;

public class ShadowsocksOutboundConfigSetting : OutboundConfigSetting
{
    [JsonPropertyName("servers")]
    public List<ServerConfig>? Servers { get; set; }
}
