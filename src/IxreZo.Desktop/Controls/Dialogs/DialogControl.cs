/*
 * Abstract base for dialog bodies built as user controls; each subclass must supply its own
 * confirm-click handler.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using IxreZo.Desktop.Events;

namespace IxreZo.Desktop.Controls.Dialogs;

public abstract class DialogControl : UserControl
{
    public abstract void OnConfirmClick(object sender, RoutedEventArgs e);
}
