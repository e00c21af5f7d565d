using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Avalonia;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.VisualTree;
using DialogHostAvalonia;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using IxreZo.Core.Models.Data;
using IxreZo.Desktop.Controls;
using IxreZo.Desktop.Controls.Dialogs;
using IxreZo.Desktop.States;

namespace IxreZo.Desktop.Views.Dialogs;

/// <summary>
/// Represents the view for the unbind device dialog.
/// </summary>
public partial class UnBindDeviceDialogView : WindowDialogControl
{
    private readonly IWindowState _windowState;
    private readonly DeviceItem _deviceItem;
    /// <summary>
    /// Initializes a new instance of the <see cref="UnBindDeviceDialogView"/> class.
    /// </summary>
    /// <param name="windowState">The window state manager.</param>
    /// <param name="deviceItem">The device to unbind.</param>
    public UnBindDeviceDialogView(IWindowState windowState, DeviceItem deviceItem)
    {
        _windowState = windowState ?? throw new ArgumentNullException(nameof(windowState));
        // The device is stored so that it can be handed to the view model created below.
        _deviceItem = deviceItem ?? throw new ArgumentNullException(nameof(deviceItem));


        InitializeComponent();

        
        // Initialize DataContext from DI
        // Get services safely with explicit null check
        if (App.Services != null)
        {
            // GetRequiredService throws if the view model is not registered. When App.Services is
            // null, DataContext stays unset and confirming does nothing.
            var viewModel = App.Services.GetRequiredService<ViewModels.Dialogs.UnBindDeviceDialogViewModel>();                
            // Device is set before the view model becomes the DataContext, so bindings first see
            // it with the device already filled in.
            viewModel.Device = _deviceItem;
            DataContext = viewModel;
        }

    }

    /// <summary>
    /// Handles the confirm action for the dialog.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The event arguments.</param>
    public override void OnConfirmClick(object? sender, RoutedEventArgs e)
    {
        // This dialog does not close itself here; closing is left to the view model's
        // OnConfirmClickAsync, or the dialog stays open.
        if (DataContext is ViewModels.Dialogs.UnBindDeviceDialogViewModel viewModel)
        {
            viewModel.OnConfirmClickAsync();
        }
    }

    
    /// <summary>
    /// Converter for multi-bind in XAML: Parameter == false && OtherBool == true.
    /// </summary>
    public class MultiBoolConverter
    {
        public object? Convert(object?[] values, Type targetType, object? parameter, CultureInfo culture)
        {
            // Needs at least two values. Only boxed true counts as true, so (false, true) gives
            // true and (null, true) gives false.
            var param = values[0] is true;
            var other = values[1] is true;
            return !param && other;
        }

        public object?[] ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo culture)
        {
            // The conversion is one-way only.
            throw new NotSupportedException();
        }
    }
    
}
