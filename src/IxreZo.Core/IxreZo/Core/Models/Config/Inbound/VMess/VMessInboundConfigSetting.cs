using System.Text.Json.Serialization;
using IxreZo.Core.Models.Config.Inbound.Abstractions;

namespace IxreZo.Core.Models.Config.Inbound.VMess;

public class VMessInboundConfigSetting : InboundConfigSetting
{
    [JsonPropertyName("detour")]
    public VMessDetourConfig? Detour { get; set; }
}

/// <summary>
/// Names the inbound tag that VMess clients are sent on to.
/// </summary>
public class VMessDetourConfig
{
    [JsonPropertyName("to")]
    public string? To { get; set; }
}
