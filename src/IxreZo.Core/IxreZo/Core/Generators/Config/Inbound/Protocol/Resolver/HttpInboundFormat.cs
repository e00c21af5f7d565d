/*
 * Inbound format for HTTP that supplies the Http enum value and a setting with AllowTransparent
 * off; protocol type string, port, listen address and tag come from the base format.
 */
using IxreZo.Core.Enums;
using IxreZo.Core.Generators.Config.Inbound.Protocol.Resolver.Abstractions;
using IxreZo.Core.Models.Config.Inbound.Abstractions;
using IxreZo.Core.Models.Config.Inbound.Http;

namespace IxreZo.Core.Generators.Config.Inbound.Protocol.Resolver;

public class HttpInboundFormat : BaseInboundProtocolFormat
{
    public override InboundProtocolEnum ResolveProtocol() => InboundProtocolEnum.Http;
    public override InboundConfigSetting ResolveInboundConfigSetting() => new HttpInboundConfigSetting()
    {
        AllowTransparent = false
    };
}
