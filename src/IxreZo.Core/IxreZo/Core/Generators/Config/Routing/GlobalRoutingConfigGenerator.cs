/*
 * Builds the Xray routing for global mode: one rule sends TCP and UDP traffic for ad domains to
 * the block outbound, and all other traffic falls through to the default outbound.
 */
using IxreZo.Core.Models.Config.Routing;

namespace IxreZo.Core.Generators.Config.Routing;

public class GlobalRoutingConfigGenerator : IRoutingConfigGenerator
{
    public RoutingConfig Generate()
    {
        var routingConfig = new RoutingConfig();
        routingConfig.Rules = [
                new RoutingRuleConfig()
                {
                    Network = "tcp,udp",
                    Domains = [
                        "geosite:category-ads-all"
                    ],
                    OutboundTag = "block"
                }
            ];
        return routingConfig;
    }
}
