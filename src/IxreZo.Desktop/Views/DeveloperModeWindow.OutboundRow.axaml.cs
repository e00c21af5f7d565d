/*
 * Builds one row for a list of outbound entries: a four-column grid holding a selection dot, the
 * tag, the type and a delay label. Each text and the dot's visibility come from bindings by
 * property name, so the values come from whatever data context the row inherits. The method makes
 * a new grid on each call, so rows share no controls.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace IxreZo.Desktop.Views
{
    public partial class DeveloperModeWindow : Window
    {
        /// <summary>
        /// It is static, so it uses no instance state, and the bindings have no explicit source:
        /// they resolve only once the row gets a data context.
        /// </summary>
        private static Control BuildOutboundRow()
        {
            var grid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions
                {
                    new ColumnDefinition(new GridLength(24.0, GridUnitType.Pixel)),
                    new ColumnDefinition(new GridLength(1.0, GridUnitType.Star)),
                    new ColumnDefinition(new GridLength(110.0, GridUnitType.Pixel)),
                    new ColumnDefinition(new GridLength(90.0, GridUnitType.Pixel))
                }
            };

            var selectedIndicator = new TextBlock
            {
                Foreground = new ImmutableSolidColorBrush(Colors.LimeGreen),
                FontWeight = FontWeight.Bold,
                Text = "●"
            };
            Grid.SetColumn(selectedIndicator, 0);
            // The dot's column is a fixed 24 px, so hiding it while not selected leaves the gap in
            // place and the other columns don't shift.
            selectedIndicator.Bind(Visual.IsVisibleProperty, new Binding("IsSelected"));
            grid.Children.Add(selectedIndicator);

            var tagText = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                TextTrimming = TextTrimming.CharacterEllipsis
            };
            // The star column gets whatever width is left after the three fixed columns (24 + 110
            // + 90 = 224 px), which is what lets long tags trim with an ellipsis.
            Grid.SetColumn(tagText, 1);
            tagText.Bind(TextBlock.TextProperty, new Binding("Tag"));
            grid.Children.Add(tagText);

            var typeText = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                FontSize = 12.0
            };
            Grid.SetColumn(typeText, 2);
            // A dynamic resource lookup keeps tracking the key rather than fixing a brush once, so
            // the type text recolours if that resource is replaced, such as on a theme change.
            typeText.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension(SecondaryTextColorKey));
            typeText.Bind(TextBlock.TextProperty, new Binding("Type"));
            grid.Children.Add(typeText);

            var delayText = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Right
            };
            Grid.SetColumn(delayText, 3);
            delayText.Bind(TextBlock.TextProperty, new Binding("DelayText"));
            grid.Children.Add(delayText);

            return grid;
        }
    }
}
