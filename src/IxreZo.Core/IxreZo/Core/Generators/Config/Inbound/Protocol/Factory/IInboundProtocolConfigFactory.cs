/*
 * Maps an inbound protocol value to the format object that resolves that protocol's inbound
 * settings.
 */
using IxreZo.Core.Enums;
using IxreZo.Core.Generators.Config.Inbound.Protocol.Resolver.Abstractions;

namespace IxreZo.Core.Generators.Config.Inbound.Protocol.Factory;

public interface IInboundProtocolConfigFactory
{
    IInboundProtocolFormat CreateProtocolFormat(InboundProtocolEnum protocol);
}
