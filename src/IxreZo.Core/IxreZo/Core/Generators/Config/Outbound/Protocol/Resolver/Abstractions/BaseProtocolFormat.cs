/*
 * Base for outbound protocol formats: derived classes must supply the protocol and outbound
 * settings, while the stream, mux and sing-box parts default to empty values.
 */
using IxreZo.Core.Enums;
using IxreZo.Core.Models.Abstractions;
using IxreZo.Core.Models.Config.Outbound;
using IxreZo.Core.Models.Config.Transport;

namespace IxreZo.Core.Generators.Config.Outbound.Protocol.Resolver.Abstractions;

public abstract partial class BaseProtocolFormat : IProtocolFormat
{
    public abstract OutboundConfigSetting ResolveOutboundConfigSetting();
    public abstract OutboundProtocolEnum ResolveProtocol();

    public virtual StreamConfigSetting ResolveStreamSetting()
    {
        return new StreamConfigSetting();
    }

    public MuxConfig ResolveMuxConfig()
    {
        return new MuxConfig();
    }

    /// <summary>
    /// Each call builds a new empty list, so a caller can add to it without touching another
    /// caller's result.
    /// </summary>
    public List<SingBoxOutboundConfig> ResolveSingBoxOutBoundConfig()
    {
        return [];
    }
}
