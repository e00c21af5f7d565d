using System.Net;
using System.Net.Sockets;
using Avalonia;
using Avalonia.Headless;
using Avalonia.ReactiveUI;
using Avalonia.Threading;
using Avalonia.VisualTree;
using IxreZo.Backend;
using IxreZo.Core.Managers;
using IxreZo.Desktop;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.States;
using Microsoft.Extensions.DependencyInjection;

[assembly: Avalonia.Headless.AvaloniaTestApplication(typeof(IxreZo.Desktop.Tests.TestApp))]

namespace IxreZo.Desktop.Tests;

/// <summary>
/// Starts the app headless, as Program does, against the backend stand-in on 127.0.0.1: its
/// settings folder is a fresh temporary one whose saved API list holds only the stand-in.
/// </summary>
public static class TestApp
{
    public static Store Store { get; } = new();

    public static AppBuilder BuildAvaloniaApp()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory("ixrezo-desktop-tests").FullName);
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Store.PublicUrl = $"https://127.0.0.1:{port}";
        BackendServer.Create(port, store: Store).StartAsync().GetAwaiter().GetResult();
        SeedSettings.Run(null, Store.PublicUrl);
        // The core computes a device id only on Windows and macOS; here one stands in for it.
        typeof(Core.States.AppState).GetField("_deviceId", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)!
            .SetValue(null, "test-desktop-device");
        return AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions()).UseReactiveUI();
    }

    public static T Get<T>() => App.Services.GetRequiredService<T>();

    /// <summary>Registers a new account through the app, which signs it in; returns its user id.</summary>
    public static async Task<string> SignUpAsync()
    {
        var result = await Get<IAuthManager>().RegisterAsync("secret-1", "", "0");
        Assert.True(result.Success, result.Message);
        return Get<IStateManager>().UserState.User.ExternalId;
    }

    /// <summary>Runs the UI loop until the condition holds or 10 s pass.</summary>
    public static async Task WaitUntil(Func<bool> condition)
    {
        for (var i = 0; i < 200 && !condition(); i++)
        {
            await Task.Delay(50);
            Dispatcher.UIThread.RunJobs();
        }
        Assert.True(condition());
    }

    private static Views.MainWindow _window;
    private static IServiceProvider _windowServices;

    /// <summary>
    /// Navigates the app's main window to a page, as its navigation does, and returns the view the
    /// window shows for it.
    /// </summary>
    public static async Task<TView> ShowPage<TView>(PageName page) where TView : Avalonia.Controls.Control
    {
        // Each test runs in its own application instance, with its own container and window.
        if (_windowServices != App.Services)
        {
            // The previous test's window lets go of its dialog host, which is found by identifier.
            if (_window != null) _window.Content = null;
            _windowServices = App.Services;
            _window = Get<Views.MainWindow>();
            _window.DataContext = Get<ViewModels.MainWindowViewModel>();
            _window.Show();
        }
        Get<IWindowState>().SetCurrentPage(page);
        TView view = null;
        await WaitUntil(() => (view = _window.GetVisualDescendants().OfType<TView>().FirstOrDefault()) != null);
        return view;
    }
}
