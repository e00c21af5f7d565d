/*
 * Shows localized toast notifications in one host. SetNotificationManager must receive a host
 * first. After that, each Notify call treats the title and message as resource keys, translates
 * them, and shows the result through the shared manager.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Notifications;
using Avalonia.Media;
using IxreZo.Desktop.Localizations;

namespace IxreZo.Desktop.Services;

public class NotificationService : INotificationService
{

    /// <summary>
    /// This is created by SetNotificationManager. Until then, Notify shows nothing.
    /// </summary>
    private WindowNotificationManager _windowNotificationManager = null!;

    private void Notify(Notification notification)
    {
        notification.Title = LocalizationManager.GetLocalizedString(notification.Title);

        notification.Message = LocalizationManager.GetLocalizedString(notification.Message);

        _windowNotificationManager?.Show(notification);
    }

    public void Notify(string title, string message, NotificationType notificationType)
    {
        Notify(new Notification(title, message, notificationType));
    }

    public void Notify(string message, NotificationType notificationType)
    {
        // Picks a generic title key for each notification type. Other types get an empty title,
        // which stays empty after lookup.
        var title = notificationType switch
        {
            NotificationType.Error => "MessageGenericAlertErrorTitle_Text",
            NotificationType.Warning => "MessageGenericAlertWarningTitle_Text",
            NotificationType.Information => "MessageGenericAlertInfoTitle_Text",
            NotificationType.Success => "MessageGenericAlertSuccessTitle_Text",
            _ => ""
        };

        Notify(title, message, notificationType);
    }

    public void SetNotificationManager(TopLevel host)
    {
        // Later calls keep the first manager, so toasts stay in the first host. A MaxItems of 1
        // keeps only one toast on screen at a time.
        _windowNotificationManager ??= new WindowNotificationManager(host)
        {
            Position = NotificationPosition.BottomCenter,
            MaxItems = 1,
        };
    }
}
