/*
 * Drives the VIP/SVIP remaining-time display, recomputing days, hours and minutes from the user's
 * expiry timestamps whenever the user or those timestamps change, with the work posted to the UI
 * thread. Crossing the SVIP boundary in either direction disconnects the current server and
 * refreshes the nodes, and any flipped IsSVIP/IsVIP flag is written back through SetUser. While
 * SVIP time remains, a one-second background timer counts down locally and, on reaching zero,
 * disconnects and reloads. Label texts are re-read from localization on language or new-user
 * changes and after each reload.
 */
using Avalonia.Threading;
using Microsoft.Extensions.Options;
using ReactiveUI;
using System;
using System.ComponentModel;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using IxreZo.Core.Enums;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Core.Proxies;
using IxreZo.Core.Services;
using IxreZo.Core.States;
using IxreZo.Desktop.Localizations;
using IxreZo.Desktop.Options;
using IxreZo.Desktop.Services;

namespace IxreZo.Desktop.ViewModels.Common.VipDuration;

public class VipDurationViewModel : ViewModelBase
{
    private readonly IStateManager _stateManager;
    private readonly IUserManager _userManager;
    private readonly ConnectViewModel _connectViewModel;
    private readonly IUserService _userService;
    private readonly INotificationService _notificationService;
    private IServerState ServerState { get; }
    /// <summary>
    /// Created lazily by StartUpdateTimer; it ticks every 30 seconds on the UI thread and re-runs
    /// LoadVipDurationAsync.
    /// </summary>
    private DispatcherTimer? _updateTimer;
    private readonly Lazy<ServerViewModel> _serverViewModel;
    private readonly IProxySetting _proxysetting;
    private readonly IServerManager _serverManager;
    private readonly AppSettings _appSettings;
    private readonly IServerState _serverstate;
    private bool _showControl;
    private bool _showExpiredView;
    private int _remainingDays;
    private int _remainingHours;
    private int _remainingMinutes;
    /// <summary>
    /// Per-second SVIP countdown, present only while SVIP time remains; it is replaced or torn down
    /// through StopSVIPCountdown.
    /// </summary>
    private System.Timers.Timer? _svipTimer;
    /// <summary>
    /// Seconds left on the SVIP countdown, decremented on the timer's thread at each tick.
    /// </summary>
    private long _remainingSeconds;
    /// <summary>
    /// The three cells show days, hours and minutes in that order, all filled together by
    /// UpdateCounters.
    /// </summary>
    public VipDurationCounterViewModel FirstVipDurationCounter { get; } = new VipDurationCounterViewModel();
    public VipDurationCounterViewModel SecondVipDurationCounter { get; } = new VipDurationCounterViewModel();
    public VipDurationCounterViewModel ThirdVipDurationCounter { get; } = new VipDurationCounterViewModel();

    // Text labels
    private string _daysText = string.Empty;
    private string _hoursText = string.Empty;
    private string _minutesText = string.Empty;
    private string _remainingVIPText = string.Empty;
    private string _vipRemaininglabel = string.Empty;
    private string _vipExtendLabel = string.Empty;

    public VipDurationViewModel(IStateManager stateManager,
        IUserManager userManager,
        IUserService userService,
        INotificationService notificationService,
        Lazy<ServerViewModel> serverViewModel,
        IServerManager serverManager,
        IOptions<AppSettings> appSettingsOptions,
        IProxySetting proxySetting,
        IServerState serverState,
        ConnectViewModel connectViewModel)
    {
        _stateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
        _userManager = userManager ?? throw new ArgumentNullException(nameof(userManager));
        _serverManager = serverManager ?? throw new ArgumentNullException(nameof(serverManager));
        _userService = userService ?? throw new ArgumentNullException(nameof(userService));
        _notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
        _connectViewModel = connectViewModel ?? throw new ArgumentNullException(nameof(connectViewModel));
        _serverViewModel = serverViewModel;
        _appSettings = appSettingsOptions.Value;
        _proxysetting = proxySetting ?? throw new ArgumentNullException(nameof(proxySetting));
        _serverstate = serverState ?? throw new ArgumentNullException(nameof(serverState));
        // Fills the labels before any subscription fires, so the view has text from the start.
        UpdateDurationTexts();

        // WhenAnyValue emits the current value immediately, so visibility is set during
        // construction. Any change in authentication also zeroes the counters until the next load
        // recomputes them.
        this.WhenAnyValue(vm => vm._stateManager.UserState.IsAuthenticated)
        .Subscribe(isAuthenticated =>
        {
            ShowControl = isAuthenticated;
            UpdateCounters(0, 0, 0);
        });

        // Emits only when the User property itself is replaced, filtering out every other
        // UserState property change.
        IObservable<Unit> userChanged = Observable
        .FromEventPattern<PropertyChangedEventHandler, System.ComponentModel.PropertyChangedEventArgs>(
            h => _stateManager.UserState.PropertyChanged += h,
            h => _stateManager.UserState.PropertyChanged -= h)
        .Where(x => x.EventArgs.PropertyName == nameof(IUserState.User))
        .Select(_ => Unit.Default);

        IObservable<Unit> expireTimeChanged = this
        .WhenAnyValue(vm => vm._stateManager.UserState.User.ExpireTime, vm => vm._stateManager.UserState.User.VIPExpireTime)
        .Select(_ => Unit.Default);

        // Either signal queues a reload on the UI thread. Post returns at once, so several rapid
        // changes can queue several reloads.
        userChanged.Merge(expireTimeChanged)
            .Subscribe(_ =>
            {
                Dispatcher.UIThread.Post(async () => await LoadVipDurationAsync());
            });

        // A language change only refreshes the label texts; the counters keep their numbers.
        this.WhenAnyValue(vm => vm._stateManager.SettingState.Language)
            .Subscribe(_ => Dispatcher.UIThread.Post(() => UpdateDurationTexts()));

        // IsNew chooses between the new-user and the renewal wording in UpdateDurationTexts.
        this.WhenAnyValue(vm => vm._stateManager.UserState.User.IsNew)
            .Subscribe(_ =>
            {
                Dispatcher.UIThread.Post(() => UpdateDurationTexts());
            });
    }

    public bool ShowControl
    {
        get => _showControl;
        set => this.RaiseAndSetIfChanged(ref _showControl, value);
    }

    public bool ShowExpiredView
    {
        get => _showExpiredView;
        set => this.RaiseAndSetIfChanged(ref _showExpiredView, value);
    }

    public int RemainingDays
    {
        get => _remainingDays;
        set => this.RaiseAndSetIfChanged(ref _remainingDays, value);
    }

    public int RemainingHours
    {
        get => _remainingHours;
        set => this.RaiseAndSetIfChanged(ref _remainingHours, value);
    }

    public int RemainingMinutes
    {
        get => _remainingMinutes;
        set => this.RaiseAndSetIfChanged(ref _remainingMinutes, value);
    }

    public string DaysText
    {
        get => _daysText;
        set => this.RaiseAndSetIfChanged(ref _daysText, value);
    }

    public string HoursText
    {
        get => _hoursText;
        set => this.RaiseAndSetIfChanged(ref _hoursText, value);
    }

    public string MinutesText
    {
        get => _minutesText;
        set => this.RaiseAndSetIfChanged(ref _minutesText, value);
    }

    public string RemainingVIPText
    {
        get => _remainingVIPText;
        set => this.RaiseAndSetIfChanged(ref _remainingVIPText, value);
    }

    public string VIPRemainingLabel
    {
        get => _vipRemaininglabel;
        set => this.RaiseAndSetIfChanged(ref _vipRemaininglabel, value);
    }
    
    public string VIPExtendLabel
    {
        get => _vipExtendLabel;
        set => this.RaiseAndSetIfChanged(ref _vipExtendLabel, value);
    }

    public void OnOpenPurchasePage() { _connectViewModel.GoToPurchase(); }

    /// <summary>
    /// Subtracts the current UTC Unix second from ExpireTime and from VIPExpireTime, then takes one
    /// of three branches: SVIP active, VIP only, or both expired. It returns quietly when there is
    /// no user. Any exception is logged and swallowed, leaving the previous display in place.
    /// </summary>
    private async Task LoadVipDurationAsync()
    {
        try
        {
            var user = _stateManager.UserState.User;
            if (user == null) return;
            var nowSeconds = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // Example: an ExpireTime 1000 seconds after now gives totalSeconds 1000, which the
            // last branch shows as 00 days, 00 hours, 16 minutes.
            var totalSeconds = user.ExpireTime - nowSeconds;
            var svipTotalSeconds = user.VIPExpireTime - nowSeconds;

            // Track if we need to save changes
            bool stateChanged = false;

            if (svipTotalSeconds <= 0)
            {
                if (user.IsSVIP)
                {
                    // While ServerState.IsFirstLoad is true, the disconnect and node refresh are
                    // skipped and only the flag below is corrected.
                    if (!_stateManager.ServerState.IsFirstLoad) await OnSvipStateChangedAsync();
                }
                // The flag is re-read after the await and cleared, and stateChanged records that
                // SetUser must run.
                if (user.IsSVIP) { user.IsSVIP = false; stateChanged = true; }

                if (totalSeconds <= 0)
                {
                    if (user.IsVIP) { user.IsVIP = false; stateChanged = true; }
                    UpdateCounters(0, 0, 0);
                    ShowExpiredView = true;
                }
                else if (totalSeconds <= 60 && totalSeconds > 0)
                {
                    UpdateCounters(0, 0, 1);
                    ShowExpiredView = false;
                }
                else
                {
                    // Seconds are dropped rather than rounded: 90061 seconds is 1 day, 1 hour, 1
                    // minute and 1 second, and shows 01 01 01.
                    var span = TimeSpan.FromSeconds(totalSeconds);
                    UpdateCounters(span.Days, span.Hours, span.Minutes);
                    ShowExpiredView = false;
                }
            }
            else
            {
                // SVIP is active. On a transition into SVIP the server is disconnected and the
                // nodes are refreshed, except during first load.
                if (!user.IsSVIP)
                {
                    if (!_stateManager.ServerState.IsFirstLoad) await OnSvipStateChangedAsync();
                }
                if (!user.IsSVIP) { user.IsSVIP = true; stateChanged = true; }

                if (svipTotalSeconds <= 60 && svipTotalSeconds > 0)
                {
                    // Both branches restart the per-second countdown from the fresh remaining
                    // time; only the counter values they show differ.
                    StartSVIPCountdown(svipTotalSeconds);
                    UpdateCounters(0, 0, 1);
                    ShowExpiredView = false;
                }
                else
                {
                    StartSVIPCountdown(svipTotalSeconds);
                    // This branch displays only the SVIP expiry, whatever the plain VIP expiry is.
                    var span = TimeSpan.FromSeconds(svipTotalSeconds);
                    UpdateCounters(span.Days, span.Hours, span.Minutes);
                    ShowExpiredView = false;
                }
            }

            // Save changes if state booleans were updated
            if (stateChanged)
            {
                // Written back only when IsSVIP or IsVIP was actually flipped above.
                _stateManager.UserState.SetUser(user);
            }
            
            UpdateDurationTexts(); // Ensure labels are up to date after time update
        }
        catch (Exception e)
        {
            LogHelper.Error(e.Message, nameof(LoadVipDurationAsync));
        }
    }
    
    /// <summary>
    /// Does nothing when no countdown exists. Otherwise it stops, disposes and clears the timer, so
    /// the next start begins with a fresh instance.
    /// </summary>
    public void StopSVIPCountdown()
    {
        if (_svipTimer != null)
        {
            _svipTimer.Stop();
            _svipTimer.Dispose();
            _svipTimer = null;
        }
    }
    
    /// <summary>
    /// Always stops any earlier countdown first, so only one timer ticks. The extra second delays
    /// reaching zero: 30 seconds left becomes 31, and zero is reached on the 31st tick.
    /// </summary>
    public void StartSVIPCountdown(long totalSeconds)
    {
        StopSVIPCountdown();
        var buffer = 1; // Add 1 second buffer
        _remainingSeconds = totalSeconds + buffer;

        _svipTimer = new System.Timers.Timer(1000); // Tick every second
        _svipTimer.Elapsed += OnSvipTimerTick;
        _svipTimer.AutoReset = true;
        _svipTimer.Start();
    }

    /// <summary>
    /// System.Timers.Timer raises this on a thread-pool thread, not the UI thread. At zero it stops
    /// the timer and hands off to TimerOnSVIPExpired, which moves the work to the UI thread.
    /// </summary>
    private void OnSvipTimerTick(object? sender, System.Timers.ElapsedEventArgs e)
    {
        _remainingSeconds--;

        if (_remainingSeconds <= 0)
        {
            _svipTimer?.Stop();
            TimerOnSVIPExpired();
        }
    }

    /// <summary>
    /// Disconnects first, then reloads so LoadVipDurationAsync sees the lapsed SVIP time and clears
    /// the flag, then refreshes the server nodes. Errors are logged, not rethrown.
    /// </summary>
    private async Task TimerOnSVIPExpired()
    {
        try
        {
            await Dispatcher.UIThread.InvokeAsync(async () =>
            {
                _serverManager.DisconnectFromServer(_proxysetting, _appSettings.AppId, false);
                await LoadVipDurationAsync();
                await _serverViewModel.Value.RefreshNodesAsync();
            });
        }
        catch (Exception e)
        {
            LogHelper.Error(e.Message, nameof(TimerOnSVIPExpired));
        }
    }

    /// <summary>
    /// Called for both transition directions from LoadVipDurationAsync. Errors are logged rather
    /// than propagated, so the reload that called it carries on.
    /// </summary>
    private async Task OnSvipStateChangedAsync()
    {
        try
        {
            await Dispatcher.UIThread.InvokeAsync(async () =>
            {
                _serverManager.DisconnectFromServer(_proxysetting, _appSettings.AppId, false);
                await _serverViewModel.Value.RefreshNodesAsync();
            });
        }
        catch (Exception e)
        {
            LogHelper.Error(e.Message, nameof(OnSvipStateChangedAsync));
        }
    }

    /// <summary>
    /// Caps days at 999, wraps hours into 0-23 and minutes into 0-59, then copies each value into
    /// its cell with D2 padding. For example, 5 days shows 05 and 1200 days shows 999.
    /// </summary>
    private void UpdateCounters(int days, int hours, int minutes)
    {
        RemainingDays = Math.Min(days, 999);
        RemainingHours = hours % 24;
        RemainingMinutes = minutes % 60;

        FirstVipDurationCounter.Value = RemainingDays;
        FirstVipDurationCounter.DisplayValue = RemainingDays.ToString("D2");

        SecondVipDurationCounter.Value = RemainingHours;
        SecondVipDurationCounter.DisplayValue = RemainingHours.ToString("D2");

        ThirdVipDurationCounter.Value = RemainingMinutes;
        ThirdVipDurationCounter.DisplayValue = RemainingMinutes.ToString("D2");
    }

    /// <summary>
    /// Builds the 30-second timer once and starts it only if it is stopped, so repeated calls
    /// neither add handlers nor restart the interval.
    /// </summary>
    private void StartUpdateTimer()
    {
        if (_updateTimer == null)
        {
            _updateTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(30) };
            _updateTimer.Tick += async (s, e) => await LoadVipDurationAsync();
        }
        if (!_updateTimer.IsEnabled)
            _updateTimer.Start();
    }

    private void StopUpdateTimer()
    {
        if (_updateTimer?.IsEnabled == true)
            _updateTimer.Stop();
    }

    /// <summary>
    /// Re-reads every label from LocalizationManager. The SVIP wording follows IsSVIP and the
    /// new-user wording follows IsNew; a null user or state falls back to the standard texts.
    /// </summary>
    private void UpdateDurationTexts()
    {
        DaysText = LocalizationManager.GetLocalizedString("VipDurationDays_Text");
        HoursText = LocalizationManager.GetLocalizedString("VipDurationHours_Text");
        MinutesText = LocalizationManager.GetLocalizedString("VipDurationMinutes_Text");
        RemainingVIPText = _stateManager.UserState?.User?.IsSVIP == true ? LocalizationManager.GetLocalizedString("SVipDurationContent_Text") : LocalizationManager.GetLocalizedString("VipDurationContent_Text");
        VIPRemainingLabel = _stateManager.UserState?.User?.IsNew == true ? LocalizationManager.GetLocalizedString("NewVipLabel_Text") : LocalizationManager.GetLocalizedString("VipRemainingLabel_Text");
        VIPExtendLabel = _stateManager.UserState?.User?.IsNew == true ? LocalizationManager.GetLocalizedString("BuyVipLabel_Text") : LocalizationManager.GetLocalizedString("VipExtendLabel_Text");
    }
}
