/*
 * Link scheme kinds, numbered from Shadowsocks at zero up to Xless at five.
 */
namespace IxreZo.Core.Enums;

public enum SchemeTypeEnum
{
    Shadowsocks =0,
    Trojan,
    Vless,
    Https,
    Http,
    Xless,
}
