using System.Text.Json.Serialization;
using IxreZo.Core.Models.Config.Outbound;
using IxreZo.Core.Models.Config.Outbound.ShadowSocks;
using IxreZo.Core.Models.Config.Outbound.VLess;

namespace IxreZo.Core.Models.Abstractions;

/// <summary>
/// Base of the per-protocol outbound "settings"; the derived types are listed so that a setting is
/// written with its own members, not only the base's.
/// </summary>
[JsonDerivedType(typeof(FreedomOutboundConfigSetting))]
[JsonDerivedType(typeof(BlackholeOutboundConfigSetting))]
[JsonDerivedType(typeof(ShadowsocksOutboundConfigSetting))]
[JsonDerivedType(typeof(TrojanOutboundConfigSetting))]
[JsonDerivedType(typeof(VLessOutboundConfigSetting))]
public abstract class OutboundConfigSetting
{
}
