/*
 * Settings page for routing rules. It lists every RoutingEnum value with a localized title and an
 * optional localized description, and preselects the saved rule. A new selection stores the rule
 * in SettingState and saves it. IsConnecting mirrors the server's Connecting status.
 * OnRefreshRoutingRules asks the app manager to refresh the routing files, shows a busy flag while
 * it runs, then logs and notifies the result.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls.Notifications;
using Serilog;
using IxreZo.Core.Managers;
using IxreZo.Core.Enums;
using IxreZo.Core.Extensions;
using IxreZo.Core.Helpers;
using ReactiveUI;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.Localizations;
using IxreZo.Desktop.Models;
using IxreZo.Desktop.Services;
using IxreZo.Desktop.States;
using IxreZo.Desktop.ViewModels.Pages.Settings.Abstractions;

namespace IxreZo.Desktop.ViewModels.Pages.Settings
{
    public class RoutingViewModel : SettingPageViewModel
    {
        private bool _isConnecting;
        private ObservableCollection<ListBoxItemData> _routingRules;
        private ListBoxItemData _selectedRoutingRule;

        private bool _isRefreshingRoutingRules;

        public RoutingViewModel(IStateManager stateManager, IWindowState windowState, IAppManager appManager, INotificationService notificationService)
            : base(PageName.Routing, stateManager, windowState, appManager, notificationService)
        {
            _routingRules = new ObservableCollection<ListBoxItemData>(
              Enum.GetValues<RoutingEnum>()
                  .Select(routing =>
                  {
                      // The description key is made by replacing "_Text" with "_Desc", e.g.
                      // "X_Text" becomes "X_Desc".
                      string baseKey = routing.GetTranslationKey();
                      string descKey = baseKey.Replace("_Text", "_Desc");
                      // The empty fallback applies only when the lookup returns null.
                      string content = LocalizationManager.GetLocalizedString(baseKey) ?? string.Empty;
                      string desc = LocalizationManager.GetLocalizedString(descKey) ?? string.Empty;
                      // A lookup that returns the key itself is treated as having no description,
                      // so the raw key is never shown.
                      if (desc == descKey) desc = string.Empty;
                      return new ListBoxItemData((int)routing, content, desc);
                  })
            );

            // Falls back to the first rule when the saved value matches no listed option.
            _selectedRoutingRule = _routingRules.Where(routing => routing.Value == (int)StateManager.SettingState.Routing).FirstOrDefault()
                                   ?? _routingRules.First();

            // IsConnecting is true only while the status is Connecting; any other status clears
            // it.
            this.WhenAnyValue(vm => vm.StateManager.ServerState.ConnectionStatus)
                     .Subscribe(status => IsConnecting = status == ConnectionStatusEnum.Connecting);
        }

        public bool IsConnecting
        {
            get => _isConnecting;
            set => this.RaiseAndSetIfChanged(ref _isConnecting, value);
        }

        public ObservableCollection<ListBoxItemData> RoutingRules
        {
            get => _routingRules;
            set => this.RaiseAndSetIfChanged(ref _routingRules, value);
        }

        public ListBoxItemData SelectedRoutingRule
        {
            get => _selectedRoutingRule;
            set
            {
                // A null selection is ignored, so the current rule stays set.
                if (value == null) return;
                // There is no same-value guard, so reselecting the current rule saves again.
                this.RaiseAndSetIfChanged(ref _selectedRoutingRule, value);
                StateManager.SettingState.Routing = (RoutingEnum)SelectedRoutingRule.Value;
                SaveSettings();
                LogHelper.Information($"Changed routing rule to {StateManager.SettingState.Routing}", nameof(SelectedRoutingRule));
            }
        }

        public bool IsRefreshingRoutingRules
        {
            get => _isRefreshingRoutingRules;
            set => this.RaiseAndSetIfChanged(ref _isRefreshingRoutingRules, value);
        }

        /// <summary>
        /// The busy flag is set before the await and cleared after either result; if
        /// RefreshRoutingFilesAsync throws, the clearing line is not reached and the flag stays
        /// true.
        /// </summary>
        public async Task OnRefreshRoutingRules()
        {
            IsRefreshingRoutingRules = true;
            // The boolean result selects the log level and which localized notification key is
            // shown.
            if (await AppManager.RefreshRoutingFilesAsync())
            {
                LogHelper.Information($"Successfully Refresh Routing Rules.", nameof(OnRefreshRoutingRules));
                NotificationService.Notify("MessageRoutingRulesRefreshSuccess_Text", NotificationType.Success);
            }
            else
            {
                LogHelper.Error($"Failed to Refresh Routing Rules.", nameof(OnRefreshRoutingRules));
                NotificationService.Notify("MessageRoutingRulesRefreshFailure_Text", NotificationType.Error);
            }

            IsRefreshingRoutingRules = false;

        }
    }
}
