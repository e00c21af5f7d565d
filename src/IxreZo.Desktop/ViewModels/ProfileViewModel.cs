/*
 * A profile page view model that shows the signed-in user's email, VIP icon and version text. It
 * also carries the page's actions: checking for an app update, signing out, copying the user's
 * external id, opening the account or settings page, and switching TUN mode on or off. The
 * constructor stores the injected services and sets up four reactive subscriptions on user state.
 * Each subscription posts its property update to the UI thread, so bound properties change only
 * there. Sign-out and both TUN switches disconnect from the current server before changing state
 * and then move the window to another page.
 */
using Avalonia.Controls;
using Avalonia.Threading;
using Avalonia.Controls.Notifications;
using System.Globalization;
using System.Reactive.Disposables;
using System.Runtime.InteropServices;
using IxreZo.Core.Exceptions;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Data;
using IxreZo.Core.Models.Results.Base;
using IxreZo.Core.Models.Results;
using IxreZo.Core.Proxies;
using IxreZo.Core.Services;
using IxreZo.Core.States;
using IxreZo.Desktop.Converters;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.Options;
using IxreZo.Desktop.Services;
using IxreZo.Desktop.States;
using IxreZo.Desktop.Themes;
using IxreZo.Desktop.Views.Dialogs;
using Microsoft.Extensions.Options;
using System.Timers;
using ReactiveUI;
using IxreZo.Desktop.Localizations;
using IxreZo.Core.Constants;
using IxreZo.Desktop.Events;

namespace IxreZo.Desktop.ViewModels;

public class ProfileViewModel : AuthenticatedPageViewModel
{

    #region Services

    private readonly IAuthManager _authManager;
    private readonly IServerManager _serverManager;
    private readonly IAppManager _appManager;
    private readonly IStateManager _stateManager;
    private readonly IProxySetting _proxysetting;
    private readonly INotificationService _notificationService;
    private readonly AppSettings _appSettings;
    private readonly ICopyService _copyService;
    private readonly IServerState _serverstate;
    private readonly IDialogService _dialogService;
    #endregion
    /// <summary>
    /// Resolved lazily. Its Value is first read only when TUN mode is toggled, so the server view
    /// model is not built together with the profile page.
    /// </summary>
    private readonly Lazy<ServerViewModel> _serverViewModel;
    #region Constructor

    public ProfileViewModel(
        IAuthManager authManager,
        IServerManager serverManager,
        IStateManager stateManager,
        IWindowState windowState,
        IProxySetting proxySetting,
        INotificationService notificationService,
        IAppManager appManager,
        IOptions<AppSettings> appSettings,
        ICopyService copyService,
        IServerState serverState,
        IDialogService dialogService,
        Lazy<ServerViewModel> serverViewModel)
        : base(PageName.Profile, stateManager, windowState)
    {
        _authManager = authManager ?? throw new ArgumentNullException(nameof(authManager));
        _serverManager = serverManager ?? throw new ArgumentNullException(nameof(serverManager));
        _stateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
        _proxysetting = proxySetting ?? throw new ArgumentNullException(nameof(proxySetting));
        _notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
        // The AppId from these settings is passed to every app, auth and server manager call
        // below.
        _appSettings = appSettings.Value;
        _copyService = copyService ?? throw new ArgumentNullException(nameof(copyService));
        _serverViewModel = serverViewModel;
        _serverstate = serverState ?? throw new ArgumentNullException(nameof(serverState));
        // Seeded once from the app state. EnableTun and DisableTun write AppState.IsTunEnabled,
        // not this field.
        _isAppTunEnabled = AppState.IsTunEnabled;
        _appManager = appManager ?? throw new ArgumentNullException(nameof(appManager));
        _dialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));
        // Built once at construction, so a later language or version change does not rebuild this
        // text.
        _liteText = LocalizationManager.GetLocalizedString("VersionLite_Text") + " v" + _stateManager.AppState.Version;
        // The email is shown only when it is verified and non-blank; otherwise the property is set
        // to an empty string. WhenAnyValue emits the current value at once, so UserEmail is filled
        // shortly after construction.
        this.WhenAnyValue(vm => vm._stateManager.UserState.User.IsEmailVerified)
            .Subscribe(_ => Dispatcher.UIThread.Post(() =>
            {
                UserEmail = _stateManager.UserState.User.IsEmailVerified
                    && !string.IsNullOrWhiteSpace(StateManager.UserState.User.Email)
                        ? StateManager.UserState.User.Email!
                        : "";
            }));
        // Picks the svip icon asset when the flag is true and the vip asset otherwise.
        this.WhenAnyValue(vm => vm.StateManager.UserState.User.IsSVIP)
                .Subscribe(svip => Dispatcher.UIThread.Post(() =>
                {


                    IconVIP = svip
                        ? "avares://IxreZo.Desktop/Assets/Icons/VPN-svip.svg"
                            : "avares://IxreZo.Desktop/Assets/Icons/VPN-vip.svg";
                }));

        // IsIconVisible is the AND of the VIP and authenticated flags. This subscription and the
        // next each read the other flag, so a change to either one recomputes the same result.
        // Example: VIP true while logged out gives false; logging in then emits true, and the
        // value becomes true.
        this.WhenAnyValue(vm => vm.StateManager.UserState.User.IsVIP)
            .Subscribe(vip => Dispatcher.UIThread.Post(() =>
            {

                IsIconVisible = vip &&
                        StateManager.UserState.IsAuthenticated;
            }));

        this.WhenAnyValue(vm => vm.StateManager.UserState.IsAuthenticated)
            .Subscribe(logged => Dispatcher.UIThread.Post(() =>
            {

                IsIconVisible = logged &&
                        StateManager.UserState.User.IsVIP;
            }));
    }
    #endregion

    private string _liteText = string.Empty;
    public string LiteText
    {
        get => _liteText; set => this.RaiseAndSetIfChanged(ref _liteText, value);
    }


    #region Observed Properties

    private bool _isLoggingOut;
    public bool IsLoggingOut
    {
        get => _isLoggingOut; set => this.RaiseAndSetIfChanged(ref _isLoggingOut, value);
    }

    /// <summary>
    /// Computed on every read. AppNameConverter turns the app id into a name, a null conversion
    /// result becomes an empty string, and the name is passed to GetVersionString. No change
    /// notification is raised for this property.
    /// </summary>
    public string Version
    {
        get
        {
            var converter = new AppNameConverter();

            var convertedValue = converter.Convert(_appSettings.AppId, typeof(string), null, CultureInfo.CurrentCulture)?.ToString()
                                 ?? string.Empty;

            // Pass it into GetVersionString
            return StateManager.AppState.GetVersionString(convertedValue);
        }
    }

    private string _currentPageName;
    public string CurrentPageName
    {
        get => _currentPageName;
        set => this.RaiseAndSetIfChanged(ref _currentPageName, value);
    }

    private string _useremail;
    public string UserEmail
    {
        get => _useremail;
        set => this.RaiseAndSetIfChanged(ref _useremail, value);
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
    #endregion

    #region Actions

    /// <summary>
    /// Returns early when there is no update. For a forced update, the window's close button is
    /// hidden and the prevent-close event is raised on the UI thread first. The update dialog is
    /// shown for both forced and optional updates.
    /// </summary>
    public async Task CheckForVersionUpdateAsync()
    {
        var versionInfo = await _appManager.CheckForVersionUpdate(_appSettings.AppId);

        if (!versionInfo.HasUpdate)
        {
            _notificationService.Notify("MessageVersionUpToDate_Text", NotificationType.Error);
            return;
        }

        if (versionInfo.ShouldForceUpdate)
        {
            await Dispatcher.UIThread.InvokeAsync(() =>
            {
                WindowState.HideCloseBtn = true; // Hide close button before showing dialog
                WindowState.RaisePreventCloseDialog(new UpdateVersionEventArgs(versionInfo));
            });
        }

        var dialog = new UpdateVersionDialogView(versionInfo);
        await _dialogService.ShowDialogAsync(dialog);
    }

    /// <summary>
    /// IsLoggingOut brackets the call so the view can show progress. Only a true Data result
    /// navigates to the login page. Any other result leaves the user on this page with an error
    /// notification, using the response message as the localization key or falling back to the
    /// generic error key.
    /// </summary>
    public async Task OnSignOutClicked()
    {
        IsLoggingOut = true;

        // The disconnect runs only on Windows and macOS; on other systems logout proceeds without
        // it.
        if (OperatingSystem.IsWindows() || OperatingSystem.IsMacOS())
        {
            // Disconnect from the current server before logout
            _serverManager.DisconnectFromServer(_proxysetting, _appSettings.AppId);
        }

        BaseResult<bool> response = await _authManager.LogoutAsync(_appSettings.AppId);

        if (response.Data)
        {
            // When the response carries no message, the default success key is used.
            _notificationService.Notify(response.Message ?? "MessageUserIsLoggedOutSuccess_Text", NotificationType.Success);
            WindowState.SetCurrentPage(PageName.Login);
        }
        else if (response.Message == "MessageNetworkFailure_Text")
        {
            _notificationService.Notify(response.Message, NotificationType.Error);
        }
        else
        {
            _notificationService.Notify(response.Message ?? "MessageGenericError_Text", NotificationType.Error);
        }

        IsLoggingOut = false;
    }

    /// <summary>
    /// Does nothing when signed out. Otherwise it hands the user's ExternalId and the given window
    /// to the copy service.
    /// </summary>
    public async Task OnCopyClicked(Window window)
    {
        if (!StateManager.UserState.IsAuthenticated)
        {
            return;
        }

        await _copyService.OnCopyAsync(window, StateManager.UserState.User.ExternalId!);
    }
    #endregion

    /// <summary>
    /// Navigation only; no state is saved before the page changes.
    /// </summary>
    public void GoToAccount()
    {
        WindowState.SetCurrentPage(PageName.Account);
    }
    public void GoToSettings()
    {
        
        WindowState.SetCurrentPage(PageName.Settings);
    }
    #region Properties
    private bool _isAppTunEnabled;
    public bool IsAppTunEnabled
    {
        get => _isAppTunEnabled;
        set => this.RaiseAndSetIfChanged(ref _isAppTunEnabled, value);
    }


    #endregion

    #region Actions
    /// <summary>
    /// Does nothing if TUN is already on. Otherwise the steps run in this order: enable TUN mode,
    /// disconnect the current server, set the flag, reset server state, queue a node refresh on the
    /// UI thread, then switch to the server page.
    /// </summary>
    public async Task EnableTun()
    {
        try
        {
            if (!AppState.IsTunEnabled)
            {
                await _serverManager.EnableTunMode(_appSettings.AppId);
                _serverManager.DisconnectFromServer(_proxysetting, _appSettings.AppId);
                AppState.IsTunEnabled = true;
                LogHelper.Information("Advanced mode enabled");
                _serverstate.Reset();
                // Not awaited, so EnableTun does not wait for the node list refresh to finish.
                Dispatcher.UIThread.InvokeAsync(async () =>
                {
                    await _serverViewModel.Value.RefreshNodesAsync();
                });
                WindowState.SetCurrentPage(PageName.Server);
            }
        }
        catch (Exception)
        {
            throw new Exception();
        }
    }

    /// <summary>
    /// Synchronous counterpart of EnableTun that runs only while TUN is on. It disconnects, clears
    /// the flag, resets server state, queues a node refresh and opens the server page.
    /// </summary>
    public void DisableTun()
    {
        if (AppState.IsTunEnabled)
        {
            _serverManager.DisconnectFromServer(_proxysetting, _appSettings.AppId);
            AppState.IsTunEnabled = false;
            LogHelper.Information("Advanced mode disabled");
            _serverstate.Reset();
            // As in EnableTun, the refresh is queued and not awaited before navigation.
            Dispatcher.UIThread.InvokeAsync(async () =>
            {
                await _serverViewModel.Value.RefreshNodesAsync();
            });
            WindowState.SetCurrentPage(PageName.Server);
        }
    }
    #endregion
}
