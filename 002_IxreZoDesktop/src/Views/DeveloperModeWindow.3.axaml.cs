using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using IxreZo.Core.Log;
using IxreZo.Core.Service;
using IxreZo.Desktop.Service;
using IxreZo.Desktop.ViewModels;

namespace IxreZo.Desktop.Views;

public partial class DeveloperModeWindow : Avalonia.Controls.Window
{
    private const string SecondaryTextColorKey = "SecondaryTextColor";

    private static Grid BuildConnectionRow()
    {
        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("64,52,40,*,104,70,70,150,40,70,130")
        };

        // Bindings are relative to the row's DataContext, which must expose a Connection member; a
        // missing path leaves the cell blank rather than throwing.
        var time = AddCell(grid, 0, new Binding("Connection.StartTime") { StringFormat = "{0:HH:mm:ss}" });
        time.FontSize = 11d;
        // A dynamic resource, so the colour follows theme switches at runtime.
        time.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension(SecondaryTextColorKey));

        var status = AddCell(grid, 1, new Binding("Connection.Status"));
        status.Classes.Add("conn-status");
        // The "active" class follows IsActive live, letting styles highlight the status without
        // code here.
        status.BindClass("active", new Binding("Connection.IsActive"), null);

        var protocol = AddCell(grid, 2, new Binding("Connection.Protocol"));
        protocol.FontWeight = FontWeight.Bold;

        AddCell(grid, 3, new Binding("Connection.Host"));

        var address = AddCell(grid, 4, new Binding("Connection.RemoteAddress"));
        address.FontFamily = new FontFamily("Consolas,Menlo,Courier New");
        address.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension(SecondaryTextColorKey));

        var upload = AddCell(grid, 5, new Binding("Connection.Upload"));
        upload.HorizontalAlignment = HorizontalAlignment.Right;

        var download = AddCell(grid, 6, new Binding("Connection.Download"));
        download.HorizontalAlignment = HorizontalAlignment.Right;

        var route = AddCell(grid, 7, new Binding("Connection.Route"));
        route.Margin = new Avalonia.Thickness(8d, 0d, 0d, 0d);
        route.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension(SecondaryTextColorKey));

        var reach = AddCell(grid, 8, new Binding("Connection.ReachText"));
        reach.Classes.Add("conn-reach");
        // Reachable and unreachable are separate flags, so both classes can be off at once,
        // leaving the mark in its base "conn-reach" style.
        reach.BindClass("ok", new Binding("Connection.IsReachable"), null);
        reach.BindClass("fail", new Binding("Connection.IsUnreachable"), null);
        reach.FontWeight = FontWeight.Bold;

        var latency = AddCell(grid, 9, new Binding("Connection.Latency"));
        latency.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension(SecondaryTextColorKey));

        AddCell(grid, 10, new Binding("Connection.ProcessName"));

        return grid;
    }

    /// <summary>
    /// Every cell shares the "conn-cell" class; callers adjust only per-column differences.
    /// </summary>
    private static TextBlock AddCell(Grid grid, int column, IBinding text)
    {
        var cell = new TextBlock();
        grid.Children.Add(cell);
        Grid.SetColumn(cell, column);
        cell.Classes.Add("conn-cell");
        cell.Bind(TextBlock.TextProperty, text);
        return cell;
    }
}
