/*
 * Builds a fixed-height product card entirely in code. Every text, visibility and image value is
 * bound by name to whatever DataContext the returned control inherits, so the card keeps no state
 * of its own. A three-column grid holds the plan title with its discount chip, a one-pixel divider
 * and the price block, and a separate badge is layered over the grid's right side through a shared
 * Panel. The promotion flag, through paired bindings on it and its negation, decides whether
 * prices show in the accent colour with a struck-through original or in plain text with a per-day
 * note.
 */
using System;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text.Json;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Media.Imaging;
using Avalonia.Platform.Storage;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Media.Transformation;
using Avalonia.Styling;
using DialogHostAvalonia;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using IxreZo.Core.Helpers;
using IxreZo.Desktop.ViewModels;

namespace IxreZo.Desktop.Views
{
    public partial class PurchaseView : UserControl
    {
        /// <summary>
        /// Colours are packed ARGB values with a leading FF, so each brush is fully opaque. Being
        /// static and immutable, the same brush instances are reused by every card built.
        /// </summary>
        private static readonly IBrush CardBackgroundBrush = new ImmutableSolidColorBrush(0xFFFFFFFF);
        private static readonly IBrush TextBrush = new ImmutableSolidColorBrush(0xFF333333);
        private static readonly IBrush DividerBrush = new ImmutableSolidColorBrush(0xFFE5E5E5);
        private static readonly IBrush MutedBrush = new ImmutableSolidColorBrush(0xFF666666);

        /// <summary>
        /// Each call returns a new control tree that is not yet attached. It sets no DataContext,
        /// so its bindings resolve only once the card is placed where a data item flows into it.
        /// </summary>
        private Control BuildProductCard()
        {
            // The product-card style class lets stylesheets target these cards. The fixed 54-pixel
            // height bounds everything inside, including the divider's inset.
            var card = new Border
            {
                CornerRadius = new CornerRadius(8),
                Background = CardBackgroundBrush,
                Height = 54
            };
            card.Classes.Add("product-card");

            // A Panel places its children in the same space, so the badge added later draws over
            // the grid instead of taking a column.
            var root = new Panel();
            card.Child = root;

            // On a 400-pixel card, the 15-pixel side margins leave 370 pixels, so the star column
            // for prices gets 370 - 90 - 1 = 279.
            var grid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions
                {
                    new ColumnDefinition(new GridLength(90, GridUnitType.Pixel)),
                    new ColumnDefinition(new GridLength(1, GridUnitType.Pixel)),
                    new ColumnDefinition(new GridLength(1, GridUnitType.Star))
                },
                Margin = new Thickness(15, 0, 15, 0)
            };
            root.Children.Add(grid);

            var titlePanel = new StackPanel
            {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center
            };
            Grid.SetColumn(titlePanel, 0);
            grid.Children.Add(titlePanel);

            // The plan name always shows. Only the discount badge below it depends on IsPromotion.
            titlePanel.Children.Add(new TextBlock
            {
                [!TextBlock.TextProperty] = new Binding("DisplayName"),
                FontSize = 13,
                FontWeight = FontWeight.Medium,
                Foreground = TextBrush,
                HorizontalAlignment = HorizontalAlignment.Center
            });

            // This discount chip shows white text on the accent background, the reverse of how the
            // promoted price is drawn.
            titlePanel.Children.Add(new Border
            {
                [!Visual.IsVisibleProperty] = new Binding("IsPromotion"),
                Background = AccentBrush,
                CornerRadius = new CornerRadius(4),
                Margin = new Thickness(0, 4, 0, 0),
                Padding = new Thickness(6, 2, 6, 2),
                HorizontalAlignment = HorizontalAlignment.Center,
                Child = new TextBlock
                {
                    [!TextBlock.TextProperty] = new Binding("DiscountBadgeText"),
                    Foreground = CardBackgroundBrush,
                    FontSize = 10,
                    FontWeight = FontWeight.Bold
                }
            });

            // Width 1 fills the one-pixel column, and the 10-pixel top and bottom margins shorten
            // the line to 54 - 20 = 34 pixels.
            var divider = new Border
            {
                Width = 1,
                Background = DividerBrush,
                Margin = new Thickness(0, 10, 0, 10)
            };
            Grid.SetColumn(divider, 1);
            grid.Children.Add(divider);

            var pricePanel = new StackPanel
            {
                Margin = new Thickness(15, 0, 15, 0),
                VerticalAlignment = VerticalAlignment.Center
            };
            Grid.SetColumn(pricePanel, 2);
            grid.Children.Add(pricePanel);

            // Items align to the row's bottom, so the small currency text and the larger amount
            // share a bottom edge. The currency's 3-pixel bottom margin then lifts it slightly
            // above that edge.
            var priceRow = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                VerticalAlignment = VerticalAlignment.Bottom
            };
            pricePanel.Children.Add(priceRow);

            // The two currency-and-price pairs differ only in colour. Bindings on IsPromotion and
            // its negation make exactly one pair visible.
            priceRow.Children.Add(new TextBlock
            {
                [!TextBlock.TextProperty] = new Binding("Currency"),
                [!Visual.IsVisibleProperty] = new Binding("!IsPromotion"),
                FontSize = 9,
                FontWeight = FontWeight.Medium,
                Foreground = TextBrush,
                VerticalAlignment = VerticalAlignment.Bottom,
                Margin = new Thickness(0, 0, 4, 3)
            });

            // StringFormat forces two decimals, so 12.5 shows as 12.50 and 3 as 3.00. Both pairs
            // read DiscountedAmount, so a promotion changes only the colour of the figure, not
            // which value is shown.
            priceRow.Children.Add(new TextBlock
            {
                [!TextBlock.TextProperty] = new Binding("DiscountedAmount") { StringFormat = "{0:0.00}" },
                [!Visual.IsVisibleProperty] = new Binding("!IsPromotion"),
                FontSize = 16,
                FontWeight = FontWeight.SemiBold,
                Foreground = TextBrush,
                VerticalAlignment = VerticalAlignment.Bottom
            });

            priceRow.Children.Add(new TextBlock
            {
                [!TextBlock.TextProperty] = new Binding("Currency"),
                [!Visual.IsVisibleProperty] = new Binding("IsPromotion"),
                FontSize = 9,
                FontWeight = FontWeight.Medium,
                Foreground = AccentBrush,
                VerticalAlignment = VerticalAlignment.Bottom,
                Margin = new Thickness(0, 0, 4, 3)
            });

            priceRow.Children.Add(new TextBlock
            {
                [!TextBlock.TextProperty] = new Binding("DiscountedAmount") { StringFormat = "{0:0.00}" },
                [!Visual.IsVisibleProperty] = new Binding("IsPromotion"),
                FontSize = 16,
                FontWeight = FontWeight.SemiBold,
                Foreground = AccentBrush,
                VerticalAlignment = VerticalAlignment.Bottom
            });

            // This note line follows the same pairing as the prices: the per-day text shows
            // without a promotion, and the struck-through original price shows with one.
            var noteRow = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Margin = new Thickness(0, 1, 0, 0)
            };
            pricePanel.Children.Add(noteRow);

            noteRow.Children.Add(new TextBlock
            {
                [!TextBlock.TextProperty] = new Binding("FormattedPricePerDay"),
                [!Visual.IsVisibleProperty] = new Binding("!IsPromotion"),
                FontSize = 10,
                Foreground = MutedBrush
            });

            noteRow.Children.Add(new TextBlock
            {
                [!TextBlock.TextProperty] = new Binding("FormattedOriginalPrice"),
                [!Visual.IsVisibleProperty] = new Binding("IsPromotion"),
                TextDecorations = TextDecorations.Strikethrough,
                FontSize = 10,
                Foreground = MutedBrush
            });

            // Visibility here depends only on HasBadge, not on IsPromotion, so a card can show
            // this badge, the discount chip, both or neither. Right alignment and the 15-pixel
            // margin on the root Panel place it at the card's right side, over the price column.
            var badge = new Border
            {
                [!Visual.IsVisibleProperty] = new Binding("HasBadge"),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 0, 15, 0),
                Padding = new Thickness(10, 4, 10, 4),
                CornerRadius = new CornerRadius(4),
                Background = CardBackgroundBrush,
                BorderThickness = new Thickness(1),
                BorderBrush = AccentBrush
            };
            root.Children.Add(badge);

            var badgeContent = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                VerticalAlignment = VerticalAlignment.Center
            };
            badge.Child = badgeContent;

            // The converter is looked up once, when the card is built. If the resource is missing,
            // the "as" cast gives null and BadgeImagePath is bound without conversion.
            badgeContent.Children.Add(new Image
            {
                [!Image.SourceProperty] = new Binding("BadgeImagePath")
                {
                    Converter = this.FindResource("BitmapAssetValueConverter") as IValueConverter
                },
                Height = 14,
                Margin = new Thickness(0, 0, 4, 0)
            });

            // The text uses the accent colour, matching the badge border set above.
            badgeContent.Children.Add(new TextBlock
            {
                [!TextBlock.TextProperty] = new Binding("BadgeText"),
                Foreground = AccentBrush,
                FontSize = 11,
                FontFamily = new FontFamily("Poppins"),
                FontWeight = FontWeight.SemiBold
            });

            // Only the outer Border is returned, and the caller adds it to a visual tree. The
            // converter lookup has already been made against this view by then, so it does not
            // change when the card is moved elsewhere.
            return card;
        }
    }
}
