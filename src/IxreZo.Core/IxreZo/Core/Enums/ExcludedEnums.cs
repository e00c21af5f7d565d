/*
 * Lists inbound proxy protocols, each with a Description holding its lowercase name such as
 * dokodemo-door, and three node kinds numbered implicitly 0 to 2.
 */
using System.ComponentModel;
using IxreZo.Core.Attributes;

namespace IxreZo.Core.Enums;

public enum InboundProtocolEnum
{
    [Description("dokodemo-door")] DokodemoDoor,
    [Description("http")] Http,
    [Description("shadowsocks")] Shadowsocks,
    [Description("socks")] Socks,
    [Description("trojan")] Trojan,
    [Description("vless")] Vless,
    [Description("vmess")] Vmess,
    [Description("wireguard")] Wireguard
}

public enum NodeType
{
    SmartConnect,
    Server,
    Node
}
