/*
 * Edits the advanced sing-box options kept in the shared setting state, exposing each one as
 * bindable text, a boolean or a chosen option. On construction, LoadAndSeed fills any missing or
 * non-positive stored value with a default and copies the state into the fields with autosave
 * suppressed. Defaults come from the latest remote config response when it supplies a valid value,
 * and from the Fallback constants otherwise. Each setter restarts an 800 ms timer. When the timer
 * fires, AutoSave writes only parseable, positive or non-blank values back into the state and
 * persists it without waiting.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using Avalonia.Threading;
using ReactiveUI;
using Serilog;
using IxreZo.Core.Managers;
using IxreZo.Core.Services.RemoteConfig;
using IxreZo.Desktop.Assets.Localizations;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.Services;
using IxreZo.Desktop.States;
using IxreZo.Desktop.ViewModels.Pages.Settings.Abstractions;

namespace IxreZo.Desktop.ViewModels.Pages.Settings;

/// <summary>
/// Pairs a label shown in the list with the strategy string stored in settings; LoadFields finds
/// the selected option by matching Value.
/// </summary>
public class IpStrategyOption
{
    public IpStrategyOption(string display, string value)
    {
        Display = display;
        Value = value;
    }

    public string Display { get; }
    public string Value { get; }
}

public class AdvancedSettingsViewModel : SettingPageViewModel
{
    /// <summary>
    /// Used whenever Remote is null or lacks a usable value for the matching setting.
    /// </summary>
    private const int FallbackIntervalSeconds = 60;
    private const int FallbackToleranceMs = 150;
    private const string FallbackPingUrlOversea = "https://www.gstatic.com/generate_204";
    private const string FallbackPingUrlDomestic = "https://connectivitycheck.platform.hicloud.com/generate_204";
    private const int FallbackDnsCacheCapacity = 64;
    private const int FallbackTunMtu = 1400;
    private const bool FallbackSniffOverrideDestination = false;
    private const bool FallbackTunIpv6 = false;
    private const string FallbackIpStrategy = "prefer_ipv4";

    /// <summary>
    /// Debounce timer. It is stopped in its own Tick handler, so it fires at most once per burst of
    /// edits.
    /// </summary>
    private readonly DispatcherTimer _saveTimer;

    /// <summary>
    /// True while LoadFields assigns the properties, so loading stored values does not schedule a
    /// save.
    /// </summary>
    private bool _suppressAutoSave;
    private string _urlTestInterval = string.Empty;
    private string _urlTestTolerance = string.Empty;
    private string _pingUrlOversea = string.Empty;
    private string _pingUrlDomestic = string.Empty;
    private string _dnsCacheCapacity = string.Empty;
    private string _tunMtu = string.Empty;
    private bool _sniffOverrideDestination;
    private bool _tunIpv6;
    private IpStrategyOption _selectedIpStrategy;

    public AdvancedSettingsViewModel(IStateManager stateManager, IWindowState windowState,
        IAppManager appManager, INotificationService notificationService)
        : base(PageName.AdvancedSettings, stateManager, windowState, appManager, notificationService)
    {
        // Order matters: LoadFields falls back to index 0 for unknown stored values, and that
        // entry carries FallbackIpStrategy.
        IpStrategyOptions = new ObservableCollection<IpStrategyOption>
        {
            new("Prefer IPv4", FallbackIpStrategy),
            new("Prefer IPv6", "prefer_ipv6"),
            new("IPv4 Only", "ipv4_only"),
            new("IPv6 Only", "ipv6_only")
        };

        _saveTimer = new DispatcherTimer
        {
            Interval = TimeSpan.FromMilliseconds(800)
        };
        // Stopping first keeps the DispatcherTimer from repeating every 800 ms; AutoSave then runs
        // once for the latest field values.
        _saveTimer.Tick += (_, _) =>
        {
            _saveTimer.Stop();
            AutoSave();
        };

        // Runs after IpStrategyOptions is built, because LoadFields selects from that collection
        // and indexes its first entry.
        LoadAndSeed();
    }

    /// <summary>
    /// Read on every access by the Default properties, so defaults follow the newest stored
    /// response; null when none is held.
    /// </summary>
    private Evlalor.Services.Assets.GetConfigs.Types.Response? Remote => SingBoxRemoteConfigStore.Latest;

    public string UrlTestInterval
    {
        get => _urlTestInterval;
        set
        {
            // The early return keeps a binding that writes back identical text from restarting the
            // save timer; the same pattern guards every setter below.
            if (_urlTestInterval == value) return;
            this.RaiseAndSetIfChanged(ref _urlTestInterval, value);
            ScheduleAutoSave();
        }
    }

    public string UrlTestTolerance
    {
        get => _urlTestTolerance;
        set
        {
            if (_urlTestTolerance == value) return;
            this.RaiseAndSetIfChanged(ref _urlTestTolerance, value);
            ScheduleAutoSave();
        }
    }

    public string PingUrlOversea
    {
        get => _pingUrlOversea;
        set
        {
            if (_pingUrlOversea == value) return;
            this.RaiseAndSetIfChanged(ref _pingUrlOversea, value);
            ScheduleAutoSave();
        }
    }

    public string PingUrlDomestic
    {
        get => _pingUrlDomestic;
        set
        {
            if (_pingUrlDomestic == value) return;
            this.RaiseAndSetIfChanged(ref _pingUrlDomestic, value);
            ScheduleAutoSave();
        }
    }

    public string DnsCacheCapacity
    {
        get => _dnsCacheCapacity;
        set
        {
            if (_dnsCacheCapacity == value) return;
            this.RaiseAndSetIfChanged(ref _dnsCacheCapacity, value);
            ScheduleAutoSave();
        }
    }

    public string TunMtu
    {
        get => _tunMtu;
        set
        {
            if (_tunMtu == value) return;
            this.RaiseAndSetIfChanged(ref _tunMtu, value);
            ScheduleAutoSave();
        }
    }

    public bool SniffOverrideDestination
    {
        get => _sniffOverrideDestination;
        set
        {
            if (_sniffOverrideDestination == value) return;
            this.RaiseAndSetIfChanged(ref _sniffOverrideDestination, value);
            ScheduleAutoSave();
        }
    }

    public bool TunIpv6
    {
        get => _tunIpv6;
        set
        {
            if (_tunIpv6 == value) return;
            this.RaiseAndSetIfChanged(ref _tunIpv6, value);
            ScheduleAutoSave();
        }
    }

    public ObservableCollection<IpStrategyOption> IpStrategyOptions { get; }

    public IpStrategyOption SelectedIpStrategy
    {
        get => _selectedIpStrategy;
        set
        {
            // IpStrategyOption has no equality override, so only selecting a different instance
            // counts as a change.
            if (_selectedIpStrategy == value) return;
            this.RaiseAndSetIfChanged(ref _selectedIpStrategy, value);
            ScheduleAutoSave();
        }
    }

    /// <summary>
    /// Each hint formats the current default, remote or fallback, into the localized template
    /// through FormatHint.
    /// </summary>
    public string IntervalDefaultHint => FormatHint($"{DefaultIntervalSeconds}s");
    public string ToleranceDefaultHint => FormatHint($"{DefaultToleranceMs}ms");
    public string PingUrlOverseaDefaultHint => FormatHint(DefaultPingUrlOversea);
    public string PingUrlDomesticDefaultHint => FormatHint(DefaultPingUrlDomestic);
    public string DnsCacheCapacityDefaultHint => FormatHint(DefaultDnsCacheCapacity.ToString());
    public string TunMtuDefaultHint => FormatHint(DefaultTunMtu.ToString());
    public string IpStrategyDefaultHint => FormatHint(DefaultIpStrategy);

    /// <summary>
    /// Stopping the timer first keeps a pending AutoSave from overwriting the defaults with stale
    /// field text. LoadFields then shows the defaults without restarting the timer.
    /// </summary>
    public void Reset()
    {
        _saveTimer.Stop();
        var settings = StateManager.SettingState;
        settings.SingBoxUrlTestIntervalSeconds = DefaultIntervalSeconds;
        settings.SingBoxUrlTestToleranceMs = DefaultToleranceMs;
        settings.SingBoxPingUrlOversea = DefaultPingUrlOversea;
        settings.SingBoxPingUrlDomestic = DefaultPingUrlDomestic;
        settings.SingBoxDnsCacheCapacity = DefaultDnsCacheCapacity;
        settings.SingBoxTunMtu = DefaultTunMtu;
        settings.SingBoxSniffOverrideDestination = DefaultSniffOverrideDestination;
        settings.SingBoxTunIpv6 = DefaultTunIpv6;
        settings.SingBoxIpStrategy = DefaultIpStrategy;

        LoadFields();
        SaveSettings();
    }

    /// <summary>
    /// Seeds only what is absent or invalid: numbers that are null or not above zero, strings that
    /// are null or whitespace, and booleans that are null. Example: a stored interval of 0 with no
    /// remote interval becomes 60. Valid stored values are left as they are.
    /// </summary>
    private void LoadAndSeed()
    {
        var settings = StateManager.SettingState;
        var seeded = false;

        if (settings.SingBoxUrlTestIntervalSeconds is null or <= 0)
        {
            settings.SingBoxUrlTestIntervalSeconds = DefaultIntervalSeconds;
            seeded = true;
        }

        if (settings.SingBoxUrlTestToleranceMs is null or <= 0)
        {
            settings.SingBoxUrlTestToleranceMs = DefaultToleranceMs;
            seeded = true;
        }

        if (string.IsNullOrWhiteSpace(settings.SingBoxPingUrlOversea))
        {
            settings.SingBoxPingUrlOversea = DefaultPingUrlOversea;
            seeded = true;
        }

        if (string.IsNullOrWhiteSpace(settings.SingBoxPingUrlDomestic))
        {
            settings.SingBoxPingUrlDomestic = DefaultPingUrlDomestic;
            seeded = true;
        }

        if (settings.SingBoxDnsCacheCapacity is null or <= 0)
        {
            settings.SingBoxDnsCacheCapacity = DefaultDnsCacheCapacity;
            seeded = true;
        }

        if (settings.SingBoxTunMtu is null or <= 0)
        {
            settings.SingBoxTunMtu = DefaultTunMtu;
            seeded = true;
        }

        if (settings.SingBoxSniffOverrideDestination is null)
        {
            settings.SingBoxSniffOverrideDestination = DefaultSniffOverrideDestination;
            seeded = true;
        }

        if (settings.SingBoxTunIpv6 is null)
        {
            settings.SingBoxTunIpv6 = DefaultTunIpv6;
            seeded = true;
        }

        if (string.IsNullOrWhiteSpace(settings.SingBoxIpStrategy))
        {
            settings.SingBoxIpStrategy = DefaultIpStrategy;
            seeded = true;
        }

        LoadFields();

        if (seeded)
        {
            // Keep the seeded defaults persisted silently
            // so the next sing-box config build uses concrete values.
            PersistSilently();
        }
    }

    /// <summary>
    /// Converts nullable state into field text, using an empty string for null numbers or URLs and
    /// the defaults for null booleans. Example: a stored strategy of "ipv6_only" selects the fourth
    /// option. An unmatched value selects "Prefer IPv4", but the state keeps the old string until
    /// the next AutoSave.
    /// </summary>
    private void LoadFields()
    {
        _suppressAutoSave = true;
        var settings = StateManager.SettingState;
        UrlTestInterval = settings.SingBoxUrlTestIntervalSeconds?.ToString() ?? string.Empty;
        UrlTestTolerance = settings.SingBoxUrlTestToleranceMs?.ToString() ?? string.Empty;
        PingUrlOversea = settings.SingBoxPingUrlOversea ?? string.Empty;
        PingUrlDomestic = settings.SingBoxPingUrlDomestic ?? string.Empty;
        DnsCacheCapacity = settings.SingBoxDnsCacheCapacity?.ToString() ?? string.Empty;
        TunMtu = settings.SingBoxTunMtu?.ToString() ?? string.Empty;
        SniffOverrideDestination = settings.SingBoxSniffOverrideDestination ?? DefaultSniffOverrideDestination;
        TunIpv6 = settings.SingBoxTunIpv6 ?? DefaultTunIpv6;
        SelectedIpStrategy = IpStrategyOptions.FirstOrDefault(o => o.Value == settings.SingBoxIpStrategy)
                               ?? IpStrategyOptions[0];
        _suppressAutoSave = false;
    }

    /// <summary>
    /// Stop then Start restarts the countdown. Typing "1400" in four keystrokes therefore saves
    /// once, 800 ms after the last key.
    /// </summary>
    private void ScheduleAutoSave()
    {
        if (_suppressAutoSave) return;
        _saveTimer.Stop();
        _saveTimer.Start();
    }

    /// <summary>
    /// Invalid input leaves the stored value untouched instead of clearing it, while the field
    /// keeps showing what was typed. Example: TunMtu " 1500 " is trimmed and stored as 1500; "abc",
    /// "0" or "-5" keeps the previous MTU. Blank URLs are skipped, and non-blank ones are stored
    /// trimmed. The booleans and the strategy are always written.
    /// </summary>
    private void AutoSave()
    {
        var settings = StateManager.SettingState;

        if (int.TryParse(UrlTestInterval.Trim(), out var interval) && interval > 0)
            settings.SingBoxUrlTestIntervalSeconds = interval;
        if (int.TryParse(UrlTestTolerance.Trim(), out var tolerance) && tolerance > 0)
            settings.SingBoxUrlTestToleranceMs = tolerance;
        if (int.TryParse(DnsCacheCapacity.Trim(), out var capacity) && capacity > 0)
            settings.SingBoxDnsCacheCapacity = capacity;
        if (int.TryParse(TunMtu.Trim(), out var mtu) && mtu > 0)
            settings.SingBoxTunMtu = mtu;

        if (!string.IsNullOrWhiteSpace(PingUrlOversea))
            settings.SingBoxPingUrlOversea = PingUrlOversea.Trim();
        if (!string.IsNullOrWhiteSpace(PingUrlDomestic))
            settings.SingBoxPingUrlDomestic = PingUrlDomestic.Trim();

        settings.SingBoxSniffOverrideDestination = SniffOverrideDestination;
        settings.SingBoxTunIpv6 = TunIpv6;
        // SelectedIpStrategy can become null if the view clears the selection; the default
        // strategy is stored in that case.
        settings.SingBoxIpStrategy = SelectedIpStrategy?.Value ?? DefaultIpStrategy;

        PersistSilently();
    }

    /// <summary>
    /// The returned task is discarded, so callers continue without waiting for the update to
    /// finish.
    /// </summary>
    private void PersistSilently() =>
        AppManager.UpdateSettingsAsync(StateManager.SettingState);

    /// <summary>
    /// Keeps only the digit characters and parses them. Example: "90s" gives 90. A string with no
    /// digits, or one that parses to 0, falls back to 60.
    /// </summary>
    private int DefaultIntervalSeconds
    {
        get
        {
            if (Remote?.HasSingboxInterval == true)
            {
                // Server stores "60s" — strip the suffix and parse.
                var raw = new string(Remote.SingboxInterval.Where(char.IsDigit).ToArray());
                if (int.TryParse(raw, out var v) && v > 0) return v;
            }
            return FallbackIntervalSeconds;
        }
    }

    /// <summary>
    /// Used only when the remote field is present and positive, cast to int; otherwise 150.
    /// </summary>
    private int DefaultToleranceMs =>
        Remote?.HasSingboxTolerance == true && Remote.SingboxTolerance > 0
            ? (int)Remote.SingboxTolerance
            : FallbackToleranceMs;

    /// <summary>
    /// A remote URL counts only when its presence flag is set and it is not blank.
    /// </summary>
    private string DefaultPingUrlOversea =>
        Remote?.HasSingboxPingUrlOversea == true && !string.IsNullOrWhiteSpace(Remote.SingboxPingUrlOversea)
            ? Remote.SingboxPingUrlOversea
            : FallbackPingUrlOversea;

    /// <summary>
    /// The domestic default is read from the response's Cn-named field.
    /// </summary>
    private string DefaultPingUrlDomestic =>
        Remote?.HasSingboxPingUrlCn == true && !string.IsNullOrWhiteSpace(Remote.SingboxPingUrlCn)
            ? Remote.SingboxPingUrlCn
            : FallbackPingUrlDomestic;

    /// <summary>
    /// Like the tolerance default: present and positive remote values win, otherwise 64; the MTU
    /// below follows the same rule with 1400.
    /// </summary>
    private int DefaultDnsCacheCapacity =>
        Remote?.HasSingboxCacheCapacity == true && Remote.SingboxCacheCapacity > 0
            ? (int)Remote.SingboxCacheCapacity
            : FallbackDnsCacheCapacity;

    private int DefaultTunMtu =>
        Remote?.HasSingboxMtu == true && Remote.SingboxMtu > 0
            ? (int)Remote.SingboxMtu
            : FallbackTunMtu;

    /// <summary>
    /// For booleans, the presence flag alone decides, since any boolean value is valid. The
    /// configs response names the sniff override singbox_sniff.
    /// </summary>
    private bool DefaultSniffOverrideDestination =>
        Remote?.HasSingboxSniff == true
            ? Remote.SingboxSniff
            : FallbackSniffOverrideDestination;

    /// <summary>
    /// The configs response carries no IPv6 field, so the fallback is the default.
    /// </summary>
    private bool DefaultTunIpv6 => FallbackTunIpv6;

    /// <summary>
    /// The remote strategy is not checked against IpStrategyOptions. If it matches none of them,
    /// LoadFields shows the first option while the state keeps the remote string.
    /// </summary>
    private string DefaultIpStrategy =>
        Remote?.HasSingboxStrategy == true && !string.IsNullOrWhiteSpace(Remote.SingboxStrategy)
            ? Remote.SingboxStrategy
            : FallbackIpStrategy;

    /// <summary>
    /// Inserts the value into the localized template's format placeholder, for example "60s" for
    /// the interval hint.
    /// </summary>
    private static string FormatHint(string value) =>
        string.Format(Resources.AdvDefaultHint_Text, value);
}
