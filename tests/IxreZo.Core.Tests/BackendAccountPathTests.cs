using System.Text.Json;
using Evlalor.Types;
using IxreZo.Backend;
using IxreZo.Core.Data;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Core.Services;
using IxreZo.Core.Services.Grpc;
using IxreZo.Core.States;
using Xunit;

namespace IxreZo.Core.Tests;

/// <summary>
/// One account's path through the core's services against the backend stand-in, reached over TLS
/// through GrpcChannelProvider (pinned CA, host "Local", fastest-URL test over the saved list).
/// </summary>
public class BackendAccountPathTests
{
    [Fact]
    public async Task RegisterLoginNodesOrder_OrderStaysUnpaid()
    {
        var port = TestSupport.FreePort();
        var store = new Store();
        await using var backend = BackendServer.Create(port, store: store);
        await backend.StartAsync();

        GuiDbCollection.UseOwnConfigFolder();
        var state = new StateManager(new ServerState(), new AppState(null, new RegistryEditor()), new UserState(), new SettingState(), new DataContext());
        state.SettingState.ProductionBaseurls = JsonSerializer.Serialize(new[] { $"https://127.0.0.1:{port}" });
        var settings = new TestAppSettings();
        var interceptor = new ClientMetadataInterceptor(state, settings);
        using var channels = new GrpcChannelProvider(state, interceptor);
        var auth = new AuthService(state, settings, channels, interceptor);
        var servers = new ServerService(state, settings, channels, interceptor);
        var orders = new OrderService(state, settings, channels, interceptor);

        // Registering is the first backend call, so it is also where the channel provider first
        // picks a URL; the assertion on primaryUrl below depends on this.
        var registered = await auth.RegisterAsync("secret-1", "", "0", "test-device-1", "en-US", 10);
        Assert.True(registered.Success, registered.Message);
        var userId = registered.Data.User.UserId;
        // A newly registered account has no paid time, so its expire time starts at 0.
        Assert.Equal(0, registered.Data.User.ExpireTime);
        Assert.Equal($"https://127.0.0.1:{port}", state.SettingState.primaryUrl);

        // Logging in needs the user id that registration returned, and it gives the token that
        // every later call uses.
        var login = await auth.LoginAsync(userId, "secret-1", "1.0.0", "0", "test-device-1", "0", "en-US", 10);
        Assert.True(login.Success, login.Message);
        var token = login.Data.Token;

        var nodes = await servers.GetSubscribedServersAsync("", token, "all", 10);
        Assert.True(nodes.Success, nodes.Message);
        var groups = nodes.Data.NodesResponse.Nodes.Nodes_;
        Assert.NotEmpty(groups);
        // An account with no paid time gets no VIP groups in its node list.
        Assert.DoesNotContain(groups, g => g.IsVip);
        Assert.All(groups.SelectMany(g => g.Servers), s => Assert.Equal("127.0.0.1", new Uri(s.Uri).Host));

        var order = await orders.CreateOrderAsync(token, 1, PayMethod.Card, OrderVendor.Stripe, "USD", 1, 0, 10);
        Assert.True(order.Success, order.Message);
        var again = await orders.GetOrderAsync(token, order.Data.Id, 10);
        Assert.True(again.Success, again.Message);
        // Nothing paid the order, so it must not have reached Completed.
        Assert.NotEqual(OrderState.Completed, again.Data.State);
        // Checking the session again shows that creating an order added no time to the account.
        Assert.Equal(0, (await auth.CheckSessionAsync(token, "0", "en-US", 10)).Data.User.ExpireTime);
    }
}
