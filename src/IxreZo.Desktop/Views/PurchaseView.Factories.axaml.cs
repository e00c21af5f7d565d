using Avalonia.Controls;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using IxreZo.Desktop.Converters;

namespace IxreZo.Desktop.Views
{
    public partial class PurchaseView : UserControl
    {
        // The constructor is the one in PurchaseView.axaml.cs.

        /// <summary>
        /// Each call returns a new instance.
        /// </summary>
        private static IValueConverter CreateBitmapAssetConverter()
        {
            return new BitmapAssetValueConverter();
        }

        private static Panel CreateItemsPanel()
        {
            // Lays items out left to right with 8 units between neighbours.
            return new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 8d
            };
        }
    }
}
