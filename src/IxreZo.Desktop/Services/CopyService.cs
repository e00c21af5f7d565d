/*
 * Copies text to a window's clipboard and, once the write finishes, shows a localized success
 * notification. It returns false without notifying when the window or its clipboard is absent.
 */
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Controls.Notifications;

namespace IxreZo.Desktop.Services
{
    public class CopyService : ICopyService
    {
        private readonly INotificationService _notificationService;

        public CopyService(INotificationService notificationService)
        {
            _notificationService = notificationService;
        }

        public async Task<bool> OnCopyAsync(Window window, string content)
        {
            if (window?.Clipboard == null) return false;
            await window.Clipboard.SetTextAsync(content);
            _notificationService.Notify("MessageCopyTextSuccess_Text", NotificationType.Success);
            return true;
        }
    }
}
