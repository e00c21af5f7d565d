/*
 * Builds one row of a rule-set table in code: a grid with seven columns holds one text cell per
 * column, and each cell binds its text to a property of whatever item becomes the row's data
 * context. The status cell also switches the "active" and "missing" style classes from boolean
 * properties, so styles can restyle it per item. Three cells take their colour from a dynamic
 * resource, so the colour tracks resource changes.
 */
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
    private partial class RowTemplates
    {
        /// <summary>
        /// Builds one rule-set row; binding paths resolve against the row's data context, so they
        /// must match that item's property names.
        /// </summary>
        public static Control BuildRuleSetRow(IServiceProvider e)
        {
            Grid grid = new Grid();
            // The six pixel columns sum to 90+190+70+110+24+90 = 574 px; the final star column
            // takes whatever width the row has beyond that. Every row built here gets the same
            // widths, which keeps cells lined up vertically across rows.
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
            // BindClass adds the class while the bound value is true and removes it when false; if
            // both InUse and IsMissing are true, both classes apply and style order decides the
            // look.
            statusText.BindClass("active", new Binding("InUse"), null);
            statusText.BindClass("missing", new Binding("IsMissing"), null);
            statusText.FontWeight = FontWeight.Bold;
            statusText.Bind(TextBlock.TextProperty, new Binding("StatusText"));

            TextBlock nameText = new TextBlock();
            grid.Children.Add(nameText);
            Grid.SetColumn(nameText, 1);
            nameText.Classes.Add("conn-cell");
            nameText.Bind(TextBlock.TextProperty, new Binding("Name"));

            TextBlock sizeText = new TextBlock();
            grid.Children.Add(sizeText);
            Grid.SetColumn(sizeText, 2);
            sizeText.Classes.Add("conn-cell");
            // Right alignment lines up size digits across rows.
            sizeText.HorizontalAlignment = HorizontalAlignment.Right;
            sizeText.Bind(TextBlock.TextProperty, new Binding("SizeText"));

            TextBlock sourceKindText = new TextBlock();
            grid.Children.Add(sourceKindText);
            Grid.SetColumn(sourceKindText, 3);
            sourceKindText.Classes.Add("conn-cell");
            // The left margin keeps the source text off the right-aligned size beside it.
            sourceKindText.Margin = new Thickness(8.0, 0.0, 0.0, 0.0);
            // A dynamic resource lookup re-resolves SecondaryTextColorKey when the resources it
            // finds change, rather than reading the colour once at build time.
            sourceKindText.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension(SecondaryTextColorKey));
            sourceKindText.Bind(TextBlock.TextProperty, new Binding("SourceKindText"));

            TextBlock versionText = new TextBlock();
            grid.Children.Add(versionText);
            // This column is only 24 px wide, so only a very short version string fits in it.
            Grid.SetColumn(versionText, 4);
            versionText.Classes.Add("conn-cell");
            versionText.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension(SecondaryTextColorKey));
            versionText.Bind(TextBlock.TextProperty, new Binding("VersionText"));

            TextBlock modifiedText = new TextBlock();
            grid.Children.Add(modifiedText);
            Grid.SetColumn(modifiedText, 5);
            modifiedText.Classes.Add("conn-cell");
            modifiedText.Bind(TextBlock.TextProperty, new Binding("ModifiedText"));

            TextBlock lastDownloadText = new TextBlock();
            grid.Children.Add(lastDownloadText);
            Grid.SetColumn(lastDownloadText, 6);
            lastDownloadText.Classes.Add("conn-cell");
            lastDownloadText.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension(SecondaryTextColorKey));
            lastDownloadText.Bind(TextBlock.TextProperty, new Binding("LastDownloadText"));

            // The grid has no data context of its own, so the bindings above resolve only once the
            // host gives the row its item.
            return grid;
        }
    }
}
