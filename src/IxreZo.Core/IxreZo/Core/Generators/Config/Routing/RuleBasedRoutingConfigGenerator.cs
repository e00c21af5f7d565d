/*
 * Builds the Xray routing for rule mode: traffic to Chinese or private IPs and domains goes to the
 * direct outbound, ad domains go to block, and anything else falls to the default outbound.
 */
using IxreZo.Core.Models.Config.Routing;

namespace IxreZo.Core.Generators.Config.Routing;

public class RuleBasedRoutingConfigGenerator : IRoutingConfigGenerator
{
    public RoutingConfig Generate()
    {
        var routingConfig = new RoutingConfig();
        // Xray applies the first rule that matches, so a domain listed both in geosite:cn and in
        // the ads category goes direct, because the block rule comes last.
        routingConfig.Rules = [
                new RoutingRuleConfig()
                {
                    // IP and domain conditions sit in separate rules because Xray requires every
                    // condition in one rule to match.
                    Network = "tcp,udp",
                    Ips = [
                        "geoip:cn"
                    ],
                    OutboundTag = "direct"
                },
                new RoutingRuleConfig()
                {
                    Network = "tcp,udp",
                    Ips = [
                        "geoip:private"
                    ],
                    OutboundTag = "direct"
                },
                new RoutingRuleConfig()
                {
                    Network = "tcp,udp",
                    Domains = [
                        "geosite:cn"
                    ],
                    OutboundTag = "direct"
                },
                new RoutingRuleConfig()
                {
                    Network = "tcp,udp",
                    Domains = [
                        "geosite:private"
                    ],
                    OutboundTag = "direct"
                },
                new RoutingRuleConfig()
                {
                    Type = "field",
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
