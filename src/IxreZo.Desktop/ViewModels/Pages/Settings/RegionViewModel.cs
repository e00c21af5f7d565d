/*
 * Settings page for the server region. It lists every RegionEnum value except All and preselects
 * the saved region. A new selection saves the region, disconnects on Windows and macOS, resets the
 * injected server state, refreshes the server page's nodes on the UI thread and navigates to that
 * page. The ServerViewModel is resolved only when a region is chosen.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Avalonia.Threading;
using Serilog;
using IxreZo.Core.Managers;
using IxreZo.Core.Enums;
using IxreZo.Core.Extensions;
using IxreZo.Core.Proxies;
using IxreZo.Core.States;
using IxreZo.Desktop.Enums;
using ReactiveUI;
using IxreZo.Desktop.Models;
using IxreZo.Desktop.Services;
using IxreZo.Desktop.States;
using IxreZo.Desktop.ViewModels.Pages.Settings.Abstractions;
using IxreZo.Desktop.Options;
using Microsoft.Extensions.Options;

using IxreZo.Desktop.Localizations;

namespace IxreZo.Desktop.ViewModels.Pages.Settings
{
    public class RegionViewModel : SettingPageViewModel
    {
        /// <summary>
        /// Lazy, so the server view model is created only when the setter first reads Value.
        /// </summary>
        private readonly Lazy<ServerViewModel> _serverViewModel;
        private readonly IProxySetting _proxysetting;
        private readonly IServerManager _serverManager;
        private readonly AppSettings _appSettings;

        private ObservableCollection<ListBoxItemData> _regionRules;
        private ListBoxItemData _selectedRegionRule;
        /// <summary>
        /// This is the injected server state, and it is the one the setter resets.
        /// </summary>
        private IServerState ServerState { get; }


        public RegionViewModel(IStateManager stateManager, IWindowState windowState, IAppManager appManager, IProxySetting proxySetting, IServerManager serverManager, IServerState serverState, INotificationService notificationService, Lazy<ServerViewModel> serverViewModel, IOptions<AppSettings> appSettingsOptions)
            : base(PageName.Region, stateManager, windowState, appManager, notificationService)
        {
            ServerState = serverState ?? throw new ArgumentNullException(nameof(serverState));
            _serverViewModel = serverViewModel;
            _serverManager = serverManager ?? throw new ArgumentNullException(nameof(serverManager));
            _proxysetting = proxySetting ?? throw new ArgumentNullException(nameof(proxySetting));

            // All (the unset region, which has no text) is left out of the list, so a saved All
            // region shows the first entry instead.
            _regionRules = new ObservableCollection<ListBoxItemData>(
                  Enum.GetValues<RegionEnum>()
                      .Where(region => region != RegionEnum.all)
                      .Select(region => new ListBoxItemData((int)region, LocalizationManager.GetLocalizedString(region.GetTranslationKey()), ""))
              );

            // Falls back to the first region when the saved one is absent from the list, for
            // example All.
            _selectedRegionRule = _regionRules.Where(region => region.Value == (int)StateManager.SettingState.Region).FirstOrDefault()
                                  ?? _regionRules.First();

            // Its AppId is passed when disconnecting after a region change.
            _appSettings = appSettingsOptions.Value;
        }

        public ObservableCollection<ListBoxItemData> RegionRules
        {
            get => _regionRules;
            set => this.RaiseAndSetIfChanged(ref _regionRules, value);
        }

        public ListBoxItemData SelectedRegionRule
        {
            get => _selectedRegionRule;
            set
            {
                // There is no null or same-value guard: reselecting a region repeats the whole
                // sequence, and a null value throws a NullReferenceException on the next line when
                // it reads Value.
                this.RaiseAndSetIfChanged(ref _selectedRegionRule, value);
                StateManager.SettingState.Region = (RegionEnum)SelectedRegionRule.Value;
                SaveSettings();
                Log.Debug($"Changed Region to {StateManager.SettingState.Region}");

                // On other systems no disconnect is issued, but the reset, refresh and navigation
                // still run.
                if (OperatingSystem.IsWindows() || OperatingSystem.IsMacOS())
                {
                    // Not awaited, so the reset and the node refresh go ahead without waiting for
                    // the disconnect to finish.
                    _ = _serverManager.DisconnectFromServer(_proxysetting, _appSettings.AppId, isInvalidAccount: false);
                }

                ServerState.Reset(false);

                // The refresh is queued on the UI thread and the returned task is discarded.
                _ = Dispatcher.UIThread.InvokeAsync(async () =>
                {
                    await _serverViewModel.Value.RefreshNodesAsync();
                });

                // Navigation happens right away, usually before the queued node refresh has
                // finished.
                WindowState.SetCurrentPage(PageName.Server, true);
            }
        }
    }
}
