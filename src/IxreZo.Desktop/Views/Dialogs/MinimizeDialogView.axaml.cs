using System;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using DialogHostAvalonia;
using IxreZo.Desktop.Controls.Dialogs;
using IxreZo.Desktop.ViewModels.Dialogs;
using IxreZo.Desktop.States;

namespace IxreZo.Desktop.Views.Dialogs;

/// <summary>
/// Represents the view for the minimize dialog.
/// </summary>
public partial class MinimizeDialogView : WindowDialogControl
{
    private readonly IWindowState _windowState;
    /// <summary>
    /// Initializes a new instance of the <see cref="MinimizeDialogView"/> class.
    /// </summary>
    /// <param name="windowState">The window state manager.</param>
    public MinimizeDialogView(IWindowState windowState)
    {
        _windowState = windowState ?? throw new ArgumentNullException(nameof(windowState));

        InitializeComponent();
    }

    /// <summary>
    /// Handles the confirm action for the dialog.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The event arguments.</param>
    public override void OnConfirmClick(object? sender, RoutedEventArgs e)
    {
        // Hiding the main window only works under the classic desktop lifetime; with any other
        // lifetime the window is left as it is.
        if (Application.Current!.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            //Hide the window
            desktop.MainWindow!.Hide();

            //Set the window state to minimized to tray
            _windowState.IsMinimizedToTray = true;
        }

        //Set the window state to minimized to tray
        _windowState.IsMinimizedToTray = true;

        // The dialog is closed on both paths, after the window is hidden, so it is not left open
        // if the window is shown again.
        DialogHost.Close(DialogIdentifier);
    }
}
