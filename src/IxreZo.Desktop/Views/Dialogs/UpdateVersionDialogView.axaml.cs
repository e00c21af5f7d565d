/*
 * Shows the update dialog, whose constructors set a view model holding the version, download URL
 * and force flag, and whose confirm click hands the download to that view model.
 */
using System.Threading.Tasks;
using Avalonia.Interactivity;
using Avalonia.Threading;
using IxreZo.Core.Helpers;
using IxreZo.Core.Models.Data;
using IxreZo.Desktop.ViewModels.Dialogs;

namespace IxreZo.Desktop.Views.Dialogs;

public partial class UpdateVersionDialogView : Controls.Dialogs.WindowDialogControl
{
    /// <summary>
    /// A null download URL becomes an empty string, and a null force flag becomes false.
    /// </summary>
    public UpdateVersionDialogView(AppVersionInfo info) : this(info.NewVersion, info?.DownloadUrl ?? string.Empty, info?.ShouldForceUpdate ?? false)
    {
    }
    
    public UpdateVersionDialogView(string version, string downloadUrl, bool forceUpdate)
    {
        InitializeComponent();
        DataContext = new UpdateVersionDialogViewModel(version, downloadUrl, forceUpdate);
    }

    public override void OnConfirmClick(object sender, RoutedEventArgs e)
    {
        if (DataContext is not UpdateVersionDialogViewModel viewModel)
        {
            return;
        }
        
        LogHelper.Information("Attempting to update to the latest version.");
        
        // The handler returns at once; the download itself runs on the UI thread through the
        // dispatcher.
        Task.Run(() =>
        {
            Dispatcher.UIThread.Post(async () =>
            {
                await viewModel.OnDownloadUpdateAsync();
            });
        });
    }
}
