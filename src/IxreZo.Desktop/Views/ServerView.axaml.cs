/*
 * Drives a node list view whose DataContext is a ServerViewModel. When that context is set, it may
 * start loading nodes, ties the refresh button and icon to the refresh state, and gives the view
 * model two scroll callbacks. The save and restore callbacks share two captured locals, so
 * SaveScrollPosition must run before RestoreScrollPosition for a restore to move anything. When
 * the control leaves the visual tree, the view model is told to clean up.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Threading;
using Avalonia.VisualTree;
using ReactiveUI;
using IxreZo.Core.Helpers;
using IxreZo.Desktop.ViewModels;

namespace IxreZo.Desktop.Views
{
    public partial class ServerView : UserControl
    {
        public ServerView()
        {
            InitializeComponent();
            // Hooks cleanup to detachment, so leaving the visual tree calls the view model's
            // CleanUp.
            DetachedFromVisualTree += OnDetachedFromVisualTree;
            
            // WhenAnyValue emits the current DataContext and then each change, so every
            // ServerViewModel assigned gets its own subscriptions and its own captured scroll
            // state.
            this.WhenAnyValue(v => v.DataContext)
                .Subscribe(context =>
                {
                    // A null context or any other type is ignored, with no subscriptions or
                    // callbacks set up.
                    if (context is not ServerViewModel serverViewModel)
                        return;

                    // Showing the page loads the nodes (after sign-in the list is still empty),
                    // unless a caller asked to skip the next load.
                    if (serverViewModel.StateManager.ServerState.SuppressAutoLoadOnce)
                        serverViewModel.StateManager.ServerState.SuppressAutoLoadOnce = false;
                    else if (serverViewModel.StateManager.UserState.IsAuthenticated)
                        serverViewModel.InitializeNodesAsync().ContinueWith(
                            t => LogHelper.Error($"Loading nodes failed: {t.Exception?.InnerException?.Message}"), TaskContinuationOptions.OnlyOnFaulted);
                    
                    // While refreshing, the icon gets the spinning class and the button is
                    // disabled, which blocks a second refresh from the button.
                    serverViewModel.WhenAnyValue(vm => vm.StateManager.ServerState.IsRefreshing)
                        .Subscribe(isRefreshing =>
                        {
                            if (isRefreshing)
                            {
                                RefreshIcon.Classes.Add("animate-spin");
                                RefreshButton.IsEnabled = false;
                            }
                            else
                            {
                                RefreshIcon.Classes.Remove("animate-spin");
                                RefreshButton.IsEnabled = true;
                            }
                        });
                    
                    // SaveScrollPosition
                    string? savedCountryContext = null;
                    // Shared by both closures below; null and -1 mean no position is saved.
                    int savedCountryIndex = -1;

                    serverViewModel.SaveScrollPosition = () =>
                    {
                        var scrollViewer = NodeListBox?.GetVisualDescendants().OfType<ScrollViewer>().FirstOrDefault();
                        if (scrollViewer == null) return;
                        
                        var nodes = NodeListBox?.Items;
                        if (nodes == null) return;
                        
                        double currentOffset = scrollViewer.Offset.Y;
                        // Rows are assumed to be exactly 50 pixels tall, and every offset here and
                        // in the restore callback is derived from that height.
                        int itemHeight = 50;

                        // For example, an offset of 125 with a 300-pixel viewport gives
                        // firstVisible = ceil(2.5) = 3 and visibleCount = 425 / 50 = 8.
                        int firstVisible = (int)Math.Ceiling(currentOffset / itemHeight);

                        int visibleCount = (int)((currentOffset + scrollViewer.Bounds.Height) / itemHeight);
                        int lastVisible = visibleCount;
                        
                        var nodeArray = serverViewModel.StateManager.ServerState.Nodes;
                        
                        int indexInView = -1;
                        // When the last visible row reaches or passes the end of the list, the
                        // list counts as scrolled to the bottom and the last node is used as the
                        // reference. With 8 nodes and lastVisible 8, the reference index is 7.
                        if (lastVisible >= nodeArray.Count || lastVisible - 1 == nodeArray.Count)
                        {
                            indexInView = nodeArray.Count - 1;
                        }
                        else
                        {
                            indexInView = firstVisible;
                        }

                        if (nodeArray.Count > 0 && indexInView < nodeArray.Count)
                        {
                            // Clamps the index into range before reading the node.
                            var referenceNode = nodeArray[Math.Max(0, Math.Min(indexInView, nodeArray.Count - 1))];
                            savedCountryContext = referenceNode.Country;
                            // Saves the first non-server entry of the reference node's country,
                            // not the visible row itself, so the anchor is the start of that
                            // country's group.
                            savedCountryIndex = nodeArray.ToList().FindIndex(n => n.Country == referenceNode.Country && !n.IsServer);
                        }
                    };

                    serverViewModel.RestoreScrollPosition = () =>
                    {
                        if (string.IsNullOrEmpty(savedCountryContext) || savedCountryIndex == -1) return;
                        
                        var scrollViewer = NodeListBox?.GetVisualDescendants().OfType<ScrollViewer>().FirstOrDefault();
                        if (scrollViewer == null) return;

                        var nodes = serverViewModel.StateManager.ServerState.Nodes;
                        // Looks up the country again in the current list, so the scroll follows
                        // that country's group even if the list was reordered or resized.
                        var newIndex = nodes.ToList().FindIndex(n => n.Country == savedCountryContext && !n.IsServer);
                        
                        if (newIndex >= 0)
                        {
                            const int itemHeight = 50;
                            // For example, a newIndex of 4 scrolls to an offset of 200.
                            double targetOffset = newIndex * itemHeight;

                            // Defer via Dispatcher to apply scroll AFTER Avalonia completes layout
                            Dispatcher.UIThread.Post(() =>
                            {
                                scrollViewer.Offset = new Avalonia.Vector(0, targetOffset);
                            }, DispatcherPriority.Background);
                        }

                        // Clears the saved state, so a later restore with no new save does
                        // nothing.
                        savedCountryContext = null;
                        savedCountryIndex = -1;
                    };
                });
        }
        
        private void OnDetachedFromVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
        {
            // CleanUp is called only when the context is a ServerViewModel.
            if (DataContext is ServerViewModel vm)
            {
                vm.CleanUp();
            }
        }
    }
}
