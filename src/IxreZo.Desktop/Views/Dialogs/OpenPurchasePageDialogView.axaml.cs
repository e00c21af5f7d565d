using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.VisualTree;
using DialogHostAvalonia;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Desktop.Controls.Dialogs;
using IxreZo.Desktop.States;

namespace IxreZo.Desktop.Views.Dialogs;

/// <summary>
/// Represents the view for the purchase page dialog.
/// </summary>
public partial class OpenPurchasePageDialogView : WindowDialogControl
{
    private readonly IWindowState _windowState;
    private readonly string _purchaseUrl;

    /// <summary>
    /// Initializes a new instance of the <see cref="OpenPurchasePageDialogView"/> class.
    /// </summary>
    /// <param name="windowState">The window state manager.</param>
    /// <param name="purchaseUrl">The URL to open in the browser.</param>
    public OpenPurchasePageDialogView(IWindowState windowState, string purchaseUrl, IStateManager stateManager)
    {
        // All three arguments are required; a null purchaseUrl fails here instead of when the user
        // confirms.
        _windowState = windowState ?? throw new ArgumentNullException(nameof(windowState));
        _purchaseUrl = purchaseUrl ?? throw new ArgumentNullException(nameof(purchaseUrl));

        InitializeComponent();
        // The state manager, not a dedicated view model, is the binding source for this dialog's
        // XAML.
        DataContext = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
    }

    /// <summary>
    /// Handles the confirm action for the dialog.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The event arguments.</param>
    public override void OnConfirmClick(object? sender, RoutedEventArgs e)
    {
        // The tray flag is cleared before the browser is launched, and it stays cleared even when
        // the launch fails and the dialog remains open.
        if (_windowState.IsMinimizedToTray)
        {
            _windowState.IsMinimizedToTray = false;
        }

        // Get the parent window to access the Launcher
        var window = this.GetVisualRoot() as Window;
        // The Launcher comes from the top-level window, so a view that is not yet attached to a
        // Window cannot open the URL; the dialog then stays open.
        if (window == null)
        {
            Serilog.Log.Debug("Failed to retrieve window");
            return;
        }

        // Launch the purchase URL in the default browser
        var uri = new Uri(_purchaseUrl);
        // .Result blocks the UI thread until the launcher reports back. new Uri above throws
        // UriFormatException if _purchaseUrl is not an absolute URI.
        if (window.Launcher.LaunchUriAsync(uri).Result == false)
        {
            LogHelper.Error("Failed to launch purchase URI", "OnConfirmClick");
            return;
        }

        // The dialog closes only after a successful launch, so a failed launch leaves it open for
        // another try.
        DialogHost.Close(DialogIdentifier);
    }

    /// <summary>
    /// Converter for multi-bind in XAML: Parameter == false && OtherBool == true.
    /// </summary>
    public class MultiBoolConverter
    {
        /// <summary>
        /// Expects at least two values and throws IndexOutOfRangeException with fewer. Anything
        /// that is not boxed true counts as false. For example, (false, true) gives true, while
        /// (true, true) or (null, true) gives false.
        /// </summary>
        public object? Convert(object?[] values, Type targetType, object? parameter, CultureInfo culture)
        {
            var param = values[0] is true;
            var other = values[1] is true;
            return !param && other;
        }

        public object?[] ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo culture)
        {
            // The conversion is one-way only.
            throw new NotSupportedException();
        }
    }
}
