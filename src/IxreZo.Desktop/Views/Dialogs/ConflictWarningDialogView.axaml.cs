using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using DialogHostAvalonia;
using IxreZo.Desktop.Controls.Dialogs;
using IxreZo.Desktop.ViewModels.Dialogs;

namespace IxreZo.Desktop.Views.Dialogs;

/// <summary>
/// Dialog view for displaying conflict warnings.
/// </summary>
public partial class ConflictWarningDialogView : WindowDialogControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ConflictWarningDialogView"/> class.
    /// </summary>
    /// <param name="viewModel">The view model for the dialog.</param>
    public ConflictWarningDialogView(ConflictWarningDialogViewModel viewModel)
    {
        // InitializeComponent runs before DataContext is set, so the Title, Message and
        // GotItButtonText bindings resolve once the view model is assigned.
        InitializeComponent();
        DataContext = viewModel;
    }

    /// <summary>
    /// Handles the click event for the "Got it" button.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The event arguments.</param>
    private void OnGotItClick(object sender, RoutedEventArgs e)
    {
        // The button's Click handler forwards to OnConfirmClick, so the "Got it" button and any
        // other confirm path run the same acknowledge-and-close logic.
        OnConfirmClick(sender, e);
    }

    /// <summary>
    /// Handles the confirm action (dismisses the dialog).
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The event arguments.</param>
    public override void OnConfirmClick(object? sender, RoutedEventArgs e)
    {
        // If the DataContext is not a ConflictWarningDialogViewModel, OnGotIt is not called and
        // the dialog stays open.
        if (DataContext is ConflictWarningDialogViewModel viewModel)
        {
            // Mark that user acknowledged the warning
            viewModel.OnGotIt();
            
            // Close the dialog
            DialogHost.Close(DialogIdentifier);
        }
    }
}
