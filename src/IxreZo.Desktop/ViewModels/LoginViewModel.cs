/*
 * Backs the login page: it holds the email and password fields, a language picker and localized
 * label text, and passes credentials to the auth manager. The constructor seeds the language list
 * and selection from the shared setting state. It also subscribes to that state's Language, so the
 * labels are filled on subscribe and again after each language change, on the UI thread. Choosing
 * a language writes it to the setting state, persists the settings and switches the resource
 * culture, and the subscription then refreshes the labels. A successful login navigates to the
 * server page and then re-applies the language and email to the setting state.
 */
using IxreZo.Core.Enums;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Entities;
using IxreZo.Desktop.Converters;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.Localizations;
using IxreZo.Desktop.Options;
using IxreZo.Desktop.Services;
using IxreZo.Desktop.States;
using Avalonia.Controls.Notifications;
using Avalonia.Threading;
using Microsoft.Extensions.Options;
using ReactiveUI;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using IxreZo.Desktop.Assets.Localizations;
using IxreZo.Desktop.Models;

using IxreZo.Core.Helpers;
using Avalonia.Media;
using IxreZo.Core.Models.Results.Base;
using IxreZo.Core.Extensions;

namespace IxreZo.Desktop.ViewModels;

public class LoginViewModel : PageViewModel
{
    private readonly IAuthManager _authManager;
    private readonly INotificationService _notificationService;
    private readonly IWindowState _windowState;
    private readonly AppSettings _appSettings;
    private readonly IStateManager _stateManager;
    private readonly IAppManager _appManager;


    private string _email;
    private bool _isLoggingIn;
    private ObservableCollection<ListBoxItemData> _languages;
    /// <summary>
    /// Set to true only while UpdateLoginTexts replaces Languages. While it is true, the
    /// SelectedLanguage setter ignores writes, so a selection pushed during the swap cannot change
    /// settings.
    /// </summary>
    private bool _isUpdatingLanguages = false;
    private ListBoxItemData? _selectedLanguage;
    private bool _isOverseasRegion;
    private bool _isFirstTimeRegion;
    private string _password = string.Empty;
    public LoginViewModel(
        IAuthManager authManager
        , INotificationService notificationService
        , IWindowState windowState
        , IStateManager stateManager
        , IAppManager appManager
        , IOptions<AppSettings> appSettings
    ) : base(PageName.Login)
    {
        _authManager = authManager ?? throw new ArgumentNullException(nameof(authManager));
        _notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
        _windowState = windowState ?? throw new ArgumentNullException(nameof(windowState));
        _stateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
        _appManager = appManager ?? throw new ArgumentNullException(nameof(appManager));
        _appSettings = appSettings.Value;

        // One item per LanguageEnum value, holding the enum's integer and its localized display
        // name.
        _languages = new ObservableCollection<ListBoxItemData>(
            Enum.GetValues<LanguageEnum>()
                .Select(lang => new ListBoxItemData((int)lang, LocalizationManager.GetLocalizedString(lang.GetTranslationKey()),""))
        );

        // Picks the item for the stored language, falling back to the first enum value, so
        // _selectedLanguage is non-null after construction; LanguageIconPath and ToggleLanguage
        // dereference it without checks.
        _selectedLanguage = _languages
            .Where(lang => lang.Value == (int)_stateManager.SettingState.Language)
            .FirstOrDefault() ?? _languages.First();

        // The email box is prefilled with the last stored ExternalID; a null ID becomes an empty
        // string.
        _email = _stateManager.SettingState.ExternalID ?? string.Empty;

        // WhenAnyValue emits the current value on subscribe, which fills the labels once at
        // startup. Posting queues the refresh on the UI thread instead of running it inline, so it
        // runs after the code that changed the language has finished.
        _ = this
            .WhenAnyValue(vm => vm._stateManager.SettingState.Language)
            .Subscribe(_ =>
            {
                Dispatcher.UIThread.Post(() =>
                {
                    UpdateLoginTexts();
                });
            });
    }


    public string Email
    {
        get => _email;
        set => this.RaiseAndSetIfChanged(ref _email, value);
    }

    public string Password
    {
        get => _password;
        set => this.RaiseAndSetIfChanged(ref _password, value);
    }

    public bool IsLoggingIn
    {
        get => _isLoggingIn;
        set => this.RaiseAndSetIfChanged(ref _isLoggingIn, value);
    }

    public ObservableCollection<ListBoxItemData> Languages
    {
        get => _languages;
        set => this.RaiseAndSetIfChanged(ref _languages, value);
    }

    public ListBoxItemData? SelectedLanguage
    {
        get => _selectedLanguage;
        set
        {
            // Writes are dropped while the language list is being rebuilt. They are also dropped
            // when the new value is null, so the selection is never cleared.
            if (_isUpdatingLanguages || value == null)
                return;

            // The icon path is computed from _selectedLanguage and has no backing field, so its
            // change is raised by hand here.
            this.RaiseAndSetIfChanged(ref _selectedLanguage, value);
            this.RaisePropertyChanged(nameof(LanguageIconPath));

            // Writing the setting state triggers the constructor's subscription, which queues a
            // label refresh.
            _stateManager.SettingState.Language = (LanguageEnum)SelectedLanguage.Value;
            // Not awaited, so the setter returns before the settings are persisted.
            _appManager.UpdateSettingsAsync(_stateManager.SettingState);
            // zh_Hans maps to "zh-Hans", en_US to "en-US", and any other value to the invariant
            // culture.
            Resources.Culture = _stateManager.SettingState.Language switch
            {
                LanguageEnum.zh_Hans => new System.Globalization.CultureInfo("zh-Hans"),
                LanguageEnum.en_US => new System.Globalization.CultureInfo("en-US"),
                _ => new System.Globalization.CultureInfo(System.Globalization.CultureInfo.InvariantCulture.Name),
            };
        }
    }

    private string _loginTitle = string.Empty;
    public string LoginTitle
    {
        get => _loginTitle;
        set => this.RaiseAndSetIfChanged(ref _loginTitle, value);
    }

    private string _loginContent = string.Empty;
    public string LoginContent
    {
        get => _loginContent;
        set => this.RaiseAndSetIfChanged(ref _loginContent, value);
    }

    private string _loginUserId = string.Empty;
    public string LoginUserId
    {
        get => _loginUserId;
        set => this.RaiseAndSetIfChanged(ref _loginUserId, value);
    }

    private string _loginPassword = string.Empty;
    public string LoginPassword
    {
        get => _loginPassword;
        set => this.RaiseAndSetIfChanged(ref _loginPassword, value);
    }

    private string _signIntxt = string.Empty;
    public string SignIntxt
    {
        get => _signIntxt;
        set => this.RaiseAndSetIfChanged(ref _signIntxt, value);
    }

    private string _dontHaveAccountText = string.Empty;
    public string DontHaveAccountText
    {
        get => _dontHaveAccountText;
        set => this.RaiseAndSetIfChanged(ref _dontHaveAccountText, value);
    }

    private string _signUpText = string.Empty;
    public string SignUpText
    {
        get => _signUpText;
        set => this.RaiseAndSetIfChanged(ref _signUpText, value);
    }

    /// <summary>
    /// Shows the Chinese icon only for zh_Hans; every other language uses the English icon.
    /// </summary>
    public string LanguageIconPath => _selectedLanguage.Value == (int)LanguageEnum.zh_Hans
    ? "avares://IxreZo.Desktop/Assets/Icons/language-cn.svg"
    : "avares://IxreZo.Desktop/Assets/Icons/language-en.svg";

    private string _regiontxt = string.Empty;
    public bool IsOverseasRegion
    {
        get => _isOverseasRegion;
        set => this.RaiseAndSetIfChanged(ref _isOverseasRegion, value);
    }
    public string Regiontxt
    {
        get => _regiontxt;
        set => this.RaiseAndSetIfChanged(ref _regiontxt, value);
    }

    private string _regionInfotxt = string.Empty;
    public string RegionInfotxt
    {
        get => _regionInfotxt;
        set => this.RaiseAndSetIfChanged(ref _regionInfotxt, value);
    }

    private string _regionInfoaddtxt = string.Empty;
    public string RegionInfoAddtxt
    {
        get => _regionInfoaddtxt;
        set => this.RaiseAndSetIfChanged(ref _regionInfoaddtxt, value);
    }

    private string _overseasUser = string.Empty;
    public string OverseasUser
    {
        get => _overseasUser;
        set => this.RaiseAndSetIfChanged(ref _overseasUser, value);
    }

    private string _version = string.Empty;
    public string Version
    {
        get => _version;
        set => this.RaiseAndSetIfChanged(ref _version, value);
    }

    /// <summary>
    /// Reads _isFirstTimeRegion directly and raises no change notification of its own.
    /// </summary>
    public bool IsRegionVisible => _isFirstTimeRegion;

    #region Commands
    /// <summary>
    /// Flips between the two supported languages: en_US becomes zh_Hans, zh_Hans becomes en_US, and
    /// any other current value becomes zh_Hans.
    /// </summary>
    public void ToggleLanguage()
    {
        var currentLang = (LanguageEnum)_selectedLanguage.Value;
        var newLanguage = currentLang == LanguageEnum.zh_Hans
            ? LanguageEnum.en_US
            : LanguageEnum.zh_Hans;

        // Assigns through the property so the setter's persistence and culture switch run as well.
        SelectedLanguage = _languages.First(l => l.Value == (int)newLanguage);

    }
    #endregion

    #region Actions
    public async Task OnLoginClicked()
    {
        // Blank or whitespace-only fields are rejected before any length check or network call.
        if (string.IsNullOrWhiteSpace(Password) || string.IsNullOrWhiteSpace(Email))
        {
            _notificationService.Notify("MessageUserIsLoggedInFailure_Text", NotificationType.Error);
            return;
        }

        // Accepts passwords of 8 to 16 characters inclusive: 7 characters is rejected, 8 and 16
        // pass, 17 is rejected.
        if (Password.Length < 8 || Password.Length > 16)
        {
            _notificationService.Notify("MessageUserRegisterPassInvalidLength_Text", NotificationType.Error);
            return;
        }

        // Shows the busy state while the login call is awaited. The failure and success paths each
        // clear it again.
        IsLoggingIn = true;

        var result = await _authManager.LoginAsync(Email, Password, _appSettings.AppId, _appSettings.SourceId);


        // Data is the success flag. The server's message is preferred and the local key is the
        // fallback.
        if (!result.Data)
        {
            LogHelper.Error($"Login failed for user {Email}.", nameof(OnLoginClicked));
            IsLoggingIn = false;
            _notificationService.Notify(result.Message ?? "MessageUserIsLoggedInFailure_Text", NotificationType.Error);
            return;
        }

        // Navigation happens before the settings update, so the server page is already current
        // when the language and email are reapplied.
        _windowState.SetCurrentPage(PageName.Server, addToHistory: true);

        IsLoggingIn = false;
        await UpdateSettingsAfterLoginAsync();

        LogHelper.Information($"Login Successful for user {Email}. Device id: {_stateManager.AppState.DeviceId}", nameof(OnLoginClicked));
        _notificationService.Notify(result.Message ?? "MessageUserIsLoggedInSuccess_Text", NotificationType.Success);
    }

    /// <summary>
    /// Copies the chosen language and the email into a Settings object, then applies them to the
    /// shared state on the UI thread. Both SelectedLanguage and Email are read at call time.
    /// </summary>
    public async Task UpdateSettingsAfterLoginAsync()
    {
        var newSettings = new Settings
        {
                Language = (LanguageEnum)SelectedLanguage!.Value,
                ExternalID = Email,
        };

        await Dispatcher.UIThread.InvokeAsync(() =>
        {
            var targetLanguage = newSettings.Language;
            // Assigning some other language first and then the target means Language changes value
            // twice. Change-based observers, such as this view model's subscription, therefore see
            // the target again even when it was already current. This needs at least two
            // LanguageEnum values; First throws otherwise.
            var otherLanguage = Enum.GetValues<LanguageEnum>().First(l => l != targetLanguage);
            _stateManager.SettingState.Language = otherLanguage;

            _stateManager.SettingState.Language = targetLanguage;

            _stateManager.SettingState.ExternalID = newSettings.ExternalID;

            // Same culture mapping as the SelectedLanguage setter.
            Resources.Culture = newSettings.Language switch
            {
                LanguageEnum.zh_Hans => new System.Globalization.CultureInfo("zh-Hans"),
                LanguageEnum.en_US => new System.Globalization.CultureInfo("en-US"),
                _ => new System.Globalization.CultureInfo(System.Globalization.CultureInfo.InvariantCulture.Name),
            };

            // Not awaited inside the lambda, so InvokeAsync completes before the settings are
            // saved.
            _appManager.UpdateSettingsAsync(_stateManager.SettingState);
        });
    }

    /// <summary>
    /// Re-reads every label from LocalizationManager, rebuilds the version string, and recreates
    /// the language list so its names appear in the current language. It is called only through the
    /// Language subscription.
    /// </summary>
    private void UpdateLoginTexts()
    {
        LoginTitle = LocalizationManager.GetLocalizedString("LoginTitle_Text");
        LoginContent = LocalizationManager.GetLocalizedString("LoginContent_Text");
        LoginUserId = LocalizationManager.GetLocalizedString("LoginUserId_Text");
        LoginPassword = LocalizationManager.GetLocalizedString("LoginPassword_Text");
        SignIntxt = LocalizationManager.GetLocalizedString("SignIn_Text");
        DontHaveAccountText = LocalizationManager.GetLocalizedString("DontHaveAccount_Text");
        SignUpText = LocalizationManager.GetLocalizedString("SignUp_Text");

        var appNameConverter = new AppNameConverter();
        string settingValue = _appSettings.AppId;
        // The converter is given the AppId string with no parameter; a null result becomes an
        // empty app name in the version text.
        var displayAppName = appNameConverter.Convert(settingValue, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture)?.ToString() ?? string.Empty;
        Version = _stateManager.AppState.GetVersionString(displayAppName);

        // The flag brackets only the Languages swap, so the guard is off again before any later
        // user selection.
        _isUpdatingLanguages = true;
        Languages = new ObservableCollection<ListBoxItemData>(
            Enum.GetValues<LanguageEnum>()
                .Select(lang => new ListBoxItemData((int)lang, LocalizationManager.GetLocalizedString(lang.GetTranslationKey()), ""))
        );

        _isUpdatingLanguages = false;
    }

    /// <summary>
    /// Both navigations add to the history, so the login page can be returned to.
    /// </summary>
    public void NavigateToRegister() => _windowState.SetCurrentPage(PageName.Register, addToHistory: true);
    public void NavigateToAPIStatus() => _windowState.SetCurrentPage(PageName.APIStatus, addToHistory: true);
    #endregion
}
