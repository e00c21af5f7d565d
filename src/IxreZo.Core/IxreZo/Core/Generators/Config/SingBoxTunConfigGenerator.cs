/*
 * Builds a sing-box JSON configuration for a TUN-mode connection from one selected node and the
 * app's current state. Generate runs four independent builders (inbounds, outbounds, DNS, routing)
 * and serializes the result with null properties left out, so any property a builder sets to null
 * disappears from the output. The builders share only the constructor's fields and refer to each
 * other's outputs by tag string ("selector", "urltest", "direct", "block", "remote", "local",
 * "tun-in", and each server's Identifier), so renaming a tag in one builder needs the matching
 * change in the others. A node country of "cn" swaps which DNS server and which outbound several
 * rules use, and the Rule routing mode adds extra rule sets and rules to both DNS and routing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IxreZo.Core.Constants;
using IxreZo.Core.Generators.Config.Outbound.Protocol.Resolver;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Config;
using IxreZo.Core.Models.Config.Dns;
using IxreZo.Core.Models.Config.Inbound;
using IxreZo.Core.Models.Config.Logging;
using IxreZo.Core.Models.Config.Outbound;
using IxreZo.Core.Models.Config.Routing;
using IxreZo.Core.Models.Data;

namespace IxreZo.Core.Generators.Config
{
    /// <summary>
    /// Each instance is bound to one node and one state manager and produces one configuration
    /// string per Generate call.
    /// </summary>
    public class SingBoxTunConfigGenerator
    {
        /// <summary>
        /// Read for its Servers list in the constructor and for its Country in the URL test, DNS
        /// and routing choices.
        /// </summary>
        private readonly Node _selectedNode;
        /// <summary>
        /// Empty rather than null when the node has no servers; the urltest group then has no
        /// members.
        /// </summary>
        private readonly List<Server> _servers;
        /// <summary>
        /// Supplies the environment, base URLs, the user's external token, the routing mode and the
        /// connectivity check URL. Each builder reads them at the moment it runs.
        /// </summary>
        private readonly IStateManager _stateManager;

        /// <summary>
        /// Throws on a null node or state manager. A null server list is accepted and replaced with
        /// an empty one.
        /// </summary>
        public SingBoxTunConfigGenerator(Node selectedNode, IStateManager stateManager)
        {
            _selectedNode = selectedNode ?? throw new ArgumentNullException(nameof(selectedNode));
            _servers = selectedNode.Servers ?? new List<Server>();
            _stateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
        }

        /// <summary>
        /// The builders do not depend on each other's results, so the order inside the initializer
        /// does not matter. The Clash API listens only on loopback, and its null Secret is dropped
        /// from the JSON by the serializer options below.
        /// </summary>
        public string Generate()
        {
            var singboxConfig = new SingboxConfig
            {
                Inbounds = GenerateInbounds(),
                Outbounds = GenerateOutbounds(),
                Dns = GenerateDns(),
                Route = GenerateRouting(),
                Log = new SingBoxLoggingConfig
                {
                    Level = "debug"
                },
                Experimental = new SingBoxExperimentalConfig
                {
                    ClashApi = new SingBoxClashApiConfig
                    {
                        ExternalController = $"127.0.0.1:{CoreConstants.Ports.SingBoxApiPort}",
                        Secret = null,
                        DefaultMode = "rule"
                    }
                }
            };

            // WhenWritingNull is what removes the Flow, Network, Reality and Transport values that
            // GenerateOutbounds sets to null, so those keys are absent from the output rather than
            // written as null.
            return System.Text.Json.JsonSerializer.Serialize(singboxConfig, new System.Text.Json.JsonSerializerOptions
            {
                WriteIndented = true,
                DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull
            });
        }

        /// <summary>
        /// Picks the Production or Staging base URL string by environment and pulls out every http
        /// or https URL whose host is a numeric IPv4 address followed by an explicit port. Host
        /// names and URLs without a port do not match. Each host becomes a /32 entry, duplicates
        /// collapse, and the list is sorted as strings. For example, two URLs on the same numeric
        /// host with different ports give a single /32 entry. These addresses are excluded from the
        /// TUN route so that service traffic bypasses it.
        /// </summary>
        private List<SingBoxInboundConfig> GenerateInbounds()
        {
            var routeExAddress = System.Text.RegularExpressions.Regex.Matches(
                    _stateManager.AppState.Environment == CoreConstants.EnvironmentTypeEnum.Production
                        ? _stateManager.SettingState.ProductionBaseurls
                        : _stateManager.SettingState.StagingBaseurls,
                    @"https?:\/\/([\d\.]+):\d+")
                .Cast<System.Text.RegularExpressions.Match>()
                .Select(m => m.Groups[1].Value + "/32") // Extract IP and append /32
                .Distinct()
                .OrderBy(ip => ip)
                .ToList();

            // Three inbounds are built: the TUN device plus local SOCKS and HTTP listeners.
            var inbounds = new List<SingBoxInboundConfig>();

            // The TUN address is a /30, which holds four addresses. AutoRoute and StrictRoute make
            // the TUN capture system traffic, except for the RouteExcludeAddress list computed
            // above.
            inbounds.Add(new SingBoxInboundConfig
            {
                Protocol = "tun",
                Tag = "tun-in",
                Sniff = true,
                InterfaceName = CoreConstants.ExternalApp.TunInterfaceName,
                Address = ["172.18.0.1/30"],
                Mtu = 1400,
                AutoRoute = true,
                Domain_strategy = "prefer_ipv4",//ipv6 disabled 
                StrictRoute = true,
                Stack = "system", //gvisor,system
                SniffOverrideDestination = true,
                EndpointIndependent = true,
                RouteExcludeAddress = routeExAddress
            });
            // SOCKS listener on loopback only, port 11803, with sniffing enabled so that sniffed
            // domains replace the destination.
            inbounds.Add(new SingBoxInboundConfig
            {
                Listen = "127.0.0.1",
                Port = 11803,
                Sniff = true,
                Tag = "socks",
                Domain_strategy = "prefer_ipv4",
                SniffOverrideDestination = true,
                Protocol = "socks",
            });

            // HTTP proxy listener on loopback only, port 11801, configured the same way as the
            // SOCKS listener.
            inbounds.Add(new SingBoxInboundConfig
            {
                Listen = "127.0.0.1",
                Port = 11801,
                Sniff = true,
                Tag = "http",
                Domain_strategy = "prefer_ipv4",
                SniffOverrideDestination = true,
                Protocol = "http"
            });
            // The TUN inbound is always first. Only its tag "tun-in" is referenced later, by the
            // sniff routing rule.
            return inbounds;
        }

        /// <summary>
        /// Resolves each server URI into a sing-box outbound and places them behind a selector that
        /// points to a urltest group. The order is selector, urltest, the servers, then direct,
        /// block and dns_out.
        /// </summary>
        private List<SingBoxOutboundConfig> GenerateOutbounds()
        {
            // The final list, filled in the order described above.
            var outbounds = new List<SingBoxOutboundConfig>();
            // Server outbounds are collected separately so the two group outbounds can be placed
            // before them.
            var serverOutbounds = new List<SingBoxOutboundConfig>();
            // The members of the urltest group. Each entry matches the Tag of an outbound in
            // serverOutbounds.
            var serverConfigNames = new List<string>();

            foreach (var server in _servers)
            {
                // A server without a URI contributes nothing and is not added to the group.
                if (server.Uri == null) continue;

                // Any exception while resolving or adjusting one server skips only that server.
                // The catch below swallows it and the remaining servers are still processed.
                try
                {
                    var formatter = new VLessOutboundFormat(server.Uri);
                    // Only the first resolved entry whose type is one of the four listed is used.
                    // If none matches, the server is skipped.
                    var singboxOutbound = formatter.ResolveSingBoxOutBoundConfig()
                        .FirstOrDefault(c => c.Type == "vless" || c.Type == "xless" ||
                                             c.Type == "trojan" || c.Type == "shadowsocks");
                    if (singboxOutbound != null)
                    {
                        // The server Identifier becomes the tag, and the urltest group references
                        // it by that name. The type is then forced to "xless", whatever type was
                        // resolved.
                        singboxOutbound.Tag = server.Identifier;
                        singboxOutbound.Type = "xless";
                        // Convert 32-char UUID to standard 36-char format; fallback to formatter value if invalid
                        if (!string.IsNullOrEmpty(_stateManager.UserState.User.ExternalToken))
                        {
                            // A non-empty token of exactly 32 characters is split 8-4-4-4-12 with
                            // hyphens, giving 36 characters. A token of any other length leaves
                            // the UUID from the formatter in place.
                            var hex = _stateManager.UserState.User.ExternalToken;
                            if (hex.Length == 32)
                            {
                                // For example, a 32-character hex token becomes five
                                // hyphen-separated groups of 8, 4, 4, 4 and 12 characters.
                                singboxOutbound.Uuid = $"{hex[..8]}-{hex.Substring(8, 4)}-{hex.Substring(12, 4)}-{hex.Substring(16, 4)}-{hex[20..]}";
                            }
                        }

                        // Check if server provides complete REALITY configuration (xtls type)
                        var hasRealityConfig = HasCompleteRealityConfig(singboxOutbound);

                        // REALITY branch: used only when Flow, ServerName, PublicKey and ShortId
                        // are all present (see HasCompleteRealityConfig). Otherwise the server is
                        // turned into a WebSocket outbound.
                        if (hasRealityConfig)
                        {
                            // xtls: Use REALITY with TCP, no transport
                            singboxOutbound.Transport = null;

                            // Add UTLS configuration, set default value if not provided by server
                            if (singboxOutbound.Tls != null)
                            {
                                // Replaces any existing uTLS block with an enabled one. A
                                // non-empty fingerprint from the server is kept, and an empty one
                                // becomes "chrome".
                                singboxOutbound.Tls.Utls = new SingBoxUtlsConfig
                                {
                                    Enabled = true,
                                    Fingerprint = string.IsNullOrEmpty(singboxOutbound.Tls.Utls?.Fingerprint)
                                        ? "chrome"
                                        : singboxOutbound.Tls.Utls.Fingerprint
                                };
                            }
                        }
                        else
                        {
                            // vless type: Use WebSocket transport, remove REALITY-specific config
                            singboxOutbound.Flow = null;
                            // Clearing Flow and Network makes the serializer omit them, since they
                            // are not used by the WebSocket form.
                            singboxOutbound.Network = null;

                            // Remove nested REALITY in TLS configuration
                            if (singboxOutbound.Tls != null)
                            {
                                // Drops REALITY and then always sets uTLS to enabled with the
                                // "chrome" fingerprint. Unlike the REALITY branch, any fingerprint
                                // from the server is not kept.
                                singboxOutbound.Tls.Reality = null;

                                // Keep UTLS configuration, set default to chrome
                                singboxOutbound.Tls.Utls = new SingBoxUtlsConfig
                                {
                                    Enabled = true,
                                    Fingerprint = "chrome"
                                };
                            }

                            // Add WebSocket transport configuration
                            singboxOutbound.Transport ??= new SingBoxTransportConfig
                            {
                                Type = "ws",
                                Path = "/websocket"
                            };

                            // Ensure WebSocket path
                            if (string.IsNullOrEmpty(singboxOutbound.Transport.Path))
                            {
                                // Covers an existing transport, kept by ??= above, that has no
                                // path; it gets the same default path as a new transport.
                                singboxOutbound.Transport.Path = "/websocket";
                            }
                        }

                        // Only outbounds that got through every step above reach this point, so
                        // the group never references a tag that has no matching outbound.
                        serverOutbounds.Add(singboxOutbound);
                        serverConfigNames.Add(singboxOutbound.Tag);
                    }
                }
                catch
                {
                    // Skip invalid server configurations
                }
            }

            // Selector group (manual switching)
            outbounds.Add(new SingBoxOutboundConfig
            {
                Tag = "selector",
                Type = "selector",
                Outbounds = ["urltest"],
                Default = "urltest"
            });

            // URLTest group (with actual servers)
            outbounds.Add(new SingBoxOutboundConfig
            {
                Tag = "urltest",
                Type = "urltest",
                Outbounds = serverConfigNames,
                Interval = "60s",
                Tolerance = 150,
                Url = _selectedNode.Country == "cn"
                    ? @"https://connectivitycheck.platform.hicloud.com/generate_204"
                    : (!string.IsNullOrEmpty(_stateManager.SettingState.ConnectivityCheckUrl)
                        ? _stateManager.SettingState.ConnectivityCheckUrl
                        : @"https://www.gstatic.com/generate_204")
            });

            // Server outbounds
            outbounds.AddRange(serverOutbounds);
            // Add default outbounds
            outbounds.Add(new SingBoxOutboundConfig { Tag = "direct", Type = "direct" });
            // The "block" tag is the target of the ad rule-set rule in GenerateRouting.
            outbounds.Add(new SingBoxOutboundConfig { Tag = "block", Type = "block" });
            // dns_out is added to the list but is not referenced by any rule built in this class.
            outbounds.Add(new SingBoxOutboundConfig { Tag = "dns_out", Type = "dns" });

            // The selector's only member is urltest, which tests the servers every 60s and
            // switches when the difference exceeds the 150 tolerance. A "cn" node uses a fixed
            // check URL; other nodes use the configured URL if it is non-empty, or a default
            // otherwise.
            return outbounds;
        }

        /// <summary>
        /// DNS rules are checked in list order, and a query that matches none of them goes to
        /// "remote".
        /// </summary>
        private SingBoxDnsConfig GenerateDns()
        {

            // Build complete DNS rules
            var dnsRules = new List<DnsRule>();

            // Add rule-based DNS routing rules only for rule routing mode
            if (_stateManager.SettingState.Routing == Core.Enums.RoutingEnum.Rule)
            {
                // Only in Rule mode are geosite-cn names resolved by "local". This rule-set tag is
                // declared in GenerateRouting, also only in Rule mode.
                dnsRules.Add(new DnsRule
                {
                    Server = "local",
                    RuleSet = ["geosite-cn"],
                });
            }

            // In the Clash API's global mode, every query goes to "remote".
            dnsRules.Add(new DnsRule
            {
                Server = "remote",
                ClashMode = "global",
            });
            // In direct mode, queries go to "local", except for "cn" nodes, which use "remote".
            dnsRules.Add(new DnsRule
            {
                Server = _selectedNode.Country == "cn" ? "remote" : "local",
                ClashMode = "direct",
            });


            // DNS server configuration
            return new SingBoxDnsConfig
            {
                Strategy = "prefer_ipv4",
                Final = "remote",
                Cache_capacity = 64,
                Servers =
                [
                    new DnsServer
                    {
                        // For "cn" nodes the two detours swap: "remote" goes direct and "local"
                        // goes through the selector. The "block" server answers with a success
                        // code and no address.
                        Tag ="remote",
                        Address = "1.1.1.1",
                        Detour = _selectedNode.Country == "cn" ? "direct" : "selector"
                    },
                    new DnsServer
                    {
                        Tag = "local",
                        Address ="223.5.5.5",
                        Detour = _selectedNode.Country == "cn" ? "selector" : "direct"
                    },
                    new DnsServer
                    {
                        Tag ="block",
                        Address = "rcode://success"
                    }
                ],
                Rules = dnsRules
            };
        }

        /// <summary>
        /// Builds the route rules in order. The base rules come first, the Rule-mode rules are
        /// inserted after them, and the process and service-IP direct rules always come last.
        /// </summary>
        private SingBoxRoutingConfig GenerateRouting()
        {
            // Every rule-set file is a local binary .srs file under this folder. A file that does
            // not exist there is not checked here.
            var toolPath = CoreConstants.Folder.GetVPNBinaryPath();
            // Uses the same regex and environment choice as GenerateInbounds, but keeps the bare
            // IPs without /32, for the ip_cidr rule at the end.
            var serviceHostIps = System.Text.RegularExpressions.Regex.Matches(
                  _stateManager.AppState.Environment == CoreConstants.EnvironmentTypeEnum.Production
                      ? _stateManager.SettingState.ProductionBaseurls
                      : _stateManager.SettingState.StagingBaseurls,
                  @"https?:\/\/([\d\.]+):\d+")
              .Cast<System.Text.RegularExpressions.Match>()
              .Select(m => m.Groups[1].Value) // Extract IP
              .Distinct()
              .OrderBy(ip => ip)
              .ToList();
            var routingConfig = new SingBoxRoutingConfig
            {
                Auto_detect_interface = true,
                RuleSets =
                [
                    new SingBoxRoutingRuleSet
                    {
                        // The ads and payment rule sets are always present. The Rule-mode sets are
                        // appended to this same list below.
                        Tag = "geosite-category-ads-all",
                        Type = "local",
                        Format = "binary",
                        Path = Path.Combine(toolPath, @"geosite-category-ads-all.srs")
                    },
                    new SingBoxRoutingRuleSet
                    {
                        Tag = "geosite-payment",
                        Type = "local",
                        Format = "binary",
                        Path = Path.Combine(toolPath, @"geosite-payment.srs")
                    }
                ],
                Rules =
                [
                    new SingBoxRoutingRuleConfig
                    {
                        // Rejects UDP on port 443 (QUIC) for these domain suffixes, which leaves
                        // only TCP for them. DNS is hijacked next, then private IPs go direct
                        // before sniffing runs.
                        Action = "reject",
                        Network = ["udp"],
                        Port = [443],
                        DomainSuffix = ["google.com", "googleapis.com", "gstatic.com", "googlevideo.com"]
                    },
                    new SingBoxRoutingRuleConfig
                    {
                        Action = "hijack-dns",
                        Protocols = ["dns"]
                    },
                    new SingBoxRoutingRuleConfig
                    {
                        OutBound = "direct",
                        Ip_Is_Private = true
                    },
                    new SingBoxRoutingRuleConfig
                    {
                        Timeout = "5s",
                        Action = "sniff",
                        InBound = ["tun-in"]
                    },
                    new SingBoxRoutingRuleConfig
                    {
                        OutBound = "direct",
                        Rule_set =["geosite-payment"],
                    },
                    new SingBoxRoutingRuleConfig
                    {
                        OutBound = "block",
                        Rule_set =["geosite-category-ads-all"],
                    },

                ]
            };


            // Add rule-based routing rules only for Rule routing mode
            if (_stateManager.SettingState.Routing == Core.Enums.RoutingEnum.Rule)
            {
                // All five rule sets below are added only in Rule mode. They must exist here
                // because the DNS rule and the rules below reference them by tag.
                routingConfig.RuleSets.Add(new SingBoxRoutingRuleSet
                {
                    Tag = "geosite-cn",
                    Type = "local",
                    Format = "binary",
                    Path = Path.Combine(toolPath, @"geosite-cn.srs")
                });
                routingConfig.RuleSets.Add(new SingBoxRoutingRuleSet
                {
                    Tag = "geoip-cn",
                    Type = "local",
                    Format = "binary",
                    Path = Path.Combine(toolPath, @"geoip-cn.srs")
                });
                routingConfig.RuleSets.Add(new SingBoxRoutingRuleSet
                {
                    Tag = "geoip-private",
                    Type = "local",
                    Format = "binary",
                    Path = Path.Combine(toolPath, @"geoip-private.srs")
                });
                routingConfig.RuleSets.Add(new SingBoxRoutingRuleSet
                {
                    Tag = "geosite-private",
                    Type = "local",
                    Format = "binary",
                    Path = Path.Combine(toolPath, @"geosite-private.srs")
                });
                routingConfig.RuleSets.Add(new SingBoxRoutingRuleSet
                {
                    Tag = "geosite-google",
                    Type = "local",
                    Format = "binary",
                    Path = Path.Combine(toolPath, @"geosite-google.srs")
                });

                // Rule mode: China direct connection (private and cn rules fetched from local)
                routingConfig.Rules.Add(new SingBoxRoutingRuleConfig
                {
                    OutBound = "selector",
                    Rule_set = ["geosite-google"],
                });
                // Private IPs go direct. This is already covered by the earlier private-IP rule,
                // but the rule set may list more ranges.
                routingConfig.Rules.Add(new SingBoxRoutingRuleConfig
                {
                    OutBound = "direct",
                    Rule_set = ["geoip-private"],
                });
                // Private domain names go direct.
                routingConfig.Rules.Add(new SingBoxRoutingRuleConfig
                {
                    OutBound = "direct",
                    Rule_set = ["geosite-private"],
                });
                // Chinese sites and IPs go direct for non-"cn" nodes and through the selector for
                // "cn" nodes, mirroring the DNS detour swap.
                routingConfig.Rules.Add(new SingBoxRoutingRuleConfig
                {
                    OutBound = _selectedNode.Country == "cn" ? "selector" : "direct",
                    Rule_set = ["geosite-cn", "geoip-cn"],
                });
            }

            // Traffic from the xray process and the proxy connector goes direct. In Rule mode
            // these process rules come after the rule-set rules, so a matching destination is
            // decided before the process is checked.
            routingConfig.Rules.Add(new SingBoxRoutingRuleConfig
            {
                OutBound = "direct",
                Process_Name = ["xray", CoreConstants.ExternalApp.ProxyConnectorExe],
            });

            // Traffic from the listed application processes goes direct.
            routingConfig.Rules.Add(new SingBoxRoutingRuleConfig
            {
                OutBound = "direct",
                Process_Name = ["Weixin.exe",
                "Feishu.exe",
                "WeChat.exe",
                "WeChatAppEx.exe", "Thunder.exe", "DownloadSDKServer.exe", "BitComet.exe", "aria2c.exe", "baidunetdisk.exe", "MEGAsync.exe", "claws-mail.exe", "TencentMeeting.exe"]
            });

            // Service host IPs go direct. They are also excluded from the TUN route by
            // GenerateInbounds.
            routingConfig.Rules.Add(new SingBoxRoutingRuleConfig
            {
                OutBound = "direct",
                Ip_cidr = serviceHostIps
            });

            // No final outbound is set in this method.
            return routingConfig;
        }
        /// <summary>
        /// True only when TLS and REALITY both exist and Flow, ServerName, PublicKey and ShortId
        /// are all non-blank. Missing any one of them sends the server down the WebSocket branch.
        /// </summary>
        private static bool HasCompleteRealityConfig(SingBoxOutboundConfig config)
        {
            // Check if REALITY configuration is complete
            var tls = config.Tls;
            // Without TLS there can be no REALITY block.
            if (tls == null) return false;

            var reality = tls.Reality;
            // TLS without REALITY is treated as the WebSocket case.
            if (reality == null) return false;

                // Whitespace-only values count as missing.
                return
                // VLESS protocol must have flow
                !string.IsNullOrWhiteSpace(config.Flow) &&
               // REALITY requires ServerName
               !string.IsNullOrWhiteSpace(tls.ServerName) &&
                // REALITY must have PublicKey
                !string.IsNullOrWhiteSpace(reality.PublicKey) &&
                // REALITY must have ShortId
                !string.IsNullOrWhiteSpace(reality.ShortId);
        }
    }


}
