using System.Text.Json;
using Avalonia;
using Avalonia.Headless;
using Avalonia.ReactiveUI;
using IxreZo.Core.Constants;
using IxreZo.Core.Data;
using IxreZo.Core.Models.Entities;

[assembly: AvaloniaTestApplication(typeof(IxreZo.Desktop.Tests.TestAppBuilder))]

namespace IxreZo.Desktop.Tests;

/// <summary>
/// Starts the app's own App headless. The app's folders go to a fresh temporary config home, with
/// the saved backend list pointing at a closed port on 127.0.0.1, so nothing the view models start
/// leaves this machine.
/// </summary>
public static class TestAppBuilder
{
    public static AppBuilder BuildAvaloniaApp()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME",
            Directory.CreateTempSubdirectory("ixrezo-desktop-tests").FullName);

        var backend = JsonSerializer.Serialize(new[] { "https://127.0.0.1:9" });
        var dataContext = new DataContext();
        dataContext.CreateTable<Settings>();
        dataContext.Insert(new Settings
        {
            productionbaseurls = backend,
            stagingbaseurls = backend,
            primaryUrl = "https://127.0.0.1:9",
        });

        return AppBuilder.Configure<App>()
            .UseHeadless(new AvaloniaHeadlessPlatformOptions())
            .UseReactiveUI();
    }
}
