/*
 * Builds the inbound list for speed testing. First comes one entry per requested protocol, built
 * as the plain generator does, then one extra HTTP inbound per outbound server, in server order.
 * Generate also writes into each passed server's routing data, so calling it changes those
 * servers. The protocol list and the server list are stored without a null check, so a null list
 * fails only when Generate enumerates it.
 */
using IxreZo.Core.Constants;
using IxreZo.Core.Enums;
using IxreZo.Core.Generators.Config.Inbound.Protocol.Factory;
using IxreZo.Core.Models.Config.Inbound;
using IxreZo.Core.Models.Data;

namespace IxreZo.Core.Generators.Config.Inbound;

public class SpeedTestInboundConfigGenerator : IInboundConfigGenerator
{
    private readonly List<InboundProtocolEnum> _inboundProtocols;
    private readonly List<Server> _outboundServers;
    public SpeedTestInboundConfigGenerator(List<InboundProtocolEnum> inboundProtocols, List<Server> outboundServers)
    {
        _inboundProtocols = inboundProtocols;
        _outboundServers = outboundServers;
    }
    public List<InboundConfig> Generate()
    {
        IInboundProtocolConfigFactory protocolFactory = new InboundProtocolConfigFactory();

        var inboundConfigs = _inboundProtocols.Select(protocol => protocolFactory.CreateProtocolFormat(protocol))
            .Select(protocolFormat => new InboundConfig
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
        // The ports are consecutive from the starting constant. With starting port P and three
        // servers, the extra inbounds use P, P+1 and P+2, each tagged with the HTTP format's tag
        // followed by its port number.
        var inboundPort = CoreConstants.Ports.SpeedTestStartingPort;
        foreach (var outboundServer in _outboundServers)
        {
            var protocolFormat = protocolFactory.CreateProtocolFormat(InboundProtocolEnum.Http);
            var inboundTag = $"{protocolFormat.ResolveTag()}{inboundPort}";
            inboundConfigs.Add( new InboundConfig
            {
                Protocol = protocolFormat.ResolveProtocolType(),
                Port = protocolFormat.ResolvePort(inboundPort),
                Listen = protocolFormat.ResolveListeningIp(),
                Tag = protocolFormat.ResolveTag(inboundTag),
                Settings = protocolFormat.ResolveInboundConfigSetting(),
                Sniffing = new SniffingConfig
                {
                    Enabled = true,
                    DestOverride = [ "http", "tls" ],
                    RouteOnly = false
                },
            });
            // Records on the server the tag and port of the inbound made for it; the tag list is
            // replaced with this single tag, not appended to.
            outboundServer.Routing.InboundTags = [ inboundTag ];
            outboundServer.Routing.AssignedInboundPort = inboundPort;
            inboundPort++;
        }
        return inboundConfigs;
    }
}
