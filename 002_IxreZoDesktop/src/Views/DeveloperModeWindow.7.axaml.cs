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
        /// The bindings set no source, so they resolve against the DataContext the grid inherits.
        /// </summary>
        private static Control BuildStatusRow()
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

            var runningIndicator = new TextBlock
            {
                Foreground = new ImmutableSolidColorBrush(Color.FromArgb(255, 50, 205, 50)),
                FontWeight = FontWeight.Bold,
                Text = "●"
            };
            Grid.SetColumn(runningIndicator, 0);
            // The dot's column is a fixed 24 px, so hiding it while not selected leaves the gap in
            // place and the other columns don't shift.
            runningIndicator.Bind(Visual.IsVisibleProperty, new Binding("IsSelected"));
            grid.Children.Add(runningIndicator);

            var gatewayText = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                TextTrimming = TextTrimming.CharacterEllipsis
            };
            // The star column gets whatever width is left after the three fixed columns (24 + 110
            // + 90 = 224 px), which is what lets long tags trim with an ellipsis.
            Grid.SetColumn(gatewayText, 1);
            gatewayText.Bind(TextBlock.TextProperty, new Binding("Tag"));
            grid.Children.Add(gatewayText);

            var regionText = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                FontSize = 12.0
            };
            Grid.SetColumn(regionText, 2);
            // This is a dynamic resource, so the colour follows the resource at runtime instead of
            // being fixed when the row is built.
            regionText.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension("SecondaryTextColor"));
            regionText.Bind(TextBlock.TextProperty, new Binding("Type"));
            grid.Children.Add(regionText);

            var versionText = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Right
            };
            Grid.SetColumn(versionText, 3);
            versionText.Bind(TextBlock.TextProperty, new Binding("DelayText"));
            grid.Children.Add(versionText);

            return grid;
        }
    }
}
