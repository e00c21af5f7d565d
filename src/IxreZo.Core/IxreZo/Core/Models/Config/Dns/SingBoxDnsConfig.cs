using System.Text.Json.Serialization;

namespace IxreZo.Core.Models.Config.Dns;

/// <summary>
/// sing-box "dns" section.
/// </summary>
public class SingBoxDnsConfig
{
    [JsonPropertyName("servers")]
    public List<DnsServer>? Servers { get; set; }

    [JsonPropertyName("rules")]
    public List<DnsRule>? Rules { get; set; }

    [JsonPropertyName("strategy")]
    public string? Strategy { get; set; }

    /// <summary>
    /// Tag of the server used when no rule matches.
    /// </summary>
    [JsonPropertyName("final")]
    public string? Final { get; set; }

    [JsonPropertyName("cache_capacity")]
    public int? Cache_capacity { get; set; }
}

/// <summary>
/// A sing-box DNS rule; Server names the Tag of a DnsServer.
/// </summary>
public class DnsRule
{
    [JsonPropertyName("domain")]
    public List<string>? Domain { get; set; }

    [JsonPropertyName("rule_set")]
    public List<string>? RuleSet { get; set; }

    [JsonPropertyName("clash_mode")]
    public string? ClashMode { get; set; }

    [JsonPropertyName("server")]
    public string? Server { get; set; }
}

/// <summary>
/// A sing-box DNS server; Detour names the outbound its queries leave through.
/// </summary>
public class DnsServer
{
    [JsonPropertyName("tag")]
    public string? Tag { get; set; }

    [JsonPropertyName("address")]
    public string? Address { get; set; }

    [JsonPropertyName("detour")]
    public string? Detour { get; set; }
}
