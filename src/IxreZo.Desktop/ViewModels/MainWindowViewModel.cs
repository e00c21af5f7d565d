/*
 * Drives the main window. It takes injected managers and services, follows WindowState.CurrentPage
 * through reactive subscriptions and builds the matching page view model on the UI thread. It
 * keeps header values (page title, back button, admin suffix, VIP icon, close button) in step with
 * the language, user and window state. It also runs endless loops that sync API servers, check the
 * session every 30 seconds and listen on a named pipe for a request to show the window. Navigation
 * methods only call WindowState.SetCurrentPage, and the CurrentPage subscription then triggers
 * HandleRouting. Because the constructor sets up the subscriptions before calling GoToServer, that
 * first navigation is routed too.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Threading;
using ReactiveUI;
using IxreZo.Core.Extensions;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Enums;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.Factories;
using IxreZo.Desktop.Localizations;
using IxreZo.Desktop.Services;
using IxreZo.Desktop.States;
using IxreZo.Desktop.Views.Dialogs;
using PageName = IxreZo.Desktop.Enums.PageName;

namespace IxreZo.Desktop.ViewModels;

using Avalonia.Controls.Notifications;
using Options;

public partial class MainWindowViewModel : ViewModelBase
{
    private readonly IPageFactory _pageFactory;

    private readonly IAuthManager _authManager;

    private readonly IUserManager _userManager;

    public IWindowState WindowState { get; }

    public IStateManager StateManager { get; }

    private bool _splitViewExpanded = true;

    private readonly AppSettings _appSettings;

    private readonly IProductManager _productManager;

    private readonly INotificationService _notificationService;

    private readonly IAppManager _appManager;

    private readonly ICopyService _copyService;

    private readonly IDialogService _dialogService;

    private readonly IDeviceManager _deviceManager;

    /// <summary>
    /// Worked out once when the instance is built, from the entry assembly version, e.g. "v1.2.3".
    /// </summary>
    public string Version { get; set; } = $"v{GetAppVersion()}";

    public EventHandler<Events.UpdateVersionEventArgs> PreventCloseDialog;

    public MainWindowViewModel(
        IStateManager stateManager,
        IAuthManager authManager,
        IUserManager userManager,
        IWindowState windowState,
        IPageFactory pageFactory,
        ConnectViewModel connectViewModel,
        Microsoft.Extensions.Options.IOptions<AppSettings> appSettingsOptions,
        IProductManager productManager,
        INotificationService notificationService,
        IAppManager appManager,
        ICopyService copyService,
        IDialogService dialogService,
        IDeviceManager deviceManager)
    {
        StateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
        _authManager = authManager ?? throw new ArgumentNullException(nameof(authManager));
        _userManager = userManager ?? throw new ArgumentNullException(nameof(userManager));
        WindowState = windowState ?? throw new ArgumentNullException(nameof(windowState));
        _pageFactory = pageFactory ?? throw new ArgumentNullException(nameof(pageFactory));
        ConnectViewModel = connectViewModel ?? throw new ArgumentNullException(nameof(connectViewModel));
        // Read once here, so later option changes are not seen by this instance.
        _appSettings = appSettingsOptions.Value;
        _productManager = productManager ?? throw new ArgumentNullException(nameof(productManager));
        _notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
        _appManager = appManager ?? throw new ArgumentNullException(nameof(appManager));
        _copyService = copyService ?? throw new ArgumentNullException(nameof(copyService));
        _dialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));
        _deviceManager = deviceManager ?? throw new ArgumentNullException(nameof(deviceManager));
        // Kept in the field so the language subscription can reassign AppId and raise a change for
        // it.
        _appId = _appSettings.AppId;

        // Subscription del current page
        this.WhenAnyValue(vm => vm.WindowState.CurrentPage)
            .Do(page => Serilog.Log.Debug($"State changing to {page}"))
            .Subscribe(page =>
            {
                 // A null page comes from GoToHome. Nothing is routed then, and the previous page
                 // view model stays in CurrentPage.
                 if (!page.HasValue) return; 
                 // Routing is queued on the UI thread because the state change may be raised from
                 // any thread.
                 Dispatcher.UIThread.Post(() => HandleRouting(page.Value));
            });

        // WhenAnyValue also emits the current value on subscribe, so this block runs once at start
        // as well as on each language change.
        this.WhenAnyValue(vm => vm.StateManager.SettingState!.Language)
            .Subscribe(_ => Dispatcher.UIThread.Post(() =>
            {
                // The setter does not compare values, so assigning the same id still raises
                // PropertyChanged and makes bindings re-read it after a language switch.
                AppId = _appId;
                // Stores the bare text; the AdminText getter adds " - " in front for
                // administrators, e.g. "Admin" becomes " - Admin".
                AdminText = StateManager.AppState.IsAdministrator ? LocalizationManager.GetLocalizedString("RunAsAdmin_Text") : "";
                // The page title follows the language too.
                if (CurrentPage != null) CurrentPageName = LocalizationManager.GetLocalizedString(CurrentPage.PageName.GetTranslationKey());
            }));

        this.WhenAnyValue(vm => vm.StateManager.UserState!.User.IsSVIP)
            .Subscribe(svip => Dispatcher.UIThread.Post(() => IconVIP = svip ? "avares://IxreZo.Desktop/Assets/Icons/VPN-svip.svg" : "avares://IxreZo.Desktop/Assets/Icons/VPN-vip.svg"));

        // This subscription and the next compute the same condition, so the icon shows only when
        // the user is both logged in and VIP, whichever value changes first.
        this.WhenAnyValue(vm => vm.StateManager.UserState!.User.IsVIP)
            .Subscribe(vip => Dispatcher.UIThread.Post(() => IsIconVisible = vip && StateManager.UserState.IsAuthenticated));

        this.WhenAnyValue(vm => vm.StateManager.UserState!.IsAuthenticated)
            .Subscribe(logged => Dispatcher.UIThread.Post(() => IsIconVisible = logged && StateManager.UserState.User.IsVIP));

        // Mirrors WindowState.HideCloseBtn here so the view can bind to this view model; the
        // forced-update path sets it to true.
        this.WhenAnyValue(vm => vm.WindowState!.HideCloseBtn)
            .Subscribe(hide => Dispatcher.UIThread.Post(() => HideCloseBtn = hide));

        GoToServer();
        StartBackgroundTasks();
    }

    public ConnectViewModel ConnectViewModel { get; }

    public bool SplitViewExpanded
    {
        get => _splitViewExpanded;
        set => this.RaiseAndSetIfChanged(ref _splitViewExpanded, value);
    }

    private bool _displayBackButton;

    public bool DisplayBackButton
    {
        get => _displayBackButton;
        set => this.RaiseAndSetIfChanged(ref _displayBackButton, value);
    }

    private bool _displayPageTitle;

    public bool DisplayPageTitle
    {
        get => _displayPageTitle;
        set => this.RaiseAndSetIfChanged(ref _displayPageTitle, value);
    }

    private string _appId;

    public string AppId
    {
        get => _appId;
        set
        {
            _appId = value;
            this.RaisePropertyChanged(nameof(AppId));
        }
    }

    private bool _hideCloseBtn;

    public bool HideCloseBtn
    {
        get => _hideCloseBtn;
        set => this.RaiseAndSetIfChanged(ref _hideCloseBtn, value);
    }

    private string _admintext;

    public string AdminText
    {
        // Non-administrators always get an empty string, whatever text was stored.
        get => StateManager.AppState.IsAdministrator ? $" - {_admintext}" : "";
        set => this.RaiseAndSetIfChanged(ref _admintext, value);
    }

    private string _iconvip;

    public string IconVIP
    {
        get => _iconvip;
        set => this.RaiseAndSetIfChanged(ref _iconvip, value);
    }

    private bool _iconVisible;

    public bool IsIconVisible
    {
        get => _iconVisible;
        set => this.RaiseAndSetIfChanged(ref _iconVisible, value);
    }

    private static string GetAppVersion()
    {
        var version = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version;
        if (version == null) return "Unknown";
        return version.Revision != 0 ? $"{version.Major}.{version.Minor}.{version.Build}.{version.Revision}" : $"{version.Major}.{version.Minor}.{version.Build}";
    }

    public void GoBack()
    {
        // Routing and ConnectionMode entries on top of the history are popped and skipped. For
        // example, a stack of ConnectionMode, Routing, Settings loses the top two entries and then
        // goes to Settings.
        var skip = new[] { PageName.Routing, PageName.ConnectionMode };
        while (WindowState!.PageHistory.Count > 0 && skip.Contains(WindowState.PageHistory.Peek()))
            WindowState.PageHistory.Pop();

        // An empty history falls back to the Server page.
        if (WindowState.PageHistory.Count == 0)
        {
            WindowState.SetCurrentPage(PageName.Server, true);
            return;
        }

        WindowState.SetCurrentPage(WindowState.PageHistory.Pop());
    }

    public void GoToHome()
    {
        // HandleRouting expands the split view again on the next non-null page.
        SplitViewExpanded = false;
        WindowState!.SetCurrentPage(null);
    }

    public void GoToLogin()
    {
        // Logged-in users are sent to their Profile instead of Login.
        var page = !StateManager.UserState.IsAuthenticated ? PageName.Login : PageName.Profile;
        WindowState!.SetCurrentPage(page);
    }

    public void GoToServer()
    {
        // Cleared before navigating, so this switch to Server starts with the flag off.
        StateManager.ServerState.SuppressAutoLoadOnce = false;
        WindowState!.SetCurrentPage(PageName.Server);
    }

    public void GoToPurchase() => WindowState!.SetCurrentPage(PageName.Purchase);

    public async Task OpenPurchasePackageAsync()
    {
        // A missing user sends an empty token. An empty Data is taken as failure, and its Message
        // is shown as an error notification.
        var result = await _productManager.GetProductUrlAsync(_appSettings.AppId, StateManager.UserState.User?.ExternalToken ?? string.Empty, StateManager.SettingState.Language);
        if (string.IsNullOrEmpty(result.Data))
        {
            _notificationService.Notify(result.Message, NotificationType.Error);
            return;
        }
        await _dialogService.ShowDialogAsync(new OpenPurchasePageDialogView(WindowState!, result.Data, StateManager));
    }

    public async Task OnCopyAsync(Window window)
    {
        // Logged-out users get no copy; the user's ExternalId is what gets passed on.
        if (!StateManager.UserState.IsAuthenticated) return;
        await _copyService.OnCopyAsync(window, StateManager.UserState.User.ExternalId);
    }

    public void OnDialogClose() => _dialogService.Close("Window");

    /// <summary>
    /// A window close request opens the minimize dialog bound to WindowState.
    /// </summary>
    public void OnWindowClosing() => _dialogService.ShowDialogAsync(new MinimizeDialogView(WindowState!));

    private PageViewModel _currentPage;

    public PageViewModel CurrentPage
    {
        get => _currentPage;
        set
        {
            this.RaiseAndSetIfChanged(ref _currentPage, value);
            // The title is looked up again from the page's translation key each time a page is
            // set.
            CurrentPageName = LocalizationManager.GetLocalizedString(CurrentPage.PageName.GetTranslationKey());
        }
    }

    private string _currentPageName;

    public string CurrentPageName
    {
        get => _currentPageName;
        set => this.RaiseAndSetIfChanged(ref _currentPageName, value);
    }

    private void HandleRouting(PageName page)
    {
        // Reopens the split view that GoToHome collapsed.
        if (!SplitViewExpanded) SplitViewExpanded = true;

        // Pages in this list show a title; the next list decides the back button. Both lists
        // currently hold the same pages.
        var pagesWithTitle = new[] { PageName.Settings, PageName.Routing, PageName.Language, PageName.Region, PageName.Account, PageName.Email, PageName.Device, PageName.ConnectivityCheck, PageName.Voucher, PageName.ConnectionMode };
        var pagesWithBackButton = new[] { PageName.Settings, PageName.Routing, PageName.Language, PageName.Region, PageName.Account, PageName.Email, PageName.Device, PageName.ConnectivityCheck, PageName.Voucher, PageName.ConnectionMode };

        DisplayPageTitle = pagesWithTitle.Contains(page);
        DisplayBackButton = pagesWithBackButton.Contains(page);

        var pageViewModel = _pageFactory.CreatePageViewModel(page);

        // If another navigation changed the current page while this call was queued, the new view
        // model is dropped, so only the latest page is shown.
        if (page == WindowState!.CurrentPage)
            CurrentPage = pageViewModel;

        Serilog.Log.Debug($"Switched page to {page}");
    }

    private async Task SyncApiServersLoopAsync()
    {
        while (true)
        {
            await _appManager.SyncApiServersAsync();
            // Servers are re-synced every 30 seconds for as long as the app runs.
            await Task.Delay(30000);
        }
    }

    private async Task RunSessionCheckAsync()
    {
        while (true)
        {
            // When logged out, a pass waits an extra 30 seconds, so checks come about every 60
            // seconds instead of 30.
            if (!StateManager.UserState.IsAuthenticated) await Task.Delay(30000);

            var response = await _authManager.CheckSessionAsync(_appSettings.AppId);
            // A null or zero timestamp is ignored; any other value is stored as the server's
            // current time.
            if (response.Timestamp != null && response.Timestamp != 0)
                StateManager.ServerState.ActualSystemTime = response.Timestamp;

            // Data false means the backend no longer accepts the session.
            if (!response.Data)
            {
                try
                {
                    // Read before posting because the logout below clears the authenticated state.
                    var wasAuthenticated = StateManager.UserState.IsAuthenticated;
                    Dispatcher.UIThread.Post(async () =>
                    {
                        // The backend has already ended the session, so only the local one is cleared.
                        await _authManager.LogoutAsync(_appSettings.AppId, forceLogout: true);
                        // On Register, APIStatus or Purchase the user stays on the page, which is
                        // set again. The exception is Purchase for a user who was logged in, who
                        // goes to Login. Any other page goes to Login.
                        if (Array.IndexOf(new PageName?[] {PageName.Register, PageName.APIStatus, PageName.Purchase}, WindowState.CurrentPage) != -1)
                        {
                            if (WindowState.CurrentPage == PageName.Purchase && wasAuthenticated)
                                WindowState.SetCurrentPage(PageName.Login);
                            else
                                WindowState.SetCurrentPage(WindowState.CurrentPage);
                        }
                        else WindowState.SetCurrentPage(PageName.Login);
                    });
                }
                catch (Exception)
                {
                    LogHelper.Error("Failed to logout");
                }
            }

            await Task.Delay(30000);
        }
    }

    private async Task SyncVipDurationAsync()
    {
        while (true)
        {
            // Each pass only waits: 30 seconds always, another 30 when logged out, and another 30
            // when the expiry is missing or not yet past. A pass therefore takes 30 to 90 seconds.
            if (!StateManager.UserState.IsAuthenticated) await Task.Delay(30000);

            var expiredAt = StateManager.UserState.SubscriptionInfo?.ExpiredAtDate;
            if (expiredAt == null || !(expiredAt < DateTime.UtcNow))
                await Task.Delay(30000);

            await Task.Delay(30000);
        }
    }

    private async Task StartPipeListenerAsync()
    {
        // The name is the entry assembly name plus "Pipe", e.g. "AppPipe".
        var pipeName = ($"{System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name}" ?? string.Empty) + "Pipe";
        NamedPipeServerStream pipeServer = null;

        // Pipe access rules exist only on Windows, so elsewhere the plain pipe is used.
        if (!OperatingSystem.IsWindows() || !StateManager.AppState.IsAdministrator)
        {
            pipeServer = new NamedPipeServerStream(pipeName, PipeDirection.In);
        }
        else
        {
            // An elevated process on Windows creates the pipe with an access rule for the built-in
            // Users group, so processes running as ordinary users can still open it. Only one
            // instance of the pipe is allowed.
            var pipeSecurity = new PipeSecurity();
            pipeSecurity.AddAccessRule(new PipeAccessRule(
                new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.BuiltinUsersSid, null),
                PipeAccessRights.FullControl,
                System.Security.AccessControl.AccessControlType.Allow));

            pipeServer = NamedPipeServerStreamAcl.Create(pipeName, PipeDirection.In, 1,
                PipeTransmissionMode.Byte, PipeOptions.None, 0, 0, pipeSecurity);
        }

        // Runs the wait loop on the thread pool so the awaiting caller is not held up.
        await Task.Run(async () =>
        {
            while (true)
            {
                // One client at a time: the loop waits, reads once, then disconnects so the next
                // WaitForConnectionAsync can accept a new client.
                await pipeServer.WaitForConnectionAsync();
                var buffer = new byte[256];
                pipeServer.Read(buffer, 0, buffer.Length);
                // Up to 256 bytes are decoded and the trailing zero bytes of the buffer are
                // trimmed.
                var message = Encoding.UTF8.GetString(buffer).TrimEnd('\0');
                // Only the exact text "SHOW_WINDOW" brings the window back from the tray; any
                // other message is ignored.
                if (message == "SHOW_WINDOW") WindowState.IsMinimizedToTray = false;
                pipeServer.Disconnect();
            }
        });
    }

    public async Task CheckForVersionUpdateAsync()
    {
        var versionInfo = await _appManager.CheckForVersionUpdate(_appSettings.AppId);
        // With no update available, nothing is shown.
        if (!versionInfo.HasUpdate) return;

        if (versionInfo.ShouldForceUpdate)
        {
            // A forced update first hides the close button and raises the prevent-close event on
            // the UI thread. Forced and optional updates then both show the update dialog.
            await Dispatcher.UIThread.InvokeAsync(() =>
            {
                WindowState.HideCloseBtn = true;
                WindowState.RaisePreventCloseDialog(new Events.UpdateVersionEventArgs(versionInfo));
            });
        }

        await Dispatcher.UIThread.InvokeAsync(async () =>
        {
            await _dialogService.ShowDialogAsync(new UpdateVersionDialogView(versionInfo));
        });
    }
}
