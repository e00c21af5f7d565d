/*
 * Inbound settings subtype for HTTP that adds one flag, serialized under the key allowTransparent.
 */
using System.Text.Json.Serialization;
using IxreZo.Core.Models.Config.Inbound.Abstractions;

namespace IxreZo.Core.Models.Config.Inbound.Http;

public class HttpInboundConfigSetting : InboundConfigSetting
{
    [JsonPropertyName("allowTransparent")]
    public bool AllowTransparent { get; set; }
}
