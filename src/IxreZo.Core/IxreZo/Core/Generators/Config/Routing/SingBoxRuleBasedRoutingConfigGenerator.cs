/*
 * Builds the sing-box routing for rule mode. Like the global variant, it pulls the API host IPs
 * out of the current environment's base-URL setting, but it loads six local binary rule sets. DNS
 * goes to dns_out and ads are blocked. Google domains take the proxy outbound, private and Chinese
 * destinations go direct, and the xray and connector processes and the API hosts go direct after
 * those.
 */
using System.Text.RegularExpressions;
using IxreZo.Core.Constants;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Config.Routing;

namespace IxreZo.Core.Generators.Config.Routing;

public class SingBoxRuleBasedRoutingConfigGenerator : ISingBoxRoutingConfigGenerator
{
    private readonly IStateManager _stateManager;

    public SingBoxRuleBasedRoutingConfigGenerator(IStateManager stateManager)
    {
        _stateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
    }

    public SingBoxRoutingConfig Generate()
    {
        var vpnBinaryPath = CoreConstants.Folder.GetVPNBinaryPath();
        string input = _stateManager.AppState.Environment == CoreConstants.EnvironmentTypeEnum.Production ? _stateManager.SettingState.ProductionBaseurls : _stateManager.SettingState.StagingBaseurls;
        // Only base URLs whose host is a literal dotted IPv4 address followed by a port yield an
        // IP. A host name or a portless URL is skipped, and a null setting makes Regex.Matches
        // throw.
        var matches = Regex.Matches(input, @"https?:\/\/([\d\.]+):\d+");
        // Distinct removes hosts that several URLs share, and the sort is by string. When nothing
        // matched, the list is empty and the last rule lists no addresses.
        var apiHostIps = matches
            .Cast<Match>()
            .Select(m => m.Groups[1].Value)
            .Distinct()
            .OrderBy(ip => ip)
            .ToList();
        // The proxy outbound tag is built from the first speed-test port, giving "proxy11830"; it
        // must match the tag of an existing outbound.
        var proxyTag = $"proxy{CoreConstants.Ports.SpeedTestStartingPort}";
        // Auto_detect_interface binds outgoing connections to the default network interface so
        // they do not loop back into the tunnel.
        var singBoxRoutingConfig = new SingBoxRoutingConfig()
        {
            Auto_detect_interface = true,
            RuleSets = [
                new SingBoxRoutingRuleSet()
                {   
                    // Each tag here is the name that a rule's Rule_set entry refers to. The local
                    // type with binary format tells sing-box to read the compiled .srs file under
                    // the VPN binary folder.
                    Tag = "geosite-category-ads-all",
                    Type = "local",
                    Format = "binary",
                    Path = Path.Combine(vpnBinaryPath, "geosite-category-ads-all.srs")
                },
                new SingBoxRoutingRuleSet()
                {
                    Tag = "geosite-cn",
                    Type = "local",
                    Format = "binary",
                    Path = Path.Combine(vpnBinaryPath, "geosite-cn.srs")
                },
                new SingBoxRoutingRuleSet()
                {
                    Tag = "geoip-cn",
                    Type = "local",
                    Format = "binary",
                    Path = Path.Combine(vpnBinaryPath, "geoip-cn.srs")
                },
                new SingBoxRoutingRuleSet()
                {
                    Tag = "geoip-private",
                    Type = "local",
                    Format = "binary",
                    Path = Path.Combine(vpnBinaryPath, "geoip-private.srs")
                },
                new SingBoxRoutingRuleSet()
                {
                    Tag = "geosite-private",
                    Type = "local",
                    Format = "binary",
                    Path = Path.Combine(vpnBinaryPath, "geosite-private.srs")
                },
                new SingBoxRoutingRuleSet()
                {
                    Tag = "geosite-google",
                    Type = "local",
                    Format = "binary",
                    Path = Path.Combine(vpnBinaryPath, "geosite-google.srs")
                },
            ],
        };

        var singBoxRoutingRuleConfig = new List<SingBoxRoutingRuleConfig>();
        // DNS gets two rules, one by sniffed protocol and one by port 53, because one rule with
        // both fields would need both to match.
        singBoxRoutingRuleConfig.Add(new SingBoxRoutingRuleConfig()
        {
            OutBound = "dns_out",
            Protocols = [
                    "dns"
                ]
        });
        singBoxRoutingRuleConfig.Add(new SingBoxRoutingRuleConfig()
        {
            OutBound = "dns_out",
            Port = [
                    53
                ]
        });
        // sing-box uses the first matching rule, so the ad block comes before every direct rule
        // and also wins over the Google rule for a domain found in both sets.
        singBoxRoutingRuleConfig.Add(new SingBoxRoutingRuleConfig()
        {
            OutBound = "block",
            Rule_set = [
                   "geosite-category-ads-all"
                ]
        });
        singBoxRoutingRuleConfig.Add(new SingBoxRoutingRuleConfig()
        {
            OutBound = proxyTag,
            Rule_set = [
                    "geosite-google"
                ]
        });
        singBoxRoutingRuleConfig.Add(new SingBoxRoutingRuleConfig()
        {
            OutBound = "direct",
            Rule_set = [
                    "geoip-private"
                ]
        });
        singBoxRoutingRuleConfig.Add(new SingBoxRoutingRuleConfig()
        {
            OutBound = "direct",
            Rule_set = [
                    "geosite-private"
                ]
        });
        singBoxRoutingRuleConfig.Add(new SingBoxRoutingRuleConfig()
        {
            OutBound = "direct",
            Rule_set = [
                    "geosite-cn",
                ]
        });
        singBoxRoutingRuleConfig.Add(new SingBoxRoutingRuleConfig()
        {
            OutBound = "direct",
            Rule_set = [
                    "geoip-cn",
                ]
        });
        // These rules sit after the rule-set rules, so a connection from these processes or to an
        // API host that also hits the Google rule set takes the proxy outbound instead of direct.
        singBoxRoutingRuleConfig.Add(new SingBoxRoutingRuleConfig()
        {
            OutBound = "direct",
            Process_Name = [
                "xray", CoreConstants.ExternalApp.ProxyConnectorExe
            ]
        });
        singBoxRoutingRuleConfig.Add(new SingBoxRoutingRuleConfig()
        {
            OutBound = "direct",
            Ip_cidr = apiHostIps
        });
        singBoxRoutingConfig.Rules = singBoxRoutingRuleConfig;
        return singBoxRoutingConfig;
    }
}
