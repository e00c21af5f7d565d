/*
 * Creates the purchase view's view model and attaches it as the data context before the markup is
 * loaded. The constructor asks App.ServiceProvider for a PurchaseViewModel and falls back to
 * constructing one directly when the provider is null, has no registration, or throws. It then
 * loads the XAML.
 */
using System;
using System.Diagnostics;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Microsoft.Extensions.DependencyInjection;
using ReactiveUI;
using IxreZo.Core.Services.Authentication;
using IxreZo.Desktop.ViewModels;

namespace IxreZo.Desktop.Views;

public partial class PurchaseView : UserControl
{
    /// <summary>
    /// Shared by all instances; each time the template is built, the factory makes a fresh vertical
    /// StackPanel spaced 8 units apart.
    /// </summary>
    private static readonly FuncTemplate<Panel> VerticalItemsPanel = new FuncTemplate<Panel>(() => new StackPanel
    {
        Orientation = Orientation.Vertical,
        Spacing = 8d
    });

    private bool _isInitialized;
    private bool _processingPurchase;
    private readonly PurchaseViewModel _viewModel;

    public PurchaseView()
    {
        try
        {
            // Check if app is initialized before trying to get services
            if (App.ServiceProvider == null)
            {
                Debug.WriteLine("App.ServiceProvider is null in PurchaseView constructor");
                // Initialize with a basic view model to avoid errors
                _viewModel = new PurchaseViewModel();
            }
            else
            {
                // GetService returns null when PurchaseViewModel is not registered, so the
                // fallback still yields a view model.
                _viewModel = App.ServiceProvider.GetService<PurchaseViewModel>() ?? new PurchaseViewModel();
            }

            DataContext = _viewModel;
        }
        catch (Exception ex)
        {
            Debug.WriteLine($"Failed to initialize PurchaseView: {ex.Message}");
            // Still create a basic view model to avoid null reference exceptions
            _viewModel = new PurchaseViewModel();
            DataContext = _viewModel;
        }

        // This runs after DataContext is set, so markup bindings find the view model as soon as it
        // loads.
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
