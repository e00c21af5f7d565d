using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace IxreZo.Desktop.Views.Pages.Account;

/// <summary>
/// Code-behind for the device list; bindings and commands live in the XAML.
/// </summary>
public class DeviceView : UserControl
{
    public DeviceView()
    {
        InitializeComponent(true);
    }
    
    /// <summary>
    /// Passing false skips loading the XAML markup entirely.
    /// </summary>
    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml)
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
