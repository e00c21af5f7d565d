/*
 * Maps an InboundProtocolEnum value to the format object that supplies that protocol's port, tag,
 * listening address and settings.
 */
using IxreZo.Core.Enums;
using IxreZo.Core.Generators.Config.Inbound.Protocol.Resolver;
using IxreZo.Core.Generators.Config.Inbound.Protocol.Resolver.Abstractions;

namespace IxreZo.Core.Generators.Config.Inbound.Protocol.Factory
{
    public class InboundProtocolConfigFactory : IInboundProtocolConfigFactory
    {
        public IInboundProtocolFormat CreateProtocolFormat(InboundProtocolEnum protocol)
        {
            // Only Http, Shadowsocks and Socks are mapped; any other value throws
            // NotImplementedException.
            return protocol switch
            {
                InboundProtocolEnum.Http => new HttpInboundFormat(),
                InboundProtocolEnum.Shadowsocks => new ShadowsocksInboundFormat(),
                InboundProtocolEnum.Socks => new SocksInboundFormat(),
                _ => throw new NotImplementedException()
            };
        }
    }
}
