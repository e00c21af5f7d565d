using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;

namespace IxreZo.Desktop.Views;

public partial class DeveloperModeWindow : Window
{
    private partial class XamlClosure_3
    {
        /// <summary>
        /// Builds one connection row; binding paths resolve against the row's data context, so they
        /// must match that item's property names.
        /// </summary>
        public static object Build_7(IServiceProvider e)
        {
            Grid grid = new Grid();
            // Six fixed pixel columns keep the fields aligned from row to row; the last star
            // column takes whatever width remains. Cell column indices below must stay within 0 to
            // 6.
            grid.ColumnDefinitions = new ColumnDefinitions
            {
                new ColumnDefinition(new GridLength(90.0, GridUnitType.Pixel)),
                new ColumnDefinition(new GridLength(190.0, GridUnitType.Pixel)),
                new ColumnDefinition(new GridLength(70.0, GridUnitType.Pixel)),
                new ColumnDefinition(new GridLength(110.0, GridUnitType.Pixel)),
                new ColumnDefinition(new GridLength(24.0, GridUnitType.Pixel)),
                new ColumnDefinition(new GridLength(90.0, GridUnitType.Pixel)),
                new ColumnDefinition(new GridLength(1.0, GridUnitType.Star))
            };

            TextBlock statusText = new TextBlock();
            grid.Children.Add(statusText);
            Grid.SetColumn(statusText, 0);
            statusText.Classes.Add("conn-cell");
            statusText.Classes.Add("conn-status");
            // Each class is present only while its bound value is true, so styles can colour the
            // status by state.
            statusText.BindClass("active", new Binding("InUse"), null);
            statusText.BindClass("missing", new Binding("IsMissing"), null);
            // A local value outranks style setters, so class styles cannot change this weight.
            statusText.FontWeight = FontWeight.Bold;
            statusText.Bind(TextBlock.TextProperty, new Binding("StatusText"));

            TextBlock serverText = new TextBlock();
            grid.Children.Add(serverText);
            Grid.SetColumn(serverText, 1);
            serverText.Classes.Add("conn-cell");
            serverText.Bind(TextBlock.TextProperty, new Binding("Name"));

            TextBlock portText = new TextBlock();
            grid.Children.Add(portText);
            Grid.SetColumn(portText, 2);
            portText.Classes.Add("conn-cell");
            // Right alignment lines up port digits across rows.
            portText.HorizontalAlignment = HorizontalAlignment.Right;
            portText.Bind(TextBlock.TextProperty, new Binding("SizeText"));

            TextBlock transportText = new TextBlock();
            grid.Children.Add(transportText);
            Grid.SetColumn(transportText, 3);
            transportText.Classes.Add("conn-cell");
            // The left margin keeps transport text off the right-aligned port beside it.
            transportText.Margin = new Thickness(8.0, 0.0, 0.0, 0.0);
            // A dynamic resource makes the muted colour follow theme changes.
            transportText.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension("SecondaryTextColor"));
            transportText.Bind(TextBlock.TextProperty, new Binding("SourceKindText"));

            TextBlock timeText = new TextBlock();
            grid.Children.Add(timeText);
            Grid.SetColumn(timeText, 4);
            timeText.Classes.Add("conn-cell");
            timeText.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension("SecondaryTextColor"));
            timeText.Bind(TextBlock.TextProperty, new Binding("VersionText"));

            TextBlock reasonText = new TextBlock();
            grid.Children.Add(reasonText);
            Grid.SetColumn(reasonText, 5);
            reasonText.Classes.Add("conn-cell");
            reasonText.Bind(TextBlock.TextProperty, new Binding("ModifiedText"));

            TextBlock durationText = new TextBlock();
            grid.Children.Add(durationText);
            Grid.SetColumn(durationText, 6);
            durationText.Classes.Add("conn-cell");
            durationText.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension("SecondaryTextColor"));
            durationText.Bind(TextBlock.TextProperty, new Binding("LastDownloadText"));

            return grid;
        }
    }
}
