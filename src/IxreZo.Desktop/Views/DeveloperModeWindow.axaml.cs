/*
 * Keeps at most one developer-mode window open, built by the static Open method, which gets its
 * view model from the app's service provider and disposes of it when the window closes. The
 * constructor gives every list control a row template. The click handlers pass copy requests, with
 * the window, to the view model, and one handler toggles pausing of the sing-box log.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Interactivity;
using Microsoft.Extensions.DependencyInjection;
using IxreZo.Desktop.ViewModels;

namespace IxreZo.Desktop.Views;

public partial class DeveloperModeWindow : Window
{
    /// <summary>
    /// Lets Open reuse the open window. It is cleared on close, so the next Open builds a new one.
    /// </summary>
    private static DeveloperModeWindow? _instance;

    public DeveloperModeWindow()
    {
        InitializeComponent();

        // The row templates built in code (the other DeveloperModeWindow pieces), one per list.
        GrpcList.ItemTemplate = GrpcItemTemplate;
        AppLogList.ItemTemplate = LogItemTemplate;
        SingBoxLogList.ItemTemplate = SingBoxLogItemTemplate;
        // Both lambda parameters are discarded, so the row is built without looking at the item.
        OutboundList.ItemTemplate = new FuncDataTemplate<object>((_, _) => BuildOutboundRow());
        ConnectionList.ItemTemplate = new FuncDataTemplate<object>((_, _) => BuildConnectionRow());
        RuleSetList.ItemTemplate = new FuncDataTemplate<object>((_, _) => RowTemplates.BuildRuleSetRow(null));
        RuleSetDownloadList.ItemTemplate = new FuncDataTemplate<object>((_, _) => RuleSetDownloadRowTemplate.Build());
        DeviceInfoList.ItemTemplate = new FuncDataTemplate<object>((_, _) => RowTemplates.BuildDeviceInfoRow(null));
        ApiUrlList.ItemTemplate = new FuncDataTemplate<object>((_, _) => RowTemplates.BuildApiUrlRow(null));
    }

    public static void Open(Window owner)
    {
        // A second call while the window is open only brings that window to the front, and its
        // owner is left unchanged.
        if (_instance is not null)
        {
            _instance.Activate();
            return;
        }

        // GetRequiredService throws when the view model isn't registered, so null here only means
        // App.Services is null, and then nothing opens.
        var viewModel = App.Services?.GetRequiredService<DeveloperModeViewModel>();
        if (viewModel is null)
        {
            return;
        }

        _instance = new DeveloperModeWindow
        {
            DataContext = viewModel
        };
        // Ties the view model's lifetime to this window.
        _instance.Closed += (_, _) =>
        {
            viewModel.Dispose();
            _instance = null;
        };
        _instance.Show(owner);
    }

    /// <summary>
    /// Null when DataContext holds anything else, and then every handler does nothing.
    /// </summary>
    private DeveloperModeViewModel? ViewModel => DataContext as DeveloperModeViewModel;

    private void OnCopyConfigClicked(object? sender, RoutedEventArgs e)
    {
        ViewModel?.CopyConfigAsync(this);
    }

    private void OnCopyRequestClicked(object? sender, RoutedEventArgs e)
    {
        ViewModel?.CopyRequestAsync(this);
    }

    private void OnCopyResponseClicked(object? sender, RoutedEventArgs e)
    {
        ViewModel?.CopyResponseAsync(this);
    }

    private void OnCopyAppLogClicked(object? sender, RoutedEventArgs e)
    {
        ViewModel?.CopyAppLogAsync(this);
    }

    private void OnCopySingBoxLogClicked(object? sender, RoutedEventArgs e)
    {
        ViewModel?.CopySingBoxLogAsync(this);
    }

    private void OnCopyRuleSetLogClicked(object? sender, RoutedEventArgs e)
    {
        ViewModel?.CopyRuleSetLogAsync(this);
    }

    private void OnCopyDeviceInfoClicked(object? sender, RoutedEventArgs e)
    {
        ViewModel?.CopyDeviceInfoAsync(this);
    }

    private void OnCopyConnectionLogClicked(object? sender, RoutedEventArgs e)
    {
        ViewModel?.CopyConnectionLogAsync(this);
    }

    private void OnToggleSingBoxPauseClicked(object? sender, RoutedEventArgs e)
    {
        if (ViewModel is { } vm)
        {
            // Flips the flag, so the same button both pauses and resumes.
            vm.IsSingBoxLogPaused = !vm.IsSingBoxLogPaused;
        }
    }
}
