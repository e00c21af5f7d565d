using Avalonia.Controls;
using Avalonia.Layout;
using IxreZo.Desktop.Converters;

namespace IxreZo.Desktop.Views
{
    public partial class PurchaseView : UserControl
    {
        // The constructor is the one in PurchaseView.axaml.cs.

        /// <summary>
        /// Typed as object, so callers get the converter without depending on its type; each call
        /// returns a new instance.
        /// </summary>
        private static object CreateBitmapAssetConverter()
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
