/*
 * Collects proxy config sections from generator objects: each Configure method calls one
 * generator's Generate and stores the result on the matching section. Calls chain in any order and
 * nothing is checked at build time. A section that was never configured keeps the model's own
 * value and, if that value is null, is left out of the JSON.
 */
using IxreZo.Core.Extensions;
using IxreZo.Core.Generators.Config.Dns;
using IxreZo.Core.Generators.Config.Inbound;
using IxreZo.Core.Generators.Config.Logging;
using IxreZo.Core.Generators.Config.Outbound;
using IxreZo.Core.Generators.Config.Routing;
using IxreZo.Core.Models.Config;


namespace IxreZo.Core.Generators.Config.Builder
{
    /// <summary>
    /// Fluent builder that fills two separate configs: Xray (_config) and sing-box
    /// (_singBoxConfig). Each section is generated when its Configure call runs, and calling it
    /// again replaces that section.
    /// </summary>
    public class ConfigBuilder
    {
        private readonly XrayConfig _config = new();
        private readonly SingboxConfig _singBoxConfig = new();

        /// <summary>
        /// The constructor is private, so instances come only from Create, and each one starts from
        /// fresh config model instances.
        /// </summary>
        private ConfigBuilder()
        {
        }

        public static ConfigBuilder Create()
        {
            return new ConfigBuilder();
        }

        public ConfigBuilder ConfigureLog(ILogConfigGenerator configGenerator)
        {
            // Generate runs here, at configure time, so the stored section reflects the
            // generator's state now rather than at Build.
            _config.Log = configGenerator.Generate();

            return this;
        }

        public ConfigBuilder ConfigureSingBoxLog(ISingBoxLogConfigGenerator configGenerator)
        {
            _singBoxConfig.Log = configGenerator.Generate();

            return this;
        }

        public ConfigBuilder ConfigureApi(Api.IApiConfigGenerator configGenerator)
        {
            _config.Api = configGenerator.Generate();

            return this;
        }

        public ConfigBuilder ConfigureInbound(IInboundConfigGenerator configGenerator)
        {
            _config.Inbounds = configGenerator.Generate();

            return this;
        }

        public ConfigBuilder ConfigureSingBoxInbound(ISingBoxInboundConfigGenerator configGenerator)
        {
            _singBoxConfig.Inbounds = configGenerator.Generate();

            return this;
        }

        public ConfigBuilder ConfigureOutbound(IOutboundConfigGenerator configGenerator)
        {
            _config.Outbounds = configGenerator.Generate();

            return this;
        }

        public ConfigBuilder ConfigureSingBoxOutbound(ISingBoxOutboundConfigGenerator configGenerator)
        {
            _singBoxConfig.Outbounds = configGenerator.Generate();

            return this;
        }

        public ConfigBuilder ConfigureDns(IDnsConfigGenerator configGenerator)
        {
            _config.Dns = configGenerator.Generate();

            return this;
        }

        public ConfigBuilder ConfigureSingBoxDns(ISingBoxDnsConfigGenerator configGenerator)
        {
            _singBoxConfig.Dns = configGenerator.Generate();

            return this;
        }

        public ConfigBuilder ConfigureRouting(IRoutingConfigGenerator configGenerator)
        {
            _config.Routing = configGenerator.Generate();

            return this;
        }

        public ConfigBuilder ConfigureSingBoxRouting(ISingBoxRoutingConfigGenerator configGenerator)
        {
            _singBoxConfig.Route = configGenerator.Generate();

            return this;
        }

        /// <summary>
        /// Returns the builder's own XrayConfig instance, not a copy, so later Configure calls and
        /// edits through the returned object affect each other.
        /// </summary>
        public XrayConfig Build() => _config;
        /// <summary>
        /// Serializes with SerializeJson's shared options, so null sections are omitted from the
        /// output.
        /// </summary>
        public string BuildJson() => _config.SerializeJson();

        /// <summary>
        /// This is the only way to get the sing-box config out; there is no object-returning
        /// counterpart to Build for it.
        /// </summary>
        public string BuildSingBoxJson() => _singBoxConfig.SerializeJson();
    }
}
