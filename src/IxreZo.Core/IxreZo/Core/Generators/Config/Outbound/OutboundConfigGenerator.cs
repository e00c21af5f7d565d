/*
 * Builds the three Xray outbounds for one server URI. A factory picks a protocol handler for the
 * URI, and that handler supplies the proxy outbound's protocol name, settings, stream settings and
 * mux. The direct outbound is a plain freedom one, and the block outbound is a blackhole that
 * answers with an HTTP 403 response.
 */
using IxreZo.Core.Enums;
using IxreZo.Core.Generators.Config.Outbound.Protocol.Factory;
using IxreZo.Core.Models.Config.Outbound;

namespace IxreZo.Core.Generators.Config.Outbound
{
    public class OutboundConfigGenerator : IOutboundConfigGenerator
    {
        private readonly Uri _outboundUri;

        public OutboundConfigGenerator(Uri outboundUri)
        {
            _outboundUri = outboundUri ?? throw new ArgumentNullException(nameof(outboundUri));
        }

        public List<OutboundConfig> Generate()
        {
            IOutboundProtocolConfigFactory factory = new OutboundProtocolConfigFactory();
            var protocol = factory.CreateProtocolFormatter(_outboundUri);
            // Order matters: Xray sends traffic that matches no routing rule to the first
            // outbound, so proxy is the default.
            return
            [
                new OutboundConfig
                {
                    // The routing generators route traffic by these exact tag strings, so each one
                    // must match them.
                    Tag = "proxy",
                    Protocol = protocol.ResolveProtocol().ToString().ToLower(),
                    Settings = protocol.ResolveOutboundConfigSetting(),
                    StreamSettings = protocol.ResolveStreamSetting(),
                    Mux = protocol.ResolveMuxConfig()
                },
                new OutboundConfig
                {
                    Tag = "direct",
                    Protocol = OutboundProtocolEnum.Freedom.ToString().ToLower(),
                    Settings = new FreedomOutboundConfigSetting()
                },
                new OutboundConfig
                {
                    Tag = "block",
                    Protocol = OutboundProtocolEnum.Blackhole.ToString().ToLower(),
                    Settings = new BlackholeOutboundConfigSetting
                    {
                        Response = new ResponseConfig
                        {
                            Type = "http"
                        },
                    }
                }
            ];
        }
    }
}
