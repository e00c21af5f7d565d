/*
 * Sends the reconnect toggle's on and off events to the bound SettingsViewModel, acting only when
 * the shared AppState flag differs from the toggle's new position.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using IxreZo.Desktop.ViewModels;
using IxreZo.Core.States;
using Resource = IxreZo.Desktop.Assets.Localizations.Resources; 

namespace IxreZo.Desktop.Views;

public partial class SettingsView : UserControl
{
    public SettingsView()
    {
        InitializeComponent();
    }

    private async void TogEnableReconnecting_Checked(object sender, RoutedEventArgs e)
    {
        try
        {
            // Does nothing unless a SettingsViewModel is bound and AppState shows reconnecting
            // off.
            if (DataContext is SettingsViewModel vm && AppState.IsReconnectingEnabled == false)
            {
                await vm.EnableReconnecting();
            }
        }
        catch (System.Exception)
        {
            // If enabling throws, the toggle is turned back off and the exception is not passed
            // on.
            if (sender is ToggleSwitch toggleSwitch)
            {
                toggleSwitch.IsChecked = false;
            }
        }
    }
    private async void TogEnableReconnecting_UnChecked(object sender, RoutedEventArgs e)
    {
        // Calls DisableReconnecting only while AppState shows reconnecting on.
        if (DataContext is SettingsViewModel vm && AppState.IsReconnectingEnabled == true)
        {
            await vm.DisableReconnecting();
        }
    }
}
