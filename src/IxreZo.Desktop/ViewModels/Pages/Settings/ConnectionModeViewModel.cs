/*
 * Settings page that chooses between TUN mode and proxy mode. It builds the two options,
 * preselects one from AppState.IsTunEnabled, and mirrors the server's Connecting status into
 * IsConnecting. Choosing an option runs ApplyConnectionModeAsync in the background. Switching to
 * TUN awaits EnableTunMode before setting the AppState and SettingState flags and saving.
 * Switching to proxy only clears those flags and saves. The flags, not the selection, decide
 * whether a later switch does any work.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Serilog;
using IxreZo.Core.Managers;
using IxreZo.Core.Helpers;
using IxreZo.Core.Extensions;
using IxreZo.Core.States;
using IxreZo.Desktop.Enums;
using ReactiveUI;
using IxreZo.Core.Enums;
using IxreZo.Desktop.Localizations;
using IxreZo.Desktop.Models;
using IxreZo.Desktop.Services;
using IxreZo.Desktop.States;
using IxreZo.Desktop.ViewModels.Pages.Settings.Abstractions;
using IxreZo.Desktop.Options;
using Microsoft.Extensions.Options;

namespace IxreZo.Desktop.ViewModels.Pages.Settings
{
    public class ConnectionModeViewModel : SettingPageViewModel
    {
        /// <summary>
        /// These values become ListBoxItemData.Value and are the only way the setter and
        /// ApplyConnectionModeAsync tell the two modes apart.
        /// </summary>
        private const int ProxyModeValue = 0;
        private const int TunModeValue = 1;

        private readonly IServerManager _serverManager;
        private readonly AppSettings _appSettings;

        private bool _isConnecting;
        private ObservableCollection<ListBoxItemData> _connectionModes;
        private ListBoxItemData _selectedConnectionMode;

        public ConnectionModeViewModel(IStateManager stateManager, IWindowState windowState, IAppManager appManager,
            INotificationService notificationService, IServerManager serverManager, IOptions<AppSettings> appSettingsOptions)
            : base(PageName.ConnectionMode, stateManager, windowState, appManager, notificationService)
        {
            _serverManager = serverManager;
            _appSettings = appSettingsOptions.Value;

            // TUN is listed first, so it is also the fallback selection; the English fallback
            // texts apply only when the lookup returns null.
            _connectionModes = new ObservableCollection<ListBoxItemData>
            {
                new ListBoxItemData(TunModeValue,
                    LocalizationManager.GetLocalizedString("TunModeLabel_Text") ?? "TUN Mode",
                    LocalizationManager.GetLocalizedString("TunModeLabel_Desc") ?? string.Empty),
                new ListBoxItemData(ProxyModeValue,
                    LocalizationManager.GetLocalizedString("ProxyModeLabel_Text") ?? "Proxy Mode",
                    LocalizationManager.GetLocalizedString("ProxyModeLabel_Desc") ?? string.Empty),
            };

            // A true flag selects value 1 (TUN) and false selects 0 (proxy).
            int currentValue = AppState.IsTunEnabled == true ? TunModeValue : ProxyModeValue;
            // The backing field is assigned directly, so no mode is applied or saved during
            // construction.
            _selectedConnectionMode = _connectionModes.FirstOrDefault(m => m.Value == currentValue)
                                      ?? _connectionModes.First();

            // IsConnecting is true only while the status is Connecting; every other status sets it
            // to false.
            this.WhenAnyValue(vm => vm.StateManager.ServerState.ConnectionStatus)
                .Subscribe(status => IsConnecting = status == ConnectionStatusEnum.Connecting);
        }

        public bool IsConnecting
        {
            get => _isConnecting;
            set => this.RaiseAndSetIfChanged(ref _isConnecting, value);
        }

        public ObservableCollection<ListBoxItemData> ConnectionModes
        {
            get => _connectionModes;
            set => this.RaiseAndSetIfChanged(ref _connectionModes, value);
        }

        public ListBoxItemData SelectedConnectionMode
        {
            get => _selectedConnectionMode;
            set
            {
                // Reselecting the current item by reference is ignored, so the mode is not applied
                // twice.
                if (value == null || value == _selectedConnectionMode)
                    return;
                this.RaiseAndSetIfChanged(ref _selectedConnectionMode, value);
                // Fire-and-forget: the selection has already changed; a failure in EnableTunMode
                // is raised as the server state's TUN alert, which the home page shows.
                _ = ApplyConnectionModeAsync(value.Value).ContinueWith(
                    _ => StateManager.ServerState.IsTunDetectedError = true, TaskContinuationOptions.OnlyOnFaulted);
            }
        }

        /// <summary>
        /// Each branch first compares against AppState.IsTunEnabled, so choosing the mode that is
        /// already active does nothing.
        /// </summary>
        private async Task ApplyConnectionModeAsync(int modeValue)
        {
            if (modeValue == TunModeValue)
            {
                if (!AppState.IsTunEnabled)
                {
                    // This is awaited before the flags change, so if it throws, the flags stay
                    // false, nothing is saved, and the error reaches the setter's continuation.
                    await _serverManager.EnableTunMode(_appSettings.AppId);
                    AppState.IsTunEnabled = true;
                    // Both the runtime flag and the persisted setting are updated; SaveSettings
                    // writes SettingState only.
                    StateManager.SettingState.IsTunEnabled = true;
                    SaveSettings();
                    LogHelper.Information("Connection mode switched to TUN Mode.", nameof(ApplyConnectionModeAsync));
                }
            }
            else
            {
                // The proxy path calls no server manager method and only clears the flags and
                // saves.
                if (AppState.IsTunEnabled)
                {
                    AppState.IsTunEnabled = false;
                    StateManager.SettingState.IsTunEnabled = false;
                    SaveSettings();
                    LogHelper.Information("Connection mode switched to Proxy Mode.", nameof(ApplyConnectionModeAsync));
                }
            }
        }
    }
}
