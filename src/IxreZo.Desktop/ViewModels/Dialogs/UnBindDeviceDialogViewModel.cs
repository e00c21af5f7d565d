/*
 * Confirms removal of a bound device. OnConfirmClickAsync asks the app manager to remove Device
 * under the configured app id. When the response reports failure, it shows the server's message as
 * an error notification. It then closes the dialog host named "Window" in every case. IsLoading
 * stays true while the request runs, and Device must be assigned before confirming, otherwise
 * nothing is sent.
 */
using System;
using System.Threading.Tasks;
using DialogHostAvalonia;
using ReactiveUI;
using IxreZo.Core.Managers;
using IxreZo.Core.Models.Data;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.Options;
using IxreZo.Desktop.Services;
using IxreZo.Desktop.States;
using IxreZo.Desktop.ViewModels.Pages.Account;
using Microsoft.Extensions.Options;

namespace IxreZo.Desktop.ViewModels.Dialogs;

/// <summary>
/// View model for the unbind device dialog.
/// </summary>
public class UnBindDeviceDialogViewModel : AccountViewModel
{
    private readonly IStateManager  _stateManager;
    private readonly IAppManager    _appManager;
    private readonly INotificationService _notificationService;
    private readonly AppSettings _appSettings;
    
    private bool _isLoading;

    /// <summary>
    /// Set by whoever opens the dialog; when it is null, confirming only closes the dialog and
    /// never contacts the server.
    /// </summary>
    public DeviceItem Device { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="UnBindDeviceDialogViewModel"/> class.
    /// </summary>
    /// <param name="stateManager">The state manager.</param>
    /// <param name="windowState">The window state.</param>
    /// <param name="appManager">The application manager.</param>
    /// <param name="notificationService">The notification service.</param>
    public UnBindDeviceDialogViewModel(
        IStateManager stateManager, 
        IWindowState windowState, 
        IAppManager appManager,
         INotificationService notificationService,
        IOptions<AppSettings> appSettingsOptions) 
        : base(stateManager, appManager, windowState, appSettingsOptions, PageName.Account)
    {
        _stateManager     = stateManager     ?? throw new ArgumentNullException(nameof(stateManager));
        _appManager       = appManager       ?? throw new ArgumentNullException(nameof(appManager));
        _appSettings      = appSettingsOptions.Value;
        _notificationService = notificationService       ?? throw new ArgumentNullException(nameof(notificationService));
    }

    /// <summary>
    /// Gets or sets whether the view model is loading.
    /// </summary>
    public bool IsLoading
    {
        get => _isLoading;
        set => this.RaiseAndSetIfChanged(ref _isLoading, value);
    }
    
    public async Task OnConfirmClickAsync()
    {
        try
        {
            IsLoading = true;
            
            if (Device!= null)
            {
                var response = await _appManager.RemoveBoundDevice(_appSettings.AppId, Device);
                // A null response is not treated as failure, and a successful response closes the
                // dialog silently; only an explicit Success == false shows the message.
                if (response != null && response.Success == false)
                {
                    _notificationService.Notify(response.Message, Avalonia.Controls.Notifications.NotificationType.Error);
                    return;
                }
            }
            
        }
        finally
        {
            // Runs after the early return on failure and after any exception as well, so the
            // loading flag resets and the dialog closes in every outcome.
            IsLoading = false;
            DialogHost.Close("Window");
        }
    }

    
}
