/*
 * Balancer model: a required tag plus selector strings, serialized under the singular key selector
 * and empty by default.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace IxreZo.Core.Models.Config.Routing;

public class RoutingBalancerConfig
{
    [JsonPropertyName("tag")]
    public required string Tag { get; set; }

    [JsonPropertyName("selector")]
    public List<string> Selectors { get; set; } = new();
}
