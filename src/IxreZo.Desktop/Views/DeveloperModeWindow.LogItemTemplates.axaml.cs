/*
 * Builds, in code, the Avalonia templates the developer-mode window uses to render three kinds of
 * list entries and a horizontal items panel. Each data template ignores its item and scope and
 * returns a fresh control tree. The TextBlocks in that tree bind by property path (Timestamp,
 * Method, DurationMs, Status, Level, Message) to the DataContext Avalonia assigns, so an item type
 * only needs matching property names. Secondary text goes through one helper that takes its brush
 * from a resource found by key.
 */
namespace IxreZo.Desktop.Views;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using IxreZo.Desktop.ViewModels;

public partial class DeveloperModeWindow : Window
{
    /// <summary>
    /// Resolved through each TextBlock's resource chain via an observable, so a change to this
    /// resource also recolours items already shown.
    /// </summary>
    private const string SecondaryTextColorKey = "SecondaryTextColor";

    /// <summary>
    /// A template rather than a panel instance, because each list needs its own StackPanel.
    /// </summary>
    private static readonly ITemplate<Panel> HorizontalItemsPanel =
        new FuncTemplate<Panel>(() => new StackPanel { Orientation = Orientation.Horizontal });

    /// <summary>
    /// The item is unused because the bindings resolve against the DataContext, so one static
    /// template serves every entry.
    /// </summary>
    private static readonly IDataTemplate GrpcItemTemplate =
        new FuncDataTemplate<object>((item, scope) => CreateGrpcItem());

    private static readonly IDataTemplate LogItemTemplate =
        new FuncDataTemplate<object>((item, scope) => CreateLogItem());

    private static readonly IDataTemplate SingBoxLogItemTemplate =
        new FuncDataTemplate<object>((item, scope) => CreateSingBoxLogItem());

    /// <summary>
    /// The path is bound with the given format; for example "{0:HH:mm:ss}" renders a timestamp of
    /// 14:05:09.123 as 14:05:09.
    /// </summary>
    private static TextBlock CreateSecondaryTextBlock(string path, string stringFormat)
    {
        var textBlock = new TextBlock { FontSize = 11d };
        textBlock.Bind(TextBlock.ForegroundProperty, textBlock.GetResourceObservable(SecondaryTextColorKey));
        textBlock.Bind(TextBlock.TextProperty, new Binding(path) { StringFormat = stringFormat });
        return textBlock;
    }

    private static Control CreateGrpcItem()
    {
        var header = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 8d
        };

        header.Children.Add(CreateSecondaryTextBlock("Timestamp", "{0:HH:mm:ss}"));

        var method = new TextBlock
        {
            FontSize = 11d,
            FontWeight = FontWeight.Bold
        };
        method.Bind(TextBlock.TextProperty, new Binding("Method"));
        header.Children.Add(method);

        header.Children.Add(CreateSecondaryTextBlock("DurationMs", "{0} ms"));

        var status = new TextBlock
        {
            FontSize = 12d,
            TextTrimming = TextTrimming.CharacterEllipsis
        };
        status.Bind(TextBlock.TextProperty, new Binding("Status"));

        // The header row sits above the status line, which is trimmed with an ellipsis instead of
        // wrapping.
        var root = new StackPanel { Margin = new Thickness(0d, 2d, 0d, 2d) };
        root.Children.Add(header);
        root.Children.Add(status);
        return root;
    }

    private static Control CreateLogItem()
    {
        // Columns are 90 px for the timestamp and 36 px for the level, and the message fills the
        // rest. Because the message wraps, rows can grow taller, and the Top alignment keeps the
        // first two columns on the first line.
        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("90,36,*")
        };

        var timestamp = CreateSecondaryTextBlock("Timestamp", "{0:HH:mm:ss.fff}");
        timestamp.VerticalAlignment = VerticalAlignment.Top;
        Grid.SetColumn(timestamp, 0);
        grid.Children.Add(timestamp);

        var level = new TextBlock
        {
            FontSize = 11d,
            FontWeight = FontWeight.Bold,
            VerticalAlignment = VerticalAlignment.Top
        };
        level.Bind(TextBlock.TextProperty, new Binding("Level"));
        Grid.SetColumn(level, 1);
        grid.Children.Add(level);

        var message = new TextBlock
        {
            FontSize = 12d,
            TextWrapping = TextWrapping.Wrap
        };
        message.Bind(TextBlock.TextProperty, new Binding("Message"));
        Grid.SetColumn(message, 2);
        grid.Children.Add(message);

        return grid;
    }

    private static Control CreateSingBoxLogItem()
    {
        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("90,*")
        };

        var timestamp = CreateSecondaryTextBlock("Timestamp", "{0:HH:mm:ss.fff}");
        // Centered because the content below never wraps, so each row stays one line high.
        timestamp.VerticalAlignment = VerticalAlignment.Center;
        Grid.SetColumn(timestamp, 0);
        grid.Children.Add(timestamp);

        var content = new TextBlock
        {
            FontSize = 12d,
            FontFamily = new FontFamily("Consolas,Menlo,Courier New"),
            TextWrapping = TextWrapping.NoWrap,
            TextTrimming = TextTrimming.CharacterEllipsis
        };
        content.Bind(TextBlock.TextProperty, new Binding("Message"));
        Grid.SetColumn(content, 1);
        grid.Children.Add(content);

        return grid;
    }
}
