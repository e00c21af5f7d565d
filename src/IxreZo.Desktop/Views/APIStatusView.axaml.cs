/*
 * Code-behind for the API status page: a copy click calls APIStatusViewModel.CopyStatusAsync with
 * the hosting window, and does nothing if either is missing.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using IxreZo.Desktop.ViewModels;

namespace IxreZo.Desktop.Views;

public partial class APIStatusView : UserControl
{
    public APIStatusView()
    {
        InitializeComponent();
    }

    private async void OnCopyClicked(object? sender, RoutedEventArgs e)
    {
        // The copy needs the window for its clipboard.
        if (DataContext is APIStatusViewModel vm && TopLevel.GetTopLevel(this) is Window window)
            await vm.CopyStatusAsync(window);
    }
}
