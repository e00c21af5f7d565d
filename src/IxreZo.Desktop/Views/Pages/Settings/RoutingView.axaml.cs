/*
 * Code-behind for the routing settings page; it only loads its markup.
 */
using Avalonia.Controls;

namespace IxreZo.Desktop.Views.Pages.Settings
{
    public partial class RoutingView : UserControl
    {
        public RoutingView()
        {
            InitializeComponent();
        }
    }
}
