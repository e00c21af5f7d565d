/*
 * Turns a Shadowsocks URI into outbound configuration in two shapes. One shape is the settings,
 * stream and mux pieces that the speed-test generator reads one at a time; the other is a complete
 * sing-box outbound list. Both shapes get the method and password through DecodeUserInfo, which
 * accepts user-info either as plain "method:password" or as Base64. The only state is the URI
 * captured at construction, so the methods can run any number of times and in any order, and each
 * builds new objects.
 */
using System.Text;
using System.Web;
using IxreZo.Core.Constants;
using IxreZo.Core.Enums;
using IxreZo.Core.Generators.Config.Outbound.Protocol.Resolver.Abstractions;
using IxreZo.Core.Models.Abstractions;
using IxreZo.Core.Models.Config.Outbound;
using IxreZo.Core.Models.Config.Outbound.ShadowSocks;
using IxreZo.Core.Models.Config.Transport;

namespace IxreZo.Core.Generators.Config.Outbound.Protocol.Resolver;

/// <summary>
/// 表示Shadowsocks协议出站配置格式化器类。
/// 实现了IProtocolFormat接口。
/// </summary>
public class ShadowsocksOutboundFormat : IProtocolFormat
{
    /// <summary>
    /// The source URI; the host, port and user-info are read from it on every call.
    /// </summary>
    private readonly Uri _uri;

    /// <summary>
    /// 初始化ShadowsocksOutboundFormat类的新实例
    /// </summary>
    /// <param name="uri">Shadowsocks出站配置URI</param>
    /// <exception cref="ArgumentNullException">uri不能为空</exception>
    public ShadowsocksOutboundFormat(Uri uri)
    {
        // A null URI fails here, so the resolve methods can use _uri without checks.
        _uri = uri ?? throw new ArgumentNullException(nameof(uri));
    }

    /// <summary>
    /// 解析并返回Shadowsocks协议枚举
    /// </summary>
    /// <returns>返回Shadowsocks协议枚举</returns>
    public OutboundProtocolEnum ResolveProtocol()
    {
        return OutboundProtocolEnum.Shadowsocks;
    }

    /// <summary>
    /// 解析协议URI来获得Shadowsocks流配置设置
    /// </summary>
    /// <returns>返回Shadowsocks流配置设置</returns>
    public StreamConfigSetting ResolveStreamSetting()
    {
        // Only the host is taken from the URI. The network is fixed to "raw", certificate checking
        // stays on, and the server name is the IDN-converted host.
        return new StreamConfigSetting()
        {
            Network = "raw",
            TlsSettings = new TlsConfig()
            {
                AllowInsecure = false,
                ServerName = _uri.IdnHost,
            }
        };
    }

    /// <summary>
    /// 解析协议URI来获得Shadowsocks配置
    /// </summary>
    /// <returns>返回Shadowsocks配置</returns>
    public OutboundConfigSetting ResolveOutboundConfigSetting()
    {
        // The decoded user-info must contain a colon. Without one, the split yields a single part
        // and reading index 1 throws IndexOutOfRangeException.
        var userInfoParts = DecodeUserInfo(_uri.UserInfo).Split(":");

        var method = userInfoParts[0];
        var password = userInfoParts[1];

        // Builds a single server entry at level 1. IdnHost gives the ASCII (punycode) form of an
        // internationalized host.
        return new ShadowsocksOutboundConfigSetting
        {
            Servers = [
                new Models.Config.Outbound.ServerConfig
                {
                    Address = _uri.IdnHost,
                    Port = _uri.Port,
                    Method = method,
                    Password = password,
                    Level = 1,
                }
            ]
        };
    }

    /// <summary>
    /// 解析协议URI来获得Shadowsocks Mux配置
    /// </summary>
    /// <returns>返回Shadowsocks Mux配置</returns>
    public MuxConfig ResolveMuxConfig()
    {
        // Multiplexing is always off for Shadowsocks, with concurrency set to -1.
        return new MuxConfig
        {
            Enabled = false,
            Concurrency = -1
        };
    }

    /// <summary>
    /// 解码URI中的用户信息（支持标准/URL安全Base64及明文百分号编码）
    /// </summary>
    /// <param name="userInfo">URI用户信息</param>
    /// <returns>返回"method:password"格式字符串</returns>
    private static string DecodeUserInfo(string userInfo)
    {
        // Percent-escapes are removed first, so an escaped colon ("%3A") counts as the plaintext
        // separator in the next check.
        string userInfoStr = Uri.UnescapeDataString(userInfo);
        // A colon never occurs in Base64 text, so its presence marks the plaintext
        // "method:password" form, which is returned unchanged.
        if (userInfoStr.Contains(':'))
        {
            return userInfoStr;
        }

        // Maps the URL-safe alphabet back to standard Base64, because Convert.FromBase64String
        // accepts only '+' and '/'.
        userInfoStr = userInfoStr.Replace('-', '+').Replace('_', '/');
        if (userInfoStr.Length % 4 > 0)
        {
            // Restores stripped padding. For a 6-character string, 6 % 4 = 2, so it is padded to 6
            // + 4 - 2 = 8 characters by adding two '='.
            userInfoStr = userInfoStr.PadRight(userInfoStr.Length + 4 - userInfoStr.Length % 4, '=');
        }

        // Text that is still not valid Base64 makes FromBase64String throw FormatException. The
        // decoded bytes are read as UTF-8.
        return Encoding.UTF8.GetString(Convert.FromBase64String(userInfoStr));
    }

    /// <summary>
    /// 解析协议URI来获得SingBox Shadowsocks出站配置
    /// </summary>
    /// <returns>返回SingBox Shadowsocks出站配置列表</returns>
    public List<SingBoxOutboundConfig> ResolveSingBoxOutBoundConfig()
    {
        // Uses the same decoding and the same colon requirement as ResolveOutboundConfigSetting.
        var userInfoParts = DecodeUserInfo(_uri.UserInfo).Split(":");

        var method = userInfoParts[0];
        var password = userInfoParts[1];

        // The tag is built from the speed-test starting port, which is the same tag the speed-test
        // generator gives its first server.
        var shadowsocksConfig = new SingBoxOutboundConfig
        {
            Type = ResolveProtocol().ToString().ToLower(),
            Tag = $"proxy{CoreConstants.Ports.SpeedTestStartingPort}",
            Method = method,
            Password = password,
            Server = _uri.IdnHost,
            ServerPort = _uri.Port
        };

        // These are the companion outbounds. Direct and block use their lower-cased enum names as
        // both type and tag; the DNS outbound has type "dns" and tag "dns_out".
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

        // The proxy outbound comes first, followed by direct, block and DNS.
        return [shadowsocksConfig, directConfig, blockConfig, dnsOutConfig];
    }
}
