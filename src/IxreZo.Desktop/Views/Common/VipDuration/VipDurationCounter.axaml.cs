/*
 * Code-behind for a user control that only loads its XAML layout.
 */
using Avalonia.Controls;
using Avalonia.Threading;

namespace IxreZo.Desktop.Views.Common.VipDuration
{
    public partial class VipDurationCounter : UserControl
    {
        public VipDurationCounter()
        {
            InitializeComponent();
        }
    }
}
