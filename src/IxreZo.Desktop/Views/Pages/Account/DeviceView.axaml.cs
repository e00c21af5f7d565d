/*
 * Avalonia user control whose content is loaded from its XAML markup.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace IxreZo.Desktop.Views.Pages.Account;

public partial class DeviceView : UserControl
{
    public DeviceView()
    {
        // Passing true loads the markup when the control is constructed.
        InitializeComponent(true);
    }
}
