/*
 * Connection tests drive the server list and the connect button of a signed-in app against the
 * backend's Store and a running engine process. Results are checked through the UI, through
 * ServerState, and with a request sent through the engine's HTTP inbound on port 11801.
 * SignInAndShowServersAsync signs in or signs up, then waits for the first load, which selects
 * Smart Connect and connects; tests wait on ServerState.ConnectionStatus before acting. Every test
 * stops the engine in finally. Tests that change shared things, such as Store's server list, the
 * engine binary's file mode or a static timer, restore or reset them.
 */
using System.Net;
using System.Reflection;
using Avalonia.Controls;
using Avalonia.Controls.Notifications;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using IxreZo.Core.Constants;
using IxreZo.Core.Enums;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Data;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.Localizations;
using IxreZo.Desktop.States;
using IxreZo.Desktop.ViewModels;
using IxreZo.Desktop.Views;
using Xunit;
using static IxreZo.Desktop.Tests.TestApp;

namespace IxreZo.Desktop.Tests;

/// <summary>
/// The server page and the home page's connection, from a signed-in app, through the backend and
/// engine stand-ins. Each test stops the engine it started, as its ports are fixed.
/// </summary>
public class ConnectionTests
{
    private static IStateManager State => Get<IStateManager>();

    private static async Task<ServerView> SignInAndShowServersAsync(string email = null)
    {
        // Without an email a new account is made; with one, that existing Store account signs in
        // with the password "password".
        if (email == null) await SignUpAsync();
        else Assert.True((await Get<IAuthManager>().LoginAsync(email, "password", "0", "0")).Success);
        var view = await ShowPage<ServerView>(PageName.Server);
        // The first load selects Smart Connect, which connects (the state starts with a retrigger).
        await WaitUntil(() => State.ServerState.Nodes.Count > 1 && State.ServerState.CurrentSelectedNode != null);
        return view;
    }

    private static Window WindowOf(Control view) => (Window)TopLevel.GetTopLevel(view);

    /// <summary>
    /// Finds the button by name across the whole window rather than inside the page.
    /// </summary>
    private static Button ConnectButton(Control view) =>
        WindowOf(view).GetVisualDescendants().OfType<Button>().First(b => b.Name == "ConnectButton");

    /// <summary>
    /// A request through the engine's HTTP inbound reaches the local site. The status may read
    /// Connected a moment before the engine listens (the connectivity check goes direct).
    /// </summary>
    private static async Task AssertProxiedAsync()
    {
        // The hit count is taken first, so the final check proves that this request, not an
        // earlier one, reached the site.
        var hits = TestAppBuilder.SiteHits;
        using var client = new HttpClient(new HttpClientHandler { Proxy = new WebProxy("127.0.0.1", 11801), UseProxy = true }) { Timeout = TimeSpan.FromSeconds(10) };
        HttpResponseMessage response = null;
        // Retries up to 50 times with 100 ms pauses while the inbound refuses connections; any
        // response, whatever its status, ends the loop.
        for (var attempt = 0; response == null && attempt < 50; attempt++)
        {
            try { response = await client.GetAsync(TestAppBuilder.SiteUrl); }
            catch (HttpRequestException) { await Task.Delay(100); }
        }
        // The site answers 204 No Content; a response still null after every attempt fails here.
        Assert.Equal(HttpStatusCode.NoContent, response?.StatusCode);
        Assert.True(TestAppBuilder.SiteHits > hits);
    }

    [AvaloniaFact]
    public async Task ServerList_GroupsByCountryWithSvipMarks_ExpandsRefreshes_AndShowsLatency()
    {
        var view = await SignInAndShowServersAsync("svip@example.test");
        // A server added later in the test to check that Refresh picks up new servers; finally
        // removes it so later tests see the usual list.
        var added = new Backend.NodeServer { Id = "fr-1", Name = "France 01", Country = "fr", Port = 20008 };
        try
        {
            var nodes = State.ServerState.Nodes;
            // The first entry is the Smart Connect item, ahead of the country groups; only the de
            // group carries the SVIP mark for this account.
            Assert.True(nodes[0].IsSmartConnect);
            Assert.Contains(nodes, n => n.Country == "us" && !n.ShowSVIP);
            Assert.Contains(nodes, n => n.Country == "de" && n.ShowSVIP);
            await WaitUntil(() => view.GetVisualDescendants().OfType<ListBox>().First(l => l.Name == "NodeListBox").ItemCount == nodes.Count);

            // Each listed group's latency is measured through xray and drawn as a "good" mark.
            Assert.True(await WaitFor(() => nodes.All(n => n.Servers[0].ServerLatency?.Latency > 0), 30000));
            await WaitUntil(() => view.GetVisualDescendants().OfType<Avalonia.Svg.Skia.Svg>().Where(s => s.Classes.Contains("node-latency"))
                .All(s => s.Path.EndsWith("lightning-good.svg")));

            // A group's expand button is the one whose CommandParameter is the country code;
            // expanding adds that country's servers as rows and changes the group's icon.
            var expand = view.GetVisualDescendants().OfType<Button>().First(b => "us".Equals(b.CommandParameter));
            expand.Command.Execute(expand.CommandParameter);
            await WaitUntil(() => State.ServerState.Nodes.Any(n => n.IsServer && n.Country == "us"));
            Assert.Equal("ChevronDown", State.ServerState.Nodes.First(n => n.Country == "us" && !n.IsServer).ExpandIconKind);

            // Adding to Store.Servers under its lock and then pressing Refresh must bring the new
            // fr group into the list.
            lock (Store) Store.Servers.Add(added);
            view.GetVisualDescendants().OfType<Button>().First(b => b.Name == "RefreshButton").Command.Execute(null);
            await WaitUntil(() => State.ServerState.Nodes.Any(n => n.Country == "fr"));
        }
        finally
        {
            lock (Store) Store.Servers.Remove(added);
            await StopEngineAsync();
        }
    }

    [AvaloniaFact]
    public async Task PickingANode_ConnectsThroughTheEngine_AndTheSecondPressDisconnects()
    {
        var view = await SignInAndShowServersAsync();
        try
        {
            // Waits for the first load's Smart Connect connection before switching, so the switch
            // replaces a running connection.
            await WaitUntil(() => State.ServerState.ConnectionStatus == ConnectionStatusEnum.Connected);
            var list = view.GetVisualDescendants().OfType<ListBox>().First(l => l.Name == "NodeListBox");
            // Setting the list's selection is enough to connect to that group.
            list.SelectedItem = State.ServerState.Nodes.First(n => n.Country == "jp");
            await WaitUntil(() => State.ServerState.ConnectionStatus == ConnectionStatusEnum.Connected && State.ServerState.ServerConnected.Country == "jp");
            // The engine's process id is kept so that it can be checked as stopped after the
            // disconnect.
            var engine = Get<IProcessManager>().ConnectionProcessId!.Value;
            await AssertProxiedAsync();
            Assert.Equal(LocalizationManager.GetLocalizedString("ConnectConnected_Text"),
                WindowOf(view).GetVisualDescendants().OfType<TextBlock>().First(t => t.Name == "ConnectionStatus").Text);

            // Pressing the connect button while connected disconnects and must end the engine
            // process.
            ConnectButton(view).Command.Execute(null);
            await WaitUntil(() => State.ServerState.ConnectionStatus == ConnectionStatusEnum.Disconnected);
            Assert.False(Get<IProcessManager>().IsProcessRunning(engine));
        }
        finally
        {
            await StopEngineAsync();
        }
    }

    [AvaloniaFact]
    public async Task SmartConnect_FromTheHomeButton_AndFromTheTray()
    {
        var view = await SignInAndShowServersAsync();
        try
        {
            await WaitUntil(() => State.ServerState.ConnectionStatus == ConnectionStatusEnum.Connected);
            // Disconnects, then presses the same button again; with nothing else picked it
            // reconnects through Smart Connect, which PreviousNodeType records.
            ConnectButton(view).Command.Execute(null);
            await WaitUntil(() => State.ServerState.ConnectionStatus == ConnectionStatusEnum.Disconnected);
            ConnectButton(view).Command.Execute(null);
            await WaitUntil(() => State.ServerState.ConnectionStatus == ConnectionStatusEnum.Connected);
            Assert.Equal(NodeType.SmartConnect, State.ServerState.PreviousNodeType);
            ConnectButton(view).Command.Execute(null);
            await WaitUntil(() => State.ServerState.ConnectionStatus == ConnectionStatusEnum.Disconnected);

            // The tray's Smart Connect must restore the window from the tray and select the Smart
            // Connect node itself.
            Get<IWindowState>().IsMinimizedToTray = true;
            Get<AppViewModel>().OnSmartConnectClick();
            await WaitUntil(() => State.ServerState.ConnectionStatus == ConnectionStatusEnum.Connected);
            Assert.False(Get<IWindowState>().IsMinimizedToTray);
            Assert.Same(State.ServerState.SmartConnectNode, State.ServerState.CurrentSelectedNode);
            await AssertProxiedAsync();
        }
        finally
        {
            await StopEngineAsync();
        }
    }

    [AvaloniaFact]
    public async Task EngineFailingToStart_ShowsTheConnectionFailure()
    {
        // The engine can't be run, so the connection the server page starts fails.
        var engine = Path.Combine(CoreConstants.Folder.GetVPNBinaryPath(), CoreConstants.ExternalApp.ProxyConnectorExe);
        var mode = File.GetUnixFileMode(engine);
        File.SetUnixFileMode(engine, UnixFileMode.UserRead);
        try
        {
            var view = await SignInAndShowServersAsync();
            var message = LocalizationManager.GetLocalizedString("MessageConnectConnectionFailure_Text");
            // The failure shows as a notification card whose message equals the localized
            // connection-failure text, and the status ends as Disconnected.
            await WaitUntil(() => WindowOf(view).GetVisualDescendants().OfType<NotificationCard>().Any(c => ((Notification)c.Content).Message == message));
            Assert.Equal(ConnectionStatusEnum.Disconnected, State.ServerState.ConnectionStatus);
        }
        finally
        {
            File.SetUnixFileMode(engine, mode);
            await StopEngineAsync();
        }
    }

    [AvaloniaFact]
    public async Task HealthCheck_FailingThreeTimes_ReloadsTheNodesAndReconnects()
    {
        // The timer is one per process, made by the first server page to see a connection; this
        // test's app makes its own page.
        typeof(ServerViewModel).GetField("_healthCheckTimer", BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, null);
        // A VIP user sees a free and a VIP group of Japan; the connection goes to the free one.
        var view = await SignInAndShowServersAsync("vip@example.test");
        try
        {
            // Rows whose IsServer is false are groups, so this counts Japan's groups.
            Assert.Equal(2, State.ServerState.Nodes.Count(n => n.Country == "jp" && !n.IsServer));
            await WaitUntil(() => State.ServerState.ConnectionStatus == ConnectionStatusEnum.Connected);
            view.GetVisualDescendants().OfType<ListBox>().First(l => l.Name == "NodeListBox").SelectedItem =
                State.ServerState.Nodes.First(n => n.Country == "jp" && !n.IsVip);
            await WaitUntil(() => State.ServerState.ConnectionStatus == ConnectionStatusEnum.Connected && State.ServerState.ServerConnected.Country == "jp");
            var engine = Get<IProcessManager>().ConnectionProcessId!.Value;

            // The ping URL stops answering: checks at 30 s, then 5 s and 5 s later fail.
            State.SettingState.ConnectivityCheckUrl = $"http://127.0.0.1:{TestAppBuilder.FreePort()}/generate_204";
            // 40 seconds covers the 30 + 5 + 5 seconds of failing checks before
            // IsConnectionUnstable is set.
            Assert.True(await WaitFor(() => State.ServerState.IsConnectionUnstable, 40000));
            // Recovery means a new engine process with a different id plus a Connected status, and
            // the old process must be gone.
            Assert.True(await WaitFor(() => Get<IProcessManager>().ConnectionProcessId is int now && now != engine
                && State.ServerState.ConnectionStatus == ConnectionStatusEnum.Connected, 30000));
            Assert.False(Get<IProcessManager>().IsProcessRunning(engine));
            await AssertProxiedAsync();
        }
        finally
        {
            await StopEngineAsync();
        }
    }
}
