/*
 * Drives the server list page by fetching node groups from the server manager and merging them
 * into the shared `ServerState.Nodes` collection that the view binds to. `LoadNodesAsync` either
 * replaces that collection or calls `CheckNodesDiffAsync`, which adds, removes, updates and
 * reorders rows, then checks the selection and connection again, switching to the Smart Connect
 * node or reconnecting when needed. Expanding a country inserts its server rows right after the
 * group row, and `CollapseOtherCountries` keeps one country expanded at a time. Two static
 * dispatcher timers reload nodes every 30 s and, while connected, run a health check. `_xrayGate`
 * makes that health check and the background latency pass take turns.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Notifications;
using IxreZo.Core.Helpers;
using IxreZo.Desktop.States;
using IxreZo.Desktop.Services;
using IxreZo.Core.Enums;
using IxreZo.Core.Managers;
using IxreZo.Core.Toolbox.Connection;
using System.Reactive;
using ReactiveUI;
using Microsoft.Extensions.Options;
using IxreZo.Desktop.Options;
using Avalonia.Threading;
using IxreZo.Core.Models.Data;
using IxreZo.Desktop.Localizations;
using IxreZo.Core.Models.Toolbox.Latency;
using Avalonia.Media.Imaging;
using IxreZo.Desktop.Enums;
using IxreZo.Core.Proxies;
using System.Net.Http;

using System.Net.Sockets;
using IxreZo.Core.Services.DeveloperMode;


namespace IxreZo.Desktop.ViewModels;

public class ServerViewModel : AuthenticatedPageViewModel
{
    private readonly IServerManager _serverManager;
    private readonly IProcessManager _processManager;
    private readonly ILatencyChecker _latencyChecker;
    private readonly INotificationService _notificationService;
    private readonly AppSettings _appSettings;

    /// <summary>
    /// Static, so one timer serves every instance. It is created only by the first constructor call
    /// that finds it null, and its tick handler calls `LoadNodesAsync` on that first instance.
    /// </summary>
    private static DispatcherTimer? _globalLoadNodesTimer;
    /// <summary>
    /// Static health-check timer. It is created the first time the status turns Connected, started
    /// on Connected and stopped on Disconnected. The tick handler also stops it while a check runs.
    /// </summary>
    private static DispatcherTimer? _healthCheckTimer;
    /// <summary>
    /// Counts consecutive failed health checks. It is reset on a passing check and whenever the
    /// status subscription sees Connected. At 3 the tick handler reloads nodes and reconnects.
    /// </summary>
    private int _healthCheckFailCount = 0;
    private readonly IProxySetting _proxysetting;

    private readonly object _lock = new();
    /// <summary>
    /// The latency checks each start an xray on the same ports, so one runs at a time.
    /// </summary>
    private readonly SemaphoreSlim _xrayGate = new(1, 1);
    /// <summary>
    /// One cancellation source per running `PingListedNodesAsync` pass. Each pass removes its own
    /// source when it ends, and `CleanUp` cancels those still listed.
    /// </summary>
    private readonly List<CancellationTokenSource> _pingCancellationTokens = [];
    private string _serverTitleBar = string.Empty;
    private string _serverNodesEmptyMessage = string.Empty;
    /// <summary>
    /// Local copy of `ServerState.CurrentSelectedNode`. The selection subscription updates it
    /// directly, without the property setter, so the value is not written back to `ServerState`.
    /// </summary>
    private Node? _currentSelectedNode;
    private bool _enableServerSelection;
    private bool _isNodesEmpty;
    /// <summary>
    /// Holds the page header bitmap taken from application resources by the SVIP subscription
    /// below.
    /// </summary>
    private Bitmap? _headerImagePath;

    public ServerViewModel(
        IServerManager serverManager,
        IProcessManager processManager,
        IStateManager stateManager,
        ILatencyChecker latencyChecker,
        IWindowState windowState,
        INotificationService notificationService,
        IOptions<AppSettings> appSettingsOptions,
        IProxySetting proxysetting) : base(PageName.Server, stateManager, windowState)
    {
        // Each injected service except the options wrapper is null-checked, so a missing
        // registration fails here instead of at first use.
        _serverManager = serverManager ?? throw new ArgumentNullException(nameof(serverManager));
        _processManager = processManager ?? throw new ArgumentNullException(nameof(processManager));
        _latencyChecker = latencyChecker ?? throw new ArgumentNullException(nameof(latencyChecker));
        _notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
        _appSettings = appSettingsOptions.Value;
        _proxysetting = proxysetting ?? throw new ArgumentNullException(nameof(proxysetting));

        // Lets the server manager ask this page to expand a country group through
        // `NodeCountryExpansion`.
        _serverManager.CountryExpansionRequested += NodeCountryExpansion;

        // A delegate the server manager can await to force a reload. It runs on the UI thread
        // because `LoadNodesAsync` changes the bound `Nodes` collection. Failures are logged and
        // then rethrown.
        _serverManager.RequestNodeReloadAsync = async () =>
        {
            await Dispatcher.UIThread.InvokeAsync(async () =>
            {
                try
                {
                    await LoadNodesAsync(forceReload: true, isTimerTrigger: false);
                }
                catch (Exception ex)
                {
                    Core.Helpers.LogHelper.Error($"Failed to reload nodes via RequestNodeReloadAsync: {ex.Message}");
                    throw;
                }
            });
        };

        RefreshNodesCommand = ReactiveCommand.CreateFromTask(async () => await RefreshNodesAsync());
        ToggleCountryExpansionCommand = ReactiveCommand.Create<string>(ToggleCountryExpansion);

        // `WhenAnyValue` also emits the current value, so the flags below are set at construction.
        // Server selection is enabled only in the Connected or Disconnected status, and
        // `IsRefreshing` is true only while Connecting.
        this.WhenAnyValue(vm => vm.StateManager.ServerState.ConnectionStatus)
        .Subscribe(status =>
        {
            Dispatcher.UIThread.Post(() =>
            {
                EnableServerSelection = status is ConnectionStatusEnum.Connected or ConnectionStatusEnum.Disconnected;
                StateManager.ServerState.IsRefreshing = status == ConnectionStatusEnum.Connecting;

                // The health check runs while connected: a real-delay check every 30 s.
                if (status == ConnectionStatusEnum.Connected)
                {
                    // A new connection starts with a clean count. The timer and its Tick handler
                    // are created once, so repeated connections don't attach the handler twice.
                    _healthCheckFailCount = 0;
                    if (_healthCheckTimer == null)
                    {
                        _healthCheckTimer = new() { Interval = TimeSpan.FromSeconds(30) };
                        _healthCheckTimer.Tick += HealthCheckTimer_Tick;
                    }
                    _healthCheckTimer.Start();
                }
                else if (status == ConnectionStatusEnum.Disconnected)
                {
                    _healthCheckTimer?.Stop();
                }
            });
        });

        // A null selection is ignored. The country is expanded only when `IsRetriggerConnect` is
        // set and a local selection already exists, so the first selection never expands a group.
        this.WhenAnyValue(vm => vm.StateManager.ServerState.CurrentSelectedNode)
        .Subscribe(node =>
        {
            if (node == null)
            {
                return;
            }

            Dispatcher.UIThread.Post(() =>
            {
                if (!string.IsNullOrEmpty(node.Country) && StateManager.ServerState.IsRetriggerConnect && _currentSelectedNode != null)
                {
                    NodeCountryExpansion(node.Country);
                }
                // Raising the notification here, instead of going through the setter, avoids
                // setting `IsRetriggerConnect` and writing the node back to `ServerState`, which
                // would feed this subscription again.
                if (_currentSelectedNode != node)
                {
                    _currentSelectedNode = node;
                    this.RaisePropertyChanged(nameof(CurrentSelectedNode));
                }
            });
        });

        this.WhenAnyValue(vm => vm.StateManager.SettingState.Language)
        .Subscribe(_ =>
        {
            Dispatcher.UIThread.Post(() =>
            {
                // These run once at construction, because of the initial emission, and again on
                // every language change.
                ServerTitleBar = LocalizationManager.GetLocalizedString("ServerTitleBar_Text");
                ServerNodesEmptyMessage = LocalizationManager.GetLocalizedString("ServerNodesEmpty_Text");
            });
        });

        this.WhenAnyValue(vm => vm.StateManager.UserState.User.IsSVIP)
        .Subscribe(svip =>
        {
            Dispatcher.UIThread.Post(() =>
            {
                // The resource is looked up first for the active theme variant, falling back to
                // the requested one. If neither lookup yields a `Bitmap`, the current header image
                // is kept.
                var key = svip ? "PageHeaderSVIPImage" : "PageHeaderImage";
                var theme = Application.Current!.ActualThemeVariant
                    ?? Application.Current!.RequestedThemeVariant;
                if (Application.Current!.Resources.TryGetResource(key, theme, out var res) &&
                    res is Bitmap bmp)
                {
                    HeaderImagePath = bmp;
                }
                else if (Application.Current!.Resources.TryGetResource(key, null, out var res2) &&
                         res2 is Bitmap bmp2)
                {
                    HeaderImagePath = bmp2;
                }
            });
        });

        if (StateManager.UserState.IsAuthenticated)
        {
            // Posted, so the constructor returns before the load runs. A failure is only logged,
            // which leaves the current list in place.
            Dispatcher.UIThread.Post(async () =>
            {
                try
                {
                    await LoadNodesAsync(forceReload: true, isTimerTrigger: true);
                }
                catch (Exception)
                {
                    LogHelper.Error("Refetch nodes failed when access to server page");
                }
            });
        }

        // Global timer to refresh nodes from API every 30 seconds
        if (_globalLoadNodesTimer == null)
        {
            _globalLoadNodesTimer = new()
            {
                Interval = TimeSpan.FromSeconds(30)
            };
            // The tick reloads only while the user is authenticated, and it swallows errors after
            // logging them so the timer keeps running.
            _globalLoadNodesTimer.Tick += async (s, e) =>
            {
                if (StateManager.UserState.IsAuthenticated)
                {
                    try
                    {
                        await LoadNodesAsync(forceReload: true, isTimerTrigger: true);
                    }
                    catch (Exception)
                    {
                        LogHelper.Error("Refetch nodes failed during timer");
                    }
                }
            };
            _globalLoadNodesTimer.Start();
        }
    }

    public ReactiveCommand<Unit, Unit> RefreshNodesCommand { get; }
    public ReactiveCommand<string, Unit> ToggleCountryExpansionCommand { get; }
    /// <summary>
    /// Callbacks set by the view. `ToggleCountryExpansion` calls them around inserting or removing
    /// rows so the list keeps its place.
    /// </summary>
    public Action? RestoreScrollPosition { get; set; }
    public Action? SaveScrollPosition { get; set; }

    public Node? CurrentSelectedNode
    {
        get => _currentSelectedNode;
        // The view writes here on user selection. A non-null node is pushed to `ServerState` with
        // `IsRetriggerConnect` set, while null changes only the local field.
        set
        {
            this.RaiseAndSetIfChanged(ref _currentSelectedNode, value);
            if (value != null)
            {
                StateManager.ServerState.IsRetriggerConnect = true;
                StateManager.ServerState.CurrentSelectedNode = value;
            }
        }
    }

    public bool EnableServerSelection
    {
        get => _enableServerSelection;
        set => this.RaiseAndSetIfChanged(ref _enableServerSelection, value);
    }

    public string ServerTitleBar
    {
        get => _serverTitleBar;
        set => this.RaiseAndSetIfChanged(ref _serverTitleBar, value);
    }

    public string ServerNodesEmptyMessage
    {
        get => _serverNodesEmptyMessage;
        set => this.RaiseAndSetIfChanged(ref _serverNodesEmptyMessage, value);
    }

    public bool IsNodesEmpty
    {
        get => _isNodesEmpty;
        set => this.RaiseAndSetIfChanged(ref _isNodesEmpty, value);
    }

    /// <summary>
    /// Passes through to the dictionary in `ServerState`. Changing its entries raises no
    /// notification, so callers raise `PropertyChanged` for this name themselves.
    /// </summary>
    public Dictionary<string, bool> ExpandedStates
    {
        get => StateManager.ServerState.ExpandedStates;
        set => StateManager.ServerState.ExpandedStates = value;
    }

    public Bitmap? HeaderImagePath
    {
        get => _headerImagePath;
        set => this.RaiseAndSetIfChanged(ref _headerImagePath, value);
    }

    public async Task ReconnectAsync()
    {
        // Does nothing unless connected. Otherwise it disconnects and then connects with
        // `forceConnect`, and a null connect result counts as failure.
        if (StateManager.ServerState.IsConnected)
        {
            LogHelper.Information("Refetch nodes: Connected node missing. Reconnecting...");

            await _serverManager.DisconnectFromServer(_proxysetting, _appSettings.AppId, false);

            if (await _serverManager.ConnectToServer(_proxysetting, _appSettings.AppId, forceConnect: true) == null)
            {
                _notificationService.Notify("MessageConnectConnectionFailure_Text", NotificationType.Error);
                LogHelper.Error("Failed to connect to server");
            }
        }
    }

    /// <summary>
    /// Refreshes the nodes asynchronously.
    /// </summary>
    /// <remarks>Sets the IsRefreshing flag to true and disables server selection while refreshing.</remarks>
    public async Task RefreshNodesAsync()
    {
        // Selection stays disabled and the refresh flag set for the whole load. Every exception is
        // caught below, so both flags are always restored at the end.
        StateManager.ServerState.IsRefreshing = true;
        EnableServerSelection = false;

        try
        {
            try
            {
                LogHelper.Information("Start fetch the nodes...");
                await LoadNodesAsync(forceReload: true, isTimerTrigger: false);

                this.RaisePropertyChanged(nameof(ExpandedStates));
                _notificationService.Notify("MessageRefreshNodesSuccess_Text", NotificationType.Success);
                // Started without awaiting, so the refresh finishes before latency results arrive.
                // `CleanUp` can stop it between groups.
                _ = PingListedNodesAsync();
            }
            catch (HttpRequestException httpEx) when (httpEx.InnerException is SocketException)
            {
                LogHelper.Error("Failed to fetch nodes...");
                _notificationService.Notify("MessageNetworkFailure_Text", NotificationType.Error);
            }
            catch (Exception)
            {
                _notificationService.Notify("MessageRetryConnectConnectionFailure_Text", NotificationType.Error);
            }
        }
        catch (Exception)
        {
            LogHelper.Error("Failed to fetch nodes...");
        }

        StateManager.ServerState.IsRefreshing = false;
        EnableServerSelection = true;
    }

    /// <summary>
    /// Loads nodes asynchronously or refetch every 30s to update nodes for user in background.
    /// </summary>
    /// <param name="forceReload">If true, will reload nodes even if they've already been loaded.</param>
    private async Task LoadNodesAsync(bool forceReload = false, bool isTimerTrigger = false)
    {
        // `IsLoaded` is read here but not set anywhere in this class.
        if (StateManager.ServerState.IsLoaded && !forceReload)
        {
            return;
        }

        try
        {
            // Any exception from the fetch or the merge setup reaches the caller. The catch
            // clauses below only rethrow.
            List<Node> nodes = await _serverManager.GetNodesAsync(isTimerTrigger);

            if (nodes.Count > 0)
            {
                foreach (var node in nodes)
                {
                    // The Smart Connect group gets the same localized text for both its Chinese
                    // and English display names.
                    if (node.Country == "Smart Connect")
                    {
                        node.DisplayNameCn = LocalizationManager.GetLocalizedString("NodeSmart Connect");
                        node.DisplayNameEn = LocalizationManager.GetLocalizedString("NodeSmart Connect");
                    }
                }

                IsNodesEmpty = false;

                // With rows already present, the merge keeps the existing `Node` instances, so
                // expanded server rows, latency values and selection references survive. An empty
                // list is replaced whole, and the expansion state is cleared because no server
                // rows exist yet.
                if (StateManager.ServerState.Nodes.Count > 0)
                {
                    await CheckNodesDiffAsync(nodes);
                }
                else
                {
                    ExpandedStates.Clear();
                    StateManager.ServerState.Nodes = new(nodes);
                }
            }
            else
            {
                // An empty answer empties the list only for non-VIP users. For VIP users it
                // throws, which keeps the current list and lets the caller report or log a
                // failure.
                if (!StateManager.UserState.User.IsVIP)
                {
                    IsNodesEmpty = true;
                    StateManager.ServerState.Nodes.Clear();
                }
                else
                {
                    throw new Exception();
                }
            }

            // Only the first load picks Smart Connect as the default selection. This runs after
            // the merge or clear above.
            if (StateManager.ServerState.IsFirstLoad)
            {
                StateManager.ServerState.CurrentSelectedNode = StateManager.ServerState.SmartConnectNode;
                StateManager.ServerState.IsFirstLoad = false;
            }

        }
        catch (HttpRequestException httpEx) when (httpEx.InnerException is SocketException)
        {
            throw;
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Check nodes difference between two lists and merges new and existing nodes.
    /// </summary>
    /// <param name="nodes">The new list of nodes.</param>
    private async Task CheckNodesDiffAsync(List<Node> nodes)
    {
        try
        {
            // Only group rows take part, keyed by `(Country, IsVip)`. A duplicate key makes
            // `ToDictionary` throw, and the outer catch then only logs it, leaving the list as it
            // was.
            var oldNodes = StateManager.ServerState.Nodes.Where(n => !n.IsServer)
                .ToDictionary(node => (node.Country, node.IsVip), node => node);

            var newNodes = nodes.ToDictionary(node => (node.Country, node.IsVip), node => node);

            //Merge new nodes
            var addedNodes = newNodes.Where(node => !oldNodes.ContainsKey(node.Key)).Select(nodeKvp => nodeKvp.Value).ToList();


            //Find nodes that are no longer valid (nodes to be removed)
            Dictionary<(string Country, bool IsVip), Node> invalidNodes = oldNodes.Where(node => !newNodes.ContainsKey(node.Key))
                .ToDictionary(node => node.Key, node => node.Value);


            // New VIP groups go in at index 1, and non-VIP groups are appended. The sort below
            // decides the final order either way.
            foreach (var node in addedNodes)
            {
                if (node.IsVip)
                {
                    StateManager.ServerState.Nodes.Insert(1, node);
                }
                else
                {
                    StateManager.ServerState.Nodes.Add(node);
                }
            }

            // Removal also hits server rows whose `(Country, IsVip)` matches a dropped group,
            // because the check does not test `IsServer`. `i--` keeps the element that slides into
            // slot `i` from being skipped.
            for (int i = 0; i < StateManager.ServerState.Nodes.Count; i++)
            {
                var node = StateManager.ServerState.Nodes[i];

                //Remove invalid nodes
                if (invalidNodes.ContainsKey((node.Country, node.IsVip)))
                {
                    StateManager.ServerState.Nodes.RemoveAt(i);
                    i--;

                    // Expansion state is keyed by country alone, so dropping either the VIP or the
                    // non-VIP group clears that country's entry.
                    ExpandedStates.Remove(node.Country);
                }

                //Update existing nodes
                if (!node.IsServer && newNodes.TryGetValue((node.Country, node.IsVip), out var updatedNode))
                {
                    // Preserve latency values before updating
                    PreserveLatency(node.Servers, updatedNode.Servers);

                    node.Servers = updatedNode.Servers;
                    node.Tags = updatedNode.Tags;
                    node.ShowSVIP = updatedNode.ShowSVIP;
                    node.Subnodes = updatedNode.Subnodes;
                    node.SubServers = updatedNode.SubServers;
                }
            }

            //Ensure expanded country servers are up-to-date only if a country is expanded
            if (ExpandedStates.Any(x => x.Value))
            {
                RefreshExpandedServerNodes();
            }

            //Sort the nodes based on their original order from API
            var countryOrder = nodes.Select(n => n.Country).ToList();
            var sortedNodes = StateManager.ServerState.Nodes.OrderBy(n => countryOrder.IndexOf(n.Country))
                .ThenBy(n => n.IsServer).ToList();

            // `Move` sends single move notifications, so the view keeps its row instances instead
            // of rebuilding the list.
            for (int i = 0; i < sortedNodes.Count; i++)
            {
                var node = sortedNodes[i];
                int currentIndex = StateManager.ServerState.Nodes.IndexOf(node);
                if (currentIndex != i)
                {
                    StateManager.ServerState.Nodes.Move(currentIndex, i);
                }
            }

            //Reconnect if the selected node is invalid
            var currentSelectedNode = StateManager.ServerState.CurrentSelectedNode;

            // A null selection gives the key ("", false). If the selected group is gone and the
            // last connection was Smart Connect, the code reconnects and keeps the selection.
            // Otherwise it disconnects if connected and switches to Smart Connect.
            if (!newNodes.TryGetValue((currentSelectedNode?.Country ?? string.Empty, currentSelectedNode?.IsVip ?? false), out Node selectedGroup))
            {
                if (StateManager.ServerState.IsConnected)
                {
                    if (StateManager.ServerState.PreviousNodeType is NodeType.SmartConnect)
                    {
                        await ReconnectAsync();
                        return;
                    }

                    await _serverManager.DisconnectFromServer(_proxysetting, _appSettings.AppId, false);
                }

                LogHelper.Error($"The selected country group ({currentSelectedNode?.Country ?? string.Empty}) is missing, so it has been automatically switched to Smart Connect node.");

                // Cleared so the selection subscription does not expand a country for this
                // automatic switch.
                StateManager.ServerState.IsRetriggerConnect = false;
                StateManager.ServerState.CurrentSelectedNode = StateManager.ServerState.SmartConnectNode;
                return;
            }

            //Find the corresponding node (or server) based on the selected node type and identifier
            var selectedNode = StateManager.ServerState.Nodes.FirstOrDefault(n => n.Identifier == currentSelectedNode.Identifier);
            if (!currentSelectedNode.IsServer)
            {
                selectedNode = StateManager.ServerState.Nodes.FirstOrDefault(n => n.Country == currentSelectedNode.Country && !n.IsServer);
            }

            //Special case: if the selected node is a server but the node itself is missing, check if the server exists in subnodes via ServerConnected
            if (selectedNode == null && currentSelectedNode.IsServer)
            {
                var parentNode = StateManager.ServerState.Nodes
                    .FirstOrDefault(n => n.Country == currentSelectedNode.Country && !n.IsServer);
                
                if (parentNode != null && parentNode.Subnodes.Any(s => s.Identifier == currentSelectedNode.Identifier))
                {
                    return;
                }
            }

            //If the selected node is not found in the updated Nodes list, reconnect.
            if (selectedNode == null)
            {
                // Here a reconnect happens for Smart Connect and also for Node connections. Other
                // connection types are disconnected before switching to Smart Connect.
                if (StateManager.ServerState.IsConnected)
                {
                    // Unlike the group-missing case above, Node connections also reconnect
                    // here.
                    if (StateManager.ServerState.PreviousNodeType is NodeType.SmartConnect or NodeType.Node)
                    {
                        await ReconnectAsync();
                        return;
                    }

                    await _serverManager.DisconnectFromServer(_proxysetting, _appSettings.AppId, false);
                }

                LogHelper.Error($"The selected node ({currentSelectedNode.DisplayNameCn ?? string.Empty}) is missing, so it has been automatically switched to Smart Connect node.");

                StateManager.ServerState.IsRetriggerConnect = false;
                StateManager.ServerState.CurrentSelectedNode = StateManager.ServerState.SmartConnectNode;
                return;
            }

            // While disconnected, the selection is simply pointed at the row instance found in the
            // updated list.
            if (!StateManager.ServerState.IsConnected || StateManager.ServerState.CurrentSelectedNode == null)
            {
                if (StateManager.ServerState.CurrentSelectedNode != null)
                {
                    //Just update the selected node when the app is disconnected.
                    StateManager.ServerState.IsRetriggerConnect = false;
                    StateManager.ServerState.CurrentSelectedNode = selectedNode;
                }
                return;
            }

            // For server nodes: check if the specific server still exists in nodes
            var connectedServer = StateManager.ServerState.ServerConnected;
            // `selectedGroup` is the group from the fresh API list. If the connected server's
            // identifier no longer appears among its servers, the connection is rebuilt.
            if (connectedServer != null)
            {
                // Check if the server exists in the selected node's servers list
                var serverExists = selectedGroup.Servers.FirstOrDefault(server => server.Identifier == connectedServer.Identifier) != null;
                
                if (!serverExists)
                {
                    await ReconnectAsync();
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure stops the merge part-way and is only logged, so the list can be left
            // partly updated until the next reload.
            LogHelper.Error($"{ex.Message}");
        }
    }

    /// <summary>
    /// Refreshes the expanded server nodes by checking for changes and updating the list of server nodes accordingly.
    /// </summary>
    private void RefreshExpandedServerNodes()
    {
        // On a dictionary with no true value, `FirstOrDefault` returns a default pair with a null
        // key, which ends the method here.
        var expandedState = ExpandedStates.FirstOrDefault(x => x.Value);
        string? expandedCountry = expandedState.Key;

        if (expandedCountry == null)
        {
            return;
        }

        var countryNode = StateManager.ServerState.Nodes.FirstOrDefault(n => n.Country == expandedCountry && !n.IsServer);
        if (countryNode == null)
        {
            return;
        }

        // Get new servers (with any tag - we match by country and name, not tag)
        var newServerNodes = _serverManager.CreateServerNodesForCountry(expandedCountry, countryNode.IsTag);

        // Find the index of the country node
        int countryIndex = StateManager.ServerState.Nodes.IndexOf(countryNode);
        if (countryIndex == -1)
        {
            return;
        }

        // Collect existing servers for this country (starting right after the country node)
        List<Node> existingServers = [];
        // Existing rows are the unbroken run of this country's server rows right after its group
        // row.
        for (int i = countryIndex + 1; i < StateManager.ServerState.Nodes.Count; i++)
        {
            var node = StateManager.ServerState.Nodes[i];
            if (!node.IsServer || node.Country != expandedCountry)
            {
                break;
            }
            existingServers.Add(node);
        }

        int insertIndex = countryIndex + 1;
        List<Node> serversToRemove = new(existingServers);

        // Rows are matched by `Name` among those with at least one server. A matched row is
        // updated in place and the insertion point moves past it, and an unmatched new row is
        // inserted at that point. For example, existing [A,B] with new [A,C,B] gives A matched, C
        // inserted before B, then B matched, so the result is [A,C,B].
        foreach (var newSrv in newServerNodes)
        {
            // Match by name (not an initial tag) - this handles tag changes
            var existingServer = existingServers.FirstOrDefault(n => 
                n.Servers.Count > 0 && newSrv.Servers.Count > 0 && n.Name == newSrv.Name);

            if (existingServer != null)
            {
                // Preserve latency before updating
                PreserveLatency(existingServer.Servers, newSrv.Servers);

                existingServer.Servers = newSrv.Servers;
                existingServer.ShowSVIP = newSrv.ShowSVIP;
                serversToRemove.Remove(existingServer);
                insertIndex++;
            }
            else
            {
                StateManager.ServerState.Nodes.Insert(insertIndex, newSrv);
                insertIndex++;
            }
        }

        // Remove servers that no longer exist
        foreach (var oldSrv in serversToRemove)
        {
            StateManager.ServerState.Nodes.Remove(oldSrv);
        }
    }

    /// <summary>
    /// Timer to periodically check internet and ping servers when VPN is connected
    /// </summary>
    private async void HealthCheckTimer_Tick(object? sender, EventArgs e)
    {
        try
        {
            // The timer is stopped for the whole check, so ticks never overlap even when a check
            // outlasts the interval.
            _healthCheckTimer?.Stop();

            if (StateManager.ServerState.ConnectionStatus == ConnectionStatusEnum.Connected)
            {
                // The gate is held only around the ping, not around the reload and reconnect
                // below, so a waiting latency pass can proceed during a reconnect.
                await _xrayGate.WaitAsync();
                bool isHealthy;
                try { isHealthy = await PingNodesAsync(); } finally { _xrayGate.Release(); }
                
                // A failed check marks the connection unstable until one passes again.
                StateManager.ServerState.IsConnectionUnstable = !isHealthy;

                // A pass restores the 30 s interval. A failure below 3 retries after 5 s, so with
                // failures at 30 s, 35 s and 40 s the third one triggers the reload and reconnect.
                if (isHealthy)
                {
                    _healthCheckFailCount = 0;
                    
                    if (_healthCheckTimer != null)
                    {
                        _healthCheckTimer.Interval = TimeSpan.FromSeconds(30);
                    }
                }
                else
                {
                    _healthCheckFailCount++;
                    
                    // The counter and the 5 s interval are not changed in this branch, so each
                    // further failure repeats the reload and reconnect until a check passes or
                    // Connected is seen again.
                    if (_healthCheckFailCount >= 3)
                    {
                        LogHelper.Information("Health check failed 3 times. Try refetch nodes and reconnect...");
                        
                        // Reload nodes from API to get fresh server list
                        await LoadNodesAsync(true, false);
                        
                        // Disconnect current connection
                        await _serverManager.DisconnectFromServer(_proxysetting, _appSettings.AppId, false);
                        
                        // Connect again with fresh nodes
                        if (await _serverManager.ConnectToServer(_proxysetting, _appSettings.AppId, forceConnect: true) == null)
                        {
                            _notificationService.Notify("MessageConnectConnectionFailure_Text", NotificationType.Error);
                            LogHelper.Error("Failed to connect to server");
                        }
                    }
                    else
                    {
                        if (_healthCheckTimer != null)
                        {
                            _healthCheckTimer.Interval = TimeSpan.FromSeconds(5);
                        }
                    }
                }

                // The timer restarts only if the status is still Connected. A reconnect in
                // progress or a disconnect leaves it stopped.
                if (StateManager.ServerState.ConnectionStatus == ConnectionStatusEnum.Connected)
                {
                    _healthCheckTimer?.Start();
                }
            }
        }
        catch (Exception ex)
        {
            LogHelper.Error($"Health check error: {ex.Message}");

            // If the reload or reconnect throws, the rest of that branch is skipped and only the
            // timer is restarted.
            if (StateManager.ServerState.ConnectionStatus == ConnectionStatusEnum.Connected)
            {
                _healthCheckTimer?.Start();
            }
        }
    }

    /// <summary>
    /// Pings all the remaining nodes to check their latency and checks internet connectivity
    /// </summary>
    /// <returns>True if internet is accessible, false otherwise</returns>
    private async Task<bool> PingNodesAsync()
    {
        // Health counts as failed when there is no connected server, when no listed group contains
        // it, or when xray does not start.
        var connectedServer = StateManager.ServerState.ServerConnected;
        if (connectedServer == null)
        {
            return false;
        }

        // Only country groups are used, excluding Smart Connect, keyed by country and VIP as the
        // backend sends a VIP and a non-VIP group of one country. Servers are matched to the
        // connected one by Name, Host and Port.
        var serversToCheck = StateManager.ServerState.Nodes
            .Where(node => !node.IsSmartConnect && !node.IsServer)
            .ToDictionary(node => (node.Country, node.IsVip), node => node)
            .SelectMany(node => node.Value.Servers)
            .Where(s => s.Name == connectedServer.Name && s.Host == connectedServer.Host && s.Port == connectedServer.Port)
            .ToList();

        if (serversToCheck.Count == 0)
        {
            return false;
        }

        // Start only one Xray instance with the remaining nodes for whole pings
        string jsonConfig = _serverManager.GenerateSpeedTestConfigJson(serversToCheck);
        // The process is started from a speed-test config built only from the matching servers.
        int? processId = _processManager.StartXrayProcessWithJson(jsonConfig);

        if (!processId.HasValue)
        {
            return false;
        }

        // The ping target comes from the settings and the connected server's country. Every
        // measurement shares one 15 s timeout.
        Uri pingUrl = new(SingBoxTemplateConfigBuilder.ResolvePingUrl(StateManager.SettingState, connectedServer.Country));
        using var timeoutCts = new CancellationTokenSource(15000);

        // Only the first matching server is measured: the loop returns on its first pass, after
        // the xray process is killed. Any positive latency counts as healthy.
        foreach (var server in serversToCheck)
        {
            ServerLatency latency = await _latencyChecker.CheckRealDelayAsync(
                server,
                new Server(pingUrl),
                timeoutCts);

            _processManager.KillProcess(processId.Value, _appSettings.AppId, true);
            
            return latency.Latency > 0;
        }

        _processManager.KillProcess(processId.Value, _appSettings.AppId, true);

        return false;
    }

    /// <summary>
    /// Measures the real delay of the listed groups' servers one group at a time, for the latency
    /// shown beside each row; leaving the page (CleanUp) stops it before the next group.
    /// </summary>
    private async Task PingListedNodesAsync()
    {
        // Each pass registers its own token so `CleanUp` can reach every pass still running.
        var cts = new CancellationTokenSource();
        _pingCancellationTokens.Add(cts);
        try
        {
            // A snapshot of the group rows, without Smart Connect, so reloads during the pass do
            // not break the loop.
            foreach (var node in StateManager.ServerState.Nodes.Where(n => !n.IsSmartConnect && !n.IsServer).ToList())
            {
                if (cts.IsCancellationRequested) break;
                await _xrayGate.WaitAsync();
                // The server list is captured before the ping. If a reload replaced it meanwhile,
                // the latency measured on the old objects is copied to the new ones. If nothing
                // changed, each server simply matches itself.
                var measured = node.Servers;
                try { await _serverManager.PingNodeAsync(node, _appSettings.AppId); } finally { _xrayGate.Release(); }
                // A reload during the check gives the group new servers, which take the measured latency.
                PreserveLatency(measured, node.Servers);
                // Raised again so the rows showing these servers read the new latency.
                foreach (var row in StateManager.ServerState.Nodes.Where(n => n == node || n.IsSmartConnect || n.IsServer && n.Country == node.Country).ToList())
                {
                    row.Servers = row.Servers;
                }
            }
        }
        catch (Exception ex)
        {
            LogHelper.Error($"Failed to ping nodes: {ex.Message}");
        }
        finally
        {
            _pingCancellationTokens.Remove(cts);
        }
    }

    public void CleanUp()
    {
        // Only requests cancellation and does not wait: a pass ends before its next group, not
        // during a ping.
        _pingCancellationTokens.ForEach(token => token.CancelAsync());
    }

    public async Task InitializeNodesAsync()
    {
        // A load failure reaches the caller, and the latency pass is then not started.
        await LoadNodesAsync(forceReload: true, isTimerTrigger: true);
        _ = PingListedNodesAsync();
    }

    /// <summary>
    /// Collapses all other country nodes, except the specified country node.
    /// </summary>
    /// <param name="country">The unique identifier of the node to remain expanded.</param>
    private void CollapseOtherCountries(string country)
    {
        // Only countries with an entry in `ExpandedStates` get their chevron reset. Server rows of
        // every other country are removed whatever their state.
        var otherCountryServerRows = StateManager.ServerState.Nodes.Where(n => n.IsServer && n.Country != country).ToList();

        foreach (var expandedCountry in ExpandedStates.Keys.ToList())
        {
            ExpandedStates[expandedCountry] = expandedCountry == country;

            if (expandedCountry != country)
            {
                var currentCountryNode = StateManager.ServerState.Nodes.FirstOrDefault(n => n.Country == expandedCountry && !n.IsServer);

                if (currentCountryNode != null)
                {
                    currentCountryNode.ExpandIconKind = "ChevronRight";
                }
            }
        }

        foreach (var node in otherCountryServerRows)
        {
            StateManager.ServerState.Nodes.Remove(node);
        }
    }

    /// <summary>
    /// Toggles the expansion state of a node and updates the list of nodes accordingly.
    /// </summary>
    /// <param name="country">The unique identifier of the node to toggle.</param>
    private void ToggleCountryExpansion(string country)
    {
        if (string.IsNullOrEmpty(country))
        {
            return;
        }

        // The expansion state is rebuilt from the rows on screen first, so the toggle reflects
        // reality. For example, with JP rows showing, toggling JP collapses it, while toggling US
        // collapses JP and inserts the US rows.
        CheckCorrectExpandCollapse();
        bool isExpanded = ExpandedStates.TryGetValue(country, out var expanded) && expanded;
        bool newState = !isExpanded;
        ExpandedStates[country] = newState;

        var countryNode = StateManager.ServerState.Nodes.FirstOrDefault(n => n.Country == country && !n.IsServer);

        if (countryNode == null)
        {
            return;
        }

        if (newState)
        {
            SaveScrollPosition?.Invoke();
            CollapseOtherCountries(country);

            var serverNodes = _serverManager.CreateServerNodesForCountry(country, countryNode.IsTag);
            int countryIndex = StateManager.ServerState.Nodes.IndexOf(countryNode);

            // If server rows for this country already follow its group row, nothing is inserted.
            // The state set above stays, but the chevron and the change notification are skipped.
            if (StateManager.ServerState.Nodes.Count > countryIndex + 1 &&
            StateManager.ServerState.Nodes[countryIndex + 1].IsServer &&
            StateManager.ServerState.Nodes[countryIndex + 1].Country == country)
            {
                return;
            }

            for (int i = 0; i < serverNodes.Count; i++)
            {
                StateManager.ServerState.Nodes.Insert(countryIndex + 1 + i, serverNodes[i]);
            }

            // When the selection is a server row of this country, it is pointed at the new row
            // with the same first-server host and port. `IsRetriggerConnect` is cleared for that
            // change.
            for (int i = 0; i < serverNodes.Count; i++)
            {
                if (StateManager.ServerState.CurrentSelectedNode != null && StateManager.ServerState.CurrentSelectedNode != StateManager.ServerState.SmartConnectNode)
                {
                    if (serverNodes[i].Servers[0].Host == StateManager.ServerState.CurrentSelectedNode.Servers[0].Host &&
                    serverNodes[i].Servers[0].Port == StateManager.ServerState.CurrentSelectedNode.Servers[0].Port &&
                    StateManager.ServerState.CurrentSelectedNode.IsServer &&
                    serverNodes[i].Country == StateManager.ServerState.CurrentSelectedNode.Country && serverNodes[i] != null)
                    {
                        StateManager.ServerState.IsRetriggerConnect = false;
                        StateManager.ServerState.CurrentSelectedNode = serverNodes[i];
                        break;
                    }
                }
            }

            RestoreScrollPosition?.Invoke();
            countryNode.ExpandIconKind = "ChevronDown";

        }
        else
        {
            SaveScrollPosition?.Invoke();
            // Only server rows whose `IsTag` matches the group row's are removed.
            var serverNodesToRemove = StateManager.ServerState.Nodes
            .Where(n => n.IsServer && n.Country == country && n.IsTag == countryNode.IsTag)
            .ToList();

            foreach (var node in serverNodesToRemove)
            {
                StateManager.ServerState.Nodes.Remove(node);
            }
            RestoreScrollPosition?.Invoke();
            countryNode.ExpandIconKind = "ChevronRight";
        }

        this.RaisePropertyChanged(nameof(ExpandedStates));
    }

    /// <summary>
    /// Expands the given country node when requested, unless it is already expanded.
    /// </summary>
    public void NodeCountryExpansion(string country)
    {
        // Smart Connect has no server rows to show, so it is never expanded.
        if (string.IsNullOrEmpty(country) || country == "Smart Connect")
        {
            return;
        }

        // Same state rebuild as in `ToggleCountryExpansion`. An already expanded country returns
        // here, so the call only expands, and it does not touch the scroll callbacks.
        CheckCorrectExpandCollapse();
        bool isExpanded = ExpandedStates.TryGetValue(country, out var expanded) && expanded;

        if (isExpanded)
        {
            return;
        }

        bool newState = !isExpanded;
        ExpandedStates[country] = newState;

        var countryNode = StateManager.ServerState.Nodes.FirstOrDefault(n => n.Country == country && !n.IsServer);

        if (countryNode == null)
        {
            return;
        }

        if (newState)
        {
            CollapseOtherCountries(country);

            var serverNodes = _serverManager.CreateServerNodesForCountry(country, countryNode.IsTag);
            int countryIndex = StateManager.ServerState.Nodes.IndexOf(countryNode);

            // Rows already present after the group are left as they are, and the notification and
            // chevron are skipped, as in `ToggleCountryExpansion`.
            if (StateManager.ServerState.Nodes.Count > countryIndex + 1 &&
                StateManager.ServerState.Nodes[countryIndex + 1].IsServer &&
                StateManager.ServerState.Nodes[countryIndex + 1].Country == country)
            {
                return;
            }

            for (int i = 0; i < serverNodes.Count; i++)
            {
                StateManager.ServerState.Nodes.Insert(countryIndex + 1 + i, serverNodes[i]);
            }


            countryNode.ExpandIconKind = "ChevronDown";
        }

        this.RaisePropertyChanged(nameof(ExpandedStates));
    }

    /// <summary>
    /// Updates the visibility of nodes based on their expansion state.
    /// </summary>
    private void UpdateNodeVisibility()
    {
        // Group rows get a down chevron only when their country is marked expanded, and a right
        // chevron otherwise, including when the country has no entry.
        foreach (var node in StateManager.ServerState.Nodes)
        {
            if (!node.IsServer)
            {
                if (ExpandedStates.TryGetValue(node.Country, out var isExpanded))
                {
                    node.ExpandIconKind = isExpanded ? "ChevronDown" : "ChevronRight";
                }
                else
                {
                    node.ExpandIconKind = "ChevronRight";
                }
            }
        }
    }

    /// <summary>
    /// Preserves latency values from old servers to new servers based on Host+Port matching
    /// </summary>
    private void PreserveLatency(List<Server> oldServers, List<Server> newServers)
    {
        // A null list on either side leaves the new servers unchanged.
        if (oldServers == null || newServers == null)
        {
            return;
        }

        foreach (var newServer in newServers)
        {
            var oldServer = oldServers.FirstOrDefault(s =>
                s.Host == newServer.Host &&
                s.Port == newServer.Port);

            if (oldServer is not null && oldServer.ServerLatency != null)
            {
                newServer.ServerLatency = oldServer.ServerLatency;
            }
        }
    }

    /// <summary>
    /// Checks and ensures that the correct country group remains expanded.
    /// Clears all expanded states and expands the country group of the first server node currently listed.
    /// </summary>
    private void CheckCorrectExpandCollapse()
    {
        // Only the first server row's country is recorded. This matches the rows because
        // `CollapseOtherCountries` keeps one country's server rows listed at a time.
        ExpandedStates.Clear();
        var firstServerNode = StateManager.ServerState.Nodes.FirstOrDefault(n => n.IsServer);
        if (firstServerNode != null)
        {
            ExpandedStates[firstServerNode.Country] = true;
        }
    }
}
