/*
 * Turns a list of inbound protocol values into inbound config entries, one per list item and in
 * list order. Each entry is filled from the format object that the protocol factory returns for
 * that value. Every entry gets the same sniffing block: enabled, overriding destinations from HTTP
 * and TLS, and not limited to routing.
 */
using IxreZo.Core.Enums;
using IxreZo.Core.Generators.Config.Inbound.Protocol.Factory;
using IxreZo.Core.Generators.Config.Inbound.Protocol.Resolver.Abstractions;
using IxreZo.Core.Models.Config.Inbound;
using IxreZo.Core.Models.Config.Inbound.Abstractions;
using IxreZo.Core.Models.Config.Inbound.DokodemoDoor;

namespace IxreZo.Core.Generators.Config.Inbound;

public class InboundConfigGenerator : IInboundConfigGenerator
{
    private readonly List<InboundProtocolEnum> _inboundProtocols;
    
    public InboundConfigGenerator(List<InboundProtocolEnum> inboundProtocols)
    {
        _inboundProtocols = inboundProtocols ?? throw new ArgumentNullException(nameof(inboundProtocols));
    }

    public List<InboundConfig> Generate()
    {
        IInboundProtocolConfigFactory protocolFactory = new InboundProtocolConfigFactory();

        // A new format object is created for each list item, so a value listed twice yields two
        // identical entries, and an empty list yields an empty result.
        return _inboundProtocols.Select(protocol => protocolFactory.CreateProtocolFormat(protocol)).Select(protocolFormat => new InboundConfig
        {
            Protocol = protocolFormat.ResolveProtocolType(),
            Port = protocolFormat.ResolvePort(),
            Listen = protocolFormat.ResolveListeningIp(),
            Tag = protocolFormat.ResolveTag(),
            Settings = protocolFormat.ResolveInboundConfigSetting(),
            Sniffing = new SniffingConfig
            {
                Enabled = true,
                DestOverride = [ "http", "tls" ],
                RouteOnly = false
            },
        }).ToList();
    }
}
