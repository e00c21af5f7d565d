using Avalonia.Controls;

namespace IxreZo.Desktop.Views;

public partial class VoucherView : UserControl
{
    /// <summary>
    /// Code-behind for the voucher page; it only loads its markup.
    /// </summary>
    public VoucherView()
    {
        InitializeComponent();
    }
}
