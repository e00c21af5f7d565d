/*
 * Builds the Xray routing for a speed test across several servers: one TCP rule per server, in
 * list order, sends traffic arriving on that server's inbound tags to its outbound tag.
 */
using IxreZo.Core.Models.Config.Routing;
using IxreZo.Core.Models.Data;

namespace IxreZo.Core.Generators.Config.Routing;

public class SpeedTestRoutingConfigGenerator : IRoutingConfigGenerator
{
    private readonly List<Server> _outboundServers;

    public SpeedTestRoutingConfigGenerator(List<Server> outboundServers)
    {
        _outboundServers = outboundServers ?? throw new ArgumentNullException(nameof(outboundServers));
    }

    public RoutingConfig Generate()
    {
        // An empty server list yields a config with no rules.
        var rules = _outboundServers
            .Select(outboundServer => new RoutingRuleConfig
            {
                Type = "field",
                InboundTags = outboundServer.Routing.InboundTags,
                OutboundTag = outboundServer.Routing.OutboundTag,
                Network="tcp"
            })
            .ToList();

        var routingConfig = new RoutingConfig
        {
            DomainStrategy = "IpIfNonMatch",
            Rules = rules
        };

        return routingConfig;
    }
}
