using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Markup.Xaml.MarkupExtensions;

namespace IxreZo.Desktop.Views
{
    public partial class DeveloperModeWindow : Window
    {
        // Row layout for one connection sample: time, target, reachability, detail.
        private static class ConnectionRowTemplate
        {
            /// <summary>
            /// Builds a fresh control tree per call, so each row gets its own cells; bindings
            /// resolve against the row's data context.
            /// </summary>
            public static Control Build()
            {
                var grid = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitions("64,190,240,*")
                };

                var timeCell = new TextBlock { FontSize = 11d };
                Grid.SetColumn(timeCell, 0);
                timeCell.Classes.Add("conn-cell");
                // A dynamic resource follows theme changes at runtime instead of fixing the colour
                // once.
                timeCell.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension("SecondaryTextColor"));
                // Shows only hours, minutes and seconds in 24-hour form, e.g. 14:05:09.
                timeCell.Bind(TextBlock.TextProperty, new Binding("Timestamp") { StringFormat = "{0:HH:mm:ss}" });
                grid.Children.Add(timeCell);

                var targetCell = new TextBlock();
                Grid.SetColumn(targetCell, 1);
                targetCell.Classes.Add("conn-cell");
                targetCell.Bind(TextBlock.TextProperty, new Binding("Name"));
                grid.Children.Add(targetCell);

                var reachCell = new TextBlock();
                Grid.SetColumn(reachCell, 2);
                reachCell.Classes.Add("conn-cell");
                reachCell.Classes.Add("conn-reach");
                reachCell.BindClass("ok", new Binding("Success"), null);
                // The "!" prefix negates the bound value, so exactly one of "ok" and "fail" is set
                // for a true or false Success; styles keyed on these classes give the result
                // its colour.
                reachCell.BindClass("fail", new Binding("!Success"), null);
                reachCell.Bind(TextBlock.TextProperty, new Binding("ResultText"));
                grid.Children.Add(reachCell);

                var detailCell = new TextBlock();
                Grid.SetColumn(detailCell, 3);
                detailCell.Classes.Add("conn-cell");
                detailCell.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension("SecondaryTextColor"));
                detailCell.Bind(TextBlock.TextProperty, new Binding("Url"));
                grid.Children.Add(detailCell);

                return grid;
            }
        }
    }
}
