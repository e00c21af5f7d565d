using Avalonia.Controls;
using Avalonia.Controls.Notifications;

namespace IxreZo.Desktop.Services;

/// <summary>
/// Shows toast notifications whose title and message are resource keys.
/// </summary>
public interface INotificationService
{
    void Notify(string title, string message, NotificationType notificationType);

    void Notify(string message, NotificationType notificationType);

    void SetNotificationManager(TopLevel host);
}
