/*
 * Backs the update dialog: it holds the offered version, download URL and force flag, and streams
 * the installer into a temporary file while reporting whole-percent progress. After the download
 * on macOS, it launches a companion watcher process with the file path and then exits the app. On
 * other systems it starts the downloaded file directly. Network, timeout and file errors are
 * logged and swallowed, leaving the dialog open.
 */
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using ReactiveUI;
using System.Net.Http;
using System.IO;
using System;
using IxreZo.Core.Constants;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;

namespace IxreZo.Desktop.ViewModels.Dialogs;

public class UpdateVersionDialogViewModel : ViewModelBase
{
    private bool _forceUpdate;
    private double _downloadProgress;
    private bool _hasStartedDownloading;
    private string _version = string.Empty;
    private string _downloadUrl = string.Empty;
    
    public UpdateVersionDialogViewModel(string version, string downloadUrl, bool forceUpdate)
    {
        Version = version;
        DownloadUrl = downloadUrl;
        ForceUpdate = forceUpdate;
    }

    public string Version
    {
        get => _version; 
        set => this.RaiseAndSetIfChanged(ref _version, value);
    }
    
    public string DownloadUrl
    {
        get => _downloadUrl; 
        set => this.RaiseAndSetIfChanged(ref _downloadUrl, value);
    }

    public bool ForceUpdate
    {
        get => _forceUpdate; 
        set => this.RaiseAndSetIfChanged(ref _forceUpdate, value);
    }

    public double DownloadProgress
    {
        get => _downloadProgress; 
        set => this.RaiseAndSetIfChanged(ref _downloadProgress, value);
    }

    public bool HasStartedDownloading 
    {
        get => _hasStartedDownloading; 
        set => this.RaiseAndSetIfChanged(ref _hasStartedDownloading, value);
    }
    
    
    public async Task OnDownloadUpdateAsync()
    {
        using var httpClient = new HttpClient();
        try
        {
            // The token covers only the request and its headers; the body-reading loop below runs
            // without it.
            var cancellation = new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token; 
            // GetTempFileName creates an empty file, but the installer is written to a new path
            // with the platform's installer extension appended.
            var tempFile = OperatingSystem.IsMacOS() ? Path.GetTempFileName() + ".dmg" : Path.GetTempFileName() + ".exe";
            // Progress<T> posts each report to the context it was created on, so DownloadProgress
            // changes there. Ceiling turns 42.1 into 43.
            var progress = new Progress<double>(p =>
            {
                DownloadProgress = Math.Ceiling(p);
            });
            
            using (var response = await httpClient.GetAsync(DownloadUrl, HttpCompletionOption.ResponseHeadersRead,cancellation))
            {
                // Without a Content-Length the total is -1, HasStartedDownloading stays false and
                // no percentage is reported, though the bytes are still saved.
                var totalBytes = response.Content.Headers.ContentLength ?? -1L;
                HasStartedDownloading = totalBytes != -1L;
                await using var stream = await response.Content.ReadAsStreamAsync();
                await using var fs = new FileStream(tempFile, FileMode.Create, FileAccess.Write);
                var buffer = new byte[81920];
                long totalRead = 0;
                int read;
                // Reads chunk by chunk so that progress can be reported between writes; a read of
                // zero bytes ends the loop.
                while ((read = await stream.ReadAsync(buffer)) > 0)
                {
                    await fs.WriteAsync(buffer.AsMemory(0, read));
                    totalRead += read;
                    if(HasStartedDownloading)
                    {
                        // Example: 2,500,000 of 10,000,000 bytes gives 25.
                        var percent = (double)totalRead / totalBytes * 100;
                        ((IProgress<double>)progress).Report(percent);
                    }
                }
                // Flushes before the using blocks close, so the launched process finds the
                // complete file.
                await fs.FlushAsync();
            }
            var processManager = new ProcessManager();
            if (OperatingSystem.IsMacOS())
            {
                // The watcher name comes from the first dot-separated part of the entry assembly
                // name. An assembly named X.Desktop gives X.Watcher on this macOS path.
                var appName = Assembly.GetEntryAssembly()?.GetName().Name ?? "";
                var watcherName = OperatingSystem.IsWindows() 
                    ? appName.Split(".")[0] + ".Watcher.exe"
                    : appName.Split(".")[0] + ".Watcher";
                var watcherPath = Path.Combine(CoreConstants.Folder.GetWatcherPath(), watcherName);
                processManager.StartProcess(watcherPath, new[] { tempFile });
                // The process ends right after starting the watcher, so the log line below is
                // reached only on the non-macOS path.
                Environment.Exit(0);
            }
            else
            {
                processManager.StartProcess(tempFile, Array.Empty<string>());
            }
            LogHelper.Information("Downloaded latest version.", nameof(OnDownloadUpdateAsync));
        }
        catch (TaskCanceledException e)
        {
            // Timeouts surface as TaskCanceledException and get their own message prefix; every
            // other failure is logged with its bare message.
            LogHelper.Error($"Failed to download latest app version - {e.Message}", nameof(OnDownloadUpdateAsync));
        }
        catch (Exception e)
        {
            LogHelper.Error(e.Message, nameof(OnDownloadUpdateAsync));
        }
    }
}
