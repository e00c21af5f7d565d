using System.Security.Cryptography;
using IxreZo.Core.Enums;
using IxreZo.Core.Generators.Config.Inbound.Protocol.Resolver.Abstractions;
using IxreZo.Core.Models.Config.Inbound.Abstractions;
using IxreZo.Core.Models.Config.Inbound.Wireguard;

namespace IxreZo.Core.Generators.Config.Inbound.Protocol.Resolver
{
    /// <summary>
    /// WireGuard listener with a randomly generated secret key value.
    /// </summary>
    public class WireguardInboundFormat : BaseInboundProtocolFormat
    {
        public override InboundProtocolEnum ResolveProtocol() => InboundProtocolEnum.Wireguard;

        /// <summary>
        /// The key is 32 random bytes, clamped as a Curve25519 private key and base64 encoded.
        /// </summary>
        public override InboundConfigSetting ResolveInboundConfigSetting() => new WireguardInboundConfigSetting
        {
            SecretKey = GenerateSecretKey()
        };

        private static string GenerateSecretKey()
        {
            var key = RandomNumberGenerator.GetBytes(32);
            key[0] &= 248;
            key[31] &= 127;
            key[31] |= 64;
            return Convert.ToBase64String(key);
        }
    }
}
