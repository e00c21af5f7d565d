using System.Text.Json;
using Avalonia;
using Avalonia.Headless;
using Avalonia.ReactiveUI;
using Avalonia.Threading;
using IxreZo.Core.Data;
using IxreZo.Core.Helpers;
using IxreZo.Core.Managers;
using IxreZo.Core.States;

[assembly: AvaloniaTestApplication(typeof(IxreZo.Desktop.Tests.TestApp))]

namespace IxreZo.Desktop.Tests;

/// <summary>
/// The app itself (App, its services and views) on the headless platform, with its settings
/// database in a fresh folder whose saved API list points at a closed port on 127.0.0.1.
/// </summary>
public static class TestApp
{
    public const string ClosedApi = "https://127.0.0.1:1";

    public static AppBuilder BuildAvaloniaApp()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory("ixrezo-desktop").FullName);
        var seed = new StateManager(new ServerState(), new AppState(null, new RegistryEditor()), new UserState(), new SettingState(), new DataContext());
        seed.SettingState.ProductionBaseurls = JsonSerializer.Serialize(new[] { ClosedApi });
        seed.SettingState.StagingBaseurls = seed.SettingState.ProductionBaseurls;
        seed.UpdateSettingsAsync(seed.SettingState).GetAwaiter().GetResult();

        return AppBuilder.Configure<App>()
            .UseReactiveUI()
            .UseHeadless(new AvaloniaHeadlessPlatformOptions());
    }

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
