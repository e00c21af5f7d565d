/*
 * Code-behind for the login screen: it masks or reveals the password, opens and closes combo box
 * drop-downs from templated buttons and popups, and passes sign-up and API-status clicks to the
 * LoginViewModel.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Material.Icons;
using Material.Icons.Avalonia;
using System;
using System.Linq;
using IxreZo.Desktop.ViewModels;

namespace IxreZo.Desktop.Views;

public partial class LoginView : UserControl
{
    /// <summary>
    /// Starts false, so the password begins masked.
    /// </summary>
    private bool _showPassword = false;
    public LoginView()
    {
        InitializeComponent();
    }
    private void ToggleDisplayPassword(object? sender, RoutedEventArgs e)
    {
        _showPassword = !_showPassword;
        // A PasswordChar of '\0' turns masking off and shows the plain text.
        PasswordText.PasswordChar = _showPassword ? '\0' : '*';
        TogglePasswordIcon.Kind = _showPassword ? MaterialIconKind.VisibilityOffOutline : MaterialIconKind.VisibilityOutline;
    }

    private void ToggleComboBox(object? sender, RoutedEventArgs e)
    {
        // Only acts for a button inside a ComboBox's template.
        if (sender is Button button && button.TemplatedParent is ComboBox comboBox)
            comboBox.IsDropDownOpen = !comboBox.IsDropDownOpen;
    }
    private async void OnPopupClosed(object? sender, EventArgs e)
    {
        if (sender is Popup popup)
        {
            var comboBox = popup.GetVisualAncestors().OfType<ComboBox>().FirstOrDefault();
            if (comboBox != null)
            {
                // Runs at Background priority, after pending higher-priority dispatcher work, not
                // inline in the close handler.
                await Dispatcher.UIThread.InvokeAsync(() => comboBox.IsDropDownOpen = false, DispatcherPriority.Background);
            }
        }
    }
    private void OnSignUpClicked(object? sender, RoutedEventArgs e)
    {
        // Does nothing while DataContext is not a LoginViewModel.
        if (DataContext is LoginViewModel vm)
            vm.NavigateToRegister();
    }
    private void OnAPIStatusClicked(object? sender, RoutedEventArgs e)
    {
        if (DataContext is LoginViewModel vm)
            vm.NavigateToAPIStatus();
    }
}
