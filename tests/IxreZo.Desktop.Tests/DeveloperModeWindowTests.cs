/*
 * Tests of the developer mode window, opened as a window owned by the main window from the Account
 * page after sign-up. They cover the gRPC and app log lists and copying, the API URL list with
 * pinning and a health check, and device info with rule set downloads. While connected, they also
 * cover the engine config, logs, outbound latency and live connections. OpenAsync opens the window
 * and waits until the owner lists it, then returns it with its view model. Every test closes the
 * window in finally, and tests that change the gRPC URL override or start the engine undo that
 * too.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Avalonia.Controls;
using Xunit;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using IxreZo.Core.Enums;
using IxreZo.Core.Managers;
using IxreZo.Core.Services.DeveloperMode;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.ViewModels;
using IxreZo.Desktop.Views;
using static IxreZo.Desktop.Tests.TestApp;

namespace IxreZo.Desktop.Tests;

public class DeveloperModeWindowTests
{
    private static async Task<(DeveloperModeWindow, DeveloperModeViewModel)> OpenAsync()
    {
        // The Account page supplies the window that owns the developer window.
        var owner = (Window)TopLevel.GetTopLevel(await ShowPage<AccountView>(PageName.Account));
        DeveloperModeWindow.Open(owner);
        DeveloperModeWindow window = null;
        await WaitUntil(() => (window = owner.OwnedWindows.OfType<DeveloperModeWindow>().FirstOrDefault()) != null);
        return (window, (DeveloperModeViewModel)window.DataContext);
    }

    [AvaloniaFact]
    public async Task GrpcAndAppLogs_FillAndCopyOut()
    {
        await SignUpAsync();
        var (window, vm) = await OpenAsync();
        try
        {
            // After sign-up the gRPC and app log lists already hold entries, and the first gRPC
            // method must appear rendered.
            Assert.NotEmpty(vm.GrpcEntries);
            Assert.NotEmpty(vm.AppLogs);
            await WaitUntil(() => window.GetVisualDescendants().OfType<TextBlock>().Any(t => t.Text == vm.FilteredGrpcEntries[0].Method));

            await vm.CopyAppLogAsync(window);
            Assert.Contains(vm.AppLogs[0].Message, await window.Clipboard.GetTextAsync());
        }
        finally
        {
            window.Close();
        }
    }

    [AvaloniaFact]
    public async Task ApiUrls_ActiveMarked_PinAndHealthCheck()
    {
        await SignUpAsync();
        var (window, vm) = await OpenAsync();
        try
        {
            // Exactly one API URL is marked active, and it is the backend's public URL.
            var active = Assert.Single(vm.ApiUrls, u => u.IsActive);
            Assert.Equal(Store.PublicUrl, active.Url);

            // Selecting a URL sets DeveloperModeStore.GrpcUrlOverride; finally selects the entry
            // whose Url is null to undo the selection for later tests.
            vm.SelectedApiUrl = active;
            Assert.Equal(Store.PublicUrl, DeveloperModeStore.GrpcUrlOverride);
            // Execute returns an observable that runs only when subscribed to, so Subscribe is
            // what starts the call.
            vm.TestApiCall.Execute().Subscribe();
            await WaitUntil(() => vm.ApiUrlStatusText.StartsWith("OK"));
        }
        finally
        {
            vm.SelectedApiUrl = vm.ApiUrls.First(u => u.Url == null);
            window.Close();
        }
    }

    [AvaloniaFact]
    public async Task DeviceInfo_AndRuleSetsDownloadedFromHere_Listed()
    {
        await SignUpAsync();
        var (window, vm) = await OpenAsync();
        try
        {
            // Waits for device info to hold items beyond section headers and for the rule set scan
            // to finish.
            await WaitUntil(() => vm.FilteredDeviceInfoItems.Any(i => !i.IsSection) && vm.RuleSetStatusText != "Scanning...");
            Assert.Contains(vm.FilteredDeviceInfoItems, i => i.IsSection);

            // Downloaded from here, the rule files are listed on disk with their last download.
            vm.DownloadRuleSets.Execute().Subscribe();
            // A successful download must leave the files on disk with a successful last download,
            // and must record at least one download.
            await WaitUntil(() => vm.RuleSetItems.Any(i => i.Exists && i.LastDownload is { Success: true }) && vm.RuleSetDownloads.Count > 0);
        }
        finally
        {
            window.Close();
        }
    }

    [AvaloniaFact]
    public async Task WhileConnected_EngineConfigLogOutboundLatencyAndLiveConnections()
    {
        await SignUpAsync();
        // Showing the server page after sign-in connects Smart Connect.
        await ShowPage<ServerView>(PageName.Server);
        await WaitUntil(() => Get<IStateManager>().ServerState.ConnectionStatus == ConnectionStatusEnum.Connected);
        // The status reads Connected a moment before the engine listens (the check goes direct).
        await WaitUntil(() =>
        {
            // Tries to connect to port 9090 until it accepts, so the engine is listening before
            // the window reads from it.
            try { using var api = new TcpClient(); api.Connect(IPAddress.Loopback, 9090); return true; }
            catch (SocketException) { return false; }
        });
        // The tunnel is declared with using var before the window opens, so it stays open for the
        // whole test and is disposed at the end of the method, after finally.
        using var tunnel = new TcpClient();
        var (window, vm) = await OpenAsync();
        try
        {
            Assert.Contains("\"outbounds\"", vm.SingBoxConfigText);
            await WaitUntil(() => vm.FilteredSingBoxLogs.Any(l => l.Message.Contains("127.0.0.1:11801")));

            vm.TestOutboundLatency.Execute().Subscribe();
            await WaitUntil(() => vm.OutboundNodes.Any(n => n.DelayMs > 0));

            // A tunnel kept open through the HTTP inbound is a live connection of the engine.
            var port = new Uri(TestAppBuilder.SiteUrl).Port;
            await tunnel.ConnectAsync(IPAddress.Loopback, 11801);
            // Sends an HTTP CONNECT to the site's port through the inbound and reads the reply
            // within 10 seconds. This leaves an established tunnel held open while the connection
            // list is checked.
            await tunnel.GetStream().WriteAsync(Encoding.ASCII.GetBytes($"CONNECT 127.0.0.1:{port} HTTP/1.1\r\nHost: 127.0.0.1:{port}\r\n\r\n"));
            await tunnel.GetStream().ReadAsync(new byte[64]).AsTask().WaitAsync(TimeSpan.FromSeconds(10));
            await WaitUntil(() => vm.FilteredConnectionItems.Any(i => i.Entry.DestinationPort == port.ToString() && i.Entry.IsActive));
        }
        finally
        {
            window.Close();
            await StopEngineAsync();
        }
    }
}
