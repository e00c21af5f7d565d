/*
 * Builds the visual row for one connection as an eleven-column grid of text cells, each bound to a
 * property of the row's Entry. BuildConnectionRow calls AddCell once per column, and AddCell adds,
 * positions, styles and binds the TextBlock. Per-cell tweaks and boolean-driven style classes are
 * then applied to the returned cells.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using IxreZo.Desktop.ViewModels;

namespace IxreZo.Desktop.Views;

public partial class DeveloperModeWindow : Avalonia.Controls.Window
{
    private static Grid BuildConnectionRow()
    {
        // Only column 3 (host) is star-sized and absorbs spare width; the others are fixed pixels.
        // The column indices passed to AddCell below must stay in step with this eleven-entry
        // list.
        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("64,52,40,*,104,70,70,150,40,70,130")
        };

        // Bindings are relative to the row's DataContext, which must expose an Entry member; a
        // missing path leaves the cell blank rather than throwing.
        var time = AddCell(grid, 0, new Binding("Entry.StartedAt") { StringFormat = "{0:HH:mm:ss}" });
        time.FontSize = 11d;
        // A dynamic resource, unlike a static value, lets the colour follow later resource changes
        // such as a theme switch.
        time.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension(SecondaryTextColorKey));

        var status = AddCell(grid, 1, new Binding("Entry.StatusText"));
        status.Classes.Add("conn-status");
        // The "active" class is present only while Entry.IsActive is true, so styles can target
        // the conn-status cell in both states.
        status.BindClass("active", new Binding("Entry.IsActive"), null);

        var protocol = AddCell(grid, 2, new Binding("Entry.NetworkText"));
        protocol.FontWeight = FontWeight.Bold;

        AddCell(grid, 3, new Binding("Entry.HostText"));

        var address = AddCell(grid, 4, new Binding("Entry.DestinationText"));
        address.FontFamily = new FontFamily("Consolas,Menlo,Courier New");
        address.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension(SecondaryTextColorKey));

        var upload = AddCell(grid, 5, new Binding("Entry.UploadText"));
        upload.HorizontalAlignment = HorizontalAlignment.Right;

        var download = AddCell(grid, 6, new Binding("Entry.DownloadText"));
        download.HorizontalAlignment = HorizontalAlignment.Right;

        var route = AddCell(grid, 7, new Binding("Entry.ChainText"));
        route.Margin = new Avalonia.Thickness(8d, 0d, 0d, 0d);
        route.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension(SecondaryTextColorKey));

        var reach = AddCell(grid, 8, new Binding("Entry.ReachabilityText"));
        reach.Classes.Add("conn-reach");
        // The two classes are bound separately; when both flags are false, only the base
        // conn-reach styling applies.
        reach.BindClass("ok", new Binding("Entry.IsReachable"), null);
        reach.BindClass("fail", new Binding("Entry.IsUnreachable"), null);
        reach.FontWeight = FontWeight.Bold;

        var duration = AddCell(grid, 9, new Binding("Entry.DurationText"));
        duration.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension(SecondaryTextColorKey));

        AddCell(grid, 10, new Binding("Entry.ProcessText"));

        return grid;
    }

    private static TextBlock AddCell(Grid grid, int column, IBinding text)
    {
        var cell = new TextBlock();
        grid.Children.Add(cell);
        Grid.SetColumn(cell, column);
        // Every cell shares conn-cell, so common styling reaches all eleven columns before
        // per-column classes are added.
        cell.Classes.Add("conn-cell");
        cell.Bind(TextBlock.TextProperty, text);
        return cell;
    }
}
