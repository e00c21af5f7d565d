/*
 * Builds the purchase page's whole visual tree in code: a scroll viewer holding a feature bar, a
 * promotion banner with a countdown, a title, and two numbered steps, each followed by a list of
 * selectable cards. Every data-driven control gets its values through bindings by property name
 * (IsPromotion, the Promotion* countdown values, Products, SelectedProduct, PaymentMethods,
 * SelectedPaymentMethod), so they resolve against the view's DataContext. Both card lists come
 * from one factory that binds items and selection and adds the item styles. Their items panels and
 * templates are assigned after the factory returns. All helpers share the static immutable
 * brushes, and the scroll viewer's name lives in a NameScope that is attached and completed only
 * at the end of BuildLayout.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Styling;
using Material.Icons;
using Material.Icons.Avalonia;
using System;
using System.Linq;
using System.Reactive;
using System.Security.Cryptography;
using IxreZo.Core.Helpers;
using IxreZo.Desktop.Assets.Localizations;
using IxreZo.Desktop.Converters;
using IxreZo.Desktop.Models;
using IxreZo.Desktop.ViewModels;
using LocalizedStrings = IxreZo.Desktop.Assets.Localizations.Resources;

namespace IxreZo.Desktop.Views;

public partial class PurchaseView : UserControl
{
    private const MaterialIconKind FeatureIconKind = MaterialIconKind.ChatRemove;

    /// <summary>
    /// Resolved through AssetLoader from the assembly's embedded resources; a new Bitmap is decoded
    /// from it each time the banner is built.
    /// </summary>
    private const string LimitedTimeOfferBannerUri = "avares://IxreZo.Desktop/Assets/Images/limitedtimeofferbanner.webp";

    private static readonly IBrush WhiteBrush = new ImmutableSolidColorBrush(Colors.White);
    /// <summary>
    /// Alpha 00 makes this fully transparent, so list and item backgrounds draw nothing and only
    /// the card borders show which item is selected.
    /// </summary>
    private static readonly IBrush TransparentWhiteBrush = new ImmutableSolidColorBrush(Color.Parse("#00FFFFFF"));
    private static readonly IBrush FeatureBarBrush = new ImmutableSolidColorBrush(Color.Parse("#FFFBE8"));
    private static readonly IBrush AccentBrush = new ImmutableSolidColorBrush(Color.Parse("#FF8200"));
    private static readonly IBrush FeatureTextBrush = new ImmutableSolidColorBrush(Color.Parse("#888888"));
    private static readonly IBrush TitleBrush = new ImmutableSolidColorBrush(Color.Parse("#333333"));
    private static readonly IBrush DisclaimerBrush = new ImmutableSolidColorBrush(Color.Parse("#666666"));
    private static readonly IBrush CardBorderBrush = new ImmutableSolidColorBrush(Color.Parse("#E5E5E5"));

    private void BuildLayout()
    {
        // Controls created in code are not registered anywhere by default, so this scope is filled
        // by hand, attached to the view and completed only after every registration.
        var nameScope = new NameScope();

        Background = WhiteBrush;
        // Added to the view's resources under this key so that templates inside the view can find
        // the converter by resource lookup.
        Resources.Add("BitmapAssetValueConverter", new BitmapAssetValueConverter());

        var scrollViewer = new ScrollViewer
        {
            Name = "MainScrollViewer",
            Offset = new Vector(0, 0)
        };
        // Setting Name alone does not make the control findable; this registration is what lets a
        // lookup of MainScrollViewer succeed once the scope is attached.
        nameScope.Register("MainScrollViewer", scrollViewer);
        Content = scrollViewer;

        var rootPanel = new StackPanel();
        scrollViewer.Content = rootPanel;

        // A WrapPanel lets the four feature items flow onto extra lines when the view is too
        // narrow to fit them side by side.
        var featurePanel = new WrapPanel { VerticalAlignment = VerticalAlignment.Center };
        // The first item's icon has no left margin; the others get 10 so each icon is spaced away
        // from the previous item's text.
        featurePanel.Children.Add(CreateFeatureItem(LocalizedStrings.PurchaseAdFree_Text, new Thickness(0, 0, 4, 0)));
        featurePanel.Children.Add(CreateFeatureItem(LocalizedStrings.PurchaseGlobalServers_Text, new Thickness(10, 0, 4, 0)));
        featurePanel.Children.Add(CreateFeatureItem(LocalizedStrings.PurchaseHighSpeed_Text, new Thickness(10, 0, 4, 0)));
        featurePanel.Children.Add(CreateFeatureItem(LocalizedStrings.Purchase5Devices_Text, new Thickness(10, 0, 4, 0)));

        rootPanel.Children.Add(new Border
        {
            Background = FeatureBarBrush,
            Margin = new Thickness(0, 0, 0, 20),
            Child = featurePanel
        });

        var contentPanel = new StackPanel { Margin = new Thickness(10, 0, 20, 20) };
        rootPanel.Children.Add(contentPanel);

        contentPanel.Children.Add(CreateOfferBanner());

        contentPanel.Children.Add(new TextBlock
        {
            Text = LocalizedStrings.PurchaseTitle_Text,
            FontSize = 16,
            Margin = new Thickness(0, 0, 0, 15),
            Foreground = TitleBrush
        });

        contentPanel.Children.Add(CreateStepHeader("1", LocalizedStrings.PurchaseSelectPlan_Text));

        // Products pass true, so unselected product cards get a thin grey outline; payment cards
        // pass false and show a border only once selected.
        var productList = CreateOptionList("Products", "SelectedProduct", "product-card", true, new Thickness(0, 0, 0, 20));
        productList.ItemsPanel = CreateProductItemsPanel();
        productList.ItemTemplate = CreateProductItemTemplate();
        contentPanel.Children.Add(productList);

        contentPanel.Children.Add(CreateStepHeader("2", LocalizedStrings.PurchaseSelectPayment_Text));

        contentPanel.Children.Add(new TextBlock
        {
            Text = LocalizedStrings.PurchaseDisclaimer_Text,
            TextWrapping = TextWrapping.Wrap,
            FontSize = 12,
            LineHeight = 18,
            Foreground = DisclaimerBrush,
            Margin = new Thickness(0, 0, 0, 15)
        });

        var paymentList = CreateOptionList("PaymentMethods", "SelectedPaymentMethod", "payment-card", false, new Thickness(0, 0, 0, 15));
        paymentList.ItemsPanel = CreatePaymentItemsPanel();
        paymentList.ItemTemplate = CreatePaymentItemTemplate();
        contentPanel.Children.Add(paymentList);

        // Attached only after the last registration, because Complete finalizes the scope and
        // registrations are expected before it.
        NameScope.SetNameScope(this, nameScope);
        nameScope.Complete();
    }

    /// <summary>
    /// Pairs the accent icon with a small grey label; iconMargin sets the gap before the icon,
    /// which is how BuildLayout spaces the items apart.
    /// </summary>
    private static StackPanel CreateFeatureItem(string text, Thickness iconMargin)
    {
        var panel = new StackPanel { Orientation = Orientation.Horizontal };
        panel.Children.Add(new MaterialIcon
        {
            Kind = FeatureIconKind,
            Width = 12,
            Height = 12,
            Foreground = AccentBrush,
            Margin = iconMargin
        });
        panel.Children.Add(new TextBlock
        {
            Text = text,
            FontSize = 11,
            Foreground = FeatureTextBrush,
            VerticalAlignment = VerticalAlignment.Center
        });
        return panel;
    }

    /// <summary>
    /// Built with its countdown already in place; visibility follows the view model's
    /// IsPromotion flag, so the banner takes no space when the offer is hidden.
    /// </summary>
    private static Border CreateOfferBanner()
    {
        // UniformToFill scales the image to cover the full 60-pixel strip, cropping what
        // overflows, and ClipToBounds keeps the image and countdown inside the rounded border.
        var banner = new Border
        {
            Height = 60,
            CornerRadius = new CornerRadius(10),
            Margin = new Thickness(5, 0, 5, 15),
            ClipToBounds = true,
            Background = new ImageBrush(new Bitmap(AssetLoader.Open(new Uri(LimitedTimeOfferBannerUri))))
            {
                Stretch = Stretch.UniformToFill
            }
        };
        banner.Bind(Visual.IsVisibleProperty, new Binding("IsPromotion"));

        // The 30-pixel left margin shifts the otherwise centered countdown to the right within the
        // banner.
        var countdownPanel = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(30, 0, 0, 0)
        };

        countdownPanel.Children.Add(new TextBlock
        {
            Text = LocalizedStrings.LimitedTimeOffer_Text,
            FontWeight = FontWeight.Bold,
            FontSize = 13,
            Foreground = WhiteBrush,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(0, 0, 10, 0)
        });
        // Four units in the order days, hours, minutes, seconds, with a colon between each pair,
        // so three separators in all.
        countdownPanel.Children.Add(CreateCountdownUnit("PromotionDays", LocalizedStrings.VipDurationDays_Text));
        countdownPanel.Children.Add(CreateCountdownSeparator());
        countdownPanel.Children.Add(CreateCountdownUnit("PromotionHours", LocalizedStrings.VipDurationHours_Text));
        countdownPanel.Children.Add(CreateCountdownSeparator());
        countdownPanel.Children.Add(CreateCountdownUnit("PromotionMinutes", LocalizedStrings.VipDurationMinutes_Text));
        countdownPanel.Children.Add(CreateCountdownSeparator());
        countdownPanel.Children.Add(CreateCountdownUnit("PromotionSeconds", LocalizedStrings.VipDurationSeconds_Text));

        banner.Child = countdownPanel;
        return banner;
    }

    /// <summary>
    /// Stacks a bound numeric value above a fixed localized label; valuePath names the view model
    /// property that supplies the number.
    /// </summary>
    private static StackPanel CreateCountdownUnit(string valuePath, string label)
    {
        var unitPanel = new StackPanel
        {
            Orientation = Orientation.Vertical,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(3, 0, 3, 0)
        };

        var valueText = new TextBlock
        {
            FontWeight = FontWeight.Bold,
            FontSize = 14,
            Foreground = WhiteBrush,
            HorizontalAlignment = HorizontalAlignment.Center
        };
        // D2 pads integers to at least two digits: a bound 7 shows as 07, while 123 keeps all
        // three digits.
        valueText.Bind(TextBlock.TextProperty, new Binding(valuePath) { StringFormat = "{0:D2}" });
        unitPanel.Children.Add(valueText);

        unitPanel.Children.Add(new TextBlock
        {
            Text = label,
            FontWeight = FontWeight.Medium,
            FontSize = 8,
            Foreground = WhiteBrush,
            HorizontalAlignment = HorizontalAlignment.Center
        });
        return unitPanel;
    }

    /// <summary>
    /// The 10-pixel bottom margin raises the colon so it sits level with the larger value digits
    /// rather than centered across value and label.
    /// </summary>
    private static TextBlock CreateCountdownSeparator()
    {
        return new TextBlock
        {
            Text = ":",
            FontWeight = FontWeight.Bold,
            FontSize = 12,
            Foreground = WhiteBrush,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(0, 0, 0, 10)
        };
    }

    /// <summary>
    /// Shows the step number in a 16-by-16 dark badge; a corner radius of 9 exceeds half the side,
    /// so the badge is drawn as a circle.
    /// </summary>
    private static StackPanel CreateStepHeader(string number, string text)
    {
        var header = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Margin = new Thickness(0, 0, 0, 10)
        };
        header.Children.Add(new Border
        {
            Width = 16,
            Height = 16,
            CornerRadius = new CornerRadius(9),
            Background = TitleBrush,
            Child = new TextBlock
            {
                Text = number,
                Foreground = WhiteBrush,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                FontWeight = FontWeight.Bold,
                FontSize = 11
            }
        });
        header.Children.Add(new TextBlock
        {
            Text = text,
            FontWeight = FontWeight.Bold,
            Margin = new Thickness(10, 0, 10, 0),
            VerticalAlignment = VerticalAlignment.Center,
            FontSize = 12,
            Foreground = TitleBrush
        });
        return header;
    }

    /// <summary>
    /// Binds the items and the selection by path against the DataContext; in Avalonia SelectedItem
    /// binds two-way by default, so a click writes the chosen item back. Turning off
    /// AutoScrollToSelectedItem stops a selection from scrolling the list to bring that item into
    /// view.
    /// </summary>
    private static ListBox CreateOptionList(string itemsPath, string selectedPath, string cardClass, bool outlineUnselectedCards, Thickness margin)
    {
        var listBox = new ListBox
        {
            Margin = margin,
            Background = TransparentWhiteBrush,
            BorderThickness = new Thickness(0),
            AutoScrollToSelectedItem = false
        };
        listBox.Bind(ItemsControl.ItemsSourceProperty, new Binding(itemsPath));
        listBox.Bind(SelectingItemsControl.SelectedItemProperty, new Binding(selectedPath));

        // Removes the default item padding and margin and stretches the content, so each card
        // template fills the full item width.
        listBox.Styles.Add(new Style(x => x.OfType<ListBoxItem>())
        {
            Setters =
            {
                new Setter(TemplatedControl.PaddingProperty, new Thickness(0)),
                new Setter(Layoutable.MarginProperty, new Thickness(0)),
                new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch)
            }
        });
        // Overrides the theme's selected and hover highlights on the item's content presenter with
        // transparency, leaving the card border as the only selection cue.
        listBox.Styles.Add(new Style(x => x.OfType<ListBoxItem>().Class(":selected").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
        {
            Setters = { new Setter(ContentPresenter.BackgroundProperty, TransparentWhiteBrush) }
        });
        listBox.Styles.Add(new Style(x => x.OfType<ListBoxItem>().Class(":pointerover").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
        {
            Setters = { new Setter(ContentPresenter.BackgroundProperty, TransparentWhiteBrush) }
        });

        if (outlineUnselectedCards)
        {
            // Matches any Border carrying cardClass inside an item, so the card templates must put
            // that class on their Border for these styles to apply.
            listBox.Styles.Add(new Style(x => x.OfType<ListBoxItem>().Descendant().OfType<Border>().Class(cardClass))
            {
                Setters =
                {
                    new Setter(Border.BorderBrushProperty, CardBorderBrush),
                    new Setter(Border.BorderThicknessProperty, new Thickness(1))
                }
            });
        }

        // Added after the outline style so that, when both match a selected item, this later style
        // wins and the border becomes the 1.5-pixel accent outline.
        listBox.Styles.Add(new Style(x => x.OfType<ListBoxItem>().Class(":selected").Descendant().OfType<Border>().Class(cardClass))
        {
            Setters =
            {
                new Setter(Border.BorderBrushProperty, AccentBrush),
                new Setter(Border.BorderThicknessProperty, new Thickness(1.5))
            }
        });

        return listBox;
    }
}
