/*
 * Builds the sing-box routing for global mode. It pulls the API host IPs out of the current
 * environment's base-URL setting and loads one local ad rule set. Its rules send DNS to dns_out,
 * send the API hosts and the xray and connector processes direct, and block ad domains.
 */
using System.Text.RegularExpressions;
using IxreZo.Core.Constants;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Config.Routing;

namespace IxreZo.Core.Generators.Config.Routing;

public class SingBoxGlobalRoutingConfigGenerator : ISingBoxRoutingConfigGenerator
{
    private readonly IStateManager _stateManager;

    public SingBoxGlobalRoutingConfigGenerator(IStateManager stateManager)
    {
        _stateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
    }

    public SingBoxRoutingConfig Generate()
    {
        var vpnBinaryPath = CoreConstants.Folder.GetVPNBinaryPath();
        string input = _stateManager.AppState.Environment == CoreConstants.EnvironmentTypeEnum.Production ? _stateManager.SettingState.ProductionBaseurls : _stateManager.SettingState.StagingBaseurls;
        // Only literal dotted-IPv4 hosts with an explicit port match, since the group admits only
        // digits and dots. A host name or a portless URL adds nothing, and a null setting makes
        // Regex.Matches throw.
        var matches = Regex.Matches(input, @"https?:\/\/([\d\.]+):\d+");
        // Distinct drops hosts that several base URLs share. The sort compares strings, so 10.x
        // comes before 9.x.
        var apiHostIps = matches
            .Cast<Match>()
            .Select(m => m.Groups[1].Value)
            .Distinct()
            .OrderBy(ip => ip)
            .ToList();
        // Auto_detect_interface binds outgoing connections to the default network interface so
        // they do not loop back into the tunnel.
        var singBoxRoutingConfig = new SingBoxRoutingConfig()
        {
            Auto_detect_interface = true,
            RuleSets = [
                new SingBoxRoutingRuleSet()
                {
                    Tag = "geosite-category-ads-all",
                    Type = "local",
                    Format = "binary",
                    Path = Path.Combine(vpnBinaryPath, "geosite-category-ads-all.srs")
                }
            ],
        };

        var singBoxRoutingRuleConfig = new List<SingBoxRoutingRuleConfig>();
        // DNS is caught by two rules, one by sniffed protocol and one by port 53, because a single
        // rule with both fields would need both to match.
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
        singBoxRoutingRuleConfig.Add(new SingBoxRoutingRuleConfig()
        {
            OutBound = "direct",
            Ip_cidr = apiHostIps
        });
        singBoxRoutingRuleConfig.Add(new SingBoxRoutingRuleConfig()
        {
            OutBound = "direct",
            Process_Name = [
                   "xray", CoreConstants.ExternalApp.ProxyConnectorExe
                ]
        });
        singBoxRoutingRuleConfig.Add(new SingBoxRoutingRuleConfig()
        {
            OutBound = "block",
            Rule_set = [ "geosite-category-ads-all" ]
        });
        singBoxRoutingConfig.Rules = singBoxRoutingRuleConfig;
        return singBoxRoutingConfig;
    }
}
