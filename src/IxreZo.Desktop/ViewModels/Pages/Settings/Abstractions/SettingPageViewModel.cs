/*
 * Base class for the settings pages. It holds the app manager and notification service for
 * subclasses and provides SaveSettings. Subclasses change StateManager.SettingState first and then
 * call SaveSettings, which persists that state in the background and shows a localized success or
 * failure notification.
 */
using System.Threading.Tasks;
using Avalonia.Controls.Notifications;
using Avalonia.Threading;
using IxreZo.Core.Managers;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.Services;
using IxreZo.Desktop.States;

namespace IxreZo.Desktop.ViewModels.Pages.Settings.Abstractions
{
    public abstract class SettingPageViewModel : AuthenticatedPageViewModel
    {
        protected readonly IAppManager AppManager;
        protected readonly INotificationService NotificationService;

        protected SettingPageViewModel(PageName pageName, IStateManager stateManager, IWindowState windowState, IAppManager appManager, INotificationService notificationService)
            : base(pageName, stateManager, windowState)
        {
            AppManager = appManager ?? throw new System.ArgumentNullException(nameof(appManager));
            NotificationService = notificationService ?? throw new System.ArgumentNullException(nameof(notificationService));
        }

        /// <summary>
        /// Returns at once without waiting for the save. Task.Run only posts the work to the UI
        /// thread, so the update and the notification run there later. Each call issues its own
        /// save, which persists SettingState as it is when the posted work runs, not as it was when
        /// the call was made.
        /// </summary>
        protected void SaveSettings()
        {
            Task.Run(() =>
                {
                    Dispatcher.UIThread.Post(async () =>
                    {
                        // A true result shows the success key and a false result shows the failure
                        // key; Notify is given localization keys, not display text.
                        if (await AppManager.UpdateSettingsAsync(StateManager.SettingState))
                        {
                            NotificationService.Notify("MessageSettingsIsSavedSuccess_Text", NotificationType.Success);
                        }
                        else
                        {
                            NotificationService.Notify("MessageSettingsIsSavedFailure_Text", NotificationType.Error);
                        }
                    });
                }
            );
        }
    }
}
