using System.Net;
using System.Net.Sockets;
using IxreZo.Core.Constants;
using IxreZo.Core.Data;
using IxreZo.Core.Enums;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Data;
using IxreZo.Core.Proxies;
using IxreZo.Core.Services;
using IxreZo.Core.Services.DeveloperMode;
using IxreZo.Core.States;
using IxreZo.Core.Toolbox.Connection;
using Xunit;

namespace IxreZo.Core.Tests;

/// <summary>
/// Connection jobs through ServerManager and ProcessManager against the engine stand-in, which the
/// core starts from its engine folder (bin/vpn under the current directory; stubs/Engine/install.sh
/// puts it there). The engine ports are fixed, so these tests run one after another in one class.
/// </summary>
[Collection("gui.db")]
public sealed class ConnectionTests : IDisposable
{
    private const string Token = "0123456789abcdef0123456789abcdef";

    /// <summary>Records what the core asks of the system proxy.</summary>
    private sealed class RecordingProxySetting : IProxySetting
    {
        public (string Host, int Port)? Enabled;
        public int Disabled;
        public bool EnableProxy(string host, int port) { Enabled = (host, port); return true; }
        public bool EnableProxy(Uri uri) => EnableProxy(uri.Host, uri.Port);
        public bool DisableProxy() { Enabled = null; Disabled++; return true; }
        public bool SetProxy(string host, int port) => EnableProxy(host, port);
        public bool ResetProxy() => DisableProxy();
    }

    /// <summary>
    /// Stands in for the internet check (which calls public sites): a request to the local server
    /// through the engine's HTTP inbound, as the system proxy would route it.
    /// </summary>
    private sealed class ThroughEngineCheck(string url) : IConnectivityChecker
    {
        public async Task<bool> CheckTunnelConnectivityAsync(int timeoutSeconds = 10)
        {
            using var client = new HttpClient(new SocketsHttpHandler { Proxy = new WebProxy("127.0.0.1", 11801), UseProxy = true });
            for (var attempt = 0; attempt < 30; attempt++)
            {
                try
                {
                    return (await client.GetAsync(url)).IsSuccessStatusCode;
                }
                catch (HttpRequestException)
                {
                    await Task.Delay(100);
                }
            }
            return false;
        }
    }

    private readonly HttpListener _site = new();
    private readonly string _siteUrl;
    private int _siteHits;
    private readonly ProcessManager _processManager = new();
    private readonly RecordingProxySetting _proxy = new();
    private readonly StateManager _state;
    private readonly ServerManager _serverManager;

    public ConnectionTests()
    {
        var engine = Path.Combine(CoreConstants.Folder.GetVPNBinaryPath(), CoreConstants.ExternalApp.ProxyConnectorExe);
        Assert.True(File.Exists(engine), $"engine stand-in missing at {engine}: run stubs/Engine/install.sh {Directory.GetCurrentDirectory()}");

        _siteUrl = $"http://127.0.0.1:{TestSupport.FreePort()}/generate_204";
        _site.Prefixes.Add(_siteUrl[.._siteUrl.LastIndexOf('/')] + "/");
        _site.Start();
        _ = Task.Run(async () =>
        {
            while (_site.IsListening)
            {
                var context = await _site.GetContextAsync();
                Interlocked.Increment(ref _siteHits);
                context.Response.StatusCode = 204;
                context.Response.Close();
            }
        });

        GuiDbCollection.UseOwnConfigFolder();
        _state = new StateManager(new ServerState(), new AppState(null, new RegistryEditor()), new UserState(), new SettingState(), new DataContext());
        _state.UserState.SetUser(new User { ExternalToken = Token, IsVIP = true });
        _state.SettingState.ProductionBaseurls = "[\"https://127.0.0.1:50443\"]";
        _state.SettingState.ConnectivityCheckUrl = _siteUrl;
        AppState.IsTunEnabled = false;

        var node = new Node { Identifier = "jp", Country = "jp", Name = "Japan", Servers = [Server("jp-1", 20002), Server("jp-2", 20003), Server("jp-3", 20004)] };
        _state.ServerState.Nodes = [node];
        _state.ServerState.CurrentSelectedNode = node;

        _serverManager = new ServerManager(_state, new UnusedServerService(), _processManager,
            new ThroughEngineCheck(_siteUrl), new LatencyChecker(), _proxy);
    }

    private static Server Server(string id, int port) => new(new Uri($"vless://{Guid.NewGuid()}@127.0.0.1:{port}?type=tcp&security=reality&sni=local.test&fp=chrome&pbk=key&sid=01ab&flow=xtls-rprx-vision#{id}"))
    {
        Identifier = id, Name = id, Host = "127.0.0.1", Port = port, Country = "jp",
    };

    /// <summary>The node list comes from the backend; these tests start from a loaded list.</summary>
    private sealed class UnusedServerService : IServerService
    {
        public Task<Models.Results.Base.BaseResult<Models.Response.SubscribedServersResponse>> GetSubscribedServersAsync(string subscriptionUrl, string token, string region, int timeoutSeconds, bool fromIpUrl = false, bool isTimerTrigger = false)
            => throw new NotSupportedException();
    }

    public void Dispose()
    {
        _processManager.KillProxyProcess();
        _site.Stop();
    }

    [Fact]
    public async Task ConnectInProxyMode_ProxiesThroughTheEngine_AndDisconnectStopsIt()
    {
        var server = await _serverManager.ConnectToServer(_proxy, "0");

        Assert.NotNull(server);
        Assert.Equal(ConnectionStatusEnum.Connected, _state.ServerState.ConnectionStatus);
        Assert.Equal(("127.0.0.1", 11801), _proxy.Enabled);
        Assert.Equal("proxy", DeveloperModeStore.SingBoxConfigMode);
        Assert.Contains("\"jp-2\"", DeveloperModeStore.SingBoxConfigJson);
        var pid = _processManager.ConnectionProcessId!.Value;
        Assert.True(_processManager.IsProcessRunning(pid));
        Assert.True(_siteHits > 0);
        Assert.Contains(DeveloperModeStore.GetSingBoxLogs(), l => l.Message.Contains("127.0.0.1:11801"));

        await _serverManager.DisconnectFromServer(_proxy, "0", isInvalidAccount: false);

        Assert.False(_processManager.IsProcessRunning(pid));
        Assert.Equal(ConnectionStatusEnum.Disconnected, _state.ServerState.ConnectionStatus);
        Assert.Null(_proxy.Enabled);
        Assert.Null(_state.ServerState.ServerConnected);
    }

    [Fact]
    public async Task EnableTunMode_WhileConnected_RestartsTheEngineWithTheTunConfig()
    {
        Assert.NotNull(await _serverManager.ConnectToServer(_proxy, "0"));
        var proxyPid = _processManager.ConnectionProcessId!.Value;

        await _serverManager.EnableTunMode("0");

        Assert.False(_processManager.IsProcessRunning(proxyPid));
        Assert.True(_processManager.IsProcessRunning(_processManager.ConnectionProcessId!.Value));
        Assert.Equal("tun", DeveloperModeStore.SingBoxConfigMode);
        Assert.Contains("\"tun\"", DeveloperModeStore.SingBoxConfigJson);
        Assert.Null(_proxy.Enabled);
        Assert.Equal(ConnectionStatusEnum.Connected, _state.ServerState.ConnectionStatus);
    }

    [Fact]
    public async Task Connect_WithoutServers_FailsAndStartsNothing()
    {
        _state.ServerState.CurrentSelectedNode = new Node { Country = "us" };

        Assert.Null(await _serverManager.ConnectToServer(_proxy, "0"));

        Assert.Null(_processManager.ConnectionProcessId);
        Assert.Equal(ConnectionStatusEnum.Disconnected, _state.ServerState.ConnectionStatus);
        Assert.Null(_proxy.Enabled);
    }

    [Fact]
    public async Task PingNode_MeasuresEachServerThroughXray_AndAnUnansweredPingGetsNoLatency()
    {
        var node = _state.ServerState.CurrentSelectedNode;

        await _serverManager.PingNodeAsync(node, "0");

        Assert.All(node.Servers, s => Assert.True(s.ServerLatency.Latency > 0, s.Name));
        Assert.Equal(new[] { 11830, 11831, 11832 }, node.Servers.Select(s => s.Routing.AssignedInboundPort));
        Assert.Null(_processManager.DelayProcessId);

        _site.Stop();
        await _serverManager.PingNodeAsync(node, "0");

        Assert.All(node.Servers, s => Assert.True(s.ServerLatency.Latency <= 0, s.Name));
    }

    [Fact]
    public async Task DeveloperData_ReadsConnectionsAndOutboundsFromTheEngineApi()
    {
        Assert.NotNull(await _serverManager.ConnectToServer(_proxy, "0"));
        var api = new SingBoxApiClient();

        // A tunnel kept open through the HTTP inbound is a live connection of the engine.
        using var tunnel = new TcpClient();
        await tunnel.ConnectAsync(IPAddress.Loopback, 11801);
        var port = new Uri(_siteUrl).Port;
        await tunnel.GetStream().WriteAsync(System.Text.Encoding.ASCII.GetBytes($"CONNECT 127.0.0.1:{port} HTTP/1.1\r\nHost: 127.0.0.1:{port}\r\n\r\n"));
        await tunnel.GetStream().ReadAsync(new byte[64]);

        var snapshot = await api.GetConnectionsAsync();
        var outbounds = await api.GetOutboundNodesAsync("urltest");

        Assert.Contains(snapshot.Connections, c => c.DestinationPort == port.ToString() && c.Inbound.Contains("http"));
        Assert.Equal(new[] { "jp-1", "jp-2", "jp-3" }, outbounds.Select(o => o.Tag));
        Assert.Single(outbounds, o => o.IsSelected);

        // The rule-set browser reads the config of this connection.
        var scan = await RuleSetInspector.CollectAsync(_state);
        var payment = Assert.Single(scan.Items, i => i.Tag == "geosite-payment");
        Assert.True(payment.IsDownloadManaged);
        Assert.Equal(new[] { "route -> direct" }, payment.UsedByRules);

        await _serverManager.DisconnectFromServer(_proxy, "0");
        Assert.Null(await api.GetOutboundNodesAsync("urltest"));
    }
}
