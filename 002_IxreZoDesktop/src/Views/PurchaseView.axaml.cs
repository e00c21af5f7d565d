using Avalonia.Controls;
using Avalonia.Markup.Xaml;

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

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
