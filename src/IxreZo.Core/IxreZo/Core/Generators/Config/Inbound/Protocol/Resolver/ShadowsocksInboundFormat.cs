/*
 * Inbound format for Shadowsocks that supplies only its enum value and a default setting object;
 * protocol type string, port, listen address and tag come from the base format.
 */
using IxreZo.Core.Enums;
using IxreZo.Core.Generators.Config.Inbound.Protocol.Resolver.Abstractions;
using IxreZo.Core.Models.Config.Inbound.Abstractions;
using IxreZo.Core.Models.Config.Inbound.Shadowsocks;

namespace IxreZo.Core.Generators.Config.Inbound.Protocol.Resolver;

public class ShadowsocksInboundFormat : BaseInboundProtocolFormat
{
    public override InboundProtocolEnum ResolveProtocol() => InboundProtocolEnum.Shadowsocks;
    public override InboundConfigSetting ResolveInboundConfigSetting() => new ShadowsocksInboundConfigSetting();
}
