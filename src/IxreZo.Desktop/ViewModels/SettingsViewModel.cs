/*
 * View model for the authenticated settings page. It moves the user to the routing, connection
 * mode, language, region and connectivity check pages by setting the current page on the window
 * state. It also checks for a newer app version and turns automatic reconnecting on or off. Each
 * reconnect toggle disconnects from the server, writes the new value into both the setting state
 * and the app state, persists the setting state through the app manager, and then returns to the
 * server page.
 */
using System;
using System.Threading.Tasks;
using Avalonia.Controls.Notifications;
using Avalonia.Threading;
using Microsoft.Extensions.Options;
using ReactiveUI;
using IxreZo.Core.Enums;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Core.Proxies;
using IxreZo.Core.States;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.Events;
using IxreZo.Desktop.Localizations;
using IxreZo.Desktop.Options;
using IxreZo.Desktop.Services;
using IxreZo.Desktop.States;
using IxreZo.Desktop.Views.Dialogs;

namespace IxreZo.Desktop.ViewModels;

public class SettingsViewModel : AuthenticatedPageViewModel
{
    #region Member Variables
    private readonly AppSettings _appSettings;
    private readonly IStateManager _stateManager;
    private readonly IAppManager _appManager;
    private readonly INotificationService _notificationService;
    private readonly IProxySetting _proxysetting;
    private readonly IServerManager _serverManager;
    private readonly IDialogService _dialogService;
    private readonly IServerState _serverstate;
    private string _liteText = string.Empty;
    private bool _isAppTunEnabled;
    private bool? _isEnableReconnecting;
    #endregion Member Variables

    #region Constructor
    public SettingsViewModel(
        IStateManager stateManager,
        IProxySetting proxySetting,
        INotificationService notificationService,
        IAppManager appManager,
        IOptions<AppSettings> appSettings,
        IServerManager serverManager,
        IWindowState windowState,
        IServerState serverState,
        IDialogService dialogService
    )
        : base(PageName.Settings, stateManager, windowState)
    {
        _stateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
        _notificationService =
            notificationService ?? throw new ArgumentNullException(nameof(notificationService));
        _appManager = appManager ?? throw new ArgumentNullException(nameof(appManager));
        _appSettings = appSettings.Value;
        // Built once here from the localized label plus " v" and the app version, so version 2.1.0
        // gives the label followed by " v2.1.0". After construction it changes only through the
        // LiteText setter.
        _liteText =
            LocalizationManager.GetLocalizedString("VersionLite_Text")
            + " v"
            + _stateManager.AppState.Version;
        _isAppTunEnabled = AppState.IsTunEnabled;
        _serverManager = serverManager ?? throw new ArgumentNullException(nameof(serverManager));
        _proxysetting = proxySetting ?? throw new ArgumentNullException(nameof(proxySetting));
        _serverstate = serverState ?? throw new ArgumentNullException(nameof(serverState));
        _dialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));
        // A snapshot of the app state taken at construction. EnableReconnecting and
        // DisableReconnecting change AppState but do not set this field, so the property moves
        // only through its setter.
        _isEnableReconnecting = AppState.IsReconnectingEnabled;
    }
    #endregion Constructor

    #region Properties
    public bool? IsEnableReconnecting
    {
        get => _isEnableReconnecting;
        set => this.RaiseAndSetIfChanged(ref _isEnableReconnecting, value);
    }

    public string LiteText
    {
        get => _liteText;
        set => this.RaiseAndSetIfChanged(ref _liteText, value);
    }
    #endregion Properties

    #region Methods
    public void GoToRouting()
    {
        WindowState.SetCurrentPage(PageName.Routing);
    }

    public void GoToConnectionMode()
    {
        WindowState.SetCurrentPage(PageName.ConnectionMode);
    }

    public void GoToLanguage()
    {
        WindowState.SetCurrentPage(PageName.Language);
    }

    public void GoToRegion()
    {
        WindowState.SetCurrentPage(PageName.Region);
    }

    public void GoToConnectivityCheck()
    {
        WindowState.SetCurrentPage(PageName.ConnectivityCheck);
    }

    public EventHandler<UpdateVersionEventArgs>? PreventCloseDialog;

    /// <summary>
    /// Asks the app manager about updates for the configured app id. With no update, a notification
    /// is shown and the method stops. Any update opens the update dialog; a forced update first
    /// hides the close button and raises the prevent-close event with the same version info.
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
            // The window state is changed on the UI thread, because the code after the awaited
            // update check is not guaranteed to run there.
            await Dispatcher.UIThread.InvokeAsync(() =>
            {
                WindowState.HideCloseBtn = true;
                WindowState.RaisePreventCloseDialog(new UpdateVersionEventArgs(versionInfo));
            });
        }

        await _dialogService.ShowDialogAsync(new UpdateVersionDialogView(versionInfo));
    }

    public async Task EnableReconnecting()
    {
        try
        {
            // Acts only when reconnecting is currently off. Calling this while it is already on
            // does nothing: there is no disconnect, no save and no navigation.
            if (AppState.IsReconnectingEnabled == false)
            {
                // The server connection is dropped, using the current proxy setting and app id,
                // before the reconnect flag is changed.
                _serverManager.DisconnectFromServer(_proxysetting, _appSettings.AppId);
                StateManager.SettingState.ReconnectSetting = true;
                AppState.IsReconnectingEnabled = true;
                // Persists the whole setting state, not only the reconnect flag. AppState already
                // holds the new value in memory before this save is awaited.
                await _appManager.UpdateSettingsAsync(StateManager.SettingState);
                LogHelper.Information("Reconnect setup enabled", nameof(EnableReconnecting));
                WindowState.SetCurrentPage(PageName.Server);
            }
        }
        catch (Exception ex)
        {
            throw new Exception();
        }
    }

    /// <summary>
    /// Mirrors EnableReconnecting but acts only when reconnecting is currently on. It keeps the
    /// same order of disconnect, update, persist, log and navigate, with the flag set to false.
    /// </summary>
    public async Task DisableReconnecting()
    {
        try
        {
            if (AppState.IsReconnectingEnabled == true)
            {
                _serverManager.DisconnectFromServer(_proxysetting, _appSettings.AppId);
                StateManager.SettingState.ReconnectSetting = false;
                AppState.IsReconnectingEnabled = false;
                await _appManager.UpdateSettingsAsync(StateManager.SettingState);
                LogHelper.Information("Reconnect setup disabled", nameof(DisableReconnecting));
                WindowState.SetCurrentPage(PageName.Server);
            }
        }
        catch (Exception ex)
        {
            throw new Exception();
        }
    }
    #endregion Methods
}
