/*
 * Builds Trojan outbound configuration from a URI in two shapes: the settings and stream pieces
 * for the speed-test generator, and a complete sing-box outbound list. The protocol value and the
 * remaining members come from BaseProtocolFormat. In both shapes the password is the URL-decoded
 * user-info, and TLS options come from the "peer" and "allowInsecure" query parameters. Security
 * is always TLS over TCP.
 */
using System.Web;
using IxreZo.Core.Constants;
using IxreZo.Core.Enums;
using IxreZo.Core.Generators.Config.Outbound.Protocol.Resolver.Abstractions;
using IxreZo.Core.Models.Abstractions;
using IxreZo.Core.Models.Config.Outbound;
using IxreZo.Core.Models.Config.Transport;
using IxreZo.Core.Models.Enums;

namespace IxreZo.Core.Generators.Config.Outbound.Protocol.Resolver;

/// <summary>
/// 表示Trojan协议出站配置格式化器类，继承自BaseProtocolFormat类。
/// 实现了IProtocolFormat接口。
/// </summary>
public class TrojanOutboundFormat : BaseProtocolFormat, IProtocolFormat
{
    /// <summary>
    /// The source URI; the host, port, user-info and query are read from it on every call.
    /// </summary>
    private readonly Uri _uri;

    /// <summary>
    /// 初始化TrojanOutboundFormat类的新实例
    /// </summary>
    /// <param name="uri">Trojan出站配置URI</param>
    /// <exception cref="ArgumentNullException">uri不能为空</exception>
    public TrojanOutboundFormat(Uri uri)
    {
        _uri = uri ?? throw new ArgumentNullException(nameof(uri));
    }

    /// <summary>
    /// 解析并返回Trojan协议枚举
    /// </summary>
    /// <returns>返回Trojan协议枚举</returns>
    public override OutboundProtocolEnum ResolveProtocol()
    {
        return OutboundProtocolEnum.Trojan;
    }
    
    /// <summary>
    /// 解析协议URI来获得Trojan流配置设置
    /// </summary>
    /// <returns>返回Trojan流配置设置</returns>
    public override StreamConfigSetting ResolveStreamSetting()
    {
        // ParseQueryString already percent-decodes the values, and a missing parameter reads as
        // null.
        var queryParams = HttpUtility.ParseQueryString(_uri.Query);
        // Only the exact value "1" turns on AllowInsecure; "true" or a missing parameter leaves
        // certificate checks on. A missing "peer" leaves the server name null.
        return new StreamConfigSetting
        {
            Network = "tcp",
            Security = SecurityEnum.Tls.ToString().ToLower(),
            TlsSettings = new TlsConfig
            {
                AllowInsecure = queryParams["allowInsecure"] == "1",
                ServerName = queryParams["peer"]
            }
        };
    }

    /// <summary>
    /// 解析协议URI来获得Trojan出站配置
    /// </summary>
    /// <returns>返回Trojan出站配置</returns>
    public override OutboundConfigSetting ResolveOutboundConfigSetting()
    {
        return new TrojanOutboundConfigSetting
        {
            Servers = [
                new Models.Config.Outbound.ServerConfig
                {
                    // The whole user-info is the password, decoded with UrlDecode, so "%40"
                    // becomes "@" and '+' becomes a space.
                    Address = _uri.IdnHost,
                    Port = _uri.Port,
                    Password = HttpUtility.UrlDecode(_uri.UserInfo),
                    Level = 1,
                }
            ]
        };
    }

    /// <summary>
    /// 解析协议URI来获得SingBox Trojan出站配置
    /// </summary>
    /// <returns>返回SingBox Trojan出站配置列表</returns>
    public List<SingBoxOutboundConfig> ResolveSingBoxOutBoundConfig()
    {
        // This is the same tag the speed-test generator assigns to its first server.
        string outboundTag = $"proxy{CoreConstants.Ports.SpeedTestStartingPort}";
        var queryParams = HttpUtility.ParseQueryString(_uri.Query);

        // Mirrors the stream settings: "peer" becomes the TLS server name, and "allowInsecure"
        // equal to "1" sets the insecure flag.
        var trojanConfig = new SingBoxOutboundConfig
        {
            Type = ResolveProtocol().ToString().ToLower(),
            Tag = outboundTag,
            Password = HttpUtility.UrlDecode(_uri.UserInfo),
            Server = _uri.IdnHost,
            ServerPort = _uri.Port,
            Tls = new SingBoxTlsConfig
            {
                ServerName = queryParams["peer"],
                Insecure = queryParams["allowInsecure"] == "1"
            }
        };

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

        // The proxy comes first, then the direct, block and DNS companions, built exactly as in
        // the other formats.
        return [trojanConfig, directConfig, blockConfig, dnsOutConfig];
    }
}
