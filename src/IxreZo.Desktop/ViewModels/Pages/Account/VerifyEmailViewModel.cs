/*
 * Lets a user request an email verification. OnSendClicked checks the entered address locally,
 * asks the auth manager to send the email, and on success writes the address back into the shared
 * user state. A subscription set up in the constructor watches the user's email. Once the user is
 * marked verified while this page is showing, it moves to the account page on the UI thread.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Avalonia.Controls.Notifications;
using ReactiveUI;
using IxreZo.Core.Managers;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.Options;
using IxreZo.Desktop.Services;
using IxreZo.Desktop.States;
using IxreZo.Desktop.ViewModels.Pages.Settings.Abstractions;

namespace IxreZo.Desktop.ViewModels.Pages.Account;

public class VerifyEmailViewModel : SettingPageViewModel
{
    private readonly AppSettings          _appSettings;
    private readonly IAuthManager         _authManager;
    private readonly IStateManager        _stateManager;
    private readonly INotificationService _notificationService;

    private string _email;
    private bool _isSendingEmail;

    public VerifyEmailViewModel(
        IAuthManager         authManager,
        IStateManager        stateManager,
        IWindowState         windowState,
        IAppManager          appManager,
        INotificationService notificationService,
        Microsoft.Extensions.Options.IOptions<AppSettings> appSettings)
        : base(PageName.Email, stateManager, windowState, appManager, notificationService)
    {
        _stateManager        = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
        _authManager         = authManager  ?? throw new ArgumentNullException(nameof(authManager));
        // Prefills the address from the signed-in user, turning a blank stored email into an empty
        // string; User is dereferenced directly, so a signed-in user is required here.
        _email = !string.IsNullOrWhiteSpace(_stateManager.UserState.User.Email)
            ? _stateManager.UserState.User.Email
            : string.Empty;
        _appSettings = appSettings.Value;
        _notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));

        this
            .WhenAnyValue(vm => vm._stateManager.UserState.User.Email)
            .Subscribe(email =>
            {
                // Posted to the UI thread, where WindowState is updated. The verified flag is
                // re-read when the post runs, and nothing happens unless the email page is
                // current.
                Avalonia.Threading.Dispatcher.UIThread.Post(() =>
                {
                    if (_stateManager.UserState.User.IsEmailVerified)
                    {
                        if (WindowState.CurrentPage == PageName.Email)
                            WindowState.SetCurrentPage(
                                PageName.Account,
                                addToHistory: true);
                    }
                });
            });
    }

    public string Email
    {
        get => _email;
        set => this.RaiseAndSetIfChanged(ref _email, value);
    }

    public bool IsSendingEmail
    {
        get => _isSendingEmail;
        set => this.RaiseAndSetIfChanged(ref _isSendingEmail, value);
    }


	public async Task OnSendClicked()
	{
		// Local syntax check
		if (string.IsNullOrWhiteSpace(Email))
		{
			NotificationService.Notify("MessageEmailFormatIncorrect_Text", NotificationType.Warning);
			return;
		}

		if (!IsValidEmail(Email))
		{
			NotificationService.Notify("MessageEmailFormatIncorrect_Text", NotificationType.Warning);
			return;
		}

	IsSendingEmail = true;

	try
	{
		// Send verification email
	var result = await _authManager.VerifyEmailAsync(Email, _appSettings.AppId);
    // Data false marks a failed send. The network-failure key is shown as it is; any other failure
    // shows the server message, or a generic failure key when that message is null.
    if (!result.Data)
		{
			IsSendingEmail = false;
			if (result.Message == "MessageNetworkFailure_Text")
			{
				_notificationService.Notify(result.Message, NotificationType.Error);
				return;
			}
			_notificationService.Notify(result.Message ?? "MessageSendEmailFailure_Text", NotificationType.Error);
			return;
		}

		// The address is written to shared user state only after a successful send.
		_stateManager.UserState.User.Email = Email;

		NotificationService.Notify("MessageSendEmailSuccess_Text", NotificationType.Success);
	}
	catch (Exception)
	{
		NotificationService.Notify("MessageSendEmailFailure_Text", NotificationType.Error);
	}
	finally
	{
		IsSendingEmail = false;
	}
}

	private static bool IsValidEmail(string email)
	{
		if (string.IsNullOrWhiteSpace(email))
			return false;

		try
		{
			// Requires a local part, "@", a domain containing a dot and a final label of at least
			// two letters, so a single-letter final label fails. A regex timeout counts as
			// invalid.
			return Regex.IsMatch(email,
	@"^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,}$",
			RegexOptions.IgnoreCase);
		}
		catch (RegexMatchTimeoutException)
		{
			return false;
		}
	}    

}
