/*
 * Builds the outbound list for a speed test: a direct and a block outbound, then one proxy
 * outbound per server, each with a tag derived from its port. As a side effect it writes each
 * server's assigned port and tag into Routing, so anything that reads those fields must run after
 * Generate. Each proxy's protocol details come from the formatter the factory picks for that
 * server's URI.
 */
using IxreZo.Core.Constants;
using IxreZo.Core.Enums;
using IxreZo.Core.Generators.Config.Abstractions;
using IxreZo.Core.Generators.Config.Outbound.Protocol.Factory;
using IxreZo.Core.Models.Config.Outbound;
using IxreZo.Core.Models.Data;

namespace IxreZo.Core.Generators.Config.Outbound;

/// <summary>
/// 表示速度测试出站配置的生成器类。
/// </summary>
public class SpeedTestOutboundConfigGenerator : IOutboundConfigGenerator
{
    /// <summary>
    /// The servers to test; their Routing objects are updated during Generate.
    /// </summary>
    private readonly List<Server> _outboundServers;

    /// <summary>
    /// 初始化SpeedTestOutboundConfigGenerator类的新实例
    /// </summary>
    /// <param name="outboundServers">出站服务器列表</param>
    /// <exception cref="ArgumentNullException">当outboundServers为null时抛出</exception>
    public SpeedTestOutboundConfigGenerator(List<Server> outboundServers)
    {
        _outboundServers = outboundServers ?? throw new ArgumentNullException(nameof(outboundServers));
    }

    /// <summary>
    /// 生成速度测试出站配置列表
    /// </summary>
    /// <returns>返回包含速度测试出站配置的列表</returns>
    public List<OutboundConfig> Generate()
    {
        IOutboundProtocolConfigFactory outboundProtocolConfigFactory = new OutboundProtocolConfigFactory();
        // The two fixed outbounds come first; with an empty server list they are the whole result.
        // The block outbound answers with an HTTP response rather than none.
        List<OutboundConfig> outboundConfigs = [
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
                    }
                }
            }
        ];

        // Ports count up from the starting port in list order. With starting port P and three
        // servers, the tags are proxyP, proxyP+1 and proxyP+2.
        int outboundPort = CoreConstants.Ports.SpeedTestStartingPort;
        foreach (var outboundServer in _outboundServers)
        {
            // Each server gets its own formatter, created from that server's URI.
            var outboundProtocolFormatter = outboundProtocolConfigFactory.CreateProtocolFormatter(outboundServer.Uri);
            var outboundTag = $"proxy{outboundPort}";
            outboundConfigs.Add(new OutboundConfig
            {
                Tag = outboundTag,
                Protocol = outboundProtocolFormatter.ResolveProtocol().ToString().ToLower(),
                Settings = outboundProtocolFormatter.ResolveOutboundConfigSetting(),
                StreamSettings = outboundProtocolFormatter.ResolveStreamSetting(),
                Mux = outboundProtocolFormatter.ResolveMuxConfig()
            });
            // Records the port and tag on the server object itself. Counting restarts on every
            // call, so generating the same list twice assigns the same ports again.
            outboundServer.Routing.AssignedOutboundPort = outboundPort;
            outboundServer.Routing.OutboundTag = outboundTag;
            outboundPort++;
        }

        return outboundConfigs;
    }
}
