using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.VisualTree;
using DialogHostAvalonia;
using IxreZo.Desktop.Controls.Dialogs;

namespace IxreZo.Desktop.Views.Dialogs;

/// <summary>
/// Represents the view for the payment success dialog.
/// </summary>
public partial class PaymentSuccessDialogView : WindowDialogControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PaymentSuccessDialogView"/> class.
    /// </summary>
    public PaymentSuccessDialogView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Handles the confirm action for the dialog.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The event arguments.</param>
    public override void OnConfirmClick(object? sender, RoutedEventArgs e)
    {
        // The dialog has nothing to confirm beyond the message, so confirming only closes it.
        DialogHost.Close(DialogIdentifier);
    }
}
