/*
 * Builds outbound configuration from a URI with the xless scheme and emits it as VLESS. The host,
 * port and user-info give the server address, port and user id. Query parameters choose between
 * Reality and TLS and supply keys, fingerprints and server names. The query string is parsed again
 * for each value read. ResolveSingBoxOutBoundConfig builds a separate sing-box list: the proxy
 * outbound followed by fixed direct, block and dns outbounds.
 */
using System.Web;
using IxreZo.Core.Constants;
using IxreZo.Core.Enums;
using IxreZo.Core.Generators.Config.Outbound.Protocol.Resolver.Abstractions;
using IxreZo.Core.Models.Abstractions;
using IxreZo.Core.Models.Config.Outbound;
using IxreZo.Core.Models.Config.Outbound.ShadowSocks;
using IxreZo.Core.Models.Config.Outbound.VLess;
using IxreZo.Core.Models.Config.Transport;

namespace IxreZo.Core.Generators.Config.Outbound.Protocol.Resolver;

public class XLessOutboundFormat : IProtocolFormat
{
    private readonly Uri _uri;

    public XLessOutboundFormat(Uri uri)
    {
        _uri = uri ?? throw new ArgumentNullException(nameof(uri));
    }

    /// <summary>
    /// Reports Vless rather than Xless, so the sing-box output's type string becomes "vless".
    /// </summary>
    public OutboundProtocolEnum ResolveProtocol() => OutboundProtocolEnum.Vless;

    public StreamConfigSetting ResolveStreamSetting()
    {
        // Parse security type from query string or default to tls
        var security = HttpUtility.ParseQueryString(_uri.Query)["security"];
        // Any other security value, including a missing one, means TLS. The comparison ignores
        // case, so "REALITY" also selects Reality.
        var isReality = string.Equals(security, "reality", StringComparison.OrdinalIgnoreCase);

        // Only one of TlsSettings and RealitySettings is set. The TLS server name falls back to
        // the URI host when there is no host parameter, while the Reality server name comes from
        // sni alone and may be null. Missing Reality parameters become empty strings. Network is
        // null when there is no type parameter.
        var streamSetting = new StreamConfigSetting
        {
            Network = HttpUtility.ParseQueryString(_uri.Query)["type"],
            Security = isReality ? "reality" : "tls",
            TlsSettings = isReality ? null : new TlsConfig
            {
                AllowInsecure = false,
                ServerName = HttpUtility.ParseQueryString(_uri.Query)["host"] ?? _uri.IdnHost
            },
            RealitySettings = isReality ? new RealityConfig
            {
                Fingerprint = Uri.UnescapeDataString(HttpUtility.ParseQueryString(_uri.Query)["fp"] ?? ""),
                ServerName = HttpUtility.ParseQueryString(_uri.Query)["sni"],
                PublicKey = Uri.UnescapeDataString(HttpUtility.ParseQueryString(_uri.Query)["pbk"] ?? ""),
                ShortIds = Uri.UnescapeDataString(HttpUtility.ParseQueryString(_uri.Query)["sid"] ?? ""),
                SpiderX = Uri.UnescapeDataString(HttpUtility.ParseQueryString(_uri.Query)["spx"] ?? ""),
                Mldsa65Verify = Uri.UnescapeDataString(HttpUtility.ParseQueryString(_uri.Query)["pqv"] ?? ""),
                Show = false
            } : null
        };
        return streamSetting;
    }
    public OutboundConfigSetting ResolveOutboundConfigSetting()
    {
        return new VLessOutboundConfigSetting
        {
            Vnext =
            [
                new VLessOutboundServerConfig
                {
                    // A URI with no explicit port gives Port -1, since this scheme has no default
                    // port.
                    Address = _uri.IdnHost,
                    Port = _uri.Port,
                    Users =
                    [
                        new VLessOutboundUserConfig
                        {
                            // The whole user-info part before the @ becomes the user id.
                            Id = _uri.UserInfo,
                            Flow = Uri.UnescapeDataString(HttpUtility.ParseQueryString(_uri.Query)["flow"] ?? ""),
                        }
                    ]
                }
            ]
        };
    }

    public MuxConfig ResolveMuxConfig()
    {
        return new MuxConfig();
    }

    public List<SingBoxOutboundConfig> ResolveSingBoxOutBoundConfig()
    {
        // The tag is the same for every URI: "proxy" followed by the speed-test starting port.
        var tag = $"proxy{CoreConstants.Ports.SpeedTestStartingPort}";
        var isReality = string.Equals(HttpUtility.ParseQueryString(_uri.Query)["security"], "reality", StringComparison.OrdinalIgnoreCase);
        // TLS is always enabled. In Reality mode the server name comes from sni, and Reality keys
        // and a uTLS fingerprint are added. Otherwise the server name comes from host and a
        // WebSocket transport is added, with the fixed path /websocket and its Host header taken
        // from host. The type parameter is not read here.
        var outbound = new SingBoxOutboundConfig()
        {
            Type = ResolveProtocol().ToString().ToLower(),
            Tag = tag,
            Uuid = _uri.UserInfo,
            Server = _uri.IdnHost,
            ServerPort = _uri.Port,
            Flow = Uri.UnescapeDataString(HttpUtility.ParseQueryString(_uri.Query)["flow"] ?? ""),
            Tls = new SingBoxTlsConfig()
            {
                Enabled = true,
                ServerName = isReality ? HttpUtility.ParseQueryString(_uri.Query)["sni"] : HttpUtility.ParseQueryString(_uri.Query)["host"],
                Insecure = false,
                Reality = isReality ? new SingBoxRealityConfig()
                {
                    Enabled = true,
                    PublicKey = Uri.UnescapeDataString(HttpUtility.ParseQueryString(_uri.Query)["pbk"] ?? ""),
                    ShortId = Uri.UnescapeDataString(HttpUtility.ParseQueryString(_uri.Query)["sid"] ?? "")
                } : null,
                Utls = isReality ? new SingBoxUtlsConfig()
                {
                    Enabled = true,
                    Fingerprint = Uri.UnescapeDataString(HttpUtility.ParseQueryString(_uri.Query)["fp"] ?? ""),
                } : null
            },
            Transport = !isReality ? new SingBoxTransportConfig()
            {
                Type = "ws",
                Path = "/websocket",
                Headers = new SingBoxTransportHeaderConfig()
                {
                    Host = HttpUtility.ParseQueryString(_uri.Query)["host"]
                }
            } : null
        };
        // The companion outbounds take their tags from the lowercased enum names, giving "direct",
        // "block" and "dns_out".
        var directOutbound = new SingBoxOutboundConfig()
        {
            Type = "direct",
            Tag = OutboundProtocolEnum.Direct.ToString().ToLower()
        };
        var blockOutbound = new SingBoxOutboundConfig
        {
            Type = "block",
            Tag = OutboundProtocolEnum.Block.ToString().ToLower()
        };
        var dnsOutbound = new SingBoxOutboundConfig
        {
            Type = "dns",
            Tag = OutboundProtocolEnum.Dns_Out.ToString().ToLower()
        };
        return [outbound, directOutbound, blockOutbound, dnsOutbound];
    }

}
