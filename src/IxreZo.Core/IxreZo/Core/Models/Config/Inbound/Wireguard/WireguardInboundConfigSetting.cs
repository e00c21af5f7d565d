/*
 * Inbound settings subtype for Wireguard that adds one key string, serialized as secretKey.
 */
using System.Text.Json.Serialization;
using IxreZo.Core.Models.Config.Inbound.Abstractions;

namespace IxreZo.Core.Models.Config.Inbound.Wireguard;

public class WireguardInboundConfigSetting : InboundConfigSetting
{
    [JsonPropertyName("secretKey")]
    public string? SecretKey { get; set; }
}
