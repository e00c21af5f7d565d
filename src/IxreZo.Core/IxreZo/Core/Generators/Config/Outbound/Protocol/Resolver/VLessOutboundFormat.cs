/*
 * Translates a VLESS URI into outbound configuration, choosing between Reality and ordinary TLS
 * from the "security" query parameter. For the speed-test path it yields user settings, stream
 * settings and a default mux object. For sing-box it yields one proxy outbound plus direct, block
 * and DNS companions. Each method parses the query again, so the methods share only the captured
 * URI and can run in any order. In the TLS case the sing-box output always uses a WebSocket
 * transport, whereas the stream settings take the network from the "type" parameter.
 */
using System.Web;
using IxreZo.Core.Constants;
using IxreZo.Core.Enums;
using IxreZo.Core.Generators.Config.Outbound.Protocol.Resolver.Abstractions;
using IxreZo.Core.Models.Abstractions;
using IxreZo.Core.Models.Config.Outbound;
using IxreZo.Core.Models.Config.Outbound.VLess;
using IxreZo.Core.Models.Config.Transport;
using IxreZo.Core.Models.Enums;

namespace IxreZo.Core.Generators.Config.Outbound.Protocol.Resolver;

/// <summary>
/// 表示VLess协议出站配置格式化器类。
/// 实现了IProtocolFormat接口。
/// </summary>
public class VLessOutboundFormat : IProtocolFormat
{
    /// <summary>
    /// The source URI; the user id, host, port and all query options are read from it.
    /// </summary>
    private readonly Uri _uri;

    /// <summary>
    /// 初始化VLessOutboundFormat类的新实例
    /// </summary>
    /// <param name="uri">VLess出站配置URI</param>
    /// <exception cref="ArgumentNullException">uri不能为空</exception>
    public VLessOutboundFormat(Uri uri)
    {
        _uri = uri ?? throw new ArgumentNullException(nameof(uri));
    }

    /// <summary>
    /// 解析并返回VLess协议枚举
    /// </summary>
    /// <returns>返回VLess协议枚举</returns>
    public OutboundProtocolEnum ResolveProtocol()
    {
        return OutboundProtocolEnum.Vless;
    }

    /// <summary>
    /// 解析协议URI来获得VLess流配置设置
    /// </summary>
    /// <returns>返回VLess流配置设置</returns>
    public StreamConfigSetting ResolveStreamSetting()
    {
        var queryParams = HttpUtility.ParseQueryString(_uri.Query);
        // The comparison ignores case, so "reality" and "REALITY" both select Reality. Any other
        // value, including a missing parameter, selects TLS.
        var isReality = string.Equals(queryParams["security"], SecurityEnum.Reality.ToString().ToLower(), StringComparison.OrdinalIgnoreCase);

        // Exactly one of TlsSettings and RealitySettings is set, and the other stays null. Network
        // comes straight from "type" and is null when absent. In Reality mode fp, pbk, sid, spx
        // and pqv are unescaped, a missing one becomes an empty string, and the server name comes
        // from "sni". In TLS mode the server name comes from "host" and certificate checks stay
        // on.
        return new StreamConfigSetting
        {
            Network = queryParams["type"],
            Security = isReality ? SecurityEnum.Reality.ToString().ToLower() : SecurityEnum.Tls.ToString().ToLower(),
            TlsSettings = isReality ? null : new TlsConfig
            {
                AllowInsecure = false,
                ServerName = queryParams["host"]
            },
            RealitySettings = !isReality ? null : new RealityConfig
            {
                Fingerprint = Uri.UnescapeDataString(queryParams["fp"] ?? string.Empty),
                ServerName = queryParams["sni"],
                PublicKey = Uri.UnescapeDataString(queryParams["pbk"] ?? string.Empty),
                ShortIds = Uri.UnescapeDataString(queryParams["sid"] ?? string.Empty),
                SpiderX = Uri.UnescapeDataString(queryParams["spx"] ?? string.Empty),
                Mldsa65Verify = Uri.UnescapeDataString(queryParams["pqv"] ?? string.Empty),
                Show = false
            }
        };
    }

    /// <summary>
    /// 解析协议URI来获得VLess出站配置
    /// </summary>
    /// <returns>返回VLess出站配置</returns>
    public OutboundConfigSetting ResolveOutboundConfigSetting()
    {
        // Only "flow" is read from the query in this method.
        var queryParams = HttpUtility.ParseQueryString(_uri.Query);

        return new VLessOutboundConfigSetting
        {
            Vnext = [
                new VLessOutboundServerConfig
                {
                    Address = _uri.IdnHost,
                    Port = _uri.Port,
                    Users = [
                        new VLessOutboundUserConfig
                        {
                            // The user id is the raw user-info, not unescaped. A missing flow
                            // becomes an empty string rather than null.
                            Id = _uri.UserInfo,
                            Flow = Uri.UnescapeDataString(queryParams["flow"] ?? string.Empty)
                        }
                    ]
                }
            ]
        };
    }

    /// <summary>
    /// 解析协议URI来获得VLess Mux配置
    /// </summary>
    /// <returns>返回VLess Mux配置</returns>
    public MuxConfig ResolveMuxConfig()
    {
        // Returns a MuxConfig with its default values; no mux options are read from the URI.
        return new MuxConfig();
    }

    /// <summary>
    /// 解析协议URI来获得SingBox VLess出站配置
    /// </summary>
    /// <returns>返回SingBox VLess出站配置列表</returns>
    public List<SingBoxOutboundConfig> ResolveSingBoxOutBoundConfig()
    {
        // This is the same tag the speed-test generator gives its first server.
        string outboundTag = $"proxy{CoreConstants.Ports.SpeedTestStartingPort}";
        var queryParams = HttpUtility.ParseQueryString(_uri.Query);
        // Uses the same case-insensitive Reality test as ResolveStreamSetting.
        var isReality = string.Equals(queryParams["security"], SecurityEnum.Reality.ToString().ToLower(), StringComparison.OrdinalIgnoreCase);

        // TLS is always enabled and certificate checks stay on. With Reality, the server name
        // comes from "sni", and the Reality and uTLS blocks carry pbk, sid and fp. Without
        // Reality, the server name comes from "host", those blocks are null, and a WebSocket
        // transport on the fixed path "/websocket" sends "host" as its Host header.
        var vlessConfig = new SingBoxOutboundConfig
        {
            Type = ResolveProtocol().ToString().ToLower(),
            Tag = outboundTag,
            Uuid = _uri.UserInfo,
            Flow = Uri.UnescapeDataString(queryParams["flow"] ?? string.Empty),
            Server = _uri.IdnHost,
            ServerPort = _uri.Port,
            Tls = new SingBoxTlsConfig
            {
                Enabled = true,
                ServerName = isReality ? queryParams["sni"] : queryParams["host"],
                Insecure = false,
                Reality = isReality ? new SingBoxRealityConfig
                {
                    Enabled = true,
                    PublicKey = Uri.UnescapeDataString(queryParams["pbk"] ?? string.Empty),
                    ShortId = Uri.UnescapeDataString(queryParams["sid"] ?? string.Empty)
                } : null,
                Utls = isReality ? new SingBoxUtlsConfig
                {
                    Enabled = true,
                    Fingerprint = Uri.UnescapeDataString(queryParams["fp"] ?? string.Empty)
                } : null
            },
            Transport = isReality ? null : new SingBoxTransportConfig
            {
                Type = TransportProtocolEnum.WS.ToString().ToLower(),
                Path = "/websocket",
                Headers = new SingBoxTransportHeaderConfig
                {
                    Host = queryParams["host"]
                }
            }
        };

        // The companion outbounds match the other formats: type and tag are the lower-cased enum
        // names.
        var directConfig = new SingBoxOutboundConfig
        {
            Type = OutboundProtocolEnum.Direct.ToString().ToLower(),
            Tag = OutboundProtocolEnum.Direct.ToString().ToLower()
        };

        var blockConfig = new SingBoxOutboundConfig
        {
            Type = OutboundProtocolEnum.Block.ToString().ToLower(),
            Tag = OutboundProtocolEnum.Block.ToString().ToLower()
        };

        var dnsOutConfig = new SingBoxOutboundConfig
        {
            Type = "dns",
            Tag = OutboundProtocolEnum.Dns_Out.ToString().ToLower()
        };

        // The order is proxy first, then direct, block and DNS.
        return [vlessConfig, directConfig, blockConfig, dnsOutConfig];
    }
}
