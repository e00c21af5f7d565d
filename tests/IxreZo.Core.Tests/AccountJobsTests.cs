/*
 * Runs end-to-end tests of the core's account features over real gRPC. InitializeAsync starts a
 * BackendServer on a free loopback port around this instance's Store and wires a fresh
 * StateManager, services and managers to it, and DisposeAsync stops the server. xUnit builds a new
 * instance for each test, so every test gets its own Store and state. Tests act through the
 * managers, then check the core's state, or they read and alter the Store directly to see the
 * backend side.
 */
using System.Text.Json;
using IxreZo.Backend;
using IxreZo.Core.Data;
using IxreZo.Core.Enums;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Core.Services;
using IxreZo.Core.Services.Grpc;
using IxreZo.Core.States;
using IxreZo.Core.Toolbox.Connection;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace IxreZo.Core.Tests;

/// <summary>
/// Account, device, update, subscription, shop and server-list jobs through the core's managers,
/// against the backend stand-in on 127.0.0.1.
/// </summary>
[Collection("gui.db")]
public class AccountJobsTests : IAsyncLifetime
{
    private const string AppId = "0";

    /// <summary>
    /// Each test's Store starts from its initial data. Tests also call it directly, bypassing gRPC,
    /// to plant or end sessions and to inspect records.
    /// </summary>
    private readonly Store _store = new();
    private WebApplication _backend;
    private string _url;
    private StateManager _state;
    private AuthManager _auth;
    private AppManager _app;
    private UserManager _user;
    private ProductManager _product;
    private DeviceService _devices;

    public async Task InitializeAsync()
    {
        var port = TestSupport.FreePort();
        _url = $"https://127.0.0.1:{port}";
        // Passing _store makes the gRPC services answer from the same object the tests inspect.
        _backend = BackendServer.Create(port, store: _store);
        await _backend.StartAsync();

        // This must run before any StateManager exists, because the shop test later builds a
        // second StateManager and expects it to read back settings saved by the first.
        GuiDbCollection.UseOwnConfigFolder();
        _state = new StateManager(new ServerState(), new AppState(null, new RegistryEditor()), new UserState(),
            new SettingState(), new DataContext());
        // The saved list points the core at the stand-in; the second address answers nothing.
        _state.SettingState.ProductionBaseurls = JsonSerializer.Serialize(new[] { _url, "https://127.0.0.1:1" });
        _state.AppState.Version = "2.1.0";

        var settings = new TestAppSettings();
        // The one interceptor and the one channel provider are shared by every service, so all
        // calls act on this _state.
        var interceptor = new ClientMetadataInterceptor(_state, settings);
        var channels = new GrpcChannelProvider(_state, interceptor);
        _user = new UserManager(_state, new UserService(_state, settings, channels, interceptor));
        var serverManager = new ServerManager(_state, new ServerService(_state, settings, channels, interceptor),
            new ProcessManager(), new ConnectivityChecker(), new LatencyChecker(), new NoSystemProxy());
        _auth = new AuthManager(_state, new AuthService(_state, settings, channels, interceptor), serverManager, _user);
        _app = new AppManager(_state, new ToolService(_state, settings, channels, interceptor), channels, interceptor, settings);
        _product = new ProductManager(new ProductService(_state, settings, channels, interceptor));
        _devices = new DeviceService(_state, settings, channels, interceptor);
    }

    public async Task DisposeAsync() => await _backend.DisposeAsync();

    [Fact]
    public async Task Login_RightPasswordSignsIn_WrongPasswordGivesTheIncorrectKey()
    {
        // No email is given. The account id the backend assigns, read back from ExternalId, serves
        // as the login name below.
        Assert.True((await _auth.RegisterAsync("secret-1", "", AppId)).Success);
        var userId = _state.UserState.User.ExternalId;
        Assert.True((await _auth.LogoutAsync(AppId)).Success);
        Assert.False(_state.UserState.IsAuthenticated);

        // A rejected login leaves the client signed out and reports the resource key
        // MessageUserInfoIncorrect_Text rather than server text.
        var wrong = await _auth.LoginAsync(userId, "secret-2", AppId, "0");
        Assert.False(wrong.Success);
        Assert.Equal("MessageUserInfoIncorrect_Text", wrong.Message);
        Assert.False(_state.UserState.IsAuthenticated);

        var right = await _auth.LoginAsync(userId, "secret-1", AppId, "0");
        Assert.True(right.Success, right.Message);
        Assert.True(_state.UserState.IsAuthenticated);
        Assert.Equal(userId, _state.UserState.User.ExternalId);
        // 32 lowercase hex digits are 16 bytes. That is the size NodesApi.GetNodes needs when it
        // turns the base64 token back into hex and builds a Guid from those bytes.
        Assert.Matches("^[0-9a-f]{32}$", _state.UserState.User.ExternalToken);
        Assert.True(_state.UserState.User.IsNew);
        Assert.False(_state.UserState.User.IsVIP);
        Assert.True((await _auth.VerifyEmailAsync("user@mail.test", AppId)).Success);
    }

    [Fact]
    public async Task SessionCheck_FailsOnceTheBackendEndsTheSession()
    {
        Assert.True((await _auth.RegisterAsync("secret-1", "", AppId)).Success);
        Assert.True((await _auth.CheckSessionAsync(AppId)).Data);

        // This ends the session inside the Store without telling the client. CheckSessionAsync
        // reports validity in Data, which must now be false.
        _store.Logout(_state.UserState.User.ExternalToken);
        Assert.False((await _auth.CheckSessionAsync(AppId)).Data);
    }

    [Fact]
    public async Task DeviceRegistration_RecordsTheDeviceBeforeAnyLogin()
    {
        // On Linux AppState.DeviceId is empty (the code derives it only on Windows and macOS), so
        // the id DeviceManager would send is given here.
        await _devices.CreateDeviceAsync("first-start-pc", "2.1.0", "windows", "v:10 (22631)");
        Assert.Equal("v:10 (22631)", _store.RegisteredDevices["first-start-pc"].OsVersion);
    }

    [Fact]
    public async Task RegisterWithReferral_GivesVipTime_ThatTheSubscriptionReports()
    {
        // 999999 is expected to match no account, so registration fails with the invalid-referral
        // resource key.
        var invalid = await _auth.RegisterAsync("secret-1", "999999", AppId);
        Assert.Equal("MessageUserRegisterInvalidRefer_Text", invalid.Message);

        Assert.True((await _auth.RegisterAsync("secret-1", "", AppId)).Success);
        var referrer = _state.UserState.User.ExternalId;
        await _auth.LogoutAsync(AppId);
        // The referrer's account id doubles as the referral code; GetUserReferral's refer_code
        // extension returns UserId too.
        var referred = await _auth.RegisterAsync("secret-2", referrer, AppId);
        Assert.True(referred.Success, referred.Message);
        Assert.True(_state.UserState.User.IsVIP);

        var duration = await _user.UpdateSubscriptionAsync();
        Assert.NotNull(duration);
        // Remaining is read a moment after the grant, so it sits just under the full referral
        // days. The 0.1-day margin (2.4 hours) absorbs that delay.
        Assert.InRange(duration.Remaining.TotalDays, Store.ReferralDaysNewUser - 0.1, Store.ReferralDaysNewUser);
        Assert.False(duration.IsExpired);
        // The returned duration must be the same object stored in UserState.RemainingVipDuration,
        // which Assert.Same checks by reference.
        Assert.Same(duration, _state.UserState.RemainingVipDuration);
        Assert.NotNull(_state.UserState.SubscriptionInfo);
    }

    [Fact]
    public async Task CheckForVersionUpdate_NewerVersionOffersIt_SameVersionIsUpToDate()
    {
        // 2.0.0 is expected to be below the Store's latest windows version, but not low enough to
        // force the update.
        _state.AppState.Version = "2.0.0";
        var newer = await _app.CheckForVersionUpdate(AppId);
        Assert.True(newer.HasUpdate);
        Assert.False(newer.ShouldForceUpdate);
        Assert.Equal(_store.LatestVersions["windows"], newer.NewVersion);
        Assert.False(_state.AppState.IsLatestVersion);

        _state.AppState.Version = _store.LatestVersions["windows"];
        Assert.False((await _app.CheckForVersionUpdate(AppId)).HasUpdate);
        Assert.True(_state.AppState.IsLatestVersion);
    }

    [Fact]
    public async Task DeviceList_ShowsTheUsersDevices_AndUnbindRemovesOne()
    {
        Assert.True((await _auth.RegisterAsync("secret-1", "", AppId)).Success);
        // The same account signed in on another computer.
        _store.Login(_state.UserState.User.ExternalId, Store.Sha1("secret-1"), new DeviceRecord { Id = "other-pc", Name = "Other PC", Os = "windows" });

        Assert.Equal(Store.MaxOnlineDevices, await _app.GetMaxOnlineDevicesAsync());
        var devices = await _app.RetrieveDeviceList(AppId);
        // With a predicate, Assert.Single checks that exactly one entry is other-pc and returns it
        // for the unbind below.
        var other = Assert.Single(devices, d => d.DeviceID == "other-pc");
        Assert.Equal(devices.Count, _state.AppState.CountOfDevice);

        Assert.True((await _app.RemoveBoundDevice(AppId, other)).Success);
        Assert.DoesNotContain(await _app.RetrieveDeviceList(AppId), d => d.DeviceID == "other-pc");
        // Unbinding a device that is no longer bound must fail rather than succeed silently.
        Assert.False((await _app.RemoveBoundDevice(AppId, other)).Success);
    }

    [Fact]
    public async Task ShopPage_AndApiServerSync_ComeFromTheBackend()
    {
        Assert.True((await _auth.RegisterAsync("secret-1", "", AppId)).Success);
        var shop = await _product.GetProductUrlAsync(AppId, _state.UserState.User.ExternalToken, LanguageEnum.en_US);
        Assert.True(shop.Success, shop.Message);
        // GetProductPage builds the shop link from Store.PublicUrl, so PublicUrl must equal _url
        // for this to hold.
        Assert.StartsWith(_url, shop.Data);

        // GetApiServers answers with PublicUrl alone, so the synced list drops the unreachable
        // second address.
        await _app.SyncApiServersAsync();
        // A second StateManager acts as a restarted app. It proves the synced list was saved to
        // settings rather than only set on _state.
        var restarted = new StateManager(new ServerState(), new AppState(null, new RegistryEditor()), new UserState(),
            new SettingState(), new DataContext());
        Assert.Equal(new[] { _url }, JsonSerializer.Deserialize<string[]>(restarted.SettingState.ProductionBaseurls));
    }
}
