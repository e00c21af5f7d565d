/*
 * Code-behind for a referral page: two click handlers take the ReferFriendsViewModel from
 * DataContext and the hosting Window, then pass the window to a view model copy method; if either
 * is missing, the click does nothing.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using IxreZo.Desktop.ViewModels.Pages.Account;

namespace IxreZo.Desktop.Views.Pages.Account;

public partial class ReferFriendsView : UserControl
{
    public ReferFriendsView()
    {
        InitializeComponent();
    }

    private async void OnCopyCodeClicked(object? sender, RoutedEventArgs e)
    {
        if (DataContext is not ReferFriendsViewModel vm) return;
        // A null top level (control not attached) or a non-Window root ends the handler.
        if (TopLevel.GetTopLevel(this) is not Window window) return;
        // Exceptions from this awaited call are not caught inside an async void handler.
        await vm.CopyReferralCodeAsync(window);
    }

    private async void OnReferNowClicked(object? sender, RoutedEventArgs e)
    {
        if (DataContext is not ReferFriendsViewModel vm) return;
        if (TopLevel.GetTopLevel(this) is not Window window) return;
        await vm.CopyShareMessageAsync(window);
    }
}
