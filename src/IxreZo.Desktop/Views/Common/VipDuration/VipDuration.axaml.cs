/*
 * Avalonia user control whose content comes from its paired AXAML markup.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace IxreZo.Desktop.Views.Common.VipDuration;

public partial class VipDuration : UserControl
{
    public VipDuration()
    {
        // Loads that markup, so its child controls exist once construction finishes.
        this.InitializeComponent();
    }
}
