using Avalonia.Threading;

namespace IxreZo.Desktop.Tests;

public static class TestApp
{
    /// <summary>
    /// Lets the UI thread run (jobs and timers) until the condition holds or the time is up.
    /// </summary>
    public static async Task<bool> WaitFor(Func<bool> condition, int timeoutMs = 5000)
    {
        var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
        while (!condition())
        {
            if (DateTime.UtcNow > end) return false;
            Dispatcher.UIThread.RunJobs();
            await Task.Delay(20);
        }
        return true;
    }
}
