/*
 * Code-behind for the language settings page; it only loads its markup.
 */
using Avalonia.Controls;

namespace IxreZo.Desktop.Views.Pages.Settings
{
    public partial class LanguageView : UserControl
    {
        public LanguageView()
        {
            InitializeComponent();
        }
    }
}
