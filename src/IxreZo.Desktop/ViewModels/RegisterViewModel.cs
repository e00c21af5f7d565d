/*
 * Backs the registration page. It holds the password, confirmation and referral inputs, checks
 * them locally, calls the auth manager, and on success saves language and user settings before
 * moving to the server page. The language selector is tied to the shared setting state in both
 * directions. Picking an item writes SettingState.Language, starts a settings save and sets the
 * resource culture. Any change to SettingState.Language posts UpdateRegisterTexts to the UI
 * thread, which re-reads every label and rebuilds the language list. While that list is swapped,
 * _isUpdatingLanguages makes the selection setter ignore input.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls.Notifications;
using Avalonia.Threading;
using ReactiveUI;
using IxreZo.Core.Enums;
using IxreZo.Core.Exceptions;
using IxreZo.Core.Extensions;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Entities;
using IxreZo.Core.Models.Results.Base;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.Localizations;
using IxreZo.Desktop.Models;
using IxreZo.Desktop.Services;
using IxreZo.Desktop.States;
using Microsoft.Extensions.Options;
using IxreZo.Desktop.Options;
using System.Globalization;
using IxreZo.Desktop.Converters;
using IxreZo.Desktop.Assets.Localizations;

namespace IxreZo.Desktop.ViewModels;

public class RegisterViewModel : PageViewModel
{
    private readonly IAuthManager _authManager;
    private readonly INotificationService _notificationService;
    private readonly IWindowState _windowState;
    private readonly IStateManager _stateManager;
    private readonly IAppManager _appManager;
    private readonly AppSettings _appSettings;

    public RegisterViewModel(
        IAuthManager authManager,
        INotificationService notificationService,
        IWindowState windowState,
        IStateManager stateManager,
        IAppManager appManager,
        IOptions<AppSettings> appSettings) : base(PageName.Register)
    {
        _authManager = authManager ?? throw new ArgumentNullException(nameof(authManager));
        _notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
        _windowState = windowState ?? throw new ArgumentNullException(nameof(windowState));
        _stateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
        _appManager = appManager ?? throw new ArgumentNullException(nameof(appManager));
        _appSettings = appSettings.Value;

        // Builds one item per LanguageEnum value, using the enum's int as Value and its localized
        // name as the label. The third argument is passed empty.
        _languages = new ObservableCollection<ListBoxItemData>(
        Enum.GetValues<LanguageEnum>()
        .Select(lang => new ListBoxItemData((int)lang, LocalizationManager.GetLocalizedString(lang.GetTranslationKey()),"")));
        // Preselects the item that matches the stored language and falls back to the first item
        // when none matches. It assigns the field so that construction skips the setter and
        // neither persists settings nor changes the culture.
        _selectedLanguage = _languages.Where(lang => lang.Value == (int)_stateManager.SettingState.Language).FirstOrDefault() ?? _languages.First();

        // WhenAnyValue follows the nested path, so it fires for the current value and for later
        // changes of SettingState.Language. Post runs the label refresh on the UI thread,
        // whichever thread raised the change.
        this.WhenAnyValue(vm => vm._stateManager.SettingState.Language)
               .Subscribe(_ =>
               {
                   Dispatcher.UIThread.Post(() =>
                   {
                       UpdateRegisterTexts();
                       this.RaisePropertyChanged(nameof(LanguageIconPath));
                   });
               });

        // Fills the labels synchronously, so the page has text before the posted callback runs.
        UpdateRegisterTexts();
    }

    private string _password = string.Empty;
    public string Password { get => _password; set => this.RaiseAndSetIfChanged(ref _password, value); }

    private string _confirmPassword = string.Empty;
    public string ConfirmPassword { get => _confirmPassword; set => this.RaiseAndSetIfChanged(ref _confirmPassword, value); }

    private bool _isRegistering;
    public bool IsRegistering { get => _isRegistering; set => this.RaiseAndSetIfChanged(ref _isRegistering, value); }

    private ObservableCollection<ListBoxItemData> _languages;
    public ObservableCollection<ListBoxItemData> Languages { get => _languages; set => this.RaiseAndSetIfChanged(ref _languages, value); }

    /// <summary>
    /// This is true only while UpdateRegisterTexts replaces Languages. During that span the
    /// SelectedLanguage setter drops every assignment.
    /// </summary>
    private bool _isUpdatingLanguages = false;

    private ListBoxItemData _selectedLanguage;
    public ListBoxItemData SelectedLanguage
    {
        get => _selectedLanguage;
        set
        {
            // Returns early while the language list is being rebuilt, so that pass cannot persist
            // a language. It also ignores a null selection, so the current one stays non-null.
            if (_isUpdatingLanguages || value == null) return;
            this.RaiseAndSetIfChanged(ref _selectedLanguage, value);

            this.RaisePropertyChanged(nameof(LanguageIconPath));
            // This write also fires the WhenAnyValue subscription, so a manual pick leads to a
            // posted label refresh.
            _stateManager.SettingState.Language = (LanguageEnum)SelectedLanguage.Value;
            // The save is started without awaiting, so the setter returns before settings are
            // stored.
            _appManager.UpdateSettingsAsync(_stateManager.SettingState);

            // zh_Hans and en_US map to their own cultures. Any other language value gets the
            // invariant culture.
            var culture = _stateManager.SettingState.Language switch
            {
                LanguageEnum.zh_Hans => new CultureInfo("zh-Hans"),
                LanguageEnum.en_US => new CultureInfo("en-US"),
                _ => new CultureInfo(CultureInfo.InvariantCulture.Name)
            };
            Resources.Culture = culture;
        }
    }

    /// <summary>
    /// Any selection other than zh_Hans, including no selection, shows the English icon.
    /// </summary>
    public string LanguageIconPath => _selectedLanguage?.Value == (int)LanguageEnum.zh_Hans
        ? "avares://IxreZo.Desktop/Assets/Icons/language-cn.svg"
        : "avares://IxreZo.Desktop/Assets/Icons/language-en.svg";

    private string _registerTitle = string.Empty;
    public string RegisterTitle { get => _registerTitle; set => this.RaiseAndSetIfChanged(ref _registerTitle, value); }

    private string _registerContent = string.Empty;
    public string RegisterContent { get => _registerContent; set => this.RaiseAndSetIfChanged(ref _registerContent, value); }

    private string _passwordText = string.Empty;
    public string PasswordText { get => _passwordText; set => this.RaiseAndSetIfChanged(ref _passwordText, value); }

    private string _confirmPasswordText = string.Empty;
    public string ConfirmPasswordText { get => _confirmPasswordText; set => this.RaiseAndSetIfChanged(ref _confirmPasswordText, value); }

    private string _referralCode = string.Empty;
    public string ReferralCode { get => _referralCode; set => this.RaiseAndSetIfChanged(ref _referralCode, value); }

    private string _referralCodeText = string.Empty;
    public string ReferralCodeText { get => _referralCodeText; set => this.RaiseAndSetIfChanged(ref _referralCodeText, value); }

    private string _signUpText = string.Empty;
    public string SignUpText { get => _signUpText; set => this.RaiseAndSetIfChanged(ref _signUpText, value); }

    private string _alreadyHaveAccountText = string.Empty;
    public string AlreadyHaveAccountText { get => _alreadyHaveAccountText; set => this.RaiseAndSetIfChanged(ref _alreadyHaveAccountText, value); }

    private string _signInText = string.Empty;
    public string SignInText { get => _signInText; set => this.RaiseAndSetIfChanged(ref _signInText, value); }

    /// <summary>
    /// 区域连接文字
    /// </summary>
    private string _regiontxt = string.Empty;
    public string Regiontxt { get => _regiontxt; set => this.RaiseAndSetIfChanged(ref _regiontxt, value); }

    /// <summary>
    /// 区域信息文字
    /// </summary>
    private string _regionInfotxt = string.Empty;
    public string RegionInfotxt { get => _regionInfotxt; set => this.RaiseAndSetIfChanged(ref _regionInfotxt, value); }


    /// <summary>
    /// 区域补充说明文字
    /// </summary>
    private string _regionInfoaddtxt = string.Empty;
    public string RegionInfoAddtxt { get => _regionInfoaddtxt; set => this.RaiseAndSetIfChanged(ref _regionInfoaddtxt, value); }

    /// <summary>
    /// 海外用户提示文字
    /// </summary>
    private string _overseasUser = string.Empty;
    public string OverseasUser { get => _overseasUser; set => this.RaiseAndSetIfChanged(ref _overseasUser, value); }

    /// <summary>
    /// 是否海外专线
    /// </summary>
    private bool _isOverseasRegion = false;
    public bool IsOverseasRegion { get => _isOverseasRegion; set => this.RaiseAndSetIfChanged(ref _isOverseasRegion, value); }

    /// <summary>
    /// 是否第一次进入APP
    /// </summary>
    private bool _isFirstTimeRegion = false;
    public bool IsRegionVisible => _isFirstTimeRegion;

    /// <summary>
    /// 版本号
    /// </summary>
    private string _version = string.Empty;
    public string Version { get => _version; set => this.RaiseAndSetIfChanged(ref _version, value); }

    public void ToggleLanguage()
    {
        // Because ?. makes the value nullable, this pattern fails only when nothing is selected.
        if (_selectedLanguage?.Value is int value)
        {
            LanguageEnum currentLanguage = (LanguageEnum)_selectedLanguage.Value;
            // Switches between the two languages; any other current language goes to zh_Hans.
            LanguageEnum newLanguage = currentLanguage == LanguageEnum.zh_Hans
                ? LanguageEnum.en_US
                : LanguageEnum.zh_Hans;

            // Going through the setter means a toggle persists settings and changes the culture
            // just like a manual pick. First cannot miss, since the list holds every LanguageEnum
            // value.
            SelectedLanguage = _languages.First(l => l.Value == (int)newLanguage);
        }
    }

    /// <summary>
    /// The checks run in a fixed order and stop at the first failure. Each one sends a resource
    /// key, not text, to Notify.
    /// </summary>
    public async Task OnRegisterClicked()
    {
        if (string.IsNullOrWhiteSpace(Password) || string.IsNullOrWhiteSpace(ConfirmPassword))
        {
            _notificationService.Notify("MessageUserRegisterFailure_Text", NotificationType.Error);
            return;
        }

        // Only the space character is rejected here. A tab inside the password passes, while a
        // blank-only password has already failed above.
        if (Password.Contains(' '))
        {
            _notificationService.Notify("MessageUserRegisterPassContainsSpace_Text", NotificationType.Error);
            return;
        }

        // The bounds are inclusive. Lengths 8 and 16 pass; 7 and 17 fail. For example, "abc def"
        // fails on the space before its length is checked.
        if (Password.Length < 8 || Password.Length > 16)
        {
            _notificationService.Notify("MessageUserRegisterPassInvalidLength_Text", NotificationType.Error);
            return;
        }

        // String inequality is ordinal and case-sensitive, so "Abcdefgh" and "abcdefgh" count as a
        // mismatch.
        if (Password != ConfirmPassword)
        {
            _notificationService.Notify("MessageUserRegisterPassNotMatch_Text", NotificationType.Error);
            return;
        }

        // The finally block resets this flag on every exit after this point, including the early
        // return for a failed result.
        IsRegistering = true;
        try
        {
            var result = await _authManager.RegisterAsync(Password, ReferralCode, _appSettings.AppId);
            // A false Data marks failure. The message is passed on as a key, and a null message
            // falls back to the generic failure key.
            if (result.Data == false)
            {
                IsRegistering = false;
                if (result.Message == "MessageNetworkFailure_Text")
                {
                    _notificationService.Notify(result.Message, NotificationType.Error);
                }
                else
                {
                    _notificationService.Notify(result.Message ?? "MessageUserRegisterFailure_Text", NotificationType.Error);
                }
                return;
            }

            // The log line and UpdateSettingsAfterRegisterAsync read UserState.User, so they
            // assume a user is present in state once RegisterAsync succeeds.
            LogHelper.Information($"Registration successful.Auto Login with user ID {_stateManager.UserState.User.ExternalId}.", nameof(OnRegisterClicked));
            
            await UpdateSettingsAfterRegisterAsync();

            _notificationService.Notify("MessageUserRegisterSuccess_Text", NotificationType.Success);
            // 登录后显示Server
            _stateManager.ServerState.SuppressAutoLoadOnce = false;
            _windowState.SetCurrentPage(PageName.Server, true);
        }
        catch (Exception)
        {
            _notificationService.Notify("MessageUserRegisterFailure_Text", NotificationType.Error);
        }
        finally
        {
            IsRegistering = false;
        }
    }

    public void OnSignInClicked()
    {
        _windowState.SetCurrentPage(PageName.Login, true);
    }

    /// <summary>
    /// 注册后更新设置并通知VM更新文本
    /// </summary>
    public async Task UpdateSettingsAfterRegisterAsync()
    {
        // Takes a snapshot of the current selection and the user id before switching to the UI
        // thread.
        Settings settings = new()
        {
            Language = (LanguageEnum)SelectedLanguage.Value,
            ExternalID = _stateManager.UserState.User.ExternalId
        };

        await Dispatcher.UIThread.InvokeAsync(() =>
        {
            var targetLanguage = settings.Language;
            // Picks the first enum value that differs from the target. With two languages and a
            // target of en_US, this gives zh_Hans.
            var oldLanguage = Enum.GetValues<LanguageEnum>().First(l => l != targetLanguage);

            // Writing another language first and then the target makes the property change twice,
            // even when the target already equals the stored value. That change is what lets the
            // WhenAnyValue subscription refresh the labels.
            _stateManager.SettingState.Language = oldLanguage;
            _stateManager.SettingState.Language = targetLanguage;
            _stateManager.SettingState.ExternalID = settings.ExternalID;

            var culture = settings.Language switch
            {
                LanguageEnum.zh_Hans => new CultureInfo("zh-Hans"),
                LanguageEnum.en_US => new CultureInfo("en-US"),
                _ => new CultureInfo(CultureInfo.InvariantCulture.Name)
            };
            Resources.Culture = culture;

            // The save includes the ExternalID just written. It is started without awaiting, so
            // the returned task completes before the save does.
            _appManager.UpdateSettingsAsync(_stateManager.SettingState);
        });
    }

    /// <summary>
    /// Re-reads every label for the current language and rebuilds the version string from the app
    /// name, which is converted from AppId.
    /// </summary>
    private void UpdateRegisterTexts()
    {
        RegisterTitle = LocalizationManager.GetLocalizedString("RegisterTitle_Text");
        RegisterContent = LocalizationManager.GetLocalizedString("RegisterContent_Text");
        PasswordText = LocalizationManager.GetLocalizedString("RegisterPassword_Text");
        ConfirmPasswordText = LocalizationManager.GetLocalizedString("RegisterConfirmPassword_Text");
        SignUpText = LocalizationManager.GetLocalizedString("SignUp_Text");
        ReferralCodeText = LocalizationManager.GetLocalizedString("ReferralCodeText_Text");
        AlreadyHaveAccountText = LocalizationManager.GetLocalizedString("AlreadyHaveAccount_Text");
        SignInText = LocalizationManager.GetLocalizedString("SignIn_Text");

        var converter = new AppNameConverter();
        // A null conversion result falls back to an empty app name instead of failing.
        var appName = converter.Convert(_appSettings.AppId, typeof(string), null, CultureInfo.CurrentCulture)?.ToString() ?? string.Empty;
        Version = _stateManager.AppState.GetVersionString(appName);

        // Raised around the list swap so that a bound list control resetting its selection cannot
        // reach the setter and persist a language.
        _isUpdatingLanguages = true;

        // The new items are built the same way as in the constructor, so their labels follow the
        // current language.
        Languages = new ObservableCollection<ListBoxItemData>(
            Enum.GetValues<LanguageEnum>()
            .Select(lang => new ListBoxItemData((int)lang, LocalizationManager.GetLocalizedString(lang.GetTranslationKey()),""))
        );

        _isUpdatingLanguages = false;
    }

    public void NavigateToAPIStatus()
    {
        _windowState.SetCurrentPage(PageName.APIStatus, true);
    }
}
