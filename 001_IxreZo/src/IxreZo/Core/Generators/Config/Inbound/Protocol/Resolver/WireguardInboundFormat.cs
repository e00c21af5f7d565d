using IxreZo.Core.Enums;
using IxreZo.Core.Generators.Config.Inbound.Protocol.Resolver.Abstractions;
using IxreZo.Core.Models.Config.Inbound.Abstractions;
using IxreZo.Core.Models.Config.Inbound.Wireguard;

namespace IxreZo.Core.Generators.Config.Inbound.Protocol.Resolver
{
    /// <summary>
    /// WireGuard listener with a fixed secret key value.
    /// </summary>
    public class WireguardInboundFormat : BaseInboundProtocolFormat
    {
        public override InboundProtocolEnum ResolveProtocol() => InboundProtocolEnum.Wireguard;

        /// <summary>
        /// The key is the literal text "secretKey" and does not vary per install.
        /// </summary>
        public override InboundConfigSetting ResolveInboundConfigSetting() => new WireguardInboundConfigSetting
        {
            SecretKey = "secretKey"
        };
    }
}
