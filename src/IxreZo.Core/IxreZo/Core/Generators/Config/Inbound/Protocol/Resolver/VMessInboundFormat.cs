/*
 * VMess inbound resolver whose settings carry a detour that points at the inbound's own default
 * tag.
 */
using IxreZo.Core.Enums;
using IxreZo.Core.Generators.Config.Inbound.Protocol.Resolver.Abstractions;
using IxreZo.Core.Models.Config.Inbound.Abstractions;
using IxreZo.Core.Models.Config.Inbound.VMess;

namespace IxreZo.Core.Generators.Config.Inbound.Protocol.Resolver
{
    public class VMessInboundFormat : BaseInboundProtocolFormat
    {
        public override InboundProtocolEnum ResolveProtocol() => InboundProtocolEnum.Vmess;

        /// <summary>
        /// ResolveTag is called with no argument, so the detour target is always the default tag
        /// vmess, even when the inbound itself was given a custom tag.
        /// </summary>
        public override InboundConfigSetting ResolveInboundConfigSetting() => new VMessInboundConfigSetting
        {
            Detour = new VMessDetourConfig()
            {
                To = ResolveTag()
            }
        };
    }
}
