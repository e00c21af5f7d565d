/*
 * Account page view model that shows the user's email state and device count and moves to the
 * email or device pages. Its base class has already sent unauthenticated users to the login page
 * before this constructor runs. The email label follows the user's email through WhenAnyValue and
 * is rebuilt on the UI thread. The device count starts from the value cached in AppState, and a
 * server request started in the constructor then replaces it.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Avalonia.Threading;
using Microsoft.Extensions.Options;
using ReactiveUI;
using IxreZo.Core.Managers;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.Localizations;
using IxreZo.Desktop.Options;
using IxreZo.Desktop.States;

namespace IxreZo.Desktop.ViewModels
{
    public class AccountViewModel : AuthenticatedPageViewModel
    {
        private readonly IStateManager _stateManager;
        private readonly IAppManager _appManager ;
        private readonly AppSettings _appSettings;

        private bool _isEnabledVerify;
        private string? _emailView;
        private int _countOfDevice;
        public ICommand GoToEmailCommand { get; }

        public AccountViewModel(
            IStateManager stateManager,
            IAppManager appManager,
            IWindowState windowState,
            IOptions<AppSettings> appSettingsOptions,
            PageName pageName = PageName.Account)
            : base(pageName, stateManager, windowState)
        {
            _stateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
            _appManager=appManager ?? throw new ArgumentNullException(nameof(appManager));
            _appSettings = appSettingsOptions.Value;
            // Shows the cached count straight away, until GetDeviceCountAsync returns the fresh
            // one.
            CountOfDevice = _stateManager.AppState.CountOfDevice;
            // Changes to the email value are posted to the UI thread before the bound properties
            // are updated.
            this.WhenAnyValue(vm => vm._stateManager.UserState.User.Email)
            .Subscribe(_ =>
                {
                    Dispatcher.UIThread.Post(() =>
                    {
                        UpdateEmailView();
                    });
                });
            // Not awaited, so the constructor returns before the count arrives.
            GetDeviceCountAsync();
        }

        public bool IsEnabledVerify
        {
            get { return _isEnabledVerify; }
            set { this.RaiseAndSetIfChanged(ref _isEnabledVerify, value); }
        }

        public string? EmailView
        {
            get { return _emailView; }
            set { this.RaiseAndSetIfChanged(ref _emailView, value); }
        }


        public int CountOfDevice
        {
            get { return _countOfDevice; }
            set { this.RaiseAndSetIfChanged(ref _countOfDevice, value); }
        }

        public void GoToEmail()
        {
            // Already verified users stay on this page.
            if (!_stateManager.UserState.User.IsEmailVerified)
                WindowState.SetCurrentPage(PageName.Email, true);
        }

        public void GoToDevice()
        {
            WindowState.SetCurrentPage(PageName.Device, true);
        }

        public void UpdateEmailView()
        {
            // A non-blank, verified email shows as label plus address; any other case shows the
            // email page prompt.
            EmailView = (!string.IsNullOrWhiteSpace(_stateManager.UserState.User.Email) && _stateManager.UserState.User.IsEmailVerified)
                ? LocalizationManager.GetLocalizedString("AccountEmail_Text") + ": " + _stateManager.UserState.User.Email
                : LocalizationManager.GetLocalizedString("PageEmail_Text");

            IsEnabledVerify = !string.IsNullOrWhiteSpace(_stateManager.UserState.User.Email) && _stateManager.UserState.User.IsEmailVerified;
        }

        public async Task GetDeviceCountAsync()
        {
            var devices = await _appManager.RetrieveDeviceList(_appSettings.AppId);
            CountOfDevice = devices.Count;
            // Also writes the count to shared state, so the next time this page is built it starts
            // from this value.
            _stateManager.AppState.CountOfDevice = devices.Count;
        }

    }
}
