/*
 * Builds in code the visual row for one rule-set download entry: a four-column grid of text cells
 * bound by path to Timestamp, Name, Success, ResultText and Url. Each call creates new controls,
 * so every row gets its own tree, and the bindings resolve against whatever DataContext the host
 * gives that row.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Markup.Xaml.MarkupExtensions;

namespace IxreZo.Desktop.Views
{
    public partial class DeveloperModeWindow : Window
    {
        // Row layout for one rule-set download: time, name, result, URL.
        private static class RuleSetDownloadRowTemplate
        {
            public static Control Build()
            {
                var grid = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitions("64,190,240,*")
                };

                var timeCell = new TextBlock { FontSize = 11d };
                Grid.SetColumn(timeCell, 0);
                timeCell.Classes.Add("conn-cell");
                // A dynamic resource means a theme change recolours existing rows without
                // rebuilding them.
                timeCell.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension(SecondaryTextColorKey));
                // Formatting shows 24-hour time only, so 14:05:09 on any day looks the same.
                timeCell.Bind(TextBlock.TextProperty, new Binding("Timestamp") { StringFormat = "{0:HH:mm:ss}" });
                grid.Children.Add(timeCell);

                var nameCell = new TextBlock();
                Grid.SetColumn(nameCell, 1);
                nameCell.Classes.Add("conn-cell");
                nameCell.Bind(TextBlock.TextProperty, new Binding("Name"));
                grid.Children.Add(nameCell);

                var resultCell = new TextBlock();
                Grid.SetColumn(resultCell, 2);
                resultCell.Classes.Add("conn-cell");
                resultCell.Classes.Add("conn-reach");
                resultCell.BindClass("ok", new Binding("Success"), null);
                // The "!" prefix negates the bound value, so exactly one of "ok" and "fail" is set
                // for a true or false Success; styles keyed on these classes give the result
                // its colour.
                resultCell.BindClass("fail", new Binding("!Success"), null);
                resultCell.Bind(TextBlock.TextProperty, new Binding("ResultText"));
                grid.Children.Add(resultCell);

                var urlCell = new TextBlock();
                Grid.SetColumn(urlCell, 3);
                urlCell.Classes.Add("conn-cell");
                urlCell.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension(SecondaryTextColorKey));
                urlCell.Bind(TextBlock.TextProperty, new Binding("Url"));
                grid.Children.Add(urlCell);

                // The grid's bindings stay unresolved until the caller places it under a
                // DataContext.
                return grid;
            }
        }
    }
}
