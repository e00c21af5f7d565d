/*
 * Inbound settings subtype for SOCKS that adds the auth mode and a UDP flag, serialized as auth
 * and udp.
 */
using System.Text.Json.Serialization;
using IxreZo.Core.Models.Config.Inbound.Abstractions;

namespace IxreZo.Core.Models.Config.Inbound.Socks;

public class SocksInboundConfigSetting : InboundConfigSetting
{
    /// <summary>
    /// "noauth" or "password".
    /// </summary>
    [JsonPropertyName("auth")]
    public string? Auth { get; set; }

    [JsonPropertyName("udp")]
    public bool Udp { get; set; }
}
