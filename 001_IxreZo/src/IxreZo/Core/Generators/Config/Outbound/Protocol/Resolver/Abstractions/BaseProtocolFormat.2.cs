using IxreZo.Core.Enums;
using IxreZo.Core.Models.Config.Outbound;
using IxreZo.Core.Models.Config.Transport;
using IxreZo.Core.Models.Data;

namespace IxreZo.Core.Generators.Config.Outbound.Protocol.Resolver.Abstractions;

/// <summary>
/// Mux and sing-box outbounds default to empty objects; derived formats supply only protocol,
/// stream and outbound settings.
/// </summary>
public abstract class BaseProtocolFormat : IProtocolFormat
{
    public abstract OutboundProtocolEnum ResolveProtocol();
    public abstract StreamConfigSetting ResolveStreamSetting();
    public abstract OutboundConfigSetting ResolveOutboundConfigSetting();

    public MuxConfig ResolveMuxConfig()
    {
        return new();
    }

    public List<SingBoxOutboundConfig> ResolveSingBoxOutBoundConfig()
    {
        return new();
    }
}
