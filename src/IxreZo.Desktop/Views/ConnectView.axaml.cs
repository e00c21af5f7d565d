using System;
using Avalonia.Controls;
using Microsoft.Extensions.DependencyInjection;
using IxreZo.Desktop.ViewModels.Common.VipDuration;

namespace IxreZo.Desktop.Views;

public partial class ConnectView : UserControl
{
    public ConnectView()
    {
        InitializeComponent();
        // The VIP duration's view model takes this page's view model, so it is resolved here
        // rather than handed down through it.
        VipDurationHost.DataContext = App.Services?.GetService<VipDurationViewModel>();
    }
}
