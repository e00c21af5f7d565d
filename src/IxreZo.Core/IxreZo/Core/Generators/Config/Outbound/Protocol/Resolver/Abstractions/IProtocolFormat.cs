/*
 * Reads one outbound link into the parts an outbound config needs: the protocol kind, stream, mux
 * and protocol settings. ResolveSingBoxOutBoundConfig gives the same link as sing-box outbounds.
 */
using System.Collections.Generic;
using IxreZo.Core.Enums;
using IxreZo.Core.Models.Abstractions;
using IxreZo.Core.Models.Config.Outbound;
using IxreZo.Core.Models.Config.Transport;

namespace IxreZo.Core.Generators.Config.Outbound.Protocol.Resolver.Abstractions;

public interface IProtocolFormat
{
    OutboundProtocolEnum ResolveProtocol();
    StreamConfigSetting ResolveStreamSetting();
    OutboundConfigSetting ResolveOutboundConfigSetting();
    MuxConfig ResolveMuxConfig();
    /// <summary>
    /// Returns a list, so one link can map to more than one sing-box outbound.
    /// </summary>
    List<SingBoxOutboundConfig> ResolveSingBoxOutBoundConfig();
}
