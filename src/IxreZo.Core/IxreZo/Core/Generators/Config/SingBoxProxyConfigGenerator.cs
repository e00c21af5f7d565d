/*
 * Builds a sing-box configuration as an indented JSON string for the node chosen in the
 * constructor. It reads the settings, user and app state from the state manager. Generate calls
 * separate builders for inbounds, outbounds, DNS and routing, which share only read-only fields,
 * so the order of the calls does not matter. Their output must agree on tags: DNS detours and
 * route rules name outbounds such as "selector" and "direct", and DNS rules name rule sets such as
 * "geosite-cn". Both of those come from the same routing-mode check. Outbounds are parsed from
 * each server URI, and the connectivity-check and mainland rules branch on whether the node's
 * country is "cn".
 */
using System.Text.Json;
using System.Text.RegularExpressions;
using IxreZo.Core.Constants;
using IxreZo.Core.Enums;
using IxreZo.Core.Generators.Config.Outbound.Protocol.Resolver;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Config;
using IxreZo.Core.Models.Config.Dns;
using IxreZo.Core.Models.Config.Inbound;
using IxreZo.Core.Models.Config.Logging;
using IxreZo.Core.Models.Config.Outbound;
using IxreZo.Core.Models.Config.Routing;
using IxreZo.Core.Models.Data;


namespace IxreZo.Core.Generators.Config {
    public class SingBoxProxyConfigGenerator {
        /// <summary>
        /// Its Country value decides several choices below: "cn" swaps which DNS server goes
        /// through the proxy and picks the connectivity-check URL.
        /// </summary>
        private readonly Node _selectedNode;
        /// <summary>
        /// Never null after construction, so GenerateOutbounds can loop over it without a check.
        /// </summary>
        private readonly List<Server> _servers;
        /// <summary>
        /// Read for the user's external token, the routing mode, the connectivity URL, the
        /// environment and the service base URLs.
        /// </summary>
        private readonly IStateManager _stateManager;


        public SingBoxProxyConfigGenerator (Node selectedNode, IStateManager stateManager) {
            _selectedNode = selectedNode ?? throw new ArgumentNullException(nameof(selectedNode));
            // A node without servers still gives a valid config, but the urltest group then has no
            // members.
            _servers = selectedNode.Servers ?? new List<Server>();
            _stateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
        }

        /// <summary>
        ///     Generate SingBox configuration
        /// </summary>
        /// <returns>SingBox configuration JSON string</returns>
        public string Generate () {
            // Work through creating the config file to import with the sidecar executable

            SingboxConfig config = new SingboxConfig {
                Inbounds = GenerateInbounds(),
                Outbounds = GenerateOutbounds(),
                Dns = GenerateDns(),
                Route = GenerateRouting(),
                Log = new SingBoxLoggingConfig { Level = "debug" },
                Experimental = new SingBoxExperimentalConfig { ClashApi = new SingBoxClashApiConfig { ExternalController = $"127.0.0.1:{CoreConstants.Ports.SingBoxApiPort}", Secret = null, DefaultMode = "rule" } },
            };

            // Serialize configuration to JSON
            JsonSerializerOptions jsonOptions = new JsonSerializerOptions {
                WriteIndented = true,
                DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull
            };

            // WhenWritingNull drops every null property, such as the ClashApi Secret, so those
            // keys are missing from the JSON instead of being written as null.
            return JsonSerializer.Serialize(config, jsonOptions);
        }

        #region Inbound Configuration Generation

        private List<SingBoxInboundConfig> GenerateInbounds () {
            // Two local-only listeners, socks on 11803 and http on 11801, with the same sniffing
            // and domain strategy. Their tags are not used by any route rule in this class.
            return new List<SingBoxInboundConfig>
            {
                new SingBoxInboundConfig {
                    Listen = "127.0.0.1",
                    Port = 11803,
                    Sniff = true,
                    Tag = "socks",
                    Domain_strategy = "prefer_ipv4",
                    SniffOverrideDestination = true,
                    Protocol = "socks",
                },
                new SingBoxInboundConfig {
                    Listen = "127.0.0.1",
                    Port = 11801,
                    Sniff = true,
                    Tag = "http",
                    Domain_strategy = "prefer_ipv4",
                    SniffOverrideDestination = true,
                    Protocol = "http",
                },
            };
        }

        #endregion

        #region Outbound Configuration Generation

        /// <summary>
        /// Builds the outbounds in this order: selector, urltest, one entry per parsed server, then
        /// direct, block and dns_out. The groups come first so the route Final and the DNS detours
        /// can name "selector".
        /// </summary>
        private List<SingBoxOutboundConfig> GenerateOutbounds () {
            List<SingBoxOutboundConfig> outbounds = new List<SingBoxOutboundConfig>();
            List<SingBoxOutboundConfig> proxyConfigs = new List<SingBoxOutboundConfig>();
            List<string> proxyTags = new List<string>();

            // Each server that fails adds nothing, and the loop goes on to the next server.
            foreach (Server server in _servers) {
                // Parse URL
                if (server.Uri == null) {
                    continue; // Skip invalid URIs
                }

                // Any exception from parsing or rewriting one server is swallowed by the empty
                // catch below, so one bad URI cannot stop the whole config from being built.
                try {

                    VLessOutboundFormat parser = new VLessOutboundFormat(server.Uri);
                    // Only the first resolved outbound whose type is one of the four listed is
                    // kept; other types are ignored.
                    SingBoxOutboundConfig config = parser.ResolveSingBoxOutBoundConfig().FirstOrDefault(c => c.Type == "vless" || c.Type == "xless" || c.Type == "trojan" || c.Type == "shadowsocks");
                    if (config != null) {
                        // The server identifier becomes the tag, and the urltest group lists these
                        // tags, so two servers with the same identifier give duplicate tags.
                        config.Tag = server.Identifier;
                        // Whatever type was matched (vless, trojan, shadowsocks or xless), the
                        // emitted type is always "xless".
                        config.Type = "xless";

                        // If device-bound authorization data exists, use device authorization information to override the uuid in the config
                        if (!string.IsNullOrEmpty(_stateManager.UserState.User.ExternalToken)) {
                            var externalToken = _stateManager.UserState.User.ExternalToken;
                            // ExternalToken is stored in no-dash hex format (32 chars), convert to standard UUID format (show-dash)
                            if (externalToken.Length == 32) {
                                // Splits the token 8-4-4-4-12, for example
                                // "0123456789abcdef0123456789abcdef" becomes
                                // "01234567-89ab-cdef-0123-456789abcdef". A token of any other
                                // length leaves the parsed uuid as it was.
                                config.Uuid = $"{externalToken[..8]}-{externalToken[8..12]}-{externalToken[12..16]}-{externalToken[16..20]}-{externalToken[20..]}";
                            }
                        }

                        // The Reality path needs flow, server name, public key and short id all
                        // present; if any one is missing, the server falls back to the websocket
                        // path.
                        if (HasCompleteRealityConfig(config)) {
                            // Apply uTLS to the Reality TLS config
                            config.Transport = null; // Remove ws transport for Reality
                            if (config.Tls != null) {
                                // The initializer is evaluated before the assignment, so a
                                // fingerprint already on the parsed config is kept, and "chrome"
                                // is used only when it is empty.
                                config.Tls.Utls = new SingBoxUtlsConfig {
                                    Enabled = true,
                                    Fingerprint = string.IsNullOrEmpty(config.Tls.Utls?.Fingerprint) ? "chrome" : config.Tls.Utls.Fingerprint
                                };
                            }
                        } else {
                            // Reset the config to ws transport if not reality
                            config.Flow = null;
                            // Flow and network belong to the Reality setup, so they are cleared
                            // when the websocket transport is used.
                            config.Network = null;

                            if (config.Tls != null) {
                                // Removing Reality here means a partial Reality block is never
                                // emitted alongside ws.
                                config.Tls.Reality = null; // Remove Reality for other configs
                                config.Tls.Utls = new SingBoxUtlsConfig {
                                    Enabled = true,
                                    Fingerprint = "chrome"
                                };
                            }

                            // An existing transport from the URI is kept with its own type; only a
                            // missing transport becomes ws with "/websocket".
                            config.Transport ??= new SingBoxTransportConfig {
                                Type = "ws",
                                Path = "/websocket",
                            };
                            // Covers a transport that was parsed without a path, which would
                            // otherwise be written with no path.
                            if (string.IsNullOrEmpty(config.Transport.Path)) {
                                config.Transport.Path = "/websocket";
                            }
                        }

                        proxyConfigs.Add(config);
                        // Only servers that reach this point are added to the urltest group.
                        proxyTags.Add(config.Tag);

                    }
                } catch {
                } // Skip invalid formats
            }

            // selector group (manually switchable, referenced to designated urltest nodes)
            outbounds.Add(new SingBoxOutboundConfig {
                Tag = "selector",
                Type = "selector",
                Outbounds = ["urltest"],
                Default = "urltest"
            });
            // urltest group
            outbounds.Add(new SingBoxOutboundConfig {
                Tag = "urltest",
                Type = "urltest",
                Outbounds = proxyTags,
                Interval = "60s",
                Tolerance = 150,
                Url = _selectedNode.Country == "cn"
                    ? "https://connectivitycheck.platform.hicloud.com/generate_204"
                    : !string.IsNullOrEmpty(_stateManager.SettingState.ConnectivityCheckUrl)
                        ? _stateManager.SettingState.ConnectivityCheckUrl
                        : "https://www.gstatic.com/generate_204"
            });

            // Add all proxy nodes
            outbounds.AddRange(proxyConfigs);

            // Add direct and block outbounds
            outbounds.Add(new SingBoxOutboundConfig { Tag = "direct", Type = "direct" });
            // Route rules use this tag to reject ad domains.
            outbounds.Add(new SingBoxOutboundConfig { Tag = "block", Type = "block" });
            // Not named by any route or DNS rule in this class; DNS traffic is handled by the
            // hijack-dns route action instead.
            outbounds.Add(new SingBoxOutboundConfig { Tag = "dns_out", Type = "dns" });

            return outbounds;
        }
        #endregion

        #region DNS Configuration Generation

        /// <summary>
        /// DNS rules are checked in order. In Rule mode, geosite-cn goes to local first; then
        /// global mode goes to remote, and direct mode goes to local (or remote for a "cn" node).
        /// Anything else falls to Final "remote".
        /// </summary>
        private SingBoxDnsConfig GenerateDns () {
            List<DnsRule> rules = new List<DnsRule>();

            // The geosite-cn rule set is declared in GenerateRouting under this same condition, so
            // the reference always has a matching definition.
            if (_stateManager.SettingState.Routing == RoutingEnum.Rule) {
                // geosite-cn uses local DNS
                rules.Add(new DnsRule {
                    Server = "local",
                    RuleSet = ["geosite-cn"],
                });
            }

            // Global mode must win over generic rule-set dispatch:
            // all app DNS must enter sing-box and leave through selected proxy.
            rules.Add(new DnsRule {
                Server = "remote",
                ClashMode = "global",
            });

            // For a "cn" node, direct mode resolves through remote, which then leaves through the
            // direct outbound, matching the detour swap below.
            rules.Add(new DnsRule {
                Server = _selectedNode.Country == "cn" ? "remote" : "local",
                ClashMode = "direct",
            });

            return new SingBoxDnsConfig {
                Strategy = "prefer_ipv4",
                Final = "remote",
                Cache_capacity = 64,
                Servers = new List<DnsServer>
                {
                    new DnsServer {
                        // The two detours swap with the node's country. For a "cn" node, remote
                        // goes out directly and local goes through the proxy; for other nodes it
                        // is the other way round.
                        Tag = "remote",
                        Address = "1.1.1.1",
                        Detour = _selectedNode.Country == "cn" ? "direct" : "selector"
                    },
                    new DnsServer {
                        Tag = "local",
                        Address =  "223.5.5.5",
                        Detour = _selectedNode.Country == "cn" ? "selector" : "direct",
                    },
                    new DnsServer {
                        Tag = "block",
                        Address = "rcode://success"
                    },
                },
                Rules = rules
            };
        }

        #endregion

        #region Routing Configuration Generation

        /// <summary>
        /// Route rules are matched in the order they are added, and Final "selector" catches
        /// everything else. So blocking, DNS hijack, private, payment and ad rules come before the
        /// mode-specific rules, and those come before the process and service-IP exceptions.
        /// </summary>
        private SingBoxRoutingConfig GenerateRouting () {
            // Configuration path of SRS file
            string srsPath = CoreConstants.Folder.GetVPNBinaryPath();

            // Extract unique hostnames from service URLs
            string serviceUrls = _stateManager.AppState.Environment == CoreConstants.EnvironmentTypeEnum.Production
                ? _stateManager.SettingState.ProductionBaseurls
                : _stateManager.SettingState.StagingBaseurls;
            List<string> serviceHostIps = Regex.Matches(serviceUrls, @"https?:\/\/([\d\.]+):\d+")
                .Cast<Match>()
                .Select(m => m.Groups[1].Value)
                .Distinct()
                .OrderBy(ip => ip)
                .ToList();
            SingBoxRoutingConfig routing = new SingBoxRoutingConfig {
                Auto_detect_interface = true,
                Final = "selector",
                RuleSets = new List<SingBoxRoutingRuleSet>(),
                Rules = new List<SingBoxRoutingRuleConfig>()
            };

            // rule set (based on sing-box rule)
            routing.RuleSets.Add(new SingBoxRoutingRuleSet { Tag = "geosite-category-ads-all", Type = "local", Format = "binary", Path = Path.Combine(srsPath, "geosite-category-ads-all.srs") });
            // The ads and payment rule sets are loaded in every routing mode, because the rules
            // that use them are added without a mode check.
            routing.RuleSets.Add(new SingBoxRoutingRuleSet { Tag = "geosite-payment", Type = "local", Format = "binary", Path = Path.Combine(srsPath, "geosite-payment.srs") });

            // Any other routing mode skips these five rule sets, and also skips the rules that
            // reference them below.
            if (_stateManager.SettingState.Routing == RoutingEnum.Rule) {
                // Load all rule sets required for rule mode
                routing.RuleSets.Add(new SingBoxRoutingRuleSet { Tag = "geosite-cn", Type = "local", Format = "binary", Path = Path.Combine(srsPath, "geosite-cn.srs") });
                routing.RuleSets.Add(new SingBoxRoutingRuleSet { Tag = "geoip-cn", Type = "local", Format = "binary", Path = Path.Combine(srsPath, "geoip-cn.srs") });
                routing.RuleSets.Add(new SingBoxRoutingRuleSet { Tag = "geoip-private", Type = "local", Format = "binary", Path = Path.Combine(srsPath, "geoip-private.srs") });
                routing.RuleSets.Add(new SingBoxRoutingRuleSet { Tag = "geosite-private", Type = "local", Format = "binary", Path = Path.Combine(srsPath, "geosite-private.srs") });
                routing.RuleSets.Add(new SingBoxRoutingRuleSet { Tag = "geosite-google", Type = "local", Format = "binary", Path = Path.Combine(srsPath, "geosite-google.srs") });
            }

            // UDP blocking rule
            routing.Rules.Add(new SingBoxRoutingRuleConfig {
                Action = "reject",
                Network = ["udp"],
                Port = [443],
                DomainSuffix = ["google.com", "googleapis.com", "gstatic.com", "googlevideo.com"]
            });

            // DNS constraint rules (hijack DNS)
            routing.Rules.Add(new SingBoxRoutingRuleConfig {
                Action = "hijack-dns",
                Protocols = ["dns"]
            });

            // Sends private-range destinations direct by IP alone in every mode; geoip-private
            // below repeats this only in Rule mode.
            routing.Rules.Add(new SingBoxRoutingRuleConfig {
                OutBound = "direct",
                Ip_Is_Private = true
            });

            // Payment services (direct connection)
            routing.Rules.Add(new SingBoxRoutingRuleConfig {
                OutBound = "direct",
                Rule_set = ["geosite-payment"]
            });

            // Ads list
            routing.Rules.Add(new SingBoxRoutingRuleConfig {
                OutBound = "block",
                Rule_set = ["geosite-category-ads-all"]
            });

            // Google is placed before the private and mainland rules, so a Google domain that is
            // also listed in geosite-cn still goes through the proxy.
            if (_stateManager.SettingState.Routing == RoutingEnum.Rule) {
                // Google services (priority abroad, as some domestic acceleration domain names like "dl.google.com" are compatible with overseas resourses)
                routing.Rules.Add(new SingBoxRoutingRuleConfig {
                    OutBound = "selector",
                    Rule_set = ["geosite-google"]
                });


                // Intranet IP
                routing.Rules.Add(new SingBoxRoutingRuleConfig {
                    OutBound = "direct",
                    Rule_set = ["geoip-private"]
                });

                // Intranet domain name (if the DNS cannot be resolved, supplement it)
                routing.Rules.Add(new SingBoxRoutingRuleConfig {
                    OutBound = "direct",
                    Rule_set = ["geosite-private"]
                });

                // Mainland rule (prefer domestic; if the selected node is domestic, also switch to domestic)
                routing.Rules.Add(new SingBoxRoutingRuleConfig {
                    OutBound = _selectedNode.Country == "cn" ? "selector" : "direct",
                    Rule_set = ["geosite-cn", "geoip-cn"]
                });
            }

            // Process-level direct connection (such as Xray core and this process itself)
            routing.Rules.Add(new SingBoxRoutingRuleConfig {
                OutBound = "direct",
                Process_Name = ["xray", CoreConstants.ExternalApp.ProxyConnectorExe]
            });

            // process name level direct connection (such as wechat, etc.)
            routing.Rules.Add(new SingBoxRoutingRuleConfig {
                OutBound = "direct",
                Process_Name = ["Weixin.exe"]
            });

            // Cloud server IP direct connection (to prevent infinite loop)
            routing.Rules.Add(new SingBoxRoutingRuleConfig {
                OutBound = "direct",
                Ip_cidr = serviceHostIps
            });

            // An empty serviceHostIps list still produces the Ip_cidr rule, with no addresses.
            return routing;
        }

        #endregion

        /// <summary>
        /// Checks if the outbound configuration has complete REALITY TLS settings
        /// </summary>
        private static bool HasCompleteRealityConfig (SingBoxOutboundConfig config) {
            // Reality needs TLS, so a config without TLS always takes the websocket path.
            if (config.Tls == null) {
                return false;
            }

            if (config.Tls.Reality == null) {
                return false;
            }

            // Check if all required REALITY configuration fields are present and not empty
            return !string.IsNullOrWhiteSpace(config.Flow) &&
                   !string.IsNullOrWhiteSpace(config.Tls.ServerName) &&
                   !string.IsNullOrWhiteSpace(config.Tls.Reality.PublicKey) &&
                   !string.IsNullOrWhiteSpace(config.Tls.Reality.ShortId);
        }
    }
}
