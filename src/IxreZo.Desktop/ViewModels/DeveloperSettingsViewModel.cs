/*
 * Defines two small UI item types: a fixed API URL choice with display text, an optional URL and
 * an active flag, and a ReactiveUI wrapper around a connection log entry.
 */
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using Microsoft.Extensions.Options;
using ReactiveUI;
using Serilog;
using IxreZo.Core.Models;
using IxreZo.Core.Services;
using IxreZo.Core.Services.DeveloperMode;
using IxreZo.Desktop.Services;

namespace IxreZo.Desktop.ViewModels
{
    /// <summary>
    /// Для выбора API URL в UI.
    /// </summary>
    public class ApiUrlItem
    {
        public string Display { get; init; } = string.Empty;
        public string? Url { get; init; }
        public bool IsActive { get; init; }
    }

    public class ConnectionLogItem : ReactiveObject
    {
        private ConnectionLogEntry _entry;

        public ConnectionLogItem(ConnectionLogEntry entry)
        {
            _entry = entry;
        }

        /// <summary>
        /// Read from the wrapped entry, so it follows whatever entry was last assigned.
        /// </summary>
        public string Id => _entry.Id;

        public ConnectionLogEntry Entry
        {
            get => _entry;
            // Raises a change notification for Entry only when the new value differs from the
            // stored one.
            set => this.RaiseAndSetIfChanged(ref _entry, value);
        }
    }
}
