/*
 * Code-behind for a registration screen that handles show/hide toggles on two password boxes,
 * opens and closes a combo box's drop-down, and passes sign-in and API-status clicks to the
 * RegisterViewModel set as DataContext. Each password box has its own visibility flag, which each
 * click flips and which sets both the mask character and the eye icon. Controls are looked up by
 * name on every event, and a handler does nothing if a lookup returns null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Material.Icons;
using Material.Icons.Avalonia;
using IxreZo.Desktop.ViewModels;

namespace IxreZo.Desktop.Views;

public partial class RegisterView : UserControl
{
    /// <summary>
    /// Starts false to match a masked box, and only changes when both controls are found, so it
    /// stays in step with the displayed state.
    /// </summary>
    private bool _isPasswordVisible = false;
    private bool _isConfirmPasswordVisible = false;

    public RegisterView()
    {
        InitializeComponent();
    }

    private void ToggleDisplayPassword(object sender, RoutedEventArgs e)
    {
        var passwordTextBox = this.FindControl<TextBox>("PasswordTextBox");
        var toggleIcon = this.FindControl<MaterialIcon>("TogglePasswordIcon");

        if (passwordTextBox != null && toggleIcon != null)
        {
            _isPasswordVisible = !_isPasswordVisible;
            // A PasswordChar of '\0' shows plain text, while '*' masks each typed character.
            passwordTextBox.PasswordChar = _isPasswordVisible ? '\0' : '*';
            toggleIcon.Kind = _isPasswordVisible ? MaterialIconKind.Eye : MaterialIconKind.EyeOff;
        }
    }

    private void ToggleDisplayConfirmPassword(object sender, RoutedEventArgs e)
    {
        var confirmPasswordTextBox = this.FindControl<TextBox>("ConfirmPasswordTextBox");
        var toggleIcon = this.FindControl<MaterialIcon>("ToggleConfirmPasswordIcon");

        if (confirmPasswordTextBox != null && toggleIcon != null)
        {
            _isConfirmPasswordVisible = !_isConfirmPasswordVisible;
            confirmPasswordTextBox.PasswordChar = _isConfirmPasswordVisible ? '\0' : '*';
            toggleIcon.Kind = _isConfirmPasswordVisible ? MaterialIconKind.Eye : MaterialIconKind.EyeOff;
        }
    }

    private void ToggleComboBox(object sender, RoutedEventArgs e)
    {
        var comboBox = this.FindControl<ComboBox>("cbPART_Popup");
        if (comboBox != null)
        {
            // Inverting the current state lets the same click close a drop-down that is already
            // open.
            comboBox.IsDropDownOpen = !comboBox.IsDropDownOpen;
        }
    }

    private void OnPopupClosed(object? sender, EventArgs e)
    {
        var comboBox = this.FindControl<ComboBox>("cbPART_Popup");
        if (comboBox != null)
        {
            comboBox.IsDropDownOpen = false;
        }
    }

    private void OnSignInClicked(object sender, RoutedEventArgs e)
    {
        // The pattern match skips the call when DataContext is null or of another type.
        if (DataContext is RegisterViewModel vm)
        {
            vm.OnSignInClicked();
        }
    }

    private void OnAPIStatusClicked(object sender, RoutedEventArgs e)
    {
        if (DataContext is RegisterViewModel vm)
        {
            vm.NavigateToAPIStatus();
        }
    }
}
