using IxreZo.Core.Constants;
using IxreZo.Core.Enums;
using IxreZo.Core.Exceptions;
using IxreZo.Core.Generators.Config;
using IxreZo.Core.Generators.Config.Builder;
using IxreZo.Core.Generators.Config.Dns;
using IxreZo.Core.Generators.Config.Inbound;
using IxreZo.Core.Generators.Config.Logging;
using IxreZo.Core.Generators.Config.Outbound;
using IxreZo.Core.Generators.Config.Routing;
using IxreZo.Core.Helpers;
using IxreZo.Core.Models.Data;
using IxreZo.Core.Models.Response;
using IxreZo.Core.Proxies;
using IxreZo.Core.Services;
using IxreZo.Core.Services.DeveloperMode;
using IxreZo.Core.States;
using IxreZo.Core.Toolbox.Connection;

namespace IxreZo.Core.Managers;

/// <summary>
/// The node list (Nodes.V2 GetNodes + GetVipZones), the connection through the engine and the
/// configs it is started with.
/// </summary>
public class ServerManager : IServerManager
{
    private const string SmartConnect = "Smart Connect";

    private readonly IStateManager _stateManager;
    private readonly IServerService _serverService;
    private readonly IProcessManager _processManager;
    private readonly IConnectivityChecker _connectivityChecker;
    private readonly ILatencyChecker _latencyChecker;
    private readonly IProxySetting _proxySetting;

    /// <summary>
    /// Country and tag groups of the last node list, for expanding a group into server rows.
    /// </summary>
    private List<Node> _groups = new();

    public ServerManager(IStateManager stateManager,
        IServerService serverService,
        IProcessManager processManager,
        IConnectivityChecker connectivityChecker,
        ILatencyChecker latencyChecker,
        IProxySetting proxySetting)
    {
        _stateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
        _serverService = serverService ?? throw new ArgumentNullException(nameof(serverService));
        _processManager = processManager ?? throw new ArgumentNullException(nameof(processManager));
        _connectivityChecker = connectivityChecker ?? throw new ArgumentNullException(nameof(connectivityChecker));
        _latencyChecker = latencyChecker ?? throw new ArgumentNullException(nameof(latencyChecker));
        _proxySetting = proxySetting ?? throw new ArgumentNullException(nameof(proxySetting));
    }

    public event Action<string> CountryExpansionRequested;

    public Func<Task> RequestNodeReloadAsync { get; set; }

    public async Task<SubscribedServersResponse> GetSubscribedServersAsync(string url, string token, bool fromIpUrl, string region, bool isTimerTrigger = false)
    {
        var result = await _serverService.GetSubscribedServersAsync(url, token, region, 10, fromIpUrl, isTimerTrigger);
        return result.Success ? result.Data : null;
    }

    /// <summary>
    /// Smart Connect (every server) first, then the groups in the order the backend sends them.
    /// The backend decides which groups the user sees; a group in a VIP zone is marked SVIP.
    /// </summary>
    public async Task<List<Node>> GetNodesAsync(bool isTimerTrigger = false)
    {
        var result = await _serverService.GetSubscribedServersAsync(string.Empty,
            _stateManager.UserState.User.ExternalToken,
            _stateManager.SettingState.Region.ToString(), 10, false, isTimerTrigger);
        if (!result.Success)
        {
            throw new ServiceException(result.Message);
        }

        var vipZones = result.Data.ZonesResponse.Zones.Select(zone => zone.Id).ToHashSet();
        var groups = result.Data.NodesResponse.Nodes?.Nodes_.Select(node =>
        {
            var group = new Node
            {
                Identifier = node.Id,
                Name = node.Name,
                Country = node.Country,
                DisplayNameEn = node.DisplayNameEn,
                DisplayNameCn = node.DisplayNameCn,
                IsVip = node.IsVip,
                ShowSVIP = vipZones.Contains(node.Country),
                Tags = string.Join(",", node.Tags),
            };
            foreach (var server in node.Servers)
            {
                if (Uri.TryCreate(server.Uri, UriKind.Absolute, out var uri))
                {
                    group.Servers.Add(new Server(uri)
                    {
                        Identifier = server.Id,
                        Name = server.Name,
                        Host = server.Host,
                        Port = server.Port,
                        Country = string.IsNullOrEmpty(server.Country) ? node.Country : server.Country,
                        ShowSVIP = group.ShowSVIP,
                    });
                }
            }
            group.SubServers = group.Servers;
            group.Subnodes = CreateServerNodes(group);
            return group;
        }).ToList() ?? new List<Node>();

        _groups = groups;
        if (groups.Count == 0)
        {
            return groups;
        }

        var smartConnect = new Node
        {
            Identifier = SmartConnect,
            Name = SmartConnect,
            Country = SmartConnect,
            DisplayNameEn = SmartConnect,
            DisplayNameCn = SmartConnect,
            IsSmartConnect = true,
            Servers = groups.SelectMany(group => group.Servers).ToList(),
        };
        return [smartConnect, .. groups];
    }

    public List<Node> CreateServerNodesForCountry(string country, bool isTag = false)
    {
        return _groups.Where(group => group.Country == country && group.IsTag == isTag)
            .SelectMany(CreateServerNodes)
            .ToList();
    }

    /// <summary>
    /// The REST profile's groups, nodes and servers carry no fields the node list reads, so it
    /// maps to no nodes.
    /// </summary>
    public List<Node> MapToNodes(Root rootUrls)
    {
        return new List<Node>();
    }

    private static List<Node> CreateServerNodes(Node group)
    {
        return group.Servers.Select(server => new Node
        {
            Identifier = server.Identifier,
            Name = server.Name,
            Country = group.Country,
            DisplayNameEn = server.Name,
            DisplayNameCn = server.Name,
            IsServer = true,
            IsTag = group.IsTag,
            IsVip = group.IsVip,
            ShowSVIP = group.ShowSVIP,
            Tags = group.Tags,
            Servers = [server],
        }).ToList();
    }

    public Task<Server> ConnectToServer(IProxySetting proxySetting, string appid)
    {
        return ConnectToServer(proxySetting, appid, false);
    }

    /// <summary>
    /// Without forceConnect a live connection is kept and its server returned.
    /// </summary>
    public Task<Server> ConnectToServer(IProxySetting proxySetting, string appid, bool forceConnect = false)
    {
        var serverState = _stateManager.ServerState;
        if (!forceConnect && serverState.IsConnected && serverState.ServerConnected != null)
        {
            return Task.FromResult(serverState.ServerConnected);
        }

        return ConnectAsync(proxySetting, AppState.IsTunEnabled);
    }

    /// <summary>
    /// Connects the selected node (Smart Connect when none is selected): sing-box config for the
    /// mode, engine process, system proxy in proxy mode, then the connectivity check sets the
    /// status. Null on failure, with everything started undone.
    /// </summary>
    private async Task<Server> ConnectAsync(IProxySetting proxySetting, bool tun)
    {
        var serverState = _stateManager.ServerState;
        serverState.ConnectionStatus = ConnectionStatusEnum.Connecting;
        try
        {
            var node = serverState.CurrentSelectedNode ?? serverState.SmartConnectNode;
            if ((node == null || node.Servers.Count == 0) && RequestNodeReloadAsync != null)
            {
                await RequestNodeReloadAsync();
                node = serverState.CurrentSelectedNode ?? serverState.SmartConnectNode;
            }
            if (node == null || node.Servers.Count == 0)
            {
                throw new ConnectException("No server to connect to.");
            }

            var json = tun
                ? new SingBoxTunConfigGenerator(node, _stateManager).Generate()
                : new SingBoxProxyConfigGenerator(node, _stateManager).Generate();
            DeveloperModeStore.SetSingBoxConfig(json, tun ? "tun" : "proxy");

            _processManager.KillProxyProcess();
            var processId = tun ? _processManager.StartTunProcessWithJson(json) : _processManager.StartSingBoxProxyProcessWithJson(json);
            if (!processId.HasValue)
            {
                throw new ConnectException("The engine did not start.");
            }

            if (!tun)
            {
                proxySetting.EnableProxy(CoreConstants.Urls.Loopback, CoreConstants.Ports.InboundPorts[InboundProtocolEnum.Http]);
            }

            var online = await _connectivityChecker.CheckTunnelConnectivityAsync();
            if (!_processManager.IsProcessRunning(processId.Value))
            {
                throw new ConnectException("The engine stopped after start.");
            }

            serverState.ServerConnected = serverState.CurrentSelectedServer ?? node.Servers[0];
            serverState.PreviousNodeType = node.IsSmartConnect ? NodeType.SmartConnect : node.IsServer ? NodeType.Server : NodeType.Node;
            serverState.ConnectionStatus = online ? ConnectionStatusEnum.Connected : ConnectionStatusEnum.NoInternet;
            if (node.IsServer)
            {
                CountryExpansionRequested?.Invoke(node.Country);
            }
            LogHelper.Information($"Connected to {node.Country} in {(tun ? "tun" : "proxy")} mode, status {serverState.ConnectionStatus}", nameof(ConnectToServer));
            return serverState.ServerConnected;
        }
        catch (Exception ex)
        {
            LogHelper.Error($"Failed to connect: {ex.Message}", nameof(ConnectToServer));
            _processManager.KillProxyProcess();
            if (!tun)
            {
                proxySetting.DisableProxy();
            }
            serverState.ServerConnected = null;
            serverState.ConnectionStatus = ConnectionStatusEnum.Disconnected;
            return null;
        }
    }

    /// <summary>
    /// Stops the engine and clears the system proxy; an invalid account also clears the node
    /// list and selection.
    /// </summary>
    public Task DisconnectFromServer(IProxySetting proxySetting, string appid, bool isInvalidAccount = false)
    {
        _processManager.KillProxyProcess();
        proxySetting.DisableProxy();
        _stateManager.ServerState.ServerConnected = null;
        _stateManager.ServerState.ConnectionStatus = ConnectionStatusEnum.Disconnected;
        if (isInvalidAccount)
        {
            _stateManager.ServerState.Reset();
        }
        return Task.CompletedTask;
    }

    /// <summary>
    /// Moves a live connection to the TUN engine; throws when that fails, so the caller leaves
    /// its TUN flags unset. The flags are the caller's to set.
    /// </summary>
    public async Task EnableTunMode(string appid)
    {
        if (!_stateManager.ServerState.IsConnected)
        {
            return;
        }

        await DisconnectFromServer(_proxySetting, appid);
        if (await ConnectAsync(_proxySetting, true) == null)
        {
            throw new ConnectException("Failed to connect in tun mode.");
        }
    }

    /// <summary>
    /// Real delay of each of the node's servers through one xray process, against the node's
    /// ping URL. A server that does not answer gets no positive latency.
    /// </summary>
    public async Task PingNodeAsync(Node node, string appId)
    {
        var servers = node.Servers.Where(server => server.Uri != null).ToList();
        if (servers.Count == 0)
        {
            return;
        }

        var processId = _processManager.StartXrayProcessWithJson(GenerateSpeedTestConfigJson(servers));
        if (!processId.HasValue)
        {
            return;
        }

        try
        {
            await WaitForPortAsync(servers[^1].Routing.AssignedInboundPort);
            var target = new Server(new Uri(SingBoxTemplateConfigBuilder.ResolvePingUrl(_stateManager.SettingState, node.Country)));
            using var timeout = new CancellationTokenSource(15000);
            await Task.WhenAll(servers.Select(server => _latencyChecker.CheckRealDelayAsync(server, target, timeout)));
        }
        finally
        {
            _processManager.KillProcess(processId.Value, appId, true);
        }
    }

    /// <summary>
    /// Waits up to five seconds for the engine to accept on its inbound port, so that the first
    /// probe does not meet a port that is not open yet.
    /// </summary>
    private static async Task WaitForPortAsync(int port)
    {
        for (var attempt = 0; attempt < 50; attempt++)
        {
            try
            {
                using var client = new System.Net.Sockets.TcpClient();
                await client.ConnectAsync(CoreConstants.Urls.Loopback, port);
                return;
            }
            catch (System.Net.Sockets.SocketException)
            {
                await Task.Delay(100);
            }
        }
    }

    public string GenerateConfigJson(Uri uri, RoutingEnum routing)
    {
        return ConfigBuilder.Create()
            .ConfigureLog(new LoggingConfigGenerator())
            .ConfigureInbound(new InboundConfigGenerator([InboundProtocolEnum.Http, InboundProtocolEnum.Socks]))
            .ConfigureOutbound(new OutboundConfigGenerator(uri))
            .ConfigureDns(new DnsConfigGenerator(uri))
            .ConfigureRouting(new RoutingConfigGenerator(routing))
            .BuildJson();
    }

    /// <summary>
    /// Writes config.json into the engine folder, where StartXrayProcess reads it.
    /// </summary>
    public void GenerateConfig(Uri uri, RoutingEnum routing)
    {
        File.WriteAllText(Path.Combine(CoreConstants.Folder.GetVPNBinaryPath(), "config.json"), GenerateConfigJson(uri, routing));
    }

    public string GenerateSingBoxConfigJson(Uri uri, RoutingEnum routing)
    {
        return ConfigBuilder.Create()
            .ConfigureSingBoxLog(new SingBoxLoggingConfigGenerator())
            .ConfigureSingBoxInbound(new SingBoxInboundConfigGenerator([InboundProtocolEnum.Http, InboundProtocolEnum.Socks]))
            .ConfigureSingBoxOutbound(new SingBoxOutboundConfigGenerator(uri))
            .ConfigureSingBoxDns(new SingBoxDnsConfigGenerator(uri))
            .ConfigureSingBoxRouting(new SingBoxRoutingConfigGenerator(routing, _stateManager))
            .BuildSingBoxJson();
    }

    /// <summary>
    /// One HTTP inbound per server from 11830 up, routed to that server's outbound. The inbound
    /// and outbound generators write each server's Routing, which the routing generator reads, so
    /// the order matters.
    /// </summary>
    public string GenerateSpeedTestConfigJson(List<Server> servers)
    {
        return ConfigBuilder.Create()
            .ConfigureLog(new LoggingConfigGenerator())
            .ConfigureInbound(new SpeedTestInboundConfigGenerator([], servers))
            .ConfigureOutbound(new SpeedTestOutboundConfigGenerator(servers))
            .ConfigureRouting(new SpeedTestRoutingConfigGenerator(servers))
            .BuildJson();
    }

    /// <summary>
    /// Writes the latency-test config as config.json in the engine folder.
    /// </summary>
    public void GenerateSpeedTestConfig(List<Server> servers)
    {
        File.WriteAllText(Path.Combine(CoreConstants.Folder.GetVPNBinaryPath(), "config.json"), GenerateSpeedTestConfigJson(servers));
    }
}
