using System.ComponentModel;

namespace IxreZo.Core.Enums;

/// <summary>
/// The Description text of each member is its protocol name as written into generated configs;
/// renaming a member is safe, changing a Description string changes the output.
/// </summary>
public enum OutboundProtocolEnum
{
    /// <summary>
    /// blackhole
    /// </summary>
    [Description("blackhole")] Blackhole,

    /// <summary>
    /// dns
    /// </summary>
    [Description("dns")] Dns,

    /// <summary>
    /// freedom
    /// </summary>
    [Description("freedom")] Freedom,

    /// <summary>
    /// http
    /// </summary>
    [Description("http")] Http,

    /// <summary>
    /// loopback
    /// </summary>
    [Description("loopback")] Loopback,

    /// <summary>
    /// shadowsocks
    /// </summary>
    [Description("shadowsocks")] Shadowsocks,

    /// <summary>
    /// socks
    /// </summary>
    [Description("socks")] Socks,

    /// <summary>
    /// trojan
    /// </summary>
    [Description("trojan")] Trojan,

    /// <summary>
    /// vless
    /// </summary>
    [Description("vless")] Vless,

    /// <summary>
    /// vmess
    /// </summary>
    [Description("vmess")] Vmess,

    /// <summary>
    /// wireguard
    /// </summary>
    [Description("wireguard")]Wireguard,
    /// <summary>
    /// direct
    /// </summary>
    [Description("direct")] Direct,
    /// <summary>
    /// block
    /// </summary>
    [Description("block")] Block,
    /// <summary>
    /// dns_out
    /// </summary>
    [Description("dns_out")] Dns_Out,

    /// <summary>
    /// xless
    /// </summary>
    [Description("xless")] Xless,
}
