using IxreZo.Core.Enums;
using IxreZo.Core.Models.Config.Outbound;
using IxreZo.Core.Models.Config.Transport;
using IxreZo.Core.Models.Data;

namespace IxreZo.Core.Generators.Config.Outbound.Protocol.Resolver.Abstractions;

/// <summary>
/// Mux and sing-box outbounds default to empty objects; derived formats supply only protocol,
/// stream and outbound settings.
/// </summary>
public abstract partial class BaseProtocolFormat : IProtocolFormat
{
    // These members repeat BaseProtocolFormat.cs, which keeps ResolveStreamSetting virtual (the
    // Blackhole format does not override it); they stay out of the build.
#if false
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
#endif
}
