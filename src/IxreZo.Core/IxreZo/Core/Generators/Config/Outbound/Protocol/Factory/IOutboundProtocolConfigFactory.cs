/*
 * Picks the outbound format object for a server link given as a Uri.
 */
using System;
using IxreZo.Core.Generators.Config.Outbound.Protocol.Resolver.Abstractions;

namespace IxreZo.Core.Generators.Config.Outbound.Protocol.Factory;

public interface IOutboundProtocolConfigFactory
{
    IProtocolFormat CreateProtocolFormatter(Uri uri);
}
