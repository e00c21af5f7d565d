using Google.Protobuf.Reflection;

namespace Evlalor.Services.Assets;

/* 节点通信模式 */
public enum ApiServerMode
{
    /* 仅对原厂app出口ipv4控制节点生效*/
    [OriginalName("ModeConnectionOnly")] ModeConnectionOnly, //0,

    /* 仅对采用宿主机ipv6的树莓派等iot设备有效*/
    [OriginalName("ModeFullRoute")] ModeFullRoute, //1,
}

/// <summary>
/// Zero is None so an unset rule type matches nothing instead of defaulting to plain substring
/// matching.
/// </summary>
public enum DomainType
{
    /// <summary>
    /// 未指定
    /// </summary>
    [OriginalName("DomainTypeNone")] None = 0,

    /// <summary>
    /// 纯字符串匹配
    /// </summary>
    [OriginalName("DomainTypePlain")] Plain = 1,

    /// <summary>
    /// 子域名匹配
    /// </summary>
    [OriginalName("DomainTypeDomain")] Domain = 2,

    /// <summary>
    /// 精确匹配
    /// </summary>
    [OriginalName("DomainTypeFull")] Full = 3,

    /// <summary>
    /// 正则表达式匹配
    /// </summary>
    [OriginalName("DomainTypeRegex")] Regex = 4,
}
