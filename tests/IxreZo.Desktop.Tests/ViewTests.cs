/*
 * Drives the app's settings, login, register, connect, server, API status and update pages through
 * their real controls in a headless window, then checks the saved settings, global state and
 * navigation that result. Each test resolves its view model from the app's shared service
 * container and hands it to Show, which builds the matching view and waits briefly for layout.
 * State changes outlive a test because the container is shared, so several tests put back what
 * they changed: sign-in, the check URL, the reconnect flag and the server selection. Saves that
 * run asynchronously are checked by polling with TestApp.WaitFor rather than asserting at once.
 */
using System.Net;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.LogicalTree;
using Avalonia.VisualTree;
using Microsoft.Extensions.DependencyInjection;
using IxreZo.Core.Enums;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Data;
using IxreZo.Core.States;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.States;
using IxreZo.Desktop.ViewModels;
using IxreZo.Desktop.ViewModels.Dialogs;
using IxreZo.Desktop.ViewModels.Pages.Settings;
using IxreZo.Desktop.Views.Dialogs;
using Xunit;
using Loc = IxreZo.Desktop.Assets.Localizations.Resources;

namespace IxreZo.Desktop.Tests;

/// <summary>
/// Each page as the app shows it: the view the ViewLocator finds for the view model the app's
/// services make, in a window, driven through its controls.
/// </summary>
public class ViewTests
{
    /// <summary>
    /// Every call resolves from the one App.Services container, so view models and state managers
    /// are shared by all tests in the run.
    /// </summary>
    private static T Get<T>() => App.Services.GetRequiredService<T>();

    private static IStateManager State => Get<IStateManager>();

    private static async Task<Window> Show(object viewModel)
    {
        // The view is picked by the same ViewLocator the app uses, so a missing or misnamed view
        // fails here rather than in a later lookup.
        var window = new Window { Content = new ViewLocator().Build(viewModel), Width = 400, Height = 700 };
        window.Show();
        // The condition is never true, so this only waits out its timeout of 50, giving the window
        // time to lay out and bind before controls are searched.
        await TestApp.WaitFor(() => false, 50);
        return window;
    }

    /// <summary>
    /// Returns the first control of type T in visual-tree order that passes match, or the first of
    /// that type when match is null; First throws if nothing matches.
    /// </summary>
    private static T Find<T>(Window window, Func<T, bool> match = null) where T : Control =>
        window.GetVisualDescendants().OfType<T>().First(c => match == null || match(c));

    [AvaloniaFact]
    public async Task ConnectivityCheckUrl_PickedInTheList_IsSaved()
    {
        var window = await Show(Get<ConnectivityCheckUrlViewModel>());
        Find<ListBox>(window).SelectedIndex = 2;
        Assert.Equal("http://cp.cloudflare.com/generate_204", State.SettingState.ConnectivityCheckUrl);
        // Puts the check URL back to the test site's address and saves it, because later tests use
        // the same shared settings.
        State.SettingState.ConnectivityCheckUrl = TestAppBuilder.SiteUrl;
        await State.UpdateSettingsAsync(State.SettingState);
    }

    [AvaloniaFact]
    public async Task Routing_PickedInTheList_IsSaved()
    {
        var window = await Show(Get<RoutingViewModel>());
        // The enum value is used as the list index, so this relies on the list items being in enum
        // order.
        Find<ListBox>(window).SelectedIndex = (int)RoutingEnum.Rule;
        Assert.Equal(RoutingEnum.Rule, State.SettingState.Routing);
        Find<ListBox>(window).SelectedIndex = (int)RoutingEnum.Global;
        Assert.Equal(RoutingEnum.Global, State.SettingState.Routing);
    }

    [AvaloniaFact]
    public async Task Language_PickedInTheList_SwitchesTheTexts()
    {
        var window = await Show(Get<LanguageViewModel>());
        Find<ListBox>(window).SelectedIndex = (int)LanguageEnum.en_US;
        // Selecting a language switches the resource culture at once, so the text read next is the
        // English one.
        Assert.Equal("en-US", Loc.Culture.Name);
        var english = Loc.PageSettings_Text;
        Find<ListBox>(window).SelectedIndex = (int)LanguageEnum.zh_Hans;
        Assert.Equal(LanguageEnum.zh_Hans, State.SettingState.Language);
        Assert.NotEqual(english, Loc.PageSettings_Text);
    }

    [AvaloniaFact]
    public async Task AdvancedSettings_EditsAreSaved()
    {
        var advanced = await Show(Get<AdvancedSettingsViewModel>());
        // The MTU box is found by the value it shows, then edited; the save is polled because it
        // does not finish at once.
        Find<TextBox>(advanced, t => t.Text == State.SettingState.SingBoxTunMtu?.ToString()).Text = "1300";
        Assert.True(await TestApp.WaitFor(() => State.SettingState.SingBoxTunMtu == 1300));
    }

    [AvaloniaFact]
    public async Task ConnectionMode_Tun_IsSaved_AndProxyAgain()
    {
        var window = await Show(Get<ConnectionModeViewModel>());
        var list = Find<ListBox>(window);
        list.SelectedIndex = 0;
        // The saved setting and the global AppState flag must both change before the step counts
        // as done.
        Assert.True(await TestApp.WaitFor(() => State.SettingState.IsTunEnabled == true && AppState.IsTunEnabled == true));
        list.SelectedIndex = 1;
        Assert.True(await TestApp.WaitFor(() => State.SettingState.IsTunEnabled == false && AppState.IsTunEnabled == false));
    }

    [AvaloniaFact]
    public async Task Region_Picked_IsSaved_AndGoesBackToTheServerList()
    {
        var vm = Get<RegionViewModel>();
        var window = await Show(vm);
        Assert.All(vm.RegionRules, r => Assert.NotEmpty(r.Content));
        // The index comes from the overseas rule's position in RegionRules, not from the enum
        // value, since that list's order is not tied to the enum.
        Find<ListBox>(window).SelectedIndex = vm.RegionRules.IndexOf(vm.RegionRules.Single(r => r.Value == (int)RegionEnum.region_overseas));
        Assert.Equal(RegionEnum.region_overseas, State.SettingState.Region);
        // Picking a region also navigates back to the server page.
        Assert.Equal(PageName.Server, Get<IWindowState>().CurrentPage);
    }

    [AvaloniaFact]
    public async Task Settings_ReconnectToggle_SwitchesAutoReconnect()
    {
        var window = await Show(Get<SettingsViewModel>());
        var toggle = Find<ToggleSwitch>(window, t => t.Name == "togEnableReconnecting");
        // The current value is recorded so the toggle can be flipped and then flipped back,
        // leaving the flag as it was found.
        var was = AppState.IsReconnectingEnabled == true;
        toggle.IsChecked = !was;
        Assert.True(await TestApp.WaitFor(() => AppState.IsReconnectingEnabled == !was && State.SettingState.ReconnectSetting == !was));
        toggle.IsChecked = was;
        Assert.True(await TestApp.WaitFor(() => AppState.IsReconnectingEnabled == was));
    }

    [AvaloniaFact]
    public async Task ApiStatus_SavedServer_IsCheckedAndShown()
    {
        var vm = Get<APIStatusViewModel>();
        var window = await Show(vm);
        // The status list is filled by a check that runs in the background, hence the longer wait
        // of 10000.
        Assert.True(await TestApp.WaitFor(() => vm.ApiStatusList.Count == 1, 10000));
        var row = vm.ApiStatusList[0];
        Assert.Equal("OK", row.GetStatus);
        Assert.True(row.GetSpeedMs >= 0);
        await TestApp.WaitUntil(() => window.GetVisualDescendants().OfType<TextBlock>().Any(t => t.Text == row.GetStatus));
    }

    [AvaloniaFact]
    public async Task Login_LanguagePicker_SwitchesTheTexts()
    {
        var vm = Get<LoginViewModel>();
        var window = await Show(vm);
        Find<ComboBox>(window).SelectedIndex = (int)LanguageEnum.en_US;
        // && binds tighter than ||, so this passes on the literal English title, or on the
        // resource title once the culture is en-US.
        Assert.True(await TestApp.WaitFor(() => vm.LoginTitle == "Sign in" || vm.LoginTitle == Loc.LoginTitle_Text && Loc.Culture.Name == "en-US"));
        Assert.Equal(LanguageEnum.en_US, State.SettingState.Language);
    }

    [AvaloniaFact]
    public async Task Login_WrongThenRightPassword_SignsInWithTheUsersVip()
    {
        // Starts signed out so the sign-in below is what sets IsAuthenticated.
        State.UserState.IsAuthenticated = false;
        var vm = Get<LoginViewModel>();
        var window = await Show(vm);
        // The first text box not named PasswordText is taken as the email field.
        Find<TextBox>(window, t => t.Name != "PasswordText").Text = "vip@example.test";
        Find<TextBox>(window, t => t.Name == "PasswordText").Text = "wrongpass";
        // The default button's command is run directly instead of simulating a click.
        var signIn = Find<Button>(window, b => b.IsDefault);
        signIn.Command.Execute(null);
        // Waits for the failed attempt to finish before checking that it left the user signed out.
        Assert.True(await TestApp.WaitFor(() => !vm.IsLoggingIn));
        Assert.False(State.UserState.IsAuthenticated);

        Find<TextBox>(window, t => t.Name == "PasswordText").Text = "password";
        signIn.Command.Execute(null);
        Assert.True(await TestApp.WaitFor(() => State.UserState.IsAuthenticated && Get<IWindowState>().CurrentPage == PageName.Server));
        Assert.True(State.UserState.User.IsVIP);
        // Signs out again so later tests start unauthenticated.
        State.UserState.IsAuthenticated = false;
    }

    [AvaloniaFact]
    public async Task Register_MatchingPasswords_SignsIn()
    {
        State.UserState.IsAuthenticated = false;
        var window = await Show(Get<RegisterViewModel>());
        Find<TextBox>(window, t => t.Name == "PasswordTextBox").Text = "newpass123";
        Find<TextBox>(window, t => t.Name == "ConfirmPasswordTextBox").Text = "newpass123";
        Find<Button>(window, b => b.IsDefault).Command.Execute(null);
        Assert.True(await TestApp.WaitFor(() => State.UserState.IsAuthenticated && Get<IWindowState>().CurrentPage == PageName.Server));
        State.UserState.IsAuthenticated = false;
    }

    [AvaloniaFact]
    public async Task Connect_FreeUserPickingVipNode_IsSentToPurchase()
    {
        // The page is shown first so that the state changes below happen while its view model
        // exists.
        await Show(Get<ConnectViewModel>());
        State.UserState.IsAuthenticated = true;
        State.ServerState.IsRetriggerConnect = true;
        // Setting the selected node after IsRetriggerConnect is what starts the connect attempt on
        // a node marked VIP.
        State.ServerState.CurrentSelectedNode = new Node { Country = "jp", IsVip = true };
        Assert.True(await TestApp.WaitFor(() => Get<IWindowState>().CurrentPage == PageName.Purchase));
        Assert.Equal(ConnectionStatusEnum.Disconnected, State.ServerState.ConnectionStatus);
        State.UserState.IsAuthenticated = false;
        State.ServerState.CurrentSelectedNode = null;
    }

    [AvaloniaFact]
    public async Task Server_PickingARow_SelectsItAsAUserChoice()
    {
        State.UserState.IsAuthenticated = false;
        var group = new Node { Country = "jp", Name = "Japan", Servers = { new Server { Name = "jp1" } } };
        // The node list is filled before the page is shown, so the list box has exactly one group.
        State.ServerState.Nodes = new([group]);
        var window = await Show(Get<ServerViewModel>());
        var list = Find<ListBox>(window, l => l.Name == "NodeListBox");
        Assert.Equal(1, list.ItemCount);
        list.SelectedIndex = 0;
        Assert.Same(group, State.ServerState.CurrentSelectedNode);
        // Choosing a row flags a reconnect as well as selecting the node; the flag and server
        // state are reset afterwards.
        Assert.True(State.ServerState.IsRetriggerConnect);
        State.ServerState.IsRetriggerConnect = false;
        State.ServerState.Reset(true);
    }

    [AvaloniaFact]
    public async Task UpdateDialog_Forced_HasNoClose_AndDownloadsTheInstaller()
    {
        // A local listener on a free port stands in as the download server.
        var site = $"http://127.0.0.1:{TestAppBuilder.FreePort()}/";
        using var listener = new HttpListener();
        listener.Prefixes.Add(site);
        listener.Start();
        // Answers exactly one request with 200,000 zero bytes and a matching Content-Length, so
        // the download has a known size and can reach 100 percent.
        _ = Task.Run(async () =>
        {
            var ctx = await listener.GetContextAsync();
            var body = new byte[200_000];
            ctx.Response.ContentLength64 = body.Length;
            await ctx.Response.OutputStream.WriteAsync(body);
            ctx.Response.Close();
        });

        var view = new UpdateVersionDialogView("9.9.9", site + "setup.exe", true);
        var window = new Window { Content = view };
        window.Show();
        // A forced update shows no visible button with a command, so the user cannot close or skip
        // it.
        Assert.DoesNotContain(view.GetVisualDescendants().OfType<Button>(), b => b.Command != null && b.IsEffectivelyVisible);

        // The view makes its own view model, reached through DataContext.
        var vm = (UpdateVersionDialogViewModel)view.DataContext;
        await vm.OnDownloadUpdateAsync();
        Assert.True(vm.HasStartedDownloading);
        // Progress reaches 100 only once all 200,000 bytes have arrived from the listener.
        Assert.True(await TestApp.WaitFor(() => vm.DownloadProgress == 100));
    }
}
