/*
 * Builds, in code, the list entry for one payment method in the purchase view. A single-cell root
 * Grid holds two Borders: a compact 48-high card and an expanded card. Each card's visibility is
 * bound to the owning ListBoxItem's IsSelected, negated for the compact card, so selecting an item
 * swaps one card for the other. Icon and title bind to the item's own DataContext. The order
 * summary, voucher link, total and pay command reach past it to the enclosing UserControl's
 * DataContext through ViewModelBinding.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Presenters;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Material.Icons;
using Material.Icons.Avalonia;
using IxreZo.Desktop.Assets.Localizations;
using LocalizedStrings = IxreZo.Desktop.Assets.Localizations.Resources;
namespace IxreZo.Desktop.Views;
public partial class PurchaseView : UserControl
{
	private partial class PaymentCardTemplate
	{
		/// <summary>
		/// Builds the content for one payment method in a ListBox. The item's DataContext is the
		/// payment method, which supplies Title, IconPath and IsSvg. SelectedProduct,
		/// CurrentCurrencySuffix and the commands come from the view model through ViewModelBinding.
		/// </summary>
		public static Control Build(IServiceProvider serviceProvider)
		{
			// Binds to the nearest ListBoxItem ancestor instead of the DataContext, so the cards
			// follow the item's selection. A path with a leading "!", as in "!IsSelected", is
			// negated by Avalonia's binding parser, which makes the two cards complementary.
			Binding ListBoxItemBinding(string path) => new Binding(path)
			{
				RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(ListBoxItem) }
			};

			// Prefixes "DataContext." and looks for the nearest UserControl ancestor in the logical
			// tree, which the Runs below belong to as well as the controls. That lets
			// paths reach the view model past the item's own DataContext. A UserControl nested
			// between this item and the view would capture these bindings instead.
			Binding ViewModelBinding(string path) => new Binding("DataContext." + path)
			{
				RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl), Tree = TreeType.Logical }
			};

			// A new converter on each call, from the view's own converter builder.
			IValueConverter BitmapAssetConverter() =>
				CreateBitmapAssetConverter();

			// The Grid has no row or column definitions, so both cards share one cell. A child
			// with IsVisible false takes no layout space, so the Grid's height follows whichever
			// card is showing: 48 for the compact card, or the expanded card's content height.
			Grid root = new Grid();

			// Collapsed card with a fixed height of 48. Both the Image and the Svg bind IconPath,
			// and IsSvg decides which one is shown. The same pair is repeated in the header.
			Border unselectedCard = new Border
			{
				Classes = { "payment-card-unselected" },
				[!Visual.IsVisibleProperty] = ListBoxItemBinding("!IsSelected"),
				CornerRadius = new CornerRadius(8),
				BorderThickness = new Thickness(1),
				BorderBrush = CardBorderBrush,
				Background = WhiteBrush,
				Height = 48,
				Child = new StackPanel
				{
					Orientation = Orientation.Horizontal,
					Margin = new Thickness(15, 0, 15, 0),
					Children =
					{
						new MaterialIcon
						{
							// The empty circle shows the unselected state. The expanded header
							// uses a filled check circle in the same position.
							Kind = MaterialIconKind.CheckboxBlankCircleOutline,
							Width = 20,
							Height = 20,
							Foreground = new ImmutableSolidColorBrush(0xFFCCCCCC),
							Margin = new Thickness(0, 0, 12, 0)
						},
						new Image
						{
							[!Image.SourceProperty] = new Binding("IconPath") { Converter = BitmapAssetConverter() },
							Width = 20,
							Height = 20,
							Margin = new Thickness(0, 0, 12, 0),
							[!Visual.IsVisibleProperty] = new Binding("!IsSvg")
						},
						new Avalonia.Svg.Skia.Svg(serviceProvider)
						{
							[!Avalonia.Svg.Skia.Svg.PathProperty] = new Binding("IconPath"),
							Width = 20,
							Height = 20,
							Margin = new Thickness(0, 0, 12, 0),
							[!Visual.IsVisibleProperty] = new Binding("IsSvg")
						},
						new TextBlock
						{
							[!TextBlock.TextProperty] = new Binding("Title"),
							VerticalAlignment = VerticalAlignment.Center,
							FontSize = 13,
							FontWeight = FontWeight.Medium,
							Foreground = TitleBrush
						}
					}
				}
			};
			// In a single-cell Grid, later children are drawn on top. The selected card is added
			// after this one, so it would cover this card if both were ever visible.
			root.Children.Add(unselectedCard);

			// The top corners use radius 7 inside the card's radius-8 border with its 1-pixel
			// thickness, so the accent fill stays within the rounded outline. The header is not
			// added to root; it becomes the first child of the selected card's StackPanel.
			Border header = new Border
			{
				Background = AccentBrush,
				CornerRadius = new CornerRadius(7, 7, 0, 0),
				Height = 30,
				Child = new StackPanel
				{
					Orientation = Orientation.Horizontal,
					Margin = new Thickness(15, 0, 15, 0),
					Children =
					{
						new MaterialIcon
						{
							// The icon, image/svg pair and title keep the same order and spacing
							// as the compact row, drawn in white on the accent background. The row
							// therefore looks like the collapsed card turning into a header.
							Kind = MaterialIconKind.CheckCircle,
							Width = 20,
							Height = 20,
							Foreground = WhiteBrush,
							Margin = new Thickness(0, 0, 12, 0)
						},
						new Image
						{
							[!Image.SourceProperty] = new Binding("IconPath") { Converter = BitmapAssetConverter() },
							Width = 20,
							Height = 20,
							Margin = new Thickness(0, 0, 12, 0),
							[!Visual.IsVisibleProperty] = new Binding("!IsSvg")
						},
						new Avalonia.Svg.Skia.Svg(serviceProvider)
						{
							[!Avalonia.Svg.Skia.Svg.PathProperty] = new Binding("IconPath"),
							Width = 20,
							Height = 20,
							Margin = new Thickness(0, 0, 12, 0),
							[!Visual.IsVisibleProperty] = new Binding("IsSvg")
						},
						new TextBlock
						{
							[!TextBlock.TextProperty] = new Binding("Title"),
							VerticalAlignment = VerticalAlignment.Center,
							FontSize = 13,
							FontWeight = FontWeight.Medium,
							Foreground = WhiteBrush
						}
					}
				}
			};

			// MinHeight 0 and a
			// NaN height let the button size to its content. Column 1 stacks three texts in the
			// same cell, shown by HasVoucherApplied, PurchaseSelectVoucher and ShowVoucherWarning. If more than
			// one of these is true at once, the texts overlap.
			Button voucherButton = new Button
			{
				Classes = { "btn-transparent" },
				[!Button.CommandProperty] = ViewModelBinding("GoToVouchersCommand"),
				Padding = new Thickness(0),
				Margin = new Thickness(0),
				MinHeight = 0,
				Height = double.NaN,
				Background = TransparentWhiteBrush,
				HorizontalAlignment = HorizontalAlignment.Right,
				Cursor = new Cursor(StandardCursorType.Hand),
				Content = new Grid
				{
					ColumnDefinitions = new ColumnDefinitions("Auto,*"),
					HorizontalAlignment = HorizontalAlignment.Right,
					Children =
					{
						new MaterialIcon
						{
							// Column 0 is Auto, so the icon keeps its 14-pixel width plus its
							// 4-pixel right margin. The Grid is right-aligned and sizes to its
							// content, which keeps the label column only as wide as its widest
							// visible text.
							[Grid.ColumnProperty] = 0,
							Kind = MaterialIconKind.TicketPercentOutline,
							Width = 14,
							Height = 14,
							Foreground = AccentBrush,
							Margin = new Thickness(0, 0, 4, 0),
							VerticalAlignment = VerticalAlignment.Center
						},
						new TextBlock
						{
							[Grid.ColumnProperty] = 1,
							[!Visual.IsVisibleProperty] = ViewModelBinding("SelectedProduct.HasVoucherApplied"),
							[!TextBlock.TextProperty] = ViewModelBinding("SelectedProduct.FormattedAppliedVoucherAmount"),
							FontSize = 12,
							Foreground = AccentBrush,
							VerticalAlignment = VerticalAlignment.Center
						},
						new TextBlock
						{
							[Grid.ColumnProperty] = 1,
							Text = LocalizedStrings.PurchaseSelectVoucher_Text,
							[!Visual.IsVisibleProperty] = ViewModelBinding("SelectedProduct.PurchaseSelectVoucher"),
							FontSize = 12,
							Foreground = AccentBrush,
							VerticalAlignment = VerticalAlignment.Center
						},
						new TextBlock
						{
							[Grid.ColumnProperty] = 1,
							Text = LocalizedStrings.VoucherRejectDesc_Text,
							[!Visual.IsVisibleProperty] = ViewModelBinding("SelectedProduct.ShowVoucherWarning"),
							FontSize = 11,
							Foreground = AccentBrush,
							TextWrapping = TextWrapping.Wrap,
							TextAlignment = TextAlignment.Left,
							VerticalAlignment = VerticalAlignment.Center
						}
					}
				}
			};

			// Row 0 holds the plan and price, row 1 the discount badge and amount, and row 2 the
			// voucher picker across both columns. Both row-1 elements follow IsPromotion, so with
			// no discount that Auto row, including its top margin, collapses to zero height.
			Grid summaryGrid = new Grid
			{
				ColumnDefinitions = new ColumnDefinitions("Auto,*"),
				RowDefinitions = new RowDefinitions("Auto,Auto,Auto"),
				Children =
				{
					new TextBlock
					{
						// The plan name sits left in column 0, and the price is right-aligned in
						// the star column. A long name therefore narrows the space left for the
						// price.
						[Grid.RowProperty] = 0,
						[Grid.ColumnProperty] = 0,
						[!TextBlock.TextProperty] = ViewModelBinding("SelectedProduct.DisplayName"),
						FontSize = 13,
						Foreground = TitleBrush
					},
					new StackPanel
					{
						[Grid.RowProperty] = 0,
						[Grid.ColumnProperty] = 1,
						HorizontalAlignment = HorizontalAlignment.Right,
						Spacing = 6,
						Children =
						{
							new TextBlock
							{
								// The price and the currency suffix are separate Runs joined by a
								// literal " ", which the inline collection adds as its own Run.
								// The text reads as price, space, suffix, and either binding can
								// update on its own.
								FontSize = 13,
								Foreground = TitleBrush,
								HorizontalAlignment = HorizontalAlignment.Right,
								Inlines =
								{
									new Run { [!Run.TextProperty] = ViewModelBinding("SelectedProduct.CheckoutFormattedOriginalPrice") },
									" ",
									new Run { [!Run.TextProperty] = ViewModelBinding("CurrentCurrencySuffix") }
								}
							}
						}
					},
					new Border
					{
						[Grid.RowProperty] = 1,
						[Grid.ColumnProperty] = 0,
						[!Visual.IsVisibleProperty] = ViewModelBinding("SelectedProduct.IsPromotion"),
						Background = new ImmutableSolidColorBrush(0x2BFF0000),
						CornerRadius = new CornerRadius(10),
						Padding = new Thickness(8, 3, 8, 3),
						Margin = new Thickness(0, 5, 0, 0),
						HorizontalAlignment = HorizontalAlignment.Left,
						VerticalAlignment = VerticalAlignment.Top,
						Child = new TextBlock
						{
							[!TextBlock.TextProperty] = ViewModelBinding("SelectedProduct.PromotionDiscountPercentageText"),
							FontSize = 10,
							Foreground = new ImmutableSolidColorBrush(0xFFFF0000)
						}
					},
					new StackPanel
					{
						[Grid.RowProperty] = 1,
						[Grid.ColumnProperty] = 1,
						Orientation = Orientation.Horizontal,
						HorizontalAlignment = HorizontalAlignment.Right,
						Margin = new Thickness(0, 5, 0, 0),
						[!Visual.IsVisibleProperty] = ViewModelBinding("SelectedProduct.IsPromotion"),
						Children =
						{
							new TextBlock
							{
								// The discount amount and the suffix are two TextBlocks in a
								// horizontal StackPanel, not Runs. The gap between them comes from
								// the 4-pixel left margin on the suffix, not from a space
								// character.
								[!TextBlock.TextProperty] = ViewModelBinding("SelectedProduct.FormattedCheckoutPromotionDiscountAmount"),
								FontSize = 12,
								Foreground = TitleBrush
							},
							new TextBlock
							{
								[!TextBlock.TextProperty] = ViewModelBinding("CurrentCurrencySuffix"),
								FontSize = 12,
								Foreground = TitleBrush,
								Margin = new Thickness(4, 0, 0, 0)
							}
						}
					},
					new StackPanel
					{
						[Grid.RowProperty] = 2,
						[Grid.ColumnProperty] = 0,
						[Grid.ColumnSpanProperty] = 2,
						HorizontalAlignment = HorizontalAlignment.Right,
						Margin = new Thickness(0, 5, 0, 0),
						Children = { voucherButton }
					}
				}
			};

			// Only columns 0 and 1 receive children. The label takes its natural width, and the
			// star column gives the right-aligned amount the remaining width, so the total lines
			// up with the prices in the summary grid above.
			Grid totalGrid = new Grid
			{
				ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto"),
				Margin = new Thickness(0, 5, 0, 0),
				Children =
				{
					new TextBlock
					{
						// The label is bold at size 14, the same size as the amount beside it, so
						// both sit on one visual baseline row.
						[Grid.ColumnProperty] = 0,
						Text = LocalizedStrings.PurchaseTotal_Text,
						FontSize = 14,
						FontWeight = FontWeight.Bold,
						Foreground = TitleBrush
					},
					new StackPanel
					{
						[Grid.ColumnProperty] = 1,
						Orientation = Orientation.Horizontal,
						HorizontalAlignment = HorizontalAlignment.Right,
						VerticalAlignment = VerticalAlignment.Center,
						Children =
						{
							new TextBlock
							{
								// The pay label is followed by three single spaces: two string
								// inlines and one Run holding " ". Then come the bound discounted
								// price, another space and the currency suffix. The spacing
								// therefore depends on how many of these separator inlines there
								// are.
								FontSize = 14,
								Foreground = TitleBrush,
								Inlines =
								{
									new Run { Text = LocalizedStrings.PurchasePay_Text },
									" ",
									new Run { Text = " " },
									" ",
									new Run { [!Run.TextProperty] = ViewModelBinding("SelectedProduct.CheckoutFormattedDiscountedPrice") },
									" ",
									new Run { [!Run.TextProperty] = ViewModelBinding("CurrentCurrencySuffix") }
								}
							}
						}
					}
				}
			};

			// Uses the same PurchasePay_Text as the total row. CreateOrderCommand is bound through
			// the view model, so the button's enabled state follows the command's CanExecute. It
			// stretches between 20-pixel side margins at a fixed height of 32 with fully rounded
			// ends.
			Button payButton = new Button
			{
				Content = LocalizedStrings.PurchasePay_Text,
				[!Button.CommandProperty] = ViewModelBinding("CreateOrderCommand"),
				Margin = new Thickness(20, 0, 20, 0),
				HorizontalAlignment = HorizontalAlignment.Stretch,
				HorizontalContentAlignment = HorizontalAlignment.Center,
				Height = 32,
				CornerRadius = new CornerRadius(20),
				Background = AccentBrush,
				Foreground = WhiteBrush,
				FontSize = 15,
				FontWeight = FontWeight.SemiBold,
				Styles =
				{
					new Style(x => x.OfType<Button>().Class(":pointerover").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
					{
						// The selectors target PART_ContentPresenter inside the button template,
						// which is where theme state styles paint the background. Setting
						// Background on the Button alone would not change the hover and pressed
						// colors; these styles apply to this button only.
						Setters = { new Setter(ContentPresenter.BackgroundProperty, new ImmutableSolidColorBrush(0xFFE67500)) }
					},
					new Style(x => x.OfType<Button>().Class(":pressed").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
					{
						Setters = { new Setter(ContentPresenter.BackgroundProperty, new ImmutableSolidColorBrush(0xFFCC6800)) }
					}
				}
			};

			// This card has no fixed height and grows with its content. Under the header, a
			// 15-pixel padded column holds the heading, summary, total and pay button, separated
			// by 1-pixel divider Borders whose margins set the vertical spacing.
			Border selectedCard = new Border
			{
				Classes = { "payment-card-selected" },
				[!Visual.IsVisibleProperty] = ListBoxItemBinding("IsSelected"),
				CornerRadius = new CornerRadius(8),
				BorderThickness = new Thickness(1),
				BorderBrush = AccentBrush,
				Background = WhiteBrush,
				Child = new StackPanel
				{
					Children =
					{
						header,
						new StackPanel
						{
							Margin = new Thickness(15),
							Children =
							{
								new TextBlock
								{
									// LocalizedStrings texts are assigned once, when this content is
									// built, not bound. A culture change afterwards does not
									// update them until the content is rebuilt. The same applies
									// to the other LocalizedStrings texts here.
									Text = LocalizedStrings.PurchaseOrderSummary_Text,
									FontSize = 14,
									FontWeight = FontWeight.Bold,
									Foreground = TitleBrush,
									Margin = new Thickness(0, 0, 0, 10)
								},
								new Border
								{
									Height = 1,
									Background = new ImmutableSolidColorBrush(0xFFF0F0F0),
									Margin = new Thickness(0, 0, 0, 10)
								},
								summaryGrid,
								new Border
								{
									Height = 1,
									Background = new ImmutableSolidColorBrush(0xFFF0F0F0),
									Margin = new Thickness(0, 10, 0, 10)
								},
								totalGrid,
								new Border
								{
									Height = 1,
									Background = new ImmutableSolidColorBrush(0xFFF0F0F0),
									Margin = new Thickness(0, 10, 0, 15)
								},
								payButton
							}
						}
					}
				}
			};
			// Added last, so it draws above the compact card in the shared cell.
			root.Children.Add(selectedCard);

			// Each call returns a new control tree with its own converter instances. Nothing built
			// here is reused between items except what the shared brush members return.
			return root;
		}
	}
}
