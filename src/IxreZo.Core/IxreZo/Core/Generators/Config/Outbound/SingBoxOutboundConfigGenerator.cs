/*
 * Produces the sing-box outbound list for one proxy URI. It asks the protocol factory for the
 * formatter that matches the URI and returns that formatter's list unchanged.
 */
using IxreZo.Core.Generators.Config.Abstractions;
using IxreZo.Core.Generators.Config.Outbound.Protocol.Factory;
using IxreZo.Core.Models.Config.Outbound;

namespace IxreZo.Core.Generators.Config.Outbound;

/// <summary>
/// 表示SingBox出站配置的生成器类。
/// </summary>
public class SingBoxOutboundConfigGenerator : ISingBoxOutboundConfigGenerator
{
    private readonly Uri _outboundUri;

    /// <summary>
    /// 初始化SingBoxOutboundConfigGenerator类的新实例
    /// </summary>
    /// <param name="outboundUri">出站配置URI</param>
    /// <exception cref="ArgumentNullException">当outboundUri为null时抛出</exception>
    public SingBoxOutboundConfigGenerator(Uri outboundUri)
    {
        // A null URI is rejected here, so Generate can pass the URI on without checks.
        _outboundUri = outboundUri ?? throw new ArgumentNullException(nameof(outboundUri));
    }

    /// <summary>
    /// 生成SingBox出站配置列表
    /// </summary>
    /// <returns>返回SingBox出站配置的列表</returns>
    public List<SingBoxOutboundConfig> Generate()
    {
        // A new factory is created on every call, so nothing is shared between calls and each call
        // returns new objects.
        IOutboundProtocolConfigFactory outboundProtocolConfigFactory = new OutboundProtocolConfigFactory();
        return outboundProtocolConfigFactory.CreateProtocolFormatter(_outboundUri).ResolveSingBoxOutBoundConfig();
    }
}
