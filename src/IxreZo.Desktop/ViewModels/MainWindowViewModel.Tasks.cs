using System;
using System.Threading.Tasks;

namespace IxreZo.Desktop.ViewModels;

public partial class MainWindowViewModel
{
    /// <summary>
    /// Starts the work that runs for the whole life of the window: the API server sync and session
    /// check loops, the VIP duration sync, the listener that a second launch signals, and the
    /// device registration. Each runs on the thread pool; a failure is logged and ends only that
    /// task.
    /// </summary>
    private void StartBackgroundTasks()
    {
        RunInBackground(SyncApiServersLoopAsync, nameof(SyncApiServersLoopAsync));
        RunInBackground(RunSessionCheckAsync, nameof(RunSessionCheckAsync));
        RunInBackground(SyncVipDurationAsync, nameof(SyncVipDurationAsync));
        RunInBackground(StartPipeListenerAsync, nameof(StartPipeListenerAsync));
        RunInBackground(_deviceManager.RegisterDeviceIfNeededAsync, nameof(IxreZo.Core.Managers.IDeviceManager.RegisterDeviceIfNeededAsync));
    }

    private static void RunInBackground(Func<Task> work, string name)
    {
        Task.Run(work).ContinueWith(
            t => Serilog.Log.Error(t.Exception, "Background task {Task} failed", name),
            TaskContinuationOptions.OnlyOnFaulted);
    }
}
