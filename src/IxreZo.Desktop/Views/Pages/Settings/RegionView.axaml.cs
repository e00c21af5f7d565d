/*
 * Code-behind for the region settings page, which builds its layout from markup when constructed.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;

namespace IxreZo.Desktop.Views.Pages.Settings;

/// <summary>
/// Region settings page.
/// </summary>
public partial class RegionView : UserControl
{
    public RegionView()
    {
        // Loads the page's markup; controls declared there don't exist until this runs.
        InitializeComponent();
    }
}
