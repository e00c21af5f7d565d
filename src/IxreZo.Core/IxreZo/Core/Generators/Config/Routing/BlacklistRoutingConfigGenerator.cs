using System.Collections.Generic;
using IxreZo.Core.Models.Config.Routing;

namespace IxreZo.Core.Generators.Config.Routing
{
    /// <summary>
    /// Two-rule routing: ad domains are blocked and everything else goes direct.
    /// </summary>
    public class BlacklistRoutingConfigGenerator : IRoutingConfigGenerator
    {
        public RoutingConfig Generate()
        {
            var routing = new RoutingConfig();

            // Rule-based routing: ad filtering rules + final strategy
            var rules = new List<RoutingRuleConfig>();

            // Ad filtering rules
            rules.Add(new RoutingRuleConfig
            {
                Type = "field",
                Domains = ["geosite:category-ads-all"],
                Network = "tcp,udp",
                OutboundTag = "block"  // Block ads
            });

            // Final strategy: allow all other traffic
            rules.Add(new RoutingRuleConfig
            {
                Type = "field",
                Port = "0-65535",
                Network = "tcp,udp",
                OutboundTag = "direct"  // Allow all other traffic
            });

            routing.Rules = rules;

            return routing;
        }
    }
}
