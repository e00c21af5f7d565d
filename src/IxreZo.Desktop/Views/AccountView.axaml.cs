/*
 * Code-behind for the account page; it only loads its markup.
 */
using Avalonia.Controls;

namespace IxreZo.Desktop.Views;

public partial class AccountView : UserControl
{
    public AccountView()
    {
        InitializeComponent();
    }
}
