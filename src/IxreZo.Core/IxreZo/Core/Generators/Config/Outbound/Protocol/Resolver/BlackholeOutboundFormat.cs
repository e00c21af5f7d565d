/*
 * Supplies the fixed Blackhole pieces of the protocol-format contract: the protocol value and a
 * settings object. It takes no input, so every call returns equal content, and the remaining
 * members come from BaseProtocolFormat.
 */
using IxreZo.Core.Enums;
using IxreZo.Core.Generators.Config.Outbound.Protocol.Resolver.Abstractions;
using IxreZo.Core.Models.Abstractions;
using IxreZo.Core.Models.Config.Outbound;

namespace IxreZo.Core.Generators.Config.Outbound.Protocol.Resolver;

/// <summary>
/// 表示Blackhole协议出站配置格式化器类，继承自BaseProtocolFormat类。
/// 实现了IProtocolFormat接口。
/// </summary>
public class BlackholeOutboundFormat : BaseProtocolFormat, IProtocolFormat
{
    /// <summary>
    /// 解析并返回Blackhole协议枚举
    /// </summary>
    /// <returns>返回Blackhole协议枚举</returns>
    public override OutboundProtocolEnum ResolveProtocol()
    {
        return OutboundProtocolEnum.Blackhole;
    }

    /// <summary>
    /// 解析并返回Blackhole出站配置设置
    /// </summary>
    /// <returns>返回Blackhole出站配置设置对象</returns>
    public override OutboundConfigSetting ResolveOutboundConfigSetting()
    {
        // Each call builds a new object, so callers may change it freely. The response type is
        // "none", while the speed-test block outbound uses "http".
        return new BlackholeOutboundConfigSetting
        {
            Response = new ResponseConfig
            {
                Type = "none"
            }
        };
    }
}
