/*
 * Socks inbound resolver: it takes its port and tag from the base and returns settings with no
 * authentication and UDP enabled.
 */
using IxreZo.Core.Enums;
using IxreZo.Core.Generators.Config.Inbound.Protocol.Resolver.Abstractions;
using IxreZo.Core.Models.Config.Inbound.Abstractions;
using IxreZo.Core.Models.Config.Inbound.Socks;

namespace IxreZo.Core.Generators.Config.Inbound.Protocol.Resolver
{
    public class SocksInboundFormat : BaseInboundProtocolFormat
    {
        public override InboundProtocolEnum ResolveProtocol() => InboundProtocolEnum.Socks;

        /// <summary>
        /// A new settings object is built on every call, so a caller can change one without
        /// affecting later calls.
        /// </summary>
        public override InboundConfigSetting ResolveInboundConfigSetting() => new SocksInboundConfigSetting
        {
            Auth = "noauth",
            Udp = true
        };
    }
}
