using System;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Markup.Xaml;
using IxreZo.Desktop.ViewModels;

namespace IxreZo.Desktop.Views;

public partial class PurchaseView : UserControl
{

   public PurchaseView()
    {
        InitializeComponent();

        // 订阅视图加载事件
        this.AttachedToVisualTree += (s, e) =>
        {
            // Runs on every attach, so a screen shown again starts at the top rather than where it
            // was left; lookup can return null if the XAML has no control with this name.
            var scrollViewer = this.FindControl<ScrollViewer>("MainScrollViewer");
            if (scrollViewer != null)
            {
                scrollViewer.Offset = new Avalonia.Vector(0, 0);
            }
            
            if (DataContext is ViewModels.PurchaseViewModel viewModel)
            {
                viewModel.OnNavigatedTo();
            }
        };

        // 订阅视图隐藏事件
        this.DetachedFromVisualTree += (s, e) =>
        {
            // DataContext is read at detach time, so if it was replaced while shown, the newer
            // view model gets OnNavigatedFrom.
            if (DataContext is ViewModels.PurchaseViewModel viewModel)
            {
                viewModel.OnNavigatedFrom();
            }
        };
    }

    /// <summary>
    /// The page has no XAML: its layout is built in code (PurchaseView.Layout), with the product
    /// card (PurchaseView.ProductCard) and the payment card (PurchaseView.PaymentCard) as item
    /// templates.
    /// </summary>
    private void InitializeComponent()
    {
        BuildLayout();
    }

    private static ITemplate<Panel> CreateProductItemsPanel() => new FuncTemplate<Panel>(() => new StackPanel { Spacing = 8d });

    private static ITemplate<Panel> CreatePaymentItemsPanel() => new FuncTemplate<Panel>(() => new StackPanel { Spacing = 8d });

    private IDataTemplate CreateProductItemTemplate() => new FuncDataTemplate<ProductViewModel>((_, _) => BuildProductCard());

    private static IDataTemplate CreatePaymentItemTemplate() =>
        new FuncDataTemplate<PaymentMethodViewModel>((_, _) => PaymentCardTemplate.Build(new AssetUriContext()));

    /// <summary>
    /// The service provider the payment card's Svg reads its base address from.
    /// </summary>
    private sealed class AssetUriContext : IServiceProvider, IUriContext
    {
        public Uri BaseUri { get; set; } = new Uri("avares://IxreZo.Desktop/");

        public object? GetService(Type serviceType) => serviceType == typeof(IUriContext) ? this : null;
    }
}
