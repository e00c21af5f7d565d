/*
 * Code-behind for the profile page that relays the copy button and the TUN toggle to
 * ProfileViewModel, returning quietly when the data context or sender has another type.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using IxreZo.Desktop.ViewModels;

namespace IxreZo.Desktop.Views;

public partial class ProfileView : UserControl
{
    public ProfileView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Copying needs the host window, which only the view knows.
    /// </summary>
    private async void OnCopyClicked(object? sender, RoutedEventArgs e)
    {
        if (DataContext is not ProfileViewModel vm) return;
        if (TopLevel.GetTopLevel(this) is not Window window) return;
        await vm.OnCopyClicked(window);
    }

    private async void OnTunToggled(object? sender, RoutedEventArgs e)
    {
        if (DataContext is not ProfileViewModel vm || sender is not ToggleSwitch toggle) return;
        // IsChecked is a nullable bool, so only an explicit true enables TUN; false and null both
        // take the synchronous disable path.
        if (toggle.IsChecked == true)
        {
            await vm.EnableTun();
        }
        else
        {
            vm.DisableTun();
        }
    }
}
