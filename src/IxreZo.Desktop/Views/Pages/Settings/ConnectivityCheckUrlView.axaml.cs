/*
 * Code-behind for the connectivity-check URL settings page; it only loads its markup.
 */
using Avalonia.Controls;

namespace IxreZo.Desktop.Views.Pages.Settings
{
    public partial class ConnectivityCheckUrlView : UserControl
    {
        public ConnectivityCheckUrlView()
        {
            InitializeComponent();
        }
    }
}
