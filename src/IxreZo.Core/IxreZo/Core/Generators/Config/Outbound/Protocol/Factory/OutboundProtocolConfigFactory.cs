/*
 * Maps a URI's scheme to an outbound protocol and returns the format object for that protocol,
 * built from the same URI.
 */
using IxreZo.Core.Enums;
using IxreZo.Core.Generators.Config.Outbound.Protocol.Resolver;
using IxreZo.Core.Generators.Config.Outbound.Protocol.Resolver.Abstractions;

namespace IxreZo.Core.Generators.Config.Outbound.Protocol.Factory;

public class OutboundProtocolConfigFactory : IOutboundProtocolConfigFactory
{
    // Dictionary to map schemes to protocol enums
    private readonly Dictionary<string, OutboundProtocolEnum> _protocols = new()
    {
        { "http", OutboundProtocolEnum.Http },
        { "ss", OutboundProtocolEnum.Shadowsocks },
        { "vless", OutboundProtocolEnum.Vless },
        { "xless", OutboundProtocolEnum.Xless },
        { "vmess", OutboundProtocolEnum.Vmess },
        { "trojan", OutboundProtocolEnum.Trojan }
    };
    public IProtocolFormat CreateProtocolFormatter(Uri uri)
    {
        return _protocols[uri.Scheme] switch
        {
            OutboundProtocolEnum.Shadowsocks => new ShadowsocksOutboundFormat(uri),
            OutboundProtocolEnum.Trojan => new TrojanOutboundFormat(uri),
            OutboundProtocolEnum.Vless => new VLessOutboundFormat(uri),
            OutboundProtocolEnum.Xless => new XLessOutboundFormat(uri),
            _ => throw new NotImplementedException("Scheme not yet implemented.")
        };
    }
}
