/*
 * Builds, in code, the two row layouts the developer window uses for its device-information list
 * and its API-address list. Each builder returns a new Grid whose children bind by property name
 * to the row's data context, so one layout serves every item it is given. A device row shows
 * either a bold section header or a key/value pair, chosen by IsSection. An address row shows a
 * green dot only when IsActive is true.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Data;
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace IxreZo.Desktop.Views
{
    public partial class DeveloperModeWindow : Window
    {
        private partial class RowTemplates
        {
            public static Control BuildDeviceInfoRow(IServiceProvider e)
            {
                // The fixed 200-pixel key column keeps values aligned from row to row, and the
                // value column takes the remaining width.
                Grid grid = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitions
                    {
                        new ColumnDefinition(new GridLength(200.0, GridUnitType.Pixel)),
                        new ColumnDefinition(new GridLength(1.0, GridUnitType.Star))
                    }
                };

                TextBlock headerText = new TextBlock
                {
                    Margin = new Thickness(0.0, 8.0, 0.0, 2.0),
                    FontSize = 12.0,
                    FontWeight = FontWeight.Bold
                };
                // Spans both columns so a section title is not squeezed into the 200-pixel key
                // column.
                Grid.SetColumnSpan(headerText, 2);
                headerText.Bind(Visual.IsVisibleProperty, new Binding("IsSection"));
                headerText.Bind(TextBlock.TextProperty, new Binding("Section"));
                grid.Children.Add(headerText);

                TextBlock labelText = new TextBlock
                {
                    FontSize = 12.0,
                    VerticalAlignment = VerticalAlignment.Top,
                    TextTrimming = TextTrimming.CharacterEllipsis
                };
                Grid.SetColumn(labelText, 0);
                // A dynamic resource lookup, so the label colour follows theme changes instead of
                // being fixed when the row is built.
                labelText.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension(SecondaryTextColorKey));
                // The leading ! negates IsSection, so the label and the header never show
                // together: a row with IsSection true shows only the header.
                labelText.Bind(Visual.IsVisibleProperty, new Binding("!IsSection"));
                labelText.Bind(TextBlock.TextProperty, new Binding("Key"));
                grid.Children.Add(labelText);

                // Selectable so values can be copied, and wrapped rather than trimmed so long
                // values stay complete.
                SelectableTextBlock valueText = new SelectableTextBlock
                {
                    FontSize = 12.0,
                    FontFamily = new FontFamily("Consolas,Menlo,Courier New"),
                    VerticalAlignment = VerticalAlignment.Top,
                    TextWrapping = TextWrapping.Wrap
                };
                Grid.SetColumn(valueText, 1);
                valueText.Bind(Visual.IsVisibleProperty, new Binding("!IsSection"));
                valueText.Bind(TextBlock.TextProperty, new Binding("Value"));
                grid.Children.Add(valueText);

                return grid;
            }

            public static Control BuildApiUrlRow(IServiceProvider e)
            {
                // The 24-pixel first column keeps its width even when the marker is hidden, so the
                // names of active and inactive entries line up.
                Grid grid = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitions
                    {
                        new ColumnDefinition(new GridLength(24.0, GridUnitType.Pixel)),
                        new ColumnDefinition(new GridLength(1.0, GridUnitType.Star))
                    }
                };

                TextBlock markerText = new TextBlock
                {
                    Foreground = new ImmutableSolidColorBrush(Colors.LimeGreen),
                    FontWeight = FontWeight.Bold
                };
                Grid.SetColumn(markerText, 0);
                markerText.Bind(Visual.IsVisibleProperty, new Binding("IsActive"));
                markerText.Text = "●";
                grid.Children.Add(markerText);

                TextBlock nameText = new TextBlock
                {
                    VerticalAlignment = VerticalAlignment.Center,
                    TextTrimming = TextTrimming.CharacterEllipsis
                };
                Grid.SetColumn(nameText, 1);
                nameText.Bind(TextBlock.TextProperty, new Binding("Display"));
                grid.Children.Add(nameText);

                return grid;
            }
        }
    }
}
