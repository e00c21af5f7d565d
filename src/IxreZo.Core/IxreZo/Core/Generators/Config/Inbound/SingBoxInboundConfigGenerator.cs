/*
 * Builds the sing-box inbound list. A fixed TUN inbound always comes first, followed by one
 * inbound per requested protocol in list order. The protocol entries take type, port, listen
 * address and tag from the factory's format object and turn sniffing on, but they carry no
 * protocol-specific settings object.
 */
using IxreZo.Core.Constants;
using IxreZo.Core.Enums;
using IxreZo.Core.Generators.Config.Inbound.Protocol.Factory;
using IxreZo.Core.Models.Config.Inbound;

namespace IxreZo.Core.Generators.Config.Inbound;

public class SingBoxInboundConfigGenerator : ISingBoxInboundConfigGenerator
{
   
    private readonly List<InboundProtocolEnum> _inboundProtocols;

    public SingBoxInboundConfigGenerator(List<InboundProtocolEnum> inboundProtocols)
    {
        _inboundProtocols = inboundProtocols ?? throw new ArgumentNullException(nameof(inboundProtocols));
    }

    public List<SingBoxInboundConfig> Generate()
    {
        IInboundProtocolConfigFactory protocolFactory = new InboundProtocolConfigFactory();

        var inbounds = new List<SingBoxInboundConfig>
        {
            new ()
            {
                // The TUN entry has a /30 IPv4 and a /64 IPv6 address, automatic and strict
                // routing, MTU 1500 and the system stack. An empty protocol list still returns
                // this one entry.
                Protocol = "tun",
                Tag = "tun-in",
                Address = ["172.18.0.1/30", "2001:0470:f9da::1/64"],
                AutoRoute = true,
                InterfaceName = CoreConstants.ExternalApp.TunInterfaceName,
                Mtu = 1500,
                Sniff = true,
                Stack = "system",
                StrictRoute = true
            }
        };
		
        inbounds.AddRange(_inboundProtocols.Select(protocol => protocolFactory.CreateProtocolFormat(protocol)).Select(protocolFormat => new SingBoxInboundConfig()
        {
            
            Protocol = protocolFormat.ResolveProtocolType(),
            Port = protocolFormat.ResolvePort(),
            Listen = protocolFormat.ResolveListeningIp(),
            Tag = protocolFormat.ResolveTag(),
            Sniff = true,
           
        }).ToList());
        return inbounds;
    }
}
