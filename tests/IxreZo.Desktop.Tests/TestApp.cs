using System.Reflection;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Threading;
using Avalonia.VisualTree;
using IxreZo.Core.Managers;
using IxreZo.Desktop.Enums;
using IxreZo.Desktop.States;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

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

    /// <summary>The backend stand-in's state, which a test reads and changes as the backend would.</summary>
    public static Backend.Store Store => TestAppBuilder.Store;

    public static T Get<T>() => App.Services.GetRequiredService<T>();

    /// <summary>Registers a new account through the app, which signs it in; returns its user id.</summary>
    public static async Task<string> SignUpAsync()
    {
        var result = await Get<IAuthManager>().RegisterAsync("secret-1", "", "0");
        Assert.True(result.Success, result.Message);
        return Get<IStateManager>().UserState.User.ExternalId;
    }

    /// <summary>Runs the UI loop until the condition holds; fails after 10 s.</summary>
    public static async Task WaitUntil(Func<bool> condition) => Assert.True(await WaitFor(condition, 10000));

    /// <summary>
    /// Ends a test that connected: the server page's latency checks stop (as when the app leaves
    /// the page), the engine stops, and, signed out, the app loads and connects no more on its timers.
    /// </summary>
    public static async Task StopEngineAsync()
    {
        var state = Get<IStateManager>();
        Get<ViewModels.ServerViewModel>().CleanUp();
        await WaitFor(() => Get<IProcessManager>().DelayProcessId is not int pid || !Get<IProcessManager>().IsProcessRunning(pid), 15000);
        Get<IProcessManager>().KillProxyProcess();
        state.ServerState.ConnectionStatus = Core.Enums.ConnectionStatusEnum.Disconnected;
        state.ServerState.IsRetriggerConnect = false;
        state.UserState.IsAuthenticated = false;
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
            // The previous test's app stops its engine and, signed out, its timers load and connect no more.
            _windowServices?.GetRequiredService<IProcessManager>().KillProxyProcess();
            if (_windowServices != null) _windowServices.GetRequiredService<IStateManager>().UserState.IsAuthenticated = false;
            _windowServices = App.Services;
            _window = Get<Views.MainWindow>();
            _window.DataContext = Get<ViewModels.MainWindowViewModel>();
            // The main window of the desktop lifetime, as App makes it under Program's start.
            typeof(Avalonia.Application).GetField("_applicationLifetime", BindingFlags.NonPublic | BindingFlags.Instance)!
                .SetValue(Avalonia.Application.Current, new ClassicDesktopStyleApplicationLifetime { MainWindow = _window });
            _window.Show();
        }
        Get<IWindowState>().SetCurrentPage(page);
        TView view = null;
        await WaitUntil(() => (view = _window.GetVisualDescendants().OfType<TView>().FirstOrDefault()) != null);
        return view;
    }
}
