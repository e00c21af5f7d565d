/*
 * Inbound format for dokodemo-door that supplies its enum value, the protocol type string
 * "dokodemo-door" and a default setting object; port, listen address and tag come from the base
 * format.
 */
using IxreZo.Core.Enums;
using IxreZo.Core.Generators.Config.Inbound.Protocol.Resolver.Abstractions;
using IxreZo.Core.Models.Config.Inbound.Abstractions;
using IxreZo.Core.Models.Config.Inbound.DokodemoDoor;

namespace IxreZo.Core.Generators.Config.Inbound.Protocol.Resolver;

public class DokodemoDoorInboundFormat : BaseInboundProtocolFormat
{
    public override InboundProtocolEnum ResolveProtocol() => InboundProtocolEnum.DokodemoDoor;
    public override string ResolveProtocolType() => "dokodemo-door";
    public override InboundConfigSetting ResolveInboundConfigSetting() => new DokodemoDoorInboundConfigSetting();
}
