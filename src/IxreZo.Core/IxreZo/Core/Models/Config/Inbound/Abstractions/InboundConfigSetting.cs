using System.Text.Json.Serialization;
using IxreZo.Core.Models.Config.Inbound.DokodemoDoor;
using IxreZo.Core.Models.Config.Inbound.Http;
using IxreZo.Core.Models.Config.Inbound.Shadowsocks;
using IxreZo.Core.Models.Config.Inbound.Socks;
using IxreZo.Core.Models.Config.Inbound.Trojan;
using IxreZo.Core.Models.Config.Inbound.VLess;
using IxreZo.Core.Models.Config.Inbound.VMess;
using IxreZo.Core.Models.Config.Inbound.Wireguard;

namespace IxreZo.Core.Models.Config.Inbound.Abstractions;

/// <summary>
/// Base of the per-protocol inbound "settings"; the derived types are listed so that a setting is
/// written with its own members, not only the base's.
/// </summary>
[JsonDerivedType(typeof(DokodemoDoorInboundConfigSetting))]
[JsonDerivedType(typeof(HttpInboundConfigSetting))]
[JsonDerivedType(typeof(ShadowsocksInboundConfigSetting))]
[JsonDerivedType(typeof(SocksInboundConfigSetting))]
[JsonDerivedType(typeof(TrojanInboundConfigSetting))]
[JsonDerivedType(typeof(VLessInboundConfigSetting))]
[JsonDerivedType(typeof(VMessInboundConfigSetting))]
[JsonDerivedType(typeof(WireguardInboundConfigSetting))]
public abstract class InboundConfigSetting
{
}
