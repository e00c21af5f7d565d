using System.Text.Json.Serialization;

namespace IxreZo.Core.Models.Config.Routing;

/// <summary>
/// A rule set that rules name by Tag; "local" sets read a "binary" .srs file at Path.
/// </summary>
public class SingBoxRoutingRuleSet
{
    [JsonPropertyName("tag")]
    public string? Tag { get; set; }

    [JsonPropertyName("type")]
    public string? Type { get; set; }

    [JsonPropertyName("format")]
    public string? Format { get; set; }

    [JsonPropertyName("path")]
    public string? Path { get; set; }
}
