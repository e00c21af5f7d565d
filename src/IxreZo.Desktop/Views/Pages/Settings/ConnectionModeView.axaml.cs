using Avalonia.Controls;

namespace IxreZo.Desktop.Views.Pages.Settings
{
    public partial class ConnectionModeView : UserControl
    {
        public ConnectionModeView()
        {
            InitializeComponent();
        }
    }
}
