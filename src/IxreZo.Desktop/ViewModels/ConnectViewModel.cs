using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Avalonia.Controls.Notifications;
using Avalonia.Threading;
using Microsoft.Extensions.Options;
using ReactiveUI;
using IxreZo.Core.Enums;
using IxreZo.Core.Extensions;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Data;
using IxreZo.Core.Proxies;
using IxreZo.Core.Services;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.Localizations;
using IxreZo.Desktop.Options;
using IxreZo.Desktop.Services;
using IxreZo.Desktop.States;
using IxreZo.Desktop.ViewModels.Dialogs;
using IxreZo.Desktop.Views.Dialogs;

namespace IxreZo.Desktop.ViewModels;

/// <summary>
/// The home content under the routed pages, shared by the main window, the VIP duration and the
/// voucher page: the connect button and status, the selected node, the VIP banner, the count of
/// unclaimed vouchers and the alerts the server state carries. It is also the listener that
/// connects when a node is picked (server page, tray smart connect).
/// </summary>
public class ConnectViewModel : ViewModelBase
{
    private readonly IWindowState _windowState;
    private readonly IServerManager _serverManager;
    private readonly IProxySetting _proxySetting;
    private readonly IPromotionService _promotionService;
    private readonly INotificationService _notificationService;
    private readonly IDialogService _dialogService;
    private readonly AppSettings _appSettings;
    private string _connectionStatusText = string.Empty;
    private string _vipBannerTitle = string.Empty;
    private string _vipBannerContent = string.Empty;
    private string _vipBannerButton = string.Empty;
    private string _voucherNewText = string.Empty;
    private int _unclaimedVoucherCount;

    public ConnectViewModel(
        IWindowState windowState,
        IStateManager stateManager,
        IServerManager serverManager,
        IProxySetting proxySetting,
        IPromotionService promotionService,
        INotificationService notificationService,
        IDialogService dialogService,
        IOptions<AppSettings> appSettingsOptions)
    {
        _windowState = windowState ?? throw new ArgumentNullException(nameof(windowState));
        StateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
        _serverManager = serverManager ?? throw new ArgumentNullException(nameof(serverManager));
        _proxySetting = proxySetting ?? throw new ArgumentNullException(nameof(proxySetting));
        _promotionService = promotionService ?? throw new ArgumentNullException(nameof(promotionService));
        _notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
        _dialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));
        _appSettings = appSettingsOptions.Value;
        UpdateUnclaimedVoucherCountCommand = ReactiveCommand.CreateFromTask(UpdateUnclaimedVoucherCountAsync);
        ToggleConnectionCommand = ReactiveCommand.CreateFromTask(ToggleConnectionAsync);

        // A node picked as a user choice (IsRetriggerConnect) connects to it; a selection the
        // app makes itself clears the flag first and only moves the selection.
        this.WhenAnyValue(vm => vm.StateManager.ServerState.CurrentSelectedNode)
            .Where(node => node != null && StateManager.ServerState.IsRetriggerConnect)
            .Subscribe(node => Dispatcher.UIThread.Post(async () => await ConnectToNodeAsync(node)));

        this.WhenAnyValue(vm => vm.StateManager.ServerState.ConnectionStatus, vm => vm.StateManager.SettingState.Language)
            .Subscribe(_ => Dispatcher.UIThread.Post(() =>
            {
                ConnectionStatusText = LocalizationManager.GetLocalizedString(StateManager.ServerState.ConnectionStatus.GetTranslationKey());
                // The home page stays up across language changes, so its texts follow here.
                VipBannerTitle = LocalizationManager.GetLocalizedString("VipBannerTitle_Text");
                VipBannerContent = LocalizationManager.GetLocalizedString("VipBannerContent_Text");
                VipBannerButton = LocalizationManager.GetLocalizedString("VipBannerButton_Text");
                VoucherNewText = LocalizationManager.GetLocalizedString("VoucherNew_Text");
                this.RaisePropertyChanged(nameof(IsConnected));
                this.RaisePropertyChanged(nameof(IsConnecting));
            }));

        this.WhenAnyValue(vm => vm.StateManager.UserState.IsAuthenticated, vm => vm.StateManager.UserState.User.IsVIP)
            .Subscribe(_ => Dispatcher.UIThread.Post(() =>
            {
                this.RaisePropertyChanged(nameof(ShowVipBanner));
                UpdateUnclaimedVoucherCountCommand.Execute().Subscribe();
            }));

        this.WhenAnyValue(vm => vm.StateManager.ServerState.IsTunDetectedError)
            .Where(failed => failed)
            .Subscribe(_ => Dispatcher.UIThread.Post(async () =>
            {
                // Cleared once shown, so the next failure raises the alert again.
                StateManager.ServerState.IsTunDetectedError = false;
                await _dialogService.ShowDialogAsync(new ConflictWarningDialogView(new ConflictWarningDialogViewModel(
                    new List<string> { LocalizationManager.GetLocalizedString("TunDetectedFailed") })));
            }));

        this.WhenAnyValue(vm => vm.StateManager.ServerState.IsConnectionUnstable)
            .Where(unstable => unstable)
            .Subscribe(_ => Dispatcher.UIThread.Post(() =>
                _notificationService.Notify("ConnectionUnstableMessage", NotificationType.Warning)));
    }

    public IStateManager StateManager { get; }

    /// <summary>
    /// Run after a voucher is claimed so the home page's count of unclaimed vouchers follows.
    /// </summary>
    public ReactiveCommand<Unit, Unit> UpdateUnclaimedVoucherCountCommand { get; }

    /// <summary>
    /// The connect button: connects the selected node, and a second press disconnects.
    /// </summary>
    public ReactiveCommand<Unit, Unit> ToggleConnectionCommand { get; }

    public string ConnectionStatusText
    {
        get => _connectionStatusText;
        set => this.RaiseAndSetIfChanged(ref _connectionStatusText, value);
    }

    public string VipBannerTitle
    {
        get => _vipBannerTitle;
        set => this.RaiseAndSetIfChanged(ref _vipBannerTitle, value);
    }

    public string VipBannerContent
    {
        get => _vipBannerContent;
        set => this.RaiseAndSetIfChanged(ref _vipBannerContent, value);
    }

    public string VipBannerButton
    {
        get => _vipBannerButton;
        set => this.RaiseAndSetIfChanged(ref _vipBannerButton, value);
    }

    public string VoucherNewText
    {
        get => _voucherNewText;
        set => this.RaiseAndSetIfChanged(ref _voucherNewText, value);
    }

    public bool IsConnected => StateManager.ServerState.IsConnected;

    public bool IsConnecting => StateManager.ServerState.IsConnecting;

    /// <summary>
    /// The upgrade banner is for signed-in users without VIP.
    /// </summary>
    public bool ShowVipBanner => StateManager.UserState.IsAuthenticated && !(StateManager.UserState.User?.IsVIP ?? false);

    public int UnclaimedVoucherCount
    {
        get => _unclaimedVoucherCount;
        set
        {
            this.RaiseAndSetIfChanged(ref _unclaimedVoucherCount, value);
            this.RaisePropertyChanged(nameof(HasUnclaimedVouchers));
        }
    }

    public bool HasUnclaimedVouchers => UnclaimedVoucherCount > 0;

    public void GoToPurchase() => _windowState.SetCurrentPage(PageName.Purchase);

    public void GoToServer() => _windowState.SetCurrentPage(PageName.Server);

    private async Task ToggleConnectionAsync()
    {
        if (StateManager.ServerState.IsConnected)
        {
            await _serverManager.DisconnectFromServer(_proxySetting, _appSettings.AppId);
            return;
        }

        await ConnectToNodeAsync(StateManager.ServerState.CurrentSelectedNode ?? StateManager.ServerState.SmartConnectNode);
    }

    /// <summary>
    /// A VIP node asks a user without VIP to upgrade instead of connecting. A live connection is
    /// dropped first, so the new node's engine starts in its place.
    /// </summary>
    private async Task ConnectToNodeAsync(Node? node)
    {
        if (!StateManager.UserState.IsAuthenticated || StateManager.ServerState.IsConnecting)
            return;

        if (node is { IsVip: true } && !(StateManager.UserState.User?.IsVIP ?? false))
        {
            _notificationService.Notify("VipBannerTitle_Text", NotificationType.Warning);
            GoToPurchase();
            return;
        }

        if (StateManager.ServerState.IsConnected)
            await _serverManager.DisconnectFromServer(_proxySetting, _appSettings.AppId);

        if (await _serverManager.ConnectToServer(_proxySetting, _appSettings.AppId, forceConnect: true) == null)
        {
            _notificationService.Notify("MessageConnectConnectionFailure_Text", NotificationType.Error);
            LogHelper.Error("Failed to connect to server", nameof(ConnectToNodeAsync));
        }
    }

    /// <summary>
    /// Public vouchers still open for claiming, less those the user already holds (personal codes
    /// "P" plus the promotion id), as the voucher page sorts them.
    /// </summary>
    private async Task UpdateUnclaimedVoucherCountAsync()
    {
        if (!StateManager.UserState.IsAuthenticated)
        {
            UnclaimedVoucherCount = 0;
            return;
        }

        try
        {
            var language = StateManager.SettingState.Language == LanguageEnum.en_US ? "en" : "zhs";
            var token = StateManager.UserState.User?.ExternalToken ?? string.Empty;
            var held = await _promotionService.GetUserPromotionsAsync(token, promoteType: 0, timeoutSeconds: 10);
            var common = await _promotionService.GetPromotionsAsync(token, language, promoteType: 0, timeoutSeconds: 10);
            var heldCodes = (held.Success ? held.Data : null)?.Select(p => new Voucher(p, language).PromoCode).ToHashSet() ?? new HashSet<string>();
            UnclaimedVoucherCount = (common.Success ? common.Data : null)?
                .Select(p => new Voucher(p, language))
                .Count(v => v.Status == InternalVoucherStatus.CommonAvailable && !heldCodes.Contains($"P{v.Id}")) ?? 0;
        }
        catch (Exception ex)
        {
            LogHelper.Error($"Failed to count unclaimed vouchers: {ex.Message}", nameof(UpdateUnclaimedVoucherCountAsync));
        }
    }
}
