/*
 * Declares the serializable sing-box outbound along with the nested transport, Reality and uTLS
 * shapes, all using snake_case keys. A single class covers every kind of outbound, and the caller
 * decides the kind by which members it fills. Numeric members are nullable ints, so an unset port
 * or tolerance stays null rather than 0.
 */
using System.Text.Json.Serialization;

namespace IxreZo.Core.Models.Config.Outbound;

/// <summary>
/// One sing-box outbound: a proxy server (server/uuid/password/tls/transport), a selector or
/// urltest group (outbounds/default/interval/tolerance/url), or direct/block/dns. Unset members
/// are left out.
/// </summary>
public class SingBoxOutboundConfig
{
    [JsonPropertyName("type")]
    public string? Type { get; set; }

    [JsonPropertyName("tag")]
    public string? Tag { get; set; }

    [JsonPropertyName("server")]
    public string? Server { get; set; }

    /// <summary>
    /// Nullable so that group and direct/block outbounds carry no port value.
    /// </summary>
    [JsonPropertyName("server_port")]
    public int? ServerPort { get; set; }

    [JsonPropertyName("uuid")]
    public string? Uuid { get; set; }

    [JsonPropertyName("flow")]
    public string? Flow { get; set; }

    [JsonPropertyName("method")]
    public string? Method { get; set; }

    [JsonPropertyName("password")]
    public string? Password { get; set; }

    [JsonPropertyName("network")]
    public string? Network { get; set; }

    /// <summary>
    /// Tls and Transport are nested objects and stay null for outbounds without TLS or a transport.
    /// </summary>
    [JsonPropertyName("tls")]
    public SingBoxTlsConfig? Tls { get; set; }

    [JsonPropertyName("transport")]
    public SingBoxTransportConfig? Transport { get; set; }

    /// <summary>
    /// Group members are listed by their tag strings, and Default names one of those tags.
    /// </summary>
    [JsonPropertyName("outbounds")]
    public List<string>? Outbounds { get; set; }

    [JsonPropertyName("default")]
    public string? Default { get; set; }

    [JsonPropertyName("url")]
    public string? Url { get; set; }

    /// <summary>
    /// Interval is a string, so the duration is written as text rather than as a number.
    /// </summary>
    [JsonPropertyName("interval")]
    public string? Interval { get; set; }

    [JsonPropertyName("tolerance")]
    public int? Tolerance { get; set; }
}

/// <summary>
/// sing-box V2Ray transport, e.g. "ws" with its path and Host header.
/// </summary>
public class SingBoxTransportConfig
{
    [JsonPropertyName("type")]
    public string? Type { get; set; }

    [JsonPropertyName("path")]
    public string? Path { get; set; }

    [JsonPropertyName("headers")]
    public SingBoxTransportHeaderConfig? Headers { get; set; }
}

/// <summary>
/// Reality block holding an enabled flag, public_key and short_id. Enabled is a plain bool that
/// defaults to false.
/// </summary>
public class SingBoxRealityConfig
{
    [JsonPropertyName("enabled")]
    public bool Enabled { get; set; }

    [JsonPropertyName("public_key")]
    public string? PublicKey { get; set; }

    [JsonPropertyName("short_id")]
    public string? ShortId { get; set; }
}

/// <summary>
/// uTLS block holding an enabled flag and the name of the fingerprint to present. Enabled is a
/// plain bool that defaults to false.
/// </summary>
public class SingBoxUtlsConfig
{
    [JsonPropertyName("enabled")]
    public bool Enabled { get; set; }

    [JsonPropertyName("fingerprint")]
    public string? Fingerprint { get; set; }
}
