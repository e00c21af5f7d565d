/*
 * Ends the whole process when the user confirms exit, after first clearing the tray-minimized flag
 * on the window state that other dialogs share.
 */
using System;
using Avalonia.Interactivity;
using DialogHostAvalonia;
using IxreZo.Desktop.Controls.Dialogs;
using IxreZo.Desktop.States;

namespace IxreZo.Desktop.Views.Dialogs;

public partial class ExitDialogView : WindowDialogControl
{
    private readonly IWindowState _windowState;

    public ExitDialogView(IWindowState windowState)
    {
        _windowState = windowState ?? throw new ArgumentNullException(nameof(windowState));

        InitializeComponent();
    }

    public override void OnConfirmClick(object? sender, RoutedEventArgs e)
    {
        if (_windowState.IsMinimizedToTray)
        {
            _windowState.IsMinimizedToTray = false;
        }

        // Exits with code 0 right away, so the dialog is never closed through DialogHost and no
        // code after this call runs.
        Environment.Exit(0);

    }
}
