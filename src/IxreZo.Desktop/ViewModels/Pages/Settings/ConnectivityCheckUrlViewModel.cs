/*
 * Settings page that picks one of three fixed endpoints as the connectivity check URL. Options are
 * identified by their display name, and the dictionary maps each name to its URL. The constructor
 * finds the current selection by looking up the saved URL in reverse. Selecting an option writes
 * its URL to SettingState and saves it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Serilog;
using IxreZo.Core.Managers;
using IxreZo.Desktop.Enums;
using ReactiveUI;
using IxreZo.Desktop.Models;
using IxreZo.Desktop.Services;
using IxreZo.Desktop.States;
using IxreZo.Desktop.ViewModels.Pages.Settings.Abstractions;

namespace IxreZo.Desktop.ViewModels.Pages.Settings
{
    public class ConnectivityCheckUrlViewModel : SettingPageViewModel
    {
        private ObservableCollection<ListBoxItemData> _urlOptions;
        private ListBoxItemData? _selectedUrlOption;

        /// <summary>
        /// The keys must exactly match the Content of the options built in the constructor, because
        /// lookups in both directions depend on it.
        /// </summary>
        private readonly Dictionary<string, string> _nameToUrl = new Dictionary<string, string>
        {
            { "Gstatic", "https://www.gstatic.com/generate_204" },
            { "Google", "http://www.google.com/generate_204" },
            { "CloudFlare", "http://cp.cloudflare.com/generate_204" }
        };

        public ConnectivityCheckUrlViewModel(IStateManager stateManager, IWindowState windowState,
            IAppManager appManager, INotificationService notificationService)
            : base(PageName.ConnectivityCheck, stateManager, windowState, appManager, notificationService)
        {
            // Content holds the name used as the dictionary key; no option has a description.
            _urlOptions = new ObservableCollection<ListBoxItemData>
            {
                new ListBoxItemData(0, "Gstatic", ""),
                new ListBoxItemData(1, "Google", ""),
                new ListBoxItemData(2, "CloudFlare", "")
            };

            string currentUrl = StateManager.SettingState.ConnectivityCheckUrl;
            // When no URL matches, FirstOrDefault returns a default pair whose Key is null, e.g. a
            // custom saved URL leaves currentName null.
            string? currentName = _nameToUrl.FirstOrDefault(x => x.Value == currentUrl).Key;
            if (!string.IsNullOrEmpty(currentName))
            {
                _selectedUrlOption = _urlOptions.FirstOrDefault(x => x.Content == currentName);
            }

            // Falls back to the first option both when the saved URL is unknown and when no option
            // matches the name; this fallback is not saved.
            _selectedUrlOption ??= _urlOptions.First();
        }

        public ObservableCollection<ListBoxItemData> UrlOptions
        {
            get => _urlOptions;
            set => this.RaiseAndSetIfChanged(ref _urlOptions, value);
        }

        public ListBoxItemData? SelectedUrlOption
        {
            get => _selectedUrlOption;
            set
            {
                // There is no same-value or null guard: reselecting an option writes and saves
                // again, and a null value becomes the selection without saving anything.
                this.RaiseAndSetIfChanged(ref _selectedUrlOption, value);
                // A Content that is not in the dictionary leaves the saved URL unchanged.
                if (value != null && _nameToUrl.TryGetValue(value.Content, out string? url))
                {
                    StateManager.SettingState.ConnectivityCheckUrl = url;
                    SaveSettings();
                }
            }
        }
    }
}
