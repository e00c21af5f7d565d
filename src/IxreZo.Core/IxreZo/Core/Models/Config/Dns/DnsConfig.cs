using System.Text.Json.Serialization;

namespace IxreZo.Core.Models.Config.Dns;

/// <summary>
/// Xray "dns" section; Servers mixes plain address strings with DnsServerConfig objects.
/// </summary>
public class DnsConfig
{
    [JsonPropertyName("hosts")]
    public Dictionary<string, List<string>>? Hosts { get; set; }

    [JsonPropertyName("servers")]
    public List<object>? Servers { get; set; }
}

/// <summary>
/// An Xray DNS server limited to the given domains.
/// </summary>
public class DnsServerConfig
{
    [JsonPropertyName("address")]
    public string? Address { get; set; }

    [JsonPropertyName("domains")]
    public List<string>? Domains { get; set; }
}
