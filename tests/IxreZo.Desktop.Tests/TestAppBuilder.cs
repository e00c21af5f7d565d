using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Platform.Storage;
using Avalonia.Headless;
using Avalonia.ReactiveUI;
using IxreZo.Backend;
using IxreZo.Core.Data;
using IxreZo.Core.Models.Entities;
using IxreZo.Core.Toolbox.Connection;

[assembly: AvaloniaTestApplication(typeof(IxreZo.Desktop.Tests.TestAppBuilder))]

namespace IxreZo.Desktop.Tests;

/// <summary>
/// Starts the app's own App headless against the backend stand-in on a free port of 127.0.0.1,
/// with the app's folders in a fresh temporary config home whose saved backend list names only the
/// stand-in. The stand-in runs for the whole test run: the view models call the backend as they are
/// made, and the core tries its built-in addresses when the saved one doesn't answer.
/// </summary>
public static class TestAppBuilder
{
    public static Store Store { get; } = new();

    /// <summary>A port of 127.0.0.1 that nothing listens on right now.</summary>
    internal static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>
    /// A site of this machine answering 204, for the checks the app makes against public sites:
    /// the connectivity check after connecting and the real-delay ping URL of the settings.
    /// </summary>
    public static string SiteUrl { get; private set; }

    public static int SiteHits;

    private static void StartSite()
    {
        var site = new HttpListener();
        SiteUrl = $"http://127.0.0.1:{FreePort()}/generate_204";
        site.Prefixes.Add(SiteUrl[..SiteUrl.LastIndexOf('/')] + "/");
        site.Start();
        _ = Task.Run(async () =>
        {
            while (site.IsListening)
            {
                var context = await site.GetContextAsync();
                Interlocked.Increment(ref SiteHits);
                context.Response.StatusCode = 204;
                context.Response.Close();
            }
        });
        // No test may reach the public sites the connectivity check names: they become the site.
        var checkedUrls = (string[])typeof(ConnectivityChecker).GetField("TestUrls", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!;
        Array.Fill(checkedUrls, SiteUrl);
        // Nor the download mirror of the rule files: the site serves each of them (empty).
        foreach (var file in typeof(IxreZo.Core.Constants.CoreConstants.FileData).GetProperties().Select(p => p.GetValue(null)).OfType<IxreZo.Core.Constants.CoreConstants.ConfigFile>())
        {
            file.Url = SiteUrl[..SiteUrl.LastIndexOf('/')] + "/" + file.Name;
        }
    }

    public static AppBuilder BuildAvaloniaApp()
    {
        StartSite();
        // No test may reach the backend addresses written in the core: its fallback lists name a
        // closed port of this machine for the test run.
        foreach (var urls in new[] { IxreZo.Core.Constants.CoreConstants.Urls.ProductionUrls, IxreZo.Core.Constants.CoreConstants.Urls.StagingUrl })
        {
            urls.Clear();
            urls.Add("https://127.0.0.1:1");
        }

        var configHome = Directory.CreateTempSubdirectory("ixrezo-desktop-tests").FullName;
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
        AppDomain.CurrentDomain.ProcessExit += (_, _) =>
        {
            Directory.Delete(configHome, true);
            // A test's app that signed in connected on its own; no engine outlives the run.
            foreach (var engine in System.Diagnostics.Process.GetProcesses())
            {
                try { if (engine.MainModule?.FileName?.StartsWith(Path.Combine(Environment.CurrentDirectory, "bin", "vpn")) == true) engine.Kill(); }
                catch (Exception) { }
            }
        };

        var port = FreePort();
        var backend = $"https://127.0.0.1:{port}";
        Store.PublicUrl = backend;
        BackendServer.Create(port, store: Store).StartAsync().GetAwaiter().GetResult();
        // The core computes a device id only on Windows and macOS; here one stands in for it.
        typeof(Core.States.AppState).GetField("_deviceId", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)!
            .SetValue(null, "test-desktop-device");

        var backends = JsonSerializer.Serialize(new[] { backend });
        var dataContext = new DataContext();
        dataContext.CreateTable<Settings>();
        dataContext.Insert(new Settings
        {
            productionbaseurls = backends,
            stagingbaseurls = backends,
            primaryUrl = backend,
            // Latency checks go through the engine stand-in to this URL instead of the public one.
            ConnectivityCheckUrl = SiteUrl,
        });
        // The core pings China's servers at a fixed public URL whatever the settings say.
        Store.Servers.RemoveAll(s => s.Country == "cn");

        // The URLs the app opens go to the xdg-open stand-in, which records them in this file.
        Environment.SetEnvironmentVariable("PATH", Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs")) + ":" + Environment.GetEnvironmentVariable("PATH"));
        Environment.SetEnvironmentVariable("XDG_OPEN_LOG", Path.Combine(configHome, "xdg-open.log"));

        // Skia draws the bitmaps for real (headless drawing keeps no pixels), so a test can read the QR image back.
        return AppBuilder.Configure<App>()
            .UseSkia().UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false })
            .AfterPlatformServicesSetup(_ => DesktopLauncher.Install())
            .UseReactiveUI();
    }

    /// <summary>The URLs the app has opened, as the xdg-open stand-in recorded them.</summary>
    public static string[] OpenedUrls => File.Exists(Environment.GetEnvironmentVariable("XDG_OPEN_LOG"))
        ? File.ReadAllLines(Environment.GetEnvironmentVariable("XDG_OPEN_LOG")) : [];
}

/// <summary>
/// Gives the headless windows what a Linux desktop window has and they lack: Avalonia's own
/// launcher (BclLauncher, which runs xdg-open). The headless windowing platform is wrapped so that
/// each window it makes answers for ILauncher with it.
/// </summary>
public class DesktopLauncher : DispatchProxy
{
    private static readonly object Launcher = Activator.CreateInstance(
        typeof(ILauncher).Assembly.GetType("Avalonia.Platform.Storage.FileIO.BclLauncher")!, true);
    private object _inner;

    public static void Install()
    {
        var platformType = typeof(Window).Assembly.GetType("Avalonia.Platform.IWindowingPlatform")!;
        var locator = typeof(AvaloniaLocator).GetProperty("CurrentMutable")!.GetValue(null);
        var platform = typeof(AvaloniaLocator).GetMethod("GetService")!.Invoke(locator, [platformType]);
        typeof(AvaloniaLocator).GetMethod("BindToSelf")!.MakeGenericMethod(platformType).Invoke(locator, [Wrap(platformType, platform)]);
    }

    private static object Wrap(Type type, object inner)
    {
        var proxy = Create(type, typeof(DesktopLauncher));
        ((DesktopLauncher)proxy)._inner = inner;
        return proxy;
    }

    protected override object Invoke(MethodInfo method, object[] args)
    {
        if (method.Name == "TryGetFeature" && (Type)args[0] == typeof(ILauncher)) return Launcher;
        var result = method.Invoke(_inner, args);
        return method.Name == "CreateWindow" ? Wrap(method.ReturnType, result) : result;
    }
}
