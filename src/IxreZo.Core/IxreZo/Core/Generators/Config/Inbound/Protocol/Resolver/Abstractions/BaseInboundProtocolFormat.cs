/*
 * Shared base for inbound format resolvers: a subclass supplies its protocol and settings object,
 * and the base derives the protocol type string, tag, port and listening address from them. Port
 * and address defaults come from CoreConstants, and the optional custom arguments override them
 * when given.
 */
using IxreZo.Core.Constants;
using IxreZo.Core.Enums;
using IxreZo.Core.Models.Config.Inbound.Abstractions;

namespace IxreZo.Core.Generators.Config.Inbound.Protocol.Resolver.Abstractions
{
    public abstract class BaseInboundProtocolFormat : IInboundProtocolFormat
    {
        public abstract InboundProtocolEnum ResolveProtocol();
        public abstract InboundConfigSetting ResolveInboundConfigSetting();

        public virtual string ResolveProtocolType()
        {
            // Lowercases the enum name, so Socks gives socks and DokodemoDoor gives dokodemodoor.
            return ResolveProtocol().ToString().ToLower();
        }

        public virtual int ResolvePort(int? customPort = null)
        {
            // A supplied port wins, even 0; otherwise the protocol's entry in InboundPorts is
            // used, so Socks gives 11803.
            return customPort ?? CoreConstants.Ports.InboundPorts[ResolveProtocol()];
        }

        public virtual string ResolveListeningIp() => CoreConstants.Urls.Loopback;

        /// <summary>
        /// Not virtual, so subclasses cannot change the default tag. A null argument falls back to
        /// the same lowercased name as ResolveProtocolType, but an empty string is kept as given.
        /// </summary>
        public string ResolveTag(string customTag = null)
        {
            return customTag ?? ResolveProtocol().ToString().ToLower();
        }
    }
}
