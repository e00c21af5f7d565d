/*
 * Settings page for the display language. It lists every LanguageEnum value with its localized
 * name and preselects the saved language. A new selection stores the language in SettingState,
 * raises OnLanguageChanged and saves.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Serilog;
using IxreZo.Core.Managers;
using IxreZo.Core.Enums;
using IxreZo.Core.Extensions;
using ReactiveUI;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.Localizations;
using IxreZo.Desktop.Models;
using IxreZo.Desktop.Services;
using IxreZo.Desktop.States;
using IxreZo.Desktop.ViewModels.Pages.Settings.Abstractions;

namespace IxreZo.Desktop.ViewModels.Pages.Settings
{
    public class LanguageViewModel : SettingPageViewModel
    {
        /// <summary>
        /// This is a plain delegate field, not an event, so outside code can assign it as well as
        /// add handlers.
        /// </summary>
        public EventHandler? OnLanguageChanged;

        private ObservableCollection<ListBoxItemData> _languages;
        private ListBoxItemData _selectedLanguage;

        public LanguageViewModel(IStateManager stateManager, IWindowState windowState, IAppManager appManager, INotificationService notificationService)
            : base(PageName.Language, stateManager, windowState, appManager, notificationService)
        {
            // Each option's Value is the enum's integer value, and the order follows
            // Enum.GetValues, which sorts by underlying value.
            _languages = new ObservableCollection<ListBoxItemData>(
                Enum.GetValues<LanguageEnum>()
                    .Select(lang => new ListBoxItemData((int)lang, LocalizationManager.GetLocalizedString(lang.GetTranslationKey()), ""))
            );

            // Falls back to the first language when the saved value matches no listed option.
            _selectedLanguage = _languages.Where(lang => lang.Value == (int)StateManager.SettingState.Language).FirstOrDefault()
                                ?? _languages.First();
        }

        public ObservableCollection<ListBoxItemData> Languages
        {
            get => _languages;
            set => this.RaiseAndSetIfChanged(ref _languages, value);
        }

        public ListBoxItemData SelectedLanguage
        {
            get => _selectedLanguage;
            set
            {
                // A null selection is ignored. There is no same-value guard, so every other
                // assignment fires the event and saves again.
                if (value == null) return;
                this.RaiseAndSetIfChanged(ref _selectedLanguage, value);
                // Reads back through the property after it is set, then casts the integer Value
                // back to the enum.
                StateManager.SettingState.Language = (LanguageEnum)SelectedLanguage.Value;
                // Handlers run before the save is queued, and the save itself completes later on
                // the UI thread.
                OnLanguageChanged?.Invoke(this, EventArgs.Empty);
                SaveSettings();
                Log.Debug($"Changed language to {StateManager.SettingState.Language}");
            }
        }
    }
}
