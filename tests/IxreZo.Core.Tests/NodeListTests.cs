using System.Text.Json;
using IxreZo.Backend;
using IxreZo.Core.Data;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Data;
using IxreZo.Core.Services;
using IxreZo.Core.Services.DeveloperMode;
using IxreZo.Core.Services.Grpc;
using IxreZo.Core.States;
using IxreZo.Core.Toolbox.Connection;
using Xunit;

namespace IxreZo.Core.Tests;

/// <summary>
/// The node list through ServerManager and the core's gRPC services against the backend stand-in,
/// which decides what each account may see.
/// </summary>
[Collection("gui.db")]
public class NodeListTests
{
    [Fact]
    public async Task GetNodes_ShowsWhatTheAccountMayUse_MarksVipZones_AndExpandsACountry()
    {
        var url = $"https://127.0.0.1:{TestSupport.FreePort()}";
        await using var backend = BackendServer.Create(new Uri(url).Port, store: new Store());
        await backend.StartAsync();

        GuiDbCollection.UseOwnConfigFolder();
        var state = new StateManager(new ServerState(), new AppState(null, new RegistryEditor()), new UserState(), new SettingState(), new DataContext());
        state.SettingState.ProductionBaseurls = JsonSerializer.Serialize(new[] { url });
        var settings = new TestAppSettings();
        var interceptor = new ClientMetadataInterceptor(state, settings);
        using var channels = new GrpcChannelProvider(state, interceptor);
        var auth = new AuthService(state, settings, channels, interceptor);
        var manager = new ServerManager(state, new ServerService(state, settings, channels, interceptor), new ProcessManager(),
            new ConnectivityChecker(), new LatencyChecker(), new NoSystemProxy());

        // Each call replaces the user in state, so the next GetNodesAsync runs under the new
        // account's token.
        async Task<List<Node>> NodesOf(string email)
        {
            var login = await auth.LoginAsync(email, "password", "1.0.0", "0", "device-nodes", "0", "en-US", 10);
            Assert.True(login.Success, login.Message);
            state.UserState.SetUser(new User { ExternalToken = login.Data.Token });
            return await manager.GetNodesAsync();
        }

        var svip = await NodesOf("svip@example.test");
        Assert.True(svip[0].IsSmartConnect);
        // The smart-connect node at index 0 holds every server of the other nodes; for example,
        // nodes with 2 and 3 servers give it 5.
        Assert.Equal(svip.Skip(1).Sum(n => n.Servers.Count), svip[0].Servers.Count);
        var germany = Assert.Single(svip, n => n.Country == "de");
        Assert.True(germany.IsVip && germany.ShowSVIP);
        Assert.DoesNotContain(svip, n => n.Country == "jp" && n.ShowSVIP);

        // Expanding a country works on the svip list loaded just before, giving one row per server
        // in jp.
        var rows = manager.CreateServerNodesForCountry("jp");
        // The rows are sorted, so the check does not depend on the order the backend returned them
        // in.
        Assert.Equal(new[] { "jp-1", "jp-2" }, rows.Select(r => r.Identifier).Order());
        Assert.All(rows, r => Assert.True(r.IsServer && r.Servers.Single().Uri.Host == "127.0.0.1"));

        var free = await NodesOf("free@example.test");
        // The free account still gets a smart-connect node first, but it sees fewer nodes than
        // svip and none marked VIP.
        Assert.True(free[0].IsSmartConnect && free.Count > 1 && free.Count < svip.Count);
        Assert.DoesNotContain(free, n => n.IsVip || n.ShowSVIP);

        // The calls were logged for developer mode, over the URL the channel chose.
        Assert.Equal(url, DeveloperModeStore.ActiveGrpcUrl);
        // The logged GetVipZones call succeeded, and its response contained de.
        Assert.Contains(DeveloperModeStore.GetGrpcEntries(), e => e.Method.EndsWith("/GetVipZones") && e.Status == "OK" && e.ResponseJson.Contains("\"de\""));

        // A URL pinned in developer mode is used as it is on the next call.
        var pinned = url.Replace("127.0.0.1", "localhost");
        DeveloperModeStore.SetGrpcUrlOverride(pinned);
        try
        {
            Assert.NotEmpty(await manager.GetNodesAsync());
            Assert.Equal(pinned, DeveloperModeStore.ActiveGrpcUrl);
        }
        finally
        {
            // The override is stored in DeveloperModeStore, so it is cleared here; otherwise the
            // following tests would keep using the pinned URL.
            DeveloperModeStore.SetGrpcUrlOverride(null);
        }
    }
}
