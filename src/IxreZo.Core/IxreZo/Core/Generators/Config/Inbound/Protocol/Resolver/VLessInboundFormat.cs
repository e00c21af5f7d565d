/*
 * VLess inbound resolver that relies on the base for port, tag and address and returns a
 * default-constructed settings object.
 */
using IxreZo.Core.Enums;
using IxreZo.Core.Generators.Config.Inbound.Protocol.Resolver.Abstractions;
using IxreZo.Core.Models.Config.Inbound.Abstractions;
using IxreZo.Core.Models.Config.Inbound.VLess;

namespace IxreZo.Core.Generators.Config.Inbound.Protocol.Resolver
{
    public class VLessInboundFormat : BaseInboundProtocolFormat
    {
        public override InboundProtocolEnum ResolveProtocol() => InboundProtocolEnum.Vless;
        
        /// <summary>
        /// Creates a fresh instance per call with no fields set here, so any values come from the
        /// settings class's own defaults.
        /// </summary>
        public override InboundConfigSetting ResolveInboundConfigSetting() => new VLessInboundConfigSetting();
    }
}
