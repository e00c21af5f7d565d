/*
 * Resolves each part of one inbound entry: the protocol, its type string, port, listen IP, tag and
 * settings. ResolvePort and ResolveTag take optional overrides that default to null.
 */
using IxreZo.Core.Enums;
using IxreZo.Core.Models.Config.Inbound.Abstractions;

namespace IxreZo.Core.Generators.Config.Inbound.Protocol.Resolver.Abstractions;

public interface IInboundProtocolFormat
{
    InboundProtocolEnum ResolveProtocol();
    string ResolveProtocolType();
    int ResolvePort(int? customPort = null);
    string ResolveListeningIp();
    string ResolveTag(string customTag = null);

    InboundConfigSetting ResolveInboundConfigSetting();
}
