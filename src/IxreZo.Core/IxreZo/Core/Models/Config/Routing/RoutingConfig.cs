/*
 * Two routing models. One uses camelCase keys and defaults to the AsIs domain strategy, the hybrid
 * matcher, and empty rule and balancer lists. The other uses snake_case keys: its rules and rule
 * sets start empty, while its other members stay null until set. Both reuse RoutingBalancerConfig
 * for balancers.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace IxreZo.Core.Models.Config.Routing;

public class RoutingConfig
{
    [JsonPropertyName("domainStrategy")]
    public string DomainStrategy { get; set; } = "AsIs";

    [JsonPropertyName("domainMatcher")]
    public string DomainMatcher { get; set; } = "hybrid";

    [JsonPropertyName("rules")]
    public List<RoutingRuleConfig> Rules { get; set; } = new();

    [JsonPropertyName("balancers")]
    public List<RoutingBalancerConfig> Balancers { get; set; } = new();
}

public class SingBoxRoutingConfig
{
    [JsonPropertyName("auto_detect_interface")]
    public bool? Auto_detect_interface { get; set; }

    [JsonPropertyName("final")]
    public string? Final { get; set; }

    [JsonPropertyName("balancers")]
    public List<RoutingBalancerConfig>? Balancers { get; set; }

    [JsonPropertyName("rules")]
    public List<SingBoxRoutingRuleConfig> Rules { get; set; } = new();

    [JsonPropertyName("rule_set")]
    public List<SingBoxRoutingRuleSet> RuleSets { get; set; } = new();
}
